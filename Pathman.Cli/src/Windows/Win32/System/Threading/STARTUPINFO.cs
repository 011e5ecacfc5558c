#pragma warning disable

using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using Windows.Win32.Foundation;

namespace Windows.Win32.System.Threading
{
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal struct PROCESS_INFORMATION
    {
        internal HANDLE hProcess;

        internal HANDLE hThread;

        internal uint dwProcessId;

        internal uint dwThreadId;
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal struct STARTUPINFOW
    {
        internal uint cb;

        internal PWSTR lpReserved;

        internal PWSTR lpDesktop;

        internal PWSTR lpTitle;

        internal uint dwX;

        internal uint dwY;

        internal uint dwXSize;

        internal uint dwYSize;

        internal uint dwXCountChars;

        internal uint dwYCountChars;

        internal uint dwFillAttribute;

        internal STARTUPINFOW_FLAGS dwFlags;

        internal ushort wShowWindow;

        internal ushort cbReserved2;

        internal unsafe byte* lpReserved2;

        internal HANDLE hStdInput;

        internal HANDLE hStdOutput;

        internal HANDLE hStdError;
    }

    [Flags]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
    internal enum STARTUPINFOW_FLAGS : uint
    {
        STARTF_FORCEONFEEDBACK = 0x00000040,

        STARTF_FORCEOFFFEEDBACK = 0x00000080,

        STARTF_PREVENTPINNING = 0x00002000,

        STARTF_RUNFULLSCREEN = 0x00000020,

        STARTF_TITLEISAPPID = 0x00001000,

        STARTF_TITLEISLINKNAME = 0x00000800,

        STARTF_UNTRUSTEDSOURCE = 0x00008000,

        STARTF_USECOUNTCHARS = 0x00000008,

        STARTF_USEFILLATTRIBUTE = 0x00000010,

        STARTF_USEHOTKEY = 0x00000200,

        STARTF_USEPOSITION = 0x00000004,

        STARTF_USESHOWWINDOW = 0x00000001,

        STARTF_USESIZE = 0x00000002,

        STARTF_USESTDHANDLES = 0x00000100
    }
}
