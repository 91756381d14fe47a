/// <summary>
/// The platform the game runs on (set in Msg.Awake) and its sign-in state.
/// </summary>
public class Platform
{
	public enum State
	{
		Inited,
		Logined
	}

	public AndroidPlatform platform;
	public State state = State.Inited;

	/// <summary>
	/// A platform without an SDK sign-in: the game's own accounts log in.
	/// </summary>
	public bool IsNoLoginPlatform ()
	{
		return platform.platformName == "Local";
	}

	/// <summary>
	/// A platform whose payment first asks the game server for a token (XMW, Amigo, Vivo).
	/// </summary>
	public bool IsPayRequestPlatform ()
	{
		return platform.platformName == "XMW" || platform.platformName == "Amigo" || platform.platformName == "Vivo";
	}
}
