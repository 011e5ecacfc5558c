using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Pathman.Lib;
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Gdi;
using Windows.Win32.UI.Controls;
using Windows.Win32.UI.Input.KeyboardAndMouse;
using Windows.Win32.UI.WindowsAndMessaging;

namespace Pathman.Gui;

internal static unsafe partial class MainWindow
{
    /// <summary>
    /// WM_APP and above are free for private messages, so this cannot clash with a system message.
    /// </summary>
    private const uint WM_NOTIFIER_DONE = PInvoke.WM_APP + 1;
    /// <summary>
    /// Part indexes for SB_SETTEXTW, matching the two parts set up in LayoutStatusBar.
    /// </summary>
    private const nuint MessagePart = 0;
    private const nuint SummaryPart = 1;

    private static uint _dpi = 96;
    private static HINSTANCE _instance;
    private static HWND _window;
    private static HWND _viewCombo;
    private static HWND _pathEdit;
    private static HWND _addButton;
    private static HWND _listView;
    private static HWND _removeButton;
    private static HWND _refreshButton;
    private static HWND _openFolderButton;
    private static HWND _copyPathButton;
    private static HWND _copyExpandedPathButton;
    private static HWND _selectedHeading;
    private static HWND _selectedPathLabel;
    private static HWND _selectedPathEdit;
    private static HWND _expandedPathLabel;
    private static HWND _expandedPathEdit;
    private static HWND _selectedStatusLabel;
    private static HWND _selectedStatusValue;
    private static HWND _statusBar;
    private static HWND _pruneButton;
    private static HFONT _font;
    private static HFONT _boldFont;
    private static PathScope _scope = PathScope.User;
    private static PathEntryItem[] _entries = [];
    /// <summary>
    /// Each position is a list row, and each value is an index into _entries. ApplyFilter rebuilds
    /// it whenever _entries, the filter or the sort changes.
    /// </summary>
    private static readonly List<int> VisibleEntries = [];
    private static string _filter = "";
    private static int _sortColumn;
    private static bool _sortDescending;
    private static string _statusText = "";
    /// <summary>
    /// These four fields are touched only on the UI thread. At most one broadcast thread runs at a
    /// time, and _notifyAgain asks it to run once more.
    /// </summary>
    private static bool _isNotifying;
    private static bool _notifyAgain;
    private static string _notifyingStatusText = "";
    private static string _changeStatusText = "";
    private static HMENU _menuBar;
    private static HACCEL _accelerators;

    private static readonly COLORREF OkColor = Rgb(16, 124, 16);
    private static readonly COLORREF MissingColor = Rgb(196, 43, 28);
    private static readonly COLORREF EmptyColor = Rgb(157, 93, 0);

    public static HWND Handle => _window;

    /// <summary>
    /// An exception must not escape a method called from native code, or the process ends. Any
    /// failure while handling a message is shown to the user instead, and the message returns 0.
    /// </summary>
    [UnmanagedCallersOnly(CallConvs = [typeof(CallConvStdcall)])]
    private static LRESULT WindowProcedure(HWND window, uint message, WPARAM wParam, LPARAM lParam)
    {
        try
        {
            return HandleMessage(window, message, wParam, lParam);
        }
        catch (Exception exception)
        {
            Win32.ShowMessage(window, "An unexpected error occurred:\n\n" + exception.Message, "pathman",
                MESSAGEBOX_STYLE.MB_ICONHAND);
            return new LRESULT(0);
        }
    }

    public static bool TranslateAccelerator(MSG* message)
    {
        // The combo box uses Alt+Up and Alt+Down itself to open and close its list. When it has
        // focus, those keys are not turned into the Move Up and Move Down commands, and false lets
        // the message loop deliver them to the combo.
        if (message->message == PInvoke.WM_SYSKEYDOWN && ((int)message->wParam.Value == (int)VIRTUAL_KEY.VK_UP ||
            (int)message->wParam.Value == (int)VIRTUAL_KEY.VK_DOWN) && PInvoke.GetFocus() == _viewCombo)
            return false;

        return PInvoke.TranslateAccelerator(_window, _accelerators, message) != 0;
    }

    private static LRESULT HandleMessage(HWND window, uint message, WPARAM wParam, LPARAM lParam)
    {
        switch (message)
        {
            case PInvoke.WM_CREATE:
                // CreateControl uses _window as the parent, and CreateFonts uses _dpi, so both are
                // set before the controls are created during CreateWindowEx.
                _window = window;
                _dpi = PInvoke.GetDpiForWindow(window);
                CreateFonts();
                CreateControls();
                ApplyFonts();
                return new LRESULT(0);

            case PInvoke.WM_SIZE:
                Layout();
                return new LRESULT(0);

            case PInvoke.WM_GETMINMAXINFO:
                // WM_GETMINMAXINFO can arrive before WM_CREATE has set _dpi, so the DPI is read
                // from the window here. At 144 DPI the minimum size is 1230 by 900.
                var minMaxInfo = (MINMAXINFO*)lParam.Value;
                uint dpi = PInvoke.GetDpiForWindow(window);
                minMaxInfo->ptMinTrackSize.X = Scale(820, dpi);
                minMaxInfo->ptMinTrackSize.Y = Scale(600, dpi);
                return new LRESULT(0);

            case PInvoke.WM_DPICHANGED:
                // The DPI must be set before CreateFonts, which reads _dpi. Moving the window to
                // the suggested rectangle raises WM_SIZE, and Layout then recomputes every
                // position at the new scale.
                _dpi = HighWord(wParam.Value);
                ReleaseFonts();
                CreateFonts();
                ApplyFonts();
                var suggestedRectangle = (RECT*)lParam.Value;
                PInvoke.SetWindowPos(window, default, suggestedRectangle->left, suggestedRectangle->top,
                    suggestedRectangle->right - suggestedRectangle->left,
                    suggestedRectangle->bottom - suggestedRectangle->top,
                    SET_WINDOW_POS_FLAGS.SWP_NOACTIVATE | SET_WINDOW_POS_FLAGS.SWP_NOZORDER);
                return new LRESULT(0);

            case PInvoke.WM_COMMAND:
                // For a menu, wParam's high word is 0, the same value as BN_CLICKED, so the
                // BN_CLICKED checks below let both button clicks and menu choices through.
                HandleCommand(LowWord(wParam.Value), HighWord(wParam.Value));
                return new LRESULT(0);

            case PInvoke.WM_NOTIFY:
                var notification = (NMHDR*)lParam.Value;
                if (notification->hwndFrom == _listView)
                    return HandleListViewNotification(notification);

                break;

            case PInvoke.WM_CONTEXTMENU:
                if (new HWND((void*)wParam.Value) == _listView)
                {
                    ShowListContextMenu(lParam);
                    return new LRESULT(0);
                }

                break;

            // The menu bar items are enabled and checked from the current state each time a menu
            // opens. The context menu is built already matching the state.
            case PInvoke.WM_INITMENUPOPUP:
                UpdateMenuItems();
                return new LRESULT(0);

            case PInvoke.WM_CTLCOLORSTATIC:
                var deviceContext = new HDC((void*)wParam.Value);
                var control = new HWND((void*)lParam.Value);
                // Read-only edits also send WM_CTLCOLORSTATIC. They go on to the default handling
                // and keep their own look. Labels get the window background, and the status value
                // gets the selected entry's status color.
                if (control != _selectedPathEdit && control != _expandedPathEdit)
                {
                    PInvoke.SetBkColor(deviceContext, new COLORREF(PInvoke.GetSysColor(
                        SYS_COLOR_INDEX.COLOR_WINDOW)));
                    var statusColor = control == _selectedStatusValue ? GetSelectedStatusColor() :
                        new COLORREF(PInvoke.GetSysColor(SYS_COLOR_INDEX.COLOR_WINDOWTEXT));
                    PInvoke.SetTextColor(deviceContext, statusColor);
                    // A brush from GetSysColorBrush belongs to the system and is not deleted here.
                    return new LRESULT((nint)PInvoke.GetSysColorBrush(SYS_COLOR_INDEX.COLOR_WINDOW).Value);
                }

                break;

            // Gives buttons the window background around their edges.
            case PInvoke.WM_CTLCOLORBTN:
                return new LRESULT((nint)PInvoke.GetSysColorBrush(SYS_COLOR_INDEX.COLOR_WINDOW).Value);

            case WM_NOTIFIER_DONE:
                // Any number of changes made during one broadcast are covered by this single extra
                // run. For example, three changes during one broadcast cause one more broadcast,
                // not three.
                if (_notifyAgain)
                {
                    // Broadcast again so programs the first one missed get the change.
                    _notifyAgain = false;
                    StartNotifier();
                    return new LRESULT(0);
                }

                _isNotifying = false;
                // If something else has set the status since the broadcast began, such as a copy,
                // that text stays. Only the "Notifying..." text is replaced by the final message.
                if (_statusText == _notifyingStatusText)
                {
                    SetStatusText(_changeStatusText);
                }

                return new LRESULT(0);

            case PInvoke.WM_DESTROY:
                ReleaseFonts();
                PInvoke.DestroyAcceleratorTable(_accelerators);
                PInvoke.PostQuitMessage(0);
                return new LRESULT(0);
        }

        return PInvoke.DefWindowProc(window, message, wParam, lParam);
    }

