using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The local player's data, the files the game keeps in the persistent folder (account, settings,
/// the last server) and the game's shared tables (languages, server list, bad words).
/// </summary>
public class UserMgr
{
	/// <summary>
	/// One server of the server list.
	/// </summary>
	public class PatchInfo
	{
		public string name;
		public string address;
		public int[] port;
		public int serverID;
	}

	private static UserMgr instance;

	public byte MsgCount;
	public bool isbolt;
	public bool isDisconnect;
	public Dictionary<LanguageKey, string> languageReader = new Dictionary<LanguageKey, string> ();
	public string userId = string.Empty;
	public string UserID = string.Empty;
	public string username = string.Empty;
	public string Password = string.Empty;
	public int MVersion = 2;
	public int SVersion = 5;
	public string serverNotice = "服务器暂时无法连接，请稍后再试";
	public bool isMusicPlaying = true;
	public GameObject[] nakedstate = new GameObject[5];
	private int[] avatar = new int[20];
	public byte bySendColor;
	public int RecommendServer;
	public int RecommendServer2;
	private List<PatchInfo> patchInfos = new List<PatchInfo> ();
	private List<string> sensitiveWords = new List<string> ();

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

	/// <summary>
	/// Releases the language table's text; the texts read stay.
	/// </summary>
	public void UnloadLanguages ()
	{
		Singleton<AssetManager<TextAsset>>.instance.Unload ("Language", OnLanguageLoadFinish);
	}

	/// <summary>
	/// Loads the bad-word list (Data/Sensitive, one word per line) that filterProcess masks.
	/// </summary>
	public void SensitiveFilterInit (MonoBehaviour behaviour)
	{
		Singleton<AssetManager<TextAsset>>.instance.folder = "Data";
		Singleton<AssetManager<TextAsset>>.instance.LoadAsset (behaviour, "Sensitive", OnSensitiveLoadFinish);
	}

	private void OnSensitiveLoadFinish (TextAsset asset, params object[] args)
	{
		sensitiveWords.Clear ();
		foreach (string line in asset.text.Split ('\n')) {
			if (line.Trim () != string.Empty) {
				sensitiveWords.Add (line.Trim ());
			}
		}
	}

	public void UnloadSensitive ()
	{
		Singleton<AssetManager<TextAsset>>.instance.Unload ("Sensitive", OnSensitiveLoadFinish);
	}

	/// <summary>
	/// The text with every bad word replaced by as many '*'.
	/// </summary>
	public string filterProcess (string text)
	{
		foreach (string word in sensitiveWords) {
			text = text.Replace (word, new string ('*', word.Length));
		}
		return text;
	}

	/// <summary>
	/// Reads the saved account (UserInfo.txt: the account on the first line, the password on the second).
	/// </summary>
	public void ReadUserInfo ()
	{
		string[] lines = File.ReadAllLines (Application.persistentDataPath + "/UserInfo.txt");
		UserID = lines.Length > 0 ? lines [0] : string.Empty;
		Password = lines.Length > 1 ? lines [1] : string.Empty;
	}

	public void WriteUserInfo ()
	{
		File.WriteAllLines (Application.persistentDataPath + "/UserInfo.txt", new string[] { UserID, Password });
	}

	/// <summary>
	/// Takes up the saved account.
	/// </summary>
	public void Main ()
	{
		ReadUserInfo ();
	}

	/// <summary>
	/// The game settings (GameSetting.txt): whether the music plays.
	/// </summary>
	public void ReadGameSetting ()
	{
		isMusicPlaying = File.ReadAllText (Application.persistentDataPath + "/GameSetting.txt").Trim () != "music=0";
	}

	public void WriteGameSetting ()
	{
		File.WriteAllText (Application.persistentDataPath + "/GameSetting.txt", isMusicPlaying ? "music=1" : "music=0");
	}

	/// <summary>
	/// Reads the server list (patchlist: servers separated by '/', each name-address-ports-serverID
	/// with the ports separated by ','); a copy in the persistent folder overrides the game's own,
	/// which is put there when there is none. The first server is the recommended one, the second
	/// the one to move to when it is full.
	/// </summary>
	public void ReadPatch ()
	{
		string path = Application.persistentDataPath + "/patchlist";
		if (!File.Exists (path)) {
			File.WriteAllText (path, ((TextAsset)Resources.Load ("Data/patchlist", typeof(TextAsset))).text);
		}
		string content = File.ReadAllText (path);
		patchInfos.Clear ();
		foreach (string entry in content.Trim ().Split ('/')) {
			string[] fields = entry.Split ('-');
			PatchInfo info = new PatchInfo ();
			info.name = fields [0];
			info.address = fields [1];
			info.port = Array.ConvertAll (fields [2].Split (','), int.Parse);
			info.serverID = int.Parse (fields [3]);
			patchInfos.Add (info);
		}
		RecommendServer = 0;
		RecommendServer2 = patchInfos.Count > 1 ? 1 : 0;
	}

	public PatchInfo ReadPatchInfo (int key)
	{
		return patchInfos [key];
	}

	public int PatchCount {
		get { return patchInfos.Count; }
	}

	/// <summary>
	/// Remembers the server logged into (MyPatch.txt: its serverID).
	/// </summary>
	public void WriteMyPatch ()
	{
		File.WriteAllText (Application.persistentDataPath + "/MyPatch.txt", Msg.serverID.ToString ());
	}

