// Stand-in game server, marriage part: couples kept on the accounts; proposal (3000+2) and its
// answer (3000+6), divorce (3000+4), ring upgrade (3000+8), escape (3000+10), wedding room check
// (3000+12); char info (700+41), a player's detail (700+43), wedding room create (700+45) and info
// (700+47); channel select (600+6); wedding room entry (1000+30; both partners in: married) and the
// family colour in the room (1000+33), the two requests before the room (700+101, 1800+12); the
// players' head pictures over HTTP (/HeadPic/charID_headTime.png). Costs come from the game's
// Global table.
using UnityEngine;

public partial class Account
{
	public byte sex = 1;
	/// <summary>Base outfit: hair, face, coat, pants, weapon.</summary>
	public int[] outfit = { 10001, 10101, 10201, 10301, 0 };
	public int MCash = 1000;
	public int GCash = 10000;
	public int diamondVip;
	public string headTime = string.Empty;
	public ushort planet = 1;
	public ushort channel = 1;
	public Account proposedTo;
	public Account couple;
	/// <summary>0 single, 1 engaged, 2 married.</summary>
	public byte coupleState;
	public int coupleValue;
	public byte ringLevel;
	/// <summary>roomCost 1: the wedding room asks first; freeState bit 0: the wedding costs, bit 1: a quick divorce costs.</summary>
	public byte roomCost = 1;
	public byte freeState = 3;
	public GameServer.WeddingRoom room;
}

public partial class GameServer
{
	public class WeddingRoom
	{
		public byte no;
		public ushort planet;
		public ushort channel;
		public string name;
		public readonly System.Collections.Generic.List<Account> guests = new System.Collections.Generic.List<Account> ();
	}

	private byte rooms;
	/// <summary>The couple value of the couple the accounts of these names form.</summary>
	public System.Collections.Generic.Dictionary<string, int> coupleValues = new System.Collections.Generic.Dictionary<string, int> ();
	private GlobalManager global = new GlobalManager ();

	void ServeMarriage ()
	{
		global.streamReader = ((TextAsset)Resources.Load ("Data/Global", typeof(TextAsset))).text;
		OnHttp ("/HeadPic/", (path, query, body) => accounts.Exists (a => a.headTime != "" && path == "/HeadPic/" + a.charID + "_" + a.headTime + ".png") ? new byte[] { 137, 80, 78, 71 } : null);
		On (741, (s, r) => SendCharInfo (s, s.account));
		On (743, (s, r) => {
			string nick = "";
			r.Pop (ref nick);
			SendDetail (s, Find (nick));
		});
		On (745, CreateRoomRequest);
		On (747, delegate { });
		On (606, (s, r) => {
			r.Pop (ref s.account.planet).Pop (ref s.account.channel);
			s.Send (600, 7, 0);
		});
		On (1030, (s, r) => {
			byte no = 0;
			r.Pop (ref no);
			WeddingRoom room = s.account.room;
			bool entered = room != null && room.no == no && room.channel == s.account.channel;
			s.Send (1000, 31, entered ? 0 : 1);
			if (entered) {
				EnterRoom (s.account);
			}
		});
		On (801, delegate { });
		On (1812, delegate { });
		On (3002, ProposeRequest);
		On (3006, AcceptRequest);
		On (3004, DivorceRequest);
		On (3008, RingRequest);
		On (3010, (s, r) => {
			Account me = s.account;
			int err = me.coupleState != 1 ? 1 : me.room != null ? 2 : 0;
			if (err == 0) {
				Part (me);
			}
			s.Send (3000, 11, err);
		});
		On (3012, (s, r) => {
			WeddingRoom room = s.account.room;
			if (room == null) {
				s.Send (3000, 13, 2);
			} else if (room.planet == s.account.planet && room.channel == s.account.channel) {
				s.Send (3000, 13, 0, room.no);
			} else {
				s.Send (3000, 13, 1, room.planet, room.channel, room.no);
			}
		});
	}

