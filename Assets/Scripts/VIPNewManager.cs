/*
 * Loads VIP level rows from text into VIPNewInfo objects keyed by their Lv value. Each
 * comma-separated cell is written by reflection to the field at the same position in the array
 * GetFields returns. GetVIPLevle finds the highest level whose cost an experience value reaches.
 * Separately, per-slot RewardInfo objects are stored, with description lines filled from localized
 * text split on ';'.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;

public class VIPNewManager : StateManager<VIPNewManager>, ICollectionSingleton
{
    public class VIPNewInfo
    {
        public int Lv;
        public int cost;
        public int power;
        public int gold;
        public int buypower;
        public int refresh;

        public int goldadd;
        public int reborn;
        public int restart;
        public int eggshow;
        public int egg;

        public int friend;
        public int photo;
        public int strengthen;
        public int sweep;
        public string gift = string.Empty;
    }

    public class ItemInfo
    {
        public int nItemcode;
        /// <summary>
        /// Defaults to -1, the same marker ItemCode uses for an unset count or duration.
        /// </summary>
        public int nTimes = -1;
        public int nDays = -1;
    }

    public class RewardInfo
    {
        public byte byState;
        public List<ItemInfo> itemInfos = new List<ItemInfo>();
        /// <summary>
        /// Seven description lines, filled by AddRewardInfo from localized text.
        /// </summary>
        public string[] strDes = new string[]{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};
    }

    public int nReceive;
    private Dictionary<int, VIPNewInfo> _VIPNewInfos = new Dictionary<int, VIPNewInfo>();

    private Dictionary<int, RewardInfo> _VIPNewInfosReward = new Dictionary<int, RewardInfo>();

    /// <summary>
    /// Thirteen keys, so AddRewardInfo accepts slots 0 to 12 only.
    /// </summary>
    private LanguageKey[] lk = new LanguageKey[]{
        LanguageKey.VIPNEW_DES_00, LanguageKey.VIPNEW_DES_01, LanguageKey.VIPNEW_DES_02, LanguageKey.VIPNEW_DES_03, LanguageKey.VIPNEW_DES_04, LanguageKey.VIPNEW_DES_05
        ,LanguageKey.VIPNEW_DES_06, LanguageKey.VIPNEW_DES_07, LanguageKey.VIPNEW_DES_08, LanguageKey.VIPNEW_DES_09, LanguageKey.VIPNEW_DES_10, LanguageKey.VIPNEW_DES_11
        ,LanguageKey.VIPNEW_DES_12 
    };

    /// <summary>
    /// True only when nReceive is positive; zero or negative counts as nothing to receive.
    /// </summary>
    public bool hasReceive
    {
        get
        {
            if (nReceive > 0)
            {
                return true;
            }

            return false;
        }
    }
 
    /// <summary>
    /// gets the vip level info for the specified level.
    /// </summary>
    public VIPNewInfo this[int bySlot]
    {
        get
        {
            return _VIPNewInfos.ContainsKey(bySlot) ? _VIPNewInfos[bySlot] : null;
        }
    }

    public void clear()
    {
        // Clears level rows only; stored reward entries are kept.
        _VIPNewInfos.Clear();
    }

    /// <summary>
    /// the # of loaded vip levels.
    /// </summary>
    public int VIPNewCount
    {
        get
        {
            return _VIPNewInfos.Count;
        }
    }

    public string streamReader
    {
        set
        {
            // Each assignment replaces all levels rather than merging.
            _VIPNewInfos.Clear();

            // Row 0 is a header; empty lines, such as the one a trailing newline leaves, are dropped.
            string[] strData = value.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 1; i < strData.Length; ++i)
            {
                string oneData = strData[i];
                string[] cells = oneData.Split(',');

                VIPNewInfo info = new VIPNewInfo();

                bool bCull = false;
                int num = 0;
                // Cell k goes to field k. Fewer cells leave the later fields at their defaults.
                // Extra cells make fields[num] throw inside the try, which drops the row.
                foreach (string str in cells)
                {

                    FieldInfo[] fields = typeof(VIPNewInfo).GetFields();

                    try
                    {
                        fields[num].SetValue(info, Convert.ChangeType(str, fields[num].FieldType));
                    }
                    catch(Exception)
                    {
                        Singleton<LogManager>.instance.DebugLogError(oneData);
                        // The loop still converts the remaining cells, so a row with several bad
                        // cells is logged once per failure.
                        bCull = true;
                    }
                    ++num;
                }

                if ( bCull)
                {
                    continue;
                }

                // A later row with the same Lv overwrites an earlier one.
                _VIPNewInfos[info.Lv] = info;
            }
        }
    }


    public void AddRewardInfo(int nSlot, RewardInfo rewardInfo)
    {
        if (!_VIPNewInfosReward.ContainsKey(nSlot))
        {
            _VIPNewInfosReward[nSlot] = new RewardInfo();
        }

        // A slot outside 0 to 12 throws IndexOutOfRangeException here.
        string[] strs = UserMgr.getInstance.languageReader[lk[nSlot]].Split(';');

        //Add Description
        for (int n = 0; n != strs.Length && n != 7; ++n )
        {
            rewardInfo.strDes[n] = strs[n];
        }

        // Stores the caller's object itself, replacing any placeholder created above.
        _VIPNewInfosReward[nSlot] = rewardInfo;
    }

    public RewardInfo getRewardInfo(int nSlot)
    {
        return _VIPNewInfosReward.ContainsKey(nSlot) ? _VIPNewInfosReward[nSlot] : null;
    }

    /// <summary>
    /// Reads _VIPNewInfos[n] directly, so levels must be keyed 0 to Count-1 or a missing key
    /// throws. With costs 0, 100 and 500 for levels 0 to 2, an expvalue of 300 fails at level 2 and
    /// returns 1, and 50 falls through to 0. Level 0 is never compared.
    /// </summary>
    public int GetVIPLevle(int expvalue)
    {
        for (int n = _VIPNewInfos.Count - 1; n > 0; n--)
        {
            if (expvalue >= _VIPNewInfos[n].cost)
            {
                return n;
            }
        }

        return 0;
    }
}
