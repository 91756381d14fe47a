/// <summary>
/// The achievement requests under major 4300; each reply is its request + 1.
/// </summary>
public enum ACHIEVEMENT_BASE
{
	ACHIEVEMENT_GET_INFO_REQ = 0,
	ACHIEVEMENT_GET_REWARD_REQ = 2,
}
