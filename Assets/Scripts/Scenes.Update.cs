using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The update level: the state object that runs the announcement loader, and the achievement
	/// panel with its replies.
	/// </summary>
	static void BuildUpdate ()
	{
		GameObject panel = UIRoot ();
		Child<StateUpdate> ("StateUpdate", panel);
		PanelAchieve achieve = Child<PanelAchieve> ("PanelAchieve", panel);
		ClientBehaviour replies = achieve.gameObject.AddComponent<ClientBehaviour> ();
		Bind (replies, 4300, (int)ACHIEVEMENT_BASE.ACHIEVEMENT_GET_INFO_REQ + 1, achieve, "ACHIEVEMENT_GET_INFO_ACK");
		Bind (replies, 4300, (int)ACHIEVEMENT_BASE.ACHIEVEMENT_GET_REWARD_REQ + 1, achieve, "ACHIEVEMENT_GET_REWARD_ACK");
	}
}
