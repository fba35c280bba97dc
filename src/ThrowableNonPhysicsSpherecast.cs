/*
 * Gives the same hand-stepped throw as ThrowableNonPhysics, but from Update with its own fixed
 * step. Frame time is accumulated, and one step of delT runs once it is reached. The sphere radius
 * is set per prefab and gravity is not scaled. Init leaves lmask_attackable unchanged. When life
 * ends, it spawns the hit effect at its final position before returning to the pool.
 */
using UnityEngine;

public class ThrowableNonPhysicsSpherecast : Shot
{
    [SerializeField]
    bool isDestroyOnHit;
    [SerializeField]
    bool isFaceVelDir;
    [SerializeField]
    bool isArrow;
    [SerializeField]
    bool isDmgOnHit;

    [SerializeField]
    int maxBounceCnt = 3;
    [SerializeField]
    float shotRadius = 0.05f;
    [SerializeField]
    float bounceFactor = 0.3f;
    [SerializeField]
    Transform meshRoot;

    Vector3 vel;
    Vector3 oldPos;
    RaycastHit hit;
    Vector3 gravity;
    Transform hitTr;

    int bounceCnt = 0;
    float leftLife = 0;
    float t_deltaT;
    bool isStoped = false;

    protected override void Awake()
    {
        base.Awake();
        gravity = Physics.gravity;
    }

    public override void Init(DmgInfo _d)
    {
        leftLife = life;
        d = _d;
        vel = tr.forward * _d.speed;
        oldPos = tr.position;
        bounceCnt = maxBounceCnt;
        isStoped = false;
        enabled = true;

    }

    private void Update()
    {
        t_deltaT += Time.deltaTime;
        // Runs at most one step per frame and drops leftover time on reset. With delT 0.02 at 60
        // fps, a step runs every second frame, so the throw advances 0.02 s of motion per about
        // 0.033 s of real time.
        if(t_deltaT < delT)
            return;

        t_deltaT = 0;
        leftLife -= delT;
        if (leftLife > 0)
        {
            if (!isStoped)
            {
                vel += gravity * delT;
                tr.position += vel * delT;
                Vector3 curVel = tr.position - oldPos;

                // Casts a sphere of shotRadius along this step's displacement.
                if (Physics.SphereCast(oldPos, shotRadius, curVel, out hit, curVel.magnitude,lmask_attackable))
                {

                    if (bounceCnt > 0)
                    {
                        tr.position = hit.point + hit.normal * 0.05f;
                        vel = Vector3.Reflect(vel, hit.normal) * bounceFactor;
                        bounceCnt--;

                    }
                    else
                    {
                        hitTr = hit.transform;
                        if (isDestroyOnHit){
                            // Same rule as ThrowableNonPhysics: hits any other tag, or tag "H" on
                            // its own side.
                            if (!hitTr.CompareTag(d.from.tag) || hitTr.CompareTag("H"))
                            {
                                if (p_hit)
                                {
                                    // The impact effect faces along the surface normal and is
                                    // initialised with the damage info.
                                    Transform tmp = PoolManager.ins.GetObjectFromPool(p_hit,hit.point,Quaternion.FromToRotation(p_hit.forward,hit.normal));
                                    tmp.SendMessage("Init", d, SendMessageOptions.DontRequireReceiver);
                                }
                                hitTr.SendMessage("OnHit", d, SendMessageOptions.DontRequireReceiver);
                                if (isArrow)
                                {
                                    this.enabled = false;
                                    tr.SetParent (hitTr);
                                    LeanTween.delayedCall(3, () =>
                                    {
                                        PoolManager.ins.ReturnObjToPoolAndSetParentToPoolRoot(d.p, this);
                                    });
                                }
                                else {
                                    
                                    PoolManager.ins.ReturnObjToPool(d.p, this);
                                }
                            }
                            
                        }
                        else
                        {
                            // Stopping sets life to 0, so the next step takes the end-of-life
                            // branch and places the final effect.
                            isStoped = true;
                            tr.position = hit.point;
                            leftLife = 0;
                        }
                    }
                }
                oldPos = tr.position;
                if (isFaceVelDir)
                {
                    meshRoot.forward = vel;
                }
            }
            
        }
        else {
            if (p_hit)
            {
                // Shows where the throw ends: at its final hit point, facing the normal, when it stopped
                // on a hit, else where its life ran out.
                Transform tmp = PoolManager.ins.GetObjectFromPool(p_hit,tr.position, isStoped ? Quaternion.FromToRotation(p_hit.forward, hit.normal) : p_hit.rotation);
                tmp.SendMessage ("Init", d, SendMessageOptions.DontRequireReceiver);
            }
            // Returns to the pool on the same step that placed the end effect.
            PoolManager.ins.ReturnObjToPool (d.p, this);
        }
    }
}
