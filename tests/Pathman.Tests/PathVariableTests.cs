/*
 * Checks the PathVariable and Glob rules directly, without the command line or the window:
 * splitting raw PATH text, glob matching, entry comparison, duplicate removal, sorting, block
 * moves and status checks on real directories. Each move takes an entries array and a bool
 * selection mask of the same length. It returns the new order and rewrites the mask in place, so
 * the flags travel with their entries.
 */
using Pathman.Lib;
using Xunit;

namespace Pathman.Tests;

/// <summary>
/// The rules the commands and the window rest on: splitting, the glob language, entry identity,
/// dedupe, sort, the moves and the stale checks.
/// </summary>
public sealed class PathVariableTests {
	[Fact]
	public void Split_TrimsAndDropsEmptyEntries() {
		// Entries are trimmed, and empty or blank segments are dropped; null and blank input both
		// give an empty array.
		Assert.Equal([@"C:\a", @"C:\b"], PathVariable.Split(@"C:\a;; ;C:\b "));
		Assert.Empty(PathVariable.Split(null));
		Assert.Empty(PathVariable.Split(" "));
	}

	/// <summary>
	/// * stays within one path part, while ** crosses separators and may match none, so C:\**\bin
	/// matches C:\bin. ? never matches a separator, and ! negates a class. A leading ] is literal,
	/// and [^] holds just ^. An unclosed [ or { is literal text, and braces alternate only with a
	/// comma. Regex characters such as . ( ) + are literal.
	/// </summary>
	[Theory]
	[InlineData(@"C:\*", @"C:\tools", true)]
	[InlineData(@"C:\*", @"C:\tools\bin", false)]
	[InlineData(@"C:\**", @"C:\tools\bin", true)]
	[InlineData(@"C:\**\bin", @"C:\bin", true)]
	[InlineData(@"C:/**/bin", @"C:/a/b/bin", true)]
	[InlineData(@"C:\t?ols", @"C:\tools", true)]
	[InlineData(@"C:\t?ols", @"C:\t\ols", false)]
	[InlineData(@"C:\[ab]in", @"C:\bin", true)]
	[InlineData(@"C:\[!ab]in", @"C:\bin", false)]
	[InlineData(@"C:\[]x]", @"C:\]", true)]
	[InlineData(@"C:\[^]", @"C:\^", true)]
	[InlineData(@"C:\[a-c]", @"C:\b", true)]
	[InlineData(@"C:\[ab", @"C:\[ab", true)]
	[InlineData(@"C:\{bin,*.d}", @"C:\x.d", true)]
	[InlineData(@"C:\{bin,sbin}", @"C:\lib", false)]
	[InlineData(@"C:\{bin}", @"C:\{bin}", true)]
	[InlineData(@"C:\{a,", @"C:\{a,", true)]
	[InlineData(@"c:\TOOLS", @"C:\tools", true)]
	[InlineData(@"C:\a.b(c)+", @"C:\a.b(c)+", true)]
	[InlineData(@"C:\a.b", @"C:\axb", false)]
	public void Glob_MatchesTheWholeEntry(string pattern, string input, bool expected) {
		// The pattern must match the whole entry, here with case ignored.
		Assert.Equal(expected, new Glob(pattern, ignoreCase: true).IsMatch(input));
	}

	[Fact]
	public void Glob_IsCaseSensitiveUnlessAskedAndFallsBackToTheExpansion() {
		// Case matters unless ignoreCase is set.
		Assert.False(new Glob(@"c:\tools").IsMatch(@"C:\tools"));
		var windows = Environment.GetEnvironmentVariable("SystemRoot")!;
		// The entry is tried as stored and then with variables expanded, so a pattern written in
		// either spelling matches.
		Assert.True(new Glob(windows + @"\*", true).IsMatchRawOrExpanded(@"%SystemRoot%\system32"));
		Assert.True(new Glob(@"%SystemRoot%\*").IsMatchRawOrExpanded(@"%SystemRoot%\system32"));
		// Expansion does not loosen the match: another directory still fails.
		Assert.False(new Glob(windows + @"\*").IsMatchRawOrExpanded(@"C:\elsewhere\system32"));
	}

