#pragma warning disable

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using Windows.Win32.Foundation;

namespace Windows.Win32.Security
{
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal struct SECURITY_ATTRIBUTES
    {
        internal uint nLength;

        internal unsafe void* lpSecurityDescriptor;

        internal BOOL bInheritHandle;
    }
}
