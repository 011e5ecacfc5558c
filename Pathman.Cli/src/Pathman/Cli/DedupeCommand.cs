/*
 * Takes duplicate entries out of the scope's PATH. PathVariable.RemoveDuplicates returns the
 * entries to keep and fills a list of the ones it dropped. Unless --dry is given, the kept list is
 * written and the change is announced. Each dropped entry is then reported.
 */
using System.CommandLine;
using System.CommandLine.Invocation;
using System.Text;

using Pathman.Lib;

using static System.Console;

namespace Pathman.Cli;

internal sealed class DedupeCommand : SynchronousCommandLineAction
{
	public override int Invoke(ParseResult parseResult)
	{
		PathScope scope = Program.GetScope(parseResult);

		string[] entries = PathVariable.ReadEntries(scope);
		if (entries.Length == 0)
		{
			WriteLine("PATH is empty.");
			return 1;
		}

		string[] remaining = PathVariable.RemoveDuplicates(entries, out List<string> removed);
		if (removed.Count == 0)
		{
			WriteLine("No duplicate paths found.");
			// Nothing to drop gives exit 1 and nothing is written, with or without --dry.
			return 1;
		}

		bool dryRun = parseResult.GetValue<bool>("--dry");
		if (!dryRun)
		{
			PathVariable.Write(scope, remaining);
			PathVariable.NotifyChanged();
		}

		var output = new StringBuilder();

		// The messages are built in one buffer and written out once.
		foreach (string entry in removed)
			output.AppendLine(dryRun ? "Would remove " + entry : "Removed " + entry);

		Out.Write(output);

		return 0;
	}
}
