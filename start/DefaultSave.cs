/*
 * Builds the save a new player starts from. It holds a level-1 character with one Stat per
 * Stat.Type taken from the table, every costume and skill listed, and 1000 coin. It also holds one
 * entry per consumable info, an empty record per record id, and four fixed starting quests. Make
 * builds every object anew on each call, so no two saves share these lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Stat = Character.Stat;

/// <summary>
/// The save a new player starts with, as the User object in 0_loading holds it in the inspector.
/// </summary>
public static class DefaultSave
{
    // base value, level factor, min, max (0: no bound)
    static readonly Dictionary<Stat.Type, float[]> stats = new Dictionary<Stat.Type, float[]>
    {
        { Stat.Type.Hp, new float[] { 100, 10, 0, 0 } },
        { Stat.Type.HpRegen, new float[] { 1, 0.1f, 0, 0 } },
        { Stat.Type.Defense, new float[] { 5, 1, 0, 0 } },
        { Stat.Type.MovingSpeed, new float[] { 10, 0.1f, 0, 20 } },
        { Stat.Type.CoinChance, new float[] { 0.1f, 0.01f, 0, 1 } },
        { Stat.Type.CoinMulti, new float[] { 1, 0.01f, 0, 0 } },
        { Stat.Type.ExpMulti, new float[] { 1, 0.01f, 0, 0 } },
        { Stat.Type.BAtkPow, new float[] { 10, 1, 0, 0 } },
        { Stat.Type.BAtkCoolTime, new float[] { 1, 0.02f, 0, 2 } },
        { Stat.Type.BAtkCriChance, new float[] { 0.05f, 0.005f, 0, 1 } },
        { Stat.Type.BAtkCriRate, new float[] { 1.5f, 0.01f, 0, 0 } },
        { Stat.Type.SAtkPow, new float[] { 20, 2, 0, 0 } },
        { Stat.Type.SAtkCool, new float[] { 30, -0.5f, 5, 30 } },
        { Stat.Type.SAtkDuration, new float[] { 5, 0.1f, 0, 0 } },
        { Stat.Type.SAtkCnt, new float[] { 1, 1, 0, 10 } },
        { Stat.Type.StartPos, new float[] { 0, 10, 0, 0 } },
        { Stat.Type.Resurraction, new float[] { 0.3f, 0.01f, 0, 1 } },
        { Stat.Type.HpPotionMulti, new float[] { 1, 0.01f, 0, 0 } },
        { Stat.Type.ItemStartPos, new float[] { 100, 10, 0, 0 } },
        { Stat.Type.ItemCoinMulti, new float[] { 1.5f, 0.01f, 0, 0 } },
        { Stat.Type.ItemHpMaxAdd, new float[] { 0.1f, 0.01f, 0, 0 } },
        { Stat.Type.ItemSAtkCntAdd, new float[] { 1, 1, 0, 5 } },
    };

    public static User.S Make()
    {
        var c = new Character.S { l = 1, stats = new List<Stat>(), costumeSs = new List<Costume.S>(), skillSs = new List<Skill.S>() };
        foreach (Stat.Type t in Enum.GetValues(typeof(Stat.Type)))
        {
            // The indexer throws when a Stat.Type has no row. Every member of the enum therefore
            // needs an entry in the table, or Make fails.
            var v = stats[t];
            // The four columns go to i, lvFactor, min and max in that order. For example, SAtkCool
            // gets i 30, lvFactor -0.5, min 5 and max 30, and Hp gets 100, 10 and no bounds. Every
            // stat starts at level 1.
            c.stats.Add(new Stat { t = t, i = v[0], lvFactor = v[1], min = v[2], max = v[3], l = 1 });
        }
        foreach (var set in Costume.infos)
            foreach (var info in set.costumes)
            {
                // Every piece is listed in use; level 0 means not owned yet (the gamble's progress raises it).
                bool basic = set.id == 0;
                // Only the set with id 0 starts at level 1 and equipped. Pieces of every other set
                // start at level 0 and unequipped.
                c.costumeSs.Add(new Costume.S { setId = set.id, type = info.type, l = basic ? 1 : 0, use = true, isEquiped = basic });
            }
        // Every skill id is listed with use true and level 0.
        foreach (var id in Skill.S.GetIds()) c.skillSs.Add(new Skill.S { id = id, l = 0, use = true });

        var s = new User.S
        {
            playerName = "Player",
            coin = 1000,
            characterS = c,
            consumables = new List<Consumable>(),
            records = new List<User.Record>(),
            quests = new List<User.Quest>
            {
                new User.Quest(User.Record.Id.Rate, 1, User.Quest.RewardType.Cube, 1),
                new User.Quest(User.Record.Id.MaxDist, 500, User.Quest.RewardType.Coin, 300),
                new User.Quest(User.Record.Id.MaxCombo, 30, User.Quest.RewardType.Coin, 500),
                new User.Quest(User.Record.Id.MaxDist, 2000, User.Quest.RewardType.Cube, 2),
            },
        };
        // Each consumable info gets an entry built from its id and 1, with the four string
        // arguments left empty.
        foreach (var info in Consumable.infos) s.consumables.Add(new Consumable(info.id, 1, "", "", "", ""));
        // Every Record.Id gets a record with only its id set, so each id has an entry from the
        // start.
        foreach (User.Record.Id id in Enum.GetValues(typeof(User.Record.Id))) s.records.Add(new User.Record { id = id });
        return s;
    }
}
