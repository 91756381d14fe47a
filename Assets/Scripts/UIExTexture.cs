/*
 * Shows an image chosen by name: a file in a local folder, a download request when the file is
 * missing, or a shared default texture. Setting textureName picks one of these paths, and
 * LoadTexture reads the file asynchronously. mTextureName also holds the "downloading" and
 * "httpLoading" markers, which LoadTexture and OnDisable clear again.
 */
using UnityEngine;
using System.IO;
using System.Collections;

public class UIExTexture : UITexture
{
	public UIExTexture()
	{
	}
	#region StandardOverride
	public override Material material
	{
		set
		{
			// Each assigned material is copied, so changes made through this widget stay off the
			// source material; null passes through as is.
			base.material = (value == null) ? value :new Material(value);
		}
		get
		{
			return base.material;
		}
	}
	#endregion

	string mTextureName;
	public string textureName
	{
		set{
			// Sets on an inactive or disabled object are dropped, because coroutines cannot start
			// there.
			if(!gameObject.activeInHierarchy || !enabled)
				return;

			if(mTextureName==value)
				return;
			
			// While a file load is in progress, every new name is ignored until LoadTexture
			// finishes and replaces the marker, or the object is deactivated.
			if(mTextureName == "httpLoading")
				return;
			
			if(!string.IsNullOrEmpty(value))
			{
				if(File.Exists(PictureModel.selfIconPathNoName + value))
				{
					mainTexture = null;
					StartCoroutine(LoadTexture(value));
				}else
				{
					// Once the marker is "downloading", later sets for missing files request
					// nothing and only fill in the default texture.
					if(mTextureName!="downloading")
					{
						Singleton<PictureChatManager>.instance.DownloadFile(value);
						mTextureName = "downloading";

					}else
					{
						if(mainTexture==null)
							mainTexture = Singleton<PictureChatManager>.instance.defaultTexture;
					}
				}
			}else
			{
				// A null or empty name means the default image: use the cached texture, load its
				// file, or download it.
				if(mTextureName!=PictureModel.DEFINE_FILENAME)
				{
					if(Singleton<PictureChatManager>.instance.defaultTexture!=null)
					{
						mainTexture = Singleton<PictureChatManager>.instance.defaultTexture;
						mTextureName = PictureModel.DEFINE_FILENAME;
					}else if(File.Exists(PictureModel.selfIconPathNoName + PictureModel.DEFINE_FILENAME))
					{
						if(mainTexture==null && string.IsNullOrEmpty(value))
							StartCoroutine(LoadTexture(PictureModel.DEFINE_FILENAME));
					}else
					{
						if(mTextureName!="downloading")
						{
							Singleton<PictureChatManager>.instance.DownloadFile(PictureModel.DEFINE_FILENAME);
							mTextureName="downloading";
						}
					}
				}
			}
		}
		get{return mTextureName;}
	}

	IEnumerator LoadTexture(string name)
	{
		if(name == PictureModel.DEFINE_FILENAME && Singleton<PictureChatManager>.instance.defaultTexture != null)
		{
			mainTexture = Singleton<PictureChatManager>.instance.defaultTexture;
			mTextureName = name;
			yield break;
		}
		
		PictureModel.GetInstance();
		mTextureName = "httpLoading";
		string url = "file:///"+PictureModel.selfIconPathNoName + name;
		using (WWW www = new WWW(url))
		{
			yield return www;
			if (www.isDone && (string.IsNullOrEmpty(www.error) == true))
			{
				// A successful load of the default file caches it for every instance, so later
				// default loads take the shortcut above.
				if(name==PictureModel.DEFINE_FILENAME)
					Singleton<PictureChatManager>.instance.defaultTexture = www.texture;
				mainTexture = www.texture;
				mTextureName = name;
			}else
			{
				yield return 1;
				Debug.Log(www.error);
				// Clearing the name on failure lets a later set of the same name retry.
				mTextureName = null;
			}
		}
	}

	void OnDisable()
	{
		// Deactivation stops LoadTexture; the marker goes with it so a later set loads again.
		if(mTextureName == "httpLoading")
			mTextureName = null;
	}

	void OnDestroy()
	{
		if(mainTexture!=null)
		{
			SingletonBehaviour<AssetUpdate>.instance.waitingUnload++;
			SingletonBehaviour<AssetUpdate>.instance.waitingUnload--;
		}
	}
}
