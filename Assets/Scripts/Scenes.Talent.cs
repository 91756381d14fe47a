using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The talent level: its state script, the podium (TalentMainDlg with its five dancer holders,
	/// the partner's holder and the six name labels, each opening that player's profile) and the
	/// talent profile (PlayerInfoTalent with its one or two dancers and the waiting panel), both
	/// hidden until the ranking's reply; each takes the user detail reply while it is shown.
	/// </summary>
	static void BuildTalent ()
	{
		GameObject panel = UIRoot ();
		StateTalent state = Child<StateTalent> ("StateTalent", panel);
		Bind (state.gameObject.AddComponent<ClientBehaviour> (), (int)MSG.MSG_SOCIAL, (int)SubMSG.MSG_RANKINGLIST_REQ + 1, state, "MSG_RANKINGLIST_ACK");
		GameObject podium = state.TalentMainDlg = Child ("TalentMainDlg", panel);
		TalentMainDlg main = podium.AddComponent<TalentMainDlg> ();
		main.player = new GameObject[5];
		main.playerlabel = new UILabel[6];
		for (int i = 0; i < 6; i++) {
			main.playerlabel [i] = Child<UILabel> ("Name" + i, podium);
			main.playerlabel [i].gameObject.AddComponent<BoxCollider> ();
			UIButtonMessage pick = main.playerlabel [i].gameObject.AddComponent<UIButtonMessage> ();
			pick.target = state.gameObject;
			pick.functionName = "OpenTalentInfo";
		}
		for (int i = 0; i < 5; i++) {
			main.player [i] = Holder ("Player" + i);
			main.player [i].transform.parent = podium.transform;
		}
		main.playerControl = main.player;
		main.player2 = main.playerControl2 = Holder ("PlayerCouple");
		main.player2.transform.parent = podium.transform;
		Bind (podium.AddComponent<ClientBehaviour> (), (int)MSG.MSG_SOCIAL, (int)SubMSG.MSG_SOCIAL_USERDETAIL_REQ + 1, main, "MSG_XG_USERDETAIL_ACK");
		podium.SetActive (false);

		GameObject profile = state.PlayerInfoTalent = Child ("PlayerInfoTalent", panel);
		PlayerInfoTalent info = profile.AddComponent<PlayerInfoTalent> ();
		info.player = info.playerControl = Holder ("Player");
		info.player.transform.parent = profile.transform;
		info.player2 = info.playerControl2 = Holder ("Player2");
		info.player2.transform.parent = profile.transform;
		info.PanelWaiting = Child ("PanelWaiting", profile);
		info.PanelWaiting.SetActive (false);
		Bind (profile.AddComponent<ClientBehaviour> (), (int)MSG.MSG_SOCIAL, (int)SubMSG.MSG_SOCIAL_USERDETAIL_REQ + 1, info, "MSG_XG_USERDETAIL_ACK");
		profile.SetActive (false);
	}
}
