/*
 * Covers new-account creation. Enter registers a unique account, adds four "friend" players of
 * alternating sex, logs in through the login screen, waits for StateNewPlayer and keeps its
 * component in the static newPlayer field. The tests then tick sex checkboxes, send the level's
 * handlers and read back both the screen and the server's Account. FromColumns checks a nickname
 * against columns of the random-name table.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class NewPlayerTests
{
	static StateNewPlayer newPlayer;

	static string Text (LanguageKey key)
	{
		return UserMgr.getInstance.languageReader [key];
	}

	/// <summary>A new account logs in and lands on the creation level; four other players exist.</summary>
	static Account Enter ()
	{
		// Players with sex 0, 1, 0, 1 give the suggestion list something to show, with both head
		// sprites.
		for (int i = 0; i < 4; i++) {
			GameRun.Player ("friend" + i).sex = (byte)(i % 2);
		}
		Account account;
		// The server object is locked while registering.
		lock (GameRun.server) {
			// Six hex characters of a new Guid keep each registered name distinct across tests
			// that share the server.
			account = GameRun.server.Register ("new" + Guid.NewGuid ().ToString ("N").Substring (0, 6), "123456");
		}
		GameRun.Start ("StateLogin");
		Host.Frame ();
		GameRun.Type ("UserNameLogin", account.name);
		GameRun.Type ("PasswordLogin", account.password);
		StateLogin.instance.SendMessage ("LoginOK");
		GameRun.Until (() => Application.loadedLevelName == "StateNewPlayer" && GameObject.Find ("StateNewPlayer") != null, "the creation level");
		// A few frames let the level finish its setup before its fields are read.
		Host.RunFrames (3);
		newPlayer = GameObject.Find ("StateNewPlayer").GetComponent<StateNewPlayer> ();
		return account;
	}

	static bool FromColumns (string name, params int[] columns)
	{
		// True only for a four-character name in which every character appears in one of the given
		// columns of some row. The tests check columns 1, 2, 3 for the default choice and 1, 2, 4
		// once female is chosen.
		return name.Length == 4 && name.All (c => TaskMgr.getInstance._discreteRandName.Values.Any (row => columns.Any (col => row [col] == c.ToString ())));
	}

	[Fact]
	public void RandomNicknameFollowsTheSexPattern ()
	{
		Enter ();
		Assert.True (FromColumns (newPlayer.NickName.text, 1, 2, 3), newPlayer.NickName.text);
		// Ticking the second checkbox selects female, and RandPlayerName then draws a name that
		// must fit columns 1, 2, 4.
		newPlayer.ChooseUser [1].GetComponent<UICheckbox> ().isChecked = true;
		newPlayer.RandPlayerName ();
		Assert.True (FromColumns (newPlayer.NickName.text, 1, 2, 4), newPlayer.NickName.text);
	}

	[Fact]
	public void ChoosingFemaleSwapsTheDancerAndCreatesHer ()
	{
		Account account = Enter ();
		Assert.True (newPlayer.EftMale.activeSelf);
		newPlayer.ChooseUser [1].GetComponent<UICheckbox> ().isChecked = true;
		// The checkboxes work as a pair: ticking one unticks the other.
		Assert.False (newPlayer.ChooseUser [0].GetComponent<UICheckbox> ().isChecked);
		Assert.True (newPlayer.EftFemale.activeSelf && !newPlayer.EftMale.activeSelf);
		// The chosen dancer moves forward to z -1.2, while the other is pushed back to -10.
		Assert.Equal (-1.2f, newPlayer.playerFemale.transform.localPosition.z);
		Assert.Equal (-10f, newPlayer.playerMale.transform.localPosition.z);
		Assert.True (newPlayer.MaleObject.activeSelf && !newPlayer.FemaleObject.activeSelf);

		// With an empty nickname, creation still succeeds with a random female name, as the check
		// on account.nick shows.
		newPlayer.NickName.text = "";
		newPlayer.SendMessage ("NextStep");
		GameRun.Until (() => Application.loadedLevelName == "NewDancer" && UserMgr.getInstance.UserName == account.nick, "NewDancer's own record");
		// The server record moves to step 2, with sex 0 and dancer type 1.
		Assert.Equal (2, (int)account.newPlayerStep);
		Assert.True (FromColumns (account.nick, 1, 2, 4), account.nick);
		Assert.Equal (new[] { 0, 1 }, new[] { (int)account.sex, account.dancerType });
		// Logging in again reloads the record, so GetAvatarPart reflects the created character.
		GameRun.LogIn (account);
		Assert.Equal (new[] { 100069, 100029, 100663, 100664, 100072 }, UserMgr.getInstance.GetAvatarPart ().Take (5)); // her base outfit
	}

	[Fact]
	public void CreationRefusalsPromptOrReturnToLogin ()
	{
		Enter ();
		// A nick already used by another player must be refused with one prompt.
		newPlayer.NickName.text = GameRun.Player ("taken").nick;
		newPlayer.SendMessage ("NextStep");
		GameRun.Until (() => GameRun.Prompts ().Length > 0, "the taken-name prompt");
		Assert.Equal (new[] { Text (LanguageKey.STATE_NEW_PLAYER_CHAR_CREAT_ACK_TIP2) }, GameRun.Prompts ());

		// A reply pushed from the server opens a notice whose OK leads back to the login level.
		GameRun.Session ().Send (600, 5, 9);
		GameRun.Until (() => NoticeDlg.instance.actived, "the notice");
		Assert.Equal (Text (LanguageKey.LANGUUAGE_KEY_205), NoticeDlg.instance.text.text);
		NoticeDlg.instance.SendMessage ("OnOK");
		GameRun.Until (() => Application.loadedLevelName == "StateLogin", "the login level");
	}

	[Fact]
	public void SuggestedPlayersAreAddedOnce ()
	{
		Enter ();
		// Waits until the last of the four labels is filled.
		GameRun.Until (() => newPlayer.PlayerName [3].text != null && newPlayer.PlayerName [3].text != "", "the suggestions");
		string[] names = newPlayer.PlayerName.Select (l => l.text).ToArray ();
		Assert.True (names.All (n => n.StartsWith ("friend")), string.Join (",", names));
		// Each suggestion's head sprite follows that player's sex on the server.
		Assert.Equal (names.Select (n => GameRun.server.Find (n).sex == 0 ? "head_woman" : "head_man"), newPlayer.PlayerPic.Select (p => p.spriteName));

		GameObject button = GameObject.Find ("ButtonAddFriends");
		newPlayer.SendMessage ("AddFriends", button);
		// The button is disabled at once, before the replies arrive.
		Assert.False (button.GetComponent<UIButton> ().isEnabled);
		GameRun.Until (() => GameRun.Session ().account.friends.Count == 4 && GameRun.Prompts ().Length > 0, "the friends");
		// A brief wait lets any late prompt show before the exact list is compared.
		Host.Wait (0.3f);
		Assert.Equal (new[] { Text (LanguageKey.STATE_NEW_PLAYER_GW_FRIENDADD_ACK_TIP1) }, GameRun.Prompts ());
		newPlayer.SendMessage ("AddFriends", button);
		// Adding the same players again is refused.
		GameRun.Until (() => GameRun.Prompts ().Contains (Text (LanguageKey.STATE_NEW_PLAYER_GW_FRIENDADD_ACK_TIP3)), "the refusal");
	}

	[Fact]
	public void PreviewDancersIdleAndTheMusicRestarts ()
	{
		Enter ();
		GameObject male = newPlayer.playerMale.GetComponent<PlayerControl> ().player;
		GameObject female = newPlayer.playerFemale.GetComponent<PlayerControl> ().player;
		Assert.Equal ("1", male.name);
		Assert.Equal ("2", female.name);
		Assert.Equal (100655, male.transform.Find ("Coat").GetComponent<AttachmentField> ().itemCode);
		Assert.Equal (100663, female.transform.Find ("Coat").GetComponent<AttachmentField> ().itemCode);
		GameObject shown = newPlayer.playerMale.GetComponent<UIAvatarShow> ().avatar;
		// The male holder's shown avatar must be the very object of its player; on failure the
		// message gives the object's name and parent.
		Assert.True (shown == male, shown == null ? "null" : shown.name + " under " + shown.transform.parent);
		Assert.StartsWith ("man_daiji_0", male.animation.clip.name);
		Assert.StartsWith ("woman_daiji_0", female.animation.clip.name);

		AudioSource music = GameObject.FindGameObjectWithTag ("BGMusic").GetComponent<AudioSource> ();
		// After being stopped, the music must be playing and looping again within one frame.
		music.Stop ();
		Host.Frame ();
		Assert.True (music.isPlaying && music.loop);
		Assert.Equal ("2", music.clip.name);
	}

	[Fact]
	public void OlderCreationScreen ()
	{
		GameRun.Start ("StateLogin");
		Host.Frame ();
		StateLogin.instance.SendMessage ("StartTryPlay");
		GameRun.Until (() => Application.loadedLevelName == "StatePlayer" && GameObject.Find ("StatePlayer") != null, "the try-play level");
		GameRun.Session ().account.device = "created"; // later try plays get a new guest
		StatePlayer player = GameObject.Find ("StatePlayer").GetComponent<StatePlayer> ();
		// Selecting a character opens the nickname panel.
		player.SendMessage ("SelectPlayer", GameObject.Find ("Player3"));
		Assert.True (player.PanelNickName.activeSelf);
		player.SendMessage ("ClosePanelNickName");
		Assert.False (player.PanelNickName.activeSelf);

		player.NickName.text = GameRun.Player ("taken").nick;
		player.SendMessage ("CharCreateReq");
		// The waiting panel shows while the request is out and is hidden once the prompt arrives.
		Assert.True (player.PanelWaiting.activeSelf);
		GameRun.Until (() => GameRun.Prompts ().Length > 0, "the taken-name prompt");
		Assert.Equal (new[] { Text (LanguageKey.LANGUUAGE_KEY_199) }, GameRun.Prompts ());
		Assert.False (player.PanelWaiting.activeSelf);

		// The two Chinese characters are masked with one asterisk each, so the created nick is
		// "ab**".
		player.NickName.text = "ab傻瓜";
		player.SendMessage ("CharCreateReq");
		GameRun.Until (() => Application.loadedLevelName == "StateLobbySel", "the lobby");
		Host.Frame ();
		Assert.True (NoticeDlg.instance != null); // the notice a lost connection shows
		// The account is found by its device mark and nick prefix, since the nick was masked.
		Account account = GameRun.server.accounts.Find (a => a.device == "created" && a.nick != null && a.nick.StartsWith ("ab"));
		Assert.Equal (new[] { "ab**", "1", "3" }, new[] { account.nick, account.sex.ToString (), account.dancerType.ToString () });

		// Loading StatePlayer again and going to login must return to the login level.
		Host.LoadLevel ("StatePlayer");
		Host.Frame ();
		GameObject.Find ("StatePlayer").SendMessage ("GoToLogin");
		GameRun.Until (() => Application.loadedLevelName == "StateLogin", "the login level");
	}
}
