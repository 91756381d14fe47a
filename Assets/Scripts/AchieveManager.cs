/*
 * Holds the player's achievement progress and keeps a summary for each achievement type, which
 * drives the selected-type view. The collection base parses records from messages and passes each
 * through OnInformationHanlder. That handler joins the record with its AchieveInformation
 * definition, fills the gender-dependent part and collection slots, and updates the matching
 * TypeInformation. The info reply rebuilds everything from scratch, while the reward reply edits
 * one record and its type summary in place, possibly swapping in the next achievement of the
 * chain. selectedType and selectedAchievementID, set from outside, steer the list properties and
 * the reward request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AchieveManager : CollectionSingleton<AchieveManager, AchieveManager.AchieveData, System.Int32> {
	public class AchieveData {
		/// <summary>
		/// ID, progress and stateFlag, in this order, are what the base parses from a message, with
		/// ID as the key; the private arrays below are not parsed.
		/// </summary>
		public Int32 ID = default(Int32);
		public Int32 progress = default(Int32);
		public Byte stateFlag = default(Byte);

		Int32 _collectionCount = 0;
		/// <summary>
		/// _parts has 20 slots indexed by smallType modulo AvatarPart.MaxPerPart; _collections has
		/// six, one per collectible item.
		/// </summary>
		Int32[] _parts = new int[0x14];
		Int32[] _collections = new int[0x06];

		public AchieveState state {
			get { return (AchieveState)stateFlag; }
			set { stateFlag = (Byte)value; }
		}

		public AchieveInformationManager.AchieveInformation achieveInformation {
			get { return AchieveInformationManager.instance[ID]; }
		}

		public string condition {
			// The definition's content is a format string whose {0} receives progress; an unknown
			// ID gives an empty string.
			get { return achieveInformation == null ? string.Empty : string.Format(achieveInformation.content, progress); }
		}

		public Boolean inProgress {
			get { return state == AchieveState.InProgress; }
		}

		public Boolean notInProgress {
			get { return state != AchieveState.InProgress; }
		}

		public Boolean completed {
			get { return state == AchieveState.Completed; }
		}

		public Boolean uncompleted {
			get { return state != AchieveState.Completed; }
		}

		public Boolean received {
			get { return state == AchieveState.Received; }
		}

		public Boolean unreceived {
			get { return state != AchieveState.Received; }
		}

		public Int32[] parts {
			get { return _parts; }
		}

		public Int32[] collections {
			get { return _collections; }
		}

		public Int32 collectionCount {
			get { return _collectionCount; }
			set { _collectionCount = value; }
		}

		public float progressScale {
			get {
				// A count of zero reads as full; otherwise progress 3 of 6 collections gives 0.5,
				// and progressText gives "3/6".
				return _collectionCount == 0 ? 1.0f : (progress * 1.0f) / _collectionCount;
			}
		}

		public string progressText {
			get { return progress + "/" + _collectionCount.ToString(); }
		}

		public Int32 collection0 {
			get { return _collections[0]; }
		}

		public Int32 collection1 {
			get { return _collections[1]; }
		}

		public Int32 collection2 {
			get { return _collections[2]; }
		}

		public Int32 collection3 {
			get { return _collections[3]; }
		}

		public Int32 collection4 {
			get { return _collections[4]; }
		}

		public Int32 collection5 {
			get { return _collections[5]; }
		}

		public Boolean collected0 {
			get { return IsCollected(0); }
		}

		public Boolean collected1 {
			get { return IsCollected(1); }
		}

		public Boolean collected2 {
			get { return IsCollected(2); }
		}

		public Boolean collected3 {
			get { return IsCollected(3); }
		}

		public Boolean collected4 {
			get { return IsCollected(4); }
		}

		public Boolean collected5 {
			get { return IsCollected(5); }
		}

		public Boolean uncollected0 {
			get { return !IsCollected(0); }
		}

		public Boolean uncollected1 {
			get { return !IsCollected(1); }
		}

		public Boolean uncollected2 {
			get { return !IsCollected(2); }
		}

		public Boolean uncollected3 {
			get { return !IsCollected(3); }
		}

		public Boolean uncollected4 {
			get { return !IsCollected(4); }
		}

		public Boolean uncollected5 {
			get { return !IsCollected(5); }
		}

		/// <summary>
		/// Slots padded with 0 look up item code 0; a slot counts as collected only when the
		/// backpack holds that item with forever set.
		/// </summary>
		private Boolean IsCollected(int index) {
			BackpackManager.BackpackInformation backpackInformation = BackpackManager.instance[collections[index]];
			return backpackInformation != null && backpackInformation.forever;
		}
	}

	public class TypeInformation {
		/// <summary>
		/// 存储所属成就类型标志.
		/// </summary>
		public Byte type = default(Byte);
		/// <summary>
		/// 已完成总个数
		/// </summary>
		public Int32 completedCount = default(Int32);
		/// <summary>
		/// 待领取总个数
		/// </summary>
		public Int32 unreceivedCount = default(Int32);

		public List<Int32> achievementIDs = new List<Int32>();

		/// <summary>
		/// The mode of the first listed ID decides the total: task types count every definition of
		/// this type in AchieveInformationManager, collection types count only the IDs listed here;
		/// an empty list or an unknown first ID gives 0.
		/// </summary>
		public Int32 achievementCount {
			get {
				if(achievementIDs.Count == 0) { return 0x00; }

				AchieveInformationManager.AchieveInformation achieveInformation = AchieveInformationManager.instance[achievementIDs[0]];
				if(achieveInformation == null) { return 0x00; }

				Int32 count = 0x00;
				switch(achieveInformation.mode) {
				case AchieveInformationManager.Mode.TaskType:
					List<Int32> achieveIDs = AchieveInformationManager.instance[type];
					count = achieveIDs == null ? 0x00 : achieveIDs.Count;
					break;
				case AchieveInformationManager.Mode.CollectionType:
					count = achievementIDs.Count;
					break;
				}

				return count;
			}
		}

		public bool hasCompleted {
			get { return unreceivedCount != 0; }
		}

		public float typeProgressScale {
			get {
				// With no achievements the scale reads as 1; 2 completed of 8 gives 0.25.
				return achievementCount == 0 ? 1.0f : (completedCount * 1.0f) / achievementCount;
			}
		}

		public string typeProgress {
			get { return completedCount + "/" + achievementCount; }
		}
	}

	/// <summary>
	/// Values are those of the stateFlag byte parsed into AchieveData.
	/// </summary>
	public enum AchieveState : byte {
		Overdue = 0x00,
		InProgress = 0x01,
		Completed = 0x02,
		Received = 0x03
	}

	private const int major_protocol = 4300;

	public Byte selectedType = default(Byte);
	public Int32 selectedAchievementID = default(Int32);

	Dictionary<Byte, TypeInformation> _typeInformations = new Dictionary<Byte, TypeInformation>();

	public Byte defalutTypeOpening = 0xFF;

	public TypeInformation this[Byte type] {
		get { return _typeInformations.ContainsKey(type) ? _typeInformations[type] : null; }
	}

	public List<Byte> types {
		// Returns a fresh copy of the keys, so callers may change the list without touching the
		// summaries.
		get { return new List<Byte>(_typeInformations.Keys); }
	}

	public Int32 typeCount {
		get { return _typeInformations.Count; }
	}

	protected override Int32 indexerFieldID {
		get { return 0x01; }
	}

	public override void Clear() {
		base.Clear();
		// Type summaries are built from the records, so both are emptied together before a
		// re-parse.
		_typeInformations.Clear();
	}

	public List<Int32> achievements {
		// Both this and achievementCount follow selectedType; an unknown type gives null here and
		// 0 below.
		get { return _typeInformations.ContainsKey(selectedType) ? _typeInformations[selectedType].achievementIDs : null; }
	}

	public Int32 achievementCount {
		get { return _typeInformations.ContainsKey(selectedType) ? _typeInformations[selectedType].achievementIDs.Count : 0; }
	}

	public AchieveInformationManager.AchieveInformation selectedAchievement {
		get { return AchieveInformationManager.instance[selectedAchievementID]; }
	}

	public List<Int32> collections {
		get { return selectedAchievement == null ? null :
				UserMgr.getInstance.Gender == (int)Gender.Male ? selectedAchievement.maleItems : selectedAchievement.femaleItems; }
	}

	public List<Int32> sixCollections {
		get {
			List<Int32> result = new List<Int32>(collections);
			// Pads with 0 up to six entries. This throws when collections is null.
			for(Int32 i = result.Count; i < 0x06; i++) { result.Add(0x00); } // 多于六个时不再补零，以免死循环
			return result;
		}
	}

	protected override bool OnInformationHanlder(AchieveData information) {
		AchieveInformationManager.AchieveInformation achieveInformation = AchieveInformationManager.instance[information.ID];
		bool exists = achieveInformation != null;
		if(exists) {
			int[] maleParts = new int[]{
				100077, 100029, 100078, 100079, 100080
			};
			int[] femaleParts = new int[]{
				100065, 100027, 100062, 100063, 100064
			};

			// The first five part slots get fixed codes chosen by the player's gender; collection
			// items then overwrite the slot their own smallType maps to.
			int[] parts = UserMgr.getInstance.Gender == (int)Gender.Male ? femaleParts : maleParts;
			for(Int32 i = 0x00; i != parts.Length; i++) {
				information.parts[i] = parts[i];
			}

			List<Int32> collections = UserMgr.getInstance.Gender == (int)Gender.Male ? achieveInformation.maleItems : achieveInformation.femaleItems;
			// Item codes fill collections in order, so at most six fit; an item known to
			// ItemInformationManager also replaces the part slot its smallType maps to.
			for(Int32 i = 0x00; i != collections.Count; i++) {
				Int32 itemCode = collections[i];

				ItemInformationManager.ItemInformation itemInformation = ItemInformationManager.instance[itemCode];
				if(itemInformation != null) {
					Int32 index = itemInformation.smallType % AvatarPart.MaxPerPart;
					information.parts[index] = itemCode;
				}

				information.collections[i] = itemCode;
			}

			for(Int32 i = collections.Count; i != information.collections.Length; i++) {
				information.collections[i] = 0x00;
			}

			information.collectionCount = collections.Count;

			byte type = achieveInformation.type;

			if(!_typeInformations.ContainsKey(type)) {
				_typeInformations[type] = new TypeInformation();
			}

			_typeInformations[type].type = type;
			// A type lists an achievement when it ends its chain or its reward is not yet taken:
			// in a chain where 2 names 1 as previous and 1 is received, only 2 is listed.
			if(achieveInformation.tail || information.unreceived) {
				_typeInformations[type].achievementIDs.Add(information.ID);
			}

			// Completed means the reward is pending, so it counts in both totals; Received counts
			// only as completed.
			if(information.completed) {
				_typeInformations[type].unreceivedCount++;
			}

			if(information.completed || information.received) {
				_typeInformations[type].completedCount++;
			}
		}
		else {
			LogManager.instance.DebugLogError("Achieve Error(4301): ID " + information.ID + " DONT EXIST");
		}

		return exists;
	}

	#region NetMsg
	private void SendMessage(ACHIEVEMENT_BASE minor_protocol, params object[] args) {
		ClientSocket.instance.SendMessage(major_protocol, (int)minor_protocol, args);
	}

	public void OnAchievementGetInfoReq() {
		SendMessage(ACHIEVEMENT_BASE.ACHIEVEMENT_GET_INFO_REQ);
	}

	public void OnAchievementGetRewardReq() {
		// Sends selectedAchievementID, so it must already name the achievement being claimed.
		SendMessage(ACHIEVEMENT_BASE.ACHIEVEMENT_GET_REWARD_REQ, selectedAchievementID);
	}

	public Int32 OnAchievementGetInfoAck(Message message) {
		message.Clear();

		// OnInformationHanlder adds to the type summaries, so they are emptied first or every
		// record would be counted again.
		Clear();
		ParseMessage(message);

		return 0x00;
	}

	public Int32 OnAchievementGetRewardAck(Message message) {
		message.Clear();

		Int32 result = 0x00;
		message.Pop(ref result);

		LanguageKey[] messages = new LanguageKey[] {
			LanguageKey.ACHIEVE_ERR_00,
			LanguageKey.ACHIEVE_ERR_01,
			LanguageKey.ACHIEVE_ERR_02
		};

		if(result == 0x00) {
			Int32 id = 0x00;
			Int32 newId = 0x00;
			// On success the reply goes on with the claimed ID and the ID that follows it, plus
			// the successor's progress and state byte when it is of the same type.
			message.Pop(ref id).Pop(ref newId);

			if(_informations.ContainsKey(id)) {
				AchieveInformationManager.AchieveInformation information = AchieveInformationManager.instance[id];
				Byte type = information.type;

				AchieveInformationManager.AchieveInformation newInofrmation = AchieveInformationManager.instance[newId];
				// A same-type successor takes the claimed ID's place: the claimed ID leaves the
				// type list and its pending reward is uncounted, then the new record goes through
				// OnInformationHanlder, which appends it, so the list is sorted again.
				if(newInofrmation != null && newInofrmation.type == type) {
					_informations[newId] = new AchieveData();
					_informations[newId].ID = newId;
					message.Pop(ref _informations[newId].progress).Pop(ref _informations[newId].stateFlag);


					_typeInformations[type].achievementIDs.Remove(id);
					_typeInformations[type].unreceivedCount--;

					OnInformationHanlder(_informations[newId]);
					_typeInformations[type].achievementIDs.Sort();
				}
				else {
					// Otherwise the claimed record itself becomes Received; a successor of another
					// type is only logged.
					_informations[id].state = AchieveState.Received;
					_typeInformations[type].unreceivedCount--;
					if(newInofrmation != null) {
						LogManager.instance.DebugLogError("Achievement Error(4303): TYPE MISMATCH");
					}
				}

				// GCash and MCash rewards add rewardValue to the user's balance; other keys change
				// nothing here.
				switch((ResourceType)information.rewardKey) {
				case ResourceType.GCash:
					UserMgr.getInstance.GCash += information.rewardValue;
					break;
				case ResourceType.MCash:
					UserMgr.getInstance.MCash += information.rewardValue;
					break;
				}

				// Every key but Exp is shown as the item name from ItemInformationManager times
				// rewardValue.
				if(information.rewardKey != (int)ResourceType.Exp) {
					ItemInformationManager.ItemInformation itemInformation = ItemInformationManager.instance[information.rewardKey];
					PromptDlg.getInstance.initSimple(itemInformation.itemName + "x" + information.rewardValue, -250);
				}
			}
			else {
				LogManager.instance.DebugLogError("Achievement Error(4303): ID " + id + " DONT EXIST");
			}
		}
		else if(result < (messages.Length + 1)) {
			// Failure codes 1 to 3 map to ACHIEVE_ERR_00 through ACHIEVE_ERR_02, so result 2 shows
			// ACHIEVE_ERR_01; larger codes are only logged.
			PromptDlg.getInstance.initSimple(messages[result - 1], -250);
		}
		else {
			LogManager.instance.DebugLogWarning("Unhandled Protocol " + message.protocol + " result code: " + result);
		}

		return result;
	}
	#endregion
}
