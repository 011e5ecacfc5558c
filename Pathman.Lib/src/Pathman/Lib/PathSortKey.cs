/*
 * Sort orders entries by name, or by length with the name breaking ties.
 */
namespace Pathman.Lib;
public enum PathSortKey {
	Name,
	Length,
}
