/*
 * Each test opens the main window on a PATH seeded through WindowDriver and drives it with
 * commands, typing, selection, column clicks and key presses. It then checks the list rows, the
 * status bar parts, the message box texts and the entries PathVariable.ReadEntries returns. A row
 * reads 'number | path | status', where the number stays the entry's position in the PATH even
 * when the view is filtered or reordered. The driver's default answer to message boxes is Cancel,
 * so a command sent without an answer backs out of any confirmation. SettledStatus waits past the
 * notification message that an edit shows before its final status.
 */
using Pathman.Lib;
using Xunit;
using static Pathman.Tests.WindowDriver;

namespace Pathman.Tests;

/// <summary>
/// The window's jobs, driven through the real window under Wine and Xvfb.
/// </summary>
public sealed class MainWindowTests {
	/// <summary>
	/// Three directories with known statuses: Existing gets a file in the static constructor and
	/// shows OK, Empty is left without files and shows Empty, and Missing is never created, so it
	/// shows Missing.
	/// </summary>
	static readonly string Existing = Directory.CreateTempSubdirectory("pathman-").FullName;
	static readonly string Empty = Directory.CreateTempSubdirectory("pathman-").FullName;
	const string Missing = @"C:\pathman-missing";

	static MainWindowTests() {
		File.WriteAllText(Path.Combine(Existing, "tool.exe"), string.Empty);
	}

	[Theory]
	[InlineData(PathScope.User)]
	[InlineData(PathScope.System)]
	public void Opens_OnThePathWithStatusesAndCounts(PathScope scope) {
		using var window = new WindowDriver(scope, Existing, Missing, Empty);
		Assert.Equal([$"1 | {Existing} | OK", $"2 | {Missing} | Missing", $"3 | {Empty} | Empty"], window.Rows());
		Assert.Equal($"Loaded the {scope.ToString().ToLowerInvariant()} PATH.", window.Status());
		// The second status part counts all entries, then each stale kind.
		Assert.Equal("3 entries · 1 missing · 1 empty", window.Status(1));
	}

	static string[] Read(PathScope scope = PathScope.User) => PathVariable.ReadEntries(scope);

	[Fact]
	public void Views_SwitchByComboAndMenu() {
		PathVariable.Write(PathScope.System, [Existing]);
		using var window = new WindowDriver(PathScope.User, Missing);
		// A pick in the drop-down list selects the item, then tells the window with CBN_SELCHANGE.
		SendMessageW(window.Control(ViewCombo), CB_SETCURSEL, 1, 0);
		// WM_COMMAND carries the control id in the low word of wParam and the notification in the
		// high word; CBN_SELCHANGE is 1, hence ViewCombo | 1 << 16.
		window.Command(ViewCombo | 1 << 16);
		Assert.Equal([$"1 | {Existing} | OK"], window.Rows());
		Assert.Equal("Loaded the system PATH.", window.Status());
		// The View menu commands switch the scope too, and keep the combo's text in step.
		window.Command(UserView);
		Assert.Equal([$"1 | {Missing} | Missing"], window.Rows());
		Assert.Equal("User", Text(window.Control(ViewCombo)));
		window.Command(SystemView);
		Assert.Equal("System", Text(window.Control(ViewCombo)));
	}

	[Fact]
	public void Typing_FiltersTheListAndSaysWhetherThePathIsIn() {
		using var window = new WindowDriver(PathScope.User, @"C:\pathman-tools", @"C:\pathman-tools\bin", @"%SystemRoot%\system32");
		// An exact entry typed in another case filters the list to the entries that contain it and
		// reports the path as in the PATH; C:\pathman-tools\bin is shown as a partial match.
		window.Type(@"c:\PATHMAN-TOOLS");
		Assert.Equal([@"1 | C:\pathman-tools | Missing", @"2 | C:\pathman-tools\bin | Missing"], window.Rows());
		Assert.Equal(@"c:\PATHMAN-TOOLS is in the user PATH.", window.Status());
		// A text that is only part of an entry is reported as not in the PATH, with a count of
		// partial matches; the row still reads 3, its PATH position.
		window.Type("WINDOWS");
		Assert.Equal([@"3 | %SystemRoot%\system32 | OK"], window.Rows());
		Assert.Equal("WINDOWS is not in the user PATH (1 partial matches shown).", window.Status());
		// Text holding * is treated as a glob, matched here against the expanded
		// %SystemRoot%\system32, and the status counts matches out of all entries.
		window.Type(@"c:\windows\*");
		Assert.Single(window.Rows());
		Assert.Equal(@"1 of 3 entries match c:\windows\*.", window.Status());
		window.Type("nothing");
		Assert.Empty(window.Rows());
		Assert.Equal("nothing is not in the user PATH.", window.Status());
	}

