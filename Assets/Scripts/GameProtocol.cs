/// <summary>
/// The majors of the game-server requests the VIP panel sends; each reply is its request + 1.
/// </summary>
public enum GameProtocol
{
	CG_INFO = 6100,
	CG_PACKAGE = 6200,
	CG_VIP_UC_REQ = 6300,
	GET_STATISTICS_DATA_REQ = 6400,
}
