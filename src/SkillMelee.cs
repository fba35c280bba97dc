/*
 * Performs melee attacks from a jagged table of shots. Each call fires the next shot in the
 * current row, and after the row's last shot a random row starts from its first. A shot plays its
 * animation, may dash forward, waits its delay, then sphere-casts forward every physics step for
 * its duration and hits the first Actor found. Damage and force combine the Dmg stat, the shot's
 * multiplier and the power factor, plus perfect-hit and critical bonuses, and the result is passed
 * to the character's on-melee skills. Use instead fires as many shots in sequence as row 0 holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillMelee : Skill
{
    /// <summary>
    /// shotIdx0 selects the row and shotIdx1 the next shot in it. Both persist between Fire and Use
    /// calls.
    /// </summary>
    int shotIdx0;
    int shotIdx1;
    int lMask;
    [Serializable]
    public class Shot
    {
        public Skill skill;
        public FX fireFx;
        public FX hitFx;
        [Sirenix.OdinInspector.ValueDropdown("GetId")] public string ani;
        public float dashDist;
        public Vector3 force;
        public float rayRadius = .5f;
        public float rayDist = 3;
        public float dmgMulti = 1;
        public float delay = .2f;
        public float duration = 0.5f;
        public float dashSpeed = 10;

        public System.Collections.Generic.List<string> GetId()
        {
            List<string> ids = new List<string>();
            if (skill && skill.anicon)
            {
                var anis = skill.anicon.animationClips;
                for (int i = 0; i < anis.Length; i++)
                {
                    ids.Add(anis[i].name);
                }
            }
            return ids;
        }
    }
    /// <summary>
    /// Fire and Use both index shots directly, so at least one non-empty row is needed.
    /// </summary>
    public Shot[][] shots;
    Coroutine co_shot;

    [Sirenix.OdinInspector.FoldoutGroup("Ref")]
    [SerializeField] AudioClip ac_attackVoicesCri;
    [Sirenix.OdinInspector.FoldoutGroup("Ref")]
    [SerializeField] Transform pHitCri;
    [Sirenix.OdinInspector.FoldoutGroup("Ref")]
    [SerializeField] AudioClip[] ac_attackVoices;

    public override void Init(Character _character, S _s, Transform parent = null)
    {
        base.Init(_character, _s);
        switch (character.tag)
        {
            case "A":
                lMask = 1 << 9 //box
                    | 1 << 10 //구성원
                    | 1 << 11 //보스
                    ;
                break;
            case "H":
                lMask = Layer.CharacterOnly;
                break;
        }
    }
    public override void Use()
    {
        StopCoroutine("IEnum_creatureUse");
        StartCoroutine("IEnum_creatureUse");
    }
    IEnumerator IEnum_creatureUse()
    {
        shotIdx0 = 0;
        shotIdx1 = 0;

        for (int i = 0; i < shots[shotIdx0].Length; i++)
        {
            // Passing dot -1 means shots fired through Use can never be perfect hits.
            yield return StartCoroutine(IEnum_Fire(1, -1, -1));
        }
    }
    public void Fire(float _powerFoctor = 1, float dot = .7f, float _rayRadius = -1)
    {
        // Only the previous shot coroutine is stopped; a dash it started keeps running to its own
        // distance.
        if (co_shot != null) StopCoroutine(co_shot);
        co_shot = StartCoroutine(IEnum_Fire(_powerFoctor, dot, _rayRadius));
    }
    IEnumerator IEnum_Fire(float _powerFoctor, float dot = .7f, float _rayRadius = -1)
    {
        var hasSubSkill = character.skillOnMeleeAtks.Count > 0;
        bool useMainSkill = true;
        // Past the end of the row, a random row is picked and started at index 0. For example,
        // with 3 shots in a row, the fourth call switches rows.
        if (shotIdx1 > shots[shotIdx0].Length - 1)
        {
            shotIdx0 = UnityEngine.Random.Range(0, shots.Length);
            shotIdx1 = 0;
        }

        var shot = shots[shotIdx0][shotIdx1];

        // The index advances before any wait, so a Fire that interrupts this shot moves on to the
        // following one.
        shotIdx1++;

        if (shot.dashDist > 0)
        {
            StopCoroutine("IEnum_dash");
            StartCoroutine("IEnum_dash", shot);
        }

        character.canCancleAttack = false;
        character.anim.CrossFade(shot.ani, 0.05f);
        yield return new WaitForSeconds(shot.delay);

        if (shot.fireFx) shot.fireFx.Play();

        // The shot's own radius wins when positive; otherwise the argument is used.
        float rayRadius = shot.rayRadius > 0 ? shot.rayRadius : _rayRadius;
        float t = 0;
        while (t < shot.duration)
        {
            t += Time.fixedDeltaTime;
            Ray ray = new Ray(character.tr.position + character.centerOffset, character.tr.forward);
            // A hit without an Actor does not end the sweep; the cast repeats on the next physics
            // step.
            if (Physics.SphereCast(ray, rayRadius, out RaycastHit hit, shot.rayDist, lMask))
            {
                var a = hit.transform.GetComponent<Actor>();
                if (a)
                {
                    float dmg = statsD[Stat.Type.Dmg].c * shot.dmgMulti * _powerFoctor;
                    var diff = a.tr.position - character.tr.position;
                    // The x force is scaled by the x offset to the target, then everything is
                    // rotated by this object's rotation. For example, force.x 2 with the target
                    // 1.5 to the side gives x 3.
                    var force = this.tr.rotation * new Vector3(shot.force.x * diff.x, shot.force.y, shot.force.z);
                    if (hasSubSkill)
                    {
                        // The main hit is skipped when any on-melee skill has useMainSkill false.
                        // In that case every on-melee skill is called with null.
                        useMainSkill = !character.skillOnMeleeAtks.Exists(x => !x.useMainSkill);
                    }
                    if (useMainSkill)
                    {
                        // Critical needs the CriChance roll and power above 0.5; perfect needs dot
                        // above 0.995 and power above 0.95. Both can stack: Dmg 10, multipliers 1
                        // and CriRate 2 give 10 × 1.3 × 2 = 26.
                        bool isCritical = UnityEngine.Random.Range(0, 1f) < statsD[Stat.Type.CriChance].c && _powerFoctor > 0.5f;
                        bool isPerfectHit = dot > 0.995f && _powerFoctor > 0.95f;
                        if (isPerfectHit)
                        {
                            dmg *= 1.3f;
                        }
                        if (isCritical)
                        {
                            force *= 1.5f;
                            dmg *= statsD[Stat.Type.CriRate].c;
                            if (ac_attackVoicesCri) AudioManager.ins.Play(ac_attackVoicesCri);
                            if (pHitCri) PoolManager.ins.GetObjectFromPool(pHitCri, a.tr.position + a.centerOffset, Quaternion.identity);
                        }
                        else
                        {
                            if (ac_attackVoices.Length > 0) AudioManager.ins.Play(ac_attackVoices[UnityEngine.Random.Range(0, ac_attackVoices.Length)]);
                            if (shot.hitFx) shot.hitFx.Play();
                        }
                        var dmgInfo = new DmgInfo()
                        {
                            dmgType = DmgType.Melee,
                            dmg = dmg,
                            from = character,
                            to = a,
                            force = force * _powerFoctor,
                            isDirectHit = true,
                            isCritical = isCritical,
                            isPerfectHit = isPerfectHit
                        };
                        a.SendMessage("OnHit", dmgInfo, SendMessageOptions.DontRequireReceiver);

                        if (hasSubSkill)
                        {
                            for (int i = 0; i < character.skillOnMeleeAtks.Count; i++)
                            {
                                character.skillOnMeleeAtks[i].Use(dmgInfo);
                            }
                        }
                    }
                    else
                    {
                        if(hasSubSkill)
                        {
                            for (int i = 0; i < character.skillOnMeleeAtks.Count; i++)
                            {
                                character.skillOnMeleeAtks[i].Use(null);
                            }
                        }
                    }
                    // At most one actor is hit per shot.
                    break;
                }
            }
            yield return new WaitForFixedUpdate();
        }
        character.canCancleAttack = true;
    }
    IEnumerator IEnum_dash(Shot shot)
    {
        float dist = 0;
        while (dist < shot.dashDist)
        {
            // Moves dashSpeed times the fixed step per physics step until the total reaches
            // dashDist, so it can overshoot by less than one step.
            float speed = Time.fixedDeltaTime * shot.dashSpeed;
            dist += speed;
            character.rg.MovePosition(character.rg.position + character.tr.forward * speed);
            yield return new WaitForFixedUpdate();

        }
    }

}
