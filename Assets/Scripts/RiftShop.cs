/*
 * Shows RCash each frame in white label markup.
 */
using UnityEngine;

public class RiftShop : MonoBehaviour {
	public UILabel RiftLabel;
	void Update(){
		RiftLabel.text = "[FFFFFF]"+ UserMgr.getInstance.RCash.ToString();
	}
}
