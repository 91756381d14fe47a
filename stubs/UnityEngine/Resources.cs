// Stand-in for Unity's Resources and its asset types: text assets are read from
// Assets/Resources/<path>.txt; other assets come from the Host's asset hook, else a blank
// placeholder of the asked type named after the path (missing art).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load (string path)
		{
			return Load (path, typeof(Object));
		}

		public static Object Load (string path, Type type)
		{
			string file = Path.Combine (Host.resourcesPath, path + ".txt");
			// Only a .txt file is read as text here, whereas Unity also loads files such as
			// .bytes, .json, .xml and .csv as a TextAsset.
			if ((type == typeof(TextAsset) || type == typeof(Object)) && File.Exists (file)) {
				TextAsset text = new TextAsset (File.ReadAllBytes (file));
				text.name = Path.GetFileName (path);
				return text;
			}
			Object asset = Host.AssetLoader == null ? null : Host.BuildAsset (() => Host.AssetLoader (path, type));
			if (asset != null || type == typeof(Object) || type == typeof(TextAsset)) {
				return asset;
			}
			// Unity gives null when nothing is found at the path; this stub instead hands back a
			// new blank GameObject, or a new object of the asked type, for any type but Object and
			// TextAsset.
			string name = Path.GetFileName (path);
			if (type == typeof(GameObject)) {
				return Host.BuildAsset (() => new GameObject (name));
			}
			asset = (Object)Activator.CreateInstance (type, true);
			asset.name = name;
			return asset;
		}

		/// <summary>
		/// Does nothing and returns nothing here, while Unity unloads unreferenced assets and
		/// returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets ()
		{
		}
	}

	public class TextAsset : Object
	{
		private byte[] _bytes;

		public TextAsset ()
		{
			_bytes = new byte[0];
		}

		internal TextAsset (byte[] bytes)
		{
			_bytes = bytes;
		}

		public string text {
			get { return Encoding.UTF8.GetString (_bytes); }
		}

		public byte[] bytes {
			get { return _bytes; }
		}
	}

	public class AssetBundle : Object
	{
		public void Unload (bool unloadAllLoadedObjects)
		{
		}

		/// <summary>A blank bundle: the request is done at once with a placeholder of the asked type named
		/// after the asset (a component sits on an object of that name).</summary>
		public AssetBundleRequest LoadAsync (string name, Type type)
		{
			AssetBundleRequest request = new AssetBundleRequest ();
			request.done = true;
			request.asset = typeof(Component).IsAssignableFrom (type) ? Host.BuildAsset (() => new GameObject (name).AddComponent (type)) : Resources.Load (name, type);
			return request;
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset;
	}

	public class AudioClip : Object
	{
		public float length;
		public int samples;
		public int frequency;
		private float[] data = new float[0];

		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip ();
			clip.name = name;
			clip.samples = lengthSamples;
			clip.frequency = frequency;
			clip.length = lengthSamples / (float)frequency;
			clip.data = new float[lengthSamples];
			return clip;
		}

		public bool GetData (float[] samples, int offsetSamples)
		{
			Array.Copy (data, offsetSamples, samples, 0, Math.Min (samples.Length, data.Length - offsetSamples));
			return true;
		}

		public bool SetData (float[] samples, int offsetSamples)
		{
			Array.Copy (samples, 0, data, offsetSamples, Math.Min (samples.Length, data.Length - offsetSamples));
			return true;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D ()
		{
		}

		public Texture2D (int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>The blank texture as a PNG file (black, 8-bit grey).</summary>
		public byte[] EncodeToPNG ()
		{
			MemoryStream pixels = new MemoryStream ();
			using (System.IO.Compression.ZLibStream zlib = new System.IO.Compression.ZLibStream (pixels, System.IO.Compression.CompressionLevel.Optimal)) {
				zlib.Write (new byte[(width + 1) * height], 0, (width + 1) * height);
			}
			MemoryStream png = new MemoryStream ();
			png.Write (new byte[] { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10 }, 0, 8);
			Chunk (png, "IHDR", Int (width), Int (height), new byte[] { 8, 0, 0, 0, 0 });
			Chunk (png, "IDAT", pixels.ToArray ());
			Chunk (png, "IEND");
			return png.ToArray ();
		}

		static byte[] Int (int value)
		{
			return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
		}

		static void Chunk (MemoryStream png, string type, params byte[][] parts)
		{
			MemoryStream chunk = new MemoryStream ();
			chunk.Write (Encoding.ASCII.GetBytes (type), 0, 4);
			foreach (byte[] part in parts) {
				chunk.Write (part, 0, part.Length);
			}
			byte[] data = chunk.ToArray ();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data) {
				crc ^= b;
				for (int k = 0; k < 8; k++) {
					crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
				}
			}
			png.Write (Int (data.Length - 4), 0, 4);
			png.Write (data, 0, data.Length);
			png.Write (Int ((int)~crc), 0, 4);
		}
	}
}
