// Stand-in game server, player profile part: a player's detail (700+9, the layout every
// MSG_XG_USERDETAIL_ACK of the profile pops), friends (add 700+11, delete 700+13, list 700+21;
// applications 2000+26, refuse 2000+14, refuse all 2000+16), guide marks (700+15), flowers (700+23)
// and teasing (2000+12), the profile settings (city, zodiac, age, sign: 2000+18..24), the social
// card and album (2000+0, +2, +4, +6, and the pushes after an upload to the file server: 2000+9 for a
// photo, 2000+11 for the voice sign), family info (1300+0), the ranking of the flowers received
// (700+19: the four players who received the most, then the best-ranked married player and his
// partner as the couple place; a single list with the fifth and no partner when no one is married); logout (600+10) and leaving a
// room (1100+2) need no answer.
using System.Collections.Generic;
using UnityEngine;

public partial class Account
{
	public ushort level = 1;
	/// <summary>Items worn over the base outfit (code, effect quality).</summary>
	public readonly List<int[]> worn = new List<int[]> ();
	public int exp;
	public int charm;
	public int flowersGot;
	public int flowers = 3;
	public int family;
	public int guide;
	public string age = string.Empty, sign = string.Empty, zodiac = string.Empty, province = string.Empty, city = string.Empty;
	public float latitude, longitude;
	public byte voiceLength;
	public readonly List<string> applies = new List<string> ();
	public readonly List<string> photos = new List<string> ();
	public readonly List<int> teased = new List<int> ();
}

public partial class GameServer
{
	void ServeProfile ()
	{
		On (709, (s, r) => {
			string nick = "";
			r.Pop (ref nick);
			SendUserDetail (s, accounts.Find (a => a.nick == nick && nick != ""));
		});
		On (711, FriendRequest);
		On (713, FriendRequest);
		On (715, (s, r) => {
			int step = 0;
			r.Pop (ref step);
			s.account.guide |= 1 << step;
		});
		On (719, (s, r) => {
			List<Account> ranked = accounts.FindAll (a => a.nick != null);
			ranked.Sort ((x, y) => y.flowersGot - x.flowersGot);
			Account married = ranked.Find (a => a.coupleState == 2);
			if (married != null) {
				ranked.Remove (married);
				ranked.Remove (married.couple);
				ranked.Insert (System.Math.Min (4, ranked.Count), married);
			}
			Message reply = new Message (700, 20).Push ((byte)(married != null ? TalentManager.TalentKind.Talent_Couple : TalentManager.TalentKind.Talent_Single));
			for (int i = 0; i < 5; i++) {
				reply.Push (i < ranked.Count ? ranked [i].nick : "");
			}
			s.Send (reply.Push (married != null ? married.couple.nick : ""));
		});
		On (721, (s, r) => SendPlayers (s, 700, 22, s.account.friends));
		On (723, FlowerRequest);
		On (610, delegate { });
		On (1102, delegate { });
		On (1300, FamilyRequest);
		On (2000, (s, r) => {
			string nick = "";
			r.Pop (ref nick);
			Account a = Find (nick);
			Message reply = new Message (2000, 1).Push (a == null ? 1 : 0);
			if (a != null) {
				reply.Push (a.userId).Push (a.province).Push (a.city).Push (a.latitude).Push (a.longitude).Push (a.voiceLength);
				Photos (reply, a).Push (StarFashion (a));
			}
			s.Send (reply);
		});
		On (2002, (s, r) => {
			string name = "";
			r.Pop (ref name);
			bool full = s.account.photos.Count >= 8;
			if (!full) {
				s.account.photos.Add (name);
			}
			s.Send (2000, 3, full ? 2 : 0);
		});
		On (2004, (s, r) => s.Send (Photos (new Message (2000, 5).Push (0), s.account)));
		On (2006, (s, r) => {
			string name = "";
			r.Pop (ref name);
			s.Send (2000, 7, s.account.photos.Remove (name) ? 0 : 1);
		});
		On (2012, TeaseRequest);
		On (2014, (s, r) => {
			int index = 0;
			r.Pop (ref index);
			Account from = accounts.Find (a => a.charID == index);
			s.Send (2000, 15, from != null && s.account.applies.Remove (from.nick) ? 0 : 1);
		});
		On (2016, (s, r) => {
			s.account.applies.Clear ();
			s.Send (2000, 17, 0);
		});
		On (2018, (s, r) => {
			r.Pop (ref s.account.province).Pop (ref s.account.city);
			s.Send (2000, 19, 0);
		});
		On (2020, (s, r) => s.Send (2000, 21, Set (r, ref s.account.zodiac)));
		On (2022, (s, r) => s.Send (2000, 23, Set (r, ref s.account.age)));
		On (2024, (s, r) => s.Send (2000, 25, Set (r, ref s.account.sign)));
		On (2026, (s, r) => SendPlayers (s, 2000, 27, s.account.applies));
	}

