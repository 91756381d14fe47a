/// <summary>
/// The players listed on the profile screens: which list is shown.
/// </summary>
public class PlayerInformationManagerNew : Singleton<PlayerInformationManagerNew>
{
	public enum PlayerType
	{
		All,
		FriendAdd,
		TargetName,
	}

	public PlayerType playerType;
}
