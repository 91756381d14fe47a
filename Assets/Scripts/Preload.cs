/*
 * Drives the loading screen shown between scenes. The static PreloadScene overloads write the
 * target state and scene name into ModelLocator, download the transition bundle and load the
 * transition scene. In that scene Start runs loadScene: it waits for AssetUpdate's pending loads,
 * downloads the target state's bundle only when the state changed since the last load, then starts
 * the async load of the target scene. OnGUI maps download and level progress onto the slider, and
 * Update replays the letter and bubble tweens on wall-clock timers. Static fields survive the
 * scene change, so bundles are released later: the state bundle on the next state change, and the
 * preload bundle from OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Preload : MonoBehaviour
{
	/// <summary>
	/// Level load started at the end of loadScene; OnGUI reads its progress, and while it is null
	/// level progress counts as 0.
	/// </summary>
	AsyncOperation async;
	public GameObject PanelNotice;
	public UILabel NoticeText;
	public UISprite Picture;
	private int progress;
	public UISlider _Progress;
	public UILabel tips;
	
	public GameObject LoadL;
	public GameObject LoadO;
	public GameObject LoadA;
	public GameObject LoadD;
	public GameObject LoadI;
	public GameObject LoadN;
	public GameObject LoadG;
	public GameObject LoadDian;
	
	public GameObject Bubble1;
	public GameObject Bubble2;
	public GameObject Bubble3;
	public GameObject Bubble4;
	
	public GameObject BubbleS1;
	public GameObject BubbleS2;
	public GameObject BubbleS3;
	public GameObject BubbleS4;

	/// <summary>
	/// Wall-clock time of the last replay of the letter tweens; because DateTime.Now is used, the
	/// timers ignore Time.timeScale.
	/// </summary>
	public DateTime lastTime;
	public DateTime lastBubbleTime;
	
	/// <summary>
	/// Download of the target state's bundle. It stays null when the bundle is reused, and it is
	/// set back to null after a failed download; in both cases OnGUI shows level progress alone.
	/// </summary>
	WWW www;
	/// <summary>
	/// State whose bundle is held in bundle. It is static so it outlives this scene, and it starts
	/// as StateUpdate, so the first load of any other state downloads a bundle.
	/// </summary>
	private static State state = State.StateUpdate;
	/// <summary>
	/// Last loaded state bundle. It stays loaded until a load for a different state calls
	/// Unload(false), which frees the bundle but keeps the objects already loaded from it.
	/// </summary>
	private static AssetBundle bundle = null;

	/// <summary>
	/// World position and lossy scale of the loading logo, captured just before the target scene
	/// starts loading; they are public static, so they can still be read after this scene is
	/// replaced.
	/// </summary>
	public static Vector3 logoPosition;
	public static Vector3 logoScale;
#region 支持pecial场景切换
    /// <summary>
    /// Transition bundle download in flight. While it is non-null, later PreloadScene requests are
    /// refused.
    /// </summary>
    private static WWW wwwPreload = null;
    private static AssetBundle bundlePreload = null;

    /// <summary>
    /// State and scene name of the last accepted preload request; a refused request restores
    /// ModelLocator to these values.
    /// </summary>
    private static State currentState;
    private static string loadedName;
#endregion

#region 场景名不一致
    /// <summary>
    /// Maps names in both directions where the State name and the scene name differ. The State
    /// StateShop loads the scene "Shopping Mall", and the scene name "Shopping Mall" parses back to
    /// StateShop.
    /// </summary>
    private static Dictionary<string, string> specialStateName = new Dictionary<string, string> {
        {"StateShop", "Shopping Mall"},
        {"Shopping Mall", "StateShop"}        
    };
#endregion

	// Use this for initialization
    void Start()
    {
        // Random.Range with ints excludes the upper bound, so this picks 1 to 4; the login state
        // always uses 6.
        ModelLocator.getInstance._nPreload = UnityEngine.Random.Range(1, 5);
        if (ModelLocator.getInstance.CurState == State.StateLogin)
        {
            ModelLocator.getInstance._nPreload = 6;
        }
        // Draws a key from 1 to Count-1 because the upper bound is excluded. A key missing from
        // the dictionary falls back to key 1, and indexing throws if key 1 is absent too. Login
        // keeps the label's existing text.
        int tipKey = UnityEngine.Random.Range(1, TaskMgr.getInstance._discreteTips.Count);
        if (ModelLocator.getInstance.CurState != State.StateLogin)
        {
            if (TaskMgr.getInstance._discreteTips.ContainsKey(tipKey))
            {
                tips.text = TaskMgr.getInstance._discreteTips[tipKey];
            }
            else
            {
                tips.text = TaskMgr.getInstance._discreteTips[1];
            }
        }
        SingletonBehaviour<AssetUpdate>.instance.LoadMask();
        SingletonBehaviour<AssetUpdate>.instance.LoadDependencies();
        MotionMgr.getInstance.DestroyMotionAssets();
        // loadScene first waits until AssetUpdate reports no pending loads, so the mask and
        // dependency loads started above come before the scene download.
        StartCoroutine(loadScene());
        lastTime = System.DateTime.Now;
        lastBubbleTime = System.DateTime.Now;
        // NoticeDlg.instance is assigned in Awake, Start and every Update, so prompts fall back to
        // this scene's notice panel; PromptDlg uses its parent when no object is tagged Prompt.
        NoticeDlg.instance = PanelNotice.GetComponent<NoticeDlg>();
    }

	void Update()
	{
        NoticeDlg.instance = PanelNotice.GetComponent<NoticeDlg>();
        // On Android the back key opens the notice panel and gives it "ExitGame" as its function
        // name, matching the ExitGame method below.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            //提示是否退出游戏弹出框
            PanelNotice.SetActive(true);
            PanelNotice.SendMessage("SetFunctionName", "ExitGame");
            NoticeText.text = UserMgr.getInstance.languageReader[LanguageKey.LANGUUAGE_KEY_309];
        }
        TimeSpan elapsed = DateTime.Now - lastTime;
        // Replays the LOADING letter tweens about every 2.87 s and the bubble tweens every 3.1 s;
        // each timer restarts from the moment it fires.
        if (elapsed.TotalSeconds > 2.866667)
        {
            LoadResetFinish();
            lastTime = DateTime.Now;
        }
        TimeSpan bubbleElapsed = DateTime.Now - lastBubbleTime;
        if (bubbleElapsed.TotalSeconds > 3.1)
        {
            LoadBubbleReset();
            lastBubbleTime = DateTime.Now;
        }
	}

    void Awake()
    {
        NoticeDlg.instance = PanelNotice.GetComponent<NoticeDlg>();
    }

	void OnGUI()
	{
		float downloadProgress = (www == null ? 0 : www.progress);
		float levelProgress = (async == null ? 0 : async.progress);
        // With no download and a level load running, the slider shows level progress directly.
        // Otherwise the download weighs 80% and the level 20%: for a finished download (1.0) and a
        // level at 0.5, the slider reads 0.8 + 0.1 = 0.9.
        if (www == null && async != null)
        {
            _Progress.sliderValue = levelProgress;
        }
        else
        {
            _Progress.sliderValue = downloadProgress * 0.8f + levelProgress * 0.2f;
        }
	}
	
	void OnDestroy()
	{
		// Runs on AssetUpdate because coroutines on this object stop when it is destroyed;
		// UnloadPreload then waits for the level load to end before releasing the transition
		// bundle.
		SingletonBehaviour<AssetUpdate>.instance.StartCoroutine(UnloadPreload());
        if (www != null)
		{
            www.Dispose();
		}
	}
	
	IEnumerator loadScene()
	{
		// Yields one frame at a time while AssetUpdate exists and still has pending loads.
		while(SingletonBehaviour<AssetUpdate>.instance != null && SingletonBehaviour<AssetUpdate>.instance.waitingLoad > 0)
		{
            yield return 1;
		}
        if (ModelLocator.getInstance.LoadName == "StateRoom")
        {
            // For StateRoom, sends two socket messages and then waits 3 seconds before the load
            // goes on.
            Singleton<ClientSocket>.instance.SendMessage(700, 101);
            Singleton<ClientSocket>.instance.SendMessage(1800, 12);
            yield return new WaitForSeconds(3);
        }
        Resources.UnloadUnusedAssets();
		// Same state as last time: the held bundle is reused, www stays null, and the slider
		// follows level progress only.
		if(state != ModelLocator.getInstance.CurState)
		{
			if(bundle != null)
			{
				// Unload(false) releases the previous state's bundle without destroying objects
				// already created from it.
				bundle.Unload (false);
			}
			
			// The file is named after LoadName, not the State, so a special name such as "Shopping
			// Mall" names the bundle file.
			string stateBundle = Singleton<Config>.instance.stateFolder + ModelLocator.getInstance.LoadName + ".unity3d";
			string url = CreateAssetURL(stateBundle);
			
			www = new WWW(url);
			yield return www;
			
			if(www.isDone && string.IsNullOrEmpty(www.error) && www.assetBundle != null)
			{
				bundle = www.assetBundle;
			}
			else
			{
				// On failure the error is logged and www is disposed and cleared. The state is
				// still recorded below, so the next load of this same state skips the download.
				Singleton<LogManager>.instance.DebugLog(www.error);
				www.Dispose();
				www = null;
			}
			state = ModelLocator.getInstance.CurState;
		}

		// Captures the first UISprite under the tips label's parent before the new scene begins to
		// load.
		UISprite logo = tips.transform.parent.GetComponentInChildren<UISprite>();
		logoPosition = logo.transform.position;
		logoScale = logo.transform.lossyScale;
		// Scenes load by LoadName, which can differ from the State name through specialStateName.
		async = Application.LoadLevelAsync (ModelLocator.getInstance.LoadName);
        PopupMask.popupCount = 0;	// 新场景里还不应该存在模糊层
        yield return async;
	}
	void ExitGame()
	{
		Application.Quit();
	}
	/// <summary>
	/// Restarts all eight bubbles. Each bubble needs one TweenPosition and at least two TweenAlpha
	/// components; Reset followed by Play(true) replays each tween forward from its start.
	/// </summary>
	public void LoadBubbleReset()
	{
        TweenPosition tp1 = Bubble1.GetComponent<TweenPosition>();
        tp1.Reset();
        tp1.Play(true);
        TweenAlpha[] tpa1 = Bubble1.GetComponents<TweenAlpha>();
        tpa1[1].Reset();
        tpa1[1].Play(true);
        tpa1[0].Reset();
        tpa1[0].Play(true);

        TweenPosition tp2 = Bubble2.GetComponent<TweenPosition>();
        tp2.Reset();
        tp2.Play(true);
        TweenAlpha[] tpa2 = Bubble2.GetComponents<TweenAlpha>();
        tpa2[1].Reset();
        tpa2[1].Play(true);
        tpa2[0].Reset();
        tpa2[0].Play(true);

        TweenPosition tp3 = Bubble3.GetComponent<TweenPosition>();
        tp3.Reset();
        tp3.Play(true);
        TweenAlpha[] tpa3 = Bubble3.GetComponents<TweenAlpha>();
        tpa3[1].Reset();
        tpa3[1].Play(true);
        tpa3[0].Reset();
        tpa3[0].Play(true);

        TweenPosition tp4 = Bubble4.GetComponent<TweenPosition>();
        tp4.Reset();
        tp4.Play(true);
        TweenAlpha[] tpa4 = Bubble4.GetComponents<TweenAlpha>();
        tpa4[1].Reset();
        tpa4[1].Play(true);
        tpa4[0].Reset();
        tpa4[0].Play(true);

        TweenPosition tps1 = BubbleS1.GetComponent<TweenPosition>();
        tps1.Reset();
        tps1.Play(true);
        TweenAlpha[] tpas1 = BubbleS1.GetComponents<TweenAlpha>();
        tpas1[1].Reset();
        tpas1[1].Play(true);
        tpas1[0].Reset();
        tpas1[0].Play(true);

        TweenPosition tps2 = BubbleS2.GetComponent<TweenPosition>();
        tps2.Reset();
        tps2.Play(true);
        TweenAlpha[] tpas2 = BubbleS2.GetComponents<TweenAlpha>();
        tpas2[1].Reset();
        tpas2[1].Play(true);
        tpas2[0].Reset();
        tpas2[0].Play(true);

        TweenPosition tps3 = BubbleS3.GetComponent<TweenPosition>();
        tps3.Reset();
        tps3.Play(true);
        TweenAlpha[] tpas3 = BubbleS3.GetComponents<TweenAlpha>();
        tpas3[1].Reset();
        tpas3[1].Play(true);
        tpas3[0].Reset();
        tpas3[0].Play(true);

        TweenPosition tps4 = BubbleS4.GetComponent<TweenPosition>();
        tps4.Reset();
        tps4.Play(true);
        TweenAlpha[] tpas4 = BubbleS4.GetComponents<TweenAlpha>();
        tpas4[1].Reset();
        tpas4[1].Play(true);
        tpas4[0].Reset();
        tpas4[0].Play(true);
	}

	/// <summary>
	/// Restarts the letter and dot tweens. Each object needs at least two TweenPosition components,
	/// and both are reset and replayed forward.
	/// </summary>
	public void LoadResetFinish()
	{
        TweenPosition[] tpl = LoadL.GetComponents<TweenPosition>();
        tpl[1].Reset();
        tpl[1].Play(true);
        tpl[0].Reset();
        tpl[0].Play(true);

        TweenPosition[] tpo = LoadO.GetComponents<TweenPosition>();
        tpo[1].Reset();
        tpo[1].Play(true);
        tpo[0].Reset();
        tpo[0].Play(true);

        TweenPosition[] tpa = LoadA.GetComponents<TweenPosition>();
        tpa[1].Reset();
        tpa[1].Play(true);
        tpa[0].Reset();
        tpa[0].Play(true);

        TweenPosition[] tpd = LoadD.GetComponents<TweenPosition>();
        tpd[1].Reset();
        tpd[1].Play(true);
        tpd[0].Reset();
        tpd[0].Play(true);

        TweenPosition[] tpi = LoadI.GetComponents<TweenPosition>();
        tpi[1].Reset();
        tpi[1].Play(true);
        tpi[0].Reset();
        tpi[0].Play(true);

        TweenPosition[] tpn = LoadN.GetComponents<TweenPosition>();
        tpn[1].Reset();
        tpn[0].Reset();
        tpn[0].Play(true);
        tpn[1].Play(true);

        TweenPosition[] tpg = LoadG.GetComponents<TweenPosition>();
        tpg[1].Reset();
        tpg[1].Play(true);
        tpg[0].Reset();
        tpg[0].Play(true);

        TweenPosition[] tpD = LoadDian.GetComponents<TweenPosition>();
        tpD[1].Reset();
        tpD[0].Reset();
        tpD[1].Play(true);
        tpD[0].Play(true);
	}
#region 支持special场景切换
    /// <summary>
    /// Maps a scene name to its State name, then parses it. "Shopping Mall" becomes StateShop while
    /// the scene name stays "Shopping Mall". A name that is neither in the map nor a State member
    /// makes Enum.Parse throw ArgumentException.
    /// </summary>
    public static void PreloadScene(string loadedName)
    {
        string name = specialStateName.ContainsKey(loadedName) ? specialStateName[loadedName] : loadedName;
        PreloadScene((State)Enum.Parse(typeof(State), name), loadedName);
    }
    /// <summary>
    /// Derives the scene name from the State, using the special map when the names differ.
    /// </summary>
    public static void PreloadScene(State state)
    {
        string name = specialStateName.ContainsKey(state.ToString()) ? specialStateName[state.ToString()] : state.ToString();
        PreloadScene(state, name);
    }
    /// <summary>
    /// Writes the request into ModelLocator before the coroutine starts. If the coroutine refuses
    /// the request, it overwrites these values again.
    /// </summary>
    public static void PreloadScene(State state, string loadedName)
    {
        ModelLocator.getInstance.CurState = state;
        ModelLocator.getInstance.LoadName = loadedName;
        SingletonBehaviour<AssetUpdate>.instance.StartCoroutine(PreloadScene());
    }
    public static IEnumerator PreloadScene()
    {
        // Busy while the transition bundle downloads or a level loads. The new request is dropped
        // and ModelLocator goes back to the last accepted request; on the very first call
        // loadedName is still null, so nothing is restored.
        if(wwwPreload != null || Application.isLoadingLevel)
        {            
            if(!string.IsNullOrEmpty(loadedName))
            {
                ModelLocator.getInstance.CurState = currentState;
                ModelLocator.getInstance.LoadName = loadedName;
            }
            yield break;
        }

        currentState = ModelLocator.getInstance.CurState;
        loadedName = ModelLocator.getInstance.LoadName;
        // The transition bundle path is stateFolder + statePreload + suffixUnity, resolved by
        // CreateAssetURL.
        string stateBundle = Singleton<Config>.instance.stateFolder + Singleton<Config>.instance.statePreload + Singleton<Config>.instance.suffixUnity;
        string url = CreateAssetURL(stateBundle);
        wwwPreload = new WWW(url);
        yield return wwwPreload;
        // A failed download is only logged; the transition scene is loaded either way. wwwPreload
        // is disposed and cleared in both cases, which ends the busy check above.
        if(wwwPreload.isDone && string.IsNullOrEmpty(wwwPreload.error) && wwwPreload.assetBundle != null)
        {
            bundlePreload = wwwPreload.assetBundle;
        }
        else
        {
            Singleton<LogManager>.instance.DebugLog(wwwPreload.error);
        }
        wwwPreload.Dispose();
        wwwPreload = null;

        //  打开过场场景
        Application.LoadLevel(Singleton<Config>.instance.statePreload);
    }
    /// <summary>
    /// Does nothing when no transition bundle was loaded. Otherwise it waits out any level load,
    /// checks the field again after the wait, and unloads with false so objects already loaded from
    /// the bundle stay.
    /// </summary>
    public static IEnumerator UnloadPreload()
    {
        if(bundlePreload != null)
        {
            while(Application.isLoadingLevel)
            {
                yield return 1;
            }
            if(bundlePreload == null)
            {
                yield break;
            }
            bundlePreload.Unload(false);
        }
    }

    static string CreateAssetURL(string relativePath)
    {
        bool isSavePath = System.IO.File.Exists(Singleton<Config>.instance.assetRoot + relativePath);
        string assetRoot = (isSavePath ? "file:///" + Singleton<Config>.instance.assetRoot : Singleton<Config>.instance.assetRootStreaming);
        return assetRoot + relativePath;
    }
#endregion

    /// <summary>
    /// Same as PreloadScene(State), but plays a camera animation with a mask shown first.
    /// </summary>
    public static void PreloadScene(State state, Animation cameraAnim, string type, GameObject mask)
    {
        string name = specialStateName.ContainsKey(state.ToString()) ? specialStateName[state.ToString()] : state.ToString();
        PreloadScene(mask, cameraAnim, type, state, name);
    }
    public static void PreloadScene(GameObject mask, Animation cameraAnim, string type, State state, string loadedName)
    {
        ModelLocator.getInstance.CurState = state;
        ModelLocator.getInstance.LoadName = loadedName;
        SingletonBehaviour<AssetUpdate>.instance.StartCoroutine(PreloadScene(cameraAnim, type, mask));
    }
    public static IEnumerator PreloadScene(Animation cameraAnim, string type, GameObject mask)
    {
        // With a camera animation, the clip named by type plays and the mask is shown before the
        // busy check, so a refused request still animates. With a null animation, the mask is left
        // untouched.
        if (cameraAnim != null) {
            cameraAnim.Play(type);
            mask.SetActive(true);
            // Polls once per frame until the animation stops, then follows the same steps as
            // PreloadScene().
            while (cameraAnim.isPlaying) {
                yield return 1;
            }
        }
        if(wwwPreload != null || Application.isLoadingLevel)
        {            
            if(!string.IsNullOrEmpty(loadedName))
            {
                ModelLocator.getInstance.CurState = currentState;
                ModelLocator.getInstance.LoadName = loadedName;
            }
            yield break;
        }

        currentState = ModelLocator.getInstance.CurState;
        loadedName = ModelLocator.getInstance.LoadName;
        string stateBundle = Singleton<Config>.instance.stateFolder + Singleton<Config>.instance.statePreload + Singleton<Config>.instance.suffixUnity;
        string url = CreateAssetURL(stateBundle);
        wwwPreload = new WWW(url);
        yield return wwwPreload;
        if(wwwPreload.isDone && string.IsNullOrEmpty(wwwPreload.error) && wwwPreload.assetBundle != null)
        {
            bundlePreload = wwwPreload.assetBundle;
        }
        else
        {
            Singleton<LogManager>.instance.DebugLog(wwwPreload.error);
        }
        wwwPreload.Dispose();
        wwwPreload = null;

        //  打开过场场景
        Application.LoadLevel(Singleton<Config>.instance.statePreload);
    }
}
