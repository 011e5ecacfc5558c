using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace Windows.Win32.Foundation;
/// <include file='LPARAM.xml' path='doc/member[@name="LPARAM"]/*' />
[DebuggerDisplay("{Value}")]
[StructLayout(LayoutKind.Sequential)]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
internal readonly struct LPARAM : IEquatable<LPARAM> {
	/// <include file='LPARAM.xml' path='doc/member[@name="LPARAM.Value"]/*' />
	public readonly nint Value;

	/// <include file='LPARAM.xml' path='doc/member[@name="LPARAM.LPARAM"]/*' />
	public LPARAM(nint value) {
		Value = value;
	}

	/// <include file='LPARAM.xml' path='doc/member[@name="LPARAM.Equals(LPARAM)"]/*' />
	public bool Equals(LPARAM other) => Value == other.Value;

	/// <inheritdoc />
	public override bool Equals(object? obj) => obj is LPARAM other && Equals(other);

	/// <inheritdoc />
	public override int GetHashCode() => Value.GetHashCode();

	/// <inheritdoc />
	public override string ToString() => $"0x{Value:x}";

	/// <include file='LPARAM.xml' path='doc/member[@name="LPARAM.op_Implicit(nint)~Windows.Win32.Foundation.LPARAM"]/*' />
	public static implicit operator LPARAM(nint value) => new LPARAM(value);

	/// <include file='LPARAM.xml' path='doc/member[@name="LPARAM.op_Implicit(Windows.Win32.Foundation.LPARAM)~nint"]/*' />
	public static implicit operator nint(LPARAM value) => value.Value;
}
