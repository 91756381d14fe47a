/*
 * Shows short text prompts by loading the PanelReward prefab through AssetManager and
 * instantiating it under a parent, and plays a prompt sound. The single lazily created instance
 * holds the prompts on screen in gameObjects and a request count. init refuses a prompt with no
 * parent or with the same text as one still shown. Otherwise it raises count and requests the
 * prefab with its placement arguments. OnPanelLoadFinish builds the prompt and starts a coroutine
 * that waits for its destruction, prunes the list, lowers count, and unloads the prefab when count
 * reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PromptDlg
{
	private static PromptDlg instance;
	private int count;
	/// <summary>
	/// Prompts created so far. Destroyed ones compare equal to null under Unity's equality, so they
	/// are pruned after each destruction.
	/// </summary>
	public List<GameObject> gameObjects = new List<GameObject>();

    public static PromptDlg getInstance
    {
        get
        {
            if (instance == null)
                instance = new PromptDlg();
            return instance;
        }
    }

    public void initSimple(LanguageKey key, float depth = -250)
    {
        initSimple(UserMgr.getInstance.languageReader[key], depth);
    }

    /// <summary>
    /// Uses the object tagged Prompt, or else the parent of the current NoticeDlg. If neither
    /// exists, the prompt is silently dropped. Position is (0, 90, depth).
    /// </summary>
    public void initSimple(string text, float depth = -250)
    {
        GameObject parent = GameObject.FindGameObjectWithTag("Prompt");
        if (parent == null)
        {
            if (NoticeDlg.instance == null)
            {
                return;
            }
            parent = NoticeDlg.instance.transform.parent.gameObject;
        }
        init(text, new Vector3(0, 90, depth), parent);
    }

    public void initSimpleByTag(LanguageKey key, float depth = -250)
    {
        initSimpleByTag(UserMgr.getInstance.languageReader[key], depth);
    }

    /// <summary>
    /// Has no fallback: when no object is tagged Prompt, init receives null and returns without
    /// showing anything.
    /// </summary>
    public void initSimpleByTag(string text, float depth = -250)
    {
        init (text, new Vector3 (0, 90, depth), GameObject.FindGameObjectWithTag ("Prompt"));
    }

    public void init(LanguageKey key, GameObject node, float depth = -250)
    {
        init(UserMgr.getInstance.languageReader[key], node, depth);
    }

    public void init(string text, GameObject node, float depth = -250)
    {
        init (text, new Vector3 (0, 90, depth), node);
    }

    public void init(string text, Vector3 position, GameObject Parent, int tweenz = 0, int tweenx = 0, string layerName = null)
    {
        // Without a parent (e.g. no object tagged Prompt) the prompt is dropped, as in initSimple.
        if (Parent == null)
        {
            return;
        }
        // Matches on the Label child's text. Only prompts already instantiated are compared, so
        // two identical requests made before the first load finishes can both appear.
        foreach (GameObject item in gameObjects)
        {
            if (item != null && item.transform.Find("Label").GetComponent<UILabel>().text == text)
            {
                return;
            }
        }
        count++;
        // The AssetManager singletons are shared, so folder is set right before each load that
        // relies on it.
        Singleton<AssetManager<GameObject>>.instance.folder = "Data";
        Singleton<AssetManager<GameObject>>.instance.LoadAsset(SingletonBehaviour<AssetUpdate>.instance, "Prefabs/PanelReward", "PanelReward", OnPanelLoadFinish, text, position, Parent, tweenz, tweenx, layerName);
        Singleton<AssetManager<AudioClip>>.instance.folder = "SoundEffect";
        Singleton<AssetManager<AudioClip>>.instance.LoadAsset(SingletonBehaviour<AssetUpdate>.instance, "arenagot", OnClipFinish);
        GameObject.FindGameObjectWithTag("PromptAudioSource").audio.Play();
    }

    void OnClipFinish(AudioClip asset, params object[] args)
    {
        GameObject.FindGameObjectWithTag("PromptAudioSource").audio.clip = asset;
    }

	/// <summary>
	/// args arrive in the order passed to LoadAsset in init: text, position, parent, tweenz,
	/// tweenx, layerName. The casts unbox exact types, so tweenz and tweenx must be boxed ints.
	/// </summary>
	public void OnPanelLoadFinish(GameObject asset, params object[] args)
	{
		string text = (string)args[0];
		Vector3	position = (Vector3)args[1];
		GameObject parent = (GameObject)args[2];
		int tweenz = (int)args[3];
		int tweenx = (int)args[4];
		string layerName = (string)args[5];
		
		GameObject newGo = GameObject.Instantiate(asset) as GameObject;
		newGo.transform.parent = parent.transform;
		newGo.transform.localPosition = position;
		newGo.transform.localScale = new Vector3(1,1,1);
		newGo.transform.Find("Label").GetComponent<UILabel>().text = text;
		// A non-zero value pins both ends of the TweenPosition on that axis. 0 keeps the prefab's
		// values, so an axis cannot be pinned to 0 this way.
		if(tweenz != 0)
		{
			newGo.GetComponent<TweenPosition>().from.z = tweenz;
			newGo.GetComponent<TweenPosition>().to.z = tweenz;
		}
		if(tweenx != 0)
		{
			newGo.GetComponent<TweenPosition>().from.x = tweenx;
			newGo.GetComponent<TweenPosition>().to.x = tweenx;
		}
		// An empty layerName inherits the parent's layer. GetComponentsInChildren includes newGo
		// itself, so the root and every descendant get the layer.
		int layerIndex = string.IsNullOrEmpty(layerName)? parent.layer:LayerMask.NameToLayer(layerName);
		
		Transform[] allChildren = newGo.GetComponentsInChildren<Transform>();
		
		foreach (Transform child in allChildren) {
			child.gameObject.layer = layerIndex;
		}
		gameObjects.Add (newGo);
		SingletonBehaviour<AssetUpdate>.instance.StartCoroutine(UnloadWaitForDestory(newGo));
	}

    /// <summary>
    /// Polls each frame until the prompt is destroyed. Only when the last outstanding request's
    /// prompt is gone does count reach 0 and the prefab get unloaded.
    /// </summary>
    IEnumerator UnloadWaitForDestory(GameObject go)
    {
        while (go != null)
        {
            yield return 1;
        }
		gameObjects.RemoveAll(obj => obj == null);
        if(--count == 0)
        {
		    Singleton<AssetManager<GameObject>>.instance.Unload("Prefabs/PanelReward", "PanelReward", OnPanelLoadFinish);
        }
    }
}
