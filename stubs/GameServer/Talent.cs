// Stand-in game server, user detail part: a player's detail by nickname (700,9) in the layout the
// detail handlers pop (1 when there is no such player): names, VIP, city, sex and level, the couple,
// the base outfit, the items worn, then planet, channel and the new VIP level.
using System.Collections.Generic;

public partial class Account
{
	/// <summary>Items worn over the base outfit (code, effect quality).</summary>
	public readonly List<int[]> worn = new List<int[]> ();
	public string province = string.Empty;
	public string city = string.Empty;
}

public partial class GameServer
{
	void ServeTalent ()
	{
		On (709, (session, request) => {
			string nick = "";
			request.Pop (ref nick);
			Account a = Find (nick);
			Message reply = new Message (700, 10);
			if (a == null || a.nick == null) {
				session.Send (reply.Push (1));
				return;
			}
			reply.Push (0).Push (a.charID).Push ("").Push (a.nick).Push (a.vip).Push ((byte)0).Push ((byte)0).Push (0).Push ("").Push ("").Push ("").Push (a.province).Push (a.city).Push (a.sex).Push ((ushort)20);
			for (int i = 0; i < 8; i++) {
				reply.Push (0);
			}
			reply.Push (a.coupleState).Push (a.couple == null ? "" : a.couple.nick);
			for (int i = 0; i < 6; i++) {
				reply.Push ((ushort)0);
			}
			reply.Push (0).Push (0).Push ((byte)0).Push (0);
			foreach (int code in a.outfit) {
				reply.Push (code);
			}
			reply.Push (a.worn.Count);
			foreach (int[] item in a.worn) {
				reply.Push (item [0]).Push (item [1]);
			}
			session.Send (reply.Push ((byte)0).Push ((byte)0).Push ((byte)0).Push (a.planet).Push (a.channel).Push (a.diamondVip));
		});
	}
}
