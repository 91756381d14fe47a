using System.IO;
using UnityEngine;

/// <summary>
/// Where the head pictures are kept on the device; DEFINE_FILENAME is the default picture's file.
/// </summary>
public class PictureModel
{
	public const string DEFINE_FILENAME = "default.png";
	private static PictureModel instance;

	public static string selfIconPathNoName {
		get { return Application.persistentDataPath + "/HeadIcon/"; }
	}

	/// <summary>The one model; makes the picture folder.</summary>
	public static PictureModel GetInstance ()
	{
		if (instance == null) {
			instance = new PictureModel ();
		}
		Directory.CreateDirectory (selfIconPathNoName);
		return instance;
	}
}
