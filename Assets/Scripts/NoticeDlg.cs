using UnityEngine;

/// <summary>
/// The notice dialog: a text with OK (and Cancel). result is -1 until answered, 0 for OK and 1 for
/// Cancel; OK calls the function named by SetFunctionName on TempPanel, else on the level's state
/// object.
/// </summary>
public class NoticeDlg : MonoBehaviour
{
	public static NoticeDlg instance;

	public UILabel text;
	public GameObject ButtonOK;
	public GameObject ButtonCancel;
	public GameObject TempPanel;
	public int result = -1;
	private string functionName;

	public bool actived {
		get { return gameObject.activeSelf; }
		set {
			result = -1;
			gameObject.SetActive (value);
		}
	}

	void OnEnable ()
	{
		result = -1;
		showDlgState (NoticeDlgState.STATE_OK_CANCEL);
	}

	public void showDlgState (NoticeDlgState state)
	{
		ButtonOK.SetActive (true);
		ButtonCancel.SetActive (state == NoticeDlgState.STATE_OK_CANCEL);
	}

	public void ShowNoticeDialog (string content, NoticeDlgState state)
	{
		actived = true;
		text.text = content;
		showDlgState (state);
	}

	public void ShowNoticeDialog (LanguageKey key, NoticeDlgState state)
	{
		ShowNoticeDialog (UserMgr.getInstance.languageReader [key], state);
	}

	void SetFunctionName (string name)
	{
		functionName = name;
	}

	void OnOK ()
	{
		Close (0);
		if (!string.IsNullOrEmpty (functionName)) {
			GameObject target = TempPanel != null ? TempPanel : GameObject.Find (Application.loadedLevelName);
			string name = functionName;
			functionName = null;
			if (target != null) {
				target.SendMessage (name);
			}
		}
	}

	void OnCancel ()
	{
		Close (1);
		functionName = null;
	}

	private void Close (int answer)
	{
		gameObject.SetActive (false);
		result = answer;
	}
}
