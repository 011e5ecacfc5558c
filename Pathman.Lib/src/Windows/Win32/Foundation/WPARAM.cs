using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace Windows.Win32.Foundation;
/// <include file='WPARAM.xml' path='doc/member[@name="WPARAM"]/*' />
[DebuggerDisplay("{Value}")]
[StructLayout(LayoutKind.Sequential)]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
internal readonly struct WPARAM : IEquatable<WPARAM> {
	/// <include file='WPARAM.xml' path='doc/member[@name="WPARAM.Value"]/*' />
	public readonly nuint Value;

	/// <include file='WPARAM.xml' path='doc/member[@name="WPARAM.WPARAM"]/*' />
	public WPARAM(nuint value) {
		Value = value;
	}

	/// <include file='WPARAM.xml' path='doc/member[@name="WPARAM.Equals(WPARAM)"]/*' />
	public bool Equals(WPARAM other) => Value == other.Value;

	/// <inheritdoc />
	public override bool Equals(object? obj) => obj is WPARAM other && Equals(other);

	/// <inheritdoc />
	public override int GetHashCode() => Value.GetHashCode();

	/// <inheritdoc />
	public override string ToString() => $"0x{Value:x}";

	/// <include file='WPARAM.xml' path='doc/member[@name="WPARAM.op_Implicit(nuint)~Windows.Win32.Foundation.WPARAM"]/*' />
	public static implicit operator WPARAM(nuint value) => new WPARAM(value);

	/// <include file='WPARAM.xml' path='doc/member[@name="WPARAM.op_Implicit(Windows.Win32.Foundation.WPARAM)~nuint"]/*' />
	public static implicit operator nuint(WPARAM value) => value.Value;
}
