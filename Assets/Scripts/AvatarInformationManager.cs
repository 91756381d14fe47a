using System;
using System.Collections.Generic;

/// <summary>
/// The avatar table (Data/Avatar): the items that change how a dancer looks or dances, by item
/// code. streamReader takes the table: a header line, then one row per item, "code,part,priority,
/// isAvatarWing,isDoubleMotion,motion,motionName,maleMotion,femaleMotion,motionFullName,
/// maleFullMotionName,femaleFullMotionName,offset,changes", flags 0 or 1, changes a ';' list of
/// "slot:itemCode". Among several worn avatars the lower priority wins.
/// </summary>
public class AvatarInformationManager : Singleton<AvatarInformationManager>
{
	public class AvatarInformation
	{
		public int itemCode;
		public int part;
		public int priority;
		public bool isAvatarWing;
		public bool isDoubleMotion;
		/// <summary>A wing's idle clip; else the prefix of the pair dance clips.</summary>
		public string motion;
		/// <summary>The idle prefix its wearer dances.</summary>
		public string motionName;
		public string maleMotion;
		public string femaleMotion;
		public string motionFullName;
		public string maleFullMotionName;
		public string femaleFullMotionName;
		public float offset;
		public Dictionary<int, int> changes = new Dictionary<int, int> ();

		/// <summary>
		/// Puts the avatar's own items on their slots; normal only fills the slots left empty.
		/// </summary>
		public int[] ChangeAvatar (int[] parts, bool normal)
		{
			foreach (KeyValuePair<int, int> change in changes) {
				if (!normal || parts [change.Key] == EquipNum.None) {
					parts [change.Key] = change.Value;
				}
			}
			return parts;
		}
	}

	private Dictionary<int, AvatarInformation> avatars = new Dictionary<int, AvatarInformation> ();

	/// <summary>
	/// The avatar of an item, or null when the item has none.
	/// </summary>
	public AvatarInformation this [int itemCode] {
		get {
			AvatarInformation avatar;
			return avatars.TryGetValue (itemCode, out avatar) ? avatar : null;
		}
	}

	/// <summary>
	/// The worn avatar with a pair dance, or null.
	/// </summary>
	public AvatarInformation DoubleMotionAvatar (int[] parts)
	{
		return Worn (parts, avatar => avatar.isDoubleMotion);
	}

	/// <summary>
	/// The worn avatar (not a wing) with dance clips of its own, or null.
	/// </summary>
	public AvatarInformation MotionAvatar (int[] parts)
	{
		return Worn (parts, avatar => !avatar.isAvatarWing && !string.IsNullOrEmpty (avatar.motion));
	}

	/// <summary>
	/// The idle the outfit dances, or "" when no worn avatar sets one.
	/// </summary>
	public string GetMotionName (int[] parts)
	{
		AvatarInformation found = Worn (parts, avatar => !avatar.isAvatarWing && !string.IsNullOrEmpty (avatar.motionName));
		return found == null ? string.Empty : found.motionName;
	}

	/// <summary>
	/// Whether a clip is one of a pair dance.
	/// </summary>
	public bool isDoubleMotion (string clip)
	{
		foreach (AvatarInformation avatar in avatars.Values) {
			if (avatar.isDoubleMotion && (Starts (clip, avatar.motion) || Starts (clip, avatar.maleMotion) || Starts (clip, avatar.femaleMotion))) {
				return true;
			}
		}
		return false;
	}

	private static bool Starts (string clip, string prefix)
	{
		return !string.IsNullOrEmpty (prefix) && clip.StartsWith (prefix);
	}

	private AvatarInformation Worn (int[] parts, Predicate<AvatarInformation> match)
	{
		AvatarInformation found = null;
		foreach (int itemCode in parts) {
			AvatarInformation avatar = this [itemCode];
			if (avatar != null && match (avatar) && (found == null || avatar.priority < found.priority)) {
				found = avatar;
			}
		}
		return found;
	}

	public string streamReader {
		set {
			Dictionary<int, AvatarInformation> read = new Dictionary<int, AvatarInformation> ();
			string[] lines = value.Split ('\n');
			for (int i = 1; i < lines.Length; i++) {
				string[] row = lines [i].TrimEnd ('\r').Split (',');
				if (row.Length < 14) {
					continue;
				}
				AvatarInformation avatar = new AvatarInformation ();
				avatar.itemCode = int.Parse (row [0]);
				avatar.part = int.Parse (row [1]);
				avatar.priority = int.Parse (row [2]);
				avatar.isAvatarWing = row [3] == "1";
				avatar.isDoubleMotion = row [4] == "1";
				avatar.motion = row [5];
				avatar.motionName = row [6];
				avatar.maleMotion = row [7];
				avatar.femaleMotion = row [8];
				avatar.motionFullName = row [9];
				avatar.maleFullMotionName = row [10];
				avatar.femaleFullMotionName = row [11];
				avatar.offset = float.Parse (row [12], System.Globalization.CultureInfo.InvariantCulture);
				foreach (string change in row [13].Split (new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) {
					string[] pair = change.Split (':');
					avatar.changes [int.Parse (pair [0])] = int.Parse (pair [1]);
				}
				read [avatar.itemCode] = avatar;
			}
			avatars = read;
		}
	}
}
