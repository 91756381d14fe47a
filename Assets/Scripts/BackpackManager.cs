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

	/// <summary>The rose of the item table, the flower the profile sends.</summary>
	public const int FlowerCode = 70001;

	/// <summary>
	/// Sends one flower from the backpack to UserMgr.PlayerInfoName; the server answers whether the
	/// backpack had it.
	/// </summary>
	public void OnSendFlowerReq ()
	{
		Singleton<ClientSocket>.instance.SendMessage ((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_SEND_FLOWER_REQ, UserMgr.getInstance.PlayerInfoName, FlowerCode, 1);
	}
}
