using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dance motions loaded for the dancers on screen.
/// </summary>
public class MotionMgr
{
	private static MotionMgr instance;
	private List<string> motionAssets = new List<string> ();

	public static MotionMgr getInstance {
		get {
			if (instance == null) {
				instance = new MotionMgr ();
			}
			return instance;
		}
	}

	/// <summary>
	/// Unloads every motion loaded so far, before a level change.
	/// </summary>
	public void DestroyMotionAssets ()
	{
		foreach (string name in motionAssets) {
			Singleton<AssetManager<AnimationClip>>.instance.Unload (name, null);
		}
		motionAssets.Clear ();
	}

	private List<AnimationClip> maleMotions = new List<AnimationClip> ();
	private List<AnimationClip> femaleMotions = new List<AnimationClip> ();

	/// <summary>
	/// Clip index of the set last loaded for men, or null while it is not loaded.
	/// </summary>
	public AnimationClip GetMaleMotion (int index)
	{
		return index < maleMotions.Count ? maleMotions [index] : null;
	}

	public AnimationClip GetFemaleMotion (int index)
	{
		return index < femaleMotions.Count ? femaleMotions [index] : null;
	}

	public void SetMaleMotion (int index, AnimationClip clip)
	{
		maleMotions [index] = clip;
	}

	public void SetFemaleMotion (int index, AnimationClip clip)
	{
		femaleMotions [index] = clip;
	}

	/// <summary>
	/// The creation screen's set: the six idles motion_00 to motion_05.
	/// </summary>
	public void loadDaijiMaleMotionFromResources (MonoBehaviour behaviour, string motion)
	{
		Load (behaviour, maleMotions, motion, 6);
	}

	public void loadDaijiFemaleMotionFromResources (MonoBehaviour behaviour, string motion)
	{
		Load (behaviour, femaleMotions, motion, 6);
	}

	/// <summary>
	/// The profile's set: the six idles, then the pair poses (right, left, with a woman).
	/// </summary>
	public void LoadInfoMaleMotionFromResources (MonoBehaviour behaviour, string motion)
	{
		Load (behaviour, maleMotions, motion, 6, "pose_MM_R", "pose_MM_L", "pose_man_qing");
	}

	public void LoadInfoFemaleMotionFromResources (MonoBehaviour behaviour, string motion)
	{
		Load (behaviour, femaleMotions, motion, 6, "pose_WW_R", "pose_WW_L", "pose_woman_qing");
	}

	/// <summary>
	/// The talent screen's set: the first idle, then the pair poses of that screen.
	/// </summary>
	public void LoadTalentMaleMotionFromResources (MonoBehaviour behaviour, string motion)
	{
		Load (behaviour, maleMotions, motion, 1, "pose_MM_R_0", "pose_MM_L_0", "pose_man_qing_0");
	}

	public void LoadTalentFemaleMotionFromResources (MonoBehaviour behaviour, string motion)
	{
		Load (behaviour, femaleMotions, motion, 1, "pose_WW_R_0", "pose_WW_L_0", "pose_woman_qing_0");
	}

	private void Load (MonoBehaviour behaviour, List<AnimationClip> motions, string motion, int idles, params string[] poses)
	{
		List<string> names = new List<string> ();
		for (int i = 0; i < idles; i++) {
			names.Add (motion + "_" + i.ToString ().PadLeft (2, '0'));
		}
		names.AddRange (poses);
		motions.Clear ();
		Singleton<AssetManager<AnimationClip>>.instance.folder = "Motion";
		foreach (string name in names) {
			motions.Add (null);
			motionAssets.Add (name);
			Singleton<AssetManager<AnimationClip>>.instance.LoadAsset (behaviour, name, OnMotionLoadFinish, motions, motions.Count - 1);
		}
	}

	private void OnMotionLoadFinish (AnimationClip asset, params object[] args)
	{
		((List<AnimationClip>)args [0]) [(int)args [1]] = asset;
	}
}
