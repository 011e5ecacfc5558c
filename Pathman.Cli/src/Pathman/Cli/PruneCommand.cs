/*
 * Takes out every entry that PathVariable.IsStale reports as stale for the --target kind. The rest
 * are written back in their original order and the change is announced. Each removed entry is then
 * listed. This command has no dry-run option.
 */
using System.CommandLine;
using System.CommandLine.Invocation;
using System.Text;

using Pathman.Lib;

using static System.Console;

namespace Pathman.Cli;

internal sealed class PruneCommand : SynchronousCommandLineAction
{
	public override int Invoke(ParseResult parseResult)
	{
		PruneTarget target = parseResult.GetValue<PruneTarget>("--target");
		PathScope scope = Program.GetScope(parseResult);

		string[] entries = PathVariable.ReadEntries(scope);
		if (entries.Length == 0)
		{
			WriteLine("PATH is empty.");
			return 1;
		}


		var remainingEntries = new List<string>();
		var removedEntries = new List<string>();

		// The loop splits the entries into kept and removed, and both lists keep PATH order.
		foreach (string entry in entries)
		{
			if (PathVariable.IsStale(entry, target))
				removedEntries.Add(entry);
			else
				remainingEntries.Add(entry);
		}


		// With nothing stale the command exits with 1 and leaves PATH unwritten.
		if (removedEntries.Count == 0)
		{
			WriteLine("No stale paths found.");
			return 1;
		}


		PathVariable.Write(scope, remainingEntries);
		PathVariable.NotifyChanged();


		var output = new StringBuilder();

		foreach (string path in removedEntries)
			output.AppendLine($"Removed {path}");

		Out.Write(output);

		return 0;
	}
}
