/*
 * Checks the VIP panel in the shop. It covers filling in the player's fields, choosing tiers and
 * tabs, handing an order to the platform payment, prorated upgrades, the token and App Store
 * payment paths, UC gifts, and the VIP tables. Enter builds a player with a VIP state, logs in and
 * loads the shop, then keeps the account and the panel in static fields for the other helpers.
 * Open sets the platform name and waits for the VIP info. Order parses the JSON argument of the
 * last logged recharge call.
 */
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

public class VIPTests
{
	static Account player;
	static PanelVIP vip;

	static string Text (LanguageKey key)
	{
		return UserMgr.getInstance.languageReader [key];
	}

	/// <summary>A player with this VIP state (set here, in the tests alone) logged in and in the shop.</summary>
	static void Enter (byte level, int days, byte platformVip = 0)
	{
		player = GameRun.Player ("vip");
		player.vip = level;
		player.vipDays = days;
		player.platformVip = platformVip;
		GameRun.LogIn (player);
		Preload.PreloadScene ("Shopping Mall");
		GameRun.Until (() => Application.loadedLevelName == "Shopping Mall", "the shop");
		// Later helpers and asserts read this panel from the static field instead of finding it
		// again.
		vip = Host.SceneObjects.First (go => go.name == "PanelVIP").GetComponent<PanelVIP> ();
	}

	/// <summary>Opens the VIP panel on the platform and waits for the VIP info.</summary>
	static void Open (string platform = "Local")
	{
		Singleton<Platform>.instance.platform.platformName = platform;
		GameObject.Find ("ButtonVIP").SendMessage ("OnClick");
		// A spriteName set on the UC VIP sprite marks that the VIP info has arrived.
		GameRun.Until (() => vip.SpriteUCVIP.spriteName != null, "the VIP info");
	}

	static string Button ()
	{
		return vip.ToPupbutton.Find ("Label").GetComponent<UILabel> ().text;
	}

	static void Choose (int tier)
	{
		vip.transform.Find ("VIP/Checkbox" + tier).SendMessage ("OnClick");
	}

	static void Until (LanguageKey prompt)
	{
		// Waits for a prompt whose text is the language entry for the key. The key's name labels
		// the wait.
		GameRun.Until (() => GameRun.Prompts ().Contains (Text (prompt)), prompt.ToString ());
	}

	/// <summary>The order handed to the platform's payment call.</summary>
	static JsonData Order ()
	{
		string call = null;
		// The last logged line containing .recharge( is taken, so each test reads its newest
		// payment call.
		GameRun.Until (() => (call = Host.log.ToArray ().LastOrDefault (l => l.Contains (".recharge("))) != null, "the payment call");
		// The JSON runs from the first { to the end of the line, minus the closing parenthesis.
		return JsonMapper.ToObject (call.Substring (call.IndexOf ('{')).TrimEnd (')'));
	}

	[Fact]
	public void OpenFillsThePlayerAndTheInfoSelectsHisTier ()
	{
		Enter (2, 10);
		// byVIP starts at 1 here, and the VIP info must raise it to the player's 2.
		UserMgr.getInstance.byVIP = 1;
		// names counts the server's 6100 requests before the click, so one more is expected
		// afterwards.
		int names = GameRun.server.Count (6100);
		GameObject.Find ("ButtonVIP").SendMessage ("OnClick");
		Host.Frame ();
		// These fields are filled in the frame after the click, before the info has arrived.
		Assert.Equal (new[] { player.nick, "10000", "1000", "vip1" }, new[] { vip.LabelName.text, vip.LabelGlod.text, vip.LabelCoin.text, vip.VIPAnimation.namePrefix });
		Assert.False (vip.CheckboxUC.activeSelf);
		GameRun.Until (() => vip.PanelReward [1].activeSelf, "the tier of the info");
		Assert.Equal (2, UserMgr.getInstance.byVIP);
		Assert.False (vip.PanelReward [0].activeSelf);
		// The limit label shows the player's 10 days followed by the TIP6 text.
		Assert.Equal ("10" + Text (LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP6), vip.Labellimit.text);
		Assert.Equal (Text (LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP3), Button ());
		Assert.Equal ("UCVIPGray", vip.SpriteUCVIP.spriteName);
		GameRun.Until (() => GameRun.server.Count (6100) == names + 1, "the name update");
	}

