using System.Linq;
using static Global.LanguageKey;
using UnityEngine;
using Xunit;

public class ProfileTests
{
	static PlayerInfo info;

	static UserMgr u {
		get { return UserMgr.getInstance; }
	}

	static string Text (Global.LanguageKey key)
	{
		return u.languageReader [key];
	}

	/// <summary>Logs in, opens the lobby as the game does and opens the profile panel in a mode.</summary>
	static void Enter (Account me, PlayerInformationManager.PlayerType mode = 0, int guide = 0)
	{
		GameRun.Start ("StateLogin");
		Host.Frame ();
		GameRun.Type ("UserNameLogin", me.name);
		GameRun.Type ("PasswordLogin", me.password);
		StateLogin.instance.SendMessage ("LoginOK");
		Level ("StateCommunityHall");
		u.UserName = me.nick;
		u.UserIndex = me.charID;
		u.StrHeadTime = me.headTime;
		u.wPlanetID = u.wChannelID = 1;
		Preload.PreloadScene ("StateLobby");
		Level ("StateLobby");
		Host.Frame ();
		u.byStatePlayerInfo = (byte)mode;
		ModelLocator.getInstance.guideState = guide;
		GameObject.Find ("ButtonMyInfo").SendMessage ("OnClick");
		info = GameRun.Find<PlayerInfo> ("PlayerInfo");
	}

	static void Level (string name)
	{
		GameRun.Until (() => Application.loadedLevelName == name, name);
	}

	static string Label (string name)
	{
		return Host.SceneObjects.First (go => go.name == name && go.GetComponent<UILabel> () != null).GetComponent<UILabel> ().text;
	}

	static void Prompted (string text)
	{
		GameRun.Until (() => GameRun.Prompts ().Contains (text), "the prompt " + text);
	}

	static GameObject Row (string text)
	{
		return Host.SceneObjects.First (go => go.name == "Row" && go.activeInHierarchy && go.GetComponentInChildren<UILabel> ().text == text);
	}

	/// <summary>Clicks the button of a list row or of a picker row.</summary>
	static void Click (string text, string button)
	{
		GameRun.Until (() => Host.SceneObjects.Any (go => go.name == "Row" && go.activeInHierarchy && go.GetComponentInChildren<UILabel> ().text == text), "the row " + text);
		Row (text).transform.Find (button).SendMessage ("OnClick");
	}

	static void Show (string nick)
	{
		info.UserName.text = "";
		info.SendMessage ("OpenPlayerInfo", nick);
		GameRun.Until (() => info.UserName.text == (nick == "" ? u.UserName : nick), "the detail of " + nick);
	}

	[Fact]
	public void OwnProfileShowsTheDetailAndAnotherMarriedPlayersShowsBothDancers ()
	{
		Account me = GameRun.Player ("me"), bride = GameRun.Player ("bride"), groom = GameRun.Player ("groom");
		me.sign = "你好";
		me.province = "广东";
		me.exp = 150;
		me.level = 2;
		bride.couple = groom;
		groom.couple = bride;
		bride.coupleState = groom.coupleState = 2;
		Enter (me, PlayerInformationManager.PlayerType.TargetName);
		GameRun.Until (() => info.UserName.text == me.nick, "own detail");
		Assert.Equal ("Lv.2", info.Lv.text);
		Assert.Equal ("50 / 200", info.ExpProgress.text);
		Assert.Equal ("你好", info.LabelSign.text);
		Assert.Equal ("广东", info.LabelProvince.text);
		Assert.Equal ("No.1", info.LabelLevel.text);
		Assert.Equal (Text (PLAYER_INFO_USERDETAIL_ACK_TIP1), info.LabelCharm.text);
		Assert.Equal ("vip0", info.SpriteVIP.spriteName);
		GameRun.Until (() => info.player.transform.childCount == 1, "own dancer");
		Assert.Equal (me.nick + "back", info.player.transform.GetChild (0).name);

		info.SendMessage ("OpenPlayerInfo", bride.nick);
		GameRun.Until (() => info.player2.transform.childCount == 1 && info.UserName.text == bride.nick, "both dancers");
		Assert.Equal (groom.nick, info.LabelCoupleName.text);
		Show ("");
		Assert.Equal ("", info.LabelCoupleName.text);

		info.SendMessage ("OpenPlayerInfo", "nobody");
		Prompted (Text (LANGUUAGE_KEY_272));
		Assert.False (info.gameObject.activeSelf);
	}