	/// <summary>
	/// Makes the remembered server the recommended one; forgets it when it left the server list.
	/// </summary>
	public void ParseMyPatch ()
	{
		string path = Application.persistentDataPath + "/MyPatch.txt";
		int index = patchInfos.FindIndex (info => info.serverID.ToString () == File.ReadAllText (path).Trim ());
		if (index < 0) {
			File.Delete (path);
		} else {
			RecommendServer = index;
		}
	}

	/// <summary>
	/// Points the connection at the remembered server.
	/// </summary>
	public void ReadMyPatch ()
	{
		string path = Application.persistentDataPath + "/MyPatch.txt";
		PatchInfo info = patchInfos.Find (item => item.serverID.ToString () == File.ReadAllText (path).Trim ());
		Msg.name = info.name;
		Msg.address = info.address;
		Msg.port = info.port [0];
		Msg.serverID = info.serverID;
	}

	/// <summary>
	/// Records the game version that the downloaded package brings.
	/// </summary>
	public void WriteOBBFile ()
	{
		File.WriteAllText (Application.persistentDataPath + "/OBB.txt", MVersion + "." + SVersion);
	}

	/// <summary>
	/// The local player's outfit before it is read from the server: nothing worn.
	/// </summary>
	public void ResetAvatar ()
	{
		Array.Clear (avatar, 0, avatar.Length);
		Array.Clear (avatarEft, 0, avatarEft.Length);
	}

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

	// VIP and wallet
	public int RCash;
	public byte byVIP;
	public byte byPlatformVIP;
	public byte byVIPSelect;
	public int rechargeMoney;
	public string testAddress = string.Empty;
	public bool isShieldSystem;
	// 情侣、钱包与房间（结婚界面用）
	public string UserName = string.Empty;
	public int UserIndex;
	public string StrHeadTime = string.Empty;
	public byte Gender;
	public ushort Level;
	public int Experience;
	public int MCash;
	public int GCash;
	public int PCash;
	public int nVIPNew;
	public byte _byCharmLevel;
	public byte byCoupleState;
	public byte byCoupleFreeState;
	public string strCoupleNick = string.Empty;
	public string strCoupleHeadTime = string.Empty;
	public int nCoupleValue;
	public byte nRingLevel;
	public ushort wCoupleRank;
	public byte byRoomCost;
	public string strRoomName = string.Empty;
	public string strRoomNum = string.Empty;
	public int dwDJItemcode;
	public string TargetName = string.Empty;
	public ushort wPlanetID;
	public ushort wChannelID;
	/// <summary>
	/// The Global table's text, read where the shared tables load.
	/// </summary>
	public string globalTxt = string.Empty;

	// 个人资料
	/// <summary>
	/// One channel of a planet (server) of the channel table.
	/// </summary>
	public class ChannelInfo
	{
		public string strChannelName;
	}

	/// <summary>How the profile panel opens (PlayerInformationManager.PlayerType), 0 by a nick.</summary>
	public byte byStatePlayerInfo;
	/// <summary>2 while the profile waits for the partner's detail.</summary>
	public byte byUserCoupleState;
	/// <summary>The player the flower goes to.</summary>
	public string PlayerInfoName = string.Empty;
	public string strProvince = string.Empty;
	public string strCity = string.Empty;
	/// <summary>The channels of each planet, by planet and channel number less one.</summary>
	public Dictionary<int, List<ChannelInfo>> DiServer = new Dictionary<int, List<ChannelInfo>> ();

	/// <summary>
	/// Takes the channel table: a header line, then "planet,channel,name" rows in channel order.
	/// </summary>
	public void ReadChannels (string text)
	{
		DiServer.Clear ();
		foreach (string line in text.Split ('\n')) {
			string[] row = line.Trim ().Split (',');
			int planet;
			if (row.Length == 3 && int.TryParse (row [0], out planet)) {
				if (!DiServer.ContainsKey (planet)) {
					DiServer [planet] = new List<ChannelInfo> ();
				}
				DiServer [planet].Add (new ChannelInfo { strChannelName = row [2] });
			}
		}
	}

	/// <summary>
	/// The charm each charm level starts at (level 1 first), from the charm table.
	/// </summary>
	public int[] CharmLv {
		get {
			List<int> charm = new List<int> ();
			foreach (string line in TitleInfoManager.instance.streamReader.Split ('\n')) {
				string[] row = line.Trim ().Split (',');
				int value;
				if (row.Length == 3 && int.TryParse (row [2], out value)) {
					charm.Add (value);
				}
			}
			return charm.ToArray ();
		}
	}

	public static int maxCharmLv {
		get { return getInstance.CharmLv.Length; }
	}

	/// <summary>
	/// Whether the outfit wears an item of its own foot effect (an effect named "jiaoxia...").
	/// </summary>
	public bool isEquipFootHalo (StateRoom.User user)
	{
		for (int i = 0; i < user.defaultavatar.Length; i++) {
			if (Singleton<ItemInformationManager>.instance.Eft (user.defaultavatar [i], user.defaultavatarEft [i]).StartsWith ("jiaoxia")) {
				return true;
			}
		}
		return false;
	}
}
