/*
 * Builds a scrolling, chat-style list inside an NGUI clipped panel. Each AddElement call can split
 * a nickname off the front of the text. It then builds an item from a role part (an icon or a
 * nickname board), an HTML bubble with an optional sliced board, and an optional progress
 * animation. The new item is stacked below the existing content. Items are queued in the order
 * they were added, so once the content grows past the height limit the oldest ones are destroyed
 * first. All placement is worked out from widget bounds relative to this transform. The panel is
 * scrolled either at once or through SpringPanel. Touches on the role, the bubble or HTML links
 * arrive through UIButtonMessage at the private handlers, which forward the stored link text to
 * configured targets with SendMessage.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("HTMLEngine/Html Container")]
[RequireComponent(typeof(UIPanel))]
public class HtmlContainer : MonoBehaviour
{
    /// <summary>
    /// Picks which edge of the clip rectangle an item is pinned to. It also sets which side of the
    /// bubble the role sits on.
    /// </summary>
    public enum Align
    {
        Left = 0,
        Right = 1,
    }

    /// <summary>
    /// Side puts the role beside the bubble and shortens the bubble's text lines by the role's
    /// width. Up and Down put the role above or below the bubble, lined up with its left or right
    /// edge.
    /// </summary>
    public enum Place
    {
        Side = 0,
        Up = 1,
        Down = 2,
    }

    /// <summary>
    /// Turns raw text into the markup given to NGUIHTML; when it is unset, text is used unchanged.
    /// Body text is passed with sendColor + 1, while nicknames are passed with nicknameColor and
    /// sendColor 0.
    /// </summary>
    public delegate string HtmlParse(string text, Color color, byte vip = 0, byte vipNew = 0, byte sendColor = 0);

    public string iconAtlasName;
    public string boardAtlasName;
    public string progressAtlasName;
    public UIAtlas icon;
    public UIAtlas board;
    public UIAtlas progress;
    public Place place;
    public string iconName;
    public string boardName;
    public string nicknameBoard;
    public string progressName;
    public string progressPrefix;
    public string defaultFontFace;
    public int defaultFontSize;
    /// <summary>
    /// Vertical gap between stacked items. It is also subtracted once per extra item when checking
    /// the height limit.
    /// </summary>
    public int padding;
    /// <summary>
    /// x, y, z, w are the left, top, right and bottom insets between the bubble board and its text.
    /// The board is sized to the text plus x+z wide and y+w high.
    /// </summary>
    public Vector4 boardBorder;
    /// <summary>
    /// Same insets for the nickname board. When there is an icon, a zero x or y instead anchors the
    /// name to the icon's right or top edge, using z or w as the inset.
    /// </summary>
    public Vector4 nicknameBorder;
    /// <summary>
    /// Only with Place.Side: lines up the role's bottom with the first text row's bottom instead of
    /// lining up the tops.
    /// </summary>
    public bool firstLineAlignBottom;
    public GameObject reminder;
    public GameObject iconTarget;
    public string iconFunctionName;
    public GameObject elementTarget;
    public string elementFunctionName;
    public GameObject linkTarget;
    public string linkFunctionName;
    public GameObject destroyTarget;
    public string destroyFunctionName;
    [HideInInspector]
    public HtmlParse htmlParse;
    [HideInInspector]
    public bool alignImmediately;
    [HideInInspector]
    public int atlasLoadFlag;
    private UIPanel _panel;
    /// <summary>
    /// True while a bottom-following spring is running, so that items added meanwhile keep
    /// following the bottom. AddElement clears it once the SpringPanel is missing or disabled.
    /// </summary>
    private bool _alignBottom;
    private int _index;
    public int progressFPS = 30;
    public float textScale = 1f;
    private UILabel.Effect fontEffect = UILabel.Effect.Outline;
    public Color nicknameColor = Color.white;
    public Color fontColor = Color.white;
    private Color fontEffectColor = new Color(1f, 1f, 1f, 0.6f);
    private Vector2 fontEffectDistance = new Vector2(0.7f, 0.7f);
    public bool splitNickname = true;
    public bool proportion = true;
    public bool restrict = true;
    /// <summary>
    /// A fraction of the clip width when proportion is on, otherwise panel units. For example, 0.7
    /// with a clip width of 400 gives a 280-unit limit.
    /// </summary>
    public float maxElementWidth = 0.7f;
    /// <summary>
    /// Height limit before old items are removed. With proportion on, 2 and a clip height of 300
    /// give 600.
    /// </summary>
    public float maximumHeight = 2f;
    public Color iconTouch = Color.grey;
    public Color elementTouch = Color.grey;
    public Color linkHover = Color.grey;
    public float linkPressedFactor = 0.5f;
    /// <summary>
    /// -1 means not computed yet. maxWidth and maxHeight are worked out once, so a later change of
    /// clip size does not change them.
    /// </summary>
    private float _maxWidth = -1f;
    private float _maxHeight = -1f;
    /// <summary>
    /// Items in insertion order, oldest at the front, which the height limit removes first.
    /// ChangeElement only acts on items still held here.
    /// </summary>
    private Queue<GameObject> children = new Queue<GameObject>();
    /// <summary>
    /// Last clip range seen, compared in Update to spot a change of size.
    /// </summary>
    private Vector4 _panelClipRange = Vector4.zero;

    /// <summary>
    /// An atlas assigned directly wins. Otherwise the atlas is looked up by name in the AssetUpdate
    /// table, giving null when absent so that HasSprite skips that part.
    /// </summary>
    private UIAtlas iconAtlas
    {
        get
        {
            if (icon != null)
            {
                return icon;
            }
            return SingletonBehaviour<AssetUpdate>.instance.atlases.ContainsKey(iconAtlasName) ? SingletonBehaviour<AssetUpdate>.instance.atlases[iconAtlasName] : null;
        }
    }

    private UIAtlas boardAtlas
    {
        get
        {
            if (board != null)
            {
                return board;
            }
            return SingletonBehaviour<AssetUpdate>.instance.atlases.ContainsKey(boardAtlasName) ? SingletonBehaviour<AssetUpdate>.instance.atlases[boardAtlasName] : null;
        }
    }

    private UIAtlas progressAtlas
    {
        get
        {
            if (progress != null)
            {
                return progress;
            }
            return SingletonBehaviour<AssetUpdate>.instance.atlases.ContainsKey(progressAtlasName) ? SingletonBehaviour<AssetUpdate>.instance.atlases[progressAtlasName] : null;
        }
    }

    private UIPanel panel
    {
        get
        {
            if (_panel == null)
            {
                _panel = GetComponent<UIPanel>();
            }
            return _panel;
        }
    }

    private float maxWidth
    {
        get
        {
            if (_maxWidth < 0f)
            {
                _maxWidth = proportion ? maxElementWidth * panel.clipRange.z : maxElementWidth;
            }
            return _maxWidth;
        }
    }

    private float maxHeight
    {
        get
        {
            if (_maxHeight < 0f)
            {
                _maxHeight = proportion ? maximumHeight * panel.clipRange.w : maximumHeight;
            }
            return _maxHeight;
        }
    }

    /// <summary>
    /// Writes the link colours and default font into HtEngine's type-level settings, so the last
    /// container to wake decides them for all. It also records the starting clip range so that
    /// Update does not realign on its first frame.
    /// </summary>
    private void Awake()
    {
        HTMLEngine.HtEngine.LinkHoverColor = HTMLEngine.HtColor.RGBA((byte)(linkHover.r * 255), (byte)(linkHover.g * 255), (byte)(linkHover.b * 255), (byte)(linkHover.a * 255)); // 颜色分量是0..1,乘255再转byte
        HTMLEngine.HtEngine.LinkPressedFactor = linkPressedFactor;
        HTMLEngine.HtEngine.LinkFunctionName = "OnLinkClicked"; // 与处理方法OnLinkClicked大小写一致
        if (!string.IsNullOrEmpty(defaultFontFace))
        {
            HTMLEngine.HtEngine.DefaultFontFace = defaultFontFace;
            HTMLEngine.HtEngine.DefaultFontSize = defaultFontSize;
        }
        if (reminder != null)
        {
            reminder.SetActive(false);
        }
        _panelClipRange = panel.clipRange;
    }

    private void Start()
    {
    }

    /// <summary>
    /// Hides the reminder once the content no longer reaches below the visible area. It realigns to
    /// the bottom when the clip size changes.
    /// </summary>
    private void Update()
    {
        if (reminder != null && reminder.activeInHierarchy)
        {
            Rect clipRect = GetClipRect();
            Bounds contentBounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
            if (clipRect.yMin < contentBounds.min.y || Mathf.Approximately(clipRect.yMin, contentBounds.min.y))
            {
                reminder.SetActive(false);
            }
        }
        // Only width and height (z, w) are compared, so scrolling, which moves only x and y, never
        // triggers this.
        if (_panelClipRange.z != panel.clipRange.z || _panelClipRange.w != panel.clipRange.w)
        {
            AlignBottom();
            _panelClipRange = panel.clipRange;
        }
    }

    /// <summary>
    /// Type-level setup that gives HtEngine its logger and its NGUI device for every container, not
    /// just this one.
    /// </summary>
    public static void RegisterHtEngine()
    {
        HTMLEngine.HtEngine.RegisterLogger(new HTMLEngine.Unity3D.Unity3DLogger());
        HTMLEngine.HtEngine.RegisterDevice(new HTMLEngine.NGUI.NGUIDevice());
    }

    public GameObject AddElement(byte vip, byte vipNew, byte sendColor, string text, bool inProgress = false)
    {
        return AddElement(vip, vipNew, sendColor, text, Align.Left, inProgress);
    }

    public GameObject AddElement(byte vip, byte vipNew, byte sendColor, string text, Align align, bool inProgress = false)
    {
        return AddElement(vip, vipNew, sendColor, text, align, null, inProgress);
    }

    public GameObject AddElement(byte vip, byte vipNew, byte sendColor, string text, string message, bool inProgress = false)
    {
        return AddElement(vip, vipNew, sendColor, text, Align.Left, message, inProgress);
    }

    /// <summary>
    /// Splits off the nickname, builds the role and the bubble, places them, stacks the item under
    /// the old content, and then scrolls and trims the list as needed. Returns the item so that
    /// ChangeElement can update it later.
    /// </summary>
    public GameObject AddElement(byte vip, byte vipNew, byte sendColor, string text, Align align, string message, bool inProgress = false)
    {
        string nickname = null;
        int colonIndex = text.IndexOf(':');
        // A leading colon is skipped and the search resumes after it, so the nickname keeps that
        // colon: ":ab:hi" gives index 3, nickname ":ab" and text "hi". With no later colon, -1 + 1
        // gives 0, so the nickname is empty and only the first character is dropped.
        if (colonIndex == 0)
        {
            colonIndex = text.Substring(1, text.Length - 1).IndexOf(':') + 1;
        }
        if (splitNickname && colonIndex != -1)
        {
            nickname = text.Substring(0, colonIndex);
            text = text.Substring(colonIndex + 1, text.Length - colonIndex - 1);
        }

        string content = htmlParse == null ? text : htmlParse(text, fontColor, vip, 0, (byte)(sendColor + 1)); // 没有昵称时气泡也要显示文字
        // With a nickname board the name is drawn on the board. Without one, the body gets a
        // leading colon.
        if (!string.IsNullOrEmpty(nickname))
        {
            string body = HasSprite(boardAtlas, nicknameBoard) ? text : ":" + text;
            content = htmlParse == null ? text : htmlParse(body, fontColor, vip, 0, (byte)(sendColor + 1));
        }

        // Captured before the new item exists. oldBounds decides where the item stacks and whether
        // the content already reached the clip bottom.
        Rect clipRect = GetClipRect();
        Bounds oldBounds = NGUIMath.CalculateRelativeWidgetBounds(transform);

        GameObject item = NGUITools.AddChild(gameObject);
        item.name = "element " + _index++;
        UISlicedSprite boardSprite = null;
        Vector2 border = Vector2.zero;

        // Holds the icon or nickname board together with the nickname text.
        GameObject role = NGUITools.AddChild(item);
        role.name = "role";
        UISprite roleSprite = null;
        NGUIHTML nicknameHtml = null;
        if (HasSprite(iconAtlas, iconName))
        {
            roleSprite = NGUITools.AddChild<UISprite>(role);
            roleSprite.atlas = iconAtlas;
            roleSprite.spriteName = iconName;
            roleSprite.MakePixelPerfect();
            if (!string.IsNullOrEmpty(nickname))
            {
                nicknameHtml = AddNickname(role, nickname, vip, vipNew);
                Bounds nameBounds = RelativeBounds(nicknameHtml.transform);
                Bounds iconBounds = RelativeBounds(roleSprite.transform);
                // With nicknameBorder.x at 0, the name's right edge sits nicknameBorder.z inside
                // the icon's right edge; otherwise its left edge sits x inside the icon's left
                // edge. y and w work the same way vertically.
                nicknameHtml.transform.localPosition += new Vector3(
                    nicknameBorder.x == 0f ? iconBounds.max.x - nicknameBorder.z - nameBounds.max.x : iconBounds.min.x + nicknameBorder.x - nameBounds.min.x,
                    nicknameBorder.y == 0f ? iconBounds.max.y - nicknameBorder.w - nameBounds.max.y : iconBounds.min.y + nicknameBorder.y - nameBounds.min.y,
                    -1f / textScale);
            }
        }
        else if (!string.IsNullOrEmpty(nickname))
        {
            nicknameHtml = AddNickname(role, nickname, vip, vipNew);
            if (HasSprite(boardAtlas, nicknameBoard))
            {
                roleSprite = NGUITools.AddChild<UISlicedSprite>(role);
                roleSprite.atlas = boardAtlas;
                roleSprite.spriteName = nicknameBoard;
                border.x = nicknameBorder.x + nicknameBorder.z;
                border.y = nicknameBorder.y + nicknameBorder.w;
                Bounds nameBounds = RelativeBounds(nicknameHtml.transform);
                // The board is the name size plus the borders: a 80x20 name with borders (6,4,6,4)
                // gives a 92x28 board.
                roleSprite.transform.localScale = new Vector3(nameBounds.size.x + border.x, nameBounds.size.y + border.y, 1f);
                roleSprite.MakePixelPerfect();
                Bounds nameBoardBounds = RelativeBounds(roleSprite.transform);
                // The name's left edge is inset by x for Left or z for Right from the board's left
                // edge, and its top by y from the board's top.
                nicknameHtml.transform.localPosition += new Vector3(
                    nameBoardBounds.min.x + (align == Align.Left ? nicknameBorder.x : nicknameBorder.z) - nameBounds.min.x,
                    nameBoardBounds.max.y - nicknameBorder.y - nameBounds.max.y,
                    -1f / textScale);
            }
        }

        GameObject element = NGUITools.AddChild(item);
        element.name = "element";
        if (HasSprite(boardAtlas, boardName))
        {
            boardSprite = NGUITools.AddChild<UISlicedSprite>(element);
            boardSprite.atlas = boardAtlas;
            boardSprite.spriteName = boardName;
            // This overwrites the nickname border sums; from here on, border holds the bubble's
            // insets.
            border.x = boardBorder.x + boardBorder.z;
            border.y = boardBorder.y + boardBorder.w;
        }

        NGUIHTML html = NGUITools.AddChild<NGUIHTML>(element);
        html.transform.localScale = Vector3.one * textScale;
        // Divided by textScale because the HTML node is scaled. For example, maxWidth 280,
        // border.x 12 and textScale 0.5 give 536.
        html.maxLineWidth = (int)((boardSprite == null ? maxWidth : maxWidth - border.x) / textScale);
        if (place == Place.Side && (nicknameHtml != null || roleSprite != null))
        {
            // The role width is in container units and is not divided by textScale.
            html.maxLineWidth -= (int)RelativeBounds(role.transform).size.x;
        }
        html.html = content;
        // The board is sized from the text bounds measured after the markup was set, then the text
        // is moved inside by the left and top insets.
        if (boardSprite != null)
        {
            Bounds textBounds = RelativeBounds(html.transform);
            boardSprite.transform.localScale = new Vector3(textBounds.size.x + border.x, textBounds.size.y + border.y, 1f);
            boardSprite.MakePixelPerfect();
            Bounds boardBounds = RelativeBounds(boardSprite.transform);
            html.transform.localPosition += new Vector3(boardBounds.min.x + boardBorder.x - textBounds.min.x, boardBounds.max.y - boardBorder.y - textBounds.max.y, -1f / textScale);
        }

        // Finds the highest bottom edge among all labels and sprites, which is the first row's
        // bottom. For example, bottoms of -20 and -40 give -20. noWidget stays true if the HTML
        // made neither kind of widget.
        bool noWidget = true;
        float firstLineBottom = 0f;
        foreach (UILabel label in html.GetComponentsInChildren<UILabel>())
        {
            Bounds labelBounds = RelativeBounds(label.transform);
            firstLineBottom = noWidget || labelBounds.min.y > firstLineBottom ? labelBounds.min.y : firstLineBottom;
            noWidget = false;
        }
        foreach (UISprite sprite in html.GetComponentsInChildren<UISprite>())
        {
            Bounds spriteBounds = RelativeBounds(sprite.transform);
            firstLineBottom = noWidget || spriteBounds.min.y > firstLineBottom ? spriteBounds.min.y : firstLineBottom;
            noWidget = false;
        }

        Bounds elementBounds = RelativeBounds(element.transform);
        if (nicknameHtml != null || roleSprite != null)
        {
            Bounds roleBounds = RelativeBounds(role.transform);
            // Sprite paddings are fractions of the outer size, so multiplying gives units:
            // paddingRight 0.1 with an outer width of 50 gives 5.
            float paddingRight = roleSprite == null ? 0f : roleSprite.sprite.paddingRight;
            float paddingLeft = roleSprite == null ? 0f : roleSprite.sprite.paddingLeft;
            float paddingTop = roleSprite == null ? 0f : roleSprite.sprite.paddingTop;
            float paddingBottom = roleSprite == null ? 0f : roleSprite.sprite.paddingBottom;
            float outerWidth = roleSprite == null ? 0f : roleSprite.sprite.outer.width;
            float outerHeight = roleSprite == null ? 0f : roleSprite.sprite.outer.height;
            if (place == Place.Side)
            {
                // Left puts the role's right edge against the bubble's left edge; Right puts its
                // left edge against the bubble's right edge. Each discounts the sprite's
                // transparent padding.
                role.transform.localPosition += new Vector3(
                    align == Align.Left ? elementBounds.min.x - paddingRight * outerWidth - roleBounds.max.x : elementBounds.max.x + paddingLeft * outerWidth - roleBounds.min.x,
                    firstLineAlignBottom && !noWidget ? firstLineBottom - paddingBottom * outerHeight - roleBounds.min.y : elementBounds.max.y - paddingTop * outerHeight - roleBounds.max.y);
            }
            else
            {
                // The role shares the bubble's left or right edge. With Up its bottom sits on the
                // bubble's top; otherwise its top sits under the bubble's bottom.
                role.transform.localPosition += new Vector3(
                    align == Align.Left ? elementBounds.min.x - roleBounds.min.x : elementBounds.max.x - roleBounds.max.x,
                    place == Place.Up ? elementBounds.max.y + paddingBottom * outerHeight - roleBounds.min.y : elementBounds.min.y - paddingTop * outerHeight - roleBounds.max.y);
            }
            // Only roles that show a nickname become clickable, and they carry the nickname as the
            // text sent by OnIconTouch. An icon without a name gets no collider.
            if (nicknameHtml != null)
            {
                NGUILinkText link = role.AddComponent<NGUILinkText>();
                link.linkText = nickname;
                if (roleSprite != null)
                {
                    UIButtonColor buttonColor = role.AddComponent<UIButtonColor>();
                    buttonColor.tweenTarget = roleSprite.gameObject;
                    buttonColor.hover = Color.white;
                    buttonColor.pressed = iconTouch;
                }
                UIButtonMessage buttonMessage = role.AddComponent<UIButtonMessage>();
                buttonMessage.target = gameObject;
                buttonMessage.functionName = "OnIconTouch";
                role.AddComponent<UIDragPanelContents>();
                NGUITools.AddWidgetCollider(role);
            }
        }

        // Done before the item is moved, since AddProgress places the animation from the bubble
        // bounds in local terms.
        if (inProgress && progressAtlas != null)
        {
            AddProgress(element, elementBounds, align);
        }

        Bounds itemBounds = RelativeBounds(item.transform);
        Vector3 position = item.transform.localPosition;
        // Left items touch the clip's left edge; Right items touch its right edge.
        position.x += align == Align.Left ? clipRect.xMin - itemBounds.min.x : clipRect.xMax - itemBounds.max.x;
        // Empty content has zero-size bounds, so the first item starts at the clip top. Later
        // items start padding below the old bottom: old bottom -120 with padding 10 puts the top
        // at -130.
        position.y += (oldBounds.size == Vector3.zero ? clipRect.yMax : oldBounds.min.y - padding) - itemBounds.max.y;
        item.transform.localPosition = position;
        children.Enqueue(item);

        if (!string.IsNullOrEmpty(message))
        {
            GameObject touchTarget = boardSprite == null ? html.gameObject : boardSprite.gameObject;
            NGUILinkText link = AddElementTouch(touchTarget, boardSprite != null);
            link.linkText = message;
        }

        Bounds newBounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
        SpringPanel spring = GetComponent<SpringPanel>();
        // A missing or finished spring ends any earlier bottom-following.
        if (spring == null || !spring.enabled)
        {
            _alignBottom = false;
        }
        // Scrolls to the new bottom only if the content used to end at or above the clip bottom
        // and now goes past it, or if a bottom spring is still running. Content already below the
        // clip bottom stays put and the reminder is shown instead.
        bool wasAboveBottom = oldBounds.min.y > clipRect.yMin || Mathf.Approximately(oldBounds.min.y, clipRect.yMin);
        if (wasAboveBottom && newBounds.min.y < clipRect.yMin || _alignBottom)
        {
            if (alignImmediately)
            {
                // The content moves up by the gap while clipRange shifts by the opposite amount,
                // so the visible area stays in place. For example, a new bottom at -350 against a
                // clip bottom at -300 shifts by 50.
                transform.localPosition += new Vector3(0f, clipRect.yMin - newBounds.min.y);
                panel.clipRange -= new Vector4(0f, clipRect.yMin - newBounds.min.y);
            }
            else
            {
                _alignBottom = true;
                SpringPanel.Begin(gameObject, transform.localPosition + new Vector3(0f, clipRect.yMin - newBounds.min.y), 18f);
            }
        }
        else if (newBounds.min.y < clipRect.yMin && reminder != null)
        {
            reminder.SetActive(true);
        }

        // The check leaves out the gaps between items. Three 200-high items with padding 10
        // measure 620; minus 20 gives 600, which is not over a 600 limit.
        if (restrict && maxHeight > 0f && children.Count > 0 && newBounds.size.y - (children.Count - 1) * padding > maxHeight)
        {
            // Removes the oldest items, subtracting each one's height plus one padding, until the
            // remaining height is within maxHeight.
            float remainingHeight = newBounds.size.y;
            while (remainingHeight > maxHeight)
            {
                GameObject oldest = children.Dequeue();
                remainingHeight -= RelativeBounds(oldest.transform).size.y + padding;
                if (destroyTarget != null && !string.IsNullOrEmpty(destroyFunctionName))
                {
                    NGUILinkText link = null;
                    Transform entry = oldest.transform.FindChild("element"); // 气泡在element下,不是条目的直接子物体
                    // Looks for a sprite in the bubble that carries an NGUILinkText, stopping
                    // early at a sliced board. Its message is reported to destroyTarget before the
                    // item goes.
                    for (int childIndex = 0; childIndex != entry.childCount; childIndex++)
                    {
                        Transform part = entry.GetChild(childIndex);
                        UISprite partSprite = part.GetComponent<UISprite>();
                        if (partSprite != null)
                        {
                            link = part.GetComponent<NGUILinkText>();
                            if (link != null && partSprite is UISlicedSprite)
                            {
                                break;
                            }
                        }
                    }
                    if (link != null)
                    {
                        destroyTarget.SendMessage(destroyFunctionName, link.linkText);
                    }
                }
                // Hidden at once because Destroy only takes effect at the end of the frame.
                oldest.SetActive(false);
                Destroy(oldest);
            }
            // The new top after removal: the old top lowered by the height taken away. If 220 was
            // removed, the top is newBounds.max.y - 220.
            float top = newBounds.max.y - (newBounds.size.y - remainingHeight);
            // If the top now sits below the clip top, the content is scrolled back up to it,
            // unless a bottom-follow is already running.
            if (!_alignBottom && top < clipRect.yMax)
            {
                if (alignImmediately)
                {
                    transform.localPosition += new Vector3(0f, clipRect.yMax - top);
                    panel.clipRange -= new Vector4(0f, clipRect.yMax - top);
                }
                else
                {
                    SpringPanel.Begin(gameObject, transform.localPosition + new Vector3(0f, clipRect.yMax - top), 18f);
                }
            }
        }
        return item;
    }

    public void ChangeElement(GameObject child, string text, bool inProgress = false)
    {
        ChangeElement(child, text, Align.Left, inProgress);
    }

    public void ChangeElement(GameObject child, string text, Align align, bool inProgress = false)
    {
        ChangeElement(child, text, align, null, inProgress);
    }

    public void ChangeElement(GameObject child, string text, string message, bool inProgress = false)
    {
        ChangeElement(child, text, Align.Left, message, inProgress);
    }

    /// <summary>
    /// Replaces an existing item's text while keeping the text's top edge and its left (or right)
    /// edge where they were.
    /// </summary>
    public void ChangeElement(GameObject child, string text, Align align, string message, bool inProgress = false)
    {
        if (!children.Contains(child))
        {
            return;
        }
        Transform element = child.transform.FindChild("element");
        if (element == null)
        {
            return;
        }
        NGUIHTML html = element.GetComponentInChildren<NGUIHTML>();
        if (html == null)
        {
            return;
        }

        // Drops everything up to the first colon. The item's role and nickname are left as they
        // are.
        int colonIndex = text.IndexOf(':');
        text = splitNickname && colonIndex != -1 ? text.Substring(colonIndex + 1, text.Length - colonIndex - 1) : text;
        Bounds before = RelativeBounds(html.transform);
        // Parsed with zero vip and sendColor values.
        html.html = htmlParse == null ? text : htmlParse(text, fontColor, 0, 0, 0);
        Bounds after = RelativeBounds(html.transform);
        // Shifts the text back so that its anchored corner is unchanged and the text grows away
        // from that corner.
        html.transform.localPosition += new Vector3(align == Align.Left ? before.min.x - after.min.x : before.max.x - after.max.x, before.max.y - after.max.y);

        // The first sliced sprite under the bubble is taken as its board and is resized with
        // boardBorder, keeping the same corner fixed.
        UISlicedSprite boardSprite = element.GetComponentInChildren<UISlicedSprite>();
        if (boardSprite != null)
        {
            Bounds boardBefore = RelativeBounds(boardSprite.transform);
            boardSprite.transform.localScale = new Vector3(after.size.x + boardBorder.x + boardBorder.z, after.size.y + boardBorder.y + boardBorder.w, 1f);
            boardSprite.MakePixelPerfect();
            Bounds boardAfter = RelativeBounds(boardSprite.transform);
            boardSprite.transform.localPosition += new Vector3(align == Align.Left ? boardBefore.min.x - boardAfter.min.x : boardBefore.max.x - boardAfter.max.x, boardBefore.max.y - boardAfter.max.y);
        }

        if (!string.IsNullOrEmpty(message))
        {
            GameObject touchTarget = boardSprite == null ? html.gameObject : boardSprite.gameObject;
            NGUILinkText link = touchTarget.GetComponent<NGUILinkText>();
            if (link == null)
            {
                link = AddElementTouch(touchTarget, boardSprite != null);
            }
            link.linkText = message;
        }
        else if (message != null)
        {
            GameObject touchTarget = boardSprite == null ? html.gameObject : boardSprite.gameObject;
            if (touchTarget.collider != null)
            {
                touchTarget.collider.enabled = false;
            }
        }

        if (progressAtlas != null)
        {
            UISpriteAnimation animation = null;
            // The progress animation is found as a direct child of the bubble, where AddProgress
            // puts it. It is added or destroyed to match inProgress.
            foreach (UISpriteAnimation candidate in element.GetComponentsInChildren<UISpriteAnimation>())
            {
                if (candidate.transform.parent == element)
                {
                    animation = candidate;
                    break;
                }
            }
            if (inProgress && animation == null)
            {
                AddProgress(element.gameObject, RelativeBounds(element), align);
            }
            else if (!inProgress && animation != null)
            {
                Destroy(animation.gameObject);
            }
        }
    }

    public void AlignBottom()
    {
        AlignBottom(false);
    }

    /// <summary>
    /// Content shorter than the clip height has its top placed at the clip top. Taller content has
    /// its bottom moved to the clip bottom, either at once or through a spring that sets
    /// _alignBottom.
    /// </summary>
    public void AlignBottom(bool immediately)
    {
        Bounds contentBounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
        Rect clipRect = GetClipRect();
        if (contentBounds.size.y <= panel.clipRange.w)
        {
            transform.localPosition += new Vector3(0f, clipRect.yMax - contentBounds.max.y);
            panel.clipRange -= new Vector4(0f, clipRect.yMax - contentBounds.max.y);
        }
        else if (immediately)
        {
            transform.localPosition += new Vector3(0f, clipRect.yMin - contentBounds.min.y);
            panel.clipRange -= new Vector4(0f, clipRect.yMin - contentBounds.min.y);
        }
        else
        {
            _alignBottom = true;
            SpringPanel.Begin(gameObject, transform.localPosition + new Vector3(0f, clipRect.yMin - contentBounds.min.y, 0f), 18f);
        }
    }

    /// <summary>
    /// clipRange holds the centre x, y and the width and height: (0,0,400,300) gives x from -200 to
    /// 200 and y from -150 to 150.
    /// </summary>
    private Rect GetClipRect()
    {
        Vector4 clip = panel.clipRange;
        float halfWidth = clip.z * 0.5f;
        float halfHeight = clip.w * 0.5f;
        return Rect.MinMaxRect(clip.x - halfWidth, clip.y - halfHeight, clip.x + halfWidth, clip.y + halfHeight);
    }

    /// <summary>
    /// All layout math works in this container's local space, using the bounds of the target's
    /// widgets.
    /// </summary>
    private Bounds RelativeBounds(Transform target)
    {
        return NGUIMath.CalculateRelativeWidgetBounds(transform, target, true, false);
    }

    /// <summary>
    /// False for a null atlas, an empty name, or a name the atlas does not contain.
    /// </summary>
    private static bool HasSprite(UIAtlas atlas, string spriteName)
    {
        return atlas != null && !string.IsNullOrEmpty(spriteName) && atlas.GetSprite(spriteName) != null;
    }

    /// <summary>
    /// The caller positions the returned nickname; it is scaled by textScale like the bubble text.
    /// </summary>
    private NGUIHTML AddNickname(GameObject parent, string nickname, byte vip, byte vipNew)
    {
        NGUIHTML nicknameHtml = NGUITools.AddChild<NGUIHTML>(parent);
        nicknameHtml.name = "nickname";
        nicknameHtml.transform.localScale = Vector3.one * textScale;
        nicknameHtml.html = htmlParse == null ? nickname : htmlParse(nickname, nicknameColor, vip, vipNew, 0);
        return nicknameHtml;
    }

    /// <summary>
    /// Right-aligned items get the animation left of the anchor, and left-aligned items get it on
    /// the right, allowing for the sprite's padding. It is centred vertically on the anchor.
    /// </summary>
    private void AddProgress(GameObject parent, Bounds anchor, Align align)
    {
        UISpriteAnimation animation = NGUITools.AddChild<UISpriteAnimation>(parent);
        animation.framesPerSecond = progressFPS;
        animation.namePrefix = progressPrefix;
        UISprite sprite = animation.GetComponent<UISprite>();
        sprite.atlas = progressAtlas;
        sprite.spriteName = progressName;
        sprite.MakePixelPerfect();
        Bounds spriteBounds = RelativeBounds(sprite.transform);
        sprite.transform.localPosition += new Vector3(
            align == Align.Right ? anchor.min.x - sprite.sprite.paddingRight * sprite.sprite.outer.width - spriteBounds.max.x : anchor.max.x + sprite.sprite.paddingLeft * sprite.sprite.outer.width - spriteBounds.min.x,
            anchor.center.y - spriteBounds.center.y);
    }

    /// <summary>
    /// Colour feedback is added only when there is a board. The collider covers the target's
    /// widgets, UIButtonMessage calls OnElementTouch here, and UIDragPanelContents lets a drag on
    /// it scroll the panel.
    /// </summary>
    private NGUILinkText AddElementTouch(GameObject touchTarget, bool hasBoard)
    {
        NGUILinkText link = touchTarget.AddComponent<NGUILinkText>();
        if (hasBoard)
        {
            UIButtonColor buttonColor = touchTarget.AddComponent<UIButtonColor>();
            buttonColor.tweenTarget = touchTarget;
            buttonColor.hover = Color.white;
            buttonColor.pressed = elementTouch;
        }
        UIButtonMessage buttonMessage = touchTarget.AddComponent<UIButtonMessage>();
        buttonMessage.target = gameObject;
        buttonMessage.functionName = "OnElementTouch";
        touchTarget.AddComponent<UIDragPanelContents>();
        NGUITools.AddWidgetCollider(touchTarget);
        return link;
    }

    /// <summary>
    /// Forwards the nickname link text from a role. It does nothing if no target or function name
    /// is set. The sender must carry an NGUILinkText.
    /// </summary>
    private void OnIconTouch(GameObject sender)
    {
        if (iconTarget == null || string.IsNullOrEmpty(iconFunctionName))
        {
            return;
        }
        iconTarget.SendMessage(iconFunctionName, sender.GetComponent<NGUILinkText>().linkText);
    }

    /// <summary>
    /// Forwards the message text stored on a touched bubble or board to elementTarget.
    /// </summary>
    private void OnElementTouch(GameObject sender)
    {
        if (elementTarget == null || string.IsNullOrEmpty(elementFunctionName))
        {
            return;
        }
        elementTarget.SendMessage(elementFunctionName, sender.GetComponent<NGUILinkText>().linkText);
    }

    /// <summary>
    /// Reached through the callback name set in Awake; forwards the clicked link's text to
    /// linkTarget.
    /// </summary>
    private void OnLinkClicked(GameObject sender)
    {
        if (linkTarget == null || string.IsNullOrEmpty(linkFunctionName))
        {
            return;
        }
        linkTarget.SendMessage(linkFunctionName, sender.GetComponent<NGUILinkText>().linkText);
    }
}
