/// <summary>
/// A player's gender as the server sends it (UserMgr.Gender, bySex).
/// </summary>
public enum Gender
{
	Female = 0,
	Male = 1,
}
