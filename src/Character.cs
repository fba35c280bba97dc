/*
 * Drives the player-controlled fighter. It turns saved stat, costume and skill data into live stat
 * values and skill instances, moves the body each frame from input plus the shared scroll speed,
 * and runs the charge-and-dash punch, damage, death and timed debuffs. Init must run before
 * TogglePlay and UpdateByGM, because both read statsD, which Init fills from s.stats, and the
 * skill stats that Init copies over. Costume bonuses flow through ApplyCostume, which edits each
 * Stat's m, resets its c, and adds or removes entries in s.skillSs that TogglePlay later
 * instantiates. The punch is a chain of string-named coroutines started from TogglePunchReady that
 * share targetActor and powerFactor.
 */
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Spawner;

public class Character : Actor, IControlMove, IDestoyable, IRespawnable
{
    /// <summary>
    /// Save-side data for the character: a level, the stat list, costume states and skill states.
    /// Init loops over every list in it, so none of them may be null.
    /// </summary>
    [Serializable]
    public class S
    {
        public float l;
        public List<Stat> stats;
        public List<Costume.S> costumeSs;
        public List<Skill.S> skillSs;

        public S()
        {

        }

        public Character.S Duplicate()
        {
            // The JSON round trip builds new list and Stat objects, but it drops the Stat fields
            // marked JsonIgnore (i, lvFactor, min, max). The loop below copies those back by
            // index, which relies on the copy keeping the same stat count and order.
            Character.S s = JsonConvert.DeserializeObject<Character.S>(JsonConvert.SerializeObject(this));
            for (int i = 0; i < s.stats.Count; i++)
            {
                s.stats[i].i = this.stats[i].i;
                s.stats[i].lvFactor = this.stats[i].lvFactor;
                s.stats[i].min = this.stats[i].min;
                s.stats[i].max = this.stats[i].max;
            }
            return s;
        }
    }

    /// <summary>
    /// Replaced by Init. Its Stat objects are the same ones stored in statsD, so a change through
    /// either one is seen by the other.
    /// </summary>
    [FoldoutGroup("Character")]
    public S s;

    /// <summary>
    /// This class sets it only in TogglePlay (Idle) and OnHit (Dead). UpdateByGM and
    /// TogglePunchReady branch on it.
    /// </summary>
    [FoldoutGroup("Character"), ReadOnly]
    public State state;
    [FoldoutGroup("Character")]
    public Transform meshRoot;
    [FoldoutGroup("Character")]
    public Transform fireRoot;
    [FoldoutGroup("Character"), SerializeField]
    protected HitEffect hitEffect;

    /// <summary>
    /// Pairs a skill with its own fire point and range. Init inits every entry in bSkills,
    /// TogglePlay starts them and death stops them.
    /// </summary>
    [Serializable]
    public class BaseSkill
    {
        public Skill skill;
        public Transform fireRoot;
        public float activateRange;
    }

    [FoldoutGroup("Character")]
    public Skill bSkill;

    [FoldoutGroup("Character")]
    public Skill sSkill;

    [FoldoutGroup("Character")]
    public List<Character.BaseSkill> bSkills;

    /// <summary>
    /// Costume meshes, looked up by GameObject name against Costume.Info.meshName. ApplyCostume
    /// casts each match to SkinnedMeshRenderer, so every entry it can match must be one.
    /// </summary>
    [FoldoutGroup("Character"), SerializeField]
    public List<Renderer> renderers;

    /// <summary>
    /// When false, TogglePunchReady still targets and charges but skips the punch-ready animation.
    /// </summary>
    [HideInInspector]
    public bool canCancleAttack = true;

    [HideInInspector]
    public Animator anim;
    [HideInInspector]
    public Rigidbody rg;

    [HideInInspector]
    public Actor targetActor;

    /// <summary>
    /// Keyed view of s.stats, filled by Init. Looking up a type that s.stats lacks throws
    /// KeyNotFoundException.
    /// </summary>
    [NonSerialized]
    public Dictionary<Stat.Type, Stat> statsD = new Dictionary<Stat.Type, Stat>();

    [HideInInspector]
    public bool isVisible = true;

    /// <summary>
    /// ApplyCostume adds a renderer here when showing it and removes it when hiding it. List.Add
    /// does not check for duplicates, so a renderer shown twice is listed twice.
    /// </summary>
    [NonSerialized]
    public List<SkinnedMeshRenderer> activeSkins = new List<SkinnedMeshRenderer>();

    /// <summary>
    /// TogglePlay and AddSkill fill this with skill instances of the matching hook type. OnHit
    /// passes every hit through skillOnHits before damage is applied, and death clears both hook
    /// lists.
    /// </summary>
    [NonSerialized]
    public List<SkillOnHit> skillOnHits = new List<SkillOnHit>();

    [HideInInspector]
    public List<SkillOnMeleeAttack> skillOnMeleeAtks = new List<SkillOnMeleeAttack>();

    /// <summary>
    /// Last costume applied per slot type, so ApplyCostume can take back its bonuses before adding
    /// a new one. The three slots are seeded with null so the indexer finds them on first use.
    /// </summary>
    Dictionary<Costume.Type, Costume.Info> lastCosInfos = new Dictionary<Costume.Type, Costume.Info>()
    {
        { Costume.Type.Head, null},
        { Costume.Type.Body, null},
        { Costume.Type.Accesary, null},
    };

    /// <summary>
    /// Costume state paired with lastCosInfos for each slot. When undoing a bonus, ApplyCostume
    /// calls GetUpSMulti and GetSkillLv on this object.
    /// </summary>
    Dictionary<Costume.Type, Costume.S> lastCosSs = new Dictionary<Costume.Type, Costume.S>()
    {
        { Costume.Type.Head, null},
        { Costume.Type.Body, null},
        { Costume.Type.Accesary, null},
    };

