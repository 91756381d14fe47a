using UnityEngine;

/// <summary>
/// The achievement panel: asks for the list when it opens, claims the reward of an achievement and
/// hands the replies (ACHIEVEMENT_GET_INFO_ACK, ACHIEVEMENT_GET_REWARD_ACK) to AchieveManager.
/// </summary>
public class PanelAchieve : EventBehaviour
{
	void OnEnable ()
	{
		AchieveManager.instance.OnAchievementGetInfoReq ();
	}

	/// <summary>
	/// The reward button of the achievement with this id.
	/// </summary>
	void OnReward (string id)
	{
		AchieveManager.instance.selectedAchievementID = int.Parse (id);
		AchieveManager.instance.OnAchievementGetRewardReq ();
	}

	void ACHIEVEMENT_GET_INFO_ACK (Message message)
	{
		AchieveManager.instance.OnAchievementGetInfoAck (message);
	}

	void ACHIEVEMENT_GET_REWARD_ACK (Message message)
	{
		AchieveManager.instance.OnAchievementGetRewardAck (message);
	}
}
