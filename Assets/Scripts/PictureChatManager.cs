using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Fetches head pictures from the file server into the picture folder; defaultTexture is the
/// default head picture once loaded.
/// </summary>
public class PictureChatManager
{
	public Texture defaultTexture;

	public void DownloadFile (string name)
	{
		SingletonBehaviour<AssetUpdate>.instance.StartCoroutine (Download (name));
	}

	IEnumerator Download (string name)
	{
		using (WWW www = new WWW (Singleton<Config>.instance.socialUrl + "/HeadIcon/" + name)) {
			yield return www;
			if (www.error == null) {
				PictureModel.GetInstance ();
				File.WriteAllBytes (PictureModel.selfIconPathNoName + name, www.bytes);
			} else {
				Debug.Log (www.error);
			}
		}
	}
}
