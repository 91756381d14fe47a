/*
 * Runs a character-pick screen: SelectPlayer maps the clicked PlayerN object to sex and character
 * and opens the nickname panel, then CharCreateReq shows the waiting panel and sends the filtered
 * nickname with those two values. MSG_CHAR_CREAT_ACK hides the waiting panel, then loads
 * StateLobbySel on code 0 or shows the matching tip for codes 1 to 7. The Android back key opens
 * the same exit notice as the new-player screen.
 */
using UnityEngine;

public class StatePlayer : EventBehaviour {
	public GameObject PanelNotice;
    public GameObject PanelNickName;

    public UILabel NoticeText;
    private byte sex;
    private byte character;
    public UIInput NickName;

    public GameObject PanelWaiting;

    void Start()
    {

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
    }
    
    void ShowLogin()
    {

    }  

	/// <summary>
	/// Loads the StateLogin scene by name.
	/// </summary>
	void GoToLogin()
	{
		Application.LoadLevel("StateLogin");
	}

	/// <summary>
	/// The nickname passes through UserMgr.filterProcess before sending; sex and character are
	/// whatever SelectPlayer last set, both 0 if nothing was picked.
	/// </summary>
	void CharCreateReq()
	{
		PanelWaiting.SetActive(true);

		Singleton<ClientSocket>.instance.SendMessage(600, 4, new object[] {UserMgr.getInstance.filterProcess(NickName.text), sex, character});
	}

    /// <summary>
    /// Player0 to Player2 get sex 0 and characters 0 to 2, Player3 and Player4 sex 1 and characters
    /// 3 and 4; any other name still opens the panel but keeps the previous values.
    /// </summary>
    void SelectPlayer(GameObject go)
    {
        PanelNickName.SetActive(true);
        if (go.name == "Player0")
        {
            sex = 0;
            character = 0;
        }
        else if (go.name == "Player1")
        {
            sex = 0;
            character = 1;
        }
        else if (go.name == "Player2")
        {
            sex = 0;
            character = 2;
        }
        else if (go.name == "Player3")
        {
            sex = 1;
            character = 3;
        }
        else if (go.name == "Player4")
        {
            sex = 1;
            character = 4;
        }
    }

    void ClosePanelNickName()
    {
        PanelNickName.SetActive(false);
    }

    #region NetWork

    /// <summary>
    /// The waiting panel is hidden before the code is checked, so every reply clears it. On success
    /// the prompt is set up just before StateLobbySel loads; codes above 7 show nothing.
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

        PanelWaiting.SetActive(false);
        if (0 == ret)
        {
            msg.Pop(out strNick).Pop(out sex).Pop(out year).Pop(out level).Pop(out currexp).Pop(out policy).Pop(out avatarCount);

            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_198], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);

            Application.LoadLevel("StateLobbySel");
        }
        else if (1 == ret)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_199], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (2 == ret)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_200], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (3 == ret)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_201], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (4 == ret)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_202], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (5 == ret)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_203], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (6 == ret)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_204], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
        else if (7 == ret)
        {
            PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_205], new Vector3(0f, 90f, -250f), PanelNotice.transform.parent.gameObject);
        }
    }

    #endregion NetWork

    void ExitGame()
    {
        System.Diagnostics.Process.GetCurrentProcess().Kill();
    }
}
