using UnityEngine;

/// <summary>
/// The marriage levels: StateMarry (proposal, couple and married panels, ring upgrade, player
/// list, the two dancers) and the wedding room StateRoom.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// The marriage level: its three state panels (PanelMarry single, PanelMyMarry engaged,
	/// PanelDouble married), the ring upgrade panel, the player list, both head pictures, the
	/// dancers with their holders, the notice (with its diamond icon) and waiting panels, the ring
	/// prices and the background music.
	/// </summary>
	static void BuildMarry ()
	{
		GameObject panel = UIRoot ();
		GameObject state = Child ("StateMarry", panel);
		state.AddComponent<RingPriceText> ();
		StateMarry marry = state.AddComponent<StateMarry> ();
		marry.PanelNotice = BuildNotice (panel).gameObject;
		marry.NoticeText = marry.PanelNotice.GetComponent<NoticeDlg> ().text;
		marry.zuanshiIcon = Child<UISprite> ("zuanshiIcon", marry.PanelNotice).gameObject;
		marry.PanelWaiting = MarryPanel ("PanelWaiting", panel);
		marry.Picture = MarryPanel ("Picture", panel);
		marry.picIcon = Child<UITexture> ("picIcon", panel).gameObject;
		marry.coupuPicIcon = Child<UITexture> ("coupuPicIcon", panel).gameObject;
		marry.PanelMarry = MarryPanel ("PanelMarry", panel);
		marry.SelectName = Child<UIInput> ("SelectName", marry.PanelMarry);
		marry.PanelPlayerList = MarryPanel ("PanelPlayerList", panel);
		marry.PanelMyMarry = MarryPanel ("PanelMyMarry", panel);
		marry.coupleName = Child<UILabel> ("coupleName", marry.PanelMyMarry);
		marry.manName = Child<UILabel> ("manName", marry.PanelMyMarry);
		marry.womanName = Child<UILabel> ("womanName", marry.PanelMyMarry);
		marry.StartBtn = Button ("StartBtn", marry.PanelMyMarry, "开始婚礼");
		marry.EnterBtn = Button ("EnterBtn", marry.PanelMyMarry, "进入婚礼");
		marry.PanelDouble = MarryPanel ("PanelDouble", panel);
		marry.ProgressBar = Child<UISlider> ("ProgressBar", marry.PanelDouble);
		marry.Percentage = Child<UILabel> ("Percentage", marry.PanelDouble);
		marry.RingName = Child<UILabel> ("RingName", marry.PanelDouble);
		marry.RankCouple = Child<UILabel> ("RankCouple", marry.PanelDouble);
		marry.RingLevel = Child<UISlicedSprite> ("RingLevel", marry.PanelDouble);
		Button ("ButtonRemove", marry.PanelDouble, "离婚");
		Button ("ButtonRemoveQuick", marry.PanelDouble, "快速离婚");
		marry.player1 = Child<UIAvatarShow> ("player1", marry.PanelDouble).gameObject;
		marry.player2 = Child<UIAvatarShow> ("player2", marry.PanelDouble).gameObject;
		marry.playerControl1 = MarryDancer ("playerControl1", marry.player1);
		marry.playerControl2 = MarryDancer ("playerControl2", marry.player2);
		marry.PanelRingUp = MarryPanel ("PanelRingUp", panel);
		marry.RingCash = Child<UILabel> ("RingCash", marry.PanelRingUp);
		marry.RingPrice = Child<UISprite> ("RingPrice", marry.PanelRingUp);
		marry.RingPic1 = Child<UISprite> ("RingPic1", marry.PanelRingUp);
		marry.RingPic2 = Child<UISprite> ("RingPic2", marry.PanelRingUp);
		marry.RingNameBefore = Child<UILabel> ("RingNameBefore", marry.PanelRingUp);
		marry.RingNameAfter = Child<UILabel> ("RingNameAfter", marry.PanelRingUp);
		BuildMusic ();
		ClientBehaviour replies = state.AddComponent<ClientBehaviour> ();
		Bind (replies, 3000, Protocol.MG_MRGAPP_REQ + 1, marry, "MSG_MG_MRGAPP_ACK");
		Bind (replies, 3000, Protocol.MG_MRGDIV_REQ + 1, marry, "MSG_MG_MRGDIV_ACK");
		Bind (replies, 3000, Protocol.MG_MRGACP_REQ + 1, marry, "MSG_MG_MRGACP_ACK");
		Bind (replies, 3000, Protocol.MG_MRGAPP_NTF, marry, "MSG_MG_MRGAPP_NTF");
		Bind (replies, 3000, Protocol.MG_CHANGERING_REQ + 1, marry, "MSG_MG_CHANGERING_ACK");
		Bind (replies, 3000, Protocol.MG_ESCAPE_REQ + 1, marry, "MSG_MG_ESCAPE_ACK");
		Bind (replies, 3000, Protocol.MG_CHECK_ROOM_REQ + 1, marry, "MSG_MG_CHECK_ROOM_ACK");
		Bind (replies, 700, Protocol.MG_CHARINFO_REQ + 1, marry, "MSG_CHARINFO_ACK");
		Bind (replies, 700, Protocol.MG_COUPLE_WHOLIST_REQ + 1, marry, "MSG_XG_USERDETAIL_ACK");
		Bind (replies, 700, Protocol.MG_COUPLEROOMCREATE_REQ + 1, marry, "MSG_ROOMCREATEOK_ACK");
		Bind (replies, SocketHeadInfo.CliGame_MessagePack, Protocol.CG_GOTO_MARRYROOM_REQ + 1, marry, "MSG_INTO_BEFORE_ACK");
		Bind (replies, SocketHeadInfo.CliGameWorld_MessagePack, Protocol.GW_CHANNELSEL_REQ + 1, marry, "MSG_GW_CHANNELSEL_ACK");
	}

	/// <summary>
	/// The wedding room level: the room's state object with its notice panel; the server's family
	/// colour (1000+33) goes to IN_TOP_FAMILY_ACK.
	/// </summary>
	static void BuildRoom ()
	{
		GameObject panel = UIRoot ();
		GameObject state = Child ("StateRoom", panel);
		StateRoom room = state.AddComponent<StateRoom> ();
		room.PanelNotice = BuildNotice (panel).gameObject;
		Bind (state.AddComponent<ClientBehaviour> (), SocketHeadInfo.CliGame_MessagePack, 33, room, "IN_TOP_FAMILY_ACK");
	}

	static GameObject MarryPanel (string name, GameObject parent)
	{
		GameObject child = Child (name, parent);
		child.SetActive (false);
		return child;
	}

	/// <summary>
	/// A dancer's holder with the male and female dancer prefabs.
	/// </summary>
	static GameObject MarryDancer (string name, GameObject parent)
	{
		PlayerControl control = Child<PlayerControl> (name, parent);
		control.malePrefab = (GameObject)Resources.Load ("Data/Prefabs/DancerMale", typeof(GameObject));
		control.femalePrefab = (GameObject)Resources.Load ("Data/Prefabs/DancerFemale", typeof(GameObject));
		return control.gameObject;
	}
}
