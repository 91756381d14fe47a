/*
 * Builds the achievement definition table, and as each record is accepted it works out three
 * things from it. Collection-mode records get per-gender item lists. Every record gets a tail flag
 * saying whether it ends its chain of predecessors. Every record's ID is added to a list for its
 * type. Records pass one at a time through OnInformationHanlder, and the pending chain state in
 * _preIDs carries over between calls, so tail flags depend on load order.
 */
using System;
using System.Collections.Generic;

public class AchieveInformationManager : CollectionSingleton<AchieveInformationManager, AchieveInformationManager.AchieveInformation, System.Int32> {
	public class AchieveInformation {
		public Int32 ID = default(Int32);
		public Byte gender = default(Byte);
		public Byte type = default(Byte);
		public Int32 previousID = default(Int32);

		public String param01 = default(String);
		public String param02 = default(String);
		public String param03 = default(String);

		public String items = default(String);

		public String param10 = default(String);
		public String param11 = default(String);
		public String param12 = default(String);
		public String param13 = default(String);
		public String param14 = default(String);
		public String param15 = default(String);

		public Int32 rewardKey = default(Int32);
		public Int32 rewardValue = default(Int32);

		public String content = default(String);
		public Int32 levelLimit = default(Int32);

		/// <summary>
		/// Stays true until a later-loaded record names this one as its previousID; the achievement
		/// manager keeps listing a tail record even after its reward is received.
		/// </summary>
		bool _tail = true;
		public bool tail {
			get { return _tail; }
			set { _tail = value; }
		}

		List<Int32> _maleItems = new List<Int32>();
		public List<Int32> maleItems {
			get { return _maleItems; }
		}

		List<Int32> _femaleItems = new List<Int32>();
		public List<Int32> femaleItems {
			get { return _femaleItems; }
		}

		/// <summary>
		/// 成就模式
		/// </summary>
		public Mode mode {
			get {
				return param01 == "36" && param03 == "4" ? Mode.CollectionType : Mode.TaskType;
			}
		}
	}

	/// <summary>
	/// 成就模式
	/// </summary>
	public enum Mode : byte {
		TaskType = 0x00,
		CollectionType,
	}

	/// <summary>
	/// Predecessor IDs already named by some record but not yet matched to a stored record; kept
	/// between calls.
	/// </summary>
	protected List<Int32> _preIDs = new List<Int32>(); // 暂存起来

	protected Dictionary<Byte, List<Int32>> _typeInformations = new Dictionary<Byte, List<Int32>>();
	public List<Int32> this[Byte type] {
		get { return _typeInformations.ContainsKey(type) ? _typeInformations[type] : null; }
	}

	protected override bool OnInformationHanlder(AchieveInformation information) {
		// 收集模式
		if(information.mode == Mode.CollectionType) {
			// An empty items string splits into one empty entry, which fails TryParse and is
			// logged as an error below.
			foreach(string item in information.items.Split(';')) {
				Int32 code;
				if(Int32.TryParse(item, out code) && ItemInformationManager.instance[code] != null) {
					ItemInformationManager.ItemInformation itemInformation = ItemInformationManager.instance[code];
					if(itemInformation.bigType == 0) {
						// Items with bigType 0 are gender-specific: a smallType below
						// AvatarPart.MaxPerPart goes to the male list, any other to the female
						// list; every other bigType goes to both lists.
						if(itemInformation.smallType < AvatarPart.MaxPerPart) {
							information.maleItems.Add(code);
						}
						else {
							information.femaleItems.Add(code);
						}
					}
					else {
						information.maleItems.Add(code);
						information.femaleItems.Add(code);
					}
				}
				else {
					LogManager.instance.DebugLogError("Achieve Error(4300): ID " + information.ID + ", itemCode " + item + " DONT EXIST");
				}
			}
		}

		information.tail = true;
		if(information.previousID != 0 && !_preIDs.Contains(information.previousID)) {
			_preIDs.Add(information.previousID);
		}

		// The record being handled is not in _informations yet, since the base stores it after
		// this returns, so a pending ID is resolved only by a later call: loading 1 then 2
		// (previous 1) clears 1's tail at once, while loading 2 then 1 leaves 1 pending until a
		// third record arrives.
		for(int i = _preIDs.Count - 1; i >= 0; i--) {
			if(_informations.ContainsKey(_preIDs[i])) {
				_informations[_preIDs[i]].tail = false;
				_preIDs.RemoveAt(i);
			}
		}

		Byte type = information.type;
		if(!_typeInformations.ContainsKey(type)) {
			_typeInformations[type] = new List<Int32>();
		}

		if(!_typeInformations[type].Contains(information.ID)) {
			_typeInformations[type].Add(information.ID);
		}

		return base.OnInformationHanlder(information);
	}

	/// <summary>
	/// The key is public field number 1 of AchieveInformation, its ID.
	/// </summary>
	protected override Int32 indexerFieldID {
		get { return 0x01; }
	}
}
