namespace Pathman.Lib;
/// <summary>
/// Selects what IsStale checks. An unknown value throws UnreachableException.
/// </summary>
public enum PruneTarget {
	//Missing (not found) and empty directories.
	All,
	Empty,
	Missing,
}
