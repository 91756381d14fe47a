// Stand-in for the NGUI widget kit (global namespace, as the game calls it): widgets are data
// holders (label text, sprite name, slider value, colour and alpha); tweens move their value from
// `from` to `to` over `duration` in game time and tell onFinished when done.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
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
}

public class UIInput : MonoBehaviour
{
	public string text = "";
}

public class UICheckbox : MonoBehaviour
{
	public bool isChecked;
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UISlicedSprite : UISprite
{
}

public class UIAtlas : MonoBehaviour
{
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
