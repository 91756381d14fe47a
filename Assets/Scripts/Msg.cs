/*
 * Holds the server endpoint in static fields, starts connections, and watches for a dropped
 * socket. When the socket is found disconnected outside the login and preload states, it shows a
 * one-button notice and then reloads the login scene. Update records the queue head each frame and
 * LateUpdate removes it if it is still the head, so a message that no ClientBehaviour claimed is
 * dropped after one frame.
 */
using UnityEngine;
using Global;
using System.Collections;

public class Msg : MonoBehaviour
{
	public UILabel noticeText;//无网络用到的错误码文字
	public GameObject panelNotice; // 加载cs失败时提示的面板
	public static Msg instance;

	private Message message;
	//socket对象
	public static string name = string.Empty;
	public static string address = "192.168.1.190";
	public static int port = 16010;
	public static int id = 1;
	public static int serverID = 0;

	private void Awake() {
		// The last Msg to wake becomes instance; the Android platform is set only if no platform
		// is set yet.
		instance = this;

		if(Singleton<Platform>.instance.platform == null) {
			Singleton<Platform>.instance.platform = Singleton<AndroidPlatform>.instance;
		}
	}

	void ConnectNet()
	{
		Singleton<ClientSocket>.instance.ConnectAsync(address, port);
	}

	void ConnectNetUntilSuccess ()
	{
		Singleton<ClientSocket>.instance.ConnectAsyncUntilSuccess(address, port);
	}

	private void LateUpdate ()
	{	
		if (this.message == Singleton<ClientSocket>.instance.message) {
			Singleton<ClientSocket>.instance.DequeueMessage (); // 协议相关任务执行完后再出列
		}
	}

	private void OnDestroy ()
	{
		// Destroying this component closes the socket shared by every user of ClientSocket.
		Singleton<ClientSocket>.instance.Close ();
	}

	private void OnLoadFinish (UIAtlas asset, params object[] args)
	{	}

	IEnumerator loadLongin()
	{
		// Polls once per frame until the notice dialog's result leaves -1; a result of 1 stops
		// here without going back to login.
		while (NoticeDlg.instance.result == -1)
			yield return 1;

		if (NoticeDlg.instance.result == 1)
			yield break;


		if (PopupMask.instance) {
			PopupMask.instance.GetComponent<UIAnchor>().depthOffset = -0.3f;
		}

		// The scene change runs only when not already in the login state, and remembers the
		// previous state.
		if (ModelLocator.getInstance.CurState != State.StateLogin){
			ModelLocator.getInstance.PreState = ModelLocator.getInstance.CurState;
			ModelLocator.getInstance.CurState = State.StateLogin;
			ModelLocator.getInstance.LoadName = "StateLogin";
			StartCoroutine(Preload.PreloadScene());
			Singleton<Platform>.instance.state = Platform.State.Inited;
		}
	
	}

	/// <summary>
	/// 掉网，再次载入登录界面loading
	/// </summary>
	private void loadLonginIOS(){

		if (PopupMask.instance) {
			PopupMask.instance.GetComponent<UIAnchor>().depthOffset = -0.3f;
		}

		if (ModelLocator.getInstance.CurState != State.StateLogin){

			ModelLocator.getInstance.PreState = ModelLocator.getInstance.CurState;
			ModelLocator.getInstance.CurState = State.StateLogin;
			ModelLocator.getInstance.LoadName = "StateLogin";
			StartCoroutine(Preload.PreloadScene());
			Singleton<Platform>.instance.state = Platform.State.Inited;
		}
		
	}

	void Disconnect()
	{
		UserMgr.getInstance.isDisconnect = true;
		Singleton<ClientSocket>.instance.Close();
	}

	void Update()
	{


		// isbolt is set at the end of this block, so the notice shows only once until something
		// else clears it.
		if (!Singleton<ClientSocket>.instance.IsConnected() && ModelLocator.getInstance.CurState != State.StateLogin 
		    && ModelLocator.getInstance.CurState != State.StatePreLoad && Application.loadedLevelName != "StatePreLoad" && !UserMgr.getInstance.isbolt)
		{   
			
			if(HideSceneLoad.instance !=null){
			HideSceneLoad.instance.gameObject.SetActive(false);
			}else{
			HideSceneLoad.NetBreak = true;
			}

			if (NoticeDlg.instance != null)
			{

				if( ModelLocator.getInstance.CurState == State.StateCommunityHall){
					NoticeDlg.instance.transform.localPosition = new Vector3(NoticeDlg.instance.transform.localPosition.x,NoticeDlg.instance.transform.localPosition.y,-255f);
				}

				NoticeDlg.instance.actived = true;
				// Uses the localized disconnect text only after Disconnect has set isDisconnect;
				// otherwise it uses the fixed fallback text.
				NoticeDlg.instance.text.text = UserMgr.getInstance.isDisconnect ? UserMgr.getInstance.languageReader[Global.LanguageKey.DISCONNECT_TIP] : "sorry，网络连接已断开，请重新连接吧";

				NoticeDlg.instance.showDlgState(NoticeDlgState.STATE_OK_ONLY);

				StartCoroutine(loadLongin());

				// Moves the popup mask and its children onto the notice dialog's layer so both are
				// drawn together.
				int noticeDlgLayerIndex = NoticeDlg.instance.gameObject.layer;
				if(PopupMask.instance != null && PopupMask.instance.gameObject.layer != noticeDlgLayerIndex ){
					foreach( Transform child in PopupMask.instance.GetComponentsInChildren<Transform>()){
						child.gameObject.layer = noticeDlgLayerIndex;
					}
				}

				PopupMask.popupCount++;

			}
			UserMgr.getInstance.isbolt = true;
			UserMgr.getInstance.isDisconnect = false;
			HideSceneLoad.ShowScene = false;


		}
		
		// Records the head for LateUpdate to compare against after all Update calls.
		this.message = Singleton<ClientSocket>.instance.message;
	}

	void OnGUI()
	{
	}

	private void OnApplicationPause(bool pause) {
		// On resume, background is switched off, so a later protocol 150 is queued normally again.
		if (!pause) {
			if(Singleton<ClientSocket>.instance.background) {
				Singleton<ClientSocket>.instance.background = false;
				Singleton<LogManager>.instance.DebugLog("socket background set false");
			}
		}
	}
}
