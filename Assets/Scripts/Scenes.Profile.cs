/*
 * Builds the lobby level, the profile popup it opens and the row builders that popup relies on.
 * BuildLobby puts UIRoot and StateLobby on the topmost object, creates the hidden chat panel and
 * calls BuildProfile. BuildProfile fills PlayerInfo's fields tab by tab and binds its replies. The
 * nested FriendRows, AlbumSlot and PickerRows read the PlayerInformationManagerNew,
 * SocialInfoManager and PlayerInfoManger singletons and route clicks back to PlayerInfo by message
 * name, so those handler names must match methods on PlayerInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The lobby level: its UI root with the lobby's state (the chat panel), the profile panel
	/// (PlayerInfo, closed), the button that opens it (ButtonMyInfo) and the hall's script that takes
	/// the player's own record, where a channel jump leads.
	/// </summary>
	static void BuildLobby ()
	{
		GameObject panel = UIRoot ();
		// transform.root climbs to the topmost ancestor, or gives panel itself when panel has no
		// parent; UIRoot, StateLobby and the ButtonMyInfo target all live on that object.
		GameObject root = panel.transform.root.gameObject;
		root.AddComponent<UIRoot> ();
		StateLobby lobby = root.AddComponent<StateLobby> ();
		lobby.PanelChat = Child<RoomChatDlg> ("PanelChat", panel);
		lobby.PanelChat.LabelTarget = Child<UILabel> ("LabelTarget", lobby.PanelChat.gameObject);
		lobby.PanelChat.InputChat = Child<UIInput> ("InputChat", lobby.PanelChat.gameObject);
		// The chat fields are set while the panel is still active, and it is hidden only
		// afterwards.
		lobby.PanelChat.gameObject.SetActive (false);
		lobby.PlayerInfo = BuildProfile (panel);
		lobby.PlayerInfo.SetActive (false);
		// A click sends OpenMyInfo to root, the object that carries StateLobby.
		MessageButton ("ButtonMyInfo", panel, root, "OpenMyInfo");
		OwnRecord (root);
	}

	/// <summary>
	/// The profile panel: its tabs (PanelInfo/panelBase, panelCouple, panelFamily, panelRank,
	/// panelCard with their checkboxes), the detail and list views, the labels and sprites, the two
	/// dancers, the social card (voice sign, album, distance), the pickers and the editor, and the
	/// replies bound to PlayerInfo's handlers.
	/// </summary>
	static GameObject BuildProfile (GameObject parent)
	{
		GameObject go = Child ("PlayerInfo", parent);
		go.AddComponent<Popup> ();
		PlayerInfo info = go.AddComponent<PlayerInfo> ();
		info.PanelNotice = BuildNotice (go);
		info.PanelWaiting = Child ("PanelWaiting", go);
		info.PanelWaiting.SetActive (false);
		info.PanelPlayerInfo = Child ("PanelPlayerInfo", go);
		// BuildFriendRows takes the PlayerInfo component, so it must run after
		// AddComponent<PlayerInfo> above.
		info.PanelListView = BuildFriendRows (go, info);
		MessageButton ("ButtonAllDel", go, go, "OnFriendAllDel");
		GameObject tabs = Child ("PanelInfo", go);
		// The two name arrays run in parallel with the loop index. For i = 4 the tab is panelCard,
		// its checkbox is Check4, and a change sends OnActivateBusinessCard to PlayerInfo.
		string[] tabNames = { "panelBase", "panelCouple", "panelFamily", "panelRank", "panelCard" };
		string[] tabMessages = { "OnActivateBase", "OnActivateCouple", "OnActivateFamily", "OnActivateRank", "OnActivateBusinessCard" };
		info.PanelInfo = new GameObject[5];
		info.PanelInfoCheckList = new UICheckbox[5];
		for (int i = 0; i < 5; i++) {
			info.PanelInfo [i] = Child (tabNames [i], tabs);
			info.PanelInfoCheckList [i] = Child<UICheckbox> ("Check" + i, tabs);
			info.PanelInfoCheckList [i].eventReceiver = go;
			info.PanelInfoCheckList [i].functionName = tabMessages [i];
			// All five checkboxes share tabs as their radio root, so checking one unchecks the
			// other four.
			info.PanelInfoCheckList [i].radioButtonRoot = tabs.transform;
		}
		// Index 0 is the base tab. The couple, rank and social fields below use indexes 1, 3 and
		// 4, and the family tab at index 2 gets no widgets here.
		GameObject card = info.PanelInfo [0];
		Child ("StarRank", card);
		info.UserName = Child<UILabel> ("UserName", card);
		info.Lv = Child<UILabel> ("Lv", card);
		info.Exp = Child<UISlider> ("Exp", card);
		info.ExpProgress = Child<UILabel> ("ExpProgress", card);
		info.Charm = Child<UISlider> ("Charm", card);
		info.CharmProgress = Child<UILabel> ("CharmProgress", card);
		info.LabelCharmLv = Child<UILabel> ("LabelCharmLv", card);
		info.GoldFLowers = Child<UILabel> ("GoldFLowers", card);
		info.AllStar = Child<UILabel> ("AllStar", card);
		info.Skills = Child<TweenRoll> ("Skills", card);
		// SkillValue sits one level deeper, under the base tab's PanelSkill child.
		info.SkillValue = Child<TweenRoll> ("SkillValue", Child ("PanelSkill", card));
		info.SpriteVIP = Child<UISlicedSprite> ("SpriteVIP", card);
		info.SpriteVIPNew = Child<UISlicedSprite> ("SpriteVIPNew", card);
		info.UCVIP = Child<UISprite> ("UCVIP", card).gameObject;
		info.LabelGlod = Child<UILabel> ("LabelGlod", card);
		info.LabelCoin = Child<UILabel> ("LabelCoin", card);
		info.LabelSign = Child<UILabel> ("LabelSign", card);
		info.LabelAge = Child<UILabel> ("LabelAge", card);
		info.LabelZodiac = Child<UILabel> ("LabelZodiac", card);
		info.LabelProvince = Child<UILabel> ("LabelProvince", card);
		info.LabelCity = Child<UILabel> ("LabelCity", card);
		// HeadPic belongs to the popup itself, not to the base tab, and carries its own Popup.
		info.HeadPic = Child<UITexture> ("HeadPic", go).gameObject;
		info.HeadPic.AddComponent<Popup> ();
		GameObject couple = info.PanelInfo [1];
		info.CoupleName = Child<UILabel> ("CoupleName", couple);
		info.LabelCoupleName = Child<UILabel> ("LabelCoupleName", couple);
		info.Love = Child<UISlider> ("Love", couple);
		info.LoveValue = Child<UILabel> ("LoveValue", couple);
		info.LabelSignCouple = Child<UILabel> ("LabelSignCouple", couple);
		info.SpriteVIPCouple = Child<UISlicedSprite> ("SpriteVIPCouple", couple);
		info.SpriteVIPNewCouple = Child<UISlicedSprite> ("SpriteVIPNewCouple", couple);
		info.UCVIPCouple = Child<UISprite> ("UCVIPCouple", couple).gameObject;
		info.RingPic = Child<UISprite> ("RingPic", couple);
		GameObject rank = info.PanelInfo [3];
		info.LabelConsume = Child<UILabel> ("LabelConsume", rank);
		info.LabelLevel = Child<UILabel> ("LabelLevel", rank);
		info.LabelCharm = Child<UILabel> ("LabelCharm", rank);
		info.LabelCouple = Child<UILabel> ("LabelCouple", rank);
		info.LabelSkill = Child<UILabel> ("LabelSkill", rank);
		GameObject social = info.PanelInfo [4];
		info.VoiceSignLabel = Child<UILabel> ("VoiceSignLabel", social);
		info.VoiceImage = Child ("VoiceImage", social);
		info.VoiceRecordBtn = Button ("VoiceRecordBtn", social, "按住录音");
		// UIForwardEvents with onPress passes the button's press and release to the popup, so
		// PlayerInfo gets OnPress for the hold-to-record button rather than a click.
		UIForwardEvents press = info.VoiceRecordBtn.AddComponent<UIForwardEvents> ();
		press.target = go;
		press.onPress = true;
		info.ButtonDownVoice = Button ("ButtonDownVoice", social, "播放");
		info.PlayerDistance = Child<UILabel> ("PlayerDistance", social);
		info.LabelSocialProvince = Child<UILabel> ("LabelSocialProvince", social);
		info.LabelSocialCity = Child<UILabel> ("LabelSocialCity", social);
		info.LabelSocialZodiac = Child<UILabel> ("LabelSocialZodiac", social);
		info.LabelStarFashion = Child<UILabel> ("LabelStarFashion", social);
		info.LabelStarFashionNext = Child<UILabel> ("LabelStarFashionNext", social);
		info.PlayerSignBG = Child ("PlayerSignBG", social);
		info.PlayerVoiceBG = Child ("PlayerVoiceBG", social);
		info.PlayerVoiceTip = Child ("PlayerVoiceTip", social);
		info.PlayerPhotoPanel = Child ("PlayerPhotoPanel", social);
		// Eight slots, Photo0 to Photo7, and index ties slot i to entry i of SocialInfoManager.
		// The BoxCollider lets the slot take clicks, and the UILabel is the label AlbumSlot.Update
		// writes to.
		for (int i = 0; i < 8; i++) {
			AlbumSlot slot = Child<AlbumSlot> ("Photo" + i, info.PlayerPhotoPanel);
			slot.index = i;
			slot.receiver = info;
			slot.gameObject.AddComponent<BoxCollider> ();
			slot.gameObject.AddComponent<UILabel> ();
			// ButtonDel sends OnDel to its own slot, which sets the selection before asking
			// PlayerInfo to delete.
			MessageButton ("ButtonDel", slot.gameObject, slot.gameObject, "OnDel");
		}
		info.PlayerPhotoTip = Child ("PlayerPhotoTip", social);
		info.PlayerHead = Child<BoxCollider> ("PlayerHead", social).gameObject;
		info.recording = Child<UIPanelAlpha> ("Recording", go);
		// Alpha 0 hides the recording panel while leaving it active; the AudioSource goes on the
		// same object.
		info.recording.alpha = 0f;
		info.recording.gameObject.AddComponent<AudioSource> ();
		info.loudness = Child<UIPanel> ("Loudness", info.recording.gameObject);
		info.PanelFullPhoto = Child ("PanelFullPhoto", go);
		info.FullPhotoTexture = Child<UITexture> ("FullPhotoTexture", info.PanelFullPhoto).gameObject;
		info.PanelFullPhoto.SetActive (false);
		info.player = Child<UIAvatarShow> ("player", go).gameObject;
		// Dancer adds PlayerControl to the holder and returns that same holder, so player and
		// playerControl refer to one object, as do player2 and playerControl2.
		info.playerControl = Dancer (info.player);
		info.player2 = Child<UIAvatarShow> ("player2", go).gameObject;
		info.playerControl2 = Dancer (info.player2);
		info.PlayerInfoPlayerCharm = Child ("PlayerInfoPlayerCharm", go);
		// ButtonCharm's UIButtonActivate targets the charm panel created just above.
		Button ("ButtonCharm", go, "魅力").AddComponent<UIButtonActivate> ().target = info.PlayerInfoPlayerCharm;
		info.addFriend = Button ("addFriend", go, "加为好友");
		info.delFriend = Button ("delFriend", go, "删除好友");
		info.sendFlower = Button ("sendFlower", go, "送花");
		info.teaseFriend = Button ("teaseFriend", go, "调戏");
		info.privateChat = Button ("privateChat", go, "密语");
		info.ButtonPlayerInfo = Button ("ButtonPlayerInfo", go, "详细");
		info.LocalOpenButton = Button ("LocalOpenButton", go, "打开");
		info.LocalCloseButton = Button ("LocalCloseButton", go, "关闭");
		// LocalGoButton is a bare collider with a Background sprite, not a result of the Button
		// helper.
		info.LocalGoButton = Child<BoxCollider> ("LocalGoButton", go).gameObject;
		Child<UISlicedSprite> ("Background", info.LocalGoButton);
		info.localLabel = Child<UILabel> ("localLabel", go);
		info.ButtonClose = Child<PopupClose> ("ButtonClose", go);
		info.PanelGuideCharm = Child ("PanelGuideCharm", go);
		info.PanelGuideCharm.SetActive (false);
		info.PanelThree = Child ("PanelThree", go);
		// receiver is set right after PickerRows is added. The panel is then hidden, and each
		// later OnEnable rebuilds the picker rows from PlayerInfoManger.
		info.PanelThree.AddComponent<PickerRows> ().receiver = info;
		info.PanelThree.SetActive (false);
		info.PanelEdit = Child ("PanelEdit", go);
		info.ModifyEdit = Child<UIInput> ("ModifyEdit", info.PanelEdit);
		info.ModifyEditState = info.ModifyEdit.gameObject.AddComponent<UIInputValidator> ();
		info.PanelEdit.SetActive (false);
		ClientBehaviour replies = go.AddComponent<ClientBehaviour> ();
		// Each reply's number is its request's SubMSG value plus one, under its group's header,
		// and the handler is named by string on info.
		Bind (replies, (int)MSG.MSG_SOCIAL, (int)SubMSG.MSG_SOCIAL_USERDETAIL_REQ + 1, info, "MSG_XG_USERDETAIL_ACK");
		Bind (replies, (int)MSG.MSG_SOCIAL, (int)SubMSG.MSG_FRIENDADD_REQ + 1, info, "MSG_XG_FRIENDADD_ACK");
		Bind (replies, (int)MSG.MSG_SOCIAL, (int)SubMSG.MSG_FRIENDDEL_REQ + 1, info, "MSG_XG_FRIENDDEL_ACK");
		Bind (replies, (int)MSG.MSG_SOCIAL, (int)SubMSG.MSG_SEND_FLOWER_REQ + 1, info, "MSG_XG_SEND_FLOWER_ACK");
		Bind (replies, (int)MSG.MSG_SERVER, (int)SubMSG.MSG_CHANNELSEL_REQ + 1, info, "MSG_GW_CHANNELSEL_ACK");
		Bind (replies, (int)MSG.MSG_FAMILY, (int)SubMSG.MSG_FAMILY_BASE_INFO_REQ + 1, info, "MSG_FAMILY_BASE_INFO_ACK");
		// Each row pairs a SubMSG request name with the name of the handler on info that takes its
		// reply.
		string[,] others = {
			{ "MSG_OTHER_BASE_USER_SOCIAL_INFO_REQ", "MSG_OTHER_BASE_USER_SOCIAL_INFO_ACK" },
			{ "MSG_OTHER_DELETE_PHOTO_REQ", "MSG_OTHER_BASE_DELETE_PHOTO_ACK" },
			{ "MSG_OTHER_ADD_PHOTO_REQ", "MSG_OTHER_ADD_PHOTO_ACK" },
			{ "MSG_OTHER_ADD_USER_PHOTO_REQ", "MSG_OTHER_UPDATE_SOCIAL_PHOTO_ACK" },
			{ "MSG_OTHER_VOICE_SIGN_REQ", "MSG_OTHER_VOICE_SIGN_ACK" },
			{ "MSG_OTHER_UPLOAD_PHOTO_FINISH_REQ", "MSG_OTHER_UPLOAD_PHOTO_FINISH_ACK" },
			{ "MSG_XG_DELETE_PHOTO_REQ", "XG_DELETE_PHOTO_ACK" },
			{ "MSG_TEASE_REQ", "XG_TEASE_ACK" },
			{ "MSG_FRIEND_APPLY_REFUSE_REQ", "XG_FRIEND_APPLY_REFUSE_ACK" },
			{ "MSG_FAMILY_APPLY_ALL_DEL_REQ", "XG_FRIEND_APPLY_ALL_DEL_ACK" },
			{ "MSG_USER_SET_CITY_REQ", "XG_USER_SET_CITY_ACK" },
			{ "MSG_USER_SET_ZODIAC_REQ", "XG_USER_SET_ZODIAC_ACK" },
			{ "MSG_USER_SET_AGE_REQ", "XG_USER_SET_AGE_ACK" },
			{ "MSG_USER_SET_SIGN_REQ", "XG_USER_SET_SIGN_ACK" },
		};
		for (int i = 0; i < others.GetLength (0); i++) {
			// Enum.Parse turns the request name into its SubMSG value, and adding one gives the
			// reply number. For the row MSG_USER_SET_AGE_REQ, SubMSG.MSG_USER_SET_AGE_REQ + 1 is
			// bound to XG_USER_SET_AGE_ACK. A name that is not a SubMSG member makes Enum.Parse
			// throw ArgumentException while the profile is being built.
			Bind (replies, (int)MSG.MSG_OTHER, (int)System.Enum.Parse (typeof(SubMSG), others [i, 0]) + 1, info, others [i, 1]);
		}
		return go;
	}

	/// <summary>The charm view: the charm title label.</summary>
	static GameObject BuildPlayerCharm ()
	{
		GameObject view = new GameObject ("PlayerCharm");
		view.AddComponent<PlayerCharm> ().LabelTitle = Child<UILabel> ("LabelTitle", view);
		return view;
	}

	/// <summary>
	/// Adds PlayerControl with the male and female dancer prefabs to an existing holder and returns
	/// that holder.
	/// </summary>
	static GameObject Dancer (GameObject holder)
	{
		PlayerControl control = holder.AddComponent<PlayerControl> ();
		control.malePrefab = (GameObject)Resources.Load ("Data/Prefabs/DancerMale", typeof(GameObject));
		control.femalePrefab = (GameObject)Resources.Load ("Data/Prefabs/DancerFemale", typeof(GameObject));
		return holder;
	}

	/// <summary>
	/// The list view: the rows of PlayerInformationManagerNew's players, each with its NickName and
	/// the add and refuse buttons (Buttons/ButtonAdd, Buttons/ButtonDel) that send themselves to
	/// PlayerInfo; the list replies fill it.
	/// </summary>
	static GameObject BuildFriendRows (GameObject parent, PlayerInfo info)
	{
		FriendRows rows = Child<FriendRows> ("PanelListView", parent);
		// receiver must be set before any list reply arrives, since each row's buttons target its
		// GameObject.
		rows.receiver = info;
		ClientBehaviour replies = rows.gameObject.AddComponent<ClientBehaviour> ();
		// The friend apply list and the friend list both land in OnList, so the rows show
		// whichever of the two replies came last.
		Bind (replies, (int)MSG.MSG_OTHER, (int)SubMSG.MSG_FRIEND_APPLY_LIST_REQ + 1, rows, "OnList");
		Bind (replies, (int)MSG.MSG_SOCIAL, (int)SubMSG.MSG_FRIENDLIST_REQ + 1, rows, "OnList");
		return rows.gameObject;
	}

	/// <summary>A button: a click sends the button to the target's handler.</summary>
	static void MessageButton (string name, GameObject parent, GameObject target, string handler)
	{
		// UIButtonMessage passes the button's own GameObject to the handler, so a handler can tell
		// which row or slot was pressed.
		UIButtonMessage button = Child<UIButtonMessage> (name, parent);
		button.target = target;
		button.functionName = handler;
	}

	/// <summary>The list view's grid (the editor's list widget).</summary>
	class FriendRows : EventBehaviour
	{
		public PlayerInfo receiver;

		/// <summary>
		/// Stores the reply in PlayerInformationManagerNew first, then rebuilds every row from its
		/// players list; an empty list leaves no rows.
		/// </summary>
		void OnList (Message msg)
		{
			Singleton<PlayerInformationManagerNew>.instance.Read (msg);
			// The list copy lets rows be destroyed during the loop. GetComponentsInChildren(true)
			// also returns inactive objects and this object itself, and the parent test keeps only
			// direct children. DestroyImmediate brings childCount to zero at once, so the new rows
			// below are named Row0, Row1 and so on.
			foreach (Transform row in new List<Transform> (GetComponentsInChildren<Transform> (true))) {
				if (row.parent == transform) {
					DestroyImmediate (row.gameObject);
				}
			}
			foreach (PlayerInformationManagerNew.PlayerInformation player in Singleton<PlayerInformationManagerNew>.instance.players) {
				GameObject row = Child ("Row" + transform.childCount, gameObject);
				Child<UILabel> ("NickName", row).text = player.nickname;
				GameObject buttons = Child ("Buttons", row);
				MessageButton ("ButtonAdd", buttons, receiver.gameObject, "OnFriendAdd");
				MessageButton ("ButtonDel", buttons, receiver.gameObject, "OnFriendDel");
			}
		}
	}

	/// <summary>
	/// An album slot of the social card, showing its photo's name: a click selects it and adds a
	/// photo (or shows its photo full-screen); its ButtonDel selects it and deletes its photo.
	/// </summary>
	class AlbumSlot : MonoBehaviour
	{
		public int index;
		public PlayerInfo receiver;

		void Update ()
		{
			// Runs every frame and shows the photo name of entry index, or an empty string when
			// that name is null.
			GetComponent<UILabel> ().text = Singleton<SocialInfoManager>.instance [index].showPhotoURl ?? "";
		}

		void OnClick ()
		{
			// selectedItem is set first because addPhoto takes no arguments, so the selection is
			// how PlayerInfo learns which slot was clicked.
			Singleton<SocialInfoManager>.instance.selectedItem = index;
			receiver.addPhoto ();
		}

		void OnDel ()
		{
			// Same order as OnClick: select the slot, then call delPhoto.
			Singleton<SocialInfoManager>.instance.selectedItem = index;
			receiver.delPhoto ();
		}
	}

	/// <summary>
	/// The picker's grid: on opening, one row per entry of PlayerInfoManger's list (Row0, Row1...,
	/// each with its Label and a Button that PlayerInfo's OnPanelThreeSelect reads the row from).
	/// </summary>
	class PickerRows : MonoBehaviour
	{
		public PlayerInfo receiver;

		void OnEnable ()
		{
			// Runs on each enable, so the rows are rebuilt every time the picker is shown; old
			// direct children are destroyed first, as in FriendRows.OnList.
			foreach (Transform row in new List<Transform> (GetComponentsInChildren<Transform> (true))) {
				if (row.parent == transform) {
					DestroyImmediate (row.gameObject);
				}
			}
			PlayerInfoManger list = Singleton<PlayerInfoManger>.instance;
			// Makes one row per entry up to nDesCount, so a count of 0 leaves the picker empty.
			// Row i shows list[i], and its button sends itself to OnPanelThreeSelect.
			for (int i = 0; i < list.nDesCount; i++) {
				GameObject row = Child ("Row" + i, gameObject);
				Child<UILabel> ("Label", row).text = list [i];
				MessageButton ("Button", row, receiver.gameObject, "OnPanelThreeSelect");
			}
		}
	}
}
