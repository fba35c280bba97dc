/*
 * On init, raises a stat by skill level: for DefenseUp, level 5 gives factor 0.1, adding a tenth
 * of the stat's i to m, then sets c to m.
 */
using UnityEngine;

public class SkillUpgradableMultiply : Skill
{
    public override void Init(Character _character, S _s, Transform parent = null)
    {
        base.Init(_character, _s);

        switch (s.id)
        {
            case DefenseUp:
                float factor = s.l * 0.02f;
                Character.Stat stat = character.statsD[Character.Stat.Type.Defense];
                stat.m += stat.i * factor;
                stat.c = stat.m;
                break;
        }
    }
}
