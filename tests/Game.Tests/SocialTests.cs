using System.IO;
using UnityEngine;
using Xunit;

public class SocialTests
{
	static byte[] Png (int width, int height)
	{
		return new Texture2D (width, height).EncodeToPNG ();
	}

	static SocialInfoManager Social ()
	{
		GameRun.Start ("StateLobby");
		Singleton<Config>.instance.socialUrl = "http://127.0.0.1:" + GameRun.server.httpPort;
		return Singleton<SocialInfoManager>.instance;
	}

	class Profile : MonoBehaviour
	{
		public int failed;

		public void UploadDataFail (int uploadType)
		{
			failed = uploadType;
		}
	}

	[Fact]
	public void FullPhotoTurnsAPortraitPhotoAcrossTheScreenWidth ()
	{
		GameRun.Start ("StateLobby");
		File.WriteAllBytes (Application.persistentDataPath + "/Screenshot.png", Png (720, 1280));
		GameObject screen = new GameObject ("Screen");
		GameObject waiting = new GameObject ("PanelWaiting");
		waiting.transform.parent = screen.transform;
		GameObject view = (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("Data/Prefabs/PanelPhotoFull", typeof(GameObject)));
		view.transform.parent = screen.transform;
		PlayerPhotoFullDlg dlg = view.GetComponentInChildren<PlayerPhotoFullDlg> ();
		dlg.SendMessage ("loadPhoto");
		GameRun.Until (() => dlg.isLoadPhotoFinish, "the photo");
		Assert.Equal (new Vector3 (540, 960, 1), dlg.photo.transform.localScale);
		Assert.Equal (new Vector3 (0, 0, 90), dlg.photo.transform.localEulerAngles);
		Assert.Equal ("Screenshot", dlg.photo.GetComponent<UITexture> ().mainTexture.name);
		Assert.False (waiting.activeSelf);
		Assert.True (dlg.CloseBtn.activeSelf);
	}

	[Fact]
	public void PhotoItemShowsItsPhoto ()
	{
		GameRun.Start ("StateLobby");
		File.WriteAllBytes (Application.persistentDataPath + "/album1.png", Png (256, 256));
		GameObject item = (GameObject)UnityEngine.Object.Instantiate (Resources.Load ("Data/Prefabs/PlayerPhotoItem", typeof(GameObject)));
		PlayerPhotoItem photoItem = item.GetComponent<PlayerPhotoItem> ();
		photoItem.TargetPhotoURL = "album1.png";
		item.SendMessage ("loadPhoto");
		GameRun.Until (() => photoItem.photo.GetComponent<UITexture> ().mainTexture != null, "the photo");
		Assert.Equal ("album1", photoItem.photo.GetComponent<UITexture> ().mainTexture.name);
	}

	[Fact]
	public void IconTextureShowsLocalOrDownloadedPictures ()
	{
		Social ();
		GameRun.server.files ["/HeadIcon/" + PictureModel.DEFINE_FILENAME] = Png (64, 64);
		GameRun.server.files ["/HeadIcon/other.png"] = Png (64, 64);
		PictureModel.singlen ();
		File.WriteAllBytes (PictureModel.selfIconPathNoName + "me.png", Png (64, 64));
		UIExTexture mine = new GameObject ("Mine").AddComponent<UIExTexture> ();
		mine.textureName = "me.png";
		GameRun.Until (() => mine.textureName == "me.png", "the local picture");
		Assert.Equal ("me", mine.mainTexture.name);

		UIExTexture empty = new GameObject ("Empty").AddComponent<UIExTexture> ();
		GameRun.Until (() => {
			empty.textureName = "";
			return empty.textureName == PictureModel.DEFINE_FILENAME;
		}, "the default picture");
		Assert.Equal ("default", empty.mainTexture.name);

		UIExTexture other = new GameObject ("Other").AddComponent<UIExTexture> ();
		other.textureName = "other.png";
		other.textureName = "other.png";
		Assert.Same (Singleton<PictureChatManager>.instance.defaultTexture, other.mainTexture);
		GameRun.Until (() => {
			other.textureName = "other.png";
			return other.textureName == "other.png";
		}, "the downloaded picture");
		Assert.Equal ("other", other.mainTexture.name);
	}

	[Fact]
	public void AlbumPhotosAndVoiceSignGoUpAndComeBack ()
	{
		SocialInfoManager social = Social ();
		UserMgr.getInstance.userId = social.TargetUserID = "u1";
		bool stored = false;
		social.Upload_Request (Png (256, 256), social.GetPhotoCatalogWithOutSlash (), "p1.txt", () => stored = true, false);
		GameRun.Until (() => stored, "the photo upload");
		Assert.Equal (1, social.uploadPhotoCount);
		social.DownloadFile (2, "p1.txt", false);
		GameRun.Until (() => social [2].photoTexture != null, "the photo download");
		Assert.Equal (256, social [2].photoTexture.width);

		social.RecordStart (10);
		Assert.True (Microphone.IsRecording (null));
		Host.Wait (1.5f);
		Assert.Equal (0f, social.loudnessRatio);
		byte[] voice = social.RecordEnd ();
		Assert.Equal (2, social.VoiceSignLength);
		social.Upload_Request (voice, "/SocialDir/u1/Voice", "u1_VoiceSign.txt", null, true);
		GameRun.Until (() => GameRun.server.files.ContainsKey ("/SocialDir/u1/Voice/u1_VoiceSign.txt"), "the voice upload");
		social.InitDownloadVoiceSign ();
		social.DownloadFile (0, "u1_VoiceSign.txt", true);
		GameRun.Until (() => social.GetRecordAudioState (0) != SocialInfoManager.RecordState.Uninitializated, "the voice download");
		Assert.Equal (1.5f, social.GetRecordAudioClip (0).length, 1);
	}

	[Fact]
	public void FailedUploadTellsTheProfile ()
	{
		SocialInfoManager social = Social ();
		Singleton<Config>.instance.socialUrl += "/nowhere";
		Profile profile = new GameObject ("PlayerInfo").AddComponent<Profile> ();
		social.Upload_Request (new byte[] { 1 }, "/SocialDir/u1/Album", "p1.txt", null, false);
		GameRun.Until (() => profile.failed == 2, "the failure");
		social.DownloadFile (0, "u1_VoiceSign.txt", true);
		GameRun.Until (() => social.GetRecordAudioState (0) == SocialInfoManager.RecordState.Error, "the failed voice download");
	}

	[Fact]
	public void DistanceFromThisDevice ()
	{
		GameRun.Start ("StateLobby");
		Assert.True (GPSManager.getInstance.GetDistanceWithMine (39.90f, 116.40f) < 0);
		Assert.False (GPSManager.getInstance.isGetLBS);
		GameRun.Start ("StateLobby");
		Host.location = new LocationInfo { latitude = 31.23f, longitude = 121.47f };
		Assert.Equal (1067, GPSManager.getInstance.GetDistanceWithMine (39.90f, 116.40f), 0);
		Assert.True (GPSManager.getInstance.isGetLBS);
		Assert.True (GPSManager.getInstance.GetDistanceWithMine (0, 0) < 0);
	}
}
