/*
 * Drives the marriage level against the test server. Each test builds two accounts with Couple and
 * logs one in with Enter. It then calls the level's handlers by SendMessage and waits with
 * GameRun.Until for prompts, panels, scene loads or changes to the Account fields the server
 * updates. ToMarry sets the static marry field each time the level is entered, so a test that
 * leaves the level must come back through ThroughTheHall or Enter before it uses marry again.
 */
using System.Linq;
using static Global.LanguageKey;
using UnityEngine;
using Xunit;

public class MarriageTests
{
	/// <summary>
	/// Assigned only by ToMarry; after any scene change it points at a destroyed level until
	/// ToMarry runs again.
	/// </summary>
	static StateMarry marry;

	static UserMgr u {
		get { return UserMgr.getInstance; }
	}

	static string Text (Global.LanguageKey key)
	{
		return u.languageReader [key];
	}

	/// <summary>A woman and a man; with a state above 0 a couple of value 200, ring 3.</summary>
	static Account[] Couple (byte state)
	{
		// Only the bride's sex is set here. The headTime values appear in the expected head
		// picture names, which the tests build as charID plus "_" plus headTime.
		Account a = GameRun.Player ("bride"), b = GameRun.Player ("groom");
		a.sex = 0;
		a.headTime = "1";
		b.headTime = "2";
		b.outfit = new[] { 10002, 10101, 10202, 10301, 0 };
		// State 0 leaves both accounts single and unlinked. The tests expect PanelMyMarry for
		// state 1 and PanelDouble for state 2.
		if (state > 0) {
			a.couple = b;
			b.couple = a;
			// Both sides get the same state, value and ring level, so the logged-in account sees
			// the same couple whichever one it is.
			a.coupleState = b.coupleState = state;
			a.coupleValue = b.coupleValue = 200;
			a.ringLevel = b.ringLevel = 3;
		}
		return new[] { a, b };
	}

	/// <summary>Logs in (the hall takes the server's record), opens the marriage level.</summary>
	static void Enter (Account me)
	{
		GameRun.LogIn (me);
		ToMarry ();
	}

	/// <summary>Back through the hall, which reads the couple state, to the marriage level.</summary>
	static void ThroughTheHall (byte state)
	{
		Preload.PreloadScene ("StateCommunityHall");
		Level ("StateCommunityHall");
		// Waiting on byCoupleState makes sure the hall has taken the server's new state before the
		// marriage level reads it; opening the level earlier would show the old panel.
		GameRun.Until (() => u.byCoupleState == state, "the couple state " + state);
		ToMarry ();
	}

	static void ToMarry ()
	{
		Preload.PreloadScene ("StateMarry");
		Level ("StateMarry");
		// One frame lets the newly loaded level's scripts run before the component is looked up
		// and its panels are asserted.
		Host.Frame ();
		marry = GameRun.Find<StateMarry> ("StateMarry");
	}

	static void Level (string name)
	{
		// Blocks until Unity reports the level as loaded; the name also serves as the failure
		// description.
		GameRun.Until (() => Application.loadedLevelName == name, name);
	}

	static string Pic (GameObject icon)
	{
		Texture texture = icon.GetComponent<UITexture> ().mainTexture;
		// Returns null while no texture is set, so waits that compare names keep polling instead
		// of throwing.
		return texture == null ? null : texture.name;
	}

	static void Prompted (params string[] texts)
	{
		// Waits for at least as many prompts as expected, then compares the whole list in order,
		// so an extra earlier prompt makes Equal fail.
		GameRun.Until (() => GameRun.Prompts ().Length >= texts.Length, "the prompts");
		Assert.Equal (texts, GameRun.Prompts ());
	}

