using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's assets of type T from folder through Resources and calls back with each one;
/// an asset stays loaded until every load of it has been unloaded. For the dance clips it also
/// holds the girls' and boys' single and dance animations (six kinds, seven levels).
/// </summary>
public class AssetManager<T> : Singleton<AssetManager<T>> where T : Object
{
	public delegate void OnLoadFinish (T asset, params object[] args);

	public string folder = string.Empty;
	public AnimationClip[,] girlSingleAndDanceAnimations = new AnimationClip[6, 7];
	public AnimationClip[,] boySingleAndDanceAnimations = new AnimationClip[6, 7];
	private Dictionary<string, T> assets = new Dictionary<string, T> ();
	private Dictionary<string, int> counts = new Dictionary<string, int> ();

	public void LoadAsset (MonoBehaviour behaviour, string name, OnLoadFinish callback, params object[] args)
	{
		LoadAsset (behaviour, name, name, callback, args);
	}

	public void LoadAsset (MonoBehaviour behaviour, string path, string name, OnLoadFinish callback, params object[] args)
	{
		string key = folder + "/" + path;
		T asset;
		if (!assets.TryGetValue (key, out asset) || asset == null) {
			asset = Resources.Load (key, typeof(T)) as T;
			assets [key] = asset;
		}
		counts [key] = (counts.ContainsKey (key) ? counts [key] : 0) + 1;
		callback (asset, args);
	}

	/// <summary>
	/// The name an item's dance clips are added under, before their number.
	/// </summary>
	public string GetDecoName (int itemCode)
	{
		return itemCode + "_";
	}

	/// <summary>
	/// Lets a dance clip move only the trunk and waist, over the clip of the legs.
	/// </summary>
	public void SetTrunkAndWaist (AnimationState state)
	{
		state.layer = 1;
	}

	public void Unload (string name, OnLoadFinish callback)
	{
		Unload (name, name, callback);
	}

	public void Unload (string path, string name, OnLoadFinish callback)
	{
		foreach (string key in new List<string> (counts.Keys)) {
			if (key.EndsWith ("/" + path) && --counts [key] <= 0) {
				counts.Remove (key);
				assets.Remove (key);
			}
		}
	}
}
