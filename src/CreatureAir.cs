/*
 * Runs a flying enemy that hovers and drifts sideways toward a random x between -7 and 7, picked
 * again every 2 s, while its nose turns toward the target. Init starts the picking loops, and the
 * inherited attack loop is replaced with one that does nothing. Hits push it in a random forward
 * direction and knock it back for 1.2 s; a lethal hit sends it spinning and falling. It explodes
 * and returns to the pool on its next collision while dead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreatureAir : Creature
{
    [SerializeField]
    private Transform propeller;
    [SerializeField]
    private Transform p_explosion;
    float targetPosX;
    float targetPosY;
    float initAngDrag;
    Quaternion lookRot;

    protected override void Awake()
    {
        base.Awake();

        initDrag = rg.drag;
        // Kept so Init can undo the 0.1 angular drag set on death.
        initAngDrag = rg.angularDrag;
    }

    public override void Init(S _s)
    {
        base.Init(_s);

        rg.velocity = Vector3.zero;
        rg.angularVelocity = Vector3.zero;
        rg.drag = initDrag;
        rg.angularDrag = initAngDrag;
        targetCharacter = GM.ins.lCharacter;

        StartCoroutine("IEnum_update");
        StartCoroutine("IEnum_update1");
    }

    /// <summary>
    /// Overrides the base attack loop, which base.Init starts, so it ends after one frame.
    /// </summary>
    protected override IEnumerator IEnum_updateSkill(float attackT)
    {
        yield return null;
    }
    
    private IEnumerator IEnum_update()
    {
        while(true)
        {
            targetPosX = Random.Range(-7f, 7f);
            yield return new WaitForSeconds(2f);
        }
    }

    private IEnumerator IEnum_update1()
    {
        while (true)
        {
            targetPosY = Random.Range(4f, 6f);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 1f));
        }
    }

    protected override void FixedUpdate()
    {
        float delT = Time.fixedDeltaTime;
        switch (state)
        {
            case State.Idle:
                Vector3 dir = targetCharacter.rg.position - rg.position;
                Vector3 dir1 = new Vector3(targetPosX - rg.position.x, targetPosY - rg.position.y, rg.position.z);
                // Only the x offset is used, clamped to plus or minus 1 and applied as 0.1 of that
                // per step.
                float vx = Mathf.Clamp(dir1.x, -1f, 1f);
                lookRot = Quaternion.Lerp(lookRot, Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z)), delT * 1f);
                rg.AddForce(new Vector3(vx * 0.1f, 0, 0), ForceMode.VelocityChange);
                // The lift pushes up only below height 5, in proportion to the gap: at y 3 the
                // factor is 0.4, giving 1.0 velocity change per step; at 5 and above it gives 0.
                rg.AddForce(Vector3.up * Mathf.Lerp(0, 2.5f, (5 - rg.position.y)*0.2f), ForceMode.VelocityChange);
                // The first torque turns the nose toward the target, and the second rights the
                // body toward world up.
                rg.AddTorque(Vector3.Cross(tr.forward, new Vector3(dir.x *0.6f, dir.y *0.2f, dir.z*0.6f)) * 2f);
                rg.AddTorque(Vector3.Cross(tr.up, Vector3.up) * 8f);
                break;
            case State.Knockback:
                dir = targetCharacter.rg.position - rg.position;
                rg.AddForce(Vector3.up * Mathf.Lerp(0, 1.5f, (5 - rg.position.y) * 0.2f), ForceMode.VelocityChange);
                rg.AddTorque(Vector3.Cross(tr.forward, dir) * 2f);
                rg.AddTorque(Vector3.Cross(tr.up, Vector3.up) * 8f);
                break;
            case State.Dead:
                // A small upward acceleration slows the fall.
                rg.AddForce(Vector3.up * 0.5f, ForceMode.Acceleration);
                break;
        }
    }

    private void Update()
    {
        propeller.rotation *= Quaternion.Euler(0, 0, 1000 * Time.deltaTime);
    }

    public override void OnHit(DmgInfo d)
    {
        if (state == State.Dead) return;

        var hp = statsD[Stat.Type.Hp];

        hitEffect.OnHitEffect();
        hitEffect.ExplodeDebris();
        hp.c -= d.dmg;
        // The incoming force is replaced by a random horizontal direction within 85 degrees of +z.
        d.force = Quaternion.Euler(0, Random.Range(-85f, 85f), 0) * Vector3.forward;
        rg.AddForce(d.force * 5 + Vector3.up * 3, ForceMode.Impulse);
        rg.AddTorque(new Vector3(Random.Range(-50f, 50f), Random.Range(-100f, 100f), Random.Range(-10f, 10f)));

        hitEffect.OnHitEffect();

        state = State.Knockback;

        if (hp.c > 0)
        {
            // Returns to hovering 1.2 seconds after a non-lethal hit, unless a later hit killed it.
            LeanTween.delayedCall(gameObject, 1.2f, () =>
            {
                if (state != State.Dead) state = State.Idle;
            });
        }
        else
        {
            state = State.Dead;
            rg.drag = 0.1f;
            rg.angularDrag = 0.1f;
            rg.AddTorque(new Vector3(Random.Range(-50f, 50f), Random.Range(-800f, 800f), Random.Range(-10f, 10f)),ForceMode.Impulse);
        }
    }

    public void OnCollisionEnter(Collision col)
    {
        // Any contact while dead spawns the explosion and returns the body to the pool.
        if (state == State.Dead)
        {
            PoolManager.ins.GetObjectFromPool(p_explosion, tr.position + centerOffset, Quaternion.identity);
            PoolManager.ins.ReturnObjToPool(tr);
        }
    }
}
