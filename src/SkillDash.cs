/*
 * Runs the owning character through a dash that speeds up the scroll, makes the character very
 * heavy and destroys what it touches on the masked layers. Init, Use and StartUse all restart the
 * same IEnum_use coroutine and differ only in how it ends: this skill's Duration stat, the
 * character's SAtkDuration stat, or an unbounded time that ends once the scroll distance passes a
 * target. While the dash runs, the character's other skills are stopped. They are started again
 * when it ends, before the optional end callback fires. isOn gates the trigger handler and keeps
 * the first saved mass across restarts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillDash : Skill
{
    ScrollManager scrollM;
    [SerializeField] AnimationCurve curve_speed;
    [SerializeField] Collider triggerCol;
    [SerializeField] bool useAtInit;

    /// <summary>
    /// Set only by StartUse, called once when a dash ends and then cleared.
    /// </summary>
    Action actOnEnd;

    int lMask;

    bool isCheckPosZ;
    float targetPosZ;
    float initMass;
    [HideInInspector] public float dmgMultiByUpgrade = 1;

    public override void Init(Character _character, S _s, Transform parent = null)
    {
        base.Init(_character, _s);
        isOn = false;
        tr.SetParent(_character.tr);
        tr.localPosition = _character.centerOffset;
        scrollM = ScrollManager.ins;
        // Any tag other than "A" or "H" leaves lMask at 0, so the trigger handler never takes its
        // destroy branch.
        switch (character.tag)
        {
            case "A":
                lMask = 1 << 9 //box
                    | 1 << 10 //구성원
                    | 1 << 11 //보스
                    ;
                break;
            case "H":
                lMask = Layer.CharacterOnly; //방해요소만 넉백
                break;
        }
        if (useAtInit)
        {
            
            // Only when this S is in the character's skillSs is its l decremented, floored at 0,
            // and its icon removed from UiSkillIconManager on reaching 0.
            if(_character.s.skillSs.Contains(s))
            {
                s.l--;
                s.l = Math.Max(0, s.l);
                if (s.l <= 0)
                {
                    UiSkillIconManager.ins.Remove(s);
                }
            }

            // Runs for the Duration stat, with no target distance.
            isCheckPosZ = false;
            // StopCoroutine with a string only stops coroutines started with the same string,
            // which is why every start here passes the name.
            StopCoroutine("IEnum_use");
            StartCoroutine("IEnum_use", statsD[Stat.Type.Duration].c);
        }
    }

    public override void Use()
    {
        isCheckPosZ = false;
        StopCoroutine("IEnum_use");
        StartCoroutine("IEnum_use", character.statsD[Character.Stat.Type.SAtkDuration].c);
    }
    public void StartUse(float _targetPosZ, Action _actOnEnd)
    {
        actOnEnd = _actOnEnd;
        // Runs until the scroll passes the target distance.
        targetPosZ = _targetPosZ;
        isCheckPosZ = true;
        StopCoroutine("IEnum_use");
        // float.MaxValue keeps the countdown from reaching zero, so only the distance check inside
        // the loop ends this dash.
        StartCoroutine("IEnum_use", float.MaxValue);
    }
    public IEnumerator IEnum_use(float duration)
    {
        // The flag is written false again after the startup wait and on every loop frame, and set
        // back to true only 0.75 seconds after the dash ends.
        GM.ins.canShowUiSkillCards = false;
        float leftT = duration;
        float initVelZ = GM.ins.defaultScrollVelZ;
        // A dash started again while one runs keeps the mass from before the first.
        if (!isOn) initMass = character.rg.mass;

        isOn = true;
        triggerCol.enabled = true;

        if (Time.time < 0.1f)//ingame start 작동 방지
        {
            yield return new WaitForSeconds(0.1f);
        }

        GM.ins.canShowUiSkillCards = false;
        // Scroll speed becomes the default plus 50. At the end it returns to that default, not to
        // whatever velZ held before.
        scrollM.velZ = initVelZ + 50;
        character.state = Character.State.SkillMove;
        character.rg.mass = 10000000000;
        character.gameObject.layer = 23;
        character.tr.localScale = Vector3.one * 1.1f;
        character.anim.SetLayerWeight(1, 0);
        character.anim.CrossFade("dash_ing", 0.1f);

        // Three lists are stopped: every bSkills entry, every non-null skillSs instance other than
        // this one, and every skillOnHits entry. The same three are started again, in the same
        // order, after the loop.
        for(int i=0; i< character.bSkills.Count; i++)
        {
            var iSkill = character.bSkills[i].skill;
            iSkill.StopUse();
        }
        for(int i=0; i< character.s.skillSs.Count; i++)
        {
            if (character.s.skillSs[i].ins && character.s.skillSs[i].ins != this)
            {
                character.s.skillSs[i].ins.StopUse();
            }
        }
        for(int i=0; i< character.skillOnHits.Count; i++)
        {
            Skill iSkill = character.skillOnHits[i];
            iSkill.StopUse();
        }

        while (leftT > 0)
        {
            GM.ins.canShowUiSkillCards = false;
            // Counts down in unscaled time, so a changed Time.timeScale does not stretch or
            // shorten the dash.
            leftT -= Time.unscaledDeltaTime;

            // A dash from StartUse ends here, once the scroll passes its target distance.
            if (isCheckPosZ && scrollM.distZ > targetPosZ)
            {
                break;
            }

            yield return null;
        }

        // Restores the character. Mass goes back to initMass, but layer 8, scale one and the
        // "loco" animation are fixed values, not the values from before the dash.
        isOn = false;
        triggerCol.enabled = false;
        scrollM.velZ = initVelZ;
        character.state = Character.State.Idle;
        character.rg.mass = initMass;
        character.gameObject.layer = 8;
        character.tr.localScale = Vector3.one;
        character.anim.CrossFade("loco", 0.2f);

        for (int i = 0; i < character.bSkills.Count; i++)
        {
            var iSkill = character.bSkills[i].skill;
            iSkill.StartUse();
        }
        for (int i = 0; i < character.s.skillSs.Count; i++)
        {
            var iSkill = character.s.skillSs[i].ins;
            if (iSkill && iSkill != this)
            {
                iSkill.StartUse();
            }
        }
        for (int i = 0; i < character.skillOnHits.Count; i++)
        {
            Skill iSkill = character.skillOnHits[i];
            iSkill.StartUse();
        }

        // Clearing the callback after it runs means a later dash from Use or Init, which never
        // sets it, does not call it again.
        if (actOnEnd != null)
        {
            actOnEnd();
            actOnEnd = null;
        }
        //collided 된 것 보려고 기다림
        yield return new WaitForSeconds(0.75f);
        GM.ins.canShowUiSkillCards = true;
    }
    private void OnTriggerEnter(Collider _col)
    {
        if (!isOn) return;

        //1.장애물에 부딪히면 아작내버림.
        if (((1 << _col.gameObject.layer) & lMask) != 0)
        {
            // Fixed damage of 100000 with no force. SendMessage with DontRequireReceiver ignores
            // colliders without an OnHit.
            var dmg = new DmgInfo()
            {
                dmgType = DmgType.InstantDestroy,
                dmg = 100000,
                from = character,
                force = Vector3.zero,
                isDirectHit = false
            };
            _col.transform.SendMessage("OnHit", dmg, SendMessageOptions.DontRequireReceiver);
        }
        //2.다시 이걸만나면 스킬 끌려고 줌.
        else if (_col.gameObject.layer == 24)
        {
            //스킬주인은 overlab에 대한 얘기는 하지도 않음 >> Character로 넘김.
            _col.transform.SendMessage("OnTriggerWithLocalCharacter", character, SendMessageOptions.DontRequireReceiver);
        }
    }
}
