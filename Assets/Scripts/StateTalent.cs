using UnityEngine;

/// <summary>
/// The talent level's state script: on entry it asks for the ranking, whose reply fills the talent
/// list, shows the podium and asks for the details of its five players (the podium asks for the
/// fifth's partner itself). A podium name picked opens that player's talent profile.
/// </summary>
public class StateTalent : EventBehaviour
{
	public GameObject TalentMainDlg;
	public GameObject PlayerInfoTalent;

	void Start ()
	{
		ModelLocator.getInstance.CurState = State.StateTalent;
		Singleton<ClientSocket>.instance.SendMessage ((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_RANKINGLIST_REQ);
	}

	/// <summary>The ranking: the kind, the five podium names in rank order, the fifth's partner.</summary>
	void MSG_RANKINGLIST_ACK (Message msg)
	{
		msg.Clear ();
		TalentManager talent = Singleton<TalentManager>.instance;
		byte kind = 0;
		msg.Pop (ref kind);
		talent.talentKind = (TalentManager.TalentKind)kind;
		for (int i = 0; i < talent.strTalentName.Length; i++) {
			msg.Pop (ref talent.strTalentName [i]);
		}
		TalentMainDlg.SetActive (true);
		for (int i = 0; i < 5; i++) {
			Singleton<ClientSocket>.instance.SendMessage ((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_SOCIAL_USERDETAIL_REQ, talent.strTalentName [i]);
		}
	}

	/// <summary>A podium name: the profile, in the podium's place, asks for that player's detail.</summary>
	void OpenTalentInfo (GameObject nameLabel)
	{
		UserMgr.getInstance.TargetName = nameLabel.GetComponent<UILabel> ().text;
		TalentMainDlg.SetActive (false);
		PlayerInfoTalent.SetActive (true);
		Singleton<ClientSocket>.instance.SendMessage ((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_SOCIAL_USERDETAIL_REQ, UserMgr.getInstance.TargetName);
	}
}
