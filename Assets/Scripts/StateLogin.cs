/*
 * Runs the login screen: it prepares shared managers and the server target, starts either a
 * platform SDK login or a local-account login, and moves on to the next game scene once the server
 * accepts the player. Start copies the recommended server from the patch list into the static Msg
 * fields, and LoadPatch refreshes them from the persisted patch files. Each connecting coroutine
 * asks the NetControl object to connect, polls ClientSocket.IsConnected once per frame and then
 * sends its request. Replies arrive in the MSG_* handlers, which pop a leading result code and, on
 * success, either chain into another request or set ModelLocator's PreState, CurState and LoadName
 * before starting Preload.PreloadScene. Update and OnGUI poll every frame for a lost network, the
 * Android back key, a server-close flag, the end of the background track and Android download
 * progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System;
using System.IO;
using Ionic.Zlib;
using LitJson;
using cn.sharesdk.unity3d;

/// <summary>
/// Awake publishes this component through the static instance so that serverClose and loadFinish,
/// which are static, reach the live screen. The dialog actions ExitGame, exitGame, ReLoginServer
/// and CloseServerTipShow are handed to PanelNotice or NoticeDlg as method-name strings through
/// SetFunctionName, so a rename must update those strings too.
/// </summary>
public class StateLogin : EventBehaviour
{
	public GameObject[] StateLoginObject;
	/// <summary>
	/// Assigned by GameObject.Find in the connecting coroutines; the failure branches of
	/// MSG_LOGIN_ACK, ReLoginServer and CloseServerTipShow send messages to it, so it stays null,
	/// and those calls throw, until one of those coroutines has run.
	/// </summary>
	private GameObject netControl;
	public UILabel ResourcesLabel;
	public GameObject PanelLogin;
	public GameObject PanelNotice;
	public GameObject PanelChange;
	public GameObject PanelWaiting;
	public GameObject PanelPatchList;
	public GameObject PanelUpdate;

	public GameObject PatchListBG;
	/// <summary>
	/// Registration inputs; RegisterOK requires at least 4 characters here and at least 6 in
	/// Password before anything is sent.
	/// </summary>
	public UIInput UserName;
	public UIInput Password;

	/// <summary>
	/// Credentials sent by LoginOKYield; MSG_LOGIN_ACK and MSG_GW_CHANNELSEL_ACK copy them into
	/// UserMgr after a reply.
	/// </summary>
	public UIInput UserNameLogin;
	public UIInput PasswordLogin;

	public UILabel NoticeText;

	/// <summary>
	/// Set only by GoToStateTeach; on a successful channel-select reply it sends the player to
	/// StateGarden instead of StateCommunityHall.
	/// </summary>
	private bool GoToGarden = false;

	/// <summary>
	/// Latch so the no-network prompt in Update appears once per scene instead of every frame while
	/// ConnectNet stays false.
	/// </summary>
	private bool ShowNotNet = false;

	public GameObject BtnWeb;
	public GameObject BtnLogin;
	public GameObject BtnChange;

	public GameObject PeoplePic;
	public GameObject LogoPic;

	public UISlider ProgressBar;

	public UILabel web;

	/// <summary>
	/// 疑似web更新相关
	/// </summary>
	private bool needUpdate = false;
	/// <summary>
	/// 更新文本显示
	/// </summary>
	public UILabel updateText;

	/// <summary>
	/// Read from a successful login reply; zero together with isFirstInit of zero routes the player
	/// to the NewDancer scene in both MSG_LOGIN_ACK and MSG_GW_CHANNELSEL_ACK.
	/// </summary>
	private ushort wNewPlayerStep;

	/// <summary>
	/// 加载config配置是否结束
	/// </summary>
	private bool isLoadConfigWait = false;

	/// <summary>
	/// 是否有下一个任务
	/// </summary>
	private bool needDownLoad = false;
	
	
	/// <summary>
	/// 更新配置文本
	/// </summary>
	public UILabel LabelUpdateConfigTip;
	
	/// <summary>
	/// 是否启动初始化资源
	/// </summary>
	private bool isStartInit = false;
	
	/// <summary>
	/// Set from outside through serverClose; Update reacts once, with isServerCloseTipShow guarding
	/// repeats, and CloseServerTipShow clears both so a later close is shown again.
	/// </summary>
	public bool isServerCloseTip = false;
	public bool isServerCloseTipShow = false;
	/// <summary>
	/// True while StartMusic is loading a track, which keeps Update's end-of-track check from
	/// starting a second load.
	/// </summary>
	public bool isPrepareSong = false;

	public Popup popupTips;

	/// <summary>
	/// 新增疑似网页更新
	/// </summary>
	AndroidJavaClass down;

	public GameObject PanelNoticeLoad;
	public UILabel NoticeLoadLabel;

	int portIndex = 0;

	/// <summary>
	/// Set in Awake; serverClose, loadFinish, UpdatePatcher and CloseUpdate dereference it, so they
	/// require Awake to have run.
	/// </summary>
	public static StateLogin instance;

	float EmailTime;

	/// <summary>
	/// Becomes true when the platform reports a successful login or when Start finds the platform
	/// outside the Inited state; StartGame only begins the SDK-based server login while it is true.
	/// </summary>
	private bool NewLoginFun = false;
	/// <summary>
	/// After each login result the BoxColliders on these buttons are re-enabled so the player can
	/// press them again; entries without a collider are skipped.
	/// </summary>
	public GameObject[] PanelLoginBtns;
	
	private class StateLoginData {
		
	}

	private StateLoginData data = new StateLoginData();

	/// <summary>
	/// OnGUI runs the combineApk step after a finished download only when this differs from -1.
	/// </summary>
	private int obbVersion = -1;

	/// <summary>
	/// Runs before Start, so instance and NoticeDlg.instance exist by the time Start calls the
	/// static loadFinish. The six platform subscriptions here are matched one for one in OnDestroy;
	/// both error events share OnError.
	/// </summary>
	void Awake() {
		NoticeDlg.instance = PanelNotice.GetComponent<NoticeDlg>();
		instance = this;
		UserMgr.getInstance.ReadLanguages(this);
		
		UserMgr.getInstance.SensitiveFilterInit(this);

		PlatformListener.OnInitSuccessHandler += OnInitSuccess;
		PlatformListener.OnLoginSuccessHandler += OnLoginSuccess;
		PlatformListener.OnLogoffSuccessHandler += OnLogoffSuccess;
		PlatformListener.OnMemberCenterBackHandler += OnMemberCenterBackHandler;
		PlatformListener.OnErrorHandler += OnError;
		PlatformListener.OnLoginErrorHandler += OnError;

		// Shows the asset version in the resources label before any patch is read.
		ResourcesLabel.param = AssetUpdate.instance.versionCode;

		ActivityTaskInformationManager.instance.Reset();
		
		UserMgr.getInstance.ResetAvatar();
		
		ModelLocator.getInstance.Reset();
	}

	// Use this for initialization
	void Start() 
	{
		// The path must match the scene hierarchy exactly; GameObject.Find returns null otherwise
		// and GetComponent then throws.
		UILabel myprogramLabel = GameObject.Find("UI Root (2D)/Camera/Anchor - TopLeft/PanelBase/ProgramLabel").GetComponent<UILabel>();
		myprogramLabel.text="游戏版本:v2.5";
		AssetManager<TextAsset>.instance.folder = "Data";
		// Loads the Charm text asset from the Data folder asynchronously; OnTextLoadFinish
		// receives it and releases it.
		AssetManager<TextAsset>.instance.LoadAsset(this, "Charm", OnTextLoadFinish);
		// Saved local credentials are read only on platforms without an SDK login and only when
		// the file is present; otherwise UserMgr keeps its empty values and StartGame opens the
		// account panel.
		if (Singleton<Platform>.instance.IsNoLoginPlatform() && File.Exists(Application.persistentDataPath + "/UserInfo.txt"))
		{
			UserMgr.getInstance.ReadUserInfo();
		}

		// 分享SDK初始化
		ShareSDKManger.getInstance.openShareSDK();
		// Re-enables the change, server and login buttons, which UpdatePatcher disables.
		loadFinish();
		// 主控补丁
		UserMgr.getInstance.ReadPatch();
		Msg.name = UserMgr.getInstance.ReadPatchInfo(UserMgr.getInstance.RecommendServer).name;
		Msg.address = UserMgr.getInstance.ReadPatchInfo(UserMgr.getInstance.RecommendServer).address;
		Msg.port = UserMgr.getInstance.ReadPatchInfo(UserMgr.getInstance.RecommendServer).port[0];
		Msg.serverID = UserMgr.getInstance.ReadPatchInfo(UserMgr.getInstance.RecommendServer).serverID;

		web.gameObject.SetActive(true);
		web.text = Msg.name;


		BtnLogin.SetActive(true);
		BtnChange.SetActive(Singleton<Platform>.instance.IsNoLoginPlatform());

		// 当做logout进行处理
		if (Singleton<Platform>.instance.platform.platformName != "91" &&
		    Singleton<Platform>.instance.platform.platformName != "DuoKu" &&
		    Singleton<Platform>.instance.state == Platform.State.Logined)
		{
			Singleton<Platform>.instance.platform.hideFloatBar();
			Singleton<Platform>.instance.platform.logout();
			Singleton<Platform>.instance.state = Platform.State.Inited;
			// 游戏后台退出登录
			DCAccount.logout();
		}
		// 登录
		if (Singleton<Platform>.instance.state == Platform.State.Inited)
		{
			Singleton<Platform>.instance.platform.login();
		}
		else
		{
			NewLoginFun = true;
			Singleton<Platform>.instance.state = Platform.State.Inited;
		}
		StartCoroutine(LoadPatch());

		// 下载功能模块
		down = new AndroidJavaClass("com.unity3d.util.Download");

		// 游戏设置文件
		if (!File.Exists(Application.persistentDataPath + "/GameSetting.txt"))
		{
			UserMgr.getInstance.WriteGameSetting();
		}
		else
		{
			UserMgr.getInstance.ReadGameSetting();
		}
		// 播放背景声音
		GameObject[] gos = GameObject.FindGameObjectsWithTag("BGMusic");
		if (gos.Length > 1)
		{
			DestroyImmediate(gos[1]);
			DontDestroyOnLoad(gos[0]);
		}
		else
		{
			DontDestroyOnLoad(gos[0]);
		}
		// BgmSongID picks the track id and LoadMusicByID loads it into the kept AudioSource.
		int rand = Singleton<MusicInfoManager>.instance.BgmSongID();
		AudioSource BGM = gos[0].GetComponent<AudioSource>();
		AssetUpdate.instance.LoadMusicByID(BGM, rand);
		HideSceneLoad.ShowScene = true;
		UserMgr.getInstance.ResetAvatar();
		ActivityTaskInformationManager.instance.Reset();
	}
	
	/// <summary>
	/// Hands the Charm text to TitleInfoManager, then unloads the asset with the same callback it
	/// was loaded with; OnDestroy repeats the unload in case the scene ends before the load
	/// completes.
	/// </summary>
	private void OnTextLoadFinish(TextAsset asset, params object[] args) 
	{
		// 赋值
		TitleInfoManager.instance.streamReader = asset.text;
		AssetManager<TextAsset>.instance.Unload("Charm", OnTextLoadFinish);
	}

	/// <summary>
	/// 初始化分享功能
	/// </summary>
	public void initShareSDK()
	{
		ShareSDK.setCallbackObjectName("DataEye");
		ShareSDK.open("YOUR_SHARESDK_APP_KEY");
		
		Hashtable platformConfig = new Hashtable ();
		platformConfig.Add ("app_id", Singleton<Platform>.instance.platform.weChatId);
		ShareSDK.setPlatformConfig(PlatformType.WeChat, platformConfig);
		ShareSDK.setPlatformConfig(PlatformType.WeChatMoments, platformConfig);
	}

	/// <summary>
	/// Reads the persisted patchlist through a file URL, then deletes the file and writes the bytes
	/// just read back to the same path before re-parsing the server list into Msg. On a read error
	/// nothing changes and the values set in Start stand.
	/// </summary>
	IEnumerator LoadPatch()
	{
		string pathName = Application.persistentDataPath + "/MyPatch.txt";
		string patchListpathName = Application.persistentDataPath + "/patchlist";
		using (WWW www = new WWW("file:///" + patchListpathName))
		{
			yield return www;
			if (www.error == null)
			{
				// 获取路径删除
				if (File.Exists(patchListpathName))
				{
					File.Delete(patchListpathName);
				}
				if (!File.Exists(patchListpathName))
				{
					File.WriteAllBytes(patchListpathName, www.bytes);
				}
				// 主控补丁
				UserMgr.getInstance.ReadPatch();
				Msg.name = UserMgr.getInstance.ReadPatchInfo(UserMgr.getInstance.RecommendServer).name;
				Msg.address = UserMgr.getInstance.ReadPatchInfo(UserMgr.getInstance.RecommendServer).address;
				Msg.port = UserMgr.getInstance.ReadPatchInfo(UserMgr.getInstance.RecommendServer).port[0];
				Msg.serverID = UserMgr.getInstance.ReadPatchInfo(UserMgr.getInstance.RecommendServer).serverID;
				// Split on '/' always yields at least one element, so index 0 is safe even for
				// empty text.
				string[] eventPatch = www.text.Split('/');
				web.text = eventPatch[0].Split('-')[0];
				web.text = Msg.name;
				string filename =  Application.persistentDataPath + "/MyPatch.txt";
				// FileInfo caches Exists, so a new instance is created after ParseMyPatch to see
				// whether the file is still there before ReadMyPatch, which can change Msg.name
				// shown in the label.
				FileInfo file = new FileInfo(filename);
				if (file.Exists)
				{
					UserMgr.getInstance.ParseMyPatch();
				}
				file = new FileInfo(filename);
				if (file.Exists)
				{
					UserMgr.getInstance.ReadMyPatch();
					web.text = Msg.name;
				}
			}
		}
	}

	public static bool isLoadMotionFinish = false;

	/// <summary>
	/// Loads an mp3 named after the song id from the Music folder under persistent data; on a load
	/// error the previous clip is replayed. Looping is turned off so Update can detect the end and
	/// pick the next track.
	/// </summary>
	IEnumerator StartMusic(int rand,AudioSource audiosource)
	{
		string songfilename = Singleton<MusicInfoManager>.instance.GetSongNameByID(rand).ToString () + ".mp3";
		isPrepareSong = true;
		using (WWW www = new WWW("file:///" + Application.persistentDataPath + "/Music/" + songfilename))
		{
			yield return www;
			if (www.error == null)
			{
				audiosource.clip = www.audioClip;
			}
			audiosource.Play();
			audiosource.loop = false;
			isPrepareSong = false;
		}
	}

	/// <summary>
	/// Every frame: shows the lost-network prompt once, handles the Android back key, shows a
	/// pending server-close notice once, and advances the background music.
	/// </summary>
	void Update () 
	{
		if(!ModelLocator.getInstance.ConnectNet && !ShowNotNet)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_175], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
			ShowNotNet = true;
			BtnLogin.SetActive(true);
			// The change button is offered on local-account platforms, when the SDK can switch
			// accounts, or when it can log off and the player is logged in.
			BtnChange.SetActive(Singleton<Platform>.instance.IsNoLoginPlatform() || Singleton<Platform>.instance.platform.needSwitchAccount || (Singleton<Platform>.instance.platform.needLogoff && Singleton<Platform>.instance.state == Platform.State.Logined));
		}
		if (UnityEngine.Application.platform == RuntimePlatform.Android) 
		{
			if (Input.GetKeyDown (KeyCode.Escape))
			{
				// The notice asks for confirmation and is handed the name ExitGame as its action,
				// which kills the process.
				PanelNotice.SetActive(true);
				PanelNotice.SendMessage("SetFunctionName", "ExitGame");
				NoticeText.text = UserMgr.getInstance.languageReader[LanguageKey.STATE_LOGIN_QUIT_TIP];
			}
		}
		// The notice is OK-only and uses CloseServerTipShow as its action; login button colliders
		// are re-enabled so the player can retry after the connection is torn down.
		if(isServerCloseTip && !isServerCloseTipShow)
		{
			isServerCloseTipShow = true;
			PanelChange.SetActive(false);
			PanelNotice.SetActive(true);
			PanelNotice.SendMessage("SetFunctionName", "CloseServerTipShow");
			NoticeText.text = UserMgr.getInstance.serverNotice;
			PanelNotice.GetComponent<NoticeDlg>().showDlgState(NoticeDlgState.STATE_OK_ONLY);
			foreach(GameObject btnFunc in PanelLoginBtns)
			{
				if(btnFunc.GetComponent<BoxCollider>() != null)
				{
					btnFunc.GetComponent<BoxCollider>().enabled = true;
				}
			}
		}
		
		int rand = Singleton<MusicInfoManager>.instance.BgmSongID();
		GameObject BGMg = GameObject.FindGameObjectWithTag("BGMusic");
		AudioSource BGM = BGMg.GetComponent<AudioSource>();
		// The clip length check avoids dividing by zero. A track counts as finished past 99
		// percent of its length: for a 200 s clip, a new track id is loaded once time exceeds 198
		// s, unless a load is already pending.
		if(BGM.clip != null && BGM.clip.length > 0 && (BGM.time / BGM.clip.length)  > 0.99 && !isPrepareSong)
		{
			AssetUpdate.instance.LoadMusicByID(BGM,rand);
		}
	}
	/// <summary>
	///  服务器崩溃的临时解决方案
	/// </summary>
	void CloseServerTipShow()
	{
		isServerCloseTipShow = false;
		isServerCloseTip = false;
		netControl.SendMessage("OnDestroy");
	}
	void OnGUI () 
	{
		// OnGUI can run several times per frame; while an Android download is active it keeps the
		// update panel up and polls the Java side each time.
		if(UnityEngine.Application.platform == RuntimePlatform.Android && needUpdate)
		{
			PanelUpdate.SetActive(true);
			ProgressBar.gameObject.SetActive(true);
			
			// GetProgress returns a percentage, scaled to the slider's 0 to 1 range: 45 becomes
			// 0.45.
			ProgressBar.sliderValue = down.CallStatic<int>("GetProgress") / 100f;
			// Once the Java side reports completion, the panel is hidden, the OBB file is written
			// and polling stops by clearing needUpdate.
			if(down.CallStatic<bool>("GetfinishUpdate"))
			{
				/// 解压指示关闭
				PanelUpdate.SetActive(false);
				
				// 修改补丁
				UserMgr.getInstance.WriteOBBFile ();
				// 停止下载
				needUpdate = false;
				
				// 下载的功能
				if(obbVersion != -1)
				{
					down.CallStatic("combineApk");
				}
			}
			
		}
	}

	/// <summary>
	/// The platform events are static, so each handler is removed here to stop callbacks into a
	/// destroyed component. StopAllCoroutines ends any connection or thread waits still polling,
	/// and the language, filter and Charm resources loaded for this scene are released.
	/// </summary>
	void OnDestroy()
	{
		PlatformListener.OnInitSuccessHandler -= OnInitSuccess;
		PlatformListener.OnLoginSuccessHandler -= OnLoginSuccess;
		PlatformListener.OnLogoffSuccessHandler -= OnLogoffSuccess;
		PlatformListener.OnMemberCenterBackHandler -= OnMemberCenterBackHandler;
		PlatformListener.OnErrorHandler -= OnError;
		PlatformListener.OnLoginErrorHandler -= OnError;
		StopAllCoroutines();
		
		UserMgr.getInstance.UnloadLanguages();

		UserMgr.getInstance.UnloadSensitive();
		
		AssetManager<TextAsset>.instance.Unload("Charm", OnTextLoadFinish);
	}

	/// <summary>
	/// Marks the SDK as initialised so StartGame can begin a login.
	/// </summary>
	void OnInitSuccess(string json)
	{
		Singleton<Platform>.instance.state = Platform.State.Inited;
	}

	/// <summary>
	/// Re-enables the login buttons and allows StartGame to proceed to the server login; the change
	/// button is shown only when the SDK supports switching accounts or logging off.
	/// </summary>
	void OnLoginSuccess(string json)
	{
		foreach(GameObject btnFunc in PanelLoginBtns)
		{
			if(btnFunc.GetComponent<BoxCollider>() != null)
			{
				btnFunc.GetComponent<BoxCollider>().enabled = true;
			}
		}
		NewLoginFun = true;
		BtnChange.SetActive(Singleton<Platform>.instance.platform.needSwitchAccount || Singleton<Platform>.instance.platform.needLogoff);
	}

	/// <summary>
	/// After a logoff the SDK login is started again immediately so another account can sign in;
	/// ChangePlayer relies on this for platforms that only support logoff.
	/// </summary>
	void OnLogoffSuccess(string json)
	{
		foreach(GameObject btnFunc in PanelLoginBtns)
		{
			if(btnFunc.GetComponent<BoxCollider>() != null)
			{
				btnFunc.GetComponent<BoxCollider>().enabled = true;
			}
		}
		Singleton<Platform>.instance.platform.login();
	}

	void OnMemberCenterBackHandler(string json)
	{
	}

	void OnError(string json)
	{

	}
	
	/// <summary>
	/// Handles the login reply. The patch choice is persisted first, then a result code is read: 0
	/// continues into the game, 8 offers the second recommended server, 5 on one named platform
	/// restarts the SDK login, and other known codes show a prompt and reconnect through
	/// NetControl.
	/// </summary>
	void MSG_LOGIN_ACK(Message msg)
	{
		PanelWaiting.SetActive(false);
		UserMgr.getInstance.WriteMyPatch();
		msg.Clear();
		int ret = 0;
		int charID = 0;
		int dancerType = 0;
		byte isFirstInit = 0;
		msg.Pop(ref ret);
		UnityEngine.Debug.LogError("zhangyue-ret:"+ret);
		
		if(ret == 0)
		{
			byte isNewPlayerStep = 0;
			UserMgr.getInstance.isbolt = false;
			UserMgr.getInstance.isDisconnect = false;
			// The fields must be popped in the exact order the server writes them; later Pops
			// depend on each earlier one consuming its field.
			msg.Pop(ref UserMgr.getInstance.userId).Pop(ref charID).Pop(ref dancerType).Pop(ref isFirstInit).Pop(ref ModelLocator.getInstance.strIpPort).Pop(ref ModelLocator.getInstance.refreshToken).Pop(ref wNewPlayerStep).Pop(ref isNewPlayerStep);
			// 获取玩家新手进度
			if( isNewPlayerStep == 1 && Singleton<Platform>.instance.platform.platformName == "TianYi")
			{
				AndroidPlatform android = (AndroidPlatform)Singleton<Platform>.instance.platform;
				android.InvokeMethod("onRegist");
			}
			// The open app id is the part after the first underscore, e.g. "abc_123" gives "123";
			// a user id without an underscore makes index 1 throw.
			ModelLocator.getInstance.openappid = UserMgr.getInstance.userId.Split('_')[1];
			ModelLocator.getInstance.isFirstInit = (isFirstInit == 1);
			UserMgr.getInstance.username = UserNameLogin.text; //帐号
			UserMgr.getInstance.UserID = UserMgr.getInstance.userId;
			UserMgr.getInstance.Password = PasswordLogin.text;
			if(Singleton<Platform>.instance.IsNoLoginPlatform())
			{
				UserMgr.getInstance.WriteUserInfo();
			}
			// New characters with no tutorial progress go to NewDancer; the early return also
			// skips the platform login bookkeeping and the collider re-enable at the end of this
			// method.
			if(isFirstInit == 0 && wNewPlayerStep == 0)
			{
				ModelLocator.getInstance.PreState = State.StateLogin;
				ModelLocator.getInstance.CurState = State.NewDancer;
				ModelLocator.getInstance.LoadName = "NewDancer";
				StartCoroutine(Preload.PreloadScene());
				return ;
			}
			PanelWaiting.SetActive(true);
			// Returning players with isFirstInit 0 and some tutorial progress start no scene load
			// here; the waiting panel stays up.
			if(isFirstInit == 1)
			{
				ModelLocator.getInstance.PreState = State.StateLogin;
				ModelLocator.getInstance.CurState = State.StateNewPlayer;
				ModelLocator.getInstance.LoadName = "StateNewPlayer";
				StartCoroutine(Preload.PreloadScene());
			}
			// Only mobile builds report the login to DCAccount, mark the platform Logined and show
			// the SDK float bar.
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// 游戏后台登录
				DCAccount.login(UserMgr.getInstance.userId);
				Singleton<Platform>.instance.state = Platform.State.Logined;
				Singleton<Platform>.instance.platform.showFloatBar();
			}
		}
		else if(ret == 1)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_176], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
			netControl.SendMessage("OnDestroy");
			netControl.SendMessage("ConnectNetUntilSuccess");
		}
		else if(ret == 2)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_177], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
			netControl.SendMessage("OnDestroy");
			netControl.SendMessage("ConnectNetUntilSuccess");
		}
		else if(ret == 3)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_178], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
			netControl.SendMessage("OnDestroy");
			netControl.SendMessage("ConnectNetUntilSuccess");
		}
		else if(ret == 4)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_179], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
			netControl.SendMessage("OnDestroy");
			netControl.SendMessage("ConnectNetUntilSuccess");
		}
		else if(ret == 5)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_180], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
			
			UnityEngine.Debug.LogError("zhangyue");
			if (Singleton<Platform>.instance.platform.platformName == "zhangyue")
			{
				Singleton<Platform>.instance.platform.login();
			}
			else
			{
				netControl.SendMessage("OnDestroy");
				netControl.SendMessage("ConnectNetUntilSuccess");
			}
		}
		else if(ret == 6)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_181], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
			netControl.SendMessage("OnDestroy");
			netControl.SendMessage("ConnectNetUntilSuccess");
		}
		else if(ret == 7)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_182], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
			netControl.SendMessage("OnDestroy");
			netControl.SendMessage("ConnectNetUntilSuccess");
		}
		else if(ret == 8)
		{
			// Code 8 names the second recommended server and sets ReLoginServer as the notice's
			// action, so confirming moves the player there.
			PanelNotice.SetActive(true);
			NoticeText.text=string.Format(UserMgr.getInstance.languageReader[LanguageKey.STATE_LOGIN_LOGIN_ACK_TIP1], UserMgr.getInstance.ReadPatchInfo(UserMgr.getInstance.RecommendServer2).name);
			PanelNotice.SendMessage("SetFunctionName", "ReLoginServer");
		}
		else if(ret == 9)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_LOGIN_LOGIN_ACK_TIP2], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
			netControl.SendMessage("OnDestroy");
			netControl.SendMessage("ConnectNetUntilSuccess");
		}
		
		// Reached for every result except the NewDancer early return, including codes not listed
		// above.
		foreach(GameObject btnFunc in PanelLoginBtns)
		{
			if(btnFunc.GetComponent<BoxCollider>() != null)
			{
				btnFunc.GetComponent<BoxCollider>().enabled = true;
			}
		}
	}

	/// <summary>
	/// Tears the connection down and reconnects to the second recommended server through
	/// LinkSocket.
	/// </summary>
	void ReLoginServer()
	{
		netControl.SendMessage("OnDestroy");
		StartCoroutine(LinkSocket());
	}
	IEnumerator LinkSocket()
	{
		// The one-second pause gives NetControl time to finish tearing down the old connection
		// before Msg is pointed at the new server.
		yield return new WaitForSeconds(1.0f);
		
		Msg.name = UserMgr.getInstance.ReadPatchInfo(UserMgr.getInstance.RecommendServer2).name;
		Msg.address = UserMgr.getInstance.ReadPatchInfo(UserMgr.getInstance.RecommendServer2).address;
		Msg.port = UserMgr.getInstance.ReadPatchInfo(UserMgr.getInstance.RecommendServer2).port[0];
		Msg.serverID = UserMgr.getInstance.ReadPatchInfo(UserMgr.getInstance.RecommendServer2).serverID;
		netControl.SendMessage("ConnectNetUntilSuccess");
		while (!Singleton<ClientSocket>.instance.IsConnected())
		{
			yield return (1);
		}
		UserMgr.getInstance.MsgCount = 0;
		// Same login request layout as StartGameYield: SDK user id and token, both versions, app
		// id, the user id again and the device id. MsgCount is reset before the first message on
		// the new connection.
		Singleton<ClientSocket>.instance.SendMessage(600, 2, new object[]{Singleton<Platform>.instance.platform.userId, Singleton<Platform>.instance.platform.token, UserMgr.getInstance.MVersion, UserMgr.getInstance.SVersion, Singleton<Platform>.instance.platform.appId, Singleton<Platform>.instance.platform.userId, SystemInfo.deviceUniqueIdentifier});
	}
	
	/// <summary>
	/// Handles the channel-select reply. Unlike the login reply, credentials are written to
	/// UserInfo.txt regardless of platform, and the login buttons are not re-enabled here.
	/// </summary>
	void MSG_GW_CHANNELSEL_ACK(Message msg)
	{
		PanelWaiting.SetActive(false);
		UserMgr.getInstance.username = UserNameLogin.text; //帐号
		UserMgr.getInstance.UserID = UserMgr.getInstance.userId;
		UserMgr.getInstance.Password = PasswordLogin.text;
		UserMgr.getInstance.WriteUserInfo();
		msg.Clear();
		int ret = 0;
		msg.Pop(ref ret);
		if(ret == 0)//成功
		{
			// On success one follow-up message is sent; players without a character and tutorial
			// progress also set still and send a second message before moving to NewDancer.
			Singleton<ClientSocket>.instance.SendMessage(5000, 64, new object[]{0});
			if(!ModelLocator.getInstance.isFirstInit && wNewPlayerStep == 0)
			{
				Singleton<ClientSocket>.instance.still = true;
				Singleton<ClientSocket>.instance.SendMessage(700, 17);
				ModelLocator.getInstance.PreState = State.StateLogin;
				ModelLocator.getInstance.CurState = State.NewDancer;
				ModelLocator.getInstance.LoadName = "NewDancer";
				StartCoroutine(Preload.PreloadScene());
				return ;
			}
			
			// GoToGarden is only true after GoToStateTeach, so the normal path lands in the
			// community hall.
			if(!GoToGarden)
			{
				ModelLocator.getInstance.PreState = State.StateLogin;
				ModelLocator.getInstance.CurState = State.StateCommunityHall;
				ModelLocator.getInstance.LoadName = "StateCommunityHall";
				StartCoroutine(Preload.PreloadScene());
			}
			else
			{
				ModelLocator.getInstance.PreState = State.StateLogin;
				ModelLocator.getInstance.CurState = State.StateGarden;
				ModelLocator.getInstance.LoadName = "StateGarden";
				StartCoroutine(Preload.PreloadScene());
			}
		}
		else if(ret == 1)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_183], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
		}
		else if(ret == 2)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_184], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
		}
		else if(ret == 3)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_185], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
		}
		else if(ret == 4)
		{	
			// Code 4 uses an OK-only notice instead of a timed prompt and hides the waiting panel.
			PanelNotice.SetActive(true);
			PanelNotice.GetComponent<NoticeDlg>().showDlgState(NoticeDlgState.STATE_OK_ONLY);
			NoticeText.text=UserMgr.getInstance.languageReader[LanguageKey.STATE_LOGIN_GW_CHANNELSEL_ACK_TIP1];
			PanelWaiting.SetActive(false);
		}
		else if(ret == 5)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_187], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
		}
		else if(ret == 6)
		{
			// Code 6 parents its prompt two levels above this object instead of under the notice
			// panel's parent.
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_LOGIN_GW_CHANNELSEL_ACK_TIP2], new Vector3(0, 90, -250), transform.parent.parent.gameObject, 0, 0, null);
		}
		else if(ret == 7)
		{
			// Code 7 shows an OK-only notice whose action is exitGame, which ends the process.
			NoticeDlg.instance.actived = true;
			NoticeDlg.instance.text.text = UserMgr.getInstance.languageReader[LanguageKey.STATE_LOGIN_GW_CHANNELSEL_ACK_TIP3];
			NoticeDlg.instance.showDlgState(NoticeDlgState.STATE_OK_ONLY);
			NoticeDlg.instance.TempPanel = gameObject;
			NoticeDlg.instance.SendMessage("SetFunctionName", "exitGame");
		}
	}
	/// <summary>
	/// 重连
	/// </summary>
	IEnumerator ReConnect()
	{
		// 10s后重连
		yield return new WaitForSeconds(10f);
		StartCoroutine(LoginOKYield());
	}
	
	/// <summary>
	/// 开启游戏
	/// </summary>
	void StartGame()
	{
		// 没有进行登陆的话，进行登陆
		if (Singleton<Platform>.instance.state == Platform.State.Inited)
		{
			// 纯本地
			if (Singleton<Platform>.instance.IsNoLoginPlatform())
			{
				if (string.IsNullOrEmpty(UserMgr.getInstance.UserID) || string.IsNullOrEmpty(UserMgr.getInstance.Password))
				{
					PanelChange.SetActive(true);
					PopupMask.popupCount++;
				}
				else
				{
					UserNameLogin.text = UserMgr.getInstance.UserID;
					PasswordLogin.text = UserMgr.getInstance.Password;
					LoginOK();
				}
			}
			else if (NewLoginFun)
			{
				PanelWaiting.SetActive(true);
				web.gameObject.SetActive(false);
				UserMgr.getInstance.MsgCount = 0;
				StartCoroutine(StartGameYield());
			}
			else
			{
				Singleton<Platform>.instance.platform.login();
			}
		}
		else if (Singleton<Platform>.instance.state == Platform.State.Logined)
		{
			// A Logined state here means the SDK session is still open; the prompt is prefixed
			// with the platform name.
			PromptDlg.getInstance.init(Singleton<Platform>.instance.platform.platformName + UserMgr.getInstance.languageReader[LanguageKey.STATE_LOGIN_START_GAME_TIP], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
		}
	}
	
	void UpdateResPatcher()
	{
	}
	
	/// <summary>
	/// Starts the Android download, lets OnGUI poll its progress and disables the three screen
	/// buttons; CloseUpdate and loadFinish re-enable them.
	/// </summary>
	void UpdatePatcher()
	{
		// 需要更新
		needUpdate = true;
		// 开始进行下载
		down.CallStatic("downloadApk");
		// 停用更改
		instance.BtnChange.collider.enabled = false;
		// 停用既定
		instance.BtnWeb.collider.enabled = false;
		// 停用登陆
		instance.BtnLogin.collider.enabled = false;
	}
	
	/// <summary>
	/// 开启游戏
	/// </summary>
	/// <returns>StartGame</returns>
	IEnumerator StartGameYield()
	{
		string maintenance = string.Empty;
		System.Threading.Thread thr = Singleton<HttpSocket>.instance.Request("http://203.0.113.10:8080/2/ServerStatus", content => maintenance = content, null);
		while(thr.IsAlive)
			yield return 1;

		// Only the exact reply "0" leads to the maintenance path: the billboard text is shown
		// OK-only and Maintenance waits for it to be dismissed. Any other reply, including an
		// untouched empty string, lets the login continue.
		if(maintenance == "0")
		{
			string httpContent = string.Empty;
			thr = Singleton<HttpSocket>.instance.Request("http://203.0.113.10:8080/2/BillboardText2", content => httpContent = content, null);
			while(thr.IsAlive)
				yield return 1;

			NoticeDlg.instance.ShowNoticeDialog(httpContent, NoticeDlgState.STATE_OK_ONLY);
			StartCoroutine(Maintenance());
			PanelWaiting.SetActive(false);
			yield break;
		}

		netControl = GameObject.Find("NetControl");
		netControl.SendMessage("ConnectNetUntilSuccess");
		// There is no timeout; the wait ends on connection or when OnDestroy stops all coroutines.
		while (!Singleton<ClientSocket>.instance.IsConnected())
		{
			yield return (1);
		}
		Singleton<ClientSocket>.instance.SendMessage(600, 2, new object[]{Singleton<Platform>.instance.platform.userId, Singleton<Platform>.instance.platform.token, UserMgr.getInstance.MVersion, UserMgr.getInstance.SVersion, Singleton<Platform>.instance.platform.appId, Singleton<Platform>.instance.platform.userId, UnityEngine.SystemInfo.deviceUniqueIdentifier});
	}

	void Login()
	{
		StartCoroutine(Login(0.2f));
	}
	
	/// <summary>
	/// Hides the login panel, waits the given delay, then shows the change panel; Login passes 0.2
	/// s.
	/// </summary>
	IEnumerator Login(float duration)
	{
		PanelLogin.SetActive(false);
		yield return new WaitForSeconds(duration);
		PanelChange.SetActive(true);
	}
	
	void Regist()
	{
		StartCoroutine(Regist(0.2f));
	}
	
	/// <summary>
	/// Reverse swap of Login(float); only this direction increments PopupMask.popupCount.
	/// </summary>
	IEnumerator Regist(float duration)
	{
		PanelChange.SetActive(false);
		yield return new WaitForSeconds(duration);
		PanelLogin.SetActive(true);
		PopupMask.popupCount++;
	}
	
	void RegisterOK()
	{
		// The username check is applied first: "ab" with password "12" shows the username prompt,
		// "abcd" with "12" the password prompt.
		if(UserName.text.Length < 4 || Password.text.Length < 6)
		{
			PromptDlg.getInstance.init(UserName.text.Length < 4 ? UserMgr.getInstance.languageReader[LanguageKey.STATE_LOGIN_REGISTER_OK_TIP1] : UserMgr.getInstance.languageReader[LanguageKey.STATE_LOGIN_REGISTER_OK_TIP2], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
		}
		else
		{
			StartCoroutine(RegisterOKYield());
		}
	}
	
	/// <summary>
	/// Connects, then sends the registration with username, password, device id and platform app
	/// id; the reply arrives in MSG_REGISTER_ACK.
	/// </summary>
	IEnumerator RegisterOKYield()
	{
		netControl = GameObject.Find("NetControl");
		netControl.SendMessage("ConnectNetUntilSuccess");
		while (!Singleton<ClientSocket>.instance.IsConnected())
		{
			yield return (1);
		}
		
		Singleton<ClientSocket>.instance.SendMessage(600, 0, new object[]{UserName.text, Password.text, SystemInfo.deviceUniqueIdentifier, Singleton<Platform>.instance.platform.appId});
	}
	
	/// <summary>
	/// Both login fields must be non-empty before the login coroutine starts.
	/// </summary>
	void LoginOK()
	{
		if(string.IsNullOrEmpty(UserNameLogin.text) || string.IsNullOrEmpty(PasswordLogin.text))
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_LOGIN_LOGIN_OK_TIP], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
			return;
		}
		
		StartCoroutine(LoginOKYield());
	}

	IEnumerator Maintenance()
	{
		// NoticeDlg.result stays -1 until the maintenance notice is answered; the game then moves
		// to the update state.
		while(NoticeDlg.instance.result == -1)
			yield return 1;
		Preload.PreloadScene(State.StateUpdate);
	}

	IEnumerator LoginOKYield()
	{
        string maintenance = string.Empty;
        System.Threading.Thread thr = Singleton<HttpSocket>.instance.Request("http://203.0.113.10:8080/2/ServerStatus", content => maintenance = content, null);
        while (thr.IsAlive)
            yield return 1;

        if (maintenance == "0")
        {
            string httpContent = string.Empty;
            thr = Singleton<HttpSocket>.instance.Request("http://203.0.113.10:8080/2/BillboardText2", content => httpContent = content, null);
            while (thr.IsAlive)
                yield return 1;

            NoticeDlg.instance.ShowNoticeDialog(httpContent, NoticeDlgState.STATE_OK_ONLY);
            StartCoroutine(Maintenance());
            PanelWaiting.SetActive(false);
            yield break;
        }

        // Records when this login attempt started connecting.
        EmailTime = Time.time;
        netControl = GameObject.Find("NetControl");
		netControl.SendMessage("ConnectNetUntilSuccess");
		while (!Singleton<ClientSocket>.instance.IsConnected())
		{
			yield return (1);
		}
		UserMgr.getInstance.MsgCount = 0;
		// Sends the typed username twice in this layout, where the SDK path sends the platform
		// user id twice.
		Singleton<ClientSocket>.instance.SendMessage(600, 2, new object[]{UserNameLogin.text, PasswordLogin.text, UserMgr.getInstance.MVersion, UserMgr.getInstance.SVersion, Singleton<Platform>.instance.platform.appId, UserNameLogin.text, SystemInfo.deviceUniqueIdentifier});
	}
	
	IEnumerator LoadMotion()
	{
		yield break;
	}
	
	void ClosePanelChange()
	{
		PanelChange.SetActive(false);
	}
	
	void ClosePanelLogin()
	{
		PanelLogin.SetActive(false);
	}
	/// <summary>
	/// Handles the registration reply. On success the server returns a generated user id and
	/// password; they are stored, shown to the player, and a login starts at once with the typed
	/// username and the returned password.
	/// </summary>
	void MSG_REGISTER_ACK(Message msg)
	{
		msg.Clear();
		PanelLogin.SetActive(false);
		int ret = 0;
		string userid = string.Empty;
		string password = string.Empty;
		msg.Pop(ref ret);
		if(ret == 0)
		{
			msg.Pop(ref userid).Pop(ref password);
			UserMgr.getInstance.username = UserName.text; //帐号
			UserMgr.getInstance.UserID = userid; //自动生成账号
			UserMgr.getInstance.Password = password;  //自动生成密码
			if(Singleton<Platform>.instance.IsNoLoginPlatform())
			{
				UserMgr.getInstance.WriteUserInfo();
			}
			
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_188] + userid + " " + password, new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
			UserNameLogin.text = UserName.text;
			PasswordLogin.text = password;
			LoginOK();
		}
		else if(ret == 1)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_189], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
		}
		else if(ret == 2)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_190], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
		}
		else if(ret == 3)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_191], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
		}
		else if(ret == 4)//注册码已失效
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_192], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
		}
		
	}
	
	/// <summary>
	/// Marks the garden as the destination for the next successful channel-select reply, connects,
	/// then logs in with the saved credentials if UserInfo.txt exists; otherwise the account panel
	/// opens instead.
	/// </summary>
	IEnumerator GoToStateTeach()
	{
		GoToGarden = true;
		netControl = GameObject.Find("NetControl");
		netControl.SendMessage("ConnectNetUntilSuccess");
		while (!Singleton<ClientSocket>.instance.IsConnected())
		{
			yield return (1);
		}
		
		string filename =  Application.persistentDataPath + "/UserInfo.txt";
		FileInfo file = new FileInfo(filename);
		if(file.Exists)
		{
			UserMgr.getInstance.Main();
			UserMgr.getInstance.MsgCount = 0;
			// This login request carries five fields with no app id, unlike the seven-field
			// requests elsewhere in this class.
			Singleton<ClientSocket>.instance.SendMessage(600, 2, new object[]{UserMgr.getInstance.UserID, UserMgr.getInstance.Password, UserMgr.getInstance.MVersion, UserMgr.getInstance.SVersion, SystemInfo.deviceUniqueIdentifier});
		}
		else
		{
			PanelChange.SetActive(true);
			PanelLogin.SetActive(false);
		}
	}
	
	/// <summary>
	/// The popup counter is incremented on every call, including when none of the three branches
	/// applies. Saved credentials are prefilled first so the account panel opens with them.
	/// </summary>
	void ChangePlayer()
	{
		PopupMask.popupCount++;
		UserNameLogin.text = UserMgr.getInstance.UserID;
		PasswordLogin.text = UserMgr.getInstance.Password;
		if (Singleton<Platform>.instance.IsNoLoginPlatform())
		{
			PanelChange.SetActive(true);
		}
		else if (Singleton<Platform>.instance.platform.needSwitchAccount)
		{
			Singleton<Platform>.instance.platform.switchAccount();
		}
		else if (Singleton<Platform>.instance.platform.needLogoff)
		{
			Singleton<Platform>.instance.platform.logoff();
		}
	}
	/// <summary>
	/// Action named by the Android back-key notice; exitGame below is the one named by the
	/// channel-select code 7 notice. Both kill the process outright.
	/// </summary>
	void ExitGame()
	{
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}
	
	/// <summary>
	/// Connects and sends a trial-play request carrying only the device id and both versions; the
	/// reply arrives in MSG_GW_TRY_PLAY_ACK.
	/// </summary>
	IEnumerator StartTryPlay()
	{
		netControl = GameObject.Find("NetControl");
		netControl.SendMessage("ConnectNetUntilSuccess");
		while (!Singleton<ClientSocket>.instance.IsConnected())
		{
			yield return (1);
		}
		
		UserMgr.getInstance.MsgCount = 0;
		Singleton<ClientSocket>.instance.SendMessage(600, 13, new object[]{UnityEngine.SystemInfo.deviceUniqueIdentifier, UserMgr.getInstance.MVersion, UserMgr.getInstance.SVersion});
	}
	
	/// <summary>
	/// On success four fields are popped in server order; a scene load starts only when isFirstInit
	/// is 1, otherwise the waiting panel stays up.
	/// </summary>
	void MSG_GW_TRY_PLAY_ACK(Message msg)
	{
		msg.Clear();
		int ret = 0;
		string userid = string.Empty;
		int charID = 0;
		int dancerType = 0;
		byte isFirstInit = 0;
		msg.Pop(ref ret);
		if(ret == 0)
		{
			msg.Pop(ref userid).Pop(ref charID).Pop(ref dancerType).Pop(ref isFirstInit);
			
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_193], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
			PanelWaiting.SetActive(true);
			
			if(isFirstInit == 1)
			{
				ModelLocator.getInstance.PreState = State.StateLogin;
				ModelLocator.getInstance.CurState = State.StatePlayer;
				ModelLocator.getInstance.LoadName = "StatePlayer";
				StartCoroutine(Preload.PreloadScene());
			}
		}
		else if(ret == 1)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_194], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
		}
		else if(ret == 2)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_195], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
		}
		else if(ret == 3)
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_196], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
		}
	}
	
	/// <summary>
	/// Counts the patch list as an open popup for PopupMask before showing it.
	/// </summary>
	void OpenPatchDlg()//打开更新条
	{
		PopupMask.popupCount ++;
		PanelPatchList.SetActive(true);
	}
	
	/// <summary>
	/// Undoes UpdatePatcher: stops the Java transfer, ends OnGUI polling, hides the panel and
	/// re-enables the three buttons.
	/// </summary>
	void CloseUpdate()
	{
		down.CallStatic("StopPatch");
		needUpdate = false;
		PanelUpdate.SetActive(false);
		instance.BtnChange.collider.enabled = true;
		instance.BtnWeb.collider.enabled = true;
		instance.BtnLogin.collider.enabled = true;
	}
	
	/// <summary>
	/// ShowWait, ShowSuccess and ShowFail show a prompt, then CloseNotice deactivates PanelNotice
	/// two seconds later.
	/// </summary>
	void ShowWait()
	{
		PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_LOGIN_SHOW_WAIT_TIP], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
		StartCoroutine(CloseNotice());
	}
	
	void ShowSuccess()
	{
		PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_LOGIN_SHOW_SUCCESS_TIP], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
		StartCoroutine(CloseNotice());
	}
	
	void ShowFail()
	{
		PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_LOGIN_SHOW_FAIL_TIP], new Vector3(0, 90, -250), PanelNotice.transform.parent.gameObject, 0, 0, null);
		StartCoroutine(CloseNotice());
	}
	
	IEnumerator CloseNotice()
	{
		yield return new WaitForSeconds(2.0f);
		PanelNotice.SetActive(false);
	}
	
	
	void AuthResultHandler(ResponseState state, PlatformType type, Hashtable error)
	{
		if (state == ResponseState.Success)
		{
		}
		else if (state == ResponseState.Fail)
		{
		}
		else if (state == ResponseState.Cancel)
		{
		}
	}
	
	
	void GetUserInfoResultHandler(ResponseState state, PlatformType type, Hashtable user, Hashtable error)
	{
		if (state == ResponseState.Success)
		{
		}
		else if (state == ResponseState.Fail)
		{
		}
		else if (state == ResponseState.Cancel)
		{
		}
	}
	
	void ShareResultHandler(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end)
	{
		// ResponseState是枚举类型，具体如下：
		// ResponseState.begin    		开始分享
		// ResponseState.Success		成功
		// ResponseState.Fail			失败
		// ResponseState.Cancel			取消分享
		if (state == ResponseState.Success)
		{
			// 成功的时候	
		}
		else if (state == ResponseState.Fail)
		{
			// 分享失败的时候，可以打开error，查看失败原因			
		}
		else if (state == ResponseState.Cancel)
		{
			//分享取消的时候					
		}
	}


	/// <summary>
	/// Loads the shared motion clips from Resources and registers them on the first five nakedstate
	/// models, then fills columns 0 to 6 of the girl and boy tables with one clip per row. It needs
	/// at least five nakedstate entries, each with an Animation component; a missing resource
	/// becomes null through the as cast.
	/// </summary>
	public void loadLocalMotionFromResources(){
		AnimationClip upmtauto = Resources.Load("OtherAnimations/upmtauto") as AnimationClip;
		AnimationClip downmtauto = Resources.Load("OtherAnimations/downmtauto") as AnimationClip;
		AnimationClip down180mt = Resources.Load("OtherAnimations/down180mt") as AnimationClip;
		AnimationClip down270mt = Resources.Load("OtherAnimations/down270mt") as AnimationClip;
		AnimationClip down630mt = Resources.Load("OtherAnimations/down630mt") as AnimationClip;
		AnimationClip down900mt = Resources.Load("OtherAnimations/down900mt") as AnimationClip;
		AnimationClip down1080mt = Resources.Load("OtherAnimations/down1080mt") as AnimationClip;
		AnimationClip down1170mt = Resources.Load("OtherAnimations/down1170mt") as AnimationClip;
		AnimationClip down1530mt = Resources.Load("OtherAnimations/down1530mt") as AnimationClip;
		AnimationClip down1890mt = Resources.Load("OtherAnimations/down1890mt") as AnimationClip;
		AnimationClip back03mt = Resources.Load("OtherAnimations/back03mt") as AnimationClip;
		AnimationClip back1mt = Resources.Load("OtherAnimations/back1mt") as AnimationClip;
		AnimationClip back5mt = Resources.Load("OtherAnimations/back5mt") as AnimationClip;
		AnimationClip studyup03mt = Resources.Load("OtherAnimations/studyup03mt") as AnimationClip;
		AnimationClip charmup3mt = Resources.Load("OtherAnimations/charmup3mt") as AnimationClip;
		AnimationClip charmup7mt = Resources.Load("OtherAnimations/charmup7mt") as AnimationClip;
		AnimationClip charmup13mt = Resources.Load("OtherAnimations/charmup13mt") as AnimationClip;
		AnimationClip charmup17mt = Resources.Load("OtherAnimations/charmup17mt") as AnimationClip;
		AnimationClip charmup23mt = Resources.Load("OtherAnimations/charmup23mt") as AnimationClip;
		AnimationClip hiphopup03mt = Resources.Load("OtherAnimations/hiphopup03mt") as AnimationClip;
		AnimationClip hiphopup3mt = Resources.Load("OtherAnimations/hiphopup3mt") as AnimationClip;
		AnimationClip hiphopup7mt = Resources.Load("OtherAnimations/hiphopup7mt") as AnimationClip;
		AnimationClip hiphopup13mt = Resources.Load("OtherAnimations/hiphopup13mt") as AnimationClip;
		AnimationClip hiphopup17mt = Resources.Load("OtherAnimations/hiphopup17mt") as AnimationClip;
		AnimationClip hiphopup23mt = Resources.Load("OtherAnimations/hiphopup23mt") as AnimationClip;
		AnimationClip sexyup03mt = Resources.Load("OtherAnimations/sexyup03mt") as AnimationClip;
		AnimationClip sexyup3mt = Resources.Load("OtherAnimations/sexyup3mt") as AnimationClip;	
		AnimationState upstate = null;
		for(int i = 0; i < 5; i++)
		{
			// Each clip is added under the deco name with a numeric suffix appended as text, so
			// suffix 2 gives the deco name followed by "2"; loadLocalMotion uses the same suffix
			// for the matching clip, and SetTrunkAndWaist is applied to each returned state.
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(upmtauto, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 2);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(downmtauto, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 3);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(down180mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 11);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(down270mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 14);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(down630mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 23);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(down900mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 30);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(down1080mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 36);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(down1170mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 39);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(down1530mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 51);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(down1890mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 63);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(back03mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 50);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(back1mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 52);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(back5mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 54);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(studyup03mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 41);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(charmup3mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 61);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(charmup7mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 62);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(charmup13mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 63);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(charmup17mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 64);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(charmup23mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 65);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(hiphopup03mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 71);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(hiphopup3mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 72);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(hiphopup7mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 73);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(hiphopup13mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 74);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(hiphopup17mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 75);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(hiphopup23mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 76);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(sexyup03mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 81);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(sexyup3mt, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 82);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
		}
		// Every column of a row gets the same clip; boy rows 0 and 3 load the same resource.
		for(int i = 0; i < 7; i++)
		{	
			Singleton<AssetManager<AnimationClip>>.instance.girlSingleAndDanceAnimations[0, i] = upmtauto;
			Singleton<AssetManager<AnimationClip>>.instance.girlSingleAndDanceAnimations[1, i] = Resources.Load("OtherAnimations/down03mtauto") as AnimationClip;
			Singleton<AssetManager<AnimationClip>>.instance.girlSingleAndDanceAnimations[2, i] = Resources.Load("OtherAnimations/down15mtauto") as AnimationClip;
			Singleton<AssetManager<AnimationClip>>.instance.girlSingleAndDanceAnimations[3, i] = downmtauto;
			Singleton<AssetManager<AnimationClip>>.instance.girlSingleAndDanceAnimations[4, i] = Resources.Load("OtherAnimations/study01upmt") as AnimationClip;
			Singleton<AssetManager<AnimationClip>>.instance.girlSingleAndDanceAnimations[5, i] = Resources.Load("OtherAnimations/charm01upmt") as AnimationClip;
			Singleton<AssetManager<AnimationClip>>.instance.boySingleAndDanceAnimations[0, i] = Resources.Load("OtherAnimations/downmtboyauto") as AnimationClip;
			Singleton<AssetManager<AnimationClip>>.instance.boySingleAndDanceAnimations[1, i] = Resources.Load("OtherAnimations/down03mtboyauto") as AnimationClip;
			Singleton<AssetManager<AnimationClip>>.instance.boySingleAndDanceAnimations[2, i] = Resources.Load("OtherAnimations/down15mtboyauto") as AnimationClip;
			Singleton<AssetManager<AnimationClip>>.instance.boySingleAndDanceAnimations[3, i] = Resources.Load("OtherAnimations/downmtboyauto") as AnimationClip;
			Singleton<AssetManager<AnimationClip>>.instance.boySingleAndDanceAnimations[4, i] = Resources.Load("OtherAnimations/study01upmt") as AnimationClip;
			Singleton<AssetManager<AnimationClip>>.instance.boySingleAndDanceAnimations[5, i] = Resources.Load("OtherAnimations/charm01upmt") as AnimationClip;
		}
	}

	/// <summary>
	/// Same registration and table layout as loadLocalMotionFromResources, but the clips come from
	/// fields already held by AssetUpdate instead of Resources. It is static and uses no instance
	/// state, so it works before this screen exists, provided AssetUpdate and UserMgr are ready.
	/// </summary>
	public static void loadLocalMotion()
	{
		AnimationClip up = AssetUpdate.instance.up;
		AnimationClip uv = AssetUpdate.instance.uv;
		AnimationClip uaa = AssetUpdate.instance.uaa;
		AnimationClip uab = AssetUpdate.instance.uab;
		AnimationClip uac = AssetUpdate.instance.uac;
		AnimationClip uad = AssetUpdate.instance.uad;
		AnimationClip uae = AssetUpdate.instance.uae;
		AnimationClip uaf =  AssetUpdate.instance.uaf;
		AnimationClip uag = AssetUpdate.instance.uag;
		AnimationClip uah = AssetUpdate.instance.uah;
		AnimationClip uai = AssetUpdate.instance.uai;
		AnimationClip uaj = AssetUpdate.instance.uaj;
		AnimationClip uak = AssetUpdate.instance.uak;
		AnimationClip ual = AssetUpdate.instance.ual;
		AnimationClip uam = AssetUpdate.instance.uam;
		AnimationClip uan = AssetUpdate.instance.uan;
		AnimationClip uao = AssetUpdate.instance.uao;
		AnimationClip uap = AssetUpdate.instance.uap;
		AnimationClip uaq = AssetUpdate.instance.uaq;
		AnimationClip uar = AssetUpdate.instance.uar;
		AnimationClip uas = AssetUpdate.instance.uas;
		AnimationClip uat = AssetUpdate.instance.uat;
		AnimationClip uau = AssetUpdate.instance.uau;
		AnimationClip uav = AssetUpdate.instance.uav;
		AnimationClip uaw = AssetUpdate.instance.uaw;
		AnimationClip uax = AssetUpdate.instance.uax;
		AnimationClip uay = AssetUpdate.instance.uay;
		
		AnimationState upstate = null;
		for(int i = 0; i < 5; i++)
		{
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(up, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 2);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uv, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 3);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uaa, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 11);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uab, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 14);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uac, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 23);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uad, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 30);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uae, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 36);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uaf, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 39);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uag, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 51);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uah, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 63);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uai, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 50);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uaj, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 52);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uak, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 54);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(ual, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 41);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uam, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 61);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uan, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 62);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uao, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 63);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uap, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 64);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uaq, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 65);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uar, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 71);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uas, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 72);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uat, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 73);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uau, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 74);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uav, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 75);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uaw, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 76);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uax, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 81);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
			upstate = UserMgr.getInstance.nakedstate[i].gameObject.animation.AddClip(uay, Singleton<AssetManager<AnimationClip>>.instance.GetDecoName(99000002) + 82);
			Singleton<AssetManager<AnimationClip>>.instance.SetTrunkAndWaist(upstate);
			
		}
		for(int i = 0; i < 7; i++)
		{
			Singleton<AssetManager<AnimationClip>>.instance.girlSingleAndDanceAnimations[0, i] = up;
			Singleton<AssetManager<AnimationClip>>.instance.girlSingleAndDanceAnimations[1, i] = AssetUpdate.instance.up03mtauto;
			Singleton<AssetManager<AnimationClip>>.instance.girlSingleAndDanceAnimations[2, i] = AssetUpdate.instance.up15mtauto;
			Singleton<AssetManager<AnimationClip>>.instance.girlSingleAndDanceAnimations[3, i] = uv;
			Singleton<AssetManager<AnimationClip>>.instance.girlSingleAndDanceAnimations[4, i] = AssetUpdate.instance.study01upmt;
			Singleton<AssetManager<AnimationClip>>.instance.girlSingleAndDanceAnimations[5, i] = AssetUpdate.instance.charm01upmt;
			Singleton<AssetManager<AnimationClip>>.instance.boySingleAndDanceAnimations[0, i] = AssetUpdate.instance.upmtboyauto;
			Singleton<AssetManager<AnimationClip>>.instance.boySingleAndDanceAnimations[1, i] = AssetUpdate.instance.up03mtboyauto;
			Singleton<AssetManager<AnimationClip>>.instance.boySingleAndDanceAnimations[2, i] = AssetUpdate.instance.up15mtboyauto;
			Singleton<AssetManager<AnimationClip>>.instance.boySingleAndDanceAnimations[3, i] = AssetUpdate.instance.upmtboyauto;
			Singleton<AssetManager<AnimationClip>>.instance.boySingleAndDanceAnimations[4, i] = AssetUpdate.instance.study01upmt;
			Singleton<AssetManager<AnimationClip>>.instance.boySingleAndDanceAnimations[5, i] = AssetUpdate.instance.charm01upmt;
		}
	}
	
	/// <summary>
	/// Static entry for other code: it only raises the flag, and Update shows the notice on the
	/// next frame. Needs instance to be set.
	/// </summary>
	public static void serverClose()
	{	
		instance.isServerCloseTip = true;
	}
	/// <summary>
	/// 加载游戏结束
	/// </summary>
	public static void loadFinish()
	{
		instance.BtnChange.collider.enabled = true;
		instance.BtnWeb.collider.enabled = true;
		instance.BtnLogin.collider.enabled = true;
		HideSceneLoad.ShowScene = true;
	}

	private void exitGame()
	{
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}
}
