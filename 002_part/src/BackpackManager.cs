using System.Collections.Generic;

/// <summary>
/// What the player owns, by item code: each item's quality and how long it lasts.
/// </summary>
public class BackpackManager : Singleton<BackpackManager>
{
	public class BackpackInformation
	{
		public int quality;
		public string date = string.Empty;
		public bool forever;
	}

	public Dictionary<int, BackpackInformation> items = new Dictionary<int, BackpackInformation> ();

	/// <summary>
	/// The owned item, or null when the player does not have it.
	/// </summary>
	public BackpackInformation this [int itemCode] {
		get {
			BackpackInformation item;
			return items.TryGetValue (itemCode, out item) ? item : null;
		}
	}
}
