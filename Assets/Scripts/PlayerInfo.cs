/*
 * Drives a profile window for one player and, when that player is married, for their partner too.
 * Start or OpenPlayerInfo requests detail and social data. The detail reply fills user, and if it
 * reports couple state 2 it requests the partner, whose reply fills user2 because
 * UserMgr.byUserCoupleState was left nonzero. Labels, sliders and avatars are built from these
 * records. Both avatars are created only after the partner reply, and LateUpdate then plays idle
 * or paired motions. Photo, voice-sign, friend, flower, edit, family and channel actions each pair
 * a request with a reply method that reads a leading int result code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;

/// <summary>
/// Start stores the instance in m_PlayerInfo for GetInstance. The user/user2 pair, avtInfo, the
/// default coat and pants codes and playTimes are shared between the detail-reply handler,
/// CreatePlayer and LateUpdate. The order in which these fields are written matters.
/// </summary>
public class PlayerInfo : EventBehaviour
{
    public NoticeDlg PanelNotice;                           // 提示框
    public UILabel UserName;                                // 角色名
    public UILabel Lv;                                      // 等级
    public UILabel NoticeText;                              // 玩家签名
    public UILabel GoldFLowers;                             // 玫瑰花
    public UILabel ExpProgress;                             // 经验进度
    public UILabel CharmProgress;                           // 魅力进度
    public UILabel AllStar;                                 // 时装进度
    public UILabel CoupleName;                              // 伴侣等级
    public UILabel LabelCoupleName;                         // 情侣名字
    public UILabel LabelCharmLv;                            // 魅力等级
    public TweenRoll Skills;                                // 技能值
    public TweenRoll SkillValue;                            // 技能项
    public UISlider Exp;                                    // 经验条
    public UISlider Charm;                                  // 魅力条
    public UISlider Love;                                   // 爱的记录条
    public UILabel LoveValue;                               // 爱的记录值
    public GameObject HeadPic;                              // 角色头像
    public GameObject HeadCouplePic;                        // 情侣头像

    public GameObject addFriend;                            // 添加好友按钮
    public GameObject delFriend;                            // 删除更多按钮

    public GameObject sendFlower;                           // 赠送玫瑰按钮
    public GameObject teaseFriend;                          // 调戏按钮
    public GameObject privateChat;                          // 密语按钮

    /// <summary>
    /// OnEnable recreates this record with a null nick. The first detail reply fills it, and its
    /// 20-slot defaultavatar array is what CreatePlayer(0, …) copies into the viewed avatar.
    /// </summary>
    private StateRoom.User user;                            // 角色信息
    /// <summary>
    /// Only a detail reply that arrives while UserMgr.byUserCoupleState is nonzero fills this
    /// record. CreatePlayer(1, …) and the paired-motion code in LateUpdate read it.
    /// </summary>
    private StateRoom.User user2;                           // 情侣信息

    public GameObject playerControl;                        // 玩家列
    public GameObject player;                               // 玩家列
    public GameObject playerControl2;                       // 玩家列情侣
    public GameObject player2;                              // 玩家列情侣
    public GameObject PanelWaiting;                         // 等待面板
    public UISprite RingPic;                                // 戒指贴图
    public StateGuide guide = null;						// 新手指引管理器
    private UIAvatarShow avtShow;                           // 换装管理器
    private UIAvatarShow avtShow2;                          // 换装管理器
    public GameObject PanelGuideAddFriend = null;           // 新手指引第一步
    public GameObject PanelGuideCharm = null;               // 新手指引第二步
    /// <summary>
    /// Set once playTimes reaches 2 in CreatePlayer. LateUpdate then plays the fixed couple poses
    /// when neither outfit carries a double-motion item.
    /// </summary>
    private bool PlayDMotion = false;                       // 是否播放双人动作
    /// <summary>
    /// Cleared when a successful detail reply is being applied. CreatePlayer sets it again only
    /// when the needed avatar objects exist, and it gates all motion switching in LateUpdate.
    /// </summary>
    private bool CanPlayMotin = false;                      // 是否可以播放动作
    /// <summary>
    /// Incremented by each CreatePlayer call, one per avatar built; PlayDMotion turns on when it
    /// equals 2.
    /// </summary>
    private byte playTimes = 0;                             // 播动作次数
    private GameObject RingEftGo;                           // 戒指特效
    public GameObject ButoonList;                           // 按钮列
    public UIPanelAlpha recording;                          // 录制面板
    public UIPanel loudness;
    public PopupMask popupMask;
    private float _volume;                                  // 系统音效
    private bool isPlayRecord = false;                      // 播放状态
    public MonoBehaviour voiceReceiver;
    private bool m_bIsOpenImagePick = false;                // 打开照片
    private int m_nIsReceiveUserDetailAndSocailInfo = 0;    // 是否接收结束
    public UILabel VoiceSignLabel;                          // 语音签名
    public GameObject VoiceRecordBtn;                       // 录制声音
    public UILabel PlayerDistance;                          // 玩家距离
    public GameObject ButtonDownVoice = null;               // 播放语音
    public UILabel LabelSocialProvince;                     // 省份
    public UILabel LabelSocialCity;                         // 城市
    public UILabel LabelSocialZodiac;                       // 星座
    public UILabel LabelStarFashion;                        // 时装
    public UILabel LabelStarFashionNext;                    // 时装
    public GameObject PlayerSignBG = null;
    public GameObject PlayerVoiceBG = null;
    public GameObject PlayerVoiceTip = null;
    public GameObject PlayerPhotoPanel = null;
    public GameObject PlayerPhotoTip = null;
    public GameObject PlayerHead = null;
    /// <summary>
    /// Kept so the ring effect asset can be unloaded under the same name in OnDestroy, in
    /// OpenPrivateChatDlg and before a new primary detail reply is applied. Null or empty means
    /// there is nothing to unload.
    /// </summary>
    private string ringEftName = null;                      // 特效名字

    public GameObject LocalOpenButton;                      // 配置按钮打开
    public GameObject LocalCloseButton;                     // 配置按钮关闭
    public GameObject LocalGoButton;                        // 配置按钮改变
    public UILabel localLabel;                              // 本地文字

    private PlayerInformationManager.PlayerType _playerType; // 玩家类型

    public UISlicedSprite SpriteVIP;
	public UISlicedSprite SpriteVIPNew;
    public GameObject UCVIP ;
    public GameObject UCVIPCouple ;
    public GameObject PlayerInfoPlayerCharm;                // 魅力
    public GameObject PlayerInfoPlayerCharmDes;

	public UILabel LabelGlod = null;                        // 金币
	public UILabel LabelCoin = null;                        // 钻石
    //---------------
    public GameObject[] PanelInfo;                          // 详细信息基础信息好友信息排行信息其他信息
    public GameObject PanelPlayerInfo = null;               // 面板详细信息
    public GameObject PanelListView = null;                 // 面板列表试图
    /// <summary>
    /// Entry 4 is checked at the end of every detail reply except result 1, so the business-card
    /// tab is the one shown after data arrives.
    /// </summary>
    public UICheckbox[] PanelInfoCheckList;                 // 详细全选
    public GameObject ButtonPlayerInfo = null;              // 详细按钮

    private RoomChatDlg _PanelChat;

    /// <summary>
    /// Default coat and pants item codes from the latest detail reply; either branch overwrites
    /// them. They restore a split outfit when a whole-body coat is involved and are the fallback
    /// pants in CreatePlayer. Both are −1 until a reply arrives.
    /// </summary>
    private int m_ndefaultCoats = -1;                       // 默认上衣
    private int m_ndefaultPants = -1;                       // 默认裤子

    public GameObject PanelFullPhoto;                       // 全屏图片
    public GameObject CloseFullPhotoBtn;                    // 关闭全屏图片
    public GameObject FullPhotoTexture;                     // 全屏图片贴图

    public GameObject FileBtn;                              // 文件

    /// <summary>
    /// The userIdx of whichever record last matched TargetName in a detail reply. OnTeaseReq sends
    /// this index.
    /// </summary>
    public int targetUserIndex = 0;
    public GameObject VoiceImage;                           // 语音图标
	public UILabel LabelConsume; 							// 消费排名
    public UILabel LabelLevel;                              // 等级排名
    public UILabel LabelCharm;                              // 魅力排名 
    public UILabel LabelCouple;                             // 爱情
    public UILabel LabelSkill;                              // 技艺排名
    public UILabel LabelAge;                                // 年龄
    public UILabel LabelSign;                               // 签名
    public UILabel LabelZodiac;                             // 星座
    public UILabel LabelProvince;                           // 省份
    public UILabel LabelCity;                               // 城市
    public UILabel XingLabelVal01;                          // 星值01
    public UILabel XingLabelVal02;                          // 星值02
    public UILabel LabelSignCouple;                         // 情侣签名

    public UISlicedSprite SpriteVIPCouple;
    public UISlicedSprite SpriteVIPNewCouple;
    public UISprite AddCoinSprite;                          // 加钻石按钮
    public UISprite AddGoldSprite;                          // 加金币按钮

    public GameObject PanelThree = null;                    // 选择省城市星座
    public GameObject PanelEdit = null;                     // 输入
    public UIInput ModifyEdit = null;
    public UIInputValidator ModifyEditState = null;
    /// <summary>
    /// The name being viewed, copied from UserMgr.TargetName when the primary detail reply arrives.
    /// Comparing it with the own user name decides edit rights and which action buttons show.
    /// </summary>
    private string TargetName = string.Empty;               // 角色名
    
    /// <summary>
    /// The double-motion item taken from the viewed player's outfit. The partner's item replaces it
    /// when that one has a lower priority value. It stays null when neither outfit has such an
    /// item.
    /// </summary>
    private AvatarInformationManager.AvatarInformation avtInfo;

    private byte byEditSelect = 0;                          // 编辑状态
    
    private GameObject FootEffect = null;                   // 脚下特效
    private GameObject FootEffectCouple = null;             // 脚下特效

    public PopupClose ButtonClose;
    /// <summary>
    /// Timestamp base name in the yyyyMMddHHmmss pattern for the photo being added. The small and
    /// full uploads append _s.txt and .txt to it.
    /// </summary>
    public string uploadPhotoName = string.Empty;


    /// <summary>
    /// Planet and channel of the viewed player, read near the end of the primary detail reply. A
    /// channel of 255, the initial value, is treated as no channel; it greys out the go button and
    /// shows the TIP2 text.
    /// </summary>
    private ushort wPlanetID = (ushort)255;
    private ushort wChannelID = (ushort)255;

    /// <summary>
    /// Values sent with an edit request are held here. The matching set-ACK copies them into the
    /// labels only on result 0.
    /// </summary>
    private string m_strZodic = string.Empty;
    private string m_strAge = string.Empty;
    private string m_strSign = string.Empty;

    /// <summary>
    /// Indexed by the last decimal digit of a flower item ID in the send-flower reply and parsed
    /// with int.Parse. For example, an ID ending in 4 maps to "120".
    /// </summary>
    private readonly string[] CHARM_VALUE = { string.Empty, "10", "20", "60", "120", "300", "60", "120", "300" };

    private static PlayerInfo m_PlayerInfo;
    /// <summary>
    /// Returns the instance stored in Start, so it is null until some PlayerInfo's Start has run.
    /// </summary>
    public static PlayerInfo GetInstance()
    {
        return m_PlayerInfo;
    }

    /// <summary>
    /// Found lazily: the UIRoot above this object is checked for a StateRoom, and if there is none,
    /// for a StateLobby. The first non-null result is cached. In any other scene the value stays
    /// null, and OpenPrivateChatDlg then does nothing.
    /// </summary>
    public RoomChatDlg PanelChat
    {
        get
        {
            if (_PanelChat == null)
            {
                UIRoot root = NGUITools.FindInParents<UIRoot>(this.gameObject);
                StateRoom room = root.GetComponent<StateRoom>();
                if (room == null)
                {
                    StateLobby loby = root.GetComponent<StateLobby>();
                    if (loby != null)
                    {
                        _PanelChat = loby.PanelChat;
                    }
                }
                else
                {
                    _PanelChat = room.PanelChat;
                }
            }
            return _PanelChat;
        }
    }

    /// <summary>
    /// For the own profile the head time comes from UserMgr instead of the record, so the current
    /// local value is used rather than the one in the last reply.
    /// </summary>
    public string userHead
    {
        get
        {
            return user.strNick == UserMgr.getInstance.UserName ? UserMgr.getInstance.StrHeadTime : user.strHeadTime;
        }
    }
    /// <summary>
    /// 爱人头像地址
    /// </summary>
    public string coupleHead
    {
        get
        {
            return user2.strHeadTime;
        }
    }
    /// <summary>
    /// Closes the file browser by sending it OnClick, then schedules the camera shutdown one frame
    /// later through close2.
    /// </summary>
    private void close()
    {
        // 关闭浏览
        FileBrowser.GetInstance().SendMessage("OnClick");
        cameraClose();
    }

    // 拍照
    private void cameraClose()
    {
        StartCoroutine(close2());
    }

    // 裁剪
    private void CutWindowClose()
    {
        // 用户退出Croper
        PicCutController.GetInstance().SendMessage("OnClick");
    }

    /// <summary>
    /// Waits one frame, then destroys and clicks the camera controller, but only if one exists.
    /// </summary>
    private IEnumerator close2()
    {
        yield return 1;

        // 关闭摄像头
        if (CamController.GetInstance() != null)
        {
            CamController.GetInstance().myDestroy();

            // 用户退出相机
            CamController.GetInstance().SendMessage("OnClick");
        }
    }

    /// <summary>
    /// Runs once. It records the instance, subscribes to the photo callback (removed again in
    /// OnDestroy), hides the info button in the garden, hides the skill panel and shows both cash
    /// values. It then opens according to the stored mode: TargetName mode requests the own
    /// profile, and Person mode requests it and switches to the list view. byUserCoupleState is
    /// cleared so the first detail reply is read as the primary player.
    /// </summary>
    void Start()
    {
        PlayerInfoPlayerCharm.SetActive(false);

        m_PlayerInfo = this;

        PlatformListener.OnTakePhotoSuccessHandler += OnTakePhotoSuccessHandler;

        if (ModelLocator.getInstance.CurState == State.StateGarden && ButtonPlayerInfo != null)
        {
            ButtonPlayerInfo.SetActive(false);
        }

        SkillValue.transform.parent.gameObject.SetActive(false);

        LabelGlod.text = UserMgr.getInstance.GCash.ToString();
        LabelCoin.text = UserMgr.getInstance.MCash.ToString();

        if (UserMgr.getInstance.byStatePlayerInfo == (byte)PlayerInformationManager.PlayerType.TargetName)
        {
            OpenPlayerInfo(string.Empty);
        }
        else if (UserMgr.getInstance.byStatePlayerInfo == (byte)PlayerInformationManager.PlayerType.Person)
        {
            UserMgr.getInstance.byUserCoupleState = 0;
            Singleton<SocialInfoManager>.instance.isPlayerIsMine = true;
            Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_SOCIAL_USERDETAIL_REQ, UserMgr.getInstance.UserName);
            UserMgr.getInstance.TargetName = UserMgr.getInstance.UserName; // 列表模式也显示自己的资料
            Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_OTHER, (byte)SubMSG.MSG_OTHER_BASE_USER_SOCIAL_INFO_REQ, UserMgr.getInstance.UserName);
            OpenPanelPlayerInfo();
        }
        UserMgr.getInstance.byUserCoupleState = 0;

        // With the shield flag on, every voice, sign and photo element is hidden and the head
        // collider is disabled. The same block runs again in OpenPlayerInfo and after each
        // social-info reply, because those paths switch some of these objects back on.
        if (UserMgr.getInstance.isShieldSystem)
        {
            VoiceImage.SetActive(false);
            VoiceSignLabel.gameObject.SetActive(false);
            VoiceRecordBtn.SetActive(false);
            ButtonDownVoice.SetActive(false);
            LabelSign.gameObject.SetActive(false);
            PlayerSignBG.SetActive(false);
            PlayerVoiceBG.SetActive(false);
            PlayerVoiceTip.SetActive(false);
            PlayerPhotoPanel.SetActive(false);
            PlayerPhotoTip.SetActive(false);
            PlayerHead.GetComponent<BoxCollider>().enabled = false;
        }
    }

    /// <summary>
    /// An empty name means the own profile: the record button shows and isPlayerIsMine is set. A
    /// non-empty name views another player instead. In both cases a user-detail request and a
    /// base-social-info request go out, with UserMgr.TargetName set between them. The
    /// download-voice button starts hidden until the social reply reports a voice sign.
    /// </summary>
    private void OpenPlayerInfo(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            VoiceRecordBtn.SetActive(true);
            Singleton<SocialInfoManager>.instance.isPlayerIsMine = true;
            Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_SOCIAL_USERDETAIL_REQ, UserMgr.getInstance.UserName);
            UserMgr.getInstance.TargetName = UserMgr.getInstance.UserName;
            Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_OTHER, (byte)SubMSG.MSG_OTHER_BASE_USER_SOCIAL_INFO_REQ, UserMgr.getInstance.UserName);
            ButtonDownVoice.SetActive(false);
        }
        else
        {
            VoiceRecordBtn.SetActive(false);
            Singleton<SocialInfoManager>.instance.isPlayerIsMine = false;
            Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_SOCIAL_USERDETAIL_REQ, name);
            UserMgr.getInstance.TargetName = name;
            Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_OTHER, (byte)SubMSG.MSG_OTHER_BASE_USER_SOCIAL_INFO_REQ, name);
            ButtonDownVoice.SetActive(false);
        }

        if (UserMgr.getInstance.isShieldSystem)
        {
            VoiceImage.SetActive(false);
            VoiceSignLabel.gameObject.SetActive(false);
            VoiceRecordBtn.SetActive(false);
            ButtonDownVoice.SetActive(false);
            LabelSign.gameObject.SetActive(false);
            PlayerSignBG.SetActive(false);
            PlayerVoiceBG.SetActive(false);
            PlayerVoiceTip.SetActive(false);
            PlayerPhotoPanel.SetActive(false);
            PlayerPhotoTip.SetActive(false);
            PlayerHead.GetComponent<BoxCollider>().enabled = false;
        }
    }

    /// <summary>
    /// Runs on every activation. It requests the charm prefab, whose load callback instantiates it
    /// once, and replaces both records with empty ones so an earlier nick cannot match. It also
    /// clears the couple labels, binds the avatar-show components and starts the guide check.
    /// avtShow2 is bound here only when the local user is married; otherwise the detail reply binds
    /// it when the viewed player is.
    /// </summary>
    void OnEnable()
    {
        // 加载魅力值
        Singleton<AssetManager<GameObject>>.instance.folder = "Data";
        Singleton<AssetManager<GameObject>>.instance.LoadAsset(this, "PlayerCharm/PlayerCharm", "PlayerCharm", OnPlayerCharmLoadFinish);

        user = new StateRoom.User();
        user2 = new StateRoom.User();

        user.strNick = null;
        user2.strNick = null;

        CoupleName.text = string.Empty;
        LabelCoupleName.text = string.Empty;

        avtShow = player.GetComponent<UIAvatarShow>();
        if (UserMgr.getInstance.byCoupleState == 2)
        {
            avtShow2 = player2.GetComponent<UIAvatarShow>();
        }

        StartCoroutine(UpdateNewStep());

        ringEftName = null;

    }

    void OnPlayerCharmLoadFinish(GameObject asset, object[] args)
    {
        // Instantiates the charm prefab under PlayerInfoPlayerCharm only when no instance exists,
        // so repeated enables do not stack copies.
        if( null == PlayerInfoPlayerCharmDes )
        {
            PlayerInfoPlayerCharmDes = Resource.LoadGameObject( asset, PlayerInfoPlayerCharm, true );
        }
    }

    /// <summary>
    /// Records which kind of info was asked for and shows the waiting panel. Nothing here hides it
    /// again.
    /// </summary>
    private void ShowPanelInfo(PlayerInformationManager.PlayerType playerType)
    {
        // 等待
        _playerType = playerType;
        PanelWaiting.SetActive(true);
    }

    private void SendPlayerName(string name)
    {
        TargetName = name;
    }

    /// <summary>
    /// Each frame, while CanPlayMotin is set, switches the avatars to a random motion variant. r
    /// ranges over 0 to 5 because the int form of Random.Range excludes its upper bound. It is
    /// padded to two digits, so r = 3 gives the suffix _03. Afterward, each foot effect is moved to
    /// its avatar's footsteps bone whether or not motions played.
    /// </summary>
    void LateUpdate()
    {
        if (CanPlayMotin)
        {
            // This branch is taken when there is no partner label, or when the chosen outfit item
            // carries a double motion. The other branch needs a partner and PlayDMotion.
            if (LabelCoupleName.text == string.Empty || (avtInfo != null && avtInfo.isDoubleMotion))
            {
                int r = UnityEngine.Random.Range(0, 6);
                playerControl.SendMessage("IsPlayingAnim");                             // 播放可选动作
                if (LabelCoupleName.text != string.Empty && avtInfo != null && avtInfo.isDoubleMotion)
                {
                    playerControl2.SendMessage("IsPlayingAnim");                        // 播放可选动作

                    // When the item lacks either gendered motion, each avatar falls back to its
                    // own outfit's motion item with the same suffix. If that outfit has no
                    // double-motion item, the avatar gets the plain numeric variant r.
                    if (string.IsNullOrEmpty(avtInfo.femaleMotion) || string.IsNullOrEmpty(avtInfo.maleMotion))
                    {
                        AvatarInformationManager.AvatarInformation avtInfo1 = Singleton<AvatarInformationManager>.instance.MotionAvatar(user.defaultavatar);
                        if (avtInfo1 != null && avtInfo1.isDoubleMotion)
                        {
                            playerControl.SendMessage("AnimationCrossFade", avtInfo1.motion + "_" + r.ToString().PadLeft(2, '0'));
                        }
                        else
                        {
                            playerControl.SendMessage("AnimationCrossFade", r);
                        }

                        AvatarInformationManager.AvatarInformation avtInfo2 = Singleton<AvatarInformationManager>.instance.MotionAvatar(user2.defaultavatar);
                        if (avtInfo2 != null && avtInfo2.isDoubleMotion)
                        {
                            playerControl2.SendMessage("AnimationCrossFade", avtInfo2.motion + "_" + r.ToString().PadLeft(2, '0'));
                        }
                        else
                        {
                            playerControl2.SendMessage("AnimationCrossFade", r);
                        }
                    }
                    else
                    {
                        // Otherwise both avatars play the item's motion for their own sex with the
                        // same r, so the two halves of the paired motion stay on the same variant.
                        if (user.bySex == (byte)Sex.WOMAN)
                        {
                            string actionName = avtInfo.femaleMotion + "_" + r.ToString().PadLeft(2, '0');
                            playerControl.SendMessage("AnimationCrossFade", actionName);
                        }
                        else
                        {
                            string actionName = avtInfo.maleMotion + "_" + r.ToString().PadLeft(2, '0');
                            playerControl.SendMessage("AnimationCrossFade", actionName);
                        }

                        if (user2.bySex == (byte)Sex.WOMAN)
                        {
                            string actionName = avtInfo.femaleMotion + "_" + r.ToString().PadLeft(2, '0');
                            playerControl2.SendMessage("AnimationCrossFade", actionName);
                        }
                        else
                        {
                            string actionName = avtInfo.maleMotion + "_" + r.ToString().PadLeft(2, '0');
                            playerControl2.SendMessage("AnimationCrossFade", actionName);
                        }

                        // Both avatars must contain a child named after ((PlayerPart)avtInfo.part)
                        // that carries an AvatarPartAnim. The layer change is skipped when either
                        // avatar or either part object is missing.
                        if (avtShow != null && avtShow2 != null && avtShow.avatar != null && avtShow2.avatar != null)
                        {
                            string partName = ((PlayerPart)avtInfo.part).ToString();
                            GameObject avatarPart = avtShow.avatar.transform.Find(partName).GetComponent<AvatarPartAnim>().avatarPart;
                            GameObject avatarOtherPart = avtShow2.avatar.transform.Find(partName).GetComponent<AvatarPartAnim>().avatarPart;
                            if (avatarPart != null && avatarOtherPart != null)
                            {
                                // 动作部件属于哪一方，就隐藏另一方的同一部件
                                if (new System.Collections.Generic.List<int>(user.defaultavatar).Contains(avtInfo.itemCode))
                                {
                                    foreach (Transform avt in avatarOtherPart.GetComponentsInChildren<Transform>())
                                    {
                                        avt.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
                                    }
                                }
                                else
                                {
                                    foreach (Transform avt in avatarPart.GetComponentsInChildren<Transform>())
                                    {
                                        avt.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without a partner, the single avatar cross-fades to the numeric variant r.
                    playerControl.SendMessage("AnimationCrossFade", r);                 // 播放可选动作
                }
            }
            else if (LabelCoupleName.text != string.Empty && PlayDMotion)
            {
                playerControl.SendMessage("IsPlayingAnim");                             // 播放可选动作
                playerControl2.SendMessage("IsPlayingAnim");                            // 播放可选动作
                PlayMotion();                                                           // 播放双人动作

                if (player.transform.childCount > 0)
                {
                    if (player.transform.GetChild(0).gameObject.animation.IsPlaying("m_flystay"))
                        player.transform.GetChild(0).animation.Stop();
                    else if (player.transform.GetChild(0).gameObject.animation.IsPlaying("w_flystay"))
                        player.transform.GetChild(0).animation.Stop();
                }

                if (player2.transform.childCount > 0)
                {
                    if (player2.transform.GetChild(0).gameObject.animation.IsPlaying("m_flystay"))
                        player2.transform.GetChild(0).animation.Stop();
                    else if (player2.transform.GetChild(0).gameObject.animation.IsPlaying("w_flystay"))
                        player2.transform.GetChild(0).animation.Stop();
                }
            }
        }

        // Each foot effect is pinned 0.05 units below the Bip01 Footsteps bone, so a bone at y
        // 1.20 puts the effect at y 1.15. x and z follow the bone unchanged.
        foreach (Transform go in player.GetComponentsInChildren<Transform>())
        {
            if (go.name == ("Bip01 Footsteps") && FootEffect != null)
            {
                FootEffect.transform.position = new Vector3(go.position.x, go.position.y - 0.05f, go.position.z);
            }
        }

        foreach (Transform go in player2.GetComponentsInChildren<Transform>())
        {
            if (go.name == ("Bip01 Footsteps") && FootEffectCouple != null)
            {
                FootEffectCouple.transform.position = new Vector3(go.position.x, go.position.y - 0.05f, go.position.z);
            }
        }
    }

    void OnFootEffectLoadFinish(GameObject asset, object[] args)
    {
        // Instantiates the foot halo and hands attachment to a coroutine, because the avatar child
        // may not exist yet.
        FootEffect = Instantiate(asset) as GameObject;
        StartCoroutine(WaitFootEft());
    }

    /// <summary>
    /// Polls each frame until player has a child avatar, and stops if player is destroyed
    /// meanwhile. It then parents the effect to that avatar at half scale with zero local rotation.
    /// player's layer is copied onto the effect and every child, so the effect renders with the
    /// avatar.
    /// </summary>
    IEnumerator WaitFootEft()
    {
        if (player == null)
        {
            yield break;
        }

        while (player.transform.GetChildCount() == 0)
        {
            yield return 1;
            if (player == null)
            {
                yield break;
            }
        }

        if (FootEffect == null || player == null)
        {
            yield break;
        }

        FootEffect.transform.parent = player.transform.GetChild(0);
        FootEffect.transform.localScale = Vector3.one * 0.5f;
        FootEffect.transform.localEulerAngles = new Vector3(0, 0, 0);
        FootEffect.layer = player.layer;
        foreach (Transform go in FootEffect.GetComponentsInChildren<Transform>())
        {
            go.gameObject.layer = player.layer;
        }
    }

    void OnFootEffectCoupleLoadFinish(GameObject asset, object[] args)
    {
        // Same as OnFootEffectLoadFinish, but for the partner's effect, attached through
        // WaitFootCoupleEft to player2.
        FootEffectCouple = Instantiate(asset) as GameObject;
        StartCoroutine(WaitFootCoupleEft());
    }

    /// <summary>
    /// Mirror of WaitFootEft for player2 and FootEffectCouple, including the early exits when
    /// player2 or the effect is gone.
    /// </summary>
    IEnumerator WaitFootCoupleEft()
    {
        if (player2 == null)
        {
            yield break;
        }

        while (player2.transform.GetChildCount() == 0)
        {
            yield return 1;
            if (player2 == null)
            {
                yield break;
            }
        }

        if (FootEffectCouple == null || player2 == null)
        {
            yield break;
        }

        FootEffectCouple.transform.parent = player2.transform.GetChild(0);
        FootEffectCouple.transform.localScale = Vector3.one * 0.5f;
        FootEffectCouple.transform.localEulerAngles = new Vector3(0, 0, 0);
        FootEffectCouple.layer = player2.layer;
        foreach (Transform go in FootEffectCouple.GetComponentsInChildren<Transform>())
        {
            go.gameObject.layer = player2.layer;
        }
    }

    public void OnDestroy()
    {
        // Resets the shared info mode and list type, so the next window starts from the default
        // mode.
        UserMgr.getInstance.byStatePlayerInfo = 0;
        Singleton<PlayerInformationManagerNew>.instance.playerType = PlayerInformationManagerNew.PlayerType.All;

        // Each instance is destroyed and its asset unloaded with the same callback it was loaded
        // with. The ring unload is skipped when no ring name was recorded.
        if (FootEffect != null)
        {
            DestroyImmediate(FootEffect);
        }

        var dataMgr = Singleton<AssetManager<GameObject>>.instance;
        dataMgr.Unload("jiaoxia_yinfu_p3", OnFootEffectLoadFinish);

        if (FootEffectCouple != null)
        {
            DestroyImmediate(FootEffectCouple);
        }

        dataMgr.Unload("jiaoxia_yinfu_p3", OnFootEffectCoupleLoadFinish);

        if (RingEftGo != null)
        {
            DestroyImmediate(RingEftGo);
        }

        if (!string.IsNullOrEmpty(ringEftName))
        {
            dataMgr.Unload(ringEftName, OnRingEftLoadFinish);
        }

        if (PlayerInfoPlayerCharmDes != null)
        {
            DestroyImmediate(PlayerInfoPlayerCharmDes);
        }

        dataMgr.Unload("PlayerCharm/PlayerCharm", "PlayerCharm", OnPlayerCharmLoadFinish);
        // Unsubscribing here balances the subscription made in Start.
        PlatformListener.OnTakePhotoSuccessHandler -= OnTakePhotoSuccessHandler;
    }

    /// <summary>
    /// 播放双人动作
    /// </summary>
    void PlayMotion()
    {
        // Guarded by PlayDMotion. The pose is chosen one frame later in WaitMinute, and LateUpdate
        // calls this every frame while its couple branch is taken.
        if (!PlayDMotion)
        {
            return;
        }

        StartCoroutine(WaitMinute());
    }

    /// <summary>
    /// Picks the pose from the sexes reported by both PlayerControl components. Two women get
    /// pose_WW_R and pose_WW_L, and two men get pose_MM_R and pose_MM_L, with the second side
    /// starting one frame after the first. A mixed pair plays pose_woman_qing or pose_man_qing per
    /// avatar in the same frame. Any other combination plays nothing.
    /// </summary>
    IEnumerator WaitMinute()
    {
        yield return 1;

        if (playerControl.GetComponent<PlayerControl>().GetSex() == (byte)Sex.WOMAN && playerControl2.GetComponent<PlayerControl>().GetSex() == (byte)Sex.WOMAN)
        {
            playerControl.SendMessage("AnimationCrossFade", "pose_WW_R");
            yield return 1;
            playerControl2.SendMessage("AnimationCrossFade", "pose_WW_L");
        }
        else if (playerControl.GetComponent<PlayerControl>().GetSex() == (byte)Sex.MAN && playerControl2.GetComponent<PlayerControl>().GetSex() == (byte)Sex.MAN)
        {
            playerControl.SendMessage("AnimationCrossFade", "pose_MM_R");
            yield return 1;
            playerControl2.SendMessage("AnimationCrossFade", "pose_MM_L");
        }
        else if (playerControl.GetComponent<PlayerControl>().GetSex() == (byte)Sex.WOMAN && playerControl2.GetComponent<PlayerControl>().GetSex() == (byte)Sex.MAN
            || playerControl.GetComponent<PlayerControl>().GetSex() == (byte)Sex.MAN && playerControl2.GetComponent<PlayerControl>().GetSex() == (byte)Sex.WOMAN)
        {
            if (playerControl.GetComponent<PlayerControl>().GetSex() == (byte)Sex.WOMAN)
            {
                playerControl.SendMessage("AnimationCrossFade", "pose_woman_qing");
            }
            else
            {
                playerControl.SendMessage("AnimationCrossFade", "pose_man_qing");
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
    /// 更新照片信息
    /// </summary>
    private void UpdatePhotoInfo()
    {
        // For each slot with a URL, loads the thumbnail by inserting _s before .txt, so 12.txt
        // becomes 12_s.txt under the photo catalog. Replace changes every .txt occurrence in the
        // name. The false/true flags send the texture straight into slot index.
        for (int index = 0; index < Singleton<SocialInfoManager>.instance.PlayerPhotoCount; index++)
        {
            if (Singleton<SocialInfoManager>.instance[index].showPhotoURl != null)
            {
                string showPhotoName = Singleton<SocialInfoManager>.instance[index].showPhotoURl;
                showPhotoName = showPhotoName.Replace(".txt", "_s.txt");
                StartCoroutine(LoadSocialPhoto(Singleton<SocialInfoManager>.instance.GetPhotoCatalog() + showPhotoName, false, true, index));
            }
        }
    }

    /// <summary>
    /// 拍照成功回调
    /// </summary>
    void OnTakePhotoSuccessHandler(string json)
    {
        // Acts only while addPhoto has marked a slot as being filled. It points TargetPhotoURL at
        // the targetPhoto file under persistentDataPath and starts the add request through
        // imageEvent. The json argument is not read.
        if (Singleton<SocialInfoManager>.instance.isSelectSocialPhoto)
        {
            Singleton<SocialInfoManager>.instance.TargetPhotoURL = "file:///" + Application.persistentDataPath + "/targetPhoto";
            imageEvent();
        }
    }

    void MSG_OTHER_BASE_USER_SOCIAL_INFO_ACK(Message msg)
    {
        // Result 0 carries, in order, the target user ID, province, city, latitude, longitude,
        // voice-sign length, photo count, that many photo URLs and the fashion-star value. The
        // pops must stay in this order. Result 1 shows an error prompt. The shield block below
        // runs in every case.
        int result = 0;
        msg.Clear();
        msg.Pop(ref result);

        if (result == 0)// 成功
        {
            string province = string.Empty;
            string city = string.Empty;
            byte voicesignlength = 0;
            int photonum = 0;
            float lat = 0;
            float lon = 0;
            string targetUserID = string.Empty;
            int starFashion = 0;

            msg.Pop(ref targetUserID).Pop(ref province).Pop(ref city).Pop(ref lat).Pop(ref lon).Pop(ref voicesignlength).Pop(ref photonum);
            Singleton<SocialInfoManager>.instance.PlayerPhotoUrl.Clear();
            for (int index = 0; index < photonum; index++)
            {
                string photoURL = string.Empty;
                msg.Pop(ref photoURL);
                Singleton<SocialInfoManager>.instance.PlayerPhotoUrl.Add(photoURL);
            }
            msg.Pop(ref starFashion);
            // A negative distance, or no location, gives the error text. A distance below 0.1 km
            // shows 0.1km, and anything larger shows one decimal, so 12.34 becomes 12.3km. A
            // latitude or longitude below 1 then overrides all of this with the error text, and
            // the own profile finally overrides it with --.
            if (GPSManager.getInstance.GetDistanceWithMine(lat, lon) < 0)
            {
                PlayerDistance.text = UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_DISTANCE_ERROR1];
            }
            else if (GPSManager.getInstance.isGetLBS)
            {
                if ((float)GPSManager.getInstance.GetDistanceWithMine(lat, lon) < 0.1)
                {
                    PlayerDistance.text = "0.1km";
                }
                else
                {
                    PlayerDistance.text = ((float)GPSManager.getInstance.GetDistanceWithMine(lat, lon)).ToString("f1") + "km";
                }
            }
            else
            {
                PlayerDistance.text = UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_DISTANCE_ERROR1];
            }

            if (lat < 1 || lon < 1)
            {
                PlayerDistance.text = UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_DISTANCE_ERROR1];
            }

            // A length of 0 shows the no-voice tip and hides the play controls. Otherwise the
            // length is formatted into TIP2. DownLoadPlayerVoiceSign compares against the TIP1
            // text to decide whether there is anything to fetch.
            if( voicesignlength == 0 )
            {
                VoiceImage.SetActive(false);
                VoiceSignLabel.text = UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_VOICE_SIGN_TIP1];
                ButtonDownVoice.SetActive(false);

            }else
            {
                VoiceImage.SetActive(true);
                string info = UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_VOICE_SIGN_TIP2];
                info = string.Format(info, voicesignlength);
                VoiceSignLabel.text = info;
                ButtonDownVoice.SetActive(true);
            }

            LabelStarFashionNext.text=starFashion.ToString();

            Singleton<SocialInfoManager>.instance.TargetUserID = targetUserID;
            // Only for another player does the photo count follow the received URL list and the
            // record button hide. For the own profile, the download and record buttons are forced
            // on.
            if (!Singleton<SocialInfoManager>.instance.isPlayerIsMine)
            {
                Singleton<SocialInfoManager>.instance.PlayerPhotoCount = Singleton<SocialInfoManager>.instance.PlayerPhotoUrl.Count;
                VoiceRecordBtn.gameObject.SetActive(false);
            }
            else
            {
                ButtonDownVoice.SetActive(true);
                VoiceRecordBtn.gameObject.SetActive(true);
                PlayerDistance.text = "--";
            }

            // A province or city holding the literal text Uninitialized JsonData is shown as the
            // distance-error text instead.
            if (city.Equals("Uninitialized JsonData") || province.Equals("Uninitialized JsonData"))
            {
                LabelSocialProvince.text = UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_DISTANCE_ERROR1];
                LabelSocialCity.text = UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_DISTANCE_ERROR1];
            }
            else
            {
                LabelSocialProvince.text = province;
                LabelSocialCity.text = city;
            }

            // Slots are reinitialised from the new URL list, and then thumbnails are requested for
            // the slots that have a URL.
            Singleton<SocialInfoManager>.instance.initSocialPhoto();
            UpdatePhotoInfo();
        }
        else if (result == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.TEASE_ERR_1], new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
        }

        if (UserMgr.getInstance.isShieldSystem)
        {
            VoiceImage.SetActive(false);
            VoiceSignLabel.gameObject.SetActive(false);
            VoiceRecordBtn.SetActive(false);
            ButtonDownVoice.SetActive(false);
            LabelSign.gameObject.SetActive(false);
            PlayerSignBG.SetActive(false);
            PlayerVoiceBG.SetActive(false);
            PlayerVoiceTip.SetActive(false);
            PlayerPhotoPanel.SetActive(false);
            PlayerPhotoTip.SetActive(false);
            PlayerHead.GetComponent<BoxCollider>().enabled = false;
        }
    }

    void MSG_OTHER_BASE_DELETE_PHOTO_ACK(Message msg)
    {
        // On success the waiting panel is shown and the photo list is requested again. This
        // handler does not hide the panel afterward.
        int result = 0;
        msg.Clear();
        msg.Pop(ref result);

        if (result == 0)// 成功
        {
            PanelWaiting.SetActive(true);
            // 获取所有照片名
            Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_OTHER, (byte)SubMSG.MSG_OTHER_ADD_USER_PHOTO_REQ, UserMgr.getInstance.UserName);
        }
        else if (result == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_PHOTO_ERR3], new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
        }
    }

    void MSG_OTHER_ADD_PHOTO_ACK(Message msg)
    {
        // On success the upload counter is reset and the chain in LoadSocialPhoto starts with the
        // local small image (TargetPhotoURL + _s.jpg) for the selected slot. Results 1 and 2 hide
        // the waiting panel and show different errors.
        int result = 0;
        msg.Clear();
        msg.Pop(ref result);

        if (result == 0)// 成功
        {
            Singleton<SocialInfoManager>.instance.uploadPhotoCount = 0;
            StartCoroutine(LoadSocialPhoto(Singleton<SocialInfoManager>.instance.TargetPhotoURL + "_s.jpg", true, true, Singleton<SocialInfoManager>.instance.selectedItem));
        }
        else if (result == 1)
        {
            PanelWaiting.SetActive(false);
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_PHOTO_ERR1], new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
        }
        else if (result == 2)
        {
            PanelWaiting.SetActive(false);
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_PHOTO_ERR2], new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
        }
    }

    void MSG_OTHER_UPDATE_SOCIAL_PHOTO_ACK(Message msg)
    {
        // The waiting panel is hidden first in every case. On success the URL list is rebuilt from
        // a count followed by that many strings, and then the slots and thumbnails are refreshed.
        // Results 1 and 2 show the same prompt.
        PanelWaiting.SetActive(false);
        int result = 0;
        msg.Clear();
        msg.Pop(ref result);
        if (result == 0)// 成功
        {
            int photoCount = 0;
            msg.Pop(ref photoCount);
            Singleton<SocialInfoManager>.instance.PlayerPhotoUrl.Clear();
            for (int index = 0; index < photoCount; index++)
            {
                string photoURL = string.Empty;
                msg.Pop(ref photoURL);
                Singleton<SocialInfoManager>.instance.PlayerPhotoUrl.Add(photoURL);
            }
            Singleton<SocialInfoManager>.instance.initSocialPhoto();
            UpdatePhotoInfo();
        }
        else if (result == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.TEASE_ERR_1], new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
        }
        else if (result == 2)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.TEASE_ERR_1], new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
        }
    }

    void MSG_OTHER_VOICE_SIGN_ACK(Message msg)
    {
        // Only shows a prompt: TIP3 on result 0 and ERR1 on result 1. The label itself was already
        // updated when recording ended in OnPress.
        int result = 0;
        msg.Clear();
        msg.Pop(ref result);
        if (result == 0)// 成功
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_VOICE_SIGN_TIP3], new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
        }
        else if (result == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_VOICE_SIGN_ERR1], new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
        }
    }

    void MSG_OTHER_UPLOAD_PHOTO_FINISH_ACK(Message msg)
    {
        // Hides the waiting panel in every case. Result 0 refreshes the photo data before the
        // success prompt, and result 1 reuses the voice-sign error text.
        PanelWaiting.SetActive(false);
        int result = 0;
        msg.Clear();
        msg.Pop(ref result);
        if (result == 0)
        {
            Singleton<SocialInfoManager>.instance.UpdateSocialPhoto();
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_PHOTO_TIP1], new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
        }
        else if (result == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_VOICE_SIGN_ERR1], new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
        }
    }

    /// <summary>
    /// Called with 1 for a failed voice-sign upload and 2 for a failed photo upload. The photo case
    /// also resets the selected slot before the prompt. Any other value only hides the waiting
    /// panel.
    /// </summary>
    public void UploadDataFail(int uploadType)
    {
        PanelWaiting.SetActive(false);
        if (uploadType == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_VOICE_SIGN_ERR1], new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
        }
        else if (uploadType == 2)
        {
            Singleton<SocialInfoManager>.instance.ResetPhoto(Singleton<SocialInfoManager>.instance.selectedItem);
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_PHOTO_ERR1], new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
        }
    }

    void MSG_XG_USERDETAIL_ACK(Message msg)
    {
        // Reads one player-detail reply. While UserMgr.byUserCoupleState is 0 it is the viewed
        // player: old avatars and effects are cleared, user is rebuilt, display fields are filled,
        // and a partner request goes out for couple state 2. Otherwise it is the partner: user2 is
        // rebuilt and both avatars are created. Result 1 closes the window; every other path ends
        // on the business-card tab.
        msg.Clear();

        // Set once a whole-body coat is read. Later pants items in the same reply are then
        // skipped, so they cannot take the pants slot the coat emptied.
        var HadChangeWardrobe = false;
        int result = 0;
        int userIdx = 0;
        int nExp = 0;
        int nReserved1 = 0;
        int nReserved2 = 0;
        int nReserved3 = 0;
        int nCoins = 0;
        int nCharmPoint = 0;
        int nCharm = 0;
        int wAllStar = 0;

        string HeadTime = string.Empty;
        string nickName = string.Empty;
        byte bytSex = 0;

        ushort wLev = 0;
        ushort wReserved = 0;
        ushort ConsumeRank = 0;
        ushort LevelRank = 0;
        ushort CharmRank = 0;
        ushort CoupleRank = 0;
        ushort AvatarRank = 0;
        int StarRank = 0;
        int StarFashion = 0;

        // 情侣
        byte byCoupleState = 0;
        string CoupleName = string.Empty;
        int nLove = 0;
        int defaultFace = 0;
        int defaultHair = 0;
        int defaultCoats = 0;
        int defaultPants = 0;
        int defaultShoes = 0;
        int widgetNum = 0;
        byte wCharmLev = 0;
        byte byIsFriend = 0;
        byte byReserved = 0;

        byte CoupleRing = 0;
        byte nVIP = 0;

        string Sign = string.Empty;
        string Age = string.Empty;
        string Zodiac = string.Empty;
        string Province = string.Empty;
        string City = string.Empty;

        int diamondVIPLevel = 0;
        int familyIndex = 0;

        int itemCode = 0;
        int itemKind = 0;
        byte correctVIP = 0;

        byte platformVIP = 0;

        msg.Pop(ref result);

        if (result == 0)
        {
            CanPlayMotin = false;

            // Caps the couple-level search. It is 70 when the global entry is missing, and
            // otherwise that entry's value parsed as an int.
            var globalPresentLevelUp = Singleton<GlobalManager>.instance["present_concentric_lvup"];
            var maxCoupleLevel = globalPresentLevelUp == null ? 70 : int.Parse(globalPresentLevelUp.value);

            // 判断是否是自己置装信息
            if (UserMgr.getInstance.byUserCoupleState == 0)
            {
                DestroyInfoPlayer();

                if (RingEftGo != null)
                {
                    DestroyImmediate(RingEftGo);
                }

                if (!string.IsNullOrEmpty(ringEftName))
                {
                    Singleton<AssetManager<GameObject>>.instance.Unload(ringEftName, OnRingEftLoadFinish);
                }

                TargetName = UserMgr.getInstance.TargetName;

                // 20 slots indexed by avatar part; CreatePlayer copies exactly 20 entries from
                // each array.
                user.defaultavatar = new int[20];
                user.defaultavatarEft = new int[20];

                // The field order must match the reply layout exactly. The partner branch pops the
                // same sequence, and the widget list that follows depends on widgetNum being read
                // last here.
                msg.Pop(ref userIdx)
                    .Pop(ref HeadTime)
                    .Pop(ref nickName)
                    .Pop(ref nVIP)
                    .Pop(ref platformVIP)
                    .Pop(ref correctVIP)
                    .Pop(ref familyIndex)
                    .Pop(ref Age)
                    .Pop(ref Sign)
                    .Pop(ref Zodiac)
                    .Pop(ref Province)
                    .Pop(ref City)
                    .Pop(ref bytSex)
                    .Pop(ref wLev)
                    .Pop(ref nExp)
                    .Pop(ref nReserved1)
                    .Pop(ref nReserved2)
                    .Pop(ref nReserved3)
                    .Pop(ref nCoins)
                    .Pop(ref nCharmPoint)
                    .Pop(ref nCharm)
                    .Pop(ref wAllStar)
                    .Pop(ref byCoupleState)
                    .Pop(ref CoupleName)
                    .Pop(ref wReserved)
                    .Pop(ref ConsumeRank)
                    .Pop(ref LevelRank)
                    .Pop(ref CharmRank)
                    .Pop(ref CoupleRank)
                    .Pop(ref AvatarRank)
                    .Pop(ref StarRank)
                    .Pop(ref StarFashion)
                    .Pop(ref CoupleRing)
                    .Pop(ref nLove)
                    .Pop(ref defaultFace)
                    .Pop(ref defaultHair)
                    .Pop(ref defaultCoats)
                    .Pop(ref defaultPants)
                    .Pop(ref defaultShoes)
                    .Pop(ref widgetNum);

                // Storing the received couple state routes the next detail reply. Any nonzero
                // value sends it to the partner branch, which sets the state back to 0.
                UserMgr.getInstance.byUserCoupleState = byCoupleState;
                // 默认服标记
                m_ndefaultPants = defaultPants;
                m_ndefaultCoats = defaultCoats;

                user.userIndex = userIdx;
                user.strHeadTime = HeadTime;
                user.strNick = nickName;
                user.byVIP = nVIP;
                user.byPlatformVIP = platformVIP;
                Singleton<FamilyManager>.instance.chooseFamily = familyIndex;

                // Only for the own profile does the family index decide hasFamily; a nonzero index
                // means a family. chooseFamily is set for any player and drives the family tab
                // request.
                if (nickName == UserMgr.getInstance.UserName)
                {
                    if (familyIndex != 0)
                    {
                        Singleton<FamilyManager>.instance.hasFamily = true;
                    }
                    else
                    {
                        Singleton<FamilyManager>.instance.hasFamily = false;
                    }
                }

                user.bySex = bytSex;

                // Slots 0, 1 and 4 take the default face, hair and shoes, and the coat and pants
                // slots take the default clothes. Widgets read below overwrite any of them.
                user.defaultavatar[1] = defaultHair;							// 默认的头发

                user.defaultavatar[0] = defaultFace;

                user.defaultavatar[AvatarPart.Coat] = defaultCoats;             // 默认的上衣

                user.defaultavatar[AvatarPart.Pants] = defaultPants;            // 默认的裤子

                user.defaultavatar[4] = defaultShoes;							// 默认的鞋子

                SpriteVIP.spriteName = "vip" + nVIP;

                // A rank of 0 means unranked and shows TIP1. Otherwise the rank is prefixed, so 15
                // displays No.15. The same rule applies to all five ranks.
                if (ConsumeRank == 0)
                {
                    LabelConsume.text = UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_USERDETAIL_ACK_TIP1];
                }
                else
                {
                    LabelConsume.text = "No." + ConsumeRank.ToString();
                }

                if (LevelRank == 0)
                {
                    LabelLevel.text = UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_USERDETAIL_ACK_TIP1];
                }
                else
                {
                    LabelLevel.text = "No." + LevelRank.ToString();
                }

                if (CharmRank == 0)
                {
                    LabelCharm.text = UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_USERDETAIL_ACK_TIP1];
                }
                else
                {
                    LabelCharm.text = "No." + CharmRank.ToString();
                }

                if (CoupleRank == 0)
                {
                    LabelCouple.text = UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_USERDETAIL_ACK_TIP1];
                }
                else
                {
                    LabelCouple.text = "No." + CoupleRank.ToString();
                }

                if (AvatarRank == 0)
                {
                    LabelSkill.text = UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_USERDETAIL_ACK_TIP1];
                }
                else
                {
                    LabelSkill.text = "No." + AvatarRank.ToString();
                }

                LabelSign.text = Sign;
                LabelAge.text = Age;
                LabelZodiac.text = Zodiac;
                LabelProvince.text = Province;
                LabelCity.text = City;

                LabelSocialZodiac.text = Zodiac;
                LabelStarFashion.text = StarFashion.ToString();
                LabelStarFashionNext.text = StarFashion.ToString();
                // A star rank of −1 or 9999999 hides the star-rank row, if that child exists; any
                // other value shows it.
                if (StarRank == -1 || StarRank == 9999999)
                {
                    if (transform.Find("PanelInfo/panelBase/StarRank") != null)
                    {
                        transform.Find("PanelInfo/panelBase/StarRank").gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (transform.Find("PanelInfo/panelBase/StarRank") != null)
                    {
                        transform.Find("PanelInfo/panelBase/StarRank").gameObject.SetActive(true);
                    }
                }

                // On the own profile the head popup is enabled, and the level, partner name,
                // couple state, province and city are copied into UserMgr. Later edits of province
                // and city start from these copies.
                if (nickName == UserMgr.getInstance.UserName) // 如果是自己
                {
                    HeadPic.GetComponent<Popup>().enabled = true;               // 激活PopUp管理器
                    UserMgr.getInstance.Level = wLev;                           // 设置玩家自己的等级为角色个人详细信息中的等级
                    UserMgr.getInstance.strCoupleNick = CoupleName;             // 设置玩家伴侣名字
                    UserMgr.getInstance.byCoupleState = byCoupleState;         // 设置玩家自己婚姻状态
                    UserMgr.getInstance.strProvince = Province;
                    UserMgr.getInstance.strCity = City;
                }
                else
                {
                    HeadPic.GetComponent<Popup>().enabled = false;              // 如果不是则去掉PopUp管理器
                }

                // Only a married player keeps CoupleName. For others it is cleared, so the couple
                // label ends up empty, and LateUpdate reads an empty label as no partner.
                if (byCoupleState == 2)  // 是情侣
                {
                    avtShow2 = player2.GetComponent<UIAvatarShow>();
                }
                else
                {
                    CoupleName = string.Empty;
                }

                // Each widget is an item code followed by an effect kind. Its slot is the item's
                // smallType modulo AvatarPart.MaxPerPart. A whole-body coat empties the pants and
                // blocks later pants. A pants item arriving while a whole-body coat is worn
                // restores the default coat.
                for (int index = 0; index < widgetNum; index++)
                {
                    msg.Pop(ref itemCode).Pop(ref itemKind);
                    int itemSmallType = Singleton<ItemInformationManager>.instance[itemCode].smallType % AvatarPart.MaxPerPart;

                    if (HadChangeWardrobe && itemSmallType == AvatarPart.Pants)
                    {
                        continue;
                    }

                    user.defaultavatar[itemSmallType] = itemCode;
                    user.defaultavatarEft[itemSmallType] = itemKind;

                    if (itemSmallType == AvatarPart.Coat && UserMgr.getInstance.IsWholeCoat(itemCode))
                    {
                        user.defaultavatar[AvatarPart.Pants] = EquipNum.None;
                        user.defaultavatarEft[AvatarPart.Pants] = 0;
                        HadChangeWardrobe = true;
                    }
                    else if (itemSmallType == AvatarPart.Pants && UserMgr.getInstance.IsWholeCoat(user.defaultavatar[AvatarPart.Coat]))
                    {
                        user.defaultavatar[AvatarPart.Coat] = m_ndefaultCoats;
                    }
                    else if (itemSmallType == AvatarPart.Coat && UserMgr.getInstance.IsWholeCoat(user.defaultavatar[AvatarPart.Coat]))
                    {
                        user.defaultavatar[AvatarPart.Pants] = m_ndefaultPants;
                    }
                }

                // These trailing fields follow the variable-length widget list, so all widgetNum
                // pairs must be consumed first.
                msg.Pop(ref byIsFriend)
                    .Pop(ref byReserved)
                    .Pop(ref wCharmLev);

                msg.Pop(ref wPlanetID)
                    .Pop(ref wChannelID)
                    .Pop(ref diamondVIPLevel);

                SpriteVIPNew.spriteName = "vipnew" + diamondVIPLevel;
                user.diamondvip = diamondVIPLevel;

                // 释放脚底特效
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

                // 设置对应的脚底特效
                string rightEffect = Singleton<VIPManager>.instance.strFoothalo[nVIP];
                // The foot halo loads only when the VIP table entry for nVIP is not "0" and the
                // outfit has no foot-halo item of its own.
                if (Singleton<VIPManager>.instance.strFoothalo[nVIP] != "0" && !UserMgr.getInstance.isEquipFootHalo(user))
                {
                    Singleton<AssetManager<GameObject>>.instance.folder = "EffectPrefab";
                    Singleton<AssetManager<GameObject>>.instance.LoadAsset(this, "jiaoxia_yinfu_p3", OnFootEffectLoadFinish);
                }

                // Waits in a coroutine because the charm instance requested in OnEnable may still
                // be loading.
                StartCoroutine(SetPlayerInfoPlayerCharmDes(wCharmLev));

                // Channel 255 shows TIP2. Otherwise the name comes from the planet's channel list
                // at position wChannelID − 1, so channel 1 is the first entry.
                if (wChannelID == 255)
                {
                    localLabel.text = UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_USERDETAIL_ACK_TIP2];
                }
                else
                {
                    var channelList = new List<UserMgr.ChannelInfo>();
                    channelList = UserMgr.getInstance.DiServer[wPlanetID];
                    localLabel.text = UserMgr.getInstance.DiServer[wPlanetID][wChannelID - 1].strChannelName;
                }

                // The go button is greyed out and its collider disabled for the own profile, or
                // when there is no channel.
                if (nickName == UserMgr.getInstance.UserName || wChannelID == 255)
                {
                    LocalGoButton.transform.GetChild(0).GetComponent<UISlicedSprite>().color = Color.grey;
                    LocalGoButton.GetComponent<BoxCollider>().enabled = false;
                }
                else
                {
                    LocalGoButton.transform.GetChild(0).GetComponent<UISlicedSprite>().color = Color.white;
                    LocalGoButton.GetComponent<BoxCollider>().enabled = true;
                }

                // Only a reply whose nick equals TargetName fills the header, ring, progress bars
                // and cash fields.
                if (nickName == TargetName)
                {
                    iconSpriteInit.checkAndDownImage(HeadTime, userIdx, HeadPic);       // 设置替身

                    LabelCharmLv.text = "Lv." + wCharmLev;
                    LabelCoupleName.text = CoupleName;
                    if (byCoupleState == 2)
                    {
                        this.CoupleName.text = "Lv." + maxCoupleLevel;
                        //查婚戒等级
                        for (int j = 0; j < maxCoupleLevel; j++)
                        {
                            if (nLove < StateMarry.nCoupleLevelTab[j])
                            {
                                this.CoupleName.text = "Lv." + j;
                                break;
                            }
                        }

                        // Requests the partner's details; that reply comes back through this
                        // method's second branch.
                        Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_SOCIAL_USERDETAIL_REQ, CoupleName);
                        RingPic.gameObject.SetActive(true);
                        // The ring sprite is the ring number padded to two digits, so ring 3 uses
                        // sprite 03.
                        RingPic.spriteName = CoupleRing.ToString().PadLeft(2, '0');
                        RingPic.transform.localScale = new Vector3(40f, 28f, -1);

                        // The effect name is remembered for unloading. The ring's world position
                        // is passed, so OnRingEftLoadFinish places the effect in world space
                        // rather than parenting it.
                        ringEftName = StateMarry.RingEft[CoupleRing];
                        Singleton<AssetManager<GameObject>>.instance.folder = "RingEft";
                        Singleton<AssetManager<GameObject>>.instance.LoadAsset(this, StateMarry.RingEft[CoupleRing], OnRingEftLoadFinish, new object[] { RingPic.transform.position });
                    }
                    else
                    {
                        RingPic.gameObject.SetActive(false);
                    }

                    targetUserIndex = userIdx;
                    Singleton<SocialInfoManager>.instance.PlayerVIPLevel = diamondVIPLevel;
                    if (nickName == UserMgr.getInstance.UserName)
                    {
                        Singleton<SocialInfoManager>.instance.isPlayerIsMine = true;
                    }
                    else
                    {
                        Singleton<SocialInfoManager>.instance.isPlayerIsMine = false;
                    }

                    UserName.text = nickName;
                    UCVIPCouple.SetActive(false);
                    // correctVIP values 1 and 2 pick different badge sprites, and any other value
                    // hides the badge. The partner badge is hidden whenever the viewed player is
                    // shown.
                    if (correctVIP == 1)
                    {
                        UCVIP.SetActive(true);
                        UCVIP.GetComponent<UISprite>().spriteName = "9";
                    }
                    else if (correctVIP == 2)
                    {
                        UCVIP.SetActive(true);
                        UCVIP.GetComponent<UISprite>().spriteName = "360";
                    }
                    else
                    {
                        UCVIP.SetActive(false);
                    }


                    UserMgr.getInstance.PCash = nCoins;         // 社交币
                    UserMgr.getInstance.Experience = nExp;      // 经验
                    if (nickName == UserMgr.getInstance.UserName)
                    {
                        UserMgr.getInstance.Level = wLev;
                    }

                    Lv.text = "Lv." + wLev.ToString();


                    // 计算玩家的经验
                    float currExp = (float)nExp - (float)ModelLocator.getInstance.GetExp(wLev - 1);
                    int expMax = ModelLocator.getInstance.GetExp(wLev);
                    int expMin = ModelLocator.getInstance.GetExp(wLev - 1);
                    float currMaxExp = (float)ModelLocator.getInstance.GetExp(wLev) - (float)ModelLocator.getInstance.GetExp(wLev - 1);
                    currExp = currExp > currMaxExp ? currMaxExp : currExp;

                    // 设置经验
                    Exp.sliderValue = currExp / currMaxExp;
                    ExpProgress.text = currExp + " / " + currMaxExp;

                    GoldFLowers.text = nCharm.ToString();
                    AllStar.text = wAllStar.ToString();

                    // from and to are both the star total, so the tween shows the value without
                    // counting up to it.
                    Skills.to = wAllStar;
                    Skills.from = wAllStar;
                    SkillValue.to = wAllStar;
                    SkillValue.from = wAllStar;

                    Skills.Play(true);
                    SkillValue.Play(true);

					// At the maximum charm level the bar is full and both sides of the text show
					// that level's threshold. Otherwise progress is the charm points plus charm
					// minus the previous threshold, over the band. With thresholds 300 and 600 and
					// a sum of 450, that gives 150/300 and a slider of 0.5. The text clamps
					// negative progress to 0.
					if( wCharmLev == UserMgr.maxCharmLv )
					{
						Charm.sliderValue = 1;
						CharmProgress.text = UserMgr.getInstance.CharmLv[wCharmLev-1] + "/" + UserMgr.getInstance.CharmLv[wCharmLev-1];
					}
					else
					{
						int value = nCharmPoint + nCharm - UserMgr.getInstance.CharmLv[wCharmLev-1];
						Charm.sliderValue = value * 1f / ( UserMgr.getInstance.CharmLv[wCharmLev] - UserMgr.getInstance.CharmLv[wCharmLev-1] );
						CharmProgress.text = ( value < 0 ? 0 : value ) * 1f + " / " + ( UserMgr.getInstance.CharmLv[wCharmLev] - UserMgr.getInstance.CharmLv[wCharmLev-1]);
					}


                    // 编辑情侣状态
                    if (byCoupleState == 2)
                    {
                        // 清空对应记录
                        Love.sliderValue = 1f;
                        LoveValue.text = UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_USERDETAIL_ACK_TIP3];

                        // 设置当前爱情值
                        for (int j = 0; j < maxCoupleLevel; j++)
                        {
                            // Progress within the current level is nLove minus the previous
                            // threshold over the level width. Thresholds 100 and 300 with nLove
                            // 150 give 50/200 and a slider of 0.25. If nLove passes every
                            // threshold, the full slider and TIP3 set above remain.
                            if (nLove < StateMarry.nCoupleLevelTab[j])
                            {
                                int currLove = nLove - StateMarry.nCoupleLevelTab[j - 1];
                                int currMax = StateMarry.nCoupleLevelTab[j] - StateMarry.nCoupleLevelTab[j - 1];
                                Love.sliderValue = currLove * 1f / currMax;
                                LoveValue.text = currLove + "/" + currMax;

                                break;
                            }
                        }
                    }
                }

                // The friend buttons follow user.isFriend, and the partner branch calls
                // SetFriendBtn the same way.
                user.isFriend = byIsFriend;
                SetFriendBtn();

                if (TargetName == UserMgr.getInstance.UserName)
                {
                    addFriend.SetActive(false);
                }

                // The chat, flower and tease buttons show only for another player, and only in the
                // lobby or a room.
                privateChat.SetActive(TargetName != UserMgr.getInstance.UserName && (ModelLocator.getInstance.CurState == State.StateLobby || ModelLocator.getInstance.CurState == State.StateRoom));
                sendFlower.SetActive(TargetName != UserMgr.getInstance.UserName && (ModelLocator.getInstance.CurState == State.StateLobby || ModelLocator.getInstance.CurState == State.StateRoom));
                teaseFriend.SetActive(TargetName != UserMgr.getInstance.UserName && (ModelLocator.getInstance.CurState == State.StateLobby || ModelLocator.getInstance.CurState == State.StateRoom));

                // A player who is not married gets an avatar built at once, using the item's
                // motion if there is one. A married player's avatars wait for the partner reply.
                avtInfo = Singleton<AvatarInformationManager>.instance.DoubleMotionAvatar(user.defaultavatar);
                if (byCoupleState != 2)
                {
                    CreatePlayer(0, avtInfo == null ? string.Empty : avtInfo.motionFullName);
                }

            }
            else
            {
                UserMgr.getInstance.byUserCoupleState = 0; // 情侣资料已到，下一个回复是新查看的玩家
                // 设置对方默认服
                user2.defaultavatar = new int[20];
                user2.defaultavatarEft = new int[20];

                // Same field order as the primary branch; only the destination record differs.
                msg.Pop(ref userIdx)
                    .Pop(ref HeadTime)
                    .Pop(ref nickName)
                    .Pop(ref nVIP)
                    .Pop(ref platformVIP)
                    .Pop(ref correctVIP)
                    .Pop(ref familyIndex)
                    .Pop(ref Age)
                    .Pop(ref Sign)
                    .Pop(ref Zodiac)
                    .Pop(ref Province)
                    .Pop(ref City)
                    .Pop(ref bytSex)
                    .Pop(ref wLev)
                    .Pop(ref nExp)
                    .Pop(ref nReserved1)
                    .Pop(ref nReserved2)
                    .Pop(ref nReserved3)
                    .Pop(ref nCoins)
                    .Pop(ref nCharmPoint)
                    .Pop(ref nCharm)
                    .Pop(ref wAllStar)
                    .Pop(ref byCoupleState)
                    .Pop(ref CoupleName)
                    .Pop(ref wReserved)
                    .Pop(ref ConsumeRank)
                    .Pop(ref LevelRank)
                    .Pop(ref CharmRank)
                    .Pop(ref CoupleRank)
                    .Pop(ref AvatarRank)
                    .Pop(ref StarRank)
                    .Pop(ref StarFashion)
                    .Pop(ref CoupleRing)
                    .Pop(ref nLove)
                    .Pop(ref defaultFace)
                    .Pop(ref defaultHair)
                    .Pop(ref defaultCoats)
                    .Pop(ref defaultPants)
                    .Pop(ref defaultShoes)
                    .Pop(ref widgetNum);

                // 默认服标记
                m_ndefaultPants = defaultPants;
                // These overwrite the viewed player's defaults, so both CreatePlayer calls below
                // use the partner's default coat and pants.
                m_ndefaultCoats = defaultCoats;

                user2.userIndex = userIdx;
                user2.strHeadTime = HeadTime;
                user2.strNick = nickName;
                user2.bySex = bytSex;
                user2.byVIP = nVIP;
                user2.byPlatformVIP = platformVIP;

                user2.defaultavatar[1] = defaultHair;							// 默认的头发

                user2.defaultavatar[0] = defaultFace;

                user2.defaultavatar[AvatarPart.Coat] = defaultCoats;            // 默认的上衣

                user2.defaultavatar[AvatarPart.Pants] = defaultPants;           // 默认的裤子

                user2.defaultavatar[4] = defaultShoes;						    // 默认的鞋子

                LabelSignCouple.text = Sign;

                SpriteVIPCouple.spriteName = "vip" + nVIP;

                // HadChangeWardrobe starts false in each call, so this loop applies the same
                // whole-coat rules to user2 independently.
                for (int index = 0; index < widgetNum; index++)
                {
                    msg.Pop(ref itemCode).Pop(ref itemKind);
                    int itemSmallType = Singleton<ItemInformationManager>.instance[itemCode].smallType % AvatarPart.MaxPerPart;

                    if (HadChangeWardrobe && itemSmallType == AvatarPart.Pants)
                    {
                        continue;
                    }

                    user2.defaultavatar[itemSmallType] = itemCode;
                    user2.defaultavatarEft[itemSmallType] = itemKind;

                    if (itemSmallType == AvatarPart.Coat && UserMgr.getInstance.IsWholeCoat(itemCode))
                    {
                        user2.defaultavatar[AvatarPart.Pants] = EquipNum.None;
                        user2.defaultavatarEft[AvatarPart.Pants] = 0;
                        HadChangeWardrobe = true;
                    }
                    else if (itemSmallType == AvatarPart.Pants && UserMgr.getInstance.IsWholeCoat(user2.defaultavatar[AvatarPart.Coat]))
                    {
                        user2.defaultavatar[AvatarPart.Coat] = m_ndefaultCoats;
                    }
                    else if (itemSmallType == AvatarPart.Coat && UserMgr.getInstance.IsWholeCoat(user2.defaultavatar[AvatarPart.Coat]))
                    {
                        user2.defaultavatar[AvatarPart.Pants] = m_ndefaultPants;
                    }
                }

                // The partner's planet and channel are read to stay in step with the message
                // layout and are not stored.
                ushort couplePlanetID = 255;
                ushort coupleChannelID = 255;

                msg.Pop(ref byIsFriend)
                    .Pop(ref byReserved)
                    .Pop(ref wCharmLev);

                msg.Pop(ref couplePlanetID)
                    .Pop(ref coupleChannelID)
                    .Pop(ref diamondVIPLevel);

                user2.diamondvip = diamondVIPLevel;
                // 钻石版vip
                SpriteVIPNewCouple.spriteName = "vipnew" + diamondVIPLevel;

                // 设置对应的脚底特效
                if (Singleton<VIPManager>.instance.strFoothalo[nVIP] != "0" && !UserMgr.getInstance.isEquipFootHalo(user2))
                {
                    Singleton<AssetManager<GameObject>>.instance.folder = "EffectPrefab";
                    Singleton<AssetManager<GameObject>>.instance.LoadAsset(this, "jiaoxia_yinfu_p3", OnFootEffectCoupleLoadFinish);
                }

                if (correctVIP == 1)
                {
                    UCVIPCouple.SetActive(true);
                    UCVIPCouple.GetComponent<UISprite>().spriteName = "9";
                }
                else if (correctVIP == 2)
                {
                    UCVIPCouple.SetActive(true);
                    UCVIPCouple.GetComponent<UISprite>().spriteName = "360";
                }
                else
                {
                    UCVIPCouple.SetActive(false);
                }

                // These header fields are filled only when the partner is the one being viewed.
                if (nickName == TargetName)
                {
                    LabelCharmLv.text = "Lv." + wCharmLev;
                    LabelCoupleName.text = CoupleName;
                    if (byCoupleState == 2)
                    {
                        this.CoupleName.text = "Lv." + maxCoupleLevel;
                        //查婚戒等级
                        for (int j = 0; j < maxCoupleLevel; j++)
                        {
                            if (nLove < StateMarry.nCoupleLevelTab[j])
                            {
                                this.CoupleName.text = "Lv." + j;
                                break;
                            }
                        }

                        Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_SOCIAL_USERDETAIL_REQ, CoupleName);
                        RingPic.gameObject.SetActive(true);
                        RingPic.spriteName = CoupleRing.ToString().PadLeft(2 ,'0');
                        RingPic.transform.localScale = new Vector3(40f, 28f, -1);

                        ringEftName = StateMarry.RingEft[CoupleRing];
                        Singleton<AssetManager<GameObject>>.instance.folder = "RingEft";
                        Singleton<AssetManager<GameObject>>.instance.LoadAsset(this, StateMarry.RingEft[CoupleRing], OnRingEftLoadFinish);
                    }
                    else
                    {
                        RingPic.gameObject.SetActive(false);
                    }

                    targetUserIndex = userIdx;
                    Singleton<SocialInfoManager>.instance.PlayerVIPLevel = diamondVIPLevel;
                    if (nickName == UserMgr.getInstance.UserName)
                    {
                        Singleton<SocialInfoManager>.instance.isPlayerIsMine = true;
                    }
                    else
                    {
                        Singleton<SocialInfoManager>.instance.isPlayerIsMine = false;
                    }

                    UserName.text = nickName;
                    UserMgr.getInstance.PCash = nCoins;         // 社交币
                    UserMgr.getInstance.Experience = nExp;      // 经验
                    if (nickName == UserMgr.getInstance.UserName)
                    {
                        UserMgr.getInstance.Level = wLev;
                    }

                    Lv.text = "Lv." + wLev.ToString();

                    // 计算玩家的经验
                    float currExp = (float)nExp - (float)ModelLocator.getInstance.GetExp(wLev - 1);
                    float currMaxExp = (float)ModelLocator.getInstance.GetExp(wLev) - (float)ModelLocator.getInstance.GetExp(wLev - 1);

                    // 设置经验
                    Exp.sliderValue = currExp / currMaxExp;
                    ExpProgress.text = currExp + " / " + currMaxExp;

                    GoldFLowers.text = nCharm.ToString();
                    AllStar.text = wAllStar.ToString();

                    Skills.to = wAllStar;
                    Skills.from = wAllStar;
                    SkillValue.to = wAllStar;
                    SkillValue.from = wAllStar;

                    Skills.Play(true);
                    SkillValue.Play(true);

                    if (wCharmLev == UserMgr.maxCharmLv)
                    {
                        Charm.sliderValue = 1;
                        CharmProgress.text = UserMgr.getInstance.CharmLv[wCharmLev - 1] + "/" + UserMgr.getInstance.CharmLv[wCharmLev - 1];
                    }
                    else
                    {
                        int value = nCharmPoint + nCharm - UserMgr.getInstance.CharmLv[wCharmLev - 1];
                        Charm.sliderValue = value * 1f / (UserMgr.getInstance.CharmLv[wCharmLev] - UserMgr.getInstance.CharmLv[wCharmLev - 1]);
                        CharmProgress.text = (value * 1f) + " / " + (UserMgr.getInstance.CharmLv[wCharmLev] - UserMgr.getInstance.CharmLv[wCharmLev - 1]);
                    }
                }

                user2.isFriend = byIsFriend;
                SetFriendBtn();

                if (TargetName == UserMgr.getInstance.UserName)
                {
                    addFriend.SetActive(false);
                }

                privateChat.SetActive(TargetName != UserMgr.getInstance.UserName && (ModelLocator.getInstance.CurState == State.StateLobby || ModelLocator.getInstance.CurState == State.StateRoom));
                sendFlower.SetActive(TargetName != UserMgr.getInstance.UserName && (ModelLocator.getInstance.CurState == State.StateLobby || ModelLocator.getInstance.CurState == State.StateRoom));
                teaseFriend.SetActive(TargetName != UserMgr.getInstance.UserName && (ModelLocator.getInstance.CurState == State.StateLobby || ModelLocator.getInstance.CurState == State.StateRoom));

                // The partner's double-motion item replaces the viewed player's when it has a
                // lower priority value, or when the viewed player had none.
                AvatarInformationManager.AvatarInformation avt2 = Singleton<AvatarInformationManager>.instance.DoubleMotionAvatar(user2.defaultavatar);
                if (avt2 != null)
                {
                    if (avtInfo == null || avt2.priority < avtInfo.priority)
                    {
                        avtInfo = avt2;
                    }
                }

                // When the chosen item lacks either gendered motion, each avatar uses its own
                // outfit's motion item, but only if that item is a double motion; otherwise it
                // uses its default. If the item has both motions, both avatars play its motion for
                // their own sex.
                if (avtInfo != null && (string.IsNullOrEmpty(avtInfo.femaleMotion) || string.IsNullOrEmpty(avtInfo.maleMotion)))
                {
                    AvatarInformationManager.AvatarInformation avtInfoMotion = null;
                    avtInfoMotion = Singleton<AvatarInformationManager>.instance.MotionAvatar(user.defaultavatar);
                    CreatePlayer(0, avtInfoMotion == null ? string.Empty : (avtInfoMotion.isDoubleMotion ? avtInfoMotion.motionFullName : string.Empty));

                    avtInfoMotion = Singleton<AvatarInformationManager>.instance.MotionAvatar(user2.defaultavatar);
                    CreatePlayer(1, avtInfoMotion == null ? string.Empty : (avtInfoMotion.isDoubleMotion ? avtInfoMotion.motionFullName : string.Empty));
                }
                else
                {
                    CreatePlayer(0, avtInfo == null ? string.Empty : (user.bySex == (byte)Sex.WOMAN ? avtInfo.femaleFullMotionName : avtInfo.maleFullMotionName));
                    CreatePlayer(1, avtInfo == null ? string.Empty : (user2.bySex == (byte)Sex.WOMAN ? avtInfo.femaleFullMotionName : avtInfo.maleFullMotionName));
                }
            }
        }
        else if (result == 1)
        {
            // The window is hidden, a prompt shown and PopupMask.popupCount zeroed. Returning here
            // skips the mail sender and tab setup.
            gameObject.SetActive(false);
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_272], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
            PopupMask.popupCount = 0;
            return;
        }

        // MailSender takes the nick from whichever reply was just read, which after a partner
        // reply is the partner.
        ModelLocator.getInstance.MailSender = nickName;
        OnActivateBusinessCard(true);

        PanelInfoCheckList[4].GetComponent<UICheckbox>().isChecked = true;
    }

    IEnumerator SetPlayerInfoPlayerCharmDes( byte wCharmLev )
    {
        // Polls every frame until the charm instance from OnEnable exists, then hands it the charm
        // level.
        while( null == PlayerInfoPlayerCharmDes )
        {
            yield return 1;
        }

        PlayerInfoPlayerCharmDes.GetComponent<PlayerCharm>().SetOtherPlayerData( wCharmLev );
    }

    void OnRingEftLoadFinish(GameObject asset, object[] args)
    {
        // A single argument is the world position passed by the primary branch. Otherwise the
        // effect is parented to RingPic at its origin. The layer is TransparentFX in the community
        // hall and LABA elsewhere, the same rule the tab methods reapply.
        RingEftGo = Instantiate(asset) as GameObject;

        if (args.Length == 1)
        {
            RingEftGo.transform.position = (Vector3)args[0];
        }
        else
        {
            RingEftGo.transform.parent = RingPic.transform;
            RingEftGo.transform.localPosition = Vector3.zero;
        }

        if (RingEftGo != null)
        {
            foreach (Transform go in RingEftGo.GetComponentsInChildren<Transform>())
            {
                if (ModelLocator.getInstance.CurState == State.StateCommunityHall)
                {
                    go.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
                }
                else
                {
                    go.gameObject.layer = LayerMask.NameToLayer("LABA");
                }
            }
        }
    }

    void ClosePlayerInfoDlg()
    {
        // In Person mode with the detail panel showing, closing returns to the list view.
        // Otherwise the close button is clicked.
        if (UserMgr.getInstance.byStatePlayerInfo == (byte)PlayerInformationManager.PlayerType.Person && !PanelListView.activeInHierarchy)
        {
            OpenPanelPlayerInfo();
        }
        else
        {
            ButtonClose.SendMessage("OnClick");
        }
    }

    /// <summary>
    /// playerIndex 0 builds the viewed player on playerControl, and any other value builds the
    /// partner on playerControl2. The "back" suffix on the avatar name is what OpenPanelListView
    /// strips to tell whose avatar is shown.
    /// </summary>
    void CreatePlayer(int playerIndex, string doubleMotion)
    {
        if (playerIndex == 0)
        {
            PlayerField pField = new PlayerField();
            pField.PlayerName = user.strNick + "back";

            // Parts and effects are copied into a fresh field, so the pants fallback below changes
            // only what is built, not user.defaultavatar.
            for (int index = 0; index < 20; index++)
            {
                pField.parts[index] = user.defaultavatar[index];
                pField.partsEft[index] = user.defaultavatarEft[index];
            }

            // 如果没有穿整身服装，并且裤子为空，则使用默认裤子
            if (!UserMgr.getInstance.IsWholeCoat(user.defaultavatar[AvatarPart.Coat]) && user.defaultavatar[AvatarPart.Pants] == EquipNum.None)
            {
                pField.parts[AvatarPart.Pants] = m_ndefaultPants;
            }

            // 如果没穿裤子，而且穿的是分体服，则使用默认裤子
            if (user.defaultavatar[AvatarPart.Pants] == EquipNum.None && !UserMgr.getInstance.IsWholeCoat(user.defaultavatar[AvatarPart.Coat]))
            {
                pField.parts[AvatarPart.Pants] = m_ndefaultPants;
            }

            // Sex and VIP level are sent to PlayerControl before Create, and the built avatar is
            // read back from PlayerControl.player right after.
            playerControl.SendMessage("SetSex", user.bySex);
            playerControl.SendMessage("SetVIPNewLevel", user.diamondvip);
            playerControl.SendMessage("Create", pField);

            string motion = user.bySex == (byte)Sex.MAN ? "man_daiji" : "woman_daiji";
            var partMotion = Singleton<AvatarInformationManager>.instance.GetMotionName(pField.parts);
            // The motion is chosen in priority order: the passed double motion, then the outfit's
            // part motion, then the sex's idle. For example, with an empty doubleMotion and no
            // part motion, a man gets man_daiji.
            motion = string.IsNullOrEmpty( doubleMotion ) ? ( string.IsNullOrEmpty( partMotion ) ? motion : partMotion ) : doubleMotion;

            avtShow.avatar = playerControl.GetComponent<PlayerControl>().player;
            if (avtShow.avatar != null)
            {
                // Dividing by lossyScale cancels the parents' scaling. A local scale of 1 under a
                // world scale of 2 becomes 0.5, so the avatar ends at its original world size.
                Vector3 v = avtShow.avatar.transform.localScale;
                v.x /= avtShow.avatar.transform.lossyScale.x;
                v.y /= avtShow.avatar.transform.lossyScale.y;
                v.z /= avtShow.avatar.transform.lossyScale.z;
                avtShow.avatar.transform.localScale = v;
            }

            // Motion loading is started for slot 1. CanPlayMotin turns on only if the avatar
            // object was created.
            SetPlayerMotion(1, user.bySex, motion);
            CanPlayMotin = avtShow.avatar != null;
            playTimes++;
        }
        else
        {
            // 设置情侣的服装
            PlayerField pField = new PlayerField();
            pField.PlayerName = user2.strNick + "backtwo";

            for (int index = 0; index < 20; index++)
            {
                pField.parts[index] = user2.defaultavatar[index];
                pField.partsEft[index] = user2.defaultavatarEft[index];
            }

            // 如果没有穿整身服装，并且裤子为空，则使用默认裤子
            if (!UserMgr.getInstance.IsWholeCoat(user2.defaultavatar[AvatarPart.Coat]) && user2.defaultavatar[AvatarPart.Pants] == EquipNum.None)
            {
                pField.parts[AvatarPart.Pants] = m_ndefaultPants;
            }

            // 如果没穿裤子，而且穿的是分体服，则使用默认裤子
            if (user2.defaultavatar[AvatarPart.Pants] == EquipNum.None && !UserMgr.getInstance.IsWholeCoat(user2.defaultavatar[AvatarPart.Coat]))
            {
                pField.parts[AvatarPart.Pants] = m_ndefaultPants;
            }

            playerControl2.SendMessage("SetSex", user2.bySex);
            playerControl2.SendMessage("SetVIPNewLevel", user2.diamondvip);
            playerControl2.SendMessage("Create", pField);

            string motion = user2.bySex == (byte)Sex.MAN ? "man_daiji" : "woman_daiji";
            var partMotion = Singleton<AvatarInformationManager>.instance.GetMotionName(pField.parts);
            motion = string.IsNullOrEmpty( doubleMotion ) ? ( string.IsNullOrEmpty( partMotion ) ? motion : partMotion ) : doubleMotion;

            avtShow2.avatar = playerControl2.GetComponent<PlayerControl>().player;
            if (avtShow2.avatar != null)
            {
                Vector3 v = avtShow2.avatar.transform.localScale;
                v.x /= avtShow2.avatar.transform.lossyScale.x;
                v.y /= avtShow2.avatar.transform.lossyScale.y;
                v.z /= avtShow2.avatar.transform.lossyScale.z;
                avtShow2.avatar.transform.localScale = v;
            }


            SetPlayerMotion(2, user2.bySex, motion);

            if (avtInfo != null && avtInfo.isDoubleMotion)
            {
                // The offset is 0.07 when the item defines none; otherwise the item's offset is
                // scaled by player's world x scale.
                float dif = avtInfo.offset == 0f ? 0.07f : avtInfo.offset * player.transform.lossyScale.x;
                if (new System.Collections.Generic.List<int>(user.defaultavatar).Contains(avtInfo.itemCode))
                {
                    // Adding (dif − x) sets x to dif exactly, so x 0.3 with dif 0.07 ends at 0.07.
                    // The wearer of the item stands at +dif and the partner at −dif, and the else
                    // branch swaps the sides.
                    player.transform.position += new Vector3(dif - player.transform.position.x, 0f);
                    player2.transform.position += new Vector3(-dif - player2.transform.position.x, 0f);
                }
                else
                {
                    player.transform.position += new Vector3(-dif - player.transform.position.x, 0f);
                    player2.transform.position += new Vector3(dif - player2.transform.position.x, 0f);
                }
            }
            else
            {
                // Without a double-motion item, both avatars return to their parents' origins.
                player.transform.localPosition = Vector3.zero;
                player2.transform.localPosition = Vector3.zero;
            }

            // Paired motion needs both avatars to exist. The primary CreatePlayer call plus this
            // one bring playTimes to 2.
            CanPlayMotin = avtShow.avatar != null && avtShow2.avatar != null;
            playTimes++;
        }

        if (playTimes == 2)
        {
            PlayDMotion = true;
        }
    }

    /// <summary>
    /// Slot 1 drives playerControl and any other slot drives playerControl2. The named motion is
    /// loaded for the given sex, and a coroutine feeds the first 9 clips of that sex to the
    /// controller.
    /// </summary>
    void SetPlayerMotion(int idx, byte sex, string motion)
    {
        if (idx == 1)
        {
            if (sex == (byte)Sex.MAN)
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
            if (sex == (byte)Sex.MAN)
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
    /// Clips are fed in index order. For each index the coroutine polls every frame until MotionMgr
    /// returns a clip, so a later clip never goes out before an earlier one.
    /// </summary>
    IEnumerator LoadPlayerMotion(GameObject playerController, Gender gender, int count)
    {
        for (int idx = 0; idx < count; idx++)
        {
            AnimationClip clip = (gender == Gender.Female ? MotionMgr.getInstance.GetFemaleMotion(idx) : MotionMgr.getInstance.GetMaleMotion(idx));
            while (clip == null)
            {
                yield return 1;
                clip = (gender == Gender.Female ? MotionMgr.getInstance.GetFemaleMotion(idx) : MotionMgr.getInstance.GetMaleMotion(idx));
            }
            playerController.SendMessage("LoadPlayerOneMotion", clip);
        }
    }

    /// <summary>
    /// Removes only the first child under each avatar parent, which is where CreatePlayer's avatar
    /// and the attached foot effect live.
    /// </summary>
    void DestroyInfoPlayer()
    {
        if (player != null && player.transform.childCount > 0)
            DestroyImmediate(player.transform.GetChild(0).gameObject);

        if (player2 != null && player2.transform.childCount > 0)
            DestroyImmediate(player2.transform.GetChild(0).gameObject);
    }

    /// <summary>
    /// A zero isFriend value shows the add button and hides the delete button; any other value does
    /// the reverse.
    /// </summary>
    void SetFriendBtn()
    {
        if (user.isFriend == 0) // 如果不是好友
        {
            addFriend.SetActive(true);
            delFriend.SetActive(false);
        }
        else
        {
            addFriend.SetActive(false);
            delFriend.SetActive(true);
        }
    }

    void AddFriend()
    {
        // The guide mark is sent only the first time, while state 8 is still 0, and the friend
        // request always follows.
        if (ModelLocator.getInstance.GetByState(8) == 0)
        {
            Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_GUIDE_MARK_REQ, 8);
        }

        Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_FRIENDADD_REQ, user.strNick);
    }

    void OnFriendAdd(GameObject go)
    {
        // The nick is read from the NickName label under the clicked button's grandparent, so that
        // list row layout is required.
        Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_FRIENDADD_REQ, go.transform.parent.parent.Find("NickName").GetComponent<UILabel>().text);
    }

    void OnFriendDel(GameObject go)
    {
        // Looks up the player by the row's NickName label and sends that player's user index.
        Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_OTHER, (byte)SubMSG.MSG_FRIEND_APPLY_REFUSE_REQ, Singleton<PlayerInformationManagerNew>.instance[go.transform.parent.parent.Find("NickName").GetComponent<UILabel>().text].userindex);
    }

    void OnFriendAllDel(GameObject go)
    {
        Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_OTHER, (byte)SubMSG.MSG_FAMILY_APPLY_ALL_DEL_REQ);
    }

    void DelFriend()
    {
        Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_FRIENDDEL_REQ, user.strNick);
    }

    void SendFlower()
    {
        // Stores the viewed nick where the backpack's flower request reads it.
        UserMgr.getInstance.PlayerInfoName = user.strNick;
        Singleton<BackpackManager>.instance.OnSendFlowerReq();
    }

    #region 赠送玫瑰
    void MSG_XG_SEND_FLOWER_ACK(Message msg)
    {
        msg.Clear();

        string nickName = string.Empty;  // 昵称
        int nItemID = 0;                 // 物品ID
        int Num = 0;                     // 数量
        int nResult = 0;                 // 结果

        // Order: nick, item ID, count, result. On result 0, four more fields follow: social coins
        // left, gold, coins gained and level.
        msg.Pop(ref nickName).Pop(ref nItemID).Pop(ref Num).Pop(ref nResult);

        switch (nResult)
        {
            case 0:
                int k_nLeft = 0;            // 玩家社交币
                int k_nWorth = 0;           // 获得社交币
                int k_nGlod = 0;            // 玩家金币
                ushort wLev = 0;            // 玩家等级

                msg.Pop(ref k_nLeft).Pop(ref k_nGlod).Pop(ref k_nWorth).Pop(ref wLev);

                // Only the gained amount is applied locally, added to Experience. The ranking list
                // is then requested again.
                UserMgr.getInstance.Experience += k_nWorth;
                Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_RANKINGLIST_REQ);
                // Charm shown is the count times the table entry for the item ID's last digit.
                // Item 1004 sent 3 times gives CHARM_VALUE[4] = 120, times 3, so 360.
                PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_XG_SEND_FLOWER_ACK_TIP] + (Num * int.Parse(CHARM_VALUE[nItemID % 10])).ToString(), new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);  // 提示信息              
                break;
            case 1:
                PromptDlg.getInstance.init(Singleton<ItemInformationManager>.instance[nItemID].itemName + UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_281], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
                break;
            case 2:
                PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_282] + Singleton<ItemInformationManager>.instance[nItemID].itemName + UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_283], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
                break;
            case 3:
                PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_284], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
                break;
        }
    }
    #endregion

    #region 打开密聊
    void OpenPrivateChatDlg()
    {
        // Does nothing outside a room or lobby, where PanelChat is null.
        if (this.PanelChat == null)
        {
            return;
        }
        this.PanelChat.gameObject.SetActive(true);
        this.PanelChat.SendMessage("Inital");
        this.PanelChat.SetPlayer(UserName.text);

        // The window hides itself and releases the ring and charm instances, because the chat
        // panel replaces it. The popup count is decremented to match.
        gameObject.SetActive(false);

        if (RingEftGo != null)
        {
            DestroyImmediate(RingEftGo);
        }

        if (!string.IsNullOrEmpty(ringEftName))
        {
            Singleton<AssetManager<GameObject>>.instance.Unload(ringEftName, OnRingEftLoadFinish);
        }

        if (PlayerInfoPlayerCharmDes != null)
        {
            DestroyImmediate(PlayerInfoPlayerCharmDes);
        }

        Singleton<AssetManager<GameObject>>.instance.Unload("PlayerCharm/PlayerCharm", "PlayerCharm", OnPlayerCharmLoadFinish);

        ringEftName = null;

        PopupMask.popupCount--;
    }
    #endregion

    #region 更新新新手指引
    IEnumerator UpdateNewStep()
    {
        // Yielding an int waits one frame. The guide step then shows only when state 10 is done
        // and state 11 is not, and marks 11 as done.
        yield return 10;
        if (ModelLocator.getInstance.GetByState(10) == 1 && ModelLocator.getInstance.GetByState(11) == 0)
        {
            if (PanelGuideCharm != null)
                PanelGuideCharm.SetActive(true);

            Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_GUIDE_MARK_REQ, 11);
        }
    }
    #endregion

    #region 配置部分

    // 选择服务器
    void OnChannelSel()
    {
        // Choosing the channel already in use only prompts. Otherwise the room is left first when
        // in a room, then the session is logged out, and then the stored planet and channel are
        // requested in that order.
        if (wPlanetID == UserMgr.getInstance.wPlanetID && wChannelID == UserMgr.getInstance.wChannelID)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_CHANNEL_SEL_TIP], new Vector3(0, 90, -300), transform.parent.parent.gameObject, -300, 0);
            return;
        }

        // 如果当前状态为房间
        if (ModelLocator.getInstance.CurState == State.StateRoom)
        {
            // 发送离开房间命令
            Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_ROOM, (byte)SubMSG.MSG_ROOM_LEAVE_REQ);
        }

        // 发送离开服务器命令
        Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_SERVER, (byte)SubMSG.MSG_LOGOUT_REQ);

        // 发送确认配置信息
        Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_SERVER, (byte)SubMSG.MSG_CHANNELSEL_REQ, wPlanetID, wChannelID);
    }
    // 选服回应
    void MSG_GW_CHANNELSEL_ACK(Message msg)
    {
        // On success the current state becomes the previous one and the lobby scene is preloaded.
        // Results 1 to 6 each show their own prompt.
        msg.Clear();
        int result = 0;
        msg.Pop(ref result);

        if (result == 0)
        {
            // 设置预状态为当前状态然后加载场景
            ModelLocator.getInstance.PreState = ModelLocator.getInstance.CurState;
            ModelLocator.getInstance.CurState = State.StateLobby;
            ModelLocator.getInstance.LoadName = "StateLobby";
            StartCoroutine(Preload.PreloadScene());
        }
        else if (result == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_170], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }
        else if (result == 2)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_171], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }
        else if (result == 3)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_172], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }
        else if (result == 4)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_173], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }
        else if (result == 5)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_174], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }
        else if (result == 6)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_GW_CHANNELSEL_ACK_TIP], new Vector3(0, 90, -300), transform.parent.parent.gameObject, -300, 0);
        }
    }

    void OpenFinsh()
    {
        // Swaps the open and close configuration buttons; CloseFinsh swaps them back.
        LocalCloseButton.SetActive(true);
        LocalOpenButton.SetActive(false);
    }

    void CloseFinsh()
    {
        LocalCloseButton.SetActive(false);
        LocalOpenButton.SetActive(true);
    }
    #endregion

    #region 详细部分
    // 激活基本详细界面
    void OnActivateBase(bool isAct)
    {
        // Each OnActivate method hides all PanelInfo entries, resets the ring effect layer and
        // shows its own entry. This one resets the layer to TransparentFX in the community hall
        // and LABA elsewhere.
        if (isAct)
        {
            foreach (var panel in PanelInfo)
            {
                panel.SetActive(false);
            }

            if (RingEftGo != null)
            {
                foreach (Transform go in RingEftGo.GetComponentsInChildren<Transform>())
                {
                    if (ModelLocator.getInstance.CurState == State.StateCommunityHall)
                    {
                        go.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
                    }
                    else
                    {
                        go.gameObject.layer = LayerMask.NameToLayer("LABA");
                    }
                }
            }

            PanelInfo[0].SetActive(true);
        }
    }

    // 激活情侣详细界面
    void OnActivateCouple(bool isAct)
    {
        // The couple tab moves the ring effect to the 2D layer, and every other tab moves it back.
        if (isAct)
        {
            foreach (var panel in PanelInfo)
            {
                panel.SetActive(false);
            }

            if (RingEftGo != null)
            {
                foreach (Transform go in RingEftGo.GetComponentsInChildren<Transform>())
                {
                    go.gameObject.layer = LayerMask.NameToLayer("2D");
                }
            }

            PanelInfo[1].SetActive(true);
        }
    }

    // 激活家族详细界面
    void OnActivateFamily(bool isAct)
    {
        if (isAct)
        {
            foreach (var panel in PanelInfo)
            {
                panel.SetActive(false);
            }

            if (RingEftGo != null)
            {
                foreach (Transform go in RingEftGo.GetComponentsInChildren<Transform>())
                {
                    if (ModelLocator.getInstance.CurState == State.StateCommunityHall)
                    {
                        go.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
                    }
                    else
                    {
                        go.gameObject.layer = LayerMask.NameToLayer("LABA");
                    }
                }
            }
       
            PanelInfo[2].SetActive(true);

            // Requests the family chosen by the last detail reply; the answer is stored by
            // MSG_FAMILY_BASE_INFO_ACK.
            Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_FAMILY, (byte)SubMSG.MSG_FAMILY_BASE_INFO_REQ, Singleton<FamilyManager>.instance.chooseFamily);
        }
    }

    // 激活排行界面
    void OnActivateRank(bool isAct)
    {
        if (isAct)
        {
            foreach (var panel in PanelInfo)
            {
                panel.SetActive(false);
            }

            if (RingEftGo != null)
            {
                foreach (Transform go in RingEftGo.GetComponentsInChildren<Transform>())
                {
                    if (ModelLocator.getInstance.CurState == State.StateCommunityHall)
                    {
                        go.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
                    }
                    else
                    {
                        go.gameObject.layer = LayerMask.NameToLayer("LABA");
                    }
                }
            }

            PanelInfo[3].SetActive(true);
        }
    }

    // 激活其他信息界面
    void OnActivateBusinessCard(bool isAct)
    {
        if (isAct)
        {
            foreach (var panel in PanelInfo)
            {
                panel.SetActive(false);
            }

            if (RingEftGo != null)
            {
                foreach (Transform go in RingEftGo.GetComponentsInChildren<Transform>())
                {
                    if (ModelLocator.getInstance.CurState == State.StateCommunityHall)
                    {
                        go.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
                    }
                    else
                    {
                        go.gameObject.layer = LayerMask.NameToLayer("LABA");
                    }
                }
            }

            PanelInfo[4].SetActive(true);
        }
    }

    public void DownLoadPlayerVoiceSign()
    {
        // Skips the download when the label shows the no-voice tip. Otherwise the target's file,
        // named from the target ID plus _VoiceSign.txt, downloads into record slot 0 while the
        // waiting panel shows.
        if( VoiceSignLabel.text == UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_VOICE_SIGN_TIP1] )
        {
            return;
        }

        PanelWaiting.SetActive( true );

        Singleton<SocialInfoManager>.instance.InitDownloadVoiceSign();
        string voiceName = Singleton<SocialInfoManager>.instance.TargetUserID + "_VoiceSign.txt";
        Singleton<SocialInfoManager>.instance.DownloadFile(0, voiceName, true);
        StartCoroutine(DownloadVoice());
    }

    IEnumerator DownloadVoice()
    {
        // Polls slot 0 until it leaves the uninitialised state. An error is logged. A clip is
        // played on the recording audio while the background music is muted, with its volume saved
        // for Update to restore.
        while (Singleton<SocialInfoManager>.instance.GetRecordAudioState(0) == SocialInfoManager.RecordState.Uninitializated)
        {
            yield return 1;
        }
        if (Singleton<SocialInfoManager>.instance.GetRecordAudioState(0) == SocialInfoManager.RecordState.Uninitializated)
        {
        }
        else if (Singleton<SocialInfoManager>.instance.GetRecordAudioState(0) == SocialInfoManager.RecordState.Error)
        {
            Debug.LogError("download voice error  " + Singleton<SocialInfoManager>.instance.TargetUserID + "_VoiceSign.txt");
        }
        else if (Singleton<SocialInfoManager>.instance.GetRecordAudioClip(0) != null)
        {
            recording.audio.clip = Singleton<SocialInfoManager>.instance.GetRecordAudioClip(0);
            recording.audio.Play();

            GameObject bgMusic = GameObject.FindGameObjectWithTag("BGMusic");
            _volume = bgMusic.audio.volume;
            bgMusic.audio.volume = 0f;

            isPlayRecord = true;
        }

        PanelWaiting.SetActive(false);
    }

    void Update()
    {
        UpdateRecordingLoudness();
        // When a played voice sign finishes, the saved background volume is restored once and the
        // flag cleared.
        if (isPlayRecord && !recording.audio.isPlaying)
        {
            GameObject bgMusic = GameObject.FindGameObjectWithTag("BGMusic");
            bgMusic.audio.volume = _volume;
            isPlayRecord = false;
        }
    }

    public void UpdateRecordingLoudness()
    {
        // Runs only while the recording panel is visible (alpha above 0.5). The clip range's y
        // goes from −88 to 12 with the loudness ratio, so a ratio of 0.5 gives −38.
        if (null != recording && null != loudness && recording.alpha > 0.5f)
        {
            Vector4 border = loudness.clipRange;
            border.y = Mathf.Lerp(-88f, 12f, Singleton<SocialInfoManager>.instance.loudnessRatio);
            loudness.clipRange = border;
        }
    }

    public void OnPress(bool pressed)
    {
        // Press starts a recording, unless one is already in progress, fades the panel in and
        // mutes the music. Release restores the music, resets the level bar to −88, fades the
        // panel out and ends the recording. A null result uploads nothing.
        GameObject bgMusic = GameObject.FindGameObjectWithTag("BGMusic");
        if (pressed)
        {
            // 录音中，不能播放其他人语音
            if (Microphone.IsRecording(null)) return;
            // 播放动画
            if (null != recording) TweenAlpha.Begin(recording.gameObject, 0.2f, 1).method = UITweener.Method.EaseIn;
            // 开始录音
            Singleton<SocialInfoManager>.instance.RecordStart(10);
            // 禁用背景音乐
            _volume = bgMusic.audio.volume;

            bgMusic.audio.volume = 0f;



        }
        else
        {
            bgMusic.audio.volume = _volume;

            if (null != loudness)
            {
                Vector4 border = loudness.clipRange;
                border.y = -88;
                loudness.clipRange = border;
            }
            // 关闭动画
            if (null != recording) TweenAlpha.Begin(recording.gameObject, 0.2f, 0).method = UITweener.Method.EaseOut;

            // 停止录音
            byte[] data = Singleton<SocialInfoManager>.instance.RecordEnd();
            if (null == data) return;

            // The label is updated locally before the upload. The server's confirmation comes back
            // through MSG_OTHER_VOICE_SIGN_ACK.
            string info = UserMgr.getInstance.languageReader[LanguageKey.SOCIAL_INFO_VOICE_SIGN_TIP2];
            info = string.Format(info, Singleton<SocialInfoManager>.instance.VoiceSignLength);
            VoiceSignLabel.text = info;
            VoiceImage.SetActive(true);

            // 上传声音签名
            string fileName = UserMgr.getInstance.userId + "_VoiceSign.txt";
            // The file is named from the user ID plus _VoiceSign.txt, the same pattern
            // DownLoadPlayerVoiceSign builds from a target ID.
            Singleton<SocialInfoManager>.instance.Upload_Request( data, "/SocialDir/" + UserMgr.getInstance.userId + "/Voice", fileName , null, true );
        }
    }

    void RecordPlay(string message)
    {
        // 播放声音
        if (string.IsNullOrEmpty(message))
        {
            return;
        }

        // Expects a JSON object whose flag is voice_index. For example,
        // {"flag":"voice_index","voice_index":2} plays record slot 2. Any other flag is ignored.
        var param = LitJson.JsonMapper.ToObject(message);
        var action = (string)param["flag"];
        if (action == "voice_index")
        {
            RecordPlay((int)param["voice_index"]);
        }
    }

    IEnumerator LoadSocialPhotoFromWeb()
    {
        string pathName = "http://203.0.113.10:8001/SaveDir/002_user01/Album/1_s.txt";
        using (WWW www = new WWW(pathName))
        {
            yield return www;
            if (www.error == null)
            {
                Singleton<SocialInfoManager>.instance[0].photoTexture = www.texture;
            }
        }
    }

    public void imageEvent()
    {
        // Acts only while a slot is marked for a new photo. The timestamp name is generated here
        // and sent with .txt, and later reused for both uploads.
        if (Singleton<SocialInfoManager>.instance.isSelectSocialPhoto)
        {
            PanelWaiting.SetActive(true);
            // 上传图片
            uploadPhotoName = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_OTHER, (byte)SubMSG.MSG_OTHER_ADD_PHOTO_REQ, uploadPhotoName + ".txt");
        }
    }

    public void addPhoto()
    {
        Singleton<LogManager>.instance.DebugLog(" add Photo ~~~~~~  " + Singleton<SocialInfoManager>.instance.selectedItem);
        // A slot that already has a photo opens it full screen. An empty slot is marked and the
        // Android photo activity is launched, whose success callback continues in
        // OnTakePhotoSuccessHandler.
        if (Singleton<SocialInfoManager>.instance.isSelectItemHavePhoto())
        {
            PanelWaiting.SetActive(true);
            PanelFullPhoto.SetActive(true);
            StartCoroutine(LoadFullScreenPhoto(Singleton<SocialInfoManager>.instance.GetPhotoCatalog() + Singleton<SocialInfoManager>.instance[Singleton<SocialInfoManager>.instance.selectedItem].showPhotoURl));
        }
        else
        {
            Singleton<SocialInfoManager>.instance.isSelectSocialPhoto = true;

#pragma warning disable 618
            AndroidJavaObject ajo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.takephoto.TakePhotoActivity");
            // The plugin gets the current activity, the callback name takeGet, the configured temp
            // path and two sizes. The socket's background flag is then set.
            ajc.CallStatic("TakePhoto", ajo, "takeGet", Singleton<Config>.instance.photoTempPath, 256, 256);

            Singleton<ClientSocket>.instance.background = true;
            Singleton<LogManager>.instance.DebugLog("Socket Run in Background");
#pragma warning restore 618
        }
    }

    public void delPhoto()
    {
        // Sends the selected slot's URL to delete. The reply comes back through
        // MSG_OTHER_BASE_DELETE_PHOTO_ACK.
        Singleton<LogManager>.instance.DebugLog(" del Photo ~~~~~~  " + Singleton<SocialInfoManager>.instance.selectedItem);
        string photoURL = string.Empty;
        photoURL = Singleton<SocialInfoManager>.instance[Singleton<SocialInfoManager>.instance.selectedItem].showPhotoURl;
        Singleton<LogManager>.instance.DebugLog(" del Photo ~~~~~~  " + photoURL);
        Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_OTHER, (byte)SubMSG.MSG_OTHER_DELETE_PHOTO_REQ, photoURL);
    }

    public void InitPhoto()
    {

    }

    public void InitSocialInfo()
    {

    }

    public void OpenFullScreenPhoto()
    {
        PanelFullPhoto.SetActive(true);
    }

    public void CloseFullScreenPhoto()
    {
        // Clears the texture and resets the scale to 1, so the next full-screen load starts from a
        // neutral size.
        PanelFullPhoto.SetActive(false);
        FullPhotoTexture.GetComponent<UITexture>().mainTexture = null;
        FullPhotoTexture.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    IEnumerator LoadFullScreenPhoto(string path)
    {
        // The photo is fitted inside the screen by the smaller ratio. A 640 by 640 image on a 1280
        // by 720 screen uses min(2, 1.125) = 1.125 and is scaled to 720 by 720. The waiting panel
        // is hidden only on success.
        using (WWW www = new WWW(path))
        {
            yield return www;
            if (www.error == null)
            {
                Singleton<LogManager>.instance.DebugLog("big photo == " + path);
                Singleton<LogManager>.instance.DebugLog("Screen.width " + Screen.width + "  Screen.height " + Screen.height);
                Texture2D targetTxt = www.texture;
                int targetW = targetTxt.width;
                int targetH = targetTxt.height;
                Singleton<LogManager>.instance.DebugLog("www.texture.width " + targetW + "  www.texture.height " + targetH);

                float zoom = Mathf.Min(Screen.width * 1f / targetW, Screen.height * 1f / targetH);
                FullPhotoTexture.transform.localScale = new Vector3(targetW * zoom, targetH * zoom, FullPhotoTexture.transform.localScale.z);
                FullPhotoTexture.GetComponent<UITexture>().mainTexture = targetTxt;

                PanelWaiting.SetActive(false);
            }
        }
    }

    IEnumerator LoadSocialPhoto(string path, bool isAddPhoto, bool isSmall, int index)
    {
        // With isAddPhoto, this is a two-step chain. The small image goes into the selected slot,
        // is shown under the new name and uploaded as name_s.txt, and then the full image loads
        // and is uploaded as name.txt. Otherwise the texture simply fills slot index. Any load
        // error hides the waiting panel and logs the path.
        using (WWW www = new WWW(path))
        {
            yield return www;
            if (www.error == null)
            {
                Singleton<LogManager>.instance.DebugLog("add photo url " + path + " finish~~~");
                // 加载好了
                if (isAddPhoto)
                {
                    if (isSmall)
                    {
                        Singleton<SocialInfoManager>.instance[Singleton<SocialInfoManager>.instance.selectedItem].photoTexture = www.texture;
                        Singleton<SocialInfoManager>.instance.ShowPhoto(Singleton<SocialInfoManager>.instance.selectedItem, uploadPhotoName + ".txt");
                    }
                }
                else
                {
                    Singleton<SocialInfoManager>.instance[index].photoTexture = www.texture;
                }

                // The selection flag is cleared after every successful load, so a later photo
                // callback is ignored until addPhoto marks a slot again.
                Singleton<SocialInfoManager>.instance.isSelectSocialPhoto = false;

                if (isAddPhoto)
                {
                    if (isSmall)
                    {
                        // 发送上传图片请求
                        Singleton<SocialInfoManager>.instance.Upload_Request(www.bytes, Singleton<SocialInfoManager>.instance.GetPhotoCatalogWithOutSlash(), uploadPhotoName + "_s.txt", null, false);
                        StartCoroutine(LoadSocialPhoto(Singleton<SocialInfoManager>.instance.TargetPhotoURL + ".jpg", true, false, Singleton<SocialInfoManager>.instance.selectedItem));
                    }
                    else
                    {
                        // 发送上传图片请求
                        Singleton<SocialInfoManager>.instance.Upload_Request(www.bytes, Singleton<SocialInfoManager>.instance.GetPhotoCatalogWithOutSlash(), uploadPhotoName + ".txt", null, false);
                    }
                }
                else
                {
                    PanelWaiting.SetActive(false);
                }
            }
            else
            {
                PanelWaiting.SetActive(false);
                Singleton<LogManager>.instance.DebugLogError("add photo path ===  " + path);
                Singleton<LogManager>.instance.DebugLogError("add photo error ===  " + www.error);
            }
        }
    }

    public void RecordPlay(int index)
    {
        // Plays slot index on the recording audio only when a clip is present. The background
        // music is not muted on this path.
        if (Singleton<SocialInfoManager>.instance.GetRecordAudioClip(index) != null)
        {
            // 播放
            recording.audio.clip = Singleton<SocialInfoManager>.instance.GetRecordAudioClip(index);
            recording.audio.Play();
        }
    }

    IEnumerator DownloadVoice(byte chatType, GameObject voice, int index, string nickname, string showName, HtmlContainer.Align align, bool signal)
    {
        while (Singleton<SocialInfoManager>.instance.GetRecordAudioState(index) == SocialInfoManager.RecordState.Uninitializated)
        {
            yield return 1;
        }

        if (Singleton<SocialInfoManager>.instance.GetRecordAudioClip(index) != null)
        {
            int longthSec = Mathf.Clamp(Mathf.RoundToInt(Singleton<SocialInfoManager>.instance.GetRecordAudioClip(index).length), 1, 10);
            string str = showName + ":/vo ";
            for (int i = 0; i != longthSec; ++i) str += " ";
            str += longthSec + "\"";
        }
    }

    // 调戏玩家的事件
    public void OnTeaseReq()
    {
        // Sends the viewed player's index; the waiting panel stays up until XG_TEASE_ACK.
        PanelWaiting.SetActive(true);
        Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_OTHER, (byte)SubMSG.MSG_TEASE_REQ, targetUserIndex);
    }

    void XG_TEASE_ACK(Message msg)
    {
        // On result 0 a coin amount follows. A positive amount is added to local gold and the
        // label, and the ranking list is requested. Zero or less shows the alternative text.
        // Results 1 and 2 share one error text.
        PanelWaiting.SetActive(false);
        int result = 0;
        int coin = 0;
        msg.Clear();
        msg.Pop(ref result);
        if (result == 0)
        {
            msg.Pop(ref coin);
            if (coin > 0)
            {
                string info = UserMgr.getInstance.languageReader[LanguageKey.TEASE_SUC_0];
                info = string.Format(info, coin);
                UserMgr.getInstance.GCash = UserMgr.getInstance.GCash + coin;
                LabelGlod.text = UserMgr.getInstance.GCash.ToString();
                Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_SOCIAL, (byte)SubMSG.MSG_RANKINGLIST_REQ);
                PromptDlg.getInstance.init(info, new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
            }
            else
            {
                PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.TEASE_SUC_1], new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
            }
        }
        else if (result == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.TEASE_ERR_1], new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
        }
        else if (result == 2)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.TEASE_ERR_1], new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
        }
        else if (result == 3)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.TEASE_ERR_3], new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
        }
    }

    void XG_DELETE_PHOTO_ACK(Message msg)
    {
        // Result 0 changes nothing, and result 1 shows a prompt.
        int result = 0;
        msg.Clear();
        msg.Pop(ref result);

        if (result == 0)// 成功
        {
        }
        else if (result == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.TEASE_ERR_3], new Vector3(0, 90, -10), PanelNotice.transform.parent.gameObject, -200, 0);
        }
    }

    void OpenPanelPlayerInfo()
    {
        // Shows the list view and hides the detail panel, then resets the ring layer for the
        // current scene.
        PanelPlayerInfo.SetActive(false);
        PanelListView.SetActive(true);

        if (RingEftGo != null)
        {
            foreach (Transform go in RingEftGo.GetComponentsInChildren<Transform>())
            {
                if (ModelLocator.getInstance.CurState == State.StateCommunityHall)
                {
                    go.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
                }
                else
                {
                    go.gameObject.layer = LayerMask.NameToLayer("LABA");
                }
            }
        }
    }

    void OpenPanelListViewDirectly()
    {
        // Shows the detail panel and hides the list view without any checks.
        PanelPlayerInfo.SetActive(true);
        PanelListView.SetActive(false);
    }

    void OpenPanelListView()
    {
        // Strips back from the avatar's object name to find whose avatar is shown. The detail
        // panel opens only for another player's avatar, and the head image is reloaded from user.
        // The own avatar, or no avatar, gives a prompt instead.
        if (player.transform.childCount != 0 && player.transform.GetChild(0).name.Replace("back", string.Empty) != UserMgr.getInstance.UserName)
        {
            PanelPlayerInfo.SetActive(true);
            PanelListView.SetActive(false);
            if (iconSpriteInit.m_iconSpriteInit != null)
            {
                iconSpriteInit.m_iconSpriteInit.checkAndDownImage2(user.strHeadTime, user.userIndex, HeadPic);
            }
            else
            {
                iconSpriteInit.checkAndDownImage(user.strHeadTime, user.userIndex, HeadPic); // 显示的是对方，取对方头像
            }
        }
        else
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_OPEN_PANEL_LIST_VIEW_TIP], new Vector3(0, 90, -350), transform.parent.gameObject, -350, 0);
        }
    }

    void MSG_XG_FRIENDADD_ACK(Message msg)
    {
        msg.Clear();
        string nickName = string.Empty;  // 昵称
        int result = 0;                  // 结果

        // Order: nick, then result. Results 1 to 7 each map to their own prompt text.
        msg.Pop(ref nickName).Pop(ref result);

        if (result == 0)           // 添加好友成功
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_286] + nickName + UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_287], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
            addFriend.SetActive(false);
            delFriend.SetActive(true);

            // 说明是玩家信息添加
            if (Singleton<PlayerInformationManagerNew>.instance.playerType == PlayerInformationManagerNew.PlayerType.FriendAdd)
            {
                // 等待不活跃
                Singleton<PlayerInformationManagerNew>.instance[nickName].panelActivity = false;

                // 刷新列表
                Singleton<PlayerInformationManagerNew>.instance.OnXGFriendAddReq();

                // 不能投递的人数为0
                if (Singleton<PlayerInformationManagerNew>.instance.PlayerCount == 0)
                {
                    Singleton<PlayerInformationManagerNew>.instance.m_nApplyCount = 0;
                }
            }

            // 如果玩家列表是激活的，则发送请求
            if ((byte)Singleton<PlayerInformationManagerNew>.instance.playerType == (byte)PlayerInformationManagerNew.PlayerType.TargetName && PanelListView.activeInHierarchy)
            {
                Singleton<PlayerInformationManagerNew>.instance.OnXGFriendListReq();
            }
        }
        else if (result == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_288], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }
        else if (result == 2)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_289], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }
        else if (result == 3)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_290], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }
        else if (result == 4)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_291], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }
        else if (result == 5)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_292], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }
        else if (result == 6)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_293], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }else if( result ==7 )
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_294], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }
    }

    void MSG_XG_FRIENDDEL_ACK(Message msg)
    {
        msg.Clear();

        string nickName = string.Empty;                         // 昵称
        int result = 0;                                         // 结果
        // Order: nick, then result. Success swaps the friend buttons back to add and refreshes the
        // list under the same condition as adding.
        msg.Pop(ref nickName).Pop(ref result);

        if (result == 0)                  // 删除成功
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_295] + nickName + UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_296], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
            addFriend.SetActive(true);
            delFriend.SetActive(false);

            if ((byte)Singleton<PlayerInformationManagerNew>.instance.playerType == (byte)PlayerInformationManagerNew.PlayerType.TargetName && PanelListView.activeInHierarchy)
            {
                Singleton<PlayerInformationManagerNew>.instance.OnXGFriendListReq();
            }
        }
        else if (result == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_297], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }
        else if (result == 2)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_298], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }
        else if (result == 3)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_299], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }
    }

    void XG_FRIEND_APPLY_REFUSE_ACK(Message msg)
    { 
        msg.Clear();
        int result = 0;
        // Any nonzero result is a failure. Success refreshes the friend-add list.
        msg.Pop(ref result);
        if (result == 0)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_FRIEND_APPLY_REFUSE_ACK_TIP1], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
            Singleton<PlayerInformationManagerNew>.instance.OnXGFriendAddReq();
        }
        else
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_FRIEND_APPLY_REFUSE_ACK_TIP2], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }
    }

    void XG_FRIEND_APPLY_ALL_DEL_ACK(Message msg)
    {
        msg.Clear();
        int result = 0;
        // Same handling as a single refusal: success refreshes the friend-add list, and any other
        // result fails.
        msg.Pop(ref result);

        if (result == 0)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_FRIEND_APPLY_REFUSE_ACK_TIP1], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
            Singleton<PlayerInformationManagerNew>.instance.OnXGFriendAddReq();
        }
        else
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_FRIEND_APPLY_REFUSE_ACK_TIP2], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }
    }

    void OpenPanelThree0()
    {
        // Button entry points for province (0), city (1) and zodiac (2).
        OpenPanelThree(0);
    }

    void OpenPanelThree1()
    {
        OpenPanelThree(1);
    }

    void OpenPanelThree2()
    {
        OpenPanelThree(2);
    }

    void OpenPanelThree(byte state)
    {
        // Only the own profile can open the picker. The selection kind is stored in
        // PlayerInfoManger for OnPanelThreeSelect.
        if (UserMgr.getInstance.UserName != TargetName)
        {
            return;
        }

        Singleton<PlayerInfoManger>.instance.nSelect = state;
        PanelThree.SetActive(true);
    }

    void ClosePanelThree()
    {
        PanelThree.SetActive(false);
    }

    void OnPanelThreeSelect(GameObject go)
    {
        // The chosen text is read from the label under the clicked item's parent. A new province
        // resets the city to the placeholder text before both are sent. A city is sent with the
        // stored province. A zodiac updates the social label at once.
        if (Singleton<PlayerInfoManger>.instance.nSelect == 0)
        {
            if (UserMgr.getInstance.strProvince != go.transform.parent.GetComponentInChildren<UILabel>().text)
            {
                UserMgr.getInstance.strCity = UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP1];
            }

            UserMgr.getInstance.strProvince = go.transform.parent.GetComponentInChildren<UILabel>().text;
            Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_OTHER, (byte)SubMSG.MSG_USER_SET_CITY_REQ, go.transform.parent.GetComponentInChildren<UILabel>().text, UserMgr.getInstance.strCity);
        }
        else if (Singleton<PlayerInfoManger>.instance.nSelect == 1)
        {
            UserMgr.getInstance.strCity = go.transform.parent.GetComponentInChildren<UILabel>().text;
            Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_OTHER, (byte)SubMSG.MSG_USER_SET_CITY_REQ, UserMgr.getInstance.strProvince, go.transform.parent.GetComponentInChildren<UILabel>().text);
        }
        else if (Singleton<PlayerInfoManger>.instance.nSelect == 2)
        {
            m_strZodic = go.transform.parent.GetComponentInChildren<UILabel>().text;
            LabelSocialZodiac.text = m_strZodic;
            Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_OTHER, (byte)SubMSG.MSG_USER_SET_ZODIAC_REQ, go.transform.parent.GetComponentInChildren<UILabel>().text);
        }
    }

    void XG_USER_SET_CITY_ACK(Message msg)
    {
        int result = 0;
        msg.Clear();
        msg.Pop(ref result);
        // On success the province and city labels in both panels take the values stored at
        // selection time, and the picker closes. On failure nothing changes.
        if (result == 0)
        {
            LabelProvince.text = UserMgr.getInstance.strProvince;
            LabelCity.text = UserMgr.getInstance.strCity;

            LabelSocialProvince.text = UserMgr.getInstance.strProvince;
            LabelSocialCity.text = UserMgr.getInstance.strCity;

            ClosePanelThree();
        }
        else
        {
            // 服务器错误
        }
    }

    void XG_USER_SET_ZODIAC_ACK(Message msg)
    {
        int result = 0;
        msg.Clear();
        msg.Pop(ref result);
        // On success the base zodiac label takes the pending value and the picker closes; the
        // social zodiac label was already set when the item was chosen.
        if (result == 0)
        {
            LabelZodiac.text = m_strZodic;
            ClosePanelThree();
        }
        else
        {
            // 服务器错误
        }
    }

    void OpenPanelEditAge()
    {
        // Age accepts integers only, at most 2 characters, and starts from the current label.
        ModifyEditState.logic = UIInputValidator.Validation.Integer;
        ModifyEdit.maxChars = 2;
        ModifyEdit.text = LabelAge.text;
        OpenPanelEdit(0);
    }

    void OpenPanelEditSige()
    {
        // The sign accepts any characters, at most 39, and starts from the current label.
        ModifyEditState.logic = UIInputValidator.Validation.None;
        ModifyEdit.maxChars = 39;
        ModifyEdit.text = LabelSign.text;
        OpenPanelEdit(1);
    }

    void OpenPanelEdit(byte state)
    {
        // Only the own profile can edit. byEditSelect records whether age (0) or sign (1) is being
        // edited.
        if (UserMgr.getInstance.UserName != TargetName)
        {
            return;
        }

        byEditSelect = state;
        PanelEdit.SetActive(true);
    }

    void ClosePanelEdit()
    {
        // An empty age is replaced by the placeholder text before it is sent. A sign is filtered
        // first: if the filter inserted *, or the result contains a six-hex-digit tag such as
        // [ff0000], a prompt shows and nothing is sent. Accepted values are kept pending until
        // their ACK.
        PanelEdit.SetActive(false);

        if (byEditSelect == 0)
        {
            if (ModifyEdit.text == string.Empty)
            {
                ModifyEdit.text = UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_MANGER_PROVINCE_TIP1];
            }

            Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_OTHER, (byte)SubMSG.MSG_USER_SET_AGE_REQ, ModifyEdit.text);
            m_strAge = ModifyEdit.text;

        }
        else if (byEditSelect == 1)
        {
            string outPut = string.Empty;
            outPut = UserMgr.getInstance.filterProcess(ModifyEdit.text);

            if (outPut.Contains("*"))
            {
                 PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_CLOSE_PANEL_EDIT_TIP], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
                 return;
            }

            if (System.Text.RegularExpressions.Regex.IsMatch(outPut, @"\[[a-fA-F0-9]{6}\]"))
            {
                PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.SIGN_COLOR_ERROR], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
                return;
            }

            Singleton<ClientSocket>.instance.SendMessage((int)MSG.MSG_OTHER, (byte)SubMSG.MSG_USER_SET_SIGN_REQ, outPut);
            m_strSign = outPut;
        }


    }

    void XG_USER_SET_AGE_ACK(Message msg)
    {
        int result = 0;
        msg.Clear();
        msg.Pop(ref result);
        // On success the age label takes the pending value; on failure it keeps the old one.
        if (result == 0)
        {
            LabelAge.text = m_strAge;
        }
        else
        {
            // 服务器错误
        }
    }

    void XG_USER_SET_SIGN_ACK(Message msg)
    {
        int result = 0;
        msg.Clear();
        msg.Pop(ref result);
        // On success the sign label takes the filtered pending value; on failure it keeps the old
        // one.
        if (result == 0)
        {
            LabelSign.text = m_strSign;
        }
        else
        {
            // 服务器错误
        }
    }

    void MSG_FAMILY_BASE_INFO_ACK(Message msg)
    {
        msg.Clear();
        // 消息结果0代表正常返回 1代表家族没找到 2代表服务器错误
        int result = 0;

        // 家族信息
        int familyIndex = 0;
        string familyName = string.Empty;
        string familyAnnouncement = string.Empty;
        int familyRank = 0;
        int familyWealth = 0;
        string familyLeaderName = string.Empty;
        int familyExperience = 0;
        int membershipCurrent = 0;
        int membershipMax = 0;
        int transferUserIndex = 0;
        int transferMinute = 0;
        byte insignia = 0;

        // On result 0, twelve family fields are read in fixed order and an info record is built.
        // The level is derived from experience through FamilyManager.
        msg.Pop(ref result);
        if (result == 0)
        {
            msg.Pop(ref familyIndex)
                .Pop(ref familyName)
                .Pop(ref familyAnnouncement)
                .Pop(ref familyRank)
                .Pop(ref familyWealth)
                .Pop(ref familyLeaderName)
                .Pop(ref familyExperience)
                .Pop(ref membershipCurrent)
                .Pop(ref membershipMax)
                .Pop(ref transferUserIndex)
                .Pop(ref transferMinute)
                .Pop(ref insignia);

            // 更新家族信息管理中家族的信息
            FamilyInformationManager.FamilyInformation info = new FamilyInformationManager.FamilyInformation(familyName, familyRank);

            info.id = familyIndex;
            info.name = familyName;
            info.rank = familyRank;
            info.leader = familyLeaderName;
            info.level = (byte)Singleton<FamilyManager>.instance.GetLevel(familyExperience);
            info.experience = familyExperience;
            info.insignia = insignia;
            info.membership = membershipCurrent;
            info.memberMax = membershipMax;
            info.announcement = familyAnnouncement;
            info.TransferUserIndex = transferUserIndex;
            info.TransferMinutes = transferMinute;

            // Inserts the record for a new family index, or replaces the existing one, so repeated
            // views keep a single entry per family.
            if (!Singleton<FamilyInformationManager>.instance._familyInformations.ContainsKey(familyIndex))
            {
                Singleton<FamilyInformationManager>.instance._familyInformations.Add(familyIndex, info);
            }
            else
            {
                Singleton<FamilyInformationManager>.instance._familyInformations[familyIndex] = info;
            }
        }
        else if (result == 1)       // 家族没找到
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PLAYER_INFO_FAMILY_BASE_INFO_ACK_TIP], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0); // 家族没找到不再显示签名的提示
        }
        else                        // 服务器错误
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.DATE_ERROR], new Vector3(0, 90, -300), transform.parent.gameObject, -300, 0);
        }
    }

    #endregion

    public void updataIcon()
    {
        // Reloads the head image from UserMgr's own head time and index, whoever is being viewed.
        iconSpriteInit.checkAndDownImage(UserMgr.getInstance.StrHeadTime, UserMgr.getInstance.UserIndex, HeadPic);
    }

    void OnAddCoinSpriteClick()
    {
    }

    void OnAddGoldSpriteClick()
    {
    }
}
