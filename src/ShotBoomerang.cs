/*
 * Flies a boomerang shot out and back to the actor that threw it, spinning its mesh, leaving
 * fading after-images, and bouncing off walls and enemies. Init records the thrower's transform
 * and center offset. Update then turns the shot toward that point each frame, with turn damping
 * and speed read from two curves, and sphere-casts from last frame's position to find hits. The
 * shot goes back to the pool when its life runs out, or once it has flown for over 2 s and is back
 * near the thrower. After-images come from a fixed set of mesh copies made in Awake and lent out
 * through a queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShotBoomerang : Shot {
    private Vector3 oldPos;
    private RaycastHit hit;
    private float t, t_delT;
    private float t_afterImg;
    private Transform targetTr;
    private Vector3 fromOffset;
    private Queue<Transform> afterImgs = new Queue<Transform>();
    [SerializeField]
    private AnimationCurve curve_rotDamp;
    [SerializeField]
    private AnimationCurve curve_speed;
    [SerializeField]
    private Transform meshTr;
    protected override void Awake(){
        base.Awake ();
        // Makes ten hidden copies of the mesh, parented under the shot. Update lends one out every
        // 0.07 s for 0.35 s, so about five are in use at any time.
        for (int i = 0; i < 10; i++) {
            var afterImg = Instantiate (meshTr);
            afterImg.gameObject.SetActive (false);
            afterImg.SetParent (tr);
            afterImgs.Enqueue (afterImg);
        }
    }
    public override void Init(DmgInfo _d){
        d = _d;
        t = 0;
        oldPos = tr.position;
        targetTr = d.from.tr;
        fromOffset = d.from.centerOffset;
        tr.position += tr.forward * 0.001f;
    }
    void Update(){
        delT = Time.deltaTime;
        t += delT;
        if(t < life){
            var dir = targetTr.position + fromOffset - tr.position;
            var dist = dir.magnitude;

            // Both curves are read at 0.3 times the elapsed time, so over 2 s of flight they are
            // sampled from 0 to 0.6; both results are scaled by 25.
            float tmp_t = t * 0.3f;
            float tmp_rotDamp = curve_rotDamp.Evaluate(tmp_t)* 25;
            float tmp_Speed = curve_speed.Evaluate(tmp_t) * 25 * delT;

            // Each frame turns delT times the damping toward the thrower. At 60 fps with a damping
            // of 25, that covers about 42% of the remaining angle per frame.
            tr.rotation = Quaternion.Lerp(tr.rotation,Quaternion.LookRotation(dir),delT * tmp_rotDamp);
            tr.position +=  tr.forward * tmp_Speed;

            // Spins the visible mesh 1600 degrees per second about its Y axis; the flight heading
            // comes only from tr.
            meshTr.rotation *= Quaternion.Euler (0, 1600 * delT, 0);
            if (t_afterImg > 0.07f) {
                t_afterImg = 0;
                Transform afterImg = afterImgs.Dequeue ();
                Material mat = afterImg.GetComponent<MeshRenderer> ().material;
                // Unparented so the after-image stays at the world pose it is given while the shot
                // moves on.
                afterImg.SetParent (null);
                afterImg.position = meshTr.position;
                afterImg.rotation = meshTr.rotation;
                afterImg.gameObject.SetActive (true);
                // Alpha runs from 0.7 to -0.3 over 0.35 s, so the image is fully transparent after
                // about 0.245 s. On completion it is parked under meshTr, hidden and queued for
                // reuse.
                LeanTween.value (this.gameObject, (float a) => {
                    SA_UnityExtensions.SetAlpha (mat, a);
                }, 0.7f, -0.3f, 0.35f).setOnComplete (() => {
                    afterImg.SetParent (meshTr);
                    afterImgs.Enqueue (afterImg);
                    afterImg.gameObject.SetActive (false);
                });
                LeanTween.delayedCall (this.gameObject, 0.35f, () => {
                });
            } else
                t_afterImg += delT;

            // Casts a sphere of radius 0.55 from last frame's position along the new heading,
            // reaching twice this frame's step.
            if (Physics.SphereCast (oldPos,0.55f,tr.forward, out hit,tmp_Speed * 2, lmask_attackable)) {
                var hitObj = hit.transform.gameObject;
                if (hitObj.layer == 0) { //wall
                    // Capping t at 1.5 winds the clock back, so every bounce extends the flight
                    // and delays the catch check below by at least 0.5 s.
                    t = Mathf.Min (t, 1.5f);
                    tr.forward = Vector3.Reflect (tr.forward, hit.normal);
                    if (p_hit) {
                        PoolManager.ins.GetObjectFromPool (p_hit, hit.point, Quaternion.FromToRotation (p_hit.forward, hit.normal));
                    }
                } else if (!hitObj.CompareTag (d.from.tag)) {
                    // An actor whose tag differs from the thrower's gets the same cap and
                    // reflection, plus a push along the heading it had before reflecting, with
                    // strength 15.
                    t = Mathf.Min (t, 1.5f);
                    Vector3 force = tr.forward * 15;
                    tr.forward = Vector3.Reflect (tr.forward, hit.normal);
                    if (p_hit) {
                        
                        PoolManager.ins.GetObjectFromPool (p_hit, hit.point, Quaternion.FromToRotation (p_hit.forward, hit.normal));
                    }
                    d.force = force;
                    hitObj.SendMessage("OnHit",d,SendMessageOptions.DontRequireReceiver);
                }
            }
            
            // After 2 s, being within 1 unit of the thrower's center counts as caught.
            if(t > 2f && dist < 1f){
                PoolManager.ins.ReturnObjToPool(d.p,this);
            }
            oldPos = tr.position;
        }else{
            PoolManager.ins.ReturnObjToPool(d.p,this);
        }
    }
}
