using UnityEngine;

/// <summary>
/// The file picker window of the photo picker; a click (OnClick) closes it.
/// </summary>
public class FileBrowser : MonoBehaviour
{
	private static FileBrowser instance;

	public static FileBrowser GetInstance ()
	{
		return instance;
	}

	void Awake ()
	{
		instance = this;
	}

	void OnClick ()
	{
		gameObject.SetActive (false);
	}
}
