using System.CodeDom.Compiler;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.UI.WindowsAndMessaging;
namespace Windows.Win32;
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
internal static class PInvoke {
	/// <include file='KERNEL32.xml' path='doc/member[@name="ExpandEnvironmentStrings"]/*' />
	[SupportedOSPlatform("windows5.0")]
	[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
	[DllImport("KERNEL32.dll", ExactSpelling = true, EntryPoint = "ExpandEnvironmentStringsW", SetLastError = true)]
	internal static extern unsafe uint ExpandEnvironmentStrings(
		PCWSTR lpSrc,
		[Optional] PWSTR lpDst,
		uint nSize
	);
	/// <include file='USER32.xml' path='doc/member[@name="SendMessageTimeout"]/*' />
	[SupportedOSPlatform("windows5.0")]
	[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
	[DllImport("USER32.dll", ExactSpelling = true, EntryPoint = "SendMessageTimeoutW", SetLastError = true)]
	internal static extern unsafe LRESULT SendMessageTimeout(
		HWND hWnd,
		uint Msg,
		WPARAM wParam,
		LPARAM lParam,
		SEND_MESSAGE_TIMEOUT_FLAGS fuFlags,
		uint uTimeout,
		[Optional] nuint* lpdwResult
	);
}
