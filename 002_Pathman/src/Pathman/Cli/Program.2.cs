using System.CommandLine;
using System.CommandLine.Parsing;
using System.Reflection;
using System.Text;
using Pathman.Lib;

namespace Pathman.Cli;

/// <summary>
/// Builds the command tree and runs it. Returns 1 on any parse error or denied access; otherwise
/// returns the exit code of the chosen action.
/// </summary>
internal static class Program
{
    public static int Main(string[] args)
    {
        Command listCommand = new("list", "Lists all paths in PATH")
        {
            new Option<bool>("--interactive", "-i")
            {
                Description = "Interactively navigate through the PATH entries",
            },
            new Option<bool>("--stale", "-s")
            {
                Description = "Only list paths that no longer exist or are empty directories",
            },
        };

        listCommand.Action = new ListCommandAction();

        Command addCommand = new("add", "Adds a path to PATH (if not already present)")
        {
            new Argument<string>("path")
            {
                Description = "Path to add to PATH",
                Validators = { ValidateIsNotNullOrWhiteSpace },
            },
        };

        addCommand.Validators.Add(ValidateCanChangePath);
        addCommand.Action = new AddCommandAction();

        Command removeCommand = new("remove", "Removes paths from PATH (if present)")
        {
            new Argument<string[]>("paths")
            {
                Description = "Paths to remove from PATH",
                Arity = ArgumentArity.ZeroOrMore,
                Validators = { ValidateIsNotNullOrWhiteSpace },
            },
            new Option<bool>("--interactive", "-i")
            {
                Description = "Choose the entries to remove from a list",
            },
        };

        removeCommand.Validators.Add(ValidatePathsOrInteractive);
        removeCommand.Validators.Add(ValidateCanChangePath);
        removeCommand.Action = new RemoveCommand();

        Command hasCommand = new("has", "Checks if a path exists in PATH")
        {
            new Argument<string>("path")
            {
                Description = "Path to check for in PATH",
                Validators = { ValidateIsNotNullOrWhiteSpace },
            },
            new Option<bool>("--quiet", "-q")
            {
                Description = "Only return 0 if the path exists, otherwise return 1",
            },
            new Option<bool>("--glob", "-g")
            {
                Description = "Treat the path as a glob pattern and search for matches",
            },
        };

        hasCommand.Action = new CheckCommand();

        Command pruneCommand = new("prune", "Removes paths that no longer exist or are empty directories from PATH")
        {
            new Option<PruneTarget>("--target", "-t")
            {
                Description = "Which stale paths to remove",
                DefaultValueFactory = static _ => PruneTarget.MissingOrEmpty,
            },
        };

        pruneCommand.Validators.Add(ValidateCanChangePath);
        pruneCommand.Action = new PruneCommand();

        Command dedupeCommand = new("dedupe", "Removes duplicate paths from PATH, keeping the spelling that uses variables like %USERPROFILE%")
        {
            new Option<bool>("--dry", "-d")
            {
                Description = "Only list the duplicates that would be removed, without changing PATH",
            },
        };

        dedupeCommand.Validators.Add(ValidateCanChangePath);
        dedupeCommand.Action = new DedupeCommand();

        Command sortCommand = new("sort", "Sorts PATH by the expanded paths, which changes the order in which Windows searches them")
        {
            new Option<PathSortKey>("--by", "-b")
            {
                Description = "What to sort the paths by",
                DefaultValueFactory = static _ => PathSortKey.Dependents,
            },
            new Option<bool>("--dry", "-d")
            {
                Description = "Only list the paths in their sorted order, without changing PATH",
            },
        };

        sortCommand.Validators.Add(ValidateCanChangePath);
        sortCommand.Action = new SortCommand();

        Command moveCommand = new("move", "Moves a path within PATH, which changes the order in which Windows searches it. Without a destination, choose one from a list")
        {
            new Argument<string>("path")
            {
                Description = "Path to move, or none to choose it from a list",
                Arity = ArgumentArity.ZeroOrOne,
                Validators = { ValidateIsNotNullOrWhiteSpace },
            },
            new Option<bool>("--up")
            {
                Description = "Move the path up by one",
            },
            new Option<bool>("--down")
            {
                Description = "Move the path down by one",
            },
            new Option<bool>("--top")
            {
                Description = "Move the path to the top",
            },
            new Option<bool>("--bottom")
            {
                Description = "Move the path to the bottom",
            },
            new Option<string>("--to")
            {
                Description = "Move the path next to this path",
                HelpName = "target",
            },
            new Option<bool>("--before")
            {
                Description = "With --to, move the path before the target (default)",
            },
            new Option<bool>("--after")
            {
                Description = "With --to, move the path after the target",
            },
        };

        moveCommand.Validators.Add(ValidateMove);
        moveCommand.Validators.Add(ValidateCanChangePath);
        moveCommand.Action = new MoveCommand();

        Command guiCommand = new("gui", "Opens the pathman GUI")
        {
        };

        guiCommand.Action = new NoOpCommand();

        // Recursive lets every subcommand accept the scope flags, whichever position they are
        // given in.
        Option<bool> systemOption = new("--system")
        {
            Description = "Use the system PATH, shared by all users (default when running as administrator)",
            Recursive = true,
        };

        Option<bool> userOption = new("--user")
        {
            Description = "Use the current user's PATH (default when not running as administrator)",
            Recursive = true,
            Validators = { ValidateSingleScope },
        };

        string? copyright = typeof(Program).Assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;

        RootCommand rootCommand = new($"PATH Environment Variable Manager\r\n{copyright}")
        {
            listCommand,
            addCommand,
            removeCommand,
            hasCommand,
            pruneCommand,
            dedupeCommand,
            sortCommand,
            moveCommand,
            guiCommand,
            systemOption,
            userOption,
        };

        ParseResult result = rootCommand.Parse(args);
        if (result.Errors.Count == 0)
        {
            try
            {
                // Without the default handler, access exceptions reach the catch below instead of
                // being printed and turned into an exit code. Other exceptions leave Main.
                return result.Invoke(new InvocationConfiguration { EnableDefaultExceptionHandler = false });
            }
            catch (Exception ex) when (ex is System.Security.SecurityException or UnauthorizedAccessException)
            {
                // The scope is worked out again from the same parse result, so the message names
                // the PATH the action actually used.
                Console.WriteLine("Could not change the " + (GetScope(result) == PathScope.User ? "user" : "system") + " PATH: access was denied.");
                return 1;
            }
        }

        // The action never runs when there are parse errors. All messages go to stderr and the
        // exit code is 1.
        StringBuilder sb = new();
        foreach (ParseError parseError in result.Errors)
        {
            sb.AppendLine(parseError.Message);
        }
        Console.Error.Write(sb);
        return 1;
    }

