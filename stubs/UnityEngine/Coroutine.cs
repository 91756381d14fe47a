// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction, WaitForSeconds (game time) and
// AsyncOperation (a level load that takes a few frames).
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal object wait;
		internal int waitFrame;
		internal float waitUntil;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal const int frames = 5;
		internal bool done;
		internal int framesLeft = frames;

		public bool isDone {
			get { return done; }
		}

		/// <summary>Rises to 0.9 over the frames the load takes, then 1 once the level is in.</summary>
		public float progress {
			get { return done ? 1f : 0.9f * (frames - framesLeft) / frames; }
		}
	}
}
