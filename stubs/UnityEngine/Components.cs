// Stand-in for Unity's built-in components as data holders: audio source, animation, colliders,
// renderers and cameras. Nothing is rendered or heard; a clip plays for its length in game time.
using System;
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
	}

	public class Animation : Behaviour
	{
		private string playing;
		private float playedAt;
		private Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip> ();

		internal override void ResetState ()
		{
			clips = new Dictionary<string, AnimationClip> (clips);
		}

		public bool isPlaying {
			get { return playing != null && IsPlaying (playing); }
		}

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
			AnimationState state = new AnimationState ();
			state.name = newName;
			state.clip = clip;
			return state;
		}
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public int layer;
	}

	public class AnimationClip : Object
	{
		public float length;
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
	}

	public class Camera : Behaviour
	{
	}

	public static class Screen
	{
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
		public RequireComponent (Type requiredComponent)
		{
		}
	}
}
