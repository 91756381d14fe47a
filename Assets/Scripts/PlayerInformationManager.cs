/// <summary>
/// How the profile panel opens (UserMgr.byStatePlayerInfo): TargetName shows the local player's
/// own profile, Person opens on the list view; 0 leaves it to the opener's OpenPlayerInfo(nick).
/// </summary>
public class PlayerInformationManager
{
	public enum PlayerType : byte
	{
		TargetName = 1,
		Person = 2,
	}
}
