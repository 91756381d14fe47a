using UnityEngine;

/// <summary>
/// The dancers' views: the male and female dancer prefabs, the item placeholders (an item's mesh
/// marked with its slot), the effects the dancers wear and their dance clips. Art is blank.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// A dancer: its Character, an Animation, the renderer of the combined outfit, the bones under
	/// "Bip01" and twenty Attachment slots, named after their PlayerPart (the couple screens look a
	/// part up by that name) or "Slot" and the index, each marked with its slot
	/// and showing its part.
	/// </summary>
	static GameObject BuildDancer (string name)
	{
		GameObject dancer = new GameObject (name);
		dancer.AddComponent<Animation> ();
		dancer.AddComponent<SkinnedMeshRenderer> ();
		GameObject bip = Child ("Bip01", dancer);
		Child ("Bip01 Head", bip).transform.localPosition = new Vector3 (0, 1.6f, 0);
		Child ("Bip01 Footsteps", bip).transform.localPosition = new Vector3 (0.1f, 0, 0.2f);
		dancer.AddComponent<AllBones> ();
		dancer.AddComponent<Character> ();
		for (int i = 0; i < 20; i++) {
			GameObject slot = Child (System.Enum.IsDefined (typeof(PlayerPart), i) ? ((PlayerPart)i).ToString () : "Slot" + i, dancer);
			Attachment attachment = slot.AddComponent<Attachment> ();
			attachment.resourcePath = "Avatar";
			attachment.root = dancer;
			attachment.boneRoot = bip;
			attachment.attachmentField = slot.AddComponent<AttachmentField> ();
			attachment.attachmentField.point = i;
			slot.AddComponent<AvatarPartAnim> ().avatarPart = slot;
		}
		return dancer;
	}

	/// <summary>
	/// An item of the item table: its mesh (an AttachmentField on the item's slot and a renderer
	/// with one material named after the item, skinned to "Bip01"). Unknown items have none.
	/// </summary>
	static GameObject BuildItem (string path)
	{
		string code = path.Substring (path.LastIndexOf ('/') + 1);
		int itemCode;
		ItemInformationManager.ItemInformation item = int.TryParse (code, out itemCode) ? ItemInformationManager.instance [itemCode] : null;
		if (item == null) {
			return null;
		}
		GameObject root = new GameObject (code);
		GameObject mesh = Child ("mesh", root);
		AttachmentField field = mesh.AddComponent<AttachmentField> ();
		field.point = item.smallType % AvatarPart.MaxPerPart;
		field.itemCode = itemCode;
		SkinnedMeshRenderer renderer = mesh.AddComponent<SkinnedMeshRenderer> ();
		renderer.sharedMesh = new Mesh ();
		renderer.sharedMaterials = new Material[] { new Material (Shader.Find ("Diffuse")) };
		renderer.sharedMaterials [0].name = code;
		renderer.bones = new Transform[] { Child ("Bip01", root).transform };
		return root;
	}

	/// <summary>
	/// The VIP ring at a dancer's feet: a child whose material takes the VIP level's texture.
	/// </summary>
	static GameObject BuildVipRound ()
	{
		GameObject ring = new GameObject ("vip_round");
		Renderer renderer = Child<Renderer> ("ring", ring);
		renderer.sharedMaterials = new Material[] { new Material (Shader.Find ("Particles/Additive")) };
		renderer.sharedMaterials [0].name = "vip_round";
		return ring;
	}

	/// <summary>
	/// An item's effect: one piece worn on the head ("name_Bip01 Head").
	/// </summary>
	static GameObject BuildEffect (string path)
	{
		string name = path.Substring (path.LastIndexOf ('/') + 1);
		GameObject effect = new GameObject (name);
		Child (name + "_Bip01 Head", effect);
		return effect;
	}

	/// <summary>
	/// A dance clip, two seconds long.
	/// </summary>
	static AnimationClip BuildClip (string path)
	{
		AnimationClip clip = new AnimationClip ();
		clip.name = path.Substring (path.LastIndexOf ('/') + 1);
		clip.length = 2f;
		return clip;
	}
}
