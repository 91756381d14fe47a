// Stand-in game server, login part: accounts kept in memory; register (600,0), login (600,2, also
// of a platform's signed-in user),
// try play (600,13), the channel select pushed after the login of an account with a character,
// and the notices the client sends after it (5000,64), (700,17).
using System.Collections.Generic;

/// <summary>
/// One account of the stand-in server and its character.
/// </summary>
public partial class Account
{
	public string name;
	public string password;
	public string userId;
	public string device;
	public bool registeredOnly = true;
	public string nick;
	public int charID;
	public int dancerType;
	public ushort newPlayerStep;
}

public partial class GameServer
{
	public int serverID = 1;
	/// <summary>While set, logins answer 8: this server is full, go to the second one.</summary>
	public bool full;
	public readonly List<Account> accounts = new List<Account> ();
	/// <summary>The device position (latitude, longitude) of the accounts of these names.</summary>
	public Dictionary<string, float[]> positions = new Dictionary<string, float[]> ();

	void ServeLogin ()
	{
		On (600, RegisterRequest);
		On (602, LoginRequest);
		On (613, TryPlayRequest);
		On (5064, delegate { });
		On (717, delegate { });
	}

	public Account Find (string name)
	{
		return accounts.Find (a => a.name == name || a.userId == name || a.nick == name);
	}

	/// <summary>A new account, or null when the name is taken.</summary>
	public Account Register (string name, string password)
	{
		if (Find (name) != null) {
			return null;
		}
		Account account = new Account ();
		account.name = name;
		account.password = password;
		account.userId = serverID + "_" + name;
		account.charID = accounts.Count + 1;
		if (positions.ContainsKey (name)) {
			account.latitude = positions [name] [0];
			account.longitude = positions [name] [1];
		}
		accounts.Add (account);
		return account;
	}

	void RegisterRequest (Session session, Message request)
	{
		string name = "", password = "", device = "";
		request.Pop (ref name).Pop (ref password).Pop (ref device);
		Account account = Register (name, password);
		if (account == null) {
			session.Send (600, 1, 1);
		} else {
			account.device = device;
			session.Send (600, 1, 0, account.userId, password);
		}
	}

	/// <summary>
	/// A login: name (or user id) and password. A platform's user (his user id begins with the app
	/// id, as the platform's sign-in makes it) logs in with the token of his sign-in, and his account
	/// is made on first sight.
	/// </summary>
	void LoginRequest (Session session, Message request)
	{
		string name = "", password = "", appId = "";
		int mVersion = 0, sVersion = 0;
		request.Pop (ref name).Pop (ref password).Pop (ref mVersion).Pop (ref sVersion).Pop (ref appId);
		Account account = Find (name);
		if (appId != "" && name.StartsWith (appId + "_")) {
			account = account ?? Register (name, password);
			account.password = password;
		}
		if (full) {
			session.Send (600, 3, 8);
		} else if (account == null) {
			session.Send (600, 3, 1);
		} else if (account.password != password) {
			session.Send (600, 3, 2);
		} else {
			SendLogin (session, account, 600, 3);
		}
	}

	/// <summary>
	/// The login reply: ret 0, userId, charID, dancerType, isFirstInit (1 while the account has no
	/// character), address, refresh token, new-player step, first login. An account with a
	/// character is then put in its channel.
	/// </summary>
	void SendLogin (Session session, Account account, int major, int minor)
	{
		session.account = account;
		byte firstInit = (byte)(account.nick == null ? 1 : 0);
		Message reply = new Message (major, minor);
		reply.Push (0).Push (account.userId).Push (account.charID).Push (account.dancerType).Push (firstInit);
		if (minor == 3) {
			reply.Push ("127.0.0.1:" + port).Push (System.Guid.NewGuid ().ToString ("N")).Push (account.newPlayerStep).Push ((byte)(account.registeredOnly ? 1 : 0));
		}
		session.Send (reply);
		account.registeredOnly = false;
		if (account.nick != null && minor == 3) {
			session.Send (600, 7, 0);
		}
	}

	void TryPlayRequest (Session session, Message request)
	{
		string device = "";
		request.Pop (ref device);
		Account account = accounts.Find (a => a.device == device && a.name.StartsWith ("guest"));
		if (account == null) {
			account = Register ("guest" + accounts.Count, System.Guid.NewGuid ().ToString ("N").Substring (0, 8));
			account.device = device;
		}
		SendLogin (session, account, 600, 14);
	}
}