    private static void HandleCommand(int id, uint notification)
    {
        switch (id)
        {
            case CommandId.Default:
                var focusedControl = PInvoke.GetFocus();
                if (focusedControl == _pathEdit)
                    AddPath();
                else if (focusedControl == _listView)
                    OpenSelectedFolder();

                break;

            case CommandId.FilterTextBox:
                if (notification != PInvoke.EN_CHANGE)
                    break;

                _filter = Win32.GetText(_pathEdit).Trim();
                PInvoke.EnableWindow(_addButton, _filter.Length > 0);
                ApplyFilter(GetSelectedEntry()?.Value);
                break;

            case CommandId.ScopeCombo:
                if (notification != PInvoke.CBN_SELCHANGE)
                    break;

                // Combo index 1 is System. Any other index, including none, is User.
                ChangeScope((int)PInvoke.SendMessage(_viewCombo, PInvoke.CB_GETCURSEL, 0, 0) == 1
                    ? PathScope.System
                    : PathScope.User);
                break;

            case CommandId.UserPath:
                ChangeScope(PathScope.User);
                break;

            case CommandId.SystemPath:
                ChangeScope(PathScope.System);
                break;

            case CommandId.SelectAll:
                SetItemState(-1, LIST_VIEW_ITEM_STATE_FLAGS.LVIS_SELECTED);
                PInvoke.SetFocus(_listView);
                break;

            case CommandId.About:
                ShowAbout();
                break;

            case CommandId.MoveUp:
            case CommandId.MoveDown:
            case CommandId.MoveToTop:
            case CommandId.MoveToBottom:
            case CommandId.MoveTo:
                MoveSelectedEntries(id);
                break;

            case CommandId.SortByName:
                SortPath(PathSortKey.Name);
                break;

            case CommandId.SortByLength:
                SortPath(PathSortKey.Length);
                break;

            case CommandId.Exit:
                PInvoke.DestroyWindow(_window);
                break;

            case CommandId.Add:
                if (notification == PInvoke.BN_CLICKED)
                    AddPath();

                break;

            case CommandId.RemovePath:
                if (notification == PInvoke.BN_CLICKED)
                    RemoveSelectedPath();

                break;

            case CommandId.Refresh:
                LoadEntries(GetSelectedEntry()?.Value);
                break;

            case CommandId.OpenFolder:
                if (notification == PInvoke.BN_CLICKED)
                    OpenSelectedFolder();

                break;

            case CommandId.CopyPath:
                if (notification == PInvoke.BN_CLICKED)
                    CopySelectedPath(false);

                break;

            case CommandId.CopyExpandedPath:
                if (notification == PInvoke.BN_CLICKED)
                    CopySelectedPath(true);

                break;

            case CommandId.PruneInvalid:
                if (notification == PInvoke.BN_CLICKED)
                    PruneInvalidPaths();

                break;
        }
    }

    private static LRESULT CustomDrawItem(NMLVCUSTOMDRAW* customDraw)
    {
        switch (customDraw->nmcd.dwDrawStage)
        {
            // Without asking for item and then subitem notifications, the subitem stage never
            // arrives.
            case NMCUSTOMDRAW_DRAW_STAGE.CDDS_PREPAINT:
                return new LRESULT((nint)CUSTOMDRAW_RETURN_FLAGS.CDRF_NOTIFYITEMDRAW);

            case NMCUSTOMDRAW_DRAW_STAGE.CDDS_ITEMPREPAINT:
                return new LRESULT((nint)CUSTOMDRAW_RETURN_FLAGS.CDRF_NOTIFYSUBITEMDRAW);

            // The list view keeps the last text color for the following subitems. Every subitem
            // therefore sets clrText: column 2 gets its status color and the others get the window
            // text color, or a status color would carry into the next columns. CDRF_NEWFONT makes
            // the list view use the changed color.
            case NMCUSTOMDRAW_DRAW_STAGE.CDDS_ITEMPREPAINT | NMCUSTOMDRAW_DRAW_STAGE.CDDS_SUBITEM:
                int row = (int)customDraw->nmcd.dwItemSpec;
                // dwItemSpec is a row in the list, not an index into _entries. It is mapped
                // through VisibleEntries, and a row outside its range is drawn in the plain text
                // color.
                bool useStatusColor = customDraw->iSubItem == 2 && row >= 0 && row < VisibleEntries.Count;
                customDraw->clrText = useStatusColor ? GetStatusColor(_entries[VisibleEntries[row]].Status) :
                    new COLORREF(PInvoke.GetSysColor(SYS_COLOR_INDEX.COLOR_WINDOWTEXT));
                return new LRESULT((nint)CUSTOMDRAW_RETURN_FLAGS.CDRF_NEWFONT);

            default:
                return new LRESULT(0);
        }
    }

    /// <summary>
    /// Controls start with no size and are placed by Layout. For a child window, the id passed as
    /// the menu handle becomes the control id in WM_COMMAND.
    /// </summary>
    private static HWND CreateControl(string className, string text, WINDOW_STYLE style, int id,
        WINDOW_EX_STYLE extendedStyle)
    {
        fixed (char* classNameAddress = className)
        fixed (char* textAddress = text)
        {
            return PInvoke.CreateWindowEx(extendedStyle, classNameAddress, textAddress,
                WINDOW_STYLE.WS_CHILD | WINDOW_STYLE.WS_VISIBLE | style, 0, 0, 0, 0, _window, (HMENU)(nint)id,
                _instance, null);
        }
    }

    private static HWND CreateLabel(string text) =>
        CreateControl("STATIC", text,
            (WINDOW_STYLE)(uint)(STATIC_STYLES.SS_CENTERIMAGE | STATIC_STYLES.SS_NOPREFIX |
                STATIC_STYLES.SS_ENDELLIPSIS),
            0, WINDOW_EX_STYLE.WS_EX_LEFT);

    private static HWND CreateButton(string text, int id) =>
        CreateControl("BUTTON", text, WINDOW_STYLE.WS_TABSTOP, id, WINDOW_EX_STYLE.WS_EX_LEFT);

    private static HWND CreateReadOnlyEdit() =>
        CreateControl("EDIT", "",
            WINDOW_STYLE.WS_TABSTOP | (WINDOW_STYLE)PInvoke.ES_AUTOHSCROLL | (WINDOW_STYLE)PInvoke.ES_READONLY,
            0, WINDOW_EX_STYLE.WS_EX_CLIENTEDGE);

    private static void InsertColumn(int index, string text, int width)
    {
        fixed (char* textAddress = text)
        {
            var column = new LVCOLUMNW
            {
                mask = LVCOLUMNW_MASK.LVCF_FMT | LVCOLUMNW_MASK.LVCF_WIDTH | LVCOLUMNW_MASK.LVCF_TEXT,
                fmt = LVCOLUMNW_FORMAT.LVCFMT_LEFT,
                cx = width,
                pszText = textAddress,
            };

            PInvoke.SendMessage(_listView, PInvoke.LVM_INSERTCOLUMNW, new WPARAM((nuint)index),
                new LPARAM((nint)(&column)));
        }
    }

    private static void CreateFonts()
    {
        // The message font is taken for the window's DPI, so text matches the scale of the layout.
        var metrics = new NONCLIENTMETRICSW { cbSize = (uint)sizeof(NONCLIENTMETRICSW) };
        PInvoke.SystemParametersInfoForDpi((uint)SYSTEM_PARAMETERS_INFO_ACTION.SPI_GETNONCLIENTMETRICS,
            metrics.cbSize, &metrics, 0, _dpi);
        var messageFont = metrics.lfMessageFont;
        _font = PInvoke.CreateFontIndirect(&messageFont);

        var boldFont = messageFont;
        boldFont.lfWeight = 600; // FW_SEMIBOLD
        _boldFont = PInvoke.CreateFontIndirect(&boldFont);
    }

