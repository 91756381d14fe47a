// Stand-in for Unity's Transform: the parent/child tree with Find, GetChild and enumeration, and
// positions, rotations and scales kept as plain values (world values follow the parents' offsets
// and scales; rotation is not applied to child positions).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();

		public Vector3 localPosition = Vector3.zero;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		internal override void ResetState ()
		{
			children = new List<Transform> ();
		}

		public Transform parent {
			get { return parentTransform; }
			set { SetParent (value); }
		}

		public void SetParent (Transform value)
		{
			if (parentTransform == value) {
				return;
			}
			if (parentTransform != null) {
				parentTransform.children.Remove (this);
			}
			// The local position is kept, so the world position follows the new parent; Unity's
			// SetParent and parent setter keep the world position instead.
			parentTransform = value;
			if (value != null) {
				value.children.Add (this);
			}
			Host.Sync (gameObject);
		}

		public Transform root {
			get {
				Transform t = this;
				while (t.parentTransform != null) {
					t = t.parentTransform;
				}
				return t;
			}
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild (int index)
		{
			// An index out of range throws ArgumentOutOfRangeException from the list here, rather
			// than Unity's "Transform child out of bounds" exception.
			return children [index];
		}

		public Transform FindChild (string name)
		{
			return Find (name);
		}

		public Transform Find (string name)
		{
			Transform t = this;
			foreach (string part in name.Split ('/')) {
				Transform next = null;
				foreach (Transform child in t.children) {
					if (child.name == part) {
						next = child;
						break;
					}
				}
				if (next == null) {
					return null;
				}
				t = next;
			}
			return t;
		}

		public bool IsChildOf (Transform parent)
		{
			for (Transform t = this; t != null; t = t.parentTransform) {
				if (t == parent) {
					return true;
				}
			}
			return false;
		}

		public IEnumerator GetEnumerator ()
		{
			return new List<Transform> (children).GetEnumerator ();
		}

		public Vector3 position {
			get {
				if (parentTransform == null) {
					return localPosition;
				}
				return parentTransform.position + Vector3.Scale (parentTransform.lossyScale, localPosition);
			}
			set {
				if (parentTransform == null) {
					localPosition = value;
				} else {
					Vector3 scale = parentTransform.lossyScale;
					Vector3 offset = value - parentTransform.position;
					localPosition = new Vector3 (scale.x == 0 ? 0 : offset.x / scale.x, scale.y == 0 ? 0 : offset.y / scale.y, scale.z == 0 ? 0 : offset.z / scale.z);
				}
			}
		}

		public Vector3 lossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale (parentTransform.lossyScale, localScale); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value; }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler (value); }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler (value); }
		}

		public int GetChildCount ()
		{
			return children.Count;
		}
	}
}
