#pragma warning disable

using System;
using System.CodeDom.Compiler;
using System.Drawing;
using Windows.Win32.Foundation;
using Windows.Win32.Graphics.Gdi;

namespace Windows.Win32.UI.Controls
{
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct NMHDR
    {
        internal HWND hwndFrom;

        internal nuint idFrom;

        internal uint code;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct NMCUSTOMDRAW
    {
        internal NMHDR hdr;

        internal NMCUSTOMDRAW_DRAW_STAGE dwDrawStage;

        internal HDC hdc;

        internal RECT rc;

        internal nuint dwItemSpec;

        internal uint uItemState;

        internal LPARAM lItemlParam;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct NMLVCUSTOMDRAW
    {
        internal NMCUSTOMDRAW nmcd;

        internal COLORREF clrText;

        internal COLORREF clrTextBk;

        internal int iSubItem;

        internal uint dwItemType;

        internal COLORREF clrFace;

        internal int iIconEffect;

        internal int iIconPhase;

        internal int iPartId;

        internal int iStateId;

        internal RECT rcText;

        internal uint uAlign;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct NMLISTVIEW
    {
        internal NMHDR hdr;

        internal int iItem;

        internal int iSubItem;

        internal LIST_VIEW_ITEM_STATE_FLAGS uNewState;

        internal LIST_VIEW_ITEM_STATE_FLAGS uOldState;

        internal LIST_VIEW_ITEM_FLAGS uChanged;

        internal Point ptAction;

        internal LPARAM lParam;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct NMLVDISPINFOW
    {
        internal NMHDR hdr;

        internal LVITEMW item;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct NMLVKEYDOWN
    {
        internal NMHDR hdr;

        internal ushort wVKey;

        internal uint flags;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct LVITEMW
    {
        internal LIST_VIEW_ITEM_FLAGS mask;

        internal int iItem;

        internal int iSubItem;

        internal LIST_VIEW_ITEM_STATE_FLAGS state;

        internal LIST_VIEW_ITEM_STATE_FLAGS stateMask;

        internal PWSTR pszText;

        internal int cchTextMax;

        internal int iImage;

        internal LPARAM lParam;

        internal int iIndent;

        internal int iGroupId;

        internal uint cColumns;

        internal unsafe uint* puColumns;

        internal unsafe int* piColFmt;

        internal int iGroup;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct LVCOLUMNW
    {
        internal LVCOLUMNW_MASK mask;

        internal LVCOLUMNW_FORMAT fmt;

        internal int cx;

        internal PWSTR pszText;

        internal int cchTextMax;

        internal int iSubItem;

        internal int iImage;

        internal int iOrder;

        internal int cxMin;

        internal int cxDefault;

        internal int cxIdeal;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct HDITEMW
    {
        internal HDI_MASK mask;

        internal int cxy;

        internal PWSTR pszText;

        internal unsafe void* hbm;

        internal int cchTextMax;

        internal HEADER_CONTROL_FORMAT_FLAGS fmt;

        internal LPARAM lParam;

        internal int iImage;

        internal int iOrder;

        internal uint type;

        internal unsafe void* pvFilter;

        internal uint state;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct INITCOMMONCONTROLSEX
    {
        internal uint dwSize;

        internal INITCOMMONCONTROLSEX_ICC dwICC;
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum INITCOMMONCONTROLSEX_ICC : uint
    {
        ICC_LISTVIEW_CLASSES = 0x00000001,
        ICC_BAR_CLASSES = 0x00000004,
        ICC_STANDARD_CLASSES = 0x00004000,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum LIST_VIEW_ITEM_FLAGS : uint
    {
        LVIF_TEXT = 0x00000001,
        LVIF_STATE = 0x00000008,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum LIST_VIEW_ITEM_STATE_FLAGS : uint
    {
        LVIS_FOCUSED = 0x00000001,
        LVIS_SELECTED = 0x00000002,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum LVCOLUMNW_MASK : uint
    {
        LVCF_FMT = 0x00000001,
        LVCF_WIDTH = 0x00000002,
        LVCF_TEXT = 0x00000004,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum LVCOLUMNW_FORMAT : int
    {
        LVCFMT_LEFT = 0x00000000,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum HDI_MASK : uint
    {
        HDI_FORMAT = 0x00000004,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum HEADER_CONTROL_FORMAT_FLAGS : int
    {
        HDF_SORTDOWN = 0x00000200,
        HDF_SORTUP = 0x00000400,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum NMCUSTOMDRAW_DRAW_STAGE : uint
    {
        CDDS_PREPAINT = 0x00000001,
        CDDS_ITEMPREPAINT = 0x00010001,
        CDDS_SUBITEM = 0x00020000,
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum TASKDIALOG_COMMON_BUTTON_FLAGS : int
    {
        TDCBF_OK_BUTTON = 0x00000001,
    }
}
