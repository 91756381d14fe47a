/*
 * Sways each light randomly around its starting X angle and drives a tinted material's alpha from
 * a curve. Every repeatTime seconds a new target is picked for each light, and Update slerps
 * toward it. Start also applies animSpeed to every animation state and sets the main camera's
 * field of view to 65.
 */
using UnityEngine;

public class Rotlight : MonoBehaviour {

    public Transform[] lights;  
    Vector3[] oldRots;  
    Vector3[] targetsRot;  
    public int min = -30;   
    public int max = 30;
    public float RotSpeed = 1f;
    public float repeatTime = 1f;
    public Animation anim;
    public float animSpeed = 1f;
    Color animCol;
    public Material animMat;
    public AnimationCurve animCur;

	void Start () {
        oldRots = new Vector3[lights.Length];
        targetsRot = new Vector3[lights.Length];	
        for (int i = 0; i < lights.Length; i++) {
            // Targets are always offsets from these starting angles, so the sway never drifts
            // cumulatively.
            targetsRot[i] = oldRots[i] = lights[i].localEulerAngles;

        }            
        InvokeRepeating("RandTargetROT", 0f, repeatTime);
        if (null != anim) {
            foreach (AnimationState state in anim) {
                state.speed = animSpeed;
            }
        }
        animCol = animMat.GetColor("_TintColor");
        Camera.mainCamera.fieldOfView = 65;
	} 
    void RandTargetROT() {
        for (int i = 0; i < targetsRot.Length; i++) {
            // The integer Range excludes max, so the defaults give offsets from -30 to 29 degrees.
            targetsRot[i] = oldRots[i] + new Vector3(Random.Range(min, max), 0, 0);
        }
    }
	// Update is called once per frame
	void Update () {
        for (int i = 0; i < lights.Length; i++) {
            // Slerping by a fixed fraction eases out: at 60 fps with RotSpeed 1, each frame covers
            // about 1.7% of the remaining angle.
            lights[i].localRotation = Quaternion.Slerp(lights[i].localRotation, Quaternion.Euler(targetsRot[i]), RotSpeed * Time.deltaTime);
        }
        // RGB stays as read in Start; only alpha follows the curve over Time.time.
        animCol = new Color(animCol.r, animCol.g, animCol.b, animCur.Evaluate(Time.time));
        foreach (Transform child in this.transform) {
            if (null == child.renderer || null == child.renderer.materials) continue;
            foreach (Material material in child.renderer.materials) {
                // Renderer.materials returns per-renderer instances whose names gain a suffix, so
                // names are matched by prefix and the shader is checked as well.
                if (material.name.StartsWith(animMat.name) && material.shader == animMat.shader) {
                    material.SetColor("_TintColor", animCol);
                }
            }
        }
    }
}
