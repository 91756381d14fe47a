/*
 * Builds the shop level and its VIP popup. BuildShop makes the rift shop and the goods with their
 * purchase buttons, then the notice and waiting panels, which it hands to BuildVIP so the popup
 * shares them; ButtonVIP then targets the popup BuildVIP returns. BuildVIP fills PanelVIP's
 * fields, uses Tab for its radio checkboxes and GiftButton for clickable buttons, and binds its
 * replies.
 */
using UnityEngine;

/// <summary>
/// The shop level ("Shopping Mall"): the rift balance, a product with its buy buttons and the VIP
/// panel, which ButtonVIP opens.
/// </summary>
public static partial class Scenes
{
	static void BuildShop ()
	{
		GameObject panel = UIRoot ();
		// RiftLabel is created on panel, not under RiftShop, and is handed to RiftShop as a field.
		Child<RiftShop> ("RiftShop", panel).RiftLabel = Child<UILabel> ("RiftLabel", panel);
		GameObject goods = Child ("Goods", panel);
		// goods stays inactive while PurchaseButtonStyle is added and filled, so Unity holds back
		// its Awake and OnEnable until goods is reactivated below, when all five fields are
		// already set.
		goods.SetActive (false);
		PurchaseButtonStyle style = goods.AddComponent<PurchaseButtonStyle> ();
		style.ButtonBuy = Button ("ButtonBuy", goods, "购买");
		style.ButtonOther = Button ("ButtonOther", goods, "试穿");
		style.ButtonSend = Button ("ButtonSend", goods, "赠送");
		style.ButtonCart = Button ("ButtonCart", goods, "购物车");
		style.product = Child ("product", goods);
		goods.SetActive (true);
		NoticeDlg notice = BuildNotice (panel);
		GameObject waiting = Child ("PanelWaiting", panel);
		waiting.SetActive (false);
		GameObject vip = BuildVIP (panel, notice, waiting);
		Button ("ButtonVIP", panel, "VIP").AddComponent<UIButtonActivate> ().target = vip;
	}

