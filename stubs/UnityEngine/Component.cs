// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the script base classes with their
// shortcuts, messages and coroutines. The Host runs their lifecycle (Awake, OnEnable, Start,
// Update, LateUpdate, OnGUI, OnDisable, OnDestroy).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject {
			get { return go; }
		}

		public Transform transform {
			get { return go == null ? null : go.transform; }
		}

		public override string name {
			get { return go == null ? base.name : go.name; }
			set { if (go != null) go.name = value; else base.name = value; }
		}

		public string tag {
			get { return go.tag; }
			set { go.tag = value; }
		}

		internal virtual void ResetState ()
		{
		}

		/// <summary>
		/// Any string is simply compared here, unlike Unity, which reports an error when the tag is
		/// not defined in the project.
		/// </summary>
		public bool CompareTag (string tag)
		{
			return go.tag == tag;
		}

		public T GetComponent<T> () where T : class
		{
			return go.GetComponent<T> ();
		}

		public Component GetComponent (Type type)
		{
			return go.GetComponent (type);
		}

		public Component GetComponent (string type)
		{
			return go.GetComponent (type);
		}

		public T[] GetComponents<T> () where T : class
		{
			return go.GetComponents<T> ();
		}

		public T GetComponentInChildren<T> () where T : class
		{
			return go.GetComponentInChildren<T> ();
		}

		public T[] GetComponentsInChildren<T> () where T : class
		{
			return go.GetComponentsInChildren<T> ();
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive) where T : class
		{
			return go.GetComponentsInChildren<T> (includeInactive);
		}

		public void SendMessage (string methodName)
		{
			go.SendMessage (methodName);
		}

		public void SendMessage (string methodName, object value)
		{
			go.SendMessage (methodName, value);
		}

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			go.SendMessage (methodName, value, options);
		}

		public void BroadcastMessage (string methodName)
		{
			go.BroadcastMessage (methodName);
		}

		public void BroadcastMessage (string methodName, object value)
		{
			go.BroadcastMessage (methodName, value);
		}

		public Animation animation { get { return go.animation; } }

		public AudioSource audio { get { return go.audio; } }

		public Collider collider { get { return go.collider; } }

		public Renderer renderer { get { return go.renderer; } }

		public Camera camera { get { return go.camera; } }
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled != value) {
					_enabled = value;
					if (go != null && go.inScene) {
						Host.Sync (go);
					}
				}
			}
		}

		public bool isActiveAndEnabled {
			get { return _enabled && go != null && go.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool enableCalled;
		internal bool started;

		internal override void ResetState ()
		{
			awoken = enableCalled = started = false;
		}

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return Host.StartCoroutine (this, routine, null);
		}

		public Coroutine StartCoroutine (string methodName)
		{
			return StartCoroutine (methodName, null);
		}

		public Coroutine StartCoroutine (string methodName, object value)
		{
			object result = Host.Invoke (this, methodName, value, value != null);
			return Host.StartCoroutine (this, result as IEnumerator, methodName);
		}

		public void StopCoroutine (string methodName)
		{
			Host.StopCoroutines (this, methodName, null);
		}

		public void StopCoroutine (IEnumerator routine)
		{
			Host.StopCoroutines (this, null, routine);
		}

		public void StopAllCoroutines ()
		{
			Host.StopCoroutines (this, null, null);
		}

		/// <summary>
		/// This runs as a coroutine, so StopAllCoroutines ends it in this stub, while in Unity
		/// StopAllCoroutines leaves InvokeRepeating calls running.
		/// </summary>
		public void InvokeRepeating (string methodName, float time, float repeatRate)
		{
			StartCoroutine (InvokeLater (methodName, time, repeatRate));
		}

		IEnumerator InvokeLater (string methodName, float time, float repeatRate)
		{
			yield return new WaitForSeconds (time);
			while (true) {
				Host.Invoke (this, methodName, null, false);
				yield return new WaitForSeconds (repeatRate);
			}
		}
	}
}
