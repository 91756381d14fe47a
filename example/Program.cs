// The host: does Unity's part for the game. It sets the stand-in engine's hooks to the game's start
// (Scenes; Pieces.cs adds the example's own level "Pieces"), sets the persistent folder, the
// platform (GAME_PLATFORM) and the device position (GAME_LOCATION), loads the first level (the
// argument, default StateLogin), runs frames in real time and reads commands from standard input
// (see README.md).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs the game from a console: Main sets the host's level and asset hooks, reads the persistent
/// folder, platform and position from environment variables, loads the first level, then alternates
/// between taking at most one command from standard input and running one frame. A background
/// thread moves input lines into a blocking queue, so the frame loop waits at most one frame time
/// for input. Run parses each command and acts on objects that Find resolves, falling back to a
/// path-suffix search over all scene objects. Show and Dancer print the scene as text.
/// </summary>
public static class Program
{
	public static void Main (string[] args)
	{
		Host.LevelBuilder = Pieces.Build;
		Host.AssetLoader = Scenes.LoadAsset;
		Host.persistentDataPath = Environment.GetEnvironmentVariable ("GAME_DATA") ?? Path.Combine (Directory.GetCurrentDirectory (), "persistent");
		string platform = Environment.GetEnvironmentVariable ("GAME_PLATFORM") ?? "Local";
		Singleton<Config>.instance.platformName = platform;
		// "Local" leaves signIn null; any other platform name becomes the sign-in value.
		Host.signIn = platform == "Local" ? null : platform;
		// A position is set only when there are exactly two comma-separated parts: "48.1,11.6"
		// gives latitude 48.1 and longitude 11.6. An unset variable splits into one empty part, so
		// no position is set.
		string[] position = (Environment.GetEnvironmentVariable ("GAME_LOCATION") ?? "").Split (',');
		if (position.Length == 2) {
			Host.location = new LocationInfo { latitude = float.Parse (position [0]), longitude = float.Parse (position [1]) };
		}
		Host.LoadLevel (args.Length > 0 ? args [0] : "StateLogin");
		BlockingCollection<string> lines = new BlockingCollection<string> ();
		Thread reader = new Thread (delegate () {
			for (string line = Console.ReadLine (); line != null; line = Console.ReadLine ()) {
				lines.Add (line);
			}
			// When standard input ends, "quit" is queued so the loop stops.
			lines.Add ("quit");
		});
		// A background thread does not keep the process alive after the loop ends.
		reader.IsBackground = true;
		reader.Start ();
		while (!Host.quitRequested) {
			string line;
			// Waits up to one frame time for a command; with frameTime 0.02 that is 20 ms. A frame
			// runs after each command or timeout.
			if (lines.TryTake (out line, (int)(Host.frameTime * 1000))) {
				Console.WriteLine ("> " + line);
				if (!Run (line.Trim ())) {
					break;
				}
			}
			Host.Frame ();
		}
		Console.WriteLine ("game ended");
		Environment.Exit (0);
	}

	static bool Run (string line)
	{
		// There are at most three words, so the third keeps the rest of the line: "type ChatText
		// hi there" gives the argument "hi there".
		string[] words = line.Split (new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return true;
		}
		// rest is everything after the first space. It is used by key, load, prompt and wait.
		string rest = words.Length > 1 ? line.Substring (line.IndexOf (' ') + 1) : "";
		GameObject target = words.Length > 1 ? Find (words [1]) : null;
		string argument = words.Length > 2 ? words [2] : null;
		// These four commands need an object. A missing one is reported and the game continues.
		if (target == null && (words [0] == "type" || words [0] == "send" || words [0] == "check" || words [0] == "press")) {
			Console.WriteLine ("no object " + (words.Length > 1 ? words [1] : "named"));
			return true;
		}
		switch (words [0]) {
		case "type":
			// The input is emptied first, so the sent text replaces the old text instead of adding
			// to it.
			target.GetComponent<UIInput> ().text = "";
			target.SendMessage ("OnInput", argument ?? "");
			break;
		case "press":
			// Any argument other than "off", including none, presses.
			target.SendMessage ("OnPress", argument != "off");
			break;
		case "send":
			// The first word is the message name and the remainder is its optional argument.
			string[] message = (argument ?? "").Split (new char[] { ' ' }, 2);
			if (message.Length > 1) {
				GameObject button = Find (message [1]); // a button sends itself
				target.SendMessage (message [0], button != null ? (object)button : message [1]);
			} else {
				target.SendMessage (message [0]);
			}
			break;
		case "check":
			target.GetComponent<UICheckbox> ().isChecked = argument != "off";
			break;
		case "key":
			Host.PressKey ((KeyCode)Enum.Parse (typeof(KeyCode), rest));
			break;
		case "load":
			Preload.PreloadScene (rest);
			break;
		case "prompt":
			PromptDlg.getInstance.initSimple (rest);
			break;
		case "wait":
			// wait runs frames itself, sleeping one frame time between them. No commands are read
			// until it ends.
			DateTime end = DateTime.Now.AddSeconds (double.Parse (rest));
			while (DateTime.Now < end && !Host.quitRequested) {
				Host.Frame ();
				Thread.Sleep ((int)(Host.frameTime * 1000));
			}
			break;
		case "show":
			Console.Write (Show ());
			break;
		case "quit":
			// Returning false breaks the main loop.
			return false;
		default:
			Console.WriteLine ("commands: type <object> <text> | send <object> <message> [argument] | check <object> [off] | press <object> on|off | key <key> | load <level> | prompt <text> | wait <seconds> | show | quit");
			break;
		}
		return true;
	}

