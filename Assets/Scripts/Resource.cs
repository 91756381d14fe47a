using UnityEngine;

/// <summary>
/// Puts loaded views on the screen.
/// </summary>
public static class Resource
{
	/// <summary>
	/// A copy of asset under parent, keeping the asset's local position and scale; active as asked.
	/// </summary>
	public static GameObject LoadGameObject (GameObject asset, GameObject parent, bool active)
	{
		GameObject go = (GameObject)Object.Instantiate (asset);
		Vector3 position = go.transform.localPosition, scale = go.transform.localScale;
		go.transform.parent = parent.transform;
		go.transform.localPosition = position;
		go.transform.localScale = scale;
		go.SetActive (active);
		return go;
	}
}
