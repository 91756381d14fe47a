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

	public static ModelLocator getInstance {
		get {
			if (instance == null) {
				instance = new ModelLocator ();
			}
			return instance;
		}
	}
}
