namespace Pathman.Lib;
/// <summary>
/// User reads the current user's key, Machine the Session Manager key.
/// </summary>
public enum PathScope {
	User,
	Machine,
}
