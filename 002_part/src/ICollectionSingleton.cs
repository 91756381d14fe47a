/// <summary>
/// A manager whose table can be emptied.
/// </summary>
public interface ICollectionSingleton
{
	void clear ();
}
