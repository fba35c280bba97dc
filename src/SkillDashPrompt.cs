/*
 * Runs an endless loop, started at Init and again by StartUse. Each round, the character dashes at
 * up to ShotCnt random nearby targets and punches each one. It then returns to its start point,
 * shifted by how far the scroll advanced, and waits out the CoolTime stat. During a round the
 * character's collider is a trigger, its layer is 10 and its bSkills objects are inactive; all
 * three are reset before the cooldown. StopUse ends the loop by name, stops the afterimage and
 * cancels LeanTween tweens on this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillDashPrompt : Skill
{
    [SerializeField] Transform hitPtcP;
    AfterImage afterImg;

    int dashCnt_;

    public override void Init(Character _character, S _s, Transform parent = null)
    {
        base.Init(_character, _s, parent);
        afterImg = character.GetComponent<AfterImage>();
        StartCoroutine("IEnum_use");
    }
    public override void StartUse()
    {
        base.StartUse();
        StartCoroutine("IEnum_use");
    }
    public override void StopUse()
    {
        base.StopUse();
        StopCoroutine("IEnum_use");
        afterImg.StopIt();
        LeanTween.cancel(gameObject);
    }

    public override IEnumerator IEnum_use()
    {
        // Each start, from Init or StartUse, waits one second before the first round.
        yield return new WaitForSeconds(1);
        while(true)
        {
            var startPos = character.tr.position;
            var startDistZ = ScrollManager.ins.distZ;
            bool hasTarget = false;
            character.GetComponent<Collider>().isTrigger = true;
            character.gameObject.layer = 10;
            for (int i = 0; i < character.bSkills.Count; i++)
            {
                character.bSkills[i].skill.gameObject.SetActive(false);
            }
            afterImg.StartIt();
            // The bound is compared as a float, so a fractional ShotCnt adds an attempt. For
            // example, c = 2.5 runs i = 0, 1 and 2.
            for(int i=0; i< statsD[Skill.Stat.Type.ShotCnt].c; i++)
            {
                // Searches within radius 20 on the creature layers. A failed search only waits one
                // frame, so an empty area still uses up the attempts.
                var target = Detector.GetRandomActor(character.tag, character.tr.position, character.tr, 20, Layer.CreatureOnly);
                if (target)
                {
                    hasTarget = true;
                    while(true)
                    {
                        var diff = target.tr.position - character.tr.position;
                        var dist = diff.magnitude;
                        // Each frame closes a fraction of the remaining gap (7 times the unscaled
                        // delta), so the approach slows near the target. The punch starts once
                        // within 3.5 units.
                        character.tr.position = Vector3.Lerp(character.tr.position, target.tr.position, Time.unscaledDeltaTime * 7);
                        character.tr.rotation = Quaternion.LookRotation(diff);
                        if(dist < 3.5f)
                        {
                            if (Random.Range(0f, 1f) < 0.5f) character.anim.CrossFade("punch_000", 0.1f);
                            else character.anim.CrossFade("punch_001", 0.1f);
                            yield return new WaitForSeconds(0.2f);
                            PoolManager.ins.GetObjectFromPool(hitPtcP, target.tr.position + target.centerOffset, Quaternion.identity);
                            // The knockback points from the character toward the target with
                            // length 25, using the offset measured before the 0.2 second punch
                            // wait.
                            var force = diff.normalized * 25;
                            var dmg = new DmgInfo()
                            {
                                to = target,
                                dmgType = DmgType.Melee,
                                dmg = statsD[Stat.Type.Dmg].c,
                                from = character,
                                force = force,
                                isDirectHit = true,
                                isCritical = false
                            };
                            target.SendMessage("OnHit", dmg, SendMessageOptions.DontRequireReceiver);
                            break;
                        }
                        yield return null;
                    }
                    
                }
                else
                {
                    yield return null;
                }
            }

            // The scroll distance gained during the round is added to the start z. For example,
            // start z 0 with distZ going from 100 to 130 gives a return point at z 30.
            startPos += new Vector3(0,0, ScrollManager.ins.distZ - startDistZ);

            // Only a round that found a target moves back; the return ends within 2 units of the
            // point.
            if (hasTarget)
            {
                while (true)
                {
                    var diff = startPos - character.tr.position; ;
                    var dist = diff.magnitude;
                    character.tr.position = Vector3.Lerp(character.tr.position, startPos, Time.unscaledDeltaTime * 7);
                    character.tr.rotation = Quaternion.LookRotation(diff);
                    if (dist < 2)
                    {
                        break;
                    }
                    yield return null;
                }
            }

            character.gameObject.layer = 8;
            for (int i = 0; i < character.bSkills.Count; i++)
            {
                character.bSkills[i].skill.gameObject.SetActive(true);
            }
            afterImg.StopIt();
            character.GetComponent<Collider>().isTrigger = false;
            character.tr.rotation = Quaternion.LookRotation(Vector3.forward);

            // c counts down from m in 0.1 second steps, so code reading CoolTime's c sees the time
            // left.
            var cool = statsD[Stat.Type.CoolTime];
            cool.c = cool.m;
            while (cool.c > 0)
            {
                cool.c -= 0.1f;
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
