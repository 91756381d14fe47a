using UnityEngine;

/// <summary>
/// The chat panel of the lobby and the room; SetPlayer starts a private chat with a player.
/// </summary>
public class RoomChatDlg : MonoBehaviour
{
	public UILabel LabelTarget;
	public UIInput InputChat;

	/// <summary>Clears what was being typed.</summary>
	void Inital ()
	{
		InputChat.text = string.Empty;
	}

	public void SetPlayer (string nick)
	{
		LabelTarget.text = nick;
	}
}
