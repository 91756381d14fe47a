/// <summary>
/// Where the game keeps which state it is in and which level loads next.
/// </summary>
public class ModelLocator
{
	private static ModelLocator instance;

	public State CurState = State.StateLogin;
	public State PreState = State.StateLogin;
	public string LoadName = "StateLogin";
	public int _nPreload;
	public string DebugString = string.Empty;
	public bool ConnectNet = true;
	public bool isFirstInit;
	public string openappid = string.Empty;
	public string strIpPort = string.Empty;
	public string refreshToken = string.Empty;

	public static ModelLocator getInstance {
		get {
			if (instance == null) {
				instance = new ModelLocator ();
			}
			return instance;
		}
	}

	/// <summary>
	/// Forgets the session of the last login.
	/// </summary>
	public void Reset ()
	{
		isFirstInit = false;
		openappid = string.Empty;
		strIpPort = string.Empty;
		refreshToken = string.Empty;
	}

	/// <summary>
	/// The name of the men's idle clip index (0 to 5), as the creation screen loads them.
	/// </summary>
	public string GetMaleMotion (int index)
	{
		return "man_daiji_" + index.ToString ().PadLeft (2, '0');
	}

	public string GetFemaleMotion (int index)
	{
		return "woman_daiji_" + index.ToString ().PadLeft (2, '0');
	}
	/// <summary>The shop's kind; 1 lays out its buy buttons without send and other.</summary>
	public int ShopType;
	// 婚礼房间：是否自己创建、房间名、房间类型
	public bool MyCreateRoom;
	public string MyRoomName = string.Empty;
	public byte byRoomType;

	/// <summary>
	/// The ranking list shown on the talent screens (0 the first).
	/// </summary>
	public int RankType;
}
