/*
 * Result of GetStatus, where Missing is checked first, then Empty, else Ok.
 */
namespace Pathman.Lib;
public enum PathEntryStatus {
	Ok,
	Missing,
	Empty,
}
