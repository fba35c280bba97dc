/*
 * Subtracts each hit's damage from hp, plays a hit effect while hp stays above zero, and destroys
 * the object once hp reaches zero or less.
 */
using UnityEngine;

public class Fence : Actor, IDestoyable
{
    [SerializeField]
    private float hp;

    [SerializeField]
    private HitEffect hitEffect;

    private void Start()
    {
        
    }

    public void OnHit(DmgInfo d)
    {
        hp -= d.dmg;
        if (hp > 0)
        {
            hitEffect.OnHitEffect();
            return;
        }
        Destroy(gameObject);
    }
}
