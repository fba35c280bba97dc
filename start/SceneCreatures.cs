using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The prefabs that 3_game spawns and pools: creatures, obstacles, boxes, fences and the coin, soul
/// and potion pickups. Each is built once as an asset (layers as Layer.cs and the code's masks read them:
/// 9 boxes and fences, 10 obstacles, 11 creatures, 24 pickups) and the same asset is handed out after.
/// </summary>
public static partial class Scenes
{
    static readonly Dictionary<string, Transform> cachedPrefabs = new Dictionary<string, Transform>();

    /// <summary>The creature types that have a prefab.</summary>
    public static Creature.Type[] spawnedCreatures = { Creature.Type.Melee, Creature.Type.Defender, Creature.Type.Range };

    public static Transform CreaturePrefab(Creature.Type type)
    {
        return spawnedCreatures.Contains(type) ? CachedPrefab("creature_" + type, () => BuildCreature(type)) : null;
    }

    public static Transform ObstaclePrefab() { return CachedPrefab("obstacle", () => BuildObstacle<Obstacle>("obstacle", 10, new Vector3(1.5f, 1.5f, 1.5f), 40f)); }
    public static Transform BoxPrefab() { return CachedPrefab("box", BuildBox); }
    public static Transform FencePrefab() { return CachedPrefab("fence", BuildFence); }
    public static Transform CoinPrefab() { return CachedPrefab("coin", () => BuildPickup<PickupCoin>("coin", Pickup.Type.Coin).Set("endPos", new Vector3(-6f, 4f, 8f)).transform); }
    public static Transform SoulPrefab() { return CachedPrefab("soul", () => BuildSoul("soul", true)); }
    public static Transform SummonedSoulPrefab() { return CachedPrefab("soul_summoned", () => BuildSoul("soul_summoned", false)); }
    public static Transform PotionPrefab() { return CachedPrefab("potion", () => BuildPickup<PickupPotion>("potion", Pickup.Type.HpS).Set("fx", PooledFx("fx_heal")).transform); }

    /// <summary>The cached asset of that name, built (and made an asset) on first use.</summary>
    static Transform CachedPrefab(string name, Func<Transform> build)
    {
        if (!cachedPrefabs.TryGetValue(name, out var p) || !p)
        {
            Host.Build(() => p = Host.Asset(build()));
            cachedPrefabs[name] = p;
        }
        return p;
    }