	/// <summary>
	/// A proposal: 0 and the proposed player, when he is on line, is asked (3000+15); else 1 no such
	/// player, 2 he has a partner, 3 the proposer has one, 4 oneself, 5 already proposed.
	/// </summary>
	void ProposeRequest (Session session, Message request)
	{
		string nick = "";
		request.Pop (ref nick);
		Account me = session.account, target = Find (nick);
		int err = target == null || target.nick == null ? 1 : target == me ? 4 : me.coupleState != 0 ? 3 : target.coupleState != 0 ? 2 : me.proposedTo == target ? 5 : 0;
		if (err == 0) {
			me.proposedTo = target;
			Session asked = SessionOf (target);
			if (asked != null) {
				asked.Send (3000, Protocol.MG_MRGAPP_NTF, me.nick);
			}
		}
		session.Send (3000, 3, err, nick);
	}

	/// <summary>
	/// The answer to a proposal (nick, state, agree): accepted, both become engaged (ring 0, one couple
	/// value: the one the server's options give either account, else 0) and each is told 0; refused,
	/// the proposer is told 1. Else the answerer is told 3 the proposal is gone, 4 he has a partner,
	/// 2 the proposer has one, 5 the proposer is off line.
	/// </summary>
	void AcceptRequest (Session session, Message request)
	{
		string nick = "";
		byte state = 0, agree = 0;
		request.Pop (ref nick).Pop (ref state).Pop (ref agree);
		Account me = session.account, proposer = Find (nick);
		Session told = SessionOf (proposer);
		byte err = (byte)(proposer == null || proposer.proposedTo != me ? 3 : me.coupleState != 0 ? 4 : proposer.coupleState != 0 ? 2 : told == null ? 5 : 0);
		if (err != 0) {
			session.Send (3000, 7, err, nick, me.coupleState, agree);
			return;
		}
		proposer.proposedTo = null;
		if (agree == 0) {
			told.Send (3000, 7, (byte)1, me.nick, (byte)0, agree);
			return;
		}
		int value;
		if (!coupleValues.TryGetValue (me.name, out value)) {
			coupleValues.TryGetValue (proposer.name, out value);
		}
		foreach (Account one in new[] { me, proposer }) {
			one.couple = one == me ? proposer : me;
			one.coupleState = 1;
			one.coupleValue = value;
			one.ringLevel = 0;
		}
		session.Send (3000, 7, err, nick, (byte)1, agree);
		told.Send (3000, 7, err, me.nick, (byte)1, agree);
	}

	void DivorceRequest (Session session, Message request)
	{
		int quick = 0;
		request.Pop (ref quick);
		Account me = session.account;
		int cost = quick == 1 && (me.freeState & 2) != 0 ? int.Parse (global ["divorce_cost"].value) : 0;
		int err = me.couple == null ? 1 : me.MCash < cost ? 2 : 0;
		if (err == 0) {
			me.MCash -= cost;
			Part (me);
		}
		session.Send (3000, 5, err, (byte)quick);
	}

	static void Part (Account me)
	{
		foreach (Account one in new[] { me.couple, me }) {
			one.couple = null;
			one.coupleState = 0;
			one.room = null;
		}
	}

	/// <summary>
	/// A married couple's ring goes up one level for the price of ringcost_level in gold, up to 14;
	/// 1 while the couple's level (StateMarry's table, its top step past the end; none before the
	/// wedding) is below (ring + 1) * 5,
	/// 2 without the gold.
	/// </summary>
	void RingRequest (Session session, Message request)
	{
		Account me = session.account;
		GlobalManager.GlobalInfo price = global ["ringcost_" + me.ringLevel];
		int gold = price == null ? 0 : int.Parse (price.value.Split (';') [0]);
		int step = System.Array.FindIndex (StateMarry.nCoupleLevelTab, t => me.coupleValue < t);
		int level = me.coupleState != 2 ? 0 : step < 0 ? StateMarry.nCoupleLevelTab.Length : step;
		bool levelTooLow = level < (me.ringLevel + 1) * 5;
		if (levelTooLow || price == null || me.GCash < gold) {
			session.Send (3000, 9, levelTooLow ? 1 : 2, me.ringLevel);
			return;
		}
		me.GCash -= gold;
		me.ringLevel = me.couple.ringLevel = (byte)(me.ringLevel + 1);
		session.Send (3000, 9, 0, me.ringLevel, me.MCash, me.GCash);
	}

