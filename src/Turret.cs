/*
 * Makes a creature with an empty skill routine. Its hit handler plays the hit effect without
 * calling the base OnHit.
 */
using System.Collections;
using UnityEngine;

public class Turret : Creature, IDestoyable
{
    protected override IEnumerator IEnum_updateSkill(float attackT)
    {
        yield return null;
    }
    public override void OnHit(DmgInfo d)
    {
        hitEffect.OnHitEffect();
    }


}
