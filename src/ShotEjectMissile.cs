/*
 * Runs a missile as one coroutine in three phases. First it ejects, drifting along its forward
 * relative to the launcher for 0.5 s. Next it turns toward a target for about 0.67 s. Finally it
 * flies straight at a curve-driven speed, raycasting each frame. It pierces up to penatrateCnt
 * hits before going back to the pool, or returns when its life ends. Init limits hits to the
 * enemies and objects that Layer gives for the caster's tag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ShotEjectMissile : Shot
{
    [SerializeField]
    private AnimationCurve curve_ejectSpeed;
    [SerializeField]
    private AnimationCurve curve_speed;
    [SerializeField]
    private AudioClip ac_startFly;

    public override void Init(DmgInfo _d)
    {
        base.Init(_d);

        lmask_attackable = Layer.GetEnmeyAndObj (d.from.tag);
        StartCoroutine("IEnum_update");
    }

    IEnumerator IEnum_update()
    {
        float t = 0;
        Vector3 pos = Vector3.zero;

        Transform fromTr = d.from.tr;

        // t gains 2 per second, so ejection lasts 0.5 s. The offset grows 10 units per second, and
        // the position eases toward the launcher plus that offset, so the missile trails a moving
        // launcher.
        while (t < 1f)
        {
            t += Time.deltaTime * 2;
            pos += tr.forward * 10 * Time.deltaTime;
            tr.position = Vector3.Lerp(tr.position, fromTr.position + pos, Time.deltaTime * 5);
            yield return null;
        }

        // A target is chosen only after ejection: the closest enemy within 30 units of the
        // launcher, if none was given.
        if (d.to == null)
            d.to = Detector.GetClosestActor(d.from.tag, d.from.tr.position,d.from.tr,30f,Layer.GetEnemy(d.from.tag));

        Quaternion initRot = tr.rotation;
        t = 0;
        // Lasts about 0.67 s. The rotation lerps from its value at the start of this phase to face
        // the target's center. Without a target, the missile neither moves nor turns here.
        while (t < 1f)
        {
            t += Time.deltaTime * 1.5f;
            if (d.to)
            {
                Vector3 targetDir = d.to.tr.position + d.to.centerOffset - tr.position;
                Quaternion dirQ = Quaternion.LookRotation(targetDir);
                tr.position = Vector3.Lerp(tr.position, fromTr.position + pos, Time.deltaTime * 5);
                tr.rotation = Quaternion.Lerp(initRot, dirQ, t);
            }
            yield return null;
        }

        Vector3 oldPos = tr.position;
        
        t = 0;
        // The pierce allowance is reset on every launch.
        penatrateCnt_ = penatrateCnt;
        AudioManager.ins.Play(ac_startFly);
        while (t < life)
        {
            t += Time.deltaTime;
            // The speed curve is read at twice the elapsed time and scaled by the shot speed.
            float speedD = curve_speed.Evaluate(t * 2) * d.speed * Time.deltaTime;
            tr.position += tr.forward * speedD;
            RaycastHit hit;
            // The ray runs from last frame's position, one step long, along the heading.
            if(Physics.Raycast(oldPos,tr.forward,out hit, speedD,lmask_attackable)){
                var obj = hit.transform.gameObject;
                // A hit uses up one pierce if any are left. Otherwise the shot returns to the
                // pool.
                bool deactive = true;
                if (penatrateCnt_ > 0){
                    deactive = false;
                    penatrateCnt_--;
                }
                d.force = tr.forward * knockBack;
                if(obj.layer == 0 ){ //wall
                    if (p_hit)
                        PoolManager.ins.GetObjectFromPool(p_hit,hit.point,Quaternion.FromToRotation(p_hit.forward,hit.normal));
                    if (deactive)
                        PoolManager.ins.ReturnObjToPool(d.p,this);
                }else if(!obj.CompareTag(d.from.tag)){
                    
                    obj.SendMessage("OnHit",d,SendMessageOptions.DontRequireReceiver);
                    if (p_hit)
                        PoolManager.ins.GetObjectFromPool(p_hit,hit.point,Quaternion.FromToRotation(p_hit.forward,hit.normal));

                    // A buff is built and applied only when buffS.id is nonzero.
                    if (buffS.id != 0)
                    {
                        d.buff = Buff.MakeBuff(buffS);
                        d.buff.ApplyTo(obj.GetComponent<Actor>());
                    }
                    
                    if (deactive)
                        PoolManager.ins.ReturnObjToPool(d.p, this);
                }
                // Each pierce lowers the damage for every later hit, after the pierced one's.
                if (!deactive)
                    d.dmg *= dmgReduceRateOnPenatrate;
            }
            oldPos = tr.position;
            yield return null;
        }
        // Life ran out without a final hit.
        PoolManager.ins.ReturnObjToPool(d.p, this);
    }
}
