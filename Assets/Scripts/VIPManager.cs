/*
 * Holds two kinds of VIP data. Per-slot VIPInfo records are written by AddChannelInfo and read
 * back through the indexer, whose properties turn each of up to three reward entries into display
 * text for item code, item name and quantity. Per-tier feature tables are filled by assigning
 * comma-separated text to streamReader, one row per tier after a header row. The tier arrays are
 * public and sized ten, and the rights and gifts properties read static ten-entry tables by a
 * record's index.
 */
using UnityEngine;
using System.Collections.Generic;

public class VIPManager : StateManager<VIPManager>, ICollectionSingleton
{
    /// <summary>
    /// Keyed by slot; AddChannelInfo creates or updates entries and clear empties it.
    /// </summary>
    private Dictionary<int, VIPInfo> _VIPInfo = new Dictionary<int, VIPInfo>();

    /// <summary>
    /// One reward entry; a value of -1 in nTimes or nDays is the marker the RewardCount getters
    /// test for.
    /// </summary>
    public class ItemCode
    {
        public int nItemcode;
        public int nTimes;
        public int nDays;
    }

    public class VIPInfo
    {
        public byte index;
        public int nowValue;
        public byte RewardState;
        public byte RewardCount;
        /// <summary>
        /// Entries stay null until AddChannelInfo copies into them, and every RewardItem,
        /// RewardItemName and RewardCount getter turns a null entry into an empty string.
        /// </summary>
        public ItemCode[] RewardLists = new ItemCode[3];
        public GameObject parent;

        /// <summary>
        /// For example, index 3 gives "VNum3".
        /// </summary>
        public string indexVipNum
        {
            get
            {
                return "VNum" + index;
            }
        }

        /// <summary>
        /// For example, index 3 gives "vip3".
        /// </summary>
        public string indexVip
        {
            get
            {
                return "vip" + index;
            }
        }

        /// <summary>
        /// Indexes the ten-entry static table, so index must be 0 to 9; a larger byte throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string rights
        {
            get
            {
                return strsrights[index];
            }
        }

        /// <summary>
        /// Same 0 to 9 range as rights, read from the gifts table.
        /// </summary>
        public string gifts
        {
            get
            {
                return strsgifts[index];
            }
        }

        /// <summary>
        /// Item code as text, or empty when the slot is unset; RewardItem1 and RewardItem2 do the
        /// same for slots 1 and 2.
        /// </summary>
        public string RewardItem0
        {
            get
            {
                if (RewardLists[0] != null)
                {
                    return RewardLists[0].nItemcode.ToString();
                }
                return string.Empty;
            }
        }

        public string RewardItem1
        {
            get
            {
                if (RewardLists[1] != null)
                {
                    return RewardLists[1].nItemcode.ToString();
                }
                return string.Empty;
            }
        }

