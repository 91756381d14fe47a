/*
 * Builds and animates one dancer, or a couple side by side, from the server's player-detail reply.
 * MSG_XG_USERDETAIL_ACK parses a reply into user, or into user2 while UserMgr.byUserCoupleState is
 * nonzero. For a couple it first asks the server for the partner by nickname, and builds both
 * dancers only when the partner's reply is parsed. CreatePlayer passes outfit and sex to the
 * PlayerControl objects by SendMessage, starts clip loading through SetPlayerMotion and counts
 * built dancers in playTimes. LateUpdate then chooses motions from CanPlayMotin, PlayDMotion and
 * avtInfo, and keeps the foot effects on the Bip01 Footsteps bones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerInfoTalent : EventBehaviour
{
    /// <summary>
    /// Rebuilt from each reply parsed while byUserCoupleState is 0. CreatePlayer(0), the partner
    /// branch and LateUpdate all read it, so it must be filled before a partner reply arrives.
    /// </summary>
    StateRoom.User user = null;//玩家1
    /// <summary>
    /// Filled only by the partner branch of MSG_XG_USERDETAIL_ACK and read by CreatePlayer(1) and
    /// LateUpdate.
    /// </summary>
    StateRoom.User user2 = null;//玩家2

    string TargetName = string.Empty;

    public GameObject playerControl;
    public GameObject player;
    public GameObject playerControl2;
    public GameObject player2;
    public GameObject PanelWaiting;
    /// <summary>
    /// Start at 255 and are overwritten from the tail of player one's reply. The partner's values
    /// are read into locals and dropped.
    /// </summary>
    ushort wPlanetID = 255;
    ushort wChannelID = 255;
    /// <summary>
    /// Components on player and player2. CreatePlayer sets their avatar field to the built dancer,
    /// and LateUpdate looks up outfit parts under that avatar.
    /// </summary>
    UIAvatarShow avtShow;
    UIAvatarShow avtShow2;
    /// <summary>
    /// PlayDMotion turns on when playTimes reaches exactly 2 and enables the paired poses in
    /// LateUpdate. CanPlayMotin turns on after any dancer is built.
    /// </summary>
    bool PlayDMotion = false;
    bool CanPlayMotin = false;
    /// <summary>
    /// Counts dancers built by CreatePlayer and is only ever incremented.
    /// </summary>
    byte playTimes = 0;
    /// <summary>
    /// Default pants and coat codes from the most recently parsed reply, either player's, and -1
    /// before any reply. They refill slots emptied by the whole-coat rules.
    /// </summary>
    int m_ndefaultPants = -1;
    int m_ndefaultCoats = -1;

    /// <summary>
    /// Foot effect following player one. It is created by OnFootEffectLoadFinish and destroyed on a
    /// new player-one reply, on disable or on destroy.
    /// </summary>
    private GameObject FootEffect = null;

    /// <summary>
    /// Foot effect following player two, with the same lifetime through
    /// OnFootEffectCoupleLoadFinish.
    /// </summary>
    private GameObject FootEffectCouple = null;

    /// <summary>
    /// Double-motion outfit chosen for the scene. It starts as player one's and is replaced by the
    /// partner's when the partner's has a lower priority value; it is null when neither player has
    /// one.
    /// </summary>
    private AvatarInformationManager.AvatarInformation avtInfo = null;

    /// <summary>
    /// Caches both avatar displays and clears byUserCoupleState, so the first reply after this is
    /// parsed as player one.
    /// </summary>
    void Start()
    {
        avtShow = player.GetComponent<UIAvatarShow>();
        avtShow2 = player2.GetComponent<UIAvatarShow>();
        //暂时取消双人动作
        UserMgr.getInstance.byUserCoupleState = 0;
    }
    void LateUpdate()
    {
        // Nothing plays until CreatePlayer has built a dancer. The first branch handles a lone
        // dancer or a double-motion outfit; the second handles a couple without such an outfit and
        // waits for PlayDMotion.
        if (CanPlayMotin)
        {
            if (player2.transform.childCount == 0 || (avtInfo != null && avtInfo.isDoubleMotion))
            {
                // Random.Range with int bounds excludes the upper bound, so index is 0 to 5. A new
                // index is drawn on every frame this branch runs, and IsPlayingAnim is sent before
                // each crossfade request.
                int index = Random.Range(0, 6);
                playerControl.SendMessage("IsPlayingAnim");
                if (player2.transform.childCount != 0 && avtInfo != null && avtInfo.isDoubleMotion)
                {
                    playerControl2.SendMessage("IsPlayingAnim");
                    // If the chosen outfit lacks either gendered motion name, each dancer uses the
                    // motion of its own outfit from MotionAvatar, or the bare index when that
                    // outfit has no double motion. Example: motion "abc" with index 4 gives
                    // "abc_04".
                    if (string.IsNullOrEmpty(avtInfo.femaleMotion) || string.IsNullOrEmpty(avtInfo.maleMotion))
                    {
                        AvatarInformationManager.AvatarInformation motionInfo = Singleton<AvatarInformationManager>.instance.MotionAvatar(user.defaultavatar);
                        if (motionInfo != null && motionInfo.isDoubleMotion)
                            playerControl.SendMessage("AnimationCrossFade", motionInfo.motion + "_" + index.ToString().PadLeft(2, '0'));
                        else
                            playerControl.SendMessage("AnimationCrossFade", index);
                        motionInfo = Singleton<AvatarInformationManager>.instance.MotionAvatar(user2.defaultavatar);
                        if (motionInfo != null && motionInfo.isDoubleMotion)
                            playerControl2.SendMessage("AnimationCrossFade", motionInfo.motion + "_" + index.ToString().PadLeft(2, '0'));
                        else
                            playerControl2.SendMessage("AnimationCrossFade", index);
                    }
                    else
                    {
                        // With both names present, each dancer gets the female or male name by its
                        // own sex, padded the same way; two dancers of the same sex get the same
                        // name.
                        if (user.bySex == (int)Gender.Female)
                        {
                            string name = avtInfo.femaleMotion + "_" + index.ToString().PadLeft(2, '0');
                            playerControl.SendMessage("AnimationCrossFade", name);
                        }
                        else
                        {
                            string name = avtInfo.maleMotion + "_" + index.ToString().PadLeft(2, '0');
                            playerControl.SendMessage("AnimationCrossFade", name);
                        }
                        if (user2.bySex == (int)Gender.Female)
                        {
                            string name = avtInfo.femaleMotion + "_" + index.ToString().PadLeft(2, '0');
                            playerControl2.SendMessage("AnimationCrossFade", name);
                        }
                        else
                        {
                            string name = avtInfo.maleMotion + "_" + index.ToString().PadLeft(2, '0');
                            playerControl2.SendMessage("AnimationCrossFade", name);
                        }
                        // key is the PlayerPart enum name of the outfit's slot and has to match a
                        // child of each avatar by exactly that name.
                        string key = ((PlayerPart)avtInfo.part).ToString();
                        
                        if (avtShow.avatar != null && avtShow2.avatar != null)
                        {
                            GameObject part1 = avtShow.avatar.transform.Find(key).GetComponent<AvatarPartAnim>().avatarPart;
                            GameObject part2 = avtShow2.avatar.transform.Find(key).GetComponent<AvatarPartAnim>().avatarPart;
                            if (part1 != null && part2 != null)
                            {
                                // The dancer whose default avatar holds the outfit's item keeps
                                // its part. The other dancer's copy, with every child, moves to
                                // the TransparentFX layer, and this is reapplied on each frame.
                                if (new List<int>(user.defaultavatar).Contains(avtInfo.itemCode))
                                {
                                    foreach (Transform trans in part2.GetComponentsInChildren<Transform>())
                                    {
                                        trans.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
                                    }
                                }
                                else
                                {
                                    foreach (Transform trans in part1.GetComponentsInChildren<Transform>())
                                    {
                                        trans.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // player2 has no children here, so only player one gets the bare index.
                    playerControl.SendMessage("AnimationCrossFade", index);
                }
            }
            else if (player2.transform.childCount > 0 && PlayDMotion)
            {
                playerControl.SendMessage("IsPlayingAnim");
                playerControl2.SendMessage("IsPlayingAnim");
                PlayMotion();
                if (player.transform.childCount > 0)
                    if (player.transform.GetChild(0).gameObject.animation.IsPlaying("m_flystay") || player.transform.GetChild(0).gameObject.animation.IsPlaying("w_flystay"))
                        player.transform.GetChild(0).animation.Stop();
                if (player2.transform.childCount > 0)
                    if (player2.transform.GetChild(0).gameObject.animation.IsPlaying("m_flystay") || player2.transform.GetChild(0).gameObject.animation.IsPlaying("w_flystay"))
                        player2.transform.GetChild(0).animation.Stop();
            }
        }

        // GetComponentsInChildren walks the whole hierarchy under player, itself included, on each
        // frame to find the Bip01 Footsteps bone and move FootEffect onto it.
        foreach (Transform trans in player.GetComponentsInChildren<Transform>())
        {
            if (trans.name == "Bip01 Footsteps" && FootEffect != null)
            {
                if (ModelLocator.getInstance.RankType == 0)
                {
                    FootEffect.transform.position = new Vector3(trans.position.x, trans.position.y, trans.position.z);
                }
                else
                {
                    FootEffect.transform.position = new Vector3(trans.position.x, trans.position.y, trans.position.z);
                }

            }
        }

        // Same tracking for the partner's effect under player2.
        foreach (Transform trans in player2.GetComponentsInChildren<Transform>())
        {
            if (trans.name == "Bip01 Footsteps" && FootEffectCouple != null)
            {
                if (ModelLocator.getInstance.RankType == 0)
                {
                    FootEffectCouple.transform.position = new Vector3(trans.position.x, trans.position.y, trans.position.z);
                }
                else
                {
                    FootEffectCouple.transform.position = new Vector3(trans.position.x, trans.position.y, trans.position.z);
                }

            }
        }
    }

    /// <summary>
    /// Load callback for player one's foot effect. It returns early if an instance already exists,
    /// so repeated callbacks do not stack copies. The copy is scaled to 0.7 and tilted -12 degrees
    /// about x, and the root and every child go on the 2D layer.
    /// </summary>
    private void OnFootEffectLoadFinish(GameObject asset, object[] args)
    {
        if (FootEffect != null)
        {
            return;
        }

        FootEffect = (GameObject)Instantiate(asset);
        FootEffect.transform.localScale = Vector3.one * 0.7f;
        FootEffect.transform.localEulerAngles = new Vector3(-12f, 0f, 0f);
        FootEffect.layer = LayerMask.NameToLayer("2D");
        foreach (Transform trans in FootEffect.GetComponentsInChildren<Transform>())
        {
            trans.gameObject.layer = LayerMask.NameToLayer("2D");
        }
    }

    /// <summary>
    /// Same setup as OnFootEffectLoadFinish, writing to FootEffectCouple.
    /// </summary>
    private void OnFootEffectCoupleLoadFinish(GameObject asset, object[] args)
    {
        if (FootEffectCouple != null)
        {
            return;
        }

        FootEffectCouple = (GameObject)Instantiate(asset);
        FootEffectCouple.transform.localScale = Vector3.one * 0.7f;
        FootEffectCouple.transform.localEulerAngles = new Vector3(-12f, 0f, 0f);
        FootEffectCouple.layer = LayerMask.NameToLayer("2D");

        foreach (Transform trans in FootEffectCouple.GetComponentsInChildren<Transform>())
        {
            trans.gameObject.layer = LayerMask.NameToLayer("2D");
        }
    }

    /// <summary>
    /// Resets shared UserMgr and PlayerInformationManagerNew state on teardown. For an active
    /// object Unity runs OnDisable first, which already destroys both effects, so Unity's
    /// destroyed-object comparison makes these checks find null.
    /// </summary>
    public void OnDestroy()
    {
        UserMgr.getInstance.byStatePlayerInfo = 0;
        Singleton<PlayerInformationManagerNew>.instance.playerType = PlayerInformationManagerNew.PlayerType.All;

        if (FootEffect != null)
        {
            DestroyImmediate(FootEffect);
        }
        if (FootEffectCouple != null)
        {
            DestroyImmediate(FootEffectCouple);
        }
        Singleton<AssetManager<GameObject>>.instance.Unload("jiaoxia_yinfu_p3", OnFootEffectLoadFinish);
    }
    /// <summary>
    /// Guarded by PlayDMotion, so the paired poses start only once two dancers have been built.
    /// </summary>
    void PlayMotion()
    {
        if (!PlayDMotion)
            return;
        StartCoroutine(WaitMinute());
    }
    /// <summary>
    /// yield return 1 waits one frame in Unity. A same-sex pair gets an _R pose on player one and,
    /// a frame later, an _L pose on player two. A mixed pair gets a pose chosen by each dancer's
    /// own sex from PlayerControl.GetSex. A sex value matching neither gender leaves both dancers
    /// unchanged.
    /// </summary>
    IEnumerator WaitMinute()
    {
        yield return 1;
        if ((playerControl.GetComponent<PlayerControl>().GetSex() == (int)Gender.Female) && (playerControl2.GetComponent<PlayerControl>().GetSex() == (int)Gender.Female))
        {
            playerControl.SendMessage("AnimationCrossFade", "pose_WW_R");
            yield return 1;
            playerControl2.SendMessage("AnimationCrossFade", "pose_WW_L");
        }
        else if ((playerControl.GetComponent<PlayerControl>().GetSex() == (int)Gender.Male) && (playerControl2.GetComponent<PlayerControl>().GetSex() == (int)Gender.Male))
        {
            playerControl.SendMessage("AnimationCrossFade", "pose_MM_R");
            yield return 1;
            playerControl2.SendMessage("AnimationCrossFade", "pose_MM_L");
        }
        else if ((playerControl.GetComponent<PlayerControl>().GetSex() == (int)Gender.Female) && (playerControl2.GetComponent<PlayerControl>().GetSex() == (int)Gender.Male)
            || (playerControl.GetComponent<PlayerControl>().GetSex() == (int)Gender.Male) && (playerControl2.GetComponent<PlayerControl>().GetSex() == (int)Gender.Female))
        {
            if (playerControl.GetComponent<PlayerControl>().GetSex() == (int)Gender.Female)
            {
                playerControl.SendMessage("AnimationCrossFade", "pose_woman_qing");
            }
            else
            {
                playerControl.SendMessage("AnimationCrossFade", "pose_man_qing");
            }
            if (playerControl2.GetComponent<PlayerControl>().GetSex() == (int)Gender.Female)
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
    /// 接收玩家基本信息
    /// 接受玩家的装备信息
    /// </summary>
    void MSG_XG_USERDETAIL_ACK(Message msg)
    {
        msg.Clear();

        // Local to each call. A whole coat in the equipment list sets it, and later pants entries
        // are then skipped.
        bool hasWholeCoat = false;	//为true的时候为全身装
        int result = 0;
        int nUserIndex = 0;           //index

        int nAvatar = 0;
        int nEffect = 0;
        string strNick = string.Empty;    //昵称
        string PaopaoValidTime = string.Empty;   //冒泡有效时间
        ushort wDari = 0;           //当前爵位
        byte sex = 0;                    //性别
        int gem;
        int recommended;
        int successfullyy;
        int profit;
        int haveprofit;
        int collection;
        int navel;
        byte CoupleNickNameLen;
        ushort shTimes;
        int guild;//公会标识
        int noblesseValue = 0;
        int dancelevel;
        int danceexp;
        byte byCoupleState;//情侣状态
        byte byFunctionOpenState;
        string coupleNick = string.Empty;//情侣昵称
        string strProvince = string.Empty;//省
        string strCity = string.Empty;//市
        string email = string.Empty;
        string strExtra1 = string.Empty;
        string strExtra2 = string.Empty;
        byte byVIP = 0;
        byte byPlatformVip = 0;
        ushort theme = 0;
        ushort wExtra1 = 0;
        ushort wExtra2 = 0;
        ushort wExtra3 = 0;
        ushort wExtra4 = 0;
        int defaultHat = 0;
        int defaultHead = 0;
        int defaultCoat = 0;
        int defaultPants = 0;
        int defaultGlove = 0;
        // Every Pop below must match the server's field order and types, since reading one field
        // out of place shifts all later ones. result 0 carries a player, 1 shows a prompt, and any
        // other value is ignored.
        msg.Pop(out result);

        // byUserCoupleState decides whom the reply describes: 0 means player one, and any other
        // value means the partner requested earlier.
        if (result == 0)
        {
            if (UserMgr.getInstance.byUserCoupleState == 0)
            {
                // A player-one reply rebuilds the scene, so existing dancers under player and
                // player2 are destroyed first.
                DestroyInfoPlayer();
                TargetName = UserMgr.getInstance.TargetName;
                user = new StateRoom.User();
                // Twenty slots indexed by part. The fixed defaults fill 0, 1, 4 and the Coat and
                // Pants slots, and the equipment list then overwrites slots by type.
                user.defaultavatar = new int[20];
                user.defaultavatarEft = new int[20];

                msg.Pop(out nUserIndex);
                msg.Pop(out PaopaoValidTime);
                msg.Pop(out strNick);
				msg.Pop(out byVIP);
                msg.Pop(out byPlatformVip);
                msg.Pop(out byFunctionOpenState);
                msg.Pop(out guild);
				msg.Pop (out email);
                msg.Pop(out strExtra1);
                msg.Pop(out strExtra2);
                msg.Pop(out strProvince);
                msg.Pop(out strCity);
                msg.Pop(out sex);
                msg.Pop(out wDari);			//爵位
                msg.Pop(out nAvatar);
                msg.Pop(out gem);
                msg.Pop(out recommended);
                msg.Pop(out successfullyy);
                msg.Pop(out profit);
                msg.Pop(out haveprofit);
                msg.Pop(out collection);
                msg.Pop(out navel);
                msg.Pop(out byCoupleState);
                msg.Pop(out coupleNick);
                msg.Pop(out theme);
                msg.Pop(out shTimes);
                msg.Pop(out wExtra1);
                msg.Pop(out wExtra2);
                msg.Pop(out wExtra3);
                msg.Pop(out wExtra4);
                msg.Pop(out noblesseValue);
                msg.Pop(out dancelevel);
                msg.Pop(out CoupleNickNameLen);
                msg.Pop(out danceexp);
                msg.Pop(out defaultHat);
                msg.Pop(out defaultHead);
                msg.Pop(out defaultCoat);
                msg.Pop(out defaultPants);
                msg.Pop(out defaultGlove);
                int size;
                msg.Pop(out size);
                // Only the couple talent copies the reply's couple state into byUserCoupleState. A
                // value of 2 there sends the partner request below and routes the next reply to
                // the partner branch.
                if (Singleton<TalentManager>.instance.talentKind == TalentManager.TalentKind.Talent_Couple)
                {
                    UserMgr.getInstance.byUserCoupleState = byCoupleState;
                }
                m_ndefaultPants = defaultPants;
                m_ndefaultCoats = defaultCoat;

                user.userIndex = nUserIndex;                	 //帐号唯一ID
                user.strHeadTime = PaopaoValidTime;
                user.strNick = strNick;                  		 //昵称
                user.byVIP = byVIP;
                user.byPlatformVIP = byPlatformVip;
                // chooseFamily is set for any player. hasFamily changes only when the nickname
                // matches the local user's name.
                Singleton<FamilyManager>.instance.chooseFamily = guild;
                if (strNick == UserMgr.getInstance.UserName)
                {
                    if (guild != 0)
                    {
                        Singleton<FamilyManager>.instance.hasFamily = true;
                    }
                    else
                    {
                        Singleton<FamilyManager>.instance.hasFamily = false;
                    }
                }
                user.bySex = sex;                 	//性别
                user.defaultavatar[1] = defaultHead;
                user.defaultavatar[0] = defaultHat;
                user.defaultavatar[AvatarPart.Coat] = defaultCoat;
                user.defaultavatar[AvatarPart.Pants] = defaultPants;
                user.defaultavatar[4] = defaultGlove;
                // Both old foot effects are destroyed and Unload is called for both callbacks
                // before a new load is queued, so no effect from a previous player remains.
                if (FootEffect != null)
                {
                    DestroyImmediate(FootEffect);
                }
				Singleton<AssetManager<GameObject>>.instance.Unload("jiaoxia_yinfu_p3", OnFootEffectLoadFinish);
                if (FootEffectCouple != null)
                {
                    DestroyImmediate(FootEffectCouple);
                }
				Singleton<AssetManager<GameObject>>.instance.Unload("jiaoxia_yinfu_p3", OnFootEffectCoupleLoadFinish);
                // The effect loads only when the VIP table entry at byVIP is not "0" and
                // isEquipFootHalo returns false for this user.
                if (Singleton<VIPManager>.instance.strFoothalo[byVIP] != "0" && !UserMgr.getInstance.isEquipFootHalo(user))
                {
					Singleton<AssetManager<GameObject>>.instance.folder = "EffectPrefab";
					Singleton<AssetManager<GameObject>>.instance.LoadAsset(this, "jiaoxia_yinfu_p3", OnFootEffectLoadFinish);
                }

                // Level, couple data and region are cached in UserMgr only for the local user's
                // own profile.
                if (strNick == UserMgr.getInstance.UserName)
                {
                    UserMgr.getInstance.Level = wDari;
                    UserMgr.getInstance.strCoupleNick = coupleNick;
                    UserMgr.getInstance.byCoupleState = byCoupleState;
                    UserMgr.getInstance.strProvince = strProvince;
                    UserMgr.getInstance.strCity = strCity;
                }

                // A couple state of 2 keeps coupleNick for the partner request; any other value
                // empties it.
                if (byCoupleState == 2)
                {
                    avtShow2 = player2.GetComponent<UIAvatarShow>();
                }
                else
                {
                    coupleNick = string.Empty;
                }
                //得到装备列表
                for (int m = 0; m < size; m++)
                {
                    msg.Pop(out nAvatar);
                    msg.Pop(out nEffect);
                    int type = Singleton<ItemInformationManager>.instance[nAvatar].smallType % AvatarPart.MaxPerPart;
                    if (hasWholeCoat && type == AvatarPart.Pants) continue;
                    user.defaultavatar[type] = nAvatar;
                    user.defaultavatarEft[type] = nEffect;
                    // A whole-body coat in slot 2 clears the pants slot and sets hasWholeCoat, so
                    // pants entries later in the list are skipped. Pants listed before the coat
                    // are cleared here as well.
                    if (type == AvatarPart.Coat && UserMgr.getInstance.IsWholeCoat(nAvatar))
                    {
                        user.defaultavatar[AvatarPart.Pants] = 0;
                        user.defaultavatarEft[AvatarPart.Pants] = 0;
                        hasWholeCoat = true;
                    }
                    else if (type == AvatarPart.Pants && UserMgr.getInstance.IsWholeCoat(user.defaultavatar[AvatarPart.Coat]))
                    {
                        user.defaultavatar[AvatarPart.Coat] = m_ndefaultCoats;
                    }
                    else if (type == AvatarPart.Coat && UserMgr.getInstance.IsWholeCoat(user.defaultavatar[AvatarPart.Coat]))
                    {
                        user.defaultavatar[AvatarPart.Pants] = m_ndefaultPants;
                    }
                }
				// The three bytes after the list are read only to move past them. The planet and
				// channel IDs go to the fields, and the second gem value overwrites the first and
				// becomes diamondvip.
				byte temp = 0;
				byte Rk = 0;
				byte dir = 0;
				msg.Pop (out temp).Pop (out Rk).Pop (out dir);
                msg.Pop(out wPlanetID).Pop(out wChannelID).Pop(out gem);
                user.diamondvip = gem;
                // avtInfo reflects player one only at this point; the partner branch may replace
                // it.
                avtInfo = Singleton<AvatarInformationManager>.instance.DoubleMotionAvatar(user.defaultavatar);
                // With state 2 no dancer is built yet: the request carries coupleNick, and both
                // dancers are built when the partner's reply is parsed. Otherwise player one is
                // built alone, with avtInfo's motion or an empty one.
                if (UserMgr.getInstance.byUserCoupleState == 2)
                {
                    Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_SOCIAL_USERDETAIL_REQ, new object[] { coupleNick });
                }
                if (UserMgr.getInstance.byUserCoupleState != 2)
                {
                    CreatePlayer(0, avtInfo == null ? string.Empty : avtInfo.motionFullName);
                }
            }
            else
            {
                // Resetting the state first means the next reply is parsed as player one again.
                UserMgr.getInstance.byUserCoupleState = 0;
                user2 = new StateRoom.User();
                user2.defaultavatar = new int[20];
                user2.defaultavatarEft = new int[20];

                msg.Pop(out nUserIndex);
                msg.Pop(out PaopaoValidTime);         //冒泡有效时间
                msg.Pop(out strNick);
				msg.Pop(out byVIP);
                msg.Pop(out byPlatformVip);
                msg.Pop(out byFunctionOpenState);
                msg.Pop(out guild);
				msg.Pop (out email);
                msg.Pop(out strExtra1);
                msg.Pop(out strExtra2);
                msg.Pop(out strProvince);
                msg.Pop(out strCity);
                msg.Pop(out sex);
                msg.Pop(out wDari);			//爵位
                msg.Pop(out nAvatar);
                msg.Pop(out gem);
                msg.Pop(out recommended);
                msg.Pop(out successfullyy);
                msg.Pop(out profit);
                msg.Pop(out haveprofit);
                msg.Pop(out collection);
                msg.Pop(out navel);
                msg.Pop(out byCoupleState);
                msg.Pop(out coupleNick);
                msg.Pop(out theme);
                msg.Pop(out shTimes);
                msg.Pop(out wExtra1);
                msg.Pop(out wExtra2);
                msg.Pop(out wExtra3);
                msg.Pop(out wExtra4);
                msg.Pop(out noblesseValue);
                msg.Pop(out dancelevel);
                msg.Pop(out CoupleNickNameLen);
                msg.Pop(out danceexp);
                msg.Pop(out defaultHat);
                msg.Pop(out defaultHead);
                msg.Pop(out defaultCoat);
                msg.Pop(out defaultPants);
                msg.Pop(out defaultGlove);
                int size;
                msg.Pop(out size);
                // The partner's defaults overwrite the shared fallbacks, and CreatePlayer(0) below
                // reads those same fields.
                m_ndefaultPants = defaultPants;
                m_ndefaultCoats = defaultCoat;

                user2.userIndex = nUserIndex;                	 //帐号唯一ID
                user2.strHeadTime = PaopaoValidTime;
                user2.strNick = strNick;
                user2.bySex = sex;
                user2.byVIP = byVIP;
                user2.byPlatformVIP = byPlatformVip;
                user2.defaultavatar[1] = defaultHead;
                user2.defaultavatar[0] = defaultHat;
                user2.defaultavatar[AvatarPart.Coat] = defaultCoat;
                user2.defaultavatar[AvatarPart.Pants] = defaultPants;
                user2.defaultavatar[4] = defaultGlove;
                // FootEffectCouple was already destroyed when player one's reply was parsed, so
                // this queues a fresh instance.
                if (Singleton<VIPManager>.instance.strFoothalo[byVIP] != "0" && !UserMgr.getInstance.isEquipFootHalo(user2))
                {
					Singleton<AssetManager<GameObject>>.instance.folder = "EffectPrefab";
					Singleton<AssetManager<GameObject>>.instance.LoadAsset(this, "jiaoxia_yinfu_p3", OnFootEffectCoupleLoadFinish);
                }
                //得到装备列表
                for (int m = 0; m < size; m++)
                {
                    msg.Pop(out nAvatar);
                    msg.Pop(out nEffect);
                    int type = Singleton<ItemInformationManager>.instance[nAvatar].smallType % AvatarPart.MaxPerPart;
                    // hasWholeCoat is local to each call, so player one's whole coat does not skip
                    // player two's pants.
                    if (hasWholeCoat && type == AvatarPart.Pants) continue;
                    user2.defaultavatar[type] = nAvatar;
                    user2.defaultavatarEft[type] = nEffect;
                    if (type == AvatarPart.Coat && UserMgr.getInstance.IsWholeCoat(nAvatar))
                    {
                        user2.defaultavatar[AvatarPart.Pants] = 0;
                        user2.defaultavatarEft[AvatarPart.Pants] = 0;
                        hasWholeCoat = true;
                    }
                    else if (type == AvatarPart.Pants && UserMgr.getInstance.IsWholeCoat(user2.defaultavatar[AvatarPart.Coat]))
                    {
                        user2.defaultavatar[AvatarPart.Coat] = m_ndefaultCoats;
                    }
                    else if (type == AvatarPart.Coat && UserMgr.getInstance.IsWholeCoat(user2.defaultavatar[AvatarPart.Coat]))
                    {
                        user2.defaultavatar[AvatarPart.Pants] = m_ndefaultPants;
                    }
                }
				
                // The partner's planet and channel IDs are read into locals and dropped, which
                // leaves player one's values in the fields.
                ushort tempPlanetID = 255;
                ushort tempChannelID = 255;
				byte temp1 = 0;
				byte Rk = 0;
				byte dir = 0;
				msg.Pop (out temp1).Pop (out Rk).Pop (out dir);
                msg.Pop(out tempPlanetID).Pop(out tempChannelID).Pop(out gem);
                user2.diamondvip = gem;
                // The lower priority value wins. Example: player one's outfit at priority 3 and
                // the partner's at 1 make avtInfo the partner's.
                AvatarInformationManager.AvatarInformation partnerInfo = Singleton<AvatarInformationManager>.instance.DoubleMotionAvatar(user2.defaultavatar);
                if (partnerInfo != null)
                    if (avtInfo == null || partnerInfo.priority < avtInfo.priority) avtInfo = partnerInfo;
                if (avtInfo != null)
                {
                    // When either gendered name is missing, each dancer gets its own outfit's
                    // double motion from MotionAvatar, or an empty string so that CreatePlayer
                    // picks a part or idle motion. Player one is always built before player two,
                    // which positions both.
                    if (string.IsNullOrEmpty(avtInfo.femaleMotion) || string.IsNullOrEmpty(avtInfo.maleMotion))
                    {
                        AvatarInformationManager.AvatarInformation motionInfo = Singleton<AvatarInformationManager>.instance.MotionAvatar(user.defaultavatar);
                        CreatePlayer(0, motionInfo != null && motionInfo.isDoubleMotion ? motionInfo.motionFullName : string.Empty);
                        motionInfo = Singleton<AvatarInformationManager>.instance.MotionAvatar(user2.defaultavatar);
                        CreatePlayer(1, motionInfo != null && motionInfo.isDoubleMotion ? motionInfo.motionFullName : string.Empty);
                    }
                    else
                    {
                        CreatePlayer(0, avtInfo != null ? (user.bySex == (int)Gender.Female ? avtInfo.femaleFullMotionName : avtInfo.maleFullMotionName) : string.Empty);
                        CreatePlayer(1, avtInfo != null ? (user2.bySex == (int)Gender.Female ? avtInfo.femaleFullMotionName : avtInfo.maleFullMotionName) : string.Empty);
                    }
                }
                else
                {
                    // With no double-motion outfit on either player, both dancers get an empty
                    // motion.
                    CreatePlayer(0, avtInfo != null ? (user.bySex == (int)Gender.Female ? avtInfo.femaleFullMotionName : avtInfo.maleFullMotionName) : string.Empty);
                    CreatePlayer(1, avtInfo != null ? (user2.bySex == (int)Gender.Female ? avtInfo.femaleFullMotionName : avtInfo.maleFullMotionName) : string.Empty);
                }
            }
        }
        else if (result == 1)
        {
            // result 1 shows the prompt and resets the popup count.
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_272], new Vector3(0, 90.0f, -300), this.transform.parent.gameObject, -300, 0, null);
            PopupMask.popupCount = 0;
        }
    }
    /// <summary>
    /// playerIndex 0 builds player one through playerControl, and any other value builds player
    /// two through playerControl2. Player two reads user and avtInfo, so it must be built after
    /// player one's reply is parsed.
    /// </summary>
    void CreatePlayer(int playerIndex, string doubleMotion)
    {
        if (playerIndex == 0)
        {
            // PlayerName is the nickname plus "back", and all 20 part and effect slots are copied
            // from user.
            PlayerField tempPlayerField = new PlayerField();
            tempPlayerField.PlayerName = user.strNick + "back";
            for (int k = 0; k < 20; k++)
            {
                tempPlayerField.parts[k] = user.defaultavatar[k];
                tempPlayerField.partsEft[k] = user.defaultavatarEft[k];
            }
            // An empty pants slot with no whole coat falls back to m_ndefaultPants, which may be
            // -1 if no reply has set it.
            if (!UserMgr.getInstance.IsWholeCoat(user.defaultavatar[AvatarPart.Coat]) && user.defaultavatar[AvatarPart.Pants] == 0)
            {
                tempPlayerField.parts[AvatarPart.Pants] = m_ndefaultPants;
            }
            if (user.defaultavatar[AvatarPart.Pants] == 0 && !UserMgr.getInstance.IsWholeCoat(user.defaultavatar[AvatarPart.Coat]))
            {
                tempPlayerField.parts[AvatarPart.Pants] = m_ndefaultPants;
            }
            // Setup messages reach playerControl in this order: sex, VIP level, then Create with
            // the outfit.
            playerControl.SendMessage("SetSex", user.bySex);
            playerControl.SendMessage("SetVIPNewLevel", user.diamondvip);//设置vip等级
            playerControl.SendMessage("Create", tempPlayerField);
            // Motion precedence is doubleMotion if given, then the motion GetMotionName derives
            // from the parts, then the sex's default. Example: a female dancer with both strings
            // empty gets woman_daiji.
            string motion = user.bySex == (int)Gender.Male ? "man_daiji" : "woman_daiji";
            string partMotion = Singleton<AvatarInformationManager>.instance.GetMotionName(tempPlayerField.parts);
            motion = string.IsNullOrEmpty(doubleMotion) ? string.IsNullOrEmpty(partMotion) ? motion : partMotion : doubleMotion;
            SetPlayerMotion(1, user.bySex, motion);
            GameObject tempChild = playerControl.GetComponent<PlayerControl>().Player; tempChild.SetActive(true); // 舞者挂在playerControl下，不是根物体，"/"查找不到
            avtShow.avatar = tempChild;
            // Lets LateUpdate start choosing motions for player one.
            CanPlayMotin = true;
            playTimes++;
        }
        else
        {
            PlayerField tempPlayerField = new PlayerField();
            // The partner's PlayerName is the nickname plus "backtwo", and its slots come from
            // user2.
            tempPlayerField.PlayerName = user2.strNick + "backtwo";
            for (int k = 0; k < 20; k++)
            {
                tempPlayerField.parts[k] = user2.defaultavatar[k];
                tempPlayerField.partsEft[k] = user2.defaultavatarEft[k];
            }
            if (!UserMgr.getInstance.IsWholeCoat(user2.defaultavatar[AvatarPart.Coat]) && user2.defaultavatar[AvatarPart.Pants] == 0)
            {
                tempPlayerField.parts[AvatarPart.Pants] = m_ndefaultPants;
            }
            if (user2.defaultavatar[AvatarPart.Pants] == 0 && !UserMgr.getInstance.IsWholeCoat(user2.defaultavatar[AvatarPart.Coat]))
            {
                tempPlayerField.parts[AvatarPart.Pants] = m_ndefaultPants;
            }
            playerControl2.SendMessage("SetSex", user2.bySex);
            playerControl2.SendMessage("SetVIPNewLevel", user2.diamondvip);//设置vip等级
            playerControl2.SendMessage("Create", tempPlayerField);
            string motion = user2.bySex == (int)Gender.Male ? "man_daiji" : "woman_daiji";
            string partMotion = Singleton<AvatarInformationManager>.instance.GetMotionName(tempPlayerField.parts);
            motion = string.IsNullOrEmpty(doubleMotion) ? string.IsNullOrEmpty(partMotion) ? motion : partMotion : doubleMotion;
            SetPlayerMotion(2, user2.bySex, motion);
            avtShow2.avatar = playerControl2.GetComponent<PlayerControl>().Player;
            // A double-motion outfit puts both holders at the same local spot and shifts them
            // apart along world x. offset is 0.07 when the outfit gives 0; otherwise it is the
            // outfit offset times player's world x scale, so 10 at scale 0.01 gives 0.1. The
            // dancer whose outfit holds the item moves to +x and the other to -x.
            if (avtInfo != null && avtInfo.isDoubleMotion)
            {
                float offset = avtInfo.offset == 0f ? 0.07f : avtInfo.offset * player.transform.lossyScale.x;
                if (new List<int>(user.defaultavatar).Contains(avtInfo.itemCode))
                {
                    player.transform.localPosition = new Vector3(-260, -215f, -91);
                    player2.transform.localPosition = new Vector3(-260, -215f, -91);
                    player.transform.position += new Vector3(offset, 0);
                    player2.transform.position -= new Vector3(offset, 0);
                }
                else
                {
                    player.transform.localPosition = new Vector3(-260, -215f, -91);
                    player2.transform.localPosition = new Vector3(-260, -215f, -91);
                    player.transform.position -= new Vector3(offset, 0);
                    player2.transform.position += new Vector3(offset, 0);
                }
            }
            else if (playerControl.GetComponent<PlayerControl>().GetSex() != playerControl2.GetComponent<PlayerControl>().GetSex())
            {
                if (playerControl.GetComponent<PlayerControl>().GetSex() == (int)Gender.Female)
                {
                    player2.transform.localPosition = new Vector3(-232, -215f, -91);
                    player.transform.localPosition = new Vector3(-225, -208f, -91);
                }
                else
                {
                    player2.transform.localPosition = new Vector3(-225, -208f, -91);
                    player.transform.localPosition = new Vector3(-232, -215f, -91);
                }
            }
            else
            {
                player.transform.localPosition = new Vector3(-232, -208f, -91);
                player2.transform.localPosition = new Vector3(-225, -208f, -91);
            }
            CanPlayMotin = true;
            playTimes++;
        }
        // Equality means PlayDMotion turns on exactly when the second dancer is built, as a couple
        // reply does, and nothing here turns it back off.
        if (playTimes == 2)
            PlayDMotion = true;
    }
    /// <summary>
    /// idx 1 targets playerControl and any other value playerControl2. MotionMgr is asked for the
    /// motion by sex, with any non-male value treated as female. Nine clips are then fed to the
    /// controller as they become available.
    /// </summary>
    void SetPlayerMotion(int idx, byte sex, string motion)
    {
        if (idx == 1)
        {
            if (sex == (int)Gender.Male)
            {
                MotionMgr.getInstance.LoadInfoMaleMotionFromResources(this, motion);
                StartCoroutine(LoadPlayerMotion(playerControl, Gender.Male, 9));
            }
            else
            {
                MotionMgr.getInstance.LoadInfoFemaleMotionFromResources(this, motion);
                StartCoroutine(LoadPlayerMotion(playerControl, Gender.Female, 9));
            }
        }
        else
        {
            if (sex == (int)Gender.Male)
            {
                MotionMgr.getInstance.LoadInfoMaleMotionFromResources(this, motion);
                StartCoroutine(LoadPlayerMotion(playerControl2, Gender.Male, 9));
            }
            else
            {
                MotionMgr.getInstance.LoadInfoFemaleMotionFromResources(this, motion);
                StartCoroutine(LoadPlayerMotion(playerControl2, Gender.Female, 9));
            }
        }
    }
    /// <summary>
    /// Hands clips 0 to count-1 to the controller in order, polling MotionMgr once per frame until
    /// each one is non-null. A clip that never loads stalls this coroutine and every clip after it.
    /// </summary>
    IEnumerator LoadPlayerMotion(GameObject playerController, Gender gender, int count)
    {
        for (int i = 0; i < count; i++)
        {
            AnimationClip clip = gender == Gender.Female ? MotionMgr.getInstance.GetFemaleMotion(i) : MotionMgr.getInstance.GetMaleMotion(i);
            while (clip == null)
            {
                yield return 1;
                clip = gender == Gender.Female ? MotionMgr.getInstance.GetFemaleMotion(i) : MotionMgr.getInstance.GetMaleMotion(i);
            }
            playerController.SendMessage("LoadPlayerOneMotion", clip);
        }
    }
    /// <summary>
    /// Removes only the first child of each holder. DestroyImmediate makes childCount drop at once,
    /// so LateUpdate's childCount checks see the empty holders in the same frame.
    /// </summary>
    void DestroyInfoPlayer()
    {
        if (player != null && player.transform.childCount > 0)
        {
            DestroyImmediate(player.transform.GetChild(0).gameObject);
        }
        if (player2 != null && player2.transform.childCount > 0)
        {
            DestroyImmediate(player2.transform.GetChild(0).gameObject);
        }
    }
    /// <summary>
    /// 杀死脚印
    /// </summary>
    public void OnDisable()
    {
        // Destroys both effects and calls Unload for each load callback, which lets OnDestroy skip
        // the effects afterwards.
        if (FootEffect != null)
        {
            DestroyImmediate(FootEffect);
        }
		Singleton<AssetManager<GameObject>>.instance.Unload("jiaoxia_yinfu_p3", OnFootEffectLoadFinish);
        if (FootEffectCouple != null)
        {
            DestroyImmediate(FootEffectCouple);
        }
		Singleton<AssetManager<GameObject>>.instance.Unload("jiaoxia_yinfu_p3", OnFootEffectCoupleLoadFinish);
    }
}
