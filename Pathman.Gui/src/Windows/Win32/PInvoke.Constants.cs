/*
 * Numeric Win32 message, notification, control-style and clipboard-format values, kept as
 * constants so window and control code can pass them to SendMessage, CreateWindowEx and the Win32
 * helpers by name.
 */
#pragma warning disable

namespace Windows.Win32
{
    internal static partial class PInvoke
    {
        internal const uint WM_CREATE = 0x0001;
        internal const uint WM_DESTROY = 0x0002;
        internal const uint WM_SIZE = 0x0005;
        internal const uint WM_CLOSE = 0x0010;
        internal const uint WM_GETMINMAXINFO = 0x0024;
        internal const uint WM_SETFONT = 0x0030;
        internal const uint WM_NOTIFY = 0x004E;
        internal const uint WM_CONTEXTMENU = 0x007B;
        internal const uint WM_SYSKEYDOWN = 0x0104;
        internal const uint WM_COMMAND = 0x0111;
        internal const uint WM_INITMENU = 0x0116;
        internal const uint WM_CTLCOLORBTN = 0x0135;
        internal const uint WM_CTLCOLORSTATIC = 0x0138;
        internal const uint WM_DPICHANGED = 0x02E0;
        /// <summary>
        /// Message numbers from 0x8000 upward are free for an application's own posted messages.
        /// </summary>
        internal const uint WM_APP = 0x8000;

        internal const uint LVM_GETNEXTITEM = 0x100C;
        internal const uint LVM_GETITEMRECT = 0x100E;
        internal const uint LVM_ENSUREVISIBLE = 0x1013;
        internal const uint LVM_SETCOLUMNWIDTH = 0x101E;
        internal const uint LVM_GETHEADER = 0x101F;
        internal const uint LVM_SETITEMSTATE = 0x102B;
        internal const uint LVM_SETITEMCOUNT = 0x102F;
        internal const uint LVM_GETSELECTEDCOUNT = 0x1032;
        internal const uint LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1036;
        /// <summary>
        /// The W variants carry UTF-16 strings, matching the char pointers the helpers pin.
        /// </summary>
        internal const uint LVM_INSERTCOLUMNW = 0x1061;

        /// <summary>
        /// These notification codes are negative numbers stored as their unsigned 32-bit form, for
        /// example 4294967284 is 2^32 − 12, so they compare directly against a notification code
        /// read as uint.
        /// </summary>
        internal const uint NM_CUSTOMDRAW = 4294967284U;
        internal const uint LVN_ITEMCHANGED = 4294967195U;
        internal const uint LVN_COLUMNCLICK = 4294967188U;
        internal const uint LVN_ITEMACTIVATE = 4294967182U;
        internal const uint LVN_ODSTATECHANGED = 4294967181U;
        internal const uint LVN_GETDISPINFOW = 4294967119U;
        internal const uint LVN_KEYDOWN = 4294967141U;

        internal const uint LVS_REPORT = 0x0001;
        internal const uint LVS_SHOWSELALWAYS = 0x0008;
        /// <summary>
        /// An owner-data list keeps no item text; the count comes from LVM_SETITEMCOUNT and each
        /// cell's text is requested through LVN_GETDISPINFOW.
        /// </summary>
        internal const uint LVS_OWNERDATA = 0x1000;
        internal const uint LVS_EX_FULLROWSELECT = 0x00000020;
        internal const uint LVS_EX_DOUBLEBUFFER = 0x00010000;
        /// <summary>
        /// Placed in the rectangle's left field before LVM_GETITEMRECT to choose which part of the
        /// item is measured.
        /// </summary>
        internal const uint LVIR_BOUNDS = 0;

        internal const uint HDM_GETITEMW = 0x120B;
        internal const uint HDM_SETITEMW = 0x120C;
        internal const uint CDRF_NEWFONT = 0x00000002;
        /// <summary>
        /// Both share 0x20, so the meaning depends on the custom-draw stage that returns it.
        /// </summary>
        internal const uint CDRF_NOTIFYITEMDRAW = 0x00000020;
        internal const uint CDRF_NOTIFYSUBITEMDRAW = 0x00000020;

        internal const uint CB_ADDSTRING = 0x0143;
        internal const uint CB_GETCURSEL = 0x0147;
        internal const uint CB_SETCURSEL = 0x014E;
        internal const uint CB_SETITEMHEIGHT = 0x0153;
        internal const uint CB_GETITEMHEIGHT = 0x0154;
        /// <summary>
        /// These notification codes arrive in the high word of WM_COMMAND's wParam, with the
        /// control id in the low word.
        /// </summary>
        internal const uint CBN_SELCHANGE = 1;
        internal const uint EN_CHANGE = 0x0300;
        internal const uint BN_CLICKED = 0;
        internal const uint BCM_SETSHIELD = 0x160C;
        internal const uint SB_SETPARTS = 0x0404;
        /// <summary>
        /// Sent through Win32.SendText, which pins the string for the call.
        /// </summary>
        internal const uint SB_SETTEXTW = 0x040B;

        internal const uint LB_ADDSTRING = 0x0180;
        internal const uint LB_SETCURSEL = 0x0186;
        internal const uint LB_GETCURSEL = 0x0188;
        internal const uint LBN_DBLCLK = 2;
        internal const uint BM_GETCHECK = 0x00F0;
        internal const uint BM_SETCHECK = 0x00F1;
        internal const uint BST_CHECKED = 1;
        /// <summary>
        /// The format Win32.CopyToClipboard stores its null-terminated UTF-16 text under.
        /// </summary>
        internal const uint CF_UNICODETEXT = 13;

        internal const int ES_AUTOHSCROLL = 0x0080;
        internal const int ES_READONLY = 0x0800;
        internal const int CBS_DROPDOWNLIST = 0x0003;
        internal const int LBS_NOTIFY = 0x0001;
        internal const int LBS_NOINTEGRALHEIGHT = 0x0100;
        internal const int BS_DEFPUSHBUTTON = 0x0001;
        internal const int BS_AUTORADIOBUTTON = 0x0009;
        /// <summary>
        /// unchecked is needed because 0x80000000 exceeds int.MaxValue; the result is int.MinValue.
        /// </summary>
        internal const int CW_USEDEFAULT = unchecked((int)0x80000000);
    }
}