	[Fact]
	public void IsSameEntry_IgnoresCaseAndTrailingSeparatorsButNotVariables() {
		// Comparison ignores case and trailing separators but does not expand variables, so
		// %SystemRoot% differs from its value.
		Assert.True(PathVariable.IsSameEntry(@"C:\Tools\", @"c:\tools"));
		Assert.True(PathVariable.ContainsEntry([@"C:\a", @"C:\b\"], @"C:\B"));
		Assert.False(PathVariable.IsSameEntry(@"%SystemRoot%", Environment.GetEnvironmentVariable("SystemRoot")));
		// Every entry equal to the target goes, here both C:\a\ and c:\A.
		Assert.Equal([@"C:\b"], PathVariable.RemoveEntries([@"C:\a\", @"C:\b", @"c:\A"], [@"C:\a"]));
	}

	[Fact]
	public void RemoveDuplicates_KeepsTheFirstSlotAndPrefersTheVariableSpelling() {
		var windows = Environment.GetEnvironmentVariable("SystemRoot")!;
		// The SystemRoot value and %SystemRoot%\ name the same directory once expanded. The kept
		// entry stays in the first slot but takes the first variable spelling, and every other
		// copy goes to duplicates in input order.
		var kept = PathVariable.RemoveDuplicates([windows, @"C:\a", @"%SystemRoot%\", @"C:\A\", @"%SystemRoot%"], out var duplicates);
		Assert.Equal([@"%SystemRoot%\", @"C:\a"], kept);
		Assert.Equal([windows, @"C:\A\", @"%SystemRoot%"], duplicates);
	}

	[Fact]
	public void Sort_ComparesExpandedEntriesAndKeepsTiesInOrder() {
		// Keys come from expanded entries, and trailing separators are ignored: C:\bb\ ties with
		// C:\BB by name and by length (5), so input order holds, and %SystemRoot% sorts as its
		// value.
		string[] entries = [@"C:\bb\", @"%SystemRoot%", @"C:\a", @"C:\BB", @"C:\ccc"];
		Assert.Equal([@"C:\a", @"C:\bb\", @"C:\BB", @"C:\ccc", @"%SystemRoot%"], PathVariable.Sort(entries, PathSortKey.Name));
		Assert.Equal([@"C:\a", @"C:\bb\", @"C:\BB", @"C:\ccc", @"%SystemRoot%"], PathVariable.Sort(entries, PathSortKey.Length));
		// Length wins over name: C:\b (4) precedes C:\a2 (5).
		Assert.Equal([@"C:\b", @"C:\a2"], PathVariable.Sort([@"C:\a2", @"C:\b"], PathSortKey.Length));
		// Sort returns a new array and leaves its input untouched.
		Assert.Equal([@"C:\bb\", @"%SystemRoot%", @"C:\a", @"C:\BB", @"C:\ccc"], entries);
	}

	[Fact]
	public void Moves_CarryTheSelectedBlockAndItsFlags() {
		string[] entries = ["a", "b", "c", "d"];
		bool[] selected = [false, true, true, false];
		// The adjacent selected pair b, c moves up past a as one block; already at the top, a
		// second MoveUp keeps the order.
		Assert.Equal(["b", "c", "a", "d"], PathVariable.MoveUp(entries, selected));
		Assert.Equal([true, true, false, false], selected);
		Assert.Equal(["b", "c", "a", "d"], PathVariable.MoveUp(["b", "c", "a", "d"], selected));

		selected = [true, false, true, false];
		// The separate selections a and c each move down one: a swaps with b, and c with d.
		Assert.Equal(["b", "a", "d", "c"], PathVariable.MoveDown(entries, selected));
		Assert.Equal([false, true, false, true], selected);

		selected = [false, true, false, true];
		// MoveToTop gathers b and d at the front in their order; MoveToBottom gathers a and c at
		// the end.
		Assert.Equal(["b", "d", "a", "c"], PathVariable.MoveToTop(entries, selected));
		Assert.Equal([true, true, false, false], selected);
		selected = [true, false, true, false];
		Assert.Equal(["b", "d", "a", "c"], PathVariable.MoveToBottom(entries, selected));
		Assert.Equal([false, false, true, true], selected);
	}

	[Fact]
	public void MoveTo_PlacesTheBlockBeforeOrAfterTheTarget() {
		string[] entries = ["a", "b", "c", "d"];
		bool[] selected = [false, false, false, true];
		// The target index refers to entries; d goes after b, index 1.
		Assert.Equal(["a", "b", "d", "c"], PathVariable.MoveTo(entries, selected, 1, MovePlacement.After));
		Assert.Equal([false, false, true, false], selected);
		selected = [true, false, true, false];
		// a and c go after d as a block, keeping their order.
		Assert.Equal(["b", "d", "a", "c"], PathVariable.MoveTo(entries, selected, 3, MovePlacement.After));
		Assert.Equal([false, false, true, true], selected);
		selected = [false, false, true, true];
		Assert.Equal(["c", "d", "a", "b"], PathVariable.MoveTo(entries, selected, 0, MovePlacement.Before));

		// A selected target, or a mask whose length differs from entries, throws
		// ArgumentException.
		Assert.Throws<ArgumentException>(() => PathVariable.MoveTo(entries, new bool[] { true, false, false, false }, 0, MovePlacement.After));
		Assert.Throws<ArgumentException>(() => PathVariable.MoveUp(entries, new bool[3]));
	}

	[Fact]
	public void StaleChecks_TellMissingFromEmpty() {
		var empty = Directory.CreateTempSubdirectory().FullName;
		var hidden = Directory.CreateTempSubdirectory().FullName;
		var file = Path.Combine(hidden, "x");
		File.WriteAllText(file, string.Empty);
		// The only file in this directory is hidden and system, yet the directory still counts as
		// OK.
		File.SetAttributes(file, FileAttributes.Hidden | FileAttributes.System);
		const string missing = @"C:\pathman-missing";

		Assert.Equal(PathEntryStatus.Missing, PathVariable.GetStatus(missing));
		Assert.Equal(PathEntryStatus.Empty, PathVariable.GetStatus(empty));
		Assert.Equal(PathEntryStatus.Ok, PathVariable.GetStatus(hidden));
		// %SystemRoot% is expanded before its directory is checked.
		Assert.Equal(PathEntryStatus.Ok, PathVariable.GetStatus("%SystemRoot%"));
		// IsStale chooses by target: All covers both kinds, while Missing and Empty each cover
		// only their own.
		Assert.True(PathVariable.IsStale(missing, PruneTarget.All) && PathVariable.IsStale(empty, PruneTarget.All));
		Assert.False(PathVariable.IsStale(missing, PruneTarget.Empty) || PathVariable.IsStale(empty, PruneTarget.Missing));
		Assert.False(PathVariable.IsStale(hidden, PruneTarget.All));
	}
}
