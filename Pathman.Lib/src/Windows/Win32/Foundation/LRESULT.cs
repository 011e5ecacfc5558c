using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace Windows.Win32.Foundation;
/// <include file='LRESULT.xml' path='doc/member[@name="LRESULT"]/*' />
[DebuggerDisplay("{Value}")]
[StructLayout(LayoutKind.Sequential)]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
internal readonly struct LRESULT : IEquatable<LRESULT> {
	/// <include file='LRESULT.xml' path='doc/member[@name="LRESULT.Value"]/*' />
	public readonly nint Value;

	/// <include file='LRESULT.xml' path='doc/member[@name="LRESULT.LRESULT"]/*' />
	public LRESULT(nint value) {
		Value = value;
	}

	/// <include file='LRESULT.xml' path='doc/member[@name="LRESULT.Equals(LRESULT)"]/*' />
	public bool Equals(LRESULT other) => Value == other.Value;

	/// <inheritdoc />
	public override bool Equals(object? obj) => obj is LRESULT other && Equals(other);

	/// <inheritdoc />
	public override int GetHashCode() => Value.GetHashCode();

	/// <inheritdoc />
	public override string ToString() => $"0x{Value:x}";
}
