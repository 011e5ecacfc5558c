using System.CodeDom.Compiler;
namespace Windows.Win32.UI.WindowsAndMessaging;
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
[Flags]
internal enum SEND_MESSAGE_TIMEOUT_FLAGS : uint {
	SMTO_ABORTIFHUNG = 0x2,
	SMTO_BLOCK = 0x1,
	SMTO_NORMAL = 0x0,
	SMTO_NOTIMEOUTIFNOTHUNG = 0x8,
	SMTO_ERRORONEXIT = 0x20,
}
