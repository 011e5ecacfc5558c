using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace Windows.Win32.Foundation;
/// <include file='PWSTR.xml' path='doc/member[@name="PWSTR"]/*' />
[DebuggerDisplay("{DebuggerDisplay,nq}")]
[StructLayout(LayoutKind.Sequential)]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
internal readonly unsafe struct PWSTR : IEquatable<PWSTR> {
	/// <include file='PWSTR.xml' path='doc/member[@name="PWSTR.Value"]/*' />
	public readonly char* Value;

	/// <include file='PWSTR.xml' path='doc/member[@name="PWSTR.PWSTR"]/*' />
	public PWSTR(char* value) {
		Value = value;
	}

	/// <include file='PWSTR.xml' path='doc/member[@name="PWSTR.op_Implicit(char*)~Windows.Win32.Foundation.PWSTR"]/*' />
	public static implicit operator PWSTR(char* value) => new PWSTR(value);

	/// <include file='PWSTR.xml' path='doc/member[@name="PWSTR.Equals(PWSTR)"]/*' />
	public bool Equals(PWSTR other) => Value == other.Value;

	/// <inheritdoc />
	public override bool Equals(object? obj) => obj is PWSTR other && Equals(other);

	/// <inheritdoc />
	public override int GetHashCode() => unchecked((int)Value);

	/// <inheritdoc />
	public override string? ToString() => ((PCWSTR)Value).ToString();

	private string? DebuggerDisplay => ToString();
}
