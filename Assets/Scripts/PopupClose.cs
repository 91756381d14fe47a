using UnityEngine;

/// <summary>
/// A popup's close button: OnClick hides the popup it sits in.
/// </summary>
public class PopupClose : MonoBehaviour
{
	void OnClick ()
	{
		Transform popup = transform;
		while (popup != null && popup.GetComponent<Popup> () == null) {
			popup = popup.parent;
		}
		if (popup != null) {
			popup.gameObject.SetActive (false);
		}
	}
}
