using System;
using System.IO;
using System.Net;
using System.Reflection;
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
	static GameServer _server2;

	public static GameServer server {
		get {
			if (_server == null) {
				_server = new GameServer (0, 0);
				_server.heartbeatSeconds = 0.5f;
			}
			return _server;
		}
	}

	/// <summary>A second server, the second entry of the server list.</summary>
	public static GameServer server2 {
		get {
			if (_server2 == null) {
				_server2 = new GameServer (0, 0);
				_server2.serverID = 2;
			}
			return _server2;
		}
	}

	/// <summary>
	/// A fresh game: the engine reset, the game's singletons new, the server list in the persistent
	/// folder naming the test servers; then the first level loads.
	/// </summary>
	public static void Start (string level)
	{
		Singleton<ClientSocket>.instance.Close ();
		Host.Reset ();
		lock (Host.log) {
			Host.log.Clear ();
		}
		foreach (Type type in typeof(Scenes).Assembly.GetTypes ()) {
			foreach (FieldInfo field in type.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
				if ((field.Name == "instance" || field.Name == "_instance") && !type.ContainsGenericParameters) {
					field.SetValue (null, null);
				}
			}
			try {
				if (!type.ContainsGenericParameters)
					typeof(Singleton<>).MakeGenericType (type).GetField ("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
			} catch (ArgumentException) {
			}
		}
		typeof(Preload).GetField ("wwwPreload", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
		server.full = false;
		server.maintenance = false;
		Host.LevelBuilder = Pieces.Build;
		Host.AssetLoader = Scenes.LoadAsset;
		Host.persistentDataPath = Path.Combine (Path.GetTempPath (), "game-tests", Guid.NewGuid ().ToString ("N"));
		File.WriteAllText (Path.Combine (Host.persistentDataPath, "patchlist"), "测试服-127.0.0.1-" + server.port + "-1/测试二服-127.0.0.1-" + server2.port + "-2");
		WebRequest.DefaultWebProxy = new WebProxy ("http://127.0.0.1:" + server.httpPort);
		Host.LoadLevel (level);
	}

	/// <summary>An account with a character that has begun the new-player steps.</summary>
	public static Account Player (string name)
	{
		lock (server) {
			Account account = server.Register (name + Guid.NewGuid ().ToString ("N").Substring (0, 6), "123456");
			account.nick = account.name;
			account.newPlayerStep = 1;
			account.registeredOnly = false;
			return account;
		}
	}

	/// <summary>The server's session of the game's current connection, null while there is none.</summary>
	public static GameServer.Session Session ()
	{
		System.Net.Sockets.Socket socket = (System.Net.Sockets.Socket) typeof(ClientSocket).GetField ("_socket", BindingFlags.Instance | BindingFlags.NonPublic).GetValue (Singleton<ClientSocket>.instance);
		if (socket == null || !socket.Connected) {
			return null;
		}
		return Array.Find (server.Sessions (), s => s.client.Client.RemoteEndPoint.Equals (socket.LocalEndPoint));
	}

	/// <summary>A fresh game in which the player has logged in and the community hall has his own record.</summary>
	public static void LogIn (Account player)
	{
		Start ("StateLogin");
		Host.Frame ();
		Type ("UserNameLogin", player.name);
		Type ("PasswordLogin", player.password);
		StateLogin.instance.SendMessage ("LoginOK");
		Until (() => Application.loadedLevelName == "StateCommunityHall" && UserMgr.getInstance.UserName == player.nick, "the hall's char info");
	}

	/// <summary>Another player's game as bare frames on its own connection: logged in, it sends for him.</summary>
	public class Peer
	{
		System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient ("127.0.0.1", server.port);

		public Peer (Account player)
		{
			Send (600, 2, player.name, player.password, 0, 0, "");
			Until (() => player.registeredOnly == false && Array.Exists (server.Sessions (), s => s.account == player), "the peer's login");
		}

		public void Send (int major, int minor, params object[] fields)
		{
			Message message = new Message (major, minor);
			foreach (object field in fields) {
				message.Push (field);
			}
			message.PushEnd (false);
			client.GetStream ().Write (message.message, 0, message.message.Length);
		}
	}

	/// <summary>Types into an input of the level, as a player does.</summary>
	public static void Type (string path, string text)
	{
		GameObject go = null;
		foreach (GameObject candidate in Host.SceneObjects) {
			if (candidate.name == path) {
				go = candidate;
			}
		}
		go.GetComponent<UIInput> ().text = "";
		go.SendMessage ("OnInput", text);
	}

	/// <summary>Runs frames until the condition holds, failing after a few seconds.</summary>
	public static void Until (Func<bool> condition, string what)
	{
		if (!Host.RunUntil (condition, 10f)) {
			lock (Host.log) {
				Assert.Fail ("timed out waiting for " + what + " in " + Application.loadedLevelName + "; log:\n" + string.Join ("\n", Host.log.GetRange (Math.Max (0, Host.log.Count - 25), Math.Min (25, Host.log.Count))));
			}
		}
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