	[Fact]
	public void TiersShowPriceAndTheirButtonAndTabsSwitch ()
	{
		Enter (2, 10);
		Open ("UC");
		Choose (3);
		Assert.True (vip.PanelReward [2].activeSelf);
		// Tier 3 costs 100, shown after a yen sign and before the price text.
		Assert.Equal ("￥100" + Text (LanguageKey.VIP_PRICE), vip.LabelPrice.text);
		Assert.Equal (Text (LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP7), Button ());
		Choose (1);
		Assert.Equal (Text (LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP5), Button ());
		Choose (4);
		// Tier 4 shows no price, which matches the -1 for tier 4 in the price table.
		Assert.Equal ("", vip.LabelPrice.text);
		Assert.Equal (Text (LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP8), Button ());
		vip.CheckboxUC.SendMessage ("OnClick");
		Assert.True (vip.PanelUCVIP.activeSelf && !vip.PanelWMVIP.activeSelf);
		// The UC tab sets VIPType to 4, and the diamond member tab sets it to 3.
		Assert.Equal (4, Singleton<VIPDesMananger>.instance.VIPType);
		vip.CheckboxDiamondMember.SendMessage ("OnClick");
		Assert.True (vip.PanelWMVIP.activeSelf && !vip.PanelUCVIP.activeSelf);
		Assert.Equal (3, Singleton<VIPDesMananger>.instance.VIPType);
	}

	[Fact]
	public void BuyingHandsTheOrderToThePaymentWhichNeverPays ()
	{
		Enter (0, 0);
		Open ();
		// TopUp with no tier chosen must not log an exception.
		vip.SendMessage ("TopUp");
		Assert.DoesNotContain (Host.log.ToArray (), l => l.StartsWith ("Exception"));
		Choose (1);
		vip.SendMessage ("TopUp");
		// Tier 1 is ordered at 30, and the panel closes.
		Assert.Equal (30, (int)Order () ["money"]);
		Assert.False (vip.gameObject.activeSelf);
		GameRun.Until (() => player.statistics.Count == 2, "the statistics");
		// Two statistics entries, 0,30 and 2,30, are compared here flattened into one sequence.
		Assert.Equal (new[] { 0, 30, 2, 30 }, player.statistics.SelectMany (s => s));
		Host.Wait (1f);
		// No payment is completed, so after a second both the account and byVIP still hold 0.
		Assert.Equal (0, player.vip);
		Assert.Equal (0, UserMgr.getInstance.byVIP);
	}

	[Fact]
	public void UpgradeAsksWithProratedDaysAndLowerTiersAreRefused ()
	{
		Enter (1, 10);
		Open ();
		Choose (2);
		vip.SendMessage ("TopUp");
		// Moving from tier 1 with 10 days to tier 2, the notice offers 5 days: 10 × 30 / 60 = 5.
		Assert.Equal (string.Format (Text (LanguageKey.PANEL_VIP_TOP_UP_TOP1), 5), vip.NoticeText.text);
		vip.PanelNotice.SendMessage ("OnOK");
		// Confirming the notice orders tier 2 at its full price of 60.
		Assert.Equal (60, (int)Order () ["money"]);

		Enter (2, 10);
		Open ();
		Choose (1);
		vip.SendMessage ("TopUp");
		// A tier below the current tier 2 is refused with the TOP2 prompt.
		Assert.Equal (new[] { Text (LanguageKey.PANEL_VIP_TOP_UP_TOP2) }, GameRun.Prompts ());
	}

	[Fact]
	public void TokenPlatformsPayWithTheServersAccessToken ()
	{
		Enter (0, 0);
		Open ("XMW");
		// The refresh token is kept so the test can see that the payment replaces it.
		string refresh = ModelLocator.getInstance.refreshToken;
		Choose (2);
		vip.SendMessage ("TopUp");
		JsonData order = Order ();
		Assert.NotEqual (refresh, ModelLocator.getInstance.refreshToken);
		// The order carries an access token, which differs from the new refresh token.
		Assert.NotEqual (ModelLocator.getInstance.refreshToken, (string)order ["accessToken"]);

		GameObject.Find ("ButtonVIP").SendMessage ("OnClick");
		// The server sends 6200 with 1, 1 to the reopened panel, and the panel answers with the
		// refresh-token prompt.
		GameRun.Session ().Send (6200, 1, 1);
		Until (LanguageKey.PANEL_VIP_GW_REFRESH_TOKEN_ACK_TIP);
	}

