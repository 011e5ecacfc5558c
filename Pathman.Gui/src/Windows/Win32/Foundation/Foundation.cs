#pragma warning disable

using System.CodeDom.Compiler;
using System.Diagnostics;

namespace Windows.Win32.Foundation
{
    [DebuggerDisplay("{Value}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal readonly partial struct HINSTANCE
    {
        internal readonly unsafe void* Value;

        internal unsafe HINSTANCE(void* value) => this.Value = value;

        internal unsafe bool IsNull => this.Value == default;

        public static unsafe explicit operator HINSTANCE(nint value) => new HINSTANCE((void*)value);
    }

    [DebuggerDisplay("{Value}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal readonly partial struct HMODULE
    {
        internal readonly unsafe void* Value;

        internal unsafe HMODULE(void* value) => this.Value = value;

        internal unsafe bool IsNull => this.Value == default;

        public static unsafe explicit operator HMODULE(nint value) => new HMODULE((void*)value);

        public static unsafe implicit operator HINSTANCE(HMODULE value) => new HINSTANCE(value.Value);
    }

    [DebuggerDisplay("{Value}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal readonly partial struct HGLOBAL
    {
        internal readonly unsafe void* Value;

        internal unsafe HGLOBAL(void* value) => this.Value = value;

        internal unsafe bool IsNull => this.Value == default;

        public static unsafe explicit operator HGLOBAL(nint value) => new HGLOBAL((void*)value);

        public static unsafe implicit operator HANDLE(HGLOBAL value) => new HANDLE(value.Value);
    }

    [DebuggerDisplay("{Value}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal readonly partial struct HRESULT
    {
        internal readonly int Value;
    }

    [DebuggerDisplay("{Value}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal readonly partial struct COLORREF
    {
        internal readonly uint Value;

        internal COLORREF(uint value) => this.Value = value;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal partial struct RECT
    {
        internal int left;

        internal int top;

        internal int right;

        internal int bottom;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum WIN32_ERROR : uint
    {
        ERROR_ACCESS_DENIED = 5U,
    }
}