	[Fact]
	public void EngagedShowsBothNamesHeadPicturesAndTheStartButton ()
	{
		Account[] c = Couple (1);
		Enter (c [0]);
		Assert.True (marry.PanelMyMarry.activeSelf && marry.StartBtn.activeSelf && !marry.PanelMarry.activeSelf);
		// The couple label shows the partner's nick, while the woman and man labels follow sex:
		// the bride (sex 0) and the groom.
		Assert.Equal (new[] { c [1].nick, c [0].nick, c [1].nick }, new[] { marry.coupleName.text, marry.womanName.text, marry.manName.text });
		// Head pictures arrive asynchronously, hence the wait: the bride's is charID_1 and the
		// groom's charID_2, after their headTime values.
		GameRun.Until (() => Pic (marry.coupuPicIcon) == c [0].charID + "_1" && Pic (marry.picIcon) == c [1].charID + "_2", "both head pictures");
	}

	[Fact]
	public void MarriedShowsLevelRingAndBothDancersAndKeepsTheOwnRecord ()
	{
		Account[] c = Couple (2);
		// The groom's VIP value is what the vip_round ring texture checked below depends on.
		c [1].diamondVip = 200;
		Enter (c [0]);
		Assert.True (marry.PanelDouble.activeSelf);
		Assert.Equal (new[] { "Lv.4", "200/238", Text (STATE_MARRY_COUPLE_RING_NAME_4), "03" }, new[] { marry.RankCouple.text, marry.Percentage.text, marry.RingName.text, marry.RingLevel.spriteName });
		Assert.Equal (200f / 238, marry.ProgressBar.sliderValue, 3);
		GameRun.Until (() => new[] { c [0].nick, c [1].nick + "back" }.Select (n => GameObject.Find (n)).All (d => d != null && d.transform.Find ("Coat").GetComponent<AttachmentField> ().itemCode > 0), "both dancers dressed");
		// Coat item codes are read from the spawned dancers; the groom's object is named after his
		// nick with "back" appended.
		Assert.Equal (new[] { 10201, 10202 }, new[] { c [0].nick, c [1].nick + "back" }.Select (n => GameObject.Find (n).transform.Find ("Coat").GetComponent<AttachmentField> ().itemCode));
		GameRun.Until (() => Pic (marry.coupuPicIcon) == c [0].charID + "_1" && Pic (marry.picIcon) == c [1].charID + "_2", "both head pictures");
		Assert.Equal ("vip2", GameObject.Find (c [1].nick + "back").transform.Find ("vip_round(Clone)/ring").renderer.materials [0].GetTexture ("_MainTex").name);
		Assert.Equal (new[] { c [0].charID, 1 }, new[] { u.UserIndex, u.Level }); // not the partner's
		// The record is changed on the server and character info is requested again, so the client
		// must drop to single while its channel stays 1.
		c [0].coupleState = 0;
		Singleton<ClientSocket>.instance.SendMessage (700, Protocol.MG_CHARINFO_REQ);
		GameRun.Until (() => u.byCoupleState == 0, "the single state");
		Assert.Equal (1, u.wChannelID);
	}

	[Fact]
	public void AProposalIsAskedAndTheWeddingInTheRoomMarriesTheCouple ()
	{
		Account[] c = Couple (0);
		c [0].family = 2;
		Enter (c [0]);
		GameRun.Peer groom = new GameRun.Peer (c [1]);
		// The groom proposes from his own connection, and the bride's client must show the
		// question in the notice dialog.
		groom.Send (3000, Protocol.MG_MRGAPP_REQ, c [0].nick);
		GameRun.Until (() => NoticeDlg.instance.actived, "the question");
		Assert.Equal (string.Format (Text (STATE_MARRY_MG_MRGAPP_NTF_TIP), c [1].nick), marry.NoticeText.text);
		// Accepting is what sets both accounts to state 1, checked two lines below.
		NoticeDlg.instance.SendMessage ("OnOK");
		Prompted (Text (STATE_MARRY_MG_MRGACP_ACK_TIP1));
		Assert.Equal (new[] { 1, 1 }, new int[] { c [0].coupleState, c [1].coupleState });

		ThroughTheHall (1);
		Assert.True (marry.PanelMyMarry.activeSelf);
		// Buying the wedding room is confirmed through NoticeDlg, after which the level moves to
		// StateRoom.
		marry.SendMessage ("ParaseMarryRoom");
		NoticeDlg.instance.SendMessage ("OnOK");
		Level ("StateRoom");
		// The groom joining the bride's room completes the wedding, moving both records to state
		// 2.
		groom.Send (SocketHeadInfo.CliGame_MessagePack, Protocol.CG_GOTO_MARRYROOM_REQ, c [0].room.no, "");
		GameRun.Until (() => c [0].coupleState == 2 && c [1].coupleState == 2, "the wedding");
		GameRun.Until (() => u.bySendColor == 2, "the family colour");

		ThroughTheHall (2);
		Assert.True (marry.PanelDouble.activeSelf);
		GameRun.Until (() => GameObject.Find (c [0].nick) != null && GameObject.Find (c [1].nick + "back") != null, "both dancers");
	}

