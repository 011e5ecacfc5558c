using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.System.Memory;
using Windows.Win32.UI.WindowsAndMessaging;

namespace Pathman.Gui;

/// <summary>
/// The text-carrying Win32 calls MainWindow makes, with the strings pinned for the length of
/// each call.
/// </summary>
internal static unsafe class Win32 {
	public static MESSAGEBOX_RESULT ShowMessage(HWND owner, string text, string caption, MESSAGEBOX_STYLE style) {
		fixed (char* textPointer = text)
		fixed (char* captionPointer = caption) {
			return PInvoke.MessageBox(owner, textPointer, captionPointer, style);
		}
	}

	public static string GetText(HWND window) {
		// The length leaves out the terminating null, which the buffer still needs room for.
		var buffer = new char[PInvoke.GetWindowTextLength(window) + 1];
		fixed (char* pointer = buffer) {
			return new string(pointer, 0, PInvoke.GetWindowText(window, pointer, buffer.Length));
		}
	}

	public static void SetText(HWND window, string text) {
		fixed (char* pointer = text) {
			PInvoke.SetWindowText(window, pointer);
		}
	}

	/// <summary>Sends a message whose lParam is a string, such as SB_SETTEXTW.</summary>
	public static LRESULT SendText(HWND window, uint message, nuint wParam, string text) {
		fixed (char* pointer = text) {
			return PInvoke.SendMessage(window, message, wParam, (nint)pointer);
		}
	}

	public static bool CopyToClipboard(HWND owner, string text) {
		if (!PInvoke.OpenClipboard(owner)) {
			return false;
		}
		try {
			PInvoke.EmptyClipboard();
			var memory = PInvoke.GlobalAlloc(GLOBAL_ALLOC_FLAGS.GMEM_MOVEABLE, (nuint)((text.Length + 1) * sizeof(char)));
			var target = (char*)PInvoke.GlobalLock(memory);
			if (target == null) {
				PInvoke.GlobalFree(memory);
				return false;
			}
			text.CopyTo(new Span<char>(target, text.Length));
			target[text.Length] = '\0';
			PInvoke.GlobalUnlock(memory);
			// Once SetClipboardData succeeds the clipboard owns the memory; otherwise it is freed
			// here.
			if (PInvoke.SetClipboardData(PInvoke.CF_UNICODETEXT, memory).Value == null) {
				PInvoke.GlobalFree(memory);
				return false;
			}
			return true;
		} finally {
			PInvoke.CloseClipboard();
		}
	}

	public static bool OpenFolder(HWND owner, string path) => Execute(owner, "open", path, null) > 32;

	/// <summary>On failure, error holds ShellExecute's code, which is ERROR_ACCESS_DENIED when the prompt is declined.</summary>
	public static bool RunAsAdministrator(HWND owner, string executable, string arguments, out int error) {
		var result = Execute(owner, "runas", executable, arguments);
		error = result > 32 ? 0 : (int)result;
		return result > 32;
	}

	/// <summary>ShellExecute returns a value above 32 on success and an error code otherwise.</summary>
	static nint Execute(HWND owner, string verb, string file, string? parameters) {
		fixed (char* verbPointer = verb)
		fixed (char* filePointer = file)
		fixed (char* parametersPointer = parameters) {
			return (nint)PInvoke.ShellExecute(owner, verbPointer, filePointer, parametersPointer, default,
				SHOW_WINDOW_CMD.SW_SHOWNORMAL).Value;
		}
	}
}
