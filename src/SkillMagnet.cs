/*
 * Parents a sphere trigger to the character with its radius taken from the Size stat. Each
 * entering pickup of the configured type is handed to that pickup's OnTriggerWithPickupMagnet.
 */
using UnityEngine;

public class SkillMagnet : Skill
{
    [SerializeField] Pickup.Type type;
    [SerializeField] SphereCollider sCol;
    public override void Init(Character _character, S _s, Transform parent = null)
    {
        base.Init(_character, _s);
        tr.SetParent(character.tr);
        tr.localPosition = Vector3.zero;
        sCol.radius = statsD[Stat.Type.Size].c;
    }

    private void OnTriggerEnter(Collider col)
    {
        var pickup = col.GetComponent<Pickup>();
        if(pickup.type == type)
        {
            pickup.OnTriggerWithPickupMagnet(this);
        }
    }
}
