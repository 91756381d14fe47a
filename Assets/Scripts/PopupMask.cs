using UnityEngine;

/// <summary>
/// The blur layer behind popups; popupCount counts the popups open over it.
/// </summary>
public class PopupMask : MonoBehaviour
{
	public static PopupMask instance;
	public static int popupCount;
	public static GameObject selected;

	void Awake ()
	{
		instance = this;
	}
}