    bool isObstacleInFront;

    /// <summary>
    /// Animator parameter hashes, cached in Awake for the per-frame SetFloat calls.
    /// </summary>
    int aniHashSpeed;
    int aniHashMoveX;
    int aniHashMoveY;

    int ltId_obatacleCheck;
    /// <summary>
    /// Layer mask for layers 0, 9 and 10, used by the obstacle ray in UpdateByGM.
    /// </summary>
    int obstacleCheckMask = 1 << 0 | 1 << 9 | 1 << 10;

    float moveX;

    /// <summary>
    /// Frame time accumulated since the last 0.1 s regen and obstacle check in UpdateByGM.
    /// </summary>
    float t;

    /// <summary>
    /// Smoothed blend-tree inputs. Each frame they move a fraction dt*3 toward their target, so at
    /// 60 fps about 5% of the gap closes per frame.
    /// </summary>
    float aniX;
    float aniY;

    float centerPosZ = -10;

    float punchToggleOnT;

    /// <summary>
    /// Gets the Rigidbody and the first Animator among the children. Both are used later without
    /// null checks, so the object must have them.
    /// </summary>
    protected virtual void Awake()
    {
        rg = GetComponent<Rigidbody>();
        anim = GetComponentInChildren<Animator>();
        aniHashSpeed = Animator.StringToHash("speed");
        aniHashMoveX = Animator.StringToHash("moveX");
        aniHashMoveY = Animator.StringToHash("moveY");
    }

    private void OnDisable()
    {
        for (int i = 0; i < appliedBuffs.Count; i++)
        {
            appliedBuffs[i].Remove();
        }        
    }

    /// <summary>
    /// Rebuilds all derived values from _s in a fixed order: per-stat m from level, costume
    /// bonuses, full-set bonuses, c from m, then skill stats from c. Each step reads the previous
    /// one's result, so reordering the steps changes the numbers.
    /// </summary>
    public virtual void Init(S _s)
    {
        this.s = _s;
        tr.SetParent(null);

        statsD.Clear();
        // Stat.Init recomputes m from the level and resets c. Dictionary.Add throws if two stats
        // share a type.
        for (int i = 0; i < s.stats.Count; i++)
        {
            s.stats[i].Init(this);
            statsD.Add(s.stats[i].t, s.stats[i]);
        }

        // Skill levels restart at 0. TogglePlay only instantiates entries whose l is above 0, so a
        // skill stays off unless its level is raised before then.
        for (int i = 0; i < s.skillSs.Count; i++)
        {
            s.skillSs[i].l = 0;
        }

        for (int i = 0; i < s.costumeSs.Count; i++)
        {
            Costume.S cosS = s.costumeSs[i];
            cosS.Init(this);
            if (cosS.isEquiped)
            {
                // Find returns null when no set or slot matches, and the chained lookup or
                // ApplyCostume would then throw. So every equipped state needs a matching
                // definition.
                Costume.Info info = Costume.infos.Find(x => x.id == cosS.setId).costumes.Find(x => x.type == cosS.type);
                // Passing false applies the stat and skill bonuses as well as the mesh.
                ApplyCostume(info, cosS, false);
            }
        }

        for (int i = 0; i < Costume.infos.Count; i++)
        {
            Costume.Set.Info setInfo = Costume.infos[i];
            // Set membership is read from User.ins's saved character, not from _s. A costume
            // counts if it belongs to the set, is in use and has a level above 0.
            List<Costume.S> usingCoss = User.ins.s.characterS.costumeSs.FindAll(x => x.setId == setInfo.id && x.use && x.l > 0);
            // A set grants its bonus only with three or more such costumes; two pieces grant
            // nothing.
            bool isFullSet = usingCoss.Count >= 3;
            if (isFullSet)
            {
                float setLv = Costume.Set.GetSetLv(usingCoss);
                foreach (KeyValuePair<string, int> skillAdd in setInfo.skillAdds)
                {
                    float skillLv = Costume.Set.GetSkillLv(skillAdd.Value, setLv);
                    SkillStatic.AddSkillS(s.skillSs, new Skill.S
                    {
                        id = skillAdd.Key,
                        l = skillLv,
                        use = true,
                    });
                }

                foreach (KeyValuePair<Stat.Type, float> statMulti in setInfo.statMultise)
                {
                    float setStatMulti = Costume.Set.GetStatMulti(statMulti.Value, setLv);
                    Stat stat = s.stats.Find(x => x.t == statMulti.Key);
                    // A negative lvFactor means m falls as the level rises, so the bonus is
                    // subtracted to push the stat the same way. With i = 10 and a set multiplier
                    // of 0.2, the change is 2 either way. Unlike ApplyCostume, this step does not
                    // clamp to min or max.
                    if (stat.lvFactor >= 0)
                    {
                        stat.m += stat.i * setStatMulti;
                    }
                    else
                    {
                        stat.m -= stat.i * setStatMulti;
                    }
                }
            }
        }

        // Copies each stat's final m into c so the run starts full. The listed types keep the c
        // that Stat.Init set: 1 for ItemCoinMulti and 0 for the others.
        for (int i = 0; i < s.stats.Count; i++)
        {
            switch (s.stats[i].t)
            {
                case Stat.Type.SAtkCnt:
                case Stat.Type.ItemStartPos:
                case Stat.Type.ItemCoinMulti:
                case Stat.Type.ItemHpMaxAdd:
                case Stat.Type.ItemSAtkCntAdd:
                    break;
                default:
                    s.stats[i].c = s.stats[i].m;
                    break;
            }
        }

        // Skills are inited before the assignments below, which then overwrite their statsD values
        // with the character's c values.
        for (int i = 0; i < bSkills.Count; i++)
        {
            bSkills[i].skill.Init(this, bSkills[i].skill.s, null);
        }

        bSkill.Init(this, bSkill.s, null);
        sSkill.Init(this, sSkill.s, null);

        // The base punch and the special skill take damage, crit and timing values from the
        // character's stats. Each skill's statsD must contain these keys, or the indexer throws.
        bSkill.statsD[Skill.Stat.Type.Dmg].c = statsD[Stat.Type.BAtkPow].c;
        bSkill.statsD[Skill.Stat.Type.CriChance].c = statsD[Stat.Type.BAtkCriChance].c;
        bSkill.statsD[Skill.Stat.Type.CriRate].c = statsD[Stat.Type.BAtkCriRate].c;
        bSkill.statsD[Skill.Stat.Type.CoolTime].c = statsD[Stat.Type.BAtkCoolTime].c;

        sSkill.statsD[Skill.Stat.Type.Dmg].c = statsD[Stat.Type.SAtkPow].c;
        sSkill.statsD[Skill.Stat.Type.CoolTime].c = statsD[Stat.Type.SAtkCool].c;
        sSkill.statsD[Skill.Stat.Type.Duration].c = statsD[Stat.Type.SAtkDuration].c;
    }

