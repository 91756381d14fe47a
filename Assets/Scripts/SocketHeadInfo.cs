/// <summary>
/// Majors of the messages to the game server and to the game world server.
/// </summary>
public class SocketHeadInfo
{
	public const int CliGame_MessagePack = 1000;
	public const int CliGameWorld_MessagePack = 600;
}
