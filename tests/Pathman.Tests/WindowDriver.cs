using System.Reflection;
using System.Runtime.InteropServices;
using Pathman.Gui;
using Pathman.Lib;
using Windows.Win32.UI.Controls;
using Xunit;

namespace Pathman.Tests;

/// <summary>
/// Opens the real main window on a thread of its own and drives it with the messages a user's
/// clicks and keys send; the message boxes it shows are answered from here.
/// </summary>
sealed unsafe class WindowDriver : IDisposable {
	// MainWindow's control and command ids.
	internal const int ViewCombo = 100, PathEdit = 101, Add = 102, List = 103, Remove = 104, Refresh = 105, OpenFolder = 106,
		CopyPath = 107, Prune = 108, CopyExpandedPath = 109, SelectAll = 111, UserView = 112, SystemView = 113, About = 114,
		SortByName = 115, SortByLength = 116, MoveUp = 117, MoveDown = 118, MoveToTop = 119, MoveToBottom = 120, MoveTo = 121;
	internal const int Yes = 6, No = 7, Ok = 1, Cancel = 2;
	internal const uint WM_SETTEXT = 0x000C, WM_CLOSE = 0x0010, WM_CHAR = 0x0102, WM_COMMAND = 0x0111, WM_CONTEXTMENU = 0x007B,
		CB_SETCURSEL = 0x014E, LB_SETCURSEL = 0x0186, BM_CLICK = 0x00F5, LVM_GETITEMCOUNT = 0x1004,
		LVM_SETITEMSTATE = 0x102B, LVM_GETNEXTITEM = 0x100C, LVM_GETITEMTEXTW = 0x1073, SB_GETTEXTW = 0x040D;

	readonly Thread _thread;
	public readonly nint Window;
	public readonly uint ThreadId;

	public WindowDriver(PathScope scope, params string[] entries) {
		PathVariable.Write(scope, entries);
		var previous = Handle;
		// A window left open by a failed test must not keep the test program from ending.
		_thread = new Thread(() => MainWindow.Run(scope)) { IsBackground = true };
		_thread.SetApartmentState(ApartmentState.STA);
		_thread.Start();
		Wait(() => Handle != previous && IsWindowVisible(Handle));
		Window = Handle;
		ThreadId = GetWindowThreadProcessId(Window, out _);
	}

	static nint Handle => (nint)MainWindow.Handle.Value;

	public nint Control(int id) => GetDlgItem(Window, id);

	public void Dispose() {
		// The filter and the notifier's flag are static state: the filter is cleared, and a
		// notification still running finishes, before the window closes.
		var notifying = typeof(MainWindow).GetField("_isNotifying", BindingFlags.NonPublic | BindingFlags.Static)!;
		try {
			Wait(() => !(bool)notifying.GetValue(null)!);
			Type(string.Empty);
		} finally {
			PostMessageW(Window, WM_CLOSE, 0, 0);
			_thread.Join();
		}
	}

	/// <summary>
	/// Sends a command as a button or menu item does. Each message box it opens is answered with
	/// <paramref name="answer"/>; their texts come back, joined, or null when none opened.
	/// </summary>
	public string? Command(int id, int answer = Cancel) =>
		Answering(answer, () => SendMessageW(Window, WM_COMMAND, id, 0));

	public string? Answering(int answer, Action action) {
		var texts = new List<string>();
		using var done = new CancellationTokenSource();
		var watcher = Task.Run(() => {
			while (!done.IsCancellationRequested) {
				var box = FindWindow(ThreadId, "#32770");
				if (box != 0) {
					texts.Add(Text(GetDlgItem(box, 0xFFFF)));
					PostMessageW(box, WM_COMMAND, answer, 0);
					Wait(() => !IsWindow(box));
				}
				Thread.Sleep(10);
			}
		});
		action();
		done.Cancel();
		watcher.Wait();
		return texts.Count == 0 ? null : string.Join("\n--\n", texts);
	}

