// Stand-in for Unity's GameObject: a node of the scene tree holding components, with active state,
// tag and layer, component lookup, messages and the static Find functions over active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		internal bool isAsset;
		internal bool inScene;
		internal bool keepOnLoad;
		private bool _activeSelf = true;
		private Transform _transform;

		/// <summary>
		/// Any string is accepted here, while Unity throws when a tag that is not defined in the
		/// project is set.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer;

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string name)
		{
			this.name = name;
			isAsset = Host.buildingAsset > 0;
			_transform = new Transform ();
			_transform.go = this;
			components.Add (_transform);
			if (!isAsset) {
				Host.AddToScene (this);
			}
		}

		public GameObject (string name, params Type[] components) : this (name)
		{
			foreach (Type type in components) {
				AddComponent (type);
			}
		}

		// The copy that Instantiate makes: same name, tag, layer and state, components copied
		// field by field; it joins the scene once the whole tree is copied.
		internal GameObject (GameObject source, Dictionary<object, object> map)
		{
			name = source.name;
			tag = source.tag;
			layer = source.layer;
			_activeSelf = source._activeSelf;
			map [source] = this;
			foreach (Component component in source.components) {
				Component copy = (Component)component.CloneShallow ();
				copy.go = this;
				copy.ResetState ();
				if (copy is Transform) {
					_transform = (Transform)copy;
				}
				components.Add (copy);
				map [component] = copy;
			}
		}

		public Transform transform {
			get { return _transform; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return _activeSelf; }
		}

		public bool activeInHierarchy {
			get {
				for (Transform t = _transform; t != null; t = t.parentTransform) {
					if (!t.gameObject._activeSelf) {
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive (bool value)
		{
			if (_activeSelf == value) {
				return;
			}
			_activeSelf = value;
			Host.Sync (this);
		}

		/// <summary>
		/// Any string is simply compared here, while Unity reports an error for a tag that is not
		/// defined.
		/// </summary>
		public bool CompareTag (string tag)
		{
			return this.tag == tag;
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof(T));
		}

		public Component AddComponent (Type type)
		{
			Component component = (Component)Activator.CreateInstance (type, true);
			component.go = this;
			components.Add (component);
			if (inScene) {
				Host.Register (component);
				Host.Sync (this);
			}
			return component;
		}

		internal void RemoveComponent (Component component)
		{
			components.Remove (component);
		}

		public T GetComponent<T> () where T : class
		{
			foreach (Component component in components) {
				if (component is T && !component.destroyed) {
					return component as T;
				}
			}
			return null;
		}

		public Component GetComponent (Type type)
		{
			foreach (Component component in components) {
				if (type.IsInstanceOfType (component) && !component.destroyed) {
					return component;
				}
			}
			return null;
		}

		public Component GetComponent (string type)
		{
			foreach (Component component in components) {
				if (component.GetType ().Name == type && !component.destroyed) {
					return component;
				}
			}
			return null;
		}

		public T[] GetComponents<T> () where T : class
		{
			List<T> found = new List<T> ();
			foreach (Component component in components) {
				if (component is T && !component.destroyed) {
					found.Add (component as T);
				}
			}
			return found.ToArray ();
		}

		public T GetComponentInChildren<T> () where T : class
		{
			T[] all = GetComponentsInChildren<T> (false);
			return all.Length > 0 ? all [0] : null;
		}

		public T[] GetComponentsInChildren<T> () where T : class
		{
			return GetComponentsInChildren<T> (false);
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive) where T : class
		{
			List<T> found = new List<T> ();
			Collect (this, includeInactive, found);
			return found.ToArray ();
		}

		static void Collect<T> (GameObject go, bool includeInactive, List<T> found) where T : class
		{
			found.AddRange (go.GetComponents<T> ());
			foreach (Transform child in go.transform.children.ToArray ()) {
				if (includeInactive || child.gameObject._activeSelf) {
					Collect (child.gameObject, includeInactive, found);
				}
			}
		}

		public void SendMessage (string methodName)
		{
			Host.Send (this, methodName, null, false, true);
		}

		public void SendMessage (string methodName, object value)
		{
			Host.Send (this, methodName, value, true, true);
		}

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			Host.Send (this, methodName, value, true, options == SendMessageOptions.RequireReceiver);
		}

		public void SendMessage (string methodName, SendMessageOptions options)
		{
			Host.Send (this, methodName, null, false, options == SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage (string methodName)
		{
			BroadcastMessage (methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage (string methodName, object value)
		{
			BroadcastMessage (methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage (string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Transform t in GetComponentsInChildren<Transform> (false)) {
				received |= Host.Send (t.gameObject, methodName, value, value != null, false);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogWarning ("BroadcastMessage " + methodName + " has no receiver under " + name);
			}
		}

		public Animation animation { get { return GetComponent<Animation> (); } }

		public AudioSource audio { get { return GetComponent<AudioSource> (); } }

		public Collider collider { get { return GetComponent<Collider> (); } }

		public Renderer renderer { get { return GetComponent<Renderer> (); } }

		public Camera camera { get { return GetComponent<Camera> (); } }

		public static GameObject Find (string name)
		{
			if (name.Contains ("/")) {
				string path = name.TrimStart ('/');
				int slash = path.IndexOf ('/');
				string rootName = slash < 0 ? path : path.Substring (0, slash);
				foreach (GameObject go in Host.SceneObjects) {
					if (go.transform.parentTransform == null && go.name == rootName && go.activeInHierarchy) {
						Transform found = slash < 0 ? go.transform : go.transform.Find (path.Substring (slash + 1));
						if (found != null && found.gameObject.activeInHierarchy) {
							return found.gameObject;
						}
					}
				}
				return null;
			}
			foreach (GameObject go in Host.SceneObjects) {
				if (go.name == name && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag (string tag)
		{
			GameObject[] all = FindGameObjectsWithTag (tag);
			return all.Length > 0 ? all [0] : null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			List<GameObject> found = new List<GameObject> ();
			foreach (GameObject go in Host.SceneObjects) {
				if (go.tag == tag && go.activeInHierarchy) {
					found.Add (go);
				}
			}
			return found.ToArray ();
		}

		public Component[] GetComponentsInChildren (Type type)
		{
			return Array.FindAll (GetComponentsInChildren<Component> (), type.IsInstanceOfType);
		}

		public Component GetComponentInChildren (Type type)
		{
			Component[] all = GetComponentsInChildren (type);
			return all.Length > 0 ? all [0] : null;
		}

		/// <summary>Sends to this object, then to each parent up to the root.</summary>
		public void SendMessageUpwards (string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = _transform; t != null; t = t.parentTransform) {
				received |= Host.Send (t.gameObject, methodName, value, true, false);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogWarning ("SendMessageUpwards " + methodName + " has no receiver above " + name);
			}
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
