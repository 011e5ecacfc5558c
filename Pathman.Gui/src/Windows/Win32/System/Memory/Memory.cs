#pragma warning disable

using System;
using System.CodeDom.Compiler;

namespace Windows.Win32.System.Memory
{
    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum GLOBAL_ALLOC_FLAGS : uint
    {
        GMEM_MOVEABLE = 0x00000002,
    }
}
