using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Gdi;
using Windows.Win32.System.Memory;
using Windows.Win32.UI.Controls;
using Windows.Win32.UI.WindowsAndMessaging;

namespace Windows.Win32
{
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal static partial class PInvoke
    {
        [DllImport("COMCTL32.dll", EntryPoint = "DefSubclassProc", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static extern LRESULT DefSubclassProc(HWND hWnd, uint uMsg, WPARAM wParam, LPARAM lParam);

        [DllImport("COMCTL32.dll", EntryPoint = "InitCommonControlsEx", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows6.0.6000")]
        internal static extern unsafe BOOL InitCommonControlsEx(INITCOMMONCONTROLSEX* picce);

        [DllImport("COMCTL32.dll", EntryPoint = "SetWindowSubclass", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static extern unsafe BOOL SetWindowSubclass(HWND hWnd, delegate* unmanaged[Stdcall]<HWND, uint, WPARAM, LPARAM, nuint, nuint, LRESULT> pfnSubclass, nuint uIdSubclass, nuint dwRefData);

        [DllImport("COMCTL32.dll", EntryPoint = "TaskDialog", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows6.0.6000")]
        internal static extern unsafe HRESULT TaskDialog([Optional] HWND hwndOwner, [Optional] HINSTANCE hInstance, [Optional] PCWSTR pszWindowTitle, [Optional] PCWSTR pszMainInstruction, [Optional] PCWSTR pszContent, TASKDIALOG_COMMON_BUTTON_FLAGS dwCommonButtons, [Optional] PCWSTR pszIcon, [Optional] int* pnButton);

        [DllImport("GDI32.dll", EntryPoint = "DeleteObject", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern BOOL DeleteObject(HGDIOBJ ho);

        [DllImport("GDI32.dll", EntryPoint = "CreateFontIndirectW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern unsafe HFONT CreateFontIndirect(LOGFONTW* lplf);

        [DllImport("GDI32.dll", EntryPoint = "SetBkColor", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern COLORREF SetBkColor(HDC hdc, COLORREF color);

        [DllImport("GDI32.dll", EntryPoint = "SetTextColor", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern COLORREF SetTextColor(HDC hdc, COLORREF color);

        [DllImport("SHELL32.dll", EntryPoint = "ShellExecuteW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static extern HINSTANCE ShellExecute([Optional] HWND hwnd, [Optional] PCWSTR lpOperation, PCWSTR lpFile, [Optional] PCWSTR lpParameters, [Optional] PCWSTR lpDirectory, SHOW_WINDOW_CMD nShowCmd);

        [DllImport("USER32.dll", EntryPoint = "CheckMenuItem", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern uint CheckMenuItem(HMENU hMenu, uint uIDCheckItem, uint uCheck);

        [DllImport("USER32.dll", EntryPoint = "ClientToScreen", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern unsafe BOOL ClientToScreen(HWND hWnd, Point* lpPoint);

        [DllImport("USER32.dll", EntryPoint = "DestroyAcceleratorTable", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern BOOL DestroyAcceleratorTable(HACCEL hAccel);

        [DllImport("USER32.dll", EntryPoint = "DefWindowProcW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern LRESULT DefWindowProc(HWND hWnd, uint Msg, WPARAM wParam, LPARAM lParam);

        [DllImport("USER32.dll", EntryPoint = "EnableMenuItem", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern BOOL EnableMenuItem(HMENU hMenu, uint uIDEnableItem, MENU_ITEM_FLAGS uEnable);

        [DllImport("USER32.dll", EntryPoint = "DispatchMessageW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern unsafe LRESULT DispatchMessage(MSG* lpMsg);

        [DllImport("USER32.dll", EntryPoint = "EnableWindow", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern BOOL EnableWindow(HWND hWnd, BOOL bEnable);

        [DllImport("USER32.dll", EntryPoint = "GetDpiForWindow", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows10.0.14393")]
        internal static extern uint GetDpiForWindow(HWND hwnd);

        [DllImport("USER32.dll", EntryPoint = "GetFocus", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern HWND GetFocus();

        [DllImport("USER32.dll", EntryPoint = "GetKeyState", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern short GetKeyState(int nVirtKey);

        [DllImport("USER32.dll", EntryPoint = "GetSysColor", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern uint GetSysColor(SYS_COLOR_INDEX nIndex);

        [DllImport("USER32.dll", EntryPoint = "GetSysColorBrush", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern HBRUSH GetSysColorBrush(SYS_COLOR_INDEX nIndex);

        [DllImport("USER32.dll", EntryPoint = "IsDialogMessageW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern unsafe BOOL IsDialogMessage(HWND hDlg, MSG* lpMsg);

        [DllImport("USER32.dll", EntryPoint = "PostQuitMessage", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern void PostQuitMessage(int nExitCode);

        [DllImport("USER32.dll", EntryPoint = "ShowWindow", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern BOOL ShowWindow(HWND hWnd, SHOW_WINDOW_CMD nCmdShow);

        [DllImport("USER32.dll", EntryPoint = "TranslateMessage", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.0")]
        internal static extern unsafe BOOL TranslateMessage(MSG* lpMsg);

        [DllImport("UXTHEME.dll", EntryPoint = "SetWindowTheme", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows6.0.6000")]
        internal static extern HRESULT SetWindowTheme(HWND hwnd, [Optional] PCWSTR pszSubAppName, [Optional] PCWSTR pszSubIdList);

        [DllImport("KERNEL32.dll", EntryPoint = "GetModuleHandleW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern HMODULE GetModuleHandleNative([Optional] PCWSTR lpModuleName);

        [DllImport("KERNEL32.dll", EntryPoint = "GlobalFree", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern HGLOBAL GlobalFreeNative([Optional] HGLOBAL hMem);

        [DllImport("KERNEL32.dll", EntryPoint = "GlobalAlloc", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern HGLOBAL GlobalAllocNative(GLOBAL_ALLOC_FLAGS uFlags, nuint dwBytes);

        [DllImport("KERNEL32.dll", EntryPoint = "GlobalLock", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe void* GlobalLockNative(HGLOBAL hMem);

        [DllImport("KERNEL32.dll", EntryPoint = "GlobalUnlock", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern BOOL GlobalUnlockNative(HGLOBAL hMem);

        [DllImport("USER32.dll", EntryPoint = "AdjustWindowRectExForDpi", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe BOOL AdjustWindowRectExForDpiNative(RECT* lpRect, WINDOW_STYLE dwStyle, BOOL bMenu, WINDOW_EX_STYLE dwExStyle, uint dpi);

        [DllImport("USER32.dll", EntryPoint = "DestroyMenu", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern BOOL DestroyMenuNative(HMENU hMenu);

        [DllImport("USER32.dll", EntryPoint = "AppendMenuW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern BOOL AppendMenuNative(HMENU hMenu, MENU_ITEM_FLAGS uFlags, nuint uIDNewItem, [Optional] PCWSTR lpNewItem);

        [DllImport("USER32.dll", EntryPoint = "CloseClipboard", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern BOOL CloseClipboardNative();

        [DllImport("USER32.dll", EntryPoint = "CreateAcceleratorTableW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe HACCEL CreateAcceleratorTableNative(ACCEL* paccel, int cAccel);

        [DllImport("USER32.dll", EntryPoint = "CreateMenu", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern HMENU CreateMenuNative();

        [DllImport("USER32.dll", EntryPoint = "CreatePopupMenu", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern HMENU CreatePopupMenuNative();

        [DllImport("USER32.dll", EntryPoint = "CreateWindowExW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe HWND CreateWindowExNative(WINDOW_EX_STYLE dwExStyle, [Optional] PCWSTR lpClassName, [Optional] PCWSTR lpWindowName, WINDOW_STYLE dwStyle, int X, int Y, int nWidth, int nHeight, [Optional] HWND hWndParent, [Optional] HMENU hMenu, [Optional] HINSTANCE hInstance, [Optional] void* lpParam);

        [DllImport("USER32.dll", EntryPoint = "DestroyWindow", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern BOOL DestroyWindowNative(HWND hWnd);

        [DllImport("USER32.dll", EntryPoint = "EmptyClipboard", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern BOOL EmptyClipboardNative();

        [DllImport("USER32.dll", EntryPoint = "GetClientRect", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe BOOL GetClientRectNative(HWND hWnd, RECT* lpRect);

        [DllImport("USER32.dll", EntryPoint = "GetWindowRect", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe BOOL GetWindowRectNative(HWND hWnd, RECT* lpRect);

        [DllImport("USER32.dll", EntryPoint = "GetMessageW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe BOOL GetMessageNative(MSG* lpMsg, [Optional] HWND hWnd, uint wMsgFilterMin, uint wMsgFilterMax);

        [DllImport("USER32.dll", EntryPoint = "GetSystemMetricsForDpi", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern int GetSystemMetricsForDpiNative(SYSTEM_METRICS_INDEX nIndex, uint dpi);

        [DllImport("USER32.dll", EntryPoint = "GetWindowTextW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern int GetWindowTextNative(HWND hWnd, PWSTR lpString, int nMaxCount);

        [DllImport("USER32.dll", EntryPoint = "GetWindowTextLengthW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern int GetWindowTextLengthNative(HWND hWnd);

        [DllImport("USER32.dll", EntryPoint = "LoadCursorW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern HCURSOR LoadCursorNative([Optional] HINSTANCE hInstance, PCWSTR lpCursorName);

        [DllImport("USER32.dll", EntryPoint = "MessageBoxW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern MESSAGEBOX_RESULT MessageBoxNative([Optional] HWND hWnd, [Optional] PCWSTR lpText, [Optional] PCWSTR lpCaption, MESSAGEBOX_STYLE uType);

        [DllImport("USER32.dll", EntryPoint = "OpenClipboard", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern BOOL OpenClipboardNative([Optional] HWND hWndNewOwner);

        [DllImport("USER32.dll", EntryPoint = "PostMessageW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern BOOL PostMessageNative([Optional] HWND hWnd, uint Msg, WPARAM wParam, LPARAM lParam);

        [DllImport("USER32.dll", EntryPoint = "RegisterClassExW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe ushort RegisterClassExNative(WNDCLASSEXW* param0);

        [DllImport("USER32.dll", EntryPoint = "SendMessageW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern LRESULT SendMessageNative(HWND hWnd, uint Msg, [Optional] WPARAM wParam, [Optional] LPARAM lParam);

        [DllImport("USER32.dll", EntryPoint = "SetClipboardData", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern HANDLE SetClipboardDataNative(uint uFormat, [Optional] HANDLE hMem);

        [DllImport("USER32.dll", EntryPoint = "SetFocus", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern HWND SetFocusNative([Optional] HWND hWnd);

        [DllImport("USER32.dll", EntryPoint = "SetMenu", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern BOOL SetMenuNative(HWND hWnd, [Optional] HMENU hMenu);

        [DllImport("USER32.dll", EntryPoint = "SetMenuDefaultItem", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern BOOL SetMenuDefaultItemNative(HMENU hMenu, uint uItem, uint fByPos);

        [DllImport("USER32.dll", EntryPoint = "SetWindowPos", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern BOOL SetWindowPosNative(HWND hWnd, [Optional] HWND hWndInsertAfter, int X, int Y, int cx, int cy, SET_WINDOW_POS_FLAGS uFlags);

        [DllImport("USER32.dll", EntryPoint = "SetWindowTextW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern BOOL SetWindowTextNative(HWND hWnd, [Optional] PCWSTR lpString);

        [DllImport("USER32.dll", EntryPoint = "SystemParametersInfoForDpi", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe BOOL SystemParametersInfoForDpiNative(uint uiAction, uint uiParam, [Optional] void* pvParam, uint fWinIni, uint dpi);

        [DllImport("USER32.dll", EntryPoint = "TrackPopupMenu", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe BOOL TrackPopupMenuNative(HMENU hMenu, TRACK_POPUP_MENU_FLAGS uFlags, int x, int y, [Optional] int nReserved, HWND hWnd, [Optional] RECT* prcRect);

        [DllImport("USER32.dll", EntryPoint = "TranslateAcceleratorW", ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        internal static extern unsafe int TranslateAcceleratorNative(HWND hWnd, HACCEL hAccTable, MSG* lpMsg);

        [SupportedOSPlatform("windows5.1.2600")]
        internal static HMODULE GetModuleHandle([Optional] PCWSTR lpModuleName)
        {
            Marshal.SetLastSystemError(0);
            var result = GetModuleHandleNative(lpModuleName);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.1.2600")]
        internal static HGLOBAL GlobalFree([Optional] HGLOBAL hMem)
        {
            Marshal.SetLastSystemError(0);
            var result = GlobalFreeNative(hMem);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.1.2600")]
        internal static HGLOBAL GlobalAlloc(GLOBAL_ALLOC_FLAGS uFlags, nuint dwBytes)
        {
            Marshal.SetLastSystemError(0);
            var result = GlobalAllocNative(uFlags, dwBytes);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.1.2600")]
        internal static unsafe void* GlobalLock(HGLOBAL hMem)
        {
            Marshal.SetLastSystemError(0);
            void* result = GlobalLockNative(hMem);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.1.2600")]
        internal static BOOL GlobalUnlock(HGLOBAL hMem)
        {
            Marshal.SetLastSystemError(0);
            var result = GlobalUnlockNative(hMem);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows10.0.14393")]
        internal static unsafe BOOL AdjustWindowRectExForDpi(RECT* lpRect, WINDOW_STYLE dwStyle, BOOL bMenu, WINDOW_EX_STYLE dwExStyle, uint dpi)
        {
            Marshal.SetLastSystemError(0);
            var result = AdjustWindowRectExForDpiNative(lpRect, dwStyle, bMenu, dwExStyle, dpi);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static BOOL DestroyMenu(HMENU hMenu)
        {
            Marshal.SetLastSystemError(0);
            var result = DestroyMenuNative(hMenu);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static BOOL AppendMenu(HMENU hMenu, MENU_ITEM_FLAGS uFlags, nuint uIDNewItem, [Optional] PCWSTR lpNewItem)
        {
            Marshal.SetLastSystemError(0);
            var result = AppendMenuNative(hMenu, uFlags, uIDNewItem, lpNewItem);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static BOOL CloseClipboard()
        {
            Marshal.SetLastSystemError(0);
            var result = CloseClipboardNative();
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static unsafe HACCEL CreateAcceleratorTable(ACCEL* paccel, int cAccel)
        {
            Marshal.SetLastSystemError(0);
            var result = CreateAcceleratorTableNative(paccel, cAccel);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static HMENU CreateMenu()
        {
            Marshal.SetLastSystemError(0);
            var result = CreateMenuNative();
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static HMENU CreatePopupMenu()
        {
            Marshal.SetLastSystemError(0);
            var result = CreatePopupMenuNative();
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static unsafe HWND CreateWindowEx(WINDOW_EX_STYLE dwExStyle, [Optional] PCWSTR lpClassName, [Optional] PCWSTR lpWindowName, WINDOW_STYLE dwStyle, int X, int Y, int nWidth, int nHeight, [Optional] HWND hWndParent, [Optional] HMENU hMenu, [Optional] HINSTANCE hInstance, [Optional] void* lpParam)
        {
            Marshal.SetLastSystemError(0);
            var result = CreateWindowExNative(dwExStyle, lpClassName, lpWindowName, dwStyle, X, Y, nWidth, nHeight, hWndParent, hMenu, hInstance, lpParam);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static BOOL DestroyWindow(HWND hWnd)
        {
            Marshal.SetLastSystemError(0);
            var result = DestroyWindowNative(hWnd);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static BOOL EmptyClipboard()
        {
            Marshal.SetLastSystemError(0);
            var result = EmptyClipboardNative();
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        [OverloadResolutionPriority(1)]
        internal static unsafe BOOL GetClientRect(HWND hWnd, out RECT lpRect)
        {
            fixed (RECT* pLpRect = &lpRect)
            {
                return GetClientRect(hWnd, pLpRect);
            }
        }

        [SupportedOSPlatform("windows5.0")]
        internal static unsafe BOOL GetClientRect(HWND hWnd, RECT* lpRect)
        {
            Marshal.SetLastSystemError(0);
            var result = GetClientRectNative(hWnd, lpRect);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        [OverloadResolutionPriority(1)]
        internal static unsafe BOOL GetWindowRect(HWND hWnd, out RECT lpRect)
        {
            fixed (RECT* pLpRect = &lpRect)
            {
                return GetWindowRect(hWnd, pLpRect);
            }
        }

        [SupportedOSPlatform("windows5.0")]
        internal static unsafe BOOL GetWindowRect(HWND hWnd, RECT* lpRect)
        {
            Marshal.SetLastSystemError(0);
            var result = GetWindowRectNative(hWnd, lpRect);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static unsafe BOOL GetMessage(MSG* lpMsg, [Optional] HWND hWnd, uint wMsgFilterMin, uint wMsgFilterMax)
        {
            Marshal.SetLastSystemError(0);
            var result = GetMessageNative(lpMsg, hWnd, wMsgFilterMin, wMsgFilterMax);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows10.0.14393")]
        internal static int GetSystemMetricsForDpi(SYSTEM_METRICS_INDEX nIndex, uint dpi)
        {
            Marshal.SetLastSystemError(0);
            var result = GetSystemMetricsForDpiNative(nIndex, dpi);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static int GetWindowText(HWND hWnd, PWSTR lpString, int nMaxCount)
        {
            Marshal.SetLastSystemError(0);
            var result = GetWindowTextNative(hWnd, lpString, nMaxCount);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static int GetWindowTextLength(HWND hWnd)
        {
            Marshal.SetLastSystemError(0);
            var result = GetWindowTextLengthNative(hWnd);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static HCURSOR LoadCursor([Optional] HINSTANCE hInstance, PCWSTR lpCursorName)
        {
            Marshal.SetLastSystemError(0);
            var result = LoadCursorNative(hInstance, lpCursorName);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static MESSAGEBOX_RESULT MessageBox([Optional] HWND hWnd, [Optional] PCWSTR lpText, [Optional] PCWSTR lpCaption, MESSAGEBOX_STYLE uType)
        {
            Marshal.SetLastSystemError(0);
            var result = MessageBoxNative(hWnd, lpText, lpCaption, uType);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static BOOL OpenClipboard([Optional] HWND hWndNewOwner)
        {
            Marshal.SetLastSystemError(0);
            var result = OpenClipboardNative(hWndNewOwner);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static BOOL PostMessage([Optional] HWND hWnd, uint Msg, WPARAM wParam, LPARAM lParam)
        {
            Marshal.SetLastSystemError(0);
            var result = PostMessageNative(hWnd, Msg, wParam, lParam);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static unsafe ushort RegisterClassEx(WNDCLASSEXW* param0)
        {
            Marshal.SetLastSystemError(0);
            var result = RegisterClassExNative(param0);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static LRESULT SendMessage(HWND hWnd, uint Msg, [Optional] WPARAM wParam, [Optional] LPARAM lParam)
        {
            Marshal.SetLastSystemError(0);
            var result = SendMessageNative(hWnd, Msg, wParam, lParam);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static HANDLE SetClipboardData(uint uFormat, [Optional] HANDLE hMem)
        {
            Marshal.SetLastSystemError(0);
            var result = SetClipboardDataNative(uFormat, hMem);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static HWND SetFocus([Optional] HWND hWnd)
        {
            Marshal.SetLastSystemError(0);
            var result = SetFocusNative(hWnd);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static BOOL SetMenu(HWND hWnd, [Optional] HMENU hMenu)
        {
            Marshal.SetLastSystemError(0);
            var result = SetMenuNative(hWnd, hMenu);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static BOOL SetMenuDefaultItem(HMENU hMenu, uint uItem, uint fByPos)
        {
            Marshal.SetLastSystemError(0);
            var result = SetMenuDefaultItemNative(hMenu, uItem, fByPos);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static BOOL SetWindowPos(HWND hWnd, [Optional] HWND hWndInsertAfter, int X, int Y, int cx, int cy, SET_WINDOW_POS_FLAGS uFlags)
        {
            Marshal.SetLastSystemError(0);
            var result = SetWindowPosNative(hWnd, hWndInsertAfter, X, Y, cx, cy, uFlags);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static BOOL SetWindowText(HWND hWnd, [Optional] PCWSTR lpString)
        {
            Marshal.SetLastSystemError(0);
            var result = SetWindowTextNative(hWnd, lpString);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows10.0.14393")]
        internal static unsafe BOOL SystemParametersInfoForDpi(uint uiAction, uint uiParam, [Optional] void* pvParam, uint fWinIni, uint dpi)
        {
            Marshal.SetLastSystemError(0);
            var result = SystemParametersInfoForDpiNative(uiAction, uiParam, pvParam, fWinIni, dpi);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static unsafe BOOL TrackPopupMenu(HMENU hMenu, TRACK_POPUP_MENU_FLAGS uFlags, int x, int y, [Optional] int nReserved, HWND hWnd, [Optional] RECT* prcRect)
        {
            Marshal.SetLastSystemError(0);
            var result = TrackPopupMenuNative(hMenu, uFlags, x, y, nReserved, hWnd, prcRect);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows5.0")]
        internal static unsafe int TranslateAccelerator(HWND hWnd, HACCEL hAccTable, MSG* lpMsg)
        {
            Marshal.SetLastSystemError(0);
            var result = TranslateAcceleratorNative(hWnd, hAccTable, lpMsg);
            Marshal.SetLastPInvokeError(Marshal.GetLastSystemError());
            return result;
        }

        [SupportedOSPlatform("windows6.0.6000")]
        [OverloadResolutionPriority(1)]
        internal static unsafe HRESULT SetWindowTheme(HWND hwnd, [Optional] string? pszSubAppName, [Optional] string? pszSubIdList)
        {
            fixed (char* pPszSubIdList = pszSubIdList)
            fixed (char* pPszSubAppName = pszSubAppName)
            {
                return SetWindowTheme(hwnd, pPszSubAppName, pPszSubIdList);
            }
        }

        // Helper constant definitions:
        internal static readonly unsafe PCWSTR IDC_ARROW = (char*)32512;
        internal static readonly unsafe PCWSTR TD_INFORMATION_ICON = (char*)65533;
        internal static readonly Guid WM_SampleExtensionGUID_OutputCleanPoint = new Guid(0xf72a3c6f, 0x6eb4, 0x4ebc, 0xb1, 0x92, 0x9, 0xad, 0x97, 0x59, 0xe8, 0x28);
        internal static readonly Guid WM_SampleExtensionGUID_Timecode = new Guid(0x399595ec, 0x8667, 0x4e2d, 0x8f, 0xdb, 0x98, 0x81, 0x4c, 0xe7, 0x6c, 0x1e);
        internal static readonly Guid WM_SampleExtensionGUID_ChromaLocation = new Guid(0x4c5acca0, 0x9276, 0x4b2c, 0x9e, 0x4c, 0xa0, 0xed, 0xef, 0xdd, 0x21, 0x7e);
        internal static readonly Guid WM_SampleExtensionGUID_ColorSpaceInfo = new Guid(0xf79ada56, 0x30eb, 0x4f2b, 0x9f, 0x7a, 0xf2, 0x4b, 0x13, 0x9a, 0x11, 0x57);
        internal static readonly Guid WM_SampleExtensionGUID_UserDataInfo = new Guid(0x732bb4fa, 0x78be, 0x4549, 0x99, 0xbd, 0x2, 0xdb, 0x1a, 0x55, 0xb7, 0xa8);
        internal static readonly Guid WM_SampleExtensionGUID_FileName = new Guid(0xe165ec0e, 0x19ed, 0x45d7, 0xb4, 0xa7, 0x25, 0xcb, 0xd1, 0xe2, 0x8e, 0x9b);
        internal static readonly Guid WM_SampleExtensionGUID_ContentType = new Guid(0xd590dc20, 0x07bc, 0x436c, 0x9c, 0xf7, 0xf3, 0xbb, 0xfb, 0xf1, 0xa4, 0xdc);
        internal static readonly Guid WM_SampleExtensionGUID_PixelAspectRatio = new Guid(0x1b1ee554, 0xf9ea, 0x4bc8, 0x82, 0x1a, 0x37, 0x6b, 0x74, 0xe4, 0xc4, 0xb8);
        internal static readonly Guid WM_SampleExtensionGUID_SampleDuration = new Guid(0xc6bd9450, 0x867f, 0x4907, 0x83, 0xa3, 0xc7, 0x79, 0x21, 0xb7, 0x33, 0xad);
        internal static readonly Guid WM_SampleExtensionGUID_SampleProtectionSalt = new Guid(0x5403deee, 0xb9ee, 0x438f, 0xaa, 0x83, 0x38, 0x4, 0x99, 0x7e, 0x56, 0x9d);
    }
}