        public string RewardItem2
        {
            get
            {
                if (RewardLists[2] != null)
                {
                    return RewardLists[2].nItemcode.ToString();
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Resolves the item code to a name through ItemInformationManager; slots 1 and 2 below
        /// follow the same rule.
        /// </summary>
        public string RewardItemName0
        {
            get
            {
                if (RewardLists[0] != null )
                {
                    return Singleton<ItemInformationManager>.instance[RewardLists[0].nItemcode].itemName;
                }
                return string.Empty;
            }
        }

        public string RewardItemName1
        {
            get
            {
                if (RewardLists[1] != null)
                {
                    return Singleton<ItemInformationManager>.instance[RewardLists[1].nItemcode].itemName;
                }
                return string.Empty;
            }
        }

        public string RewardItemName2
        {
            get
            {
                if (RewardLists[2] != null)
                {
                    return Singleton<ItemInformationManager>.instance[RewardLists[2].nItemcode].itemName;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Checks run in this order so the case with both markers is caught before the
        /// single-marker checks. Examples: nTimes -1 and nDays -1 give the VIP_MANAGER_REWARD_1
        /// text; nTimes -1 and nDays 7 give "7" followed by the VIP_MANAGER_REWARD_2 text; nDays -1
        /// and nTimes 5 give "X5"; nTimes 2 and nDays 3 give an empty string.
        /// </summary>
        public string RewardCount0
        {
            get
            {
                if (RewardLists[0] == null)
                {
                    return string.Empty;
                }

                if (RewardLists[0].nTimes == -1 && RewardLists[0].nDays == -1)
                {
                    return UserMgr.getInstance.languageReader[LanguageKey.VIP_MANAGER_REWARD_1];
                }

                if (RewardLists[0].nTimes == -1)
                {
                    return RewardLists[0].nDays.ToString() + UserMgr.getInstance.languageReader[LanguageKey.VIP_MANAGER_REWARD_2];
                }
                
                if (RewardLists[0].nDays == -1)
                {
                    return "X" + RewardLists[0].nTimes.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same rules as RewardCount0, applied to slot 1.
        /// </summary>
        public string RewardCount1
        {
            get
            {
                if (RewardLists[1] == null)
                {
                    return string.Empty;
                }

                if (RewardLists[1].nTimes == -1 && RewardLists[1].nDays == -1)
                {
                    return UserMgr.getInstance.languageReader[LanguageKey.VIP_MANAGER_REWARD_1];
                }

                if (RewardLists[1].nTimes == -1)
                {
                    return RewardLists[1].nDays.ToString() + UserMgr.getInstance.languageReader[LanguageKey.VIP_MANAGER_REWARD_2];
                }

                if (RewardLists[1].nDays == -1)
                {
                    return "X" + RewardLists[1].nTimes.ToString();
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Same rules as RewardCount0, applied to slot 2.
        /// </summary>
        public string RewardCount2
        {
            get
            {
                if (RewardLists[2] == null)
                {
                    return string.Empty;
                }

                if (RewardLists[2].nTimes == -1 && RewardLists[2].nDays == -1)
                {
                    return UserMgr.getInstance.languageReader[LanguageKey.VIP_MANAGER_REWARD_1];
                }

                if (RewardLists[2].nTimes == -1)
                {
                    return RewardLists[2].nDays.ToString() + UserMgr.getInstance.languageReader[LanguageKey.VIP_MANAGER_REWARD_2];
                }

                if (RewardLists[2].nDays == -1)
                {
                    return "X" + RewardLists[2].nTimes.ToString();
                }

                return string.Empty;
            }
        }
    }

    /// <summary>
    /// gets the vip info stored at the specified slot.
    /// </summary>
    public VIPInfo this[int bySlot]
    {
        get
        {
            // A missing slot yields null instead of throwing, so callers must check for null.
            return _VIPInfo.ContainsKey(bySlot) ? _VIPInfo[bySlot] : null;
        }
    }

    public void clear()
    {
        _VIPInfo.Clear();
    }

    /// <summary>
    /// The first call for a slot creates the record; later calls overwrite its fields in place, so
    /// callers holding the same VIPInfo see the new values.
    /// </summary>
    public void AddChannelInfo(int bySlot, int nowValue, byte index, byte RewardState, byte RewardCount, ItemCode[] RewardLists, GameObject parent)
    {
        if (!_VIPInfo.ContainsKey(bySlot))
        {
            _VIPInfo[bySlot] = new VIPInfo();
        }

        _VIPInfo[bySlot].nowValue = nowValue;
        _VIPInfo[bySlot].index = index;
        _VIPInfo[bySlot].RewardState = RewardState;
        _VIPInfo[bySlot].RewardCount = RewardCount;
        _VIPInfo[bySlot].parent = parent;

        // Copies element by element, by reference. The caller's array must hold at most three
        // entries. Slots past its length keep their earlier values: passing two entries after
        // three leaves the old third entry in place.
        for (int i = 0; i < RewardLists.Length; i++)
        {
            _VIPInfo[bySlot].RewardLists[i] = RewardLists[i];
        }
    }

    /// <summary>
    /// the # of stored vip infos.
    /// </summary>
    public int VIPCount
    {
        get
        {
            return _VIPInfo.Count;
        }
    }

    /// <summary>
    /// Ten entries, one for each index 0 to 9 that rights and gifts accept.
    /// </summary>
    private static string[] strsrights = new string[] { string.Empty, "1", "2", "3", "4", "5", "6", "7", "8", "9"};
    private static string[] strsgifts = new string[] { string.Empty, "1", "2", "3", "4", "5", "6", "7", "8", "9"};

    /// <summary>
    /// Ten ascending values, one per tier 0 to 9.
    /// </summary>
    public static int[] nVipLevelTab = new int[] {0, 1, 50, 100, 200, 500, 1000, 2000, 5000, 10000};

    /// <summary>
    /// Splits the text on '\n', skips row 0 and splits each later row on ','. Flag columns are true
    /// only when the cell parses to exactly 1. int.Parse throws on a non-numeric cell and nothing
    /// catches it, so a bad row stops parsing after earlier tiers are already written. More than
    /// ten data rows throw IndexOutOfRangeException on the tier arrays.
    /// </summary>
    public string streamReader
    {
        set
        {
            string[] strData = value.Split('\n');

            string[] strDataChild = value.Split('\n');
            // Fixed column positions: price is column 0 and the rest run 3 to 15, then 17; columns
            // 1, 2 and 16 are never read.
            int ndd = 0;
            int nChat = 3;
            int nGift = 4;
            int nExpression = 5;
            int nColor = 6;
            int nIsNeeDMoney = 7;
            int nHalo = 8;
            int nListBack = 9;
            int nIntoChannelMusic = 10;
            int nHand = 11;
            int nConnectMotion = 12;
            int nChannels = 13;
            int nVIPChannel = 14;
            int nBack = 15;
            int nDescription = 17;

            int m = 1;

            // Stops at the end of the text or at the first empty row, such as the one a trailing
            // newline leaves.
            for (; m != strData.Length; ++m )
            {
                if (strData[m] == null || strData[m] == string.Empty)
                {
                    break;
                }

                strDataChild = strData[m].Split(',');
                // Row m of the text fills slot m - 1, because row 0 is a header. Every per-tier
                // array below holds the ten tiers, VIP 0 to 9.
                byPrice[m - 1] = int.Parse(strDataChild[ndd]);
                nGifts[m - 1] = int.Parse(strDataChild[nGift]);
                isChat[m - 1] = int.Parse(strDataChild[nChat]) == 1 ? true : false;

                isExpression[m - 1] = int.Parse(strDataChild[nExpression]) == 1 ? true : false;
                
                nGifts[m - 1] = int.Parse(strDataChild[nGift]);
                isExpression[m - 1] = int.Parse(strDataChild[nExpression]) == 1 ? true : false;
                // String columns are stored as read, without trimming.
                strColor[m - 1] = strDataChild[nColor];

                isPaid[m - 1] = int.Parse(strDataChild[nIsNeeDMoney]) == 1 ? true : false;
                strFoothalo[m - 1] = strDataChild[nHalo];

                isListBack[m - 1] = int.Parse(strDataChild[nListBack]) == 1 ? true : false;
                isRoomIntoMusic[m - 1] = int.Parse(strDataChild[nIntoChannelMusic]) == 1 ? true : false;

                strHandhalo[m - 1] = strDataChild[nHand];

                isWaitMotion[m - 1] = int.Parse(strDataChild[nConnectMotion]) == 1 ? true : false;
                isRoomsListTop[m - 1] = int.Parse(strDataChild[nChannels]) == 1 ? true : false;
                isVIPRoom[m - 1] = int.Parse(strDataChild[nVIPChannel]) == 1 ? true : false;

                isVIPRoom[m - 1] = int.Parse(strDataChild[nVIPChannel]) == 1 ? true : false;

                strLabaBack[m - 1] = strDataChild[nBack];
                strDes[m - 1] = strDataChild[nDescription];
            }
        }
    }

    /// <summary>
    /// Each tier array below stays at its default (false, 0 or null) until streamReader fills that
    /// tier.
    /// </summary>
    public bool[] isChat = new bool[10];

    public int[] nGifts = new int[10];
    public bool[] isExpression = new bool[10];
    public string[] strColor = new string[10];

    public bool[] isPaid = new bool[10];
    public string[] strFoothalo = new string[10];

    public bool[] isListBack = new bool[10];
    public bool[] isRoomIntoMusic = new bool[10];
    public string[] strHandhalo = new string[10];

    public bool[] isWaitMotion = new bool[10];
    public bool[] isRoomsListTop = new bool[10];
    public bool[] isVIPRoom = new bool[10];


    public string[] strLabaBack = new string[10];

    public string[] strDes = new string[10];

    /// <summary>
    /// Filled from column 0 of each row.
    /// </summary>
    public int[] byPrice = new int[10];
}
