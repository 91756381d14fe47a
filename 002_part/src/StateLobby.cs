using UnityEngine;

/// <summary>
/// The lobby's state script on its UI root; the profile opens its chat panel from here.
/// </summary>
public class StateLobby : EventBehaviour
{
	public RoomChatDlg PanelChat;
}
