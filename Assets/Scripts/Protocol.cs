/// <summary>
/// Minor numbers of the marriage requests (majors 700 and 3000), the wedding room entry
/// (SocketHeadInfo.CliGame_MessagePack) and the channel select (SocketHeadInfo.CliGameWorld_MessagePack);
/// each reply is its request + 1.
/// </summary>
public class Protocol
{
	public const int MG_CHARINFO_REQ = 41;
	public const int MG_COUPLE_WHOLIST_REQ = 43;
	public const int MG_COUPLEROOMCREATE_REQ = 45;
	public const int MG_COUPLEROOM_INFO_REQ = 47;
	public const int MG_MRGAPP_REQ = 2;
	public const int MG_MRGDIV_REQ = 4;
	public const int MG_MRGACP_REQ = 6;
	/// <summary>Pushed to the proposed player (3000+15): the proposer's nick.</summary>
	public const int MG_MRGAPP_NTF = 15;
	public const int MG_CHANGERING_REQ = 8;
	public const int MG_ESCAPE_REQ = 10;
	public const int MG_CHECK_ROOM_REQ = 12;
	public const int CG_GOTO_MARRYROOM_REQ = 30;
	public const int GW_CHANNELSEL_REQ = 6;
}
