// Stand-ins for the mobile SDKs the game calls (not rebuilt): the Android bridge (there is no Java
// here: calls do nothing but go to the log, and answer the type's default), ShareSDK (keeps its
// configuration; shares nothing) and DataEye's account analytics (remembers the account only).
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
		public AndroidJavaClass (string className) : base (className)
		{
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
