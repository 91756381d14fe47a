/*
 * Checks the podium of the talent level. It shows the five players with the most flowers and, in a
 * couple place, the partner of a married fifth player. Dancer builds accounts with worn items.
 * Enter ranks them by flowers, logs the first one in and loads the level, then keeps the podium
 * dialog in a static field. Pick clicks a podium name to open the talent profile. Slot, Effect and
 * Hidden read poses, foot effect clones, and whether a copy of a garment sits on the TransparentFX
 * layer.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TalentTests
{
	/// <summary>
	/// round grows with each Enter, so flower counts set in a later call lie above those set in
	/// earlier calls.
	/// </summary>
	static int round;
	static GameObject podium;

	static Account Dancer (string name, byte sex, params int[] worn)
	{
		Account a = GameRun.Player (name);
		a.sex = sex;
		foreach (int code in worn) {
			// Each worn item is stored as a pair: the item code, then 0.
			a.worn.Add (new[] { code, 0 });
		}
		return a;
	}

	/// <summary>
	/// The five received the most flowers, in this order, and the fifth may marry the partner; the
	/// first logs in and opens the talent level, whose ranking fills the podium.
	/// </summary>
	static void Enter (Account[] five, Account partner = null)
	{
		round++;
		for (int i = 0; i < 5; i++) {
			// In round 1 the five get 100000, 99000, 98000, 97000 and 96000 flowers, so their rank
			// follows their order in the array.
			five [i].flowersGot = round * 100000 - i * 1000;
		}
		if (partner != null) {
			five [4].couple = partner;
			partner.couple = five [4];
			// coupleState 2 is set on both sides, as the married state the podium places a partner
			// for.
			five [4].coupleState = partner.coupleState = 2;
		}
		GameRun.LogIn (five [0]);
		Preload.PreloadScene ("StateTalent");
		GameRun.Until (() => Application.loadedLevelName == "StateTalent", "the talent level");
		// The podium is looked up after the level has loaded, and the helpers read it from the
		// static field.
		podium = GameObject.Find ("UI Root (2D)/Camera/Anchor - TopLeft/PanelBase").transform.Find ("TalentMainDlg").gameObject;
	}

	/// <summary>Picks a podium name: the talent profile opens in its place.</summary>
	static GameObject Pick (int name)
	{
		// The name label gets OnClick. The profile is then looked up by its object name.
		podium.transform.Find ("Name" + name).SendMessage ("OnClick");
		return GameObject.Find ("PlayerInfoTalent");
	}

	static PlayerControl Slot (GameObject dlg, string holder)
	{
		return dlg.transform.Find (holder).GetComponent<PlayerControl> ();
	}

	static bool Effect (string name)
	{
		return Host.SceneObjects.Any (go => go.name == name + "(Clone)");
	}

	/// <summary>Whether the dancer's copy of the garment in that part is moved out of sight.</summary>
	static bool Hidden (PlayerControl slot, string part)
	{
		return slot.Player.transform.Find (part).GetComponent<AvatarPartAnim> ().avatarPart.layer == LayerMask.NameToLayer ("TransparentFX");
	}

	[Fact]
	public void PodiumShowsTheRankingWithTheFifthsPartnerAndANameOpensItsProfile ()
	{
		// Item 99999 is unknown, so of the third dancer's items only 10502 is expected on the
		// model.
		Account[] five = { Dancer ("m", 1, 10202), Dancer ("w", 0), Dancer ("m", 1, 99999, 10502), Dancer ("w", 0), Dancer ("w", 0) };
		Account partner = Dancer ("p", 1, 99999); // the partner's unknown item is skipped too
		five [0].level = 20;
		five [0].vip = 1;
		Enter (five, partner);
		// The partner has sex 1, so the couple slot takes the man's pose.
		GameRun.Until (() => podium.activeSelf && Slot (podium, "PlayerCouple").motionName == "pose_man_qing_0", "the couple pose");
		Assert.Equal (State.StateTalent, ModelLocator.getInstance.CurState);
		// These are the expected clips for slots 0 to 3. The two men wear different items and get
		// different clips.
		string[] clips = { "man_jiewu_00", "woman_talent_00", "man_kuwu_00", "woman_talent_00" };
		for (int i = 0; i < 4; i++) {
			PlayerControl slot = Slot (podium, "Player" + i);
			Assert.Equal (five [i].nick, podium.transform.Find ("Name" + i).GetComponent<UILabel> ().text);
			// Podium models are named with the nick followed by back. The couple slot uses
			// backtwo.
			Assert.Equal (five [i].nick + "back", slot.player.name);
			Assert.Equal (clips [i], slot.motionName);
		}
		Assert.Equal (10202, Slot (podium, "Player0").player.transform.Find ("Coat").GetComponent<AttachmentField> ().itemCode);
		Assert.Equal (10502, Slot (podium, "Player2").player.transform.Find ("Slot5").GetComponent<AttachmentField> ().itemCode); // the unknown item skipped
		Assert.Equal (partner.nick, podium.transform.Find ("Name5").GetComponent<UILabel> ().text);
		// The married fifth gets the woman's couple pose instead of a talent clip.
		Assert.Equal ("pose_woman_qing_0", Slot (podium, "Player4").motionName);
		Assert.Equal (partner.nick + "backtwo", Slot (podium, "PlayerCouple").player.name);
		Assert.True (HideSceneLoad.ShowScene);

		GameObject dlg = Pick (0); // the own profile updates the own fields
		GameRun.Until (() => Slot (dlg, "Player").motionName.StartsWith ("man_jiewu_0"), "the dancer's clip");
		Assert.False (podium.activeSelf);
		Assert.Equal (five [0].nick + "back", Slot (dlg, "Player").player.name);
		// Opening the player's own profile writes the level 20 into UserMgr.
		Assert.Equal ((ushort)20, UserMgr.getInstance.Level);
		Assert.True (Effect ("jiaoxia_yinfu_p3"));
		dlg.SetActive (false);
		Host.Frame ();
		// Hiding the profile removes the foot effect clone within one frame.
		Assert.False (Effect ("jiaoxia_yinfu_p3"));
	}

	[Fact]
	public void ACoupleGarmentIsDrawnOnceOnThePodiumAndInTheCouplesProfile ()
	{
		// Only the fifth player wears 100021. The partner wears nothing.
		Account[] five = { Dancer ("a", 1), Dancer ("b", 1), Dancer ("c", 1), Dancer ("d", 1), Dancer ("e", 0, 100021) };
		Enter (five, Dancer ("f", 1));
		GameRun.Until (() => Slot (podium, "Player4").motionName == "couple_a_w_00", "the woman's half in slot 4");
		GameRun.Until (() => Slot (podium, "PlayerCouple").motionName == "couple_a_m_00", "the man's half for the partner");
		// Of the two copies of the garment, the one in slot 4 is hidden and the partner's stays
		// visible.
		GameRun.Until (() => Hidden (Slot (podium, "Player4"), "Coat"), "one copy of the garment hidden");
		Assert.False (Hidden (Slot (podium, "PlayerCouple"), "Coat"));

		GameObject dlg = Pick (4);
		GameRun.Until (() => Slot (dlg, "Player").motionName.StartsWith ("couple_a_w_0"), "her half");
		GameRun.Until (() => Slot (dlg, "Player2").motionName.StartsWith ("couple_a_m_0"), "his half");
		// In the profile either copy may be the hidden one, so the test only checks that exactly
		// one is hidden.
		GameRun.Until (() => Hidden (Slot (dlg, "Player"), "Coat") != Hidden (Slot (dlg, "Player2"), "Coat"), "the garment drawn once");
	}

	[Fact]
	public void ACouplesProfileAsksForThePartnerAndPosesBoth ()
	{
		Account[] five = { Dancer ("a", 1), Dancer ("b", 1), Dancer ("c", 1), Dancer ("d", 1), Dancer ("h", 1) };
		Account her = Dancer ("s", 0);
		// Both partners have vip 1.
		five [4].vip = her.vip = 1;
		Enter (five, her);
		GameRun.Until (() => Slot (podium, "PlayerCouple").player != null, "the podium");
		GameObject dlg = Pick (4);
		// In the profile the partner is posed with the plain qing poses, which lack the _0 ending
		// used on the podium.
		GameRun.Until (() => Slot (dlg, "Player2").motionName == "pose_woman_qing", "her pose");
		GameRun.Until (() => Slot (dlg, "Player").motionName == "pose_man_qing", "his pose");
		Assert.Equal (her.nick + "backtwo", Slot (dlg, "Player2").player.name);
		// Each of the two dancers in the profile gets a foot effect clone.
		Assert.Equal (2, Host.SceneObjects.Count (go => go.name == "jiaoxia_yinfu_p3(Clone)"));
		Object.Destroy (dlg);
		Host.Frame ();
		Assert.False (Effect ("jiaoxia_yinfu_p3"));
		// Destroying the profile also removes the clones and sets byStatePlayerInfo back to 0.
		Assert.Equal (0, UserMgr.getInstance.byStatePlayerInfo);
	}

	[Fact]
	public void TheBestRankedMarriedPlayerTakesTheFifthPlaceBeforeAFifthSingle ()
	{
		Account[] five = { Dancer ("a", 1), Dancer ("b", 1), Dancer ("c", 1), Dancer ("d", 1), Dancer ("e", 1) };
		Account groom = Dancer ("g", 1), bride = Dancer ("br", 0);
		// Enter raises round by one, so the groom ends at 5000 below that round's first place,
		// under the fifth single at 4000 below.
		groom.flowersGot = (round + 1) * 100000 - 5000; // below the fifth single
		groom.couple = bride;
		bride.couple = groom;
		groom.coupleState = bride.coupleState = 2;
		// No partner is passed, so the podium has to find the married groom by itself.
		Enter (five);
		GameRun.Until (() => Slot (podium, "PlayerCouple").player != null, "the couple place");
		for (int i = 0; i < 4; i++) {
			Assert.Equal (five [i].nick, podium.transform.Find ("Name" + i).GetComponent<UILabel> ().text);
		}
		Assert.Equal (groom.nick, podium.transform.Find ("Name4").GetComponent<UILabel> ().text);
		Assert.Equal (bride.nick, podium.transform.Find ("Name5").GetComponent<UILabel> ().text);
		Assert.True (podium.activeSelf);
	}
}
