using UnityEngine;

/// <summary>
/// The photo views: the full-screen photo and an album photo item.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// The full-screen photo: a panel holding PlayerPhotoFullDlg with its photo and its close button
	/// (shown once the photo is in). It goes beside the screen's PanelWaiting.
	/// </summary>
	static GameObject BuildPhotoFull ()
	{
		GameObject panel = new GameObject ("PanelPhotoFull");
		PlayerPhotoFullDlg dlg = Child<PlayerPhotoFullDlg> ("PlayerPhotoFullDlg", panel);
		dlg.photo = Child<UITexture> ("Photo", dlg.gameObject).gameObject;
		dlg.CloseBtn = Child ("CloseBtn", dlg.gameObject);
		dlg.CloseBtn.SetActive (false);
		return panel;
	}

	static GameObject BuildPhotoItem ()
	{
		GameObject item = new GameObject ("PlayerPhotoItem");
		item.AddComponent<PlayerPhotoItem> ().photo = Child<UITexture> ("Photo", item).gameObject;
		return item;
	}
}
