using UnityEngine;

/// <summary>
/// Names the resource (an item code for item pictures) that its object shows.
/// </summary>
public class ResourceLoad : MonoBehaviour
{
	public string resourceName;
}
