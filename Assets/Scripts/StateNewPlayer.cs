/*
 * Drives the new-player screen: it builds a preset male and female avatar side by side, lets the
 * user pick one and a nickname, and asks the server to create the character. Awake hides every
 * step panel, reports the first two steps to the server through NextStep, and builds both bodies,
 * whose motion clips then stream in through LoadPlayerMotion while Update keeps crossfading both
 * models and keeps background music playing. The sex and character fields are shared state: the
 * body builders and the OnActivate checkbox handlers overwrite them, and NextStep at step 2 sends
 * whatever they hold last. A successful MSG_CHAR_CREAT_ACK, or step 3, loads the NewDancer scene;
 * failure codes show prompts, and codes from 3 upward send the user back to login. Friend
 * suggestions arrive in MSG_GW_GET_RAND_FRIEND_ACK, are kept in Nickname, and AddFriends requests
 * all of them at once.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class StateNewPlayer : EventBehaviour {
    class StateNewPlayerData{

    }

    StateNewPlayerData data = new StateNewPlayerData();

    public GameObject[] StateNewPlayerObject;

	public GameObject PanelNotice;
    public UILabel NoticeText;

    public GameObject PanelFirst;

    public GameObject PanelSecond;

    public GameObject PanelSelectSex;

    public GameObject PanelBase;

    public GameObject PanelSub;

    public GameObject PanelThird;

    public GameObject PanelCenter;

    public GameObject ButtonLookat;

    public GameObject playerControlMale;

    public GameObject playerControlFemale;

    public GameObject playerMale;

    public GameObject playerFemale;

    public GameObject PanelTitle;

    public GameObject EftMale;

    public GameObject EftFemale;

    public GameObject[] ChooseUser;

    public UILabel context;

    private UIAvatarShow avtShowMale;

    private UIAvatarShow avtShowFemale;

    public UISprite[] PlayerPic;

    public UILabel[] PlayerName;

    /// <summary>
    /// Suggested friends' names in slot order, filled by MSG_GW_GET_RAND_FRIEND_ACK and read by
    /// AddFriends; the entries stay null until that reply arrives.
    /// </summary>
    private string[] Nickname = new string[4];

    /// <summary>
    /// Preview user record; each body builder sets strNick to the body's name ("1" or "2"), so
    /// after Awake it is non-empty and Update's crossfade checks pass.
    /// </summary>
    StateRoom.User user = new StateRoom.User();

    /// <summary>
    /// Progress through NextStep; Awake moves it from 0 to 2, it stays at 2 while creation requests
    /// are sent, and only the step 3 branch moves it further.
    /// </summary>
    private int step;

    /// <summary>
    /// Set together with sex by the OnActivate handlers and sent with the nickname in the creation
    /// request.
    /// </summary>
    private byte character;
    private byte sex;
    /// <summary>
    /// Twelve rows of four column numbers, rebuilt by paraseRandName; RandPlayerName picks one row
    /// per generated name.
    /// </summary>
    private int[][] randName;
    public UIInput NickName;

    /// <summary>
    /// Cleared after the first successful friend-add reply, so a batch of requests shows only one
    /// success prompt.
    /// </summary>
    bool first = true;

    float curtime;

    /// <summary>
    /// Music name handed to AssetUpdate.LoadMusic whenever the tagged background source is idle.
    /// </summary>
    public string defaultMusic = "2";

    /// <summary>
    /// Searches the children of PanelNotice's parent for one named PanelWaiting on every read,
    /// returning the first match or null when there is none.
    /// </summary>
    private GameObject PanelWaiting
    {
        get
        {
            Transform trans = PanelNotice.transform.parent.transform;
            for (int i = 0; i != trans.childCount; i++)
            {
                if (trans.GetChild(i).name == "PanelWaiting")
                    return trans.GetChild(i).gameObject;
            }
            return null;
        }
    }

    /// <summary>
    /// Hides every step panel and both effects, then NextStep shows the step 1 panels, then the
    /// female body is built before the male; because SetMaleBody runs last, sex is left at 1 and
    /// user holds the male preset until a checkbox handler changes sex.
    /// </summary>
    void Awake()
    {
		NoticeDlg.instance = PanelNotice.GetComponent<NoticeDlg> ();
        
        PanelFirst.SetActive(false);

        PanelSecond.SetActive(false);

        PanelSelectSex.SetActive(false);

        PanelThird.SetActive(false);

        PanelCenter.SetActive(false);

        ButtonLookat.SetActive(false);

        avtShowMale = new UIAvatarShow();
        avtShowMale = playerMale.GetComponent<UIAvatarShow>();

        avtShowFemale = new UIAvatarShow();
        avtShowFemale = playerFemale.GetComponent<UIAvatarShow>();

        EftMale.SetActive(false);

        EftFemale.SetActive(false);

		NoticeDlg.instance = PanelNotice.GetComponent<NoticeDlg>();
        
        // At step 0 NextStep recurses into step 1, so this single call sends two step messages and
        // leaves step at 2.
        NextStep();

        HideSceneLoad.ShowScene = true;

		SetFemaleBody ();

		SetMaleBody ();
    }

    /// <summary>
    /// Each row is one ordering of the columns 1, 2, 2 and 3 for sex 1, or 1, 2, 2 and 4 for any
    /// other sex; the twelve rows are all such orderings, so every name takes column 2 twice and
    /// column 1 once.
    /// </summary>
    void paraseRandName()
    {
        this.randName = new int[12][];

        if (sex == 1)
        {
            this.randName[0] = new int[4] { 1, 2, 3, 2 };
            this.randName[1] = new int[4] { 1, 2, 2, 3 };
            this.randName[2] = new int[4] { 1, 3, 2, 2 };
            this.randName[3] = new int[4] { 2, 1, 2, 3 };
            this.randName[4] = new int[4] { 2, 1, 3, 2 };
            this.randName[5] = new int[4] { 2, 3, 1, 2 };
            this.randName[6] = new int[4] { 2, 3, 2, 1 };
            this.randName[7] = new int[4] { 2, 2, 1, 3 };
            this.randName[8] = new int[4] { 2, 2, 3, 1 };
            this.randName[9] = new int[4] { 3, 1, 2, 2 };
            this.randName[10] = new int[4] { 3, 2, 1, 2 };
            this.randName[11] = new int[4] { 3, 2, 2, 1 };
        }
        else
        {
            this.randName[0] = new int[4] { 1, 2, 4, 2 };
            this.randName[1] = new int[4] { 1, 2, 2, 4 };
            this.randName[2] = new int[4] { 1, 4, 2, 2 };
            this.randName[3] = new int[4] { 2, 1, 2, 4 };
            this.randName[4] = new int[4] { 2, 1, 4, 2 };
            this.randName[5] = new int[4] { 2, 4, 1, 2 };
            this.randName[6] = new int[4] { 2, 4, 2, 1 };
            this.randName[7] = new int[4] { 2, 2, 1, 4 };
            this.randName[8] = new int[4] { 2, 2, 4, 1 };
            this.randName[9] = new int[4] { 4, 1, 2, 2 };
            this.randName[10] = new int[4] { 4, 2, 1, 2 };
            this.randName[11] = new int[4] { 4, 2, 2, 1 };
        }
    }

    /// <summary>
    /// Each frame hands the waiting panel, when it exists, to ClientSocket.SwitchWaiting;
    /// LateUpdate runs after every Update of that frame.
    /// </summary>
    void LateUpdate()
    {
        if (null != PanelWaiting)
            Singleton<ClientSocket>.instance.SwitchWaiting(PanelWaiting);
    }

	void Update()
	{
		// The Android back key opens the notice panel and names ExitGame as its function.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
		{
			PanelNotice.SetActive(true);
			PanelNotice.SendMessage("SetFunctionName", "ExitGame");
			NoticeText.text = UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_197];
		}

        // One motion index from 0 to 5 is drawn per frame and shared by both models; all three
        // passes send the same messages, and a crossfade is sent only while user.strNick is
        // non-empty.
        int index = Random.Range(0, 6);
        for (int i = 0; i < 3; i++)
        {
            if (playerControlMale != null)
            {
                playerControlMale.SendMessage("IsPlayingAnim");
            }
            
            if (playerControlMale != null && user.strNick != string.Empty)
            {
               string name = ModelLocator.getInstance.GetMaleMotion(index);
               playerControlMale.SendMessage("AnimationCrossFade", name);
            }

            if (playerControlFemale != null)
            {
                playerControlFemale.SendMessage("IsPlayingAnim");
            }
            if (playerControlFemale != null && user.strNick != string.Empty)
            {
                string name = ModelLocator.getInstance.GetFemaleMotion(index);
                playerControlFemale.SendMessage("AnimationCrossFade", name);
            }
        }

        // Requires an object tagged BGMusic carrying an AudioSource; whenever that source is not
        // playing, the default track is loaded into it.
        GameObject BGMusic = GameObject.FindGameObjectWithTag("BGMusic");
        AudioSource audiosource;
        audiosource = BGMusic.GetComponent<AudioSource>();
        if (!audiosource.isPlaying) {
            SingletonBehaviour<AssetUpdate>.instance.LoadMusic(audiosource, defaultMusic, true);
        }
    }

    /// <summary>
    /// Hides the same panels Awake hides; PanelBase, PanelSub and PanelTitle keep their state.
    /// </summary>
    void AllPanelClose()
    {
        PanelFirst.SetActive(false);

        PanelSecond.SetActive(false);

        PanelSelectSex.SetActive(false);

        PanelThird.SetActive(false);

        PanelCenter.SetActive(false);

        ButtonLookat.SetActive(false);
    }

    /// <summary>
    /// Loads IAndI.mp3 from the Music folder under persistentDataPath through a file URL; on a load
    /// error the clip is left unchanged but Play still runs, and looping is switched on after
    /// playback starts.
    /// </summary>
    IEnumerator StartMusic()
    {

        GameObject BGMusic = GameObject.FindGameObjectWithTag("BGMusic");
        AudioSource audiosource;
        string songfilename = "IAndI.mp3";
        audiosource = BGMusic.GetComponent<AudioSource>();

        using (WWW www = new WWW("file:///" + Application.persistentDataPath + "/Music/" + songfilename))
        {
            yield return www;
            if (www.error == null)
                audiosource.clip = www.audioClip;
            audiosource.Play();
            audiosource.loop = true;
        }

    }

    /// <summary>
    /// Each call first reports the current step to the server (600, 25) and then acts on it. Step 0
    /// opens sex selection and recurses into step 1, which enables every ChooseUser collider,
    /// checks the first one and swaps PanelBase for PanelSub. Step 2 fills an empty nickname with
    /// RandPlayerName and sends the creation request without advancing, so a later call sends it
    /// again; step 3 loads NewDancer exactly as a successful reply does.
    /// </summary>
    void NextStep()
	{
        Singleton<ClientSocket>.instance.SendMessage(600, 25, new object[] { (byte)step });
        if (step == 0)
        {
            step++;
            AllPanelClose();
            PanelSecond.SetActive(true);
            PanelSelectSex.SetActive(true);
            NextStep();
        }
        else if (step == 1)
        {
            for (int i = 0; i < ChooseUser.Length; i++)
            {
                ChooseUser[i].GetComponent<BoxCollider>().enabled = true;
            }
            ChooseUser[0].GetComponent<UICheckbox>().isChecked = true;
            PanelBase.SetActive(false);
            PanelSub.SetActive(true);
            step++;
        }
        else if (step == 2)
        {
            if (string.IsNullOrEmpty(NickName.text))
            {
                RandPlayerName();
            }
            Singleton<ClientSocket>.instance.SendMessage(600, 4, new object[] { NickName.text, sex, character });
        }
        else if (step == 3)
        {
            step++;
            ModelLocator.getInstance.PreState = State.StateNewPlayer;
            ModelLocator.getInstance.CurState = State.NewDancer;
            ModelLocator.getInstance.LoadName = "NewDancer";
            StartCoroutine(Preload.PreloadScene());
        } 
    }

    /// <summary>
    /// Builds the male preview and sets the shared sex to 1: clears playerMale's old model, asks
    /// playerControlMale to create one from a five-part PlayerField named "1", then looks that name
    /// up for the avatar view. It also crossfades a random motion (0 to 5), sets user to the male
    /// preset and starts loading male motions.
    /// </summary>
    void SetMaleBody()
    {
        int PName = 1;

        sex = 1;

        // DelPlayerMale uses DestroyImmediate, so the old model is gone now rather than at frame
        // end and does not linger for the Find by name below.
        DelPlayerMale();

        PlayerField PF = new PlayerField();

        PF.PlayerName = PName.ToString();

        PF.parts[1] = 100027;

        PF.parts[0] = 100065;

        PF.parts[2] = 100655;

        PF.parts[3] = 100656;

        PF.parts[4] = 100068;

        playerControlMale.SendMessage("SetSex", sex);

        playerControlMale.SendMessage("Create", PF);

        if (avtShowMale != null)
        {
            // GameObject.Find returns the first active object with that name, or null if none
            // exists.
            avtShowMale.avatar = GameObject.Find(PName.ToString());
        }

        int index = Random.Range(0, 6);
        string name = ModelLocator.getInstance.GetMaleMotion(index);
        playerControlMale.SendMessage("AnimationCrossFade", name);

        user.defaultavatar = new int[20];

        user.strNick = PName.ToString();

        user.bySex = 1;

        SetPlayerMotion(true);
    }

    /// <summary>
    /// Loads the idle motion resource for the chosen gender, then streams six motion clips into
    /// that gender's controller.
    /// </summary>
    void SetPlayerMotion(bool isMale)
    {
        if (isMale)
        {
            MotionMgr.getInstance.loadDaijiMaleMotionFromResources(this, "man_daiji");
            StartCoroutine(LoadPlayerMotion(playerControlMale, Gender.Male, 6));
        }
        else
        {
            MotionMgr.getInstance.loadDaijiFemaleMotionFromResources(this, "woman_daiji");
            StartCoroutine(LoadPlayerMotion(playerControlFemale, Gender.Female, 6));
        }
    }

    /// <summary>
    /// Sends clips 0 to count-1 strictly in order, polling MotionMgr once per frame until the
    /// current clip is non-null. With count 6, if clip 2 is not ready, clips 0 and 1 are already
    /// sent and 3 to 5 wait behind it; a clip that never loads stalls every later index.
    /// </summary>
    IEnumerator LoadPlayerMotion(GameObject playerController, Gender gender, int count)
    {
        int index = 0;
        while (index < count)
        {
            AnimationClip clip = gender == Gender.Female ? MotionMgr.getInstance.GetFemaleMotion(index) : MotionMgr.getInstance.GetMaleMotion(index);
            while (clip == null)
            {
                yield return 1;
                clip = gender == Gender.Female ? MotionMgr.getInstance.GetFemaleMotion(index) : MotionMgr.getInstance.GetMaleMotion(index);
            }
            playerController.SendMessage("LoadPlayerOneMotion", clip);
            index++;
        }
    }

    /// <summary>
    /// Mirror of SetMaleBody for the female preview, named "2", with sex 0; Awake calls it first,
    /// so the male build that follows overwrites sex and user.
    /// </summary>
    void SetFemaleBody()
    {
        int PName = 2;

        sex = 0;

        DelPlayerFemale();

        PlayerField PF = new PlayerField();

        PF.PlayerName = PName.ToString();

        PF.parts[1] = 100029;

        PF.parts[0] = 100069;

        PF.parts[2] = 100663;

        PF.parts[3] = 100664;

        PF.parts[4] = 100072;

        playerControlFemale.SendMessage("SetSex", sex);

        playerControlFemale.SendMessage("Create", PF);

        if (avtShowFemale != null)
        {
            avtShowFemale.avatar = GameObject.Find(PName.ToString());
        }

        int index = Random.Range(0, 6);
        string name = ModelLocator.getInstance.GetFemaleMotion(index);
        playerControlFemale.SendMessage("AnimationCrossFade", name);

        user.defaultavatar = new int[20];

        user.strNick = PName.ToString();

        user.bySex = 0;

        SetPlayerMotion(false);
    }

    void DelPlayer()
    {
        DelPlayerMale();
        DelPlayerFemale();
    }

    /// <summary>
    /// Removes only the first child of playerMale, and only if it has any.
    /// </summary>
    void DelPlayerMale()
    {
        if (playerMale.transform.childCount > 0)
            DestroyImmediate(playerMale.transform.GetChild(0).gameObject);
    }

    void DelPlayerFemale()
    {
        if (playerFemale.transform.childCount > 0)
            DestroyImmediate(playerFemale.transform.GetChild(0).gameObject);
    }

    void ChoosePlayer()
    {

    }

    #region NetWork

    /// <summary>
    /// Handles the character-creation reply. Code 0 reads the rest of the record and loads
    /// NewDancer the same way step 3 does; codes 1 and 2 show a prompt over the notice panel's
    /// parent. Codes from 3 upward pick one of five notice keys with ret - 3 capped at 4: ret 4
    /// gives index 1 (key 202), ret 10 gives min(7, 4) = 4 (key 205); ErrorResult then returns to
    /// login once the dialog is answered.
    /// </summary>
    void MSG_CHAR_CREAT_ACK(Message msg)
    {
        msg.Clear();

        int ret = 0;
        string strNick = string.Empty;
        byte sex = 0;
        int year = 0;
        int level = 0;
        int currexp = 0;
        int policy = 0;
        int avatarCount = 0;

        msg.Pop(out ret);
        if (0 == ret)
        {
            msg.Pop(out strNick).Pop(out sex).Pop(out year).Pop(out level).Pop(out currexp).Pop(out policy).Pop(out avatarCount);

            ModelLocator.getInstance.PreState = State.StateNewPlayer;
            ModelLocator.getInstance.CurState = State.NewDancer;
            ModelLocator.getInstance.LoadName = "NewDancer";
            StartCoroutine(Preload.PreloadScene());
        }
        else if (ret == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_NEW_PLAYER_CHAR_CREAT_ACK_TIP2], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (ret == 2)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_200], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else
        {
            LanguageKey[] keyarr = new LanguageKey[] { LanguageKey.LANGUUAGE_KEY_201, LanguageKey.LANGUUAGE_KEY_202, LanguageKey.LANGUUAGE_KEY_203, LanguageKey.LANGUUAGE_KEY_204, LanguageKey.LANGUUAGE_KEY_205 };
            if (keyarr.Length > 0)
            {
                int errorid = Mathf.Min(ret - 3, keyarr.Length - 1);
                NoticeDlg.instance.ShowNoticeDialog(keyarr[errorid], NoticeDlgState.STATE_OK_ONLY);
                StartCoroutine(ErrorResult());
            }
            else
            {
                Preload.PreloadScene(State.StateLogin);
            }
        }
    }

    /// <summary>
    /// Polls once per frame until NoticeDlg.instance.result leaves -1, then loads StateLogin.
    /// </summary>
    IEnumerator ErrorResult()
    {
        while (NoticeDlg.instance.result == -1)
        {
            yield return 1;
        }
        Preload.PreloadScene(State.StateLogin);
    }

    /// <summary>
    /// Sends one friend-add request (600, 20) per stored suggestion in slot order, then disables
    /// the pressed button so the batch goes out once; each reply arrives separately in
    /// MSG_GW_FRIENDADD_ACK.
    /// </summary>
    void AddFriends(GameObject go)
    {
        for (int i = 0; i < Nickname.Length; i++)
        {
            Singleton<ClientSocket>.instance.SendMessage(600, 20, new object[] { Nickname[i] });
        }
        go.GetComponent<UIButton>().isEnabled = false;
    }

    /// <summary>
    /// On code 0, reads four name/sex pairs in that order, stores each name in both Nickname and
    /// the matching label, and picks each picture sprite by sex: 0 takes the first sprite key, any
    /// other value the second. Other codes change nothing.
    /// </summary>
    void MSG_GW_GET_RAND_FRIEND_ACK(Message msg)
    {
        msg.Clear();

        int ret = 0;
        string Nickname1 = string.Empty;
        byte sex1 = 0;
        string Nickname2 = string.Empty;
        byte sex2 = 0;
        string Nickname3 = string.Empty;
        byte sex3 = 0;
        string Nickname4 = string.Empty;
        byte sex4 = 0;

        msg.Pop(out ret);

        if (ret == 0)
        {
            msg.Pop(out Nickname1).Pop(out sex1).Pop(out Nickname2).Pop(out sex2).Pop(out Nickname3).Pop(out sex3).Pop(out Nickname4).Pop(out sex4);

            PlayerName[0].text = Nickname[0] = Nickname1;
            PlayerName[1].text = Nickname[1] = Nickname2;
            PlayerName[2].text = Nickname[2] = Nickname3;
            PlayerName[3].text = Nickname[3] = Nickname4;

            byte[] sexes = new byte[] { sex1, sex2, sex3, sex4 };
            for (int i = 0; i < 4; i++)
            {
                if (sexes[i] == 0)
                {
                    PlayerPic[i].spriteName = UserMgr.getInstance.languageReader[LanguageKey.STATE_NEW_PLAYER_GW_GET_RAND_FRIEND_ACK_SPRITE_NAME1];
                }
                else
                {
                    PlayerPic[i].spriteName = UserMgr.getInstance.languageReader[LanguageKey.STATE_NEW_PLAYER_GW_GET_RAND_FRIEND_ACK_SPRITE_NAME2];
                }
            }

        }
        else if (ret == 1)
        {

        }
    }

    /// <summary>
    /// Reads the name before the code, the reverse of the other replies. Code 0 prompts only on the
    /// first success in this screen's life; codes 1 to 7 each show their own tip on every reply,
    /// and other codes show nothing.
    /// </summary>
    void MSG_GW_FRIENDADD_ACK(Message msg)
    {
        msg.Clear();

        string Nickname = string.Empty;
        int ret = 0;

        msg.Pop(out Nickname).Pop(out ret);

        if (ret == 0)
        {
            if (first)
            {
                PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_NEW_PLAYER_GW_FRIENDADD_ACK_TIP1], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
                first = false;
            }
        }
        else if (ret == 1)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_NEW_PLAYER_GW_FRIENDADD_ACK_TIP2], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (ret == 2)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_NEW_PLAYER_GW_FRIENDADD_ACK_TIP3], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (ret == 3)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_NEW_PLAYER_GW_FRIENDADD_ACK_TIP4], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (ret == 4)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_NEW_PLAYER_GW_FRIENDADD_ACK_TIP5], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (ret == 5)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_NEW_PLAYER_GW_FRIENDADD_ACK_TIP6], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (ret == 6)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_NEW_PLAYER_GW_FRIENDADD_ACK_TIP7], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (ret == 7)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.STATE_NEW_PLAYER_GW_FRIENDADD_ACK_TIP8], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Rebuilds randName for the current sex, then takes each of four name parts from its own
    /// random row of TaskMgr's table, in the column given by the chosen pattern row. Example: with
    /// sex 1 and index 9 the pattern is {3, 1, 2, 2}, so the parts come from column 3 of row
    /// C1Index, column 1 of row C2Index and column 2 of rows C3Index and C4Index; they are joined
    /// and carriage returns removed.
    /// </summary>
    public void RandPlayerName()
    {
        this.paraseRandName();

        // Range(0, 12) on ints gives one of the 12 pattern rows; the part indices give the name
        // table's rows 1 to 299.
        int index = UnityEngine.Random.Range(0, 12);
        int C1Index = UnityEngine.Random.Range(1, 300);
        int C2Index = UnityEngine.Random.Range(1, 300);
        int C3Index = UnityEngine.Random.Range(1, 300);
        int C4Index = UnityEngine.Random.Range(1, 300);

        string NickNameC1 = TaskMgr.getInstance._discreteRandName[C1Index][this.randName[index][0]];
        string NickNameC2 = TaskMgr.getInstance._discreteRandName[C2Index][this.randName[index][1]];
        string NickNameC3 = TaskMgr.getInstance._discreteRandName[C3Index][this.randName[index][2]];
        string NickNameC4 = TaskMgr.getInstance._discreteRandName[C4Index][this.randName[index][3]];

        NickName.text = NickNameC1 + NickNameC2 + NickNameC3 + NickNameC4;

        NickName.text = NickName.text.Replace("\r", string.Empty);
    }

    #endregion NetWork

    #region UIMessage

    /// <summary>
    /// Checkbox handler for the male choice; an uncheck does nothing. A check sets sex 1 and
    /// character 0, shows the male effect, moves the male model to z -1.2 and the female to z -10
    /// while keeping x and y, and hides MaleObject while showing FemaleObject.
    /// </summary>
    void OnActivateMale(bool mChecked)
    {
        if (mChecked)
        {
            MaleObject.SetActive(false);
            FemaleObject.SetActive(true);
            this.sex = 1;
            this.character = 0;
            EftMale.SetActive(true);
            EftFemale.SetActive(false);
            this.playerMale.transform.localPosition = new Vector3(playerMale.transform.localPosition.x, playerMale.transform.localPosition.y, -1.2f);
            this.playerFemale.transform.localPosition = new Vector3(playerFemale.transform.localPosition.x, playerFemale.transform.localPosition.y, -10f);
        }
    }

    /// <summary>
    /// Female counterpart: sex 0 and character 1, with the two effects, model depths and objects
    /// swapped.
    /// </summary>
    void OnActivateFemale(bool mChecked)
    {
        if (mChecked)
        {
            MaleObject.SetActive(true);
            FemaleObject.SetActive(false);
            this.sex = 0;
            this.character = 1;
            EftMale.SetActive(false);
            EftFemale.SetActive(true);
            this.playerMale.transform.localPosition = new Vector3(playerMale.transform.localPosition.x, playerMale.transform.localPosition.y, -10f);
            this.playerFemale.transform.localPosition = new Vector3(playerFemale.transform.localPosition.x, playerFemale.transform.localPosition.y, -1.2f);
        }
    }
    public GameObject MaleObject;
    public GameObject FemaleObject;

    #endregion UIMessage

    /// <summary>
    /// Ends the process at once; the Escape handler names this method to the notice panel.
    /// </summary>
    void ExitGame()
    {
        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }
}
