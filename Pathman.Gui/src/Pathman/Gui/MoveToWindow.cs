using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Pathman.Lib;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Gdi;
using Windows.Win32.UI.WindowsAndMessaging;
using static Windows.Win32.UI.WindowsAndMessaging.WINDOW_STYLE;

namespace Pathman.Gui;

/// <summary>
/// The modal Move To dialog: it names what is moved, lists the entries that can be the target
/// (the moved ones can't), and offers Before and After. Enter and Esc work as in a dialog.
/// </summary>
internal static unsafe class MoveToWindow {
	const string WindowClassName = "Pathman.MoveToWindow";

	const int TargetListId = 200;
	const int BeforeButtonId = 201;
	const int AfterButtonId = 202;

	/// <summary>The PATH index of each list row.</summary>
	static readonly List<int> Targets = new();
	/// <summary>Null while the dialog is open; then whether it was confirmed.</summary>
	static bool? _confirmed;

	public static bool Show(HWND owner, HFONT font, string[] entries, ReadOnlySpan<bool> selected, string names,
		out int target, out MovePlacement placement) {
		Targets.Clear();
		for (var index = 0; index < entries.Length; index++) {
			if (!selected[index]) {
				Targets.Add(index);
			}
		}
		_confirmed = null;
		var instance = (HINSTANCE)PInvoke.GetModuleHandle(default);
		var dpi = PInvoke.GetDpiForWindow(owner);
		int Scale(int value) => MainWindow.Scale(value, dpi);

		// The dialog is centred over its owner, at 560 by 420 pixels at 96 DPI.
		PInvoke.GetWindowRect(owner, out var ownerBounds);
		var width = Scale(560);
		var height = Scale(420);
		HWND window;
		fixed (char* className = WindowClassName)
		fixed (char* title = "Move To") {
			var windowClass = new WNDCLASSEXW {
				cbSize = (uint)sizeof(WNDCLASSEXW),
				lpfnWndProc = &WindowProcedure,
				hInstance = instance,
				hCursor = PInvoke.LoadCursor(default, PInvoke.IDC_ARROW),
				hbrBackground = PInvoke.GetSysColorBrush(SYS_COLOR_INDEX.COLOR_BTNFACE),
				lpszClassName = className
			};
			PInvoke.RegisterClassEx(&windowClass);
			window = PInvoke.CreateWindowEx(WINDOW_EX_STYLE.WS_EX_DLGMODALFRAME | WINDOW_EX_STYLE.WS_EX_CONTROLPARENT, className,
				title, WS_POPUP | WS_CAPTION | WS_SYSMENU | WS_CLIPCHILDREN,
				(ownerBounds.left + ownerBounds.right - width) / 2, (ownerBounds.top + ownerBounds.bottom - height) / 2, width,
				height, owner, default, instance, null);
		}
		PInvoke.GetClientRect(window, out var client);
		var margin = Scale(12);
		var rowHeight = Scale(24);
		var buttonWidth = Scale(88);
		var buttonHeight = Scale(28);
		var bottom = client.bottom - margin - buttonHeight;
		HWND Create(string className, string text, WINDOW_STYLE style, int id, int x, int y, int controlWidth, int controlHeight) {
			fixed (char* classPointer = className)
			fixed (char* textPointer = text) {
				var control = PInvoke.CreateWindowEx(className == "LISTBOX" ? WINDOW_EX_STYLE.WS_EX_CLIENTEDGE : 0,
					classPointer, textPointer, WS_CHILD | WS_VISIBLE | style, x, y, controlWidth, controlHeight, window,
					(HMENU)(nint)id, instance, null);
				PInvoke.SendMessage(control, PInvoke.WM_SETFONT, (nuint)font.Value, 1);
				return control;
			}
		}
		Create("STATIC", $"Move {names}:", (WINDOW_STYLE)(STATIC_STYLES.SS_NOPREFIX | STATIC_STYLES.SS_ENDELLIPSIS), 0, margin,
			margin, client.right - 2 * margin, rowHeight);
		var list = Create("LISTBOX", string.Empty,
			WS_TABSTOP | WS_VSCROLL | (WINDOW_STYLE)(PInvoke.LBS_NOTIFY | PInvoke.LBS_NOINTEGRALHEIGHT), TargetListId, margin,
			margin + rowHeight, client.right - 2 * margin, bottom - Scale(8) - rowHeight - margin - rowHeight);
		var before = Create("BUTTON", "&Before the entry", WS_GROUP | WS_TABSTOP | (WINDOW_STYLE)PInvoke.BS_AUTORADIOBUTTON,
			BeforeButtonId, margin, bottom - Scale(8) - rowHeight, Scale(160), rowHeight);
		var after = Create("BUTTON", "&After the entry", (WINDOW_STYLE)PInvoke.BS_AUTORADIOBUTTON, AfterButtonId,
			margin + Scale(170), bottom - Scale(8) - rowHeight, Scale(160), rowHeight);
		Create("BUTTON", "OK", WS_GROUP | WS_TABSTOP | (WINDOW_STYLE)PInvoke.BS_DEFPUSHBUTTON, (int)MESSAGEBOX_RESULT.IDOK,
			client.right - margin - 2 * buttonWidth - Scale(8), bottom, buttonWidth, buttonHeight);
		Create("BUTTON", "Cancel", WS_TABSTOP, (int)MESSAGEBOX_RESULT.IDCANCEL, client.right - margin - buttonWidth, bottom,
			buttonWidth, buttonHeight);
		foreach (var index in Targets) {
			Win32.SendText(list, PInvoke.LB_ADDSTRING, 0, entries[index]);
		}
		PInvoke.SendMessage(list, PInvoke.LB_SETCURSEL, 0, 0);
		PInvoke.SendMessage(before, PInvoke.BM_SETCHECK, PInvoke.BST_CHECKED, 0);

		// The owner is disabled while the dialog is open, and enabled again before the dialog is
		// destroyed, so that it gets the activation back.
		PInvoke.EnableWindow(owner, false);
		PInvoke.ShowWindow(window, SHOW_WINDOW_CMD.SW_SHOWNORMAL);
		PInvoke.SetFocus(list);
		MSG message;
		while (_confirmed is null) {
			if ((int)PInvoke.GetMessage(&message, HWND.Null, 0, 0) <= 0) {
				// WM_QUIT belongs to the main loop, so it is posted again for it.
				PInvoke.PostQuitMessage((int)message.wParam.Value);
				_confirmed = false;
				break;
			}
			if (!PInvoke.IsDialogMessage(window, &message)) {
				PInvoke.TranslateMessage(&message);
				PInvoke.DispatchMessage(&message);
			}
		}
		var row = (int)PInvoke.SendMessage(list, PInvoke.LB_GETCURSEL, 0, 0).Value;
		target = row >= 0 && row < Targets.Count ? Targets[row] : -1;
		placement = PInvoke.SendMessage(after, PInvoke.BM_GETCHECK, 0, 0).Value == PInvoke.BST_CHECKED
			? MovePlacement.After
			: MovePlacement.Before;
		PInvoke.EnableWindow(owner, true);
		PInvoke.DestroyWindow(window);
		return _confirmed == true && target >= 0;
	}

	[UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvStdcall) })]
	static LRESULT WindowProcedure(HWND window, uint message, WPARAM wParam, LPARAM lParam) {
		switch (message) {
		case PInvoke.WM_COMMAND:
			// OK, Enter and a double click on a target confirm; Cancel and Esc, which arrives as
			// IDCANCEL, close the dialog without a move.
			var id = MainWindow.LowWord(wParam.Value);
			var notification = MainWindow.HighWord(wParam.Value);
			if (id == (int)MESSAGEBOX_RESULT.IDOK || id == TargetListId && notification == PInvoke.LBN_DBLCLK) {
				_confirmed = true;
			} else if (id == (int)MESSAGEBOX_RESULT.IDCANCEL) {
				_confirmed = false;
			}
			return new LRESULT(0);
		case PInvoke.WM_CLOSE:
			_confirmed = false;
			return new LRESULT(0);
		}
		return PInvoke.DefWindowProc(window, message, wParam, lParam);
	}
}
