// Stand-ins for the mobile SDKs the game calls (not rebuilt): the Android bridge (there is no Java
// here: calls do nothing but go to the log, and answer the type's default), a plain sign-in of the
// platform Host.signIn names (login answers a user id made from it and a fresh token, logoff
// answers at once), ShareSDK (keeps its configuration; shares nothing) and DataEye's account
// analytics (remembers the account only).
using System.Collections;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private string className;

		public AndroidJavaObject (string className, params object[] args)
		{
			this.className = className;
		}

		public void CallStatic (string methodName, params object[] args)
		{
			Host.Log ("java " + className + "." + methodName + "(" + string.Join (", ", args) + ")");
		}

		public T CallStatic<T> (string methodName, params object[] args)
		{
			return default(T);
		}

		public T GetStatic<T> (string fieldName)
		{
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		private string device;

		public AndroidJavaClass (string className) : base (className)
		{
			device = className;
		}

		/// <summary>
		/// The app's camera activity: TakePhoto(activity, callback, path, width, height) pauses the
		/// game; a frame later it leaves a blank photo at path + ".jpg" and its width by height
		/// thumbnail at path + "_s.jpg", reports the path to the game's platform listener (on
		/// NetControl) through the callback message, and the game resumes.
		/// </summary>
		public new void CallStatic (string methodName, params object[] args)
		{
			base.CallStatic (methodName, args);
			if (device == "com.unity3d.takephoto.TakePhotoActivity" && methodName == "TakePhoto") {
				Host.Pause (true);
				GameObject listener = GameObject.Find ("NetControl");
				Host.StartCoroutine (listener.GetComponent<MonoBehaviour> (), TakePhoto (listener, (string)args [1], (string)args [2], (int)args [3], (int)args [4]), "TakePhoto");
			} else if (device == "com.unity3d.player.UnityPlayer" && Host.signIn != null && methodName == "login") {
				string user = Host.signIn + "_" + SystemInfo.deviceUniqueIdentifier;
				GameObject.Find ("NetControl").SendMessage ("OnLoginSuccess", "{\"userId\":\"" + user + "\",\"token\":\"" + System.Guid.NewGuid ().ToString ("N") + "\",\"appId\":\"" + Host.signIn + "\"}");
			} else if (device == "com.unity3d.player.UnityPlayer" && Host.signIn != null && methodName == "logoff") {
				GameObject.Find ("NetControl").SendMessage ("OnLogoffSuccess", "{}");
			}
		}

		static IEnumerator TakePhoto (GameObject listener, string callback, string path, int width, int height)
		{
			yield return null;
			System.IO.File.WriteAllBytes (path + ".jpg", new Texture2D (640, 640).EncodeToPNG ());
			System.IO.File.WriteAllBytes (path + "_s.jpg", new Texture2D (width, height).EncodeToPNG ());
			listener.SendMessage (callback, "{\"path\":\"" + path + "\"}");
			Host.Pause (false);
		}
	}
}

namespace cn.sharesdk.unity3d
{
	public enum PlatformType
	{
		WeChat,
		WeChatMoments
	}

	public enum ResponseState
	{
		Begin,
		Success,
		Fail,
		Cancel
	}

	public static class ShareSDK
	{
		public static string callbackObjectName;
		public static string appKey;
		public static Hashtable configs = new Hashtable ();

		public static void setCallbackObjectName (string name)
		{
			callbackObjectName = name;
		}

		public static void open (string key)
		{
			appKey = key;
		}

		public static void setPlatformConfig (PlatformType type, Hashtable config)
		{
			configs [type] = config;
		}
	}
}

public static class DCAccount
{
	public static string accountId;

	public static void login (string id)
	{
		accountId = id;
	}

	public static void logout ()
	{
		accountId = null;
	}
}
