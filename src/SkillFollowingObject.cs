/*
 * Makes this object drift each frame toward the character's position plus offset, and initialises
 * the linked SkillRange with this object's transform as its parent.
 */
using UnityEngine;

public class SkillFollowingObject : Skill
{
    [SerializeField] Vector3 offset;
    [SerializeField] SkillRange skill;

    private void Awake()
    {
        // Update reads character.tr, so it stays off until Init has set the character.
        enabled = false;
    }
    public override void Init(Character _character, S _s, Transform parent = null)
    {
        base.Init(_character, _s);
        enabled = true;
        skill.Init(character, s, tr);
        s.ins = this;
    }
    void Update()
    {
        tr.position = Vector3.Lerp(tr.position, character.tr.position + offset, Time.deltaTime * 3);
    }
}
