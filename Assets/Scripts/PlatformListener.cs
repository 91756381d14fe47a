using LitJson;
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
		Raise (OnTakePhotoSuccessHandler, json);
	}

	void OnInitSuccess (string json)
	{
		Raise (OnInitSuccessHandler, json);
	}

	/// <summary>The SDK signed the player in: its user id, token and app id go to the platform.</summary>
	void OnLoginSuccess (string json)
	{
		JsonData data = JsonMapper.ToObject (json);
		AndroidPlatform platform = Singleton<Platform>.instance.platform;
		platform.userId = (string)data ["userId"];
		platform.token = (string)data ["token"];
		platform.appId = (string)data ["appId"];
		Raise (OnLoginSuccessHandler, json);
	}

	void OnLogoffSuccess (string json)
	{
		Raise (OnLogoffSuccessHandler, json);
	}

	void OnMemberCenterBack (string json)
	{
		Raise (OnMemberCenterBackHandler, json);
	}

	void OnError (string json)
	{
		Raise (OnErrorHandler, json);
	}

	void OnLoginError (string json)
	{
		Raise (OnLoginErrorHandler, json);
	}

	static void Raise (Handler handler, string json)
	{
		if (handler != null)
			handler (json);
	}
}
