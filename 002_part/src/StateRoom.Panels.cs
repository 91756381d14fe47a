using UnityEngine;

/// <summary>
/// The room level's panels that its other parts use.
/// </summary>
public partial class StateRoom
{
	public GameObject PanelNotice;
	public RoomChatDlg PanelChat;
}
