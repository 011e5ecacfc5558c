using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace Windows.Win32.Foundation;
/// <include file='HWND.xml' path='doc/member[@name="HWND"]/*' />
[DebuggerDisplay("{Value}")]
[StructLayout(LayoutKind.Sequential)]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
internal readonly struct HWND : IEquatable<HWND> {
	/// <include file='HWND.xml' path='doc/member[@name="HWND.Value"]/*' />
	public unsafe readonly void* Value;

	/// <include file='HWND.xml' path='doc/member[@name="HWND.HWND"]/*' />
	public unsafe HWND(void* value) {
		Value = value;
	}

	/// <include file='HWND.xml' path='doc/member[@name="HWND.Equals(HWND)"]/*' />
	public unsafe bool Equals(HWND other) => Value == other.Value;

	/// <inheritdoc />
	public override bool Equals(object? obj) => obj is HWND other && Equals(other);

	/// <inheritdoc />
	public override unsafe int GetHashCode() => unchecked((int)Value);

	/// <inheritdoc />
	public override unsafe string ToString() => $"0x{(nuint)Value:x}";

	/// <include file='HWND.xml' path='doc/member[@name="HWND.op_Explicit(nint)"]/*' />
	public static unsafe explicit operator HWND(nint value)
		=> new HWND(value.ToPointer());

	/// <include file='HWND.xml' path='doc/member[@name="HWND.Null"]/*' />
	internal static HWND Null => default;

	/// <include file='HWND.xml' path='doc/member[@name="HWND.IsNull"]/*' />
	internal unsafe bool IsNull => Value == default;

	/// <include file='HWND.xml' path='doc/member[@name="HWND.op_Equality(HWND,HWND)"]/*' />
	public static bool operator ==(HWND left, HWND right) => left.Equals(right);

	/// <include file='HWND.xml' path='doc/member[@name="HWND.op_Inequality(HWND,HWND)"]/*' />
	public static bool operator !=(HWND left, HWND right) => !(left == right);

	internal static readonly HWND HWND_BROADCAST = (HWND)(nint)65535;
}
