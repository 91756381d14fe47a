/// <summary>
/// Marks a manager that holds one collection of records for the whole game.
/// </summary>
public interface ICollectionSingleton
{
}
