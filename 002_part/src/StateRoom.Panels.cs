using UnityEngine;

/// <summary>
/// The room level's panels that its other parts use; when the room opens, its notice becomes the
/// one a lost connection shows.
/// </summary>
public partial class StateRoom
{
	public GameObject PanelNotice;
	public RoomChatDlg PanelChat;

	void Start ()
	{
		StartCoroutine (NoticeDlgInstanceReset ());
	}
}
