/// <summary>
/// The family (guild) a profile shows, and whether the local player has one.
/// </summary>
public class FamilyManager : Singleton<FamilyManager>
{
	public int chooseFamily;
	public bool hasFamily;
}
