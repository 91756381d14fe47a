using UnityEngine;

/// <summary>
/// The Android platform: the game's calls into the Java side of the app, which signs in through
/// the platform's SDK and answers through PlatformListener.
/// </summary>
public class AndroidPlatform
{
	public string platformName = Singleton<Config>.instance.platformName;
	public string userId = string.Empty;
	public string token = string.Empty;
	public string appId = string.Empty;
	public string weChatId = string.Empty;
	public bool needSwitchAccount;
	public bool needLogoff;

	public void InvokeMethod (string methodName)
	{
		new AndroidJavaClass ("com.unity3d.player.UnityPlayer").CallStatic (methodName);
	}

	public void login ()
	{
		InvokeMethod ("login");
	}

	public void logout ()
	{
		InvokeMethod ("logout");
	}

	public void logoff ()
	{
		InvokeMethod ("logoff");
	}

	public void switchAccount ()
	{
		InvokeMethod ("switchAccount");
	}

	public void showFloatBar ()
	{
		InvokeMethod ("showFloatBar");
	}

	public void hideFloatBar ()
	{
		InvokeMethod ("hideFloatBar");
	}

	/// <summary>
	/// Hands a recharge order (JSON) to the platform's payment.
	/// </summary>
	public void recharge (string json)
	{
		new AndroidJavaClass ("com.unity3d.player.UnityPlayer").CallStatic ("recharge", json);
	}
}
