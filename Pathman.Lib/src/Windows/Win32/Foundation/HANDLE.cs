using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace Windows.Win32.Foundation;
/// <include file='HANDLE.xml' path='doc/member[@name="HANDLE"]/*' />
[DebuggerDisplay("{Value}")]
[StructLayout(LayoutKind.Sequential)]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
internal readonly struct HANDLE : IEquatable<HANDLE> {
	/// <include file='HANDLE.xml' path='doc/member[@name="HANDLE.Value"]/*' />
	public unsafe readonly void* Value;

	/// <include file='HANDLE.xml' path='doc/member[@name="HANDLE.HANDLE"]/*' />
	public unsafe HANDLE(void* value) {
		Value = value;
	}

	/// <include file='HANDLE.xml' path='doc/member[@name="HANDLE.Equals(HANDLE)"]/*' />
	public unsafe bool Equals(HANDLE other) => Value == other.Value;

	/// <inheritdoc />
	public override bool Equals(object? obj) => obj is HANDLE other && Equals(other);

	/// <inheritdoc />
	public override unsafe int GetHashCode() => unchecked((int)Value);

	/// <inheritdoc />
	public override unsafe string ToString() => $"0x{(nuint)Value:x}";
}
