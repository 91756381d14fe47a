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

	// 个人资料：新手指引、经验、邮件收件人
	/// <summary>The guide steps done, bit n for step n.</summary>
	public int guideState;
	public string MailSender = string.Empty;

	/// <summary>1 when guide step is done, else 0.</summary>
	public int GetByState (int step)
	{
		return (guideState >> step) & 1;
	}

	/// <summary>The experience at which level ends: 100 for level 1, 300 for level 2, ...</summary>
	public int GetExp (int level)
	{
		return 50 * level * (level + 1);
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
