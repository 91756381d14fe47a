/// <summary>
/// A manager of the game's state data: one object of T.
/// </summary>
public class StateManager<T> : Singleton<T> where T : new()
{
}
