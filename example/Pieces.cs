// The example's own level "Pieces": the first-commit pieces that no screen of the game holds (item
// frame, task table and icons, toggles, chat log, stage lights, photo viewer, icon texture, recent
// contacts), each on an object, with the inputs a user types into, the messages he sends to
// "Pieces" and a label under Pieces/Shows for each piece that tells what it shows (see README.md).
using System.IO;
using System.Linq;
using UnityEngine;

public static class Pieces
{
	/// <summary>
	/// The host's level hook: the game's start builds every level (and for the first one the
	/// NetControl object and the HTML engine); "Pieces" then gets the pieces.
	/// </summary>
	public static void Build (string level)
	{
		Scenes.Build (level);
		if (level != "Pieces") {
			return;
		}
		UserMgr.getInstance.ReadLanguages (SingletonBehaviour<AssetUpdate>.instance);
		GameObject root = new GameObject ("Pieces");
		Controls controls = root.AddComponent<Controls> ();
		foreach (string input in new[] { "ItemCode", "ItemDate", "Owned", "TaskState", "ChatText", "PhotoSize", "AlbumPhoto", "IconName", "Contact" }) {
			Child (input, root).AddComponent<UIInput> ();
		}
		GameObject shows = Child ("Shows", root);
		foreach (string piece in new[] { "Frame", "Toggles", "Task", "Chat", "Touched", "Stage", "Photo", "Icon", "Recent" }) {
			Child (piece, shows).AddComponent<UILabel> ();
		}
		controls.frame = Frame (root);
		controls.toggle = controls.frame.gameObject.AddComponent<ActiveControl> ();
		controls.toggleOnce = Child ("Badge", root).AddComponent<ActiveControlOnce> ();
		controls.toggleOnce.gameObject.AddComponent<BoxCollider> ();
		controls.task = Task (root);
		controls.chat = ChatLog (root);
		controls.stage = Stage (root);
		Child ("PanelWaiting", root).SetActive (false);
		GameObject full = (GameObject)Object.Instantiate (Resources.Load ("Data/Prefabs/PanelPhotoFull", typeof(GameObject)));
		full.transform.parent = root.transform;
		full.SetActive (false);
		controls.photo = full.GetComponentInChildren<PlayerPhotoFullDlg> ();
		GameObject album = (GameObject)Object.Instantiate (Resources.Load ("Data/Prefabs/PlayerPhotoItem", typeof(GameObject)));
		album.transform.parent = root.transform;
		controls.album = album.GetComponent<PlayerPhotoItem> ();
		controls.icon = Child ("Icon", root).AddComponent<UIExTexture> ();
	}

	/// <summary>The item frame: its quality sprite, its date label, its star with the roll and the star's back.</summary>
	static PropsBorder Frame (GameObject root)
	{
		GameObject go = Child ("Frame", root);
		go.AddComponent<BoxCollider> ();
		PropsBorder frame = go.AddComponent<PropsBorder> ();
		frame.resourceLoad = go.AddComponent<ResourceLoad> ();
		frame.SpriteQuality = Child ("Quality", go).AddComponent<UISlicedSprite> ();
		frame.PropsBorderGameObject = new[] { Child ("Date", go).AddComponent<UILabel> ().gameObject };
		frame.GameObjectStar = Child ("Star", go).AddComponent<UILabel> ().transform;
		frame.GameObjectStar.gameObject.AddComponent<TweenRoll> ();
		frame.GameObjectStarBack = Child ("StarBack", go).AddComponent<UISprite> ().transform;
		return frame;
	}

	/// <summary>The task table (TaskText loads it) and a task row whose state label picks its icon.</summary>
	static TaskShowPic Task (GameObject root)
	{
		GameObject go = Child ("Task", root);
		go.AddComponent<TaskText> ();
		TaskShowPic row = go.AddComponent<TaskShowPic> ();
		row.labelState = Child ("State", go).AddComponent<UILabel> ();
		row.notGet = Child ("NotGet", go);
		row.hasGet = Child ("HasGet", go);
		row.hasFinish = Child ("HasFinish", go);
		row.notFinish = Child ("NotFinish", go);
		return row;
	}

	/// <summary>
	/// The chat log, 400 x 100, entries 10 apart and at most its height: bubbles from its own atlas,
	/// a reminder of new messages below that scrolls to the bottom when clicked, touches and drops
	/// told to Pieces.
	/// </summary>
	static HtmlContainer ChatLog (GameObject root)
	{
		GameObject go = Child ("ChatLog", root);
		go.AddComponent<UIPanel> ().clipRange = new Vector4 (0, 0, 400, 100);
		HtmlContainer chat = go.AddComponent<HtmlContainer> ();
		chat.iconAtlasName = chat.progressAtlasName = "";
		chat.padding = 10;
		chat.maximumHeight = 1f;
		chat.board = Child ("Atlas", root).AddComponent<UIAtlas> ();
		chat.board.spriteList.Add (new UIAtlas.Sprite { name = "bubble", outer = new Rect (0, 0, 8, 8) });
		chat.boardName = "bubble";
		UIButtonMessage reminder = Child ("Reminder", root).AddComponent<UIButtonMessage> ();
		reminder.target = go;
		reminder.functionName = "AlignBottom";
		chat.reminder = reminder.gameObject;
		chat.iconTarget = chat.elementTarget = chat.linkTarget = chat.destroyTarget = root;
		chat.iconFunctionName = "OnIcon";
		chat.elementFunctionName = "OnBubble";
		chat.linkFunctionName = "OnLink";
		chat.destroyFunctionName = "OnDropped";
		return chat;
	}

