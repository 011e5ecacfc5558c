using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace Windows.Win32.Foundation;
/// <include file='PCWSTR.xml' path='doc/member[@name="PCWSTR"]/*' />
[DebuggerDisplay("{DebuggerDisplay}")]
[StructLayout(LayoutKind.Sequential)]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.360+505d80fc4e.RR")]
internal readonly unsafe struct PCWSTR : IEquatable<PCWSTR> {
	/// <include file='PCWSTR.xml' path='doc/member[@name="PCWSTR.Value"]/*' />
	public readonly char* Value;

	/// <include file='PCWSTR.xml' path='doc/member[@name="PCWSTR.PCWSTR"]/*' />
	public PCWSTR(char* value) {
		Value = value;
	}

	/// <include file='PCWSTR.xml' path='doc/member[@name="PCWSTR.op_Implicit(char*)~Windows.Win32.Foundation.PCWSTR"]/*' />
	public static implicit operator PCWSTR(char* value) => new PCWSTR(value);

	/// <include file='PCWSTR.xml' path='doc/member[@name="PCWSTR.Equals(PCWSTR)"]/*' />
	public bool Equals(PCWSTR other) => Value == other.Value;

	/// <inheritdoc />
	public override bool Equals(object? obj) => obj is PCWSTR other && Equals(other);

	/// <inheritdoc />
	public override int GetHashCode() => unchecked((int)Value);

	/// <inheritdoc />
	public override string? ToString()
		=> Value is null ? null : new string(Value);

	private string? DebuggerDisplay => ToString();
}
