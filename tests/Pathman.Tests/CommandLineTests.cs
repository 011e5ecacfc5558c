/*
 * Runs each command-line job through Program.Main with its console output captured. Before each
 * run the test seeds the user or system PATH with PathVariable.Write, and afterwards it reads the
 * PATH back with PathVariable.ReadEntries, so both the exit code and what was stored can be
 * checked. Run swaps Console.Out and Console.Error for one StringWriter, so the asserted text
 * holds both streams in the order they were written. It restores the real streams even when Main
 * throws. The assembly attribute stops the test classes from running in parallel, so no two tests
 * touch the shared PATH values at once. MainWindowTests also reuses Run.
 */
using Microsoft.Win32;
using Pathman.Cli;
using Pathman.Lib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pathman.Tests;

/// <summary>
/// Each job runs through Program.Main, as pathman.exe calls it, against the registry of the
/// throwaway Wine prefix.
/// </summary>
public sealed class CommandLineTests {
	/// <summary>
	/// A real directory that gets one file in the static constructor before any test runs, so the
	/// status checks treat it as present and not empty.
	/// </summary>
	static readonly string Existing = Directory.CreateTempSubdirectory("pathman-").FullName;
	/// <summary>
	/// This path is expected not to exist on the test machine, so it always counts as missing.
	/// </summary>
	const string Missing = @"C:\pathman-missing";

	static CommandLineTests() {
		File.WriteAllText(Path.Combine(Existing, "tool.exe"), string.Empty);
	}

	internal static (int Code, string Output) Run(params string[] args) {
		var output = new StringWriter();
		// Both original writers are kept so the finally block can put them back; without that,
		// later tests would still write into this StringWriter.
		var (standardOutput, standardError) = (Console.Out, Console.Error);
		Console.SetOut(output);
		Console.SetError(output);
		try {
			// Line endings are folded from \r\n to \n so the expected strings can be written with
			// \n whatever ending the console writer uses.
			return (Program.Main(args), output.ToString().Replace("\r\n", "\n"));
		} finally {
			Console.SetOut(standardOutput);
			Console.SetError(standardError);
		}
	}

	static string[] Entries(PathScope scope) => PathVariable.ReadEntries(scope);

	static void AssertWrittenAsExpandString(PathScope scope) {
		// The user PATH lives under HKCU\Environment and the system PATH under the Session Manager
		// key of HKLM; both values are named Path.
		using var key = scope == PathScope.User
			? Registry.CurrentUser.OpenSubKey("Environment")!
			: Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment")!;
		// REG_EXPAND_SZ is the kind that lets entries such as %SystemRoot%\pathman be expanded
		// when the variable is read, so a write must not fall back to a plain string.
		Assert.Equal(RegistryValueKind.ExpandString, key.GetValueKind("Path"));
	}

	[Theory]
	[InlineData(PathScope.User, "--user")]
	[InlineData(PathScope.System, "--system")]
	public void List_PrintsTheChosenPath(PathScope scope, string flag) {
		// The flag text is stored as an entry as well, so the third printed line differs between
		// the two cases and shows which scope was read.
		PathVariable.Write(scope, [Existing, Missing, flag]);
		Assert.Equal((0, $"{Existing}\n{Missing}\n{flag}\n"), Run("list", flag));
	}

	[Fact]
	public void List_Stale_PrintsOnlyMissingAndEmptyEntries() {
		// A fresh temporary directory with no files counts as empty. --stale prints it along with
		// Missing, and leaves out Existing because that directory holds tool.exe.
		var empty = Directory.CreateTempSubdirectory().FullName;
		PathVariable.Write(PathScope.User, [Existing, Missing, empty]);
		Assert.Equal((0, $"{Missing}\n{empty}\n"), Run("list", "--stale", "--user"));
		PathVariable.Write(PathScope.User, [Existing]);
		// Nothing stale gives exit code 1 and a message, so code 1 means nothing to do as well as
		// an error.
		Assert.Equal((1, "No stale paths found.\n"), Run("list", "--stale", "--user"));
	}

	[Theory]
	[InlineData("list", "-i")]
	[InlineData("remove", "-i")]
	[InlineData("move")]
	public void InteractiveCommands_NeedAConsole(params string[] args) {
		PathVariable.Write(PathScope.User, [Existing, Missing]);
		// Output goes to a StringWriter rather than a console, so each interactive form must
		// refuse with code 1 before writing anything, as the unchanged entries show.
		var (code, output) = Run([.. args, "--user"]);
		Assert.Equal(1, code);
		Assert.StartsWith("Interactive mode needs a console.", output);
		Assert.Equal([Existing, Missing], Entries(PathScope.User));
	}

