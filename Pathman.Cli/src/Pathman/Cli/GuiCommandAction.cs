using System.CommandLine;
using System.CommandLine.Invocation;
using System.Runtime.InteropServices;

using Pathman.Lib;

using Windows.Win32;
using Windows.Win32.System.Threading;

using static System.Console;

namespace Pathman.Cli;

/// <summary>
/// Starts the windowed program beside pathman.exe on the chosen PATH and returns without waiting
/// for it.
/// </summary>
internal sealed class GuiCommandAction : SynchronousCommandLineAction
{
	internal const string GuiFileName = "pathman-gui.exe";

	public override unsafe int Invoke(ParseResult parseResult)
	{
		string executable = Path.Combine(AppContext.BaseDirectory, GuiFileName);
		string argument = Program.GetScope(parseResult) == PathScope.System ? Program.SystemOptionName : Program.UserOptionName;
		// CreateProcessW may write into the command line, so it gets a buffer of its own.
		char[] commandLine = $"\"{executable}\" {argument}\0".ToCharArray();
		STARTUPINFOW startupInfo = new() { cb = (uint)sizeof(STARTUPINFOW) };
		PROCESS_INFORMATION processInformation;

		fixed (char* applicationName = executable)
		fixed (char* commandLinePointer = commandLine)
		{
			if (!PInvoke.CreateProcess(applicationName, commandLinePointer, null, null, false, 0, null, default, &startupInfo, &processInformation))
			{
				WriteLine($"Could not start {executable}: {Marshal.GetLastPInvokeErrorMessage()}");
				return 1;
			}
		}

		PInvoke.CloseHandle(processInformation.hThread);
		PInvoke.CloseHandle(processInformation.hProcess);
		return 0;
	}
}
