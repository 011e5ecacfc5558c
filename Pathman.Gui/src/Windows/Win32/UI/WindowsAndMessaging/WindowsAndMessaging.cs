#pragma warning disable

using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Gdi;

namespace Windows.Win32.UI.WindowsAndMessaging
{
    [DebuggerDisplay("{Value}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal readonly partial struct HMENU
    {
        internal readonly unsafe void* Value;

        internal unsafe HMENU(void* value) => this.Value = value;

        internal unsafe bool IsNull => this.Value == default;

        public static unsafe explicit operator HMENU(nint value) => new HMENU((void*)value);
    }

    [DebuggerDisplay("{Value}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal readonly partial struct HACCEL
    {
        internal readonly unsafe void* Value;

        internal unsafe HACCEL(void* value) => this.Value = value;

        internal unsafe bool IsNull => this.Value == default;

        public static unsafe explicit operator HACCEL(nint value) => new HACCEL((void*)value);
    }

    [DebuggerDisplay("{Value}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal readonly partial struct HCURSOR
    {
        internal readonly unsafe void* Value;

        internal unsafe HCURSOR(void* value) => this.Value = value;

        internal unsafe bool IsNull => this.Value == default;

        public static unsafe explicit operator HCURSOR(nint value) => new HCURSOR((void*)value);
    }

    [DebuggerDisplay("{Value}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal readonly partial struct HICON
    {
        internal readonly unsafe void* Value;

        internal unsafe HICON(void* value) => this.Value = value;

        internal unsafe bool IsNull => this.Value == default;

        public static unsafe explicit operator HICON(nint value) => new HICON((void*)value);
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct MSG
    {
        internal HWND hwnd;

        internal uint message;

        internal WPARAM wParam;

        internal LPARAM lParam;

        internal uint time;

        internal Point pt;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct MINMAXINFO
    {
        internal Point ptReserved;

        internal Point ptMaxSize;

        internal Point ptMaxPosition;

        internal Point ptMinTrackSize;

        internal Point ptMaxTrackSize;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct WNDCLASSEXW
    {
        internal uint cbSize;

        internal WNDCLASS_STYLES style;

        internal unsafe delegate* unmanaged[Stdcall]<HWND, uint, WPARAM, LPARAM, LRESULT> lpfnWndProc;

        internal int cbClsExtra;

        internal int cbWndExtra;

        internal HINSTANCE hInstance;

        internal HICON hIcon;

        internal HCURSOR hCursor;

        internal HBRUSH hbrBackground;

        internal PCWSTR lpszMenuName;

        internal PCWSTR lpszClassName;

        internal HICON hIconSm;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct ACCEL
    {
        internal ACCEL_VIRT_FLAGS fVirt;

        internal ushort key;

        internal ushort cmd;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct NONCLIENTMETRICSW
    {
        internal uint cbSize;

        internal int iBorderWidth;

        internal int iScrollWidth;

        internal int iScrollHeight;

        internal int iCaptionWidth;

        internal int iCaptionHeight;

        internal LOGFONTW lfCaptionFont;

        internal int iSmCaptionWidth;

        internal int iSmCaptionHeight;

        internal LOGFONTW lfSmCaptionFont;

        internal int iMenuWidth;

        internal int iMenuHeight;

        internal LOGFONTW lfMenuFont;

        internal LOGFONTW lfStatusFont;

        internal LOGFONTW lfMessageFont;

        internal int iPaddedBorderWidth;
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum WINDOW_STYLE : uint
    {
        WS_OVERLAPPEDWINDOW = 0x00CF0000,
        WS_POPUP = 0x80000000,
        WS_CHILD = 0x40000000,
        WS_VISIBLE = 0x10000000,
        WS_CLIPCHILDREN = 0x02000000,
        WS_CAPTION = 0x00C00000,
        WS_VSCROLL = 0x00200000,
        WS_SYSMENU = 0x00080000,
        WS_GROUP = 0x00020000,
        WS_TABSTOP = 0x00010000,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum WINDOW_EX_STYLE : uint
    {
        WS_EX_LEFT = 0x00000000,
        WS_EX_DLGMODALFRAME = 0x00000001,
        WS_EX_CLIENTEDGE = 0x00000200,
        WS_EX_CONTROLPARENT = 0x00010000,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum WNDCLASS_STYLES : uint
    {
        CS_VREDRAW = 0x00000001,
        CS_HREDRAW = 0x00000002,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum STATIC_STYLES : uint
    {
        SS_LEFT = 0x00000000,
        SS_NOPREFIX = 0x00000080,
        SS_CENTERIMAGE = 0x00000200,
        SS_ENDELLIPSIS = 0x00004000,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum MENU_ITEM_FLAGS : uint
    {
        MF_BYCOMMAND = 0x00000000,
        MF_GRAYED = 0x00000001,
        MF_CHECKED = 0x00000008,
        MF_POPUP = 0x00000010,
        MF_SEPARATOR = 0x00000800,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum TRACK_POPUP_MENU_FLAGS : uint
    {
        TPM_RIGHTBUTTON = 0x00000002,
        TPM_RETURNCMD = 0x00000100,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum SET_WINDOW_POS_FLAGS : uint
    {
        SWP_NOSIZE = 0x00000001,
        SWP_NOMOVE = 0x00000002,
        SWP_NOZORDER = 0x00000004,
        SWP_NOACTIVATE = 0x00000010,
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum SHOW_WINDOW_CMD : int
    {
        SW_SHOWNORMAL = 1,
        SW_SHOWDEFAULT = 10,
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum SYSTEM_METRICS_INDEX : int
    {
        SM_CXVSCROLL = 2,
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum SYSTEM_PARAMETERS_INFO_ACTION : uint
    {
        SPI_GETNONCLIENTMETRICS = 41U,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum MESSAGEBOX_STYLE : uint
    {
        MB_YESNO = 0x00000004,
        MB_ICONHAND = 0x00000010,
        MB_ICONQUESTION = 0x00000020,
        MB_ICONEXCLAMATION = 0x00000030,
        MB_ICONINFORMATION = 0x00000040,
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum MESSAGEBOX_RESULT : int
    {
        IDOK = 1,
        IDCANCEL = 2,
        IDYES = 6,
        IDNO = 7,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum ACCEL_VIRT_FLAGS : byte
    {
        FVIRTKEY = 1,
        FSHIFT = 4,
        FCONTROL = 8,
        FALT = 16,
    }
}
