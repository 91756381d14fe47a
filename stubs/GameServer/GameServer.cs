// Stand-in for the game's server (not rebuilt): a TCP server on 127.0.0.1 speaking the game's frames
// (the game's own Message and BinaryDigit), keeping its players in memory and answering each request
// the client sends with the reply layout its handler pops. It pushes the heartbeat and the time, and
// serves HTTP on a second port (see HttpServer.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public partial class GameServer
{
	public delegate void Handler (Session session, Message request);

	public class Session
	{
		public TcpClient client;
		public NetworkStream stream;
		public Account account;

		public void Send (int major, int minor, params object[] fields)
		{
			Message message = new Message (major, minor);
			foreach (object field in fields) {
				message.Push (field);
			}
			Send (message);
		}

		public void Send (Message message)
		{
			message.PushEnd (false);
			lock (this) {
				try {
					stream.Write (message.message, 0, message.message.Length);
				} catch (Exception) {
				}
			}
		}
	}

	public int port;
	public float heartbeatSeconds = 5f;
	/// <summary>Every protocol the server has received, in order.</summary>
	public readonly List<int> received = new List<int> ();
	private TcpListener listener;
	private List<Session> sessions = new List<Session> ();
	private Dictionary<int, Handler> handlers = new Dictionary<int, Handler> ();

	public GameServer (int port, int httpPort)
	{
		On (151, delegate { });
		ServeLogin ();
		ServeNewPlayer ();
		ServeAchieve ();
		ServeVIP ();
		ServeMarriage ();
		ServeFiles ();
		ServeProfile ();
		listener = new TcpListener (IPAddress.Loopback, port);
		listener.Start ();
		this.port = ((IPEndPoint)listener.LocalEndpoint).Port;
		StartHttp (httpPort);
		Thread accept = new Thread (Accept);
		accept.IsBackground = true;
		accept.Start ();
		Thread heartbeat = new Thread (Heartbeat);
		heartbeat.IsBackground = true;
		heartbeat.Start ();
	}

	/// <summary>Answers the request whose protocol (major + minor) is given.</summary>
	public void On (int protocol, Handler handler)
	{
		handlers [protocol] = handler;
	}

	public int Count (int protocol)
	{
		lock (received) {
			return received.FindAll (p => p == protocol).Count;
		}
	}

	void Accept ()
	{
		while (true) {
			TcpClient client;
			try {
				client = listener.AcceptTcpClient ();
			} catch (Exception) {
				return;
			}
			Session session = new Session ();
			session.client = client;
			session.stream = client.GetStream ();
			lock (sessions) {
				sessions.Add (session);
			}
			SendTime (session);
			Thread reader = new Thread (() => Read (session));
			reader.IsBackground = true;
			reader.Start ();
		}
	}

	void Read (Session session)
	{
		try {
			while (true) {
				byte[] head = ReadExactly (session.stream, 4);
				int length = BinaryDigit.GetValue<int> (head, 0);
				byte[] body = ReadExactly (session.stream, length - 4);
				Message request = new Message (length, body);
				int protocol = request.protocol;
				lock (received) {
					received.Add (protocol);
				}
				Handler handler;
				if (handlers.TryGetValue (protocol, out handler)) {
					lock (this) {
						handler (session, request);
					}
				} else {
					Console.Error.WriteLine ("server: no handler for " + protocol);
				}
			}
		} catch (Exception) {
			lock (sessions) {
				sessions.Remove (session);
			}
			session.client.Close ();
		}
	}

	static byte[] ReadExactly (Stream stream, int count)
	{
		byte[] buffer = new byte[count];
		for (int read = 0; read < count;) {
			int n = stream.Read (buffer, read, count - read);
			if (n <= 0) {
				throw new EndOfStreamException ();
			}
			read += n;
		}
		return buffer;
	}

	/// <summary>The heartbeat 150 to every client every heartbeatSeconds, each followed by the time (and in a wedding room the family colour).</summary>
	void Heartbeat ()
	{
		while (true) {
			for (float slept = 0; slept < heartbeatSeconds; slept += 0.1f) {
				Thread.Sleep (100);
			}
			foreach (Session session in Sessions ()) {
				session.Send (150, 0);
				SendTime (session);
				SendFamilyColour (session);
			}
		}
	}

	static void SendTime (Session session)
	{
		session.Send (150, 3, (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds ());
	}

	public Session[] Sessions ()
	{
		lock (sessions) {
			return sessions.ToArray ();
		}
	}

	/// <summary>The session the account plays in, null while he is off line.</summary>
	Session SessionOf (Account account)
	{
		return account == null ? null : Array.Find (Sessions (), s => s.account == account);
	}

	/// <summary>The rows of a table of the game's Data folder, each split at its commas.</summary>
	static IEnumerable<string[]> Rows (string table)
	{
		foreach (string line in ((UnityEngine.TextAsset)UnityEngine.Resources.Load ("Data/" + table, typeof(UnityEngine.TextAsset))).text.Split ('\n')) {
			yield return line.Trim ().Split (',');
		}
	}

	public void Stop ()
	{
		listener.Stop ();
		http.Stop ();
		foreach (Session session in Sessions ()) {
			session.client.Close ();
		}
	}
}