    public virtual void Respawn(Spawner spawner, Spawner.Spawned spawned)
    {

    }

    /// <summary>
    /// With isOn false the body becomes kinematic without gravity; with true it is physical and
    /// Idle. In both cases it starts the base skills and instantiates and inits every used skill
    /// with l above 0, so it must follow Init.
    /// </summary>
    public void TogglePlay(bool isOn)
    {
        isVisible = true;

        rg.useGravity = isOn;
        rg.isKinematic = !isOn;
        if (isOn)
        {
            state = State.Idle;
            anim.CrossFade("loco", 0.1f, 0, 0);
        }

        for (int i = 0; i < bSkills.Count; i++)
        {
            bSkills[i].skill.StartUse();
        }

        for (int i = 0; i < s.skillSs.Count; i++)
        {
            Skill.S _s = s.skillSs[i];
            if (_s.use && _s.l > 0)
            {
                // An instance is created once per skill state and kept in ins. Unity makes a
                // destroyed object compare equal to null, so after death a fresh instance is
                // loaded.
                if (_s.ins == null)
                {
                    // The prefab path is built from the skill id. A missing asset makes Load
                    // return null, and Instantiate then throws.
                    Skill skillP = Resources.Load<Skill>($"Skills/{_s.id}");
                    _s.ins = Instantiate(skillP);
                }

                _s.ins.Init(this, _s, null);

                if (_s.ins is SkillOnHit)
                {
                    skillOnHits.Add((SkillOnHit)_s.ins);
                }

                if (_s.ins is SkillOnMeleeAttack)
                {
                    skillOnMeleeAtks.Add((SkillOnMeleeAttack)_s.ins);
                }
            }
        }
    }

    /// <summary>
    /// Called by the game manager with stick input x and y and frame time dt. It moves the body,
    /// feeds the animator, and every 0.1 s regenerates HP and adjusts the shared scroll speed.
    /// </summary>
    public void UpdateByGM(float x, float y, float dt)
    {
        float movingSpeed = statsD[Stat.Type.MovingSpeed].c;
        Stat hpStat = statsD[Stat.Type.Hp];
        Stat hpRegenStat = statsD[Stat.Type.HpRegen];

        moveX = x;

        switch (state)
        {
            case State.Dead:
                break;

            case State.SkillMove:
                // During SkillMove, input moves the body at full speed on both axes on top of the
                // scroll. The default branch instead scales forward input by 1.3.
                rg.MovePosition(rg.position + (new Vector3(0, 0, ScrollManager.ins.velZ) + new Vector3(x, 0, y) * movingSpeed) * dt);
                break;

            default:
                {
                    float VelZ = ScrollManager.ins.velZ;
                    // Position before this frame's move; the obstacle ray below starts from here.
                    Vector3 p = rg.position;

                    // Velocity is input times MovingSpeed, with z input raised by 1.3, plus the
                    // scroll speed on z. For example, y = 1, speed 5 and velZ 8 give 6.5 + 8 =
                    // 14.5 units/s forward.
                    rg.MovePosition(rg.position + (new Vector3(x, 0, y * 1.3f) * movingSpeed + new Vector3(0, 0, VelZ)) * dt);

                    if (GM.ins.vController.isMovePressed)
                    {
                        aniX = Mathf.Lerp(aniX, x, dt * 3f);
                        // Pushing forward past 0.8 drives the forward blend value toward 2.
                        // Otherwise it follows half the scroll speed, clamped to -1..3: velZ 8
                        // gives 3 and velZ 4 gives 2.
                        if (y > 0.8f)
                        {
                            aniY = Mathf.Lerp(aniY, 2, dt * 3f);
                        }
                        else
                        {
                            aniY = Mathf.Lerp(aniY, Mathf.Clamp(ScrollManager.ins.velZ * 0.5f, -1, 3), dt * 3f);
                        }
                        anim.SetFloat(aniHashMoveX, aniX);
                        anim.SetFloat(aniHashMoveY, aniY);
                    }
                    else
                    {
                        // With no move input, the side value snaps to 0 and the forward value
                        // follows a fifth of the scroll speed.
                        anim.SetFloat(aniHashMoveX, 0);
                        anim.SetFloat(aniHashMoveY, VelZ * 0.2f);
                    }

                    // Acts once more than 0.1 s has built up, then resets to 0, discarding the
                    // overshoot.
                    t += dt;
                    if (t > 0.1f)
                    {
                        t = 0;

                        if (hpStat.c < hpStat.m)
                        {
                            // HpRegen is per second, so a tenth of it is added each tick. The bar
                            // then shows c / m.
                            hpStat.c += hpRegenStat.c * 0.1f;
                        }
                        UiHpBar.ins.SetSimple(hpStat.c / hpStat.m);

                        Ray ray = new Ray(p, tr.forward);
                        RaycastHit hitInfo;

                        ScrollManager scrollManager = ScrollManager.ins;
                        float velZ = ScrollManager.ins.velZ;

                        // An obstacle within 2.5 units ahead lowers the scroll speed by dt*100 per
                        // check, but not below 0. With no obstacle, the speed rises by dt*50, but
                        // not above GM's default. With dt = 0.02 that is 2 down or 1 up per check.
                        if (Physics.Raycast(ray, out hitInfo, 2.5f, obstacleCheckMask))
                        {
                            if (velZ > 0)
                            {
                                scrollManager.velZ = Math.Max(0f, velZ - dt * 100f);
                            }
                        }
                        else
                        {
                            float defaultZ = GM.ins.defaultScrollVelZ;
                            if (velZ < defaultZ)
                            {
                                scrollManager.velZ = Math.Min(defaultZ, velZ + dt * 50f);
                            }
                        }
                    }
                }               
                break;
        }
    }

