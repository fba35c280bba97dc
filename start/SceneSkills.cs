/*
 * Assembles every skill and shot prefab in code. MakeSkill maps a skill id to a Skill subclass and
 * its stats, using SkillAsset for the skill object, ShotAsset and Bolt for projectiles, Zone for
 * buff areas, Range for shooting skills and Revolving for orbiting objects; finished prefabs pass
 * through Host.Asset. SkillPrefab wraps MakeSkill in CachedPrefab under the key "skill_" plus the
 * id, and RegisterSkills walks Skill.infos and Buff.info to register prefabs, icons and buff
 * particles under Resources paths.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Type = Skill.Stat.Type;
using Aim = SkillRange.ShotSet.Targeting;

public static partial class Scenes
{
    /// <summary>
    /// Layer given to the magnet skill objects in MakeSkill.
    /// </summary>
    const int MagnetLayer = 25;

    /// <summary>The prefab asset of a skill id, as Resources "Skills/{id}" holds it: the Skill subclass
    /// that handles that id with its per-level stats.</summary>
    public static Skill SkillPrefab(string id)
    {
        // If MakeSkill returns null for an id it has no case for, reading .transform in this
        // factory throws a NullReferenceException.
        return CachedPrefab("skill_" + id, () => MakeSkill(id).transform).GetComponent<Skill>();
    }

    /// <summary>Every skill's prefab under "Skills/{id}" and its blank icon under "Skills/Icons/{id}", each
    /// buff's particles under "buff/{id}".</summary>
    public static void RegisterSkills()
    {
        // Every key in Skill.infos goes through SkillPrefab here, so each one needs a case in
        // MakeSkill.
        foreach (var id in Skill.infos.Keys)
        {
            Host.RegisterResource("Skills/" + id, SkillPrefab(id));
            Host.RegisterResource("Skills/Icons/" + id, Art<Sprite>(id));
        }
        foreach (var id in Buff.info.Keys)
            Host.RegisterResource("buff/" + id, CachedPrefab("buff_" + id, () => new GameObject("buff_" + id).AddComponent<ParticleSystem>().transform));
    }

    /// <summary>The Skill subclass whose code switches on that id, with the stats and parts that code reads.</summary>
    static Skill MakeSkill(string id)
    {
        switch (id)
        {
            case Skill.Punch:
                var punch = SkillAsset<SkillMelee>(id, SkillStat(Type.Dmg, 10f), SkillStat(Type.CriChance, 0.1f), SkillStat(Type.CriRate, 2f), SkillStat(Type.CoolTime, 1f));
                // Punch is one melee chain of two shots, punch_000 then punch_001, both with force
                // (1, 2, 10); new[] { chain } makes it the only chain in shots.
                var chain = new[] { "punch_000", "punch_001" }.Select(ani => new SkillMelee.Shot { ani = ani, force = new Vector3(1f, 2f, 10f) }).ToArray();
                return punch.Set("shots", new[] { chain }).Set("ac_attackVoices", new[] { Art<AudioClip>("punch") });
            case Skill.RageBurst:
            case Skill.RageBurstForAWhile:
                var dash = SkillAsset<SkillDash>(id, SkillStat(Type.Dmg, 10f), SkillStat(Type.CoolTime, 10f), SkillStat(Type.Duration, 3f, 0.5f));
                // RageBurst and RageBurstForAWhile share this build, and only useAtInit differs,
                // true for RageBurstForAWhile; the 1.5 radius trigger is added disabled.
                return dash.Set("curve_speed", Curve("oo")).Set("triggerCol", Trigger(dash.transform, 1.5f, false)).Set("useAtInit", id == Skill.RageBurstForAWhile);
            case Skill.Dash:
                // Dash uses SkillDashPrompt, a different class from the SkillDash of the rage
                // bursts, with a cooldown lvFactor of -0.2 and a min of 3.
                return SkillAsset<SkillDashPrompt>(id, SkillStat(Type.Dmg, 20f, 5f), SkillStat(Type.ShotCnt, 2f, 1f), SkillStat(Type.CoolTime, 8f, -0.2f, 3f))
                    .Set("hitPtcP", PooledFx("fx_dashHit").tr);
            case Skill.PunchFire:
                // The fire pillar shot is built here with its own explosion effect and sound, then
                // becomes shotP of the on-melee skill.
                var pillars = ShotAsset<ShotChainExplosion>("shot_firePillar").Set("ang", 40).Set("ac_explode", Art<AudioClip>("explode"))
                    .Set("explosionP", PooledFx("fx_firePillar").tr);
                return SkillAsset<SkillOnMeleeAttack>(id, SkillStat(Type.Chance, 0.3f, 0.02f), SkillStat(Type.Dmg, 15f, 3f), SkillStat(Type.ShotCnt, 1f, 0.34f))
                    .Set("shotP", pillars);
            case Skill.HpDrain:
                // Same class as PunchFire, but with only Chance (max 1) and Multi stats and a
                // particle child instead of a shot.
                var drain = SkillAsset<SkillOnMeleeAttack>(id, SkillStat(Type.Chance, 0.3f, 0.05f, 0f, 1f), SkillStat(Type.Multi, 0.1f, 0.02f));
                return drain.Set("ptc", new GameObject("ptc_drain").AddParentedComponent<ParticleSystem>(drain.transform));
            case Skill.GenExp:
                // The summon circle is assembled as a plain object with a child mesh transform and
                // a ParticleSystem, then goes through Host.Asset and is handed to the booster as
                // p.
                var circle = new GameObject("SummonCircle").AddComponent<SummonCircle>();
                var stone = new GameObject("mesh").transform;
                stone.SetParent(circle.transform, false);
                circle.Set("p", SummonedSoulPrefab()).Set("meshTr", stone).Set("ptc_magicMark", circle.gameObject.AddComponent<ParticleSystem>());
                return SkillAsset<SkillBooster>(id, SkillStat(Type.Duration, 3f)).Set("p", Host.Asset(circle.transform));
            case Skill.ExpBoost:
            case Skill.CoinBoost:
            case Skill.CoinChance:
                // These three boosters differ only by id, each carrying one Add stat.
                return SkillAsset<SkillBooster>(id, SkillStat(Type.Add, 0.2f, 0.1f));
            case Skill.HpRecharge:
            case Skill.RageBurstRecharge:
                // Built with no stats at all; the id alone tells them apart.
                return SkillAsset<SkillBooster>(id);
            case Skill.DefenseUp:
                return SkillAsset<SkillUpgradableMultiply>(id);
            case Skill.MagnetCoin:
            case Skill.MagnetSoul:
                var magnet = SkillAsset<SkillMagnet>(id, SkillStat(Type.Size, 4f, 0.5f), SkillStat(Type.Force, 10f, 2f));
                // Unity reports trigger contacts only when one of the two colliders has a
                // Rigidbody, hence the kinematic body on the magnet object.
                magnet.gameObject.layer = MagnetLayer;
                magnet.gameObject.AddComponent<Rigidbody>().isKinematic = true;
                // The id picks Pickup.Type.Coin or Pickup.Type.Soul, and the trigger radius of 4
                // equals the Size stat's starting value.
                return magnet.Set("type", id == Skill.MagnetCoin ? Pickup.Type.Coin : Pickup.Type.Soul).Set("sCol", Trigger(magnet.transform, 4f));
            case Skill.Invincible:
                var invincible = SkillAsset<SkillOnHit>(id, SkillStat(Type.Duration, 2f, 0.2f), SkillStat(Type.CoolTime, 10f, -0.5f, 3f));
                var barrier = new GameObject("barrier").AddParentedComponent<MeshRenderer>(invincible.transform);
                // The barrier renderer is created inactive and handed over as invincibleTr.
                barrier.gameObject.SetActive(false);
                return invincible.Set("invincibleTr", barrier.transform);
            case Skill.OnHitBuff:
                return SkillAsset<SkillOnHit>(id, SkillStat(Type.Chance, 0.3f, 0.05f, 0f, 1f), SkillStat(Type.Multi, 1.5f, 0.1f), SkillStat(Type.Duration, 3f, 0.2f));
            case Skill.Reflect:
                // Reflect carries only a Chance stat, capped at 1.
                return SkillAsset<SkillOnHit>(id, SkillStat(Type.Chance, 0.2f, 0.05f, 0f, 1f));
            case Skill.RevolvingShield:
            case Skill.RevolvingFire:
                return Revolving(id);
            case Skill.Resurrection:
                return SkillAsset<SkillResurrection>(id);
            case Skill.Invisible:
                return SkillAsset<SkillDuration>(id, SkillStat(Type.Duration, 2f, 0.2f), SkillStat(Type.CoolTime, 10f, -0.5f, 3f))
                    .Set("invisibleShader", Art<Shader>("invisible"));
            case Skill.AuraDmg:
                var aura = SkillAsset<SkillAura>(id, SkillStat(Type.Duration, 3f, 0.2f), SkillStat(Type.CoolTime, 3f, -0.1f, 1f));
                // The aura's zone is infinite and a child of the skill, so Zone returns it without
                // Host.Asset.
                return aura.Set("bz", Zone("zone_aura", Buff.Id.Poison, true, aura.transform));
            case Skill.FollowingLaser:
                var eye = SkillAsset<SkillFollowingObject>(id);
                // The laser's shots come from an inner SkillRange named gun, aimed at the closest
                // target and parented under the eye; the ShooterLaser's fireRoot is the gun's
                // transform.
                var gun = Range("gun", Bolt("shot_laser"), Aim.ClosestTarget);
                gun.transform.SetParent(eye.transform, false);
                var laser = new GameObject("laser").AddParentedComponent<ShooterLaser>(eye.transform);
                laser.Set("fireRoot", gun.transform).Set("lr", laser.gameObject.AddComponent<LineRenderer>());
                return eye.Set("offset", new Vector3(1.5f, 2.5f, -1f)).Set("skill", gun);
            case Skill.RangeFire: return Range(id, Bolt("shot_fire", Buff.Id.Fire), Aim.Fwd);
            case Skill.RangeIce: return Range(id, Bolt("shot_ice", Buff.Id.Ice), Aim.Fwd);
            case Skill.RangePoison: return Range(id, Bolt("shot_poison", Buff.Id.Poison), Aim.Fwd);
            case Skill.RangeLight: return Range(id, Bolt("shot_light"), Aim.ClosestTarget);
            // Three shots 60 degrees apart; Range adds two more sets for higher levels.
            case Skill.RangeMulti: return Range(id, Bolt("shot_multi"), Aim.Spread, 3, 60f);
            case Skill.RangeMultiOnHit: return Range(id, Bolt("shot_split"), Aim.Fwd, subShots: 1);
            case Skill.RangeGuide: return Range(id, Bolt("shot_guide").Set("isGuided", true), Aim.RandomTarget);
            case Skill.RangeReflect: return Range(id, Bolt("shot_reflect").Set("reflectCnt", 3), Aim.Fwd);
            case Skill.RangePanertrate: return Range(id, Bolt("shot_penetrate").Set("penatrateCnt", 5), Aim.Fwd);
            // The shuriken spreads 3 shots over 90 degrees with random directions, while the spike
            // below uses 4 over 360.
            case Skill.RangeShuriken: return Range(id, Bolt("shot_shuriken"), Aim.RandomDir, 3, 90f);
            case Skill.RangeRandomSpike: return Range(id, Bolt("shot_spike"), Aim.RandomDir, 4, 360f);
            case Skill.RangeElectric:
                var bolt = ShotAsset<ShotElectric>("shot_electric", Buff.Id.Electric);
                // subShots 2 gives the ShotInfo subShotCnt 2 and subShotQunatity 2.
                return Range(id, bolt.Set("lr", bolt.gameObject.AddComponent<LineRenderer>()), Aim.ClosestTarget, subShots: 2);
            case Skill.RangeBoomerang:
                var boomerang = ShotAsset<ShotBoomerang>("shot_boomerang");
                // OR with 1 adds bit 0, Unity's Default layer, to the enemy and object mask; the
                // explosion shell below uses the enemy mask alone.
                boomerang.lmask_attackable = Layer.GetEnmeyAndObj("A") | 1;
                boomerang.life = 4f;
                var mesh = new GameObject("mesh").AddParentedComponent<MeshRenderer>(boomerang.transform);
                return Range(id, boomerang.Set("curve_rotDamp", Curve("zzho")).Set("curve_speed", Curve("ohh")).Set("meshTr", mesh.transform), Aim.Fwd);
            case Skill.RangeFlyingSword:
                var sword = ShotAsset<ShotEjectMissile>("shot_sword");
                // penatrateCnt is a plain field set directly, while the curve and sound go through
                // Set.
                sword.penatrateCnt = 2;
                return Range(id, sword.Set("curve_speed", Curve("oo")).Set("ac_startFly", Art<AudioClip>("fly")), Aim.Spread, 3, 90f);
            case Skill.RangeBomb:
                var bomb = ShotAsset<ThrowableNonPhysics>("shot_bomb");
                bomb.gameObject.AddComponent<TrailRenderer>();
                // Overwrites the hit effect that ShotAsset set, so the bomb leaves a fire zone
                // prefab; Zone with a null parent registers it through Host.Asset.
                bomb.p_hit = Zone("zone_bomb", Buff.Id.Fire, false, null).transform;
                bomb.Set("isDestroyOnHit", true).Set("maxBounceCnt", 0);
                // The ang tilt reaches every shot of every set through ShotSet.Info.
                return Range(id, bomb, Aim.Fwd, ang: new Vector3(-30f, 0f, 0f));
            case Skill.RangeExplosion:
                var shell = ShotAsset<ThrowableNonPhysicsSpherecast>("shot_explosion");
                shell.lmask_attackable = Layer.GetEnemy("A");
                shell.p_hit = Zone("zone_explosion", Buff.Id.Fire, false, null).transform;
                shell.life = 3f;
                shell.Set("isDestroyOnHit", true).Set("maxBounceCnt", 0).Set("shotRadius", 0.5f);
                return Range(id, shell, Aim.Fwd, ang: new Vector3(-20f, 0f, 0f));
        }
        // Any id without a case reaches this null.
        return null;
    }

    /// <summary>A skill prefab: the component on its own object, its id at level 1 and its stats.</summary>
    static T SkillAsset<T>(string id, params Skill.Stat[] stats) where T : Skill
    {
        // Each skill prefab is a new root object named after its id at level 1, and stats is
        // copied into a new List, so the params array is not shared.
        var skill = new GameObject(id).AddComponent<T>();
        skill.s = new Skill.S { id = id, l = 1 };
        skill.stats = stats.ToList();
        // tr is filled with the object's own transform before Host.Asset receives the skill.
        return Host.Asset(skill.Set("tr", skill.transform));
    }

    /// <summary>A skill stat: i at level 1 plus lvFactor a level, within min and max (max 0: no bound).</summary>
    static Skill.Stat SkillStat(Type t, float i, float lvFactor = 0f, float min = 0f, float max = 0f)
    {
        // Fields are stored exactly as given; nothing here applies min or max.
        return new Skill.Stat { t = t, i = i, lvFactor = lvFactor, min = min, max = max };
    }

    static SphereCollider Trigger(Transform parent, float radius, bool enabled = true)
    {
        // The collider goes on the parent's own object, not on a child, so each call adds another
        // SphereCollider there; enabled false leaves it built but switched off.
        var col = parent.gameObject.AddComponent<SphereCollider>();
        col.isTrigger = true;
        col.radius = radius;
        col.enabled = enabled;
        return col;
    }

    /// <summary>A shot prefab carrying buff (None: no buff), with a hit effect.</summary>
    static T ShotAsset<T>(string name, Buff.Id buff = Buff.Id.None) where T : Shot
    {
        var shot = new GameObject(name).AddComponent<T>();
        // Every shot gets knockBack 5 and a pooled hit effect named fx_hit_ plus the shot name,
        // which callers such as the bomb may overwrite afterwards.
        shot.buffS = new Buff.S { id = buff };
        shot.p_hit = PooledFx("fx_hit_" + name).tr;
        shot.knockBack = 5f;
        return Host.Asset(shot);
    }

    static Bullet Bolt(string name, Buff.Id buff = Buff.Id.None)
    {
        // trails is an empty array, so a Bolt carries no trail renderers.
        return ShotAsset<Bullet>(name, buff).Set("rayRadius", 0.5f).Set("trails", new TrailRenderer[0]);
    }

    /// <summary>A buff zone: a trigger that gives the buff to the enemies entering it (a child of parent,
    /// else a pooled prefab that a shot leaves where it hits), on layer 2 (Ignore Raycast), out of the
    /// masks that look for the ground and obstacles.</summary>
    static BuffZone Zone(string name, Buff.Id buff, bool infinite, Transform parent)
    {
        // The layer is set in the initializer, before the component is added.
        var zone = new GameObject(name) { layer = 2 }.AddParentedComponent<BuffZone>(parent);
        zone.ptc_zone = zone.gameObject.AddComponent<ParticleSystem>();
        zone.col = Trigger(zone.transform, 3f);
        zone.Set("buffS", new Buff.S { id = buff }).Set("isInfinite", infinite);
        // Only a zone without a parent goes through Host.Asset; a child zone stays part of its
        // skill's object.
        return parent == null ? Host.Asset(zone) : zone;
    }

    /// <summary>A range skill firing shot by aim: shots a volley (one more every three levels where
    /// there are several), spread degrees apart, subShots splits on hit, ang tilting the shot.</summary>
    static SkillRange Range(string id, Shot shot, Aim aim, int shots = 1, float spread = 0f, int subShots = 0, Vector3 ang = default)
    {
        // One ShotInfo serves every set: Dmg 10 with lvFactor 2, ShotSpeed 15, and a CoolTime of 3
        // with lvFactor -0.1 and min 1; any subShots above zero also sets subShotQunatity to 2.
        var info = new SkillRange.ShotInfo
        {
            p_shot = shot, aniName = "shot", subShotCnt = subShots, subShotQunatity = subShots > 0 ? 2 : 0,
            stats = new List<Skill.Stat> { SkillStat(Type.Dmg, 10f, 2f), SkillStat(Type.ShotSpeed, 15f), SkillStat(Type.CoolTime, 3f, -0.1f, 1f) },
        };
        // With shots 3 this makes three sets: minLv 1 with 3 shots, minLv 4 with 4 and minLv 7
        // with 5, each with shotPerSetInterval 0.1; with shots 1 it makes a single set at minLv 1
        // with 1 shot.
        var sets = Enumerable.Range(0, shots > 1 ? 3 : 1).Select(k => new SkillRange.ShotSet
        {
            minLv = 1 + 3 * k, shotPerSet = shots + k, spreadAngY = spread, shotPerSetInterval = 0.1f,
            infos = new[] { new SkillRange.ShotSet.Info { targeting = aim, ang = ang } },
        }).ToList();
        return SkillAsset<SkillRange>(id).Set("shotSets", sets).Set("shotInfos", new List<SkillRange.ShotInfo> { info }).Set("isAutoFireOnInit", true);
    }

    /// <summary>Shields (RevolvingShield) that soak the enemies' hits, or flame beads (RevolvingFire) that
    /// burn the creatures they touch, circling the character.</summary>
    static SkillRevolvingObject Revolving(string id)
    {
        // Only RevolvingFire counts as fire; RevolvingShield and any other id take the shield
        // path.
        bool fire = id == Skill.RevolvingFire;
        // ShotCnt starts at 1 with lvFactor 1 and max 5.
        var skill = SkillAsset<SkillRevolvingObject>(id, SkillStat(Type.ShotCnt, 1f, 1f, 0f, 5f), SkillStat(Type.Hp, 30f, 10f), SkillStat(Type.CoolTime, 5f, -0.2f, 1f),
            SkillStat(Type.Dmg, 5f, 2f));
        // The orbiting object is on layer 2 for fire and layer 8 for the shield, and
        // useTriggerEnter is true only for fire.
        var box = new GameObject("shield") { layer = fire ? 2 : 8 }.AddParentedComponent<HitBox>(skill.transform);
        box.tr = box.transform;
        // Adds a 0.7 radius sphere trigger to the hit box's own object.
        Trigger(box.transform, 0.7f);
        // The fire version gets Buff.Id.Fire as onTriggerBuffS; the shield gets None.
        return skill.Set("p_shield", box.Set("useTriggerEnter", fire)).Set("onTriggerBuffS", new Buff.S { id = fire ? Buff.Id.Fire : Buff.Id.None });
    }
}