	[Fact]
	public void PersonModeOpensOnTheListWithTheOwnDetailAndClosesBackToIt ()
	{
		Account me = GameRun.Player ("me");
		Enter (me, PlayerInformationManager.PlayerType.Person);
		GameRun.Until (() => info.UserName.text == me.nick, "own detail");
		Assert.True (info.PanelListView.activeSelf);
		info.SendMessage ("OpenPanelListViewDirectly");
		Assert.True (info.PanelPlayerInfo.activeSelf);
		info.SendMessage ("ClosePlayerInfoDlg");
		Assert.True (info.PanelListView.activeSelf && !info.PanelPlayerInfo.activeSelf);
		info.SendMessage ("OpenPanelListView");
		Prompted (Text (PLAYER_INFO_OPEN_PANEL_LIST_VIEW_TIP));
		u.byStatePlayerInfo = 0;
		info.SendMessage ("ClosePlayerInfoDlg");
		Assert.False (info.gameObject.activeSelf);
	}

	[Fact]
	public void FriendsAreAddedDeletedAndApplicationsAnswered ()
	{
		Account me = GameRun.Player ("me"), fan = GameRun.Player ("fan"), fan2 = GameRun.Player ("fan2");
		Enter (me);
		Show (fan.nick);
		info.SendMessage ("AddFriend");
		Prompted (Text (LANGUUAGE_KEY_286) + fan.nick + Text (LANGUUAGE_KEY_287));
		Assert.True (info.delFriend.activeSelf && !info.addFriend.activeSelf);
		Assert.Contains (me.nick, fan.applies);
		info.SendMessage ("DelFriend");
		Prompted (Text (LANGUUAGE_KEY_295) + fan.nick + Text (LANGUUAGE_KEY_296));
		Assert.True (info.addFriend.activeSelf);

		me.applies.AddRange (new[] { fan.nick, fan2.nick });
		PlayerInformationManagerNew list = Singleton<PlayerInformationManagerNew>.instance;
		list.playerType = PlayerInformationManagerNew.PlayerType.FriendAdd;
		list.OnXGFriendAddReq ();
		Click (fan.nick, "Buttons/ButtonAdd");
		GameRun.Until (() => me.friends.Contains (fan.nick) && list.players.Count == 1, "the application accepted");
		Click (fan2.nick, "Buttons/ButtonDel");
		Prompted (Text (PLAYER_INFO_FRIEND_APPLY_REFUSE_ACK_TIP1));
		GameRun.Until (() => list.players.Count == 0 && me.applies.Count == 0, "the application refused");
		me.applies.Add (fan2.nick);
		GameObject.Find ("ButtonAllDel").SendMessage ("OnClick");
		GameRun.Until (() => GameRun.server.Count (2016) == 1 && me.applies.Count == 0, "all refused");
	}

