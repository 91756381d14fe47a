/*
 * Builds a character's look from a list of equipment part codes. Create waits until any earlier
 * build has finished, then marks a build as busy. It broadcasts "Attach" with the part codes to
 * components of this object. Combine later merges the attached skinned meshes into this object's
 * renderer, broadcasts "Unload" and clears the busy flag, so a pending Create keeps waiting until
 * Combine runs. Alongside the build, ShowWingMotion loads and plays an idle clip for a wing part,
 * or removes a fly clip played earlier.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Character/Character")]
public class Character : MonoBehaviour
{
    #region GAME_DATA
    //change high heel
    private bool liftedForHighHeel = false;
    private bool first = true;
    #endregion

    /// <summary>
    /// Set while a build is in progress; only Combine clears it, and both WaitForCreate overloads
    /// spin on it.
    /// </summary>
    private bool waitingCreateFinished = false;

    /// <summary>
    /// Name of the wing motion clip currently loaded through the asset manager, so it can be
    /// unloaded on change or destroy.
    /// </summary>
    private string motionName;


    public void Create(int[] attachmentPoints)
    {
        // The coroutine is started on the AssetUpdate singleton rather than on this component, so
        // that object's lifetime drives the wait loop.
        SingletonBehaviour<AssetUpdate>.instance.StartCoroutine(WaitForCreate(attachmentPoints));
    }

    public void Create(PlayerField playerField)
    {
        SingletonBehaviour<AssetUpdate>.instance.StartCoroutine(WaitForCreate(playerField));
    }

    public IEnumerator WaitForCreate(int[] attachmentPoints)
    {
        while(waitingCreateFinished)
            yield return 1;

        waitingCreateFinished = true;

        // One slot longer than the input, and the extra last slot stays 0; for 20 parts param has
        // 21 entries and param[20] is 0.
        int[] param = new int[attachmentPoints.Length + 1];
        attachmentPoints.CopyTo(param, 0);

        //Send message to component of the same node
        gameObject.BroadcastMessage("Attach", param);

        // The wing motion is shown only when DoubleMotionAvatar finds nothing for these parts.
        if (Singleton<AvatarInformationManager>.instance.DoubleMotionAvatar(attachmentPoints) == null)
        {
            StartCoroutine(ShowWingMotion(param));
        }
	}

    public IEnumerator WaitForCreate(PlayerField playerField)
    {
        //Waiting for calling next menber function
        while (waitingCreateFinished)
            yield return 1;

        waitingCreateFinished = true;

        // A new PlayerField carries the padded copy, so the caller's parts array is not the one
        // broadcast.
        PlayerField playerFieldEft = new PlayerField();
        int[] param = new int[playerField.parts.Length + 1];
        playerField.parts.CopyTo(param, 0);
        playerFieldEft.parts = param;
        playerFieldEft.partsEft = playerField.partsEft;

        //Send message to component of the same node
        gameObject.BroadcastMessage("Attach", playerFieldEft);

        if (Singleton<AvatarInformationManager>.instance.DoubleMotionAvatar(playerField.parts) == null)
        {
            StartCoroutine(ShowWingMotion(param));
        }
	}

    #region GAME_RESOURCES
    private IEnumerator ShowWingMotion(int[] param)
    {
        // Waits one frame before acting, and does nothing at all in the StateMarry state.
        yield return 1;
        if (ModelLocator.getInstance.CurState == State.StateMarry)
        {
            yield break;
        }
        // Slot 6 of the parts holds the code used to look up the wing avatar information.
        AvatarInformationManager.AvatarInformation avtInfo = Singleton<AvatarInformationManager>.instance[param[6]];
        if (avtInfo != null && avtInfo.isAvatarWing)
        {
            motionName = avtInfo.motion;
            // The asset manager is shared, so its folder is set right before every load.
            Singleton<AssetManager<AnimationClip>>.instance.folder = "Motion";
            Singleton<AssetManager<AnimationClip>>.instance.LoadAsset(this, motionName, OnAnimationClipLoadFinish);
        }
        else if (UserMgr.getInstance.IsFlyWingMale(param[6]))
        {
            motionName = "m_flystay";
            Singleton<AssetManager<AnimationClip>>.instance.folder = "Motion";
            Singleton<AssetManager<AnimationClip>>.instance.LoadAsset(this, "m_flystay", OnAnimationClipLoadFinish);
        }
        else if (UserMgr.getInstance.IsFlyWingFemale(param[6]))
        {
            motionName = "w_flystay";
            Singleton<AssetManager<AnimationClip>>.instance.folder = "Motion";
            Singleton<AssetManager<AnimationClip>>.instance.LoadAsset(this, "w_flystay", OnAnimationClipLoadFinish);
        }
        else if (!UserMgr.getInstance.IsFlyWingMale(param[6]) || !UserMgr.getInstance.IsFlyWingFemale(param[6]))
        {
            string clipName = null;
            if (gameObject.animation.IsPlaying("m_flystay"))
            {
                clipName = "m_flystay";
            }
            else if (gameObject.animation.IsPlaying("w_flystay"))
            {
                clipName = "w_flystay";
            }
            if (!string.IsNullOrEmpty(clipName))
            {
                gameObject.animation.Stop();
                gameObject.animation.RemoveClip(clipName);
            }
            if (!string.IsNullOrEmpty(motionName))
            {
                Singleton<AssetManager<AnimationClip>>.instance.Unload(motionName, OnAnimationClipLoadFinish);
                motionName = null;
            }
        }
    }

    private void OnAnimationClipLoadFinish(AnimationClip asset, object[] args)
    {
        // The clip is added over frames 0 to ceil(length)*30; a 2.4 s clip gives ceil 3, so the
        // last frame is 90.
        gameObject.animation.AddClip(asset, asset.name, 0, Mathf.CeilToInt(asset.length) * 30);
        gameObject.animation.CrossFade(asset.name);
        // Making it the default clip lets later code read this motion's name from animation.clip.
        gameObject.animation.clip = gameObject.animation.GetClip(asset.name);
    }

    private void OnDestroy()
    {
        if (!string.IsNullOrEmpty(motionName))
        {
            Singleton<AssetManager<AnimationClip>>.instance.Unload(motionName, OnAnimationClipLoadFinish);
        }
    }

    /// <summary>
    /// Raises the character 0.03 when the shoe code in slot 4 is a high heel and lowers it when a
    /// lifted character changes to flat shoes. liftedForHighHeel makes repeated calls move only by
    /// the difference: heel then flat then heel gives +0.03, -0.03, +0.03, and heel twice moves
    /// once.
    /// </summary>
    private IEnumerator ChangHighHeel(int[] param) {   // changhighheel
        yield return 1;
		if(first) {
            first = false;
            if(UserMgr.getInstance.IsHighHeel(param[4])) {
                liftedForHighHeel = true;
                transform.position = new Vector3(transform.position.x , transform.position.y + 0.03f , transform.position.z);
            }
            else {
                liftedForHighHeel = false;
            }
        }
        else { 
            if(liftedForHighHeel) {
                if(UserMgr.getInstance.IsHighHeel(param[4])) {
                    liftedForHighHeel = true;
                }
                else {
                    transform.position = new Vector3(transform.position.x , transform.position.y - 0.03f , transform.position.z);
                    liftedForHighHeel = false;
                }
            }
            else {
                if(UserMgr.getInstance.IsHighHeel(param[4])) {
                    transform.position = new Vector3(transform.position.x , transform.position.y + 0.03f,transform.position.z);
                    liftedForHighHeel = true;
                }
                else {
                    liftedForHighHeel = false;
                }
            }
        }
	}

    /// <summary>
    /// Moves the parent by the height difference between the previous shoes in
    /// PlayerControl.shoesItemcode and the new shoes in slot 4. A previous code of 0 means no
    /// earlier shoes, so only a heel lifts it; heel to flat lowers it by 0.03, and heel to heel
    /// leaves it unchanged.
    /// </summary>
    private IEnumerator LaterCreateShoes(int[] param) {    // laterchangehighheel @ shoes
        // wait playerfield donate shoes pos , if here not wait , it will couse double highheel
        yield return 1;

        if(PlayerControl.shoesItemcode == 0) {
            if(UserMgr.getInstance.IsHighHeel(param[4])) {
                transform.parent.position = new Vector3(transform.parent.position.x , transform.parent.position.y + 0.03f ,transform.parent.position.z);   
            }
        }
        else {
            if(UserMgr.getInstance.IsHighHeel(PlayerControl.shoesItemcode)) {
                if(!UserMgr.getInstance.IsHighHeel(param[4])) {
                    transform.parent.position = new Vector3(transform.parent.position.x , transform.parent.position.y - 0.03f , transform.parent.position.z);
                }
            }
            else {
                if(UserMgr.getInstance.IsHighHeel(param[4])) {
                    transform.parent.position = new Vector3(transform.parent.position.x , transform.parent.position.y + 0.03f , transform.parent.position.z);
                }

            }
        }
    }
    #endregion
 	
	/// <summary>
	/// Gathers every child Attachment's skinned mesh and destroys each attachment object, then
	/// builds one new mesh on this object's renderer. Each submesh becomes its own CombineInstance,
	/// and the materials are collected in the same order. The renderer's bones are appended once
	/// per submesh. Passing false for mergeSubMeshes keeps one submesh per material; passing false
	/// for useMatrices ignores the attachments' transforms.
	/// </summary>
	public void Combine()
	{
		//Combine attachment
		System.Collections.Generic.List<CombineInstance> combineInstances = new System.Collections.Generic.List<CombineInstance>();
		System.Collections.Generic.List<Material> materials = new System.Collections.Generic.List<Material>(); 
		System.Collections.Generic.List<Transform> bones = new System.Collections.Generic.List<Transform>();
		
		//Collect all attachment
		Component[] attachments = gameObject.GetComponentsInChildren(typeof(Attachment));
		foreach(Attachment att in attachments)
		{
			SkinnedMeshRenderer smr = att.GetComponentInChildren<SkinnedMeshRenderer>();
			// Skips this object's own renderer, which receives the combined mesh and must not be
			// destroyed.
			if(smr != null && smr.gameObject != gameObject)
			{
				materials.AddRange(smr.materials);
				
				//Collect attachment data
				for(int i = 0; i != smr.sharedMesh.subMeshCount; ++i)
				{
					CombineInstance ci = new CombineInstance();
					ci.mesh = smr.sharedMesh;
					ci.subMeshIndex = i;
					combineInstances.Add(ci);
					
					//Get bones
					bones.AddRange(smr.bones);
				}
				
				//Destroy attachment
				GameObject.DestroyImmediate(smr.gameObject);
			}
		}
		
		//Combine mesh
		SkinnedMeshRenderer charSkinnedMesh = gameObject.GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		charSkinnedMesh.sharedMesh = new Mesh();
		charSkinnedMesh.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);

		//Set bones
		charSkinnedMesh.bones = bones.ToArray();

		//Set materials
		charSkinnedMesh.materials = materials.ToArray();
        // Bounds are recomputed every frame, so the combined skinned mesh keeps updating even when
        // off screen.
        charSkinnedMesh.updateWhenOffscreen = true;

        BroadcastMessage("Unload");
        // Clearing the busy flag last releases any WaitForCreate still looping.
        waitingCreateFinished = false;
	}
}