    /// <summary>
    /// The handles are reset to null, so a later call, such as on destroy after a DPI change, never
    /// deletes a font twice.
    /// </summary>
    private static void ReleaseFonts()
    {
        if (!_font.IsNull)
            PInvoke.DeleteObject(_font);

        if (!_boldFont.IsNull)
            PInvoke.DeleteObject(_boldFont);

        _font = default;
        _boldFont = default;
    }

    private static void ApplyFonts()
    {
        ReadOnlySpan<HWND> controls =
        [
            _viewCombo, _pathEdit, _addButton, _listView, _removeButton, _refreshButton, _openFolderButton,
            _copyPathButton, _copyExpandedPathButton, _selectedPathLabel, _selectedPathEdit, _expandedPathLabel,
            _expandedPathEdit, _selectedStatusLabel, _selectedStatusValue, _statusBar, _pruneButton,
        ];

        foreach (var control in controls)
            SetFont(control, _font);

        SetFont(_selectedHeading, _boldFont);
    }

    private static void SetFont(HWND control, HFONT font)
    {
        // LPARAM 1 redraws the control with the new font at once.
        PInvoke.SendMessage(control, PInvoke.WM_SETFONT, new WPARAM((nuint)font.Value), new LPARAM(1));
    }

    private static void Layout()
    {
        // WM_SIZE can arrive before the controls exist. Until then there is nothing to place.
        if (_window.IsNull || _listView.IsNull)
            return;

        PInvoke.GetClientRect(_window, out var client);
        int width = client.right;
        int height = client.bottom;
        int margin = Scale(16);
        int spacing = Scale(8);
        int controlHeight = Scale(26);
        int buttonHeight = Scale(28);
        int detailLabelWidth = Scale(80);
        int scopeComboWidth = Scale(90);
        int addButtonWidth = Scale(90);

        Place(_viewCombo, margin, margin, scopeComboWidth, Scale(240));
        MatchComboHeight(_viewCombo, controlHeight);
        int pathLeft = margin + scopeComboWidth + spacing;
        Place(_pathEdit, pathLeft, margin,
            Math.Max(0, width - margin - pathLeft - spacing - addButtonWidth), controlHeight);
        // The button is 28 pixels tall and the edit 26, so it starts one pixel higher to center it
        // on the edit.
        Place(_addButton, width - margin - addButtonWidth, margin - (buttonHeight - controlHeight) / 2,
            addButtonWidth, buttonHeight);

        int listTop = margin + controlHeight + Scale(12);
        int statusBarTop = LayoutStatusBar(width, height);

        int detailLineSpacing = Scale(6);
        int detailLineHeight = Scale(24);
        // The details block is the heading, one gap, three rows and the two gaps between them. At
        // 96 DPI that is 24 + 6 + 78 + 12 = 120 pixels, ending one margin above the status bar.
        int controlsTop = statusBarTop - margin -
            (detailLineHeight + detailLineSpacing + 3 * controlHeight + 2 * detailLineSpacing);
        Place(_selectedHeading, margin, controlsTop, width - 2 * margin, detailLineHeight);
        int detailsTop = controlsTop + detailLineHeight + detailLineSpacing;
        int detailValueWidth = Math.Max(0, width - 2 * margin - detailLabelWidth);

        Place(_selectedPathLabel, margin, detailsTop, detailLabelWidth, controlHeight);
        Place(_selectedPathEdit, margin + detailLabelWidth, detailsTop, detailValueWidth, controlHeight);
        detailsTop += controlHeight + detailLineSpacing;

        Place(_expandedPathLabel, margin, detailsTop, detailLabelWidth, controlHeight);
        Place(_expandedPathEdit, margin + detailLabelWidth, detailsTop, detailValueWidth, controlHeight);
        detailsTop += controlHeight + detailLineSpacing;

        Place(_selectedStatusLabel, margin, detailsTop, detailLabelWidth, controlHeight);
        Place(_selectedStatusValue, margin + detailLabelWidth, detailsTop, detailValueWidth, controlHeight);

        int commandsTop = controlsTop - Scale(16) - buttonHeight;

        int commandButtonWidth = Scale(100);
        int rightButtonWidth = Scale(120);

        Place(_removeButton, margin, commandsTop, commandButtonWidth, buttonHeight);
        Place(_refreshButton, margin + commandButtonWidth + spacing, commandsTop, commandButtonWidth, buttonHeight);
        Place(_pruneButton, margin + 2 * (commandButtonWidth + spacing), commandsTop, Scale(170), buttonHeight);

        Place(_copyExpandedPathButton, width - margin - rightButtonWidth, commandsTop, rightButtonWidth,
            buttonHeight);
        Place(_copyPathButton, width - margin - 2 * rightButtonWidth - spacing, commandsTop, rightButtonWidth,
            buttonHeight);
        Place(_openFolderButton, width - margin - 3 * rightButtonWidth - 2 * spacing, commandsTop,
            rightButtonWidth, buttonHeight);

        int listHeight = Math.Max(0, commandsTop - Scale(10) - listTop);
        int listContentWidth = width - 2 * margin;
        Place(_listView, margin, listTop, listContentWidth, listHeight);

        int statusWidth = Scale(48);
        int typeWidth = Scale(110);
        int scrollbarWidth = PInvoke.GetSystemMetricsForDpi(SYSTEM_METRICS_INDEX.SM_CXVSCROLL, _dpi);
        // The path column takes what is left after the other two columns, a vertical scroll bar
        // and 4 pixels, but never less than 100 scaled pixels. With 968 pixels at 96 DPI: 968 - 48
        // - 110 - 17 - 4 = 789, taking a 17-pixel scroll bar as an example.
        int pathWidth = Math.Max(Scale(100),
            listContentWidth - statusWidth - typeWidth - scrollbarWidth - Scale(4));

        SetColumnWidth(0, statusWidth);
        SetColumnWidth(1, pathWidth);
        SetColumnWidth(2, typeWidth);
    }

    /// <summary>
    /// Lets the status bar fit itself to the window, divides it into a message part and a summary part
    /// and returns the top of the status bar.
    /// </summary>
    private static int LayoutStatusBar(int width, int height)
    {
        // Sending WM_SIZE lets the status bar size and place itself along the bottom of the
        // parent, so its height can then be read back.
        PInvoke.SendMessage(_statusBar, PInvoke.WM_SIZE, new WPARAM(0), new LPARAM(0));
        PInvoke.GetWindowRect(_statusBar, out var windowRectangle);
        var parts = stackalloc int[2];
        // The message part ends 280 scaled pixels before the right edge. The summary part, -1,
        // runs to the edge. At 96 DPI and width 1000, the message part is 0 to 720 and the summary
        // takes the rest, and a width under 280 gives the message part no room at all.
        parts[0] = Math.Max(0, width - Scale(280));
        parts[1] = -1;
        PInvoke.SendMessage(_statusBar, PInvoke.SB_SETPARTS, new WPARAM(2), new LPARAM((nint)parts));
        return height - (windowRectangle.bottom - windowRectangle.top);
    }

    /// <summary>
    /// CB_GETITEMHEIGHT with -1 gives the height of the selection field. The window is that height
    /// plus a fixed border. Setting the field to height minus the border makes the whole combo
    /// equal height: a 24-pixel combo with an 18-pixel field has a 6-pixel border, so a height of
    /// 26 needs a field of 20.
    /// </summary>
    private static void MatchComboHeight(HWND combo, int height)
    {
        PInvoke.GetWindowRect(combo, out var rect);
        var itemHeight = (int)PInvoke.SendMessage(combo, PInvoke.CB_GETITEMHEIGHT, new WPARAM(unchecked((nuint)(-1))),
            new LPARAM(0));
        int expectedHeight = height - (rect.bottom - rect.top - itemHeight);
        if (expectedHeight != itemHeight)
            PInvoke.SendMessage(combo, PInvoke.CB_SETITEMHEIGHT, new WPARAM(unchecked((nuint)(-1))),
                new LPARAM(expectedHeight));
    }

    private static void Place(HWND control, int x, int y, int width, int height)
    {
        PInvoke.SetWindowPos(control, default, x, y, width, height,
            SET_WINDOW_POS_FLAGS.SWP_NOACTIVATE | SET_WINDOW_POS_FLAGS.SWP_NOZORDER);
    }