	[Fact]
	public void ProposalNeedsANameAndEachReplyPrompts ()
	{
		Account[] c = Couple (0);
		Enter (c [0]);
		Assert.True (marry.PanelMarry.activeSelf);
		// Sent before any name is chosen, this yields the first prompt of the list checked at the
		// end.
		marry.SendMessage ("MG_MRGAPP_REQ");
		marry.SendMessage ("OpenPlayerList");
		Assert.True (marry.PanelPlayerList.activeSelf);
		// Each pass adds one prompt, so the count goes from 1 to 2 ("nobody") and then to 3 (the
		// groom's nick, which also records the proposal on the server).
		foreach (string name in new[] { "nobody", c [1].nick }) {
			u.TargetName = name;
			marry.SendMessage ("SelectMarryName");
			marry.SendMessage ("MG_MRGAPP_REQ");
			GameRun.Until (() => GameRun.Prompts ().Length == (name == "nobody" ? 2 : 3), "the reply");
		}
		Assert.Same (c [1], c [0].proposedTo);
		// The groom's refusal brings the fourth prompt; by the end proposedTo has been cleared.
		new GameRun.Peer (c [1]).Send (3000, Protocol.MG_MRGACP_REQ, c [0].nick, (byte)1, (byte)0);
		GameRun.Until (() => GameRun.Prompts ().Length == 4, "the refusal");
		// Each error code from 2 to 5 sent on the session adds one prompt, in order, making up the
		// last four entries of the list below.
		for (int err = 2; err < 6; err++) {
			GameRun.Session ().Send (3000, 3, err, "x");
		}
		Prompted (new[] { LANGUUAGE_KEY_441, STATE_MARRY_MG_MRGAPP_ACK_TIP1, LANGUUAGE_KEY_442, STATE_MARRY_MG_MRGACP_ACK_TIP2, STATE_MARRY_MG_MRGAPP_ACK_TIP2, STATE_MARRY_MG_MRGAPP_ACK_TIP3, LANGUUAGE_KEY_446, STATE_MARRY_MG_MRGAPP_ACK_TIP4 }.Select (Text).ToArray ());
		Assert.Null (c [0].proposedTo);
	}

	[Fact]
	public void QuickDivorceShowsItsCostThenLeavesForTheHall ()
	{
		Account[] c = Couple (2);
		c [0].MCash = 10;
		Enter (c [0]);
		// The plain divorce notice shows no diamond icon. The quick one shows the icon and a cost
		// of 50, the divorce_cost that RingPriceTextReadsTheRingPricesAndSettings reads.
		marry.SendMessage ("DivMarry", GameObject.Find ("ButtonRemove"));
		Assert.Equal (Text (STATE_MARRY_DIV_MARRY_TIP_2), marry.NoticeText.text);
		Assert.False (marry.zuanshiIcon.activeSelf);
		marry.SendMessage ("DivMarry", GameObject.Find ("ButtonRemoveQuick"));
		Assert.Equal (string.Format (Text (STATE_MARRY_DIV_MARRY_TIP), 50), marry.NoticeText.text);
		Assert.True (marry.zuanshiIcon.activeSelf);
		NoticeDlg.instance.SendMessage ("OnOK");
		// 10 cash is below the cost of 50, so confirming only prompts.
		Prompted (Text (LANGUUAGE_KEY_449));
		// With 60 cash the quick divorce goes through: 60 - 50 leaves 10, both records lose the
		// couple, and the level returns to the hall.
		c [0].MCash = 60;
		marry.SendMessage ("DivMarry", GameObject.Find ("ButtonRemoveQuick"));
		NoticeDlg.instance.SendMessage ("OnOK");
		Level ("StateCommunityHall");
		Assert.Equal (new[] { 0, 10 }, new[] { u.byCoupleState, c [0].MCash });
		Assert.Null (c [1].couple);
	}