	[Theory]
	[InlineData(PathScope.User, "--user")]
	[InlineData(PathScope.System, "--system")]
	public void Add_AppendsResolvedPathOnce(PathScope scope, string flag) {
		PathVariable.Write(scope, [Existing]);
		// The argument is trimmed, and %SystemRoot% is stored unexpanded, as the message and the
		// final entries show.
		Assert.Equal((0, @"Added %SystemRoot%\pathman" + "\n"), Run("add", @" %SystemRoot%\pathman ", flag));
		var absolute = Path.GetFullPath("relative-tool");
		Assert.Equal((0, $"Added {absolute}\n"), Run("add", "relative-tool", flag));
		// A trailing separator does not make a new entry: Existing plus a backslash matches
		// Existing, and the message echoes the argument as typed.
		Assert.Equal((1, $"{Existing}\\ is already in PATH.\n"), Run("add", Existing + @"\", flag));
		Assert.Equal([Existing, @"%SystemRoot%\pathman", absolute], Entries(scope));
		AssertWrittenAsExpandString(scope);
	}

	[Fact]
	public void Remove_RemovesNamedPathsAndReportsUnknownOnes() {
		PathVariable.Write(PathScope.User, [Existing, Missing, @"C:\keep"]);
		// Matching ignores case and a trailing backslash, and a successful remove prints nothing.
		Assert.Equal((0, string.Empty), Run("remove", Missing.ToUpperInvariant() + @"\", "--user"));
		// Known paths are still removed when another argument is unknown: Existing goes, C:\other
		// is reported, and the exit code is 1.
		Assert.Equal((1, @"C:\other is not in PATH." + "\n"), Run("remove", Existing, @"C:\other", "--user"));
		Assert.Equal([@"C:\keep"], Entries(PathScope.User));
	}

	[Fact]
	public void Has_FindsPathsAndGlobs() {
		PathVariable.Write(PathScope.User, [Existing, @"%SystemRoot%\system32"]);
		Assert.Equal((0, $"{Existing} is in PATH.\n"), Run("has", Existing, "--user"));
		Assert.Equal((1, @"C:\none is not in PATH." + "\n"), Run("has", @"C:\none", "--user"));
		// The glob matches the expanded entry, ignoring case.
		Assert.Equal((0, @"%SystemRoot%\system32" + "\n"), Run("has", "--glob", @"c:\WINDOWS\*32", "--user"));
		// -g is the short form of --glob; a glob with no match gives code 1.
		Assert.Equal((1, "No matches found.\n"), Run("has", "-g", @"C:\*\nothing", "--user"));
		// Quiet mode keeps the exit codes but prints nothing; ** matches any entry, so the code is
		// 0.
		Assert.Equal((0, string.Empty), Run("has", "-q", "-g", "**", "--user"));
		Assert.Equal((1, string.Empty), Run("has", "--quiet", @"C:\none", "--user"));
	}

	[Theory]
	[InlineData("all", true, true)]
	[InlineData("empty", false, true)]
	[InlineData("missing", true, false)]
	public void Prune_RemovesTheTargetedStaleEntries(string target, bool missingGoes, bool emptyGoes) {
		var empty = Directory.CreateTempSubdirectory().FullName;
		PathVariable.Write(PathScope.User, [Missing, Existing, empty]);
		var (code, output) = Run("prune", "--target", target, "--user");
		Assert.Equal(0, code);
		Assert.Equal((missingGoes ? $"Removed {Missing}\n" : "") + (emptyGoes ? $"Removed {empty}\n" : ""), output);
		// Spreading an empty array or a one-item array builds the expected list, so the kept
		// entries stay in their stored order around Existing.
		Assert.Equal([.. (missingGoes ? Array.Empty<string>() : [Missing]), Existing, .. (emptyGoes ? Array.Empty<string>() : [empty])], Entries(PathScope.User));
		// A second prune of the same target finds nothing and returns 1, even for 'missing', where
		// the empty directory is left because it is not targeted.
		Assert.Equal((1, "No stale paths found.\n"), Run("prune", "-t", target, "--user"));
	}

	[Fact]
	public void Dedupe_KeepsTheVariableSpelling() {
		// C:\windows duplicates %SystemRoot% only once expanded, and the upper-case Existing
		// duplicates Existing by case alone.
		PathVariable.Write(PathScope.User, [@"C:\windows", Existing, @"%SystemRoot%", Existing.ToUpperInvariant()]);
		// --dry says 'Would remove' and leaves all four entries stored.
		Assert.Equal((0, $"Would remove C:\\windows\nWould remove {Existing.ToUpperInvariant()}\n"), Run("dedupe", "--dry", "--user"));
		Assert.Equal(4, Entries(PathScope.User).Length);
		// The variable spelling wins even though C:\windows comes first, and the upper-case copy
		// loses to the earlier Existing.
		Assert.Equal((0, $"Removed C:\\windows\nRemoved {Existing.ToUpperInvariant()}\n"), Run("dedupe", "--user"));
		Assert.Equal([@"%SystemRoot%", Existing], Entries(PathScope.User));
		Assert.Equal((1, "No duplicate paths found.\n"), Run("dedupe", "--user"));
	}

	[Fact]
	public void Sort_OrdersByExpandedNameOrLength() {
		PathVariable.Write(PathScope.User, [@"C:\b", @"%SystemRoot%", @"C:\aaa"]);
		// Length is measured on the expanded forms: C:\b (4 characters) and C:\aaa (6) come before
		// %SystemRoot%, whose expansion is longer. --dry prints the order without writing it.
		Assert.Equal((0, "C:\\b\nC:\\aaa\n%SystemRoot%\n"), Run("sort", "--by", "length", "--dry", "--user"));
		Assert.Equal([@"C:\b", @"%SystemRoot%", @"C:\aaa"], Entries(PathScope.User));
		// Name is the default key, and the expansion C:\windows sorts after C:\b.
		Assert.Equal((0, "C:\\aaa\nC:\\b\n%SystemRoot%\n"), Run("sort", "--user"));
		Assert.Equal([@"C:\aaa", @"C:\b", @"%SystemRoot%"], Entries(PathScope.User));
		// -b is the short form of --by; an already sorted PATH gives code 1 and writes nothing.
		Assert.Equal((1, "PATH is already sorted by name.\n"), Run("sort", "-b", "name", "--user"));
	}

	/// <summary>
	/// Each row moves C:\c, the third of four entries. --to places it before the target unless
	/// --after is given, and a target with a trailing backslash still matches C:\a.
	/// </summary>
	[Theory]
	[InlineData(new[] { "--up" }, @"Moved C:\c up.", new[] { @"C:\a", @"C:\c", @"C:\b", @"C:\d" })]
	[InlineData(new[] { "--down" }, @"Moved C:\c down.", new[] { @"C:\a", @"C:\b", @"C:\d", @"C:\c" })]
	[InlineData(new[] { "--top" }, @"Moved C:\c to the top.", new[] { @"C:\c", @"C:\a", @"C:\b", @"C:\d" })]
	[InlineData(new[] { "--bottom" }, @"Moved C:\c to the bottom.", new[] { @"C:\a", @"C:\b", @"C:\d", @"C:\c" })]
	[InlineData(new[] { "--to", @"C:\a" }, @"Moved C:\c before C:\a.", new[] { @"C:\c", @"C:\a", @"C:\b", @"C:\d" })]
	[InlineData(new[] { "--to", @"C:\a\", "--after" }, @"Moved C:\c after C:\a.", new[] { @"C:\a", @"C:\c", @"C:\b", @"C:\d" })]
	public void Move_PutsThePathWhereAsked(string[] options, string message, string[] expected) {
		PathVariable.Write(PathScope.User, [@"C:\a", @"C:\b", @"C:\c", @"C:\d"]);
		// The path is given as c:\C, so lookup ignores case, while the message prints the stored
		// spelling C:\c.
		Assert.Equal((0, message + "\n"), Run(["move", @"c:\C", .. options, "--user"]));
		Assert.Equal(expected, Entries(PathScope.User));
	}

	[Fact]
	public void Move_RefusesUnknownPathsAndNoChange() {
		PathVariable.Write(PathScope.User, [@"C:\a", @"C:\b"]);
		Assert.Equal((1, @"C:\x is not in PATH." + "\n"), Run("move", @"C:\x", "--up", "--user"));
		// An unknown path to move and an unknown --to target both fail with code 1.
		Assert.Equal((1, @"C:\x is not in PATH." + "\n"), Run("move", @"C:\a", "--to", @"C:\x", "--user"));
		// Moving the first entry to the top would change nothing, so it is refused with code 1.
		Assert.Equal((1, @"C:\a is already there, so PATH is unchanged." + "\n"), Run("move", @"C:\a", "--top", "--user"));
	}

	/// <summary>
	/// Each case is rejected while parsing, with code 1. The '--before' case shows two validator
	/// messages printed one per line.
	/// </summary>
	[Theory]
	[InlineData("'path' cannot be empty.\n", "add", " ")]
	[InlineData("'--system' and '--user' cannot be used together.\n", "list", "--system", "--user")]
	[InlineData("Specify the paths to remove, or use '--interactive' to choose them, but not both.\n", "remove")]
	[InlineData("Specify the paths to remove, or use '--interactive' to choose them, but not both.\n", "remove", "C:\\a", "-i")]
	[InlineData("Use only one of '--up', '--down', '--top', '--bottom' and '--to'.\n", "move", "C:\\a", "--up", "--top")]
	[InlineData("'--before' and '--after' cannot be used together.\n'--before' and '--after' only work with '--to'.\n", "move", "C:\\a", "--before", "--after")]
	[InlineData("Specify the path to move.\n", "move", "--bottom")]
	[InlineData("Specify the path to move.\n", "move", "--to", "C:\\a")]
	public void ParseErrors_PrintTheValidatorsMessage(string message, params string[] args) {
		PathVariable.Write(PathScope.User, [@"C:\a"]);
		Assert.Equal((1, message), Run(args));
		// Reading the entries back shows that no failed parse wrote the PATH.
		Assert.Equal([@"C:\a"], Entries(PathScope.User));
	}
}