    /// <summary>
    /// Press (true) and release (false) of the punch input, ignored unless Idle. Press restarts
    /// targeting and the charge gauge. Release launches a dash only if a target is marked, passes
    /// the charge reached so far, then resets the charge and gauge UI. Coroutines are started by
    /// name so that StopCoroutine with the same string can stop them.
    /// </summary>
    public void TogglePunchReady(bool isOn)
    {
        if (state != State.Idle)
        {
            return;
        }

        // Stopped on both press and release, so on release the charge is frozen before powerFactor
        // is read.
        StopCoroutine("IEnum_updateGauge");

        if (isOn)
        {
            StopCoroutine("IEnum_dashAndPunch");

            StopCoroutine("IEnum_markFrontTarget");
            StartCoroutine("IEnum_markFrontTarget");

            StartCoroutine("IEnum_updateGauge");

            // Cleared so a target from an earlier press cannot trigger a dash;
            // IEnum_markFrontTarget sets it again.
            targetActor = null;

            punchToggleOnT = Time.time;
            if (canCancleAttack)
            {
                anim.CrossFade("run_punchReady", 0.01f, 1);
            }
        }
        else
        {
            if (targetActor)
            {
                // powerFactor is passed by value, so zeroing it just below does not change the
                // running dash.
                StartCoroutine("IEnum_dashAndPunch", powerFactor);
            }

            anim.Play("Empty", 1);
            powerFactor = 0;
            GM.ins.img_power.fillAmount = 0f;
        }
    }

    /// <summary>
    /// Runs on fixed steps until TogglePunchReady or the end of a dash stops it. Every 0.1 s it
    /// sphere-casts forward on layers 10 and 11 and updates targetActor. Every step it moves the
    /// screen marker onto the target.
    /// </summary>
    IEnumerator IEnum_markFrontTarget()
    {
        RectTransform targetMarkRt = GM.ins.rt_targetMark;

        float rayForward = 12f;

        float t = 0;
        while (true)
        {
            t += Time.fixedDeltaTime;
            if (t > 0.1f)
            {
                t = 0;
                Vector3 p = tr.position + Vector3.up * 0.5f;
                Ray ray = new Ray(p, tr.forward);
                // The cast reaches 12 units past distZ: from z = 5 with distZ 20, maxDistance is
                // 27.
                float maxDistance = ScrollManager.ins.distZ + rayForward - tr.position.z;
                if (Physics.SphereCast(ray, 0.7f, out RaycastHit hit, maxDistance, 1 << 10 | 1 << 11))
                {
                    // The marker animation replays only when the hit actor changes, not on every
                    // tick over the same one.
                    if (hit.transform.GetComponent<Actor>() != targetActor)
                    {
                        targetActor = hit.transform.GetComponent<Actor>();
                        targetMarkRt.gameObject.SetActive(true);
                        GM.ins.anim_targetMark.Play("targetMark");
                    }
                }
                else
                {
                    targetActor = null;
                    targetMarkRt.gameObject.SetActive(false);
                }
            }

            if (targetActor)
            {
                targetMarkRt.position = RectTransformUtility.WorldToScreenPoint(Camera.main, targetActor.tr.position + targetActor.centerOffset);
            }
            yield return new WaitForFixedUpdate();
        }
    }

    float powerFactor;

    /// <summary>
    /// Fills powerFactor from 0 at BAtkCoolTime's c per second until it reaches 1, mirroring it in
    /// the gauge image. With c = 0.5 a full charge takes 2 s, and the last frame can push it
    /// slightly over 1. With c of 0 or less it runs until stopped.
    /// </summary>
    IEnumerator IEnum_updateGauge()
    {
        powerFactor = 0;
        Stat powerGaugeSpeed = statsD[Stat.Type.BAtkCoolTime];
        while (powerFactor < 1f)
        {
            powerFactor += Time.deltaTime * powerGaugeSpeed.c;

            GM.ins.img_power.fillAmount = powerFactor;

            yield return null;
        }
    }

    /// <summary>
    /// Moves the body forward at 30 units/s each fixed step. It stops when a sphere cast 3 units
    /// ahead on layers 10 and 11 hits something, or when the body passes 12 units beyond distZ. It
    /// then ends targeting and hides the marker.
    /// </summary>
    IEnumerator IEnum_dashAndPunch(float _powerFactor)
    {
        while (true)
        {
            rg.MovePosition(rg.position + tr.forward * 30f * Time.fixedDeltaTime);

            Ray ray = new Ray(tr.position + Vector3.up * 0.5f, tr.forward);
            float rayRadius = 0.7f;

            if (Physics.SphereCast(ray, rayRadius, out RaycastHit hit, 3f, 1 << 10 | 1 << 11))
            {
                Transform hitTr = hit.transform;
                Vector3 toVec = hitTr.position - tr.position;
                // Cosine between the facing and the direction to the hit object: 1 straight ahead,
                // near 0 at the side.
                float fwdDot = Vector3.Dot(toVec.normalized, tr.forward);

                // bSkill must be a SkillMelee, or the cast throws InvalidCastException.
                if (bSkill)
                {
                    ((SkillMelee)bSkill).Fire(_powerFactor, fwdDot, rayRadius);
                }

                break;
            }

            if (tr.position.z > ScrollManager.ins.distZ + 12f)
            {
                break;
            }

            yield return new WaitForFixedUpdate();
        }
        StopCoroutine("IEnum_markFrontTarget");
        GM.ins.rt_targetMark.gameObject.SetActive(false);
    }

