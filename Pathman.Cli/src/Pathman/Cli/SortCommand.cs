/*
 * Sorts the scope's PATH entries by the --by key through PathVariable.Sort. When the order does
 * not change, it exits with 1 and writes nothing. Otherwise it writes the new order and announces
 * the change, unless --dry is given. In both of those cases it prints the sorted list.
 */
using System.CommandLine;
using System.CommandLine.Invocation;

using Pathman.Lib;

using static System.Console;

namespace Pathman.Cli;

internal sealed class SortCommand : SynchronousCommandLineAction
{
	public override int Invoke(ParseResult parseResult)
	{
		PathSortKey by = parseResult.GetValue<PathSortKey>("--by");
		PathScope scope = Program.GetScope(parseResult);

		string[] entries = PathVariable.ReadEntries(scope);
		if (entries.Length == 0)
		{
			WriteLine("PATH is empty.");
			return 1;
		}


		string[] sorted = PathVariable.Sort(entries, by);

		// The entries are compared one by one, so any change in order counts as unsorted.
		if (sorted.AsSpan().SequenceEqual(entries))
		{
			WriteLine("PATH is already sorted by " + by.ToString().ToLowerInvariant() + ".");
			return 1;
		}


		if (!parseResult.GetValue<bool>("--dry"))
		{
			PathVariable.Write(scope, sorted);
			PathVariable.NotifyChanged();
		}

		// The sorted list is printed in dry runs as well.
		WriteLine(string.Join("\r\n", sorted));

		return 0;
	}
}
