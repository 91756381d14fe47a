/*
 * Keeps an item border's quality sprite and star display in step with an item code, recomputed
 * every LateUpdate. The code is either the fixed nItemCode (ItemCode) or parsed from
 * resourceLoad.resourceName (ResourceLoad), and None disables updates. isDefault picks catalogue
 * data from ItemInformationManager; otherwise the backpack copy supplies quality, and the star
 * count comes from starArray for that quality. Stars appear only for a non-zero count on a
 * permanent item, which is judged by text matching a localized string. OnEnable and OnDisable hide
 * the border by zero scale and restore the saved scale.
 */
using UnityEngine;
using System;

public class PropsBorder : MonoBehaviour
{
	public GameObject[] PropsBorderGameObject;
	public UISlicedSprite SpriteQuality;
	public int nItemCode;
	private enum PropsBorderGameObjectFlag
	{
		/// <summary>
		/// Index in PropsBorderGameObject of the label holding the item's time text.
		/// </summary>
		ITEM_TIME = 0,
	}
	public ResourceLoad resourceLoad;
	public PropsBorderData data = new PropsBorderData();
	
 	public enum ItemCodeType
	{
		None,
        ResourceLoad,
		ItemCode,
	}
	public ItemCodeType itemCodeType = ItemCodeType.ResourceLoad;
	public Transform GameObjectStar;
	public Transform GameObjectStarBack;
	/// <summary>
	/// Star position restored each time a new star value is played.
	/// </summary>
	public Vector3 starVector3 = new Vector3(42.3f,51.01f,-2f);
	public bool isDefault = true;
	private TweenRoll tweenRollStar;
	
