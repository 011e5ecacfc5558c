/*
 * Runs the main window of the PATH editor as static state and Win32 handlers. WindowProcedure
 * forwards every message to HandleMessage, which builds the controls on creation, lays them out on
 * resize and DPI change, and routes commands to the actions below. Data flows from
 * PathVariable.ReadEntries into _entries, then through the filter and sort into VisibleEntries,
 * whose positions are the list view's rows. Every edit reads the PATH afresh and, where order
 * matters, checks it against what is on screen. It then writes through TryWrite, reloads with
 * LoadEntries and reports through CompleteChange, which tells other programs on a worker thread.
 * All fields belong to the window's thread; the notifier thread only posts a message back.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using Pathman.Lib;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Gdi;
using Windows.Win32.UI.Controls;
using Windows.Win32.UI.Input.KeyboardAndMouse;
using Windows.Win32.UI.WindowsAndMessaging;
using static Windows.Win32.PInvoke;
using static Windows.Win32.UI.WindowsAndMessaging.WINDOW_STYLE;

namespace Pathman.Gui;

/// <summary>
/// A native Windows view: the scope, the filter, the list of directories and their status.
/// </summary>
internal static unsafe partial class MainWindow {
	const string WindowClassName = "Pathman.MainWindow";

	/// <summary>
	/// Command-line arguments naming the scope; OfferRestartAsAdministrator passes
	/// SystemViewArgument to the process it starts.
	/// </summary>
	public const string SystemViewArgument = "--system";

	public const string UserViewArgument = "--user";

	const string WindowTitle = "pathman \u2014 PATH Environment Variable Manager";

	const string Caption = "pathman";

	const string AddButtonText = "Add";

	const string RemoveButtonText = "Remove";

	const string PruneButtonText = "Prune Invalid Paths...";

	/// <summary>
	/// Control identifiers double as command identifiers: the menus reuse the button ids, so a menu
	/// item and its button reach the same case in HandleCommand.
	/// </summary>
	const int ViewComboId = 100;
	const int PathEditId = 101;
	const int AddButtonId = 102;
	const int ListViewId = 103;
	const int RemoveButtonId = 104;
	const int RefreshButtonId = 105;
	const int OpenFolderButtonId = 106;
	const int CopyPathButtonId = 107;
	const int PruneButtonId = 108;
	const int CopyExpandedPathButtonId = 109;
	const int ExitCommandId = 110;
	const int SelectAllCommandId = 111;
	const int UserViewCommandId = 112;
	const int SystemViewCommandId = 113;
	const int AboutCommandId = 114;
	const int SortByNameCommandId = 115;
	const int SortByLengthCommandId = 116;
	const int MoveUpCommandId = 117;
	const int MoveDownCommandId = 118;
	const int MoveToTopCommandId = 119;
	const int MoveToBottomCommandId = 120;
	const int MoveToCommandId = 121;

	/// <summary>
	/// Column indices of the list view, also used as values of _sortColumn, where NumberColumn
	/// means PATH order.
	/// </summary>
	const int NumberColumn = 0;
	const int PathColumn = 1;
	const int StatusColumn = 2;

	/// <summary>The longest list a dialog will spell out before summarising the remainder in a count.</summary>
	const int MaximumListedEntries = 15;

	/// <summary>
	/// Indices of the two status-bar parts set up in LayoutStatusBar: the first holds messages, the
	/// second the entry counts.
	/// </summary>
	const nuint MessageStatusPart = 0;
	const nuint SummaryStatusPart = 1;

	/// <summary>
	/// A private message in the WM_APP range, posted by the notifier thread when it is done so that
	/// the follow-up runs on the window's thread.
	/// </summary>
	const uint ChangeNotifiedMessage = WM_APP + 1;

	/// <summary>
	/// SS_NOPREFIX shows '&amp;' literally, SS_ENDELLIPSIS cuts long text with an ellipsis and
	/// SS_CENTERIMAGE centres the single line vertically in its row.
	/// </summary>
	const WINDOW_STYLE LabelStyle = (WINDOW_STYLE)(STATIC_STYLES.SS_LEFT | STATIC_STYLES.SS_NOPREFIX
		| STATIC_STYLES.SS_CENTERIMAGE | STATIC_STYLES.SS_ENDELLIPSIS);

	const NMCUSTOMDRAW_DRAW_STAGE SubItemPrePaint =
		NMCUSTOMDRAW_DRAW_STAGE.CDDS_ITEMPREPAINT | NMCUSTOMDRAW_DRAW_STAGE.CDDS_SUBITEM;

	/// <summary>
	/// Also serves as the state mask in SetItemState, so every state change there sets or clears
	/// both flags together.
	/// </summary>
	const LIST_VIEW_ITEM_STATE_FLAGS SelectedAndFocused =
		LIST_VIEW_ITEM_STATE_FLAGS.LVIS_SELECTED | LIST_VIEW_ITEM_STATE_FLAGS.LVIS_FOCUSED;

	const uint ListViewExtendedStyle = PInvoke.LVS_EX_DOUBLEBUFFER | PInvoke.LVS_EX_FULLROWSELECT;

	/// <summary>
	/// COLORREF values built by Rgb; GetStatusColor picks one per status for the status column and
	/// the status value.
	/// </summary>
	static readonly COLORREF OkColor = Rgb(0x10, 0x7C, 0x10);
	static readonly COLORREF MissingColor = Rgb(0xC4, 0x2B, 0x1C);
	static readonly COLORREF EmptyColor = Rgb(0x9D, 0x5D, 0x00);

	static HINSTANCE _instance;
	static HWND _window;
	static HWND _viewCombo;
	static HWND _pathEdit;
	static HWND _addButton;
	static HWND _listView;
	static HWND _removeButton;
	static HWND _refreshButton;
	static HWND _openFolderButton;
	static HWND _copyPathButton;
	static HWND _copyExpandedPathButton;
	static HWND _selectedHeading;
	static HWND _selectedPathLabel;
	static HWND _selectedPathEdit;
	static HWND _expandedPathLabel;
	static HWND _expandedPathEdit;
	static HWND _selectedStatusLabel;
	static HWND _selectedStatusValue;
	static HWND _statusBar;
	static HWND _pruneButton;
	static HFONT _font;
	static HFONT _boldFont;
	/// <summary>
	/// Starts at 96, the unscaled value, until WM_CREATE reads the window's DPI.
	/// </summary>
	static uint _dpi = 96;

	/// <summary>
	/// Which PATH is shown and edited; every read, write and message uses it, and ChangeScope is
	/// the only place here that changes it.
	/// </summary>
	static PathScope _scope = PathScope.User;
	/// <summary>
	/// _entries holds the PATH as last loaded, in PATH order; VisibleEntries maps each list row to
	/// an index into it after filtering and sorting, so row r shows _entries[VisibleEntries[r]].
	/// </summary>
	static PathEntryItem[] _entries = Array.Empty<PathEntryItem>();
	static readonly List<int> VisibleEntries = new();
	/// <summary>
	/// The trimmed text of the path box, which is both the filter and the text AddPath would add.
	/// </summary>
	static string _filter = string.Empty;
	static int _sortColumn = NumberColumn;
	static bool _sortDescending;
	/// <summary>
	/// Mirrors the message part of the status bar, so the ChangeNotifiedMessage handler can tell
	/// whether the notifying text is still the one shown.
	/// </summary>
	static string _statusText = string.Empty;
	static string _notifyingStatusText = string.Empty;
	static string _changeStatusText = string.Empty;
	/// <summary>
	/// _isNotifying is true while a notifier thread runs; _notifyAgain records a change made during
	/// that run, so one more run follows it.
	/// </summary>
	static bool _isNotifying;
	static bool _notifyAgain;
	static HMENU _menuBar;
	static HACCEL _accelerators;

	public static HWND Handle => _window;

	/// <summary>The Win32 window procedure, which must not let exceptions cross the native boundary.</summary>
	[UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvStdcall) })]
	static LRESULT WindowProcedure(HWND window, uint message, WPARAM wParam, LPARAM lParam) {
		// Any exception from a handler is shown and swallowed here, so a failed action leaves the
		// window running; the message then returns 0 instead of its usual result.
		try {
			return HandleMessage(window, message, wParam, lParam);
		} catch (Exception error) {
			Win32.ShowMessage(window, "An unexpected error occurred:\n\n" + error.Message, Caption,
				MESSAGEBOX_STYLE.MB_ICONHAND);
			return new LRESULT(0);
		}
	}

	/// <summary>
	/// Alt+Up and Alt+Down open the view drop-down list while it has the focus, so there they are left to the
	/// drop-down list instead of moving entries.
	/// </summary>
	public static bool TranslateAccelerator(MSG* message) {
		if (message->message == WM_SYSKEYDOWN
			&& ((nint)message->wParam.Value == (nint)VIRTUAL_KEY.VK_UP
				|| (nint)message->wParam.Value == (nint)VIRTUAL_KEY.VK_DOWN)
			&& PInvoke.GetFocus() == _viewCombo) {
			return false;
		}
		// A nonzero result means the key became a command and the message is consumed.
		return PInvoke.TranslateAccelerator(_window, _accelerators, message) != 0;
	}

	/// <summary>
	/// Opens the window on the given PATH and runs its message loop until the window is closed,
	/// returning the code PostQuitMessage was given.
	/// </summary>
	public static int Run(PathScope scope) {
		var controls = new INITCOMMONCONTROLSEX {
			dwSize = (uint)sizeof(INITCOMMONCONTROLSEX),
			dwICC = INITCOMMONCONTROLSEX_ICC.ICC_LISTVIEW_CLASSES | INITCOMMONCONTROLSEX_ICC.ICC_BAR_CLASSES
				| INITCOMMONCONTROLSEX_ICC.ICC_STANDARD_CLASSES
		};
		PInvoke.InitCommonControlsEx(&controls);
		_instance = PInvoke.GetModuleHandle(default);
		const WINDOW_STYLE style = WS_OVERLAPPEDWINDOW | WS_CLIPCHILDREN;
		fixed (char* className = WindowClassName)
		fixed (char* title = WindowTitle) {
			var windowClass = new WNDCLASSEXW {
				cbSize = (uint)sizeof(WNDCLASSEXW),
				style = WNDCLASS_STYLES.CS_HREDRAW | WNDCLASS_STYLES.CS_VREDRAW,
				lpfnWndProc = &WindowProcedure,
				hInstance = _instance,
				hCursor = PInvoke.LoadCursor(default, PInvoke.IDC_ARROW),
				hbrBackground = PInvoke.GetSysColorBrush(SYS_COLOR_INDEX.COLOR_WINDOW),
				lpszClassName = className
			};
			// A window opened again in the same process finds the class already registered.
			PInvoke.RegisterClassEx(&windowClass);
			// WM_CREATE sets _window and builds the controls before CreateWindowEx returns.
			PInvoke.CreateWindowEx(WINDOW_EX_STYLE.WS_EX_CONTROLPARENT, className, title, style, PInvoke.CW_USEDEFAULT,
				PInvoke.CW_USEDEFAULT, PInvoke.CW_USEDEFAULT, PInvoke.CW_USEDEFAULT, HWND.Null, default, _instance, null);
		}
		// The client area starts at 960 by 720 pixels at 96 DPI, scaled, plus the frame and menu bar.
		var bounds = new RECT { right = Scale(960), bottom = Scale(720) };
		PInvoke.AdjustWindowRectExForDpi(&bounds, style, true, WINDOW_EX_STYLE.WS_EX_CONTROLPARENT, _dpi);
		PInvoke.SetWindowPos(_window, HWND.Null, 0, 0, bounds.right - bounds.left, bounds.bottom - bounds.top,
			SET_WINDOW_POS_FLAGS.SWP_NOMOVE | SET_WINDOW_POS_FLAGS.SWP_NOZORDER | SET_WINDOW_POS_FLAGS.SWP_NOACTIVATE);
		ChangeScope(scope);
		PInvoke.ShowWindow(_window, SHOW_WINDOW_CMD.SW_SHOWDEFAULT);
		PInvoke.SetFocus(_listView);

		// Accelerators come first, then the dialog keys: Tab between controls, and Enter as IDOK.
		MSG message;
		while ((int)PInvoke.GetMessage(&message, HWND.Null, 0, 0) > 0) {
			if (TranslateAccelerator(&message) || PInvoke.IsDialogMessage(_window, &message)) {
				continue;
			}
			PInvoke.TranslateMessage(&message);
			PInvoke.DispatchMessage(&message);
		}
		return (int)message.wParam.Value;
	}

	static void CreateControls() {
		// Controls are created in tab order. The list is an owner-data list: it holds only a
		// count, and asks for each cell's text through LVN_GETDISPINFOW.
		_viewCombo = CreateControl("COMBOBOX", string.Empty, WS_TABSTOP | WS_VSCROLL | (WINDOW_STYLE)PInvoke.CBS_DROPDOWNLIST,
			ViewComboId, WINDOW_EX_STYLE.WS_EX_LEFT);
		Win32.SendText(_viewCombo, PInvoke.CB_ADDSTRING, 0, "User");
		Win32.SendText(_viewCombo, PInvoke.CB_ADDSTRING, 0, "System");
		_pathEdit = CreateControl("EDIT", string.Empty, WS_TABSTOP | (WINDOW_STYLE)PInvoke.ES_AUTOHSCROLL, PathEditId,
			WINDOW_EX_STYLE.WS_EX_CLIENTEDGE);
		_addButton = CreateButton(AddButtonText, AddButtonId);
		PInvoke.EnableWindow(_addButton, false);
		_listView = CreateControl("SysListView32", string.Empty,
			WS_TABSTOP | (WINDOW_STYLE)(PInvoke.LVS_REPORT | PInvoke.LVS_SHOWSELALWAYS | PInvoke.LVS_OWNERDATA), ListViewId,
			WINDOW_EX_STYLE.WS_EX_CLIENTEDGE);
		PInvoke.SendMessage(_listView, PInvoke.LVM_SETEXTENDEDLISTVIEWSTYLE, ListViewExtendedStyle, (nint)ListViewExtendedStyle);
		PInvoke.SetWindowTheme(_listView, "Explorer", null);
		InsertColumn(NumberColumn, "#", Scale(48));
		InsertColumn(PathColumn, "Path", Scale(600));
		InsertColumn(StatusColumn, "Status", Scale(110));
		_removeButton = CreateButton(RemoveButtonText, RemoveButtonId);
		_refreshButton = CreateButton("Refresh", RefreshButtonId);
		_pruneButton = CreateButton(PruneButtonText, PruneButtonId);
		_openFolderButton = CreateButton("Open Folder", OpenFolderButtonId);
		_copyPathButton = CreateButton("Copy Path", CopyPathButtonId);
		_copyExpandedPathButton = CreateButton("Copy Expanded Path", CopyExpandedPathButtonId);
		_selectedHeading = CreateLabel("Selected entry");
		_selectedPathLabel = CreateLabel("Path:");
		_selectedPathEdit = CreateReadOnlyEdit();
		_expandedPathLabel = CreateLabel("Expanded:");
		_expandedPathEdit = CreateReadOnlyEdit();
		_selectedStatusLabel = CreateLabel("Status:");
		_selectedStatusValue = CreateLabel(string.Empty);
		_statusBar = CreateControl("msctls_statusbar32", string.Empty, 0, 0, WINDOW_EX_STYLE.WS_EX_LEFT);
		_menuBar = CreateMenuBar();
		PInvoke.SetMenu(_window, _menuBar);
		_accelerators = CreateAccelerators();
	}

	/// <summary>
	/// F5 and the Alt keys the menus name. Del, Ctrl+C, Ctrl+Shift+C and Ctrl+A act on the list and
	/// reach it through LVN_KEYDOWN, so the path box keeps them for its own text; Enter arrives as
	/// IDOK.
	/// </summary>
	static HACCEL CreateAccelerators() {
		const ACCEL_VIRT_FLAGS alt = ACCEL_VIRT_FLAGS.FVIRTKEY | ACCEL_VIRT_FLAGS.FALT;
		Span<ACCEL> table = [
			new ACCEL { fVirt = ACCEL_VIRT_FLAGS.FVIRTKEY, key = (ushort)VIRTUAL_KEY.VK_F5, cmd = RefreshButtonId },
			new ACCEL { fVirt = alt, key = (ushort)VIRTUAL_KEY.VK_UP, cmd = MoveUpCommandId },
			new ACCEL { fVirt = alt, key = (ushort)VIRTUAL_KEY.VK_DOWN, cmd = MoveDownCommandId },
			new ACCEL { fVirt = alt, key = (ushort)VIRTUAL_KEY.VK_HOME, cmd = MoveToTopCommandId },
			new ACCEL { fVirt = alt, key = (ushort)VIRTUAL_KEY.VK_END, cmd = MoveToBottomCommandId }
		];
		fixed (ACCEL* pointer = table) {
			return PInvoke.CreateAcceleratorTable(pointer, table.Length);
		}
	}

	static LRESULT HandleListViewNotification(NMHDR* header) {
		switch (header->code) {
		case PInvoke.LVN_GETDISPINFOW: {
			// The text is cut to the list's buffer, keeping room for the terminating null.
			var item = &((NMLVDISPINFOW*)header)->item;
			if ((item->mask & LIST_VIEW_ITEM_FLAGS.LVIF_TEXT) != 0 && item->iItem >= 0 && item->iItem < VisibleEntries.Count
				&& item->cchTextMax > 0) {
				var index = VisibleEntries[item->iItem];
				var text = item->iSubItem switch {
					NumberColumn => (index + 1).ToString(CultureInfo.InvariantCulture),
					PathColumn => _entries[index].Value,
					_ => GetStatusText(_entries[index].Status)
				};
				var length = Math.Min(text.Length, item->cchTextMax - 1);
				text.AsSpan(0, length).CopyTo(new Span<char>(item->pszText.Value, length));
				item->pszText.Value[length] = '\0';
			}
			break;
		}
		case PInvoke.LVN_ITEMCHANGED when (((NMLISTVIEW*)header)->uChanged & LIST_VIEW_ITEM_FLAGS.LVIF_STATE) != 0:
		case PInvoke.LVN_ODSTATECHANGED:
			UpdateSelectionDetails();
			break;
		case PInvoke.LVN_COLUMNCLICK:
			SortByColumn(((NMLISTVIEW*)header)->iSubItem);
			break;
		case PInvoke.NM_CUSTOMDRAW:
			return CustomDrawItem((NMLVCUSTOMDRAW*)header);
		case PInvoke.LVN_ITEMACTIVATE:
			OpenSelectedFolder();
			break;
		case PInvoke.LVN_KEYDOWN: {
			// The keys reach HandleCommand as menu commands do, with notification 0.
			var control = PInvoke.GetKeyState((int)VIRTUAL_KEY.VK_CONTROL) < 0;
			var shift = PInvoke.GetKeyState((int)VIRTUAL_KEY.VK_SHIFT) < 0;
			var command = (VIRTUAL_KEY)((NMLVKEYDOWN*)header)->wVKey switch {
				VIRTUAL_KEY.VK_DELETE when !control && !shift => RemoveButtonId,
				VIRTUAL_KEY.VK_C when control => shift ? CopyExpandedPathButtonId : CopyPathButtonId,
				VIRTUAL_KEY.VK_A when control && !shift => SelectAllCommandId,
				_ => 0
			};
			if (command != 0) {
				HandleCommand(command, 0);
			}
			break;
		}
		}
		return new LRESULT(0);
	}

	static LRESULT HandleMessage(HWND window, uint message, WPARAM wParam, LPARAM lParam) {
		switch (message) {
		// _window is set first because CreateControl parents every control to it; the DPI must be
		// known before CreateFonts sizes the fonts, and the fonts must exist before ApplyFonts
		// hands them out.
		case WM_CREATE:
			_window = window;
			_dpi = PInvoke.GetDpiForWindow(window);
			CreateFonts();
			CreateControls();
			ApplyFonts();
			return new LRESULT(0);
		case WM_SIZE:
			Layout();
			return new LRESULT(0);
		case WM_GETMINMAXINFO: {
			// The minimum is 820 by 600 at 96 DPI, scaled, so 1230 by 900 at 144 DPI; the DPI is
			// asked of the window rather than taken from _dpi, since this message can come before
			// WM_CREATE sets it.
			var sizes = (MINMAXINFO*)lParam.Value;
			var dpi = PInvoke.GetDpiForWindow(window);
			sizes->ptMinTrackSize.X = Scale(820, dpi);
			sizes->ptMinTrackSize.Y = Scale(600, dpi);
			return new LRESULT(0);
		}
		case WM_DPICHANGED: {
			// The high word of wParam carries the new DPI; fonts are rebuilt for it, and resizing
			// to the suggested rectangle lets WM_SIZE lay the controls out again at the new scale.
			_dpi = HighWord(wParam.Value);
			ReleaseFonts();
			CreateFonts();
			ApplyFonts();
			var suggested = (RECT*)lParam.Value;
			PInvoke.SetWindowPos(window, HWND.Null, suggested->left, suggested->top,
				suggested->right - suggested->left, suggested->bottom - suggested->top,
				SET_WINDOW_POS_FLAGS.SWP_NOZORDER | SET_WINDOW_POS_FLAGS.SWP_NOACTIVATE);
			return new LRESULT(0);
		}
		case WM_COMMAND:
			// The low word is the control or menu id, the high word the notification code.
			HandleCommand(LowWord(wParam.Value), HighWord(wParam.Value));
			return new LRESULT(0);
		case WM_NOTIFY: {
			var header = (NMHDR*)lParam.Value;
			// Only the list view's notifications are handled here; the rest fall through to
			// DefWindowProc.
			if (header->hwndFrom == _listView) {
				return HandleListViewNotification(header);
			}
			break;
		}
		case WM_CONTEXTMENU:
			// wParam names the window that was clicked; right-clicks elsewhere get the default
			// handling.
			if (new HWND((void*)wParam.Value) == _listView) {
				ShowListContextMenu(lParam);
				return new LRESULT(0);
			}
			break;
		case WM_INITMENU:
			// Sent just before a menu opens, so the enabled and checked states reflect the
			// selection at that moment.
			UpdateMenuItems();
			return new LRESULT(0);
		case WM_CTLCOLORSTATIC: {
			var deviceContext = new HDC((void*)wParam.Value);
			var control = (HWND)lParam.Value;
			// Read-only edits also send this message and are left to the default so they keep
			// their own look. Other static controls get the window colour as background, and the
			// selected status value is drawn in its status colour. The brush from GetSysColorBrush
			// is a system brush and is not deleted.
			if (control != _selectedPathEdit && control != _expandedPathEdit) {
				PInvoke.SetBkColor(deviceContext, new COLORREF(PInvoke.GetSysColor(SYS_COLOR_INDEX.COLOR_WINDOW)));
				var color = control == _selectedStatusValue
					? GetSelectedStatusColor()
					: new COLORREF(PInvoke.GetSysColor(SYS_COLOR_INDEX.COLOR_WINDOWTEXT));
				PInvoke.SetTextColor(deviceContext, color);
				return new LRESULT((nint)PInvoke.GetSysColorBrush(SYS_COLOR_INDEX.COLOR_WINDOW).Value);
			}
			break;
		}
		case WM_CTLCOLORBTN:
			// Buttons paint their surrounding background with the window colour, matching the
			// static controls.
			return new LRESULT((nint)PInvoke.GetSysColorBrush(SYS_COLOR_INDEX.COLOR_WINDOW).Value);
		case ChangeNotifiedMessage:
			// A change arrived while the last notifier ran, so one more run covers it. Otherwise
			// the notifying message becomes the plain change message, but only if nothing else has
			// written to the status bar since; a later copy message, for example, stays.
			if (_notifyAgain) {
				_notifyAgain = false;
				StartNotifier();
			} else {
				_isNotifying = false;
				if (_statusText == _notifyingStatusText) {
					SetStatusText(_changeStatusText);
				}
			}
			return new LRESULT(0);
		case WM_DESTROY:
			// Fonts and the accelerator table are released here, and the quit message ends the
			// message loop.
			ReleaseFonts();
			PInvoke.DestroyAcceleratorTable(_accelerators);
			PInvoke.PostQuitMessage(0);
			return new LRESULT(0);
		}
		return PInvoke.DefWindowProc(window, message, wParam, lParam);
	}

	static void HandleCommand(int id, uint notification) {
		switch (id) {
		// A command with the IDOK id acts on whichever control has the focus: in the path box it
		// adds the text, in the list it opens the selected folder, elsewhere it does nothing.
		case (int)MESSAGEBOX_RESULT.IDOK: {
			var focus = PInvoke.GetFocus();
			if (focus == _pathEdit) {
				AddPath();
			}
			if (focus == _listView) {
				OpenSelectedFolder();
			}
			break;
		}
		// Menu and context-menu commands arrive with notification 0, which equals BN_CLICKED, so
		// these guards let both buttons and menu items through while ignoring other button
		// notifications.
		case AddButtonId when notification == PInvoke.BN_CLICKED:
			AddPath();
			break;
		case RemoveButtonId when notification == PInvoke.BN_CLICKED:
			RemoveSelectedPath();
			break;
		// Refresh has no guard and runs whatever notification code comes with it; a single
		// selected entry stays selected after the reload.
		case RefreshButtonId:
			LoadEntries(GetSelectedEntry()?.Value);
			break;
		case OpenFolderButtonId when notification == PInvoke.BN_CLICKED:
			OpenSelectedFolder();
			break;
		case CopyPathButtonId when notification == PInvoke.BN_CLICKED:
			CopySelectedPath(expanded: false);
			break;
		case CopyExpandedPathButtonId when notification == PInvoke.BN_CLICKED:
			CopySelectedPath(expanded: true);
			break;
		case PruneButtonId when notification == PInvoke.BN_CLICKED:
			PruneInvalidPaths();
			break;
		case ExitCommandId:
			PInvoke.DestroyWindow(_window);
			break;
		case SelectAllCommandId:
			// Row -1 applies the state to every item in the list.
			SetItemState(-1, LIST_VIEW_ITEM_STATE_FLAGS.LVIS_SELECTED);
			PInvoke.SetFocus(_listView);
			break;
		case UserViewCommandId:
			ChangeScope(PathScope.User);
			break;
		case SystemViewCommandId:
			ChangeScope(PathScope.System);
			break;
		case AboutCommandId:
			ShowAbout();
			break;
		case SortByNameCommandId:
			SortPath(PathSortKey.Name);
			break;
		case SortByLengthCommandId:
			SortPath(PathSortKey.Length);
			break;
		case MoveUpCommandId or MoveDownCommandId or MoveToTopCommandId or MoveToBottomCommandId or MoveToCommandId:
			MoveSelectedEntries(id);
			break;
		case ViewComboId when notification == PInvoke.CBN_SELCHANGE:
			// Combo index 1 is the system view and any other index the user view, the same mapping
			// ChangeScope uses when it sets the selection.
			ChangeScope((int)PInvoke.SendMessage(_viewCombo, PInvoke.CB_GETCURSEL, default, default).Value == 1
				? PathScope.System
				: PathScope.User);
			break;
		case PathEditId when notification == PInvoke.EN_CHANGE:
			// Each keystroke refilters the list; Add is enabled only while the trimmed text is
			// non-empty.
			_filter = Win32.GetText(_pathEdit).Trim();
			PInvoke.EnableWindow(_addButton, _filter.Length > 0);
			ApplyFilter(GetSelectedEntry()?.Value);
			break;
		}
	}

	static LRESULT CustomDrawItem(NMLVCUSTOMDRAW* customDraw) {
		// The list is asked for item notifications, then sub-item notifications, so each cell
		// reaches the SubItemPrePaint stage.
		switch (customDraw->nmcd.dwDrawStage) {
		case NMCUSTOMDRAW_DRAW_STAGE.CDDS_PREPAINT:
			return new LRESULT((nint)PInvoke.CDRF_NOTIFYITEMDRAW);
		case NMCUSTOMDRAW_DRAW_STAGE.CDDS_ITEMPREPAINT:
			return new LRESULT((nint)PInvoke.CDRF_NOTIFYSUBITEMDRAW);
		case SubItemPrePaint: {
			// Only status cells of rows inside VisibleEntries get a status colour; every other
			// cell, and any row out of range, gets the normal window text colour. CDRF_NEWFONT
			// makes the list use the changed clrText.
			var row = (int)customDraw->nmcd.dwItemSpec;
			var isStatus = customDraw->iSubItem == StatusColumn && row >= 0 && row < VisibleEntries.Count;
			customDraw->clrText = isStatus
				? GetStatusColor(_entries[VisibleEntries[row]].Status)
				: new COLORREF(PInvoke.GetSysColor(SYS_COLOR_INDEX.COLOR_WINDOWTEXT));
			return new LRESULT((nint)PInvoke.CDRF_NEWFONT);
		}
		default:
			return new LRESULT(0);
		}
	}

	static HWND CreateControl(string className, string text, WINDOW_STYLE style, int id, WINDOW_EX_STYLE extendedStyle) {
		fixed (char* classPointer = className)
		fixed (char* textPointer = text) {
			// Controls start at zero size and are placed by Layout; for a child window the id
			// travels in the menu parameter.
			return PInvoke.CreateWindowEx(extendedStyle, classPointer, textPointer,
				WS_CHILD | WS_VISIBLE | style, 0, 0, 0, 0, _window, (HMENU)(nint)id, _instance, null);
		}
	}

	static HWND CreateLabel(string text) =>
		CreateControl("STATIC", text, LabelStyle, 0, WINDOW_EX_STYLE.WS_EX_LEFT);

	static HWND CreateButton(string text, int id) =>
		CreateControl("BUTTON", text, WS_TABSTOP, id, WINDOW_EX_STYLE.WS_EX_LEFT);

	static HWND CreateReadOnlyEdit() =>
		CreateControl("EDIT", string.Empty, WS_TABSTOP | (WINDOW_STYLE)(PInvoke.ES_READONLY | PInvoke.ES_AUTOHSCROLL), 0,
			WINDOW_EX_STYLE.WS_EX_CLIENTEDGE);

	static void InsertColumn(int index, string text, int width) {
		fixed (char* pointer = text) {
			var column = new LVCOLUMNW {
				mask = LVCOLUMNW_MASK.LVCF_FMT | LVCOLUMNW_MASK.LVCF_WIDTH | LVCOLUMNW_MASK.LVCF_TEXT,
				fmt = LVCOLUMNW_FORMAT.LVCFMT_LEFT,
				cx = width,
				pszText = pointer
			};
			// The column structure and the pinned text only need to live for the synchronous
			// SendMessage.
			PInvoke.SendMessage(_listView, PInvoke.LVM_INSERTCOLUMNW, (WPARAM)(nuint)index, (LPARAM)(nint)(&column));
		}
	}

	static void CreateFonts() {
		// The font follows the system message font at the window's current DPI; the bold copy
		// differs only in weight, 600, and is used for the heading.
		var metrics = new NONCLIENTMETRICSW { cbSize = (uint)sizeof(NONCLIENTMETRICSW) };
		PInvoke.SystemParametersInfoForDpi((uint)SYSTEM_PARAMETERS_INFO_ACTION.SPI_GETNONCLIENTMETRICS, metrics.cbSize,
			&metrics, 0, _dpi);
		var font = metrics.lfMessageFont;
		_font = PInvoke.CreateFontIndirect(&font);
		var bold = font;
		bold.lfWeight = 600;
		_boldFont = PInvoke.CreateFontIndirect(&bold);
	}

	static void ReleaseFonts() {
		// Handles are reset to default afterwards, so a second call deletes nothing twice.
		if (!_font.IsNull) {
			PInvoke.DeleteObject((HGDIOBJ)_font);
		}
		if (!_boldFont.IsNull) {
			PInvoke.DeleteObject((HGDIOBJ)_boldFont);
		}
		_font = default;
		_boldFont = default;
	}

	static void ApplyFonts() {
		ReadOnlySpan<HWND> controls = [
			_viewCombo, _pathEdit, _addButton, _listView, _removeButton, _refreshButton, _openFolderButton,
			_copyPathButton, _copyExpandedPathButton, _selectedPathLabel, _selectedPathEdit, _expandedPathLabel,
			_expandedPathEdit, _selectedStatusLabel, _selectedStatusValue, _statusBar, _pruneButton
		];
		foreach (var control in controls) {
			SetFont(control, _font);
		}
		SetFont(_selectedHeading, _boldFont);
	}

	static void SetFont(HWND control, HFONT font) {
		// lParam 1 asks the control to redraw with the new font at once.
		PInvoke.SendMessage(control, PInvoke.WM_SETFONT, (WPARAM)(nuint)font.Value, (LPARAM)1);
	}

	static void Layout() {
		// WM_SIZE can arrive before WM_CREATE has built the controls, so layout waits for the list
		// view.
		if (_window.IsNull || _listView.IsNull) {
			return;
		}
		PInvoke.GetClientRect(_window, out var client);
		var width = client.right;
		var height = client.bottom;
		// All measurements are 96-DPI pixels passed through Scale; at 144 DPI the 16-pixel margin
		// becomes 24.
		var margin = Scale(16);
		var gap = Scale(8);
		var rowHeight = Scale(26);
		var buttonHeight = Scale(28);
		var labelWidth = Scale(80);
		var comboWidth = Scale(90);
		var addWidth = Scale(90);

		Place(_viewCombo, margin, margin, comboWidth, Scale(240));
		MatchComboHeight(_viewCombo, rowHeight);
		var editLeft = margin + comboWidth + gap;
		Place(_pathEdit, editLeft, margin, Math.Max(0, width - margin - editLeft - gap - addWidth), rowHeight);
		// The button is taller than the edit row, so it is raised by half the difference to centre
		// it on the row: at 96 DPI by (28 - 26) / 2 = 1 pixel.
		Place(_addButton, width - margin - addWidth, margin - (buttonHeight - rowHeight) / 2, addWidth, buttonHeight);

		var listTop = margin + rowHeight + Scale(12);
		var statusTop = LayoutStatusBar(width, height);

		var detailGap = Scale(6);
		var headingHeight = Scale(24);
		// The details block stacks upward from the status bar: a heading, a gap, three rows and
		// two gaps between them. At 96 DPI that is 24 + 6 + 78 + 12 = 120 pixels, so with the
		// margin it starts 136 pixels above the status bar.
		var detailsTop = statusTop - margin - (headingHeight + detailGap + 3 * rowHeight + 2 * detailGap);
		Place(_selectedHeading, margin, detailsTop, width - 2 * margin, headingHeight);
		var rowTop = detailsTop + headingHeight + detailGap;
		var valueWidth = Math.Max(0, width - 2 * margin - labelWidth);
		Place(_selectedPathLabel, margin, rowTop, labelWidth, rowHeight);
		Place(_selectedPathEdit, margin + labelWidth, rowTop, valueWidth, rowHeight);
		rowTop += rowHeight + detailGap;
		Place(_expandedPathLabel, margin, rowTop, labelWidth, rowHeight);
		Place(_expandedPathEdit, margin + labelWidth, rowTop, valueWidth, rowHeight);
		rowTop += rowHeight + detailGap;
		Place(_selectedStatusLabel, margin, rowTop, labelWidth, rowHeight);
		Place(_selectedStatusValue, margin + labelWidth, rowTop, valueWidth, rowHeight);

		// Buttons sit 16 scaled pixels above the details; the left group grows rightward from the
		// margin and the right group leftward from the right edge.
		var buttonTop = detailsTop - Scale(16) - buttonHeight;
		var leftButtonWidth = Scale(100);
		var rightButtonWidth = Scale(120);
		Place(_removeButton, margin, buttonTop, leftButtonWidth, buttonHeight);
		Place(_refreshButton, margin + leftButtonWidth + gap, buttonTop, leftButtonWidth, buttonHeight);
		Place(_pruneButton, margin + 2 * (leftButtonWidth + gap), buttonTop, Scale(170), buttonHeight);
		Place(_copyExpandedPathButton, width - margin - rightButtonWidth, buttonTop, rightButtonWidth, buttonHeight);
		Place(_copyPathButton, width - margin - 2 * rightButtonWidth - gap, buttonTop, rightButtonWidth, buttonHeight);
		Place(_openFolderButton, width - margin - 3 * rightButtonWidth - 2 * gap, buttonTop, rightButtonWidth,
			buttonHeight);

		// The list takes whatever height is left between the filter row and the buttons, never
		// below zero.
		var listHeight = Math.Max(0, buttonTop - Scale(10) - listTop);
		var listWidth = width - 2 * margin;
		Place(_listView, margin, listTop, listWidth, listHeight);

		var numberWidth = Scale(48);
		var statusWidth = Scale(110);
		var scrollBarWidth = PInvoke.GetSystemMetricsForDpi(SYSTEM_METRICS_INDEX.SM_CXVSCROLL, _dpi);
		// The path column takes the width left after the number and status columns, the vertical
		// scroll bar and 4 spare pixels, but at least 100 scaled pixels: a 900-pixel list at 96
		// DPI with a 17-pixel scroll bar gives 900 - 48 - 110 - 17 - 4 = 721.
		var pathWidth = Math.Max(Scale(100), listWidth - numberWidth - statusWidth - scrollBarWidth - Scale(4));
		SetColumnWidth(NumberColumn, numberWidth);
		SetColumnWidth(PathColumn, pathWidth);
		SetColumnWidth(StatusColumn, statusWidth);
	}

	/// <summary>Lets the status bar size itself, splits it into its two parts and returns its top edge.</summary>
	static int LayoutStatusBar(int width, int height) {
		// WM_SIZE makes the status bar size and dock itself to the parent's bottom, so its height
		// can be read back afterwards.
		PInvoke.SendMessage(_statusBar, PInvoke.WM_SIZE, default, default);
		PInvoke.GetWindowRect(_statusBar, out var bounds);
		var parts = stackalloc int[2];
		// The first part ends 280 scaled pixels short of the right edge and -1 stretches the
		// second to the edge: at 96 DPI and a width of 1000 the message part spans 0 to 720.
		parts[0] = Math.Max(0, width - Scale(280));
		parts[1] = -1;
		PInvoke.SendMessage(_statusBar, PInvoke.SB_SETPARTS, (WPARAM)(nuint)2, (LPARAM)(nint)parts);
		return height - (bounds.bottom - bounds.top);
	}

	static void MatchComboHeight(HWND combo, int height) {
		PInvoke.GetWindowRect(combo, out var bounds);
		var itemHeight = (int)PInvoke.SendMessage(combo, PInvoke.CB_GETITEMHEIGHT, (WPARAM)unchecked((nuint)(-1)),
			default).Value;
		// The closed combo is its selection field plus fixed borders, and index -1 addresses that
		// field. Subtracting the borders from the wanted height gives the field height: a 24-pixel
		// combo with an 18-pixel field has 6 of borders, so a 26-pixel row needs a field of 20.
		var wanted = height - (bounds.bottom - bounds.top - itemHeight);
		if (wanted != itemHeight) {
			PInvoke.SendMessage(combo, PInvoke.CB_SETITEMHEIGHT, (WPARAM)unchecked((nuint)(-1)), (LPARAM)wanted);
		}
	}

	static void Place(HWND control, int x, int y, int width, int height) {
		PInvoke.SetWindowPos(control, HWND.Null, x, y, width, height,
			SET_WINDOW_POS_FLAGS.SWP_NOZORDER | SET_WINDOW_POS_FLAGS.SWP_NOACTIVATE);
	}

	static void SetColumnWidth(int column, int width) {
		PInvoke.SendMessage(_listView, PInvoke.LVM_SETCOLUMNWIDTH, (WPARAM)(nuint)column, (LPARAM)width);
	}

	static void LoadEntries(string? selectValue) {
		// The whole list is rebuilt from a fresh read, one PathEntryItem per value, and the
		// summary is counted before the filter is reapplied.
		var values = PathVariable.ReadEntries(_scope);
		var entries = new PathEntryItem[values.Length];
		for (var index = 0; index < values.Length; index++) {
			entries[index] = new PathEntryItem(values[index]);
		}
		_entries = entries;
		UpdateSummary();
		ApplyFilter(selectValue);
	}

	static void ApplyFilter(string? selectValue) {
		// Visible rows are collected in PATH order and then sorted with CompareVisibleEntries.
		VisibleEntries.Clear();
		var glob = CreateGlob(_filter);
		for (var index = 0; index < _entries.Length; index++) {
			if (MatchesFilter(_entries[index], glob)) {
				VisibleEntries.Add(index);
			}
		}
		VisibleEntries.Sort(CompareVisibleEntries);

		// The selection is cleared before the count changes, since the same row numbers will now
		// show other entries.
		SetItemState(-1, 0);
		PInvoke.SendMessage(_listView, PInvoke.LVM_SETITEMCOUNT, (WPARAM)(nuint)VisibleEntries.Count, default);
		// Reselects the first visible entry equal to selectValue, ignoring case, focuses it and
		// scrolls it into view; if the filter hides it, nothing is selected.
		if (selectValue != null) {
			for (var row = 0; row < VisibleEntries.Count; row++) {
				if (string.Equals(_entries[VisibleEntries[row]].Value, selectValue, StringComparison.OrdinalIgnoreCase)) {
					SetItemState(row, SelectedAndFocused);
					PInvoke.SendMessage(_listView, PInvoke.LVM_ENSUREVISIBLE, (WPARAM)(nuint)row, default);
					break;
				}
			}
		}
		UpdateSelectionDetails();
		UpdateStatusText(glob);
	}

	static int CompareVisibleEntries(int left, int right) {
		// Ties, and every comparison when sorting by number, fall back to the PATH index, so the
		// order is always total. The descending flag negates the whole result, tie-break included:
		// by number descending, PATH entries 0, 1, 2 show as 2, 1, 0.
		var result = _sortColumn switch {
			PathColumn => PathVariable.Compare(_entries[left].Value, _entries[right].Value, PathSortKey.Name),
			StatusColumn => _entries[left].Status.CompareTo(_entries[right].Status),
			_ => 0
		};
		if (result == 0) {
			result = left.CompareTo(right);
		}
		return _sortDescending ? -result : result;
	}

	static void SortByColumn(int column) {
		// Clicking the current sort column flips the direction; clicking another column starts it
		// ascending.
		_sortDescending = column == _sortColumn && !_sortDescending;
		_sortColumn = column;
		UpdateSortArrows();
		ApplyFilter(GetSelectedEntry()?.Value);
	}

	static void UpdateSortArrows() {
		// Each header item's format is read, both arrow flags cleared, and only the sort column
		// gets the arrow for its direction.
		var header = new HWND((void*)PInvoke.SendMessage(_listView, PInvoke.LVM_GETHEADER, default, default).Value);
		for (var column = NumberColumn; column <= StatusColumn; column++) {
			var item = new HDITEMW { mask = HDI_MASK.HDI_FORMAT };
			PInvoke.SendMessage(header, PInvoke.HDM_GETITEMW, (WPARAM)(nuint)column, (LPARAM)(nint)(&item));
			var format = item.fmt
				& ~(HEADER_CONTROL_FORMAT_FLAGS.HDF_SORTUP | HEADER_CONTROL_FORMAT_FLAGS.HDF_SORTDOWN);
			if (column == _sortColumn) {
				format |= _sortDescending ? HEADER_CONTROL_FORMAT_FLAGS.HDF_SORTDOWN : HEADER_CONTROL_FORMAT_FLAGS.HDF_SORTUP;
			}
			item.fmt = format;
			PInvoke.SendMessage(header, PInvoke.HDM_SETITEMW, (WPARAM)(nuint)column, (LPARAM)(nint)(&item));
		}
	}

	/// <summary>A filter with wildcards becomes a glob; plain text, or a pattern that does not parse, does not.</summary>
	static Glob? CreateGlob(string filter) {
		// Only text containing *, ?, [ or { is even tried as a pattern.
		if (filter.AsSpan().IndexOfAny("*?[{") < 0) {
			return null;
		}
		try {
			return new Glob(filter, true);
		} catch (ArgumentException) {
			return null;
		}
	}

	static bool MatchesFilter(PathEntryItem entry, Glob? glob) {
		// An empty filter shows everything. Plain text matches as a case-insensitive substring of
		// either the raw or the expanded value, so text typed as an expanded directory still finds
		// an entry written differently.
		if (_filter.Length == 0) {
			return true;
		}
		if (glob is not null) {
			return glob.IsMatchRawOrExpanded(entry.Value);
		}
		return entry.Value.Contains(_filter, StringComparison.OrdinalIgnoreCase)
			|| entry.ExpandedValue.Contains(_filter, StringComparison.OrdinalIgnoreCase);
	}

	static void UpdateSummary() {
		// Counts run over all entries, not just the visible ones, so the summary part ignores the
		// filter.
		var missing = 0;
		var empty = 0;
		foreach (var entry in _entries) {
			switch (entry.Status) {
			case PathEntryStatus.Missing:
				missing++;
				break;
			case PathEntryStatus.Empty:
				empty++;
				break;
			}
		}
		Win32.SendText(_statusBar, PInvoke.SB_SETTEXTW, SummaryStatusPart,
			$"{_entries.Length} entries · {missing} missing · {empty} empty");
	}

	static void UpdateStatusText(Glob? glob) {
		var scopeName = GetScopeName();
		// Plain text gets an exact-membership check through IsSameEntry over all entries, so the
		// message can say whether the typed directory is already in PATH; a glob only reports how
		// many entries match.
		if (_filter.Length == 0) {
			SetStatusText("Loaded the " + scopeName + " PATH.");
			return;
		}
		if (glob is not null) {
			SetStatusText($"{VisibleEntries.Count} of {_entries.Length} entries match {_filter}.");
			return;
		}
		var found = false;
		foreach (var entry in _entries) {
			if (PathVariable.IsSameEntry(entry.Value, _filter)) {
				found = true;
				break;
			}
		}
		if (found) {
			SetStatusText(_filter + " is in the " + scopeName + " PATH.");
			return;
		}
		SetStatusText(VisibleEntries.Count > 0
			? $"{_filter} is not in the {scopeName} PATH ({VisibleEntries.Count} partial matches shown)."
			: _filter + " is not in the " + scopeName + " PATH.");
	}

	static void SetStatusText(string text) {
		_statusText = text;
		Win32.SendText(_statusBar, PInvoke.SB_SETTEXTW, MessageStatusPart, text);
	}

	/// <summary>
	/// Shows the change in the status bar while other programs are told about it on a separate thread; a change
	/// made while they are still being told is announced again once that finishes.
	/// </summary>
	static void CompleteChange(string message) {
		_changeStatusText = message;
		_notifyingStatusText = message + " Notifying other programs of the change...";
		SetStatusText(_notifyingStatusText);
		// The status text is updated at once even while a run is in progress; the flag makes that
		// run's completion start another run instead of ending.
		if (_isNotifying) {
			_notifyAgain = true;
			return;
		}
		StartNotifier();
	}

	static void StartNotifier() {
		_isNotifying = true;
		// A foreground thread keeps the process alive until the notification finishes, even if the
		// window has been destroyed.
		new Thread(NotifyOtherPrograms) { IsBackground = false }.Start();
	}

	static void NotifyOtherPrograms() {
		PathVariable.NotifyChanged();
		// The follow-up is posted rather than done here, because the status text and flags belong
		// to the window's thread.
		PInvoke.PostMessage(_window, ChangeNotifiedMessage, default, default);
	}

	static void UpdateElevationShields() {
		// Add, Remove and Prune carry the shield only in the system view without administrator
		// rights, the same test the actions use before offering a restart.
		var showShield = RequiresElevation();
		SetShield(_addButton, AddButtonText, showShield);
		SetShield(_removeButton, RemoveButtonText, showShield);
		SetShield(_pruneButton, PruneButtonText, showShield);
	}

	static void SetShield(HWND button, string text, bool showShield) {
		PInvoke.SendMessage(button, PInvoke.BCM_SETSHIELD, default, (LPARAM)(showShield ? 1 : 0));
		// While the shield shows, the caption gains a leading space.
		Win32.SetText(button, showShield ? " " + text : text);
	}

	static bool RequiresElevation() => _scope == PathScope.System && !Environment.IsPrivilegedProcess;

	static void OfferRestartAsAdministrator() {
		// Declining does nothing. On a successful launch, with SystemViewArgument passed to the
		// new process, this window is destroyed, which posts the quit message. An access-denied
		// error ends quietly; any other error code is shown.
		if (Win32.ShowMessage(_window,
				"Changing the system PATH requires administrator rights.\n\nRestart pathman as administrator?", Caption,
				MESSAGEBOX_STYLE.MB_YESNO | MESSAGEBOX_STYLE.MB_ICONQUESTION) != MESSAGEBOX_RESULT.IDYES) {
			return;
		}
		var executable = Environment.ProcessPath;
		if (executable == null) {
			Win32.ShowMessage(_window, "Could not find pathman's executable to restart it.", Caption,
				MESSAGEBOX_STYLE.MB_ICONHAND);
			return;
		}
		if (Win32.RunAsAdministrator(_window, executable, SystemViewArgument, out var error)) {
			PInvoke.DestroyWindow(_window);
			return;
		}
		if (error == (int)WIN32_ERROR.ERROR_ACCESS_DENIED) {
			return;
		}
		Win32.ShowMessage(_window, $"Could not restart pathman as administrator (error {error}).", Caption,
			MESSAGEBOX_STYLE.MB_ICONHAND);
	}

	static void UpdateSelectionDetails() {
		var entries = GetSelectedEntries();
		// Remove and both copy buttons work on any selection; opening a folder and the detail
		// boxes need exactly one entry, and opening also needs one that is not missing. A multiple
		// selection shows its count in the status value.
		var entry = entries.Count == 1 ? entries[0] : null;
		var anySelected = entries.Count > 0;
		PInvoke.EnableWindow(_removeButton, anySelected);
		PInvoke.EnableWindow(_copyPathButton, anySelected);
		PInvoke.EnableWindow(_copyExpandedPathButton, anySelected);
		PInvoke.EnableWindow(_openFolderButton, entry != null && entry.Status != PathEntryStatus.Missing);

		Win32.SetText(_selectedPathEdit, entry?.Value ?? string.Empty);
		Win32.SetText(_expandedPathEdit, entry?.ExpandedValue ?? string.Empty);
		var status = entry != null
			? GetStatusDescription(entry.Status)
			: anySelected ? $"{entries.Count} entries selected" : string.Empty;
		Win32.SetText(_selectedStatusValue, status);
	}

	/// <summary>The single selected entry, if exactly one is selected.</summary>
	static PathEntryItem? GetSelectedEntry() {
		var entries = GetSelectedEntries();
		return entries.Count == 1 ? entries[0] : null;
	}

	static List<PathEntryItem> GetSelectedEntries() {
		var entries = new List<PathEntryItem>();
		if (_listView.IsNull) {
			return entries;
		}
		var row = -1;
		while (true) {
			// LVM_GETNEXTITEM with LVNI_SELECTED, starting from -1, walks the selected rows in
			// order; it returns -1 after the last, and a row outside VisibleEntries also ends the
			// walk.
			row = (int)PInvoke.SendMessage(_listView, PInvoke.LVM_GETNEXTITEM, (WPARAM)(nuint)row, (LPARAM)2).Value;
			if (row < 0 || row >= VisibleEntries.Count) {
				return entries;
			}
			entries.Add(_entries[VisibleEntries[row]]);
		}
	}

	static int GetSelectedRow() {
		if (_listView.IsNull) {
			return -1;
		}
		// Starting from -1 finds the first selected row; -1 comes back when nothing is selected.
		var row = (int)PInvoke.SendMessage(_listView, PInvoke.LVM_GETNEXTITEM, (WPARAM)unchecked((nuint)(-1)),
			(LPARAM)2).Value;
		return row >= 0 && row < VisibleEntries.Count ? row : -1;
	}

	static void SetItemState(int row, LIST_VIEW_ITEM_STATE_FLAGS state) {
		// The mask always covers both selected and focused, so a state without LVIS_FOCUSED also
		// removes focus: ApplyFilter's state 0 clears both on every row.
		var item = new LVITEMW { stateMask = SelectedAndFocused, state = state };
		PInvoke.SendMessage(_listView, PInvoke.LVM_SETITEMSTATE, (WPARAM)(nuint)row, (LPARAM)(nint)(&item));
	}

	static void AddPath() {
		// The checks run in order: an empty box does nothing, elevation is offered before anything
		// else, ';' is refused, and duplicates are checked against a fresh read. The new entry is
		// appended to that fresh read, so entries other programs added meanwhile are kept.
		var raw = Win32.GetText(_pathEdit).Trim();
		if (raw.Length == 0) {
			return;
		}
		if (RequiresElevation()) {
			OfferRestartAsAdministrator();
			return;
		}
		if (raw.Contains(';')) {
			Win32.ShowMessage(_window,
				"A PATH entry cannot contain ';'. Add each directory separately.", Caption,
				MESSAGEBOX_STYLE.MB_ICONEXCLAMATION);
			return;
		}
		var entries = PathVariable.ReadEntries(_scope);
		if (PathVariable.ContainsEntry(entries, raw)) {
			Win32.ShowMessage(_window, raw + " is already in the " + GetScopeName() + " PATH.", Caption,
				MESSAGEBOX_STYLE.MB_ICONINFORMATION);
			return;
		}
		// A missing directory needs a Yes before it is added; an existing one goes ahead.
		if (PathVariable.IsMissing(raw) && Win32.ShowMessage(_window,
				raw + " does not exist.\n\nAdd it to the " + GetScopeName() + " PATH anyway?", Caption,
				MESSAGEBOX_STYLE.MB_YESNO | MESSAGEBOX_STYLE.MB_ICONEXCLAMATION) != MESSAGEBOX_RESULT.IDYES) {
			return;
		}
		string[] newEntries = [.. entries, raw];
		if (!TryWrite(newEntries)) {
			return;
		}
		Win32.SetText(_pathEdit, string.Empty);
		// Reloading with raw selects the new entry whenever the filter shows it.
		LoadEntries(raw);
		CompleteChange("Added " + raw + " to the " + GetScopeName() + " PATH.");
	}

	// Every selected entry is removed at once; the confirmation names a single entry directly and lists several
	static void RemoveSelectedPath() {
		var selected = GetSelectedEntries();
		if (selected.Count == 0) {
			return;
		}
		if (RequiresElevation()) {
			OfferRestartAsAdministrator();
			return;
		}

		// Removal goes by value against a fresh read, not by row, and removed counts what
		// RemoveEntries actually dropped.
		var removing = new List<string>();
		foreach (var entry in selected) {
			removing.Add(entry.Value);
		}

		var message = new StringBuilder();
		if (removing.Count == 1) {
			message.Append(CultureInfo.InvariantCulture,
				$"Remove this entry from the {GetScopeName()} PATH?\n\n{removing[0]}");
		} else {
			message.Append(CultureInfo.InvariantCulture,
				$"Remove these {removing.Count} entries from the {GetScopeName()} PATH?\n");
			AppendEntryList(message, removing);
		}

		if (Win32.ShowMessage(_window, message.ToString(), Caption,
				MESSAGEBOX_STYLE.MB_YESNO | MESSAGEBOX_STYLE.MB_ICONQUESTION) != MESSAGEBOX_RESULT.IDYES) {
			return;
		}

		var current = PathVariable.ReadEntries(_scope);
		var updated = PathVariable.RemoveEntries(current, removing);
		var removed = current.Length - updated.Length;
		// If none of the selected values is left, nothing is written and the list is reloaded with
		// an explanation.
		if (removed == 0) {
			LoadEntries(null);
			SetStatusText("The selected entries are no longer in the " + GetScopeName() + " PATH.");
			return;
		}
		if (!TryWrite(updated)) {
			return;
		}
		LoadEntries(null);
		// A single entry is named only when exactly one was asked for and one was removed;
		// otherwise the message gives the count removed, as in 'Removed 2 entries'.
		CompleteChange(removing.Count == 1 && removed == 1
			? $"Removed {removing[0]} from the {GetScopeName()} PATH."
			: $"Removed {removed} entries from the {GetScopeName()} PATH.");
	}

	// Reads the PATH afresh and writes only what pruning leaves behind. In the system view elevation is
	// offered up front rather than after the scan.
	static void PruneInvalidPaths() {
		if (RequiresElevation()) {
			OfferRestartAsAdministrator();
			return;
		}

		var current = PathVariable.ReadEntries(_scope);
		if (!MatchesLoadedEntries(current)) {
			return;
		}

		var remaining = new List<string>();
		var removing = new List<string>();
		// Each entry goes to exactly one list in PATH order, so remaining keeps the survivors in
		// their order; IsStale with PruneTarget.All decides which list.
		foreach (var entry in current) {
			if (PathVariable.IsStale(entry, PruneTarget.All)) {
				removing.Add(entry);
			} else {
				remaining.Add(entry);
			}
		}

		if (removing.Count == 0) {
			Win32.ShowMessage(_window,
				"The " + GetScopeName() + " PATH has no missing or empty directories.", Caption,
				MESSAGEBOX_STYLE.MB_ICONINFORMATION);
			return;
		}

		var message = new StringBuilder();
		message.Append(CultureInfo.InvariantCulture,
			$"Remove {removing.Count} missing or empty entries from the {GetScopeName()} PATH?\n");
		AppendEntryList(message, removing);

		if (Win32.ShowMessage(_window, message.ToString(), Caption,
				MESSAGEBOX_STYLE.MB_YESNO | MESSAGEBOX_STYLE.MB_ICONQUESTION) != MESSAGEBOX_RESULT.IDYES) {
			return;
		}

		// What is written is the remaining list from the same scan the user confirmed.
		if (!TryWrite(remaining)) {
			return;
		}
		LoadEntries(null);
		CompleteChange($"Removed {removing.Count} missing or empty entries from the {GetScopeName()} PATH.");
	}

	static void SortPath(PathSortKey sortKey) {
		if (RequiresElevation()) {
			OfferRestartAsAdministrator();
			return;
		}

		var current = PathVariable.ReadEntries(_scope);
		if (!MatchesLoadedEntries(current)) {
			return;
		}

		// If sorting leaves the order unchanged, nothing is written and the user is told; by is
		// the sort key's name in lower case, used in the messages.
		var sorted = PathVariable.Sort(current, sortKey);
		var by = sortKey.ToString().ToLowerInvariant();
		if (sorted.AsSpan().SequenceEqual(current)) {
			Win32.ShowMessage(_window, $"The {GetScopeName()} PATH is already sorted by {by}.", Caption,
				MESSAGEBOX_STYLE.MB_ICONINFORMATION);
			return;
		}

		var message = $"Sort the {GetScopeName()} PATH by {by}?\n\nWindows searches PATH in order, so sorting can" +
			" change which program runs when two directories contain programs with the same name.";
		if (Win32.ShowMessage(_window, message, Caption,
				MESSAGEBOX_STYLE.MB_YESNO | MESSAGEBOX_STYLE.MB_ICONQUESTION) != MESSAGEBOX_RESULT.IDYES) {
			return;
		}

		if (!TryWrite(sorted)) {
			return;
		}
		// The header arrows are reset to PATH order before the reload, so the list shows the newly
		// written order.
		ShowPathOrder();
		LoadEntries(GetSelectedEntry()?.Value);
		CompleteChange($"Sorted the {GetScopeName()} PATH by {by}.");
	}

	static bool CanMove() {
		// Moving needs at least one selected and at least one unselected entry. The count is
		// compared with all entries, so a filtered list with every visible row selected still
		// counts as movable while hidden entries remain.
		var count = (int)PInvoke.SendMessage(_listView, PInvoke.LVM_GETSELECTEDCOUNT, default, default).Value;
		return count > 0 && count < _entries.Length;
	}

	static void MoveSelectedEntries(int command) {
		if (!CanMove()) {
			return;
		}
		if (RequiresElevation()) {
			OfferRestartAsAdministrator();
			return;
		}

		var current = PathVariable.ReadEntries(_scope);
		if (!MatchesLoadedEntries(current)) {
			return;
		}

		// A pooled array may be longer than asked, so only the first current.Length flags are
		// used, indexed by PATH position, which matches current because MatchesLoadedEntries has
		// just confirmed it. The finally block returns the array on every path, including the
		// early returns inside.
		var selection = ArrayPool<bool>.Shared.Rent(current.Length);
		try {
			var selected = selection.AsSpan(0, current.Length);
			var count = GetSelection(selected);
			// One entry is named by its value, several by their count, as in '3 entries'.
			var names = count == 1 ? current[selected.IndexOf(true)] : $"{count} entries";

			string[] moved;
			string wording;
			switch (command) {
			case MoveUpCommandId:
				moved = PathVariable.MoveUp(current, selected);
				wording = "up in";
				break;
			case MoveDownCommandId:
				moved = PathVariable.MoveDown(current, selected);
				wording = "down in";
				break;
			case MoveToTopCommandId:
				moved = PathVariable.MoveToTop(current, selected);
				wording = "to the top of";
				break;
			case MoveToBottomCommandId:
				moved = PathVariable.MoveToBottom(current, selected);
				wording = "to the bottom of";
				break;
			default:
				// The Move To dialog supplies a target index and a placement; focus goes back to
				// the list whether or not it was confirmed.
				var chosen = MoveToWindow.Show(_window, _font, current, selected, names, out var target,
					out var placement);
				PInvoke.SetFocus(_listView);
				if (!chosen) {
					return;
				}
				moved = PathVariable.MoveTo(current, selected, target, placement);
				// The wording joins the placement name in lower case with the target entry's
				// value.
				wording = placement.ToString().ToLowerInvariant() + " " + current[target] + " in";
				break;
			}

			// A result equal to the current order is not written.
			if (moved.AsSpan().SequenceEqual(current)) {
				return;
			}
			if (!TryWrite(moved)) {
				return;
			}
			ShowPathOrder();
			LoadEntries(null);
			// The selection mask is reapplied to the reloaded list before the change is reported.
			SelectEntries(selected);
			CompleteChange($"Moved {names} {wording} the {GetScopeName()} PATH.");
		} finally {
			ArrayPool<bool>.Shared.Return(selection);
		}
	}

	// Moving with the header arrows pointing at another column would look like a broken move; the
	// arrows tell the truth, which is that the list is now in PATH order.
	static void ShowPathOrder() {
		_sortColumn = NumberColumn;
		_sortDescending = false;
		UpdateSortArrows();
	}

	static int GetSelection(Span<bool> selection) {
		// The span is cleared first, since pooled arrays can hold old flags; each selected row
		// sets the flag at its PATH index, and the number of selected rows is returned.
		selection.Clear();
		var count = 0;
		var row = -1;
		while (true) {
			row = (int)PInvoke.SendMessage(_listView, PInvoke.LVM_GETNEXTITEM, (WPARAM)(nuint)row, (LPARAM)2).Value;
			if (row < 0 || row >= VisibleEntries.Count) {
				return count;
			}
			selection[VisibleEntries[row]] = true;
			count++;
		}
	}

	static void SelectEntries(ReadOnlySpan<bool> selection) {
		// Rows are visited in display order; the first selected one also takes the focus and is
		// scrolled into view, the rest are only selected.
		var first = true;
		for (var row = 0; row < VisibleEntries.Count; row++) {
			if (selection[VisibleEntries[row]]) {
				SetItemState(row, first ? SelectedAndFocused : LIST_VIEW_ITEM_STATE_FLAGS.LVIS_SELECTED);
				if (first) {
					PInvoke.SendMessage(_listView, PInvoke.LVM_ENSUREVISIBLE, (WPARAM)(nuint)row, default);
				}
				first = false;
			}
		}
		UpdateSelectionDetails();
	}

	static void AppendEntryList(StringBuilder stringBuilder, List<string> entries) {
		// At most 15 entries are listed, one per line, and a count follows for the rest: 18
		// entries list 15 and end with '...and 3 more'.
		for (var index = 0; index < entries.Count && index < MaximumListedEntries; index++) {
			stringBuilder.Append('\n').Append(entries[index]);
		}
		if (entries.Count > MaximumListedEntries) {
			stringBuilder.Append(CultureInfo.InvariantCulture,
				$"\n...and {entries.Count - MaximumListedEntries} more");
		}
	}

	static void ShowListContextMenu(LPARAM position) {
		var row = GetSelectedRow();
		var entry = GetSelectedEntry();
		// Without a selected row no menu is shown.
		if (row < 0) {
			return;
		}

		// Coordinates are the signed 16-bit halves of lParam, so positions left of or above the
		// primary monitor keep their sign.
		var screenX = (int)(short)(position.Value & 0xFFFF);
		var screenY = (int)(short)((position.Value >> 16) & 0xFFFF);

		// The menu key sends a position of -1, -1, so the menu opens below the selected row rather than at the pointer
		if (screenX == -1 && screenY == -1) {
			// LVM_GETITEMRECT reads which rectangle is wanted from the left field, so LVIR_BOUNDS
			// is placed there before the call.
			var bounds = new RECT { left = (int)PInvoke.LVIR_BOUNDS };
			PInvoke.SendMessage(_listView, PInvoke.LVM_GETITEMRECT, (WPARAM)(nuint)row, (LPARAM)(nint)(&bounds));
			var point = new Point(bounds.left, bounds.bottom);
			PInvoke.ClientToScreen(_listView, &point);
			screenX = point.X;
			screenY = point.Y;
		}

		var popup = PInvoke.CreatePopupMenu();
		try {
			// Open Folder is greyed unless exactly one entry that is not missing is selected,
			// matching UpdateSelectionDetails; the move items follow CanMove.
			var singleFlags = entry != null && entry.Status != PathEntryStatus.Missing
				? MENU_ITEM_FLAGS.MF_BYCOMMAND
				: MENU_ITEM_FLAGS.MF_BYCOMMAND | MENU_ITEM_FLAGS.MF_GRAYED;
			AppendMenuItem(popup, singleFlags, OpenFolderButtonId, "&Open Folder\tEnter");
			AppendMenuItem(popup, MENU_ITEM_FLAGS.MF_BYCOMMAND, CopyPathButtonId, "&Copy Path\tCtrl+C");
			AppendMenuItem(popup, MENU_ITEM_FLAGS.MF_BYCOMMAND, CopyExpandedPathButtonId,
				"Copy E&xpanded Path\tCtrl+Shift+C");
			AppendMenuItem(popup, MENU_ITEM_FLAGS.MF_SEPARATOR, 0, string.Empty);
			AppendMenuItem(popup, MENU_ITEM_FLAGS.MF_BYCOMMAND, RemoveButtonId, "&Remove...\tDel");
			AppendMenuItem(popup, MENU_ITEM_FLAGS.MF_SEPARATOR, 0, string.Empty);
			AppendMoveMenuItems(popup, CanMove() ? MENU_ITEM_FLAGS.MF_BYCOMMAND : MENU_ITEM_FLAGS.MF_BYCOMMAND | MENU_ITEM_FLAGS.MF_GRAYED);
			PInvoke.SetMenuDefaultItem(popup, OpenFolderButtonId, 0);

			// TPM_RETURNCMD returns the chosen id instead of posting WM_COMMAND, and 0 when the
			// menu is dismissed; the id is dispatched with notification 0, which passes the
			// BN_CLICKED guards.
			var command = (int)PInvoke.TrackPopupMenu(popup,
				TRACK_POPUP_MENU_FLAGS.TPM_RIGHTBUTTON | TRACK_POPUP_MENU_FLAGS.TPM_RETURNCMD, screenX, screenY, 0,
				_window, null);
			if (command != 0) {
				HandleCommand(command, 0);
			}
		} finally {
			PInvoke.DestroyMenu(popup);
		}
	}

	static HMENU CreateMenuBar() {
		// Items start enabled; the text after a tab is only a label, while the keys are handled
		// through _accelerators in TranslateAccelerator.
		var file = PInvoke.CreatePopupMenu();
		AppendMenuItem(file, MENU_ITEM_FLAGS.MF_BYCOMMAND, OpenFolderButtonId, "&Open Folder\tEnter");
		AppendMenuItem(file, MENU_ITEM_FLAGS.MF_BYCOMMAND, RefreshButtonId, "&Refresh\tF5");
		AppendMenuItem(file, MENU_ITEM_FLAGS.MF_SEPARATOR, 0, string.Empty);
		AppendMenuItem(file, MENU_ITEM_FLAGS.MF_BYCOMMAND, ExitCommandId, "E&xit\tAlt+F4");

		var edit = PInvoke.CreatePopupMenu();
		AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_BYCOMMAND, AddButtonId, "&Add");
		AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_BYCOMMAND, RemoveButtonId, "&Remove...\tDel");
		AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_SEPARATOR, 0, string.Empty);
		AppendMoveMenuItems(edit, MENU_ITEM_FLAGS.MF_BYCOMMAND);
		AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_SEPARATOR, 0, string.Empty);
		AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_BYCOMMAND, CopyPathButtonId, "&Copy Path\tCtrl+C");
		AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_BYCOMMAND, CopyExpandedPathButtonId,
			"Copy E&xpanded Path\tCtrl+Shift+C");
		AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_SEPARATOR, 0, string.Empty);
		AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_BYCOMMAND, SelectAllCommandId, "Select A&ll\tCtrl+A");
		AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_SEPARATOR, 0, string.Empty);
		AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_BYCOMMAND, PruneButtonId, "&Prune Invalid Paths...");
		var sort = PInvoke.CreatePopupMenu();
		AppendMenuItem(sort, MENU_ITEM_FLAGS.MF_BYCOMMAND, SortByNameCommandId, "By &Name...");
		AppendMenuItem(sort, MENU_ITEM_FLAGS.MF_BYCOMMAND, SortByLengthCommandId, "By &Length...");
		// The Sort submenu is nested in the Edit menu; for MF_POPUP the id parameter carries the
		// submenu's handle.
		AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_POPUP, (nuint)sort.Value, "&Sort");

		var view = PInvoke.CreatePopupMenu();
		AppendMenuItem(view, MENU_ITEM_FLAGS.MF_BYCOMMAND, UserViewCommandId, "&User PATH");
		AppendMenuItem(view, MENU_ITEM_FLAGS.MF_BYCOMMAND, SystemViewCommandId, "&System PATH");

		var help = PInvoke.CreatePopupMenu();
		AppendMenuItem(help, MENU_ITEM_FLAGS.MF_BYCOMMAND, AboutCommandId, "&About pathman");

		var bar = PInvoke.CreateMenu();
		AppendMenuItem(bar, MENU_ITEM_FLAGS.MF_POPUP, (nuint)file.Value, "&File");
		AppendMenuItem(bar, MENU_ITEM_FLAGS.MF_POPUP, (nuint)edit.Value, "&Edit");
		AppendMenuItem(bar, MENU_ITEM_FLAGS.MF_POPUP, (nuint)view.Value, "&View");
		AppendMenuItem(bar, MENU_ITEM_FLAGS.MF_POPUP, (nuint)help.Value, "&Help");
		return bar;
	}

	/// <summary>Appends the five commands that change the position in PATH order of the selected entries.</summary>
	static void AppendMoveMenuItems(HMENU menu, MENU_ITEM_FLAGS flags) {
		// Shared by the Edit menu and the context menu, with one set of flags for all five items.
		AppendMenuItem(menu, flags, MoveUpCommandId, "Move &Up\tAlt+Up");
		AppendMenuItem(menu, flags, MoveDownCommandId, "Move &Down\tAlt+Down");
		AppendMenuItem(menu, flags, MoveToTopCommandId, "Move to &Top\tAlt+Home");
		AppendMenuItem(menu, flags, MoveToBottomCommandId, "Move to &Bottom\tAlt+End");
		AppendMenuItem(menu, flags, MoveToCommandId, "&Move To...");
	}

	static void AppendMenuItem(HMENU menu, MENU_ITEM_FLAGS flags, nuint id, string text) {
		fixed (char* pointer = text) {
			PInvoke.AppendMenu(menu, flags, id, pointer);
		}
	}

	static void UpdateMenuItems() {
		var entries = GetSelectedEntries();
		var entry = entries.Count == 1 ? entries[0] : null;
		var anySelected = entries.Count > 0;
		EnableItem(OpenFolderButtonId,
			entry != null && entry.Status != PathEntryStatus.Missing);
		// Adding takes the text typed into the filter box, whatever is selected
		EnableItem(AddButtonId, _filter.Length > 0);
		EnableItem(RemoveButtonId, anySelected);
		EnableItem(CopyPathButtonId, anySelected);
		EnableItem(CopyExpandedPathButtonId, anySelected);
		EnableItem(SelectAllCommandId, VisibleEntries.Count > 0);
		var canMove = CanMove();
		EnableItem(MoveUpCommandId, canMove);
		EnableItem(MoveDownCommandId, canMove);
		EnableItem(MoveToTopCommandId, canMove);
		EnableItem(MoveToBottomCommandId, canMove);
		EnableItem(MoveToCommandId, canMove);
		// Sorting is offered only with at least two entries, and the check marks show the current
		// scope.
		EnableItem(SortByNameCommandId, _entries.Length > 1);
		EnableItem(SortByLengthCommandId, _entries.Length > 1);
		PInvoke.CheckMenuItem(_menuBar, UserViewCommandId, _scope == PathScope.User ? (uint)MENU_ITEM_FLAGS.MF_CHECKED : 0u);
		PInvoke.CheckMenuItem(_menuBar, SystemViewCommandId, _scope == PathScope.System ? (uint)MENU_ITEM_FLAGS.MF_CHECKED : 0u);
	}

	static void EnableItem(int id, bool enabled) {
		// Items are found by command id, so one call reaches an item inside any submenu of the
		// bar.
		PInvoke.EnableMenuItem(_menuBar, (uint)id, enabled ? MENU_ITEM_FLAGS.MF_BYCOMMAND : MENU_ITEM_FLAGS.MF_BYCOMMAND | MENU_ITEM_FLAGS.MF_GRAYED);
	}

	static void ChangeScope(PathScope scope) {
		_scope = scope;
		// CB_SETCURSEL does not raise CBN_SELCHANGE, so syncing the combo does not call back into
		// ChangeScope; the list then reloads with nothing selected.
		PInvoke.SendMessage(_viewCombo, PInvoke.CB_SETCURSEL, (WPARAM)(scope == PathScope.System ? 1u : 0u),
			default);
		UpdateElevationShields();
		LoadEntries(null);
	}

	static void ShowAbout() {
		var assembly = typeof(MainWindow).Assembly;
		// Missing attributes become empty strings instead of failing.
		var version = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
			?? string.Empty;
		var description = assembly.GetCustomAttribute<AssemblyDescriptionAttribute>()?.Description
			?? string.Empty;
		var copyright = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? string.Empty;

		// The commit identifier follows a plus sign and is trimmed to a familiar length
		var plus = version.IndexOf('+');
		if (plus >= 0) {
			// A suffix of ten characters after '+' keeps its first seven, shown in parentheses
			// after the part before '+'.
			version = $"{version[..plus]} ({version[(plus + 1)..Math.Min(version.Length, plus + 8)]})";
		}

		fixed (char* title = "About pathman")
		fixed (char* caption = Caption)
		fixed (char* content = $"Version {version}\n\n{description}.\n\n{copyright}") {
			PInvoke.TaskDialog(_window, _instance, title, caption, content,
				TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_OK_BUTTON, PInvoke.TD_INFORMATION_ICON, null);
		}
	}

	static void OpenSelectedFolder() {
		var entry = GetSelectedEntry();
		if (entry == null || entry.Status == PathEntryStatus.Missing) {
			return;
		}
		// The folder is opened by its expanded value.
		if (!Win32.OpenFolder(_window, entry.ExpandedValue)) {
			Win32.ShowMessage(_window, "Could not open " + entry.ExpandedValue + ".", Caption,
				MESSAGEBOX_STYLE.MB_ICONEXCLAMATION);
		}
	}

	static void CopySelectedPath(bool expanded) {
		var selected = GetSelectedEntries();
		if (selected.Count == 0) {
			return;
		}
		// Several entries are joined with line breaks, with no trailing one; the status names a
		// single path in full and otherwise gives the count.
		var text = new StringBuilder();
		foreach (var entry in selected) {
			if (text.Length > 0) {
				text.AppendLine();
			}
			text.Append(expanded ? entry.ExpandedValue : entry.Value);
		}
		var copied = text.ToString();
		var described = selected.Count == 1 ? copied : $"{selected.Count} paths";
		SetStatusText(Win32.CopyToClipboard(_window, copied)
			? "Copied " + described + " to the clipboard."
			: "Could not copy to the clipboard.");
	}

	static bool TryWrite(IEnumerable<string> entries) {
		try {
			PathVariable.Write(_scope, entries);
			return true;
		} catch (Exception error) when (error is SecurityException or UnauthorizedAccessException) {
			Win32.ShowMessage(_window, "Could not change the " + GetScopeName() + " PATH:\n\n" + error.Message,
				Caption, MESSAGEBOX_STYLE.MB_ICONHAND);
			return false;
		}
	}

	// Removing, sorting, pruning and moving start from a PATH read afresh, which must still be the one on
	// screen, or a change made by another program in the meantime would be silently undone. The comparison
	// is ordinal.
	static bool MatchesLoadedEntries(string[] values) {
		// Lengths must match, then every value in order; the first difference stops the loop.
		var unchanged = values.Length == _entries.Length;
		for (var index = 0; unchanged && index < values.Length; index++) {
			unchanged = string.Equals(values[index], _entries[index].Value, StringComparison.Ordinal);
		}
		if (unchanged) {
			return true;
		}
		// On a mismatch the list is reloaded, keeping a single selection, before the warning
		// appears.
		LoadEntries(GetSelectedEntry()?.Value);
		Win32.ShowMessage(_window,
			"The " + GetScopeName() + " PATH was changed outside pathman. The list has been refreshed, " +
			"please try again.", Caption, MESSAGEBOX_STYLE.MB_ICONEXCLAMATION);
		return false;
	}

	static string GetScopeName() => _scope == PathScope.System ? "system" : "user";

	/// <summary>
	/// Short status labels; GetStatusDescription gives the longer forms shown for the selected
	/// entry, and any other status maps to an empty string.
	/// </summary>
	static string GetStatusText(PathEntryStatus status) => status switch {
		PathEntryStatus.Ok => "OK",
		PathEntryStatus.Missing => "Missing",
		PathEntryStatus.Empty => "Empty",
		_ => string.Empty
	};

	static string GetStatusDescription(PathEntryStatus status) => status switch {
		PathEntryStatus.Ok => "OK",
		PathEntryStatus.Missing => "Missing (directory not found)",
		PathEntryStatus.Empty => "Empty (directory contains nothing)",
		_ => string.Empty
	};

	/// <summary>
	/// Any status other than Missing and Empty is drawn in OkColor.
	/// </summary>
	static COLORREF GetStatusColor(PathEntryStatus status) => status switch {
		PathEntryStatus.Missing => MissingColor,
		PathEntryStatus.Empty => EmptyColor,
		_ => OkColor
	};

	/// <summary>
	/// With no single selection the status value uses the normal text colour.
	/// </summary>
	static COLORREF GetSelectedStatusColor() => GetSelectedEntry() is { } entry
		? GetStatusColor(entry.Status)
		: new COLORREF(PInvoke.GetSysColor(SYS_COLOR_INDEX.COLOR_WINDOWTEXT));

	/// <summary>
	/// COLORREF keeps red in the low byte, green in the next and blue above: Rgb(0x10, 0x7C, 0x10)
	/// packs to 0x107C10.
	/// </summary>
	static COLORREF Rgb(byte red, byte green, byte blue) => new(red | ((uint)green << 8) | ((uint)blue << 16));

	/// <summary>Scales a 96-dots-per-inch pixel measurement to the monitor it is being drawn on.</summary>
	static int Scale(int value) => Scale(value, _dpi);

	/// <summary>
	/// The product is taken in 64 bits and divided with truncation: 26 at 120 DPI is 3120 / 96 =
	/// 32.5, giving 32.
	/// </summary>
	internal static int Scale(int value, uint dpi) => (int)(value * (long)dpi / 96);

	/// <summary>
	/// Low and high 16 bits of a message parameter, as used for WM_COMMAND and WM_DPICHANGED.
	/// </summary>
	internal static int LowWord(nuint value) => (int)(value & 0xFFFF);

	internal static uint HighWord(nuint value) => (uint)((value >> 16) & 0xFFFF);
}
