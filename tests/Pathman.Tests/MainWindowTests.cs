using Pathman.Lib;
using Xunit;
using static Pathman.Tests.WindowDriver;

namespace Pathman.Tests;

/// <summary>
/// The window's jobs, driven through the real window under Wine and Xvfb.
/// </summary>
public sealed class MainWindowTests {
	static readonly string Existing = Directory.CreateTempSubdirectory("pathman-").FullName;
	static readonly string Empty = Directory.CreateTempSubdirectory("pathman-").FullName;
	const string Missing = @"C:\pathman-missing";

	static MainWindowTests() {
		File.WriteAllText(Path.Combine(Existing, "tool.exe"), string.Empty);
	}

	[Theory]
	[InlineData(PathScope.User)]
	[InlineData(PathScope.System)]
	public void Opens_OnThePathWithStatusesAndCounts(PathScope scope) {
		using var window = new WindowDriver(scope, Existing, Missing, Empty);
		Assert.Equal([$"1 | {Existing} | OK", $"2 | {Missing} | Missing", $"3 | {Empty} | Empty"], window.Rows());
		Assert.Equal($"Loaded the {scope.ToString().ToLowerInvariant()} PATH.", window.Status());
		Assert.Equal("3 entries · 1 missing · 1 empty", window.Status(1));
	}

	static string[] Read(PathScope scope = PathScope.User) => PathVariable.ReadEntries(scope);

	[Fact]
	public void Views_SwitchByComboAndMenu() {
		PathVariable.Write(PathScope.System, [Existing]);
		using var window = new WindowDriver(PathScope.User, Missing);
		// A pick in the drop-down list selects the item, then tells the window with CBN_SELCHANGE.
		SendMessageW(window.Control(ViewCombo), CB_SETCURSEL, 1, 0);
		window.Command(ViewCombo | 1 << 16);
		Assert.Equal([$"1 | {Existing} | OK"], window.Rows());
		Assert.Equal("Loaded the system PATH.", window.Status());
		window.Command(UserView);
		Assert.Equal([$"1 | {Missing} | Missing"], window.Rows());
		Assert.Equal("User", Text(window.Control(ViewCombo)));
		window.Command(SystemView);
		Assert.Equal("System", Text(window.Control(ViewCombo)));
	}

	[Fact]
	public void Typing_FiltersTheListAndSaysWhetherThePathIsIn() {
		using var window = new WindowDriver(PathScope.User, @"C:\pathman-tools", @"C:\pathman-tools\bin", @"%SystemRoot%\system32");
		window.Type(@"c:\PATHMAN-TOOLS");
		Assert.Equal([@"1 | C:\pathman-tools | Missing", @"2 | C:\pathman-tools\bin | Missing"], window.Rows());
		Assert.Equal(@"c:\PATHMAN-TOOLS is in the user PATH.", window.Status());
		window.Type("WINDOWS");
		Assert.Equal([@"3 | %SystemRoot%\system32 | OK"], window.Rows());
		Assert.Equal("WINDOWS is not in the user PATH (1 partial matches shown).", window.Status());
		window.Type(@"c:\windows\*");
		Assert.Single(window.Rows());
		Assert.Equal(@"1 of 3 entries match c:\windows\*.", window.Status());
		window.Type("nothing");
		Assert.Empty(window.Rows());
		Assert.Equal("nothing is not in the user PATH.", window.Status());
	}

	[Fact]
	public void Add_AddsTheTypedPathAndRefusesBadOnes() {
		using var window = new WindowDriver(PathScope.User, Existing);
		window.Type(Missing);
		Assert.Equal($"{Missing} does not exist.\n\nAdd it to the user PATH anyway?", window.Command(Add, No));
		Assert.Equal([Existing], Read());
		window.Command(Add, Yes);
		Assert.Equal([Existing, Missing], Read());
		Assert.Equal($"Added {Missing} to the user PATH.", window.SettledStatus());
		Assert.Equal(string.Empty, Text(window.Control(PathEdit)));
		Assert.Equal([1], window.SelectedRows());

		window.Type(Empty);
		Assert.Null(window.Command(Add));
		Assert.Equal([Existing, Missing, Empty], Read());
		window.Type(Existing.ToUpperInvariant() + @"\");
		Assert.Equal($"{Existing.ToUpperInvariant()}\\ is already in the user PATH.", window.Command(Add));
		window.Type(@"C:\a;C:\b");
		Assert.Equal("A PATH entry cannot contain ';'. Add each directory separately.", window.Command(Add));
		Assert.Equal(3, Read().Length);
	}
}
