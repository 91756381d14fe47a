// Stand-in for the NGUI widget kit (global namespace, as the game calls it): widgets are data
// holders (label text, sprite name, slider value, colour and alpha); tweens move their value from
// `from` to `to` over `duration` in game time and tell onFinished when done; a checkbox tells its
// receiver when it changes. A widget covers its size times its scale, which gives the bounds the
// chat log lays out by; a spring scrolls a panel.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>The widget's size before its scale: it covers x 0..size.x and y -size.y..0.</summary>
	public virtual Vector2 relativeSize {
		get { return new Vector2 (1f, 1f); }
	}
}

public class UILabel : UIWidget
{
	private string _text = "";
	public int param;

	public string text {
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	/// <summary>One line as wide as its text in font sizes (a Latin character is half of one).</summary>
	public override Vector2 relativeSize {
		get { return new Vector2 (Ems (_text), 1f); }
	}

	internal static float Ems (string text)
	{
		float ems = 0f;
		foreach (char c in text) {
			ems += c < 128 ? 0.5f : 1f;
		}
		return ems;
	}
}

/// <summary>An input; typed text (OnInput, as NGUI's camera sends it) keeps to maxChars and the object's validator.</summary>
public class UIInput : MonoBehaviour
{
	public string text = "";
	public int maxChars;

	void OnInput (string typed)
	{
		UIInputValidator validator = GetComponent<UIInputValidator> ();
		foreach (char c in typed) {
			if ((maxChars <= 0 || text.Length < maxChars) && (validator == null || validator.Validate (text, c) != 0)) {
				text += c;
			}
		}
	}
}

/// <summary>
/// A checkbox: turning it on or off tells its receiver (functionName with the state); checked
/// before its Start, it tells it at Start. Checkboxes under one radioButtonRoot are a group.
/// </summary>
public class UICheckbox : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public Transform radioButtonRoot;
	private bool mChecked;
	private bool mStarted;

	public bool isChecked {
		get { return mChecked; }
		set {
			if (mChecked != value) {
				mChecked = value;
				if (mStarted) {
					Notify ();
				}
			}
		}
	}

	void Start ()
	{
		mStarted = true;
		if (mChecked) {
			Notify ();
		}
	}

	void Notify ()
	{
		if (mChecked && radioButtonRoot != null) {
			foreach (UICheckbox other in radioButtonRoot.GetComponentsInChildren<UICheckbox> (true)) {
				if (other != this) {
					other.isChecked = false;
				}
			}
		}
		if (eventReceiver != null && !string.IsNullOrEmpty (functionName)) {
			eventReceiver.SendMessage (functionName, mChecked);
		}
	}

	/// <summary>A click toggles; a checked radio button stays on.</summary>
	void OnClick ()
	{
		if (radioButtonRoot == null || !mChecked) {
			isChecked = !mChecked;
		}
	}
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;

	public UIAtlas.Sprite sprite {
		get { return atlas == null ? null : atlas.GetSprite (spriteName); }
	}

	/// <summary>Scales the sprite to its size in the atlas.</summary>
	public virtual void MakePixelPerfect ()
	{
		if (sprite != null) {
			transform.localScale = new Vector3 (sprite.outer.width, sprite.outer.height, 1f);
		}
	}
}

public class UISlicedSprite : UISprite
{
	/// <summary>A sliced sprite keeps the size it was given, in whole pixels.</summary>
	public override void MakePixelPerfect ()
	{
		Vector3 scale = transform.localScale;
		transform.localScale = new Vector3 (Mathf.RoundToInt (scale.x), Mathf.RoundToInt (scale.y), 1f);
	}
}

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name;
		public Rect outer;
		public float paddingLeft;
		public float paddingRight;
		public float paddingTop;
		public float paddingBottom;
	}

	public List<Sprite> spriteList = new List<Sprite> ();

	public Sprite GetSprite (string name)
	{
		return spriteList.Find (s => s.name == name);
	}
}

public class UISlider : MonoBehaviour
{
	public float sliderValue;
}

public class UIAnchor : MonoBehaviour
{
	public float depthOffset;
}

public abstract class UITweener : MonoBehaviour
{
	public delegate void OnFinished (UITweener tween);

	public float duration = 1f;
	public OnFinished onFinished;
	protected float factor;
	private bool forward = true;

	public void Reset ()
	{
		factor = forward ? 0f : 1f;
		Sample (factor);
	}

	public void Play (bool forward)
	{
		this.forward = forward;
		enabled = true;
	}

	void Update ()
	{
		factor += (forward ? 1 : -1) * (duration > 0 ? Time.deltaTime / duration : 1f);
		bool finished = factor >= 1f || factor <= 0f;
		factor = Mathf.Clamp (factor, 0f, 1f);
		Sample (factor);
		if (finished) {
			enabled = false;
			if (onFinished != null) {
				onFinished (this);
			}
		}
	}

