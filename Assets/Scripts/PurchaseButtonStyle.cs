/*
 * Arranges a shop item's purchase buttons once, in Awake. With ShopType 1, the Other and Send
 * buttons are hidden and Buy and Cart move to fixed x positions; Buy's z also becomes -2. Any
 * other shop type only sets the product's z to -2.
 */
using UnityEngine;

public class PurchaseButtonStyle : MonoBehaviour {

#region  属性
    public GameObject[] PurchaseButtonStyleObject;
    public GameObject ButtonBuy;
    public GameObject ButtonOther;
    public GameObject ButtonSend;
    public GameObject ButtonCart;
    public GameObject product;
    private class PurchaseButtonStyleData
    {
        public PurchaseButtonStyleData() {
     
        }
    }

    PurchaseButtonStyleData data = new PurchaseButtonStyleData();

#endregion



#region 方法

    void Awake()
    {
        if (ModelLocator.getInstance.ShopType == 1)
        {          
            ButtonOther.SetActive(false);
            ButtonSend.SetActive(false);
            ButtonBuy.transform.localPosition = new Vector3(59.6f, ButtonBuy.transform.localPosition.y, -2f);
            ButtonCart.transform.localPosition = new Vector3(126.1f, ButtonCart.transform.localPosition.y, ButtonCart.transform.localPosition.z);
        }
        else
        {
            product.transform.localPosition = new Vector3(product.transform.localPosition.x, product.transform.localPosition.y, -2f);
        }

        // Applied after the layout, so Send and Other end up hidden under the shield system in
        // every shop type.
        if (UserMgr.getInstance.isShieldSystem)
        {
            ButtonSend.SetActive(false);
            ButtonOther.SetActive(false);
        }
    }

#endregion

}
