using System.CommandLine;
using System.CommandLine.Invocation;
using Pathman.Lib;

namespace Pathman.Cli;

internal sealed class AddCommandAction : SynchronousCommandLineAction
{
    public override int Invoke(ParseResult parseResult)
    {
        string path = Program.ResolvePath(parseResult.GetRequiredValue<string>("path"));
        PathScope scope = Program.GetScope(parseResult);
        string[] existing = PathVariable.ReadEntries(scope);

        // The check uses the resolved form. When the path is already present, nothing is written.
        if (PathVariable.ContainsEntry(existing, path))
        {
            Console.WriteLine($"{path} is already in PATH.");
            return 1;
        }

        // The new entry goes last, so Windows searches it after every existing entry.
        PathVariable.Write(scope, [.. existing, path]);
        PathVariable.NotifyChanged();

        Console.WriteLine($"Added {path}");
        return 0;
    }
}