	[Fact]
	public void AppStoreReceiptIsSentInFourPartsThenCheckedAndPaid ()
	{
		Enter (0, 0);
		Open ();
		Choose (1);
		// purchaseSuccessful is non-public, so the test calls it through reflection.
		MethodInfo bought = typeof(PanelVIP).GetMethod ("purchaseSuccessful", BindingFlags.Instance | BindingFlags.NonPublic);
		// An empty receipt leads to the TIP2 prompt.
		bought.Invoke (vip, new object[] { "ixretec.xy", "", 1 });
		Until (LanguageKey.PANEL_VIP_XG_APP_STORE_PAY_ACK_TIP2);
		vip.PanelWaiting.SetActive (true);
		// A real receipt closes the waiting panel, brings the TIP1 prompt, stores the receipt on
		// the account and leads to a payment call.
		bought.Invoke (vip, new object[] { "ixretec.xy", "0123456789", 1 });
		Assert.False (vip.PanelWaiting.activeSelf);
		Until (LanguageKey.PANEL_VIP_XG_APP_STORE_PAY_ACK_TIP1);
		Assert.Equal ("0123456789", player.receipt);
		Assert.Equal ("order10", (string)Order () ["order"]);

		GameObject.Find ("ButtonVIP").SendMessage ("OnClick");
		// The server sends 6204 with 1, 1, which brings the order-check prompt.
		GameRun.Session ().Send (6204, 1, 1);
		Until (LanguageKey.PANEL_VIP_XG_PAY_ORDER_CHECK_ACK_TIP);
		vip.PanelWaiting.SetActive (true);
		// A cancelled purchase also closes the waiting panel.
		vip.SendMessage ("purchaseCancelled", "cancel");
		Assert.False (vip.PanelWaiting.activeSelf);
	}

	[Fact]
	public void UCGiftsAreClaimedOnceAndOnlyByUCVIPs ()
	{
		Enter (0, 0, 1);
		// Platform VIP 1 together with byVIPSelect 1 opens the panel on the UC VIP tab.
		UserMgr.getInstance.byVIPSelect = 1;
		Open ("UC");
		Assert.True (vip.PanelUCVIP.activeSelf);
		Assert.True (vip.ButtonZS.GetComponent<BoxCollider> ().enabled);
		vip.SendMessage ("OnButtonZSClick");
		// Claiming disables the button's collider and relabels it at once, before any reply.
		Assert.False (vip.ButtonZS.GetComponent<BoxCollider> ().enabled);
		Assert.Equal (Text (LanguageKey.PANEL_VIP_SC_CLICK_TIP), vip.ButtonZS.transform.GetChild (1).GetComponent<UILabel> ().text);
		Until (LanguageKey.PANEL_VIP_UC_VIP_SPECIFIC_REWARD_REQ_TIP1);
		vip.SendMessage ("OnButtonZSClick");
		// A second claim brings TIP3 instead of TIP1.
		Until (LanguageKey.PANEL_VIP_UC_VIP_SPECIFIC_REWARD_REQ_TIP3);
		vip.SendMessage ("OnButtonSCClick");
		Until (LanguageKey.PANEL_VIP_UC_FIRST_PAY_REWARD_ACK_TIP1);
		// enterUCVIP closes the panel and calls enterVIP on the platform.
		vip.SendMessage ("enterUCVIP");
		Assert.False (vip.gameObject.activeSelf);
		Assert.Contains (Host.log.ToArray (), l => l.EndsWith (".enterVIP()"));

		Enter (0, 0);
		Open ("UC");
		// Without platform VIP the first-pay gift button's collider is off, and clicking anyway
		// brings TIP2.
		Assert.False (vip.ButtonSC.GetComponent<BoxCollider> ().enabled);
		vip.SendMessage ("OnButtonSCClick");
		Until (LanguageKey.PANEL_VIP_UC_FIRST_PAY_REWARD_ACK_TIP2);
	}

