/*
 * Keeps recent-contact entries for a panel in the singleton's _informations map, keyed by index.
 */
using UnityEngine;

public class RecentPanelData : CollectionSingleton<RecentPanelData, RecentPanelData.RecentData, int> {

	private const string vipBackgroundSpriteName = "huiyuandiban";
	private const string normalBackgroundSpriteName = "liebiaoxiaobanzi12";

	private string loverIconName = "qinglv";
	private string normalIconName = "touxiang";

	/// <summary>
	/// Creates the entry on first use and overwrites its fields on every call; every entry gets the
	/// VIP background at zero alpha and the lover icon, while photoName may stay null.
	/// </summary>
	public void UpdateRecentData(
		int index, string nameContent, string photoName = null) {

		if (!_informations.ContainsKey(index)) {
			_informations[index] = new RecentData();
		}
		_informations[index].index = index;

		_informations[index].nameContent = nameContent;

		_informations[index].backgroundSpriteName = RecentPanelData.vipBackgroundSpriteName;
		_informations[index].backgroundSpriteAlpha = 0f;

		_informations[index].iconName = loverIconName;
		_informations[index].photoName = photoName;
	}

	protected override int indexerFieldID {
		get {
			return 1;
		}
	}

	public class RecentData {
		public int index;
		public string nameContent;
		public string backgroundSpriteName;
		public float backgroundSpriteAlpha;
		public string photoName;
		public string iconName;
	}

}
