/// <summary>
/// The charm title table (Data/Charm), handed over by the login level.
/// </summary>
public class TitleInfoManager : Singleton<TitleInfoManager>
{
	public string streamReader;
}
