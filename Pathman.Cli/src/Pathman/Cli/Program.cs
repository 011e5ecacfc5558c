/*
 * Builds the pathman command tree with System.CommandLine, gives each subcommand its own action
 * class, and adds two recursive scope options that every subcommand inherits. Validators on
 * arguments and commands reject bad input and conflicting options during parsing, so actions run
 * only on a clean parse. Actions call back into GetScope to choose the user or system PATH and
 * into ResolvePath to normalise typed paths. Main prints parse errors itself, and it turns
 * access-denied exceptions thrown by an action into a message that names the same scope.
 */
using System.CommandLine;
using System.CommandLine.Parsing;
using System.Reflection;
using System.Security;
using System.Text;
using Pathman.Lib;

namespace Pathman.Cli;

/// <summary>
/// Entry point and subcommand definitions for the <c>pathman</c> command-line tool.
/// </summary>
internal static class Program
{
	/// <summary>
	/// Validators and GetScope look option values up by these names, so the definitions and the
	/// lookups stay in step only through these constants.
	/// </summary>
	internal const string SystemOptionName = "--system";
	internal const string UserOptionName = "--user";

	/// <summary>
	/// Parses the subcommands, applies the selected operation and returns the exit code.
	/// </summary>
	/// <param name="args">The subcommand, options and its arguments.</param>
	/// <returns>The exit code of the subcommand, or 1 when parsing failed or access was denied.</returns>
	public static int Main(string[] args)
	{
		var listCommand = new Command("list", "Lists all paths in PATH")
			{
				new Option<bool>("--interactive", "-i") { Description = "Interactively navigate through the PATH entries" },
				new Option<bool>("--stale", "-s") { Description = "Only list paths that no longer exist or are empty directories" }
			};
		listCommand.Action = new ListCommandAction();

		var addCommand = new Command("add", "Adds a path to PATH (if not already present)") { new Argument<string>("path") { Description = "Path to add to PATH", Validators = { ValidateIsNotNullOrWhiteSpace } } };
		// Every command that writes PATH gets this validator; list and has only read it, so they
		// have none.
		addCommand.Validators.Add(ValidateCanChangePath);
		addCommand.Action = new AddCommandAction();

		var removeCommand = new Command("remove", "Removes paths from PATH (if present)")
			{
				new Argument<string[]>("paths") { Description = "Paths to remove from PATH", Arity = ArgumentArity.ZeroOrMore, Validators = { ValidateIsNotNullOrWhiteSpace } },
				new Option<bool>("--interactive", "-i") { Description = "Choose the entries to remove from a list" }
			};
		// Both validators run and each may add its own error, so one bad command line can report
		// several messages.
		removeCommand.Validators.Add(ValidatePathsOrInteractive);
		removeCommand.Validators.Add(ValidateCanChangePath);
		removeCommand.Action = new RemoveCommand();

		var hasCommand = new Command("has", "Checks if a path exists in PATH")
			{
				new Argument<string>("path") { Description = "Path to check for in PATH", Validators = { ValidateIsNotNullOrWhiteSpace } },
				new Option<bool>("--quiet", "-q") { Description = "Only return 0 if the path exists, otherwise return 1" },
				new Option<bool>("--glob", "-g") { Description = "Treat the path as a glob pattern and search for matches" }
			};
		hasCommand.Action = new CheckCommand();

		var pruneCommand = new Command("prune", "Removes paths that no longer exist or are empty directories from PATH")
			{
				new Option<PruneTarget>("--target", "-t") { Description = "Which stale paths to remove", DefaultValueFactory = _ => PruneTarget.All }
			};
		pruneCommand.Validators.Add(ValidateCanChangePath);
		pruneCommand.Action = new PruneCommand();

		var dedupeCommand = new Command("dedupe", "Removes duplicate paths from PATH, keeping the spelling that uses variables like %USERPROFILE%")
			{
				new Option<bool>("--dry", "-d") { Description = "Only list the duplicates that would be removed, without changing PATH" }
			};
		dedupeCommand.Validators.Add(ValidateCanChangePath);
		dedupeCommand.Action = new DedupeCommand();

		var sortCommand = new Command("sort", "Sorts PATH by the expanded paths, which changes the order in which Windows searches them")
			{
				new Option<PathSortKey>("--by", "-b") { Description = "What to sort the paths by", DefaultValueFactory = _ => PathSortKey.Name },
				new Option<bool>("--dry", "-d") { Description = "Only list the paths in their sorted order, without changing PATH" }
			};
		// ValidateCanChangePath lets a --dry run through without elevation, which only sort and
		// dedupe can use because only they define --dry.
		sortCommand.Validators.Add(ValidateCanChangePath);
		sortCommand.Action = new SortCommand();

		var moveCommand = new Command("move", "Moves a path within PATH, which changes the order in which Windows searches it. Without a destination, choose one from a list")
			{
				new Argument<string>("path") { Description = "Path to move, or none to choose it from a list", Arity = ArgumentArity.ZeroOrOne, Validators = { ValidateIsNotNullOrWhiteSpace } },
				new Option<bool>("--up") { Description = "Move the path up by one" },
				new Option<bool>("--down") { Description = "Move the path down by one" },
				new Option<bool>("--top") { Description = "Move the path to the top" },
				new Option<bool>("--bottom") { Description = "Move the path to the bottom" },
				new Option<string>("--to") { Description = "Move the path next to this path", HelpName = "target" },
				new Option<bool>("--before") { Description = "With --to, move the path before the target (default)" },
				new Option<bool>("--after") { Description = "With --to, move the path after the target" }
			};
		// ValidateMove checks the option combinations; whether the path exists in PATH is left to
		// the action.
		moveCommand.Validators.Add(ValidateMove);
		moveCommand.Validators.Add(ValidateCanChangePath);
		moveCommand.Action = new MoveCommand();

		var guiCommand = new Command("gui", "Opens the pathman GUI");
		guiCommand.Action = new GuiCommandAction();

		// Recursive makes both options valid after any subcommand, as in "pathman add C:\tools
		// --user".
		var systemOption = new Option<bool>(SystemOptionName) { Description = "Use the system PATH, shared by all users (default when running as administrator)", Recursive = true };
		// The conflict check sits only on --user, but it reads both values by name, so it catches
		// the clash whenever --user is given.
		var userOption = new Option<bool>(UserOptionName) { Description = "Use the current user's PATH (default when not running as administrator)", Recursive = true, Validators = { ValidateSingleScope } };

		// Without the attribute this is null, and the interpolation below then leaves an empty
		// second line in the description.
		var copyright = typeof(Program).Assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;
		var rootCommand = new RootCommand($"PATH Environment Variable Manager{Environment.NewLine}{copyright}")
			{
				listCommand, addCommand, removeCommand, hasCommand, pruneCommand, dedupeCommand, sortCommand, moveCommand, guiCommand,
				systemOption, userOption
			};

		// Validators run during Parse, so every error is known here and no action has started yet.
		var parseResult = rootCommand.Parse(args);
		// All messages are gathered and written to standard error in one go, and 1 is returned
		// without invoking any action.
		if (parseResult.Errors.Count != 0)
		{
			var errors = new StringBuilder();
			foreach (var parseError in parseResult.Errors)
			{
				errors.AppendLine(parseError.Message);
			}

			Console.Error.Write(errors);
			return 1;
		}

		try
		{
			// With the default handler off, exceptions from an action propagate to the catch below
			// instead of being printed by the library.
			return parseResult.Invoke(new InvocationConfiguration { EnableDefaultExceptionHandler = false });
		}
		catch (Exception ex) when (ex is SecurityException or UnauthorizedAccessException)
		{
			// GetScope is called again here, so the message names the PATH the failing action
			// used, including the elevation-based default.
			var scope = GetScope(parseResult) == PathScope.User ? "user" : "system";
			Console.WriteLine($"Could not change the {scope} PATH: access was denied.");

			return 1;
		}
	}