	/// <summary>
	/// True when there is no first object or it lacks a UILabel. Otherwise true only when the label
	/// text contains the localized PANEL_VIP_NEW_INFO_TIP1 string.
	/// </summary>
	bool isPermanent
	{
		get {
			if(PropsBorderGameObject.Length > 0 && PropsBorderGameObject[(int)PropsBorderGameObjectFlag.ITEM_TIME].GetComponent<UILabel>() != null)
				return PropsBorderGameObject[(int)PropsBorderGameObjectFlag.ITEM_TIME].GetComponent<UILabel>().text.Contains(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_NEW_INFO_TIP1]);
			return true;
		}
	}

    void Start()
    {
		// Stars start hidden until LateUpdate decides. Start runs before the first LateUpdate, so
		// tweenRollStar is cached before PlayScoreAnim uses it.
		GameObjectStar.gameObject.SetActive (false);
		GameObjectStarBack.gameObject.SetActive (false);
		tweenRollStar = GameObjectStar.gameObject.GetComponent <TweenRoll>();
		GameObjectStar.localPosition = starVector3;
    }
	
	/// <summary>
	/// Zero scale means no scale has been recorded yet. The first enable records the current scale,
	/// and later enables restore it, undoing the zero scale set in OnDisable.
	/// </summary>
	void OnEnable()
	{
		if(data.localScale == Vector3.zero)
		{
			data.localScale = transform.localScale;
		}
		else
		{
			transform.localScale = data.localScale;
		}
	}
	
	/// <summary>
	/// Records the scale if none was recorded yet, then collapses to zero so the border draws
	/// nothing while disabled.
	/// </summary>
	void OnDisable()
	{
		if(data.localScale == Vector3.zero)
		{
			data.localScale = transform.localScale;
		}
		transform.localScale = Vector3.zero;
	}

	void LateUpdate()
	{
		if(itemCodeType == ItemCodeType.None)
			return;
        if (itemCodeType == ItemCodeType.ItemCode)
        {
			if(isDefault)
			{
	            if (Singleton<ItemInformationManager>.instance[nItemCode] != null)
	            {
					SpriteQuality.spriteName = "Quality" + Singleton<ItemInformationManager>.instance[nItemCode].quality; 
					if(Singleton<ItemInformationManager>.instance[nItemCode].star == 0 || !isPermanent)
						{
							GameObjectStar.gameObject.SetActive(false);
							GameObjectStarBack.gameObject.SetActive(false);
						}
						else
							PlayScoreAnim(Singleton<ItemInformationManager>.instance[nItemCode].star);
		            
	            }
			}
			else if (Singleton<BackpackManager>.instance[nItemCode] != null)
            {
                SpriteQuality.spriteName = "Quality" + Singleton<BackpackManager>.instance[nItemCode].quality;
				// The backpack copy takes its star count from the catalogue's starArray at the
				// backpack quality, and its permanence from the backpack date text instead of the
				// time label.
				if(Singleton<ItemInformationManager>.instance[nItemCode].starArray(Singleton<BackpackManager>.instance[nItemCode].quality) == 0 || !Singleton<BackpackManager>.instance[nItemCode].date.Contains(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_NEW_INFO_TIP1]))
					{
						GameObjectStar.gameObject.SetActive(false);
						GameObjectStarBack.gameObject.SetActive(false);
					}
					else
						PlayScoreAnim(Singleton<ItemInformationManager>.instance[nItemCode].starArray(Singleton<BackpackManager>.instance[nItemCode].quality));
            }
        }
		else if(itemCodeType == ItemCodeType.ResourceLoad)
		{
			if(resourceLoad != null && resourceLoad.resourceName != null)
			{
				// Re-parsed every frame; a non-numeric resourceName makes int.Parse throw.
				nItemCode = int.Parse(resourceLoad.resourceName);
				if (Singleton<ItemInformationManager>.instance[nItemCode] != null)
				{
					if(isDefault)
					{
						SpriteQuality.spriteName = "Quality" + Singleton<ItemInformationManager>.instance[nItemCode].quality;
						if(Singleton<ItemInformationManager>.instance[nItemCode].star == 0 || !isPermanent)
						{
							GameObjectStar.gameObject.SetActive(false);
							GameObjectStarBack.gameObject.SetActive(false);
						}
						else
							PlayScoreAnim(Singleton<ItemInformationManager>.instance[nItemCode].star);
					}
					else if(Singleton<BackpackManager>.instance[nItemCode] != null)
					{
						SpriteQuality.spriteName = "Quality" + Singleton<BackpackManager>.instance[nItemCode].quality;
						if(Singleton<ItemInformationManager>.instance[nItemCode].starArray(Singleton<BackpackManager>.instance[nItemCode].quality) == 0 || !Singleton<BackpackManager>.instance[nItemCode].date.Contains(UserMgr.getInstance.languageReader[LanguageKey.PANEL_VIP_NEW_INFO_TIP1]))
						{
							GameObjectStar.gameObject.SetActive(false);
							GameObjectStarBack.gameObject.SetActive(false);
						}
						else
							PlayScoreAnim(Singleton<ItemInformationManager>.instance[nItemCode].starArray(Singleton<BackpackManager>.instance[nItemCode].quality));
					}
				}
			}
			else
			{
				// No resource name: quality falls back to "Quality0" and the stars are hidden.
				SpriteQuality.spriteName = "Quality0";
				GameObjectStar.gameObject.SetActive (false);
				GameObjectStarBack.gameObject.SetActive(false);
			}
		}
    }
	
	/// <summary>
	/// Shows the stars, but restarts the roll only when score differs from the current target.
	/// Calling it every frame with 3 keeps the tween running; a change to 4 sets from and to to 4,
	/// resets, restores the position and plays.
	/// </summary>
	void PlayScoreAnim(int score)
	{
		GameObjectStar.gameObject.SetActive(true);
		GameObjectStarBack.gameObject.SetActive(true);
		if(score != tweenRollStar.to)
		{
			tweenRollStar.from = score;
			tweenRollStar.to = score;
			tweenRollStar.Reset();
			GameObjectStar.localPosition = starVector3;
			tweenRollStar.Play(true);
		}
	}
	
    public class PropsBorderData
	{
		public byte quality;
		public byte permissions;
		/// <summary>
		/// Vector3.zero marks a scale that has not yet been recorded by OnEnable or OnDisable.
		/// </summary>
		public Vector3 localScale = Vector3.zero;
	}
}
