/*
 * Builds a dancer holder in the community hall and drives it with messages, as the dancer screens
 * do: SetSex and SetVIPNewLevel first, then Create with a PlayerField, then three frames. Outfit
 * reads the combined skinned mesh's material names, Worn reads the item code on a slot's
 * attachment, and Clones spots root-level clones left over from building. Holder clears the
 * backpack and the log, so item quality and the exception checks depend only on each test's own
 * steps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AvatarTests
{
	/// <summary>A dancer's holder as the dancer screens have it, with the shared tables loaded.</summary>
	static PlayerControl Holder ()
	{
		GameRun.Start ("StateCommunityHall");
		ModelLocator.getInstance.CurState = State.StateLobby;
		SingletonBehaviour<AssetUpdate>.instance.LoadDependencies ();
		// Emptied so that a wing's quality comes only from the entries a test adds itself.
		BackpackManager.instance.items.Clear ();
		lock (Host.log) {
			Host.log.Clear ();
		}
		PlayerControl control = new GameObject ("PlayerControl").AddComponent<PlayerControl> ();
		control.malePrefab = (GameObject)Resources.Load ("Data/Prefabs/DancerMale", typeof(GameObject));
		control.femalePrefab = (GameObject)Resources.Load ("Data/Prefabs/DancerFemale", typeof(GameObject));
		return control;
	}

	/// <summary>A field named name wearing the given slot, item pairs.</summary>
	static PlayerField Field (string name, params int[] slotItems)
	{
		PlayerField field = new PlayerField ();
		field.PlayerName = name;
		// Reads the arguments as slot, item pairs; an odd count would index past the end.
		// Field("5") wears nothing.
		for (int i = 0; i < slotItems.Length; i += 2) {
			field.parts [slotItems [i]] = slotItems [i + 1];
		}
		return field;
	}

	static void Dress (PlayerControl control, byte sex, int vip, PlayerField field)
	{
		control.SendMessage ("SetSex", sex);
		control.SendMessage ("SetVIPNewLevel", vip);
		control.SendMessage ("Create", field);
		Host.RunFrames (3);
	}

	/// <summary>The items of the combined outfit, in slot order.</summary>
	static string[] Outfit (GameObject dancer)
	{
		// Unity appends " (Instance)" to instanced material names, so the suffix is stripped to
		// leave the item code.
		return dancer.GetComponent<SkinnedMeshRenderer> ().materials.Select (m => m.name.Replace (" (Instance)", "")).ToArray ();
	}

	static int Worn (GameObject dancer, int slot)
	{
		// Slots with a PlayerPart value are found by that name; any other slot number is found as
		// "Slot" followed by the number.
		return dancer.transform.Find (System.Enum.IsDefined (typeof(PlayerPart), slot) ? ((PlayerPart)slot).ToString () : "Slot" + slot).GetComponent<AttachmentField> ().itemCode;
	}

	static bool Clones ()
	{
		return Host.SceneObjects.Any (go => go.name.EndsWith ("(Clone)") && go.transform.parent == null);
	}

	[Fact]
	public void CreateDressesTheDancerAndRedressesIt ()
	{
		PlayerControl control = Holder ();
		// The asserted codes differ from the field's: 10001 is worn as 10003 and 10601 as 10603.
		// Worn codes are therefore derived from the whole field, the effect flags and this
		// backpack quality, not copied.
		BackpackManager.instance.items [10601] = new BackpackManager.BackpackInformation { quality = 2 };
		PlayerField field = Field ("1", 0, 10001, 2, 10201, 3, 10301, 5, 10502, 6, 10601);
		field.partsEft [2] = 1;
		Dress (control, 1, 0, field);
		GameObject dancer = control.player;
		Assert.Equal ("1", dancer.name);
		Assert.Equal (new[] { "10003", "10201", "10301", "10502", "10603" }, Outfit (dancer));
		Assert.Equal (new[] { 10003, 10201, 10603 }, new[] { Worn (dancer, 0), Worn (dancer, 2), Worn (dancer, 6) });
		Assert.NotNull (dancer.transform.Find ("Bip01/Bip01 Head/glow_Bip01 Head"));
		Assert.Equal ("m_flystay", dancer.animation.clip.name);
		// The temporary mesh used while combining must be gone once dressing ends.
		Assert.Null (GameObject.Find ("mesh(Clone)"));
		Assert.False (Clones ());

		Dress (control, 1, 0, Field ("1", 2, 100006, 4, 10401));
		// Redressing reuses the same dancer object, and the head glow of the earlier outfit is
		// removed.
		Assert.Same (dancer, control.player);
		Assert.Equal (new[] { "100006", "10401" }, Outfit (dancer));
		Assert.Null (dancer.transform.Find ("Bip01/Bip01 Head/glow_Bip01 Head"));
		Assert.False (Clones ());
		Assert.DoesNotContain (Host.log, line => line.StartsWith ("Exception"));
	}

	[Fact]
	public void VipLevelPutsTheRoundUnderTheDancersFeet ()
	{
		PlayerControl control = Holder ();
		Dress (control, 1, 3, Field ("2", 2, 10201));
		// Dressing twice at the same VIP level still leaves exactly one round under the dancer.
		Dress (control, 1, 3, Field ("2", 2, 10201));
		GameObject dancer = control.player;
		Transform round = dancer.transform.Find ("vip_round(Clone)");
		Assert.Single (dancer.GetComponentsInChildren<Transform> (), t => t.name == "vip_round(Clone)");
		// The round's texture is picked by the VIP level, here 3.
		Assert.Equal ("vip3", round.GetChild (0).renderer.materials [0].GetTexture ("_MainTex").name);
		dancer.transform.position = new Vector3 (1, 2, 3);
		Host.Frame ();
		Transform feet = dancer.transform.Find ("Bip01/Bip01 Footsteps");
		// After a frame the round follows the footsteps bone in x and z and sits 0.1 above the
		// dancer's y, so 2 + 0.1 = 2.1.
		Assert.Equal (new Vector3 (feet.position.x, 2.1f, feet.position.z), round.position);
	}

	static AnimationClip Clip (string name)
	{
		AnimationClip clip = new AnimationClip ();
		clip.name = name;
		clip.length = 1f;
		return clip;
	}

	static string Play (PlayerControl control, object clip)
	{
		control.SendMessage ("IsPlayingAnim");
		control.SendMessage ("AnimationCrossFade", clip);
		Host.Frame ();
		// Returns the motion the holder reports after one frame, which the assertions compare with
		// the clip asked for.
		return control.motionName;
	}

	[Fact]
	public void MotionsPlayByIdByNameAndTheVipClipBySex ()
	{
		PlayerControl control = Holder ();
		Dress (control, 1, 0, Field ("3", 2, 10201));
		MotionMgr.getInstance.loadDaijiMaleMotionFromResources (control, "man_daiji");
		for (int i = 0; i < 6; i++) {
			control.SendMessage ("LoadPlayerOneMotion", MotionMgr.getInstance.GetMaleMotion (i));
		}
		control.LoadPlayerOneMotion (Clip ("VIP_man"));
		control.LoadPlayerOneMotion (Clip ("VIP_woman"));
		Assert.NotNull (control.player.animation.GetClip ("VIP_man"));
		// An int argument picks the motion by its number, so 3 plays man_daiji_03.
		Assert.Equal ("man_daiji_03", Play (control, 3));
		Assert.True (control.player.animation.IsPlaying ("man_daiji_03"));
		// A crossfade sent 2.1 seconds after the last IsPlayingAnim leaves the motion unchanged,
		// while one sent right after IsPlayingAnim switches it.
		control.SendMessage ("IsPlayingAnim");
		Host.Wait (2.1f);
		control.SendMessage ("AnimationCrossFade", "man_daiji_01");
		Host.Frame ();
		Assert.Equal ("man_daiji_03", control.motionName);
		Assert.Equal ("man_daiji_01", Play (control, "man_daiji_01"));
		Host.Wait (2.1f);
		// Asking a male dancer for the female VIP clip plays the male one.
		Assert.Equal ("VIP_man", Play (control, "VIP_woman"));
		Host.Wait (1.1f);
		// An unknown clip name keeps the current motion.
		Assert.Equal ("VIP_man", Play (control, "VIP_missing"));
		Assert.Equal ("man_daiji_02", Play (control, 2));
		Assert.DoesNotContain (Host.log, line => line.StartsWith ("Exception"));
	}

	/// <summary>
	/// Receives the messages the holder sends to the UI root and records each one with the dancer's
	/// name.
	/// </summary>
	class Profile : MonoBehaviour
	{
		public List<string> calls = new List<string> ();

		void OpenUserInfoDialog (GameObject go)
		{
			calls.Add ("open " + go.name);
		}

		void BanPlayer (GameObject go)
		{
			calls.Add ("ban " + go.name);
		}
	}

	[Fact]
	public void OneTapOpensTheProfileTwoBan ()
	{
		PlayerControl control = Holder ();
		Profile profile = GameObject.Find ("UI Root (2D)").AddComponent<Profile> ();
		Dress (control, 0, 0, Field ("4", 2, 10201));
		control.SendMessage ("PlayerClick", control.player);
		// One tap opens the profile only after a delay of more than 0.2 and at most 0.35 seconds,
		// leaving room for a second tap.
		Host.Wait (0.2f);
		Assert.Empty (profile.calls);
		Host.Wait (0.15f);
		Assert.Equal (new[] { "open 4" }, profile.calls);
		control.SendMessage ("PlayerClick", control.player);
		Host.Frame ();
		// A second tap followed by BanPlayer within the delay ends with the ban alone; no second
		// open is recorded.
		control.SendMessage ("BanPlayer", control.player);
		Host.Wait (0.5f);
		Assert.Equal (new[] { "open 4", "ban 4" }, profile.calls);
	}

	[Fact]
	public void BonesAreListed ()
	{
		PlayerControl control = Holder ();
		Dress (control, 1, 0, Field ("5"));
		Assert.Equal (new[] { "Bip01", "Bip01 Head", "Bip01 Footsteps" }, control.player.GetComponent<AllBones> ().bones.Select (b => b.name));
	}

	[Fact]
	public void AnItemWithoutItsSlotMarkDoesNotStopTheDancer ()
	{
		PlayerControl control = Holder ();
		// Item 99999 in slot 7 has no slot mark, so it is left out and the rest of the outfit
		// still builds.
		Dress (control, 1, 0, Field ("6", 2, 10201, 7, 99999));
		Assert.Equal (new[] { "10201" }, Outfit (control.player));
		Dress (control, 1, 0, Field ("6", 3, 10301));
		Assert.Equal (new[] { "10301" }, Outfit (control.player));
		Dress (control, 1, 0, Field ("6", 2, 10201, 5, 10301)); // an item in another part's slot is left out
		Assert.Equal (new[] { "10201" }, Outfit (control.player));
		Assert.False (Clones ());
		Assert.DoesNotContain (Host.log, line => line.StartsWith ("Exception"));
	}

	[Fact]
	public void OutfitAvatarsGoByPriorityAndTheWingByItsQuality ()
	{
		PlayerControl control = Holder ();
		AvatarInformationManager avatars = AvatarInformationManager.instance;
		// The motion name comes from the outfit's items by priority.
		Assert.Equal ("man_kuwu", avatars.GetMotionName (new[] { 10202, 10502, 10604 }));
		// Returns the avatar of the item that carries a two-dancer motion, or null when no worn
		// item has one.
		Assert.Equal (100021, avatars.DoubleMotionAvatar (new[] { 10202, 100021 }).itemCode);
		Assert.Null (avatars.DoubleMotionAvatar (new[] { 10202, 10502 }));
		Assert.True (avatars.isDoubleMotion ("couple_a_w_02"));
		Assert.False (avatars.isDoubleMotion ("man_kuwu_02"));
		Assert.Equal (10001, avatars [10202].ChangeAvatar (new[] { 10001 }, true) [0]);
		Assert.True (UserMgr.getInstance.IsWholeCoat (100021));
		Assert.False (UserMgr.getInstance.IsWholeCoat (10201));
		PlayerField field = Field ("7", 0, 10001, 2, 10202, 5, 10502, 6, 10601);
		field.partsEft [6] = 1;
		Dress (control, 1, 0, field);
		// With the effect flag on slot 6 and no backpack entry, the wing is worn as 10602, and the
		// hair code also changes with the other items.
		Assert.Equal (new[] { 10002, 10602 }, new[] { Worn (control.player, 0), Worn (control.player, 6) });
	}

	[Fact]
	public void WingsSetTheDancersIdle ()
	{
		PlayerControl control = Holder ();
		// A female dancer's wing sets her idle to w_flystay.
		Dress (control, 0, 0, Field ("8", 6, 110601));
		Assert.Equal ("w_flystay", control.motionName);
		Dress (control, 0, 0, Field ("8", 2, 10201));
		// Taking the wing off removes its clip and leaves the dancer without an animation playing.
		Assert.Null (control.player.animation.GetClip ("w_flystay"));
		Assert.False (control.player.animation.isPlaying);
		Dress (control, 0, 0, Field ("8", 6, 10604));
		// Wing 10604 gives m_liuguang even on a female dancer.
		Assert.Equal ("m_liuguang", control.motionName);
	}
}