	/// <summary>
	/// Trims a path and makes it absolute, keeping it as written when it is already absolute once its variables are expanded.
	/// </summary>
	public static string ResolvePath(string path)
	{
		// Trimming comes first, so " %USERPROFILE%\bin " loses its spaces before the qualification
		// test.
		path = path.Trim();

		// The test uses the expanded form, but the returned string keeps the unexpanded one:
		// "%USERPROFILE%\bin" stays as written, while ".\bin" run from C:\work becomes
		// C:\work\bin.
		return Path.IsPathFullyQualified(Environment.ExpandEnvironmentVariables(path)) ? path : Path.GetFullPath(path);
	}

	/// <summary>
	/// Gets the PATH the command line options refer to: the system PATH with <c>--system</c>, the
	/// user PATH with <c>--user</c>, and by default the system PATH for an elevated process and the user PATH otherwise.
	/// </summary>
	public static PathScope GetScope(ParseResult parseResult)
	{
		// --system is checked first, but ValidateSingleScope already rejects the two together, so
		// the order never decides between them.
		if (parseResult.GetValue<bool>(SystemOptionName))
		{
			return PathScope.System;
		}

		if (parseResult.GetValue<bool>(UserOptionName))
		{
			return PathScope.User;
		}

		// Without either flag, the scope follows elevation: an administrator gets the system PATH,
		// others their own.
		return Environment.IsPrivilegedProcess ? PathScope.System : PathScope.User;
	}

