/*
 * Loads the equipment prefab for one slot of a character and grafts its skinned mesh and effect
 * children onto the character's bones. Attach reads this slot's item code from an int array whose
 * last element counts finished slots. Every outcome bumps that counter: no item, failed load, a
 * prefab built for another slot, or success. When the counter reaches Length - 1, Combine is sent
 * to root. Loads go through the shared AssetManager, and its callbacks are deferred one frame by a
 * coroutine. Effect objects left by the previous Attach are destroyed before the next load starts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[AddComponentMenu("Character/Attachment")]
public class Attachment : MonoBehaviour
{
    /// <summary>
    /// Folder handed to the shared AssetManager for item prefabs; AttachEffect points the manager
    /// at another folder, so this is reassigned before every item load.
    /// </summary>
    public string resourcePath;
    /// <summary>
    /// Character object that owns AllBones, receives Combine, and whose descendants supply the
    /// bones for mesh remapping.
    /// </summary>
    public GameObject root;
    public AttachmentField attachmentField;
    /// <summary>
    /// Parent for prefab children whose names end in eft; when it is null those children stay in
    /// the prefab and are destroyed with it.
    /// </summary>
    public GameObject boneRoot;
    /// <summary>
    /// Receives a copy of the non-"new" eft child, only when boneRoot is also set.
    /// </summary>
    public GameObject boneRootOther;
    /// <summary>
    /// Eft children from the last loaded prefab; each Attach destroys them before loading again.
    /// </summary>
    public Transform AvatarEft;
    Transform AvatarEft2;
    Transform AvatarEftOther;
    /// <summary>
    /// Code of the item last requested for this slot; OnDestroy uses it to release the asset.
    /// </summary>
    int itemCode;
    int unloadItemcode;
    string eftName;
    string unloadEftName;
    /// <summary>
    /// Array passed to the last Attach, kept because the load callbacks do not receive it but must
    /// bump its counter.
    /// </summary>
    int[] _attachmentPoints;
    bool first = true;
    Vector3 pos = Vector3.zero;
    /// <summary>
    /// Effects reparented onto character bones by either load path, destroyed at the next Attach.
    /// </summary>
    List<Transform> eft_tr = new List<Transform>();
    AllBones allbones;
    /// <summary>
    /// Attach re-checks allbones too, since it may run before Start.
    /// </summary>
    void Start() {
        if (null == allbones) {
            allbones = root.GetComponent<AllBones>();
        }
    }
    /// <summary>
    /// Slot index comes from attachmentField.GetPoint(); for example, with a length-5 array, slots
    /// 0 to 3 hold item codes and index 4 is the counter, so Combine fires when the counter goes
    /// from 3 to 4, provided it starts at 0.
    /// </summary>
    public void Attach(int[] attachmentPoints)
    {
        if (null == allbones) {
            allbones = root.GetComponent<AllBones>();
        }
        // DestroyImmediate removes old effects at once, so they cannot linger for the frame in
        // which new ones are placed.
        if (eft_tr.Count > 0) {
            for (int i = 0; i < eft_tr.Count; i++) {
                if (null != eft_tr[i])
                    DestroyImmediate(eft_tr[i].gameObject);
            }
            eft_tr.Clear();
        }
        if (AvatarEft != null)
        {
            DestroyImmediate(AvatarEft.gameObject);
        }
        if (AvatarEftOther != null) {
            DestroyImmediate(AvatarEftOther.gameObject);
        }
        if (AvatarEft2 != null)
        {
            DestroyImmediate(AvatarEft2.gameObject);
        }
        itemCode = attachmentPoints[attachmentField.GetPoint()];
        if (itemCode == EquipNum.None)
        {
            // An empty slot finishes immediately but must still count, or Combine never fires.
            if (++attachmentPoints[attachmentPoints.Length - 1] == attachmentPoints.Length - 1)
            {
                root.SendMessage("Combine");
            }
            return;
        }
        _attachmentPoints = attachmentPoints;
        AssetManager<GameObject>.instance.folder = resourcePath;
        AssetManager<GameObject>.instance.LoadAsset(this, itemCode.ToString(), OnLoadFinish);
    }

    /// <summary>
    /// Same flow as the array overload, but reads parts from PlayerField and may also load a
    /// composite effect chosen through partsEft.
    /// </summary>
    public void Attach(PlayerField playerField)
    {
        if (null == allbones) {
            allbones = root.GetComponent<AllBones>();
        }
        if (eft_tr.Count > 0) {
            for (int i = 0; i < eft_tr.Count; i++) {
                if (null != eft_tr[i])
                    DestroyImmediate(eft_tr[i].gameObject);
            }
            eft_tr.Clear();
        }
        if (AvatarEft != null) {
            DestroyImmediate(AvatarEft.gameObject);
        }
        if (AvatarEftOther != null) {
            DestroyImmediate(AvatarEftOther.gameObject);
        }
        if (AvatarEft2 != null) {
            DestroyImmediate(AvatarEft2.gameObject);
        }
        itemCode = playerField.parts[attachmentField.GetPoint()];
        if (itemCode == EquipNum.None)
        {
            if (++playerField.parts[playerField.parts.Length - 1] == playerField.parts.Length - 1)
            {
                root.SendMessage("Combine");
            }
            return;
        }
        _attachmentPoints = playerField.parts;
        // The effect loads only when item info exists, hasEffect is 0, and the effect name from
        // Eft is neither empty nor "0".
        if (ItemInformationManager.instance[itemCode] != null && ItemInformationManager.instance[itemCode].hasEffect == 0  && !string.IsNullOrEmpty(ItemInformationManager.instance.Eft(itemCode, playerField.partsEft[attachmentField.GetPoint()])) &&  ItemInformationManager.instance.Eft(itemCode, playerField.partsEft[attachmentField.GetPoint()]) != "0")
        {
           
                AttachEffect(itemCode,ItemInformationManager.instance.Eft(itemCode, playerField.partsEft[attachmentField.GetPoint()]));
        }
        // Reset after AttachEffect, which switched the shared folder to the effect folder.
        AssetManager<GameObject>.instance.folder = resourcePath;
        AssetManager<GameObject>.instance.LoadAsset(this, itemCode.ToString(), OnLoadFinish);
    }
    /// <summary>
    /// Shared by both Attach overloads and passed to Unload in OnDestroy; the coroutine delays all
    /// work by one frame.
    /// </summary>
    void OnLoadFinish(GameObject asset, params object[] args) {
        StartCoroutine(OnLoadFinishWaitOneFrame(asset,args));
    }
    IEnumerator OnLoadFinishWaitOneFrame(GameObject asset, params object[] args)
    {
        // Yielding a plain value makes Unity resume the coroutine on the next frame.
        yield return 1;
        if (null == asset)
        {
            // 资源没加载到也算这个部位完成，否则永远等不到Combine
            if (++_attachmentPoints[_attachmentPoints.Length - 1] == _attachmentPoints.Length - 1)
            {
                root.SendMessage("Combine");
            }
            yield break;
        }
        // This copy serves only as a source: its eft and bone-suffixed children are moved out, and
        // it is destroyed at the end.
        GameObject prefab = Instantiate(asset) as GameObject;
        AttachmentField childField = prefab.GetComponentInChildren(typeof(AttachmentField)) as AttachmentField;
        // A prefab whose AttachmentField reports a different point does not belong in this slot,
        // so it is discarded but still counted.
        if (null != attachmentField && null != childField && attachmentField.GetPoint() != childField.GetPoint())
        {
            Destroy(prefab);
            if (++_attachmentPoints[_attachmentPoints.Length - 1] == _attachmentPoints.Length - 1)
            {
                root.SendMessage("Combine");
            }
            yield break;
        }
        attachmentField.itemCode = null != childField ? childField.itemCode : attachmentField.itemCode;
        // The kept instance is the AttachmentField's object when one exists, otherwise a second
        // copy of the whole asset.
        GameObject attachment = Instantiate(null != childField ? childField.gameObject : prefab) as GameObject;

        attachment.transform.parent = transform;
        attachment.transform.localScale = Vector3.one;
        // GetChildCount is re-read every pass because reparenting shrinks the prefab's child list.
        for (int i = 0; i < prefab.transform.GetChildCount(); i++)
        {
            string childName = prefab.transform.GetChild(i).name;
            // Names ending in eft are split by a "new" prefix: prefixed ones become AvatarEft2,
            // all others AvatarEft.
            if (childName.Substring(childName.Length - 3, 3) == "eft")
            {
                if (childName.Substring(0, 3) == "new")
                {
                    AvatarEft2 = prefab.transform.GetChild(i);
                }
                else
                {
                    AvatarEft = prefab.transform.GetChild(i);
                }
                // Only a child moved to boneRoot leaves prefab; without boneRoot it stays at index i.
                if (null != boneRoot)
                {
                    i--;
                }
                if (AvatarEft != null && childName.Substring(0, 3) != "new")
                {
                    if (null != boneRoot)
                    {
                        
                        // The layer is copied down the whole hierarchy so the effect draws on the
                        // same layer as this object; the fixed pose is zero offset with rotation
                        // (90, 270, 0).
                        AvatarEft.gameObject.layer = gameObject.layer;
                        AvatarEft.parent = boneRoot.transform;
                        AvatarEft.localPosition = Vector3.zero;
                        AvatarEft.localEulerAngles = new Vector3(90, 270, 0);
                        foreach (Transform child in AvatarEft.GetComponentsInChildren<Transform>()) {
                            child.gameObject.layer = gameObject.layer;
                        }
                        if (null != boneRootOther) {
                            // The copy is cloned from the already-placed AvatarEft, then given the
                            // same layer and pose under boneRootOther.
                            AvatarEftOther = Instantiate(AvatarEft) as Transform;
                            AvatarEftOther.gameObject.layer = gameObject.layer;
                            AvatarEftOther.parent = boneRootOther.transform;
                            AvatarEftOther.localPosition = Vector3.zero;
                            AvatarEftOther.localEulerAngles = new Vector3(90, 270, 0);
                            foreach (Transform child in AvatarEftOther.GetComponentsInChildren<Transform>()) {
                                child.gameObject.layer = gameObject.layer;
                            }
                        }
                    }
                }
                // "new" effects go under boneRoot with the same pose, but no copy is made for
                // boneRootOther.
                if (AvatarEft2 != null && childName.Substring(0, 3) == "new" && null != boneRoot)
                {
                    AvatarEft2.gameObject.layer = gameObject.layer;
                    AvatarEft2.parent = boneRoot.transform;
                    AvatarEft2.localPosition = Vector3.zero;
                    AvatarEft2.localEulerAngles = new Vector3(90, 270, 0);
                    foreach (Transform child in AvatarEft2.GetComponentsInChildren<Transform>()) {
                        child.gameObject.layer = gameObject.layer;
                    }
                }
            }
            // The text after the last underscore is taken as a bone name: a child named
            // "spark_Hand" attaches to the bone named "Hand" in allbones, and the first match
            // wins.
            int cut = childName.LastIndexOf("_");
            if (cut != -1)
            {
                string eftbonename = string.Empty;
                Transform eftbone = null;
                Transform eft = null;
                eftbonename = childName.Substring(cut + 1);
                foreach (Transform bone in allbones.bones)
                {
                    if (bone.name == eftbonename)
                    {
                        eftbone = bone;
                        break;
                    }
                }
                if (null != eftbone)
                {
                    eft = prefab.transform.GetChild(i);
                    // Reparenting removes the child from the prefab, so the index steps back to
                    // revisit the position the next child slid into.
                    i--;
                    eft.parent = eftbone;
                    eft.localPosition = Vector3.zero;                    
                    // For point 17 in the lobby, room, community hall or shop states, the effect
                    // is tilted 10 degrees on X; in every other case it keeps zero rotation.
                    if (attachmentField.GetPoint() == 17 && (ModelLocator.getInstance.CurState == State.StateLobby || 
                        ModelLocator.getInstance.CurState == State.StateRoom || 
                        ModelLocator.getInstance.CurState == State.StateCommunityHall|| 
                        ModelLocator.getInstance.CurState == State.StateShop))
                    {                        	
                            eft.localEulerAngles = new Vector3(10, 0, 0);	
                    }
                    else {
                        eft.localEulerAngles = Vector3.zero;
                    }
                    eft.gameObject.layer = gameObject.layer;
                    foreach (Transform child in eft.GetComponentsInChildren<Transform>()) {
                        child.gameObject.layer = gameObject.layer;
                    }
                    eft_tr.Add(eft);
                    
                }
            }
        }
        // Only the kept instance's root is checked; without a SkinnedMeshRenderer there, the
        // instance is destroyed and only the moved effects remain.
        SkinnedMeshRenderer skinnedMeshRenderer = attachment.GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
        if (null != skinnedMeshRenderer)
        {
            // The renderer is left disabled after its mesh and bones are rebuilt here.
            skinnedMeshRenderer.enabled = false;
            int meshCount = skinnedMeshRenderer.sharedMesh.subMeshCount;
            int boneCount = skinnedMeshRenderer.bones.Length;
            CombineInstance[] combineInstances = new CombineInstance[meshCount];
            // Holds one block of boneCount entries per submesh. For example, with 30 bones and 3
            // submeshes it has 90 entries, and bone 5 is written to slots 5, 35 and 65.
            Transform[] bones = new Transform[boneCount * meshCount];
            for (int index = 0; index != boneCount; ++index)
            {
                // Each bone name is searched among all of root's transforms; names with no match
                // leave null entries.
                foreach (Transform boneTransform in root.GetComponentsInChildren(typeof(Transform)))
                {
                    if (boneTransform.name == skinnedMeshRenderer.bones[index].name)
                    {
                        for (int subindex = 0; subindex != meshCount; ++subindex)
                        {
                            bones[index + boneCount * subindex] = boneTransform;
                        }

                        break;
                    }
                }
            }
            for (int index = 0; index != meshCount; ++index)
            {
                combineInstances[index].mesh = skinnedMeshRenderer.sharedMesh;
                combineInstances[index].subMeshIndex = index;
            }
            // Each submesh becomes its own CombineInstance. With mergeSubMeshes false the
            // submeshes stay separate, and with useMatrices false no transforms are applied. The
            // original mesh is still reached through combineInstances while the new mesh is built.
            skinnedMeshRenderer.sharedMesh = new Mesh();
            skinnedMeshRenderer.sharedMesh.CombineMeshes(combineInstances,false, false);
            skinnedMeshRenderer.bones = bones;

        }
        else
        {
            Destroy(attachment);
        }
        Destroy(prefab);
        // Success path of the same counter rule used for empty, failed and mismatched slots.
        if (++_attachmentPoints[_attachmentPoints.Length - 1] == _attachmentPoints.Length - 1)
        {
            root.SendMessage("Combine");
        }
    }
    void Update()
    {
    }
    /// <summary>
    /// Releases the item asset and the effect asset with the same callbacks used to load them.
    /// </summary>
    void OnDestroy()
    {
        if (itemCode != EquipNum.None)
        {
            AssetManager<GameObject>.instance.Unload(itemCode.ToString(), OnLoadFinish);
        }
        if (!string.IsNullOrEmpty(eftName))
        {
            AssetManager<GameObject>.instance.Unload(eftName, OnEftLoadFinish);
        }
    }
    /// <summary>
    /// Releases the previously remembered item and effect only when they differ from the current
    /// ones, then remembers the current ones.
    /// </summary>
    void Unload()
    {
        if (unloadItemcode != EquipNum.None && unloadItemcode != itemCode)
        {
            AssetManager<GameObject>.instance.Unload(unloadItemcode.ToString(), OnLoadFinish);
        }
        unloadItemcode = itemCode;
        if (!string.IsNullOrEmpty(unloadEftName) && unloadEftName != eftName)
        {
            AssetManager<GameObject>.instance.Unload(unloadEftName, OnEftLoadFinish);
        }
        unloadEftName = eftName;
    }

    /// <summary>
    /// The name is stored so OnDestroy and Unload can release this effect later.
    /// </summary>
    void AttachEffect(int itemcode,string eftname)
    {
        eftName = eftname;
        AssetManager<GameObject>.instance.folder = "EffectPrefab/composite";
        AssetManager<GameObject>.instance.LoadAsset(this, eftname , OnEftLoadFinish);
    }
    void OnEftLoadFinish(GameObject asset, params object[] args)
    {
        StartCoroutine(OnEftLoadFinishWaitOneFrame(asset, args));
    }
    /// <summary>
    /// Unlike item loads, this path never bumps the slot counter, so effects do not hold back
    /// Combine.
    /// </summary>
    IEnumerator OnEftLoadFinishWaitOneFrame(GameObject asset, params object[] args)
    {
        yield return 1;
        if (null == asset)
        {
            yield break;
        }
        GameObject prefab = Instantiate(asset) as GameObject;
        // Only children whose underscore suffix names a bone are moved out; all other children are
        // destroyed with the prefab.
        for (int i = 0; i < prefab.transform.GetChildCount(); i++)
        {           
            int cut = prefab.transform.GetChild(i).name.LastIndexOf("_");
            if (cut != -1)
            {
                string eftbonename = string.Empty;
                Transform eftbone = null;
                Transform eft = null;
                eftbonename = prefab.transform.GetChild(i).name.Substring(cut + 1);
                foreach (Transform bone in allbones.bones)
                {
                    if (bone.name == eftbonename)
                    {
                        eftbone = bone;
                        break;
                    }
                }
                if (null != eftbone)
                {
                    eft = prefab.transform.GetChild(i);
                    i--;
                    eft.parent = eftbone;
                    eft.localPosition = Vector3.zero;
                    // Effects loaded here always get zero rotation, without the point-17 tilt
                    // applied to item effects.
                    eft.localEulerAngles = Vector3.zero;
                    eft.gameObject.layer = gameObject.layer;
                    foreach (Transform child in eft.GetComponentsInChildren<Transform>()) {
                        child.gameObject.layer = gameObject.layer;
                    }
                    eft_tr.Add(eft);
                    
                }
            }
        }       
        DestroyImmediate(prefab);        
    }
}
