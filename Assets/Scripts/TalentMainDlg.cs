/*
 * Builds up to five avatar slots and a partner on a talent screen from user-detail replies, then
 * animates them. The reply handler parses each user into user or user2, depending on UserMgr's
 * couple state, and calls CreatePlayer. CreatePlayer builds the model, picks a motion and starts
 * clip loading through SetPlayerMotion. Slots 0 to 3 are filled one reply at a time. The fifth
 * solo reply switches the couple state to 2 and requests the partner, and the partner's reply
 * builds slot 4 and the partner together. After both are built, playTimes reaches 2 and LateUpdate
 * drives either matched outfit clips or paired poses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TalentMainDlg : EventBehaviour 
{
    /// <summary>
    /// Controllers for the slots; indices 0 to 4 are used, and index 4 is the one paired with
    /// playerControl2.
    /// </summary>
    public GameObject[] playerControl;

    /// <summary>
    /// Holders whose first child is the built model; each slot's position is set by moving its
    /// holder.
    /// </summary>
    public GameObject[] player;

    public GameObject playerControl2;

    public GameObject player2;


    /// <summary>
    /// Starts as a fresh object and is replaced by DoubleMotionAvatar's result, which may be null,
    /// for each parsed user; for a pair it ends up as the entry with the lower priority value.
    /// </summary>
    private AvatarInformationManager.AvatarInformation avtInfo = new AvatarInformationManager.AvatarInformation();

    private StateRoom.User user = new StateRoom.User();

    private StateRoom.User user2 = new StateRoom.User();

    /// <summary>
    /// Default trousers and coat codes from the most recently parsed reply; the item loop and
    /// CreatePlayer fall back to them when a slot is emptied.
    /// </summary>
    private int m_ndefaultPants = -1;
    private int m_ndefaultCoats = -1;


    /// <summary>
    /// Six entries, but Start fills only indices 0 to 4.
    /// </summary>
    private UIAvatarShow[] avtShow = new UIAvatarShow[6];

    private UIAvatarShow avtShow2;


    /// <summary>
    /// Turns on the pose branch of LateUpdate once slot 4 and the partner have both been built.
    /// </summary>
    private bool PlayDMotion = false;

    private bool CanPlayMotin = false;
	
	
	
	
	// Use this for initialization
	void Start () 
	{
	
		// player must have at least five entries, each carrying a UIAvatarShow.
		for(int i = 0; i < 5; i++)
		{
			avtShow[i] = player[i].GetComponent<UIAvatarShow>();
		}
		
		avtShow2 = player2.GetComponent<UIAvatarShow>();

        // Couple state 0 makes the next reply fill a solo slot rather than the partner.
        UserMgr.getInstance.byUserCoupleState = 0;
	}
	
	// Update is called once per frame
	void LateUpdate() 
	{
        // Slots 0 to 3 get an integer 0 cross-fade every frame; slot 4 and the partner are driven
        // below.
        int ntmp = 0;

        for (int i = 0; i < 4; i++)
        {
            playerControl[i].SendMessage("AnimationCrossFade", ntmp);
        }

        // This outfit branch takes precedence over the pose branch even when PlayDMotion is set.
        if (avtInfo != null && avtInfo.isDoubleMotion)
        {
            // The int overload of Range excludes the top bound, so index is 0 to 5 and is padded
            // to two digits; 3 gives the motion name plus "_03". Both dancers use the same index,
            // so their clips match.
            int index = UnityEngine.Random.Range(0, 6);
            if (user.bySex == (int)Gender.Female) // 按4号位玩家的性别选片段，而非本地玩家
            {
                string motionName = avtInfo.femaleMotion + "_" + index.ToString().PadLeft(2, '0');
                playerControl[4].SendMessage("AnimationCrossFade", motionName);
            }
            else
            {
                string motionName = avtInfo.maleMotion + "_" + index.ToString().PadLeft(2, '0');
                playerControl[4].SendMessage("AnimationCrossFade", motionName);
            }

            if (user2.bySex == (int)Gender.Female) // 搭档按自己的性别选片段
            {
                string motionName = avtInfo.femaleMotion + "_" + index.ToString().PadLeft(2, '0');
                playerControl2.SendMessage("AnimationCrossFade", motionName);
            }
            else
            {
                string motionName = avtInfo.maleMotion + "_" + index.ToString().PadLeft(2, '0');
                playerControl2.SendMessage("AnimationCrossFade", motionName);
            }

            // The outfit's part number, as an enum name, names the child under each avatar that
            // holds that piece of clothing.
            string strPartName = ((PlayerPart)avtInfo.part).ToString();

            if (avtShow[4].avatar != null && avtShow2.avatar != null)
            {
                GameObject clothes = avtShow[4].avatar.transform.Find(strPartName).GetComponent<AvatarPartAnim>().avatarPart;
                GameObject clothes2 = avtShow2.avatar.transform.Find(strPartName).GetComponent<AvatarPartAnim>().avatarPart;
                if (clothes != null && clothes2 != null)
                {
                    // If the local user's own avatar parts include the outfit item, the partner's
                    // copy of the piece moves to the TransparentFX layer; otherwise slot 4's copy
                    // does. This check repeats every frame.
                    List<int> avatarPart = new List<int>(UserMgr.getInstance.GetAvatarPart());
                    if (avatarPart.Contains(avtInfo.itemCode))
                    {
                        foreach (Transform t in clothes2.GetComponentsInChildren<Transform>())
                        {
                            t.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
                        }
                    }
                    else
                    {
                        foreach (Transform t in clothes.GetComponentsInChildren<Transform>())
                        {
                            t.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
                        }
                    }
                }
            }
        }
        else if (PlayDMotion)
        {
            // Runs every frame while PlayDMotion is set: queries each controller, restarts the
            // pose coroutine, then stops any fly-stay idle clip on the built models.
            for (int i = 0; i != 5; ++i )
            {
                playerControl[i].SendMessage("IsPlayingAnim");
            }

            playerControl2.SendMessage("IsPlayingAnim");

            // A new WaitMinute coroutine starts on each frame of this branch, so the poses are
            // sent again and again.
            PlayMotion();

            for (int i = 0; i != 5; ++i)
            {
                if (player[i].transform.childCount > 0)
                {
                    if (player[i].transform.GetChild(0).gameObject.animation.IsPlaying("m_flystay")
                        || player[i].transform.GetChild(0).gameObject.animation.IsPlaying("w_flystay"))
                    {
                        player[i].transform.GetChild(0).animation.Stop();
                    }

                }
            }
            if (player2.transform.childCount > 0)
            {
                if (player2.transform.GetChild(0).gameObject.animation.IsPlaying("m_flystay") || player2.transform.GetChild(0).gameObject.animation.IsPlaying("w_flystay"))
                {
                    player2.transform.GetChild(0).animation.Stop();
                }
            }
        }
	}
	
	
	
	/// <summary>
	/// Does nothing until the pair has been built.
	/// </summary>
	private void PlayMotion()
	{
		if(!PlayDMotion)
			return;

        StartCoroutine(WaitMinute());
		
	}

    /// <summary>
    /// Waits one frame, then picks poses from the sexes of slot 4 and the partner. A same-sex pair
    /// gets right and left poses sent one frame apart, and a mixed pair gets each dancer's own-sex
    /// pose. If either sex is neither value, nothing is sent.
    /// </summary>
    IEnumerator WaitMinute()
    {
        yield return 1;
        if(playerControl[4].GetComponent<PlayerControl>().GetSex() == (int)Gender.Female && playerControl2.GetComponent<PlayerControl>().GetSex() == (int)Gender.Female)
        {
            playerControl[4].SendMessage("AnimationCrossFade", "pose_WW_R_0");
            yield return 1;
            playerControl2.SendMessage("AnimationCrossFade", "pose_WW_L_0");	
        }
        else if (playerControl[4].GetComponent<PlayerControl>().GetSex() == (int)Gender.Male && playerControl2.GetComponent<PlayerControl>().GetSex() == (int)Gender.Male)
        {
            playerControl[4].SendMessage("AnimationCrossFade", "pose_MM_R_0");
            yield return 1;
            playerControl2.SendMessage("AnimationCrossFade", "pose_MM_L_0");	
        }
        else if ((playerControl[4].GetComponent<PlayerControl>().GetSex() == (int)Gender.Female && playerControl2.GetComponent<PlayerControl>().GetSex() == (int)Gender.Male)
            || (playerControl[4].GetComponent<PlayerControl>().GetSex() == (int)Gender.Male && playerControl2.GetComponent<PlayerControl>().GetSex() == (int)Gender.Female))
        {
            if (playerControl[4].GetComponent<PlayerControl>().GetSex() == (int)Gender.Female)
            {
                playerControl[4].SendMessage("AnimationCrossFade", "pose_woman_qing_0");
            }
            else
            {
                playerControl[4].SendMessage("AnimationCrossFade", "pose_man_qing_0");
            }

            if (playerControl2.GetComponent<PlayerControl>().GetSex() == (int)Gender.Female)
            {
                playerControl2.SendMessage("AnimationCrossFade", "pose_woman_qing_0");
            }
            else
            {
                playerControl2.SendMessage("AnimationCrossFade", "pose_man_qing_0");
            }	
        }
    }

    /// <summary>
    /// Next solo slot to fill; it advances after each solo build and is forced to 4 by the partner
    /// build.
    /// </summary>
    int nTypeIndex = 0;

    /// <summary>
    /// Name labels: indices 0 to 4 follow nTypeIndex, and index 5 shows the partner.
    /// </summary>
    public UILabel[] playerlabel;


	/// <summary>
	/// Handles a user-detail reply. Result 0 parses a user, result 1 hides the dialog and shows a
	/// prompt, and any other result is ignored.
	/// </summary>
	void MSG_XG_USERDETAIL_ACK(Message msg)
	{
         msg.Clear();

		 bool hasWholeCoat = false;
		 int result = 0;
		 string name = string.Empty;
		 byte sex = 0;
		 ushort ushortValue = 0;
		 int intValue1 = 0;
		 int intValue2 = 0;
		 int intValue3 = 0;
		 int intValue4 = 0;
		 int intValue5 = 0;
		 int intValue6 = 0;
		 int intValue7 = 0;
		 int intValue8 = 0;
		 int defaultPart0 = 0;
		 int defaultPart1 = 0;
		 int defaultCoat = 0;
		 int defaultPants = 0;
		 int defaultPart4 = 0;
		 int itemCount = 0;
		 int eft = 0;
		 byte byPant = 0;
		 byte byCoat = 0;
		 byte byUnderwear = 0;
		 byte bindlen = 0;
		 string bindid = string.Empty;
		 ushort shortValue1 = 0;
		 byte byteValue = 0;
		 int intValue11 = 0;
		 int nVIP = 0;
		 byte headvip = 0;
		 byte talentvip = 0;
		 byte platv = 0;
		 int status = 0;
		 string strValue1 = string.Empty;
		 string strValue2 = string.Empty;
		 string strValue3 = string.Empty;
		 string strValue4 = string.Empty;
		 string strValue5 = string.Empty;
		 ushort shortValue2 = 0;
		 ushort shortValue3 = 0;
		 ushort shortValue4 = 0;
		 ushort shortValue5 = 0;
		 ushort shortValue6 = 0;
		 ushort stopvipstate = 255;
		 ushort isshowvip = 255;
		 int intValue9 = 0;
		 int intValue10 = 0;
		 int userId = 0;
		 string account = string.Empty;
		 int eftTime = 0;

         // Each Pop consumes the next field, so the read order and variable types must match the
         // reply layout exactly. Most of these locals are read only to move past fields.
         msg.Pop(ref result);

		if(result == 0)					
		{
			 // Couple state 0 means a solo slot or slot 4; any other value means this reply is the
			 // partner.
			 if(UserMgr.getInstance.byUserCoupleState == 0)
			 {
				 // Fresh 20-entry arrays, the size CreatePlayer copies from.
				 user.defaultavatar = new int[20];
                 user.defaultavatarEft = new int[20];
		         msg.Pop(ref userId); msg.Pop(ref account); msg.Pop(ref name);
		         msg.Pop(ref headvip); msg.Pop(ref platv); msg.Pop(ref talentvip);
		         msg.Pop(ref status); msg.Pop(ref strValue1); msg.Pop(ref strValue2); msg.Pop(ref strValue3); msg.Pop(ref strValue4); msg.Pop(ref strValue5);
		         msg.Pop(ref sex); msg.Pop(ref ushortValue);
		         msg.Pop(ref intValue1); msg.Pop(ref intValue2); msg.Pop(ref intValue3); msg.Pop(ref intValue4);
		         msg.Pop(ref intValue5); msg.Pop(ref intValue6); msg.Pop(ref intValue7); msg.Pop(ref intValue8);
		         msg.Pop(ref bindlen); msg.Pop(ref bindid);
		         msg.Pop(ref shortValue1); msg.Pop(ref shortValue2); msg.Pop(ref shortValue3); msg.Pop(ref shortValue4); msg.Pop(ref shortValue5); msg.Pop(ref shortValue6);
		         msg.Pop(ref intValue9); msg.Pop(ref intValue10); msg.Pop(ref byteValue); msg.Pop(ref intValue11);
		         msg.Pop(ref defaultPart0); msg.Pop(ref defaultPart1); msg.Pop(ref defaultCoat); msg.Pop(ref defaultPants); msg.Pop(ref defaultPart4);
		         msg.Pop(ref itemCount);

                 // The label is set before nTypeIndex advances, so it matches the slot being
                 // built.
                 playerlabel[nTypeIndex].text = name;
                 m_ndefaultPants = defaultPants;
                 m_ndefaultCoats = defaultCoat;
        
                 user.strNick = name;
                 user.diamondvip = nVIP;
         
                 user.byVIP = headvip;
                 user.byPlatformVIP = platv;
                 user.bySex = sex;
                 user.defaultavatar[1] = defaultPart1;
                 user.defaultavatar[0] = defaultPart0;
                 user.defaultavatar[(int)PlayerPart.Coat] = defaultCoat;
                 user.defaultavatar[(int)PlayerPart.Trousers] = defaultPants;
                 user.defaultavatar[4] = defaultPart4;
                
                // Items arrive as code and time pairs. An item's small type modulo MaxPerPart
                // picks the avatar slot it replaces.
                for (int j = 0; j < itemCount; ++j)
                {
                    msg.Pop(ref eft);
                    msg.Pop(ref eftTime);
                    int smallType = 0;
                    if (Singleton<ItemInformationManager>.instance[eft] != null)
                    {
                        smallType = Singleton<ItemInformationManager>.instance[eft].smallType % AvatarPart.MaxPerPart;
                    }
                    else
                    {
                        Singleton<LogManager>.instance.DebugLogError(eft);
                        continue; // 未知物品跳过，后面的物品照常读取
                    }

                    // Once a whole coat has been applied, later trousers items are ignored.
                    if (hasWholeCoat == true && smallType == (int)PlayerPart.Trousers)
                    {
                        continue;
                    }

                    user.defaultavatar[smallType] = eft;
                    user.defaultavatarEft[smallType] = eftTime;
                    // A whole coat clears the trousers and their time. Trousers that arrive while
                    // the coat slot holds a whole coat from the defaults put the default coat
                    // back.
                    if (smallType == (int)PlayerPart.Coat && UserMgr.getInstance.IsWholeCoat(eft))
                    {
                        user.defaultavatar[(int)PlayerPart.Trousers] = 0;
                        user.defaultavatarEft[(int)PlayerPart.Trousers] = 0;
                        hasWholeCoat = true;
                    }
                    else if (smallType == (int)PlayerPart.Trousers && UserMgr.getInstance.IsWholeCoat(user.defaultavatar[(int)PlayerPart.Coat]))
                    {
                        user.defaultavatar[(int)PlayerPart.Coat] = this.m_ndefaultCoats;
                    }
                    else if (smallType == (int)PlayerPart.Coat && UserMgr.getInstance.IsWholeCoat(user.defaultavatar[(int)PlayerPart.Coat]))
                    {
                        user.defaultavatar[(int)PlayerPart.Trousers] = this.m_ndefaultPants;
                    }
                }

                    // These fields follow the item list in the reply and are read only to reach
                    // nVIP.
                    msg.Pop(ref byPant);
                    msg.Pop(ref byCoat);
                    msg.Pop(ref byUnderwear);
                    msg.Pop(ref stopvipstate);
                    msg.Pop(ref isshowvip);
                // user.diamondvip gets its real value only here, once nVIP has been read after the
                // items.
                msg.Pop(ref nVIP);

                user.diamondvip = nVIP;

                // Slot 7 is zeroed before the array is used for the outfit lookup and for the
                // model.
                user.defaultavatar[7] = 0;
                avtInfo = Singleton<AvatarInformationManager>.instance.DoubleMotionAvatar(user.defaultavatar);
                // Slots 0 to 3 are built now and the index advances. At slot 4 the user is only
                // parsed: the couple state switches to 2 and the partner named by strTalentName[5]
                // is requested, and that reply builds both.
                if (nTypeIndex < 4)
                {
                    CreatePlayer(0, (avtInfo==null)?string.Empty:avtInfo.motionFullName);
                    nTypeIndex++;
                    bindid = string.Empty;

                }
                else
                {
                    UserMgr.getInstance.byUserCoupleState = 2;
                avtShow2 = player2.GetComponent<UIAvatarShow>();
                    Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_SOCIAL_USERDETAIL_REQ, Singleton<TalentManager>.instance.strTalentName[5]);	 
		}
			}
			 else
			 {
				 // Partner branch: same layout as above, written into user2; the m_ndefault fields
				 // now hold the partner's defaults.
				 user2.defaultavatar = new int[20];
                 user2.defaultavatarEft = new int[20];
		         msg.Pop(ref userId); msg.Pop(ref account); msg.Pop(ref name);
		         msg.Pop(ref headvip); msg.Pop(ref platv); msg.Pop(ref talentvip);
		         msg.Pop(ref status); msg.Pop(ref strValue1); msg.Pop(ref strValue2); msg.Pop(ref strValue3); msg.Pop(ref strValue4); msg.Pop(ref strValue5);
		         msg.Pop(ref sex); msg.Pop(ref ushortValue);
		         msg.Pop(ref intValue1); msg.Pop(ref intValue2); msg.Pop(ref intValue3); msg.Pop(ref intValue4);
		         msg.Pop(ref intValue5); msg.Pop(ref intValue6); msg.Pop(ref intValue7); msg.Pop(ref intValue8);
		         msg.Pop(ref bindlen); msg.Pop(ref bindid);
		         msg.Pop(ref shortValue1); msg.Pop(ref shortValue2); msg.Pop(ref shortValue3); msg.Pop(ref shortValue4); msg.Pop(ref shortValue5); msg.Pop(ref shortValue6);
		         msg.Pop(ref intValue9); msg.Pop(ref intValue10); msg.Pop(ref byteValue); msg.Pop(ref intValue11);
		         msg.Pop(ref defaultPart0); msg.Pop(ref defaultPart1); msg.Pop(ref defaultCoat); msg.Pop(ref defaultPants); msg.Pop(ref defaultPart4);
		         msg.Pop(ref itemCount);
			 
		         m_ndefaultPants = defaultPants;
		         m_ndefaultCoats = defaultCoat;
		         user2.strNick = name;
		         user2.bySex = sex;
		         user2.byVIP = headvip;
		        user2.byPlatformVIP = platv;
                user2.defaultavatar[1] = defaultPart1;
                user2.defaultavatar[0] = defaultPart0;
                user2.defaultavatar[(int)PlayerPart.Coat] = defaultCoat;
                user2.defaultavatar[(int)PlayerPart.Trousers] = defaultPants;
                user2.defaultavatar[4] = defaultPart4;
		         // The partner's name always goes to label 5.
		         playerlabel[5].text = name;
                 for (int j = 0; j < itemCount; ++j)
                {
                    msg.Pop(ref eft);
                    msg.Pop(ref eftTime);
                    // As in the first branch, an unknown item code is skipped.
                    if (Singleton<ItemInformationManager>.instance[eft] == null)
                    {
                        Singleton<LogManager>.instance.DebugLogError(eft);
                        continue;
                    }
                    int smallType = Singleton<ItemInformationManager>.instance[eft].smallType % AvatarPart.MaxPerPart;
                    if (hasWholeCoat == true && smallType == (int)PlayerPart.Trousers)
                    {
                        continue;
                    }

                    user2.defaultavatar[smallType] = eft;
                    user2.defaultavatarEft[smallType] = eftTime;
                    // Same slot rules as the first branch; the continue statements only end the
                    // iteration early.
                    if (smallType == (int)PlayerPart.Coat && UserMgr.getInstance.IsWholeCoat(eft))
                    {
                        user2.defaultavatar[(int)PlayerPart.Trousers] = 0;
                        user2.defaultavatarEft[(int)PlayerPart.Trousers] = 0;
                        hasWholeCoat = true;
                        continue;
                    }
                    else if (smallType == (int)PlayerPart.Trousers && UserMgr.getInstance.IsWholeCoat(user2.defaultavatar[(int)PlayerPart.Coat]))
                    {
                        user2.defaultavatar[(int)PlayerPart.Coat] = this.m_ndefaultCoats;
                        continue;
                    }
                    else if (smallType == (int)PlayerPart.Coat && UserMgr.getInstance.IsWholeCoat(user2.defaultavatar[(int)PlayerPart.Coat]))
                    {
                        user2.defaultavatar[(int)PlayerPart.Trousers] = this.m_ndefaultPants;
                        continue;
                    }
                }

                ushort stopvipstate2 = 255;
                ushort isshowvip2 = 255;
                msg.Pop(ref byPant);
                msg.Pop(ref byCoat);
                msg.Pop(ref byUnderwear);
                msg.Pop(ref stopvipstate2);
                msg.Pop(ref isshowvip2);
                msg.Pop(ref nVIP);

                user2.diamondvip = nVIP;

                user2.defaultavatar[7] = 0;
                AvatarInformationManager.AvatarInformation partnerInfo = Singleton<AvatarInformationManager>.instance.DoubleMotionAvatar(user2.defaultavatar);
                if (partnerInfo != null)
                {
                    // The lower priority value wins. With the user's info at priority 3 and the
                    // partner's at 1, the partner's info is used. A null partner result keeps the
                    // user's.
                    if (avtInfo == null || partnerInfo.priority < avtInfo.priority)
                    {
                        avtInfo = partnerInfo;
                    }
                }

                // Slot 4 is built from the user parsed by the previous reply, then the partner.
                // Each gets the outfit motion for its own sex, or an empty name when there is no
                // outfit.
                CreatePlayer(0, avtInfo != null ? (user.bySex == (int)Gender.Female?avtInfo.femaleFullMotionName:avtInfo.maleFullMotionName) : string.Empty);
                CreatePlayer(1, avtInfo != null ? (user2.bySex == (int)Gender.Female?avtInfo.femaleFullMotionName:avtInfo.maleFullMotionName) : string.Empty);
			
                // Set only after both dancers of the pair have been built.
                HideSceneLoad.ShowScene = true;
		 }
		}
		else if(result == 1)
		{
			gameObject.SetActive(false);
			// On failure the dialog is hidden first, and the prompt is parented to its parent so
			// it still shows.
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_272],  new Vector3(0, 90, -300),  gameObject.transform.parent.gameObject, -300, 0, null);
			PopupMask.popupCount = 0;
		}
    }

	/// <summary>
	/// A solo build sets this to 1 and the partner build adds one, so 2 marks a finished pair.
	/// </summary>
	byte playTimes = 0;

    /// <summary>
    /// playerIndex 0 builds the current user into slot nTypeIndex; any other value builds user2 and
    /// forces nTypeIndex to 4.
    /// </summary>
    private void CreatePlayer(int playerIndex, string doubleMotion)
    {
		if(playerIndex == 0)
		{
	        // 创建角色

	        PlayerField field = new PlayerField();

	        // The name gets a suffix that tells this avatar apart from the player's own.
	        field.PlayerName = user.strNick + "back";

            // All 20 part and time entries are copied, so the source arrays must hold at least 20.
            for (int i = 0; i < 20; ++i)
			{

                field.parts[i] = user.defaultavatar[i];
                field.partsEft[i] = user.defaultavatarEft[i];

			}

            // With no trousers and no whole coat, the default trousers fill the slot in the model
            // only; user.defaultavatar keeps 0.
            if (!UserMgr.getInstance.IsWholeCoat(user.defaultavatar[(int)PlayerPart.Coat]) && user.defaultavatar[(int)PlayerPart.Trousers] == 0)
			{
				field.parts[(int)(PlayerPart.Trousers)] = m_ndefaultPants;
			}

            if (user.defaultavatar[(int)PlayerPart.Trousers] == 0 && !UserMgr.getInstance.IsWholeCoat(user.defaultavatar[(int)PlayerPart.Coat]))
			{
				field.parts[(int)(PlayerPart.Trousers)] = m_ndefaultPants;
			}

	        playerControl[nTypeIndex].SendMessage("SetSex", user.bySex);
	        playerControl[nTypeIndex].SendMessage("SetVIPNewLevel", user.diamondvip);
			playerControl[nTypeIndex].SendMessage("Create", field);
			playerControl[nTypeIndex].GetComponent<PlayerControl>().Create(field, "man_talent", "woman_talent");

            // Motion precedence is the outfit motion if given, else the part-based motion, else
            // the sex's talent default. A female with no outfit motion and an empty part motion
            // gets woman_talent.
            string motionName = user.bySex == (int)Gender.Male ? "man_talent" : "woman_talent";
            string partMotion = Singleton<AvatarInformationManager>.instance.GetMotionName(field.parts);
            motionName = string.IsNullOrEmpty(doubleMotion) ? (string.IsNullOrEmpty(partMotion) ? motionName : partMotion) : doubleMotion;
			
			SetPlayerMotion(1, user.bySex, motionName);
			avtShow[nTypeIndex].avatar = playerControl[nTypeIndex].GetComponent<PlayerControl>().Player; // the dancer sits under its holder, not at the root
			
		
			CanPlayMotin = true;
			
			playTimes = 1;
			if(user.bySex == (int)Gender.Female)
			{
				// The offset is added to the current position, so each female build shifts the
				// holder again. For slot 4, the absolute positions set by the partner build
				// replace it.
				player[nTypeIndex].transform.localPosition = player[nTypeIndex].transform.localPosition + new Vector3(35.5f,7.5f,0);
			}
		}
		else
		{
			// The partner is always paired with slot 4, and the code below relies on nTypeIndex
			// pointing there.
			nTypeIndex = 4;

	        PlayerField field1 = new PlayerField();

			field1.PlayerName = user2.strNick + "backtwo";

			
            for (int i = 0; i < 20; ++i)
            {

                field1.parts[i] = user2.defaultavatar[i];
                field1.partsEft[i] = user2.defaultavatarEft[i];

            }
			
			if(!UserMgr.getInstance.IsWholeCoat(user2.defaultavatar[(int)PlayerPart.Coat]) && user2.defaultavatar[(int)PlayerPart.Trousers] == 0)
			{
				field1.parts[(int)(PlayerPart.Trousers)] = m_ndefaultPants;
			}
			
			if(user2.defaultavatar[(int)PlayerPart.Trousers] == 0 && !UserMgr.getInstance.IsWholeCoat(user2.defaultavatar[(int)PlayerPart.Coat]))
			{
				field1.parts[(int)(PlayerPart.Trousers)] = m_ndefaultPants;
			}
			
			playerControl2.SendMessage("SetSex", user2.bySex);
			playerControl2.SendMessage("SetVIPNewLevel",user2.diamondvip);
			playerControl2.SendMessage("Create", field1);
            playerControl2.GetComponent<PlayerControl>().Create(field1, "man_talent", "woman_talent");
			
            string motionName = user2.bySex == (int)Gender.Male ? "man_talent" : "woman_talent";
            string partMotion = Singleton<AvatarInformationManager>.instance.GetMotionName(field1.parts);
            motionName = string.IsNullOrEmpty(doubleMotion) ? (string.IsNullOrEmpty(partMotion) ? motionName : partMotion) : doubleMotion;
						
			SetPlayerMotion(2, user2.bySex, motionName);
			avtShow2.avatar = playerControl2.GetComponent<PlayerControl>().Player;
			
			if(!string.IsNullOrEmpty(doubleMotion))
			{
				// If the slot-4 user wears the outfit item, that user stands at x -172.0137 and
				// the partner at -242.0137; otherwise the places swap.
				List<int> avatarPart = new List<int>(user.defaultavatar);

				if(avatarPart.Contains(avtInfo.itemCode))
				{
					player[nTypeIndex].transform.localPosition = new Vector3(-172.0137f, -215, -91);
					player2.transform.localPosition = new Vector3(-242.0137f, -215, -91);
				}
				else
				{
					player[nTypeIndex].transform.localPosition = new Vector3(-242.0137f, -215, -91);
					player2.transform.localPosition = new Vector3(-172.0137f, -215, -91);
				}
			}
			else
			{
				// Without an outfit motion, a mixed pair puts the female at (-225, -208) and the
				// male at (-232, -215). A same-sex pair puts slot 4 at x -232 and the partner at x
				// -225, both at y -208.
				if(playerControl[nTypeIndex].GetComponent<PlayerControl>().GetSex() != playerControl2.GetComponent<PlayerControl>().GetSex())
				{
					if(playerControl[nTypeIndex].GetComponent<PlayerControl>().GetSex() == (int)Gender.Female)
					{
						player2.transform.localPosition = new Vector3(-232, -215, -91);
						player[nTypeIndex].transform.localPosition = new Vector3(-225, -208, -91);
					}
					else
					{
						player2.transform.localPosition = new Vector3(-225, -208, -91);
						player[nTypeIndex].transform.localPosition = new Vector3(-232, -215, -91);	
					}
				}
				else
				{
					player[nTypeIndex].transform.localPosition = new Vector3(-232, -208, -91);
					player2.transform.localPosition = new Vector3(-225, -208, -91);
				}
			}
			
			CanPlayMotin = true;
			
			playTimes ++;
		}
		
		// Reaches 2 only through a partner build that follows a solo build.
		if(playTimes == 2)
		{
		PlayDMotion = true;
		}
    }
	
	/// <summary>
	/// idx 1 targets the slot at nTypeIndex and any other value targets the partner; the clip load
	/// starts and a coroutine then feeds the first four clips to that controller.
	/// </summary>
	void SetPlayerMotion(int idx, byte sex, string motion)
	{
		if(idx == 1)
		{
			if(sex == (int)Gender.Male)
			{
				MotionMgr.getInstance.LoadTalentMaleMotionFromResources(this, motion);
				StartCoroutine(LoadPlayerMotion(playerControl[nTypeIndex], Gender.Male, 4));
			}
			else
			{
				MotionMgr.getInstance.LoadTalentFemaleMotionFromResources(this, motion);
				StartCoroutine(LoadPlayerMotion(playerControl[nTypeIndex], Gender.Female, 4));
			}
		}
		else
		{
			if(sex == (int)Gender.Male)
			{
				MotionMgr.getInstance.LoadTalentMaleMotionFromResources(this, motion);
				StartCoroutine(LoadPlayerMotion(playerControl2, Gender.Male, 4));
			}
			else
			{
				MotionMgr.getInstance.LoadTalentFemaleMotionFromResources(this, motion);
				StartCoroutine(LoadPlayerMotion(playerControl2, Gender.Female, 4));	
			}
		}
	}
	IEnumerator LoadPlayerMotion(GameObject playerController, Gender gender, int count)
	{
		for (int i = 0; i < count; i++)
		{
			UnityEngine.AnimationClip clip = gender==Gender.Female ? MotionMgr.getInstance.GetFemaleMotion(i): MotionMgr.getInstance.GetMaleMotion(i);
			// Polls once per frame until the manager has clip i; if that clip never arrives, the
			// coroutine never finishes.
			while(clip == null)
			{
                yield return 1;
				clip = gender==Gender.Female ? MotionMgr.getInstance.GetFemaleMotion(i): MotionMgr.getInstance.GetMaleMotion(i);
			}
            playerController.SendMessage("LoadPlayerOneMotion", clip);
			// Only clip 0 is cleared from the manager after being handed over. A later load then
			// waits for slot 0 to be filled again, while clips 1 to 3 are taken as they stand.
			if(i==0)
			{
				if(gender==Gender.Female)
				{
					MotionMgr.getInstance.SetFemaleMotion(i, null);
				}
				else
				{
					MotionMgr.getInstance.SetMaleMotion(i, null);
				}
			}
		}
	}
	
	/// <summary>
	/// Destroys the built model, the first child, of each slot holder and of the partner holder,
	/// skipping null or empty holders.
	/// </summary>
	private void DestroyInfoPlayer()
	{
		foreach(GameObject p in player)
		{
			if(p != null && p.transform.childCount > 0)
			{
				DestroyImmediate(p.transform.GetChild(0).gameObject);
			}
			
		}
		
		if(player2 != null && player2.transform.childCount > 0)
		{
			DestroyImmediate(player2.transform.GetChild(0).gameObject);
		}
	}
}
