// Stand-in for Unity's UnityEngine.Object: names, Instantiate (a deep copy of a GameObject with its
// components and their field values), Destroy at the end of the frame, DestroyImmediate and
// DontDestroyOnLoad. A destroyed object compares equal to null and converts to false, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string _name;
		internal bool destroyed;

		public virtual string name {
			get { return _name; }
			set { _name = value; }
		}

		public override string ToString ()
		{
			// Unity names the type with its namespace, as "Cube (UnityEngine.GameObject)"; this
			// stub gives only the short type name.
			return name + " (" + GetType ().Name + ")";
		}

		public override bool Equals (object other)
		{
			return ReferenceEquals (this, other) || (other == null && destroyed);
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		static bool Gone (Object o)
		{
			return ReferenceEquals (o, null) || o.destroyed;
		}

		public static bool operator == (Object a, Object b)
		{
			if (Gone (a) || Gone (b)) {
				return Gone (a) && Gone (b);
			}
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool (Object o)
		{
			return !Gone (o);
		}

		public static Object Instantiate (Object original)
		{
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp != null) {
				go = comp.gameObject;
			}
			if (go == null) {
				// An object that is neither a GameObject nor a Component is copied field by field
				// here, so its lists, arrays and referenced objects are shared with the original,
				// whereas Unity copies it through its serializer.
				Object copy = (Object)original.MemberwiseClone ();
				copy.destroyed = false;
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object> ();
			GameObject clone = CloneTree (go, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>> (map)) {
				if (pair.Value is Component) {
					RemapFields ((Component)pair.Value, map);
				}
			}
			clone.name = go.name + "(Clone)";
			clone.transform.parentTransform = null;
			Host.AddToScene (clone);
			return comp != null ? (Object)map [comp] : clone;
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate (original);
			GameObject go = copy as GameObject ?? ((Component)copy).gameObject;
			go.transform.position = position;
			go.transform.rotation = rotation;
			return copy;
		}

		static GameObject CloneTree (GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject (source, map);
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CloneTree (child.gameObject, map);
				childCopy.transform.parentTransform = copy.transform;
				copy.transform.children.Add (childCopy.transform);
			}
			return copy;
		}

		internal Object CloneShallow ()
		{
			Object copy = (Object)MemberwiseClone ();
			copy.destroyed = false;
			return copy;
		}

		// Fields of the copied components that point into the copied tree point at the copies, as
		// Unity's serializer does; lists, arrays and serializable classes are copied.
		static void RemapFields (Component component, Dictionary<object, object> map)
		{
			for (Type type = component.GetType (); type != typeof(Component) && type != null; type = type.BaseType) {
				foreach (FieldInfo field in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (field.IsInitOnly && field.FieldType.IsValueType) {
						continue;
					}
					field.SetValue (component, Remap (field.GetValue (component), map, 0));
				}
			}
		}

		static object Remap (object value, Dictionary<object, object> map, int depth)
		{
			if (value == null || depth > 8 || value is string || value is Delegate || value.GetType ().IsPrimitive || value.GetType ().IsEnum) {
				return value;
			}
			if (value is Object) {
				object mapped;
				return map.TryGetValue (value, out mapped) ? mapped : value;
			}
			if (value is Array) {
				Array array = (Array)((Array)value).Clone ();
				if (array.Rank == 1) {
					for (int i = 0; i < array.Length; i++) {
						array.SetValue (Remap (array.GetValue (i), map, depth + 1), i);
					}
				}
				return array;
			}
			Type type = value.GetType ();
			if (type.IsGenericType && type.GetGenericTypeDefinition () == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance (type);
				foreach (object item in (IList)value) {
					list.Add (Remap (item, map, depth + 1));
				}
				return list;
			}
			if (type.IsDefined (typeof(SerializableAttribute), false) && !type.IsValueType) {
				object copy = typeof(object).GetMethod ("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke (value, null);
				foreach (FieldInfo field in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					field.SetValue (copy, Remap (field.GetValue (value), map, depth + 1));
				}
				return copy;
			}
			return value;
		}

		public static void Destroy (Object obj)
		{
			Destroy (obj, 0f);
		}

		public static void Destroy (Object obj, float delay)
		{
			if (Gone (obj)) {
				return;
			}
			Host.DestroyLater (obj, delay);
		}

		public static void DestroyImmediate (Object obj)
		{
			DestroyImmediate (obj, false);
		}

		public static void DestroyImmediate (Object obj, bool allowDestroyingAssets)
		{
			if (Gone (obj)) {
				return;
			}
			// allowDestroyingAssets is ignored here, so any object is destroyed at once, while
			// Unity refuses to destroy an asset unless the flag is true.
			Host.DestroyNow (obj);
		}

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) {
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}
	}
}
