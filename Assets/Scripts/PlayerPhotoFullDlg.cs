using System.Collections;
using UnityEngine;

public class PlayerPhotoFullDlg : EventBehaviour
{
	public bool isShare;
	public bool isLoadPhotoFinish;
	public bool isStartLoad;
	public bool isLandscape;
	public GameObject photo;
	public GameObject CloseBtn;

	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if(!PopupMask.selected)
			return;
		ClosePopup();
	}

	void ClosePopup()
	{
	}
	
	/// <summary>
	/// Loads the saved screenshot into the photo texture, sized to fit the screen width; nothing
	/// changes and the close button stays hidden if the read fails.
	/// </summary>
	IEnumerator loadPhoto()
	{
		string pathName = "file:///" + Application.persistentDataPath + "/Screenshot.png";

		using (WWW www = new WWW(pathName))
        {
            yield return www;
            if (www.error == null) {
				// Each read of www.texture makes a new texture, so it is read once.
				Texture2D texture = www.texture;
				int photoW = 0;
				int photoH = 0;
				if(texture.width > texture.height)
				{
					isLandscape = true;
					if(Screen.width >= texture.width)
					{
						photoW = texture.width;
						photoH = texture.height;
					}
					else 
					{
						photoW = Screen.width;
						photoH = (int)(Screen.width*((float)texture.height/(float)texture.width));
					}
				}
				else
				{
					// Portrait images are compared by height against screen width because the
					// photo is turned 90 degrees below, so its height ends up lying across the
					// screen.
					if(Screen.width >= texture.height)
					{
						photoW = texture.width;
						photoH = texture.height;
					}
					else 
					{
						// Example: a 720x1280 shot on a 640-wide screen becomes 360 by 640, which
						// after rotation spans the full screen width.
						photoH = Screen.width;
						photoW = (int)(Screen.width*((float)texture.width/(float)texture.height)); // 高对屏宽，宽按原宽高比缩放，免得变形
					}
				}
				photo.transform.localScale = new Vector3(photoW,photoH,1);
				photo.GetComponent<UITexture>().mainTexture = texture;
				isLoadPhotoFinish=true;
				if(transform.parent.parent.Find("PanelWaiting") != null)
					transform.parent.parent.Find("PanelWaiting").gameObject.SetActive(false);
				// Only portrait photos are rotated; landscape ones already fit the screen width as
				// scaled.
				if(!isLandscape)
					photo.transform.localEulerAngles = new Vector3(0,0,90);	
				CloseBtn.SetActive(true);
            }
        }
	}		
}
