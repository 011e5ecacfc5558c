using System.Buffers;
using System.CommandLine;
using System.CommandLine.Invocation;

using Pathman.Lib;

using static System.Console;

namespace Pathman.Cli;

internal sealed class MoveCommand : SynchronousCommandLineAction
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


		string? argument = parseResult.GetValue<string>("path");
		// The path is optional. Without it, index 0 is only where the picker's cursor starts.
		string? path = argument is null ? null : Program.ResolvePath(argument);

		int entryIndex = path is null ? 0 : FindEntry(entries, path);
		if (entryIndex < 0)
		{
			WriteLine(path + " is not in PATH.");
			return 1;
		}


		string? destination = parseResult.GetValue<string>("--to");
		bool up = parseResult.GetValue<bool>("--up");
		bool down = parseResult.GetValue<bool>("--down");
		bool top = parseResult.GetValue<bool>("--top");
		bool bottom = parseResult.GetValue<bool>("--bottom");


		// Nothing to move the entry by, so pick it and where to put it out of a list.
		if (!up && !down && !top && !bottom && destination is null)
			return MoveInteractively(scope, entries, entryIndex, path is not null);


		// The rented array can be longer than entries.Length and hold stale flags. Select
		// overwrites every slot that is used.
		bool[] selectedFlags = ArrayPool<bool>.Shared.Rent(entries.Length);

		try
		{
			Span<bool> selection = selectedFlags.AsSpan(0, entries.Length);
			// Every entry that is the same as the given one is selected, so its duplicates move
			// with it.
			Select(entries, entries[entryIndex], selection);

			string[] movedEntries;
			string destinationText;

			if (destination is not null)
			{
				string targetPath = Program.ResolvePath(destination);
				int targetIndex = FindEntry(entries, targetPath);

				if (targetIndex < 0)
				{
					WriteLine(targetPath + " is not in PATH.");
					return 1;
				}

				// The target is one of the selected copies, so it cannot be placed relative to
				// itself.
				if (selection[targetIndex])
				{
					WriteLine(path + " and " + targetPath + " are the same directory.");
					return 1;
				}

				bool after = parseResult.GetValue<bool>("--after");
				// The entry goes before the target unless --after is given.
				var placement = after ? MovePlacement.After : MovePlacement.Before;

				movedEntries = PathVariable.MoveTo(entries, selection, targetIndex, placement);
				destinationText = placement.ToString().ToLowerInvariant() + " " + entries[targetIndex];
			}
			else if (up)
			{
				movedEntries = PathVariable.MoveUp(entries, selection);
				destinationText = "up";
			}
			else if (down)
			{
				movedEntries = PathVariable.MoveDown(entries, selection);
				destinationText = "down";
			}
			else if (top)
			{
				movedEntries = PathVariable.MoveToTop(entries, selection);
				destinationText = "to the top";
			}
			else
			{
				movedEntries = PathVariable.MoveToBottom(entries, selection);
				destinationText = "to the bottom";
			}

			// Write compares the result with the original list and exits 1 when nothing changed.
			return Write(scope, entries, movedEntries, entries[entryIndex], destinationText);
		}
		finally
		{
			ArrayPool<bool>.Shared.Return(selectedFlags);
		}
	}


	/// <summary>
	/// Picks an entry, then where to move it: the top, the bottom, or before or after another entry.
	/// <paramref name="hasEntry"/> skips the entry picker when the entry was given as the command's
	/// argument rather than chosen here.
	/// </summary>
	private static int MoveInteractively(PathScope scope, string[] entries, int entryIndex, bool hasEntry)
	{
		if (IsInputRedirected || IsOutputRedirected)
		{
			WriteLine("Interactive mode needs a console. Use --up, --down, --top, --bottom or --to instead.");
			return 1;
		}


		int pathLength = 0;

		foreach (string entry in entries)
			pathLength = Math.Max(pathLength, entry.Length);


		// The prefix "> * nnnn  " is 10 characters while index numbers have up to four digits.
		// Adding 16 leaves room for wider numbers, so a 30-character entry needs 46.
		char[] line = ArrayPool<char>.Shared.Rent(pathLength + 16);
		bool[] selectedFlags = ArrayPool<bool>.Shared.Rent(entries.Length);

		try
		{
			using var frame = new ConsoleFrameRenderer();
			Span<bool> selection = selectedFlags.AsSpan(0, entries.Length);

			while (true)
			{
				if (!hasEntry)
				{
					// No entry is marked, so any of them can be chosen.
					ConsoleKey picked = PickEntry(frame, entries, "Select the entry to move", "[Up/Down] Move  [Enter] Select  [Esc] Cancel", ref entryIndex, marked: -1, allowEnds: false, line);

					if (picked is not ConsoleKey.Enter)
						return Cancel();
				}


				// The target cursor starts on the entry itself, where Enter does nothing.
				int targetIndex = entryIndex;

				while (true)
				{
					ConsoleKey picked = PickEntry(frame, entries,
						"Select where to move " + entries[entryIndex] + " (marked with *)",
						"[Up/Down] Move  [Enter] Select  [T] Top  [B] Bottom  [Esc] Back",
						ref targetIndex, marked: entryIndex, allowEnds: true, line);

					if (picked is ConsoleKey.Escape)
						break;


					// Only the picked position is selected, so copies of the same path elsewhere
					// stay where they are.
					selection.Clear();
					selection[entryIndex] = true;

					if (picked is ConsoleKey.B)
					{
						Clear();
						return Write(scope, entries, PathVariable.MoveToBottom(entries, selection), entries[entryIndex], "to the bottom");
					}

					if (picked is ConsoleKey.T)
					{
						Clear();
						return Write(scope, entries, PathVariable.MoveToTop(entries, selection), entries[entryIndex], "to the top");
					}


					MovePlacement? placement = AskPlacement(frame, entries[entryIndex], entries[targetIndex]);

					// Esc at the placement prompt returns to the target list, with the cursor
					// where it was.
					if (placement is null)
						continue;


					Clear();

					string destination = placement.Value.ToString().ToLowerInvariant() + " " + entries[targetIndex];
					return Write(scope, entries, PathVariable.MoveTo(entries, selection, targetIndex, placement.Value), entries[entryIndex], destination);
				}


				// Esc goes back to picking the entry to move, so when it was given on the command
				// line there is no earlier list to return to.
				if (hasEntry)
					return Cancel();
			}
		}
		finally
		{
			ArrayPool<char>.Shared.Return(line);
			ArrayPool<bool>.Shared.Return(selectedFlags);
		}
	}


	/// <summary>
	/// Shows a paged list of <paramref name="entries"/> with the cursor on <paramref name="cursor"/>,
	/// returning the key that ended it: Enter, Esc, or with <paramref name="allowEnds"/> also
	/// <c>ConsoleKey.T</c> or <c>ConsoleKey.B</c>.
	/// </summary>
	private static ConsoleKey PickEntry(ConsoleFrameRenderer frame, string[] entries, string title, string keys, ref int cursor, int marked, bool allowEnds, Span<char> line)
	{
		Span<char> status = stackalloc char[64];

		while (true)
		{
			frame.Begin();

			int visible = Math.Max(1, frame.Height - 6);
			// This rounds up, so 50 entries with 24 visible make 3 pages.
			int pages = (entries.Length + visible - 1) / visible;
			// The page follows the cursor, so the list jumps a whole page at a time instead of
			// scrolling.
			int page = cursor / visible;


			frame.AppendLine(title);
			frame.AppendLine(keys);
			frame.AppendLine(string.Empty);


			for (int row = 0; row < visible; row++)
			{
				int index = page * visible + row;

				if (index >= entries.Length)
				{
					// Blank rows keep these prompts the same height when a page is partly filled.
					frame.AppendLine(string.Empty);
					continue;
				}

				// Which entry is which stays readable when there are more than a screenful.
				line.TryWrite($"{(index == cursor ? '>' : ' ')} {(index == marked ? '*' : ' ')} {index + 1,4}  {entries[index]}", out int lineLength);
				frame.AppendLine(line[..lineLength]);
			}


			frame.AppendLine(string.Empty);

			status.TryWrite($"Entry {cursor + 1} of {entries.Length}, page {page + 1} of {pages}", out int statusLength);
			frame.AppendLine(status[..statusLength]);

			frame.Draw();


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

				// It cannot be moved relative to itself, so this does nothing there.
				case ConsoleKey.Enter:
					if (cursor != marked)
						return ConsoleKey.Enter;

					break;

				case ConsoleKey.T:
				case ConsoleKey.B:
					if (allowEnds)
						return input.Value.Key;

					break;

				// Q acts like Esc.
				case ConsoleKey.Escape:
				case ConsoleKey.Q:
					return ConsoleKey.Escape;
			}
		}
	}


	/// <summary>
	/// Returns the placement for <paramref name="entry"/> across from <paramref name="target"/>, or
	/// <see langword="null"/> when it is escaped to pick a different spot.
	/// </summary>
	private static MovePlacement? AskPlacement(ConsoleFrameRenderer frame, string entry, string target)
	{
		// This prompt shares the frame with the list but has different lines, so the frame is
		// invalidated both when entering and when leaving.
		frame.Invalidate();

		try
		{
			while (true)
			{
				frame.Begin();

				frame.AppendLine("Move " + entry);
				frame.AppendLine("before or after " + target + "?");
				frame.AppendLine(string.Empty);
				frame.AppendLine("[Enter] or [B] Before  [A] After  [Esc] Back");

				frame.Draw();

				// A null key only redraws the prompt, and keys not listed below are ignored.
				ConsoleKey? key = frame.ReadKey()?.Key;

				switch (key)
				{
					case ConsoleKey.Enter:
					case ConsoleKey.B:
						return MovePlacement.Before;

					case ConsoleKey.A:
						return MovePlacement.After;

					case ConsoleKey.Escape:
						return null;
				}
			}
		}
		finally
		{
			frame.Invalidate();
		}
	}


	/// <summary>
	/// Returns 0 when PATH was written, and 1 when the move left it unchanged.
	/// </summary>
	private static int Write(PathScope scope, string[] entries, string[] movedEntries, string entry, string destination)
	{
		// Moving to where it already is left the list as it was, so there is nothing to write and
		// nothing to say was moved.
		if (movedEntries.AsSpan().SequenceEqual(entries))
		{
			WriteLine(entry + " is already there, so PATH is unchanged.");
			return 1;
		}


		PathVariable.Write(scope, movedEntries);
		PathVariable.NotifyChanged();

		WriteLine($"Moved {entry} {destination}.");

		return 0;
	}


	private static int Cancel()
	{
		Clear();
		WriteLine("Nothing moved.");

		return 1;
	}


	/// <summary>
	/// Returns the index of the first entry that IsSameEntry matches, or -1 when none does.
	/// </summary>
	private static int FindEntry(string[] entries, string path)
	{
		for (int index = 0; index < entries.Length; index++)
		{
			if (PathVariable.IsSameEntry(entries[index], path))
				return index;
		}

		return -1;
	}


	private static void Select(string[] entries, string path, Span<bool> selection)
	{
		for (int index = 0; index < entries.Length; index++)
			selection[index] = PathVariable.IsSameEntry(entries[index], path);
	}
}
