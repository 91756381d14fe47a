using UnityEngine;

/// <summary>
/// The lobby's state script on its UI root; the profile opens its chat panel from here, and
/// ButtonMyInfo opens the profile on the player's own record.
/// </summary>
public class StateLobby : EventBehaviour
{
	public RoomChatDlg PanelChat;
	public GameObject PlayerInfo;
	private bool opened;

	/// <summary>The first opening's Start shows the own record; later ones ask for it again.</summary>
	void OpenMyInfo ()
	{
		UserMgr.getInstance.byStatePlayerInfo = (byte)PlayerInformationManager.PlayerType.TargetName;
		PlayerInfo.SetActive (true);
		if (opened) {
			PlayerInfo.SendMessage ("OpenPlayerInfo", string.Empty);
		}
		opened = true;
	}
}
