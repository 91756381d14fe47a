using UnityEngine;

/// <summary>
/// The camera window of the photo picker; a click (OnClick) closes it.
/// </summary>
public class CamController : MonoBehaviour
{
	private static CamController instance;

	public static CamController GetInstance ()
	{
		return instance;
	}

	void Awake ()
	{
		instance = this;
	}

	/// <summary>Lets go of the camera: the window goes.</summary>
	public void myDestroy ()
	{
		Destroy (gameObject);
	}

	void OnClick ()
	{
		gameObject.SetActive (false);
	}
}
