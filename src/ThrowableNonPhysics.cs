/*
 * Moves a thrown projectile by hand in FixedUpdate, with gravity scaled per prefab. Each step it
 * sphere-casts (radius 0.3) along the step's displacement. The first maxBounceCnt hits bounce it,
 * scaling its speed by bounceFactor. After that, a hit either deals the hit and ends the shot
 * (isDestroyOnHit) or stops it in place. An arrow sticks to what it hit for 3 s before going back
 * to the pool.
 */
using UnityEngine;

public class ThrowableNonPhysics : Shot{
    [SerializeField]
    bool isDestroyOnHit;
    [SerializeField]
    bool isDmgOnHit;
    [SerializeField]
    bool isFaceVelDir;
    [SerializeField]
    bool isArrow;

    [SerializeField]
    int maxBounceCnt = 3;
    [SerializeField]
    float bounceFactor = 0.3f;
    [SerializeField]
    float gravityMultiflier = 1;
    [SerializeField]
    Transform meshRoot;

    Vector3 vel;
    Vector3 oldPos;
    Vector3 gravity;
    RaycastHit hit;
    Transform hitTr;
    TrailRenderer trail;
    bool isStoped = false;
    int bounceCnt = 0;
    float leftLife = 0;
    float t_deltaT;

    protected override void Awake(){
        base.Awake ();
        trail = GetComponent<TrailRenderer> ();
        // Gravity is computed once, so changing gravityMultiflier later has no effect.
        gravity = Physics.gravity * gravityMultiflier;
    }

    public override void Init(DmgInfo _d){
        trail.Clear ();
        leftLife = life;
        d = _d;
        vel = tr.forward * _d.speed;
        oldPos = tr.position;
        bounceCnt = maxBounceCnt;

        // Damaging throws collide with enemies of the thrower; others collide with objects and the
        // screen layer.
        if (isDmgOnHit) {
            lmask_attackable = Layer.GetEnemy (d.from.tag);
        } else {
            lmask_attackable = Layer.ObjAndScreen;
        }
        isStoped = false;
        this.enabled = true;
    }

    void FixedUpdate(){
        t_deltaT += Time.deltaTime;
        leftLife -= delT;
        if (leftLife > 0) {
            if (!isStoped) {
                vel += gravity * delT;
                tr.position += vel * delT;
                // This step's displacement serves as both the cast direction and the cast length.
                Vector3 curVel = tr.position - oldPos;

                if (Physics.SphereCast (oldPos, 0.3f, curVel, out hit, curVel.magnitude, lmask_attackable)) {

                    if (bounceCnt > 0) {
                        // Placed 0.05 off the surface so the next cast does not start inside it. A
                        // bounce factor of 0.3 turns 10 m/s into 3 m/s.
                        tr.position = hit.point + hit.normal * 0.05f;
                        vel = Vector3.Reflect (vel, hit.normal) * bounceFactor;
                        bounceCnt--;

                    } else {
                        hitTr = hit.transform;
                        if (hitTr && d.from && isDestroyOnHit){
                            // Hits anything whose tag differs from the thrower's, and also
                            // anything tagged "H", even on the same side.
                            if (!hitTr.CompareTag (d.from.tag) || hitTr.CompareTag ("H")) {
                                if (p_hit) {
                                    Transform tmp = PoolManager.ins.GetObjectFromPool (p_hit, hit.point, Quaternion.identity);
                                    tmp.SendMessage ("Init", d, SendMessageOptions.DontRequireReceiver);
                                }
                                hitTr.SendMessage ("OnHit",d,SendMessageOptions.DontRequireReceiver);
                                if (isArrow) {
                                    this.enabled = false;
                                    // Parenting makes the arrow stick and move with what it hit,
                                    // and disabling it stops FixedUpdate. The pool takes it back
                                    // after 3 s.
                                    tr.SetParent (hitTr);
                                    LeanTween.delayedCall (3, () => {
                                        PoolManager.ins.ReturnObjToPoolAndSetParentToPoolRoot (d.p, this);
                                    });
                                } else {
                                    PoolManager.ins.ReturnObjToPool (d.p, this);
                                }
                            }

                        } else {
                            // Stops at the hit point. Zero life sends it to the pool on the next
                            // step.
                            isStoped = true;
                            tr.position = hit.point;
                            leftLife = 0;
                        }
                    }
                }
                oldPos = tr.position;
                if (isFaceVelDir) {
                    // Turns the mesh to face its velocity.
                    meshRoot.forward = vel;
                }
            }
        } else {
            PoolManager.ins.ReturnObjToPool (d. p, this);
        }
    }
}