    /// <summary>A creature: a body that the physics pushes along the ground, the animator and skin under
    /// "mesh", its stats (hp and speed grow with its level), its attack stats, and the hit effect.
    /// Melee and Defender hold and punch when the loop says (Defender also wears a shield that soaks hits
    /// first); Range follows the character sideways and shoots at it.</summary>
    static Transform BuildCreature(Creature.Type type)
    {
        var go = new GameObject("creature_" + type) { tag = "H", layer = 11 };
        var body = go.AddComponent<Rigidbody>();
        // Held on the ground, where the drag stands in for the friction that slows a knocked-back body.
        body.useGravity = false;
        body.drag = 10f;
        body.constraints = RigidbodyConstraints.FreezePositionY;
        var col = go.AddComponent<SphereCollider>();
        col.radius = 0.6f;
        col.center = new Vector3(0f, 1f, 0f);
        go.AddComponent<SpawnedObjTriggerCheck>();
        var c = go.AddComponent<Creature>();
        c.tr = go.transform;
        c.type = type;
        c.centerOffset = new Vector3(0f, 1f, 0f);
        c.uiMarkOffset = new Vector3(0f, 2.2f, 0f);
        var mesh = new GameObject("mesh");
        mesh.transform.SetParent(c.tr, false);
        mesh.AddComponent<Animator>().runtimeAnimatorController = Art<RuntimeAnimatorController>("ani_" + type);
        var skin = new GameObject("skin").AddParentedComponent<SkinnedMeshRenderer>(mesh.transform);
        skin.sharedMesh = Art<Mesh>("mesh_" + type);
        c.s = new Character.S
        {
            l = 1, costumeSs = new List<Costume.S>(), skillSs = new List<Skill.S>(),
            stats = new List<Character.Stat>
            {
                new Character.Stat { t = Character.Stat.Type.Hp, i = type == Creature.Type.Range ? 15f : 25f, lvFactor = 10f },
                new Character.Stat { t = Character.Stat.Type.MovingSpeed, i = 2f, lvFactor = 0.1f },
            },
        };
        c.bSkills = new List<Character.BaseSkill>();
        c.armors = new Creature.Armor[0];
        c.bSkillStats = new List<Skill.Stat>
        {
            new Skill.Stat { t = Skill.Stat.Type.Dmg, i = 8f, lvFactor = 2f },
            new Skill.Stat { t = Skill.Stat.Type.CriChance, i = 0f },
            new Skill.Stat { t = Skill.Stat.Type.CriRate, i = 1.5f },
            new Skill.Stat { t = Skill.Stat.Type.CoolTime, i = 2f },
        };
        if (type == Creature.Type.Range)
            c.bSkills.Add(new Character.BaseSkill { skill = CreatureShot(c, Skill.RangePoison) });
        else
            c.bSkill = SkillPrefab(Skill.Punch);
        c.Set("defaultState", type == Creature.Type.Range ? Character.State.Idle : Character.State.Hold).Set("stateOnMainEquipDestruct", Character.State.Hold)
            .Set("smr", skin).Set("hitEffect", HitEffectOn(go, 2)).Set("ac_hitVoice", Art<AudioClip>("ac_hitVoice")).Set("ac_fly", Art<AudioClip>("ac_fly"));
        if (type == Creature.Type.Defender)
        {
            // A shield on the right hand that breaks off as debris, and a helmet whose loss swaps the skin.
            var rootR = new GameObject("equip_r").transform;
            rootR.SetParent(mesh.transform, false);
            rootR.localPosition = new Vector3(0.4f, 1f, 0.3f);
            var shield = Host.Asset(new GameObject("shield"));
            c.armors = new[]
            {
                new Creature.Armor { hpRatioFactor = 0.4f, debrisSpawnRoot = rootR, ac_destroy = Art<AudioClip>("ac_shieldBreak"), meshToDestory = shield.transform, debriss = DebrisOf(3) },
                new Creature.Armor { hpRatioFactor = 0.4f, debrisSpawnRoot = c.tr, ac_destroy = Art<AudioClip>("ac_helmetBreak"), meshOnDestoryed = Art<Mesh>("mesh_DefenderBare"), debriss = DebrisOf(2) },
            };
            c.Set("equipRootR", rootR).Set("equipR", shield.transform);
        }
        return c.tr;
    }

    /// <summary>A range skill as a creature holds it: a copy under the creature with its own stats, firing by
    /// itself while the creature's attack loop has it on.</summary>
    static Skill CreatureShot(Creature c, string id)
    {
        var skill = UnityEngine.Object.Instantiate(SkillPrefab(id), c.tr);
        skill.stats = new List<Skill.Stat>
        {
            new Skill.Stat { t = Skill.Stat.Type.Dmg, i = 5f, lvFactor = 1f },
            new Skill.Stat { t = Skill.Stat.Type.ShotSpeed, i = 15f },
            new Skill.Stat { t = Skill.Stat.Type.CoolTime, i = 3f },
        };
        return skill;
    }

    /// <summary>A HitEffect on go with its particles and the debris it throws on hard hits and on destruction.</summary>
    static HitEffect HitEffectOn(GameObject go, int debris)
    {
        var ptc = new GameObject("ptc_hit").AddParentedComponent<ParticleSystem>(go.transform);
        return go.AddComponent<HitEffect>().Set("ptc_hit", ptc).Set("ac_hit", Art<AudioClip>("ac_hit"))
            .Set("debriss", DebrisOf(debris)).Set("ac_debris", Art<AudioClip>("ac_debris"))
            .Set("debrissOnDestroy", DebrisOf(debris * 2)).Set("ac_destroy", Art<AudioClip>("ac_destroy"));
    }

    static HitEffect.Debris[] DebrisOf(int cnt)
    {
        var p = CachedPrefab("debris", () => new GameObject("debris").AddComponent<Rigidbody>().transform).GetComponent<Rigidbody>();
        return new[] { new HitEffect.Debris { p = p, cnt = cnt } };
    }