	static int Set (Message request, ref string field)
	{
		request.Pop (ref field);
		return 0;
	}

	static Message Photos (Message reply, Account a)
	{
		reply.Push (a.photos.Count);
		foreach (string photo in a.photos) {
			reply.Push (photo);
		}
		return reply;
	}

	/// <summary>A player list: the count, then each player's char ID and nick.</summary>
	void SendPlayers (Session session, int major, int minor, List<string> nicks)
	{
		Message reply = new Message (major, minor).Push (nicks.Count);
		foreach (string nick in nicks) {
			reply.Push (Find (nick).charID).Push (nick);
		}
		session.Send (reply);
	}

	/// <summary>
	/// The detail of a player (1 when there is none): names, VIP, family, the profile settings, sex,
	/// level and money, charm, couple, ranks, ring and love, the outfit, whether the asker is a friend,
	/// the charm level, the planet and channel and the diamond VIP.
	/// </summary>
	void SendUserDetail (Session session, Account a)
	{
		Message reply = new Message (700, 10);
		if (a == null) {
			session.Send (reply.Push (1));
			return;
		}
		List<Account> players = accounts.FindAll (p => p.nick != null);
		players.Sort ((x, y) => y.exp - x.exp);
		int levelRank = players.IndexOf (a) + 1;
		players.Sort ((x, y) => y.charm - x.charm);
		int charmRank = a.charm > 0 ? players.IndexOf (a) + 1 : 0;
		reply.Push (0).Push (a.charID).Push (a.headTime).Push (a.nick).Push (a.vip).Push (a.platformVip).Push ((byte)0).Push (a.family);
		reply.Push (a.age).Push (a.sign).Push (a.zodiac).Push (a.province).Push (a.city).Push (a.sex).Push (a.level).Push (a.exp);
		reply.Push (0).Push (0).Push (0).Push (0).Push (a.charm).Push (a.flowersGot).Push (0);
		reply.Push (a.coupleState).Push (a.couple == null ? "" : a.couple.nick).Push ((ushort)0);
		reply.Push ((ushort)0).Push ((ushort)levelRank).Push ((ushort)charmRank).Push ((ushort)0).Push ((ushort)0).Push (-1).Push (StarFashion (a));
		reply.Push (a.ringLevel).Push (a.coupleValue);
		for (int i = 0; i < 5; i++) {
			reply.Push (a.outfit [i]);
		}
		reply.Push (a.worn.Count);
		foreach (int[] item in a.worn) {
			reply.Push (item [0]).Push (item [1]);
		}
		reply.Push ((byte)(session.account.friends.Contains (a.nick) ? 1 : 0)).Push ((byte)0).Push (CharmLevel (a.charm + a.flowersGot));
		reply.Push (a.planet).Push (a.channel).Push (a.diamondVip);
		session.Send (reply);
	}

	/// <summary>The stars of the items a player wears (the star column of the game's item table).</summary>
	static int StarFashion (Account a)
	{
		int stars = 0;
		foreach (string[] row in Rows ("Item")) {
			if (row.Length > 5 && a.worn.Exists (item => item [0].ToString () == row [0])) {
				stars += int.Parse (row [5]);
			}
		}
		return stars;
	}

	/// <summary>The charm level of the game's charm table (Data/Charm) that charm reaches.</summary>
	static byte CharmLevel (int charm)
	{
		byte level = 0;
		foreach (string[] row in Rows ("Charm")) {
			int start;
			if (row.Length == 3 && int.TryParse (row [2], out start) && charm >= start) {
				level++;
			}
		}
		return level;
	}

