using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The social card's data: the album of the player shown (slots with their photo names and
/// textures), the voice sign recorded with the microphone, and their transfer to and from the
/// file server (files under /SocialDir/&lt;user id&gt;/Album and /Voice).
/// </summary>
public class SocialInfoManager
{
	public enum RecordState
	{
		Uninitializated,
		Ready,
		Error
	}

	/// <summary>One album slot.</summary>
	public class Photo
	{
		public string showPhotoURl;
		public Texture photoTexture;
	}

	/// <summary>Voice signs are 16-bit mono samples at this rate.</summary>
	const int Frequency = 8000;

	public string TargetUserID = string.Empty;
	public string TargetPhotoURL = string.Empty;
	public bool isPlayerIsMine;
	public int PlayerVIPLevel;
	public int PlayerPhotoCount;
	public List<string> PlayerPhotoUrl = new List<string> ();
	public int selectedItem;
	public bool isSelectSocialPhoto;
	/// <summary>Photo files uploaded since the last ADD_PHOTO reply.</summary>
	public int uploadPhotoCount;
	/// <summary>Seconds of the last recording.</summary>
	public byte VoiceSignLength;
	private Dictionary<int, Photo> photos = new Dictionary<int, Photo> ();
	private Dictionary<int, AudioClip> clips = new Dictionary<int, AudioClip> ();
	private Dictionary<int, RecordState> states = new Dictionary<int, RecordState> ();
	private AudioClip recordClip;

	public Photo this [int slot] {
		get {
			Photo photo;
			if (!photos.TryGetValue (slot, out photo)) {
				photos [slot] = photo = new Photo ();
			}
			return photo;
		}
	}

	/// <summary>Fills the slots from PlayerPhotoUrl; one's own album counts them here.</summary>
	public void initSocialPhoto ()
	{
		photos.Clear ();
		for (int i = 0; i < PlayerPhotoUrl.Count; i++) {
			this [i].showPhotoURl = PlayerPhotoUrl [i];
		}
		if (isPlayerIsMine) {
			PlayerPhotoCount = PlayerPhotoUrl.Count;
		}
	}

	/// <summary>Takes the slots' photos as the album after an upload.</summary>
	public void UpdateSocialPhoto ()
	{
		PlayerPhotoUrl.Clear ();
		foreach (Photo photo in photos.Values) {
			if (photo.showPhotoURl != null) {
				PlayerPhotoUrl.Add (photo.showPhotoURl);
			}
		}
		PlayerPhotoCount = PlayerPhotoUrl.Count;
	}

	public void ResetPhoto (int slot)
	{
		photos.Remove (slot);
	}

	public void ShowPhoto (int slot, string name)
	{
		this [slot].showPhotoURl = name;
	}

	public bool isSelectItemHavePhoto ()
	{
		return this [selectedItem].showPhotoURl != null;
	}

	/// <summary>The address of the shown player's album, ending in a slash.</summary>
	public string GetPhotoCatalog ()
	{
		return Singleton<Config>.instance.socialUrl + "/SocialDir/" + TargetUserID + "/Album/";
	}

	/// <summary>The folder of one's own album on the file server, for uploads.</summary>
	public string GetPhotoCatalogWithOutSlash ()
	{
		return "/SocialDir/" + UserMgr.getInstance.userId + "/Album";
	}

	/// <summary>
	/// Posts the file to the file server's folder dir; done runs when it is stored. A failure is
	/// told to the profile (UploadDataFail 1 for the voice sign, 2 for a photo).
	/// </summary>
	public void Upload_Request (byte[] data, string dir, string fileName, System.Action done, bool isVoice)
	{
		SingletonBehaviour<AssetUpdate>.instance.StartCoroutine (Upload (data, dir + "/" + fileName, done, isVoice));
	}