    /// <summary>An obstacle without a Rigidbody: the physics leaves it where it spawned and a hard hit shakes it.</summary>
    static Transform BuildObstacle<T>(string name, int layer, Vector3 size, float hp) where T : Obstacle
    {
        var go = new GameObject(name) { layer = layer };
        var col = go.AddComponent<BoxCollider>();
        col.size = size;
        col.center = new Vector3(0f, size.y * 0.5f, 0f);
        go.AddComponent<SpawnedObjTriggerCheck>();
        var o = go.AddComponent<T>();
        o.tr = go.transform;
        o.centerOffset = col.center;
        o.uiMarkOffset = new Vector3(0f, size.y + 0.5f, 0f);
        o.Set("initHp", hp).Set("shadowScale", 1f).Set("hitEffect", HitEffectOn(go, 2));
        return o.tr;
    }

    /// <summary>A box that a punch pushes away (a Rigidbody on the ground) and that may leave a coin or a potion.</summary>
    static Transform BuildBox()
    {
        var tr = BuildObstacle<Box>("box", 9, new Vector3(1.2f, 1.2f, 1.2f), 15f);
        var body = tr.gameObject.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.drag = 5f;
        body.constraints = RigidbodyConstraints.FreezePositionY;
        tr.GetComponent<Box>().Set("contents", new List<Box.Content>
        {
            new Box.Content { pickup = CoinPrefab().GetComponent<Pickup>(), chanceStack = 0.5f },
            new Box.Content { pickup = PotionPrefab().GetComponent<Pickup>(), chanceStack = 0.3f },
        });
        return tr;
    }

    static Transform BuildFence()
    {
        var go = new GameObject("fence") { layer = 9 };
        var col = go.AddComponent<BoxCollider>();
        col.size = new Vector3(4f, 1.2f, 0.3f);
        col.center = new Vector3(0f, 0.6f, 0f);
        go.AddComponent<SpawnedObjTriggerCheck>();
        var f = go.AddComponent<Fence>();
        f.tr = go.transform;
        f.centerOffset = col.center;
        f.Set("hp", 20f).Set("hitEffect", HitEffectOn(go, 1));
        return f.tr;
    }

    /// <summary>A pickup on layer 24 with a trigger that the character's body walks into.</summary>
    static T BuildPickup<T>(string name, Pickup.Type type) where T : Pickup
    {
        var go = new GameObject(name) { layer = 24 };
        var col = go.AddComponent<SphereCollider>();
        col.isTrigger = true;
        col.radius = 0.6f;
        go.AddComponent<SpawnedObjTriggerCheck>();
        var p = go.AddComponent<T>();
        p.tr = go.transform;
        p.type = type;
        p.amount = 1f;
        return p.Set("curve_forMagnet", Curve("oz"));
    }

    /// <summary>The soul: its particles scale with the amount; a creature's stays where it dropped (held: a
    /// kinematic body) until taken, the Soul Generator's falls where SummonCircle throws it.</summary>
    static Transform BuildSoul(string name, bool held)
    {
        var soul = BuildPickup<PickupSoul>(name, Pickup.Type.Soul);
        soul.rg = soul.gameObject.AddComponent<Rigidbody>();
        soul.rg.isKinematic = held;
        soul.rg.useGravity = !held;
        soul.col = soul.GetComponent<Collider>();
        var ptc = new GameObject("ptc_soul").AddParentedComponent<ParticleSystem>(soul.tr);
        return soul.Set("endPos", new Vector3(6f, 4f, 8f)).Set("ptcs", new[] { ptc }).tr;
    }

    /// <summary>A pooled effect that plays on enable and goes back to the pool after a second.</summary>
    public static FX PooledFx(string name)
    {
        return CachedPrefab(name, () =>
        {
            var fx = new GameObject(name).AddComponent<FX>();
            fx.tr = fx.transform;
            return fx.Set("ptc", new GameObject("ptc").AddParentedComponent<ParticleSystem>(fx.tr)).Set("acs", new AudioClip[0]).tr;
        }).GetComponent<FX>();
    }
}
