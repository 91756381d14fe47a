/*
 * Works like ActiveControl, except that each of the three setters acts only on its first
 * assignment and ignores every later one for the life of the component.
 */
using UnityEngine;

[AddComponentMenu("System/Active Control Once")]
public class ActiveControlOnce : MonoBehaviour {
	private bool _activeSelfOnce = false;
	private bool _activeInHierarchyOnce = false;
	private bool _activeColliderOnce = false;
	private bool _inactiveSelfOnce = false;
	private bool _inactiveInHierarchyOnce = false;
	private bool _inactiveColliderOnce = false;

	public bool activeSelf {
		get { return gameObject.activeSelf; }
		set {
			if(gameObject.activeSelf != value && !_activeSelfOnce) {
				gameObject.SetActive(value);
			}

			// The flag is set even when no change was needed, so an assignment matching the
			// current state still uses up the one chance.
			_activeSelfOnce = true;
		}
	}
	
	public bool activeInHierarchy {
		get { return gameObject.activeInHierarchy; }
		set {
			if(gameObject.activeInHierarchy != value && !_activeInHierarchyOnce) {
				gameObject.SetActive(value);
			}

			_activeInHierarchyOnce = true;
		}
	}

	public bool activeCollider {
		get { return collider == null ? false : collider.enabled; }
		set {
			if(collider != null && collider.enabled != value && !_activeColliderOnce) {
				collider.enabled = value;
			}

			_activeColliderOnce = true;
		}
	}

	public bool inactiveSelf {
		get { return !activeSelf; }
		// The inverted properties go through the plain setters, so inactiveSelf and activeSelf
		// share one first-assignment flag.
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
