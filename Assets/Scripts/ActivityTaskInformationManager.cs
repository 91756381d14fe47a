using System.Collections.Generic;

/// <summary>
/// The activity tasks of the logged-in player, forgotten at each login.
/// </summary>
public class ActivityTaskInformationManager : Singleton<ActivityTaskInformationManager>
{
	private Dictionary<int, int> informations = new Dictionary<int, int> ();

	public void Reset ()
	{
		informations.Clear ();
	}
}
