using System.IO;
using UnityEngine;

/// <summary>
/// Runs the game's loads across levels: the popup mask, the shared tables that a level needs and
/// the music. waitingLoad counts the loads still running; versionCode is the resources' version.
/// The clips are the local dance motions that StateLogin.loadLocalMotion hands to the dancers.
/// </summary>
public class AssetUpdate : SingletonBehaviour<AssetUpdate>
{
	public int waitingLoad;
	public int versionCode = 25;
	public AnimationClip up, uv, uaa, uab, uac, uad, uae, uaf, uag, uah, uai, uaj, uak, ual, uam, uan, uao, uap, uaq, uar, uas, uat, uau, uav, uaw, uax, uay;
	public AnimationClip up03mtauto, up15mtauto, study01upmt, charm01upmt, upmtboyauto, up03mtboyauto, up15mtboyauto;

	void Awake ()
	{
		LoadDependencies ();
	}

	/// <summary>
	/// Puts the popup mask in the game once; it stays across levels.
	/// </summary>
	public void LoadMask ()
	{
		if (PopupMask.instance == null) {
			Singleton<AssetManager<GameObject>>.instance.folder = "Data";
			Singleton<AssetManager<GameObject>>.instance.LoadAsset (this, "Prefabs/PopupMask", OnMaskLoadFinish);
		}
	}

	private void OnMaskLoadFinish (GameObject asset, params object[] args)
	{
		DontDestroyOnLoad (Instantiate (asset));
	}

	/// <summary>
	/// Loads the shared tables a level reads: the loading tips ("id,text" rows), the items, the
	/// avatars, the achievements, the VIP tables, the Global settings and the channels.
	/// </summary>
	public void LoadDependencies ()
	{
		if (TaskMgr.getInstance._discreteTips.Count == 0) {
			Singleton<AssetManager<TextAsset>>.instance.folder = "Data";
			Singleton<AssetManager<TextAsset>>.instance.LoadAsset (this, "Tips", OnTipsLoadFinish);
		}
		Singleton<AssetManager<TextAsset>>.instance.folder = "Data";
		LoadTable ("Item", text => Singleton<ItemInformationManager>.instance.streamReader = text);
		LoadTable ("Avatar", text => Singleton<AvatarInformationManager>.instance.streamReader = text);
		LoadTable ("Achieve", text => AchieveInformationManager.instance.streamReader = text);
		LoadTable ("VIP", text => Singleton<VIPManager>.instance.streamReader = text);
		LoadTable ("VIPNew", text => Singleton<VIPNewManager>.instance.streamReader = text);
		// The Global table's text (settings and ring prices), which RingPriceText splits.
		LoadTable ("Global", text => UserMgr.getInstance.globalTxt = text);
		// The channel table: a header line, then "planet,channel,name" rows (UserMgr.DiServer).
		LoadTable ("Channel", UserMgr.getInstance.ReadChannels);
	}

	/// <summary>
	/// Loads a table of the Data folder, hands its text to read and unloads it.
	/// </summary>
	private void LoadTable (string name, System.Action<string> read)
	{
		Singleton<AssetManager<TextAsset>>.instance.LoadAsset (this, name, OnTableLoadFinish, name, read);
	}

	private void OnTableLoadFinish (TextAsset asset, params object[] args)
	{
		((System.Action<string>)args [1]) (asset.text);
		Singleton<AssetManager<TextAsset>>.instance.Unload ((string)args [0], OnTableLoadFinish);
	}

	private void OnTipsLoadFinish (TextAsset asset, params object[] args)
	{
		StringReader reader = new StringReader (asset.text);
		for (string line = reader.ReadLine (); line != null; line = reader.ReadLine ()) {
			string[] row = line.Split (new char[] { ',' }, 2);
			int id;
			if (row.Length == 2 && int.TryParse (row [0], out id)) {
				TaskMgr.getInstance._discreteTips [id] = row [1];
			}
		}
		Singleton<AssetManager<TextAsset>>.instance.Unload ("Tips", OnTipsLoadFinish);
	}

	/// <summary>
	/// Plays the song of the music table on the source.
	/// </summary>
	public void LoadMusicByID (AudioSource source, int id)
	{
		Singleton<AssetManager<AudioClip>>.instance.folder = "Music";
		Singleton<AssetManager<AudioClip>>.instance.LoadAsset (this, Singleton<MusicInfoManager>.instance.GetSongNameByID (id), OnMusicLoadFinish, source);
	}

	/// <summary>
	/// Plays the song file of the Music folder on the source.
	/// </summary>
	public void LoadMusic (AudioSource source, string name, bool loop)
	{
		source.loop = loop;
		Singleton<AssetManager<AudioClip>>.instance.folder = "Music";
		Singleton<AssetManager<AudioClip>>.instance.LoadAsset (this, name, OnMusicLoadFinish, source);
	}

	private void OnMusicLoadFinish (AudioClip asset, params object[] args)
	{
		AudioSource source = (AudioSource)args [0];
		source.clip = asset;
		source.Play ();
	}

	/// <summary>
	/// The UI atlases loaded so far, by name.
	/// </summary>
	public System.Collections.Generic.Dictionary<string, UIAtlas> atlases = new System.Collections.Generic.Dictionary<string, UIAtlas> ();

	/// <summary>Textures still waiting to be unloaded.</summary>
	public int waitingUnload;
}
