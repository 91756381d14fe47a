/*
 * Builds the login level in code under a UI root and gives StateLogin every panel, input, label
 * and button it uses. The sub-panels are made and then switched off, so the level opens showing
 * only its buttons and labels. Replies from the game world server are bound to StateLogin's
 * handlers by minor number.
 */
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The login level: the register panel (PanelLogin), the login panel (PanelChange), the
	/// start/change/server buttons, the server list, the notice and waiting panels, the program
	/// label and the background music.
	/// </summary>
	static void BuildLogin ()
	{
		GameObject panel = UIRoot ();
		Child<UILabel> ("ProgramLabel", panel);
		GameObject state = Child ("StateLogin", panel);
		StateLogin login = state.AddComponent<StateLogin> ();
		login.PanelNotice = BuildNotice (panel).gameObject;
		// The notice's own label is shared, so text set through NoticeText shows in the dialog.
		login.NoticeText = login.PanelNotice.GetComponent<NoticeDlg> ().text;
		login.PanelWaiting = Child ("PanelWaiting", panel);
		login.PanelWaiting.SetActive (false);
		login.ResourcesLabel = Child<UILabel> ("ResourcesLabel", panel);
		login.web = Child<UILabel> ("web", panel);
		login.PanelLogin = Child ("PanelLogin", panel);
		login.UserName = Child<UIInput> ("UserName", login.PanelLogin);
		login.Password = Child<UIInput> ("Password", login.PanelLogin);
		login.PanelLogin.SetActive (false);
		login.PanelChange = Child ("PanelChange", panel);
		login.UserNameLogin = Child<UIInput> ("UserNameLogin", login.PanelChange);
		login.PasswordLogin = Child<UIInput> ("PasswordLogin", login.PanelChange);
		login.PanelChange.SetActive (false);
		// PatchList's Start runs when the panel is first shown, so the server rows come from the
		// list as it stands at that moment.
		login.PanelPatchList = Child<PatchList> ("PanelPatchList", panel).gameObject;
		login.PanelPatchList.SetActive (false);
		login.PanelUpdate = Child ("PanelUpdate", panel);
		login.ProgressBar = Child<UISlider> ("ProgressBar", login.PanelUpdate);
		login.PanelUpdate.SetActive (false);
		login.BtnLogin = Button ("BtnLogin", panel, "开始游戏");
		login.BtnChange = Button ("BtnChange", panel, "切换账号");
		login.BtnWeb = Button ("BtnWeb", panel, "选择服务器");
		login.PanelLoginBtns = new GameObject[] { login.BtnLogin, login.BtnChange, login.BtnWeb };
		BuildMusic ();
		ClientBehaviour replies = state.AddComponent<ClientBehaviour> ();
		Bind (replies, SocketHeadInfo.CliGameWorld_MessagePack, 1, login, "MSG_REGISTER_ACK");
		Bind (replies, SocketHeadInfo.CliGameWorld_MessagePack, 3, login, "MSG_LOGIN_ACK");
		Bind (replies, SocketHeadInfo.CliGameWorld_MessagePack, 14, login, "MSG_GW_TRY_PLAY_ACK");
		// The channel select reply is its request + 1: 6 + 1 = 7.
		Bind (replies, SocketHeadInfo.CliGameWorld_MessagePack, Protocol.GW_CHANNELSEL_REQ + 1, login, "MSG_GW_CHANNELSEL_ACK");
	}

	/// <summary>
	/// A button with its caption and its collider.
	/// </summary>
	static GameObject Button (string name, GameObject parent, string caption)
	{
		// The collider is what lets the button take clicks; the caption sits on a child named
		// Label.
		GameObject button = Child<BoxCollider> (name, parent).gameObject;
		Child<UILabel> ("Label", button).text = caption;
		return button;
	}
}
