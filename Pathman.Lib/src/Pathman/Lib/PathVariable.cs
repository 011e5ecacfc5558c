using System.Buffers;
using System.Collections;
using System.Diagnostics;
using System.IO.Enumeration;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.UI.WindowsAndMessaging;
namespace Pathman.Lib;
/// <summary>
/// Array methods return new arrays and leave their input unchanged. The Move methods rewrite the
/// selection span in place.
/// </summary>
public static class PathVariable {
	//https://learn.microsoft.com/en-us/dotnet/api/system.io.enumerationoptions
	private static readonly EnumerationOptions AnyEntryEnumerationOptions = new() {
		//The default attributes skip hidden and system entries.
		AttributesToSkip = 0,
		IgnoreInaccessible = false,
		RecurseSubdirectories = false,
	};
	private static int CompareExpanded(ReadOnlySpan<char> entry, ReadOnlySpan<char> other, PathSortKey sortKey) {
		return sortKey switch {
			PathSortKey.Name => entry.CompareTo(other, StringComparison.OrdinalIgnoreCase),
			//The name ordinally breaks ties between equal lengths.
			PathSortKey.Length => entry.Length == other.Length ? entry.CompareTo(other, StringComparison.OrdinalIgnoreCase) : entry.Length.CompareTo(other.Length),
			_ => throw new UnreachableException($"Unknown sort key '{sortKey}'."),
		};
	}
	/// <summary>
	/// Compares two entries by their expansions with trailing separators trimmed, as Sort does.
	/// </summary>
	public static int Compare(string entry, string other, PathSortKey sortKey) {
		//https://learn.microsoft.com/en-us/windows/win32/fileio/naming-a-file#maximum-path-length-limitation
		Span<char> entryBuffer = stackalloc char[260];
		Span<char> otherBuffer = stackalloc char[260];
		using ExpandedEntry expandedEntry = new(entry, entryBuffer);
		using ExpandedEntry expandedOther = new(other, otherBuffer);
		return CompareExpanded(Path.TrimEndingDirectorySeparator(expandedEntry.Value), Path.TrimEndingDirectorySeparator(expandedOther.Value), sortKey);
	}
	internal static bool IsExpandable(string entry) {
		//https://learn.microsoft.com/en-us/windows/win32/fileio/naming-a-file#maximum-path-length-limitation
		Span<char> buffer = stackalloc char[260];
		using ExpandedEntry expanded = new(entry, buffer);
		// True only when expansion changes the text. An undefined variable or a failed expansion
		// counts as not expandable.
		return !expanded.Value.SequenceEqual(entry);
	}
	//Trailing backslashes are ignored, 'C:\foo' is equal to 'C:\foo\'.
	internal static bool IsSameEntry(ReadOnlySpan<char> entry, ReadOnlySpan<char> path) {
		// Entries compare raw, so '%SystemRoot%' and its expansion differ. A root such as 'C:\'
		// keeps its separator.
		return Path.TrimEndingDirectorySeparator(entry).Equals(Path.TrimEndingDirectorySeparator(path), StringComparison.OrdinalIgnoreCase);
	}
	//https://learn.microsoft.com/en-us/dotnet/api/microsoft.win32.registrykey.getvalue#remarks
	public static string? Read(PathScope scope) {
		using RegistryKey? environment = OpenEnvironmentKey(scope, writable: false);
		// Null when the key or value is missing or isn't a string. Variables come back unexpanded,
		// so writing the value back keeps them.
		return environment?.GetValue("Path", defaultValue: null, RegistryValueOptions.DoNotExpandEnvironmentNames) as string;
	}
	public static string[] ReadEntries(PathScope scope) {
		return Split(Read(scope));
	}
	/// <summary>
	/// Entries are joined without escaping, so one containing ';' reads back as two.
	/// </summary>
	public static void Write(PathScope scope, IEnumerable<string> entries) {
		using RegistryKey environment = OpenEnvironmentKey(scope, writable: true) ?? throw new InvalidOperationException($"Could not open the {scope} environment registry key.");
		//ExpandString keeps the value readable by tools that expand unexpanded variables.
		environment.SetValue("Path", string.Join(';', entries), RegistryValueKind.ExpandString);
	}
	//A new Path variable in the registry isn't visible until the shell picks up the change.
	//https://learn.microsoft.com/en-us/windows/win32/procthread/changing-environment-variables
	//https://learn.microsoft.com/en-us/windows/win32/winmsg/wm-settingchange
	public static unsafe void NotifyChanged() {
		// Each window gets up to 1000 ms and hung ones are skipped. The result is discarded, so a
		// failed notification doesn't fail the write.
		fixed (char* environment = "Environment")
			_ = PInvoke.SendMessageTimeout(HWND.HWND_BROADCAST, Msg: 0x001A, wParam: new(0), lParam: new((nint)environment), SEND_MESSAGE_TIMEOUT_FLAGS.SMTO_ABORTIFHUNG, uTimeout: 1000, lpdwResult: null);
	}
	public static string[] Split(string? path) {
		// Example: "C:\a;; ;C:\b " splits to ["C:\a", "C:\b"]. Null or whitespace gives an empty
		// array.
		return string.IsNullOrWhiteSpace(path) ? [] : path.Split(';', options: StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
	}
	//Entries keep their raw values, so a literal '%' in a path is never misread as a variable.
	public static bool ContainsEntry(IEnumerable<string> entries, string path) {
		foreach (string entry in entries)
			if (IsSameEntry(entry, path))
				return true;
		return false;
	}
	public static string[] RemoveEntries(string[] entries, IReadOnlyCollection<string> paths) {
		// The rented array may be longer than asked for; only the first count slots are copied
		// out.
		string[] filled = ArrayPool<string>.Shared.Rent(entries.Length);
		int count = 0;
		try {
			foreach (string entry in entries)
				if (!ContainsEntry(paths, entry))
					filled[count++] = entry;
			return filled.AsSpan(0, count).ToArray();
		}
		finally {
			ArrayPool<string>.Shared.Return(filled, clearArray: true);
		}
	}
	/// <summary>
	/// The first occurrence keeps its slot. A later expandable duplicate replaces an unexpandable
	/// one there, and the replaced text goes to duplicates.
	/// </summary>
	public static string[] RemoveDuplicates(string[] entries, out List<string> duplicates) {
		string[] filled = ArrayPool<string>.Shared.Rent(entries.Length);
		//Each kept entry's expansion sits beside it, expanded once as Sort does; a replacement expands the same.
		string[] expandedFilled = ArrayPool<string>.Shared.Rent(entries.Length);
		int count = 0;
		duplicates = [];
		try {
			Span<char> buffer = stackalloc char[260];
			foreach (string entry in entries) {
				string expanded;
				using (ExpandedEntry expandedEntry = new(entry, buffer))
					expanded = new(expandedEntry.Value);
				int existing = -1;
				for (int i = 0; i < count; ++i) {
					if (IsSameEntry(expandedFilled[i], expanded)) {
						existing = i;
						break;
					}
				}
				if (existing < 0) {
					expandedFilled[count] = expanded;
					filled[count++] = entry;
					continue;
				}
				//Keep the one with expandable variables, as it's the more likely starting point for edits.
				if (!IsExpandable(filled[existing]) && IsExpandable(entry)) {
					duplicates.Add(filled[existing]);
					filled[existing] = entry;
				}
				else {
					duplicates.Add(entry);
				}
			}
			return filled.AsSpan(0, count).ToArray();
		}
		finally {
			ArrayPool<string>.Shared.Return(filled, clearArray: true);
			ArrayPool<string>.Shared.Return(expandedFilled, clearArray: true);
		}
	}
	public static string[] Sort(string[] entries, PathSortKey sortKey) {
		//Expanded once ahead of the sort, the comparer runs at O(n log n) and re-expanding there compounds.
		string[] expandedEntries = ArrayPool<string>.Shared.Rent(entries.Length);
		//Sorted as indexes into the two parallel arrays, so a 'Path' entry never moves without its expansion.
		int[] indices = ArrayPool<int>.Shared.Rent(entries.Length);
		try {
			// The buffer is reused for each entry; each ExpandedEntry is disposed before the next
			// iteration writes to it.
			Span<char> buffer = stackalloc char[260];
			for (int i = 0; i < entries.Length; ++i) {
				using ExpandedEntry expanded = new(entries[i], buffer);
				// Copied into a string because Value may point into the reused buffer or into a
				// pool array that Dispose returns.
				expandedEntries[i] = new(Path.TrimEndingDirectorySeparator(expanded.Value));
				indices[i] = i;
			}
			//https://learn.microsoft.com/en-us/dotnet/api/system.memoryextensions.sort#system-memoryextensions-sort-1(system-span((-0))-system-comparison((-0)))
			//Quicksort isn't stable, so original order breaks the remaining ties.
			indices.AsSpan(0, entries.Length).Sort(delegate (int left, int right) {
				int comparison = CompareExpanded(expandedEntries[left].AsSpan(), expandedEntries[right].AsSpan(), sortKey);
				return comparison != 0 ? comparison : left.CompareTo(right);
			});
			string[] sorted = new string[entries.Length];
			for (int i = 0; i < entries.Length; ++i)
				sorted[i] = entries[indices[i]];
			return sorted;
		}
		finally {
			ArrayPool<string>.Shared.Return(expandedEntries, clearArray: true);
			ArrayPool<int>.Shared.Return(indices);
		}
	}
	//The flags follow their entries across the moves.
	public static string[] MoveUp(string[] entries, Span<bool> selected) {
		ValidateSelection(entries, selected);
		string[] moved = [.. entries];
		// Scanning from the top moves a selected block up as a whole: [a,b,c] with b and c
		// selected becomes [b,c,a].
		for (int i = 1; i < moved.Length; ++i)
			if (selected[i] && !selected[i - 1]) {
				(moved[i - 1], moved[i], selected[i - 1], selected[i]) = (moved[i], moved[i - 1], true, false);
			}
		return moved;
	}
	public static string[] MoveDown(string[] entries, Span<bool> selected) {
		ValidateSelection(entries, selected);
		string[] moved = [.. entries];
		// Scanning from the bottom lets a selected block move down together rather than only its
		// last entry.
		for (int i = moved.Length - 2; i >= 0; --i)
			if (selected[i] && !selected[i + 1]) {
				(moved[i], moved[i + 1], selected[i], selected[i + 1]) = (moved[i + 1], moved[i], false, true);
			}
		return moved;
	}
	public static string[] MoveToTop(string[] entries, Span<bool> selected) {
		ValidateSelection(entries, selected);
		return MoveSelected(entries, selected, unselectedBefore: 0);
	}
	public static string[] MoveToBottom(string[] entries, Span<bool> selected) {
		ValidateSelection(entries, selected);
		return MoveSelected(entries, selected, unselectedBefore: entries.Length - selected.Count(true));
	}
	//The flags follow their entries, matching MoveUp and MoveDown.
	public static string[] MoveTo(string[] entries, Span<bool> selected, int target, MovePlacement placement) {
		ValidateSelection(entries, selected);
		// A target outside the entries throws from the span indexer.
		if (selected[target])
			throw new ArgumentException("The selected entries can't be moved next to themselves.", paramName: nameof(target));
		//The target's position among the entries that stay put.
		int unselectedBefore = 0;
		for (int i = 0; i < target; ++i)
			if (!selected[i])
				++unselectedBefore;
		// Example: [a,b,c,d] with d selected and b as the target. After gives 2 and [a,b,d,c];
		// Before gives 1 and [a,d,b,c].
		return MoveSelected(entries, selected, placement == MovePlacement.After ? unselectedBefore + 1 : unselectedBefore);
	}
	//The selected entries keep their relative order in the new spot.
	private static string[] MoveSelected(string[] entries, Span<bool> selected, int unselectedBefore) {
		int selectedCount = selected.Count(true);
		string[] moved = new string[entries.Length];
		int nextSelected = 0;
		int nextUnselected = 0;
		for (int i = 0; i < entries.Length; ++i) {
			if (selected[i])
				moved[unselectedBefore + nextSelected++] = entries[i];
			else {
				// Unselected entries fill the slots before the block; the rest shift past it by
				// the block's size.
				moved[nextUnselected < unselectedBefore ? nextUnselected : nextUnselected + selectedCount] = entries[i];
				++nextUnselected;
			}
		}
		selected.Clear();
		selected.Slice(unselectedBefore, selectedCount).Fill(true);
		return moved;
	}
	private static void ValidateSelection(string[] entries, Span<bool> selected) {
		if (selected.Length != entries.Length)
			throw new ArgumentException("The selection must have one value for each entry.", nameof(selected));
	}
	public static PathEntryStatus GetStatus(string entry) {
		// Missing is checked first, so a missing folder is never reported as empty.
		if (IsMissing(entry))
			return PathEntryStatus.Missing;
		if (IsEmpty(entry))
			return PathEntryStatus.Empty;
		return PathEntryStatus.Ok;
	}
	public static bool IsStale(string entry, PruneTarget target) {
		return target switch {
			PruneTarget.All => IsMissing(entry) || IsEmpty(entry),
			PruneTarget.Empty => IsEmpty(entry),
			PruneTarget.Missing => IsMissing(entry),
			_ => throw new UnreachableException($"Unknown prune target '{target}'."),
		};
	}
	//Environment.ExpandEnvironmentVariables leaves a malformed reference like 'C:%apple%Path%' untouched, the entry then reads as missing.
	public static bool IsMissing(string entry) {
		// Expansion uses this process's environment, not the registry, so a variable absent from
		// the process leaves the entry missing.
		return !Directory.Exists(Environment.ExpandEnvironmentVariables(entry));
	}
	//Directories without any entry, hidden and system ones included.
	public static bool IsEmpty(string entry) {
		try {
			// Enumeration stops at the first entry found. AnyEntry accepts everything, so its
			// result is never read.
			FileSystemEnumerable<bool> enumerable = new(Environment.ExpandEnvironmentVariables(entry), AnyEntry, AnyEntryEnumerationOptions);
			using IEnumerator<bool> enumerator = enumerable.GetEnumerator();
			return !enumerator.MoveNext();
		}
		catch (Exception exception) when (exception is IOException or UnauthorizedAccessException) {
			//An inaccessible directory isn't reported as empty.
			return false;
		}
	}
	private static bool AnyEntry(ref FileSystemEntry fileSystemEntry) {
		return true;
	}
	//The 'Environment' key in the registry holds a variable set by the user or managed by the system.
	private static RegistryKey? OpenEnvironmentKey(PathScope scope, bool writable) {
		// Null when the key doesn't exist; Write turns that into an exception.
		return scope switch {
			//https://learn.microsoft.com/en-us/dotnet/api/microsoft.win32.registrykey.openbasekey
			//System.Environment.GetEnvironmentVariable
			//https://github.com/dotnet/runtime/blob/d222ecd3b9d72c5e9c8daee07eab1f28ac1b70ec/src/libraries/Common/src/System/Environment.Variables.CurrentUser.Windows.cs
			//https://github.com/dotnet/runtime/blob/d222ecd3b9d72c5e9c8daee07eab1f28ac1b70ec/src/libraries/Common/src/System/Environment.Variables.LocalMachine.Windows.cs
			PathScope.User => Registry.CurrentUser.OpenSubKey("Environment", writable),
			PathScope.System => Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment", writable),
			_ => throw new UnreachableException($"Unknown path scope '{scope}'."),
		};
	}
}