	/// <summary>Types into the path box one character at a time, after clearing it.</summary>
	public void Type(string text) {
		fixed (char* empty = "") {
			SendMessageW(Control(PathEdit), WM_SETTEXT, 0, (nint)empty);
		}
		foreach (var character in text) {
			SendMessageW(Control(PathEdit), WM_CHAR, character, 1);
		}
	}

	/// <summary>Presses the keys together, as a user does, then lets them go in reverse.</summary>
	public void Press(params byte[] keys) {
		SetForegroundWindow(Window);
		foreach (var key in keys) {
			keybd_event(key, 0, 0, 0);
		}
		for (var index = keys.Length - 1; index >= 0; index--) {
			keybd_event(keys[index], 0, 2, 0);
		}
	}

	/// <summary>Opens the list's context menu from the keyboard and picks the item with this mnemonic.</summary>
	public string? ContextMenu(char mnemonic, int answer = Cancel) => Answering(answer, () => {
		var menu = Task.Run(() => {
			nint found = 0;
			Wait(() => (found = FindWindow(ThreadId, "#32768")) != 0);
			PostMessageW(found, WM_CHAR, mnemonic, 0);
		});
		SendMessageW(Window, WM_CONTEXTMENU, Control(List), -1);
		menu.Wait();
	});

	/// <summary>Runs Move To, picks the target row and the placement, and presses OK or Cancel.</summary>
	public void MoveToTarget(int row, bool after, int button) {
		var dialog = Task.Run(() => {
			nint found = 0;
			Wait(() => (found = FindWindow(ThreadId, "Pathman.MoveToWindow")) != 0);
			SendMessageW(GetDlgItem(found, 200), LB_SETCURSEL, row, 0);
			PostMessageW(GetDlgItem(found, after ? 202 : 201), BM_CLICK, 0, 0);
			PostMessageW(GetDlgItem(found, button), BM_CLICK, 0, 0);
		});
		SendMessageW(Window, WM_COMMAND, MoveTo, 0);
		dialog.Wait();
	}

	/// <summary>Clicks a column header: the list tells the window with LVN_COLUMNCLICK.</summary>
	public void ClickColumn(int column) {
		var click = new NMLISTVIEW { hdr = new NMHDR { hwndFrom = new((void*)Control(List)), idFrom = List, code = 4294967188 }, iItem = -1, iSubItem = column };
		SendMessageW(Window, 0x004E, List, (nint)(&click));
	}

	public void Select(params int[] rows) {
		SetItemState(-1, 0);
		foreach (var row in rows) {
			SetItemState(row, 3);
		}
	}

	void SetItemState(int row, uint state) {
		var item = new LVITEMW { stateMask = (LIST_VIEW_ITEM_STATE_FLAGS)3, state = (LIST_VIEW_ITEM_STATE_FLAGS)state };
		SendMessageW(Control(List), LVM_SETITEMSTATE, row, (nint)(&item));
	}

	public int[] SelectedRows() {
		var rows = new List<int>();
		for (var row = -1; (row = (int)SendMessageW(Control(List), LVM_GETNEXTITEM, row, 2)) >= 0;) {
			rows.Add(row);
		}
		return [.. rows];
	}

	/// <summary>The list as shown: each row's number, path and status.</summary>
	public string[] Rows() {
		var count = (int)SendMessageW(Control(List), LVM_GETITEMCOUNT, 0, 0);
		var rows = new string[count];
		var buffer = stackalloc char[512];
		for (var row = 0; row < count; row++) {
			var cells = new string[3];
			for (var column = 0; column < 3; column++) {
				var item = new LVITEMW { iSubItem = column, pszText = buffer, cchTextMax = 512 };
				var length = (int)SendMessageW(Control(List), LVM_GETITEMTEXTW, row, (nint)(&item));
				cells[column] = new string(buffer, 0, length);
			}
			rows[row] = string.Join(" | ", cells);
		}
		return rows;
	}

