/*
 * Caches every Transform beneath the root bone at Awake, defaulting the root to child Bip01.
 */
using UnityEngine;

public class AllBones : MonoBehaviour {

    public Transform[] bones;
    public Transform rootbone;
    void Awake() {
        if (null == rootbone) {
            rootbone = transform.FindChild("Bip01");
        }
        bones = rootbone.GetComponentsInChildren<Transform>();
    }
}