	[Fact]
	public void OwnProvinceCityZodiacAgeAndSignAreSetAndKept ()
	{
		Account me = GameRun.Player ("me");
		Enter (me, PlayerInformationManager.PlayerType.TargetName);
		GameRun.Until (() => info.UserName.text == me.nick, "own detail");
		info.SendMessage ("OpenPanelThree0");
		Assert.Equal (32, Singleton<PlayerInfoManger>.instance.nDesCount);
		Click ("广东", "Button");
		GameRun.Until (() => info.LabelProvince.text == "广东" && !info.PanelThree.activeSelf, "the province");
		Assert.Equal ("保密", info.LabelCity.text);
		info.SendMessage ("OpenPanelThree1");
		Assert.Equal (22, Singleton<PlayerInfoManger>.instance.nDesCount);
		Click ("深圳", "Button");
		GameRun.Until (() => info.LabelCity.text == "深圳", "the city");
		info.SendMessage ("OpenPanelThree2");
		Click ("双鱼座", "Button");
		GameRun.Until (() => info.LabelZodiac.text == "双鱼座", "the zodiac");

		info.SendMessage ("OpenPanelEditAge");
		Assert.True (info.ModifyEdit.maxChars == 2 && info.ModifyEditState.logic == UIInputValidator.Validation.Integer);
		info.ModifyEdit.text = "18";
		info.SendMessage ("ClosePanelEdit");
		GameRun.Until (() => info.LabelAge.text == "18", "the age");
		info.SendMessage ("OpenPanelEditSige");
		Assert.Equal (39, info.ModifyEdit.maxChars);
		info.ModifyEdit.text = "[ff0000]红";
		info.SendMessage ("ClosePanelEdit");
		Prompted (Text (SIGN_COLOR_ERROR));
		info.ModifyEdit.text = "a*b";
		info.SendMessage ("ClosePanelEdit");
		Prompted (Text (PLAYER_INFO_CLOSE_PANEL_EDIT_TIP));
		info.ModifyEdit.text = "好好跳舞";
		info.SendMessage ("ClosePanelEdit");
		GameRun.Until (() => info.LabelSign.text == "好好跳舞", "the sign");

		info.LabelZodiac.text = info.LabelSign.text = "";
		Show ("");
		Assert.Equal (new[] { "广东", "深圳", "双鱼座", "18", "好好跳舞" }, new[] { info.LabelProvince.text, info.LabelCity.text, info.LabelZodiac.text, info.LabelAge.text, info.LabelSign.text });
	}

	[Fact]
	public void TabsSwitchPanelsAndTheFamilyTabCachesTheFamily ()
	{
		Account me = GameRun.Player ("me"), other = GameRun.Player ("other");
		me.family = 7;
		me.headTime = "1";
		other.headTime = "2";
		Enter (me);
		Show (me.nick);
		info.PanelInfoCheckList [2].isChecked = true;
		GameRun.Until (() => Singleton<FamilyInformationManager>.instance._familyInformations.ContainsKey (7), "the family");
		Assert.Equal (me.nick, Singleton<FamilyInformationManager>.instance._familyInformations [7].leader);
		Assert.Equal (new[] { false, false, true, false, false }, info.PanelInfo.Select (p => p.activeSelf));
		info.PanelInfoCheckList [1].isChecked = true;
		Assert.True (info.PanelInfo [1].activeSelf && !info.PanelInfo [2].activeSelf);
		info.PanelInfoCheckList [3].isChecked = true;
		info.PanelInfoCheckList [0].isChecked = true;
		Assert.True (info.PanelInfo [0].activeSelf && !info.PanelInfo [3].activeSelf);

		Show (other.nick);
		info.PanelInfoCheckList [2].isChecked = true;
		Prompted (Text (PLAYER_INFO_FAMILY_BASE_INFO_ACK_TIP));
		info.SendMessage ("OpenPanelPlayerInfo");
		Assert.True (info.PanelListView.activeSelf && !info.PanelPlayerInfo.activeSelf);
		UITexture head = info.HeadPic.GetComponent<UITexture> ();
		GameRun.Until (() => head.mainTexture != null && head.mainTexture.name == other.charID + "_2", "the player's head picture");
		Texture shown = head.mainTexture;
		info.SendMessage ("OpenPanelListView");
		Assert.True (info.PanelPlayerInfo.activeSelf);
		GameRun.Until (() => head.mainTexture != shown, "the head picture again");
		Assert.Equal (other.charID + "_2", head.mainTexture.name);
	}

	[Fact]
	public void FlowersAndTeasingPromptWhatTheyGave ()
	{
		Account me = GameRun.Player ("me"), other = GameRun.Player ("other");
		Enter (me);
		Show (other.nick);
		Assert.True (info.sendFlower.activeSelf && info.teaseFriend.activeSelf && info.privateChat.activeSelf);
		int exp = u.Experience;
		info.SendMessage ("SendFlower");
		Prompted (Text (PLAYER_INFO_XG_SEND_FLOWER_ACK_TIP) + "10");
		Assert.True (u.Experience == exp + 10 && other.charm == 10);
		me.flowers = 0;
		info.SendMessage ("SendFlower");
		Prompted (Text (LANGUUAGE_KEY_282) + "玫瑰花" + Text (LANGUUAGE_KEY_283));
		int gold = u.GCash;
		info.SendMessage ("OnTeaseReq");
		Prompted (string.Format (Text (TEASE_SUC_0), 10));
		Assert.Equal ((gold + 10).ToString (), info.LabelGlod.text);
		info.SendMessage ("OnTeaseReq");
		Prompted (Text (TEASE_ERR_3));
	}

