using System.Text;
using System.Text.RegularExpressions;
namespace Pathman.Lib;
/// <summary>
/// Translates a glob into a regex anchored at both ends, so a pattern must match the whole entry.
/// </summary>
public sealed class Glob {
	private readonly Regex _regex;
	public Glob(string glob, bool ignoreCase = false) {
		ArgumentNullException.ThrowIfNull(glob);
		string pattern = GlobToRegex(glob);
		// CultureInvariant keeps case-insensitive matching independent of the current culture. A
		// match running past five seconds throws RegexMatchTimeoutException.
		RegexOptions options = RegexOptions.CultureInvariant;
		if (ignoreCase)
			options |= RegexOptions.IgnoreCase;
		//https://learn.microsoft.com/en-us/dotnet/standard/base-types/best-practices
		//https://learn.microsoft.com/en-us/dotnet/api/system.text.regularexpressions.match#regular-expression-security
		_regex = new Regex(pattern, options, matchTimeout: TimeSpan.FromSeconds(5));
	}
	//Matches the raw entry first, and falls back to the expanded one.
	public bool IsMatchRawOrExpanded(string input) {
		if (IsMatch(input))
			return true;
		//Environment.ExpandEnvironmentVariables skips the expansion call for entries without '%'.
		if (!input.Contains('%'))
			return false;
		//https://learn.microsoft.com/en-us/windows/win32/fileio/naming-a-file#maximum-path-length-limitation
		Span<char> buffer = stackalloc char[260];
		using ExpandedEntry expanded = new(input, buffer);
		// When expansion fails, Value is the raw input, which has already failed to match.
		return IsMatch(expanded.Value);
	}
	public bool IsMatch(string input) {
		return IsMatch(input.AsSpan());
	}
	private bool IsMatch(ReadOnlySpan<char> input) {
		return _regex.IsMatch(input);
	}
	private static string GlobToRegex(string glob) {
		StringBuilder sb = new(glob.Length * 2 + 2);
		sb.Append('^');
		AppendGlobAsRegex(glob.AsSpan(), stringBuilder: sb);
		sb.Append('$');
		return sb.ToString();
	}
	private static void AppendGlobAsRegex(ReadOnlySpan<char> glob, StringBuilder stringBuilder) {
		//Single-character wildcards don't cross path separators.
		int i = 0;
		while (i < glob.Length) {
			switch (glob[i]) {
				case '*':
					i = AppendWildcard(glob, i, stringBuilder);
					break;
				case '?':
					stringBuilder.Append(@"[^/\\]");
					++i;
					break;
				case '[':
					i = AppendCharacterClass(glob, start: i, stringBuilder);
					break;
				case '{':
					i = AppendBraceExpansion(glob, start: i, stringBuilder);
					break;
				default:
					AppendLiteral(stringBuilder, glob[i]);
					++i;
					break;
			}
		}
	}
	private static int AppendWildcard(ReadOnlySpan<char> glob, int i, StringBuilder sb) {
		//A doubled '*' crosses path separators.
		bool recursive = i + 1 < glob.Length && glob[i + 1] == '*';
		if (!recursive) {
			sb.Append(@"[^/\\]*");
			return i + 1;
		}
		//'/' and '\' are interchangeable here, as Windows accepts both as path separators.
		bool separator = i + 2 < glob.Length && IsPathSeparator(glob[i + 2]);
		if (separator) {
			//'**/' may match zero or more preceding directories.
			sb.Append(@"(?:.*[/\\])?");
			return i + 3;
		}
		sb.Append(".*");
		return i + 2;
	}
	private static int AppendCharacterClass(ReadOnlySpan<char> glob, int start, StringBuilder stringBuilder) {
		//https://learn.microsoft.com/en-us/dotnet/standard/base-types/character-classes-in-regular-expressions
		int cursor = start + 1;
		bool negated = cursor < glob.Length && glob[cursor] == '!';
		if (negated)
			++cursor;
		//The bounds of the class in the glob, excluding the brackets.
		int contentStart = cursor;
		//A closing bracket directly after the opening one is literal.
		if (cursor < glob.Length && glob[cursor] == ']')
			++cursor;
		// Searching from after a leading ']' makes "[]a]" a single class holding ']' and 'a'.
		int contentEnd = IndexOf(glob, ']', startIndex: cursor);
		// An unclosed '[' becomes a literal, and translation resumes with the next character.
		if (contentEnd == -1) {
			AppendLiteral(stringBuilder, '[');
			return start + 1;
		}
		stringBuilder.Append('[');
		if (negated)
			stringBuilder.Append('^');
		for (int j = contentStart; j < contentEnd; ++j) {
			char current = glob[j];
			if (current == '\\' && j + 1 < contentEnd) {
				//Pass the escaped character through as is.
				_ = stringBuilder.Append('\\').Append(glob[++j]);
				continue;
			}
			if (current == '-' && j > contentStart && j < contentEnd - 1) {
				//.NET treats this as a range, which is the POSIX and bash behavior too.
				stringBuilder.Append('-');
				continue;
			}
			// A leading '^' would negate a .NET class, so "[^a]" matches '^' or 'a'. Negation uses
			// '!'.
			if (current == '^' && j == contentStart) {
				stringBuilder.Append(@"\^");
				continue;
			}
			if (current == ']') {
				stringBuilder.Append(@"\]");
				continue;
			}
			stringBuilder.Append(current);
		}
		stringBuilder.Append(']');
		return contentEnd + 1;
	}
	private static int AppendBraceExpansion(ReadOnlySpan<char> glob, int start, StringBuilder stringBuilder) {
		//Braces don't nest in the glob language.
		int end = IndexOf(glob, '}', startIndex: start + 1);
		if (end == -1) {
			AppendLiteral(stringBuilder, '{');
			return start + 1;
		}
		ReadOnlySpan<char> alternation = glob[(start + 1)..end];
		if (!alternation.Contains(',')) {
			//A brace group without a comma keeps its braces as literals.
			AppendLiteral(stringBuilder, '{');
			AppendGlobAsRegex(alternation, stringBuilder);
			AppendLiteral(stringBuilder, '}');
			return end + 1;
		}
		// Each alternative is translated recursively, so "{*.exe,bin}" becomes
		// "(?:[^/\\]*\.exe|bin)".
		stringBuilder.Append("(?:");
		bool first = true;
		int alternativeStart = 0;
		// Running to the length inclusive flushes the last alternative, which has no trailing
		// comma. "{a,}" yields an empty branch.
		for (int i = 0; i <= alternation.Length; ++i) {
			if (i < alternation.Length && alternation[i] != ',')
				continue;
			if (!first)
				stringBuilder.Append('|');
			first = false;
			AppendGlobAsRegex(alternation[alternativeStart..i], stringBuilder);
			alternativeStart = i + 1;
		}
		stringBuilder.Append(')');
		return end + 1;
	}
	/// <summary>
	/// Returns the index within the whole span. A start at the end gives an empty slice and -1.
	/// </summary>
	private static int IndexOf(ReadOnlySpan<char> span, char value, int startIndex) {
		int index = span[startIndex..].IndexOf(value);
		return index == -1 ? -1 : index + startIndex;
	}
	private static bool IsPathSeparator(char c) {
		return c is '/' or '\\';
	}
	private static void AppendLiteral(StringBuilder stringBuilder, char character) {
		bool escape = character is '^' or '$' or '\\' or '.' or '[' or ']' or '|' or '?' or '*' or '+' or '(' or ')' or '{' or '}';
		if (escape) {
			stringBuilder.Append('\\');
		}
		stringBuilder.Append(character);
	}
}
