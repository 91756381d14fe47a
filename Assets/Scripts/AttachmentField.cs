using UnityEngine;

/// <summary>
/// The slot (0..19) an item's mesh is worn on, with the item's code; each slot of a dancer has
/// one too, holding the code of the item last put on it.
/// </summary>
public class AttachmentField : MonoBehaviour
{
	public int point;
	public int itemCode;

	public int GetPoint ()
	{
		return point;
	}
}
