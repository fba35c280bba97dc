/*
 * Extension helpers for skill save lists and skill stats: entries are merged and removed by id
 * with their levels summed, and stat lists become a type-keyed dictionary with level scaling
 * applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExoticUnityLib;
using JExt;
using UnityEngine;

public static class SkillStatic
{
    /// <summary>
    /// A new id adds the given object itself to the list; a known id only adds its l to the stored
    /// entry.
    /// </summary>
    public static void AddSkillS(this List<Skill.S> skillSs, Skill.S skillS)
    {
        var savedData = skillSs.Find((x) => x.id == skillS.id);
        if (savedData == null)
        {
            skillSs.Add(skillS);
        }
        else
        {
            savedData.l += skillS.l;
        }
    }
    /// <summary>
    /// An unknown id is ignored, and an entry whose l falls to 0 or below is removed; for example,
    /// 3 minus 5 removes it.
    /// </summary>
    public static void RemoveSkillS(this List<Skill.S> skillSs, Skill.S skillS)
    {
        var savedData = skillSs.Find((x) => x.id == skillS.id);
        if (savedData == null)
        {
            return;
        }
        savedData.l -= skillS.l;
        if (savedData.l <= 0)
        {
            skillSs.Remove(savedData);
        }
    }
    /// <summary>
    /// Writes results into the stat objects themselves: m ends as i + lvFactor * (lv - 1), capped
    /// at max when max is above 0, then raised to at least min, and c is reset to m. For example, i
    /// 10, lvFactor 2 and lv 3 give 14, and a max of 12 makes it 12. Dictionary.Add throws if two
    /// stats share a type.
    /// </summary>
    public static Dictionary<Skill.Stat.Type, Skill.Stat> ToDicAndApplyLv(this List<Skill.Stat> stats, float lv)
    {
        var outDic = new Dictionary<Skill.Stat.Type, Skill.Stat>();
        for (int i = 0; i < stats.Count; i++)
        {
            stats[i].m = Mathf.Max(stats[i].min, stats[i].i + stats[i].lvFactor * (lv - 1));
            if(stats[i].max > 0)
                stats[i].m = Mathf.Min(stats[i].max, stats[i].i + stats[i].lvFactor * (lv - 1));
            else
                stats[i].m = stats[i].i + stats[i].lvFactor * (lv - 1);
            stats[i].m = Mathf.Max(stats[i].min, stats[i].m);
            stats[i].c = stats[i].m;
            outDic.Add(stats[i].t, stats[i]);
        }
        return outDic;
    }
}
