using UnityEngine;

/// <summary>
/// The update level's state object; it feeds the banner table (Data/Announce) to AnnounceManager,
/// and its instance runs the coroutines of managers that are no behaviours (the banner loader).
/// </summary>
public class StateUpdate : MonoBehaviour
{
	public static StateUpdate instance;

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		Singleton<AssetManager<TextAsset>>.instance.folder = "Data";
		Singleton<AssetManager<TextAsset>>.instance.LoadAsset (this, "Announce", OnAnnounceLoadFinish);
	}

	private void OnAnnounceLoadFinish (TextAsset asset, params object[] args)
	{
		AnnounceManager.instance.streamReader = asset.text;
		Singleton<AssetManager<TextAsset>>.instance.Unload ("Announce", OnAnnounceLoadFinish);
	}
}
