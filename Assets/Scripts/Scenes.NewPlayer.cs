/*
 * Builds the two character creation levels and their helpers. BuildNewPlayer makes the state
 * object under the UI root and hands it each panel, checkbox, label array and dancer holder as
 * fields, then binds its replies last. Choice makes the sex checkboxes it stores, and Holder makes
 * the preview holders. BuildPlayer does the same for StatePlayer with fewer widgets and binds only
 * the reply numbered 5.
 */
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The character creation level: the state object with RandNameText beside it, the panels, the
	/// two preview dancers (each holder its PlayerControl), the sex checkboxes, the naming panel with
	/// the four suggested players, the notice and waiting panels and the background music.
	/// </summary>
	static void BuildNewPlayer ()
	{
		GameObject panel = UIRoot ();
		GameObject state = Child ("StateNewPlayer", panel);
		StateNewPlayer newPlayer = state.AddComponent<StateNewPlayer> ();
		newPlayer.PanelNotice = BuildNotice (panel).gameObject;
		newPlayer.NoticeText = newPlayer.PanelNotice.GetComponent<NoticeDlg> ().text;
		// PanelWaiting is made and hidden here but, unlike in BuildPlayer, it is kept in no field.
		Child ("PanelWaiting", panel).SetActive (false);
		newPlayer.PanelTitle = Child ("PanelTitle", panel);
		newPlayer.context = Child<UILabel> ("context", newPlayer.PanelTitle);
		newPlayer.PanelFirst = Child ("PanelFirst", panel);
		newPlayer.PanelSecond = Child ("PanelSecond", panel);
		newPlayer.PanelSelectSex = Child ("PanelSelectSex", newPlayer.PanelSecond);
		// Order matters here: index 0 is the male checkbox and index 1 the female one, and
		// MaleObject and FemaleObject below alias those same two objects.
		newPlayer.ChooseUser = new GameObject[] {
			Choice ("ChooseMale", newPlayer.PanelSelectSex, state, "OnActivateMale"),
			Choice ("ChooseFemale", newPlayer.PanelSelectSex, state, "OnActivateFemale")
		};
		newPlayer.MaleObject = newPlayer.ChooseUser [0];
		newPlayer.FemaleObject = newPlayer.ChooseUser [1];
		newPlayer.PanelBase = Child ("PanelBase", newPlayer.PanelSecond);
		newPlayer.PanelSub = Child ("PanelSub", newPlayer.PanelSecond);
		newPlayer.PanelSub.SetActive (false);
		newPlayer.NickName = Child<UIInput> ("NickName", newPlayer.PanelSub);
		newPlayer.PanelThird = Child ("PanelThird", panel);
		// Both arrays hold four entries, and entry i of each comes from the row Player i under
		// PanelSub, so the picture and the name at one index always belong to the same row.
		newPlayer.PlayerPic = new UISprite[4];
		newPlayer.PlayerName = new UILabel[4];
		for (int i = 0; i < 4; i++) {
			GameObject row = Child ("Player" + i, newPlayer.PanelSub);
			newPlayer.PlayerPic [i] = Child<UISprite> ("Pic", row);
			newPlayer.PlayerName [i] = Child<UILabel> ("Name", row);
		}
		Button ("ButtonAddFriends", newPlayer.PanelSub, "一键加好友").AddComponent<UIButton> ();
		newPlayer.PanelCenter = Child ("PanelCenter", panel);
		newPlayer.ButtonLookat = Button ("ButtonLookat", panel, "查看");
		// Each holder is stored in two fields, so the player and playerControl fields name one
		// object; Holder creates it at the scene root, not under panel.
		newPlayer.playerMale = newPlayer.playerControlMale = Holder ("PlayerMale");
		newPlayer.playerFemale = newPlayer.playerControlFemale = Holder ("PlayerFemale");
		// The effect objects are empty GameObjects at the scene root.
		newPlayer.EftMale = new GameObject ("EftMale");
		newPlayer.EftFemale = new GameObject ("EftFemale");
		BuildMusic ();
		state.AddComponent<RandNameText> ();
		ClientBehaviour replies = state.AddComponent<ClientBehaviour> ();
		// Each Bind pairs the CliGameWorld header and a reply number with a handler name on
		// newPlayer; BuildPlayer binds 5 to the same handler name.
		Bind (replies, SocketHeadInfo.CliGameWorld_MessagePack, 5, newPlayer, "MSG_CHAR_CREAT_ACK");
		Bind (replies, SocketHeadInfo.CliGameWorld_MessagePack, 28, newPlayer, "MSG_GW_GET_RAND_FRIEND_ACK");
		Bind (replies, SocketHeadInfo.CliGameWorld_MessagePack, 21, newPlayer, "MSG_GW_FRIENDADD_ACK");
	}

	/// <summary>
	/// The older creation level: the five player buttons, the nickname panel, the notice and
	/// waiting panels.
	/// </summary>
	static void BuildPlayer ()
	{
		GameObject panel = UIRoot ();
		GameObject state = Child ("StatePlayer", panel);
		StatePlayer player = state.AddComponent<StatePlayer> ();
		player.PanelNotice = BuildNotice (panel).gameObject;
		player.NoticeText = player.PanelNotice.GetComponent<NoticeDlg> ().text;
		player.PanelWaiting = Child ("PanelWaiting", panel);
		player.PanelWaiting.SetActive (false);
		// Five buttons, Player0 to Player4, each labelled with its own index; none of them is kept
		// in a field.
		for (int i = 0; i < 5; i++) {
			Button ("Player" + i, panel, "角色" + i);
		}
		player.PanelNickName = Child ("PanelNickName", panel);
		player.NickName = Child<UIInput> ("NickName", player.PanelNickName);
		player.PanelNickName.SetActive (false);
		ClientBehaviour replies = state.AddComponent<ClientBehaviour> ();
		Bind (replies, SocketHeadInfo.CliGameWorld_MessagePack, 5, player, "MSG_CHAR_CREAT_ACK");
	}

	/// <summary>
	/// The collider starts disabled, so the checkbox takes no clicks until other code enables it.
	/// As a radio checkbox rooted at group, checking one choice unchecks its siblings, and each
	/// change is sent to receiver as functionName.
	/// </summary>
	static GameObject Choice (string name, GameObject group, GameObject receiver, string functionName)
	{
		GameObject choice = Child<BoxCollider> (name, group).gameObject;
		choice.GetComponent<BoxCollider> ().enabled = false;
		UICheckbox checkbox = choice.AddComponent<UICheckbox> ();
		checkbox.eventReceiver = receiver;
		checkbox.functionName = functionName;
		checkbox.radioButtonRoot = group.transform;
		return choice;
	}

	/// <summary>A preview dancer's holder: its PlayerControl with the dancer prefabs.</summary>
	static GameObject Holder (string name)
	{
		// The holder has no parent; callers such as BuildTalent set its transform.parent
		// themselves.
		GameObject holder = new GameObject (name);
		holder.AddComponent<UIAvatarShow> ();
		PlayerControl control = holder.AddComponent<PlayerControl> ();
		control.malePrefab = (GameObject)Resources.Load ("Data/Prefabs/DancerMale", typeof(GameObject));
		control.femalePrefab = (GameObject)Resources.Load ("Data/Prefabs/DancerFemale", typeof(GameObject));
		return holder;
	}
}
