using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The achievement panel: asks for the list when it opens, claims the reward of an achievement and
/// hands the replies (ACHIEVEMENT_GET_INFO_ACK, ACHIEVEMENT_GET_REWARD_ACK) to AchieveManager; after
/// each it shows each type's progress (Type1...) and one label per achievement listed (Achieve1001...):
/// its condition, its collection's progress and its state.
/// </summary>
public class PanelAchieve : EventBehaviour
{
	static readonly LanguageKey[] states = {
		LanguageKey.ACHIEVE_STATE_OVERDUE,
		LanguageKey.ACHIEVE_STATE_IN_PROGRESS,
		LanguageKey.ACHIEVE_STATE_COMPLETED,
		LanguageKey.ACHIEVE_STATE_RECEIVED
	};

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
		ShowList ();
	}

	void ACHIEVEMENT_GET_REWARD_ACK (Message message)
	{
		AchieveManager.instance.OnAchievementGetRewardAck (message);
		ShowList ();
	}

	void ShowList ()
	{
		foreach (Transform label in new List<Transform> (GetComponentsInChildren<Transform> (true))) {
			if (label.parent == transform) {
				DestroyImmediate (label.gameObject);
			}
		}
		AchieveManager achieve = AchieveManager.instance;
		foreach (byte type in achieve.types) {
			Label ("Type" + type, achieve [type].typeProgress);
			foreach (int id in achieve [type].achievementIDs) {
				AchieveManager.AchieveData a = achieve [id];
				Label ("Achieve" + id, a.condition + (a.collectionCount > 0 ? " " + a.progressText : "") + " " + UserMgr.getInstance.languageReader [states [a.stateFlag]]);
			}
		}
	}

	void Label (string name, string text)
	{
		GameObject label = new GameObject (name);
		label.transform.parent = transform;
		label.AddComponent<UILabel> ().text = text;
	}
}
