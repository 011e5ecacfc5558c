using Pathman.Lib;

namespace Pathman.Gui;

/// <summary>
/// One PATH value as the list shows it: as written, expanded, and its status when it was read.
/// </summary>
internal sealed class PathEntryItem {
	public PathEntryItem(string value) {
		Value = value;
		ExpandedValue = Environment.ExpandEnvironmentVariables(value);
		Status = PathVariable.GetStatus(value);
	}

	public string Value { get; }

	public string ExpandedValue { get; }

	public PathEntryStatus Status { get; }
}
