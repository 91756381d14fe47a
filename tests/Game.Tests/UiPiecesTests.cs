using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class UiPiecesTests
{
	/// <summary>Where a chat log's touches and drops are sent.</summary>
	class Inbox : MonoBehaviour
	{
		public List<string> got = new List<string> ();

		void OnIcon (string s) { got.Add ("icon " + s); }
		void OnBubble (string s) { got.Add ("bubble " + s); }
		void OnLink (string s) { got.Add ("link " + s); }
		void OnDropped (string s) { got.Add ("dropped " + s); }
	}

	static T Child<T> (string name, GameObject parent) where T : Component
	{
		GameObject go = new GameObject (name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T> ();
	}

	static string Lang (LanguageKey key)
	{
		return UserMgr.getInstance.languageReader [key];
	}

	static void Begin ()
	{
		GameRun.Start ("StateLobby");
		UserMgr.getInstance.ReadLanguages (SingletonBehaviour<AssetUpdate>.instance);
	}

	[Fact]
	public void ItemFrameShowsQualityAndStarsOfPermanentItems ()
	{
		Begin ();
		GameObject frame = new GameObject ("PropsBorder");
		PropsBorder border = frame.AddComponent<PropsBorder> ();
		border.SpriteQuality = Child<UISlicedSprite> ("Quality", frame);
		UILabel date = Child<UILabel> ("Date", frame);
		date.text = Lang (LanguageKey.PANEL_VIP_NEW_INFO_TIP1);
		border.PropsBorderGameObject = new[] { date.gameObject };
		UILabel star = Child<UILabel> ("Star", frame);
		TweenRoll roll = star.gameObject.AddComponent<TweenRoll> ();
		border.GameObjectStar = star.transform;
		border.GameObjectStarBack = Child<UISprite> ("StarBack", frame).transform;
		border.resourceLoad = frame.AddComponent<ResourceLoad> ();
		Host.Frame ();
		Assert.Equal ("Quality0", border.SpriteQuality.spriteName);
		Assert.False (star.gameObject.activeSelf);

		border.resourceLoad.resourceName = "10201";
		Host.RunFrames (2);
		Assert.Equal ("Quality1", border.SpriteQuality.spriteName);
		Assert.True (star.gameObject.activeSelf && border.GameObjectStarBack.gameObject.activeSelf);
		Assert.Equal ("1", star.text);
		date.text = "7天";
		Host.Frame ();
		Assert.False (star.gameObject.activeSelf);

		border.isDefault = false;
		BackpackManager.instance.items [10201] = new BackpackManager.BackpackInformation { quality = 2, date = Lang (LanguageKey.PANEL_VIP_NEW_INFO_TIP1) };
		Host.RunFrames (2);
		Assert.Equal ("Quality2", border.SpriteQuality.spriteName);
		Assert.Equal (2, roll.to);
		Assert.Equal ("2", star.text);

		frame.SetActive (false);
		Assert.Equal (Vector3.zero, frame.transform.localScale);
		frame.SetActive (true);
		Assert.Equal (Vector3.one, frame.transform.localScale);
	}

	[Fact]
	public void TaskTableLoadsAndTheStateIconFollowsTheLabel ()
	{
		Begin ();
		new GameObject ("TaskText").AddComponent<TaskText> ();
		GameObject row = new GameObject ("Task");
		TaskShowPic pic = row.AddComponent<TaskShowPic> ();
		pic.labelState = Child<UILabel> ("State", row);
		GameObject[] icons = { pic.notGet = new GameObject ("NotGet"), pic.hasGet = new GameObject ("HasGet"), pic.hasFinish = new GameObject ("HasFinish"), pic.notFinish = new GameObject ("NotFinish") };
		Host.Frame ();
		Assert.Equal (new[] { 1, 2, 3 }, TaskMgr.getInstance._discreteInfo.Keys);
		Assert.Equal ("跳一支舞", TaskMgr.getInstance._discreteInfo [2] [1]);
		Assert.DoesNotContain (icons, icon => icon.activeSelf);

		pic.labelState.text = Lang (LanguageKey.STATE_STATIS_TASK_GET_LIST_ACK_TIP3);
		Host.Frame ();
		Assert.Equal (new[] { false, false, true, false }, icons.Select (icon => icon.activeSelf));
	}

	[Fact]
	public void ActiveTogglesSwitchTheObjectAndItsCollider ()
	{
		Begin ();
		GameObject go = new GameObject ("Toggle");
		BoxCollider box = go.AddComponent<BoxCollider> ();
		ActiveControl control = go.AddComponent<ActiveControl> ();
		control.inactiveCollider = true;
		Assert.False (box.enabled);
		control.activeCollider = true;
		Assert.True (box.enabled);
		control.inactiveSelf = true;
		Assert.False (go.activeSelf);
		control.activeInHierarchy = true;
		Assert.True (go.activeSelf);

		ActiveControlOnce once = go.AddComponent<ActiveControlOnce> ();
		once.inactiveSelf = true;
		once.activeSelf = true;
		Assert.False (go.activeSelf);
		once.activeCollider = true;
		once.inactiveCollider = true;
		Assert.True (box.enabled);
	}

	/// <summary>A chat log 400 x 100 with bubbles, touches and drops going to an inbox.</summary>
	static HtmlContainer ChatLog (out Inbox inbox)
	{
		Begin ();
		GameObject go = new GameObject ("ChatLog");
		go.AddComponent<UIPanel> ().clipRange = new Vector4 (0, 0, 400, 100);
		HtmlContainer chat = go.AddComponent<HtmlContainer> ();
		chat.iconAtlasName = chat.progressAtlasName = "";
		chat.padding = 10;
		chat.maximumHeight = 1f;
		chat.board = new GameObject ("Atlas").AddComponent<UIAtlas> ();
		chat.board.spriteList.Add (new UIAtlas.Sprite { name = "bubble", outer = new Rect (0, 0, 8, 8) });
		chat.boardName = "bubble";
		chat.reminder = new GameObject ("Reminder");
		chat.reminder.SetActive (false);
		inbox = new GameObject ("ChatPanel").AddComponent<Inbox> ();
		chat.iconTarget = chat.elementTarget = chat.linkTarget = chat.destroyTarget = inbox.gameObject;
		chat.iconFunctionName = "OnIcon";
		chat.elementFunctionName = "OnBubble";
		chat.linkFunctionName = "OnLink";
		chat.destroyFunctionName = "OnDropped";
		return chat;
	}

	static Bounds Bounds (GameObject entry)
	{
		return NGUIMath.CalculateRelativeWidgetBounds (entry.transform.parent, entry.transform, false, false);
	}

	static string Texts (Transform part)
	{
		return string.Concat (part.GetComponentsInChildren<UILabel> ().Select (label => label.text));
	}

	[Fact]
	public void ChatLogStacksScrollsRemindsAndDropsTheOldest ()
	{
		Inbox inbox;
		HtmlContainer chat = ChatLog (out inbox);
		UIPanel panel = chat.GetComponent<UIPanel> ();
		GameObject first = chat.AddElement (0, 0, 0, "小明:你好", "m1");
		Assert.Equal ("小明", Texts (first.transform.Find ("role")));
		Assert.Equal ("你好", Texts (first.transform.Find ("element")));
		Assert.Equal (new[] { -200f, 50f }, new[] { Bounds (first).min.x, Bounds (first).max.y });
		GameObject second = chat.AddElement (0, 0, 0, "小红:嗨", "m2");
		Assert.Equal (Bounds (first).min.y - 10, Bounds (second).max.y);

		for (int i = 3; i <= 5; i++) {
			chat.AddElement (0, 0, 0, "小明:第" + i + "句", "m" + i);
		}
		Host.RunUntil (() => !chat.GetComponent<SpringPanel> ().enabled);
		Bounds content = NGUIMath.CalculateRelativeWidgetBounds (chat.transform);
		Assert.Equal (panel.clipRange.y - 50, content.min.y, 2);

		chat.transform.localPosition = Vector3.zero;
		panel.clipRange = new Vector4 (0, 0, 400, 100);
		chat.AddElement (0, 0, 0, "小红:第6句", "m6");
		Assert.True (chat.reminder.activeSelf);
		chat.AlignBottom (true);
		Host.Frame ();
		Assert.False (chat.reminder.activeSelf);

		chat.AddElement (0, 0, 0, "小明:第7句", "m7");
		Assert.Equal (new[] { "dropped m1", "dropped m2", "dropped m3" }, inbox.got);
		Host.Frame ();
		Assert.True (first == null && second == null);
	}

	[Fact]
	public void TouchingTheChatLogSendsNicknameMessageAndLink ()
	{
		Inbox inbox;
		HtmlContainer chat = ChatLog (out inbox);
		GameObject entry = chat.AddElement (0, 0, 0, "小明:去<a href=room:12>房间</a>", "m1");
		Transform element = entry.transform.Find ("element");
		Assert.Equal ("去房间", Texts (element));
		entry.transform.Find ("role").SendMessage ("OnClick");
		UISlicedSprite board = element.GetComponentInChildren<UISlicedSprite> ();
		board.SendMessage ("OnClick");
		NGUILinkText link = element.GetComponentsInChildren<NGUILinkText> ().First (l => l.linkText == "room:12");
		link.SendMessage ("OnClick");
		Assert.Equal (new[] { "icon 小明", "bubble m1", "link room:12" }, inbox.got);
		link.SendMessage ("OnHover", true);
		Assert.Equal (0.5f, link.GetComponent<UILabel> ().color.r, 2);

		chat.ChangeElement (entry, "小明:好的", "m2");
		Assert.Equal ("好的", Texts (element));
		Assert.Equal (Bounds (element.GetComponentInChildren<NGUIHTML> ().gameObject).size.x, Bounds (board.gameObject).size.x);
		board.SendMessage ("OnClick");
		Assert.Equal ("bubble m2", inbox.got.Last ());

		GameObject notice = chat.AddElement (0, 0, 0, "系统维护");
		Assert.Equal ("系统维护", Texts (notice.transform.Find ("element")));
	}
}