    private static void SetColumnWidth(int column, int width)
    {
        PInvoke.SendMessage(_listView, PInvoke.LVM_SETCOLUMNWIDTH, new WPARAM(unchecked((uint)column)),
            new LPARAM(width));
    }

    private static void LoadEntries(string? selectValue)
    {
        string[] values = PathVariable.ReadEntries(_scope);
        var entries = new PathEntryItem[values.Length];
        for (int i = 0; i < values.Length; i++)
            entries[i] = new PathEntryItem(values[i]);

        _entries = entries;
        UpdateSummary();
        ApplyFilter(selectValue);
    }

    private static void ApplyFilter(string? selectValue)
    {
        VisibleEntries.Clear();
        var glob = CreateGlob(_filter);
        for (int i = 0; i < _entries.Length; i++)
        {
            if (MatchesFilter(_entries[i], glob))
                VisibleEntries.Add(i);
        }

        VisibleEntries.Sort(CompareVisibleEntries);
        // Row -1 applies the state to every row. Selection and focus are cleared before the count
        // changes, so old rows do not stay selected on rows that now show different entries.
        SetItemState(-1, 0);
        // The list view is given only a count. Each row i stands for _entries[VisibleEntries[i]],
        // so VisibleEntries must be rebuilt before this call.
        PInvoke.SendMessage(_listView, PInvoke.LVM_SETITEMCOUNT, new WPARAM((nuint)VisibleEntries.Count), 0);
        if (selectValue is not null)
        {
            for (int i = 0; i < VisibleEntries.Count; i++)
            {
                // Only the first entry that matches ignoring case is selected and scrolled into
                // view.
                if (!string.Equals(_entries[VisibleEntries[i]].Value, selectValue, StringComparison.OrdinalIgnoreCase))
                    continue;

                SetItemState(i, LIST_VIEW_ITEM_STATE_FLAGS.LVIS_FOCUSED | LIST_VIEW_ITEM_STATE_FLAGS.LVIS_SELECTED);
                PInvoke.SendMessage(_listView, PInvoke.LVM_ENSUREVISIBLE, new WPARAM((nuint)i), 0);
                break;
            }
        }

        UpdateSelectionDetails();
        UpdateStatusText(glob);
    }

    /// <summary>
    /// Sorts indexes into _entries. Column 0 gives every pair 0, so the tie-break on the stored
    /// index shows the PATH's own order, or that order reversed when descending. The tie-break also
    /// makes the order total, which the unstable List.Sort needs in order to give a fixed result.
    /// </summary>
    private static int CompareVisibleEntries(int left, int right)
    {
        int comparison;
        switch (_sortColumn)
        {
            case 1:
                comparison = PathVariable.Compare(_entries[left].Value, _entries[right].Value, PathSortKey.Name);
                break;

            case 2:
                comparison = _entries[left].Status.CompareTo(_entries[right].Status);
                break;

            default:
                comparison = 0;
                break;
        }

        if (comparison == 0)
            comparison = left.CompareTo(right);

        return _sortDescending ? -comparison : comparison;
    }

    private static void SortByColumn(int column)
    {
        // Clicking the sorted column again flips its direction, and a different column starts
        // ascending. Name ascending, then Name again gives descending; then Status gives
        // ascending.
        _sortDescending = column == _sortColumn && !_sortDescending;
        _sortColumn = column;
        UpdateSortArrows();
        ApplyFilter(GetSelectedEntry()?.Value);
    }

    private static void UpdateSortArrows()
    {
        var header = new HWND((void*)PInvoke.SendMessage(_listView, PInvoke.LVM_GETHEADER, 0, 0).Value);
        for (int i = 0; i <= 2; i++)
        {
            var column = new HDITEMW { mask = HDI_MASK.HDI_FORMAT };
            PInvoke.SendMessage(header, PInvoke.HDM_GETITEMW, new WPARAM((nuint)i), new LPARAM((nint)(&column)));
            // Both arrow bits are cleared first, so only the sorted column shows an arrow and it
            // never shows both.
            uint format = (uint)column.fmt & ~(uint)(HEADER_CONTROL_FORMAT_FLAGS.HDF_SORTUP |
                HEADER_CONTROL_FORMAT_FLAGS.HDF_SORTDOWN);
            if (i == _sortColumn)
                format |= (uint)(_sortDescending ? HEADER_CONTROL_FORMAT_FLAGS.HDF_SORTDOWN :
                    HEADER_CONTROL_FORMAT_FLAGS.HDF_SORTUP);

            column.fmt = (HEADER_CONTROL_FORMAT_FLAGS)format;
            PInvoke.SendMessage(header, PInvoke.HDM_SETITEMW, new WPARAM((nuint)i), new LPARAM((nint)(&column)));
        }
    }

    /// <summary>
    /// Returns null when the filter has no wildcard character, and also when the pattern cannot be
    /// parsed. Either way the filter falls back to a case-insensitive substring match on the raw
    /// and expanded value.
    /// </summary>
    private static Glob? CreateGlob(string filter)
    {
        if (filter.AsSpan().IndexOfAny("*?[{") < 0)
            return null;

        try
        {
            return new Glob(filter, true);
        }
        catch (ArgumentException)
        {
            return null;
        }
    }

    /// <summary>
    /// An empty filter shows every entry.
    /// </summary>
    private static bool MatchesFilter(PathEntryItem entry, Glob? glob)
    {
        if (_filter.Length == 0)
            return true;

        if (glob is not null)
            return glob.IsMatchRawOrExpanded(entry.Value);

        return entry.Value.Contains(_filter, StringComparison.OrdinalIgnoreCase) ||
            entry.ExpandedValue.Contains(_filter, StringComparison.OrdinalIgnoreCase);
    }

    private static void UpdateSummary()
    {
        int missing = 0, empty = 0;
        foreach (var entry in _entries)
        {
            switch (entry.Status)
            {
                case PathEntryStatus.Missing:
                    missing++;
                    break;
                case PathEntryStatus.Empty:
                    empty++;
                    break;
            }
        }

        Win32.SendText(_statusBar, PInvoke.SB_SETTEXTW, SummaryPart,
            $"{_entries.Length} entries · {missing} missing · {empty} empty");
    }

    private static void UpdateStatusText(Glob? glob)
    {
        string scopeName = GetScopeName();
        if (_filter.Length == 0)
        {
            SetStatusText("Loaded the " + scopeName + " PATH.");
        }
        else if (glob is not null)
        {
            SetStatusText(VisibleEntries.Count + " of " + _entries.Length + " entries match " + _filter + ".");
        }
        else
        {
            // The exact-match check runs over all entries, not only the visible ones, using
            // PathVariable.IsSameEntry rather than plain text equality.
            bool exactMatch = false;
            foreach (var entry in _entries)
            {
                if (PathVariable.IsSameEntry(entry.Value, _filter))
                {
                    exactMatch = true;
                    break;
                }
            }

            if (exactMatch)
                SetStatusText(_filter + " is in the " + scopeName + " PATH.");
            else
                SetStatusText(VisibleEntries.Count > 0
                    ? _filter + " is not in the " + scopeName + " PATH (" + VisibleEntries.Count +
                        " partial matches shown)."
                    : _filter + " is not in the " + scopeName + " PATH.");
        }
    }

    private static void SetStatusText(string text)
    {
        _statusText = text;
        Win32.SendText(_statusBar, PInvoke.SB_SETTEXTW, MessagePart, text);
    }

    /// <summary>
    /// Reports that a successful change is finished once programs have been notified of it, which can
    /// take a while for a system path.
    /// </summary>
    private static void CompleteChange(string message)
    {
        _changeStatusText = message;
        _notifyingStatusText = message + " Notifying other programs of the change...";
        SetStatusText(_notifyingStatusText);

        if (_isNotifying)
        {
            _notifyAgain = true; // A notification is already running: have it run once more afterwards.
            return;
        }

        StartNotifier();
    }

    private static void StartNotifier()
    {
        _isNotifying = true;
        // A foreground thread keeps the process running until the broadcast returns, so closing
        // the window does not cut short a notification of a change that was already written.
        new Thread(NotifyOtherPrograms) { IsBackground = false }.Start();
    }

    /// <summary>
    /// Notifies other programs of the change. This can block for a while, so it runs on its own thread
    /// and posts the finish back to the window.
    /// </summary>
    private static void NotifyOtherPrograms()
    {
        PathVariable.NotifyChanged();
        // Only this message crosses back to the UI thread. _isNotifying, _notifyAgain and the
        // status text are read and written only by the window procedure.
        PInvoke.PostMessage(_window, WM_NOTIFIER_DONE, default, default);
    }

