/*
 * For the AuraDmg id, parents the skill under its owner, initializes the buff zone with the owner
 * and level, and loops forever. Each pass keeps the zone's collider and particles on for Duration
 * seconds, then off for the cooldown. Other ids get only the base setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillAura : Skill
{
    [SerializeField]
    private BuffZone bz;    
    public override void Init(Character _character, S _s, Transform parent = null)
    {
        base.Init(_character, _s, parent);
        print(s.l);
        switch (s.id)
        {
            case AuraDmg:
                tr.SetParent(_character.tr);
                tr.localPosition = new Vector3(0, 0.02f, 0);
                bz.Init(new DmgInfo { from = _character, lv = s.l });                
                StartCoroutine("IEnum_update");
                break;         
        }
    }    
    private IEnumerator IEnum_update()
    {
        Stat cool = statsD[Stat.Type.CoolTime];        
        while (true)
        {
            bz.col.enabled = true;
			bz.ptc_zone.Play();
			yield return new WaitForSeconds(statsD[Stat.Type.Duration].c);
			bz.col.enabled = false;
            bz.ptc_zone.Stop();
            // Resets the countdown to m and ticks it down by 0.1 every 0.1 seconds. For example, m
            // = 2 gives roughly 20 ticks, about two seconds.
            cool.c = cool.m;
            while (cool.c > 0)
            {
                cool.c -= 0.1f;
                yield return new WaitForSeconds(0.1f);
            }
        }
    }   
}
