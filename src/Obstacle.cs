/*
 * Destructible, respawnable obstacle that loses hp from hits and collisions. A spawner calls
 * Respawn to reset it. Hits shake it in place if its body is kinematic, or push it if not. At zero
 * hp it bursts into debris and returns to the pool.
 */
using UnityEngine;
using Stats;
using JExt;
using Sirenix.OdinInspector;
using MoreMountains.NiceVibrations;
using Lean.Pool;

public class Obstacle : Actor, IDestoyable, IRespawnable
{
    [SerializeField]
    protected float initHp;
    [SerializeField]
    protected float shadowScale;
    protected float hp;
    [SerializeField]
    protected HitEffect hitEffect;
    protected bool isDestroyed;
    Spawner spawner;
    Spawner.Spawned spawned;
    protected Rigidbody rg;
    protected int lMaskForTrigger = 268437504;
    /// <summary>
    /// Defaults to true, so an obstacle without a Rigidbody never touches rg; Awake copies the real
    /// setting.
    /// </summary>
    bool isKinematic = true;
    protected virtual void Awake()
    {
        rg = GetComponent<Rigidbody>();
        if(rg)
        {
            isKinematic = rg.isKinematic;
        }
    }
    /// <summary>
    /// Called on reuse from the pool: restores hp, clears the destroyed flag and zeroes leftover
    /// velocity on a dynamic body so it does not drift from its last life. The spawner and spawned
    /// entry are kept for the shake.
    /// </summary>
    public void Respawn(Spawner _spawner, Spawner.Spawned _spawned)
    {
        spawner = _spawner;
        spawned = _spawned;
        hp = initHp;
        isDestroyed = false;    
        if(!isKinematic)
        {
            rg.velocity = Vector3.zero;
            rg.angularVelocity = Vector3.zero;
        } 
    }

    public virtual void OnHit(DmgInfo d)
    {
        // One already destroyed waits for the pool and takes no more hits.
        if (isDestroyed) return;
        hp -= d.dmg;
        hitEffect.OnHitEffect();
        // A surviving obstacle only reacts when the force is above 5; for example, a force
        // magnitude of 4 gives the hit effect alone.
        if (hp > 0)
        {
            if(d.force.magnitude > 5f)
            {
                hitEffect.ExplodeDebris();
                if(isKinematic)
                {
                    hitEffect.Shake(spawner.tr, spawned.lPos);   
                }
                else
                {
                    // Melee hits on a dynamic body push three times as hard and add a random spin.
                    if (d.dmgType == DmgType.Melee)
                    {
                        d.force *= 3;
                        rg.AddTorque(Random.insideUnitSphere * 300f, ForceMode.Impulse);
                    }
                    
                    rg.AddForce(d.force, ForceMode.Impulse);
                    
                }
            }
        }
        else
        {
            // The flag is set before the pool return, so any later hits are ignored.
            isDestroyed = true;
            hitEffect.ExplodeDebrisOnDestroy();
            OnDestoryThis();
        }
    }

    /// <summary>
    /// Virtual, so subclasses can change what happens on destruction.
    /// </summary>
    public virtual void OnDestoryThis()
    {
        PoolManager.ins.ReturnObjToPool(tr);
    }
    
    protected void OnCollisionEnter(Collision collision)
    {
        var coll = collision.collider;
        // Only colliders on layers in lMaskForTrigger cause damage.
        if((((1 << collision.gameObject.layer) & lMaskForTrigger) != 0) == false)
        {
            return;
        }
        var cre = coll.GetComponent<Creature>();
        {

            var force = collision.impulse.magnitude;
            // 살짝 부디친 정도로는 데미지 없음.
            if (force > 5f)
            {
                // Half the impulse becomes damage; for example, an impulse of 12 deals 6.
                var dmg = force * 0.5f;
                OnHit(new DmgInfo()
                {
                    dmg = dmg
                });
                    
            }
        }
    }
}
