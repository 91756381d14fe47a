using UnityEngine;

/// <summary>
/// Sits on a dancer's holder on the screens that show one; avatar is the dancer made there.
/// </summary>
public class UIAvatarShow : MonoBehaviour
{
	public GameObject avatar;
}
