using System;
using System.IO;
using System.Net;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the host starts it: the stand-in server on free loopback ports, the
/// persistent folder in a fresh temporary folder, the proxy setting pointing at the server's HTTP.
/// </summary>
public static class GameRun
{
	static GameServer _server;

	public static GameServer server {
		get {
			if (_server == null) {
				_server = new GameServer (0, 0);
				_server.heartbeatSeconds = 0.5f;
			}
			return _server;
		}
	}

	/// <summary>Resets the engine and loads the first level.</summary>
	public static void Start (string level)
	{
		Host.Reset ();
		Host.LevelBuilder = Scenes.Build;
		Host.AssetLoader = Scenes.LoadAsset;
		Host.persistentDataPath = Path.Combine (Path.GetTempPath (), "game-tests", Guid.NewGuid ().ToString ("N"));
		WebRequest.DefaultWebProxy = new WebProxy ("http://127.0.0.1:" + server.httpPort);
		Singleton<ClientSocket>.instance.Close ();
		Host.LoadLevel (level);
	}

	/// <summary>Runs frames until the condition holds, failing after a few seconds.</summary>
	public static void Until (Func<bool> condition, string what)
	{
		Assert.True (Host.RunUntil (condition, 10f), "timed out waiting for " + what);
	}

	public static T Find<T> (string path) where T : Component
	{
		GameObject go = GameObject.Find (path);
		Assert.True (go != null, path + " not found");
		return go.GetComponent<T> ();
	}

	/// <summary>The texts of the prompts on screen.</summary>
	public static string[] Prompts ()
	{
		System.Collections.Generic.List<string> texts = new System.Collections.Generic.List<string> ();
		foreach (GameObject go in Host.SceneObjects) {
			if (go.name == "PanelReward(Clone)" && go.activeInHierarchy) {
				texts.Add (go.transform.Find ("Label").GetComponent<UILabel> ().text);
			}
		}
		return texts.ToArray ();
	}
}
