using System.Linq;
using UnityEngine;
using Xunit;

public class TalentTests
{
	/// <summary>A player logged in and in the talent level.</summary>
	static Account Enter ()
	{
		Account me = GameRun.Player ("talent");
		GameRun.LogIn (me);
		Preload.PreloadScene ("StateTalent");
		GameRun.Until (() => Application.loadedLevelName == "StateTalent", "the talent level");
		return me;
	}

	static Account Dancer (string name, byte sex, params int[] worn)
	{
		Account a = GameRun.Player (name);
		a.sex = sex;
		foreach (int code in worn) {
			a.worn.Add (new[] { code, 0 });
		}
		return a;
	}

	/// <summary>Opens a talent screen and asks for the names' details, as the talent list does.</summary>
	static GameObject Open (string screen, params string[] names)
	{
		GameObject dlg = GameObject.Find ("UI Root (2D)/Camera/Anchor - TopLeft/PanelBase").transform.Find (screen).gameObject;
		dlg.SetActive (true);
		Host.Frame ();
		foreach (string name in names) {
			Singleton<ClientSocket>.instance.SendMessage (700, 9, name);
		}
		return dlg;
	}

	static PlayerControl Slot (GameObject dlg, string holder)
	{
		return dlg.transform.Find (holder).GetComponent<PlayerControl> ();
	}

	[Fact]
	public void PodiumFillsFourSlotsThenTheCoupleInSlotFour ()
	{
		Enter ();
		Account[] five = { Dancer ("m", 1, 10202), Dancer ("w", 0), Dancer ("m", 1), Dancer ("w", 0), Dancer ("w", 0) };
		Account partner = Dancer ("p", 1);
		TalentManager talent = Singleton<TalentManager>.instance;
		talent.strTalentName = five.Select (a => a.nick).Concat (new[] { partner.nick }).ToArray ();
		GameObject dlg = Open ("TalentMainDlg", talent.strTalentName.Take (5).ToArray ());
		GameRun.Until (() => Slot (dlg, "PlayerCouple").motionName == "pose_man_qing_0", "the couple pose");
		string[] clips = { "man_jiewu_00", "woman_talent_00", "man_talent_00", "woman_talent_00" };
		for (int i = 0; i < 4; i++) {
			PlayerControl slot = Slot (dlg, "Player" + i);
			Assert.Equal (five [i].nick, dlg.transform.Find ("Name" + i).GetComponent<UILabel> ().text);
			Assert.Equal (five [i].nick + "back", slot.player.name);
			Assert.Equal (clips [i], slot.motionName);
		}
		Assert.Equal (10202, Slot (dlg, "Player0").player.transform.Find ("Coat").GetComponent<AttachmentField> ().itemCode);
		Assert.Equal (partner.nick, dlg.transform.Find ("Name5").GetComponent<UILabel> ().text);
		Assert.Equal (five [4].nick + "back", Slot (dlg, "Player4").player.name);
		Assert.Equal ("pose_woman_qing_0", Slot (dlg, "Player4").motionName);
		Assert.Equal (partner.nick + "backtwo", Slot (dlg, "PlayerCouple").player.name);
		Assert.True (HideSceneLoad.ShowScene);
	}

	[Fact]
	public void CoupleItemGivesEachPartnerTheHalfOfHisSex ()
	{
		Enter ();
		Account[] five = { Dancer ("a", 1), Dancer ("b", 1), Dancer ("c", 1), Dancer ("d", 1), Dancer ("e", 0, 100021) };
		Account partner = Dancer ("f", 1);
		Singleton<TalentManager>.instance.strTalentName = five.Select (a => a.nick).Concat (new[] { partner.nick }).ToArray ();
		GameObject dlg = Open ("TalentMainDlg", five.Select (a => a.nick).ToArray ());
		GameRun.Until (() => Slot (dlg, "Player4").motionName == "couple_a_w_00", "the woman's half in slot 4");
		GameRun.Until (() => Slot (dlg, "PlayerCouple").motionName == "couple_a_m_00", "the man's half for the partner");
	}

