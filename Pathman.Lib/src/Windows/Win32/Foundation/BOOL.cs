using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace Windows.Win32.Foundation;
/// <include file='BOOL.xml' path='doc/member[@name="BOOL"]/*' />
[DebuggerDisplay("{Value}")]
[StructLayout(LayoutKind.Sequential)]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
internal readonly struct BOOL : IEquatable<BOOL> {
	/// <include file='BOOL.xml' path='doc/member[@name="BOOL.Value"]/*' />
	public readonly int Value;

	/// <include file='BOOL.xml' path='doc/member[@name="BOOL.BOOL"]/*' />
	public BOOL(int value) {
		Value = value;
	}

	/// <include file='BOOL.xml' path='doc/member[@name="BOOL.Equals(BOOL)"]/*' />
	public bool Equals(BOOL other) => Value == other.Value;

	/// <inheritdoc />
	public override bool Equals(object? obj) => obj is BOOL other && Equals(other);

	/// <inheritdoc />
	public override int GetHashCode() => Value.GetHashCode();

	/// <inheritdoc />
	public override string ToString() => $"0x{Value:x}";

	/// <include file='BOOL.xml' path='doc/member[@name="BOOL.op_Implicit(bool)~Windows.Win32.Foundation.BOOL"]/*' />
	public static implicit operator BOOL(bool value) => new BOOL(value ? 1 : 0);

	/// <include file='BOOL.xml' path='doc/member[@name="BOOL.op_Implicit(Windows.Win32.Foundation.BOOL)~bool"]/*' />
	public static implicit operator bool(BOOL value) => value.Value != 0;

	/// <include file='BOOL.xml' path='doc/member[@name="BOOL.op_Explicit(Windows.Win32.Foundation.BOOL)~int"]/*' />
	public static explicit operator int(BOOL value) => value.Value;
}