	[Fact]
	public void RingUpgradeShowsBothRingsAndThePriceThenUpgrades ()
	{
		Account[] c = Couple (2);
		Enter (c [0]);
		marry.SendMessage ("ComfirmRingUp");
		// At couple value 200 ring 3 cannot be upgraded, and the first attempt gives only the TIP2
		// prompt.
		Prompted (string.Format (Text (STATE_MARRY_MG_CHANGERING_ACK_TIP2), 20)); // couple level 4 of the 20 ring 3 needs
		// With enough couple value but 1999 gold, one short of the 2000 price shown below, the
		// second attempt gives TIP3 instead.
		c [0].coupleValue = c [1].coupleValue = 3600;
		c [0].GCash = 1999;
		marry.SendMessage ("ComfirmRingUp");
		Prompted (string.Format (Text (STATE_MARRY_MG_CHANGERING_ACK_TIP2), 20), Text (STATE_MARRY_MG_CHANGERING_ACK_TIP3));
		c [0].GCash = 10000;
		// Opening the dialog fills in the current and next ring sprites and names and the price.
		marry.SendMessage ("MG_CHANGERING_REQ");
		Assert.True (marry.PanelRingUp.activeSelf);
		string ring4 = Text (STATE_MARRY_COUPLE_RING_NAME_4), ring5 = Text (STATE_MARRY_COUPLE_RING_NAME_5);
		Assert.Equal (new[] { "2000", "1", "03", "04", ring4, ring5 }, new[] { marry.RingCash.text, marry.RingPrice.spriteName, marry.RingPic1.spriteName, marry.RingPic2.spriteName, marry.RingNameBefore.text, marry.RingNameAfter.text });
		marry.SendMessage ("CloseRingUpDlg");
		Assert.False (marry.PanelRingUp.activeSelf);
		marry.SendMessage ("MG_CHANGERING_REQ");
		marry.SendMessage ("ComfirmRingUp");
		// Confirming spends 2000 of the 10000 gold, leaving 8000, and raises the ring level from 3
		// to 4.
		GameRun.Until (() => GameRun.Prompts ().Contains (Text (STATE_MARRY_MG_CHANGERING_ACK_TIP1) + ring5), "the new ring");
		Assert.Equal (new[] { "04", ring5, "4", "8000" }, new[] { marry.RingLevel.spriteName, marry.RingName.text, u.nRingLevel + "", u.GCash + "" });
		marry.SendMessage ("MG_CHANGERING_REQ");
		// The next upgrade, from ring 4, costs 2500.
		Assert.Equal ("2500", marry.RingCash.text);
		marry.SendMessage ("CloseRingUpDlg");
		// At ring level 14 the dialog does not open and the player only gets a prompt.
		u.nRingLevel = 14;
		marry.SendMessage ("MG_CHANGERING_REQ");
		Assert.Contains (Text (STATE_MARRY_CHANGERING_REQ_TIP), GameRun.Prompts ());
		Assert.False (marry.PanelRingUp.activeSelf);
	}

	[Fact]
	public void EscapeAsksThenReturnsToTheHallAfterTwoSeconds ()
	{
		Account[] c = Couple (1);
		Enter (c [0]);
		marry.SendMessage ("EscapeMarry");
		Assert.Equal (Text (LANGUUAGE_KEY_458), marry.NoticeText.text);
		NoticeDlg.instance.SendMessage ("OnOK");
		Prompted (Text (STATE_MARRY_MG_ESCAPE_ACK_TIP));
		// After 1.5 seconds, short of the two-second delay, the level must still be StateMarry.
		Host.Wait (1.5f);
		Assert.Equal ("StateMarry", Application.loadedLevelName);
		Level ("StateCommunityHall");
		// Escaping also clears the partner's state on the server.
		Assert.Equal (0, c [1].coupleState);
	}

