using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The local player's data and the game's shared tables (languages).
/// </summary>
public class UserMgr
{
	private static UserMgr instance;

	public byte MsgCount;
	public bool isbolt;
	public bool isDisconnect;
	public Dictionary<LanguageKey, string> languageReader = new Dictionary<LanguageKey, string> ();

	public static UserMgr getInstance {
		get {
			if (instance == null) {
				instance = new UserMgr ();
			}
			return instance;
		}
	}

	/// <summary>
	/// Loads the language table: one line per key, the key and its text separated by a tab.
	/// </summary>
	public void ReadLanguages (MonoBehaviour behaviour)
	{
		Singleton<AssetManager<TextAsset>>.instance.folder = "Data";
		Singleton<AssetManager<TextAsset>>.instance.LoadAsset (behaviour, "Language", OnLanguageLoadFinish);
	}

	private void OnLanguageLoadFinish (TextAsset asset, params object[] args)
	{
		foreach (string line in asset.text.Split ('\n')) {
			string[] pair = line.TrimEnd ('\r').Split (new char[] { '\t' }, 2);
			LanguageKey key;
			if (pair.Length == 2 && Enum.TryParse (pair [0], out key)) {
				languageReader [key] = pair [1].Replace ("\\n", "\n");
			}
		}
	}
	private int[] avatar = new int[20];
	private int[] avatarEft = new int[20];

	/// <summary>
	/// The items the player wears, by slot.
	/// </summary>
	public int[] GetAvatarPart ()
	{
		return avatar;
	}

	public int GetAvatar (int part)
	{
		return avatar [part];
	}

	public void SetAvatar (int part, int itemCode)
	{
		avatar [part] = itemCode;
	}

	public void SetAvatarEft (int part, int quality)
	{
		avatarEft [part] = quality;
	}

	/// <summary>
	/// A whole-body coat leaves no room for pants.
	/// </summary>
	public bool IsWholeCoat (int itemCode)
	{
		return Array.IndexOf (PlayerControl.CoatWhole, itemCode) != -1;
	}

	/// <summary>
	/// Heels are women's shoes (the slot of shoes, 4, in a woman's small type).
	/// </summary>
	public bool IsHighHeel (int itemCode)
	{
		return SmallType (itemCode) == AvatarPart.MaxPerPart + 4;
	}

	/// <summary>
	/// Wings lift their wearer: a man's or a woman's wing.
	/// </summary>
	public bool IsFlyWingMale (int itemCode)
	{
		return SmallType (itemCode) == (int)PlayerPart.Wing;
	}

	public bool IsFlyWingFemale (int itemCode)
	{
		return SmallType (itemCode) == AvatarPart.MaxPerPart + (int)PlayerPart.Wing;
	}

	private int SmallType (int itemCode)
	{
		ItemInformationManager.ItemInformation item = Singleton<ItemInformationManager>.instance [itemCode];
		return item == null ? -1 : item.smallType;
	}
}
