namespace Pathman.Lib;
/// <summary>
/// User reads the current user's key, System the Session Manager key.
/// </summary>
public enum PathScope {
	User,
	System,
}
