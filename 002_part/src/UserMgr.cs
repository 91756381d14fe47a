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
}
