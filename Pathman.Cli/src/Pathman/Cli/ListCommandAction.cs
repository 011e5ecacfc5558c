/*
 * Reads the PATH entries for the chosen scope, optionally keeps only stale ones, then either
 * prints them one per line or pages through them on a ConsoleFrameRenderer. In paged mode each pass
 * rebuilds and redraws the whole screen, then waits for a key. It returns 1 for an empty PATH,
 * when no stale entries are found, or when the console is redirected, and 0 otherwise.
 */
using System.CommandLine.Invocation;
using Pathman.Lib;

namespace Pathman.Cli;

/// <summary>
/// Implements <c>pathman list</c>: prints the PATH entries, or pages through them interactively.
/// </summary>
internal sealed class ListCommandAction : SynchronousCommandLineAction
{

	public override int Invoke(System.CommandLine.ParseResult parseResult)
	{
		var interactive = parseResult.GetValue<bool>("--interactive");
		var stale = parseResult.GetValue<bool>("--stale");
		var entries = PathVariable.ReadEntries(Program.GetScope(parseResult));

		if (entries.Length == 0)
		{
			Console.WriteLine("PATH is empty.");

			return 1;
		}

		if (stale)
		{
			var staleEntries = new List<string>();

			foreach (var entry in entries)
			{
				if (PathVariable.IsStale(entry, PruneTarget.All))
				{
					staleEntries.Add(entry);
				}
			}

			if (staleEntries.Count == 0)
			{
				Console.WriteLine("No stale paths found.");

				return 1;
			}

			entries = staleEntries.ToArray();
		}

		if (!interactive)
		{
			Console.WriteLine(string.Join(Environment.NewLine, entries));

			return 0;
		}

		if (Console.IsInputRedirected || Console.IsOutputRedirected)
		{
			Console.WriteLine("Interactive mode needs a console.");

			return 1;
		}

		var page = 0;
		Span<char> header = stackalloc char[64];
		using var screen = new ConsoleFrameRenderer();

		while (true)
		{
			screen.Begin();

			// Five lines are kept free besides the rows, and at least one row always fits; a
			// 25-line window gives 20 rows, so 45 entries make (45 + 19) / 20 = 3 pages.
			var rows = Math.Max(1, screen.Height - 5);
			var pages = (entries.Length + rows - 1) / rows;
			// The layout is recomputed on every pass, so after the window grows the page index is
			// clamped back into range; entries is never empty here, so pages is at least 1.
			page = Math.Min(page, pages - 1);

			header.TryWrite($"PATH (Page {page + 1}/{pages}):", out var headerLength);
			screen.AppendLine(header[..headerLength]);
			screen.AppendLine(string.Empty.AsSpan());

			for (var row = 0; row < rows; row++)
			{
				// Rows past the last entry are filled with empty lines, so a short last page still
				// covers the whole area.
				var entry = (page * rows + row) < entries.Length ? entries[page * rows + row] : string.Empty;
				screen.AppendLine(entry.AsSpan());
			}

			screen.AppendLine(string.Empty.AsSpan());
			screen.AppendLine("[Up/Down] Page  [Home/End] First/Last  [Q] Quit".AsSpan());

			screen.Draw();

			var key = screen.ReadKey();
			// A null key just redraws, which also picks up a new window size.
			if (key is null)
			{
				continue;
			}

			switch (key.Value.Key)
			{
				// The guards make Up at the first page and Down at the last page fall through with
				// no change, followed by a plain redraw.
				case ConsoleKey.UpArrow or ConsoleKey.PageUp when page > 0:
					page--;

					break;

				case ConsoleKey.DownArrow or ConsoleKey.PageDown when page < pages - 1:
					page++;

					break;

				case ConsoleKey.Home:
					page = 0;

					break;

				case ConsoleKey.End:
					page = pages - 1;

					break;

				case ConsoleKey.Q or ConsoleKey.Escape:
					Console.WriteLine();

					return 0;
			}
		}
	}

}