	void CreateRoomRequest (Session session, Message request)
	{
		string name = "";
		request.Pop (ref name);
		Account me = session.account;
		int cost = me.roomCost == 1 && (me.freeState & 1) != 0 ? int.Parse (global ["wedding_cost"].value) : 0;
		if (me.room != null) {
			session.Send (700, 46, 4, me.room.planet, me.room.channel, me.room.no);
		} else if (me.coupleState != 1 || me.MCash < cost) {
			session.Send (700, 46, me.coupleState != 1 ? 2 : 3);
		} else {
			me.MCash -= cost;
			me.room = me.couple.room = new WeddingRoom { no = ++rooms, planet = me.planet, channel = me.channel, name = name };
			session.Send (700, 46, 0, me.room.no, (byte)1, name, 0, (byte)0, (byte)1);
			EnterRoom (me);
		}
	}

	/// <summary>The wedding is held when both partners are in their room: they are married.</summary>
	static void EnterRoom (Account me)
	{
		me.room.guests.Add (me);
		if (me.room.guests.Contains (me.couple)) {
			me.coupleState = me.couple.coupleState = 2;
		}
	}

	/// <summary>
	/// The family colour a player in a wedding room is pushed with the heartbeat (1000+33): the rank
	/// of his family (its index) among the top three, else 0.
	/// </summary>
	public static void SendFamilyColour (Session session)
	{
		Account a = session.account;
		if (a != null && a.room != null && a.room.guests.Contains (a)) {
			session.Send (1000, 33, (byte)(a.family >= 1 && a.family <= 3 ? a.family : 0));
		}
	}

	/// <summary>The char info reply: the player, the outfit and the items worn, the couple block when there is a couple, then the channel.</summary>
	void SendCharInfo (Session session, Account a)
	{
		Message reply = new Message (700, 42);
		reply.Push (0).Push (a.charID).Push ("").Push (a.headTime).Push (a.nick).Push (a.sex).Push (a.level).Push (a.exp).Push (a.GCash).Push (a.MCash).Push (0).Push (0).Push ((byte)0).Push ((byte)0).Push ((ushort)0).Push ((ushort)0);
		foreach (int code in a.outfit) {
			reply.Push (code);
		}
		reply.Push (a.worn.Count);
		foreach (int[] item in a.worn) {
			reply.Push (item [0]).Push (item [1]);
		}
		reply.Push (a.coupleState);
		if (a.coupleState > 0) {
			reply.Push (a.couple.nick).Push (a.coupleValue).Push (a.ringLevel).Push ((ushort)1).Push (a.roomCost).Push (a.freeState);
		}
		reply.Push ((byte)0).Push ((byte)0).Push (0).Push ((byte)0).Push (a.planet).Push (a.channel);
		session.Send (reply);
	}

	/// <summary>A player's detail (err 1 when there is none): names, money, couple, outfit, then VIP.</summary>
	void SendDetail (Session session, Account a)
	{
		Message reply = new Message (700, 44);
		if (a == null) {
			session.Send (reply.Push (1));
			return;
		}
		reply.Push (0).Push (a.charID).Push (a.headTime).Push (a.nick).Push ((byte)0).Push ((byte)0).Push ((byte)0).Push (0).Push ("").Push ("").Push ("").Push ("").Push ("").Push (a.sex).Push (a.level).Push (a.exp).Push (a.GCash).Push (a.MCash).Push (0).Push (0).Push (0).Push (0).Push (0);
		reply.Push (a.coupleState).Push (a.couple == null ? "" : a.couple.nick).Push ((ushort)1).Push ((ushort)0).Push ((ushort)0).Push ((ushort)0).Push ((ushort)0).Push ((ushort)20).Push (0).Push (0).Push (a.ringLevel).Push (a.coupleValue);
		foreach (int code in a.outfit) {
			reply.Push (code);
		}
		reply.Push (0).Push ((byte)0).Push ((byte)0).Push ((byte)0).Push (a.diamondVip);
		session.Send (reply);
	}
}
