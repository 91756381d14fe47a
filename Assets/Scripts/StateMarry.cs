/*
 * Runs the marriage screen, whose panel depends on the couple state held in UserMgr: 0 for no
 * partner, 1 for the "my marriage" panel, 2 for the married view with both avatars. Start picks
 * the panel and sends the opening requests. The server's replies come back through the MSG_…
 * handlers, which pop fields in wire order, update UserMgr and the labels, and for state 2 build
 * both avatars and choose their paired or idle motions. LateUpdate replays those motions each
 * frame. Room entry is a chain: a room check sets MarryKind, ParaseMarryRoom acts on it, and the
 * create, channel-select and entry replies move the client to StateRoom. Ring sprites and their
 * loaded effect prefabs are kept in three slots that are loaded and unloaded together.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Every MSG_… method takes a Message and reads it with chained Pop calls, so the order of Pops
/// must match the order of fields in the reply exactly; a single missing or extra Pop shifts every
/// later field. Methods ending in _Temp are passed to the notice panel by name through
/// SetFunctionName, with TempPanel set to this object.
/// </summary>
public class StateMarry : EventBehaviour
{
    public GameObject PanelNotice;
    public UILabel NoticeText;
    public GameObject PanelWaiting;
    public GameObject PanelDouble;
    public GameObject PanelMarry;
    public GameObject PanelMyMarry;
    public GameObject PanelPlayerList;
    public UILabel coupleName;
    public UILabel manName;
    public UILabel womanName;
    public UISlider ProgressBar;
    public UILabel Percentage;
    public UILabel RingName;
    public UILabel RankCouple;
    public GameObject playerControl1;
    public GameObject playerControl2;
    public GameObject player1;
    public GameObject player2;
    public GameObject Picture;
    public GameObject EnterBtn;
    public GameObject StartBtn;
    public UISlicedSprite RingLevel;
    public UIInput SelectName;
    public GameObject picIcon;
    public GameObject coupuPicIcon;
    public GameObject zuanshiIcon;
    /// <summary>
    /// Taken from player1 and player2 in Start. Their avatar is set once SetPlayerInfo or
    /// CreatePlayer has built a model, and LateUpdate then searches that model for part subtrees.
    /// </summary>
    private UIAvatarShow avtShow1;
    private UIAvatarShow avtShow2;
    /// <summary>
    /// The partner's data, built only in MSG_XG_USERDETAIL_ACK. LateUpdate reads it only when
    /// avtInfo is non-null, and avtInfo is assigned only in that same handler after user has been
    /// created, so the read never happens before it exists.
    /// </summary>
    private StateRoom.User user;
    /// <summary>
    /// Set by MSG_MG_CHECK_ROOM_ACK and read by ParaseMarryRoom. 0 means no room was reported, 1
    /// means the reply carried only a room number, and 2 means it carried planet, channel and room
    /// number.
    /// </summary>
    private byte MarryKind = 0;
    /// <summary>
    /// These hold the room address from the room check, or from error 4 of the room-create reply.
    /// m_byRoomNo is sent again by MSG_GW_CHANNELSEL_ACK after a channel switch succeeds.
    /// </summary>
    private byte m_byRoomNo = 0;
    private ushort m_wPlanetID = 0;
    private ushort m_wChannelID = 0;
    /// <summary>
    /// Effect asset names indexed by ring level, 16 entries. ChangePicture and ShowRing1/2 parse
    /// the two-digit sprite name back into an index, so "04" becomes 4 and picks the fifth entry.
    /// </summary>
    public static string[] RingEft = new string[] { "jiezhi01", "jiezhi02", "jiezhi03", "jiezhi04", "jiezhi05", "jiezhi06", "jiezhi07", "jiezhi08", "jiezhi09", "jiezhi10", "jiezhi11", "jiezhi12", "jiezhi12", "jiezhi12", "jiezhi12", "jiezhi12" };

    //升级界面
    public GameObject PanelRingUp;
    public UILabel RingCash;
    public UISprite RingPic1;
    public UISprite RingPic2;
    public UISprite RingPrice;
    public UILabel RingNameBefore;
    public UILabel RingNameAfter;
    /// <summary>
    /// The paired-motion item chosen for the couple in MSG_XG_USERDETAIL_ACK. While it is null,
    /// LateUpdate falls back to the fixed poses in PlayMotion.
    /// </summary>
    private AvatarInformationManager.AvatarInformation avtInfo = null;
    /// <summary>
    /// Both stay -1 until MSG_CHARINFO_ACK or MSG_XG_USERDETAIL_ACK stores the base pants and coat
    /// from its reply; the later of the two overwrites the earlier.
    /// </summary>
    int m_ndefaultPants = -1;
    int m_ndefaultCoats = -1;
    ushort wCoupleLevel_Max = 50;
    /// <summary>
    /// The divorce mode chosen in DivMarry and read back in MG_MRGDIV_REQ_Temp when the notice is
    /// confirmed. It stays empty, and no request is sent, until one of the two buttons has set it.
    /// </summary>
    string function = string.Empty;
    /// <summary>
    /// Ascending couple-value thresholds. A couple's level is the first index whose threshold is
    /// above the value: for 200, 159 at index 3 is not above and 238 at index 4 is, so the label
    /// reads "Lv.4" and the progress is 200/238. A value of 0 gives Lv.1, and a value at or above
    /// the last entry matches no index.
    /// </summary>
    public static int[] nCoupleLevelTab = { 0, 55, 98, 159, 238, 335, 450, 583, 734, 903, 1090, 1295, 1518, 1759, 2018, 2295, 2590, 2903, 3234, 3583, 3950, 4335, 4738, 5159, 5598, 6055, 6530, 7023, 7534, 8063, 8610, 9175, 9758, 10359, 10978, 11615, 12270, 12943, 13634, 14343, 15070, 15815, 16578, 17359, 18158, 18975, 19810, 20663, 21534, 22423, 23330, 24255, 25198, 26159, 27138, 28135, 29150, 30183, 31234, 32303, 33390, 34495, 35618, 36759, 37918, 39095, 40290, 41503, 42734, 43983, 45250 };
    /// <summary>
    /// The 15 localized ring names, indexed by nRingLevel. They are read from languageReader when
    /// the instance fields initialize, so the language table must already be loaded when this
    /// component is created.
    /// </summary>
    string[] CoupleRingName = { UserMgr.getInstance.languageReader[ LanguageKey.STATE_MARRY_COUPLE_RING_NAME_1 ] , UserMgr.getInstance.languageReader[ LanguageKey.STATE_MARRY_COUPLE_RING_NAME_2 ] ,UserMgr.getInstance.languageReader[ LanguageKey.STATE_MARRY_COUPLE_RING_NAME_3 ] ,UserMgr.getInstance.languageReader[ LanguageKey.STATE_MARRY_COUPLE_RING_NAME_4 ] ,UserMgr.getInstance.languageReader[ LanguageKey.STATE_MARRY_COUPLE_RING_NAME_5 ] ,UserMgr.getInstance.languageReader[ LanguageKey.STATE_MARRY_COUPLE_RING_NAME_6 ] ,UserMgr.getInstance.languageReader[ LanguageKey.STATE_MARRY_COUPLE_RING_NAME_7 ] ,UserMgr.getInstance.languageReader[ LanguageKey.STATE_MARRY_COUPLE_RING_NAME_8 ] ,UserMgr.getInstance.languageReader[ LanguageKey.STATE_MARRY_COUPLE_RING_NAME_9 ] ,UserMgr.getInstance.languageReader[ LanguageKey.STATE_MARRY_COUPLE_RING_NAME_10 ] ,UserMgr.getInstance.languageReader[ LanguageKey.STATE_MARRY_COUPLE_RING_NAME_11 ] ,UserMgr.getInstance.languageReader[ LanguageKey.STATE_MARRY_COUPLE_RING_NAME_12 ] ,UserMgr.getInstance.languageReader[ LanguageKey.STATE_MARRY_COUPLE_RING_NAME_13 ] ,UserMgr.getInstance.languageReader[ LanguageKey.STATE_MARRY_COUPLE_RING_NAME_14 ] ,UserMgr.getInstance.languageReader[ LanguageKey.STATE_MARRY_COUPLE_RING_NAME_15 ] };
    /// <summary>
    /// These three arrays run in parallel by slot: slot 0 is the main RingLevel sprite, slot 1 is
    /// the current ring in the upgrade panel and slot 2 is the next ring. A null name marks the
    /// slot as empty.
    /// </summary>
    private string[] ringEftNames = new string[3];
    private GameObject[] RingEftGo = new GameObject[3];
    private AssetManager<GameObject>.OnLoadFinish[] onRingEftLoadFinishs = new AssetManager<GameObject>.OnLoadFinish[3];

    /// <summary>
    /// Registers the notice dialog and fills one load callback per effect slot. Keeping a stored
    /// delegate for each slot lets LoadRingEft and UnloadRingEft pass AssetManager the same
    /// delegate instance for that slot.
    /// </summary>
    void Awake()
    {
        // This runs in Awake, so the static NoticeDlg.instance points at this scene's dialog
        // before any Start method runs.
        NoticeDlgInstance();
        onRingEftLoadFinishs[0] = OnRingEft0LoadFinish;
        onRingEftLoadFinishs[1] = OnRingEft1LoadFinish;
        onRingEftLoadFinishs[2] = OnRingEft2LoadFinish;
    }

    void Start()
    {
        // The music object is found by tag; if it is missing, the music step is skipped. Looping
        // is turned on here and turned off again in BackToCommunityHall.
        GameObject music = GameObject.FindGameObjectWithTag("BGMusic");
        if (music != null)
        {
            music.GetComponent<AudioSource>().loop = true;
            if (UserMgr.getInstance.isMusicPlaying)
            {
                music.audio.Play();
            }
            else
            {
                music.audio.Pause();
            }
        }

        // Exactly one panel is opened, chosen by byCoupleState. Any value other than 0, 1 or 2
        // opens none of them but still runs the setup below the branches.
        if (UserMgr.getInstance.byCoupleState == 0)
        {
            PanelMarry.SetActive(true);
            Picture.SetActive(true);
        }
        else if (UserMgr.getInstance.byCoupleState == 1)
        {
            PanelMyMarry.SetActive(true);
            Picture.SetActive(true);
            coupleName.text = UserMgr.getInstance.strCoupleNick;
            // After this call, EnterBtn and StartBtn stay as set a few lines down until the
            // room-check reply toggles them.
            MG_CHECK_ROOM_REQ();             // 发包给游戏，判断夫妻是否有房间
            Singleton<ClientSocket>.instance.SendMessage(700, Protocol.MG_COUPLE_WHOLIST_REQ, UserMgr.getInstance.strCoupleNick);
            // The player's own head icon goes to coupuPicIcon when female and to picIcon
            // otherwise. MSG_XG_USERDETAIL_ACK puts the partner's icon in whichever slot is left.
            if (UserMgr.getInstance.Gender == (int)Gender.Female)
            {
                womanName.text = UserMgr.getInstance.UserName;
                manName.text = UserMgr.getInstance.strCoupleNick;
                iconSpriteInit.checkAndDownImage(UserMgr.getInstance.StrHeadTime, UserMgr.getInstance.UserIndex, coupuPicIcon);
            }
            else
            {
                manName.text = UserMgr.getInstance.UserName;
                womanName.text = UserMgr.getInstance.strCoupleNick;
                iconSpriteInit.checkAndDownImage(UserMgr.getInstance.StrHeadTime, UserMgr.getInstance.UserIndex, picIcon);
            }
            // Start stays available and Enter stays hidden until MSG_MG_CHECK_ROOM_ACK reports an
            // existing room.
            EnterBtn.SetActive(false);
            StartBtn.SetActive(true);

        }
        else if (UserMgr.getInstance.byCoupleState == 2)
        {
            // For state 2, the player's own data is requested again so that MSG_CHARINFO_ACK
            // refreshes the avatar parts before MSG_XG_USERDETAIL_ACK builds the two models.
            Singleton<ClientSocket>.instance.SendMessage(700, Protocol.MG_CHARINFO_REQ);
            Singleton<ClientSocket>.instance.SendMessage(700, Protocol.MG_COUPLE_WHOLIST_REQ, UserMgr.getInstance.strCoupleNick);
            PanelDouble.SetActive(true);
            // This fills the progress bar from the first threshold above the couple value; for 98
            // it stops at 159 and shows 98/159, about 0.62. If no threshold is above the value,
            // the slider and label keep what the scene had.
            for (int i = 0; i < nCoupleLevelTab.Length; i++)
            {
                if (UserMgr.getInstance.nCoupleValue < nCoupleLevelTab[i])
                {
                    ProgressBar.sliderValue = (float)UserMgr.getInstance.nCoupleValue / (float)nCoupleLevelTab[i];
                    Percentage.text = UserMgr.getInstance.nCoupleValue + "/" + nCoupleLevelTab[i];
                    break;
                }
            }
            // nRingLevel indexes the 15-entry name table directly, so it must lie between 0 and
            // 14.
            RingName.text = CoupleRingName[UserMgr.getInstance.nRingLevel];
            // This repeats the threshold search to produce the level label; the index found is the
            // level number itself.
            for (int i = 0; i < nCoupleLevelTab.Length; i++)
            {
                if (UserMgr.getInstance.nCoupleValue < nCoupleLevelTab[i])
                {
                    RankCouple.text = "Lv." + i;
                    break;
                }
            }

            // This builds the same two-digit name that PadLeft gives elsewhere: level 7 becomes
            // "07" and level 12 stays "12".
            if (UserMgr.getInstance.nRingLevel > 9)
            {
                ChangePicture(UserMgr.getInstance.nRingLevel.ToString());
            }
            else
            {
                ChangePicture("0" + UserMgr.getInstance.nRingLevel);
            }
        }
        // These components are fetched after the requests above have been sent. SetPlayerInfo and
        // CreatePlayer assign the avatar only when these references are non-null.
        avtShow1 = player1.GetComponent<UIAvatarShow>();
        avtShow2 = player2.GetComponent<UIAvatarShow>();

        // Sets the static flag HideSceneLoad.ShowScene once the panel for the current state has
        // been chosen.
        HideSceneLoad.ShowScene = true;
    }

    /// <summary>
    /// Slots 1 and 2 reuse the same handler with their own index and parent sprite, so each loaded
    /// effect attaches to the sprite it belongs to.
    /// </summary>
    private void OnRingEft0LoadFinish(GameObject asset, object[] args)
    {
        OnRingEftLoadFinish(asset, 0, RingLevel.transform);
    }

    private void OnRingEft1LoadFinish(GameObject asset, object[] args)
    {
        OnRingEftLoadFinish(asset, 1, RingPic1.transform);
    }

    private void OnRingEft2LoadFinish(GameObject asset, object[] args)
    {
        OnRingEftLoadFinish(asset, 2, RingPic2.transform);
    }

    /// <summary>
    /// Instantiates the loaded prefab under the slot's sprite, at local z -50. Any earlier instance
    /// in the slot has already been destroyed by the UnloadRingEft call inside LoadRingEft.
    /// </summary>
    private void OnRingEftLoadFinish(GameObject asset, int index, Transform parent)
    {
        RingEftGo[index] = Instantiate(asset) as GameObject;
        RingEftGo[index].transform.parent = parent;
        RingEftGo[index].transform.localPosition = new Vector3(0f, 0f, -50f);
    }

    /// <summary>
    /// Swaps a slot to a new effect asset. Asking for the same name again is a no-op, which avoids
    /// a duplicate instance when a ring level is redisplayed.
    /// </summary>
    private void LoadRingEft(int index, string ringEftName)
    {
        if (ringEftNames[index] == ringEftName)
        {
            return;
        }
        // The old instance and asset for this slot are released before the new name is recorded.
        // Otherwise UnloadRingEft would later release the wrong asset.
        UnloadRingEft(index, 1);
        ringEftNames[index] = ringEftName;
        // The folder is set on the shared AssetManager singleton immediately before each load,
        // because other code can change it between loads.
        Singleton<AssetManager<GameObject>>.instance.folder = "RingEft";
        Singleton<AssetManager<GameObject>>.instance.LoadAsset(this, ringEftNames[index] , onRingEftLoadFinishs[index]);
    }

    /// <summary>
    /// The name must be all digits: int.Parse throws FormatException on anything else, and the
    /// parsed number must be a valid index into RingEft.
    /// </summary>
    private void ChangePicture(string name)
    {
        RingLevel.spriteName = name;
        RingLevel.MakePixelPerfect();
        LoadRingEft(0, RingEft[int.Parse(name)]);
    }

    /// <summary>
    /// Same as ChangePicture but for slot 1, the current-level ring in the upgrade panel.
    /// </summary>
    private void ShowRing1(string name)
    {
        RingPic1.spriteName = name;
        RingPic1.MakePixelPerfect();
        LoadRingEft(1, RingEft[int.Parse(name)]);
    }

    /// <summary>
    /// Same as ChangePicture but for slot 2, the next-level ring in the upgrade panel.
    /// </summary>
    private void ShowRing2(string name)
    {
        RingPic2.spriteName = name;
        RingPic2.MakePixelPerfect();
        LoadRingEft(2, RingEft[int.Parse(name)]);
    }

    /// <summary>
    /// Runs every frame. When both avatars exist, it drives their animation, either a random paired
    /// clip from avtInfo or a fixed pose from PlayMotion, and it handles the Android back key.
    /// </summary>
    void LateUpdate()
    {
        // The waiting panel is passed to ClientSocket every frame.
        Singleton<ClientSocket>.instance.SwitchWaiting(PanelWaiting);
        // Both controllers must be present; if either is missing, no animation message is sent at
        // all.
        if (playerControl1 != null && playerControl2 != null)
        {
            playerControl1.SendMessage("IsPlayingAnim");
            playerControl2.SendMessage("IsPlayingAnim");
            // This paired-motion path runs only when MSG_XG_USERDETAIL_ACK has chosen an avtInfo
            // flagged as double motion.
            if (avtInfo != null && avtInfo.isDoubleMotion)
            {
                // Range with integer arguments excludes the upper bound, so action is 0 to 5.
                // PadLeft turns 3 into "03", which gives clip names such as motion_03.
                int action = UnityEngine.Random.Range(0, 6);
                // When the chosen item lacks either gendered motion, each player instead uses the
                // motion from its own MotionAvatar lookup. If that lookup has no paired motion,
                // the bare action number is sent instead of a clip name.
                if (string.IsNullOrEmpty(avtInfo.femaleMotion) || string.IsNullOrEmpty(avtInfo.maleMotion))
                {
                    // Player 1 is always the local user, so the lookup uses the user's own parts;
                    // player 2 is the partner and uses user.defaultavatar.
                    AvatarInformationManager.AvatarInformation avatarInfo = Singleton<AvatarInformationManager>.instance.MotionAvatar(UserMgr.getInstance.GetAvatarPart());
                    if (avatarInfo != null && avatarInfo.isDoubleMotion)
                    {
                        playerControl1.SendMessage("AnimationCrossFade", avatarInfo.motion + "_" + action.ToString().PadLeft(2, '0'));
                    }
                    else
                    {
                        playerControl1.SendMessage("AnimationCrossFade", action);
                    }
                    avatarInfo = Singleton<AvatarInformationManager>.instance.MotionAvatar(user.defaultavatar);
                    if (avatarInfo != null && avatarInfo.isDoubleMotion)
                    {
                        playerControl2.SendMessage("AnimationCrossFade", avatarInfo.motion + "_" + action.ToString().PadLeft(2, '0'));
                    }
                    else
                    {
                        playerControl2.SendMessage("AnimationCrossFade", action);
                    }
                }
                else
                {
                    // Both players share the same random action index, so the female and male
                    // halves of the paired clip stay on the same variant.
                    if (UserMgr.getInstance.Gender == (int)Gender.Female)
                    {
                        string strName = avtInfo.femaleMotion + "_" + action.ToString().PadLeft(2, '0');
                        playerControl1.SendMessage("AnimationCrossFade", strName);
                    }
                    else
                    {
                        string strName = avtInfo.maleMotion + "_" + action.ToString().PadLeft(2, '0');
                        playerControl1.SendMessage("AnimationCrossFade", strName);
                    }
                    if (user.bySex == (int)Gender.Female)
                    {
                        string strName = avtInfo.femaleMotion + "_" + action.ToString().PadLeft(2, '0');
                        playerControl2.SendMessage("AnimationCrossFade", strName);
                    }
                    else
                    {
                        string strName = avtInfo.maleMotion + "_" + action.ToString().PadLeft(2, '0');
                        playerControl2.SendMessage("AnimationCrossFade", strName);
                    }
                    // The item's part is looked up by its PlayerPart enum name in both models. The
                    // copy on the player who is not wearing the item is moved, together with all
                    // its children, onto Unity's built-in TransparentFX layer.
                    if (avtShow1 != null && avtShow2 != null)
                    {
                        string partName = ((PlayerPart)avtInfo.part).ToString();
                        GameObject avatarPart1 = avtShow1.avatar.transform.Find(partName).GetComponent<AvatarPartAnim>().avatarPart;
                        GameObject avatarPart2 = avtShow2.avatar.transform.Find(partName).GetComponent<AvatarPartAnim>().avatarPart;
                        if (avatarPart1 != null && avatarPart2 != null)
                        {
                            // If the user's own parts contain the item, player 2's copy is moved;
                            // otherwise player 1's copy is moved. The wearer's copy keeps its
                            // layer.
                            if (new List<int>(UserMgr.getInstance.GetAvatarPart()).Contains(avtInfo.itemCode))
                            {
                                foreach (Transform t in avatarPart2.GetComponentsInChildren<Transform>())
                                {
                                    t.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
                                }
                            }
                            else
                            {
                                foreach (Transform t in avatarPart1.GetComponentsInChildren<Transform>())
                                {
                                    t.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Without a paired-motion item, the fixed pose for the pair's sexes is sent.
                PlayMotion();
            }
        }

        // On Android the back key opens the notice panel with ExitGame as its function name
        // instead of leaving straight away.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                PanelNotice.SetActive(true);
                PanelNotice.SendMessage("SetFunctionName", "ExitGame");
                NoticeText.text = UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_197];
            }
        }
    }

    /// <summary>
    /// Releases all three effect slots, starting at 0 with a count of 3, together with their loaded
    /// assets.
    /// </summary>
    void OnDestroy()
    {
        UnloadRingEft(0, 3);
    }

    /// <summary>
    /// Ends the current process directly through System.Diagnostics.
    /// </summary>
    void ExitGame()
    {
        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }

    /// <summary>
    /// Picks a pose from the two controllers' sexes: a same-sex pair gets mirrored R and L poses,
    /// and a mixed pair gets each player's own pose. If GetSex returns any other value, nothing is
    /// sent.
    /// </summary>
    void PlayMotion()
    {
        if (playerControl1.GetComponent<PlayerControl>().GetSex() == (byte)Sex.WOMAN && playerControl2.GetComponent<PlayerControl>().GetSex() == (byte)Sex.WOMAN)
        {
            playerControl1.SendMessage("AnimationCrossFade", "pose_WW_R");
            playerControl2.SendMessage("AnimationCrossFade", "pose_WW_L");
        }
        else if (playerControl1.GetComponent<PlayerControl>().GetSex() == (byte)Sex.MAN && playerControl2.GetComponent<PlayerControl>().GetSex() == (byte)Sex.MAN)
        {
            playerControl1.SendMessage("AnimationCrossFade", "pose_MM_R");
            playerControl2.SendMessage("AnimationCrossFade", "pose_MM_L");
        }
        else if ((playerControl1.GetComponent<PlayerControl>().GetSex() == (byte)Sex.WOMAN && playerControl2.GetComponent<PlayerControl>().GetSex() == (byte)Sex.MAN) || (playerControl1.GetComponent<PlayerControl>().GetSex() == (byte)Sex.MAN && playerControl2.GetComponent<PlayerControl>().GetSex() == (byte)Sex.WOMAN))
        {
            if (playerControl1.GetComponent<PlayerControl>().GetSex() == (byte)Sex.WOMAN)
            {
                playerControl1.SendMessage("AnimationCrossFade", "pose_woman_qing");
            }
            else
            {
                playerControl1.SendMessage("AnimationCrossFade", "pose_man_qing");
            }
            if (playerControl2.GetComponent<PlayerControl>().GetSex() == (byte)Sex.WOMAN)
            {
                playerControl2.SendMessage("AnimationCrossFade", "pose_woman_qing");
            }
            else
            {
                playerControl2.SendMessage("AnimationCrossFade", "pose_man_qing");
            }
        }
    }

    /// <summary>
    /// An empty target name shows a prompt and sends nothing; otherwise the proposal goes out with
    /// the typed name.
    /// </summary>
    void MG_MRGAPP_REQ()
    {
        if (SelectName.text == string.Empty)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_441], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
            return;
        }
        Singleton<ClientSocket>.instance.SendMessage(3000, Protocol.MG_MRGAPP_REQ, SelectName.text);
    }

    /// <summary>
    /// Maps error codes 0 to 5 to prompts. Any other code shows nothing.
    /// </summary>
    void MSG_MG_MRGAPP_ACK(Message msg)
    {
        msg.Clear();
        int err = 0;
        string strNickName = string.Empty;
        msg.Pop(ref err).Pop(ref strNickName);
        if (err == 0)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_442], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_MG_MRGAPP_ACK_TIP1], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 2)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_MG_MRGAPP_ACK_TIP2], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 3)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_MG_MRGAPP_ACK_TIP3], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 4)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_446], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 5)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_MG_MRGAPP_ACK_TIP4], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Records which divorce button was pressed and opens the confirmation. The notice is given
    /// this object and MG_MRGDIV_REQ_Temp as the function name. A button with any other name leaves
    /// function at its previous value.
    /// </summary>
    void DivMarry(GameObject go)
    {
        if (go.name == "ButtonRemove")
        {
            function = "ButtonRemove";
        }
        else if (go.name == "ButtonRemoveQuick")
        {
            function = "ButtonRemoveQuick";
        }
        // The diamond icon is hidden first and shown again only in the paid quick-divorce case, so
        // it never carries over from an earlier dialog.
        PanelNotice.SetActive(true);
        zuanshiIcon.SetActive(false);
        PanelNotice.GetComponent<NoticeDlg>().TempPanel = gameObject;
        PanelNotice.SendMessage("SetFunctionName", "MG_MRGDIV_REQ_Temp");
        if (function == "ButtonRemove")
        {
            NoticeText.text = UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_DIV_MARRY_TIP_2];
        }
        else if (function == "ButtonRemoveQuick")
        {
            // Free states 2 and 3 show the quick-divorce cost, formatted from
            // GlobalManager.divorce_cost, next to the diamond icon; other states show a message
            // without the cost.
            if (UserMgr.getInstance.byCoupleFreeState == 2 || UserMgr.getInstance.byCoupleFreeState == 3)
            {
                zuanshiIcon.SetActive(true);
                NoticeText.text = String.Format(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_DIV_MARRY_TIP], Singleton<GlobalManager>.instance.divorce_cost);
            }
            else
            {
                NoticeText.text = UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_DIV_MARRY_TIP_1];
            }
        }
    }

    /// <summary>
    /// Sends the divorce request with flag 0 for ButtonRemove and 1 for ButtonRemoveQuick; any
    /// other value of function sends nothing.
    /// </summary>
    void MG_MRGDIV_REQ_Temp()
    {
        if (function == "ButtonRemove")
        {
            Singleton<ClientSocket>.instance.SendMessage(3000, Protocol.MG_MRGDIV_REQ, 0);
        }
        else if (function == "ButtonRemoveQuick")
        {
            Singleton<ClientSocket>.instance.SendMessage(3000, Protocol.MG_MRGDIV_REQ, 1);
        }        
    }

    /// <summary>
    /// On success the local couple state drops to 0. The client leaves for the community hall only
    /// when clearState is 1; otherwise the scene stays as it is.
    /// </summary>
    void MSG_MG_MRGDIV_ACK(Message msg)
    {
        msg.Clear();
        int err = 0;
        byte clearState = 0;
        msg.Pop(ref err).Pop(ref clearState);
        if (err == 0)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_MG_MRGDIV_ACK_TIP], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
            UserMgr.getInstance.byCoupleState = 0;
            // Leaving a scene here and elsewhere takes the same three steps: set PreState and
            // CurState on ModelLocator, set LoadName, then start the PreloadScene coroutine.
            if (clearState == 1)
            {
                ModelLocator.getInstance.PreState = State.StateMarry;
                ModelLocator.getInstance.CurState = State.StateCommunityHall;
                ModelLocator.getInstance.LoadName = "StateCommunityHall";
                StartCoroutine(Preload.PreloadScene());
            }
        }
        else if (err == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_448], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 2)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_449], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Sends the answer to a proposal with the proposer's nick, a couple state and the agree flag,
    /// in that order.
    /// </summary>
    void MG_MRGACP_REQ(string strCoupleNick, byte byCoupleState, byte byAgree)
    {
        Singleton<ClientSocket>.instance.SendMessage(3000, Protocol.MG_MRGACP_REQ, strCoupleNick, byCoupleState, byAgree);
    }

    /// <summary>
    /// A player proposes: the notice asks, and OK or Cancel answers through MG_MRGACP_REQ (the
    /// engaged state, agree 1 or 0).
    /// </summary>
    void MSG_MG_MRGAPP_NTF(Message msg)
    {
        msg.Clear();
        string strNickName = string.Empty;
        msg.Pop(ref strNickName);
        StartCoroutine(AnswerProposal(strNickName));
    }

    /// <summary>
    /// Shows an OK/Cancel notice and polls notice.result once per frame until it leaves -1; the
    /// coroutine keeps waiting as long as the dialog has no result.
    /// </summary>
    IEnumerator AnswerProposal(string strNickName)
    {
        NoticeDlg notice = PanelNotice.GetComponent<NoticeDlg>();
        notice.ShowNoticeDialog(string.Format(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_MG_MRGAPP_NTF_TIP], strNickName), NoticeDlgState.STATE_OK_CANCEL);
        while (notice.result == -1)
        {
            yield return 1;
        }
        // A result of 0 is mapped to agree 1, and any other result to 0; the couple-state argument
        // is always 1.
        MG_MRGACP_REQ(strNickName, 1, (byte)(notice.result == 0 ? 1 : 0));
    }

    /// <summary>
    /// Here err is popped as a byte, unlike the int used by the other replies. The remaining fields
    /// are popped to keep the read order, and codes 0 to 5 each map to a prompt.
    /// </summary>
    void MSG_MG_MRGACP_ACK(Message msg)
    {
        msg.Clear();
        byte err = 0;
        string strNickName = string.Empty;
        byte byCoupleState = 0;
        byte byAgree = 0;
        msg.Pop(ref err).Pop(ref strNickName).Pop(ref byCoupleState).Pop(ref byAgree);
        if (err == 0)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_MG_MRGACP_ACK_TIP1], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_MG_MRGACP_ACK_TIP2], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 2)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_MG_MRGACP_ACK_TIP3], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 3)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_MG_MRGACP_ACK_TIP4], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 4)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_MG_MRGACP_ACK_TIP5], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 5)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_MG_MRGACP_ACK_TIP6], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Opens the ring-upgrade panel showing the current and next ring, their names, and the price
    /// from TaskMgr's price table.
    /// </summary>
    void MG_CHANGERING_REQ()
    {
        // The next level must index the 15-entry name table, so levels 14 and above show the
        // maximum-level prompt; level 13 is the highest level that can still be upgraded.
        if (UserMgr.getInstance.nRingLevel > (CoupleRingName.Length - 2))
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_CHANGERING_REQ_TIP], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
            return;
        }
        // The price entry is split on ';'. For an entry such as "120;1", RingCash shows "120" and
        // the price sprite is named "1", taken from the first character of the second part.
        string strPrice = TaskMgr.getInstance._discreteRingPrice[UserMgr.getInstance.nRingLevel][1];
        RingCash.text = strPrice.Split(';')[0];
        string strRingPic = strPrice.Split(';')[1];

        RingPrice.spriteName = strRingPic.Substring(0, 1);
        PanelRingUp.SetActive(true);
        // Both rings use two-digit names: level 3 shows "03" in slot 1 and "04" in slot 2, each
        // loading its matching effect.
        ShowRing1(UserMgr.getInstance.nRingLevel.ToString().PadLeft(2, '0'));
        ShowRing2((UserMgr.getInstance.nRingLevel + 1).ToString().PadLeft(2, '0'));
        RingNameBefore.text = CoupleRingName[UserMgr.getInstance.nRingLevel];
        RingNameAfter.text = CoupleRingName[UserMgr.getInstance.nRingLevel + 1];
    }

    /// <summary>
    /// Destroys and unloads the effects in count slots starting at start. Clearing the name makes
    /// the next LoadRingEft load again instead of taking the same-name early return.
    /// </summary>
    private void UnloadRingEft(int start, int count)
    {
        // The loop stops when i equals start + count, so a call with (1, 2) releases slots 1 and
        // 2, and a call with (0, 3) releases all three.
        for (int i = start; i != count + start; ++i)
        {
            if (RingEftGo[i] != null)
            {
                // Unity's overloaded equality treats a destroyed object as null, so a later pass
                // over the same slot skips the destroy.
                DestroyImmediate(RingEftGo[i]);
            }
            if (!string.IsNullOrEmpty(ringEftNames[i]))
            {
                // The slot's own stored delegate is passed back, the same one LoadRingEft passed
                // to LoadAsset.
                Singleton<AssetManager<GameObject>>.instance.Unload(ringEftNames[i], onRingEftLoadFinishs[i]);
                ringEftNames[i] = null;
            }
        }
    }

    /// <summary>
    /// Closing the panel releases only the two upgrade-panel slots; slot 0, the main ring, stays
    /// loaded.
    /// </summary>
    void CloseRingUpDlg()
    {
        PanelRingUp.SetActive(false);
        UnloadRingEft(1, 2);
    }

    /// <summary>
    /// The preview effects are released before the request goes out. The main ring changes only
    /// when MSG_MG_CHANGERING_ACK succeeds.
    /// </summary>
    void ComfirmRingUp()
    {
        PanelRingUp.SetActive(false);
        UnloadRingEft(1, 2);
        Singleton<ClientSocket>.instance.SendMessage(3000, Protocol.MG_CHANGERING_REQ);
    }

    /// <summary>
    /// Handles the ring-upgrade reply. On success it stores the new cash values and moves the main
    /// ring to the new level; on failure it shows a prompt.
    /// </summary>
    void MSG_MG_CHANGERING_ACK(Message msg)
    {
        msg.Clear();
        int err = 0;
        byte byRingLevel = 0;
        int MCash = 0;
        int GCash = 0;
        // The cash fields follow only on success, so they are popped inside that branch, after err
        // and byRingLevel.
        msg.Pop(ref err).Pop(ref byRingLevel);
        if (err == 0)
        {
            msg.Pop(ref MCash).Pop(ref GCash);
            UserMgr.getInstance.MCash = MCash;
            UserMgr.getInstance.GCash = GCash;
            // byRingLevel is the new level, and the picture, nRingLevel and the name label all move
            // to it.
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_MG_CHANGERING_ACK_TIP1] + CoupleRingName[byRingLevel], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
            ChangePicture((byRingLevel).ToString().PadLeft(2, '0'));
            UserMgr.getInstance.nRingLevel = byRingLevel;
            RingName.text = CoupleRingName[UserMgr.getInstance.nRingLevel];
        }
        else if (err == 1)
        {
            // The prompt is formatted with (byRingLevel + 1) * 5; for example, byRingLevel 3 gives 20.
            PromptDlg.getInstance.init(string.Format(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_MG_CHANGERING_ACK_TIP2], (byRingLevel + 1) * 5), new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 2)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_MG_CHANGERING_ACK_TIP3], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Opens the player-list panel.
    /// </summary>
    void OpenPlayerList()
    {
        PanelPlayerList.SetActive(true);
    }

    /// <summary>
    /// Turns off music looping before leaving, undoing the setting made in Start, then loads the
    /// community hall.
    /// </summary>
    void BackToCommunityHall()
    {
        GameObject music = GameObject.FindGameObjectWithTag("BGMusic");
        if (music != null)
        {
            music.GetComponent<AudioSource>().loop = false;
        }
        ModelLocator.getInstance.PreState = State.StateMarry;
        ModelLocator.getInstance.CurState = State.StateCommunityHall;
        ModelLocator.getInstance.LoadName = "StateCommunityHall";
        StartCoroutine(Preload.PreloadScene());
    }

    /// <summary>
    /// Opens the confirmation notice for leaving the marriage, with MG_ESCAPE_REQ_Temp as the
    /// function the notice is given.
    /// </summary>
    void EscapeMarry()
    {
        PanelNotice.SetActive(true);
        PanelNotice.GetComponent<NoticeDlg>().TempPanel = gameObject;
        PanelNotice.SendMessage("SetFunctionName", "MG_ESCAPE_REQ_Temp");
        NoticeText.text = UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_458];
    }

    /// <summary>
    /// Sends the escape request; the outcome arrives in MSG_MG_ESCAPE_ACK.
    /// </summary>
    void MG_ESCAPE_REQ_Temp()
    {
        Singleton<ClientSocket>.instance.SendMessage(3000, Protocol.MG_ESCAPE_REQ);
    }

    /// <summary>
    /// Waits two seconds of scaled game time before loading the community hall, so the success
    /// prompt can be seen first.
    /// </summary>
    IEnumerator GoToCommunity()
    {
        yield return new WaitForSeconds(2f);
        ModelLocator.getInstance.PreState = State.StateMarry;
        ModelLocator.getInstance.CurState = State.StateCommunityHall;
        ModelLocator.getInstance.LoadName = "StateCommunityHall";
        StartCoroutine(Preload.PreloadScene());

    }

    /// <summary>
    /// On success it shows the prompt and starts the delayed move to the hall; codes 1 and 2 only
    /// show prompts.
    /// </summary>
    void MSG_MG_ESCAPE_ACK(Message msg)
    {
        msg.Clear();
        int nErrCode = 0;
        msg.Pop(ref nErrCode);
        if (nErrCode == 0)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_MG_ESCAPE_ACK_TIP], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
            StartCoroutine(GoToCommunity());
        }
        else if (nErrCode == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_460], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (nErrCode == 2)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_461], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Asks whether the couple already has a room; the reply, MSG_MG_CHECK_ROOM_ACK, sets
    /// MarryKind.
    /// </summary>
    void MG_CHECK_ROOM_REQ()
    {
        Singleton<ClientSocket>.instance.SendMessage(3000, Protocol.MG_CHECK_ROOM_REQ);
    }

    /// <summary>
    /// The fields after wRtn depend on its value: 0 carries a room number, 1 carries planet,
    /// channel and room, and 2 carries nothing. Any other value leaves MarryKind and both buttons
    /// unchanged.
    /// </summary>
    void MSG_MG_CHECK_ROOM_ACK(Message msg)
    {
        msg.Clear();
        int wRtn = 0;
        byte byRoomNo = 0;
        ushort wPlanetID = 0;
        ushort wChannelID = 0;
        msg.Pop(ref wRtn);
        if (wRtn == 0)
        {
            msg.Pop(ref byRoomNo);
            MarryKind = 1;
            m_byRoomNo = byRoomNo;
            EnterBtn.SetActive(true);
            StartBtn.SetActive(false);
        }
        else if (wRtn == 1)
        {
            msg.Pop(ref wPlanetID).Pop(ref wChannelID).Pop(ref byRoomNo);
            MarryKind = 2;
            m_wPlanetID = wPlanetID;
            m_wChannelID = wChannelID;
            m_byRoomNo = byRoomNo;
            EnterBtn.SetActive(true);
            StartBtn.SetActive(false);
        }
        else if (wRtn == 2)
        {
            MarryKind = 0;
            EnterBtn.SetActive(false);
            StartBtn.SetActive(true);
        }
    }

    /// <summary>
    /// Builds player 1, the local user, from UserMgr's avatar parts and starts loading its motion.
    /// avatarMotion overrides the gendered idle clip when it is not empty.
    /// </summary>
    void SetPlayerInfo(string avatarMotion)
    {
        PlayerField player = new PlayerField();
        player.PlayerName = UserMgr.getInstance.UserName;
        // Copies 20 part slots; PlayerField.parts must hold at least that many entries.
        for (int i = 0; i < 20; i++)
        {          
            player.parts[i] = UserMgr.getInstance.GetAvatar(i);
        }

        // Without a whole coat and with no pants, the pants fall back to m_ndefaultPants, which
        // holds whatever the later of MSG_CHARINFO_ACK and MSG_XG_USERDETAIL_ACK stored.
        if (!UserMgr.getInstance.IsWholeCoat(UserMgr.getInstance.GetAvatar(AvatarPart.Coat)) && UserMgr.getInstance.GetAvatar(AvatarPart.Pants) == EquipNum.None)
        {
            player.parts[AvatarPart.Pants] = m_ndefaultPants;
        }
        if (UserMgr.getInstance.GetAvatar(AvatarPart.Pants) == EquipNum.None && !UserMgr.getInstance.IsWholeCoat(UserMgr.getInstance.GetAvatar(AvatarPart.Coat)))
        {
            player.parts[AvatarPart.Pants] = m_ndefaultPants;
        }
        // GameObject.SendMessage calls its receivers immediately, so the sex and VIP level are in
        // place before Create builds the model.
        playerControl1.SendMessage("SetSex", UserMgr.getInstance.Gender);
        playerControl1.SendMessage("SetVIPNewLevel", UserMgr.getInstance.nVIPNew);
        playerControl1.SendMessage("Create", player);

        // Male users default to man_daiji and everyone else to woman_daiji. The default is used
        // only when the caller passes an empty motion.
        string motion = UserMgr.getInstance.Gender == (int)Gender.Male ? "man_daiji" : "woman_daiji";
        motion = string.IsNullOrEmpty(avatarMotion) ? motion : avatarMotion;
        SetPlayerMotion(1, UserMgr.getInstance.Gender, motion);
        // The created model is found by the same name used for PlayerName, so that name must stay
        // unique in the scene.
        if (avtShow1 != null)
        {
            avtShow1.avatar = GameObject.Find(UserMgr.getInstance.UserName);
        }
    }

    /// <summary>
    /// Reads the local user's full character record into UserMgr. It replaces the stored avatar
    /// parts with the reply's base parts, adjusted by its item list, and the couple fields are set
    /// only when the user has a partner.
    /// </summary>
    void MSG_CHARINFO_ACK(Message msg)
    {
        #region
        msg.Clear();
        bool bCoat = false;
        int err = 0;
        int nUserIndex = 0;
        string strPicURL = string.Empty;
        string strHeadTime = string.Empty;
        string strNick = string.Empty;
        byte nGender = 0;
        ushort nLevel = 0;
        int nCurrEXP = 0;
        int nGCash = 0;
        int nMCash = 0;
        int nPCash = 0;
        int nSums = 0;
        byte nDouble = 0;
        byte nRight = 0;
        ushort wLevelUpLimit = 0;
        ushort wVIPExp = 0;
        int nHair = 0;
        int nFace = 0;
        int nCoat = 0;
        int nPants = 0;
        int nWeapon = 0;
        int nPartsNum = 0;
        int nItemCode = 0;
        int nItemEft = 0;
        byte byCoupleFlag = 0;
        // These couple defaults never reach UserMgr on their own; each is stored only after being
        // popped from the reply.
        byte nCoupleState = 2;
        string strCoupleNick = "Mimi";
        int nCoupleValue = 200;
        byte nRingLevel = 3;
        byte byRoomCost = 0;
        ushort wCoupleRank = 1;
        byte byCoupleFreeState = 0;
        byte bySafeType = 0;
        byte byHaveRingCount = 0;
        int dwDJItemcode = 0;
        byte byCharmLevel = 0;
        ushort wPlanetID = 0;
        ushort wChannelID = 0;

        msg.Pop(ref err);
        if (err == 0)
        {
            // Many of these fields are popped only to advance through the record; only the subset
            // assigned below is kept.
            msg.Pop(ref nUserIndex).Pop(ref strPicURL).Pop(ref strHeadTime).Pop(ref strNick).Pop(ref nGender).Pop(ref nLevel).Pop(ref nCurrEXP).Pop(ref nGCash).Pop(ref nMCash).Pop(ref nPCash).Pop(ref nSums).Pop(ref nDouble).Pop(ref nRight).Pop(ref wLevelUpLimit).Pop(ref wVIPExp).Pop(ref nHair).Pop(ref nFace).Pop(ref nCoat).Pop(ref nPants).Pop(ref nWeapon).Pop(ref nPartsNum);
            UserMgr.getInstance.UserIndex = nUserIndex;
            UserMgr.getInstance.StrHeadTime = strHeadTime;
            UserMgr.getInstance.UserName = strNick;
            UserMgr.getInstance.GCash = nGCash;
            UserMgr.getInstance.MCash = nMCash;
            UserMgr.getInstance.Gender = nGender;

            UserMgr.getInstance.SetAvatar(AvatarPart.Hair, nHair);
            UserMgr.getInstance.SetAvatar(AvatarPart.Face, nFace);
            UserMgr.getInstance.SetAvatar(AvatarPart.Coat, nCoat);
            UserMgr.getInstance.SetAvatar(AvatarPart.Pants, nPants);
            UserMgr.getInstance.SetAvatar(AvatarPart.Weapon, nWeapon);

            // The head icon goes into the same slot Start used for the player's own face.
            if (UserMgr.getInstance.Gender == (int)Gender.Female)
            {
                iconSpriteInit.checkAndDownImage(strHeadTime, nUserIndex, coupuPicIcon);   // 自己的头像放在自己的位置，与开始界面一致
            }
            else
            {
                iconSpriteInit.checkAndDownImage(strHeadTime, nUserIndex, picIcon);
            }
            // The base pants and coat are kept so the whole-coat handling below, and
            // SetPlayerInfo, can restore them.
            m_ndefaultPants = nPants;
            m_ndefaultCoats = nCoat;

            // Each item arrives as a code and an effect pair. The part type is the item's
            // smallType modulo AvatarPart.MaxPerPart, so several small types can map to one slot.
            for (int i = 0; i < nPartsNum; i++)
            {
                msg.Pop(ref nItemCode).Pop(ref nItemEft);
                int nPartType = Singleton<ItemInformationManager>.instance[nItemCode].smallType % AvatarPart.MaxPerPart;
                // Once a whole coat has been applied, any later pants items are skipped so they
                // cannot undo it.
                if (bCoat && nPartType == AvatarPart.Pants)
                {
                    continue;
                }

                UserMgr.getInstance.SetAvatar(nPartType, nItemCode);
                UserMgr.getInstance.SetAvatarEft(nPartType, nItemEft);
                // A whole coat clears the pants and their effect and sets bCoat, so later pants
                // items are skipped.
                if (nPartType == AvatarPart.Coat && UserMgr.getInstance.IsWholeCoat(nItemCode))
                {
                    UserMgr.getInstance.SetAvatar(AvatarPart.Pants, EquipNum.None);
                    UserMgr.getInstance.SetAvatarEft(AvatarPart.Pants, EquipNum.None);
                    bCoat = true;
                }
                else if (nPartType == AvatarPart.Pants && UserMgr.getInstance.IsWholeCoat(UserMgr.getInstance.GetAvatar(AvatarPart.Coat)))
                {
                    UserMgr.getInstance.SetAvatar(AvatarPart.Coat, m_ndefaultCoats);
                }
                else if (nPartType == AvatarPart.Coat && UserMgr.getInstance.IsWholeCoat(UserMgr.getInstance.GetAvatar(AvatarPart.Coat)))
                {
                    UserMgr.getInstance.SetAvatar(AvatarPart.Pants, m_ndefaultPants);
                }
            }
            msg.Pop(ref byCoupleFlag);
            nCoupleState = byCoupleFlag;     // 情侣标志即情侣状态，没有情侣时不读情侣数据
            UserMgr.getInstance.byCoupleState = nCoupleState;
            if (nCoupleState > 0)
            {
                msg.Pop(ref strCoupleNick).Pop(ref nCoupleValue).Pop(ref nRingLevel).Pop(ref wCoupleRank).Pop(ref byRoomCost).Pop(ref byCoupleFreeState);
                UserMgr.getInstance.strCoupleNick = strCoupleNick;
                UserMgr.getInstance.nCoupleValue = nCoupleValue;
                UserMgr.getInstance.nRingLevel = nRingLevel;
                UserMgr.getInstance.wCoupleRank = wCoupleRank;
                UserMgr.getInstance.byRoomCost = byRoomCost;
                UserMgr.getInstance.byCoupleFreeState = byCoupleFreeState;
            }
            
            // Safe type and ring count are popped so that reading reaches dwDJItemcode, charm
            // level, planet and channel, which are stored.
            msg.Pop(ref bySafeType);

            msg.Pop(ref byHaveRingCount);

            msg.Pop(ref dwDJItemcode);

            msg.Pop(ref byCharmLevel);
            msg.Pop(ref wPlanetID);
            msg.Pop(ref wChannelID);

            UserMgr.getInstance.dwDJItemcode = dwDJItemcode;
            UserMgr.getInstance._byCharmLevel = byCharmLevel;
            UserMgr.getInstance.wPlanetID = wPlanetID;
            UserMgr.getInstance.wChannelID = wChannelID;
        }
        #endregion
    }

    /// <summary>
    /// Reads another user's detail record into user without touching the local user's own money,
    /// level or index. For couple state 2, it then chooses the paired motion, builds both avatars
    /// and places them.
    /// </summary>
    void MSG_XG_USERDETAIL_ACK(Message msg)
    {
        #region
        msg.Clear();
        bool bCoat = false;
        int err = 0;
        int nUserIndex = 0;
        string strHeadTime = string.Empty;
        string strNick = string.Empty;
        byte nGender = 0;
        ushort nLevel = 0;
        int nCurEXP = 0;
        int nGCash = 0;
        int nMCash = 0;
        int nSums = 0;
        int nPCash = 0;
        int nCurdays = 0;
        int nFriendID = 0;
        int nFriendState = 0;
        int nhair = 0;
        int nFace = 0;
        int nCoat = 0;
        int nPants = 0;
        int nWeapon = 0;
        int nPartNum = 0;
        int nItemCode = 0;
        int nItemEft = 0;
        byte nCoupleState = 0;
        string strCoupleNick = string.Empty;
        int nCoupleValue = 0;
        byte nRingLevel = 0;
        ushort wCoupleRank = 0;
        string strPicURL = string.Empty;
        string strCouplePicURL = string.Empty;
        string strCoupleMotto = string.Empty;
        string strGuildName = string.Empty;
        string strSignature = string.Empty;
        ushort wLover_Item = 0;
        ushort wWedding_Item = 0;
        byte nVIP = 0;
        byte byCharmLevel = 0;
        int dwDJItemcode = 0;
        byte byPlatformVIP = 0;
        ushort wLevelUpLimit = 0;
        ushort wVIPExp = 0;
        ushort wLevel = 0;
        int nSum7106 = 0;
        int nSum7010 = 0;
        byte byFriendState = 0;
        byte byUserState = 0;
        byte byItemNum = 0;
        int dwDiamondVip = 0;

        msg.Pop(ref err);
        if (err == 0)
        {
            // A fresh User is built on every successful reply, so avatar data from an earlier
            // reply never carries over into this one.
            user = new StateRoom.User();
            user.defaultavatar = new int[20];
            user.defaultavatarEft = new int[20];
            // The pop order here differs from MSG_CHARINFO_ACK, with the ring level and couple
            // value coming after the signature and counters, and it must follow this reply's own
            // layout.
            msg.Pop(ref nUserIndex).Pop(ref strHeadTime).Pop(ref strNick).Pop(ref nVIP).Pop(ref byPlatformVIP).Pop(ref byCharmLevel).Pop(ref dwDJItemcode).Pop(ref strPicURL).Pop(ref strCouplePicURL).Pop(ref strCoupleMotto).Pop(ref strGuildName).Pop(ref strSignature).Pop(ref nGender).Pop(ref nLevel).Pop(ref nCurEXP).Pop(ref nGCash).Pop(ref nMCash).Pop(ref nSums).Pop(ref nPCash).Pop(ref nCurdays).Pop(ref nFriendID).Pop(ref nFriendState).Pop(ref nCoupleState).Pop(ref strCoupleNick).Pop(ref wCoupleRank).Pop(ref wLover_Item).Pop(ref wWedding_Item).Pop(ref wLevelUpLimit).Pop(ref wVIPExp).Pop(ref wLevel).Pop(ref nSum7106).Pop(ref nSum7010).Pop(ref nRingLevel).Pop(ref nCoupleValue).Pop(ref nhair).Pop(ref nFace).Pop(ref nCoat).Pop(ref nPants).Pop(ref nWeapon).Pop(ref nPartNum);
            // The other user's base pants and coat are recorded in the same fields as the user's
            // own, so SetPlayerInfo called below falls back to these values.
            m_ndefaultPants = nPants;
            m_ndefaultCoats = nCoat;
            UserMgr.getInstance.strCoupleHeadTime = strHeadTime;     // 伴侣的详情不覆盖自己的金钱、经验、等级和编号
            // This mirrors the placement in MSG_CHARINFO_ACK: a female user's partner goes in
            // picIcon, and otherwise the partner goes in coupuPicIcon.
            if (UserMgr.getInstance.Gender == (int)Gender.Female)
            {
                iconSpriteInit.checkAndDownImage(strHeadTime, nUserIndex, picIcon);
            }
            else
            {
                iconSpriteInit.checkAndDownImage(strHeadTime, nUserIndex, coupuPicIcon);
            }

            user.userIndex = nUserIndex;
            user.strHeadTime = strHeadTime;
            user.strNick = strNick;
            user.byVIP = nVIP;
            user.bySex = nGender;
            user.byPlatformVIP = byPlatformVIP;
            user.defaultavatar[AvatarPart.Face] = nFace;
            user.defaultavatar[AvatarPart.Hair] = nhair;
            user.defaultavatar[AvatarPart.Coat] = nCoat;
            user.defaultavatar[AvatarPart.Pants] = nPants;
            user.defaultavatar[AvatarPart.Weapon] = nWeapon;
            // The level label is refreshed only when the record belongs to the user or to the
            // user's partner, and it uses the user's own couple value from UserMgr.
            if (UserMgr.getInstance.UserName == strNick || UserMgr.getInstance.UserName == strCoupleNick)
            {
                for (int i = 0; i < nCoupleLevelTab.Length; i++)
                {
                    if (UserMgr.getInstance.nCoupleValue < nCoupleLevelTab[i])
                    {
                        RankCouple.text = "Lv." + i;
                        break;
                    }
                }
            }
            // This applies the same whole-coat rules as MSG_CHARINFO_ACK, but writes into
            // user.defaultavatar instead of UserMgr.
            for (int i = 0; i < nPartNum; i++)
            {
                msg.Pop(ref nItemCode).Pop(ref nItemEft);
                int nPartType = Singleton<ItemInformationManager>.instance[nItemCode].smallType % AvatarPart.MaxPerPart;
                if (bCoat && nPartType == AvatarPart.Pants)
                {
                    continue;
                }
                user.defaultavatar[nPartType] = nItemCode;
                user.defaultavatarEft[nPartType] = nItemEft;
                if (nPartType == AvatarPart.Coat && UserMgr.getInstance.IsWholeCoat(nItemCode))
                {
                    user.defaultavatar[AvatarPart.Pants] = EquipNum.None;
                    user.defaultavatarEft[AvatarPart.Pants] = EquipNum.None;
                    bCoat = true;
                }
                else if (nPartType == AvatarPart.Pants && UserMgr.getInstance.IsWholeCoat(user.defaultavatar[AvatarPart.Coat]))
                {
                    user.defaultavatar[AvatarPart.Coat] = m_ndefaultCoats;
                }
                else if (nPartType == AvatarPart.Coat && UserMgr.getInstance.IsWholeCoat(user.defaultavatar[AvatarPart.Coat]))
                {
                    user.defaultavatar[AvatarPart.Pants] = m_ndefaultPants;
                }
            }

            // These trailing fields are read after the item list, so the list must be read in full
            // first.
            msg.Pop(ref byFriendState).Pop(ref byUserState).Pop(ref byItemNum).Pop(ref dwDiamondVip);
            user.diamondvip = dwDiamondVip;
            user.isFriend = byFriendState;

            // Avatars are built only when the local user is in couple state 2; in any other state
            // the record is stored and nothing is drawn.
            if (UserMgr.getInstance.byCoupleState == 2)
            {
                avtInfo = Singleton<AvatarInformationManager>.instance.DoubleMotionAvatar(UserMgr.getInstance.GetAvatarPart());

                AvatarInformationManager.AvatarInformation partnerInfo = Singleton<AvatarInformationManager>.instance.DoubleMotionAvatar(user.defaultavatar);

                if (partnerInfo != null)
                {
                    // A lower priority number wins: with the user's item at priority 5 and the
                    // partner's at 2, the partner's item is chosen. The partner's item is also
                    // chosen when the user has none.
                    if (avtInfo == null || partnerInfo.priority < avtInfo.priority)
                    {
                        avtInfo = partnerInfo;
                    }
                }

                // An item lacking either gendered motion makes each player use its own motion
                // lookup. Otherwise both take the matching gendered full name from the shared
                // item.
                if (avtInfo != null && (string.IsNullOrEmpty(avtInfo.femaleMotion) || string.IsNullOrEmpty(avtInfo.maleMotion)))
                {
                    AvatarInformationManager.AvatarInformation info = Singleton<AvatarInformationManager>.instance.MotionAvatar(UserMgr.getInstance.GetAvatarPart());
                    SetPlayerInfo(info != null && info.isDoubleMotion ? info.motionFullName : string.Empty);
                    info = Singleton<AvatarInformationManager>.instance.MotionAvatar(user.defaultavatar);
                    CreatePlayer(info != null && info.isDoubleMotion ? info.motionFullName : string.Empty);
                }
                else
                {
                    SetPlayerInfo(avtInfo != null ? 
                            ((UserMgr.getInstance.Gender == (int)Gender.Female) ? avtInfo.femaleFullMotionName : avtInfo.maleFullMotionName) : string.Empty);
                    CreatePlayer( avtInfo != null ? 
                            ((user.bySex == (int)Gender.Female) ? avtInfo.femaleFullMotionName : avtInfo.maleFullMotionName) : string.Empty);
                }

                #region
                if (avtInfo != null)
                {
                    // A zero item offset falls back to a fixed 0.07. Any other offset is scaled by
                    // player1's world x scale, so an offset of 0.1 at scale 0.5 gives 0.05.
                    float offset = (avtInfo.offset == 0) ? 0.07f : avtInfo.offset * player1.transform.lossyScale.x;
                    // Both players start at the same local spot, and whoever wears the item is
                    // pushed right in world space by twice the offset.
                    if (new List<int>(UserMgr.getInstance.GetAvatarPart()).Contains(avtInfo.itemCode))
                    {
                        player1.transform.localPosition = new Vector3(-48f, -155f, -100f);
                        player2.transform.localPosition = new Vector3(-48f, -155f, -100f);

                        player1.transform.position += new Vector3(offset * 2, 0f);
                    }
                    else
                    {
                        player1.transform.localPosition = new Vector3(-48f, -155f, -100f);
                        player2.transform.localPosition = new Vector3(-48f, -155f, -100f);

                        player2.transform.position += new Vector3(offset * 2, 0f);
                    }
                }
                else if (playerControl1.GetComponent<PlayerControl>().GetSex() != playerControl2.GetComponent<PlayerControl>().GetSex())
                {
                    if (playerControl1.GetComponent<PlayerControl>().GetSex() == (byte)Sex.WOMAN)
                    {
                        player2.transform.localPosition = new Vector3(-2.56f, -155f, -100f);
                        player1.transform.localPosition = new Vector3(4.57f, -148f, -100f);
                    }
                    else
                    {
                        player2.transform.localPosition = new Vector3(4.57f, -148f, -100f);
                        player1.transform.localPosition = new Vector3(-2.56f, -155f, -100f);
                    }
                }
                else
                {
                    player1.transform.localPosition = new Vector3(-2.56f, -148f, -100f);
                    player2.transform.localPosition = new Vector3(4.57f, -148f, -100f);
                }
                #endregion
            }
        }

        else if (err == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_272], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        // The waiting panel is hidden whatever the error code.
        PanelWaiting.SetActive(false);
        #endregion
    }

    /// <summary>
    /// Builds player 2 from the partner's parts and effects. It needs user to have been filled by
    /// MSG_XG_USERDETAIL_ACK first.
    /// </summary>
    void CreatePlayer(string avatarMotion)
    {
        PlayerField player = new PlayerField();
        // The "back" suffix keeps the partner model's name distinct from the user's, and the Find
        // below relies on the same string.
        player.PlayerName = user.strNick + "back";
        for (int i = 0; i < 20; i++)
        {
            player.parts[i] = user.defaultavatar[i];
            player.partsEft[i] = user.defaultavatarEft[i];
        }
        if (!UserMgr.getInstance.IsWholeCoat(user.defaultavatar[AvatarPart.Coat]) && user.defaultavatar[AvatarPart.Pants] == EquipNum.None)
        {
            player.parts[AvatarPart.Pants] = m_ndefaultPants;
        }
        if (user.defaultavatar[AvatarPart.Pants] == EquipNum.None && !UserMgr.getInstance.IsWholeCoat(user.defaultavatar[AvatarPart.Coat]))
        {
            player.parts[AvatarPart.Pants] = m_ndefaultPants;
        }
        playerControl2.SendMessage("SetSex", user.bySex);
        // The VIP level is computed from the partner's diamond VIP value through VIPNewManager,
        // not taken from UserMgr.
        playerControl2.SendMessage("SetVIPNewLevel", Singleton<VIPNewManager>.instance.GetVIPLevle(user.diamondvip));
        playerControl2.SendMessage("Create", player);

        string motion = user.bySex == (int)Gender.Male ? "man_daiji" : "woman_daiji";
        motion = string.IsNullOrEmpty(avatarMotion) ? motion : avatarMotion;
        SetPlayerMotion(2, user.bySex, motion );
        if (avtShow2 != null)
        {
            avtShow2.avatar = GameObject.Find(user.strNick + "back");
        }
    }

    /// <summary>
    /// 加载对应人物动作资源
    /// </summary>
    /// <param name="idx">人物的编号, 1,2</param>
    /// <param name="sex">0表示女性，1表示男性</param>
    /// <param name="motion">当前动作名</param>
    void SetPlayerMotion(int idx, byte sex, string motion)
    {
        // The motion name is handed to MotionMgr and a coroutine then feeds nine clips to the
        // chosen controller. An idx other than 1 or 2 loads the resources but starts no coroutine.
        if (sex == (int)Gender.Male)
        {
            MotionMgr.getInstance.LoadInfoMaleMotionFromResources(this, motion);
            if (idx == 1)
            {
                StartCoroutine(LoadPlayerMotion(playerControl1, Gender.Male, 9));
            }
            else if (idx == 2)
            {
                StartCoroutine(LoadPlayerMotion(playerControl2, Gender.Male, 9));
            }
        }
        else
        {
            MotionMgr.getInstance.LoadInfoFemaleMotionFromResources(this, motion);
            if (idx == 1)
            {
                StartCoroutine(LoadPlayerMotion(playerControl1, Gender.Female, 9));
            }
            else if (idx == 2)
            {
                StartCoroutine(LoadPlayerMotion(playerControl2, Gender.Female, 9));
            }
        }
    }

    /// <summary>
    /// Delivers clips in index order and waits a frame at a time for each one. A clip that never
    /// becomes available holds back every later index.
    /// </summary>
    IEnumerator LoadPlayerMotion(GameObject playerController, Gender gender, int count)
    {
        for (int i = 0; i < count; ++i)
        {
            AnimationClip clip = gender == Gender.Female ?
                MotionMgr.getInstance.GetFemaleMotion(i) : MotionMgr.getInstance.GetMaleMotion(i);
            while (clip == null)
            {
                yield return 1;
                clip = gender == Gender.Female ?
                    MotionMgr.getInstance.GetFemaleMotion(i) : MotionMgr.getInstance.GetMaleMotion(i);
            }

            playerController.SendMessage("LoadPlayerOneMotion", clip);
        }
    }

    /// <summary>
    /// Requests a couple room named after the user with a localized suffix, and records room type 1
    /// in ModelLocator.
    /// </summary>
    void PayMarryFree_Temp()
    {
        Singleton<ClientSocket>.instance.SendMessage(700, Protocol.MG_COUPLEROOMCREATE_REQ, UserMgr.getInstance.UserName + UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_PAY_MARRY_FREE_TIP], string.Empty, 1);
        ModelLocator.getInstance.byRoomType = 1;
    }

    /// <summary>
    /// Acts on MarryKind from the room check: create a room, enter the known room, or switch
    /// channel first and enter after MSG_GW_CHANNELSEL_ACK.
    /// </summary>
    void ParaseMarryRoom()
    {
        if (MarryKind == 0)
        {
            // When byRoomCost is 1, creating the room waits for the notice's confirmation; free
            // states 1 and 3 show the wedding cost from GlobalManager.
            if (UserMgr.getInstance.byRoomCost == 1)
            {
                PanelNotice.SetActive(true);
                PanelNotice.GetComponent<NoticeDlg>().TempPanel = gameObject;
                PanelNotice.SendMessage("SetFunctionName", "PayMarryFree_Temp");
                if (UserMgr.getInstance.byCoupleFreeState == 1 || UserMgr.getInstance.byCoupleFreeState == 3)
                {
                    NoticeText.text = String.Format(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_PARASE_MARRY_ROOM_TIP], Singleton<GlobalManager>.instance.wedding_cost);
                }
                else
                {
                    NoticeText.text = UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_PARASE_MARRY_ROOM_TIP_1];
                }
            }
            else
            {
                PayMarryFree_Temp();
            }
        }
        else if (MarryKind == 1)
        {
            PanelWaiting.SetActive(true);
            Singleton<ClientSocket>.instance.SendMessage(SocketHeadInfo.CliGame_MessagePack, Protocol.CG_GOTO_MARRYROOM_REQ, m_byRoomNo, string.Empty);
        }
        else if (MarryKind == 2)
        {
            Singleton<ClientSocket>.instance.SendMessage(700, Protocol.MG_COUPLEROOM_INFO_REQ);
            Singleton<ClientSocket>.instance.SendMessage(SocketHeadInfo.CliGameWorld_MessagePack, Protocol.GW_CHANNELSEL_REQ, m_wPlanetID, m_wChannelID);
        }
    }

    /// <summary>
    /// Handles the room-create reply. Success loads StateRoom as the room's creator; error 4
    /// redirects to the couple's existing room elsewhere; the other codes show prompts. Error 1 has
    /// no branch and does nothing.
    /// </summary>
    void MSG_ROOMCREATEOK_ACK(Message msg)
    {
        msg.Clear();
        int err = 0;
        byte byRoomNo = 0;
        byte byCreateFlag = 0;
        int dwDJItemcode = 0;
        string strRoom = string.Empty;
        byte byNickFlg = 0;
        ushort wPlanetID = 0;
        ushort wChannelID = 0;
        byte byRoomType = 0;

        msg.Pop(ref err);
        if (err == 0)           // 表示成功
        {
            // The room type is popped to keep the order but is not stored; the room name and
            // number go to UserMgr and ModelLocator.
            msg.Pop(ref byRoomNo).Pop(ref byCreateFlag).Pop(ref strRoom).Pop(ref dwDJItemcode).Pop(ref byNickFlg).Pop(ref byRoomType);
            UserMgr.getInstance.strRoomName = strRoom;
            UserMgr.getInstance.strRoomNum = byRoomNo.ToString();
            ModelLocator.getInstance.MyCreateRoom = true;
            ModelLocator.getInstance.MyRoomName = strRoom;
            UserMgr.getInstance.dwDJItemcode = dwDJItemcode;
            ModelLocator.getInstance.PreState = State.StateMarry;
            ModelLocator.getInstance.CurState = State.StateRoom;
            ModelLocator.getInstance.LoadName = "StateRoom";
            StartCoroutine(Preload.PreloadScene());
        }
        else if (err == 2)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_ROOMCREATEOK_ACK_TIP1], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 3)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_ROOMCREATEOK_ACK_TIP2], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 4)
        {
            // Error 4 carries the existing room's address. It follows the same path as MarryKind
            // 2, and m_byRoomNo is stored for the entry request sent after the channel switch.
            byte byCoupleRoomNo = 0;
            msg.Pop(ref wPlanetID).Pop(ref wChannelID).Pop(ref byCoupleRoomNo);
            m_byRoomNo = byCoupleRoomNo;
            Singleton<ClientSocket>.instance.SendMessage(700, Protocol.MG_COUPLEROOM_INFO_REQ);           // 发包给游戏，请求夫妻房信息
            Singleton<ClientSocket>.instance.SendMessage(SocketHeadInfo.CliGameWorld_MessagePack, Protocol.GW_CHANNELSEL_REQ, wPlanetID, wChannelID);
        }
        else if (err == 5)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_ROOMCREATEOK_ACK_TIP3], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 6)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_ROOMCREATEOK_ACK_TIP4], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Handles the reply to entering an existing room. Success loads StateRoom as a guest; the
    /// other codes show prompts.
    /// </summary>
    void MSG_INTO_BEFORE_ACK(Message msg)
    {
        msg.Clear();
        int err = 0;

        msg.Pop(ref err);

        // The waiting panel is hidden before any branch, so it also closes on codes that have no
        // prompt.
        PanelWaiting.SetActive(false);
        if (err == 0)
        {
            // MyCreateRoom is cleared so StateRoom sees the user as a guest, and
            // ClientSocket.still is set before the scene load begins.
            ModelLocator.getInstance.MyCreateRoom = false;
            Singleton<ClientSocket>.instance.still = true;
            ModelLocator.getInstance.PreState = State.StateMarry;
            ModelLocator.getInstance.CurState = State.StateRoom;
            ModelLocator.getInstance.LoadName = "StateRoom";
            StartCoroutine(Preload.PreloadScene());
        }
        else if (err == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_156], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 2)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_157], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 3)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_158], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 4)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_159], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 5)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_160], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 6)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_INTO_BEFORE_ACK_TIP], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Handles the channel-switch reply; on success it continues room entry on the new channel.
    /// </summary>
    void MSG_GW_CHANNELSEL_ACK(Message msg)
    {
        msg.Clear();
        int err = 0;

        msg.Pop(ref err);

        PanelWaiting.SetActive(false);
        if (err == 0)
        {
            // m_byRoomNo was stored earlier, either by the room check or by error 4 of the
            // room-create reply.
            Singleton<ClientSocket>.instance.SendMessage(SocketHeadInfo.CliGame_MessagePack, Protocol.CG_GOTO_MARRYROOM_REQ, m_byRoomNo, string.Empty);
        }
        else if (err == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_170], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 2)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_171], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 3)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_172], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 4)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_173], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 5)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_174], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (err == 6)
        {
            // This prompt is parented under this object's grandparent instead of the notice
            // panel's parent.
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_MARRY_GW_CHANNELSEL_ACK_TIP], new Vector3(0f, 90f, -250f), transform.parent.parent.gameObject);
        }
    }

    /// <summary>
    /// Copies UserMgr.TargetName into the proposal input, for MG_MRGAPP_REQ to send.
    /// </summary>
    void SelectMarryName()
    {
        SelectName.text = UserMgr.getInstance.TargetName;
    }

    #region NoticeDlg


    /// <summary>
    /// Waits 0.2 seconds of scaled time, then points NoticeDlg.instance at this scene's dialog
    /// again.
    /// </summary>
    IEnumerator NoticeDlgInstanceReset()
    {
        yield return new WaitForSeconds(0.2f);
        NoticeDlgInstance();
    }

    /// <summary>
    /// Sets the static NoticeDlg.instance to the NoticeDlg component on PanelNotice; this throws if
    /// PanelNotice is not assigned.
    /// </summary>
    private void NoticeDlgInstance()
    {
        NoticeDlg.instance = PanelNotice.GetComponent<NoticeDlg>();
    }
    #endregion
}
