/*
 * Runs a VIP membership panel: Start ticks the checkbox for the user's current level, requests VIP
 * status from the server and fills the name and currency labels. Handlers that take a Message read
 * server replies in a fixed field order, update the shared UserMgr state and reselect the level
 * checkbox. Checkbox activation goes through OnActivateN to checkVIP, which sets VIPSelect, the
 * price label and the buy button. TopUp reads VIPSelect and then either calls Recharge directly
 * through OpenSDK or first sends a token request, and the token reply also ends in Recharge.
 * Purchase callbacks and reward-claim replies only hide the waiting panel or show prompts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class PanelVIP : EventBehaviour 
{
	/// <summary>
	/// Five names, read by OpenSDK and Recharge at index VIPSelect (1 to 4), so entry 0 is never
	/// read there; field initializers run when the component is constructed, so the language reader
	/// must be loaded by then.
	/// </summary>
	private string[] strVIPName = {UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_NAME1],UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_NAME2],UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_NAME3],UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_NAME4],UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_NAME5]};
	/// <summary>
	/// Prices for levels 1 to 4 shifted to zero-based, so nVIPPrice[0] is level 1's price and
	/// callers index it with VIPSelect-1; they are copied once at construction, while checkVIP
	/// reads byPrice live.
	/// </summary>
	private int[] nVIPPrice = {Singleton<VIPManager>.instance.byPrice[1],Singleton<VIPManager>.instance.byPrice[2],Singleton<VIPManager>.instance.byPrice[3],Singleton<VIPManager>.instance.byPrice[4]};
	private int nSCItem = 210013;
	private int nZSItem = 210013;

	//GooglePlay内购配置
	private string[] productIdentifiers = new string[3]{"ixretec.xy","ixretec.bj","ixretec.hj"};
	public UILabel Labellimit;
	public UILabel LabelPrice;
	public Transform ToPupbutton;
	public GameObject PanelWMVIP;
	public GameObject PanelUCVIP;
	public GameObject CheckboxUC;
	public GameObject CheckboxDiamondMember;
	public PopupClose popupClose;
	public GameObject PanelNotice;
	public UILabel NoticeText;
	/// <summary>
	/// Stays 0 until a checkbox activation reaches checkVIP, and TopUp returns early while it is 0.
	/// </summary>
	private int VIPSelect;
	/// <summary>
	/// Set by GET_VIP_INFO_ACK and used both for the days-left label and for the prorated day count
	/// in TopUp's upgrade notice.
	/// </summary>
	private int nleftDay;

	/// <summary>
	/// Each of the store and pay-ack callbacks below hides this panel, whatever the result.
	/// </summary>
	public GameObject PanelWaiting;

	public UILabel LabelNameUC;
	public UISprite SpriteUCVIP;
	public UIButton ButtonZS;
	public UIButton ButtonSC;
	public UIButton TopUpButtonUC;

	//UI
	public UIDraggablePanel DraggablePanel;
	public UIDraggablePanel DraggableUCPanel;

	public UILabel LabelGlod;
	public UILabel LabelCoin;
	public UILabel LabelName;
	public UISprite SpritePlatform;
	public UILabel LabelPlatformname;
	public UISpriteAnimation VIPAnimation;

	//PanleReward
	public GameObject[] PanelReward;
	private void Start()
	{
		//默认选择当前VIP
		Transform TransCheckbox = this.transform.Find("VIP/Checkbox"+UserMgr.getInstance.byVIP.ToString()); // 档位勾选框在VIP页签下
		if(TransCheckbox != null)
		{
			// Sending OnClick to the checkbox is meant to reach checkVIP through OnActivateN; if
			// no child with that name exists, nothing is selected and VIPSelect stays 0.
			TransCheckbox.SendMessage("OnClick");
		}

		// The labels below use cached user state, and the VIP-info reply handler later overwrites
		// the level and selects the checkbox again.
		Singleton<ClientSocket>.instance.SendMessage((int)GameProtocol.CG_VIP_UC_REQ, 0);
		LabelName.text = UserMgr.getInstance.UserName;
		LabelNameUC.text = UserMgr.getInstance.UserName;
		LabelGlod.text = UserMgr.getInstance.GCash.ToString();
		LabelCoin.text = UserMgr.getInstance.MCash.ToString();
		// The animation prefix comes from the cached level at Start, so level 2 gives "vip2";
		// GET_VIP_INFO_ACK changes byVIP but does not update this prefix.
		VIPAnimation.namePrefix = "vip"+ UserMgr.getInstance.byVIP.ToString();
		Singleton<ClientSocket>.instance.SendMessage((int)GameProtocol.CG_INFO, (int)INFO_TYPE.INFO_TYPE_NAME_UPDATE);

		// The platform-VIP tab checkbox is shown only when the platform name equals this exact
		// string, and hidden for every other platform.
		if(Singleton<Platform>.instance.platform.platformName != "UC")
		{
			//只有UC渠道显示尊领
			CheckboxUC.SetActive(false);
		}
		else
		{
			CheckboxUC.SetActive(true);
		}
	}
	
	private void OnXGAppStorePayAck(Message message)
	{
		message.Clear();
		
		int result = 0;
		message.Pop<int>(ref result);
		// Result 0 asks the server for an order check and shows the first tip, 1 and 2 show their
		// own tips, and any other value shows nothing; the waiting panel is hidden in every case.
		switch(result)
		{
			case 0:
				//成功
				Singleton<ClientSocket>.instance.SendMessage((int)GameProtocol.CG_PACKAGE, (int)PACKAGE_TYPE.PACKAGE_TYPE_XG_PAY_ORDER_CHECK_REQ);
				PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_XG_APP_STORE_PAY_ACK_TIP1], new Vector3(0f, 90f, -250f), this.PanelNotice.transform.parent.gameObject, 0, 0, null);
				break;
			case 1:
				PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_XG_APP_STORE_PAY_ACK_TIP2], new Vector3(0f, 90f, -250f), this.PanelNotice.transform.parent.gameObject, 0, 0, null);
				break;
			case 2:
				PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_XG_APP_STORE_PAY_ACK_TIP3], new Vector3(0f, 90f, -250f), this.PanelNotice.transform.parent.gameObject, 0, 0, null);
				break;
		}
		
		PanelWaiting.SetActive(false);
	}
	
	private void OnXGAppStorePayOKAck(Message message)
	{
		PanelWaiting.SetActive(false);
	}
	
	#region Google内购回调
	
	private void purchaseFailed(string error) 
	{
		PanelWaiting.SetActive(false);
	}
	
	private void purchaseCancelled(string error) 
	{
		PanelWaiting.SetActive(false);
	}
	
	private void purchaseSuccessful(string productIdentifier, string receipt, int quantity)
	{
		string[] receiptArray = new string[4];
		for(int index = 0, begin = 0; index != 4; ++index)
		{
			// The receipt is cut into four near-equal chunks, and the first (length % 4) chunks
			// get one extra character: a 10-character receipt gives lengths 3, 3, 2, 2 starting at
			// 0, 3, 6, 8, and a 2-character receipt gives 1, 1, 0, 0.
			int length = receipt.Length / 4 + ((index < (receipt.Length % 4)) ? 1 : 0);
			receiptArray[index] = receipt.Substring(begin, length);
			begin += length;
		}
		//向服务器请求订单
		Singleton<ClientSocket>.instance.SendMessage((int)GameProtocol.CG_PACKAGE, (int)PACKAGE_TYPE.PACKAGE_TYPE_XG_APP_STORE_PAY_REQ, new object[]{Guid.NewGuid().ToString().Replace("-", string.Empty), receiptArray[0], receiptArray[1], receiptArray[2], receiptArray[3], (byte)1});
		
		PanelWaiting.SetActive(false);
	}
	#endregion
	
	private void OnDestroy()
	{

	}
	
	/// <summary>
	/// 响应请求VIP信息
	/// </summary>
	private void GET_VIP_INFO_ACK(Message msg)
	{
		msg.Clear();

		//VIPLevel
		byte VIPLevel = 0;
		string VIPLocation = string.Empty;
		byte byPlatformIsVIP = 0;
		byte byCanGetPlatformVIP = 0;
		//VIP特权信息
		int nIONameIndex = 0;
		int nStringIndex = 0;
		int nIOIndex = 0;

		//平台VIP信息
		byte byPlatformAttribute = 0;
		byte byUsing = 0;

		//VIP礼包
		byte byIsReward = 0;

		byte byUCRewardeSC = 0;
		byte byUCRewardZS = 0;

		// Fields must be popped in wire order: level byte, days-left int, location string, two
		// bytes, and the second byte is the entry count for the loop that follows.
		msg.Pop<byte>(ref VIPLevel).Pop<int>(ref nleftDay).Pop<string>(ref VIPLocation).Pop<byte>(ref byPlatformIsVIP).Pop<byte>(ref byCanGetPlatformVIP);
		UserMgr.getInstance.byVIP = VIPLevel;
		
		//VIP特权
		for(int i = 0; i < byCanGetPlatformVIP; i++)
		{
			// Each entry is three ints that overwrite the same locals on every pass, so this loop
			// only moves the reader past the entries.
			msg.Pop<int>(ref nIONameIndex).Pop<int>(ref nStringIndex).Pop<int>(ref nIOIndex);
		}
		
		//平台VIP
		msg.Pop<byte>(ref byPlatformAttribute).Pop<byte>(ref byUsing).Pop<byte>(ref byIsReward).Pop<byte>(ref byCanGetPlatformVIP);

		// byPlatformVIP becomes 0 when the platform VIP is not in use, otherwise 1 or 2 from the
		// attribute; any other attribute value leaves the previous value in place.
		if(byUsing == 0)
		{
			UserMgr.getInstance.byPlatformVIP = 0;
		}
		else if(byPlatformAttribute == 1)
		{
			UserMgr.getInstance.byPlatformVIP = 1;
		}
		else if(byPlatformAttribute == 2)
		{
			UserMgr.getInstance.byPlatformVIP = 2;
		}

		// The count used here is the fourth byte popped just above, and the gift sections below
		// follow the same pattern of a flag byte, a count and three-int entries.
		for(int i = 0; i < byCanGetPlatformVIP; i++)
		{
			msg.Pop<int>(ref nIONameIndex).Pop<int>(ref nStringIndex).Pop<int>(ref nIOIndex);
		}
		
		//首充礼包
		msg.Pop<byte>(ref byUCRewardeSC).Pop<byte>(ref byCanGetPlatformVIP);
		// First-pay gift entries: byUCRewardeSC was popped just before this count and later
		// decides whether ButtonSC is enabled.
		for(int i = 0; i < byCanGetPlatformVIP; i++)
		{
			msg.Pop<int>(ref nIONameIndex).Pop<int>(ref nStringIndex).Pop<int>(ref nIOIndex);
		}
		
		//专属礼包
		msg.Pop<byte>(ref byUCRewardZS).Pop<byte>(ref byCanGetPlatformVIP);
		// Exclusive gift entries, read only to advance past them; byUCRewardZS decides whether
		// ButtonZS is enabled.
		for(int i = 0; i < byCanGetPlatformVIP; i++)
		{
			msg.Pop<int>(ref nIONameIndex).Pop<int>(ref nStringIndex).Pop<int>(ref nIOIndex);
		}
		
		// Attribute 1 or 2 picks the platform sprite and label, and any other value leaves both as
		// they were.
		if(byPlatformAttribute == 1)
		{
			SpritePlatform.spriteName = "vvvv2";
			LabelPlatformname.text = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP1];
		}
		else if(byPlatformAttribute == 2)
		{
			SpritePlatform.spriteName = "360v2";
			LabelPlatformname.text = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP2];
		}

		// When in use, each reward button is enabled only when its flag is 1; otherwise both
		// reward buttons are greyed out and disabled, while the top-up button stays clickable in
		// both cases with a different caption.
		if(byUsing == 1)
		{
			SpriteUCVIP.spriteName = "UCVIP";
			TopUpButtonUC.transform.GetChild(1).GetComponent<UILabel>().text = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP3];
			TopUpButtonUC.GetComponent<BoxCollider>().enabled = true;
			if(byUCRewardeSC == 1)
			{
				ButtonSC.transform.GetChild(1).GetComponent<UILabel>().text = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP4];
				ButtonSC.transform.GetChild(0).GetComponent<UISlicedSprite>().spriteName = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_SPRITE1];
				ButtonSC.GetComponent<BoxCollider>().enabled = true;
			}
			else
			{
				ButtonSC.transform.GetChild(1).GetComponent<UILabel>().text = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP4];
				ButtonSC.transform.GetChild(0).GetComponent<UISlicedSprite>().spriteName = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_SPRITE2];
				ButtonSC.GetComponent<BoxCollider>().enabled = false;
			}
			
			if(byUCRewardZS == 1)
			{
				ButtonZS.transform.GetChild(1).GetComponent<UILabel>().text = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP4];
				ButtonZS.transform.GetChild(0).GetComponent<UISlicedSprite>().spriteName = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_SPRITE1];
				ButtonZS.GetComponent<BoxCollider>().enabled = true;
			}
			else
			{
				ButtonZS.transform.GetChild(1).GetComponent<UILabel>().text = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP4];
				ButtonZS.transform.GetChild(0).GetComponent<UISlicedSprite>().spriteName = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_SPRITE2];
				ButtonZS.GetComponent<BoxCollider>().enabled = false;
			}
		}
		else
		{
			SpriteUCVIP.spriteName = "UCVIPGray";
			TopUpButtonUC.transform.GetChild(1).GetComponent<UILabel>().text = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP5];
			TopUpButtonUC.GetComponent<BoxCollider>().enabled = true;
			ButtonZS.transform.GetChild(1).GetComponent<UILabel>().text = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP4];
			ButtonZS.transform.GetChild(0).GetComponent<UISlicedSprite>().spriteName = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_SPRITE2];
			ButtonZS.GetComponent<BoxCollider>().enabled = false;
			ButtonSC.transform.GetChild(1).GetComponent<UILabel>().text = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP4];
			ButtonSC.transform.GetChild(0).GetComponent<UISlicedSprite>().spriteName = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_SPRITE2];
			ButtonSC.GetComponent<BoxCollider>().enabled = false;
		}

		// Selects the checkbox for the level just received so the price and button state match the
		// updated byVIP.
		Transform TransCheckbox = this.transform.Find("VIP/Checkbox"+UserMgr.getInstance.byVIP.ToString());
		if(TransCheckbox != null)
		{
			TransCheckbox.SendMessage("OnClick");
		}

		//左边有效天数
		if(VIPLevel != 0)
		{
			// Shown only for a nonzero level: 30 days left gives "30" followed by the localized
			// suffix, and level 0 clears the label.
			Labellimit.text = nleftDay + UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP6];			
		}
		else
		{
			Labellimit.text = string.Empty;
		}
		
		// byVIPSelect is a one-shot request to open the platform tab; it is reset before the click
		// so later replies do not switch tabs again.
		if(UserMgr.getInstance.byVIPSelect == 1)
		{
			UserMgr.getInstance.byVIPSelect = 0;
			CheckboxUC.SendMessage("OnClick");
		}
	}
	
	//UI回调函数
	private void OnActivate1(bool isActivete)
	{
		// Only activation is forwarded, so the checkbox being unticked does not call checkVIP; the
		// other three handlers follow the same pattern for levels 2 to 4.
		if(isActivete == true)
		{
			checkVIP(1);
		}
	}
	
	private void OnActivate2(bool isActivete)
	{
		if(isActivete == true)
		{
			checkVIP(2);
		}
	}
	
	private void OnActivate3(bool isActivete)
	{
		if(isActivete == true)
		{
			checkVIP(3);
		}
	}

	private void OnActivate4(bool isActivete)
	{
		if(isActivete == true)
		{
			checkVIP(4);
		}
	}

	private void OnActivateVIP(bool isActivete)
	{
		if(isActivete == true)
		{
			PanelWMVIP.SetActive(true);
			PanelUCVIP.SetActive(false);

			// Restores the VIPType that OnActivateUC saved before it set the type to 4.
			Singleton<VIPDesMananger>.instance.VIPType = Singleton<VIPDesMananger>.instance.VIPOldType;
		}
	}
	
	private void OnActivateUC(bool isActivete)
	{
		if(isActivete == true)
		{
			PanelWMVIP.SetActive(false);
			PanelUCVIP.SetActive(true);
		
			// The current type is saved before being replaced with 4, so OnActivateVIP can restore
			// the level description shown before the tab switch.
			Singleton<VIPDesMananger>.instance.VIPOldType = Singleton<VIPDesMananger>.instance.VIPType;
			Singleton<VIPDesMananger>.instance.VIPType = 4;

			DraggableUCPanel.ResetPosition();
		}
	}

	private void checkVIP(int index)
	{
		//打开VIP特权
		this.PanelReward[0].SetActive(false);
		// index must be 1 to 4: every panel is hidden and then only the one at index-1 is shown,
		// which gives VIPType 0 to 3.
		this.PanelReward[1].SetActive(false);
		this.PanelReward[2].SetActive(false);
		this.PanelReward[3].SetActive(false);
		this.PanelReward[index-1].SetActive(true);

		VIPSelect = index;
		Singleton<VIPDesMananger>.instance.VIPType = index-1;

		// A price of -1 marks a level with no price: the price label is cleared and the button
		// shows TIP8, but stays clickable.
		if(Singleton<VIPManager>.instance.byPrice[index] != -1)
		{
			LabelPrice.text = "￥"+Singleton<VIPManager>.instance.byPrice[index].ToString() + UserMgr.getInstance.languageReader[LanguageKey.VIP_PRICE];

			// Button captions: no VIP gives the open caption, the same level gives renew, a higher
			// current level gives the TIP5 caption, and a lower one gives upgrade; current level 2
			// with level 3 selected takes the upgrade branch.
			if(UserMgr.getInstance.byVIP == 0)
			{
				//立即开通
				ToPupbutton.GetComponent<BoxCollider>().enabled = true;
				ToPupbutton.Find("Label").GetComponent<UILabel>().text = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP5];
			}
			else if(UserMgr.getInstance.byVIP == index)
			{
				//立即续费
				ToPupbutton.GetComponent<BoxCollider>().enabled = true;
				ToPupbutton.Find("Label").GetComponent<UILabel>().text = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP3];
			}
			else if(UserMgr.getInstance.byVIP > index)
			{
				// A current level above the selected one still enables the button, and TopUp then
				// shows a prompt for it instead of paying.
				ToPupbutton.GetComponent<BoxCollider>().enabled = true;
				ToPupbutton.Find("Label").GetComponent<UILabel>().text = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP5];
			}
			else
			{
				//立即升级
				ToPupbutton.GetComponent<BoxCollider>().enabled = true;
				ToPupbutton.Find("Label").GetComponent<UILabel>().text = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP7];
			}
		}
		else
		{
			LabelPrice.text = string.Empty;
			ToPupbutton.Find("Label").GetComponent<UILabel>().text = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_TIP8];
			ToPupbutton.GetComponent<BoxCollider>().enabled = true;
		}

		DraggablePanel.ResetPosition();
	}

	//充值
	private void TopUp()
	{
		if(VIPSelect == 0) return; // 未选档位时没有价格可读
		// VIPType 3 is only set by checkVIP(4), so the fourth level cannot be bought from this
		// button; VIPType 4 from the platform tab is not stopped here.
		if(Singleton<VIPDesMananger>.instance.VIPType == 3)
		{
			return;
		}

		// Upgrading from a paid level asks for confirmation first, and the notice panel is given
		// "OpenSDK" as the function to run when confirmed.
		if(UserMgr.getInstance.byVIP != 0 && VIPSelect > UserMgr.getInstance.byVIP)
		{
			//升级
			PanelNotice.SetActive(true);
			PanelNotice.SendMessage("SetFunctionName", "OpenSDK");
			// Remaining days are converted by price ratio and rounded up: 20 days at a current
			// price of 10 moving to a price of 30 gives 20 × 10 / 30 = 6.67, shown as 7.
			NoticeText.text = string.Format(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_TOP_UP_TOP1], Mathf.CeilToInt(nleftDay * ((float)nVIPPrice[UserMgr.getInstance.byVIP-1]/(float)nVIPPrice[VIPSelect-1])));
		}
		else if(UserMgr.getInstance.byVIP > VIPSelect)
		{
			//VIP小于现在的
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_TOP_UP_TOP2], new Vector3(0f, 90f, -10f), gameObject, -250, 0, null);
		}
		else
		{
			// Reached when the user has no VIP or picks the current level again, so it pays
			// without a notice.
			OpenSDK();
		}
	}

	/// <summary>
	/// 打开SDK
	/// </summary>
	private void OpenSDK()
	{		
		// This platform pays at once, with the stored refresh token passed under the accessToken
		// key.
		if(Singleton<Platform>.instance.platform.platformName.Equals("360"))
		{
			Dictionary<string, object> authorization = new Dictionary<string, object>();
			authorization["accessToken"] = ModelLocator.getInstance.refreshToken;
			Recharge(authorization);
		}
		else if(Singleton<Platform>.instance.IsPayRequestPlatform())
		{
			// These platforms first send a token-refresh request carrying order fields, and
			// OnGWRefreshTokenAck calls Recharge when the reply succeeds; a pay-request platform
			// that matches none of the three names sends nothing.
			if(Singleton<Platform>.instance.platform.platformName.Equals("XMW"))
			{
				// The extra field joins the server address, user id and 1 with "*", followed by
				// the product as "VIP"+level and the price as text.
				Singleton<ClientSocket>.instance.SendMessage((int)GameProtocol.CG_PACKAGE, (int)PACKAGE_TYPE.PACKAGE_TYPE_REFRESH_TOKEN_REQ, new object[]{Singleton<AndroidPlatform>.instance.appId, ModelLocator.getInstance.strIpPort+"*"+UserMgr.getInstance.userId+"*1", ModelLocator.getInstance.refreshToken, "VIP"+VIPSelect, nVIPPrice[VIPSelect-1].ToString()});
			}
			else if(Singleton<Platform>.instance.platform.platformName.Equals("Amigo"))
			{
				// The localized level name fills both name fields, and the price gets ".00"
				// appended, so 30 becomes "30.00".
				Singleton<ClientSocket>.instance.SendMessage((int)GameProtocol.CG_PACKAGE, (int)PACKAGE_TYPE.PACKAGE_TYPE_REFRESH_TOKEN_REQ, new object[]{Singleton<AndroidPlatform>.instance.appId, ModelLocator.getInstance.strIpPort+"*"+UserMgr.getInstance.userId+"*1", strVIPName[VIPSelect], strVIPName[VIPSelect], nVIPPrice[VIPSelect-1]+".00"});
			}
			else if(Singleton<Platform>.instance.platform.platformName.Equals("Vivo"))
			{
				// Colons in the address become underscores, and "00" is appended to the price, so
				// 30 is sent as "3000", the price times 100.
				Singleton<ClientSocket>.instance.SendMessage((int)GameProtocol.CG_PACKAGE, (int)PACKAGE_TYPE.PACKAGE_TYPE_REFRESH_TOKEN_REQ, new object[]{Singleton<AndroidPlatform>.instance.appId, ModelLocator.getInstance.strIpPort.Replace(":", "_")+"_"+UserMgr.getInstance.userId+"_1_3.0.1", "VIP"+VIPSelect, "VIP"+VIPSelect, nVIPPrice[VIPSelect-1]+"00"});
			}
		}
		else
		{
			// Every other platform pays directly with no authorization entries.
			Recharge();
		}
	}

	private void Recharge()
	{
		Recharge(null);
	}

	private void Recharge(Dictionary<string,object> authorization)
	{
		Dictionary<string,object> deviceinfo = new Dictionary<string,object>();
		// Authorization entries are copied first, so the fields set below overwrite any entry with
		// the same key, except accessToken, which is guarded further down.
		if(authorization != null)
		{
			foreach(string key in authorization.Keys)
			{
				deviceinfo[key] = authorization[key];
			}
		}

		int index = UserMgr.getInstance.userId.IndexOf("_");
		// uid is the part of userId after the first underscore, so "abc_123" gives "123", and an
		// id with no underscore is used whole.
		deviceinfo["uid"] = index==-1?UserMgr.getInstance.userId:UserMgr.getInstance.userId.Substring(index+1,UserMgr.getInstance.userId.Length-index-1);
		deviceinfo["userId"] = UserMgr.getInstance.userId;
		deviceinfo["userName"] = UserMgr.getInstance.UserName;
		// Coins are ten times the price, so a price of 30 gives 300.
		deviceinfo["coins"] = 10*nVIPPrice[VIPSelect-1];
		deviceinfo["money"] = nVIPPrice[VIPSelect-1];              //元
		// Product ids run from 7 for level 1 to 10 for level 4.
		deviceinfo["productId"] = 7 + (VIPSelect - 1);
		deviceinfo["productName"] = strVIPName[VIPSelect];
		if(Singleton<Platform>.instance.platform.platformName.Equals("91"))
		{
			// Only the host before the first colon is kept, so "host:port" becomes "host*1".
			deviceinfo["extInfo"] = ModelLocator.getInstance.strIpPort.Split(":".ToCharArray())[0]+"*1";
		}
		else if(Singleton<Platform>.instance.platform.platformName.Equals("4399"))
		{
			// Dots and colons both become underscores, and "_1" is appended.
			deviceinfo["extInfo"] = ModelLocator.getInstance.strIpPort.Replace(".", "_").Replace(":", "_")+"_1";
		}
		else
		{
			deviceinfo["extInfo"] = ModelLocator.getInstance.strIpPort+"*"+UserMgr.getInstance.userId+"*1";
		}
		deviceinfo["serverName"] = Msg.name;
		deviceinfo["level"] = UserMgr.getInstance.Level;
		deviceinfo["openId"] = ModelLocator.getInstance.openappid;
		if(!deviceinfo.ContainsKey("accessToken")) deviceinfo["accessToken"] = ModelLocator.getInstance.refreshToken; // 不覆盖服务器换来的accessToken
		deviceinfo["notify_ip"] = UserMgr.getInstance.testAddress;
		
		// The price is kept on UserMgr so other code can read the amount of the last recharge.
		UserMgr.getInstance.rechargeMoney = nVIPPrice[VIPSelect-1];

		//统计
		Singleton<ClientSocket>.instance.SendMessage((int)GameProtocol.GET_STATISTICS_DATA_REQ, (int)STATISTICS_DATA_TYPE.STATISTICS_DATA_TYPE_RECHARGE_REQ, new object[]{deviceinfo["money"]});

		// The order is serialized with LitJson and handed to the platform's recharge call after
		// the request-count statistic, and the socket is then flagged as in the background before
		// the popup closes.
		Singleton<Platform>.instance.platform.recharge(JsonMapper.ToJson(deviceinfo));
		Singleton<ClientSocket>.instance.background = true;
		// The panel closes right after the pay call, without waiting for the platform's result.
		popupClose.SendMessage("OnClick");

		//统计
		Singleton<ClientSocket>.instance.SendMessage((int)GameProtocol.GET_STATISTICS_DATA_REQ, (int)STATISTICS_DATA_TYPE.STATISTICS_DATA_TYPE_RECHARGE_REQ_SUM, new object[]{(int)deviceinfo["money"]});
	}
	
	private void OnGWRefreshTokenAck(Message message)
	{
		message.Clear();
		
		int nType = 0;
		message.Pop<int>(ref nType);
		// Type 0 carries a new access token and then a refresh token, which is popped straight
		// into ModelLocator's stored refreshToken; any other type shows an error and no recharge
		// happens.
		if(0 == nType)
		{
			string strAccessToken = string.Empty;
			// The access token goes into the authorization dictionary, and Recharge keeps it
			// instead of the stored refresh token because of its ContainsKey check.
			message.Pop<string>(ref strAccessToken).Pop<string>(ref ModelLocator.getInstance.refreshToken);

			Dictionary<string, object> authorization = new Dictionary<string, object>();
			authorization["accessToken"] = strAccessToken;
			Recharge(authorization);
		}
		else
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GW_REFRESH_TOKEN_ACK_TIP], new Vector3(0f, 90f, -250f), this.PanelNotice.transform.parent.gameObject, 0, 0, null);
			return;
		}
	}
	
	private void OnXGPayOrderCheckAck(Message message)
	{
		message.Clear();
		
		int nType = 0;
		message.Pop<int>(ref nType);
		// On success, the order and signature are passed to Recharge as extra entries, and subtime
		// is set to the signature string as well.
		if(0 == nType)
		{
			string strOrder = string.Empty;
			string strSignature = string.Empty;
			message.Pop<string>(ref strOrder).Pop<string>(ref strSignature);
			
			Dictionary<string,object> deviceinfo = new Dictionary<string,object>();
			deviceinfo["order"] = strOrder;
			deviceinfo["signature"] = strSignature;
			deviceinfo["subtime"] = strSignature;
			Recharge(deviceinfo);
		}
		else
		{
			PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_XG_PAY_ORDER_CHECK_ACK_TIP], new Vector3(0f, 90f, -250f), this.PanelNotice.transform.parent.gameObject, 0, 0, null);
			return;
		}
	}
	
	/// <summary>
	/// 进入UC VIP界面
	/// </summary>
	private void enterUCVIP()
	{
		// The popup closes first; the native enterVIP method is invoked only on the platform whose
		// name matches, after casting its platform object to AndroidPlatform.
		popupClose.SendMessage("OnClick");
		
		if(Singleton<Platform>.instance.platform.platformName.Equals("UC"))
		{
			AndroidPlatform androidPlatform = (AndroidPlatform)Singleton<Platform>.instance.platform;
			androidPlatform.InvokeMethod("enterVIP");
		}
	}
	
	/// <summary>
	/// 领取UC尊领礼包
	/// </summary>
	private void OnButtonZSClick()
	{
		// Sends the claim with the current platform VIP level and disables the button without
		// waiting for the reply, so it stays disabled until GET_VIP_INFO_ACK sets it again from
		// the server flag.
		Singleton<ClientSocket>.instance.SendMessage((int)GameProtocol.CG_VIP_UC_REQ, (int)UC_VIP_REQ_TYPE.UC_VIP_REQ_TYPE_SPECIFIC_REWARD, new object[]{UserMgr.getInstance.byPlatformVIP});
		
		ButtonZS.transform.GetChild(1).GetComponent<UILabel>().text = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_SC_CLICK_TIP];
		ButtonZS.transform.GetChild(0).GetComponent<UISlicedSprite>().spriteName = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_SPRITE2];
		ButtonZS.GetComponent<BoxCollider>().enabled = false;
	}

	/// <summary>
	/// 领取UC首购礼包
	/// </summary>
	private void OnButtonSCClick()
	{
		// Same as the exclusive gift claim, using the first-pay request type and ButtonSC.
		Singleton<ClientSocket>.instance.SendMessage((int)GameProtocol.CG_VIP_UC_REQ, (int)UC_VIP_REQ_TYPE.UC_VIP_REQ_TYPE_FIRST_PAY, new object[]{UserMgr.getInstance.byPlatformVIP});

		ButtonSC.transform.GetChild(1).GetComponent<UILabel>().text = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_SC_CLICK_TIP];
		ButtonSC.transform.GetChild(0).GetComponent<UISlicedSprite>().spriteName = UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_GET_VIP_INFO_ACK_SPRITE2];
		ButtonSC.GetComponent<BoxCollider>().enabled = false;
	}
	
	/// <summary>
	/// 领取UC尊贵VIP专属礼包响应
	/// </summary>
	private void GET_UC_VIP_SPECIFIC_REWARD_REQ(Message msg)
	{
		msg.Clear();
		
		byte vipType = 0;
		byte resultType = 0;
		// vipType is popped only to reach resultType, and only resultType chooses the prompt.
		msg.Pop<byte>(ref vipType).Pop<byte>(ref resultType);
		
		// Results 0 to 2 each show their own tip, and any other value shows nothing.
		switch(resultType)
		{
			case 0:
				PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_UC_VIP_SPECIFIC_REWARD_REQ_TIP1], new Vector3(0f, 90f, -10f), gameObject, -250, 0, null);
				break;
			case 1:
				PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_UC_VIP_SPECIFIC_REWARD_REQ_TIP2], new Vector3(0f, 90f, -10f), gameObject, -250, 0, null);
				break;
			case 2:
				PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_UC_VIP_SPECIFIC_REWARD_REQ_TIP3], new Vector3(0f, 90f, -10f), gameObject, -250, 0, null);
				break;
		}
	}
	
	/// <summary>
	/// 领取UC首充礼包响应
	/// </summary>
	private void GET_UC_FIRST_PAY_REWARD_ACK(Message msg)
	{
		msg.Clear();
		
		byte vipType = 0;
		byte resultType = 0;
		msg.Pop<byte>(ref vipType).Pop<byte>(ref resultType);
		
		// Results 0 to 4 each show their own tip, and any other value shows nothing.
		switch(resultType)
		{
			case 0:
				PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_UC_FIRST_PAY_REWARD_ACK_TIP1], new Vector3(0f, 90f, -10f), gameObject, -250, 0, null);
				break;
			case 1:
				PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_UC_FIRST_PAY_REWARD_ACK_TIP2], new Vector3(0f, 90f, -10f), gameObject, -250, 0, null);
				break;
			case 2:
				PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_UC_FIRST_PAY_REWARD_ACK_TIP3], new Vector3(0f, 90f, -10f), gameObject, -250, 0, null);
				break;
			case 3:
				PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_UC_FIRST_PAY_REWARD_ACK_TIP4], new Vector3(0f, 90f, -10f), gameObject, -250, 0, null);
				break;
			case 4:
				PromptDlg.getInstance.init(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_UC_FIRST_PAY_REWARD_ACK_TIP5], new Vector3(0f, 90f, -10f), gameObject, -250, 0, null);
				break;
		}
	}
	
	private void OnAvatarTip()
	{

	}

	private void OnApplicationPause(bool pause)
	{

	}
}
