using UnityEngine;

/// <summary>
/// The crop window of the photo picker; a click (OnClick) closes it.
/// </summary>
public class PicCutController : MonoBehaviour
{
	private static PicCutController instance;

	public static PicCutController GetInstance ()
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