	[Fact]
	public void JumpingToTheChannelOfAPlayerLoadsTheLobbyThere ()
	{
		Account me = GameRun.Player ("me"), other = GameRun.Player ("other");
		Enter (me);
		Show (other.nick);
		Assert.Equal ("新手频道", info.localLabel.text);
		info.SendMessage ("OnChannelSel");
		Prompted (Text (PLAYER_INFO_CHANNEL_SEL_TIP));
		GameRun.Session ().Send (600, 7, 3);
		Prompted (Text (LANGUUAGE_KEY_172));
		other.channel = 2;
		Show (other.nick);
		info.SendMessage ("OnChannelSel");
		GameRun.Until (() => me.channel == 2 && GameRun.server.Count (610) == 1 && info == null, "the lobby again");
		Level ("StateLobby");
	}

	[Fact]
	public void PrivateChatOpensForThePlayerAndTheCharmGuideShowsOnce ()
	{
		Account me = GameRun.Player ("me"), other = GameRun.Player ("other");
		Enter (me, 0, 1 << 10);
		GameRun.Until (() => info.PanelGuideCharm.activeSelf && (me.guide & 1 << 11) != 0, "the charm guide");
		Show (other.nick);
		info.SendMessage ("OpenPrivateChatDlg");
		Assert.False (info.gameObject.activeSelf);
		Assert.Equal (other.nick, GameRun.Find<RoomChatDlg> ("PanelChat").LabelTarget.text);
	}

	[Fact]
	public void SocialCardShowsDistanceVoiceAndAlbumAndTakesPhotosAndTheVoiceSign ()
	{
		Account me = GameRun.Player ("me"), other = GameRun.Player ("other");
		other.latitude = 31.2f;
		other.longitude = 121.5f;
		other.voiceLength = 3;
		other.photos.Add ("a.txt");
		GameRun.server.files ["/SocialDir/" + other.userId + "/Album/a_s.txt"] = new Texture2D (64, 64).EncodeToPNG ();
		Enter (me);
		Host.location = new LocationInfo { latitude = 31.2f, longitude = 121.6f };
		Singleton<Config>.instance.socialUrl = "http://127.0.0.1:" + GameRun.server.httpPort;
		SocialInfoManager social = Singleton<SocialInfoManager>.instance;
		Show (other.nick);
		GameRun.Until (() => info.PlayerDistance.text == "9.5km" && social [0].photoTexture != null, "the social card");
		Assert.Equal (string.Format (Text (SOCIAL_INFO_VOICE_SIGN_TIP2), 3), info.VoiceSignLabel.text);

		Show ("");
		GameRun.Until (() => info.PlayerDistance.text == "--", "own social card");
		social.selectedItem = 0;
		info.addPhoto ();
		Prompted (Text (SOCIAL_INFO_PHOTO_TIP1));
		string photo = me.photos.Single ();
		Assert.True (GameRun.server.files.ContainsKey ("/SocialDir/" + me.userId + "/Album/" + photo.Replace (".txt", "_s.txt")));
		info.addPhoto ();
		GameRun.Until (() => info.FullPhotoTexture.GetComponent<UITexture> ().mainTexture != null, "the full photo");
		info.CloseFullScreenPhoto ();
		info.delPhoto ();
		GameRun.Until (() => me.photos.Count == 0 && GameRun.server.Count (2004) == 1 && !info.PanelWaiting.activeSelf, "the photo deleted");

		info.OnPress (true);
		Host.RunFrames (60);
		info.OnPress (false);
		Prompted (Text (SOCIAL_INFO_VOICE_SIGN_TIP3));
		Assert.True (me.voiceLength > 0);
		info.DownLoadPlayerVoiceSign ();
		GameRun.Until (() => info.recording.audio.isPlaying, "the voice sign");
		info.UploadDataFail (2);
		Prompted (Text (SOCIAL_INFO_PHOTO_ERR1));
	}
}
