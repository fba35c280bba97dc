/*
 * Moves a pooled projectile each physics step by casting a ray or sphere from its last position
 * along its heading, and can steer it toward a target. Init must run each time the bullet leaves
 * the pool: it resets the counters, picks a target and builds the layer mask. On a hit the bullet
 * reflects, pierces or ends, sends OnHit with its DmgInfo, may apply a buff and spawns sub-shots.
 * When its life runs out it hides, waits for particles if it has any, clears its trails and
 * returns to the pool.
 */
using UnityEngine;

using Sirenix.OdinInspector;

public class Bullet : Shot
{
    [SerializeField]
    bool isGuided;
    [SerializeField] float maxRotDamp = 10f;
    [SerializeField] float speedToMaxDamp = 8f;
    [SerializeField] float passByDistZ = 1.2f;
    [SerializeField] float rayRadius;
    [SerializeField] Renderer ren;
    [SerializeField] ParticleSystem ptc;
    [SerializeField] TrailRenderer[] trails;
    RaycastHit hit;
    Vector3 oldPos;
    Vector3 targetOffset;
    GameObject lastHitEnemyGo;
    float t_life;
    float t_delT;
    float rayDist;
    float rotateDamp;
    bool isSphereCast;
    bool isRayHit;
    bool isPassBy;
    Transform targetTr;
    protected override void Awake()
    {
        base.Awake();
        // Only a positive radius uses SphereCast; zero or a negative radius falls back to a thin
        // Raycast.
        isSphereCast = rayRadius > 0;
    }
    public override void Init(DmgInfo _d)
    {
        enabled = true;
        d = _d;
        t_life = 0;
        oldPos = tr.position;
        // The probe length is at least 0.5 so slow bullets still look ahead; for example, speed 20
        // at fixedDeltaTime 0.02 gives 0.4, which is raised to 0.5.
        rayDist = Mathf.Max(0.5f, d.speed * Time.fixedDeltaTime);
        // Working copies let the prefab's counts start fresh on every reuse.
        reflectCnt_ = reflectCnt;
        penatrateCnt_ = penatrateCnt;
        // Cleared so a reused bullet can hit an enemy that an earlier flight already hit.
        lastHitEnemyGo = null;
        if (isGuided)
        {
            targetTr = null;
            isPassBy = false;
            rotateDamp = 0;

            // With no preset target, asks Detector for a random actor, passing the shooter's tag,
            // this position and an enemy layer mask.
            if (d.to == null)
                d.to = Detector.GetRandomActor(d.from.tag, tr.position, tr, 20, Layer.GetEnemy(d.from.tag));
            if (d.to)
            {
                targetTr = d.to.tr;
                targetOffset = d.to.centerOffset;
            }
        }

        lmask_attackable = Layer.GetEnmeyAndObj(d.from.tag);
        // Reflecting bullets also test layers 0 and 27 so they can bounce off them.
        if (reflectCnt > 0) lmask_attackable |= (1 << 27) | (1 << 0);
    }
    private void FixedUpdate()
    {
        delT = Time.fixedDeltaTime;
        t_life += delT;
        if (t_life < life)
        {
            float spdForRay = d.speed * delT;
            //유도;
            if (isGuided && targetTr)
            {
                if (!isPassBy)
                {
                    // A local z below passByDistZ means the target is close ahead or already
                    // behind, so steering starts to fade.
                    if (tr.InverseTransformPoint(targetTr.position).z < passByDistZ)
                        isPassBy = true;
                }
                if (isPassBy)
                {
                    // After the pass-by the turn strength decays toward zero, so the bullet flies
                    // on and does not loop back.
                    rotateDamp = Mathf.Lerp(rotateDamp, 0, delT * 5);
                }
                else
                {
                    // Before the pass-by the turn strength grows by speedToMaxDamp per second; at
                    // 8 per second it reaches 10 after about 1.25 s.
                    if (rotateDamp < maxRotDamp) rotateDamp += delT * speedToMaxDamp;
                }
                if (targetTr)
                {
                    var dirToTarget = (targetTr.position + targetOffset) - tr.position;
                    tr.rotation = Quaternion.Lerp(tr.rotation, Quaternion.LookRotation(dirToTarget), delT * rotateDamp);
                }
            }
            // tr.forward is a unit vector, so this step has a length of speed times delT.
            var rayDir = tr.forward * spdForRay;
            if (isSphereCast)
                isRayHit = Physics.SphereCast(oldPos, rayRadius, rayDir, out hit, rayDist, lmask_attackable);
            else
                isRayHit = Physics.Raycast(oldPos, rayDir, out hit, rayDist, lmask_attackable);

            if (isRayHit)
            {
                var hitGo = hit.transform.gameObject;
                bool isDying = true;
                bool isPenatrating = false;
                // Reflection and piercing are checked separately, so a single hit can spend one of
                // each.
                if (reflectCnt_ > 0)
                {
                    isDying = false;
                    --reflectCnt_;
                    rayDir = Vector3.Reflect(rayDir, hit.normal);
                    tr.forward = rayDir;
                    // With the default rate of 0.1, damage 100 drops to 10 after the bounce.
                    d.dmg *= dmgReduceRateOnReflect;
                }
                if (penatrateCnt_ > 0)
                {
                    isDying = false;
                    isPenatrating = true;
                    --penatrateCnt_;
                }

                d.ins = this;
                d.force = tr.forward * knockBack;
                // Layer-0 objects always get the effect and OnHit; a bullet that neither reflects
                // nor pierces goes back to the pool at once.
                if (hitGo.layer == 0)
                {
                    DoHitEffect(hit);
                    if (isDying) PoolManager.ins.ReturnObjToPool(d.p, this);
                    hitGo.SendMessage("OnHit", d, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    // Skips the shooter's own side and the object hit last, so a piercing bullet
                    // does not strike the same enemy on consecutive steps.
                    if (!hitGo.CompareTag(d.from.tag) && hitGo != lastHitEnemyGo)
                    {
                        DoHitEffect(hit);

                        // A buff id of 0 means the shot carries no buff.
                        if (buffS.id != 0)
                        {
                            d.buff = Buff.MakeBuff(buffS);
                            d.buff.ApplyTo(hitGo.GetComponent<Actor>());
                        }

                        hitGo.SendMessage("OnHit", d, SendMessageOptions.DontRequireReceiver);
                        // Setting the lifetime to its limit sends the next step into the cleanup
                        // branch.
                        if (isDying) t_life = life;
                        lastHitEnemyGo = hitGo;
                    }
                    // Sub-shots spawn on any hit that is not on layer 0 while the count is
                    // positive, even when the target check above skipped the hit.
                    if (d.leftSubShotCnt > 0)
                    {
                        var subShotQuantity = d.subShotQuantity;
                        for (int i = 0; i < subShotQuantity; i++)
                        {
                            DmgInfo nd = (DmgInfo)d.Clone();
                            // Each generation lowers the count by one; starting at 2 gives
                            // sub-shots, then their sub-shots, and then no more.
                            nd.leftSubShotCnt--;
                            // Each sub-shot gets a random yaw within 90 degrees either side of the bullet's heading.
                            Shot subBullet = PoolManager.ins.GetShot(nd.p, this.tr.position, this.tr.rotation * Quaternion.Euler(0, Random.Range(-90f, 90f), 0));
                            subBullet.Init(nd);
                        }
                    }
                }
                // Each pierce lowers the damage for every later hit, after the pierced one's.
                if (isPenatrating) d.dmg *= dmgReduceRateOnPenatrate;
            }
            // The move starts from oldPos, not from the hit point, so after a reflection the
            // bullet continues along the reflected step.
            tr.position = oldPos + rayDir;
            oldPos = tr.position;
        }
        else
        {
            // With particles, the renderer is hidden and the emission stopped; the return to the
            // pool waits 1 second, and the renderer is restored for the next use.
            if (ptc)
            {
                if (ren) ren.enabled = false;
                ptc.Stop();
                LeanTween.delayedCall(1, () =>
                {
                    ReturnToPool();
                    if (ren) ren.enabled = true;
                });
            }
            else
            {
                ReturnToPool();
            }
            // Disabling stops FixedUpdate while the delayed return is pending.
            enabled = false;
        }
    }
    void ReturnToPool()
    {
        // Clearing the trails stops a reused bullet from drawing a line from its old position.
        for (int i = 0; i < trails.Length; i++)
        {
            trails[i].Clear();
        }
        PoolManager.ins.ReturnObjToPool(d.p, this);
    }
}
