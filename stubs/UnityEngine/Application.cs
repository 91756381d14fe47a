// Stand-in for Unity's Application, Time, Input, the location service, the microphone and the
// platform enums: levels load through the Host's level hook at the end of the frame; time advances
// by a fixed step each frame; keys are the ones the host presses; Quit ends the host; the location
// is the one the host sets; the microphone records silence.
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
		public static readonly LocationService location = new LocationService ();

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

	public enum LocationServiceStatus
	{
		Stopped,
		Running,
		Failed
	}

	public struct LocationInfo
	{
		public float latitude;
		public float longitude;
	}

	/// <summary>The device's location: the position the host sets (Host.location), if any.</summary>
	public class LocationService
	{
		public LocationServiceStatus status;

		public LocationInfo lastData {
			get { return status == LocationServiceStatus.Running ? Host.location.GetValueOrDefault () : new LocationInfo (); }
		}

		public void Start ()
		{
			status = Host.location == null ? LocationServiceStatus.Failed : LocationServiceStatus.Running;
		}
	}

	/// <summary>The microphone: records silence for as long as it is asked to, in game time.</summary>
	public static class Microphone
	{
		static AudioClip clip;
		static float startedAt;

		public static AudioClip Start (string deviceName, bool loop, int lengthSec, int frequency)
		{
			clip = AudioClip.Create ("Microphone", lengthSec * frequency, 1, frequency, false);
			startedAt = Time.time;
			return clip;
		}

		public static bool IsRecording (string deviceName)
		{
			return clip != null && Time.time < startedAt + clip.length;
		}

		public static int GetPosition (string deviceName)
		{
			return clip == null ? 0 : System.Math.Min (clip.samples, (int)((Time.time - startedAt) * clip.frequency));
		}

		public static void End (string deviceName)
		{
			clip = null;
		}
	}
}