	/// <summary>
	/// Adds (711) or deletes (713) a friend: the nick, then 0, 1 (no such player), 2 (already a friend
	/// / not a friend) or 5 (oneself). An added player gets an application until he adds back.
	/// </summary>
	void FriendRequest (Session session, Message request)
	{
		string nick = "";
		request.Pop (ref nick);
		Account me = session.account, other = accounts.Find (a => a.nick == nick && nick != "");
		bool add = request.protocol == 711;
		int ret = other == null ? 1 : other == me ? 5 : me.friends.Contains (nick) == add ? 2 : 0;
		if (ret == 0 && add) {
			me.friends.Add (nick);
			me.applies.Remove (nick);
			if (!other.friends.Contains (me.nick) && !other.applies.Contains (me.nick)) {
				other.applies.Add (me.nick);
			}
		} else if (ret == 0) {
			me.friends.Remove (nick);
		}
		session.Send (700, add ? 12 : 14, nick, ret);
	}

	/// <summary>
	/// Sends flowers from the backpack: nick, item, count, then 0 with the sender's coins, gold, the
	/// worth (10 a flower, added to his exp) and level; 2 when the backpack lacks them, 3 when the
	/// player is not there. The receiver gains the worth in charm.
	/// </summary>
	void FlowerRequest (Session session, Message request)
	{
		string nick = "";
		int item = 0, count = 0;
		request.Pop (ref nick).Pop (ref item).Pop (ref count);
		Account me = session.account, other = accounts.Find (a => a.nick == nick && nick != "");
		int ret = other == null ? 3 : me.flowers < count ? 2 : 0;
		Message reply = new Message (700, 24).Push (nick).Push (item).Push (count).Push (ret);
		if (ret == 0) {
			me.flowers -= count;
			me.exp += 10 * count;
			other.charm += 10 * count;
			other.flowersGot += count;
			reply.Push (0).Push (me.GCash).Push (10 * count).Push (me.level);
		}
		session.Send (reply);
	}

	/// <summary>Teases a player (by char ID) once: 0 and the 10 gold won, 1 no such player, 3 done already.</summary>
	void TeaseRequest (Session session, Message request)
	{
		int index = 0;
		request.Pop (ref index);
		Account me = session.account;
		int ret = !accounts.Exists (a => a.charID == index) ? 1 : me.teased.Contains (index) ? 3 : 0;
		if (ret == 0) {
			me.teased.Add (index);
			me.GCash += 10;
			session.Send (2000, 13, 0, 10);
		} else {
			session.Send (2000, 13, ret);
		}
	}

	/// <summary>
	/// A family by index, made of the players in it (1 when it has none): name, announcement, rank,
	/// wealth, leader (its first member), experience (100 a member), members and maximum, transfer,
	/// insignia.
	/// </summary>
	void FamilyRequest (Session session, Message request)
	{
		int index = 0;
		request.Pop (ref index);
		List<Account> members = accounts.FindAll (a => a.family == index && index != 0);
		if (members.Count == 0) {
			session.Send (1300, 1, 1);
			return;
		}
		session.Send (1300, 1, 0, index, "舞团" + index, "欢迎加入", index, 0, members [0].nick, 100 * members.Count, members.Count, 30, 0, 0, (byte)1);
	}

	/// <summary>
	/// After the file server stored a full album photo (not its "_s" thumbnail) or a voice sign of a
	/// player, tells that player's game that the upload is done.
	/// </summary>
	void Uploaded (string path, byte[] body)
	{
		string[] parts = path.Split ('/');
		Account owner = parts.Length == 5 ? accounts.Find (a => a.userId == parts [2]) : null;
		Session session = SessionOf (owner);
		if (session == null) {
		} else if (parts [3] == "Album" && !parts [4].EndsWith ("_s.txt")) {
			session.Send (2000, 9, 0);
		} else if (parts [3] == "Voice") {
			owner.voiceLength = (byte)Mathf.CeilToInt (body.Length / 16000f);
			session.Send (2000, 11, 0);
		}
	}
}
