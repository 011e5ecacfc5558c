using System.Buffers;
using Windows.Win32;
using Windows.Win32.Foundation;
namespace Pathman.Lib;
/// <summary>
/// Value points into the caller's buffer or a pooled array, so it is valid only while that buffer
/// lives and until Dispose returns the array.
/// </summary>
internal readonly ref struct ExpandedEntry {
	private readonly char[]? _rentedBuffer;
	public ExpandedEntry(string entry, Span<char> buffer) {
		_rentedBuffer = null;
		Value = entry.AsSpan();
		// Environment.ExpandEnvironmentVariables skips the expansion call for entries without '%'.
		if (!entry.Contains('%'))
			return;
		//https://learn.microsoft.com/en-us/windows/win32/api/winbase/nf-winbase-expandenvironmentstringsw#remarks
		//The maximum size for the expanded string value is 32KB, including the terminating null character. If the string is larger than 32KB, the return value (requiredBufferLength) is 0, and nothing is copied to the lpDst buffer.
		uint requiredBufferLength = Expand(entry, buffer);
		//On success, requiredBufferLength includes the terminating null character, but the expanded Value excludes it.
		if (requiredBufferLength > buffer.Length) {
			//The returned count includes the terminating null character.
			_rentedBuffer = ArrayPool<char>.Shared.Rent((int)requiredBufferLength);
			buffer = _rentedBuffer;
			//That was just a probe to determine the required buffer length, repeat the call with a bigger buffer.
			requiredBufferLength = Expand(entry, buffer);
		}
		// Zero means the expansion failed. If a second call still needs more room, Value also
		// stays the raw entry.
		if (requiredBufferLength is > 0 and <= int.MaxValue && requiredBufferLength <= buffer.Length)
			Value = buffer[..((int)requiredBufferLength - 1)];
	}
	public ReadOnlySpan<char> Value { get; }
	public void Dispose() {
		if (_rentedBuffer != null)
			ArrayPool<char>.Shared.Return(_rentedBuffer);
	}
	private unsafe static uint Expand(string entry, Span<char> buffer) {
		fixed (char* entryPtr = entry)
		fixed (char* bufferPtr = &buffer.GetPinnableReference())
			return PInvoke.ExpandEnvironmentStrings(entryPtr, bufferPtr, (uint)buffer.Length);
	}
}
