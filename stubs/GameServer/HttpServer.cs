// Stand-in for the game's web server (part of the stand-in game server): answers plain and
// proxy-form HTTP/1.1 requests on its own port: /2/ServerStatus, /2/BillboardText2.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public partial class GameServer
{
	public delegate byte[] HttpHandler (string path, string query, byte[] body);

	public int httpPort;
	public bool maintenance;
	public string billboard = "服务器正在维护中，请稍后再来";
	private TcpListener http;
	private Dictionary<string, HttpHandler> pages = new Dictionary<string, HttpHandler> ();

	void StartHttp (int port)
	{
		OnHttp ("/2/ServerStatus", (path, query, body) => Encoding.UTF8.GetBytes (maintenance ? "0" : "1"));
		OnHttp ("/2/BillboardText2", (path, query, body) => Encoding.UTF8.GetBytes (billboard));
		http = new TcpListener (IPAddress.Loopback, port);
		http.Start ();
		httpPort = ((IPEndPoint)http.LocalEndpoint).Port;
		Thread accept = new Thread (AcceptHttp);
		accept.IsBackground = true;
		accept.Start ();
	}

	/// <summary>Answers requests whose path starts with prefix; a null answer is a 404.</summary>
	public void OnHttp (string prefix, HttpHandler handler)
	{
		pages [prefix] = handler;
	}

	void AcceptHttp ()
	{
		while (true) {
			TcpClient client;
			try {
				client = http.AcceptTcpClient ();
			} catch (Exception) {
				return;
			}
			Thread thread = new Thread (() => Serve (client));
			thread.IsBackground = true;
			thread.Start ();
		}
	}

	void Serve (TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream ()) {
			try {
				string[] requestLine = ReadLine (stream).Split (' ');
				int length = 0;
				for (string line = ReadLine (stream); line != ""; line = ReadLine (stream)) {
					if (line.StartsWith ("Content-Length:", StringComparison.OrdinalIgnoreCase)) {
						length = int.Parse (line.Substring (15).Trim ());
					}
				}
				byte[] body = ReadExactly (stream, length);
				string target = requestLine [1];
				if (target.StartsWith ("http://")) {
					target = target.Substring (target.IndexOf ('/', 7));
				}
				string query = "";
				int mark = target.IndexOf ('?');
				if (mark >= 0) {
					query = Uri.UnescapeDataString (target.Substring (mark + 1));
					target = target.Substring (0, mark);
				}
				target = Uri.UnescapeDataString (target);
				byte[] answer = null;
				foreach (KeyValuePair<string, HttpHandler> page in pages) {
					if (target.StartsWith (page.Key)) {
						lock (this) {
							answer = page.Value (target, query, body);
						}
						break;
					}
				}
				string status = answer == null ? "404 Not Found" : "200 OK";
				answer = answer ?? new byte[0];
				byte[] head = Encoding.ASCII.GetBytes ("HTTP/1.1 " + status + "\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
				stream.Write (head, 0, head.Length);
				stream.Write (answer, 0, answer.Length);
			} catch (Exception e) {
				Console.Error.WriteLine ("server: http " + e.Message);
			}
		}
	}

	static string ReadLine (Stream stream)
	{
		List<byte> line = new List<byte> ();
		for (int b = stream.ReadByte (); b != '\n'; b = stream.ReadByte ()) {
			if (b < 0) {
				throw new EndOfStreamException ();
			}
			if (b != '\r') {
				line.Add ((byte)b);
			}
		}
		return Encoding.UTF8.GetString (line.ToArray ());
	}
}
