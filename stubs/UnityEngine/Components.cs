// Stand-in for Unity's built-in components as data holders: audio source, animation, colliders,
// renderers and cameras. Nothing is rendered or heard; a clip plays for its length in game time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		private float playedAt = -1;

		public bool isPlaying {
			get { return playedAt >= 0 && clip != null && (loop || Time.time < playedAt + clip.length); }
		}

		public float time {
			get { return isPlaying ? (clip.length > 0 ? (Time.time - playedAt) % clip.length : 0) : 0; }
		}

		public void Play ()
		{
			playedAt = Time.time;
		}

		public void Stop ()
		{
			playedAt = -1;
		}

		/// <summary>
		/// This works the same as Stop, so a later Play starts from zero, whereas Unity's Pause
		/// keeps the position.
		/// </summary>
		public void Pause ()
		{
			playedAt = -1;
		}

		public float volume = 1f;
	}

	public class Animation : Behaviour, IEnumerable
	{
		private string playing;
		private float playedAt;
		private Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip> ();

		internal override void ResetState ()
		{
			clips = new Dictionary<string, AnimationClip> (clips);
			states = new Dictionary<string, AnimationState> ();
		}

		public bool isPlaying {
			get { return playing != null && IsPlaying (playing); }
		}

		/// <summary>
		/// Playing ends one clip length after Play, ignoring speed and wrapMode, while in Unity a
		/// looping clip keeps playing.
		/// </summary>
		public bool IsPlaying (string name)
		{
			AnimationClip clip;
			return playing == name && clips.TryGetValue (name, out clip) && Time.time < playedAt + clip.length;
		}

		public bool Play (string name)
		{
			if (!clips.ContainsKey (name)) {
				return false;
			}
			playing = name;
			playedAt = Time.time;
			return true;
		}

		public AnimationState AddClip (AnimationClip clip, string newName)
		{
			clips [newName] = clip;
			return this [newName];
		}

		/// <summary>The default clip.</summary>
		public AnimationClip clip;
		private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState> ();

		/// <summary>
		/// The frame range is ignored and the whole clip is added, unlike Unity, which cuts the
		/// clip to those frames.
		/// </summary>
		public void AddClip (AnimationClip clip, string newName, int firstFrame, int lastFrame)
		{
			AddClip (clip, newName);
		}

		public void RemoveClip (string name)
		{
			clips.Remove (name);
			states.Remove (name);
			if (playing == name) {
				playing = null;
			}
		}

		public AnimationClip GetClip (string name)
		{
			AnimationClip found;
			return clips.TryGetValue (name, out found) ? found : null;
		}

		/// <summary>
		/// This switches at once, without Unity's fade.
		/// </summary>
		public void CrossFade (string name)
		{
			Play (name);
		}

		public void Stop ()
		{
			playing = null;
		}

		/// <summary>The state of a clip by name, or null when there is no such clip.</summary>
		public AnimationState this [string name] {
			get {
				AnimationClip found = GetClip (name);
				AnimationState state;
				if (found != null && (!states.TryGetValue (name, out state) || state.clip != found)) {
					state = states [name] = new AnimationState ();
					state.name = name;
					state.clip = found;
				}
				return found == null ? null : states [name];
			}
		}

		public IEnumerator GetEnumerator ()
		{
			foreach (string name in new List<string> (clips.Keys)) {
				yield return this [name];
			}
		}
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f;
		public WrapMode wrapMode;
		public int layer;

		public float length {
			get { return clip.length; }
		}
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1
	}

	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe (float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	/// <summary>A curve through its keys, straight between them and flat beyond the ends.</summary>
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve (params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public float Evaluate (float time)
		{
			if (keys.Length == 0) {
				return 0;
			}
			for (int i = 0; i < keys.Length; i++) {
				if (time < keys [i].time) {
					if (i == 0) {
						return keys [0].value;
					}
					Keyframe a = keys [i - 1], b = keys [i];
					// Unity's curves follow the keys' tangents instead.
					return Mathf.Lerp (a.value, b.value, (time - a.time) / (b.time - a.time));
				}
			}
			return keys [keys.Length - 1].value;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		private Material[] _materials = new Material[0];
		private bool instanced;

		public Material[] sharedMaterials {
			get { return _materials; }
			set {
				_materials = value;
				instanced = false;
			}
		}

		/// <summary>This renderer's own copies of its materials, made on the first read and named "... (Instance)".</summary>
		public Material[] materials {
			get {
				if (!instanced) {
					instanced = true;
					_materials = Array.ConvertAll (_materials, shared => {
						Material copy = new Material (shared);
						copy.name = shared.name + " (Instance)";
						return copy;
					});
				}
				return _materials;
			}
			set {
				_materials = value;
				instanced = true;
			}
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera mainCamera {
			get {
				foreach (GameObject go in GameObject.FindGameObjectsWithTag ("MainCamera")) {
					if (go.camera != null && go.camera.enabled) {
						return go.camera;
					}
				}
				return null;
			}
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These sizes are fixed and writable, while in Unity they are read-only and give the real
		/// screen size.
		/// </summary>
		public static int width = 960;
		public static int height = 640;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier {
			get { return Environment.MachineName + "-" + Environment.UserName; }
		}
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu (string menuName)
		{
		}
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The argument is ignored, so AddComponent here does not add the required component as
		/// Unity does.
		/// </summary>
		public RequireComponent (Type requiredComponent)
		{
		}
	}
}
