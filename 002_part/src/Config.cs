using UnityEngine;

/// <summary>
/// Where the game finds its levels and asset bundles, and which platform it is built for
/// ("Local": no SDK sign-in).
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
}
