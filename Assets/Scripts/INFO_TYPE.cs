/// <summary>
/// The minors of GameProtocol.CG_INFO.
/// </summary>
public enum INFO_TYPE
{
	INFO_TYPE_NAME_UPDATE = 0,
}
