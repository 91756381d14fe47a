using UnityEngine;

/// <summary>
/// Where the game finds its levels and asset bundles, and which platform it is built for
/// ("Local": no SDK sign-in), and where photos and voice signs go.
/// </summary>
public class Config
{
	public string statePreload = "StatePreLoad";
	public string stateFolder = "State/";
	public string suffixUnity = ".unity3d";
	public string assetRoot = Application.persistentDataPath + "/";
	public string assetRootStreaming = "file://" + Application.streamingAssetsPath + "/";
	public string platformName = "Local";
	/// <summary>
	/// Where the players' head pictures are fetched ("userIndex_headTime.png").
	/// </summary>
	public string headPicUrl = "http://127.0.0.1:16080/HeadPic/";
	/// <summary>Where the platform's camera saves a taken photo (the game reads it with "_s.jpg" and ".jpg").</summary>
	public string photoTempPath = Application.persistentDataPath + "/targetPhoto";
	/// <summary>The file server of photos, voice signs and head pictures.</summary>
	public string socialUrl = "http://127.0.0.1:16080";
}
