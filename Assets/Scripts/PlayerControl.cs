/*
 * Drives the local player's avatar, which is an instance of the male or female prefab chosen by
 * the stored sex. Create reuses the existing instance unless the name differs or the sex changed.
 * It upgrades the wing part by quality, applies avatar-information overrides in priority order to
 * the parts and the idle motion, and sends "Create" to the avatar. It then loads VIP effects and
 * records the shoe code a frame later in the static shoesItemcode. Motion requests go through
 * PlayAnimation, which waits for pending loads and starts a clip only when nothing else is
 * playing. VIP motions move sibling objects onto the player's layer for the clip's length. Update
 * keeps the VIP leg effect under the player's footsteps bone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Control/Player Control/Player Control")]
public class PlayerControl : MonoBehaviour
{
    /// <summary>
    /// Starts true, so the first Create always builds the player; SetSex sets it again, and Create
    /// clears it.
    /// </summary>
    private bool sexChange = true;

    public GameObject MainUI;
    public GameObject malePrefab;
    public GameObject femalePrefab;

    public bool normal = false;
    private byte bySex;

    public GameObject player;
    public static int[] CoatWhole = new int[] { 100006, 100021, 100031, 100034, 100041, 100052, 100055, 100070, 100071 };
    private bool isPlayingAnim;
    private int nVIPNew;
    private GameObject FootEffect;
    private GameObject HandEffectL;
    private GameObject HandEffectR;
    private GameObject VipLegEffect;
    /// <summary>
    /// While false, PlayAnimation refuses to start any motion; LoadPlayerMotionFinish sets it.
    /// </summary>
    private bool isLoadMotion = true;
    private string vipMotion = string.Empty;

    private string handband = string.Empty;
    private string foothalo = string.Empty;
    private string vipleg = string.Empty;

    private string _motion;

    /// <summary>
    /// _click blocks overlapping click waits; _doubleClick is set by BanPlayer during the wait to
    /// suppress the single-click dialog.
    /// </summary>
    private bool _click;

    private bool _doubleClick;

    public static int shoesItemcode = 0; // save user stand , let character change height

    PlayerField _playerField = new PlayerField();


    #region METHOD
    public string motionName
    {
        get
        {
            // Empty when the player, its Animation or its default clip is missing, otherwise the
            // default clip's name, which PlayAnimation updates when it crossfades.
            return !player || !player.animation || !player.animation.clip ? string.Empty : player.animation.clip.name;
        }
    }
    #endregion

    #region INTERFACE_METHOD

    public void Create(PlayerField playerField)
    {
        if (VipLegEffect != null)
        {
            DestroyImmediate(VipLegEffect); // if don't destroy , it can't display normally when I change cloth
        }
        Create(playerField, "man_daiji", "woman_daiji");
    }

    public void Create(PlayerField playerField, string maleMotion, string femaleMotion)
    {
        GameObject src = bySex == (byte)Sex.MAN ? malePrefab : femalePrefab;
        if (!src)
        {
            return;
        }

        //when changecloth don't destroy , because it hava animation cross fade
        if (!player || player.name != playerField.PlayerName || sexChange)
        {
            // Destruction happens only on a sex change; if only the name differs, the same
            // instance is renamed.
            if (sexChange && player) // when change cloth , destroy before object
            {
                DestroyImmediate(player);
            }

            if (!player)
            {
                player = Instantiate(src) as GameObject;
                player.transform.parent = transform;
            }

            player.name = playerField.PlayerName;

            if (!player.GetComponent<SkinnedMeshRenderer>())
            {
                player.AddComponent<SkinnedMeshRenderer>();
            }
        }

        UpgradeItem(playerField, PlayerPart.Wing);

        // default motion.
        string motion = bySex == (byte)Sex.MAN ? maleMotion : femaleMotion;
        // Collects avatar information for every non-wing part and sorts it by ascending priority;
        // the comparator returns the sign of the difference, so priorities 3 and 1 give +1 and 1
        // comes first.
        List<AvatarInformationManager.AvatarInformation> avatarInformations = new List<AvatarInformationManager.AvatarInformation>();
        foreach (int part in playerField.parts)
        {
            AvatarInformationManager.AvatarInformation avatarInformation = Singleton<AvatarInformationManager>.instance[part];
            if (avatarInformation != null && !avatarInformation.isAvatarWing)
            {
                avatarInformations.Add(avatarInformation);
            }
        }
        avatarInformations.Sort((x, y) =>
        {
            return System.Math.Sign(x.priority - y.priority);
        });
        string animation = string.Empty;
        // Each ChangeAvatar rewrites the part list in turn, and only the first non-empty motion
        // name in priority order becomes the idle motion.
        foreach (AvatarInformationManager.AvatarInformation avatarInformation in avatarInformations)
        {
            playerField.parts = avatarInformation.ChangeAvatar(playerField.parts, normal);
            if (string.IsNullOrEmpty(animation) && !string.IsNullOrEmpty(avatarInformation.motionName))
            {
                animation = avatarInformation.motionName;
            }
        }
        if (normal)
        {
            playerField.parts[19] = 0;
        }
        if (!string.IsNullOrEmpty(animation))
        {
            motion = animation;
        }
        player.SendMessage("Create", playerField);

        // The current animation is stopped only outside normal mode when the idle motion changes.
        if (!normal && _motion != motion)
        {
            player.animation.Stop();
        }
        _motion = motion;

        // add footHalo
        if (playerField.parts[17] != EquipNum.None)
        {
            foothalo = playerField.parts[17].ToString();
            InitFootHalo();
        }
        else if (FootEffect != null)
        {
            Destroy(FootEffect);
        }

        //add vip leg effect
        if (nVIPNew > 0)
        {
            vipleg = "vip_round";
            InitVipLegEffect();
        }

        // add handBand
        if (playerField.parts[16] != EquipNum.None)
        {
            handband = playerField.parts[16].ToString();
            InitHandBand();
        }
        else if (HandEffectL != null && HandEffectR != null)
        {
            Destroy(HandEffectL);
            Destroy(HandEffectR);
        }
        sexChange = false;

        // The shoe code is published a frame later, so code reading shoesItemcode this frame still
        // sees the previous shoes.
        StartCoroutine(WaitGetShoes(playerField.parts[4]));
        _playerField = playerField;
    }

    void OnDestroy()
    {
        if (VipLegEffect != null)
        {
            DestroyImmediate(VipLegEffect);
        }

        // Releases with the same keys and callbacks used to load, the texture key being "vip" plus
        // the VIP level.
        Singleton<AssetManager<GameObject>>.instance.Unload(vipleg, OnEffectLoadFinish);
        Singleton<AssetManager<Texture>>.instance.Unload("vip" + nVIPNew.ToString(), OnLoadFinish);
    }

    IEnumerator WaitGetShoes(int itemcode)
    {
        yield return 1;
        shoesItemcode = itemcode; // set the new shoes , and the other player can get it
    }

    public void AnimationCrossFade(int id)
    {
        // Builds the clip name from the idle motion and a two-digit id: "man_daiji" with id 3
        // gives "man_daiji_03".
        AnimationCrossFade(_motion + "_" + id.ToString().PadLeft(2, '0'));
    }

    public void AnimationCrossFade(string animation)
    {
        if (!player)
        {
            return;
        }
        //if playing vip motion, do not play other motions
        if (Singleton<AvatarInformationManager>.instance.isDoubleMotion(animation) && !Singleton<AvatarInformationManager>.instance.isDoubleMotion(motionName))
        {
            player.animation.Stop();
        }
        StartCoroutine(PlayAnimation(animation));
    }

    public void SetVIPNewLevel(int value)
    {
        nVIPNew = value;
    }

    // play animation , if not exist , wait it by loading
    IEnumerator PlayAnimation(string animation)  // update motion effect or sound effect
    {
        if(animation.IndexOf("VIP_") != -1) {
            vipMotion = animation;
        }
        if (!player || !player.animation)
        {
            yield break;
        }

        // Waits frame by frame while assets are loading and the clip is absent, and stops if the
        // player disappears meanwhile.
        while (SingletonBehaviour<AssetUpdate>.instance.waitingLoad != 0 && player.animation.GetClip(animation) == null)
        {
            yield return 1;

            if (!player || !player.animation)
            {
                yield break;
            }

        }

        // If loading finished without the clip, the request is dropped.
        if (player.animation.GetClip(animation) == null)
        {
            yield break;
        }

        // different between the other player animplay function , it will change to show player

        if (ModelLocator.getInstance.CurState == State.StateRoom && player != null)
        {
            if (player.layer == LayerMask.NameToLayer("TransparentFX"))
            {
                StartCoroutine(showPlayer()); // layer change back
            }
        }

        // Any of these checks drops the request, so a motion starts only when nothing is playing,
        // IsPlayingAnim has not flagged playback and motions are loaded.
        if (player.animation.IsPlaying(animation))
        {
            yield break;
        }

        if (isPlayingAnim)
        {
            yield break;
        }

        if (!isLoadMotion)
        {
            yield break;
        }

        if (player.animation.isPlaying)
        {
            yield break;
        }

        if (animation.IndexOf("VIP_") == -1)
        {
            // An ordinary motion plays once and becomes the default clip, which motionName
            // reports.
            player.animation.CrossFade(animation);
            player.animation[animation].wrapMode = WrapMode.Once;
            player.animation.clip = player.animation.GetClip(animation);
        }
        else
        {

            // Any VIP request is replaced by the clip for the player's sex, whatever follows
            // "VIP_" in the requested name.
            if (bySex == (byte)Sex.WOMAN)
            {
                vipMotion = "VIP_woman";

            }
            else
            {
                vipMotion = "VIP_man";
            }
            if (player.animation[vipMotion] != null)
            {

                player.animation.CrossFade(vipMotion);
                player.animation[vipMotion].wrapMode = WrapMode.Once;
                player.animation.clip = player.animation.GetClip(vipMotion);
                StartCoroutine("hideOthers"); // 按名字启动，showOthers才能按名字停止
                // Siblings are restored after one play of the VIP clip.
                StartCoroutine(showOthers(player.animation[vipMotion].length));

                vipMotion = string.Empty;
            }

        }
    }

    /// <summary>
    /// Waits until the parent holds more than the player, then puts every sibling on the player's
    /// layer.
    /// </summary>
    IEnumerator hideOthers()
    {
        // wait player ready
        while (player != null && player.transform.parent.childCount == 1)
        {
            yield return 1;
        }
        if (player == null)
        {
            yield break;
        }
        for (int i = 0; i < player.transform.parent.childCount; i++)
        {
            Transform child = player.transform.parent.GetChild(i);
            if (child.gameObject != player)
            {
                child.gameObject.layer = player.layer;
            }
        }
    }

    IEnumerator showOthers(float time)
    {
        yield return new WaitForSeconds(time);
        // Stops a hideOthers still waiting for the siblings, so it cannot hide them after this.
        StopCoroutine("hideOthers");
        if (player == null)
        {
            yield break;
        }
        for (int i = 0; i < player.transform.parent.childCount; i++)
        {
            Transform child = player.transform.parent.GetChild(i);
            if (child.gameObject != player)
            {
                // Siblings go back to this controller's layer, not to the layer they had before.
                child.gameObject.layer = this.gameObject.layer;
            }
        }
    }

    IEnumerator showPlayer()
    {
        // After 0.8 s the leg effect's layer is synced and the parent, the player and everything
        // nested below them take this controller's layer; the player's direct siblings are left as
        // they are.
        yield return new WaitForSeconds(0.8f);

        StartCoroutine(ChangeEffectLayer2());

        if (player != null && player.transform.parent != null)
        {
            Transform[] ts = player.transform.parent.GetComponentsInChildren<Transform>();
            foreach (Transform child in ts)
            {
                if (child.parent != player.transform.parent || child.gameObject == player)
                {
                    child.gameObject.layer = this.gameObject.layer;
                }
            }
        }

        yield return null;
    }

    //For loading one motion
    public void LoadPlayerOneMotion(AnimationClip clip)
    {
        if (player != null)
        {
            // The same frame range rule as the wing clips applies: ceil(length)*30 frames.
            player.animation.AddClip(clip, clip.name,
                0, Mathf.CeilToInt(clip.length) * 30);
        }
    }

    public void LoadPlayerMotionFinish(bool isDone)
    {
        isLoadMotion = isDone;
    }

    /// <summary>
    /// Loads one clip by name from the local motion bundle and plays it once as the default clip;
    /// when a default clip already exists, that clip is removed first.
    /// </summary>
    IEnumerator LoadPlayerMotion(string animation)  // update motion effect or sound effect
    {
        using (WWW www = new WWW("file:///" + Application.persistentDataPath + "/Motion/motion.unity3d"))
        {
            yield return www;
            if (www.error == null)
            {
                if (player.GetComponent<Animation>().animation == null)
                {
                    AnimationClip clip = www.assetBundle.LoadAsync(animation, typeof(AnimationClip)).asset as AnimationClip;
                    player.animation.AddClip(clip, animation,
                        0, Mathf.CeilToInt(clip.length) * 30);
                    player.animation.CrossFade(animation);
                    player.animation.clip = player.animation.GetClip(animation);
                    player.animation[animation].wrapMode = WrapMode.Once;
                }
                else
                {
                    AnimationClip clip = www.assetBundle.LoadAsync(animation, typeof(AnimationClip)).asset as AnimationClip;
                    if (player.animation.clip != null)
                    {
                        player.animation.RemoveClip(player.animation.clip.name);
                    }
                    player.animation.AddClip(clip, animation,
                       0, Mathf.CeilToInt(clip.length) * 30);
                    player.animation.CrossFade(animation);
                    player.animation.clip = player.animation.GetClip(animation);
                    player.animation[animation].wrapMode = WrapMode.Once;
                }
                www.assetBundle.Unload(false); // 下载失败时没有包可卸载
            }
        }
    }
    /// <summary>
    /// Records whether the player is playing anything at the time of the call; PlayAnimation reads
    /// only this snapshot.
    /// </summary>
    public void IsPlayingAnim()
    {
        if (player == null)
        {
            return;
        }
        if (player.animation.isPlaying)
        {
            isPlayingAnim = true;
        }
        else
        {
            isPlayingAnim = false;
        }
    }

    public GameObject Player
    {
        get
        {
            return player;
        }
    }

    /// <summary>
    /// Separates single from double clicks: after about 0.251 s the user info dialog opens unless
    /// BanPlayer set _doubleClick meanwhile, and clicks during the wait are ignored.
    /// </summary>
    IEnumerator PlayerClick(GameObject go)
    {
        if (_click)
        {
            yield break;
        }
        _click = true;
        float time = Time.time;
        while (Time.time - time < 0.251f)
        {
            yield return 1;
        }
        if (!_doubleClick)
        {
            if (!MainUI)
            {
                MainUI = GameObject.Find("UI Root (2D)");
            }
            MainUI.SendMessage("OpenUserInfoDialog", go);
        }
        _click = false;
        _doubleClick = false;
    }

    void BanPlayer(GameObject go)
    {
        _doubleClick = true;
        if (!MainUI)
        {
            MainUI = GameObject.Find("UI Root (2D)");
        }
        MainUI.SendMessage("BanPlayer", go);
    }
    #endregion


    #region SET_DATA_BASE

    public void SetSex(byte sex) // core method changed sex
    {
        // Setting the same sex is a no-op, so only a real change forces the next Create to rebuild
        // the avatar.
        if (bySex == sex)
        {
            return;
        }

        bySex = sex;
        sexChange = true; // change cloth variable
    }

    public byte GetSex()
    {
        return bySex;
    }

    public string HandBand
    {
        get { return handband; }
        set { handband = value; }
    }

    public string FootHalo
    {
        get { return foothalo; }
        set { foothalo = value; }
    }

    #endregion

    #region GAME_RESOURCES
    public void InitVipLegEffect()
    {
        Singleton<AssetManager<GameObject>>.instance.folder = "EffectPrefab";
        Singleton<AssetManager<GameObject>>.instance.LoadAsset(this, vipleg, OnEffectLoadFinish, 0, Vector3.one);
    }

    public void InitHandBand()
    {
    }

    public void InitFootHalo()
    {
    }

    void OnEffectLoadFinish(GameObject asset, object[] args)
    {
        Vector3 scale = (Vector3)args[1];
        // args[0] is the tag passed at load and args[1] the scale. Only one leg effect is created,
        // and the first material of its first child gets the texture for the VIP level.
        if ((int)args[0] == 0 && VipLegEffect == null)
        {
            VipLegEffect = (GameObject)Instantiate(asset);
            Material[] materials = VipLegEffect.transform.GetChild(0).renderer.materials;
            if (materials.Length > 0)
            {
                Material mat = materials[0];
                Singleton<AssetManager<Texture>>.instance.folder = "EffectPrefab/vip_round";
                Singleton<AssetManager<Texture>>.instance.LoadAsset(this, "vip" + nVIPNew.ToString(), OnLoadFinish, mat);
            }

            VipLegEffect.transform.localScale = scale;
            VipLegEffect.transform.localEulerAngles = new Vector3(0, 180, 0);
        }

        StartCoroutine(ChangeEffectLayer2());
    }


    void OnLoadFinish(Texture texture, object[] args)
    {
        // The material arrives as the extra argument given to LoadAsset.
        Material mat = args[0] as Material;
        if (mat == null)
        {
            return;
        }

        mat.SetTexture("_MainTex", texture);
    }


    #endregion

    /// <summary>
    /// Waits until no asset loads are pending before moving the effect onto the player.
    /// </summary>
    IEnumerator ChangeEffectLayer2()
    {
        while (SingletonBehaviour<AssetUpdate>.instance.waitingLoad != 0)
        {
            yield return 1;
        }
        if (player != null)
        {
            ChangeEffectLayer(player.layer);
        }
    }

    /// <summary>
    /// Puts every transform of the leg effect on the player's layer and parents the effect to the
    /// player.
    /// </summary>
    void ChangeEffectLayer(int layer)
    {
        if (VipLegEffect != null)
        {
            Transform[] ts = VipLegEffect.GetComponentsInChildren<Transform>();
            foreach (Transform child in ts)
            {
                child.gameObject.layer = player.layer;
            }
            VipLegEffect.transform.parent = player.transform;
        }
    }


    /// <summary>
    /// Replaces the part code with its upgraded variant. Quality comes from the owned backpack
    /// entry, or else from partsEft for that part, minus one, and indexes the item's table; quality
    /// 3 selects item[2]. Unknown items are left unchanged.
    /// </summary>
    void UpgradeItem(PlayerField playerfield, PlayerPart part)
    {
        int itemCode = playerfield.parts[(int)part];
        int quality = 0;
        if (Singleton<BackpackManager>.instance[itemCode] != null)
        {
            quality = Singleton<BackpackManager>.instance[itemCode].quality - 1;
        }
        else
        {
            quality = playerfield.partsEft[(int)part] - 1;
        }

        ItemInformationManager.ItemInformation item = Singleton<ItemInformationManager>.instance[itemCode];
        if (item != null)
        {
            int upgradeItemCode = item[quality];
            playerfield.parts[(int)part] = upgradeItemCode;
        }
    }

    /// <summary>
    /// Each frame, while a leg effect name is set, places the effect at the footsteps bone's x and
    /// z, 0.1 above the player root; in the talent state its scale is reset to one.
    /// </summary>
    void Update()
    {
        Transform[] ts;
        if (!string.IsNullOrEmpty(vipleg))
        {
            if (player != null)
            {
                ts = player.GetComponentsInChildren<Transform>();
                foreach (Transform child in ts)
                {
                    if (child.name == "Bip01 Footsteps")
                    {
                        if (VipLegEffect != null)
                        {
                            VipLegEffect.transform.position = new Vector3(child.position.x, player.transform.position.y + 0.1f, child.position.z);
                            if (ModelLocator.getInstance.CurState == State.StateTalent)
                            {
                                VipLegEffect.transform.localScale = Vector3.one;
                            }

                        }
                    }
                }
            }
        }
    }
}
