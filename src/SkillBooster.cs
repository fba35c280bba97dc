/*
 * Applies a one-shot effect when initialised, chosen by the skill id. It either spawns a pooled
 * object ahead of the scroll distance, raises one of the local character's stats, or refills one
 * of the owning character's stats. Each stat boost writes c as that stat's m plus this skill's Add
 * stat, so running Init again replaces the boost instead of stacking it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillBooster : Skill
{
    [SerializeField] Transform p;
    static Dictionary<string, int> ib;
    float prevLv;

    public override void Init(Character _character, S _s, Transform parent = null)
    {
        base.Init(_character, _s);
        switch (s.id)
        {
            case GenExp:
                // The pooled object is placed 10 units past the current scroll distance on the z
                // axis. Its SummonCircle gets the Duration stat's c.
                var obj = PoolManager.ins.GetObjectFromPool(p, new Vector3(0, 0, ScrollManager.ins.distZ + 10), Quaternion.identity);
                obj.GetComponent<SummonCircle>().Show(statsD[Stat.Type.Duration].c);
                print(statsD[Stat.Type.Duration].c);
                _s.l = 0;
                break;
            case ExpBoost:
                print("Exp 상승. 뭔가 UI로 보여주기");
                // The boosts write to GM.ins.lCharacter, while HpRecharge and RageBurstRecharge
                // below write to the character passed to Init.
                GM.ins.lCharacter.statsD[Character.Stat.Type.ExpMulti].c =
                    GM.ins.lCharacter.statsD[Character.Stat.Type.ExpMulti].m
                    + statsD[Stat.Type.Add].c;
                break;
            case CoinBoost:
                GM.ins.lCharacter.statsD[Character.Stat.Type.CoinMulti].c =
                    GM.ins.lCharacter.statsD[Character.Stat.Type.CoinMulti].m
                    + statsD[Stat.Type.Add].c;
                break;
            case CoinChance:
                GM.ins.lCharacter.statsD[Character.Stat.Type.CoinChance].c =
                    GM.ins.lCharacter.statsD[Character.Stat.Type.CoinChance].m
                    + statsD[Stat.Type.Add].c;
                break;
            case DefenseUp:
                print("방어력상승. 뭔가 UI로 보여주기");
                GM.ins.lCharacter.statsD[Character.Stat.Type.Defense].c =
                    GM.ins.lCharacter.statsD[Character.Stat.Type.Defense].m
                    + statsD[Stat.Type.Add].c;
                break;
            case HpRecharge:
                var hp = character.statsD[Character.Stat.Type.Hp];
                // Adds half of m, then clamps to m. For example, with m = 100 and c = 70, c
                // becomes 120 and is clamped to 100.
                hp.c += hp.m * 0.5f;
                hp.c = Mathf.Min(hp.c, hp.m);
                print("recharge " + hp.m);
                break;
            case RageBurstRecharge:
                character.statsD[Character.Stat.Type.SAtkCnt].c = character.statsD[Character.Stat.Type.SAtkCnt].m;
                break;
        }
    }

}