	protected abstract void Sample (float factor);

	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
	}

	/// <summary>The easing; the stand-in moves linearly whatever it is.</summary>
	public Method method;
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample (float factor)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample (float factor)
	{
		UIWidget widget = GetComponent<UIWidget> ();
		if (widget != null) {
			widget.alpha = Mathf.Lerp (from, to, factor);
		}
	}

	/// <summary>Fades the object's widget from its alpha now to alpha over duration.</summary>
	public static TweenAlpha Begin (GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = go.GetComponent<TweenAlpha> () ?? go.AddComponent<TweenAlpha> ();
		UIWidget widget = go.GetComponent<UIWidget> ();
		tween.from = widget != null ? widget.alpha : 1f;
		tween.to = alpha;
		tween.duration = duration;
		tween.factor = 0f;
		tween.Play (true);
		return tween;
	}
}

public class UIPanel : MonoBehaviour
{
	/// <summary>The visible area in the panel's space: centre x, centre y, width, height.</summary>
	public Vector4 clipRange;
}

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover;
	public Color pressed;
}

/// <summary>On a click, sends functionName to target (or its own object) with the clicked object.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick ()
	{
		(target != null ? target : gameObject).SendMessage (functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIDragPanelContents : MonoBehaviour
{
}

/// <summary>Forwards the widget's press (OnPress) to target.</summary>
public class UIForwardEvents : MonoBehaviour
{
	public GameObject target;
	public bool onPress;

	void OnPress (bool pressed)
	{
		if (onPress && target != null) {
			target.SendMessage ("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>A click sets the target active (state).</summary>
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick ()
	{
		if (target != null) {
			target.SetActive (state);
		}
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	public void ResetPosition ()
	{
	}
}

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond;
	public string namePrefix = "";
}

/// <summary>Moves a panel to a position in game time, shifting its clip range the other way.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength;

	public static SpringPanel Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPanel spring = go.GetComponent<SpringPanel> () ?? go.AddComponent<SpringPanel> ();
		spring.target = pos;
		spring.strength = strength;
		spring.enabled = true;
		return spring;
	}

	void Update ()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = before + (target - before) * Mathf.Min (1f, strength * Time.deltaTime);
		if (System.Math.Abs (target.x - after.x) < 0.01f && System.Math.Abs (target.y - after.y) < 0.01f) {
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel> ();
		if (panel != null) {
			panel.clipRange -= new Vector4 (after.x - before.x, after.y - before.y);
		}
	}
}

public static class NGUITools
{
	public static GameObject AddChild (GameObject parent)
	{
		GameObject go = new GameObject ();
		go.transform.parent = parent.transform;
		go.layer = parent.layer;
		return go;
	}

	public static T AddChild<T> (GameObject parent) where T : Component
	{
		return AddChild (parent).AddComponent<T> ();
	}

	public static BoxCollider AddWidgetCollider (GameObject go)
	{
		return go.GetComponent<BoxCollider> () ?? go.AddComponent<BoxCollider> ();
	}

	/// <summary>The nearest T on the object or above it, or null.</summary>
	public static T FindInParents<T> (GameObject go) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent) {
			T found = t.GetComponent<T> ();
			if (found != null) {
				return found;
			}
		}
		return null;
	}
}

public static class NGUIMath
{
	public static Bounds CalculateRelativeWidgetBounds (Transform trans)
	{
		return CalculateRelativeWidgetBounds (trans, trans, false, false);
	}

	/// <summary>
	/// The bounds of the widgets under child (itself included) in root's space; zero when there
	/// are none. The last flag (false in every call) is not used.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds (Transform root, Transform child, bool considerInactive, bool unused)
	{
		bool found = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget widget in child.GetComponentsInChildren<UIWidget> (considerInactive)) {
			Vector2 size = widget.relativeSize;
			foreach (Vector3 corner in new[] { Vector3.zero, new Vector3 (size.x, -size.y) }) {
				Vector3 world = widget.transform.position + Vector3.Scale (widget.transform.lossyScale, corner) - root.position;
				Vector3 p = new Vector3 (world.x / root.lossyScale.x, world.y / root.lossyScale.y, world.z / root.lossyScale.z);
				min = found ? new Vector3 (Mathf.Min (min.x, p.x), Mathf.Min (min.y, p.y), Mathf.Min (min.z, p.z)) : p;
				max = found ? new Vector3 (Mathf.Max (max.x, p.x), Mathf.Max (max.y, p.y), Mathf.Max (max.z, p.z)) : p;
				found = true;
			}
		}
		return new Bounds ((min + max) * 0.5f, max - min);
	}
}

public class UITexture : UIWidget
{
	private Material _material;
	public Texture mainTexture;

	public virtual Material material {
		get { return _material; }
		set { _material = value; }
	}
}

/// <summary>The root of a level's UI.</summary>
public class UIRoot : MonoBehaviour
{
}

/// <summary>What an input accepts: with Integer, digits and a leading minus.</summary>
public class UIInputValidator : MonoBehaviour
{
	public enum Validation
	{
		None,
		Integer,
	}

	public Validation logic;

	/// <summary>The character to add to text, 0 when it is refused.</summary>
	public char Validate (string text, char ch)
	{
		bool digit = ch >= '0' && ch <= '9' || ch == '-' && text.Length == 0;
		return logic == Validation.Integer && !digit ? (char)0 : ch;
	}
}

/// <summary>The alpha of a panel's widgets; a TweenAlpha fades it as it fades a widget.</summary>
public class UIPanelAlpha : UIWidget
{
}
