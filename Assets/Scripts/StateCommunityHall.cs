using UnityEngine;

/// <summary>
/// The community hall's state script, where channel select leads; NewDancer, where a new character
/// enters the game, and the lobby, where a channel jump leads, have it too. On entry it lets the
/// replies held for the level go on, asks for the player's own record (char info) and keeps it in
/// UserMgr, as the marriage screen's reply does.
/// </summary>
public class StateCommunityHall : EventBehaviour
{
	void Start ()
	{
		Singleton<ClientSocket>.instance.still = false;
		Singleton<ClientSocket>.instance.SendMessage (700, Protocol.MG_CHARINFO_REQ);
	}

	/// <summary>
	/// The char info in the server's order: the player, the base outfit, the worn items (a whole
	/// coat empties the pants), the couple block when there is a couple, then the channel.
	/// </summary>
	void MSG_CHARINFO_ACK (Message msg)
	{
		msg.Clear ();
		UserMgr u = UserMgr.getInstance;
		int err = 0, nPCash = 0, nSums = 0, nPartsNum = 0, nItemCode = 0, nItemEft = 0;
		string strPicURL = string.Empty;
		byte nDouble = 0, nRight = 0, bySafeType = 0, byHaveRingCount = 0;
		ushort wLevelUpLimit = 0, wVIPExp = 0;
		int[] parts = new int[5];
		msg.Pop (ref err);
		if (err != 0) {
			return;
		}
		msg.Pop (ref u.UserIndex).Pop (ref strPicURL).Pop (ref u.StrHeadTime).Pop (ref u.UserName).Pop (ref u.Gender).Pop (ref u.Level).Pop (ref u.Experience).Pop (ref u.GCash).Pop (ref u.MCash).Pop (ref nPCash).Pop (ref nSums).Pop (ref nDouble).Pop (ref nRight).Pop (ref wLevelUpLimit).Pop (ref wVIPExp);
		for (int i = 0; i < parts.Length; i++) {
			msg.Pop (ref parts [i]);
			u.SetAvatar (i, parts [i]);
		}
		msg.Pop (ref nPartsNum);
		bool bCoat = false;
		for (int i = 0; i < nPartsNum; i++) {
			msg.Pop (ref nItemCode).Pop (ref nItemEft);
			int nPartType = Singleton<ItemInformationManager>.instance [nItemCode].smallType % AvatarPart.MaxPerPart;
			if (bCoat && nPartType == AvatarPart.Pants) {
				continue;
			}
			u.SetAvatar (nPartType, nItemCode);
			u.SetAvatarEft (nPartType, nItemEft);
			if (nPartType == AvatarPart.Coat && u.IsWholeCoat (nItemCode)) {
				u.SetAvatar (AvatarPart.Pants, EquipNum.None);
				u.SetAvatarEft (AvatarPart.Pants, EquipNum.None);
				bCoat = true;
			} else if (nPartType == AvatarPart.Pants && u.IsWholeCoat (u.GetAvatar (AvatarPart.Coat))) {
				u.SetAvatar (AvatarPart.Coat, parts [AvatarPart.Coat]);
			}
		}
		msg.Pop (ref u.byCoupleState);
		if (u.byCoupleState > 0) {
			msg.Pop (ref u.strCoupleNick).Pop (ref u.nCoupleValue).Pop (ref u.nRingLevel).Pop (ref u.wCoupleRank).Pop (ref u.byRoomCost).Pop (ref u.byCoupleFreeState);
		}
		msg.Pop (ref bySafeType).Pop (ref byHaveRingCount).Pop (ref u.dwDJItemcode).Pop (ref u._byCharmLevel).Pop (ref u.wPlanetID).Pop (ref u.wChannelID);
	}
}