	private static void ValidateSingleScope(OptionResult optionResult)
	{
		if (optionResult.GetValue<bool>(SystemOptionName) && optionResult.GetValue<bool>(UserOptionName))
		{
			optionResult.AddError($"'{SystemOptionName}' and '{UserOptionName}' cannot be used together.");
		}
	}

	private static void ValidateCanChangePath(CommandResult commandResult)
	{
		// Only an explicit --system without elevation can fail; a non-elevated process defaults to
		// the user scope, so it passes here.
		if (!commandResult.GetValue<bool>(SystemOptionName) || Environment.IsPrivilegedProcess)
		{
			return;
		}

		// GetResult returns null for commands without a --dry option, so add, remove, prune and
		// move with --system always fail here when not elevated.
		if (commandResult.GetResult("--dry") is OptionResult dryResult && dryResult.GetValueOrDefault<bool>())
		{
			return;
		}

		commandResult.AddError($"Changing the system PATH requires administrator rights. Run pathman from an elevated terminal, or use '{UserOptionName}' to change your own PATH.");
	}

	/// <summary>
	/// The equality test covers both faults: no paths and no --interactive, or paths together with
	/// --interactive.
	/// </summary>
	private static void ValidatePathsOrInteractive(CommandResult commandResult)
	{
		var hasPaths = commandResult.GetValue<string[]>("paths") is { Length: > 0 };
		var interactive = commandResult.GetValue<bool>("--interactive");

		if (hasPaths == interactive)
		{
			commandResult.AddError("Specify the paths to remove, or use '--interactive' to choose them, but not both.");
		}
	}

	private static void ValidateMove(CommandResult commandResult)
	{
		// destinations counts the destination choices: 1 for --to plus 1 for each arrow flag, so
		// "--up --to X" gives 2 and is rejected.
		var destinations = commandResult.GetValue<string>("--to") is not null ? 1 : 0;
		string[] arrows = ["--up", "--down", "--top", "--bottom"];

		foreach (var option in arrows)
		{
			if (commandResult.GetValue<bool>(option))
			{
				destinations++;
			}
		}

		if (destinations > 1)
		{
			commandResult.AddError("Use only one of '--up', '--down', '--top', '--bottom' and '--to'.");
		}

		var before = commandResult.GetValue<bool>("--before");
		var after = commandResult.GetValue<bool>("--after");

		if (before && after)
		{
			commandResult.AddError("'--before' and '--after' cannot be used together.");
		}

		// This fires even when both flags are given, so that case reports this error as well as
		// the one above.
		if ((before || after) && commandResult.GetValue<string>("--to") is null)
		{
			commandResult.AddError("'--before' and '--after' only work with '--to'.");
		}

		// A destination needs a path to act on; when neither is given, the command passes and the
		// action handles it.
		if (destinations > 0 && commandResult.GetValue<string>("path") is null)
		{
			commandResult.AddError("Specify the path to move.");
		}
	}

	/// <summary>
	/// remove accepts several tokens, so every one is checked, but the loop stops at the first
	/// blank one, so "remove '' ''" reports a single error.
	/// </summary>
	private static void ValidateIsNotNullOrWhiteSpace(ArgumentResult argumentResult)
	{
		foreach (var token in argumentResult.Tokens)
		{
			if (string.IsNullOrWhiteSpace(token.Value))
			{
				argumentResult.AddError($"'{argumentResult.Argument.Name}' cannot be empty.");

				return;
			}
		}
	}
}
