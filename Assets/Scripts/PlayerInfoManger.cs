/*
 * Builds three fixed lists of localized text once, at construction, and serves them to a caller
 * through one shared count and one shared indexer. Every field initializer reads through
 * UserMgr.getInstance.languageReader, so that object must be readable when this class is built. A
 * caller sets nSelect, reads nDesCount, then reads entries from 0 to count minus one. The city
 * branch picks its row by matching the province text stored on UserMgr against the province list,
 * and it does this again on every read. As a result, the city count and entries follow changes to
 * that stored value without this object being rebuilt.
 */
using UnityEngine;

/// <summary>
/// Holds the localized province, city and star sign lists for the player profile. It exposes the
/// one picked by nSelect through the same count-plus-indexer pair, nDesCount and this[index].
/// </summary>
public class PlayerInfoManger:StateManager<PlayerInfoManger>,ICollectionSingleton
{
    /// <summary>
    /// Picks the list that the indexer and nDesCount read: 0 for provinces, 1 for the cities of the
    /// player's stored province, 2 for star signs. Any other value gives an empty list. Both
    /// members read this field at call time, so changing it between reading the count and reading
    /// the entries mixes two lists.
    /// </summary>
    public int                                                  nSelect;
    /// <summary>
    /// All three lists are read from the language reader once, when the field initializers run at
    /// construction. Later changes to the reader do not alter the strings held here; the object
    /// must be built again to pick them up.
    /// </summary>
    public string[]                                             strProvince = new string[]{
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP1],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP2],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP3],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP4],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP5],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP6],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP7],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP8],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP9],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP10],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP11],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP12],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP13],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP14],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP15],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP16],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP17],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP18],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP19],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP20],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP21],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP22],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP23],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP24],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP25],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP26],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP27],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP28],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP29],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP30],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP31],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP32],
    };
    /// <summary>
    /// Rows line up with strProvince by position: strCity[i] is the city list for strProvince[i].
    /// Both arrays hold 32 entries. A province added, removed or moved in one array must change the
    /// same slot in the other, or every later province shows the wrong cities. Row 0 has one entry,
    /// the same PROVINCE_TIP1 text as strProvince[0]. Rows 1 to 4 also have one entry each.
    /// </summary>
    public string[][]                                           strCity =   new string[][]
    {
        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP1],
        },
        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_CITY_MUNICIPALITY_1],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_CITY_MUNICIPALITY_2],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_CITY_MUNICIPALITY_3],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_CITY_MUNICIPALITY_4],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ANHUI_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ANHUI_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ANHUI_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ANHUI_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ANHUI_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ANHUI_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ANHUI_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ANHUI_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ANHUI_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ANHUI_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ANHUI_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ANHUI_CITY_12],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ANHUI_CITY_13],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ANHUI_CITY_14],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ANHUI_CITY_15],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ANHUI_CITY_16],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ANHUI_CITY_17],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_FUJIAN_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_FUJIAN_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_FUJIAN_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_FUJIAN_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_FUJIAN_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_FUJIAN_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_FUJIAN_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_FUJIAN_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_FUJIAN_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_FUJIAN_CITY_10],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GANSU_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GANSU_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GANSU_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GANSU_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GANSU_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GANSU_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GANSU_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GANSU_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GANSU_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GANSU_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GANSU_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GANSU_CITY_12],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GANSU_CITY_13],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GANSU_CITY_14],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GANSU_CITY_15],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_12],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_13],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_14],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_15],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_16],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_17],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_18],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_19],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_20],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_21],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGDONG_CITY_22],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGXI_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGXI_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGXI_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGXI_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGXI_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGXI_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGXI_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGXI_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGXI_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGXI_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGXI_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGXI_CITY_12],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGXI_CITY_13],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGXI_CITY_14],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUANGXI_CITY_15],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUIZHOU_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUIZHOU_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUIZHOU_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUIZHOU_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUIZHOU_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUIZHOU_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUIZHOU_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUIZHOU_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUIZHOU_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_GUIZHOU_CITY_10],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HAINAN_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HAINAN_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HAINAN_CITY_3],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEBEI_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEBEI_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEBEI_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEBEI_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEBEI_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEBEI_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEBEI_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEBEI_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEBEI_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEBEI_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEBEI_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEBEI_CITY_12],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_12],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_13],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_14],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_15],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_16],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_17],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_18],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HENAN_CITY_19],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEILONGJIANG_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEILONGJIANG_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEILONGJIANG_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEILONGJIANG_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEILONGJIANG_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEILONGJIANG_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEILONGJIANG_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEILONGJIANG_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEILONGJIANG_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEILONGJIANG_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEILONGJIANG_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEILONGJIANG_CITY_12],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEILONGJIANG_CITY_13],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HEILONGJIANG_CITY_14],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_12],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_13],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_14],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_15],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_16],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_17],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUBEI_CITY_18],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUNAN_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUNAN_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUNAN_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUNAN_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUNAN_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUNAN_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUNAN_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUNAN_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUNAN_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUNAN_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUNAN_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUNAN_CITY_12],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUNAN_CITY_13],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUNAN_CITY_14],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_HUNAN_CITY_15],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JILIN_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JILIN_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JILIN_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JILIN_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JILIN_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JILIN_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JILIN_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JILIN_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JILIN_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JILIN_CITY_10],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGSU_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGSU_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGSU_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGSU_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGSU_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGSU_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGSU_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGSU_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGSU_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGSU_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGSU_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGSU_CITY_12],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGSU_CITY_13],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGSU_CITY_14],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGXI_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGXI_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGXI_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGXI_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGXI_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGXI_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGXI_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGXI_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGXI_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGXI_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGXI_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_JIANGXI_CITY_12],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_LIAONING_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_LIAONING_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_LIAONING_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_LIAONING_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_LIAONING_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_LIAONING_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_LIAONING_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_LIAONING_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_LIAONING_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_LIAONING_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_LIAONING_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_LIAONING_CITY_12],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_LIAONING_CITY_13],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_LIAONING_CITY_14],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_LIAONING_CITY_15],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NEIMENG_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NEIMENG_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NEIMENG_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NEIMENG_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NEIMENG_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NEIMENG_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NEIMENG_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NEIMENG_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NEIMENG_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NEIMENG_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NEIMENG_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NEIMENG_CITY_12],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NEIMENG_CITY_13],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NINGXIA_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NINGXIA_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NINGXIA_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NINGXIA_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NINGXIA_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NINGXIA_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_NINGXIA_CITY_7],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_QINGHAI_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_QINGHAI_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_QINGHAI_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_QINGHAI_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_QINGHAI_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_QINGHAI_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_QINGHAI_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_QINGHAI_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_QINGHAI_CITY_9],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_12],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_13],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_14],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_15],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_16],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_17],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANDONG_CITY_18],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANXI_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANXI_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANXI_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANXI_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANXI_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANXI_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANXI_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANXI_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANXI_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANXI_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANXI_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHANXI_CITY_12],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHAANXI_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHAANXI_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHAANXI_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHAANXI_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHAANXI_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHAANXI_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHAANXI_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHAANXI_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHAANXI_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHAANXI_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SHAANXI_CITY_11],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_12],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_13],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_14],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_15],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_16],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_17],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_18],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_19],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_20],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_SICHUAN_CITY_21],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XIZANG_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XIZANG_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XIZANG_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XIZANG_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XIZANG_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XIZANG_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XIZANG_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XIZANG_CITY_8],
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XINJIANG_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XINJIANG_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XINJIANG_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XINJIANG_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XINJIANG_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XINJIANG_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XINJIANG_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XINJIANG_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XINJIANG_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XINJIANG_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XINJIANG_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XINJIANG_CITY_12],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XINJIANG_CITY_13],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XINJIANG_CITY_14],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_XINJIANG_CITY_15],  
        },

        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_YUNNAN_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_YUNNAN_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_YUNNAN_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_YUNNAN_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_YUNNAN_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_YUNNAN_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_YUNNAN_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_YUNNAN_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_YUNNAN_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_YUNNAN_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_YUNNAN_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_YUNNAN_CITY_12],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_YUNNAN_CITY_13],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_YUNNAN_CITY_14],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_YUNNAN_CITY_15],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_YUNNAN_CITY_16],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_YUNNAN_CITY_17],
        },
        new string[]{
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ZHEJIANG_CITY_1],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ZHEJIANG_CITY_2],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ZHEJIANG_CITY_3],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ZHEJIANG_CITY_4],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ZHEJIANG_CITY_5],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ZHEJIANG_CITY_6],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ZHEJIANG_CITY_7],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ZHEJIANG_CITY_8],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ZHEJIANG_CITY_9],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ZHEJIANG_CITY_10],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ZHEJIANG_CITY_11],
            UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_ZHEJIANG_CITY_12],
        }
    };
    /// <summary>
    /// Holds exactly 12 entries in CONSTELLATION_1 to CONSTELLATION_12 key order. Its position is
    /// the value the indexer accepts, 0 to 11, and nDesCount reports 12.
    /// </summary>
    public string[]                                             strZodiac = new string[]{
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_CONSTELLATION_1],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_CONSTELLATION_2],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_CONSTELLATION_3],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_CONSTELLATION_4],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_CONSTELLATION_5],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_CONSTELLATION_6],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_CONSTELLATION_7],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_CONSTELLATION_8],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_CONSTELLATION_9],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_CONSTELLATION_10],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_CONSTELLATION_11],
        UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_CONSTELLATION_12],
    };    

    /// <summary>
    /// Returns the text at index in the list chosen by nSelect. Callers keep index in 0 to
    /// nDesCount - 1. Only the city list tolerates an index past its end; the province and star
    /// sign lists throw.
    /// </summary>
    public string this[int index]
    {
        // Each read starts over and keeps nothing between calls. It reads nSelect and, for the
        // city branch, UserMgr.getInstance.strProvince again every time. If the stored province
        // changes partway through a loop, the remaining reads come from the new row, while the
        // count the loop was built on still describes the old one. For nSelect values other than
        // 0, 1 and 2, index is never used, so even a negative index returns an empty string.
        // Example: with nSelect 2, this[0] is the CONSTELLATION_1 text and this[11] is the
        // CONSTELLATION_12 text.
        get
        {
            // The branch order and values must stay the same as in nDesCount. Otherwise the count
            // and the entries would come from different lists.
            if(nSelect == 0)
            {
                // No bounds check here. The index must be 0 to 31, or the array access throws
                // IndexOutOfRangeException.
                return strProvince[index];
            }        
            else if(nSelect == 1)
            {

                // The city row is found by a linear scan of the 32 province texts on every read,
                // because the matching index is never stored. Drawing a whole list costs one scan
                // per entry. For the 22-entry row at position 8, that is up to 22 scans of 32
                // comparisons, or 704 in all.
                for(int i=0;i<strProvince.Length;++i)
                {
                    // The match compares string values, so UserMgr.getInstance.strProvince must
                    // hold the province text in the language these arrays were read in. A value
                    // stored in another language, or null, matches nothing. If two province texts
                    // were equal, the first one would always win and the later row could never be
                    // reached.
                    if(strProvince[i] == UserMgr.getInstance.strProvince)
                    {
                        // Only the upper end is checked. An index at or past the row length yields
                        // an empty string, but a negative index still throws. Example: with the
                        // three-entry row at position 11, this[2] is its last text and this[3] is
                        // empty.
                        if(strCity[i].Length <= index)
                        {
                            // The empty string here looks the same as the empty string returned
                            // when no province matches or nSelect is out of range. A caller cannot
                            // tell from the value alone which case it hit. Example: for the
                            // one-entry row at position 0, this[0] is its single text and this[1]
                            // lands here. For the 22-entry row at position 8, any index from 22
                            // upward lands here.
                            return string.Empty;
                        }
                        else
                        {
                            // Returning from inside the loop stops the scan at the first match, so
                            // later province slots are never compared. Example: if the stored
                            // province equals strProvince[5], i is 5, and this[16] returns the
                            // ANHUI_CITY_17 text, the last of that 17-entry row. this[17] would
                            // take the empty-string path above instead.
                            return strCity[i][index];
                        }
                    }
                }              
                // Reached when the stored province matches no entry. The city list then reads as
                // empty, in step with nDesCount returning 0 in the same case.
                return string.Empty;
            }
            else if(nSelect == 2)
            {
                // No bounds check here either. The index must be 0 to 11, or the array access
                // throws IndexOutOfRangeException.
                return strZodiac[index];
            }
            // Any nSelect other than 0, 1 or 2 gives an empty entry, which matches nDesCount
            // returning 0 for those values.
            return string.Empty;
        }
    }

    /// <summary>
    /// Number of entries in the list chosen by nSelect: 32 provinces, the length of the matching
    /// city row, or 12 star signs. It gives 0 when nSelect is outside 0 to 2 or the stored province
    /// matches nothing. A caller looping from 0 to this count never reaches the throwing cases of
    /// the indexer.
    /// </summary>
    public int nDesCount
    {
        // Recomputed on every read, with no cached value. Read it again after changing nSelect or
        // the province stored on UserMgr, because a count taken before either change can be wrong
        // for the indexer afterwards. Example: with nSelect 1 and the stored province equal to
        // strProvince[22], this returns 7. If the stored province then changes to strProvince[27],
        // the next read returns 21.
        get
        {
            // The province and star sign branches depend only on the arrays built at construction.
            // Their counts stay fixed for the life of the object, whatever the player's stored
            // data holds.
            if (nSelect == 0)
            {
                // Reads the array length instead of a literal 32, so the count follows the
                // initializer if entries are added or removed. strCity must still be kept to the
                // same number of rows by hand, because nothing here compares the two lengths.
                return strProvince.Length;
            }
            else if (nSelect == 1)
            {
                // This must use the same scan and comparison as the indexer. If the two lookups
                // ever disagreed, the count and the entries would describe different rows.
                for (int i = 0; i < strProvince.Length; ++i)
                {
                    // C# string equality is ordinal and case-sensitive. A stored value that
                    // differs from the list text only in letter case or in trailing spaces finds
                    // no row, and the count falls through to 0. How long the scan takes depends on
                    // the match position. A province equal to strProvince[0] matches on the first
                    // comparison. One equal to strProvince[31] needs all 32 comparisons, and the
                    // indexer repeats that same cost for each entry it returns.
                    if (strProvince[i] == UserMgr.getInstance.strProvince)
                    {
                        // Example: if the stored province equals strProvince[8], the count is 22,
                        // the number of GUANGDONG keys in that row. For position 11 it is 3.
                        return strCity[i].Length;
                    }
                }
            }
            else if (nSelect == 2)
            {
                // As in the province branch, no player state is read. The result is 12 whenever
                // nSelect is 2, which keeps a loop bounded by it within the indexes the star sign
                // branch accepts.
                return strZodiac.Length;
            }
            // Also reached for nSelect 1 when no province matches, because that branch has no
            // return after its loop.
            return 0;
        }
    }
}
