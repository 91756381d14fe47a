/// <summary>
/// The base of the game's table managers, each reached through Singleton&lt;T&gt;.
/// </summary>
public class StateManager<T>
{
}
