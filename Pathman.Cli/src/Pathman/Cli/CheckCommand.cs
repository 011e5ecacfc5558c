/*
 * Reports whether a path is among the PATH entries of the chosen scope, and sets the exit code to
 * match: 0 when it is found, 1 when it is not or when PATH is empty. The path is compared either
 * as an entry through PathVariable.ContainsEntry or, with --glob, as a pattern tried against every
 * entry. --quiet turns off all output, so only the exit code is left.
 */
using System.CommandLine;
using System.CommandLine.Invocation;

using Pathman.Lib;

using static System.Console;

namespace Pathman.Cli;

internal sealed class CheckCommand : SynchronousCommandLineAction
{
	public override int Invoke(ParseResult parseResult)
	{
		// Trimmed, so spaces around the argument do not stop it from matching.
		string path = parseResult.GetRequiredValue<string>("path").Trim();
		bool quiet = parseResult.GetValue<bool>("--quiet");
		bool glob = parseResult.GetValue<bool>("--glob");

		string[] entries = PathVariable.ReadEntries(Program.GetScope(parseResult));
		if (entries.Length == 0)
		{
			if (!quiet)
				WriteLine("PATH is empty.");

			// An empty PATH counts as not found.
			return 1;
		}


		if (glob)
		{
			var pattern = new Glob(path, true);
			var matches = new List<string>();

			foreach (string entry in entries)
			{
				if (pattern.IsMatchRawOrExpanded(entry))
				{
					// In quiet mode only the exit code matters, so the first match ends the scan.
					if (quiet)
						return 0;

					matches.Add(entry);
				}
			}

			if (matches.Count == 0)
			{
				if (!quiet)
					WriteLine("No matches found.");

				return 1;
			}

			// Matches are printed one per line, in PATH order.
			WriteLine(string.Join("\r\n", matches));
			return 0;
		}


		if (PathVariable.ContainsEntry(entries, path))
		{
			if (!quiet)
				WriteLine(path + " is in PATH.");

			return 0;
		}

		if (!quiet)
			WriteLine(path + " is not in PATH.");

		return 1;
	}
}