	/// <summary>
	/// The VIP popup (closed): the VIP tab with its tier checkboxes "VIP/Checkbox1".."4", reward
	/// panels and top-up button, the UC tab with its gift buttons, the tab checkboxes and the close
	/// button; its replies are bound on it.
	/// </summary>
	static GameObject BuildVIP (GameObject panel, NoticeDlg notice, GameObject waiting)
	{
		GameObject go = Child ("PanelVIP", panel);
		go.SetActive (false);
		go.AddComponent<Popup> ();
		PanelVIP vip = go.AddComponent<PanelVIP> ();
		// The notice points back at the VIP popup through TempPanel, and the popup takes the same
		// notice and waiting panels that the shop made.
		notice.TempPanel = go;
		vip.PanelNotice = notice.gameObject;
		vip.NoticeText = notice.text;
		vip.PanelWaiting = waiting;
		vip.popupClose = Child<PopupClose> ("ButtonClose", go);
		vip.LabelName = Child<UILabel> ("LabelName", go);
		vip.LabelGlod = Child<UILabel> ("LabelGlod", go);
		vip.LabelCoin = Child<UILabel> ("LabelCoin", go);
		vip.VIPAnimation = Child<UISpriteAnimation> ("VIPAnimation", go);
		GameObject tabs = Child ("Tabs", go);
		// Both top tabs share Tabs as their radio root, so only one of VIP and UC is checked at a
		// time, and each change goes to its PanelVIP handler.
		vip.CheckboxDiamondMember = Tab ("CheckboxDiamondMember", tabs, go, "OnActivateVIP");
		vip.CheckboxUC = Tab ("CheckboxUC", tabs, go, "OnActivateUC");
		vip.PanelWMVIP = Child ("VIP", go);
		vip.Labellimit = Child<UILabel> ("Labellimit", vip.PanelWMVIP);
		vip.LabelPrice = Child<UILabel> ("LabelPrice", vip.PanelWMVIP);
		vip.ToPupbutton = Button ("ToPupbutton", vip.PanelWMVIP, "").transform;
		vip.DraggablePanel = Child<UIDraggablePanel> ("DraggablePanel", vip.PanelWMVIP);
		vip.PanelReward = new GameObject[4];
		// i runs from 1 to 4. For i = 1 the tier checkbox is Checkbox1, which sends OnActivate1;
		// its panel PanelReward1 is stored at PanelReward[0], and its label reads strDes[1]. So
		// strDes must have entries 1 to 4.
		for (int i = 1; i <= 4; i++) {
			// These tier checkboxes form their own group under PanelWMVIP, apart from the two top
			// tabs.
			Tab ("Checkbox" + i, vip.PanelWMVIP, go, "OnActivate" + i);
			vip.PanelReward [i - 1] = Child ("PanelReward" + i, vip.PanelWMVIP);
			Child<UILabel> ("Label", vip.PanelReward [i - 1]).text = Singleton<VIPManager>.instance.strDes [i];
			vip.PanelReward [i - 1].SetActive (false);
		}
		vip.PanelUCVIP = Child ("UC", go);
		vip.LabelNameUC = Child<UILabel> ("LabelNameUC", vip.PanelUCVIP);
		vip.SpriteUCVIP = Child<UISprite> ("SpriteUCVIP", vip.PanelUCVIP);
		vip.SpritePlatform = Child<UISprite> ("SpritePlatform", vip.PanelUCVIP);
		vip.LabelPlatformname = Child<UILabel> ("LabelPlatformname", vip.PanelUCVIP);
		vip.ButtonZS = GiftButton ("ButtonZS", vip.PanelUCVIP);
		vip.ButtonSC = GiftButton ("ButtonSC", vip.PanelUCVIP);
		vip.TopUpButtonUC = GiftButton ("TopUpButtonUC", vip.PanelUCVIP);
		vip.DraggableUCPanel = Child<UIDraggablePanel> ("DraggableUCPanel", vip.PanelUCVIP);
		// The UC tab starts hidden and the VIP tab is left shown.
		vip.PanelUCVIP.SetActive (false);
		ClientBehaviour replies = go.AddComponent<ClientBehaviour> ();
		// Replies are keyed by a protocol group and a sub number, mostly the request type plus
		// one; the first and last bindings use plain numbers.
		Bind (replies, (int)GameProtocol.CG_VIP_UC_REQ, 1, vip, "GET_VIP_INFO_ACK");
		Bind (replies, (int)GameProtocol.CG_VIP_UC_REQ, (int)UC_VIP_REQ_TYPE.UC_VIP_REQ_TYPE_SPECIFIC_REWARD + 1, vip, "GET_UC_VIP_SPECIFIC_REWARD_REQ");
		Bind (replies, (int)GameProtocol.CG_VIP_UC_REQ, (int)UC_VIP_REQ_TYPE.UC_VIP_REQ_TYPE_FIRST_PAY + 1, vip, "GET_UC_FIRST_PAY_REWARD_ACK");
		Bind (replies, (int)GameProtocol.CG_PACKAGE, (int)PACKAGE_TYPE.PACKAGE_TYPE_REFRESH_TOKEN_REQ + 1, vip, "OnGWRefreshTokenAck");
		Bind (replies, (int)GameProtocol.CG_PACKAGE, (int)PACKAGE_TYPE.PACKAGE_TYPE_XG_APP_STORE_PAY_REQ + 1, vip, "OnXGAppStorePayAck");
		Bind (replies, (int)GameProtocol.CG_PACKAGE, (int)PACKAGE_TYPE.PACKAGE_TYPE_XG_PAY_ORDER_CHECK_REQ + 1, vip, "OnXGPayOrderCheckAck");
		Bind (replies, (int)GameProtocol.CG_PACKAGE, 7, vip, "OnXGAppStorePayOKAck");
		return go;
	}

	/// <summary>A radio checkbox that tells the VIP panel function(bool).</summary>
	static GameObject Tab (string name, GameObject parent, GameObject receiver, string function)
	{
		// radioButtonRoot is the parent, so only checkboxes sharing that parent form one group.
		UICheckbox checkbox = Child<UICheckbox> (name, parent);
		checkbox.radioButtonRoot = parent.transform;
		checkbox.eventReceiver = receiver;
		checkbox.functionName = function;
		return checkbox.gameObject;
	}

	/// <summary>A UIButton with its collider, background (child 0) and label (child 1).</summary>
	static UIButton GiftButton (string name, GameObject parent)
	{
		UIButton button = Child<UIButton> (name, parent);
		// The BoxCollider gives the button a collider to receive clicks on.
		button.gameObject.AddComponent<BoxCollider> ();
		Child<UISlicedSprite> ("Background", button.gameObject);
		Child<UILabel> ("Label", button.gameObject);
		return button;
	}
}
