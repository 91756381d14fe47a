// Stand-in for the HTML text engine that HtmlContainer drives: HtEngine's settings and its logger
// and device registration, the Unity logger, the NGUI device (font metrics), NGUIHTML (lays its
// html out as child UILabel/UISprite widgets, line by line within maxLineWidth; knows <a href>,
// <img src>, <br>, drops other tags) and NGUILinkText (a link's text; a link sends
// HtEngine.LinkFunctionName upwards when clicked and takes the hover colour).
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace HTMLEngine
{
	public struct HtColor
	{
		public byte R, G, B, A;

		public static HtColor RGBA (byte r, byte g, byte b, byte a)
		{
			return new HtColor { R = r, G = g, B = b, A = a };
		}
	}

	public abstract class HtLogger
	{
		public abstract void Log (string message);
	}

	public abstract class HtDevice
	{
		/// <summary>The width of a text in the font of the given size.</summary>
		public abstract float MeasureWidth (string text, int size);
	}

	public static class HtEngine
	{
		public static HtColor LinkHoverColor;
		public static float LinkPressedFactor;
		public static string LinkFunctionName;
		public static string DefaultFontFace = "";
		public static int DefaultFontSize = 16;
		internal static HtLogger logger;
		internal static HtDevice device;

		public static void RegisterLogger (HtLogger logger)
		{
			HtEngine.logger = logger;
		}

		public static void RegisterDevice (HtDevice device)
		{
			HtEngine.device = device;
		}
	}
}

namespace HTMLEngine.Unity3D
{
	public class Unity3DLogger : HtLogger
	{
		public override void Log (string message)
		{
			Debug.Log (message);
		}
	}
}

namespace HTMLEngine.NGUI
{
	public class NGUIDevice : HtDevice
	{
		public override float MeasureWidth (string text, int size)
		{
			return UILabel.Ems (text) * size;
		}
	}
}

public class NGUIHTML : MonoBehaviour
{
	static readonly Regex token = new Regex ("<(/?)(\\w+)([^>]*)>|\n|[^<\n]|<");
	public int maxLineWidth;
	private string _html = "";

	public string html {
		get { return _html; }
		set {
			_html = value ?? "";
			foreach (Transform child in transform) {
				Object.DestroyImmediate (child.gameObject);
			}
			if (HTMLEngine.HtEngine.device == null) {
				Debug.LogError ("HtEngine: no device registered");
				return;
			}
			Layout ();
		}
	}

	void Layout ()
	{
		int size = HTMLEngine.HtEngine.DefaultFontSize;
		float x = 0f, runX = 0f;
		int line = 0;
		string href = null;
		StringBuilder run = new StringBuilder ();
		foreach (Match m in token.Matches (_html)) {
			string tag = m.Groups [2].Value.ToLower ();
			if (m.Groups [2].Success || m.Value == "\n") {
				Flush (run, runX, line, size, href);
				if (m.Value == "\n" || tag == "br") {
					line++;
					x = 0f;
				} else if (tag == "a") {
					href = m.Groups [1].Value == "/" ? null : Attribute (m.Groups [3].Value, "href");
				} else if (tag == "img") {
					if (maxLineWidth > 0 && x > 0f && x + size > maxLineWidth) {
						line++;
						x = 0f;
					}
					UISprite sprite = NGUITools.AddChild<UISprite> (gameObject);
					sprite.spriteName = Attribute (m.Groups [3].Value, "src");
					sprite.transform.localScale = new Vector3 (size, size, 1f);
					sprite.transform.localPosition = new Vector3 (x, -line * size);
					x += size;
				} else if (HTMLEngine.HtEngine.logger != null) {
					HTMLEngine.HtEngine.logger.Log ("HtEngine: tag <" + tag + "> dropped");
				}
				runX = x;
				continue;
			}
			float width = HTMLEngine.HtEngine.device.MeasureWidth (m.Value, size);
			if (maxLineWidth > 0 && x > 0f && x + width > maxLineWidth) {
				Flush (run, runX, line, size, href);
				line++;
				x = runX = 0f;
			}
			run.Append (m.Value);
			x += width;
		}
		Flush (run, runX, line, size, href);
	}

	void Flush (StringBuilder run, float runX, int line, int size, string href)
	{
		if (run.Length == 0) {
			return;
		}
		UILabel label = NGUITools.AddChild<UILabel> (gameObject);
		label.text = run.ToString ();
		label.transform.localScale = new Vector3 (size, size, 1f);
		label.transform.localPosition = new Vector3 (runX, -line * size);
		run.Length = 0;
		if (href != null) {
			NGUILinkText link = label.gameObject.AddComponent<NGUILinkText> ();
			link.linkText = href;
			link.isLink = true;
			NGUITools.AddWidgetCollider (label.gameObject);
		}
	}

	static string Attribute (string attributes, string name)
	{
		Match m = Regex.Match (attributes, name + "\\s*=\\s*[\"']?([^\"' ]*)");
		return m.Success ? m.Groups [1].Value : "";
	}
}

public class NGUILinkText : MonoBehaviour
{
	public string linkText;
	internal bool isLink;
	private Color normal;

	void OnClick ()
	{
		if (isLink) {
			gameObject.SendMessageUpwards (HTMLEngine.HtEngine.LinkFunctionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnHover (bool isOver)
	{
		UILabel label = GetComponent<UILabel> ();
		if (isLink && label != null) {
			HTMLEngine.HtColor hover = HTMLEngine.HtEngine.LinkHoverColor;
			normal = isOver ? label.color : normal;
			label.color = isOver ? new Color (hover.R / 255f, hover.G / 255f, hover.B / 255f, hover.A / 255f) : normal;
		}
	}
}
