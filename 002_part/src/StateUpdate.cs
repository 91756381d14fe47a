using UnityEngine;

/// <summary>
/// The update level's state object; its instance runs the coroutines of managers that are no
/// behaviours (the announcement loader).
/// </summary>
public class StateUpdate : MonoBehaviour
{
	public static StateUpdate instance;

	void Awake ()
	{
		instance = this;
	}
}
