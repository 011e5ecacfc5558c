/*
 * Removes PATH entries that are either given as arguments or picked in a full-screen list. With
 * arguments, each one is trimmed and checked so a missing one can be reported. All of them then go
 * to PathVariable.RemoveEntries in a single call. In the list, RunPicker keeps the cursor, the
 * scroll offset and the selection between redraws, and it writes PATH only after the user
 * confirms. Exit 0 means PATH was written and every given path was found.
 */
using System.Buffers;
using System.CommandLine;
using System.CommandLine.Invocation;
using System.Text;

using Pathman.Lib;

using static System.Console;

namespace Pathman.Cli;

internal sealed class RemoveCommand : SynchronousCommandLineAction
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


		if (parseResult.GetValue<bool>("--interactive"))
			return RemoveInteractively(scope, entries);


		// With no paths given this is an empty array, so the loop does nothing.
		string[] targetPaths = parseResult.GetValue<string[]>("paths") ?? [];
		List<string> paths = [];
		bool allRemoved = true;

		foreach (string targetPath in targetPaths)
		{
			string path = targetPath.Trim();
			paths.Add(path);

			// A path that is not found is reported and the exit code becomes 1, but the other
			// paths are still removed.
			if (!PathVariable.ContainsEntry(entries, path))
			{
				WriteLine(path + " is not in PATH.");
				allRemoved = false;
			}
		}

		string[] remainingEntries = PathVariable.RemoveEntries(entries, paths);
		// The same length means nothing was removed, so PATH is not written.
		if (remainingEntries.Length == entries.Length)
			return 1;


		PathVariable.Write(scope, remainingEntries);
		PathVariable.NotifyChanged();

		// Some paths removed and some not found still writes PATH, but the exit code is 1.
		return allRemoved ? 0 : 1;
	}


	private static int RemoveInteractively(PathScope scope, string[] entries)
	{
		// The list needs a real console to read keys from and draw on.
		if (IsInputRedirected || IsOutputRedirected)
		{
			WriteLine("Interactive mode needs a console. Pass the paths to remove instead.");
			return 1;
		}


		int pathLength = 0;

		foreach (string entry in entries)
			pathLength = Math.Max(pathLength, entry.Length);

		// Rented arrays can be longer than asked for and can hold old values. So only the first
		// entries.Length items are used, and the selection is cleared below.
		PathEntryStatus[] statuses = ArrayPool<PathEntryStatus>.Shared.Rent(entries.Length);
		bool[] selected = ArrayPool<bool>.Shared.Rent(entries.Length);
		// Six extra chars cover the "> [x] " prefix in front of the longest entry.
		char[] line = ArrayPool<char>.Shared.Rent(pathLength + 6);

		try
		{
			// A path's status does not change while the list is open, so look each one up once.
			for (int index = 0; index < entries.Length; index++)
				statuses[index] = PathVariable.GetStatus(entries[index]);


			Span<bool> selection = selected.AsSpan(0, entries.Length);
			selection.Clear();

			// Slicing to entries.Length keeps the extra pooled slots out of the picker.
			return RunPicker(scope, entries, statuses.AsSpan(0, entries.Length), selection, line);
		}
		finally
		{
			ArrayPool<PathEntryStatus>.Shared.Return(statuses);
			ArrayPool<bool>.Shared.Return(selected);
			ArrayPool<char>.Shared.Return(line);
		}
	}


	private static int RunPicker(PathScope scope, string[] entries, ReadOnlySpan<PathEntryStatus> statuses, Span<bool> selected, Span<char> line)
	{
		Span<char> status = stackalloc char[64];
		int cursor = 0;
		// firstVisible is the index of the top listed row. The list scrolls one row at a time to
		// follow the cursor instead of jumping by whole pages.
		int firstVisible = 0;

		using var frame = new ConsoleFrameRenderer();

		while (true)
		{
			frame.Begin();

			// Header and status lines take six rows, and the list always shows at least one row.
			// For example, Height 30 leaves 24 rows.
			int visible = Math.Max(1, frame.Height - 6);

			// Keep the cursor on screen.
			if (cursor < firstVisible)
				firstVisible = cursor;

			// With 24 rows on screen, starting at 0, moving the cursor to 30 sets firstVisible to
			// 7, so rows 7 to 30 are shown.
			if (cursor >= firstVisible + visible)
				firstVisible = cursor - visible + 1;


			// The count is taken again on each frame, so it stays right after A, N or I.
			int selectedCount = 0;

			foreach (bool mark in selected)
			{
				if (mark)
					selectedCount++;
			}


			frame.AppendLine("Select entries to remove from PATH");
			frame.AppendLine("[Up/Down] Move  [Space] Toggle  [A] All  [N] None  [I] Invert  [Enter] Remove  [Esc] Cancel");
			frame.AppendLine(string.Empty);


			int last = Math.Min(entries.Length, firstVisible + visible);

			for (int index = firstVisible; index < last; index++)
			{
				string note = statuses[index] switch
				{
					PathEntryStatus.Missing => "  missing",
					PathEntryStatus.Empty => "  empty",
					_ => string.Empty
				};


				line.TryWrite($"{(index == cursor ? '>' : ' ')} [{(selected[index] ? 'x' : ' ')}] {entries[index]}", out int lineLength);
				frame.AppendLine(line[..lineLength], note);
			}


			frame.AppendLine(string.Empty);

			status.TryWrite($"{selectedCount} of {entries.Length} selected", out int statusLength);
			frame.AppendLine(status[..statusLength]);

			frame.Draw();


			// When no key comes back, the loop draws the frame again and changes nothing.
			ConsoleKeyInfo? input = frame.ReadKey();

			if (input is null)
				continue;


			switch (input.Value.Key)
			{
				case ConsoleKey.UpArrow:
					if (cursor > 0)
						cursor--;

					break;

				case ConsoleKey.DownArrow:
					if (cursor < entries.Length - 1)
						cursor++;

					break;

				// These keys move by one screenful and stop at the first or last entry.
				case ConsoleKey.PageUp:
					cursor = Math.Max(0, cursor - visible);
					break;

				case ConsoleKey.PageDown:
					cursor = Math.Min(entries.Length - 1, cursor + visible);
					break;

				case ConsoleKey.Home:
					cursor = 0;
					break;

				case ConsoleKey.End:
					cursor = entries.Length - 1;
					break;

				case ConsoleKey.Spacebar:
					selected[cursor] = !selected[cursor];
					break;

				// Select everything.
				case ConsoleKey.A:
					selected.Fill(true);
					break;

				// Deselect everything.
				case ConsoleKey.N:
					selected.Clear();
					break;

				// Flip the selection, so you can pick what to keep rather than what to remove.
				case ConsoleKey.I:
					for (int index = 0; index < selected.Length; index++)
						selected[index] = !selected[index];

					break;

				case ConsoleKey.Enter:
				{
					// Enter does nothing while no entry is selected.
					if (selectedCount == 0)
						break;

					// Confirm before touching PATH, so a stray Enter can't take entries out.
					var targetPaths = new List<string>();

					// The chosen paths are collected in PATH order, which is also the order they
					// are listed in below.
					for (int index = 0; index < entries.Length; index++)
					{
						if (selected[index])
							targetPaths.Add(entries[index]);
					}

					var prompt = new StringBuilder();
					prompt.AppendLine($"Remove {targetPaths.Count} {(targetPaths.Count == 1 ? "entry" : "entries")} from PATH?");
					prompt.AppendLine();

					foreach (string path in targetPaths)
						prompt.AppendLine(path);

					prompt.AppendLine();
					prompt.Append("Press Y to remove, or any other key to go back to the list.");

					Clear();
					Out.Write(prompt);

					// Passing true keeps the key from being echoed onto the prompt.
					if (ReadKey(true).Key == ConsoleKey.Y)
					{
						Clear();

						PathVariable.Write(scope, PathVariable.RemoveEntries(entries, targetPaths));
						PathVariable.NotifyChanged();

						var output = new StringBuilder();

						foreach (string path in targetPaths)
							output.AppendLine($"Removed {path}");

						Out.Write(output);

						return 0;
					}


					// The prompt was drawn outside the renderer, so the renderer is invalidated
					// before the list is shown again.
					frame.Invalidate();
					break;
				}

				// Esc and Q both cancel and exit with 1, leaving PATH unchanged.
				case ConsoleKey.Escape:
				case ConsoleKey.Q:
					Clear();
					WriteLine("Nothing removed.");

					return 1;
			}
		}
	}
}
