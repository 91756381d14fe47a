/*
 * Covers the player info panel. Enter logs in, opens the lobby, clicks ButtonMyInfo and keeps the
 * PlayerInfo component in the static info field. Show reopens the panel for another nick, or for
 * the own record when given "", and waits for the name label. Click finds a list row by its first
 * label and clicks a button under it. The tests send the panel's handlers and check labels,
 * prompts and the server's Account records that those handlers change.
 */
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

	/// <summary>
	/// Shorthand for GameRun.Until.
	/// </summary>
	static void Until (System.Func<bool> condition, string what)
	{
		GameRun.Until (condition, what);
	}

	/// <summary>
	/// Logs in, opens the lobby and there the own profile with ButtonMyInfo (in Person mode, which
	/// no screen of the fragment opens, on the list view).
	/// </summary>
	static void Enter (Account me, PlayerInformationManager.PlayerType mode = PlayerInformationManager.PlayerType.TargetName, int guide = 0)
	{
		GameRun.LogIn (me);
		Preload.PreloadScene ("StateLobby");
		Until (() => Application.loadedLevelName == "StateLobby", "the lobby");
		Host.Frame ();
		// The guide state is set before the click, so the panel opens with it.
		ModelLocator.getInstance.guideState = guide;
		GameObject.Find ("ButtonMyInfo").SendMessage ("OnClick");
		// Set after the click, while the wait for the own detail is still to come.
		u.byStatePlayerInfo = (byte)mode;
		info = GameRun.Find<PlayerInfo> ("PlayerInfo");
		Until (() => info.UserName.text == me.nick, "own detail");
	}

	static void Prompted (string text)
	{
		Until (() => GameRun.Prompts ().Contains (text), "the prompt " + text);
	}

	/// <summary>Clicks the button of the list's or the picker's row showing text.</summary>
	static void Click (string text, string button)
	{
		// Re-evaluated on every poll, since rows appear only after the list loads. A row counts
		// only when it is active and its first child label shows the text.
		System.Func<GameObject> row = () => Host.SceneObjects.FirstOrDefault (go => go.name.StartsWith ("Row") && go.activeInHierarchy && go.GetComponentInChildren<UILabel> ().text == text);
		Until (() => row () != null, "the row " + text);
		row ().transform.Find (button).SendMessage ("OnClick");
	}

	static void Show (string nick)
	{
		// Cleared so the wait below cannot pass on the name already shown.
		info.UserName.text = "";
		info.SendMessage ("OpenPlayerInfo", nick);
		// An empty nick opens the own record, whose label then shows UserName.
		Until (() => info.UserName.text == (nick == "" ? u.UserName : nick), "the detail of " + nick);
	}

	[Fact]
	public void OwnProfileShowsTheDetailAndAMarriedPlayersBothDancers ()
	{
		Account me = GameRun.Player ("me"), bride = GameRun.Player ("bride"), groom = GameRun.Player ("groom");
		me.exp = 150;
		me.level = 2;
		// The bride and groom are married to each other but never log in; their dancers come from
		// the server's records.
		bride.couple = groom;
		groom.couple = bride;
		bride.coupleState = groom.coupleState = 2;
		Enter (me);
		// The own record shows a single dancer, named after the nick with "back" appended.
		Until (() => info.player.transform.childCount == 1, "own dancer");
		GameObject.Find ("ButtonCharm").SendMessage ("OnClick");
		Assert.True (info.PlayerInfoPlayerCharm.activeSelf);
		Assert.Equal (new[] { "Lv.2", "50 / 200", "No.1", Text (PLAYER_INFO_USERDETAIL_ACK_TIP1), "新手频道", me.nick + "back" },
			new[] { info.Lv.text, info.ExpProgress.text, info.LabelLevel.text, info.LabelCharm.text, info.localLabel.text, info.player.transform.GetChild (0).name });

		info.SendMessage ("OpenPlayerInfo", bride.nick);
		// A married player's detail loads a second dancer into player2 and shows the partner's
		// nick.
		Until (() => info.player2.transform.childCount == 1 && info.UserName.text == bride.nick, "both dancers");
		Assert.Equal (groom.nick, info.LabelCoupleName.text);
		Show ("");
		// The own record, being single, must clear the couple label left from the bride.
		Assert.Equal ("", info.LabelCoupleName.text);
		// An unknown nick prompts and closes the panel.
		info.SendMessage ("OpenPlayerInfo", "nobody");
		Prompted (Text (LANGUUAGE_KEY_272));
		Assert.False (info.gameObject.activeSelf);
		info.UserName.text = "";
		// Clicking again reopens the panel on the own record, not on the last nick looked up.
		GameObject.Find ("ButtonMyInfo").SendMessage ("OnClick"); // opened again, on the own record
		Until (() => info.UserName.text == me.nick, "own detail again");
	}

	[Fact]
	public void FriendsAreAddedDeletedAndApplicationsAnswered ()
	{
		Account me = GameRun.Player ("me"), fan = GameRun.Player ("fan"), fan2 = GameRun.Player ("fan2");
		Enter (me);
		Show (fan.nick);
		// Adding a friend puts my nick in the other player's applies list and switches the add
		// button to delete.
		info.SendMessage ("AddFriend");
		Prompted (Text (LANGUUAGE_KEY_286) + fan.nick + Text (LANGUUAGE_KEY_287));
		Assert.True (info.delFriend.activeSelf && !info.addFriend.activeSelf && fan.applies.Contains (me.nick));
		info.SendMessage ("DelFriend");
		Prompted (Text (LANGUUAGE_KEY_295) + fan.nick + Text (LANGUUAGE_KEY_296));
		Assert.True (info.addFriend.activeSelf);

		// Two applications now wait on my record and are shown in the list in FriendAdd mode.
		me.applies.AddRange (new[] { fan.nick, fan2.nick });
		PlayerInformationManagerNew list = Singleton<PlayerInformationManagerNew>.instance;
		list.playerType = PlayerInformationManagerNew.PlayerType.FriendAdd;
		list.OnXGFriendAddReq ();
		// Accepting one makes the applicant a friend and removes its row.
		Click (fan.nick, "Buttons/ButtonAdd");
		Until (() => me.friends.Contains (fan.nick) && list.players.Count == 1, "the application accepted");
		// Refusing the other prompts and empties both the list and my applies.
		Click (fan2.nick, "Buttons/ButtonDel");
		Prompted (Text (PLAYER_INFO_FRIEND_APPLY_REFUSE_ACK_TIP1));
		Until (() => list.players.Count == 0 && me.applies.Count == 0, "the application refused");
		me.applies.Add (fan2.nick);
		// Refusing all must send exactly one request, counted once by the server, and leave no
		// applications.
		GameObject.Find ("ButtonAllDel").SendMessage ("OnClick");
		Until (() => GameRun.server.Count (2016) == 1 && me.applies.Count == 0, "all refused");
	}

	[Fact]
	public void OwnProvinceCityZodiacAgeAndSignAreSetAndKept ()
	{
		Account me = GameRun.Player ("me");
		Enter (me);
		info.SendMessage ("OpenPanelThree0");
		Click ("广东", "Button");
		// Picking a province resets the city to "保密" and closes the picker.
		Until (() => info.LabelProvince.text == "广东" && info.LabelCity.text == "保密" && !info.PanelThree.activeSelf, "the province");
		info.SendMessage ("OpenPanelThree1");
		// The city picker then holds 22 entries for this province.
		Assert.Equal (22, Singleton<PlayerInfoManger>.instance.nDesCount);
		Click ("深圳", "Button");
		Until (() => info.LabelCity.text == "深圳", "the city");
		info.SendMessage ("OpenPanelThree2");
		Click ("双鱼座", "Button");
		Until (() => info.LabelZodiac.text == "双鱼座", "the zodiac");

		info.SendMessage ("OpenPanelEditAge");
		// Non-digits are dropped and only two digits are kept, so "1x89" becomes "18".
		GameRun.Type ("ModifyEdit", "1x89");
		info.SendMessage ("ClosePanelEdit");
		Until (() => info.LabelAge.text == "18", "the age, digits and two of them");
		info.SendMessage ("OpenPanelEditSige");
		GameRun.Type ("ModifyEdit", new string ('舞', 42));
		// The edit box keeps at most 39 characters, so 42 are cut.
		Assert.Equal (39, info.ModifyEdit.text.Length);
		// The first two entries are refused with prompts, colour markup first, and only the last
		// is saved as the sign.
		foreach (string refused in new[] { "[ff0000]红", "a*b", "好好跳舞" }) {
			GameRun.Type ("ModifyEdit", refused);
			info.SendMessage ("ClosePanelEdit");
		}
		Prompted (Text (SIGN_COLOR_ERROR));
		Prompted (Text (PLAYER_INFO_CLOSE_PANEL_EDIT_TIP));
		Until (() => info.LabelSign.text == "好好跳舞", "the sign");

		// The labels are cleared and the own record reloaded, so the asserts read values kept on
		// the server.
		info.LabelZodiac.text = info.LabelSign.text = "";
		Show ("");
		Assert.Equal (new[] { "广东", "深圳", "双鱼座", "18", "好好跳舞" }, new[] { info.LabelProvince.text, info.LabelCity.text, info.LabelZodiac.text, info.LabelAge.text, info.LabelSign.text });
	}

	[Fact]
	public void TabsAndViewsSwitchAndTheFamilyTabCachesTheFamily ()
	{
		Account me = GameRun.Player ("me"), other = GameRun.Player ("other");
		me.family = 7;
		other.headTime = "2";
		// Person mode starts on the list view instead of the detail.
		Enter (me, PlayerInformationManager.PlayerType.Person);
		Assert.True (info.PanelListView.activeSelf && !info.PanelPlayerInfo.activeSelf);
		// The third tab is the family tab, and selecting it loads family 7 into the manager's
		// cache.
		info.PanelInfoCheckList [2].isChecked = true;
		Until (() => Singleton<FamilyInformationManager>.instance._familyInformations.ContainsKey (7), "the family");
		Assert.Equal (new[] { false, false, true, false, false }, info.PanelInfo.Select (p => p.activeSelf));
		info.PanelInfoCheckList [1].isChecked = true;
		info.PanelInfoCheckList [3].isChecked = true;
		info.PanelInfoCheckList [0].isChecked = true;
		// Each tab shows its own panel and hides the others.
		Assert.Equal (new[] { true, false, false, false, false }, info.PanelInfo.Select (p => p.activeSelf));
		// On the own record, opening the list view only prompts.
		info.SendMessage ("OpenPanelListView");
		Prompted (Text (PLAYER_INFO_OPEN_PANEL_LIST_VIEW_TIP));

		Show (other.nick);
		info.PanelInfoCheckList [2].isChecked = true;
		// On the other player's record the family tab prompts.
		Prompted (Text (PLAYER_INFO_FAMILY_BASE_INFO_ACK_TIP));
		UITexture head = info.HeadPic.GetComponent<UITexture> ();
		Until (() => head.mainTexture != null && head.mainTexture.name == other.charID + "_2", "the player's head picture");
		Texture shown = head.mainTexture;
		info.SendMessage ("OpenPanelListView");
		Assert.True (info.PanelPlayerInfo.activeSelf && !info.PanelListView.activeSelf);
		// Going back to the detail loads the head picture again as a new texture with the same
		// name.
		Until (() => head.mainTexture != shown, "the head picture again");
		Assert.Equal (other.charID + "_2", head.mainTexture.name);
		info.SendMessage ("ClosePlayerInfoDlg");
		Assert.True (info.PanelListView.activeSelf && !info.PanelPlayerInfo.activeSelf);
		info.SendMessage ("OpenPanelListViewDirectly");
		// With the state reset to 0, closing hides the whole panel instead of returning to the
		// list.
		u.byStatePlayerInfo = 0;
		info.SendMessage ("ClosePlayerInfoDlg");
		Assert.False (info.gameObject.activeSelf);
	}

	[Fact]
	public void FlowersAndTeasingPromptWhatTheyGave ()
	{
		Account me = GameRun.Player ("me"), other = GameRun.Player ("other");
		Enter (me);
		Show (other.nick);
		Assert.True (info.sendFlower.activeSelf && info.teaseFriend.activeSelf && info.privateChat.activeSelf);
		// A flower adds 10 experience to me and 10 charm to the receiver.
		int exp = u.Experience;
		info.SendMessage ("SendFlower");
		Prompted (Text (PLAYER_INFO_XG_SEND_FLOWER_ACK_TIP) + "10");
		Assert.True (u.Experience == exp + 10 && other.charm == 10);
		// With no flowers left, sending one only prompts.
		me.flowers = 0;
		info.SendMessage ("SendFlower");
		Prompted (Text (LANGUUAGE_KEY_282) + "玫瑰花" + Text (LANGUUAGE_KEY_283));
		int gold = u.GCash;
		// The first tease gains 10 gold, shown on the gold label; the second is refused.
		info.SendMessage ("OnTeaseReq");
		Prompted (string.Format (Text (TEASE_SUC_0), 10));
		Assert.Equal ((gold + 10).ToString (), info.LabelGlod.text);
		info.SendMessage ("OnTeaseReq");
		Prompted (Text (TEASE_ERR_3));
	}

	[Fact]
	public void JumpingToAPlayersChannelLoadsTheLobbyThere ()
	{
		Account me = GameRun.Player ("me"), other = GameRun.Player ("other");
		Enter (me);
		Show (other.nick);
		info.SendMessage ("OnChannelSel");
		// With the other player on my channel, jumping only prompts.
		Prompted (Text (PLAYER_INFO_CHANNEL_SEL_TIP));
		// A reply pushed from the server gives its own prompt.
		GameRun.Session ().Send (600, 7, 3);
		Prompted (Text (LANGUUAGE_KEY_172));
		// Once the other player is on channel 2, jumping moves me there with one request and
		// reloads the lobby. That destroys the panel, so info compares equal to null.
		other.channel = 2;
		Show (other.nick);
		info.SendMessage ("OnChannelSel");
		Until (() => me.channel == 2 && GameRun.server.Count (610) == 1 && info == null, "the lobby again");
		Until (() => Application.loadedLevelName == "StateLobby" && u.wChannelID == 2, "the lobby's record of the new channel");
		GameObject.Find ("ButtonMyInfo").SendMessage ("OnClick");
		// The lobby is a new instance, so the panel is looked up again.
		info = GameRun.Find<PlayerInfo> ("PlayerInfo");
		Until (() => info.UserName.text == me.nick, "own detail");
		Show (other.nick);
		info.SendMessage ("OnChannelSel");
		Prompted (Text (PLAYER_INFO_CHANNEL_SEL_TIP)); // already there
	}

	[Fact]
	public void PrivateChatOpensForThePlayerAndTheCharmGuideIsMarked ()
	{
		Account me = GameRun.Player ("me"), other = GameRun.Player ("other");
		// Bit 10 of the guide state opens the charm guide, and showing it sets bit 11 on the
		// server record.
		Enter (me, guide: 1 << 10);
		Until (() => info.PanelGuideCharm.activeSelf && (me.guide & 1 << 11) != 0, "the charm guide");
		Show (other.nick);
		info.SendMessage ("OpenPrivateChatDlg");
		// Opening a private chat closes the panel and puts the nick in the chat dialog's target.
		Assert.False (info.gameObject.activeSelf);
		Assert.Equal (other.nick, GameRun.Find<RoomChatDlg> ("PanelChat").LabelTarget.text);
	}

	[Fact]
	public void SocialCardShowsDistanceVoiceAndAlbumAndTakesPhotosAndTheVoiceSign ()
	{
		Account me = GameRun.Player ("me"), other = GameRun.Player ("other");
		// Two points 0.1 degree of longitude apart at latitude 31.2 are about 9.5 km apart, the
		// distance the card must show.
		other.latitude = 31.2f;
		other.longitude = 121.5f;
		other.voiceLength = 3;
		other.photos.Add ("a.txt");
		other.worn.Add (new[] { 10201, 0 });
		// The album thumbnail is served under the photo's name with "_s" added.
		GameRun.server.files ["/SocialDir/" + other.userId + "/Album/a_s.txt"] = new Texture2D (64, 64).EncodeToPNG ();
		Enter (me);
		Host.location = new LocationInfo { latitude = 31.2f, longitude = 121.6f };
		// Points social requests at the test server's HTTP port.
		Singleton<Config>.instance.socialUrl = "http://127.0.0.1:" + GameRun.server.httpPort;
		SocialInfoManager social = Singleton<SocialInfoManager>.instance;
		Show (other.nick);
		Until (() => info.PlayerDistance.text == "9.5km" && social [0].photoTexture != null, "the social card");
		Assert.Equal (string.Format (Text (SOCIAL_INFO_VOICE_SIGN_TIP2), 3), info.VoiceSignLabel.text);
		Assert.Equal (new[] { "1", "1" }, new[] { info.LabelStarFashion.text, info.LabelStarFashionNext.text }); // the worn item's star

		Show ("");
		// The own card shows "--" for distance.
		Until (() => info.PlayerDistance.text == "--", "own social card");
		for (int i = 0; i < 3; i++) {
			System.Threading.Thread.Sleep (i == 0 ? 0 : 1000); // a photo is named after the second it is taken
			GameObject.Find ("Photo" + i).SendMessage ("OnClick");
			Assert.True (Singleton<ClientSocket>.instance.background); // the game left for the camera
			// Each click adds one photo, and the waiting panel hides once the upload ends.
			Until (() => me.photos.Count == i + 1 && !info.PanelWaiting.activeSelf, "photo " + i);
		}
		// The third photo's thumbnail is uploaded under its "_s" name.
		Assert.True (GameRun.server.files.ContainsKey ("/SocialDir/" + me.userId + "/Album/" + me.photos [2].Replace (".txt", "_s.txt")));
		Assert.False (Singleton<ClientSocket>.instance.background); // the camera's resume ended the background the click began
		string second = me.photos [1];
		GameObject.Find ("Photo1").SendMessage ("OnClick");
		Until (() => info.FullPhotoTexture.GetComponent<UITexture> ().mainTexture != null, "the full photo");
		info.CloseFullScreenPhoto ();
		// Deleting the second photo leaves two, without it.
		info.PlayerPhotoPanel.transform.Find ("Photo1/ButtonDel").SendMessage ("OnClick");
		Until (() => me.photos.Count == 2 && !me.photos.Contains (second) && !info.PanelWaiting.activeSelf, "the second photo deleted");

		info.VoiceRecordBtn.SendMessage ("OnPress", true);
		// Holding the record button for 60 frames records a voice sign; releasing it uploads the
		// sign with a prompt.
		Host.RunFrames (60);
		info.VoiceRecordBtn.SendMessage ("OnPress", false);
		Prompted (Text (SOCIAL_INFO_VOICE_SIGN_TIP3));
		info.DownLoadPlayerVoiceSign ();
		// Downloading plays the recording, and the server record now has a voice length.
		Until (() => info.recording.audio.isPlaying && me.voiceLength > 0, "the voice sign");
		// Failure code 2 gives the photo error prompt.
		info.UploadDataFail (2);
		Prompted (Text (SOCIAL_INFO_PHOTO_ERR1));
	}
}
