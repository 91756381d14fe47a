using UnityEngine;

/// <summary>
/// The room level's panels that its other parts use; when the room opens, the replies the marriage
/// screen held for it go on, and its notice becomes the one a lost connection shows.
/// </summary>
public partial class StateRoom
{
	public GameObject PanelNotice;
	public RoomChatDlg PanelChat;

	void Start ()
	{
		Singleton<ClientSocket>.instance.still = false;
		StartCoroutine (NoticeDlgInstanceReset ());
	}
}
