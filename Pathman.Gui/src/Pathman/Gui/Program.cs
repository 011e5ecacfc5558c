using Pathman.Lib;

namespace Pathman.Gui;

/// <summary>
/// The windowed program's start. --system or --user picks the PATH the window opens on; without
/// either, an elevated process gets the system PATH and any other its own, as pathman does.
/// </summary>
internal static class Program {
	[STAThread]
	static int Main(string[] args) {
		var scope = args.Contains(MainWindow.SystemViewArgument) ? PathScope.System
			: args.Contains(MainWindow.UserViewArgument) ? PathScope.User
			: Environment.IsPrivilegedProcess ? PathScope.System : PathScope.User;
		return MainWindow.Run(scope);
	}
}
