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
}