	/// <summary>The stage: two lights (at 0 and 40 degrees) with the beam material, and the main camera it sets.</summary>
	static Rotlight Stage (GameObject root)
	{
		Child ("Main Camera", root).AddComponent<Camera> ().tag = "MainCamera";
		Rotlight stage = Child ("Stage", root).AddComponent<Rotlight> ();
		stage.animMat = new Material (Shader.Find ("Particles/Additive"));
		stage.animMat.name = "beam";
		stage.animMat.SetColor ("_TintColor", new Color (1, 0.5f, 0, 1));
		stage.animCur = new AnimationCurve (new Keyframe (0, 0), new Keyframe (1, 0.8f));
		stage.lights = new Transform[2];
		for (int i = 0; i < 2; i++) {
			Renderer light = Child ("Light" + i, stage.gameObject).AddComponent<Renderer> ();
			light.transform.localEulerAngles = new Vector3 (40 * i, 0, 0);
			light.sharedMaterials = new[] { stage.animMat };
			stage.lights [i] = light.transform;
		}
		return stage;
	}

	static GameObject Child (string name, GameObject parent)
	{
		GameObject child = new GameObject (name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>What the messages sent to Pieces do with the typed texts, and the labels that tell what each piece shows.</summary>
	class Controls : MonoBehaviour
	{
		public PropsBorder frame;
		public ActiveControl toggle;
		public ActiveControlOnce toggleOnce;
		public TaskShowPic task;
		public HtmlContainer chat;
		public Rotlight stage;
		public PlayerPhotoFullDlg photo;
		public PlayerPhotoItem album;
		public UIExTexture icon;
		GameObject last;
		int said;
		int contact;
		string touched = "";

		static string Text (string input)
		{
			return GameObject.Find ("Pieces/" + input).GetComponent<UIInput> ().text;
		}

		/// <summary>The frame shows the typed item with the typed date; a typed quality (Owned) makes it the player's own copy.</summary>
		void ShowItem ()
		{
			int code = int.Parse (Text ("ItemCode"));
			frame.resourceLoad.resourceName = Text ("ItemCode");
			frame.PropsBorderGameObject [0].GetComponent<UILabel> ().text = Text ("ItemDate");
			frame.isDefault = Text ("Owned") == "";
			if (!frame.isDefault) {
				BackpackManager.instance.items [code] = new BackpackManager.BackpackInformation { quality = int.Parse (Text ("Owned")), date = Text ("ItemDate") };
			}
		}

		/// <summary>Sets a property (activeSelf, inactiveCollider...) of the frame's toggle and the badge's one-time toggle.</summary>
		void Toggle (string property)
		{
			foreach (MonoBehaviour control in new MonoBehaviour[] { toggle, toggleOnce }) {
				control.GetType ().GetProperty (property).SetValue (control, true);
			}
		}

		void ShowTask ()
		{
			task.labelState.text = Text ("TaskState");
		}

		/// <summary>Adds the typed message ("nickname:text", html) to the chat log as message m1, m2...</summary>
		void Say ()
		{
			last = chat.AddElement (0, 0, 0, Text ("ChatText"), "m" + ++said);
		}

		/// <summary>Changes the last message to the typed one, under the next message id.</summary>
		void Edit ()
		{
			chat.ChangeElement (last, Text ("ChatText"), "m" + ++said);
		}

		/// <summary>Clicks what in the chat log carries the text (a nickname, a message id, a link), as NGUI's camera does.</summary>
		void Touch (string linkText)
		{
			foreach (NGUILinkText link in chat.GetComponentsInChildren<NGUILinkText> ()) {
				if (link.linkText == linkText) {
					link.SendMessage ("OnClick");
				}
			}
		}

		void OnIcon (string nickname) { touched += "icon " + nickname + "; "; }
		void OnBubble (string message) { touched += "bubble " + message + "; "; }
		void OnLink (string link) { touched += "link " + link + "; "; }
		void OnDropped (string message) { touched += "dropped " + message + "; "; }

		/// <summary>Takes a (blank) screenshot of the typed size, e.g. 720x1280, and shows it full-screen.</summary>
		void ViewPhoto ()
		{
			string[] size = Text ("PhotoSize").Split ('x');
			File.WriteAllBytes (Application.persistentDataPath + "/Screenshot.png", new Texture2D (int.Parse (size [0]), int.Parse (size [1])).EncodeToPNG ());
			transform.Find ("PanelWaiting").gameObject.SetActive (true);
			photo.transform.parent.gameObject.SetActive (true);
			photo.SendMessage ("loadPhoto");
		}

		/// <summary>The album item shows the typed file of the persistent folder (e.g. Screenshot.png).</summary>
		void ShowAlbumPhoto ()
		{
			album.TargetPhotoURL = Text ("AlbumPhoto");
			album.SendMessage ("loadPhoto");
		}

		void ShowIcon ()
		{
			icon.textureName = Text ("IconName");
		}

		/// <summary>Puts the typed contact ("index name [photo]") in the recent contacts.</summary>
		void AddContact ()
		{
			string[] words = Text ("Contact").Split (' ');
			contact = int.Parse (words [0]);
			RecentPanelData.instance.UpdateRecentData (contact, words [1], words.Length > 2 ? words [2] : null);
		}

		void LateUpdate ()
		{
			Transform star = frame.GameObjectStar;
			Show ("Frame", frame.SpriteQuality.spriteName + ", " + (star.gameObject.activeSelf ? "stars " + star.GetComponent<UILabel> ().text : "no stars") + ", scale " + frame.transform.localScale.x);
			Show ("Toggles", string.Join ("; ", new MonoBehaviour[] { toggle, toggleOnce }.Select (t => t.name + (t.gameObject.activeSelf ? " shown" : " hidden") + ", collider " + (t.collider.enabled ? "on" : "off"))));
			GameObject[] icons = { task.notGet, task.hasGet, task.hasFinish, task.notFinish };
			Show ("Task", "icon " + string.Join (" ", icons.Where (i => i.activeSelf).Select (i => i.name).DefaultIfEmpty ("none")) + "; tasks " + string.Join (", ", TaskMgr.getInstance._discreteInfo.Values.Select (row => row [1])));
			Show ("Chat", Chat ());
			Show ("Touched", touched);
			Color tint = stage.lights [0].renderer.materials [0].GetColor ("_TintColor");
			Show ("Stage", "fov " + Camera.mainCamera.fieldOfView + ", lights at " + string.Join (" ", stage.lights.Select (l => Mathf.RoundToInt ((l.localEulerAngles.x + 180) % 360 - 180))) + ", tint " + tint.r + " " + tint.g + " " + tint.b + " " + tint.a);
			Transform shot = photo.photo.transform;
			Show ("Photo", "full " + Name (photo.photo.GetComponent<UITexture> ().mainTexture) + " " + shot.localScale.x + "x" + shot.localScale.y + " turned " + shot.localEulerAngles.z + (photo.CloseBtn.activeSelf ? " with close button" : "") + "; album " + Name (album.photo.GetComponent<UITexture> ().mainTexture));
			Show ("Icon", icon.textureName + ", " + Name (icon.mainTexture));
			RecentPanelData.RecentData recent = RecentPanelData.instance [contact];
			Show ("Recent", recent == null ? "" : recent.index + " " + recent.nameContent + ", icon " + recent.iconName + ", photo " + (recent.photoName ?? "none"));
		}

		/// <summary>
		/// The chat log's entries as they lie in its view: nickname, text (emoticons as [name]), left
		/// edge, top and bottom from the view's top left, and the bubble's width; then the reminder.
		/// </summary>
		string Chat ()
		{
			string log = "";
			Vector4 clip = chat.GetComponent<UIPanel> ().clipRange;
			float left = clip.x - clip.z / 2, top = clip.y + clip.w / 2;
			foreach (Transform entry in chat.transform) {
				if (entry.gameObject.activeSelf) {
					Bounds b = NGUIMath.CalculateRelativeWidgetBounds (chat.transform, entry, false, false);
					log += Texts (entry.Find ("role")) + ":" + Texts (entry.Find ("element")) + " (" + Mathf.RoundToInt (b.min.x - left) + ", " + Mathf.RoundToInt (b.max.y - top) + ".." + Mathf.RoundToInt (b.min.y - top) + ", bubble " + entry.GetComponentInChildren<UISlicedSprite> ().transform.localScale.x + "); ";
				}
			}
			return log + (chat.reminder.activeSelf ? "new messages below" : "");
		}

		/// <summary>A chat part's text: its labels, and its pictures (emoticons) as [name]; the bubble is left out.</summary>
		static string Texts (Transform part)
		{
			string text = "";
			foreach (UIWidget widget in part.GetComponentsInChildren<UIWidget> ()) {
				text += widget is UILabel ? ((UILabel)widget).text : widget is UISlicedSprite ? "" : "[" + ((UISprite)widget).spriteName + "]";
			}
			return text;
		}

		static string Name (Texture texture)
		{
			return texture == null ? "none" : texture.name;
		}

		static void Show (string piece, string text)
		{
			GameObject.Find ("Pieces/Shows/" + piece).GetComponent<UILabel> ().text = text;
		}
	}
}