	[Fact]
	public void WeddingRoomAsksToPayThenIsCreated ()
	{
		Account[] c = Couple (1);
		// 50 cash is below the wedding_cost of 99, so the first confirmation only prompts.
		c [0].MCash = 50;
		Enter (c [0]);
		marry.SendMessage ("ParaseMarryRoom");
		Assert.Equal (string.Format (Text (STATE_MARRY_PARASE_MARRY_ROOM_TIP), 99), marry.NoticeText.text);
		NoticeDlg.instance.SendMessage ("OnOK");
		Prompted (Text (STATE_MARRY_ROOMCREATEOK_ACK_TIP2));
		// With 100 cash, creating the room leaves 100 - 99 = 1. The room, read from the groom's
		// record, is named after the bride's nick plus a fixed text.
		c [0].MCash = 100;
		marry.SendMessage ("ParaseMarryRoom");
		NoticeDlg.instance.SendMessage ("OnOK");
		Level ("StateRoom");
		Assert.True (ModelLocator.getInstance.MyCreateRoom);
		Assert.Equal (c [0].nick + Text (STATE_MARRY_PAY_MARRY_FREE_TIP), c [1].room.name);
		Assert.Equal (1, c [0].MCash);
	}

	[Fact]
	public void RoomOnAnotherChannelIsEnteredAfterTheSwitchAndALostConnectionThereIsTold ()
	{
		Account[] c = Couple (1);
		// This family id is the value bySendColor must reach once the room has loaded.
		c [1].family = 3;
		// The room is on channel 2, and after entering, the groom's record must be on channel 2
		// too.
		c [0].room = c [1].room = new GameServer.WeddingRoom { no = 7, planet = 1, channel = 2 };
		Enter (c [1]);
		// With a room already made, the level shows the enter button in place of the start button.
		GameRun.Until (() => marry.EnterBtn.activeSelf && !marry.StartBtn.activeSelf, "the enter button");
		GameRun.Session ().Send (1000, 31, 1);
		Prompted (Text (LANGUUAGE_KEY_156));
		marry.SendMessage ("ParaseMarryRoom");
		Level ("StateRoom");
		Assert.Equal (2, c [1].channel);
		Assert.False (ModelLocator.getInstance.MyCreateRoom);
		GameRun.Until (() => u.bySendColor == 3, "the family colour, a reply the switch held for the room");
		// A short pause before cutting the link lets the room level settle, so its own notice is
		// the one that reports the loss.
		Host.Wait (0.3f);
		GameRun.Session ().client.Close (); // the room's notice tells of the lost connection
		GameRun.Until (() => NoticeDlg.instance.actived && NoticeDlg.instance == GameRun.Find<StateRoom> ("StateRoom").PanelNotice.GetComponent<NoticeDlg> (), "the room's notice");
	}

	[Fact]
	public void BackToTheHallGoesThroughTheLoadingScreen ()
	{
		Enter (Couple (0) [0]);
		marry.SendMessage ("BackToCommunityHall");
		// Leaving stops the music from looping and passes through StatePreLoad before the hall.
		Assert.False (GameObject.Find ("BGMusic").audio.loop);
		Level ("StatePreLoad");
		Level ("StateCommunityHall");
	}

	[Fact]
	public void RingPriceTextReadsTheRingPricesAndSettings ()
	{
		GameRun.Start ("StateLogin");
		// Loads the data RingPriceText reads; one frame then lets it fill TaskMgr and
		// GlobalManager.
		SingletonBehaviour<AssetUpdate>.instance.LoadDependencies ();
		new GameObject ("prices").AddComponent<RingPriceText> ();
		Host.Frame ();
		Assert.Equal ("7000;1", TaskMgr.getInstance._discreteRingPrice [13] [1]);
		// These are the divorce and wedding costs, 50 and 99, that the other tests count on.
		Assert.Equal (new[] { 50, 99 }, new[] { Singleton<GlobalManager>.instance.divorce_cost, Singleton<GlobalManager>.instance.wedding_cost });
	}
}