	[Fact]
	public void VIPTablesGivePricesTextsAndLevels ()
	{
		GameRun.Start ("StateLogin");
		Host.Frame ();
		// LoadDependencies loads the VIP tables that the rest of this test reads.
		SingletonBehaviour<AssetUpdate>.instance.LoadDependencies ();
		VIPManager tiers = Singleton<VIPManager>.instance;
		Assert.Equal (new[] { 0, 30, 60, 100, -1 }, tiers.byPrice.Take (5));
		Assert.Equal ("vip2", tiers.strFoothalo [2]);
		// Each reward's count text comes from its times and days. -1 for both gives the REWARD_1
		// text, 3 times gives X3, and 7 days gives 7 followed by the REWARD_2 text.
		tiers.AddChannelInfo (0, 0, 2, 0, 3, new[] {
			new VIPManager.ItemCode { nItemcode = 10001, nTimes = -1, nDays = -1 },
			new VIPManager.ItemCode { nItemcode = 10002, nTimes = 3, nDays = -1 },
			new VIPManager.ItemCode { nItemcode = 10001, nTimes = -1, nDays = 7 }
		}, null);
		VIPManager.VIPInfo info = tiers [0];
		Assert.Equal (new[] { "2", "2", "清爽短发", "街舞兜帽" }, new[] { info.rights, info.gifts, info.RewardItemName0, info.RewardItemName1 });
		Assert.Equal (new[] { Text (LanguageKey.VIP_MANAGER_REWARD_1), "X3", "7" + Text (LanguageKey.VIP_MANAGER_REWARD_2) }, new[] { info.RewardCount0, info.RewardCount1, info.RewardCount2 });

		VIPNewManager levels = Singleton<VIPNewManager>.instance;
		// 5 gives level 0, 10 gives 1, 499 gives 2 and 500 gives 3, so 10 and 500 each begin a
		// level.
		Assert.Equal (new[] { 0, 1, 2, 3 }, new[] { 5, 10, 499, 500 }.Select (levels.GetVIPLevle));
		levels.AddRewardInfo (2, new VIPNewManager.RewardInfo ());
		// An empty reward info gets its descriptions from VIPNEW_DES_02 split on semicolons,
		// followed by four empty strings.
		Assert.Equal (Text (LanguageKey.VIPNEW_DES_02).Split (';').Concat (new[] { "", "", "", "" }), levels.getRewardInfo (2).strDes);
		levels.streamReader = ((TextAsset)Resources.Load ("Data/VIPNew")).text.TrimEnd ('\n'); // no newline after the last level
		Assert.Equal (3, levels.GetVIPLevle (500));

		string row = ((TextAsset)Resources.Load ("Data/VIP")).text.Split ('\n') [1] + "\n";
		tiers.streamReader = "header\n" + string.Concat (Enumerable.Repeat (row, 10)); // one row for each VIP level 0-9
		// Assigning streamReader reads the table again, and level 9 then has the repeated row's
		// description.
		Assert.Equal ("无特权", tiers.strDes [9]);
	}

	[Fact]
	public void ShopButtonsFollowTheShopTypeAndTheRiftBalanceTracks ()
	{
		GameRun.Start ("StateLogin");
		Host.Frame ();
		SingletonBehaviour<AssetUpdate>.instance.LoadDependencies ();
		ModelLocator.getInstance.ShopType = 1;
		UserMgr.getInstance.RCash = 120;
		Host.LoadLevel ("Shopping Mall");
		Host.Frame ();
		// With shop type 1, neither the send button nor the other button is present.
		Assert.False (GameObject.Find ("ButtonSend") != null || GameObject.Find ("ButtonOther") != null);
		Assert.Equal (new Vector3 (59.6f, 0, -2f), GameObject.Find ("ButtonBuy").transform.localPosition);
		Assert.Equal (126.1f, GameObject.Find ("ButtonCart").transform.localPosition.x);
		Assert.Equal ("[FFFFFF]120", GameRun.Find<UILabel> ("RiftLabel").text);
		// The rift label follows RCash after one frame.
		UserMgr.getInstance.RCash = 5;
		Host.Frame ();
		Assert.Equal ("[FFFFFF]5", GameRun.Find<UILabel> ("RiftLabel").text);

		ModelLocator.getInstance.ShopType = 0;
		// With shop type 0 and isShieldSystem set, the product sits at z -2 and the send button is
		// absent.
		UserMgr.getInstance.isShieldSystem = true;
		Host.LoadLevel ("Shopping Mall");
		Host.Frame ();
		Assert.Equal (-2f, GameObject.Find ("product").transform.localPosition.z);
		Assert.Null (GameObject.Find ("ButtonSend"));
	}
}