    private static void UpdateElevationShields()
    {
        bool showShield = RequiresElevation();
        SetShield(_addButton, "Add", showShield);
        SetShield(_removeButton, "Remove", showShield);
        SetShield(_pruneButton, "Prune Invalid Paths...", showShield);
    }

    private static void SetShield(HWND button, string text, bool showShield)
    {
        // The caption gets a leading space while the shield is shown.
        PInvoke.SendMessage(button, PInvoke.BCM_SETSHIELD, 0, showShield ? 1 : 0);
        Win32.SetText(button, showShield ? " " + text : text);
    }

    private static bool RequiresElevation() =>
        _scope == PathScope.System && !Environment.IsPrivilegedProcess;

    /// <summary>
    /// Offered when an action needs elevation. The window elevates itself rather than failing with an
    /// access error; on success pathman exits so the one open as administrator takes over.
    /// </summary>
    private static void OfferRestartAsAdministrator()
    {
        MESSAGEBOX_RESULT answer = Win32.ShowMessage(_window,
            "Changing the system PATH requires administrator rights.\n\nRestart pathman as administrator?",
            "pathman", MESSAGEBOX_STYLE.MB_YESNO | MESSAGEBOX_STYLE.MB_ICONQUESTION);
        if (answer != MESSAGEBOX_RESULT.IDYES)
            return;

        string? processPath = Environment.ProcessPath;
        if (processPath is null)
        {
            Win32.ShowMessage(_window, "Could not find pathman's executable to restart it.", "pathman",
                MESSAGEBOX_STYLE.MB_ICONHAND);
            return;
        }

        // On success this window closes, so the elevated instance started with --system is the
        // only one left. An access-denied error is not reported.
        if (Win32.RunAsAdministrator(_window, processPath, "--system", out int error))
        {
            PInvoke.DestroyWindow(_window);
            return;
        }

        if (error != (int)WIN32_ERROR.ERROR_ACCESS_DENIED)
            Win32.ShowMessage(_window, $"Could not restart pathman as administrator (error {error}).", "pathman",
                MESSAGEBOX_STYLE.MB_ICONHAND);
    }

    /// <summary>
    /// Remove and both copy buttons work on any selection. Open Folder needs exactly one entry that
    /// is not missing.
    /// </summary>
    private static void UpdateSelectionDetails()
    {
        var entries = GetSelectedEntries();
        var selectedEntry = entries.Count == 1 ? entries[0] : null;
        bool hasSelection = entries.Count > 0;

        PInvoke.EnableWindow(_removeButton, hasSelection);
        PInvoke.EnableWindow(_copyPathButton, hasSelection);
        PInvoke.EnableWindow(_copyExpandedPathButton, hasSelection);
        PInvoke.EnableWindow(_openFolderButton, selectedEntry is not null &&
            selectedEntry.Status != PathEntryStatus.Missing);
        Win32.SetText(_selectedPathEdit, selectedEntry?.Value ?? "");
        Win32.SetText(_expandedPathEdit, selectedEntry?.ExpandedValue ?? "");
        Win32.SetText(_selectedStatusValue, selectedEntry is not null
            ? GetStatusDescription(selectedEntry.Status)
            : hasSelection ? $"{entries.Count} entries selected" : "");
    }

    /// <summary>
    /// Null unless exactly one row is selected. Refresh, filter and sort use this to keep that
    /// entry selected by value.
    /// </summary>
    private static PathEntryItem? GetSelectedEntry()
    {
        var entries = GetSelectedEntries();
        return entries.Count == 1 ? entries[0] : null;
    }

    /// <summary>
    /// Starting from -1 finds the first selected row, and each call continues after the last one. A
    /// result of -1, or a row beyond VisibleEntries, ends the walk.
    /// </summary>
    private static List<PathEntryItem> GetSelectedEntries()
    {
        var entries = new List<PathEntryItem>();
        if (_listView.IsNull)
            return entries;

        int index = -1;
        while (true)
        {
            index = (int)PInvoke.SendMessage(_listView, PInvoke.LVM_GETNEXTITEM, new WPARAM((nuint)index),
                new LPARAM(PInvoke.LVNI_SELECTED));
            if (index < 0 || index >= VisibleEntries.Count)
                return entries;

            entries.Add(_entries[VisibleEntries[index]]);
        }
    }

    private static int GetSelectedRow()
    {
        if (_listView.IsNull)
            return -1;

        var index = (int)PInvoke.SendMessage(_listView, PInvoke.LVM_GETNEXTITEM, new WPARAM(unchecked((nuint)(-1))),
            new LPARAM(PInvoke.LVNI_SELECTED));
        return index < 0 || index >= VisibleEntries.Count ? -1 : index;
    }

    private static void SetItemState(int row, LIST_VIEW_ITEM_STATE_FLAGS state)
    {
        var item = new LVITEMW
        {
            stateMask = LIST_VIEW_ITEM_STATE_FLAGS.LVIS_FOCUSED | LIST_VIEW_ITEM_STATE_FLAGS.LVIS_SELECTED,
            state = state,
        };
        PInvoke.SendMessage(_listView, PInvoke.LVM_SETITEMSTATE, new WPARAM((nuint)row), new LPARAM((nint)(&item)));
    }

    private static void AddPath()
    {
        string value = Win32.GetText(_pathEdit).Trim();
        if (value.Length == 0)
            return;

        // Elevation is offered before the value is checked, so a process without rights goes
        // straight to the restart offer.
        if (RequiresElevation())
        {
            OfferRestartAsAdministrator();
            return;
        }

        // PATH entries are ';'-separated, so a value containing one would silently become several
        // entries, and adding one the PATH already holds would create a duplicate.
        if (value.Contains(';'))
        {
            Win32.ShowMessage(_window, "A PATH entry cannot contain ';'. Add each directory separately.", "pathman",
                MESSAGEBOX_STYLE.MB_ICONEXCLAMATION);
            return;
        }

        // Duplicates are checked against the PATH as stored now, not the loaded list, so an entry
        // added elsewhere is also found.
        string[] values = PathVariable.ReadEntries(_scope);
        if (PathVariable.ContainsEntry(values, value))
        {
            Win32.ShowMessage(_window, value + " is already in the " + GetScopeName() + " PATH.", "pathman",
                MESSAGEBOX_STYLE.MB_ICONASTERISK);
            return;
        }

        if (PathVariable.IsMissing(value))
        {
            MESSAGEBOX_RESULT answer = Win32.ShowMessage(_window,
                value + " does not exist.\n\nAdd it to the " + GetScopeName() + " PATH anyway?", "pathman",
                MESSAGEBOX_STYLE.MB_YESNO | MESSAGEBOX_STYLE.MB_ICONHAND | MESSAGEBOX_STYLE.MB_ICONQUESTION);
            if (answer != MESSAGEBOX_RESULT.IDYES)
                return;
        }

        // New entries always go at the end, where they are searched last.
        string[] next = new string[values.Length + 1];
        Array.Copy(values, next, values.Length);
        next[^1] = value;

        if (!TryWrite(next))
            return;

        // The edit is cleared before reloading, so the filter does not hide the new entry when it
        // is selected.
        Win32.SetText(_pathEdit, "");
        LoadEntries(value);
        CompleteChange("Added " + value + " to the " + GetScopeName() + " PATH.");
    }

    private static void RemoveSelectedPath()
    {
        var entries = GetSelectedEntries();
        if (entries.Count == 0)
            return;

        if (RequiresElevation())
        {
            OfferRestartAsAdministrator();
            return;
        }

        var values = new List<string>();
        foreach (var entry in entries)
            values.Add(entry.Value);

        var message = new StringBuilder();
        if (values.Count == 1)
        {
            message.Append(CultureInfo.InvariantCulture,
                $"Remove this entry from the {GetScopeName()} PATH?\n\n{values[0]}");
        }
        else
        {
            message.Append(CultureInfo.InvariantCulture,
                $"Remove these {values.Count} entries from the {GetScopeName()} PATH?\n");
            AppendEntryList(message, values);
        }

        MESSAGEBOX_RESULT answer = Win32.ShowMessage(_window, message.ToString(), "pathman",
            MESSAGEBOX_STYLE.MB_YESNO | MESSAGEBOX_STYLE.MB_ICONQUESTION);
        if (answer != MESSAGEBOX_RESULT.IDYES)
            return;

        // Entries are removed by value from a fresh read. If another program already removed them,
        // nothing is written and the list is only refreshed.
        string[] currentEntries = PathVariable.ReadEntries(_scope);
        string[] nextEntries = PathVariable.RemoveEntries(currentEntries, values);
        int removed = currentEntries.Length - nextEntries.Length;
        if (removed == 0)
        {
            LoadEntries(null);
            SetStatusText("The selected entries are no longer in the " + GetScopeName() + " PATH.");
            return;
        }

        if (!TryWrite(nextEntries))
            return;

        LoadEntries(null);
        // The single-entry wording needs both one value and one removal. More than one entry can
        // go for one value, and then the count is reported.
        CompleteChange(values.Count == 1 && removed == 1
            ? $"Removed {values[0]} from the {GetScopeName()} PATH."
            : $"Removed {removed} entries from the {GetScopeName()} PATH.");
    }

