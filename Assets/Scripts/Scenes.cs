using UnityEngine;

/// <summary>
/// The game's start: what the editor's scene files did for the scripts. For each level name it
/// builds the level's objects, gives the scripts the objects they reference and binds the network
/// replies to their handlers; it also hands out the views (prefabs) the game loads. The levels of
/// each part of the game are built in a file of their own (Scenes.Login.cs, ...).
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// Builds the objects of a level. The first level of a run also gets the NetControl object,
	/// which lives across levels, and registers the HTML text engine's logger and device.
	/// </summary>
	public static void Build (string level)
	{
		if (GameObject.FindGameObjectWithTag ("NetControl") == null) {
			HtmlContainer.RegisterHtEngine ();
			BuildNetControl ();
		}
		switch (level) {
		case "StatePreLoad":
			BuildPreLoad ();
			break;
		case "StateLogin":
			BuildLogin ();
			break;
		case "StateNewPlayer":
			BuildNewPlayer ();
			break;
		case "StatePlayer":
			BuildPlayer ();
			break;
		case "StateUpdate":
			BuildUpdate ();
			break;
		case "StateTalent":
			BuildTalent ();
			break;
		case "Shopping Mall":
			BuildShop ();
			break;
		case "StateLobby":
			BuildLobby ();
			break;
		case "StateMarry":
			BuildMarry ();
			break;
		case "StateRoom":
			BuildRoom ();
			break;
		case "StateCommunityHall":
		case "StateGarden":
		case "NewDancer":
		case "StateLobbySel":
			BuildHall (level);
			break;
		}
	}

	/// <summary>
	/// The views the game loads by path, or null for those that are only art.
	/// </summary>
	public static Object LoadAsset (string path, System.Type type)
	{
		switch (path) {
		case "Data/Prefabs/PanelReward":
			return BuildPanelReward ();
		case "Data/Prefabs/PopupMask":
			GameObject mask = new GameObject ("PopupMask");
			mask.AddComponent<UIAnchor> ();
			mask.AddComponent<PopupMask> ();
			return mask;
		case "Data/PlayerCharm/PlayerCharm":
			return BuildPlayerCharm ();
		case "Data/Prefabs/DancerMale":
			return BuildDancer ("DancerMale");
		case "Data/Prefabs/DancerFemale":
			return BuildDancer ("DancerFemale");
		case "Data/Prefabs/PanelPhotoFull":
			return BuildPhotoFull ();
		case "Data/Prefabs/PlayerPhotoItem":
			return BuildPhotoItem ();
		case "EffectPrefab/vip_round":
			return BuildVipRound ();
		case string item when item.StartsWith ("Avatar/"):
			return BuildItem (item);
		case string effect when effect.StartsWith ("EffectPrefab/composite/"):
			return BuildEffect (effect);
		case string clip when clip.StartsWith ("Motion/"):
			return BuildClip (clip);
		}
		return null;
	}

	static void BuildNetControl ()
	{
		GameObject net = new GameObject ("NetControl");
		net.tag = "NetControl";
		net.AddComponent<Msg> ();
		net.AddComponent<PlatformListener> ();
		NetControl netControl = net.AddComponent<NetControl> ();
		ClientBehaviour replies = net.AddComponent<ClientBehaviour> ();
		Bind (replies, 150, 0, netControl, "MSG_ALIVE_REQ");
		Bind (replies, 150, 3, netControl, "XG_SYNC_TIME_ACK");
	}

	static void BuildPreLoad ()
	{
		GameObject panel = UIRoot ();
		Preload preload = new GameObject ("StatePreLoad").AddComponent<Preload> ();
		preload.PanelNotice = BuildNotice (panel).gameObject;
		preload.NoticeText = preload.PanelNotice.GetComponent<NoticeDlg> ().text;
		GameObject loading = Child ("PanelLoading", panel);
		preload.tips = Child<UILabel> ("Tips", loading);
		preload.Picture = Child<UISprite> ("Logo", loading);
		preload._Progress = Child<UISlider> ("Progress", loading);
		preload.LoadL = Letter ("LoadL", loading);
		preload.LoadO = Letter ("LoadO", loading);
		preload.LoadA = Letter ("LoadA", loading);
		preload.LoadD = Letter ("LoadD", loading);
		preload.LoadI = Letter ("LoadI", loading);
		preload.LoadN = Letter ("LoadN", loading);
		preload.LoadG = Letter ("LoadG", loading);
		preload.LoadDian = Letter ("LoadDian", loading);
		preload.Bubble1 = Bubble ("Bubble1", loading);
		preload.Bubble2 = Bubble ("Bubble2", loading);
		preload.Bubble3 = Bubble ("Bubble3", loading);
		preload.Bubble4 = Bubble ("Bubble4", loading);
		preload.BubbleS1 = Bubble ("BubbleS1", loading);
		preload.BubbleS2 = Bubble ("BubbleS2", loading);
		preload.BubbleS3 = Bubble ("BubbleS3", loading);
		preload.BubbleS4 = Bubble ("BubbleS4", loading);
	}

	/// <summary>
	/// The levels with no screen of their own: the UI root with the notice (the one a lost
	/// connection shows) and the prompt, and the level's state object; the hall and NewDancer take
	/// the player's own record.
	/// </summary>
	static void BuildHall (string level)
	{
		GameObject panel = UIRoot ();
		NoticeDlg.instance = BuildNotice (panel);
		GameObject state = Child (level, panel);
		if (level == "StateCommunityHall" || level == "NewDancer") {
			OwnRecord (state);
		}
	}

	/// <summary>The hall's state script, which asks for the player's own record, with its reply bound.</summary>
	static void OwnRecord (GameObject state)
	{
		StateCommunityHall hall = state.AddComponent<StateCommunityHall> ();
		Bind (state.AddComponent<ClientBehaviour> (), 700, Protocol.MG_CHARINFO_REQ + 1, hall, "MSG_CHARINFO_ACK");
	}

	static GameObject Letter (string name, GameObject parent)
	{
		GameObject letter = Child<UISprite> (name, parent).gameObject;
		letter.AddComponent<TweenPosition> ().to = new Vector3 (0, 20, 0);
		letter.AddComponent<TweenPosition> ().from = new Vector3 (0, 20, 0);
		return letter;
	}

	static GameObject Bubble (string name, GameObject parent)
	{
		GameObject bubble = Child<UISprite> (name, parent).gameObject;
		bubble.AddComponent<TweenPosition> ().to = new Vector3 (0, 100, 0);
		bubble.AddComponent<TweenAlpha> ().from = 0f;
		bubble.AddComponent<TweenAlpha> ().to = 0f;
		return bubble;
	}

	/// <summary>
	/// The prompt toast: a Label that rises and goes away after it has been shown.
	/// </summary>
	static GameObject BuildPanelReward ()
	{
		GameObject reward = new GameObject ("PanelReward");
		TweenPosition rise = reward.AddComponent<TweenPosition> ();
		rise.from = new Vector3 (0, 90, -250);
		rise.to = new Vector3 (0, 150, -250);
		rise.duration = 2f;
		rise.onFinished = delegate (UITweener tween) {
			Object.Destroy (tween.gameObject);
		};
		Child<UILabel> ("Label", reward);
		return reward;
	}

	/// <summary>
	/// The level's UI root, "UI Root (2D)/Camera/Anchor - TopLeft/PanelBase", with the prompt
	/// parent and the prompt sound; answers PanelBase.
	/// </summary>
	static GameObject UIRoot ()
	{
		GameObject root = new GameObject ("UI Root (2D)");
		GameObject camera = Child<Camera> ("Camera", root).gameObject;
		GameObject panel = Child ("PanelBase", Child ("Anchor - TopLeft", camera));
		Child ("Prompt", camera).tag = "Prompt";
		Child<AudioSource> ("PromptAudioSource", root).tag = "PromptAudioSource";
		return panel;
	}

	/// <summary>
	/// The background music the level's script finds by its tag.
	/// </summary>
	static void BuildMusic ()
	{
		GameObject music = new GameObject ("BGMusic");
		music.tag = "BGMusic";
		music.AddComponent<AudioSource> ();
	}

	static NoticeDlg BuildNotice (GameObject parent)
	{
		GameObject panel = Child ("PanelNotice", parent);
		panel.SetActive (false);
		NoticeDlg notice = panel.AddComponent<NoticeDlg> ();
		notice.text = Child<UILabel> ("Label", panel);
		notice.ButtonOK = Child ("ButtonOK", panel);
		notice.ButtonCancel = Child ("ButtonCancel", panel);
		return notice;
	}

	static void Bind (ClientBehaviour replies, int major, int minor, EventBehaviour handler, string method)
	{
		ClientBehaviour.EventInfo info = new ClientBehaviour.EventInfo ();
		info.major = major;
		info.minor = minor;
		info.eventBehaviours.Add (handler);
		info.eventHandlerNames.Add (method);
		replies.postEventInfoList.Add (info);
	}

	static GameObject Child (string name, GameObject parent)
	{
		GameObject child = new GameObject (name);
		child.transform.parent = parent.transform;
		return child;
	}

	static T Child<T> (string name, GameObject parent) where T : Component
	{
		return Child (name, parent).AddComponent<T> ();
	}
}
