/// <summary>
/// Base of the game's table managers, each one object reached through Singleton&lt;T&gt;.
/// </summary>
public class StateManager<T> where T : new()
{
}