    private static void PruneInvalidPaths()
    {
        if (RequiresElevation())
        {
            OfferRestartAsAdministrator();
            return;
        }

        string[] values = PathVariable.ReadEntries(_scope);
        if (!MatchesLoadedEntries(values))
            return;

        var kept = new List<string>();
        var stale = new List<string>();
        // Kept entries stay in their original order. Only the stale ones are taken out.
        foreach (string value in values)
        {
            if (PathVariable.IsStale(value, default(PruneTarget)))
                stale.Add(value);
            else
                kept.Add(value);
        }

        if (stale.Count == 0)
        {
            Win32.ShowMessage(_window, "The " + GetScopeName() + " PATH has no missing or empty directories.",
                "pathman", MESSAGEBOX_STYLE.MB_ICONASTERISK);
            return;
        }

        var message = new StringBuilder();
        message.Append(CultureInfo.InvariantCulture,
            $"Remove {stale.Count} missing or empty entries from the {GetScopeName()} PATH?\n");
        AppendEntryList(message, stale);

        MESSAGEBOX_RESULT answer = Win32.ShowMessage(_window, message.ToString(), "pathman",
            MESSAGEBOX_STYLE.MB_YESNO | MESSAGEBOX_STYLE.MB_ICONQUESTION);
        if (answer != MESSAGEBOX_RESULT.IDYES)
            return;

        if (!TryWrite(kept))
            return;

        LoadEntries(null);
        CompleteChange($"Removed {stale.Count} missing or empty entries from the {GetScopeName()} PATH.");
    }

    private static void SortPath(PathSortKey sortKey)
    {
        if (RequiresElevation())
        {
            OfferRestartAsAdministrator();
            return;
        }

        string[] values = PathVariable.ReadEntries(_scope);
        if (!MatchesLoadedEntries(values))
            return;

        string[] sorted = PathVariable.Sort(values, sortKey);
        string byText = sortKey.ToString().ToLowerInvariant();
        // An already sorted PATH is not written again and triggers no notification.
        if (sorted.AsSpan().SequenceEqual(values))
        {
            Win32.ShowMessage(_window, $"The {GetScopeName()} PATH is already sorted by {byText}.", "pathman",
                MESSAGEBOX_STYLE.MB_ICONASTERISK);
            return;
        }

        string confirmation = $"Sort the {GetScopeName()} PATH by {byText}?\n\nWindows searches PATH in order, " +
            "so sorting can change which program runs when two directories contain programs with the same name.";
        MESSAGEBOX_RESULT answer = Win32.ShowMessage(_window, confirmation, "pathman",
            MESSAGEBOX_STYLE.MB_YESNO | MESSAGEBOX_STYLE.MB_ICONQUESTION);
        if (answer != MESSAGEBOX_RESULT.IDYES)
            return;

        if (!TryWrite(sorted))
            return;

        // The view is put back in PATH order before reloading, so the list shows the new stored
        // order. A single selected entry stays selected by value.
        ShowPathOrder();
        LoadEntries(GetSelectedEntry()?.Value);
        CompleteChange($"Sorted the {GetScopeName()} PATH by {byText}.");
    }

    /// <summary>
    /// Moving needs at least one entry selected and at least one left unselected. With 5 entries
    /// and all 5 selected, there is nothing to move past.
    /// </summary>
    private static bool CanMove()
    {
        int selectedCount = (int)PInvoke.SendMessage(_listView, PInvoke.LVM_GETSELECTEDCOUNT, 0, 0);
        return selectedCount > 0 && selectedCount < _entries.Length;
    }

    private static void MoveSelectedEntries(int command)
    {
        if (!CanMove())
            return;

        if (RequiresElevation())
        {
            OfferRestartAsAdministrator();
            return;
        }

        string[] values = PathVariable.ReadEntries(_scope);
        if (!MatchesLoadedEntries(values))
            return;

        // The mask is indexed by stored position. This is valid only because MatchesLoadedEntries
        // has just confirmed that values and _entries agree.
        var selection = new bool[values.Length];
        int selected = GetSelection(selection);
        string subject = selected == 1 ? values[Array.IndexOf(selection, true)] : selected + " entries";

        string[] moved;
        string direction;
        switch (command)
        {
            case CommandId.MoveUp:
                moved = PathVariable.MoveUp(values, selection);
                direction = "up in";
                break;

            case CommandId.MoveDown:
                moved = PathVariable.MoveDown(values, selection);
                direction = "down in";
                break;

            case CommandId.MoveToTop:
                moved = PathVariable.MoveToTop(values, selection);
                direction = "to the top of";
                break;

            case CommandId.MoveToBottom:
                moved = PathVariable.MoveToBottom(values, selection);
                direction = "to the bottom of";
                break;

            case CommandId.MoveTo:
                bool moveWindowConfirmed = MoveToWindow.Show(_window, _font, values, selection, subject,
                    out int destination, out var placement);
                // Focus returns to the list whether the Move To window was confirmed or cancelled.
                PInvoke.SetFocus(_listView);
                if (!moveWindowConfirmed)
                    return;

                moved = PathVariable.MoveTo(values, selection, destination, placement);
                // values is the order before the move, so the destination name matches what the
                // user picked.
                direction = placement.ToString().ToLowerInvariant() + " " + values[destination] + " in";
                break;

            default:
                return;
        }

        // An unchanged order is not written and sends no notification.
        if (moved.AsSpan().SequenceEqual(values))
            return; // Already where it was asked to be.

        if (!TryWrite(moved))
            return;

        ShowPathOrder();
        LoadEntries(null);
        SelectEntries(selection);
        CompleteChange($"Moved {subject} {direction} the {GetScopeName()} PATH.");
    }

    /// <summary>
    /// The list shows the PATH's own order again once it has been changed, so the applied change is
    /// visibly the whole list and a following move is relative to the stored PATH rather than to a
    /// stale sorted view.
    /// </summary>
    private static void ShowPathOrder()
    {
        _sortColumn = 0;
        _sortDescending = false;
        UpdateSortArrows();
    }

    /// <summary>
    /// Clears the mask, sets the stored position of every selected row and returns how many were
    /// selected.
    /// </summary>
    private static int GetSelection(Span<bool> selection)
    {
        selection.Clear();
        int count = 0;
        int index = -1;
        while (true)
        {
            index = (int)PInvoke.SendMessage(_listView, PInvoke.LVM_GETNEXTITEM, new WPARAM((nuint)index),
                new LPARAM(PInvoke.LVNI_SELECTED));
            if (index < 0 || index >= VisibleEntries.Count)
                return count;

            selection[VisibleEntries[index]] = true;
            count++;
        }
    }

    /// <summary>
    /// Only the first selected row gets focus and is scrolled into view. Selected entries hidden by
    /// the filter are skipped.
    /// </summary>
    private static void SelectEntries(ReadOnlySpan<bool> selection)
    {
        bool first = true;
        for (int i = 0; i < VisibleEntries.Count; i++)
        {
            if (!selection[VisibleEntries[i]])
                continue;

            SetItemState(i, first ? LIST_VIEW_ITEM_STATE_FLAGS.LVIS_FOCUSED | LIST_VIEW_ITEM_STATE_FLAGS.LVIS_SELECTED :
                LIST_VIEW_ITEM_STATE_FLAGS.LVIS_SELECTED);
            if (first)
                PInvoke.SendMessage(_listView, PInvoke.LVM_ENSUREVISIBLE, new WPARAM((nuint)i), 0);

            first = false;
        }

        UpdateSelectionDetails();
    }

