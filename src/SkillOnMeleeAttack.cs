/*
 * Adds an effect to the character's melee hits. It is called by the melee skill with the hit's
 * DmgInfo, or with null, and gated by a Chance roll. PunchFire fires a pooled shot from this
 * object carrying a clone of a DmgInfo built at Init, so Dmg and ShotCnt are read only then.
 * HpDrain heals by dealt damage times Multi, capped at m, only against targets on layers 11 or 28,
 * and shows a particle that hides two seconds after the latest drain.
 */
using UnityEngine;

public class SkillOnMeleeAttack : Skill
{
    [SerializeField] Shot shotP;
    [SerializeField] ParticleSystem ptc;
    int ptcDeactivateLtId = 0;
    DmgInfo d;
    /// <summary>
    /// Read by the melee skill: if any on-melee skill has this false, the melee skips its own hit.
    /// </summary>
    public bool useMainSkill = true;


    public override void Init(Character _character, S _s, Transform parent = null)
    {
        base.Init(_character, _s);
        
        switch (s.id)
        {
            case PunchFire:
                d = new DmgInfo()
                {
                    from = character,
                    dmg = statsD[Stat.Type.Dmg].c,
                    shotCnt = statsD[Stat.Type.ShotCnt].c
                };
                tr.SetParent(_character.tr);
                tr.localPosition = _character.centerOffset;
                break;
            case HpDrain:
                tr.SetParent(_character.tr);
                tr.localPosition = Vector3.zero;
                ptc.gameObject.SetActive(false);
                break;
        }
    }
    public void Use(DmgInfo _d)
    {
        float chance = UnityEngine.Random.Range(0, 1f);
        // Passes when the roll is at or below Chance. For example, Chance 0.3 passes rolls from 0
        // to 0.3.
        if (chance > statsD[Stat.Type.Chance].c) return;
        switch (s.id)
        {
            case PunchFire:
                var shot = PoolManager.ins.GetShot(shotP, tr.position, tr.rotation);
                shot.Init((DmgInfo)d.Clone());
                break;
            case HpDrain:
                var layer = _d.to.gameObject.layer;
                if (layer != 11 && layer != 28)
                {
                    return;
                }
                
                
                character.statsD[Character.Stat.Type.Hp].c += _d.dmg * statsD[Stat.Type.Multi].c;
                character.statsD[Character.Stat.Type.Hp].c = Mathf.Min(character.statsD[Character.Stat.Type.Hp].c, character.statsD[Character.Stat.Type.Hp].m);
                print(_d.dmg + "/" + statsD[Stat.Type.Multi].c + "/" + _d.dmg * statsD[Stat.Type.Multi].c);
                // Cancelling the pending hide before scheduling a new one keeps the particle shown
                // until two seconds after the last drain.
                LeanTween.cancel(ptcDeactivateLtId);
                ptc.gameObject.SetActive(true);
                ptc.Play();
                ptcDeactivateLtId = LeanTween.delayedCall(2, () => {
                    if (ptc)
                    {
                        ptc.gameObject.SetActive(false);
                    }
                }).uniqueId;
                break;
        }

    }


}
