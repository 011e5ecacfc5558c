using System.CommandLine;
using System.CommandLine.Invocation;
using Pathman.Lib;

namespace Pathman.Cli;

/// <summary>
/// Lists the PATH entries of the chosen scope. It can keep only stale entries and can page them
/// interactively.
/// </summary>
internal sealed class ListCommandAction : SynchronousCommandLineAction
{
    public override int Invoke(ParseResult parseResult)
    {
        bool interactive = parseResult.GetValue<bool>("--interactive");
        bool stale = parseResult.GetValue<bool>("--stale");

        string[] paths = PathVariable.ReadEntries(Program.GetScope(parseResult));

        // An empty result, and an empty stale filter below, exit with 1 so scripts can tell that
        // nothing was listed.
        if (paths.Length == 0)
        {
            Console.WriteLine("PATH is empty.");
            return 1;
        }

        if (stale)
        {
            List<string> staleEntries = [];

            foreach (string entry in paths)
            {
                if (PathVariable.IsStale(entry, PruneTarget.MissingOrEmpty))
                {
                    staleEntries.Add(entry);
                }
            }

            if (staleEntries.Count == 0)
            {
                Console.WriteLine("No stale paths found.");
                return 1;
            }

            paths = staleEntries.ToArray();
        }

        if (interactive)
        {
            // Paging redraws the screen and reads single keys, which needs a real console on both
            // ends.
            if (Console.IsInputRedirected || Console.IsOutputRedirected)
            {
                Console.WriteLine("Interactive mode needs a console.");
                return 1;
            }

            int pageIndex = 0;
            // 64 characters fit the longest header, two ten-digit page numbers included. If
            // writing fails anyway, an empty header is drawn.
            Span<char> header = stackalloc char[64];

            using (ConsoleFrameRenderer canvas = new())
            {
                while (true)
                {
                    canvas.Begin();

                    // Each frame uses pageSize + 4 lines: header, blank, rows, blank and key help.
                    // The Max keeps at least one row on a tiny window. For example, Height 30
                    // gives 25 rows, and 60 entries then make 3 pages.
                    int pageSize = Math.Max(1, canvas.Height - 5);
                    int pageCount = (paths.Length + pageSize - 1) / pageSize;

                    // Recomputed every frame because a resized window changes pageSize. pageCount
                    // is at least 1 because paths is never empty here.
                    pageIndex = Math.Min(pageIndex, pageCount - 1);

                    if (!header.TryWrite($"PATH (Page {pageIndex + 1}/{pageCount}):", out int headerLength))
                    {
                        headerLength = 0;
                    }

                    canvas.AppendLine(header[..headerLength]);
                    canvas.AppendLine(string.Empty);

                    for (int row = 0; row < pageSize; row++)
                    {
                        int index = pageIndex * pageSize + row;
                        // A short last page is padded with blank lines, so the footer stays on the
                        // same row.
                        canvas.AppendLine(index < paths.Length ? paths[index] : string.Empty);
                    }

                    canvas.AppendLine(string.Empty);
                    canvas.AppendLine("[Up/Down] Page  [Home/End] First/Last  [Q] Quit");
                    canvas.Draw();

                    ConsoleKeyInfo? key = canvas.ReadKey();
                    if (key is null)
                    {
                        // With no key, the loop redraws the frame without changing the page.
                        continue;
                    }

                    switch (key.Value.Key)
                    {
                        case ConsoleKey.PageUp:
                        case ConsoleKey.UpArrow:
                            if (pageIndex > 0)
                            {
                                pageIndex--;
                            }
                            break;

                        case ConsoleKey.PageDown:
                        case ConsoleKey.DownArrow:
                            if (pageIndex < pageCount - 1)
                            {
                                pageIndex++;
                            }
                            break;

                        case ConsoleKey.Home:
                            pageIndex = 0;
                            break;

                        case ConsoleKey.End:
                            pageIndex = pageCount - 1;
                            break;

                        case ConsoleKey.Escape:
                        case ConsoleKey.Q:
                            Console.WriteLine();
                            return 0;
                    }
                }
            }
        }

        Console.WriteLine(string.Join("\r\n", paths));
        return 0;
    }
}
