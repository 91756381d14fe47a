// Stand-in for Unity's WWW: file:// reads the file, http:// makes a real GET (or POST) on a
// background thread (through the standard proxy setting); the texture, audio clip and asset bundle
// are blank placeholders when the download worked (a PNG texture gets its size).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		public readonly string url;
		private volatile bool _done;
		private byte[] _bytes;
		private string _error;
		private byte[] postData;

		public WWW (string url) : this (url, null)
		{
		}

		/// <summary>With data, an HTTP POST of it.</summary>
		public WWW (string url, byte[] postData)
		{
			this.url = url;
			this.postData = postData;
			if (url.StartsWith ("file://")) {
				string path = url.Substring ("file://".Length);
				try {
					_bytes = File.ReadAllBytes (path);
				} catch (Exception e) {
					_error = "Couldn't open file " + path + ": " + e.Message;
				}
				_done = true;
				return;
			}
			Thread thread = new Thread (Get);
			thread.IsBackground = true;
			thread.Start ();
		}

		void Get ()
		{
			try {
#pragma warning disable SYSLIB0014
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create (url);
#pragma warning restore SYSLIB0014
				if (postData != null) {
					request.Method = "POST";
					using (Stream body = request.GetRequestStream ()) {
						body.Write (postData, 0, postData.Length);
					}
				}
				using (WebResponse response = request.GetResponse ())
				using (MemoryStream memory = new MemoryStream ()) {
					response.GetResponseStream ().CopyTo (memory);
					_bytes = memory.ToArray ();
				}
			} catch (Exception e) {
				_error = e.Message;
			}
			_done = true;
		}

		public bool isDone {
			get { return _done; }
		}

		public float progress {
			get { return _done ? 1f : 0f; }
		}

		public string error {
			get { return _done ? _error : null; }
		}

		public byte[] bytes {
			get { return _done && _error == null ? _bytes : new byte[0]; }
		}

		public string text {
			get { return Encoding.UTF8.GetString (bytes); }
		}

		/// <summary>A blank texture; a PNG's size is read from its header.</summary>
		public Texture2D texture {
			get {
				Texture2D texture = Placeholder<Texture2D> ();
				if (texture != null && _bytes.Length >= 24 && _bytes [1] == 'P' && _bytes [2] == 'N' && _bytes [3] == 'G') {
					texture.width = _bytes [16] << 24 | _bytes [17] << 16 | _bytes [18] << 8 | _bytes [19];
					texture.height = _bytes [20] << 24 | _bytes [21] << 16 | _bytes [22] << 8 | _bytes [23];
				}
				return texture;
			}
		}

		public AudioClip audioClip {
			get { return Placeholder<AudioClip> (); }
		}

		public AssetBundle assetBundle {
			get { return Placeholder<AssetBundle> (); }
		}

		T Placeholder<T> () where T : Object, new()
		{
			if (!_done || _error != null) {
				return null;
			}
			T asset = new T ();
			asset.name = Path.GetFileNameWithoutExtension (url);
			return asset;
		}

		public void Dispose ()
		{
		}
	}
}
