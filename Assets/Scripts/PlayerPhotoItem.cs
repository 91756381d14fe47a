using System.Collections;
using UnityEngine;

public class PlayerPhotoItem : EventBehaviour
{
	public GameObject photo;
	public string TargetPhotoURL = string.Empty;

	void Start ()
	{
	}
	
	/// <summary>
	/// Shows a picture from persistent storage named by TargetPhotoURL; on a read error the texture
	/// is left unchanged.
	/// </summary>
	IEnumerator loadPhoto()
	{
		string pathName = "file:///" + Application.persistentDataPath + "/" + TargetPhotoURL;

		using (WWW www = new WWW(pathName))
        {
            yield return www;
            if (www.error == null) {
				photo.GetComponent<UITexture>().mainTexture = www.texture;
            }
        }
	}		
}