	/// <summary>An object by name or path: active ones first, then any in the scene.</summary>
	static GameObject Find (string name)
	{
		GameObject found = GameObject.Find (name);
		if (found == null) {
			// The first object in SceneObjects order whose name or path ends with the given name
			// wins. The leading "/" makes "Shows/Chat" match "Pieces/Shows/Chat" but not
			// "XShows/Chat".
			foreach (GameObject go in Host.SceneObjects) {
				if (go.name == name || ("/" + PathOf (go)).EndsWith ("/" + name)) {
					return go;
				}
			}
		}
		return found;
	}

	static string PathOf (GameObject go)
	{
		return go.transform.parent == null ? go.name : PathOf (go.transform.parent.gameObject) + "/" + go.name;
	}

	/// <summary>What is on screen: the level, the active objects with texts, the prompts and the notice.</summary>
	public static string Show ()
	{
		StringBuilder screen = new StringBuilder ("level: " + Application.loadedLevelName + "\n");
		foreach (GameObject go in Host.SceneObjects) {
			// Children of the reward prompt are skipped because the prompt's label is printed once
			// as its own line.
			if (!go.activeInHierarchy || PathOf (go).Contains ("PanelReward(Clone)/")) {
				continue;
			}
			UILabel label = go.GetComponent<UILabel> ();
			UIInput input = go.GetComponent<UIInput> ();
			// The first matching branch decides how an object is printed, so a notice or an input
			// is never also printed as a plain label.
			if (go.name == "PanelReward(Clone)") {
				screen.AppendLine ("prompt: " + go.transform.Find ("Label").GetComponent<UILabel> ().text);
			} else if (go.GetComponent<NoticeDlg> () != null) {
				screen.AppendLine ("notice: " + go.GetComponent<NoticeDlg> ().text.text);
			} else if (input != null) {
				screen.AppendLine ("  " + PathOf (go) + " [" + input.text + "]");
			} else if (label != null && label.text != "") {
				screen.AppendLine ("  " + PathOf (go) + ": " + label.text);
			} else if (go.GetComponent<Character> () != null) {
				screen.AppendLine ("  dancer " + PathOf (go) + Dancer (go));
			} else if (go.name.StartsWith ("Panel") || go.name.StartsWith ("State")) {
				screen.AppendLine ("  " + PathOf (go));
			}
		}
		return screen.ToString ();
	}

	/// <summary>A dancer's worn items by slot (those in its combined outfit), its clip and its effects.</summary>
	static string Dancer (GameObject dancer)
	{
		StringBuilder line = new StringBuilder (":");
		string outfit = "";
		// Names are padded with spaces so codes match whole words: " 1001 " does not match inside
		// " 11001 ".
		foreach (Material material in dancer.GetComponent<SkinnedMeshRenderer> ().materials) {
			outfit += " " + material.name.Replace (" (Instance)", "") + " ";
		}
		foreach (Attachment slot in dancer.GetComponentsInChildren<Attachment> ()) {
			if (outfit.Contains (" " + slot.attachmentField.itemCode + " ")) {
				line.Append (" " + slot.attachmentField.GetPoint () + "=" + slot.attachmentField.itemCode);
			}
		}
		line.Append ("; clip " + (dancer.animation.clip == null ? "none" : dancer.animation.clip.name) + (dancer.animation.isPlaying ? " (playing)" : ""));
		Transform[] bones = dancer.GetComponent<AllBones> ().bones;
		// An effect is a child of the dancer or of one of its bones that is itself neither a bone
		// nor an attachment.
		foreach (Transform t in dancer.GetComponentsInChildren<Transform> ()) {
			bool carried = t.parent == dancer.transform || Array.IndexOf (bones, t.parent) >= 0;
			if (carried && Array.IndexOf (bones, t) < 0 && t.GetComponent<Attachment> () == null) {
				line.Append ("; effect " + t.name + " on " + t.parent.name);
			}
		}
		return line.ToString ();
	}
}
