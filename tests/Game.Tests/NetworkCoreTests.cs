/*
 * Exercises the client socket, reply dispatch, the HTTP helper and the wire format against the
 * test server. Connect points Msg at the local server, asks NetControl to connect and waits until
 * ClientSocket reports a link. The dispatch test wires a Probe into a ClientBehaviour so that the
 * frame phase of each handler call can be asserted.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class NetworkCoreTests
{
	/// <summary>A level script that handles one reply before and one after the frame, and shows the waiting panel.</summary>
	class Probe : EventBehaviour
	{
		public GameObject waiting;
		public List<string> calls = new List<string> ();
		/// <summary>
		/// Set at the start of Update and LateUpdate, so each handler records which phase it ran
		/// in.
		/// </summary>
		string phase;

		void Update ()
		{
			phase = "Update";
			// Called every frame, so the waiting panel follows whether any request is pending.
			Singleton<ClientSocket>.instance.SwitchWaiting (waiting);
		}

		void LateUpdate ()
		{
			phase = "LateUpdate";
		}

		void Pre (Message reply)
		{
			calls.Add ("pre in " + phase);
		}

		void Post (Message reply)
		{
			calls.Add ("post in " + phase);
		}
	}

	static void Connect ()
	{
		Msg.address = "127.0.0.1";
		Msg.port = GameRun.server.port;
		// Sent as a message, so NetControl connects with the address and port set just above.
		GameObject.Find ("NetControl").SendMessage ("ConnectNet");
		GameRun.Until (() => Singleton<ClientSocket>.instance.IsConnected (), "the connection");
	}

	[Fact]
	public void KeepsTheLinkAlive ()
	{
		GameRun.Start ("StateGarden");
		TcpListener dropping = new TcpListener (IPAddress.Loopback, 0); // a link that drops in the middle of a reply
		dropping.Start ();
		// ConnectAsync returns at once; AcceptTcpClient then blocks until the client arrives.
		Singleton<ClientSocket>.instance.ConnectAsync ("127.0.0.1", ((IPEndPoint)dropping.LocalEndpoint).Port);
		using (TcpClient link = dropping.AcceptTcpClient ()) {
			GameRun.Until (() => Singleton<ClientSocket>.instance.IsConnected (), "the first link");
			// Ten bytes are written and the using block then closes the link, which the client
			// must notice as a drop.
			link.GetStream ().Write (new byte[] { 20, 0, 0, 0, 1, 2, 3, 4, 5, 6 }, 0, 10);
		}
		GameRun.Until (() => !Singleton<ClientSocket>.instance.IsConnected (), "the drop");
		dropping.Stop ();
		// Counted after the drop, so only heartbeats answered over the new link raise the count.
		int answered = GameRun.server.Count (151);
		// Reset so the wait below sees a time set over the new link, which must be within five
		// seconds of the local clock.
		Singleton<TimeUtils>.instance.serverTime = default(DateTime);
		Connect ();
		GameRun.Until (() => GameRun.server.Count (151) > answered, "the answer to the heartbeat");
		GameRun.Until (() => Singleton<TimeUtils>.instance.serverTime != default(DateTime), "the time");
		Assert.InRange ((Singleton<TimeUtils>.instance.serverTime - DateTime.Now).TotalSeconds, -5, 5);
	}

	[Fact]
	public void DispatchesRepliesAndShowsTheWaitingPanel ()
	{
		GameRun.Start ("StateGarden");
		GameRun.server.On (902, (session, request) => {
			// The request sent as 900, 2 reaches the server as 902. Sleeping 300 ms keeps it
			// pending across at least one frame, so the waiting panel can be seen.
			Thread.Sleep (300);
			session.Send (900, 3);
		});
		GameObject level = new GameObject ("Level");
		Probe probe = level.AddComponent<Probe> ();
		probe.waiting = new GameObject ("PanelWaiting");
		probe.waiting.SetActive (false);
		ClientBehaviour replies = level.AddComponent<ClientBehaviour> ();
		// Registers the probe for reply 900, 3 in both lists: Pre in the pre list and Post in the
		// post list.
		foreach (List<ClientBehaviour.EventInfo> list in new[] { replies.preEventInfoList, replies.postEventInfoList }) {
			ClientBehaviour.EventInfo info = new ClientBehaviour.EventInfo ();
			info.major = 900;
			info.minor = 3;
			info.eventBehaviours.Add (probe);
			info.eventHandlerNames.Add (list == replies.preEventInfoList ? "Pre" : "Post");
			list.Add (info);
		}
		Connect ();
		Host.Frame ();

		Singleton<ClientSocket>.instance.SendMessage (900, 2);
		Singleton<ClientSocket>.instance.SendMessage (900, 2);
		Host.Frame ();
		Assert.True (probe.waiting.activeSelf);
		// Two requests bring two replies, each calling Pre and Post, four calls in all.
		GameRun.Until (() => probe.calls.Count == 4, "both replies");
		Host.RunFrames (3);
		// Pre handlers must run in Update and Post handlers in LateUpdate, reply by reply.
		Assert.Equal (new[] { "pre in Update", "post in LateUpdate", "pre in Update", "post in LateUpdate" }, probe.calls);
		Assert.DoesNotContain (902, Singleton<ClientSocket>.instance.requestList);
		Assert.False (probe.waiting.activeSelf);

		// A request listed in ignoreMessage, here 900, 4 as 904, must not show the waiting panel.
		Singleton<GlobalManager>.instance.ignoreMessage.Add (904);
		Singleton<ClientSocket>.instance.SendMessage (900, 4);
		Host.Frame ();
		Assert.False (probe.waiting.activeSelf);
	}

	[Fact]
	public void FetchesOverHttpAndReportsFailures ()
	{
		GameRun.Start ("StateGarden");
		string body = null;
		Exception failure = null;
		// Join waits for the request thread, so body is set before the assert.
		Singleton<HttpSocket>.instance.Request ("http://203.0.113.10:8080/2/ServerStatus", text => body = text).Join ();
		Assert.Equal ("1", body);

		// With no default proxy the request goes straight to the local port, and its failure
		// reaches the error callback.
		WebRequest.DefaultWebProxy = null;
		Singleton<HttpSocket>.instance.Request ("http://127.0.0.1:9/2/ServerStatus", text => body = text, e => failure = e).Join ();
		Assert.NotNull (failure);
	}

	[Fact]
	public void WireFormat ()
	{
		Message sent = new Message (600, 2).Push (7).Push ((byte)200).Push ((ushort)65000).Push (1.5f).Push ("舞者").Push (-3).PushEnd ();
		Assert.Equal (sent.message.Length, BitConverter.ToInt32 (sent.message, 0));
		// 4 bytes of length, 4 more ahead of the values, then int 4, byte 1, ushort 2, float 4,
		// the string in UTF-8 (3 bytes per character here) plus 1, int 4, and a final byte: 31
		// bytes in all.
		Assert.Equal (4 + 4 + 4 + 1 + 2 + 4 + ("舞者".Length * 3 + 1) + 4 + 1, sent.message.Length);
		// The receiving constructor takes the bytes after the 4-byte length; major 600 and minor 2
		// read back as protocol 602.
		Message received = new Message (sent.message.Length, sent.message [4..]);
		Assert.Equal (602, received.protocol);
		int i = 0, last = 0;
		byte b = 0;
		ushort u = 0;
		float f = 0;
		string s = "";
		received.Pop (ref i).Pop (ref b).Pop (ref u).Pop (ref f).Pop (ref s).Pop (ref last);
		Assert.Equal (new object[] { 7, (byte)200, (ushort)65000, 1.5f, "舞者", -3 }, new object[] { i, b, u, f, s, last });

		byte[] unterminated = System.Text.Encoding.UTF8.GetBytes ("abc");
		string value = null;
		// A string with no terminating byte cannot be read and throws.
		Assert.ThrowsAny<ArgumentException> (() => BinaryDigit.GetValue (ref value, unterminated, 0));
	}
}