	public string Status(int part = 0) {
		var buffer = stackalloc char[1024];
		return new string(buffer, 0, (int)(SendMessageW(StatusBar, SB_GETTEXTW, part, (nint)buffer) & 0xFFFF));
	}

	nint StatusBar => FindChild(Window, "msctls_statusbar32");

	/// <summary>Waits for the message after "Notifying other programs of the change..." goes.</summary>
	public string SettledStatus() {
		Wait(() => !Status().Contains("Notifying"));
		return Status();
	}

	/// <summary>A window's text through WM_GETTEXT, which also reaches another process's controls.</summary>
	internal static string Text(nint window) {
		var buffer = stackalloc char[1024];
		return new string(buffer, 0, (int)SendMessageW(window, 0x000D, 1024, (nint)buffer));
	}

	internal static nint FindWindow(uint threadId, string className) {
		nint found = 0;
		EnumThreadWindows(threadId, (window, _) => {
			if (IsWindowVisible(window) && ClassName(window) == className) {
				found = window;
			}
			return found == 0;
		}, 0);
		return found;
	}

	static nint FindChild(nint parent, string className) {
		nint found = 0;
		EnumChildWindows(parent, (window, _) => {
			if (ClassName(window) == className) {
				found = window;
			}
			return found == 0;
		}, 0);
		return found;
	}

	static string ClassName(nint window) {
		var buffer = stackalloc char[256];
		return new string(buffer, 0, GetClassNameW(window, buffer, 256));
	}

	internal static string ClipboardText() {
		Wait(() => OpenClipboard(0));
		try {
			var data = GetClipboardData(13);
			var text = new string((char*)GlobalLock(data));
			GlobalUnlock(data);
			return text;
		} finally {
			CloseClipboard();
		}
	}

	internal static void Wait(Func<bool> condition) {
		var deadline = DateTime.UtcNow.AddSeconds(20);
		while (!condition()) {
			Assert.True(DateTime.UtcNow < deadline, "Timed out waiting for the window.");
			Thread.Sleep(20);
		}
	}

	internal delegate bool EnumWindowsProc(nint window, nint parameter);

	[DllImport("user32.dll")] internal static extern nint SendMessageW(nint window, uint message, nint wParam, nint lParam);
	[DllImport("user32.dll")] internal static extern bool PostMessageW(nint window, uint message, nint wParam, nint lParam);
	[DllImport("user32.dll")] internal static extern nint GetDlgItem(nint window, int id);
	[DllImport("user32.dll")] static extern bool IsWindowVisible(nint window);
	[DllImport("user32.dll")] internal static extern bool IsWindow(nint window);
	[DllImport("user32.dll")] internal static extern uint GetWindowThreadProcessId(nint window, out uint processId);
	[DllImport("user32.dll")] static extern bool EnumThreadWindows(uint threadId, EnumWindowsProc callback, nint parameter);
	[DllImport("user32.dll")] static extern bool EnumChildWindows(nint parent, EnumWindowsProc callback, nint parameter);
	[DllImport("user32.dll")] static extern int GetClassNameW(nint window, char* buffer, int length);
	[DllImport("user32.dll", CharSet = CharSet.Unicode)] internal static extern nint FindWindowW(string className, string? title);
	[DllImport("user32.dll")] internal static extern void keybd_event(byte key, byte scan, uint flags, nuint extra);
	[DllImport("user32.dll")] internal static extern bool SetForegroundWindow(nint window);
	[DllImport("user32.dll")] static extern bool OpenClipboard(nint owner);
	[DllImport("user32.dll")] static extern bool CloseClipboard();
	[DllImport("user32.dll")] static extern nint GetClipboardData(uint format);
	[DllImport("kernel32.dll")] static extern void* GlobalLock(nint memory);
	[DllImport("kernel32.dll")] static extern bool GlobalUnlock(nint memory);
}
