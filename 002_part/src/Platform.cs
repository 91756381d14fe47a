/// <summary>
/// The platform the game runs on (set in Msg.Awake) and its sign-in state.
/// </summary>
public class Platform
{
	public enum State
	{
		Inited
	}

	public AndroidPlatform platform;
	public State state = State.Inited;
}
