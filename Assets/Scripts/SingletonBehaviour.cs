using UnityEngine;

/// <summary>
/// MonoBehaviour singleton: the first read of instance puts T on an object of its own that lives
/// across levels.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject (typeof(T).Name);
				DontDestroyOnLoad (go);
				_instance = go.AddComponent<T> ();
			}
			return _instance;
		}
	}
}