    /// <summary>
    /// At most 15 entries are listed. With 20, 15 lines follow and then "...and 5 more".
    /// </summary>
    private static void AppendEntryList(StringBuilder stringBuilder, List<string> entries)
    {
        const int maxShown = 15;
        for (int i = 0; i < entries.Count && i < maxShown; i++)
            stringBuilder.Append('\n').Append(entries[i]);

        if (entries.Count > maxShown)
            stringBuilder.Append(CultureInfo.InvariantCulture, $"\n...and {entries.Count - maxShown} more");
    }

    private static void ShowListContextMenu(LPARAM position)
    {
        int row = GetSelectedRow();
        if (row < 0)
            return;

        var entry = GetSelectedEntry();
        // The position is in screen coordinates and can be negative on a monitor left of or above
        // the main one, so each word is read as a signed 16-bit value. The pair -1, -1 means the
        // menu was opened from the keyboard. In that case the menu is placed at the bottom left of
        // the first selected row.
        int x = (short)(position.Value & 0xffff), y = (short)((position.Value >> 16) & 0xffff);
        if (x == -1 && y == -1)
        {
            // LVM_GETITEMRECT reads which part of the item to measure from left. 0 asks for the
            // whole item.
            var rectangle = new RECT { left = 0 };
            PInvoke.SendMessage(_listView, PInvoke.LVM_GETITEMRECT, new WPARAM((nuint)row), new LPARAM((nint)(&rectangle)));
            var point = new Point(rectangle.left, rectangle.bottom);
            PInvoke.ClientToScreen(_listView, &point);
            x = point.X;
            y = point.Y;
        }

        var menu = PInvoke.CreatePopupMenu();
        try
        {
            MENU_ITEM_FLAGS unavailable = entry is null || entry.Status == PathEntryStatus.Missing ?
                MENU_ITEM_FLAGS.MF_GRAYED : 0;
            AppendMenuItem(menu, unavailable, CommandId.OpenFolder, "&Open Folder\tEnter");
            AppendMenuItem(menu, MENU_ITEM_FLAGS.MF_BYCOMMAND, CommandId.CopyPath, "&Copy Path\tCtrl+C");
            AppendMenuItem(menu, MENU_ITEM_FLAGS.MF_BYCOMMAND, CommandId.CopyExpandedPath,
                "Copy E&xpanded Path\tCtrl+Shift+C");
            AppendMenuItem(menu, MENU_ITEM_FLAGS.MF_SEPARATOR, 0, "");
            AppendMenuItem(menu, MENU_ITEM_FLAGS.MF_BYCOMMAND, CommandId.RemovePath, "&Remove...\tDel");
            AppendMenuItem(menu, MENU_ITEM_FLAGS.MF_SEPARATOR, 0, "");
            AppendMoveMenuItems(menu, CanMove() ? 0 : MENU_ITEM_FLAGS.MF_GRAYED);
            PInvoke.SetMenuDefaultItem(menu, CommandId.OpenFolder, 0);

            // TPM_RETURNCMD returns the chosen id instead of posting WM_COMMAND. Passing
            // notification 0 equals BN_CLICKED, so commands that check for a button click still
            // run.
            int selected = (int)PInvoke.TrackPopupMenu(menu,
                TRACK_POPUP_MENU_FLAGS.TPM_RIGHTBUTTON | TRACK_POPUP_MENU_FLAGS.TPM_RETURNCMD, x, y, 0, _window, null);
            if (selected != 0)
                HandleCommand(selected, 0);
        }
        finally
        {
            PInvoke.DestroyMenu(menu);
        }
    }