    /// <summary>
    /// Returns the trimmed text unchanged when it expands to a fully qualified path, so spellings
    /// like %USERPROFILE%\bin survive. A relative path is made absolute against the current
    /// directory, for example "tools" run from C:\work gives C:\work\tools.
    /// </summary>
    public static string ResolvePath(string path)
    {
        path = path.Trim();
        return Path.IsPathFullyQualified(Environment.ExpandEnvironmentVariables(path))
            ? path
            : Path.GetFullPath(path);
    }

    /// <summary>
    /// ValidateSingleScope rejects the case where both flags are given, so the order of these
    /// checks never has to choose between them.
    /// </summary>
    public static PathScope GetScope(ParseResult parseResult)
    {
        // An explicit choice wins over the default.
        if (parseResult.GetValue<bool>("--system"))
        {
            return PathScope.System;
        }

        if (parseResult.GetValue<bool>("--user"))
        {
            return PathScope.User;
        }

        // Changing the system PATH needs administrator rights, so default to the
        // user's own PATH unless we are running elevated.
        return Environment.IsPrivilegedProcess ? PathScope.System : PathScope.User;
    }

    private static void ValidateSingleScope(OptionResult optionResult)
    {
        if (optionResult.GetValue<bool>("--system") && optionResult.GetValue<bool>("--user"))
        {
            optionResult.AddError("'--system' and '--user' cannot be used together.");
        }
    }

    /// <summary>
    /// This only blocks an explicit '--system' without elevation. The default scope for a
    /// non-elevated process is already the user scope.
    /// </summary>
    private static void ValidateCanChangePath(CommandResult commandResult)
    {
        if (!commandResult.GetValue<bool>("--system") || Environment.IsPrivilegedProcess)
        {
            return;
        }

        // A dry run does not change PATH, so it does not need elevation.
        if (commandResult.GetResult("--dry") is OptionResult dryResult && dryResult.GetValueOrDefault<bool>())
        {
            return;
        }

        commandResult.AddError("Changing the system PATH requires administrator rights. Run pathman from an elevated terminal, or use '--user' to change your own PATH.");
    }

    private static void ValidatePathsOrInteractive(CommandResult commandResult)
    {
        bool hasPaths = commandResult.GetValue<string[]>("paths") is { Length: > 0 };
        bool interactive = commandResult.GetValue<bool>("--interactive");

        // This is an error both when neither is given and when both are given.
        if (hasPaths == interactive)
        {
            commandResult.AddError("Specify the paths to remove, or use '--interactive' to choose them, but not both.");
        }
    }

    /// <summary>
    /// '--to' counts as one directive alongside the four flags. Zero directives is allowed, and so
    /// is omitting the path. With no directive, the path argument is optional.
    /// </summary>
    private static void ValidateMove(CommandResult commandResult)
    {
        string? destination = commandResult.GetValue<string>("--to");
        int directives = destination is not null ? 1 : 0;
        foreach (string directive in (ReadOnlySpan<string>)["--up", "--down", "--top", "--bottom"])
        {
            if (commandResult.GetValue<bool>(directive))
            {
                directives++;
            }
        }

        if (directives > 1)
        {
            commandResult.AddError("Use only one of '--up', '--down', '--top', '--bottom' and '--to'.");
        }

        if (commandResult.GetValue<bool>("--before") && commandResult.GetValue<bool>("--after"))
        {
            commandResult.AddError("'--before' and '--after' cannot be used together.");
        }

        if ((commandResult.GetValue<bool>("--before") || commandResult.GetValue<bool>("--after")) && destination is null)
        {
            commandResult.AddError("'--before' and '--after' only work with '--to'.");
        }

        // A directive with no path to apply it to is rejected.
        if (directives > 0 && commandResult.GetValue<string>("path") is null)
        {
            commandResult.AddError("Specify the path to move.");
        }
    }

    private static void ValidateIsNotNullOrWhiteSpace(ArgumentResult argumentResult)
    {
        // Only inspect explicitly provided values, so missing required arguments still get the default error message.
        foreach (Token token in argumentResult.Tokens)
        {
            // The first empty token ends the check, so each argument reports one error at most,
            // even when several 'paths' are empty.
            if (string.IsNullOrWhiteSpace(token.Value))
            {
                argumentResult.AddError($"'{argumentResult.Argument.Name}' cannot be empty.");
                return;
            }
        }
    }
}