	[Fact]
	public void Add_AddsTheTypedPathAndRefusesBadOnes() {
		using var window = new WindowDriver(PathScope.User, Existing);
		window.Type(Missing);
		// A path that does not exist is only added after a question, and No leaves the PATH
		// unchanged.
		Assert.Equal($"{Missing} does not exist.\n\nAdd it to the user PATH anyway?", window.Command(Add, No));
		Assert.Equal([Existing], Read());
		window.Command(Add, Yes);
		Assert.Equal([Existing, Missing], Read());
		Assert.Equal($"Added {Missing} to the user PATH.", window.SettledStatus());
		// After a successful add the box is cleared and the new entry, row 1, is selected.
		Assert.Equal(string.Empty, Text(window.Control(PathEdit)));
		Assert.Equal([1], window.SelectedRows());

		window.Type(Empty);
		// An existing but empty directory is added with no question, so Command returns null.
		Assert.Null(window.Command(Add));
		Assert.Equal([Existing, Missing, Empty], Read());
		window.Type(Existing.ToUpperInvariant() + @"\");
		// Case and a trailing separator do not make a new entry; a ';' would split into two
		// entries, so it is refused too.
		Assert.Equal($"{Existing.ToUpperInvariant()}\\ is already in the user PATH.", window.Command(Add));
		window.Type(@"C:\a;C:\b");
		Assert.Equal("A PATH entry cannot contain ';'. Add each directory separately.", window.Command(Add));
		Assert.Equal(3, Read().Length);
	}

	[Fact]
	public void Remove_RemovesTheSelectedEntriesAfterConfirming() {
		using var window = new WindowDriver(PathScope.User, @"C:\a", @"C:\b", @"C:\c");
		window.Select(0, 2);
		// Rows 0 and 2 are selected, and the confirmation lists both paths in PATH order.
		Assert.Equal("Remove these 2 entries from the user PATH?\n\nC:\\a\nC:\\c", window.Command(Remove, No));
		Assert.Equal(3, Read().Length);
		window.Command(Remove, Yes);
		Assert.Equal([@"C:\b"], Read());
		Assert.Equal("Removed 2 entries from the user PATH.", window.SettledStatus());
		// C:\b is renumbered 1 because the number follows its new position.
		Assert.Equal([@"1 | C:\b | Missing"], window.Rows());
	}

	[Fact]
	public void Refresh_ShowsAChangeMadeOutsideAndKeepsTheSelection() {
		using var window = new WindowDriver(PathScope.User, @"C:\a", @"C:\b");
		// The PATH is rewritten with C:\c in front after the window has loaded it. Row 1 (C:\b) is
		// then selected, and after Refresh the selection follows C:\b to row 2.
		PathVariable.Write(PathScope.User, [@"C:\c", @"C:\a", @"C:\b"]);
		window.Select(1);
		window.Command(Refresh);
		Assert.Equal(3, window.Rows().Length);
		Assert.Equal([2], window.SelectedRows());
	}

	[Fact]
	public void Prune_RemovesMissingAndEmptyEntriesAfterConfirming() {
		using var window = new WindowDriver(PathScope.User, Missing, Existing, Empty);
		// Only the missing and empty entries are listed, in PATH order; Existing stays.
		Assert.Equal($"Remove 2 missing or empty entries from the user PATH?\n\n{Missing}\n{Empty}", window.Command(Prune, No));
		Assert.Equal(3, Read().Length);
		window.Command(Prune, Yes);
		Assert.Equal([Existing], Read());
		Assert.Equal("Removed 2 missing or empty entries from the user PATH.", window.SettledStatus());
		// With nothing stale, a message box only reports it and asks nothing.
		Assert.Equal("The user PATH has no missing or empty directories.", window.Command(Prune));
	}

	[Fact]
	public void Sort_WritesTheSortedPathAfterConfirming() {
		using var window = new WindowDriver(PathScope.User, @"C:\bb", @"C:\c", @"C:\aaa");
		// StartsWith is used because the confirmation text goes on after the question.
		Assert.StartsWith("Sort the user PATH by name?", window.Command(SortByName, No));
		Assert.Equal([@"C:\bb", @"C:\c", @"C:\aaa"], Read());
		window.Command(SortByName, Yes);
		Assert.Equal([@"C:\aaa", @"C:\bb", @"C:\c"], Read());
		Assert.Equal("Sorted the user PATH by name.", window.SettledStatus());
		window.Command(SortByLength, Yes);
		// By length: C:\c (4), C:\bb (5), C:\aaa (6).
		Assert.Equal([@"C:\c", @"C:\bb", @"C:\aaa"], Read());
		Assert.Equal([@"1 | C:\c | Missing", @"2 | C:\bb | Missing", @"3 | C:\aaa | Missing"], window.Rows());
		// An already sorted PATH gets a message instead of a question.
		Assert.Equal("The user PATH is already sorted by length.", window.Command(SortByLength));
	}

	[Fact]
	public void ColumnClicks_OrderTheViewButNotThePath() {
		using var window = new WindowDriver(PathScope.User, @"C:\b", Existing, @"C:\a", Empty);
		// Column 1 orders the view by path. Column 2 groups OK, then Missing, then Empty, with
		// ties in PATH order, and a second click reverses the whole view. Column 0 returns to PATH
		// order, and Read shows the stored PATH never changes.
		window.ClickColumn(1);
		Assert.Equal([@"3 | C:\a | Missing", @"1 | C:\b | Missing"], window.Rows()[..2]);
		window.ClickColumn(2);
		Assert.Equal([$"2 | {Existing} | OK", @"1 | C:\b | Missing", @"3 | C:\a | Missing", $"4 | {Empty} | Empty"], window.Rows());
		window.ClickColumn(2);
		Assert.Equal([$"4 | {Empty} | Empty", @"3 | C:\a | Missing", @"1 | C:\b | Missing", $"2 | {Existing} | OK"], window.Rows());
		window.ClickColumn(0);
		Assert.Equal("1 | C:\\b | Missing", window.Rows()[0]);
		Assert.Equal([@"C:\b", Existing, @"C:\a", Empty], Read());
	}

	[Fact]
	public void Move_ByTheMenuTheContextMenuAndAltKeys() {
		using var window = new WindowDriver(PathScope.User, @"C:\a", @"C:\b", @"C:\c", @"C:\d");
		window.Select(2);
		// Row 2 (C:\c) swaps with C:\b, and the selection follows it to row 1.
		window.Command(MoveUp);
		Assert.Equal([@"C:\a", @"C:\c", @"C:\b", @"C:\d"], Read());
		Assert.Equal(@"Moved C:\c up in the user PATH.", window.SettledStatus());
		Assert.Equal([1], window.SelectedRows());
		window.Command(MoveToTop);
		Assert.Equal([@"C:\c", @"C:\a", @"C:\b", @"C:\d"], Read());
		window.Select(0, 1);
		// Rows 0 and 1 (C:\c, C:\a) go to the bottom as a block, keeping their order.
		window.Command(MoveToBottom);
		Assert.Equal([@"C:\b", @"C:\d", @"C:\c", @"C:\a"], Read());
		Assert.Equal("Moved 2 entries to the bottom of the user PATH.", window.SettledStatus());
		// The block is already last, so Move Down changes nothing.
		window.Command(MoveDown);
		Assert.Equal([@"C:\b", @"C:\d", @"C:\c", @"C:\a"], Read());

		// The 'd' item moves the selection down: with the block already last nothing changes, and
		// with C:\b selected it swaps with C:\d.
		window.ContextMenu('d');
		Assert.Equal([@"C:\b", @"C:\d", @"C:\c", @"C:\a"], Read());
		window.Select(0);
		window.ContextMenu('d');
		Assert.Equal([@"C:\d", @"C:\b", @"C:\c", @"C:\a"], Read());
		Assert.Equal([1], window.SelectedRows());

		// Alt+Up and Alt+End, as the keyboard sends them.
		window.Press(0x12, 0x26);
		// Virtual keys 0x12 is Alt, 0x26 is Up and 0x23 is End. keybd_event input arrives
		// asynchronously, so the test polls until C:\b, selected at row 1, has reached the top.
		Wait(() => Read()[0] == @"C:\b");
		window.Press(0x12, 0x23);
		// The keys arrive on their own time: the change is done once its notification is.
		Wait(() => window.Status() == @"Moved C:\b to the bottom of the user PATH.");
		Assert.Equal([@"C:\d", @"C:\c", @"C:\a", @"C:\b"], Read());
	}

	[Fact]
	public void OpenAndCopy_ActOnTheSelectedEntries() {
		using var window = new WindowDriver(PathScope.User, @"%SystemRoot%", Existing, Missing);
		// Copy Path joins the stored entries with CRLF and keeps %SystemRoot% unexpanded, while
		// Copy Expanded Path copies the expansion.
		window.Select(0, 2);
		window.Command(CopyPath);
		Assert.Equal($"%SystemRoot%\r\n{Missing}", ClipboardText());
		Assert.Equal("Copied 2 paths to the clipboard.", window.Status());
		window.Select(0);
		window.Command(CopyExpandedPath);
		var windows = Environment.GetEnvironmentVariable("SystemRoot");
		Assert.Equal(windows, ClipboardText());
		Assert.Equal($"Copied {windows} to the clipboard.", window.Status());
		// Ctrl+C in the list copies too.
		window.Select(1);
		// 0x11 is Ctrl and 0x43 is C.
		window.Press(0x11, 0x43);
		Wait(() => ClipboardText() == Existing);

		// Opening the folder shows no message box, so Command returns null.
		Assert.Null(window.Command(OpenFolder));
		window.Command(SelectAll);
		Assert.Equal([0, 1, 2], window.SelectedRows());
		// About opens a message box, answered here with OK.
		Assert.NotNull(window.Command(About, Ok));
	}

	[Fact]
	public void Edits_RefuseAPathChangedOutsideAndRefresh() {
		using var window = new WindowDriver(PathScope.User, @"C:\b", @"C:\a");
		PathVariable.Write(PathScope.User, [@"C:\b", @"C:\a", @"C:\c"]);
		// The PATH was changed after the window loaded it, so an edit refuses, refreshes the list
		// and writes nothing.
		Assert.Equal("The user PATH was changed outside pathman. The list has been refreshed, please try again.", window.Command(SortByName));
		Assert.Equal([@"C:\b", @"C:\a", @"C:\c"], Read());
		Assert.Equal(3, window.Rows().Length);
	}

	[Fact]
	public void MoveTo_PutsTheSelectionBeforeOrAfterThePickedEntry() {
		using var window = new WindowDriver(PathScope.User, @"C:\a", @"C:\b", @"C:\c", @"C:\d", @"C:\e");
		window.Select(0, 2);
		// The target list holds only the unselected entries [b, d, e], so row 2 is C:\e, and C:\a
		// and C:\c land after it as a block.
		window.MoveToTarget(2, after: true, Ok);
		Assert.Equal([@"C:\b", @"C:\d", @"C:\e", @"C:\a", @"C:\c"], Read());
		Assert.Equal([3, 4], window.SelectedRows());
		Assert.Equal(@"Moved 2 entries after C:\e in the user PATH.", window.SettledStatus());
		window.Select(2);
		// The selection is now C:\e alone; in [b, d, a, c] row 0 is C:\b, so C:\e goes before it.
		window.MoveToTarget(0, after: false, Ok);
		Assert.Equal([@"C:\e", @"C:\b", @"C:\d", @"C:\a", @"C:\c"], Read());
		Assert.Equal(@"Moved C:\e before C:\b in the user PATH.", window.SettledStatus());
		// Cancel leaves the PATH as it was.
		window.MoveToTarget(3, after: true, Cancel);
		Assert.Equal([@"C:\e", @"C:\b", @"C:\d", @"C:\a", @"C:\c"], Read());
	}

	[Theory]
	[InlineData("--user", "User")]
	[InlineData("--system", "System")]
	public void GuiCommand_StartsTheWindowOnTheChosenPath(string flag, string view) {
		// The gui command returns 0 at once with no output, and its window runs in another
		// process.
		Assert.Equal((0, string.Empty), CommandLineTests.Run("gui", flag));
		nint window = 0;
		// The process id check keeps a window of this test process, such as one from a
		// WindowDriver, from being taken.
		Wait(() => (window = FindWindowW("Pathman.MainWindow", null)) != 0 && GetWindowThreadProcessId(window, out var process) != 0
			&& process != Environment.ProcessId);
		Wait(() => Text(GetDlgItem(window, ViewCombo)) == view);
		// The window belongs to another process, so it is closed by posting WM_CLOSE and waiting
		// until the handle is gone.
		PostMessageW(window, WM_CLOSE, 0, 0);
		Wait(() => !IsWindow(window));
	}
}
