// Stand-in game server, character creation part: the new-player steps (600,25), creating the
// character (600,4), the four latest other players suggested after step 1 (600,28) and friend
// requests (600,20).
using System.Collections.Generic;

public partial class Account
{
	public readonly List<string> friends = new List<string> ();
}

public partial class GameServer
{
	void ServeNewPlayer ()
	{
		On (625, StepRequest);
		On (604, CreateRequest);
		On (620, FriendAddRequest);
	}

	void StepRequest (Session session, Message request)
	{
		byte step = 0;
		request.Pop (ref step);
		if (session.account == null) {
			return;
		}
		session.account.newPlayerStep = step;
		if (step != 1) {
			return;
		}
		Message reply = new Message (600, 28);
		reply.Push (0);
		List<Account> others = accounts.FindAll (a => a.nick != null && a != session.account);
		for (int i = 0; i < 4; i++) {
			Account other = others.Count > 0 ? others [others.Count - 1 - i % others.Count] : null;
			reply.Push (other == null ? "" : other.nick).Push (other == null ? (byte)0 : other.sex);
		}
		session.Send (reply);
	}

	/// <summary>
	/// Creates the character: 1 when the nickname is taken, 2 when it is empty, 3 when the account
	/// already has one; else 0, nickname, sex, year, level, exp, policy, avatar count. The character
	/// wears the base outfit of its sex, the one the creation screen shows.
	/// </summary>
	void CreateRequest (Session session, Message request)
	{
		string nick = "";
		byte sex = 0, dancerType = 0;
		request.Pop (ref nick).Pop (ref sex).Pop (ref dancerType);
		Account account = session.account;
		if (accounts.Exists (a => a.nick == nick) && nick != "") {
			session.Send (600, 5, 1);
		} else if (nick.Trim () == "") {
			session.Send (600, 5, 2);
		} else if (account == null || account.nick != null) {
			session.Send (600, 5, 3);
		} else {
			account.nick = nick;
			account.sex = sex;
			account.dancerType = dancerType;
			account.outfit = sex == 1 ? new[] { 100065, 100027, 100655, 100656, 100068 } : new[] { 100069, 100029, 100663, 100664, 100072 };
			session.Send (600, 5, 0, nick, sex, System.DateTime.Now.Year, 1, 0, 0, 0);
		}
	}

	/// <summary>
	/// Adds a friend: nickname, then 0, 1 (no such player), 2 (already a friend) or 5 (oneself).
	/// </summary>
	void FriendAddRequest (Session session, Message request)
	{
		string nick = "";
		request.Pop (ref nick);
		Account other = accounts.Find (a => a.nick == nick && nick != "");
		Account account = session.account;
		int ret = other == null || account == null ? 1 : other == account ? 5 : account.friends.Contains (nick) ? 2 : 0;
		if (ret == 0) {
			account.friends.Add (nick);
		}
		session.Send (600, 21, nick, ret);
	}
}
