using UnityEngine;

/// <summary>
/// What the platform's SDK reports back to the game, as events the screens listen to. It sits on
/// NetControl, where the platform's messages arrive.
/// </summary>
public class PlatformListener : MonoBehaviour
{
	public delegate void Handler (string json);

	public static event Handler OnInitSuccessHandler;
	public static event Handler OnLoginSuccessHandler;
	public static event Handler OnLogoffSuccessHandler;
	public static event Handler OnMemberCenterBackHandler;
	public static event Handler OnErrorHandler;
	public static event Handler OnLoginErrorHandler;
	public static event Handler OnTakePhotoSuccessHandler;

	/// <summary>The platform's camera saved a photo.</summary>
	void takeGet (string json)
	{
		if (OnTakePhotoSuccessHandler != null)
			OnTakePhotoSuccessHandler (json);
	}
}
