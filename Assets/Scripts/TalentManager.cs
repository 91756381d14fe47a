/// <summary>
/// The talent list the talent screens read: which list is shown and the names on its podium.
/// </summary>
public class TalentManager : Singleton<TalentManager>
{
	public enum TalentKind
	{
		Talent_Single,
		Talent_Couple,
	}

	/// <summary>
	/// Talent_Couple: a profile opened from the list shows the player with his partner.
	/// </summary>
	public TalentKind talentKind;

	/// <summary>
	/// The podium's five players in rank order, then the fifth's partner.
	/// </summary>
	public string[] strTalentName = new string[6];
}
