using System.Collections.Generic;

/// <summary>
/// The players of the profile's list view: the friend applications (FriendAdd) or the friend list
/// (TargetName), by nickname, as the server's list replies give them.
/// </summary>
public class PlayerInformationManagerNew : Singleton<PlayerInformationManagerNew>
{
	public enum PlayerType
	{
		All,
		FriendAdd,
		TargetName,
	}

	public class PlayerInformation
	{
		public string nickname;
		public int userindex;
		/// <summary>False once the applicant has been answered.</summary>
		public bool panelActivity = true;
	}

	public PlayerType playerType = PlayerType.All;
	/// <summary>The number of friend applications of the last list.</summary>
	public int m_nApplyCount;
	public List<PlayerInformation> players = new List<PlayerInformation> ();

	/// <summary>The listed player of that nickname, or null.</summary>
	public PlayerInformation this [string nickname] {
		get { return players.Find (p => p.nickname == nickname); }
	}

	/// <summary>The listed players still to be answered.</summary>
	public int PlayerCount {
		get { return players.FindAll (p => p.panelActivity).Count; }
	}

	/// <summary>Asks the server for the friend applications.</summary>
	public void OnXGFriendAddReq ()
	{
		Singleton<ClientSocket>.instance.SendMessage ((int)MSG.MSG_OTHER, (byte)SubMSG.MSG_FRIEND_APPLY_LIST_REQ);
	}

	/// <summary>Asks the server for the friend list.</summary>
	public void OnXGFriendListReq ()
	{
		Singleton<ClientSocket>.instance.SendMessage ((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_FRIENDLIST_REQ);
	}

	/// <summary>
	/// Takes a list reply: the count, then each player's user index and nickname.
	/// </summary>
	public void Read (Message msg)
	{
		int count = 0;
		msg.Clear ();
		msg.Pop (ref count);
		players.Clear ();
		for (int i = 0; i < count; i++) {
			PlayerInformation player = new PlayerInformation ();
			msg.Pop (ref player.userindex).Pop (ref player.nickname);
			players.Add (player);
		}
		if (playerType == PlayerType.FriendAdd) {
			m_nApplyCount = count;
		}
	}
}
