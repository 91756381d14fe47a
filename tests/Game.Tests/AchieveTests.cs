/*
 * Exercises the achievement panel and the announcement banners in the update level by reading the
 * achievement manager's state, the panel's labels and the reward prompts. OpenPanel logs a fresh
 * player in through GameRun, loads the level and waits for the server's list. From there, Shown
 * reads a panel label by its child name, and Claim sends OnReward and waits for a prompt text. The
 * definition and banner tests start the level directly, either loading dependencies or feeding an
 * announce table, without logging in.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AchieveTests
{
	/// <summary>
	/// Read on every use, because GameRun.Start clears each singleton's instance field between
	/// tests and a cached reference would point at the previous game.
	/// </summary>
	static AchieveManager achieve {
		get { return AchieveManager.instance; }
	}

	/// <summary>
	/// Refusal prompts are compared through the language table, so these checks follow the table's
	/// wording rather than fixed strings.
	/// </summary>
	static string Text (LanguageKey key)
	{
		return UserMgr.getInstance.languageReader [key];
	}

	/// <summary>A male player logged in, in the update level with the achievement panel open.</summary>
	static Account OpenPanel ()
	{
		Account player = GameRun.Player ("achiever");
		GameRun.LogIn (player);
		Host.LoadLevel ("StateUpdate");
		// Waiting on achievement 1003 rather than a fixed number of frames gives the server's
		// answer time to arrive; Until fails after its timeout with the tail of the log.
		GameRun.Until (() => achieve [1003] != null, "the achievement list");
		return player;
	}

	/// <summary>The panel's label of an achievement (Achieve1001...) or of a type (Type1...).</summary>
	static string Shown (string name)
	{
		Transform label = GameObject.Find ("PanelAchieve").transform.Find (name);
		// Yields null when the panel has no child of that name, which the tests use to assert that
		// an achievement is not listed, such as 1002 before 1001 is claimed.
		return label == null ? null : label.GetComponent<UILabel> ().text;
	}

	static void Claim (int id, string prompt)
	{
		// The id is sent as a string, as the panel's button would send it. Both a grant and a
		// refusal are confirmed only by the prompt text they raise.
		GameObject.Find ("PanelAchieve").SendMessage ("OnReward", id.ToString ());
		GameRun.Until (() => GameRun.Prompts ().Contains (prompt), "the prompt " + prompt);
	}

	[Fact]
	public void TheListFillsProgressCountsAndCollections ()
	{
		OpenPanel ();
		Assert.Equal (AchieveManager.AchieveState.Completed, achieve [1001].state);
		Assert.Equal ("累计跳舞10/10次", achieve [1001].condition);
		// The collection achievement's progress counts owned items out of those required, and its
		// item list is padded with zeros to six entries.
		Assert.Equal ("1/2", achieve [2001].progressText);
		Assert.Equal (new[] { 10201, 10601, 0, 0, 0, 0 }, achieve [2001].collections);
		Assert.Equal (new byte[] { 1, 2 }, achieve.types.OrderBy (t => t).ToArray ());
		// Casting the key to byte selects the type indexer; an int key selects the achievement
		// indexer.
		AchieveManager.TypeInformation dances = achieve [(byte)1];
		Assert.Equal (new[] { 1001, 1003 }, dances.achievementIDs);
		Assert.Equal (2, dances.completedCount);
		Assert.Equal (2, dances.unreceivedCount);
		Assert.Equal ("0/1", achieve [(byte)2].typeProgress);
		// Achieve1002 has no label because 1002 is the next step of type 1's chain and appears
		// only once 1001 is claimed.
		Assert.Equal (new[] { "0/1", "累计跳舞10/10次 可领取", "集齐街舞装扮1件 1/2 进行中", null }, new[] { Shown ("Type2"), Shown ("Achieve1001"), Shown ("Achieve2001"), Shown ("Achieve1002") });
	}

	[Fact]
	public void ClaimsGrantOnceAndRefusalsPrompt ()
	{
		Account player = OpenPanel ();
		Claim (1001, "金币x100");
		// The grant is checked on the client's record and on the server's account, so both sides
		// must agree after one claim.
		Assert.Equal (new[] { 10100, 10100 }, new[] { UserMgr.getInstance.GCash, player.GCash });
		Assert.Equal (new[] { null, "累计跳舞10/20次 进行中" }, new[] { Shown ("Achieve1001"), Shown ("Achieve1002") });
		// Claiming 1001 replaces it in type 1's list with the next step, 1002.
		Assert.Equal (new[] { 1002, 1003 }, achieve [(byte)1].achievementIDs);
		Assert.True (achieve [1002].inProgress);
		Claim (1003, "钻石x10");
		Assert.Equal (new[] { 1010, 1010 }, new[] { UserMgr.getInstance.MCash, player.MCash });
		Assert.True (achieve [1003].received);
		// After 1003 is received, type 1 has nothing left to claim.
		Assert.Equal (0, achieve [(byte)1].unreceivedCount);
		// Each refusal has its own prompt: an unknown id, an achievement not yet completed, and
		// one already received.
		Claim (9999, Text (LanguageKey.ACHIEVE_ERR_00));
		Claim (2001, Text (LanguageKey.ACHIEVE_ERR_01));
		Claim (1003, Text (LanguageKey.ACHIEVE_ERR_02));
		// The refusals leave the diamonds where the 1003 claim put them.
		Assert.Equal (1010, UserMgr.getInstance.MCash);

		GameRun.LogIn (player); // a new session keeps the claimed step of the chain
		Host.LoadLevel ("StateUpdate");
		GameRun.Until (() => achieve [1003] != null, "the achievement list");
		// Type 1 has three defined achievements, and two count as done after the earlier claims.
		Assert.Equal ("2/3", Shown ("Type1"));
		// The claim made in the earlier session is still refused as already received.
		Claim (1001, Text (LanguageKey.ACHIEVE_ERR_02));
	}

	[Fact]
	public void DefinitionsLinkChainsAndSplitCollectionsBySex ()
	{
		GameRun.Start ("StateUpdate");
		// No login happens here, so the definitions come from the loaded tables alone.
		SingletonBehaviour<AssetUpdate>.instance.LoadDependencies ();
		AchieveInformationManager definitions = AchieveInformationManager.instance;
		Assert.False (definitions [1001].tail);
		Assert.True (definitions [1002].tail);
		// The type indexer lists the whole chain 1001, 1002, 1003 in order, unlike the player's
		// list, which shows only the current step.
		Assert.Equal (new[] { 1001, 1002, 1003 }, definitions [(byte)1]);
		Assert.Equal (AchieveInformationManager.Mode.CollectionType, definitions [2001].mode);
		Assert.Equal (new[] { 10201, 10601 }, definitions [2001].maleItems);
		Assert.Equal (new[] { 110401 }, definitions [2001].femaleItems);
	}

	[Fact]
	public void MoreThanSixCollectionsEndThePadding ()
	{
		GameRun.Start ("StateUpdate");
		SingletonBehaviour<AssetUpdate>.instance.LoadDependencies ();
		UserMgr.getInstance.Gender = 1;
		achieve.selectedAchievementID = 2002;
		// The property is read again after the gender changes, and its answer follows the current
		// gender: seven male items are returned as they are, without cutting to six.
		Assert.Equal (7, achieve.sixCollections.Count);
		UserMgr.getInstance.Gender = 0;
		Assert.Equal (new[] { 0, 0, 0, 0, 0, 0 }, achieve.sixCollections);
	}

	[Fact]
	public void BannersLoadInTurnSkippingMissingFiles ()
	{
		GameRun.Start ("StateUpdate"); // the level feeds Data/Announce: two shown banners and a hidden one
		// A one-byte file stands in for the VIP banner's bundle, so only that banner gets an atlas
		// while the other is skipped without blocking the rest.
		Directory.CreateDirectory (Application.persistentDataPath + "/AnnounceUnity");
		File.WriteAllBytes (Application.persistentDataPath + "/AnnounceUnity/banner_vip.unity3d", new byte[1]);
		AnnounceManager banners = AnnounceManager.instance;
		GameRun.Until (() => banners.isLoadFinish, "the banners");
		// The hidden row gets no slot, so only slots 0 and 1 exist.
		Assert.Equal (new[] { 0, 1 }, banners.slots.OrderBy (s => s).ToArray ());
		Assert.Equal (new[] { "banner_marry", "banner_vip" }, banners.slots.Select (s => banners [s].picName).OrderBy (n => n).ToArray ());
		Assert.Equal (new[] { "banner_vip" }, banners.slots.Where (s => banners [s].atlas != null).Select (s => banners [s].atlas.name));
		Host.LoadLevel ("StateUpdate"); // a second visit feeds the table again
		Host.Frame ();
		GameRun.Until (() => banners.isLoadFinish, "the banners of the second visit");
		Assert.Equal (new[] { "banner_vip" }, banners.slots.Where (s => banners [s].atlas != null).Select (s => banners [s].atlas.name));
		// Reading the current picture name clears the finished flag, so isLoadDownFinish is true
		// only until GetCurLoadPicName is called.
		Assert.True (banners.isLoadDownFinish ());
		Assert.Equal (banners [0].picName, banners.GetCurLoadPicName ());
		Assert.False (banners.isLoadDownFinish ());
	}

	[Fact]
	public void ABannerListWithNoVisibleRowLoadsNothing ()
	{
		GameRun.Start ("StateUpdate");
		// Assigning the CSV text feeds the table directly: a header and one row with show set to
		// 0.
		AnnounceManager.instance.streamReader = "index,picName,gotoState,order,show\n1,hidden,2,2,0\n";
		Assert.Equal (0, AnnounceManager.instance.AnnounceCount);
		Assert.True (AnnounceManager.instance.isLoadDownFinish ());
		Host.Frame ();
		// The log is read under its lock, as GameRun does everywhere it touches Host.log.
		lock (Host.log) {
			Assert.DoesNotContain (Host.log, line => line.StartsWith ("Exception"));
		}
	}
}