    private static HMENU CreateMenuBar()
    {
        var file = PInvoke.CreatePopupMenu();
        AppendMenuItem(file, MENU_ITEM_FLAGS.MF_BYCOMMAND, CommandId.OpenFolder, "&Open Folder\tEnter");
        AppendMenuItem(file, MENU_ITEM_FLAGS.MF_BYCOMMAND, CommandId.Refresh, "&Refresh\tF5");
        AppendMenuItem(file, MENU_ITEM_FLAGS.MF_SEPARATOR, 0, "");
        AppendMenuItem(file, MENU_ITEM_FLAGS.MF_BYCOMMAND, CommandId.Exit, "E&xit\tAlt+F4");

        var edit = PInvoke.CreatePopupMenu();
        AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_BYCOMMAND, CommandId.Add, "&Add");
        AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_BYCOMMAND, CommandId.RemovePath, "&Remove...\tDel");
        AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_SEPARATOR, 0, "");
        AppendMoveMenuItems(edit, MENU_ITEM_FLAGS.MF_BYCOMMAND);
        AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_SEPARATOR, 0, "");
        AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_BYCOMMAND, CommandId.CopyPath, "&Copy Path\tCtrl+C");
        AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_BYCOMMAND, CommandId.CopyExpandedPath,
            "Copy E&xpanded Path\tCtrl+Shift+C");
        AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_SEPARATOR, 0, "");
        AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_BYCOMMAND, CommandId.SelectAll, "Select A&ll\tCtrl+A");
        AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_SEPARATOR, 0, "");
        AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_BYCOMMAND, CommandId.PruneInvalid, "&Prune Invalid Paths...");

        var sortMenu = PInvoke.CreatePopupMenu();
        AppendMenuItem(sortMenu, MENU_ITEM_FLAGS.MF_BYCOMMAND, CommandId.SortByName, "By &Name...");
        AppendMenuItem(sortMenu, MENU_ITEM_FLAGS.MF_BYCOMMAND, CommandId.SortByLength, "By &Length...");
        AppendMenuItem(edit, MENU_ITEM_FLAGS.MF_POPUP, (nuint)sortMenu.Value, "&Sort");

        var view = PInvoke.CreatePopupMenu();
        AppendMenuItem(view, MENU_ITEM_FLAGS.MF_BYCOMMAND, CommandId.UserPath, "&User PATH");
        AppendMenuItem(view, MENU_ITEM_FLAGS.MF_BYCOMMAND, CommandId.SystemPath, "&System PATH");

        var help = PInvoke.CreatePopupMenu();
        AppendMenuItem(help, MENU_ITEM_FLAGS.MF_BYCOMMAND, CommandId.About, "&About pathman");

        var menuBar = PInvoke.CreateMenu();
        AppendMenuItem(menuBar, MENU_ITEM_FLAGS.MF_POPUP, (nuint)file.Value, "&File");
        AppendMenuItem(menuBar, MENU_ITEM_FLAGS.MF_POPUP, (nuint)edit.Value, "&Edit");
        AppendMenuItem(menuBar, MENU_ITEM_FLAGS.MF_POPUP, (nuint)view.Value, "&View");
        AppendMenuItem(menuBar, MENU_ITEM_FLAGS.MF_POPUP, (nuint)help.Value, "&Help");
        return menuBar;
    }

    private static void AppendMoveMenuItems(HMENU menu, MENU_ITEM_FLAGS flags)
    {
        AppendMenuItem(menu, flags, CommandId.MoveUp, "Move &Up\tAlt+Up");
        AppendMenuItem(menu, flags, CommandId.MoveDown, "Move &Down\tAlt+Down");
        AppendMenuItem(menu, flags, CommandId.MoveToTop, "Move to &Top\tAlt+Home");
        AppendMenuItem(menu, flags, CommandId.MoveToBottom, "Move to &Bottom\tAlt+End");
        AppendMenuItem(menu, flags, CommandId.MoveTo, "&Move To...");
    }

    private static void AppendMenuItem(HMENU menu, MENU_ITEM_FLAGS flags, nuint id, string text)
    {
        fixed (char* textAddress = text)
        {
            PInvoke.AppendMenu(menu, flags, id, textAddress);
        }
    }

    private static void UpdateMenuItems()
    {
        var entries = GetSelectedEntries();
        var selectedEntry = entries.Count == 1 ? entries[0] : null;
        bool hasSelection = entries.Count > 0;

        EnableMenuItem(CommandId.OpenFolder, selectedEntry is not null &&
            selectedEntry.Status != PathEntryStatus.Missing);

        EnableMenuItem(CommandId.Add, _filter.Length > 0);
        EnableMenuItem(CommandId.RemovePath, hasSelection);
        EnableMenuItem(CommandId.CopyPath, hasSelection);
        EnableMenuItem(CommandId.CopyExpandedPath, hasSelection);

        EnableMenuItem(CommandId.SelectAll, VisibleEntries.Count > 0);
        bool canMove = CanMove();
        EnableMenuItem(CommandId.MoveUp, canMove);
        EnableMenuItem(CommandId.MoveDown, canMove);
        EnableMenuItem(CommandId.MoveToTop, canMove);
        EnableMenuItem(CommandId.MoveToBottom, canMove);
        EnableMenuItem(CommandId.MoveTo, canMove);
        EnableMenuItem(CommandId.SortByName, _entries.Length > 1);
        EnableMenuItem(CommandId.SortByLength, _entries.Length > 1);

        PInvoke.CheckMenuItem(_menuBar, CommandId.UserPath, (uint)(_scope == PathScope.User ? MENU_ITEM_FLAGS.MF_CHECKED :
            MENU_ITEM_FLAGS.MF_UNCHECKED));
        PInvoke.CheckMenuItem(_menuBar, CommandId.SystemPath, (uint)(_scope == PathScope.System ? MENU_ITEM_FLAGS.MF_CHECKED :
            MENU_ITEM_FLAGS.MF_UNCHECKED));
    }

    internal static void EnableMenuItem(int id, bool enabled)
    {
        // Flag 0 is MF_BYCOMMAND, so the item is found by id inside any submenu of the menu bar.
        PInvoke.EnableMenuItem(_menuBar, unchecked((uint)id), enabled ? 0 : MENU_ITEM_FLAGS.MF_GRAYED);
    }

    /// <summary>
    /// CB_SETCURSEL does not send CBN_SELCHANGE, so keeping the combo in step with a menu choice
    /// does not call this again.
    /// </summary>
    private static void ChangeScope(PathScope scope)
    {
        _scope = scope;
        PInvoke.SendMessage(_viewCombo, PInvoke.CB_SETCURSEL, (uint)(scope == PathScope.System ? 1 : 0), 0);
        UpdateElevationShields();
        LoadEntries(null);
    }

    private static void ShowAbout()
    {
        var assembly = typeof(MainWindow).Assembly;
        string version = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? "";
        string description = assembly.GetCustomAttribute<AssemblyDescriptionAttribute>()?.Description ?? "";
        string copyright = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? "";
        // The text after '+' is cut to at most seven characters. "1.0+abcdefghij" becomes "1.0
        // (abcdefg)". Math.Min keeps a shorter suffix from going out of range.
        int separator = version.IndexOf('+');
        if (separator >= 0)
            version = $"{version[..separator]} ({version[(separator + 1)..Math.Min(version.Length, separator + 8)]})";

        const string title = "About pathman";
        fixed (char* titleAddress = title)
        fixed (char* heading = "pathman")
        fixed (char* content = $"Version {version}\n\n{description}.\n\n{copyright}")
        {
            PInvoke.TaskDialog(_window, _instance, titleAddress, heading, content,
                TASKDIALOG_COMMON_BUTTON_FLAGS.TDCBF_OK_BUTTON, PInvoke.TD_INFORMATION_ICON, null);
        }
    }

    private static void OpenSelectedFolder()
    {
        var entry = GetSelectedEntry();
        if (entry is null || entry.Status == PathEntryStatus.Missing)
            return;

        if (!Win32.OpenFolder(_window, entry.ExpandedValue))
            Win32.ShowMessage(_window, "Could not open " + entry.ExpandedValue + ".", "pathman",
                MESSAGEBOX_STYLE.MB_ICONEXCLAMATION);
    }

    private static void CopySelectedPath(bool expanded)
    {
        var entries = GetSelectedEntries();
        if (entries.Count == 0)
            return;

        // Each path goes on its own line, with no line break after the last.
        var builder = new StringBuilder();
        foreach (var entry in entries)
        {
            if (builder.Length > 0)
                builder.AppendLine();

            builder.Append(expanded ? entry.ExpandedValue : entry.Value);
        }

        string value = builder.ToString();
        string subject = entries.Count == 1 ? value : $"{entries.Count} paths";
        SetStatusText(Win32.CopyToClipboard(_window, value) ? "Copied " + subject + " to the clipboard." :
            "Could not copy to the clipboard.");
    }

    /// <summary>
    /// Only security and access failures are reported here. Any other exception reaches the handler
    /// in WindowProcedure.
    /// </summary>
    private static bool TryWrite(IEnumerable<string> entries)
    {
        try
        {
            PathVariable.Write(_scope, entries);
            return true;
        }
        catch (Exception exception) when (exception is System.Security.SecurityException or
            UnauthorizedAccessException)
        {
            Win32.ShowMessage(_window, "Could not change the " + GetScopeName() + " PATH:\n\n" + exception.Message,
                "pathman", MESSAGEBOX_STYLE.MB_ICONHAND);
            return false;
        }
    }

    /// <summary>
    /// Reapplying a change that was computed from an older view would discard any changes made since
    /// then. In that case the list is refreshed and the user is asked to try again.
    /// </summary>
    private static bool MatchesLoadedEntries(string[] values)
    {
        bool matches = values.Length == _entries.Length;
        for (int i = 0; matches && i < values.Length; i++)
            matches = string.Equals(values[i], _entries[i].Value, StringComparison.Ordinal);

        if (matches)
            return true;

        LoadEntries(GetSelectedEntry()?.Value);
        Win32.ShowMessage(_window,
            "The " + GetScopeName() + " PATH was changed outside pathman. The list has been refreshed, " +
                "please try again.", "pathman", MESSAGEBOX_STYLE.MB_ICONEXCLAMATION);
        return false;
    }

    private static string GetScopeName() => _scope == PathScope.System ? "system" : "user";

    private static string GetStatusText(PathEntryStatus status) =>
        status switch
        {
            PathEntryStatus.Ok => "OK",
            PathEntryStatus.Missing => "Missing",
            PathEntryStatus.Empty => "Empty",
            _ => "",
        };

    private static string GetStatusDescription(PathEntryStatus status) =>
        status switch
        {
            PathEntryStatus.Ok => "OK",
            PathEntryStatus.Missing => "Missing (directory not found)",
            PathEntryStatus.Empty => "Empty (directory contains nothing)",
            _ => ""
        };

    private static COLORREF GetStatusColor(PathEntryStatus status) =>
        status switch
        {
            PathEntryStatus.Missing => MissingColor,
            PathEntryStatus.Empty => EmptyColor,
            _ => OkColor,
        };

    private static COLORREF GetSelectedStatusColor()
    {
        var entry = GetSelectedEntry();
        return entry is not null ? GetStatusColor(entry.Status) :
            new COLORREF(PInvoke.GetSysColor(SYS_COLOR_INDEX.COLOR_WINDOWTEXT));
    }

    /// <summary>
    /// COLORREF stores red in the low byte, then green, then blue: 0x00BBGGRR.
    /// </summary>
    private static COLORREF Rgb(byte red, byte green, byte blue) =>
        new((uint)red | ((uint)green << 8) | ((uint)blue << 16));

    /// <summary>Scales a length given at 96 DPI to the window's DPI.</summary>
    private static int Scale(int value) => Scale(value, _dpi);

    /// <summary>
    /// The multiplication is done in long so large values cannot overflow, and the result is
    /// truncated. 16 at 144 DPI gives 24, and 26 at 120 DPI gives 32 rather than 32.5.
    /// </summary>
    private static int Scale(int value, uint dpi) => (int)((long)value * dpi / 96);

    private static int LowWord(nuint value) => unchecked((int)(value & 0xffff));

    private static uint HighWord(nuint value) => unchecked((uint)((value >> 16) & 0xffff));

    /// <summary>
    /// Ids are shared by controls, the menu bar, the context menu and accelerators. Default is
    /// handled by focus: Enter in the path box adds the entry, and Enter in the list opens the
    /// folder.
    /// </summary>
    private static class CommandId
    {
        public const int Default = 1;
        public const int ScopeCombo = 100;
        public const int FilterTextBox = 101;
        public const int Add = 102;
        public const int RemovePath = 104;
        public const int Refresh = 105;
        public const int OpenFolder = 106;
        public const int CopyPath = 107;
        public const int PruneInvalid = 108;
        public const int CopyExpandedPath = 109;
        public const int Exit = 110;
        public const int SelectAll = 111;
        public const int UserPath = 112;
        public const int SystemPath = 113;
        public const int About = 114;
        public const int SortByName = 115;
        public const int SortByLength = 116;
        public const int MoveUp = 117;
        public const int MoveDown = 118;
        public const int MoveToTop = 119;
        public const int MoveToBottom = 120;
        public const int MoveTo = 121;
    }
}