	[Fact]
	public void AnUnknownItemIsSkippedAndTheRestReadInPlace ()
	{
		Enter ();
		GameObject dlg = Open ("TalentMainDlg", Dancer ("u", 1, 99999, 10502).nick);
		GameRun.Until (() => Slot (dlg, "Player0").motionName == "man_kuwu_00", "the cap's motion");
		Assert.Equal (10502, Slot (dlg, "Player0").player.transform.Find ("Slot5").GetComponent<AttachmentField> ().itemCode);
		Assert.Null (Slot (dlg, "Player0").player.transform.Find ("vip_round(Clone)"));
	}

	[Fact]
	public void AFailedDetailHidesThePodiumWithAPrompt ()
	{
		Enter ();
		GameObject dlg = Open ("TalentMainDlg", "nobody");
		GameRun.Until (() => GameRun.Prompts ().Contains ("该玩家不存在"), "the prompt");
		Assert.False (dlg.activeSelf);
	}

	static bool Effect (string name)
	{
		return Host.SceneObjects.Any (go => go.name == name + "(Clone)");
	}

	[Fact]
	public void ProfileShowsTheOwnDancerAndUpdatesTheOwnFields ()
	{
		Account me = Enter ();
		me.sex = 1;
		me.level = 20;
		me.vip = 1;
		me.province = "广东";
		me.city = "深圳";
		me.coupleState = 1;
		me.couple = Dancer ("c", 0);
		GameObject dlg = Open ("PlayerInfoTalent", me.nick);
		GameRun.Until (() => Slot (dlg, "Player").motionName.StartsWith ("man_daiji_0"), "the dancer's idle");
		Assert.Equal (me.nick + "back", Slot (dlg, "Player").player.name);
		UserMgr user = UserMgr.getInstance;
		Assert.Equal (new object[] { (ushort)20, me.couple.nick, (byte)1, "广东", "深圳" }, new object[] { user.Level, user.strCoupleNick, user.byCoupleState, user.strProvince, user.strCity });
		Assert.True (Effect ("jiaoxia_yinfu_p3"));
		dlg.SetActive (false);
		Host.Frame ();
		Assert.False (Effect ("jiaoxia_yinfu_p3"));
	}

	[Fact]
	public void CoupleProfileAsksForThePartnerAndPosesBoth ()
	{
		Enter ();
		Account him = Dancer ("h", 1), her = Dancer ("s", 0);
		him.couple = her;
		him.coupleState = 2;
		him.vip = her.vip = 1;
		Singleton<TalentManager>.instance.talentKind = TalentManager.TalentKind.Talent_Couple;
		UserMgr.getInstance.byStatePlayerInfo = 1;
		GameObject dlg = Open ("PlayerInfoTalent", him.nick);
		GameRun.Until (() => Slot (dlg, "Player2").motionName == "pose_woman_qing", "her pose");
		GameRun.Until (() => Slot (dlg, "Player").motionName == "pose_man_qing", "his pose");
		Assert.Equal (her.nick + "backtwo", Slot (dlg, "Player2").player.name);
		Assert.Equal (2, Host.SceneObjects.Count (go => go.name == "jiaoxia_yinfu_p3(Clone)"));
		Object.Destroy (dlg);
		Host.Frame ();
		Assert.False (Effect ("jiaoxia_yinfu_p3"));
		Assert.Equal (0, UserMgr.getInstance.byStatePlayerInfo);
	}

	[Fact]
	public void CoupleItemGivesTheProfilesPairTheirHalves ()
	{
		Enter ();
		Account him = Dancer ("h", 1, 100021);
		him.couple = Dancer ("s", 0);
		him.coupleState = 2;
		Singleton<TalentManager>.instance.talentKind = TalentManager.TalentKind.Talent_Couple;
		GameObject dlg = Open ("PlayerInfoTalent", him.nick);
		GameRun.Until (() => Slot (dlg, "Player2").motionName.StartsWith ("couple_a_w_0"), "her half");
		GameRun.Until (() => Slot (dlg, "Player").motionName.StartsWith ("couple_a_m_0"), "his half");
	}
}
