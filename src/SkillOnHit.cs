/*
 * Reacts to hits on the owning character, depending on the skill id. Invincible zeroes damage
 * while its shield is up, OnHitBuff may multiply movement speed and defense for a while, and
 * Reflect may send the incoming shot back. Init parents this object to the character and, for
 * Invincible, starts a loop that fades the shield in, holds it for the Duration stat, fades it out
 * and counts CoolTime down. StartUse and StopUse only toggle isOn and, for OnHitBuff, stop the
 * afterimage; they do not touch the shield loop. OnHit changes the passed DmgInfo's dmg in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillOnHit :  Skill
{
    [Sirenix.OdinInspector.FoldoutGroup("Ref")]
    [SerializeField] Transform invincibleTr;
    Material invincibleMat;
    AfterImage afterImg;
    /// <summary>
    /// Becomes true when the fade-in starts and false only when the fade-out completes, so damage
    /// is also blocked during the 0.3 second fade-out.
    /// </summary>
    bool isOnInvincible;


    public override void Init(Character _character, S _s, Transform parent = null)
    {
        base.Init(_character, _s);
        afterImg = character.GetComponent<AfterImage>();
        tr.SetParent(_character.tr);
        tr.localPosition = _character.centerOffset;
        switch(s.id)
        {
            case Invincible:
                invincibleMat = invincibleTr.GetComponent<Renderer>().material;
                StartCoroutine("IEnum_updateInvincible");
                break;
        }
    }

    public override void StartUse()
    {
        base.StartUse();
        isOn = true;
        switch(s.id)
        {
            case Invincible:
                break;
            case OnHitBuff:
                break;
        }
    }
    public override void StopUse()
    {
        base.StopUse();
        isOn = false;
        switch(s.id)
        {
            case Invincible:
                break;
            case OnHitBuff:
                afterImg.StopIt();
                break;
        }
    }

    IEnumerator IEnum_updateInvincible()
    {
        int id = Shader.PropertyToID("_Intensity");
        var cool = statsD[Stat.Type.CoolTime];
        while (true)
        {
            // Tweens the material's _Intensity from 0 to 1 over 0.3 seconds as the shield appears.
            LeanTween.value(gameObject, (float t) => { invincibleMat.SetFloat(id, t); }, 0, 1, 0.3f);
            invincibleTr.gameObject.SetActive(true);
            isOnInvincible = true;
            yield return new WaitForSeconds(statsD[Stat.Type.Duration].c);

            LeanTween.value(gameObject, (float t) => { invincibleMat.SetFloat(id, t); }, 1, 0, 0.3f).setOnComplete(() => {
                invincibleTr.gameObject.SetActive(false);
                isOnInvincible = false;
            });

            // The cooldown starts right after the fade-out tween is launched, not after it
            // completes.
            cool.c = cool.m;
            while (cool.c > 0)
            {
                cool.c -= 0.1f;
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    public void OnHit(DmgInfo d)
    {

        switch (s.id)
        {
            case Invincible:
                if(isOnInvincible)
                {
                    d.dmg = 0;
                }
                break;
            case OnHitBuff:
                float chance = UnityEngine.Random.Range(0, 1f);
                if (chance < statsD[Stat.Type.Chance].c)
                {
                    // Both stats are set to m times Multi rather than added to c, and reset to m
                    // after Duration. For example, m 5 with Multi 1.5 gives 7.5. Each new trigger
                    // schedules its own reset.
                    character.statsD[Character.Stat.Type.MovingSpeed].c = character.statsD[Character.Stat.Type.MovingSpeed].m * statsD[Stat.Type.Multi].c;
                    character.statsD[Character.Stat.Type.Defense].c = character.statsD[Character.Stat.Type.Defense].m * statsD[Stat.Type.Multi].c;
                    afterImg.StartIt();
                    LeanTween.delayedCall(gameObject, statsD[Stat.Type.Duration].c, () => {
                        character.statsD[Character.Stat.Type.MovingSpeed].c = character.statsD[Character.Stat.Type.MovingSpeed].m;
                        character.statsD[Character.Stat.Type.Defense].c = character.statsD[Character.Stat.Type.Defense].m;
                        afterImg.StopIt();
                    

                    });
                }
                break;
            case Reflect:
                float chance2 = UnityEngine.Random.Range(0, 1f);
                // Needs both the chance roll and a shot instance in d.ins.
                if (chance2 < statsD[Stat.Type.Chance].c && d.ins)
                {
                    // The vector from the character to the shot, flattened to the shot's height,
                    // is the normal used to mirror the shot's forward direction.
                    var dist = d.ins.tr.position - new Vector3(character.tr.position.x, d.ins.tr.position.y, character.tr.position.z);
                    var rot = Quaternion.LookRotation(Vector3.Reflect(d.ins.tr.forward, dist.normalized));
                    var shot = PoolManager.ins.GetShot(d.p, d.ins.tr.position, rot);
                    // Works on a clone taken before the original is zeroed, so the reflected shot
                    // keeps the damage, owned by the character with no fixed target.
                    var newD= (DmgInfo)d.Clone();
                    d.dmg = 0;
                    newD.from = character;
                    newD.to = null;

                    shot.Init(newD);
                }
                break;
        }
    }


}
