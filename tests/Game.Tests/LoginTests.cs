/*
 * Drives the login level against GameRun's test servers. Enter starts a fresh game at StateLogin,
 * can write UserInfo.txt before the first frame so the level reads it as the saved account, and
 * keeps the level's instance in the static login field. LogIn types a name and password and sends
 * LoginOK. The tests then wait with GameRun.Until for a prompt, the notice dialog or a level
 * change, and compare texts through the language table.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LoginTests
{
	/// <summary>
	/// Shared across tests and reset by Enter. This works only because GameRun turns off parallel
	/// test runs for the assembly.
	/// </summary>
	static StateLogin login;

	static string Text (LanguageKey key)
	{
		return UserMgr.getInstance.languageReader [key];
	}

	static void Enter (params string[] savedAccount)
	{
		GameRun.Start ("StateLogin");
		if (savedAccount.Length > 0) {
			// Written after Start creates the fresh persistent folder but before the first frame,
			// when the level reads the saved account.
			File.WriteAllLines (Application.persistentDataPath + "/UserInfo.txt", savedAccount);
		}
		Host.Frame ();
		login = StateLogin.instance;
	}

	static void LogIn (string name, string password)
	{
		// GameRun.Type clears the input and then sends OnInput, so earlier text never mixes with
		// the new text.
		GameRun.Type ("UserNameLogin", name);
		GameRun.Type ("PasswordLogin", password);
		login.SendMessage ("LoginOK");
	}

	[Fact]
	public void RegisterRefusesShortFieldsThenRegistersAndLogsIn ()
	{
		Enter ();
		login.SendMessage ("Regist");
		Host.Wait (0.3f);
		// Regist shows the login panel only after a short delay, hence the wait.
		Assert.True (login.PanelLogin.activeSelf);
		GameRun.Type ("UserName", "abc");
		login.SendMessage ("RegisterOK");
		GameRun.Type ("UserName", "abcd");
		GameRun.Type ("Password", "123");
		login.SendMessage ("RegisterOK");
		// The too-short name and the too-short password each leave their own prompt, and both are
		// still showing.
		Assert.Equal (new[] { Text (LanguageKey.STATE_LOGIN_REGISTER_OK_TIP1), Text (LanguageKey.STATE_LOGIN_REGISTER_OK_TIP2) }, GameRun.Prompts ());

		// A random suffix keeps the name new on the server, which is shared by every test.
		string name = "new" + Guid.NewGuid ().ToString ("N").Substring (0, 6);
		GameRun.Type ("UserName", name);
		GameRun.Type ("Password", "secret1");
		login.SendMessage ("RegisterOK");
		GameRun.Until (() => Array.Exists (GameRun.Prompts (), p => p.StartsWith (Text (LanguageKey.LANGUUAGE_KEY_188))), "the new account's prompt");
		Assert.Contains (Text (LanguageKey.LANGUUAGE_KEY_188) + "1_" + name + " secret1", GameRun.Prompts ());
		// Registered names get the "1_" prefix, and the saved file holds the name and the password
		// on separate lines.
		Assert.Equal (new[] { "1_" + name, "secret1" }, File.ReadAllLines (Application.persistentDataPath + "/UserInfo.txt"));
		GameRun.Until (() => Application.loadedLevelName == "StateNewPlayer", "the character creation level");

		Enter ();
		GameRun.Type ("UserName", name);
		GameRun.Type ("Password", "secret1");
		login.SendMessage ("RegisterOK");
		GameRun.Until (() => GameRun.Prompts ().Length > 0, "the refusal");
		// Registering the same name again is refused with its own prompt.
		Assert.Equal (new[] { Text (LanguageKey.LANGUUAGE_KEY_189) }, GameRun.Prompts ());
	}

	[Fact]
	public void LoginRefusalsAndTheFullServer ()
	{
		Account player = GameRun.Player ("p");
		Enter ();
		LogIn ("", "");
		// Empty fields are refused at once, without a round trip to the server.
		Assert.Equal (new[] { Text (LanguageKey.STATE_LOGIN_LOGIN_OK_TIP) }, GameRun.Prompts ());

		LogIn (player.name, "wrong!");
		GameRun.Until (() => Array.IndexOf (GameRun.Prompts (), Text (LanguageKey.LANGUUAGE_KEY_177)) >= 0, "the wrong password prompt");
		// After the wrong password the client reconnects, and the next login needs that
		// connection.
		GameRun.Until (() => Singleton<ClientSocket>.instance.IsConnected (), "the reconnection");

		GameRun.server.full = true;
		// Counting the second server's login messages beforehand lets the check see only new ones.
		int logins = GameRun.server2.Count (602);
		LogIn (player.name, player.password);
		GameRun.Until (() => NoticeDlg.instance.actived, "the full server's notice");
		Assert.Equal (string.Format (Text (LanguageKey.STATE_LOGIN_LOGIN_ACK_TIP1), "测试二服"), login.NoticeText.text);
		NoticeDlg.instance.SendMessage ("OnOK");
		// Confirming the notice moves the login to the second server, and Msg.port switches to
		// that server.
		GameRun.Until (() => GameRun.server2.Count (602) > logins, "the login on the second server");
		Assert.Equal (GameRun.server2.port, Msg.port);
	}

	[Fact]
	public void AccountWithCharacterEntersTheHallAfterChannelSelect ()
	{
		Account player = GameRun.Player ("hall");
		Enter ();
		// Only channel-select messages sent after this count are attributed to this login.
		int entered = GameRun.server.Count (5064);
		LogIn (player.name, player.password);
		GameRun.Until (() => Application.loadedLevelName == "StateCommunityHall", "the community hall");
		Assert.True (GameRun.server.Count (5064) > entered);
		// A successful login remembers the server id in MyPatch.txt.
		Assert.Equal ("1", File.ReadAllText (Application.persistentDataPath + "/MyPatch.txt"));
	}

	[Fact]
	public void ChannelSelectErrorsPromptOrNotify ()
	{
		Enter ();
		login.SendMessage ("ConnectNet");
		GameObject.Find ("NetControl").SendMessage ("ConnectNet");
		GameRun.Until (() => GameRun.Session () != null, "the connection");
		GameServer.Session session = GameRun.Session ();
		// The server answers channel select with code 2, which the client shows as a prompt; codes
		// 4 and 7 open the notice dialog instead.
		session.Send (600, 7, 2);
		GameRun.Until (() => GameRun.Prompts ().Length == 1, "the prompt");
		Assert.Equal (Text (LanguageKey.LANGUUAGE_KEY_184), GameRun.Prompts () [0]);
		session.Send (600, 7, 4);
		GameRun.Until (() => NoticeDlg.instance.actived, "the notice");
		Assert.Equal (Text (LanguageKey.STATE_LOGIN_GW_CHANNELSEL_ACK_TIP1), login.NoticeText.text);
		NoticeDlg.instance.SendMessage ("OnCancel");
		session.Send (600, 7, 7);
		GameRun.Until (() => NoticeDlg.instance.actived, "the ban notice");
		Assert.Equal (Text (LanguageKey.STATE_LOGIN_GW_CHANNELSEL_ACK_TIP3), login.NoticeText.text);
		// The ban notice offers no cancel button and sets the login panel as its temporary panel.
		Assert.False (NoticeDlg.instance.ButtonCancel.activeSelf);
		Assert.Equal (login.gameObject, NoticeDlg.instance.TempPanel);
	}

	[Fact]
	public void MaintenanceShowsTheBillboardThenUpdates ()
	{
		Enter ();
		// Set after Enter, because every Start turns maintenance off.
		GameRun.server.maintenance = true;
		LogIn ("anyone", "123456");
		GameRun.Until (() => NoticeDlg.instance.actived, "the billboard");
		Assert.Equal (GameRun.server.billboard, login.NoticeText.text);
		NoticeDlg.instance.SendMessage ("OnOK");
		GameRun.Until (() => Application.loadedLevelName == "StateUpdate", "the update level");
	}

	[Fact]
	public void StartGameUsesTheSavedAccount ()
	{
		Enter ();
		login.SendMessage ("StartGame");
		// With no saved account, StartGame opens the account panel instead of logging in.
		Assert.True (login.PanelChange.activeSelf);

		Account player = GameRun.Player ("saved");
		Enter (player.userId, player.password);
		login.SendMessage ("StartGame");
		GameRun.Until (() => Application.loadedLevelName == "StateCommunityHall", "the saved account's login");

		Enter ();
		// Once the platform reports itself signed in, StartGame only prompts, prefixing "Local" to
		// the tip.
		Singleton<Platform>.instance.state = Platform.State.Logined;
		login.SendMessage ("StartGame");
		Assert.Equal (new[] { "Local" + Text (LanguageKey.STATE_LOGIN_START_GAME_TIP) }, GameRun.Prompts ());
	}

	[Fact]
	public void ChangeAccountAndThePanels ()
	{
		Enter ();
		File.WriteAllLines (Application.persistentDataPath + "/UserInfo.txt", new[] { "1_someone", "654321" });
		// The file is written after the level has already read it, so it is read again before
		// ChangePlayer fills the inputs.
		UserMgr.getInstance.ReadUserInfo ();
		login.SendMessage ("ChangePlayer");
		Assert.Equal ("1_someone", login.UserNameLogin.text);
		Assert.Equal ("654321", login.PasswordLogin.text);
		Assert.True (login.PanelChange.activeSelf);
		login.SendMessage ("Regist");
		Assert.False (login.PanelChange.activeSelf);
		// Panel switches finish within 0.25 seconds.
		Host.Wait (0.25f);
		Assert.True (login.PanelLogin.activeSelf);
		login.SendMessage ("Login");
		Host.Wait (0.25f);
		Assert.True (login.PanelChange.activeSelf && !login.PanelLogin.activeSelf);
		login.SendMessage ("ClosePanelChange");
		Assert.False (login.PanelChange.activeSelf);
		login.PanelLogin.SetActive (true);
		login.SendMessage ("ClosePanelLogin");
		Assert.False (login.PanelLogin.activeSelf);
	}

	[Fact]
	public void ServerListAndTheRememberedServer ()
	{
		Enter ();
		// With nothing remembered, the first entry of the server list is chosen.
		Assert.Equal ("测试服", login.web.text);
		Assert.Equal (GameRun.server.port, Msg.port);
		Assert.Equal ("127.0.0.1", Msg.address);

		File.WriteAllText (Application.persistentDataPath + "/MyPatch.txt", "2");
		Host.LoadLevel ("StateLogin");
		Host.RunFrames (2);
		Assert.Equal ("测试二服", StateLogin.instance.web.text);
		Assert.Equal (GameRun.server2.port, Msg.port);

		File.WriteAllText (Application.persistentDataPath + "/MyPatch.txt", "9");
		Host.LoadLevel ("StateLogin");
		Host.RunFrames (2);
		Assert.Equal ("测试服", StateLogin.instance.web.text);
		// An id that is not in the list falls back to the first server and deletes the remembered
		// file.
		Assert.False (File.Exists (Application.persistentDataPath + "/MyPatch.txt"));

		StateLogin.instance.SendMessage ("OpenPatchDlg");
		Host.Frame ();
		Assert.Equal ("测试二服", GameObject.Find ("Patch1").GetComponent<UILabel> ().text);
		GameObject.Find ("Patch1").SendMessage ("OnClick");
		// Clicking an entry switches the name, port and id together and closes the list.
		Assert.Equal (new object[] { "测试二服", GameRun.server2.port, 2, false }, new object[] { StateLogin.instance.web.text, Msg.port, Msg.serverID, StateLogin.instance.PanelPatchList.activeSelf });

		File.Delete (Application.persistentDataPath + "/patchlist"); // the game's own list, and the server remembered
		File.WriteAllText (Application.persistentDataPath + "/MyPatch.txt", "2");
		Host.LoadLevel ("StateLogin");
		Host.RunFrames (2);
		Assert.Equal ("本地二服", StateLogin.instance.web.text);
		Assert.Equal (2, Msg.serverID);
	}

	[Fact]
	public void ThePlatformsSignInLogsANewUserInToCreationThenToTheHall ()
	{
		// A fresh platform name gives a user that is new to the server on the first run.
		string platform = "UC" + Guid.NewGuid ().ToString ("N").Substring (0, 6);
		for (int run = 0; run < 2; run++) {
			GameRun.Start ("StateLogin");
			Singleton<Platform>.instance.platform.platformName = Host.signIn = platform;
			Host.Frame ();
			login = StateLogin.instance;
			Assert.False (login.BtnChange.activeSelf);
			string token = Singleton<Platform>.instance.platform.token;
			Singleton<Platform>.instance.platform.logoff ();
			Assert.NotEqual (token, Singleton<Platform>.instance.platform.token); // signed in again
			login.SendMessage ("StartGame");
			// The first run goes to character creation; setting a nick on the server's account
			// between runs sends the second run to the hall.
			GameRun.Until (() => Application.loadedLevelName == (run == 0 ? "StateNewPlayer" : "StateCommunityHall"), "the level after the sign-in");
			GameRun.server.Find (platform + "_" + SystemInfo.deviceUniqueIdentifier).nick = platform;
		}
	}

	[Fact]
	public void ClosedServerShowsTheServerNotice ()
	{
		Enter ();
		// No test server listens on port 9, so the login fails and the server notice appears.
		Msg.port = 9;
		LogIn ("anyone", "123456");
		GameRun.Until (() => NoticeDlg.instance.actived, "the server notice");
		Assert.Equal (UserMgr.getInstance.serverNotice, login.NoticeText.text);
		NoticeDlg.instance.SendMessage ("OnOK");
		Host.Frame ();
		// Confirming the notice clears both the close-tip flag and the dialog.
		Assert.False (login.isServerCloseTip || NoticeDlg.instance.actived);
	}

	[Fact]
	public void TheHallKeepsTheOwnRecordAndALostConnectionReturnsToLogin ()
	{
		Account me = GameRun.Player ("hall"), bride = GameRun.Player ("bride");
		me.couple = bride;
		me.coupleState = 1;
		me.level = 3;
		me.worn.Add (new[] { 100006, 2 });
		GameRun.LogIn (me);
		UserMgr u = UserMgr.getInstance;
		// The hall's record must match the account set up above, with the coupled partner's nick
		// and the level set to 3.
		Assert.Equal (new object[] { me.charID, (byte)1, (ushort)3, 10000, 1000, (byte)1, bride.nick, (byte)1, (byte)3, (ushort)1 },
			new object[] { u.UserIndex, u.Gender, u.Level, u.GCash, u.MCash, u.byCoupleState, u.strCoupleNick, u.byRoomCost, u.byCoupleFreeState, u.wChannelID });
		Assert.Equal (new[] { 10001, 10101, 100006, 0, 0 }, u.GetAvatarPart ().Take (5)); // a whole coat leaves no pants
		Singleton<ClientSocket>.instance.SendMessage (150, 1);
		Assert.Empty (Singleton<ClientSocket>.instance.requestList); // the alive answer shows no waiting panel
		// Closing the server's side of the connection is enough to raise the disconnect notice.
		GameRun.Session ().client.Close ();
		GameRun.Until (() => NoticeDlg.instance != null && NoticeDlg.instance.actived, "the disconnect notice");
		Assert.Equal ("sorry，网络连接已断开，请重新连接吧", NoticeDlg.instance.text.text);
		NoticeDlg.instance.SendMessage ("OnOK");
		GameRun.Until (() => Application.loadedLevelName == "StateLogin", "the login level");
	}

	[Fact]
	public void TryPlayAndTheTeachingGarden ()
	{
		Enter ();
		login.SendMessage ("StartTryPlay");
		GameRun.Until (() => Application.loadedLevelName == "StatePlayer", "the try-play level");

		Enter ();
		login.SendMessage ("GoToStateTeach");
		// Without a saved account, the teaching garden first asks for a login.
		GameRun.Until (() => login.PanelChange.activeSelf, "the login panel");

		Account player = GameRun.Player ("garden");
		Enter (player.name, player.password);
		login.SendMessage ("GoToStateTeach");
		GameRun.Until (() => Application.loadedLevelName == "StateGarden", "the garden");
	}

	[Fact]
	public void VersionLabelAndBackgroundMusic ()
	{
		Enter ();
		Assert.Equal ("游戏版本:v2.5", GameObject.Find ("UI Root (2D)/Camera/Anchor - TopLeft/PanelBase/ProgramLabel").GetComponent<UILabel> ().text);
		AudioSource music = GameObject.FindGameObjectWithTag ("BGMusic").GetComponent<AudioSource> ();
		Assert.StartsWith ("bgm_", music.clip.name);
		// A clip of length 0 is accepted when it does not play.
		Assert.True (music.isPlaying || music.clip.length == 0);
		Preload.PreloadScene (State.StateCommunityHall);
		GameRun.Until (() => Application.loadedLevelName == "StateCommunityHall", "the hall");
		// The same music source survives the move to the hall instead of being replaced.
		Assert.Equal (music, GameObject.FindGameObjectWithTag ("BGMusic").GetComponent<AudioSource> ());
	}
}
