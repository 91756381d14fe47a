/*
 * Checks UI pieces in the Pieces level: the item frame, the task table and its icon, the chat log,
 * the photo viewer, the icon texture, recent contacts and stage lights. The tests type into inputs
 * with GameRun.Type and send a message to the Pieces object. They then read each piece's state
 * back as text from its label under Pieces/Shows. Start and Send each run two frames, so the
 * pieces have updated before a label is read.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The pieces no screen holds, in the example's level "Pieces": the user types into its inputs and
/// sends to Pieces; each piece's label (Pieces/Shows/...) tells what it shows.
/// </summary>
public class UiPiecesTests
{
	static void Start ()
	{
		GameRun.Start ("Pieces");
		// Two frames let the pieces fill their labels before the first read.
		Host.RunFrames (2);
	}

	static void Send (string message, string argument = null)
	{
		if (argument == null) {
			GameObject.Find ("Pieces").SendMessage (message);
		} else {
			GameObject.Find ("Pieces").SendMessage (message, argument);
		}
		Host.RunFrames (2);
	}

	/// <summary>Types into an input, then sends the message that applies it.</summary>
	static void Apply (string input, string text, string message)
	{
		GameRun.Type (input, text);
		Send (message);
	}

	static string Shows (string piece)
	{
		return GameRun.Find<UILabel> ("Pieces/Shows/" + piece).text;
	}

	[Fact]
	public void ItemFrameShowsQualityAndStarsOfPermanentItemsAndTogglesSwitchIt ()
	{
		Start ();
		Assert.Equal ("Quality0, no stars, scale 1", Shows ("Frame"));
		// The date is typed before the code, so ShowItem sees a permanent item.
		GameRun.Type ("ItemDate", "永久");
		Apply ("ItemCode", "10201", "ShowItem");
		// Permanent item 10201 shows quality 1 with one star.
		Assert.Equal ("Quality1, stars 1, scale 1", Shows ("Frame"));
		Apply ("ItemDate", "7天", "ShowItem");
		// A dated item keeps its quality but shows no stars.
		Assert.Equal ("Quality1, no stars, scale 1", Shows ("Frame"));
		GameRun.Type ("ItemDate", "永久");
		// With Owned set to 2, both quality and stars show 2.
		Apply ("Owned", "2", "ShowItem");
		Assert.Equal ("Quality2, stars 2, scale 1", Shows ("Frame"));

		// Toggles activeCollider, inactiveCollider and inactiveSelf in turn. The frame ends up
		// hidden with its collider off, and the badge keeps its collider on.
		foreach (string property in new[] { "activeCollider", "inactiveCollider", "inactiveSelf" }) {
			Send ("Toggle", property);
		}
		Assert.Equal ("Frame hidden, collider off; Badge hidden, collider on", Shows ("Toggles"));
		// A hidden frame reports scale 0. Showing it again brings back scale 1.
		Assert.EndsWith ("scale 0", Shows ("Frame"));
		Send ("Toggle", "activeSelf");
		Assert.Equal ("Frame shown, collider off; Badge hidden, collider on", Shows ("Toggles"));
		Assert.EndsWith ("scale 1", Shows ("Frame"));
	}

	[Fact]
	public void TaskTableLoadsAndTheStateIconFollowsTheFirstState ()
	{
		Start ();
		Assert.Equal ("icon none; tasks 初次登录, 跳一支舞, 结交好友", Shows ("Task"));
		// The row that starts with // is skipped as a comment. The row with id 4 is stored with
		// its name in column 1.
		GameRun.Find<TaskText> ("Pieces/Task").importCSVStreamReader ("id,name,description,reward\n//日常,,,\n4,每日签到,签到一次,50\n");
		Assert.Equal ("每日签到", TaskMgr.getInstance._discreteInfo [4] [1]); // the comment row is skipped
		// The state goes to finished and then back to unfinished. The icon stays HasFinish, the
		// icon for the first state shown.
		Apply ("TaskState", "已完成", "ShowTask");
		Apply ("TaskState", "未完成", "ShowTask");
		Assert.StartsWith ("icon HasFinish;", Shows ("Task"));
	}

	[Fact]
	public void ChatLogStacksScrollsRemindsAndDropsTheOldest ()
	{
		Start ();
		Apply ("ChatText", "小明:你好", "Say");
		Apply ("ChatText", "小红:嗨", "Say");
		// Each entry reads as text, x, top..bottom and bubble width. The second entry starts 26
		// below the first, and each line is 16 high.
		Assert.Equal ("小明:你好 (0, 0..-16, bubble 32); 小红:嗨 (0, -26..-42, bubble 16); ", Shows ("Chat"));
		for (int i = 3; i <= 5; i++) {
			Apply ("ChatText", "小明:第" + i + "句", "Say");
		}
		GameObject log = GameObject.Find ("Pieces/ChatLog");
		// The log scrolls through a SpringPanel, so the label is read only after the spring stops.
		Host.RunUntil (() => !log.GetComponent<SpringPanel> ().enabled);
		Assert.EndsWith ("小明:第5句 (0, -84..-100, bubble 40); ", Shows ("Chat"));

		log.transform.localPosition = Vector3.zero; // the user drags the log back to its top
		log.GetComponent<UIPanel> ().clipRange = new Vector4 (0, 0, 400, 100);
		Apply ("ChatText", "小红:第6句", "Say");
		// With the log scrolled away from its end, a new message shows a reminder instead of
		// scrolling.
		Assert.EndsWith ("new messages below", Shows ("Chat"));
		// Clicking the reminder scrolls the log to the newest message.
		GameObject.Find ("Pieces/Reminder").SendMessage ("OnClick");
		Host.RunUntil (() => !log.GetComponent<SpringPanel> ().enabled);
		Host.Frame ();
		Assert.EndsWith ("小红:第6句 (0, -84..-100, bubble 40); ", Shows ("Chat"));

		Apply ("ChatText", "小明:第7句", "Say");
		// The seventh message drops the three oldest entries, m1 to m3, which leaves the fourth
		// message first.
		Assert.Equal ("dropped m1; dropped m2; dropped m3; ", Shows ("Touched"));
		Assert.StartsWith ("小明:第4句", Shows ("Chat"));
	}

	[Fact]
	public void TouchingTheChatLogSendsNicknameMessageAndLink ()
	{
		Start ();
		// The link markup is shown as its text, and the image becomes a [smile] tag.
		Apply ("ChatText", "小明:去<a href=room:12>房间</a><img src=smile>", "Say");
		Assert.Equal ("小明:去房间[smile] (0, 0..-16, bubble 64); ", Shows ("Chat"));
		// Touching the nickname, the bubble id and the link target reports an icon touch, a bubble
		// touch and a link touch.
		foreach (string touched in new[] { "小明", "m1", "room:12" }) {
			Send ("Touch", touched);
		}
		Assert.Equal ("icon 小明; bubble m1; link room:12; ", Shows ("Touched"));

		// Edit leaves a single entry, and that entry's bubble is then touched as m2.
		Apply ("ChatText", "小明:好的", "Edit");
		Send ("Touch", "m2");
		Assert.Equal ("小明:好的 (0, 0..-16, bubble 32); ", Shows ("Chat"));
		Assert.EndsWith ("bubble m2; ", Shows ("Touched"));
		// A line with no colon is shown with an empty nickname in front of the colon.
		Apply ("ChatText", "系统维护", "Say");
		Assert.EndsWith (":系统维护 (0, -26..-42, bubble 64); ", Shows ("Chat"));
	}

	[Fact]
	public void APortraitScreenshotLiesAcrossTheScreenWidthAndTheAlbumShowsItsPhoto ()
	{
		Start ();
		// The album photo is read from the persistent data path.
		File.WriteAllBytes (Application.persistentDataPath + "/album1.png", new Texture2D (256, 256).EncodeToPNG ());
		Apply ("AlbumPhoto", "album1.png", "ShowAlbumPhoto");
		Apply ("PhotoSize", "720x1280", "ViewPhoto");
		GameRun.Until (() => Shows ("Photo").StartsWith ("full Screenshot"), "the photo");
		// The 720x1280 portrait photo is shown at 540x960, turned 90 degrees, with a close button.
		Assert.Equal ("full Screenshot 540x960 turned 90 with close button; album album1", Shows ("Photo"));
		// The waiting panel is gone once the photo shows.
		Assert.Null (GameObject.Find ("Pieces/PanelWaiting"));
	}

	[Fact]
	public void IconTextureShowsDownloadedThenLocalPictures ()
	{
		Start ();
		Singleton<Config>.instance.socialUrl = "http://127.0.0.1:" + GameRun.server.httpPort;
		byte[] png = new Texture2D (64, 64).EncodeToPNG ();
		// The server holds both the default file name and other.png under /HeadIcon.
		GameRun.server.files ["/HeadIcon/" + PictureModel.DEFINE_FILENAME] = GameRun.server.files ["/HeadIcon/other.png"] = png;
		// An empty name is expected to show default.png.
		foreach (string name in new[] { "", "other.png" }) {
			Apply ("IconName", name, "ShowIcon");
			Assert.StartsWith ("downloading", Shows ("Icon"));
			// ShowIcon is sent again on each poll until the label shows the downloaded name.
			GameRun.Until (() => {
				Send ("ShowIcon");
				return Shows ("Icon") == (name == "" ? "default.png, default" : "other.png, other");
			}, "the downloaded picture " + name);
		}
		// Pictures under selfIconPathNoName show at once, with no download step.
		File.WriteAllBytes (PictureModel.selfIconPathNoName + "me.png", png);
		Apply ("IconName", "me.png", "ShowIcon");
		Assert.Equal ("me.png, me", Shows ("Icon"));
		File.WriteAllBytes (PictureModel.selfIconPathNoName + "you.png", png);
		GameObject icon = GameObject.Find ("Pieces/Icon");
		GameRun.Type ("IconName", "you.png");
		GameObject.Find ("Pieces").SendMessage ("ShowIcon");
		icon.SetActive (false); // closed while the picture loads, then shown again
		icon.SetActive (true);
		// ShowIcon is sent once more after the icon is reopened, and the label must show you.png.
		Send ("ShowIcon");
		Assert.Equal ("you.png, you", Shows ("Icon"));
	}

	[Fact]
	public void RecentContactsAreCreatedThenUpdated ()
	{
		Start ();
		Apply ("Contact", "3 小舞 photo3.png", "AddContact");
		Assert.Equal ("3 小舞, icon qinglv, photo photo3.png", Shows ("Recent"));
		// Adding contact 3 again replaces its name, and its photo becomes none when none is given.
		Apply ("Contact", "3 小舞2", "AddContact");
		Assert.Equal ("3 小舞2, icon qinglv, photo none", Shows ("Recent"));
	}

	[Fact]
	public void StageLightsSwingWithinBoundsAndFadeAlongTheCurve ()
	{
		Start ();
		Host.Wait (30f);
		string[] stage = Shows ("Stage").Split (", ");
		// The angles are parsed from the second comma-separated part of the stage label.
		int[] angles = stage [1].Substring ("lights at ".Length).Split (' ').Select (int.Parse).ToArray ();
		Assert.Equal (new[] { "fov 65", "tint 1 0.5 0 0.8" }, new[] { stage [0], stage [2] });
		// The first light must stay within -30 to 30 and the second within 10 to 70.
		Assert.InRange (angles [0], -30, 30);
		Assert.InRange (angles [1], 10, 70);
		// After 30 seconds the pair must have moved away from 0 and 40.
		Assert.NotEqual (new[] { 0, 40 }, angles);
	}
}
