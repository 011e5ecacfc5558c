/*
 * Tells MoveTo to place the selected entries before or after its target.
 */
namespace Pathman.Lib;
public enum MovePlacement {
	Before,
	After,
}
