/*
 * Checks the social manager against the harness's local HTTP server. Album photos and a recorded
 * voice sign are uploaded and then downloaded again. A failed upload is reported to an object
 * named PlayerInfo. The GPS distance is only given once a location is known. Social() starts the
 * lobby and points the social URL at the server's port, so it runs before any upload or download.
 */
using UnityEngine;
using Xunit;

public class SocialTests
{
	/// <summary>
	/// Encodes a blank texture of the given size, so that a downloaded photo can be recognised by
	/// its width.
	/// </summary>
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

	/// <summary>
	/// Gets UploadDataFail as a message through the object named PlayerInfo and keeps the upload
	/// type it was given.
	/// </summary>
	class Profile : MonoBehaviour
	{
		public int failed;

		public void UploadDataFail (int uploadType)
		{
			failed = uploadType;
		}
	}

	[Fact]
	public void AlbumPhotosAndVoiceSignGoUpAndComeBack ()
	{
		SocialInfoManager social = Social ();
		// The own user id and the target user id are both u1 before the photo catalog path is
		// built.
		UserMgr.getInstance.userId = social.TargetUserID = "u1";
		bool stored = false;
		social.Upload_Request (Png (256, 256), social.GetPhotoCatalogWithOutSlash (), "p1.txt", () => stored = true, false);
		GameRun.Until (() => stored, "the photo upload");
		Assert.Equal (1, social.uploadPhotoCount);
		// Slot 2 receives the downloaded photo, which is then read back through the indexer.
		social.DownloadFile (2, "p1.txt", false);
		GameRun.Until (() => social [2].photoTexture != null, "the photo download");
		Assert.Equal (256, social [2].photoTexture.width);

		social.RecordStart (10);
		Assert.True (Microphone.IsRecording (null));
		Host.Wait (1.5f);
		Assert.Equal (0f, social.loudnessRatio);
		byte[] voice = social.RecordEnd ();
		// About 1.5 seconds of recording counts as a voice sign length of 2.
		Assert.Equal (2, social.VoiceSignLength);
		social.Upload_Request (voice, "/SocialDir/u1/Voice", "u1_VoiceSign.txt", null, true);
		GameRun.Until (() => GameRun.server.files.ContainsKey ("/SocialDir/u1/Voice/u1_VoiceSign.txt"), "the voice upload");
		social.InitDownloadVoiceSign ();
		social.DownloadFile (0, "u1_VoiceSign.txt", true);
		// The state leaves Uninitializated once the download ends. The clip must then last 1.5
		// seconds, to one decimal place.
		GameRun.Until (() => social.GetRecordAudioState (0) != SocialInfoManager.RecordState.Uninitializated, "the voice download");
		Assert.Equal (1.5f, social.GetRecordAudioClip (0).length, 1);
	}

	[Fact]
	public void FailedUploadTellsTheProfile ()
	{
		SocialInfoManager social = Social ();
		// The extra path makes the upload fail. This is not a voice upload, so the failure reaches
		// PlayerInfo with upload type 2.
		Singleton<Config>.instance.socialUrl += "/nowhere";
		Profile profile = new GameObject ("PlayerInfo").AddComponent<Profile> ();
		social.Upload_Request (new byte[] { 1 }, "/SocialDir/u1/Album", "p1.txt", null, false);
		GameRun.Until (() => profile.failed == 2, "the failure");
		social.DownloadFile (0, "u1_VoiceSign.txt", true);
		// A failed voice download leaves slot 0 in the Error state.
		GameRun.Until (() => social.GetRecordAudioState (0) == SocialInfoManager.RecordState.Error, "the failed voice download");
	}

	[Fact]
	public void DistanceFromThisDevice ()
	{
		GameRun.Start ("StateLobby");
		// With no location known, the distance is negative and isGetLBS stays false.
		Assert.True (GPSManager.getInstance.GetDistanceWithMine (39.90f, 116.40f) < 0);
		Assert.False (GPSManager.getInstance.isGetLBS);
		GameRun.Start ("StateLobby");
		Host.location = new LocationInfo { latitude = 31.23f, longitude = 121.47f };
		// Once a location is set, the distance is 1067, rounded to whole units.
		Assert.Equal (1067, GPSManager.getInstance.GetDistanceWithMine (39.90f, 116.40f), 0);
		Assert.True (GPSManager.getInstance.isGetLBS);
		// A target at 0,0 still gives a negative distance, even with a location known.
		Assert.True (GPSManager.getInstance.GetDistanceWithMine (0, 0) < 0);
	}
}
