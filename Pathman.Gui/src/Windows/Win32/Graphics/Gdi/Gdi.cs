#pragma warning disable

using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Windows.Win32.Graphics.Gdi
{
    [DebuggerDisplay("{Value}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal readonly partial struct HFONT
    {
        internal readonly unsafe void* Value;

        internal unsafe HFONT(void* value) => this.Value = value;

        internal unsafe bool IsNull => this.Value == default;

        public static unsafe explicit operator HFONT(nint value) => new HFONT((void*)value);

        public static unsafe implicit operator HGDIOBJ(HFONT value) => new HGDIOBJ(value.Value);
    }

    [DebuggerDisplay("{Value}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal readonly partial struct HDC
    {
        internal readonly unsafe void* Value;

        internal unsafe HDC(void* value) => this.Value = value;

        internal unsafe bool IsNull => this.Value == default;

        public static unsafe explicit operator HDC(nint value) => new HDC((void*)value);
    }

    [DebuggerDisplay("{Value}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal readonly partial struct HBRUSH
    {
        internal readonly unsafe void* Value;

        internal unsafe HBRUSH(void* value) => this.Value = value;

        internal unsafe bool IsNull => this.Value == default;

        public static unsafe explicit operator HBRUSH(nint value) => new HBRUSH((void*)value);
    }

    [DebuggerDisplay("{Value}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal readonly partial struct HGDIOBJ
    {
        internal readonly unsafe void* Value;

        internal unsafe HGDIOBJ(void* value) => this.Value = value;

        internal unsafe bool IsNull => this.Value == default;

        public static unsafe explicit operator HGDIOBJ(nint value) => new HGDIOBJ((void*)value);
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct LOGFONTW
    {
        internal int lfHeight;

        internal int lfWidth;

        internal int lfEscapement;

        internal int lfOrientation;

        internal int lfWeight;

        internal byte lfItalic;

        internal byte lfUnderline;

        internal byte lfStrikeOut;

        internal byte lfCharSet;

        internal byte lfOutPrecision;

        internal byte lfClipPrecision;

        internal byte lfQuality;

        internal byte lfPitchAndFamily;

        internal __char_32 lfFaceName;
    }

    [InlineArray(32)]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct __char_32
    {
        internal char _0;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum SYS_COLOR_INDEX : int
    {
        COLOR_WINDOW = 5,
        COLOR_WINDOWTEXT = 8,
        COLOR_BTNFACE = 15,
    }
}
