/*
 * Exposes the GameObject's active state and its collider's enabled flag as bool properties, each
 * with an inverted twin, and writes only on an actual change.
 */
using UnityEngine;

[AddComponentMenu("System/Active Control")]
public class ActiveControl : MonoBehaviour {
	public bool activeSelf {
		get { return gameObject.activeSelf; }
		set {
			if(gameObject.activeSelf != value) {
				gameObject.SetActive(value);
			}
		}
	}
	
	public bool activeInHierarchy {
		get { return gameObject.activeInHierarchy; }
		// SetActive changes only the object's own flag, so under an inactive parent setting true
		// leaves this false, and setting false is skipped while activeSelf stays true.
		set {
			if(gameObject.activeInHierarchy != value) {
				gameObject.SetActive(value);
			}
		}
	}

	public bool activeCollider {
		// Without a collider the getter reads false and the setter does nothing.
		get { return collider == null ? false : collider.enabled; }
		set {
			if(collider == null || collider.enabled == value) { return; }
			collider.enabled = value;
		}
	}

	public bool inactiveSelf {
		get { return !activeSelf; }
		set { activeSelf = !value; }
	}

	public bool inactiveInHierarchy {
		get { return !activeInHierarchy; }
		set { activeInHierarchy = !value; }
	}

	public bool inactiveCollider {
		get { return !activeCollider; }
		set { activeCollider = !value; }
	}
}