    /// <summary>
    /// All HP loss goes through here, including buff ticks. The order is the global multiplier,
    /// then on-hit skills that may change d, then defense and HP.
    /// </summary>
    public virtual void OnHit(DmgInfo d)
    {
        if (state == State.Dead)
        {
            return;
        }

        d.dmg *= GM.ins.dmgMulti;

        for (int i = 0; i < skillOnHits.Count; i++)
        {
            skillOnHits[i].OnHit(d);
        }

        // Zero or negative damage, also a hit an on-hit skill zeroed, costs nothing.
        if (d.dmg <= 0)
        {
            return;
        }

        Stat statHp = statsD[Stat.Type.Hp];
        // Defense is subtracted flat, with a floor of 1: 10 damage against 15 defense takes 1, and
        // against 4 takes 6.
        d.dmg = Mathf.Max(1, d.dmg - statsD[Stat.Type.Defense].c);
        statHp.c -= d.dmg;
        // The bar gets c / m, which is 0 or negative at death.
        UiHpBar.ins.Set(statHp.c / statHp.m);

        hitEffect.OnHitEffect();

        if (statHp.c > 0)
        {
            CamEffect.ins.DoHitShake(1f, 0f, 0.7f, 0.02f, 30f);
            UiDmgHud.ins.OnHit();
        }
        else
        {
            // Death stops the scroll, plays the death animation, stops the base skills, stops and
            // destroys every skill instance, clears the hook lists and tells the game manager 3 s
            // later. Later hits return at the top.
            state = State.Dead;
            CamEffect.ins.DoHitShake(0.6f, 0f, 1.5f, 0.02f, 30f);
            UiDmgHud.ins.OnHit();

            ScrollManager.ins.Stop();

            anim.CrossFade("die_001", 0.1f, 0, 0f);

            for (int i = 0; i < bSkills.Count; i++)
            {
                bSkills[i].skill.StopUse();
            }

            for (int i = 0; i < s.skillSs.Count; i++)
            {
                Skill.S skillS = s.skillSs[i];

                if (skillS.ins)
                {
                    skillS.ins.StopUse();
                    GameObject.Destroy(skillS.ins.gameObject);
                }
            }



            skillOnHits.Clear();
            skillOnMeleeAtks.Clear();

            LeanTween.delayedCall(gameObject, 3f, () =>
            {
                GM.ins.OnCharacterDie();
            });
        }
    }

    public virtual void OnGuard(DmgInfo d)
    {

    }

    /// <summary>
    /// Each buff deals five ticks through OnHit, so defense and the floor of 1 apply per tick, and
    /// ticks after death do nothing. It then calls RemoveBuff. Damage grows with buff level l from
    /// a base: Fire at l = 3 deals 7 + 0.15*2 = 7.3 per tick.
    /// </summary>
    public override IEnumerator IEnum_applyBuff(Buff buff)
    {
        switch (buff.s.id)
        {
            case Buff.Id.Fire:
                float fireMainDmg = 7f + 0.15f * (buff.s.l - 1);                
                for (int i = 0; i < 5; i++)
                {
                    OnHit(new DmgInfo { dmgType = DmgType.Debuff, dmg = fireMainDmg });

                    yield return new WaitForSeconds(1f);
                }
                                
                break;

            case Buff.Id.Ice:
                // Ice halves animator speed and MovingSpeed for its five ticks. If statsD lacks
                // MovingSpeed, the lookup's exception is caught after anim.speed has already
                // changed.
                try
                {
                    anim.speed = 0.5f;
                    statsD[Stat.Type.MovingSpeed].c = statsD[Stat.Type.MovingSpeed].m * 0.5f;
                }
                catch (Exception)
                {
                    
                }


                float iceMainDmg = 2f + 0.1f * (buff.s.l - 1);
                for (int i = 0; i < 5; i++)
                {
                    OnHit(new DmgInfo { dmgType = DmgType.Debuff, dmg = iceMainDmg });

                    yield return new WaitForSeconds(1f);
                }

                // Speed is restored here and again in RemoveBuff, so the slow is lifted whether
                // the buff runs out or is removed some other way.
                try
                {
                    anim.speed = 1f;
                    statsD[Stat.Type.MovingSpeed].c = statsD[Stat.Type.MovingSpeed].m;
                }
                catch (Exception)
                {

                }
                break;

            case Buff.Id.Poison:
                float posonMainDmg = 2.5f + 0.75f * (buff.s.l - 1);
                for (int i = 0; i < 5; i++)
                {
                    OnHit(new DmgInfo { dmgType = DmgType.Debuff, dmg = posonMainDmg });

                    yield return new WaitForSeconds(1f);
                }
                break;
            case Buff.Id.Electric:
                // Electric waits 0.7 s between ticks instead of 1 s, so its five hits land over
                // 2.8 s.
                float electricMainDmg = 5f + 0.2f * (buff.s.l - 1);
                for (int i = 0; i < 5; i++)
                {
                    OnHit(new DmgInfo { dmgType = DmgType.Debuff, dmg = electricMainDmg });

                    yield return new WaitForSeconds(0.7f);
                }
                break;
        }

        RemoveBuff(buff);
    }

