using System.Collections;
using UnityEngine;

/// <summary>
/// Head pictures: fetches a player's picture from Config.headPicUrl and shows it on the target's
/// UITexture.
/// </summary>
public class iconSpriteInit : MonoBehaviour
{
	/// <summary>
	/// Shows the picture the player userIndex saved at headTime; without one (empty headTime) the
	/// target keeps its default picture.
	/// </summary>
	public static void checkAndDownImage (string headTime, int userIndex, GameObject target)
	{
		if (!string.IsNullOrEmpty (headTime)) {
			UITexture texture = target.GetComponent<UITexture> ();
			texture.StartCoroutine (Download (texture, Singleton<Config>.instance.headPicUrl + userIndex + "_" + headTime + ".png"));
		}
	}

	static IEnumerator Download (UITexture texture, string url)
	{
		WWW www = new WWW (url);
		yield return www;
		if (www.error == null) {
			texture.mainTexture = www.texture;
		}
	}

	/// <summary>The head picture loader of the screen, if it has one.</summary>
	public static iconSpriteInit m_iconSpriteInit;

	void Awake ()
	{
		m_iconSpriteInit = this;
	}

	public void checkAndDownImage2 (string headTime, int userIndex, GameObject target)
	{
		checkAndDownImage (headTime, userIndex, target);
	}
}
