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
}
