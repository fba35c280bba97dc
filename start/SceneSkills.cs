using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    static readonly Dictionary<string, Skill> skillPrefabs = new Dictionary<string, Skill>();

    /// <summary>The prefab asset of a skill id, as Resources "Skills/{id}" holds it: the Skill subclass
    /// that handles that id with its per-level stats (null for an id without one).</summary>
    public static Skill SkillPrefab(string id)
    {
        if (!skillPrefabs.TryGetValue(id, out var p))
            Host.Build(() => p = skillPrefabs[id] = MakeSkill(id));
        return p;
    }

    /// <summary>Every skill's prefab under "Skills/{id}" and its blank icon under "Skills/Icons/{id}".</summary>
    public static void RegisterSkills()
    {
        foreach (var id in Skill.infos.Keys)
        {
            Host.RegisterResource("Skills/" + id, SkillPrefab(id));
            Host.RegisterResource("Skills/Icons/" + id, Art<Sprite>(id));
        }
    }

    static Skill MakeSkill(string id)
    {
        switch (id)
        {
            case Skill.Punch:
                var punch = SkillAsset<SkillMelee>(id, Stat(Skill.Stat.Type.Dmg, 10f), Stat(Skill.Stat.Type.CriChance, 0.1f),
                    Stat(Skill.Stat.Type.CriRate, 2f), Stat(Skill.Stat.Type.CoolTime, 1f));
                var chain = new[] { "punch_000", "punch_001" }.Select(ani => new SkillMelee.Shot { ani = ani, force = new Vector3(1f, 2f, 10f) }).ToArray();
                return punch.Set("shots", new[] { chain }).Set("ac_attackVoices", new[] { Art<AudioClip>("punch") });
            case Skill.RageBurst:
                var rage = SkillAsset<SkillDash>(id, Stat(Skill.Stat.Type.Dmg, 10f), Stat(Skill.Stat.Type.CoolTime, 10f), Stat(Skill.Stat.Type.Duration, 3f));
                var trigger = rage.gameObject.AddComponent<SphereCollider>();
                trigger.isTrigger = true;
                trigger.radius = 1.5f;
                trigger.enabled = false;
                return rage.Set("curve_speed", Curve("oo")).Set("triggerCol", trigger);
        }
        return null;
    }

    /// <summary>A skill prefab: the component on its own object, its id at level 1 and its stats.</summary>
    static T SkillAsset<T>(string id, params Skill.Stat[] stats) where T : Skill
    {
        var skill = new GameObject(id).AddComponent<T>();
        skill.s = new Skill.S { id = id, l = 1 };
        skill.stats = stats.ToList();
        return Host.Asset(skill.Set("tr", skill.transform));
    }

    /// <summary>A skill stat: i at level 1, plus lvFactor a level.</summary>
    static Skill.Stat Stat(Skill.Stat.Type t, float i, float lvFactor = 0f)
    {
        return new Skill.Stat { t = t, i = i, lvFactor = lvFactor };
    }
}
