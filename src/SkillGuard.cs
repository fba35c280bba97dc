/*
 * A skill whose only added work is passing each hit it receives to its character's OnGuard.
 */
using UnityEngine;

public class SkillGuard : Skill, IDestoyable
{
    public override void Init(Character _character, S _s, Transform parent = null)
    {
        base.Init(_character, _s);
    }
    public void OnHit(DmgInfo d)
    {
        character.OnGuard(d);
    }
}
