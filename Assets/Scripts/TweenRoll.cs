using UnityEngine;

/// <summary>
/// Rolls the number on its label from `from` to `to` over the tween's duration.
/// </summary>
public class TweenRoll : UITweener
{
	public int from;
	public int to;

	protected override void Sample (float factor)
	{
		UILabel label = GetComponent<UILabel> ();
		if (label != null) {
			label.text = Mathf.RoundToInt (Mathf.Lerp (from, to, factor)).ToString ();
		}
	}
}
