/// <summary>
/// Marks a manager that keeps a collection of records.
/// </summary>
public interface ICollectionSingleton
{
}
