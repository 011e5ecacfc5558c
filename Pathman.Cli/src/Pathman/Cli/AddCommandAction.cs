/*
 * Resolves the path argument, returns 1 if that spelling is already in the scope's PATH, and
 * otherwise appends it at the end, writes PATH back and notifies other processes of the change.
 */
using System.CommandLine.Invocation;
using Pathman.Lib;

namespace Pathman.Cli;

/// <summary>
/// Implements <c>pathman add</c>: appends a new PATH entry.
/// </summary>
internal sealed class AddCommandAction : SynchronousCommandLineAction
{

	public override int Invoke(System.CommandLine.ParseResult parseResult)
	{
		var path = Program.ResolvePath(parseResult.GetRequiredValue<string>("path"));

		var scope = Program.GetScope(parseResult);
		var entries = PathVariable.ReadEntries(scope);

		if (PathVariable.ContainsEntry(entries, path))
		{
			Console.WriteLine($"{path} is already in PATH.");

			return 1;
		}

		var updatedEntries = entries.Append(path);
		PathVariable.Write(scope, updatedEntries);
		PathVariable.NotifyChanged();

		Console.WriteLine($"Added {path}");

		return 0;
	}

}
