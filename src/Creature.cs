/*
 * Drives a ground enemy that charges and fires attacks on a cooldown, soaks damage through
 * breakable armor and reacts physically to hits. Awake clones its skills and equipment and
 * attaches pooled hit and trail effects once. Init, which Respawn calls on every reuse from the
 * pool, resets stats, skills, armor and state, then starts the IEnum_updateSkill loop. OnHit
 * applies damage and restarts IEnum_onHitAfter, which moves state through SkillMove, Knockback or
 * Dead and back to defaultState, while FixedUpdate steers and turns the body according to that
 * state. Collisions with enough impulse come back into OnHit as indirect hits.
 */
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Creature : Character
{
    public enum Type
    {
        Melee, Range, Defender, Magician, Turret, Flying
    }

    [FoldoutGroup("Ref")][SerializeField]
    private SkinnedMeshRenderer smr;
    [FoldoutGroup("Ref")][SerializeField]
    private AudioClip ac_hitVoice; //공격받으면 음성 재생
    [FoldoutGroup("Ref")][SerializeField]
    private AudioClip ac_fly; //날아갈때 음성 재생
    /// <summary>
    /// Filled by the SetRef inspector button, which searches under tr for "equip_l"; Awake parents
    /// the cloned left equip here.
    /// </summary>
    [FoldoutGroup("Ref")][SerializeField][ReadOnly]
    private Transform equipRootL;
    [FoldoutGroup("Ref")][SerializeField][ReadOnly]
    private Transform equipRootR;
    [FoldoutGroup("Ref")][SerializeField]
    private Transform equipL;
    /// <summary>
    /// Holds a prefab in the inspector until Awake replaces it with a clone under its root; Init
    /// then matches armor pieces to the clone by its "(Clone)" name.
    /// </summary>
    [FoldoutGroup("Ref")][SerializeField]
    private Transform equipR;
    /// <summary>
    /// Fallback skill that Init keeps inactive; it is activated when the armor piece tied to equipL
    /// breaks, and while active it replaces bSkill in the attack loop.
    /// </summary>
    [FoldoutGroup("Ref")][SerializeField]
    private Skill bSkillOnMainEquipDestruct;
    [FoldoutGroup("Ref")]
    public Armor[] armors;
    public Type type;

    [SerializeField]
    private State defaultState;
    [SerializeField]
    private State stateOnMainEquipDestruct;

    [HideInInspector]
    public Character targetCharacter;
    [HideInInspector]
    public float warningFactor;

    /// <summary>
    /// Captured in Awake because hit handling changes mass and drag during a flight and has to
    /// restore them afterwards.
    /// </summary>
    protected float initMass;
    protected float initDrag;

    /// <summary>
    /// Time of the first hit in a sequence, set only while isHitEnd is true; IEnum_onHitAfter
    /// measures elapsed time from it to decide on rolling (over 0.6 s) and lying down (over 0.8 s).
    /// </summary>
    protected float hitStartTime;

    private FX hitFx;
    private FX trailFx;

    private Coroutine curSkillCo;
    private Mesh meshOriginal;

    [SerializeField][ReadOnly]
    private UiMarkWarning uiMarkWarning;

    /// <summary>
    /// Controller captured in Awake, so Init can undo the swap made when the main equip breaks.
    /// </summary>
    private RuntimeAnimatorController aniconI;
    private State defaultStateI;

    private int ahMoveY;
    /// <summary>
    /// True while at least one armor piece has hp left; while it holds, a direct hit's knockback
    /// force is cut to 30%.
    /// </summary>
    private bool hasArmor;
    /// <summary>
    /// Set while the body lies on the ground after a flight; FixedUpdate stops turning the body
    /// while it is set, and recovery plays the get-up animation before clearing it.
    /// </summary>
    private bool isRayDown;
    /// <summary>
    /// Copied from the latest hit and cleared when hit handling ends; while it is true, collisions
    /// do not turn into indirect hits.
    /// </summary>
    private bool isOnDirectHit;

    public List<Skill.Stat> bSkillStats;
    public float soul = 1;

    private Stat speed;

    /// <summary>
    /// Squared speed measured one physics step after the last handled hit; an indirect hit restarts
    /// handling only when the clamped speed exceeds it.
    /// </summary>
    protected float lastVelSqrMag = 1;
    /// <summary>
    /// True between hit sequences; the first hit clears it and the end of IEnum_onHitAfter sets it
    /// again.
    /// </summary>
    private bool isHitEnd = true;

    protected override void Awake()
    {
        base.Awake();
        ahMoveY = Animator.StringToHash("moveY");
        if (smr) { meshOriginal = smr.sharedMesh; }
        initMass = rg.mass;
        initDrag = rg.drag;
        aniconI = anim.runtimeAnimatorController;
        defaultStateI = defaultState;

        // Replaces the prefab reference with a clone at the body centre parented to the creature,
        // so each creature owns its own skill instance.
        if (bSkill)
        {
            bSkill = Instantiate(bSkill.gameObject, tr.position + centerOffset, tr.rotation).GetComponent<Skill>();
            bSkill.transform.SetParent(tr);
        }
        if (bSkillOnMainEquipDestruct)
        {
            bSkillOnMainEquipDestruct = Instantiate(bSkillOnMainEquipDestruct.gameObject, tr.position + centerOffset, tr.rotation).GetComponent<Skill>();
            bSkillOnMainEquipDestruct.transform.SetParent(tr);
        }

        // The prefab is deactivated around the pool fetch so that a newly made copy starts
        // inactive; generatedFromPool is cleared before activation, so FX.OnEnable neither plays
        // it nor schedules its return, and the effect stays attached for reuse.
        GM.ins.p_hitFx.gameObject.SetActive(false);
        Transform hitFxTr = PoolManager.ins.GetObjectFromPool(GM.ins.p_hitFx, tr.position + centerOffset, tr.rotation);
        hitFxTr.SetParent(tr);
        hitFx = hitFxTr.GetComponent<FX>();
        hitFx.generatedFromPool = false;
        hitFx.gameObject.SetActive(true);
        GM.ins.p_hitFx.gameObject.SetActive(true);

        GM.ins.p_hitTrailFx.gameObject.SetActive(false);
        Transform trailFxTr = PoolManager.ins.GetObjectFromPool(GM.ins.p_hitTrailFx, tr.position + centerOffset, tr.rotation);
        trailFxTr.SetParent(tr);
        trailFx = trailFxTr.GetComponent<FX>();
        trailFx.generatedFromPool = false;
        trailFx.gameObject.SetActive(true);
        GM.ins.p_hitTrailFx.gameObject.SetActive(true);

        // Equipment clones are snapped onto the hand roots with zero local offset and rotation.
        if (equipL)
        {
            equipL = Instantiate(equipL.gameObject).transform;
            equipL.SetParent(equipRootL);
            equipL.localPosition = Vector3.zero;
            equipL.localRotation = Quaternion.identity;
        }
        if (equipR)
        {
            equipR = Instantiate(equipR.gameObject).transform;
            equipR.SetParent(equipRootR);
            equipR.localPosition = Vector3.zero;
            equipR.localRotation = Quaternion.identity;
        }
    }

    protected virtual void OnEnable()
    {
        // Each activation takes a warning mark from the pool under the UI root and binds it to
        // this creature; OnDisable hands it back.
        uiMarkWarning = PoolManager.ins.GetObjectFromPool(GM.ins.rt_warningMarkP, GM.ins.rt_warningMarkRoot).GetComponent<UiMarkWarning>();
        uiMarkWarning.Init(this);
    }

    protected virtual void OnDisable()
    {
        GM.ins.OnCreatureRemoved(this);
        // The check covers the case where no mark was ever obtained.
        if (uiMarkWarning) { PoolManager.ins.ReturnObjToPool(uiMarkWarning.transform); }
    }

    public override void Init(S _s)
    {
        GM.ins.OnCreatureAdded(this);

        // The level grows with scroll distance, with a floor of 1: distZ 350 gives 3.5, and
        // anything up to 100 gives 1.
        s.l = Mathf.Max(1, ScrollManager.ins.distZ * 0.01f);
        // Rebuilds the stat lookup by type from s.stats, giving each stat the current level before
        // its own Init.
        statsD.Clear();
        for (int i = 0; i < s.stats.Count; i++)
        {
            var v = s.stats[i];
            v.l = s.l;
            v.Init(this);
            statsD.Add(v.t, v);
        }

        // Restores layer 11, undoing layer 28, which a lethal hit sets.
        gameObject.layer = 11;

        targetCharacter = GM.ins.lCharacter;

        // Restores the starting state, which a destroyed main equip replaced in an earlier life.
        state = defaultState = defaultStateI;
        
        if (bSkill)
        {
            bSkill.stats = bSkillStats;
            bSkill.Init(this, null, null);
        }
        if (bSkillOnMainEquipDestruct)
        {
            // Undoes any controller swap from an earlier life; the fallback skill starts inactive
            // again until the main equip breaks.
            anim.runtimeAnimatorController = aniconI;
            bSkillOnMainEquipDestruct.stats = bSkillStats;
            bSkillOnMainEquipDestruct.Init(this, bSkillOnMainEquipDestruct.s, null);
            bSkillOnMainEquipDestruct.gameObject.SetActive(false);
        }
        for (int i = 0; i < bSkills.Count; i++)
        {
            var v = bSkills[i];
            Skill s = v.skill;
            // Each basic skill takes the creature's level and fires from its own root.
            s.s.l = this.s.l;
            s.Init(this, s.s, v.fireRoot);
        }
        for (int i = 0; i < armors.Length; i++)
        {
            Armor a = armors[i];
            // Armor hp is a fraction of the hp stat: hp 200 with the default factor 0.15 gives 30.
            a.hp = statsD[Stat.Type.Hp].c * a.hpRatioFactor;
            if (a.meshToDestory == false) { continue; }

            // A piece set to a prefab equip is retargeted to the matching clone. On later Inits it
            // already points at the clone, whose name plus "(Clone)" no longer matches, so it
            // stays.
            if (equipL)
                if (a.meshToDestory.name + "(Clone)" == equipL.name)
                { a.meshToDestory = equipL; }
            if (equipR)
                if (a.meshToDestory.name + "(Clone)" == equipR.name)
                { a.meshToDestory = equipR; }

            // Reshows equipment hidden when its armor broke in an earlier life.
            a.meshToDestory.gameObject.SetActive(true);
        }

        hasArmor = armors.Length > 0;
        speed = statsD[Stat.Type.MovingSpeed];
        // StopAllCoroutines also ends any unfinished hit handling. The random starting charge of
        // 0.2 to 10 staggers the first attack between creatures.
        StopAllCoroutines();
        StartCoroutine("IEnum_updateSkill", Random.Range(.2f, 10));
    }

    public override void Respawn(Spawner spawner, Spawner.Spawned spawned)
    {
        s.l = spawner.lv;
        tr.position = spawner.tr.position + spawned.lPos;
        // The spawned offset is applied in world space, but the rotation is composed with the
        // spawner's rotation.
        tr.rotation = spawner.tr.rotation * spawned.lrot;
        rg.mass = initMass;
        rg.drag = initDrag;
        isRayDown = false;
        if (smr)
        {
            smr.sharedMesh = meshOriginal;
        }
        Init(s);
    }

    /// <summary>
    /// Attack loop keyed on state. In Hold and HoldFwd it adds 0.1 to the charge t about every 0.1
    /// s; once t exceeds the skill's CoolTime it fills the warning mark, waits 0.5 s, uses the
    /// skill, waits another 0.5 s and resets the mark. With CoolTime 3 and t starting at 0, the
    /// attack begins after about 31 ticks.
    /// </summary>
    protected virtual IEnumerator IEnum_updateSkill(float attackT)
    {
        float t = attackT;
        while(true)
        {
            switch(state)
            {
                // Checks again every frame and keeps the mark hidden while the body is knocked
                // back.
                case State.Knockback:
                    uiMarkWarning.gameObject.SetActive(false);
                    yield return null;
                    break;
                case State.Hold:
                case State.HoldFwd:
                    t += 0.1f;
                    Skill skill = bSkill;
                    if (bSkillOnMainEquipDestruct != null && bSkillOnMainEquipDestruct.gameObject.activeSelf)
                    { skill = bSkillOnMainEquipDestruct; }
                    if (skill)
                    {
                        float attackInteval = skill.statsD[Skill.Stat.Type.CoolTime].c;
                        if (skill is SkillMelee)
                        {
                            // Melee attacks hold back while another creature lies within 3 units
                            // ahead. The charge keeps growing in the meantime, so the attack fires
                            // on the first tick after the path clears.
                            Ray ray = new Ray(tr.position + centerOffset, tr.forward);
                            RaycastHit hit;
                            if (Physics.Raycast(ray, out hit, 3, Layer.CreatureOnly))
                                uiMarkWarning.gameObject.SetActive(false);
                            else
                            {
                                uiMarkWarning.gameObject.SetActive(true);
                                if (t > attackInteval)
                                {
                                    t = 0;
                                    uiMarkWarning.OnFillMax();
                                    yield return new WaitForSeconds(.5f);
                                    skill.Use();
                                    yield return new WaitForSeconds(.5f);
                                    uiMarkWarning.OnFillReset();
                                }
                                // The fill shows t as a share of the cooldown; it drops to 0 after
                                // an attack because t was reset.
                                uiMarkWarning.UpdateUI(t / attackInteval);
                            }
                        }
                        else
                        {
                            uiMarkWarning.gameObject.SetActive(true);
                            if (t > attackInteval)
                            {
                                t = 0;
                                uiMarkWarning.OnFillMax();
                                yield return new WaitForSeconds(.5f);
                                skill.Use();
                                yield return new WaitForSeconds(.5f);
                                uiMarkWarning.OnFillReset();
                            }
                            uiMarkWarning.UpdateUI(t / attackInteval);
                        }
                    }
                    else
                        uiMarkWarning.gameObject.SetActive(false);
                    yield return new WaitForSeconds(0.1f);
                    break;
                default:
                    uiMarkWarning.gameObject.SetActive(false);
                    // In other states basic skills stay on only when the body is past z -13 and
                    // has a target; this is checked every 0.3 s.
                    if (tr.position.z > -13)
                    {
                        if (targetCharacter)
                        {
                            for (int i = 0; i < bSkills.Count; i++)
                            {
                                bSkills[i].skill.isOn = true;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < bSkills.Count; i++)
                            {
                                bSkills[i].skill.isOn = false;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < bSkills.Count; i++)
                        {
                            bSkills[i].skill.isOn = false;
                        }
                    }
                    yield return new WaitForSeconds(0.3f);
                    break;
            }
        }
    }

    protected virtual void FixedUpdate()
    {
        float delT = Time.fixedDeltaTime;
        Vector3 pos = rg.position;
        switch (state)
        {
            case State.Idle:
                uiMarkWarning.gameObject.SetActive(false);

                // Idle slides only along x toward a visible target no more than 20 units behind in
                // z, with speed clamped to the moving-speed stat. With a gap of 5 and speed 2, it
                // moves 2 units per second. The body turns to face the target either way.
                if (targetCharacter.isVisible)
                {
                    Vector3 dir = targetCharacter.rg.position - pos;
                    if (dir.z > -20)
                    {
                        float vx = Mathf.Clamp(dir.x, -speed.i, speed.i);
                        rg.MovePosition(pos + new Vector3(vx, 0, 0) * delT);
                        anim.SetFloat(ahMoveY, Mathf.Abs(vx));
                    }
                    else anim.SetFloat(ahMoveY, 0);
                    if (dir != Vector3.zero)
                        rg.MoveRotation(Quaternion.LookRotation(dir));
                }
                else
                {
                    anim.SetFloat(ahMoveY, 0);
                }
                break;
            case State.SkillMove:
                uiMarkWarning.gameObject.SetActive(false);
                break;
            case State.Hold:
                anim.SetFloat(ahMoveY, 0);
                if (targetCharacter.isVisible)
                {
                    Vector3 dir = targetCharacter.rg.position - pos;
                    rg.MoveRotation(Quaternion.LookRotation(dir));
                }
                break;
            case State.HoldFwd:
                anim.SetFloat(ahMoveY, 0);
                // HoldFwd ignores the target and faces world -z.
                rg.MoveRotation(Quaternion.LookRotation(-Vector3.forward));
                break;
            case State.Knockback:
            case State.Dead:
                uiMarkWarning.gameObject.SetActive(false);
                // While airborne or dying, the body faces against its horizontal velocity, so it
                // travels backward; this stops once it lies down.
                if (!isRayDown)
                {
                    Vector3 v = rg.velocity;
                    Vector3 dir = new Vector3(-v.x, 0, -v.z);
                    if (dir != Vector3.zero)
                        rg.MoveRotation(Quaternion.LookRotation(dir));
                }
                break;
        }
    }

    public override void OnHit(DmgInfo d)
    {
        // Inactive or dead creatures ignore hits, and InstantDestroy skips armor and reactions
        // entirely.
        if (!gameObject.activeSelf) return;
        if (state == State.Dead) return;

        var hp = statsD[Stat.Type.Hp];
        switch (d.dmgType)
        {
            case DmgType.InstantDestroy:
                OnDie();
                return;
        }
        isOnDirectHit = d.isDirectHit;
        // Only the first hit of a sequence sets the start time, so later hits do not extend the
        // roll and down timings.
        if (isHitEnd) { isHitEnd = false; hitStartTime = Time.time; }
        if (d.isDirectHit)
        { 
            if (d.from)
            {
                if(d.from == GM.ins.lCharacter && d.dmgType == DmgType.Melee)
                { GM.ins.OnCreaturePunchHit(d); }
                if (d.from.CompareTag(tag)) { d.dmg *= 0.1f; } //아군유닛에게 준 데미지 피해줌
            }
            // Runs at most once; the loop only gives the armor pass a break exit. Damage soaks
            // through each unbroken piece in order, and leftover damage reaches hp.
            while (hasArmor)
            {
                if (d.dmg <= 0) break;
                int n = 0;
                for (int i = 0; i < armors.Length; i++)
                {
                    Armor a = armors[i];
                    // Broken pieces are skipped, and n counts the pieces left standing. With
                    // pieces at 10 and 20 and 25 damage, the first drops to 0 and the second to 5,
                    // so no damage reaches hp.
                    if (a.hp <= 0) continue;
                    float appliedDmg = Mathf.Min(a.hp, d.dmg);
                    a.hp -= appliedDmg;
                    d.dmg -= appliedDmg;
                    if (a.hp > 0) { n++; continue; }
                    // A broken piece swaps the skinned mesh to its damaged version and hides its
                    // equip.
                    if (a.meshOnDestoryed) { smr.sharedMesh = a.meshOnDestoryed; }
                    if (a.meshToDestory) { a.meshToDestory.gameObject.SetActive(false); }
                    try
                    {
                        hitEffect.ExplodeDebris(a.debrisSpawnRoot.position, a.debrisSpawnRoot.rotation, a.ac_destroy, a.debriss);
                    }
                    catch (System.Exception)
                    {
                    }
                    // Losing the left main equip activates the fallback skill, if any, restarts the
                    // animator with that skill's controller and changes the state returned to
                    // after hits.
                    if(equipL!=null && a.meshToDestory == equipL && bSkillOnMainEquipDestruct)
                    {
                        bSkillOnMainEquipDestruct.gameObject.SetActive(true); 
                        anim.gameObject.SetActive(false);
                        anim.runtimeAnimatorController = bSkillOnMainEquipDestruct.anicon;
                        anim.gameObject.SetActive(true);
                        defaultState = stateOnMainEquipDestruct;
                    }
                }
                hasArmor = n > 0;
                break;
            }
            // Only damage left after the armor reaches hp.
            hp.c -= d.dmg;
            if (hasArmor) { d.force *= .3f; }
            // A lethal hit moves the body to layer 28 at once; the death itself happens when
            // IEnum_onHitAfter finishes.
            if (hp.c <= 0) { gameObject.layer = 28; }

            // Restarting by name lets the newest hit replace any reaction in progress.
            StopCoroutine("IEnum_onHitAfter");
            StartCoroutine("IEnum_onHitAfter", d);
        }

        else
        {
            rg.velocity = Vector3.ClampMagnitude(rg.velocity, 30);  // 최대 속도 30으로 제한해줌
            // Squared speeds are compared. Because lastVelSqrMag is reset to 0 when handling ends,
            // any moving indirect hit after that restarts it.
            if (rg.velocity.sqrMagnitude > lastVelSqrMag)
            {
                StopCoroutine("IEnum_onHitAfter");
                StartCoroutine("IEnum_onHitAfter", d);
            }
        }
    }

    /// <summary>
    /// Plays out one hit reaction: the impact effects, the knockback impulse, an optional flight
    /// with rolling and lying down, then recovery or death. It ends by clearing the flags that
    /// OnHit reads.
    /// </summary>
    private IEnumerator IEnum_onHitAfter(DmgInfo d)
    {
        float startTime = Time.time;
        var hp = statsD[Stat.Type.Hp];

        if (d.isDirectHit)
        {
            // The pause flag is read once; time scale is touched only when the game was not paused
            // at the start.
            bool isPaused = GM.ins.isPaused;
            if (!isPaused)
            {
                Time.timeScale = 1;
            }

            // SkillMove gives physics the body for the impact: FixedUpdate only hides the mark in
            // this state.
            state = State.SkillMove;
            hitEffect.OnHitEffect();

            LeanTween.delayedCall(gameObject, .08f, () =>
            {
                // audio
                AudioManager.ins.Play(ac_hitVoice);
            });


            switch (d.dmgType)
            {
                case DmgType.Melee:
                    if (d.isCritical)
                    {
                        CamEffect.ins.DoHitShake(.5f, 0, 1, .02f, 50);
                        UiDmgHud.ins.Show(Color.white);
                    }
                    else
                    {
                        CamEffect.ins.DoHitShake(.5f, 0, .3F, .02f, 30);
                    }
                    // Faces the body against the force so it is knocked backward.
                    rg.MoveRotation(Quaternion.LookRotation(-d.force));
                    yield return new WaitForSeconds(.1f);

                    AudioManager.ins.Play(ac_fly);

                    // Hits with force above 20 slow time to 0.1 for 0.2 s of real time, or 0.5 s
                    // on a critical. The wait uses unscaled time, so the slow motion does not
                    // stretch itself.
                    if (!isPaused && d.force.magnitude > 20)
                    {
                        Time.timeScale = 0.1f;
                        float t = .2f;
                        if (d.isCritical)
                        {
                            t = .5f;
                        }
                        while (t > 0)
                        {
                            t -= Time.unscaledDeltaTime;
                            yield return null;
                        }
                        Time.timeScale = 1;
                    }
                    trailFx.Play(1);
                    break;
                case DmgType.Debuff:
                    break;
            }

            state = hp.c > 0 ? State.Knockback : State.Dead;
            // Mass is reset before the impulse, so the launch speed is force divided by the base
            // mass. Afterwards, 20 times the mass and a tenth of the drag let the body keep
            // sliding and make collisions change its velocity less.
            rg.mass = initMass;
            rg.AddForce(d.force, ForceMode.Impulse);

            rg.mass = initMass * 20;
            rg.drag = initDrag * 0.1f;
        }
        else
        {
            rg.mass = initMass;
            rg.drag = initDrag;
            state = hp.c > 0 ? State.Knockback : State.Dead;
        }
        isRayDown = false;
        // Waiting one physics step lets the velocity reflect the impulse before it is measured.
        yield return new WaitForFixedUpdate();
        float velSqrMag = rg.velocity.sqrMagnitude;
        lastVelSqrMag = velSqrMag;
        // Squared speed above 30, about 5.5 units per second, counts as a flight. Only indirect
        // hits above 100 (10 units per second) play the hit effect.
        if(velSqrMag > 30)
        {
            if (!d.isDirectHit && velSqrMag > 100)
            {
                hitFx.Play(1);
            }

            for (int i = 0; i < bSkills.Count; i++)
            {
                bSkills[i].skill.StopUse();
            }
            if (curSkillCo != null) { StopCoroutine(curSkillCo); }
            StopCoroutine("IEnum_updateSkill");
            anim.CrossFade("hitFly", .1f);
            bool isRolling = false;
            bool isDown = false;
            float t0 = 0;
            float delT = 0.1f;
            // Polls every 0.1 s. The first poll cannot end the flight, because t0 only reaches
            // 0.1. Rolling begins above squared speed 50 once 0.6 s have passed since the first
            // hit. Whether the body lies down is decided only when it stops: it lies down when
            // more than 0.8 s have passed.
            while (true)
            {
                t0 += delT;
                velSqrMag = rg.velocity.sqrMagnitude;
                if (!isRolling && velSqrMag > 50 && Time.time - hitStartTime > .6f)
                {
                    isRolling = true;
                    anim.CrossFade("hitRoll", .1f);
                    isDown = true;
                }
                if (velSqrMag < 1 && t0 > .1f)
                {
                    isDown = Time.time - hitStartTime > .8f;
                    break;
                }
                yield return new WaitForSeconds(delT);
            }
            
            rg.mass = initMass;
            rg.drag = initDrag;
            
            if (isDown)
            {
                isRayDown = true; // <- to get up
                anim.CrossFade("hitDownFwd_001", .1f); // 바닥에 누운 애니메이션
                yield return new WaitForSeconds(1.5f);
            }
        }

        if (hp.c > 0)
        {
            if (isRayDown)
            {
                anim.CrossFade("raiseFwd_000", .1f);
                yield return new WaitForSeconds(1.5f);
                isRayDown = false;
            }
            // Reactions longer than 0.3 s restart the attack loop with a charge of 100, so the
            // next Hold tick attacks at once if the cooldown is under 100.
            if (Time.time > startTime + 0.3f)
            {
                anim.CrossFade("loco", .1f);
                StopCoroutine("IEnum_updateSkill");
                StartCoroutine("IEnum_updateSkill", 100f);
                for (int i=0;i< bSkills.Count; i++)
                {
                    bSkills[i].skill.StartUse();
                }
            }
            state = defaultState;
        }
        else
        {
            OnDie();
        }


        isHitEnd = true;
        isOnDirectHit = false;
        // Zero here lets the next moving indirect hit restart handling.
        lastVelSqrMag = 0;
    }

    private void OnDie()
    {
        // Restores normal time unless paused, since the slow motion may still be running when the
        // creature dies.
        if (!GM.ins.isPaused)
        {
            Time.timeScale = 1;
        }
        GM.ins.OnCreatureDie(this);
        PoolManager.ins.ReturnObjToPool(tr);
    }

    public void OnCollisionEnter(Collision col)
    {
        if (isOnDirectHit)
        {
            return;
        }

        // Contacts with squared impulse below 1 are ignored; stronger ones become indirect hits,
        // which deal no damage and only may restart the knockback by speed.
        if (col.impulse.sqrMagnitude < 1) { return; }

        OnHit(new DmgInfo { isDirectHit = false });
    }

    [System.Serializable]
    public class Armor
    {
        public Transform debrisSpawnRoot;
        public AudioClip ac_destroy;
        public Mesh meshOnDestoryed;
        public Transform meshToDestory;
        public HitEffect.Debris[] debriss;
        [HideInInspector]
        public float hp;
        public float hpRatioFactor = .15f;
    }

    [FoldoutGroup("Ref")][Button()]private void SetRef()
    {
        equipRootL = JMethod.Search(tr, "equip_l");
        equipRootR = JMethod.Search(tr, "equip_r");
    }
}
