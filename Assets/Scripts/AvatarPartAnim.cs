using UnityEngine;

/// <summary>
/// Sits on a dancer's part child (named after its PlayerPart); avatarPart is what that part shows.
/// </summary>
public class AvatarPartAnim : MonoBehaviour
{
	public GameObject avatarPart;
}
