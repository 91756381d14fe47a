using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's assets of type T from folder through Resources and calls back with each one;
/// an asset stays loaded until every load of it has been unloaded.
/// </summary>
public class AssetManager<T> : Singleton<AssetManager<T>> where T : Object
{
	public delegate void LoadFinish (T asset, params object[] args);

	public string folder = string.Empty;
	private Dictionary<string, T> assets = new Dictionary<string, T> ();
	private Dictionary<string, int> counts = new Dictionary<string, int> ();

	public void LoadAsset (MonoBehaviour behaviour, string name, LoadFinish callback, params object[] args)
	{
		LoadAsset (behaviour, name, name, callback, args);
	}

	public void LoadAsset (MonoBehaviour behaviour, string path, string name, LoadFinish callback, params object[] args)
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

	public void Unload (string name, LoadFinish callback)
	{
		Unload (name, name, callback);
	}

	public void Unload (string path, string name, LoadFinish callback)
	{
		foreach (string key in new List<string> (counts.Keys)) {
			if (key.EndsWith ("/" + path) && --counts [key] <= 0) {
				counts.Remove (key);
				assets.Remove (key);
			}
		}
	}
}
