/*
 * A skill that runs only the base Init and exposes the HP ratio field, 0.1 by default.
 */
using UnityEngine;

public class SkillResurrection : Skill
{
    public float hpRatioOnResurrection = 0.1f;

    public override void Init(Character _character, S _s, Transform parent = null)
    {
        base.Init(_character, _s);
    }
}