    /// <summary>
    /// Runs Actor's removal first, then lifts Ice's slow by resetting anim speed and setting
    /// MovingSpeed's c back to m. Other buffs need nothing here.
    /// </summary>
    public override void RemoveBuff(Buff buff)
    {
        base.RemoveBuff(buff);

        switch (buff.s.id)
        {
            case Buff.Id.Fire:
                break;
            case Buff.Id.Ice:
                anim.speed = 1f;

                try
                {
                    statsD[Stat.Type.MovingSpeed].c = statsD[Stat.Type.MovingSpeed].m;
                }
                catch (Exception)
                {

                }

                break;
            default:
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        int layer = other.gameObject.layer;

        // Layer 24 holds pickups. The collider must carry a Pickup component, or the call throws.
        if (layer == 24)
        {
            other.GetComponent<Pickup>().OnTriggerWithLocalCharacter(this);
        }
    }

    public void AddSkill(Skill.S skillS)
    {
        // Each call raises the skill one level and reuses the existing instance if there is one; a new
        // on-hit or on-melee instance is registered as TogglePlay does.
        skillS.l++;

        if (skillS.ins == null)
        {
            // Uses the prefab reference on the skill state, whereas TogglePlay loads by id from
            // Resources.
            skillS.ins = Instantiate(skillS.p);
            if (skillS.ins is SkillOnHit) skillOnHits.Add((SkillOnHit)skillS.ins);
            if (skillS.ins is SkillOnMeleeAttack) skillOnMeleeAtks.Add((SkillOnMeleeAttack)skillS.ins);
        }
        skillS.ins.Init(this, skillS, null);
    }

    /// <summary>
    /// Shows the mesh for cosInfo. Unless isAppyOnlySkin is set, it also swaps bonuses: it takes
    /// back the last costume's stat and skill bonuses in the same slot, adds this one's, and
    /// records it as the last. Accessory meshes are never hidden here.
    /// </summary>
    public void ApplyCostume(Costume.Info cosInfo, Costume.S _cosS, bool isAppyOnlySkin)
    {
        // Other states of the same non-accessory type. Each one's mesh is hidden below if it is
        // not the target mesh and that state is not equipped.
        List<Costume.S> usingCosSs = s.costumeSs.FindAll(x => x.type == cosInfo.type && x.type != Costume.Type.Accesary);

        Renderer targetRenderer = renderers.Find(x => x.name == cosInfo.meshName);

        for (int i = 0; i < usingCosSs.Count; i++)
        {
            Costume.S cosS = usingCosSs[i];
            Costume.Info otherInfo = Costume.infos.Find(x => x.id == cosS.setId).costumes.Find(x => x.type == cosS.type);
            Renderer r = renderers.Find(x => x.name == otherInfo.meshName);

            if (r != targetRenderer && r.gameObject.activeSelf && !cosS.isEquiped)
            {
                activeSkins.Remove((SkinnedMeshRenderer)r);
                r.gameObject.SetActive(false);
            }
        }

        if (targetRenderer)
        {
            activeSkins.Add((SkinnedMeshRenderer)targetRenderer);
            targetRenderer.gameObject.SetActive(true);
            // Setting the texture through renderer.material gives this renderer its own material
            // instance.
            targetRenderer.material.SetTexture("_MainTex", cosInfo.tex);
        }

        if (!isAppyOnlySkin)
        {
            Costume.Info lastInfo = lastCosInfos[cosInfo.type];
            if (lastInfo != null)
            {
                Costume.S lastCosS = lastCosSs[lastInfo.type];
                // Bonuses are taken back only when the previous state is a different object from
                // _cosS.
                if (lastCosS != _cosS)
                {
                    foreach (KeyValuePair<Stat.Type, float> statMulti in lastInfo.statMultise)
                    {
                        Stat stat = s.stats.Find(x => x.t == statMulti.Key);
                        // Mirrors the add below with the opposite sign, using the previous state's
                        // GetUpSMulti.
                        if (stat.lvFactor >= 0)
                        {
                            stat.m -= stat.i * lastCosS.GetUpSMulti(statMulti.Value);
                        }
                        else
                        {
                            stat.m += stat.i * lastCosS.GetUpSMulti(statMulti.Value);
                        }

                        // min and max act only when above 0: max 50 caps m at 50, while max 0
                        // leaves it unbounded.
                        if (stat.max > 0)
                        {
                            stat.m = Mathf.Min(stat.m, stat.max);
                        }
                        if (stat.min > 0)
                        {
                            stat.m = Mathf.Max(stat.m, stat.min);
                        }

                        // c is reset to the new m, so changing a costume refills current values
                        // such as HP.
                        stat.c = stat.m;

                        if (UiLobby.ins)
                        {
                            UiLobby.ins.OnUpgradableChanged(stat);
                        }
                    }
                    foreach (KeyValuePair<string, int> skillAdd in lastInfo.skillAdds)
                    {
                        int skillLv = lastCosS.GetSkillLv(skillAdd.Value);
                        SkillStatic.RemoveSkillS(s.skillSs, new Skill.S
                        {
                            id = skillAdd.Key,
                            l = skillLv
                        });
                    }

                    if (UiLobby.ins)
                    {
                        UiLobby.ins.OnCostumeChanged(lastCosS);
                    }
                }
            }            

            // Adds this costume's bonus. For example, i = 100 with GetUpSMulti giving 0.1 raises m
            // by 10, or lowers it by 10 when lvFactor is negative.
            foreach (KeyValuePair<Stat.Type, float> statMulti in cosInfo.statMultise)
            {
                Stat stat = s.stats.Find(x => x.t == statMulti.Key);
                if (stat.lvFactor >= 0)
                {
                    stat.m += stat.i * _cosS.GetUpSMulti(statMulti.Value);
                }
                else
                {
                    stat.m -= stat.i * _cosS.GetUpSMulti(statMulti.Value);
                }

                if (stat.max > 0)
                {
                    stat.m = Mathf.Min(stat.m, stat.max);
                }
                if (stat.min > 0)
                {
                    stat.m = Mathf.Max(stat.m, stat.min);
                }

                stat.c = stat.m;

                if (UiLobby.ins)
                {
                    UiLobby.ins.OnUpgradableChanged(stat);
                }
            }
            foreach (KeyValuePair<string, int> skillAdd in cosInfo.skillAdds)
            {
                int skillLv = _cosS.GetSkillLv(skillAdd.Value);
                SkillStatic.AddSkillS(s.skillSs, new Skill.S
                {
                    id = skillAdd.Key,
                    l = skillLv
                });
            }

            if (UiLobby.ins)
            {
                UiLobby.ins.OnCostumeChanged(_cosS);
            }

            // Recorded only when bonuses were applied, so a skin-only call leaves the slot's last
            // costume unchanged.
            lastCosInfos[cosInfo.type] = cosInfo;
            lastCosSs[cosInfo.type] = _cosS;
        }
    }


    /// <summary>
    /// One upgradable character value. Init derives m and then c from i, lvFactor, l, min and max.
    /// Newtonsoft JSON skips the JsonIgnore fields, which is why Duplicate copies them by hand.
    /// </summary>
    [Serializable]
    public class Stat
    {
        /// <summary>
        /// The numbers are explicit and out of declaration order. Newtonsoft writes enums as
        /// numbers by default, so changing a number remaps saved stats, while moving a line does
        /// not.
        /// </summary>
        public enum Type
        {
            Hp = 0,
            HpRegen = 1,
            Defense = 2,
            MovingSpeed = 3,
            CoinChance = 4,
            CoinMulti = 5,
            ExpMulti = 6,

            BAtkPow = 7,
            BAtkCoolTime = 8,
            BAtkCriChance = 9,
            BAtkCriRate = 10,
            SAtkPow = 11,

            SAtkCool = 12,
            SAtkDuration = 13,
            SAtkCnt = 14,
            StartPos = 15,
            Resurraction = 20,

            HpPotionMulti = 21,
            ItemStartPos = 16,
            ItemCoinMulti = 17,
            ItemHpMaxAdd = 18,
            ItemSAtkCntAdd = 19,
        }

        [HorizontalGroup("row0", Width = 100), HideLabel]
        public Type t;

        /// <summary>
        /// Value at level 1: Init sets m = i + lvFactor*(l - 1).
        /// </summary>
        [HorizontalGroup("row0"), HideLabel, JsonIgnore]
        public float i;
        /// <summary>
        /// Change per level. A negative value makes m fall as l rises, and costume and set bonuses
        /// are then subtracted.
        /// </summary>
        [HorizontalGroup("row0"), HideLabel, JsonIgnore]
        public float lvFactor;
        [HorizontalGroup("row0"), HideLabel, JsonIgnore]
        public float min;
        [HorizontalGroup("row0"), HideLabel, JsonIgnore]
        public float max;

        /// <summary>
        /// Value used in play. Init sets it from m, or to a fixed 0 or 1 for some types.
        /// </summary>
        [HorizontalGroup("row0"), HideLabel]
        public float c;

        /// <summary>
        /// Derived value: Init sets it from the level, and costume and set code add to or subtract
        /// from it.
        /// </summary>
        [NonSerialized]
        [HorizontalGroup("row0"), HideLabel, ShowInInspector, ReadOnly]
        public float m;

        /// <summary>
        /// Level, starting at 1. It also drives GetPrice.
        /// </summary>
        [HorizontalGroup("row0", 30f), HideLabel]
        public float l = 1f;

        Character character;
        bool isInited;

        [NonSerialized]
        protected string name;
        [NonSerialized]
        protected string desc;
        [NonSerialized]
        protected Sprite icon;

        [NonSerialized]
        protected float price;
        [NonSerialized]
        protected float priceI;

        [NonSerialized]
        public int maxLv;

        /// <summary>
        /// Per stat type: two name strings, two description strings, an int read as maxLv and a
        /// float read as priceI. Init unboxes by position with exact casts, so entries must keep
        /// that order and those types; 30 written without f would throw InvalidCastException. Every
        /// Type needs an entry, or Init throws.
        /// </summary>
        public static Dictionary<Type, List<object>> infos = new Dictionary<Type, List<object>>()
        {
            { Type.Hp, new List<object>
            {
                "맷집은 자신있다.",
                "Try knock me down",
                "최대 체력 [m]",
                "Max HP [m]",
                1000, 30f
            } },
            { Type.HpRegen, new List<object>
            {
                "끈질긴 생명력",
                "Persistent Survivor",
                "초당 체력회복량 [m]",
                "Hp regen [m]/Sec.",
                1000, 30f
            } },
            { Type.Defense, new List<object>
            {
                "철갑 피부",
                "Iron skin",
                "방어력 [m]",
                "Defense [m]",
                500, 30f
            } },
            { Type.MovingSpeed, new List<object>
            {
                "달려라 마왕",
                "Fast runner",
                "이동 속도 [m]",
                "Moving Speed [m]",
                100, 1000f
            } },
            { Type.CoinChance, new List<object>
            {
                "반짝이는 것이 좋아!",
                "I like gold!",
                "코인 생성확률 +[%]%",
                "Coin spawn chance +[%]%",
                300, 30f
            } },
            { Type.CoinMulti, new List<object>
            {
                "마이더스의 손",
                "Midas",
                "코인 획득량 +[%]%",
                "Coin obtain +[%]%",
                300, 30f
            } },
            { Type.ExpMulti, new List<object>
            {
                "눈썰미",
                "Soul Multiplier",
                "소울 획득량 +[%]%",
                "Soul obtain +[%]%",
                300, 30f
            } },

            { Type.BAtkPow, new List<object>
            {
                "돌주먹",
                "Iron Fist",
                "기본 펀치 데미지 [m]",
                "Punch damage [m]",
                500, 30f
            } },
            { Type.BAtkCoolTime, new List<object>
            {
                "재빠른 공격",
                "Fast punch",
                "펀치 파워게이지 속도 [%] %/초",
                "Punch power gage speed [%] %/sec",
                30, 50f
            } },
            { Type.BAtkCriChance, new List<object>
            {
                "급소 노리기",
                "Weak point catcher",
                "크리티컬 확률 [%]%",
                "Critical chance [%]%",
                100, 30f
            } },
            { Type.BAtkCriRate, new List<object>
            {
                "치명적인 한방",
                "Critical blow",
                "크리티컬 데미지 [%]%",
                "Critical damage [%]%",
                100, 30f
            } },
            { Type.SAtkPow, new List<object>
            {
                "레이지버스트",
                "Rage burst",
                "레이지버스트 데미지 [m]",
                "Rage burst damage [m]",
                100, 30f
            } },
            { Type.SAtkCool, new List<object>
            {
                "레이지 인젝션",
                "Rage Injection",
                "레이지버스트 쿨타임 [m] 초",
                "Rage burst Cooltime [m] sec.",
                50, 1000f
            } },
            { Type.SAtkDuration, new List<object>
            {
                "아드레날린",
                "Adrenalin",
                "레이지버스트 지속시간 [m] 초",
                "Rage burst duration  [m] sec.",
                100, 50f
            } },
            { Type.SAtkCnt, new List<object>
            {
                "폭발하기 일보직전",
                "I'm going to lose it.",
                "레이지버스트 최대 충전횟수 +[m]",
                "Max rage burst charge count +[m]",
                10, 6000f
            } },
            { Type.StartPos, new List<object>
            {
                "분노의 질주",
                "Fast and furious",
                "시작거리 [m]m",
                "Start position [m]m",
                100, 30f
            } },

            { Type.Resurraction, new List<object>
            {
                "죽지않아",
                "I'm not dead yet.",
                "부활시 [%]% 체력을 회복하고 부활한다.",
                "Restore [%]% Hp when revive.",
                100, 30f
            } },

            { Type.HpPotionMulti, new List<object>
            {
                "체력물략 효율",
                "HP potion efficiency",
                "체력물략 효율 [m]% 상승",
                "Hp potion efficeincy [m]% increase.",
                1000, 30f
            } },
            { Type.ItemStartPos, new List<object>
            {
                "자양강장제 강화",
                "Nutritional tonic upgrade",
                "자양강장제 사용시 시작거리 [m]m 증가",
                "Start position +[m]m with Nutritional tonic item",
                50, 300f
            } },
            { Type.ItemCoinMulti, new List<object>
            {
                "황금 네잎클로버 강화",
                "Gold Clover Upgrade",
                "아이템사용시  골드를 [%]% 추가획득",
                "Coin +[%]% with item",
                100, 30f
            } },
            { Type.ItemHpMaxAdd, new List<object>
            {
                "생명연장의 꿈",
                "Dream of life extension",
                "아이템사용시  소울 획득시 [%]%만큼 최대체력 증가",
                "Max hp up +[%]% on taking soul with item",
                100, 30f
            } },
            { Type.ItemSAtkCntAdd, new List<object>
            {
                "푸른 광대버섯 강화",
                "lue Clown Mushroom Upgrade",
                "푸른 광대버섯 사용시 쵀대 레이지버스트 횟수 +[m]",
                "Rage burst max count +[m] with item",
                5, 6000f
            } },
        };

        /// <summary>
        /// Loads the text, max level, base price and icon for t, then computes m. With i = 100,
        /// lvFactor = 5 and l = 3, m = 110. The clamp runs only when max &gt; 0, and then also
        /// applies min.
        /// </summary>
        public void Init(Character _character)
        {
            isInited = true;

            this.character = _character;

            List<object> o = infos[t];
            name = JLang.Get((string)o[0], (string)o[1]);
            desc = JLang.Get((string)o[2], (string)o[3]);

            maxLv = (int)o[4];
            priceI = (float)o[5];

            icon = Resources.Load<Sprite>("upgradable/" + t);

            m = i + lvFactor * (l - 1);
            if (max > 0)
            {
                m = Mathf.Clamp(m, min, max);
            }

            // Most stats start full at c = m. ItemCoinMulti starts at 1 and the other listed types
            // at 0.
            switch (t)
            {
                case Type.ItemCoinMulti:
                    c = 1;
                    break;
                case Type.SAtkCnt:
                case Type.ItemStartPos:
                case Type.ItemHpMaxAdd:
                case Type.ItemSAtkCntAdd:
                    c = 0;
                    break;

                default:
                    c = m;
                    break;
            }
        }

        /// <summary>
        /// Before Init, these getters return a fixed placeholder text or null.
        /// </summary>
        public string GetName()
        {
            if (!isInited)
            {
                return "nost inited";
            }
            return name;
        }

        public string GetDesc()
        {
            if (!isInited)
            {
                return "nost inited";
            }
            return desc;
        }

        public Sprite GetIcon()
        {
            if (!isInited)
            {
                return null;
            }
            return icon;
        }

        /// <summary>
        /// Price grows 3% per level from priceI: level 1 costs priceI, and level 11 costs about
        /// 1.344 times that, so 30 becomes about 40.3. Before Init, priceI is 0 and the price is 0.
        /// </summary>
        public float GetPrice()
        {
            price = priceI * Mathf.Pow(1.03f, l - 1);
            return price;
        }
    }

    /// <summary>
    /// This class sets only Idle and Dead; UpdateByGM also branches on SkillMove.
    /// </summary>
    public enum State
    {
        Idle,
        Hold,
        Run,
        SkillMove,
        Knockback,
        Dead,
        HoldFwd,
    }
}
