// Stand-in for the game server's achievements (major 4300): each player's progress, the list
// (4300/0) and the reward claim (4300/2), which is granted once and adds the reward's money; the
// claimed step stays as received and the next step of its chain (Achieve.txt's previousID) begins.
using System.Collections.Generic;
using System.Linq;

public partial class Account
{
	/// <summary>Achievement id → { progress, state } (1 in progress, 2 completed, 3 received).</summary>
	public Dictionary<int, int[]> achievements = new Dictionary<int, int[]> {
		{ 1001, new[] { 10, 2 } },
		{ 1003, new[] { 5, 2 } },
		{ 2001, new[] { 1, 1 } },
	};
}

public partial class GameServer
{
	void ServeAchieve ()
	{
		On (4300, (session, request) => {
			if (session.account == null) {
				return;
			}
			Message reply = new Message (4300, 1);
			reply.Push (session.account.achievements.Count);
			foreach (KeyValuePair<int, int[]> a in session.account.achievements) {
				reply.Push (a.Key).Push (a.Value [0]).Push ((byte)a.Value [1]);
			}
			session.Send (reply);
		});
		// 0 granted (with the next step's progress and state), 1 unknown, 2 not completed, 3 received.
		On (4302, (session, request) => {
			int id = 0;
			int[] a;
			request.Pop (ref id);
			if (session.account == null || !session.account.achievements.TryGetValue (id, out a)) {
				session.Send (4300, 3, 1);
			} else if (a [1] != 2) {
				session.Send (4300, 3, a [1] == 3 ? 3 : 2);
			} else {
				Credit (session.account, id);
				a [1] = 3;
				string[] row = Rows ("Achieve").FirstOrDefault (r => r.Length > 3 && r [3] == id.ToString ());
				if (row == null) {
					session.Send (4300, 3, 0, id, 0);
				} else {
					int next = int.Parse (row [0]);
					session.account.achievements [next] = new[] { a [0], 1 };
					session.Send (4300, 3, 0, id, next, a [0], (byte)1);
				}
			}
		});
	}

	/// <summary>Adds the achievement's reward (the table's rewardKey and rewardValue) to the account's money.</summary>
	static void Credit (Account account, int id)
	{
		foreach (string[] row in Rows ("Achieve")) {
			if (row [0] == id.ToString ()) {
				account.GCash += row [14] == ((int)ResourceType.GCash).ToString () ? int.Parse (row [15]) : 0;
				account.MCash += row [14] == ((int)ResourceType.MCash).ToString () ? int.Parse (row [15]) : 0;
			}
		}
	}
}
