using UnityEngine;

/// <summary>
/// The cover shown while a level loads behind it. ShowScene asks for the level to be shown;
/// NetBreak records a lost connection while no cover exists.
/// </summary>
public class HideSceneLoad : MonoBehaviour
{
	public static HideSceneLoad instance;
	public static bool ShowScene;
	public static bool NetBreak;

	void Awake ()
	{
		instance = this;
	}
}
