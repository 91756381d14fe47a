// The stand-in game server's command line: see README.md.
using System;
using System.Threading;

public static class Program
{
	public static void Main (string[] args)
	{
		int port = 16010;
		int httpPort = 16080;
		GameServer server = null;
		bool maintenance = false;
		string billboard = null;
		float heartbeat = 5f;
		System.Collections.Generic.Dictionary<string, float[]> positions = new System.Collections.Generic.Dictionary<string, float[]> ();
		System.Collections.Generic.Dictionary<string, int> coupleValues = new System.Collections.Generic.Dictionary<string, int> ();
		for (int i = 0; i < args.Length - 1; i += 2) {
			switch (args [i]) {
			case "--port":
				port = int.Parse (args [i + 1]);
				break;
			case "--http-port":
				httpPort = int.Parse (args [i + 1]);
				break;
			case "--maintenance":
				maintenance = args [i + 1] == "1";
				break;
			case "--billboard":
				billboard = args [i + 1];
				break;
			case "--heartbeat":
				heartbeat = float.Parse (args [i + 1]);
				break;
			case "--position":
				string[] position = args [i + 1].Split ('=', ',');
				positions [position [0]] = new[] { float.Parse (position [1]), float.Parse (position [2]) };
				break;
			case "--couple-value":
				string[] couple = args [i + 1].Split ('=');
				coupleValues [couple [0]] = int.Parse (couple [1]);
				break;
			}
		}
		server = new GameServer (port, httpPort);
		server.positions = positions;
		server.coupleValues = coupleValues;
		server.maintenance = maintenance;
		server.billboard = billboard ?? server.billboard;
		server.heartbeatSeconds = heartbeat;
		Console.WriteLine ("game server on 127.0.0.1:" + server.port + ", http on 127.0.0.1:" + server.httpPort);
		Thread.Sleep (Timeout.Infinite);
	}
}
