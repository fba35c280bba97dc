/*
 * Fires the skill's projectiles, either when Use is called or on its own cooldown loop. Init
 * parents the skill, builds one damage template per ShotInfo, picks the ShotSet that fits the
 * skill level and then starts use. Each volley runs as a coroutine that walks the chosen set's
 * entries, plays an animation, waits, aims and hands each shot to FireOneShot. FireOneShot takes a
 * pooled shot, gives it a copy of the template and may spawn a muzzle effect. The targetActor
 * field is shared between the volley coroutine and FireOneShot, so it decides the target written
 * into each shot's damage.
 */
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SkillRange : Skill
{
    /// <summary>
    /// Every set's infos entry picks a ShotInfo by index into shotInfos, so both lists must line
    /// up. Init reads shotSets[0] and loops over shotInfos, so neither list may be null.
    /// </summary>
    [SerializeField]
    List<ShotSet> shotSets = null;
    [SerializeField]
    List<ShotInfo> shotInfos = null;
    /// <summary>
    /// When true, StartUse starts the cooldown loop, so the skill fires by itself and Use is not
    /// needed.
    /// </summary>
    [SerializeField]
    bool isAutoFireOnInit;
    [SerializeField]
    FireAt fireAt = FireAt.Tr;

    /// <summary>
    /// Holds the result of Layer.GetEnmeyAndObj for this character's tag.
    /// </summary>
    int lMask;
    /// <summary>
    /// Set once in Init from the chosen set, so a later change to shotSet.infos is not seen by the
    /// volley loop.
    /// </summary>
    int angInfosLength;
    /// <summary>
    /// Time of the last muzzle effect. FireOneShot uses it to allow at most one effect per 0.1
    /// seconds.
    /// </summary>
    float lastFirePTime;

    /// <summary>
    /// Reset at the start of each volley and filled only by the RandomTarget and ClosestTarget
    /// cases. FireOneShot copies it into each shot's damage as its target.
    /// </summary>
    Actor targetActor;
    Quaternion fireRot;
    ShotSet shotSet;
    Transform fireRoot;

    /// <summary>
    /// With no parent the skill sits at the character's centre offset. With a parent it sits at the
    /// parent's origin. Both cases reset the local rotation, so shots at Fwd point where the holder
    /// points.
    /// </summary>
    public override void Init(Character _character, S _s, Transform parent = null)
    {
        base.Init(_character, _s);

        if (parent == null)
        {
            tr.SetParent(character.tr);
            tr.localPosition = character.centerOffset;
            tr.localRotation = Quaternion.identity;
        }
        else
        {
            tr.SetParent(parent);
            tr.localPosition = Vector3.zero;
            tr.localRotation = Quaternion.identity;
        }
        switch (fireAt)
        {
            case FireAt.Tr:
                fireRoot = tr;
                break;
            case FireAt.CharacterCenter:
                fireRoot = character.fireRoot ? character.fireRoot : tr;
                break;
        }
        // For a Creature, every ShotInfo shares the skill's own stats. For other characters, each
        // info builds its own dictionary at the skill level, and the skill's stats end up being
        // those of the last info in the list.
        for (int i = 0; i < shotInfos.Count; i++)
        {
            var info = shotInfos[i];
            if (character is Creature)
            {
                info.stats = stats;
                info.statsD = statsD;
            }
            else
            {
                info.statsD = SkillStatic.ToDicAndApplyLv(info.stats, s.l);
                stats = info.stats;
                statsD = info.statsD;
            }
            // The DmgInfo is built once here; each shot gets its own copy with its target and
            // sub-shot counts.
            info.d = new DmgInfo
            {
                lv = s.l,
                from = character,
                dmg = info.statsD[Stat.Type.Dmg].c,
                speed = info.statsD[Stat.Type.ShotSpeed].c,
                p = info.p_shot
            };
        }
        // Computed from the character's tag, so both the owner and its side must be set before
        // Init.
        lMask = Layer.GetEnmeyAndObj(_character.tag);
        // Keeps the set with the highest minLv that does not exceed the level, starting from the
        // first. For example, with minLv 1, 3 and 5 at level 4, set 3 replaces set 1 and set 5 is
        // skipped. If the first set's minLv is above the level and no later set qualifies, the
        // first set is used anyway.
        shotSet = shotSets[0];
        for (int i = 0; i < shotSets.Count; i++)
        {
            var set = shotSets[i];
            if (set.minLv <= s.l && shotSet.minLv < set.minLv)
            {
                shotSet = set;
            }
        }
        angInfosLength = shotSet.infos.Length;
        StartUse();
    }

    /// <summary>
    /// Stops any running cooldown loop before starting a new one, so repeated StartUse calls never
    /// leave two loops firing.
    /// </summary>
    public override void StartUse()
    {
        base.StartUse();
        if (isAutoFireOnInit)
        {
            StopCoroutine("IEnum_autoFire");
            StartCoroutine("IEnum_autoFire");
        }
    }
    public override void StopUse()
    {
        base.StopUse();
    }

    /// <summary>
    /// Each call starts its own volley and nothing stops an earlier one, so overlapping volleys
    /// share targetActor and fireRot.
    /// </summary>
    public override void Use()
    {
        StartCoroutine("IEnum_oneShot");
    }
    /// <summary>
    /// For each of shotPerSet rounds, fires every entry of the set in order. An entry waits its
    /// fireInterval only when the set has more than one entry. Each entry then cross-fades the
    /// ShotInfo's animation and waits aniShotDelay before aiming.
    /// </summary>
    IEnumerator IEnum_oneShot()
    {
        targetActor = null;
        var spreadAngYHalf = shotSet.spreadAngY * 0.5f;
        var angStart = -spreadAngYHalf;
        // This is the step between Spread shots across the full spread. For example, with
        // spreadAngY 60 and shotPerSet 4 the step is 20, giving yaws of -30, -10, 10 and 30. With
        // one shot per set the divisor is clamped to 1, so the single shot goes at -30.
        var spreadAngY = shotSet.spreadAngY / Mathf.Max(1, shotSet.shotPerSet - 1);
        int shotPerSet = shotSet.shotPerSet;
        for (int shotIdx = 0; shotIdx < shotPerSet; shotIdx++)
        {
            for (int angIdx = 0; angIdx < angInfosLength; angIdx++)
            {
                var setInfo = shotSet.infos[angIdx];
                if (angInfosLength > 1 && setInfo.fireInterval > 0)
                {
                    yield return new WaitForSeconds(setInfo.fireInterval);
                }
                var shotInfo = shotInfos[setInfo.shotInfoIdx];
                character.anim.CrossFade(shotInfo.aniName, 0.1f, 0, 0);
                yield return new WaitForSeconds(shotInfo.aniShotDelay);
                switch (setInfo.targeting)
                {
                    case ShotSet.Targeting.Fwd:
                        fireRot = tr.rotation;
                        break;
                    case ShotSet.Targeting.RandomDir:
                        // Picks a world-space yaw within plus or minus half the spread. The
                        // skill's own rotation is not used here.
                        fireRot = Quaternion.Euler(0, Random.Range(-spreadAngYHalf, spreadAngYHalf), 0);
                        break;
                    case ShotSet.Targeting.RandomTarget:
                        // Looks for a random actor within 30 units of the character on every
                        // entry. With none found, the shot aims along the character's forward
                        // direction.
                        targetActor = Detector.GetRandomActor(character.tag, character.tr.position, character.tr, 30f, Layer.CreatureOnly);
                        if (targetActor != null)
                        {
                            fireRot = Quaternion.LookRotation(targetActor.tr.position - fireRoot.position);
                        }
                        else
                        {
                            fireRot = Quaternion.LookRotation(character.tr.forward);
                        }
                        break;
                    case ShotSet.Targeting.ClosestTarget:

                        // Searches only while no target is held, so once an actor is found every
                        // later ClosestTarget entry in the same volley aims at it.
                        if (targetActor == null)
                        {
                            targetActor = Detector.GetClosestActor(character.tag, character.tr.position, character.tr, 30f, Layer.CreatureOnly);
                        }
                        if (targetActor != null)
                        {
                            fireRot = Quaternion.LookRotation(targetActor.tr.position - fireRoot.position);
                        }
                        else
                        {
                            fireRot = Quaternion.LookRotation(character.tr.forward);
                        }
                        break;
                    case ShotSet.Targeting.Spread:
                        float ang = 0;
                        // The angle depends on the round index, not the entry index, so all
                        // entries in one round share one yaw.
                        ang = angStart + spreadAngY * shotIdx;
                        fireRot = Quaternion.Euler(0, ang, 0);
                        break;
                }
                FireOneShot(setInfo, shotInfo, fireRoot.position, fireRot, setInfo.ang, false);
            }
            // Pauses between rounds only when there are several rounds and the interval is
            // positive.
            if (shotPerSet > 1 && shotSet.shotPerSetInterval > 0)
            {
                yield return new WaitForSeconds(shotSet.shotPerSetInterval);
            }
        }
    }
    /// <summary>
    /// Counts the CoolTime stat down in steps of 0.1 seconds. It starts at a random 0 to 3 seconds,
    /// so several holders do not fire in step. When the cooldown reaches zero it is reset to its
    /// maximum and the loop waits for the whole volley before counting again. While the skill is
    /// off, the countdown still runs but nothing fires, so the skill can fire at once when turned
    /// back on.
    /// </summary>
    IEnumerator IEnum_autoFire()
    {
        var cool = statsD[Stat.Type.CoolTime];
        cool.c = Random.Range(0, 3f);
        while (true)
        {
            if (isOn)
            {
                if (cool.c > 0)
                {
                    cool.c -= 0.1f;

                    yield return new WaitForSeconds(0.1f);
                }
                else
                {
                    cool.c = cool.m;
                    yield return StartCoroutine("IEnum_oneShot");
                }
            }
            else
            {
                if (cool.c > 0)
                {
                    cool.c -= 0.1f;
                }
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    /// <summary>
    /// The entry's ang offset is applied on top of the aimed rotation. The pooled shot gets its own
    /// clone of the template, so the per-shot target and sub-shot counts never change the shared
    /// DmgInfo.
    /// </summary>
    void FireOneShot(ShotSet.Info setInfo, ShotInfo shotInfo, Vector3 firePos, Quaternion fireRot, Vector3 shotAng, bool isMakeFireP)
    {
        fireRot *= Quaternion.Euler(shotAng);
        var shot = PoolManager.ins.GetShot(shotInfo.p_shot, firePos, fireRot);
        var d = (DmgInfo)shotInfo.d.Clone();
        d.to = targetActor;
        d.leftSubShotCnt = shotInfo.subShotCnt;
        d.subShotQuantity = shotInfo.subShotQunatity;
        shot.Init(d);
        // Throttles the muzzle effect. Shots fired within 0.1 seconds of the last effect still
        // fire, but they spawn no effect.
        if (Time.time - lastFirePTime > 0.1f)
        {
            lastFirePTime = Time.time;
            if (shotInfo.fireP)
            {
                // For RandomTarget the effect faces the shot. For every other kind it faces the
                // character's rotation.
                switch (setInfo.targeting)
                {
                    case ShotSet.Targeting.RandomTarget:
                        var p = PoolManager.ins.GetObjectFromPool(shotInfo.fireP, firePos, fireRot);
                        break;
                    default:
                        p = PoolManager.ins.GetObjectFromPool(shotInfo.fireP, firePos, character.tr.rotation);
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Describes one firing pattern that unlocks at minLv. infos are the entries fired each round,
    /// repeated shotPerSet times with shotPerSetInterval between rounds. spreadAngY is used by the
    /// RandomDir and Spread targeting kinds.
    /// </summary>
    [System.Serializable]
    public class ShotSet
    {
        [HorizontalGroup("H1", 0, 0, 0, 0), LabelWidth(50)]
        public float spreadAngY = 0;
        public Info[] infos;
        [System.Serializable]
        public class Info
        {
            /// <summary>
            /// Per-entry settings are the aiming kind, the index into shotInfos, the delay before
            /// this entry and a local Euler offset added to the aimed rotation.
            /// </summary>
            [HorizontalGroup("H", 0, 0, 0, 0, Width = 50), HideLabel]
            public Targeting targeting;
            [HorizontalGroup("H", 0, 0, 0, 0, Width = 30), HideLabel]
            public int shotInfoIdx;
            [HorizontalGroup("H", 0, 0, 0, 0, Width = 80), LabelText("인터벌"), LabelWidth(45)]
            public float fireInterval;
            [HorizontalGroup("H", 0, 0, 0, 0, Width = 120), HideLabel]
            public Vector3 ang;
        }
        [HorizontalGroup("H1", 0, 0, 0, 0), LabelWidth(50)]
        public int minLv = 1;
        [HorizontalGroup("H1", 0, 0, 0, 0), LabelWidth(50)]
        public int shotPerSet = 1;
        [HorizontalGroup("H1", 0, 0, 0, 0), LabelWidth(50)]
        public float shotPerSetInterval = 0.2f;

        public enum Targeting
        {
            Fwd, RandomDir, RandomTarget, ClosestTarget, Spread
        }
    }
    /// <summary>
    /// Describes one projectile kind: the pooled prefab, an optional muzzle effect, the animation
    /// to play and its delay before release, stats, and sub-shot counts copied into each shot. d is
    /// the damage template that Init builds.
    /// </summary>
    [System.Serializable]
    public class ShotInfo
    {
        public Shot p_shot = null;

        public Transform fireP;
        public string aniName;
        public float aniShotDelay = 0;
        public List<Stat> stats;
        [HideInInspector]
        public Dictionary<Stat.Type, Stat> statsD;
        public int subShotCnt = 0;
        public int subShotQunatity = 0;
        public DmgInfo d;
    }

    /// <summary>
    /// Tr fires from the skill's own transform. CharacterCenter fires from the character's fireRoot
    /// when one is set, otherwise from the skill's transform.
    /// </summary>
    public enum FireAt { Tr, CharacterCenter }
}