	IEnumerator Upload (byte[] data, string path, System.Action done, bool isVoice)
	{
		using (WWW www = new WWW (Singleton<Config>.instance.socialUrl + path, data)) {
			yield return www;
			if (www.error != null) {
				Debug.Log ("upload " + path + ": " + www.error);
				// PlayerInfo 入构建前以消息告知资料面板
				GameObject profile = GameObject.Find ("PlayerInfo");
				if (profile != null) {
					profile.SendMessage ("UploadDataFail", isVoice ? 1 : 2);
				}
				yield break;
			}
			if (!isVoice) {
				uploadPhotoCount++;
			}
			if (done != null) {
				done ();
			}
		}
	}

	public void InitDownloadVoiceSign ()
	{
		states.Remove (0);
		clips.Remove (0);
	}

	/// <summary>
	/// Fetches a file of the shown player into slot: a voice sign becomes the slot's clip (its state
	/// Ready, or Error), a photo the album slot's texture.
	/// </summary>
	public void DownloadFile (int slot, string name, bool isVoice)
	{
		SingletonBehaviour<AssetUpdate>.instance.StartCoroutine (Download (slot, name, isVoice));
	}

	IEnumerator Download (int slot, string name, bool isVoice)
	{
		string url = isVoice ? Singleton<Config>.instance.socialUrl + "/SocialDir/" + TargetUserID + "/Voice/" + name : GetPhotoCatalog () + name;
		using (WWW www = new WWW (url)) {
			yield return www;
			if (!isVoice) {
				this [slot].photoTexture = www.texture;
				this [slot].showPhotoURl = name;
			} else if (www.error != null) {
				states [slot] = RecordState.Error;
			} else {
				byte[] data = www.bytes;
				float[] samples = new float[data.Length / 2];
				for (int i = 0; i < samples.Length; i++) {
					samples [i] = (short)(data [2 * i] | data [2 * i + 1] << 8) / 32768f;
				}
				AudioClip clip = AudioClip.Create (name, samples.Length, 1, Frequency, false);
				clip.SetData (samples, 0);
				clips [slot] = clip;
				states [slot] = RecordState.Ready;
			}
		}
	}

	public RecordState GetRecordAudioState (int slot)
	{
		RecordState state;
		return states.TryGetValue (slot, out state) ? state : RecordState.Uninitializated;
	}

	public AudioClip GetRecordAudioClip (int slot)
	{
		AudioClip clip;
		return clips.TryGetValue (slot, out clip) ? clip : null;
	}

	/// <summary>Starts recording the voice sign, at most seconds long.</summary>
	public void RecordStart (int seconds)
	{
		recordClip = Microphone.Start (null, false, seconds, Frequency);
	}

	/// <summary>Stops recording; the recording as voice sign data, or null when nothing was heard.</summary>
	public byte[] RecordEnd ()
	{
		int position = Microphone.GetPosition (null);
		Microphone.End (null);
		if (recordClip == null || position <= 0) {
			return null;
		}
		float[] samples = new float[position];
		recordClip.GetData (samples, 0);
		VoiceSignLength = (byte)Mathf.CeilToInt (position / (float)Frequency);
		byte[] data = new byte[position * 2];
		for (int i = 0; i < position; i++) {
			short sample = (short)(samples [i] * 32767);
			data [2 * i] = (byte)sample;
			data [2 * i + 1] = (byte)(sample >> 8);
		}
		return data;
	}

	/// <summary>The loudness of the last tenth of a second recorded, 0 to 1.</summary>
	public float loudnessRatio {
		get {
			int position = Microphone.GetPosition (null);
			if (!Microphone.IsRecording (null) || position < Frequency / 10) {
				return 0f;
			}
			float[] samples = new float[Frequency / 10];
			recordClip.GetData (samples, position - samples.Length);
			float peak = 0f;
			foreach (float sample in samples) {
				peak = System.Math.Max (peak, System.Math.Abs (sample));
			}
			return peak;
		}
	}
}
