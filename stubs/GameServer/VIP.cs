// Stand-in game server, VIP part: the VIP info (6300,0) from the player's VIP state, the UC VIP gift
// claims (6300,2 and 6300,4), the payment token (6200,0), app-store receipt (6200,2) and order check
// (6200,4), the name update (6100,0) and the recharge statistics (6400,0 and 6400,2). Nothing here
// pays: a player's VIP level changes only when a test sets it.
using System.Collections.Generic;

public partial class Account
{
	public byte vip;
	public int vipDays;
	/// <summary>The platform VIP (1 UC, 2 360), 0 for none.</summary>
	public byte platformVip;
	public bool firstPayTaken;
	public bool specificTaken;
	public string receipt;
	/// <summary>The statistics minor and the money of each statistics request.</summary>
	public readonly List<int[]> statistics = new List<int[]> ();
}

public partial class GameServer
{
	void ServeVIP ()
	{
		On (6100, delegate { });
		On (6300, VIPInfoRequest);
		On (6302, (session, request) => Claim (session, 3, ref session.account.specificTaken));
		On (6304, (session, request) => Claim (session, 5, ref session.account.firstPayTaken));
		On (6200, (session, request) => session.Send (6200, 1, 0, System.Guid.NewGuid ().ToString ("N"), System.Guid.NewGuid ().ToString ("N")));
		On (6202, AppStorePayRequest);
		On (6204, (session, request) => {
			if (string.IsNullOrEmpty (session.account.receipt)) {
				session.Send (6204, 1, 1);
			} else {
				session.Send (6204, 1, 0, "order" + session.account.receipt.Length, "sign" + session.account.charID);
			}
		});
		On (6400, (session, request) => Statistics (session, 0, request));
		On (6402, (session, request) => Statistics (session, 2, request));
	}

	/// <summary>
	/// Level, days left, location, platform VIP and no privileges; platform attribute, in use, no
	/// reward and no records; the first-pay and the exclusive gift flags (1 while claimable).
	/// </summary>
	void VIPInfoRequest (Session session, Message request)
	{
		Account a = session.account;
		byte uc = (byte)(a.platformVip != 0 ? 1 : 0);
		session.Send (6300, 1, a.vip, a.vipDays, "", uc, (byte)0, a.platformVip, uc, (byte)0, (byte)0,
			(byte)(uc == 1 && !a.firstPayTaken ? 1 : 0), (byte)0, (byte)(uc == 1 && !a.specificTaken ? 1 : 0), (byte)0);
	}

	/// <summary>A UC gift: 1 without platform VIP, 2 when taken before, else 0 and taken.</summary>
	static void Claim (Session session, int minor, ref bool taken)
	{
		byte result = (byte)(session.account.platformVip == 0 ? 1 : taken ? 2 : 0);
		taken |= result == 0;
		session.Send (6300, minor, session.account.platformVip, result);
	}

	/// <summary>Keeps the receipt sent in four parts; 0, or 1 for an empty receipt.</summary>
	void AppStorePayRequest (Session session, Message request)
	{
		string order = "", r0 = "", r1 = "", r2 = "", r3 = "";
		request.Pop (ref order).Pop (ref r0).Pop (ref r1).Pop (ref r2).Pop (ref r3);
		session.account.receipt = r0 + r1 + r2 + r3;
		session.Send (6202, 1, session.account.receipt.Length == 0 ? 1 : 0);
	}

	static void Statistics (Session session, int minor, Message request)
	{
		int money = 0;
		request.Pop (ref money);
		session.account.statistics.Add (new int[] { minor, money });
	}
}
