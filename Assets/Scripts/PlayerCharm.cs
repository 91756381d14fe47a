using UnityEngine;

/// <summary>
/// The charm view of the profile: the charm title of a player's charm level, from the charm table
/// (Data/Charm) the login level hands over.
/// </summary>
public class PlayerCharm : MonoBehaviour
{
	public UILabel LabelTitle;

	public void SetOtherPlayerData (byte charmLv)
	{
		foreach (string line in TitleInfoManager.instance.streamReader.Split ('\n')) {
			string[] row = line.Trim ().Split (',');
			if (row [0] == charmLv.ToString ()) {
				LabelTitle.text = row [1];
			}
		}
	}
}
