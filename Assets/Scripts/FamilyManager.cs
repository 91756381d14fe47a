/// <summary>
/// The family of the viewed player (chooseFamily) and whether the local player has one.
/// </summary>
public class FamilyManager : Singleton<FamilyManager>
{
	public int chooseFamily;
	public bool hasFamily;
	/// <summary>The experience each family level starts at, level 1 first.</summary>
	private int[] levelExp = { 0, 1000, 3000, 6000, 10000 };

	public int GetLevel (int experience)
	{
		int level = 0;
		while (level < levelExp.Length && experience >= levelExp [level]) {
			level++;
		}
		return level;
	}
}
