/// <summary>
/// Lazy singleton: the first read of instance creates the one object of T.
/// </summary>
public class Singleton<T> where T : new()
{
	private static T _instance;

	public static T instance {
		get {
			if (_instance == null) {
				_instance = new T ();
			}
			return _instance;
		}
	}
}
