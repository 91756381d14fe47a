using System;
using System.Collections.Generic;

/// <summary>
/// The item table (Data/Item), by item code. streamReader takes the table: a header line, then
/// one row per item, "code,name,bigType,smallType,quality,star,stars,hasEffect,upgrades,effects",
/// where stars, upgrades and effects are ';' lists by quality (quality 1 first).
/// </summary>
public class ItemInformationManager : Singleton<ItemInformationManager>
{
	public class ItemInformation
	{
		public int itemCode;
		public string itemName;
		public int bigType;
		public int smallType;
		public int quality;
		public int star;
		public int hasEffect;
		public int[] stars;
		public int[] upgrades;
		public string[] effects;

		/// <summary>
		/// The item this one becomes at an upgrade step (quality less one); itself outside the list.
		/// </summary>
		public int this [int step] {
			get { return step >= 0 && step < upgrades.Length ? upgrades [step] : itemCode; }
		}

		/// <summary>
		/// The stars at a quality, or the item's own stars when the list has none for it.
		/// </summary>
		public int starArray (int quality)
		{
			return quality > 0 && quality <= stars.Length ? stars [quality - 1] : star;
		}
	}

	private Dictionary<int, ItemInformation> items = new Dictionary<int, ItemInformation> ();

	/// <summary>
	/// The item, or null when the code is unknown.
	/// </summary>
	public ItemInformation this [int itemCode] {
		get {
			ItemInformation item;
			return items.TryGetValue (itemCode, out item) ? item : null;
		}
	}

	/// <summary>
	/// The effect the item wears at a quality, or "" when it has none.
	/// </summary>
	public string Eft (int itemCode, int quality)
	{
		ItemInformation item = this [itemCode];
		return item != null && quality > 0 && quality <= item.effects.Length ? item.effects [quality - 1] : string.Empty;
	}

	public string streamReader {
		set {
			Dictionary<int, ItemInformation> read = new Dictionary<int, ItemInformation> ();
			string[] lines = value.Split ('\n');
			for (int i = 1; i < lines.Length; i++) {
				string[] row = lines [i].TrimEnd ('\r').Split (',');
				if (row.Length < 10) {
					continue;
				}
				ItemInformation item = new ItemInformation ();
				item.itemCode = int.Parse (row [0]);
				item.itemName = row [1];
				item.bigType = int.Parse (row [2]);
				item.smallType = int.Parse (row [3]);
				item.quality = int.Parse (row [4]);
				item.star = int.Parse (row [5]);
				item.stars = Array.ConvertAll (List (row [6]), int.Parse);
				item.hasEffect = int.Parse (row [7]);
				item.upgrades = Array.ConvertAll (List (row [8]), int.Parse);
				item.effects = List (row [9]);
				read [item.itemCode] = item;
			}
			items = read;
		}
	}

	private static string[] List (string column)
	{
		return column.Split (new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
	}
}
