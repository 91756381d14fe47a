using UnityEngine;

/// <summary>
/// The lobby's state script on its UI root; the profile opens its chat panel from here, and
/// ButtonMyInfo opens the profile on the player's own record.
/// </summary>
public class StateLobby : EventBehaviour
{
	public RoomChatDlg PanelChat;
	public GameObject PlayerInfo;

	void OpenMyInfo ()
	{
		UserMgr.getInstance.byStatePlayerInfo = (byte)PlayerInformationManager.PlayerType.TargetName;
		PlayerInfo.SetActive (true);
	}
}
