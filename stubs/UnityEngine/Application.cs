// Stand-in for Unity's Application, Time, Input and the platform enums: levels load through the
// Host's level hook at the end of the frame; time advances by a fixed step each frame; keys are the
// ones the host presses; Quit ends the host.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		WindowsEditor,
		IPhonePlayer,
		Android
	}

	public enum KeyCode
	{
		None,
		Escape,
		Return,
		Space,
		Home,
		Menu
	}

	public static class Application
	{
		public static RuntimePlatform platform {
			get { return Host.platform; }
		}

		public static string persistentDataPath {
			get { return Host.persistentDataPath; }
		}

		public static string streamingAssetsPath {
			get { return Path.Combine (Host.resourcesPath, "..", "StreamingAssets"); }
		}

		public static string loadedLevelName {
			get { return Host.loadedLevelName; }
		}

		public static bool isLoadingLevel {
			get { return Host.pendingLevel != null; }
		}

		public static void LoadLevel (string name)
		{
			Host.pendingLevel = name;
		}

		public static AsyncOperation LoadLevelAsync (string name)
		{
			Host.pendingLevel = name;
			Host.pendingOperation = new AsyncOperation ();
			return Host.pendingOperation;
		}

		public static void Quit ()
		{
			Host.Quit ();
		}
	}

	public static class Time
	{
		public static float time {
			get { return Host.time; }
		}

		public static float deltaTime {
			get { return Host.frameTime; }
		}

		public static int frameCount {
			get { return Host.frameCount; }
		}
	}

	public static class Input
	{
		public static bool GetKeyDown (KeyCode key)
		{
			return Host.keysDown.Contains (key);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Host.Log ("" + message);
		}

		public static void LogWarning (object message)
		{
			Host.Log ("Warning: " + message);
		}

		public static void LogError (object message)
		{
			Host.Log ("Error: " + message);
		}

		public static void LogException (System.Exception exception)
		{
			Host.Log ("Exception: " + exception);
		}
	}
}
