/*
 * Spins a ring of shield hit boxes around the character. Each shield hurts, pushes and may buff
 * what it touches, and the ring loses shields as they take damage. Init picks the layers to react
 * to from the character's tag and calls ApplyLv, which rebuilds the ring. Update spins the ring
 * each frame. The hit boxes call back through IHitBoxParent. Each contact damages the other
 * collider and also the shield, and a broken shield is hidden until the shared CoolTime stat
 * counts down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillRevolvingObject : Skill, IHitBoxParent
{
    [SerializeField]
    float radius = 3;
    [SerializeField]
    float rotSpeed = 100;
    [SerializeField]
    HitBox p_shield;
    [SerializeField]
    float forceFactorI = 1;
    [SerializeField]
    Buff.S onTriggerBuffS;

    List<HitBox> inss_shield = new List<HitBox>();
    float hp;
    int lMask;
    Coroutine co;

    /// <summary>
    /// Keeps Update from spinning the ring before Init has parented it, and hides the prefab so it
    /// is never seen itself.
    /// </summary>
    private void Awake()
    {
        enabled = false;
        p_shield.gameObject.SetActive(false);
    }
    public override void Init(Character _character, S _s, Transform parent = null)
    {
        base.Init(_character, _s);
        // Only tags A and H set a mask. For any other tag lMask stays 0, so OnHitBoxTrigger
        // ignores every collider.
        switch (character.tag)
        {
            case "A":
                lMask = Layer.CreatureOnly;
                break;
            case "H":
                lMask = Layer.CharacterOnly;
                break;
        }
        Statics.SetTagRecursively(gameObject, character.tag);
        tr.SetParent(character.meshRoot);
        tr.localPosition = new Vector3(0, 1, 0);
        ApplyLv(s.l);
        enabled = true;
    }

    /// <summary>
    /// Makes the smaller of the ShotCnt stat and the skill level in shields, spaced evenly on a
    /// circle of the given radius. For example, 3 shields sit 120 degrees apart. With a count of 0
    /// no shields are made. Old shields are destroyed first, so calling this again never stacks
    /// rings.
    /// </summary>
    public void ApplyLv(float lv)
    {
        int cnt = Mathf.Min((int)statsD[Stat.Type.ShotCnt].c, (int)s.l);
        float ang = 360f / cnt;
        hp = statsD[Stat.Type.Hp].c;
        for (int i = 0; i < inss_shield.Count; i++)
        {
            Destroy(inss_shield[i].gameObject);
        }
        inss_shield.Clear();
        for (int i = 0; i < cnt; i++)
        {
            HitBox hitBox = Instantiate(p_shield);
            hitBox.tr.SetParent(tr);
            hitBox.tr.localScale = Vector3.one;
            hitBox.tr.localPosition = new Vector3(0, 0, 0) + Quaternion.Euler(0, i * ang, 0) * new Vector3(0, 0, radius);
            hitBox.tr.localRotation = Quaternion.Euler(0, i * ang, 0);
            hitBox.Init(this, hp, character.tag);
            hitBox.gameObject.SetActive(true);
            inss_shield.Add(hitBox);
        }
        statsD[Stat.Type.CoolTime].c = statsD[Stat.Type.CoolTime].m;
    }

    private void Update()
    {
        tr.localRotation *= Quaternion.Euler(0, rotSpeed * Time.deltaTime, 0);
    }

    public void OnHitHitBox(HitBox hitBox, DmgInfo d)
    {
        StartCoroutine(IEnum_onHitHitBox(hitBox, d));
    }
    /// <summary>
    /// Only a shield whose hp drops to 0 or below is hidden. It comes back with full hp once
    /// CoolTime has counted down in steps of 0.1 seconds. The check before restoring skips shields
    /// that ApplyLv destroyed in the meantime.
    /// </summary>
    IEnumerator IEnum_onHitHitBox(HitBox hitBox, DmgInfo d)
    {
        var cool = statsD[Stat.Type.CoolTime];
        hitBox.hp -= d.dmg;
        if (hitBox.hp > 0) yield break;
        hitBox.gameObject.SetActive(false);

        while (cool.c > 0)
        {
            cool.c -= 0.1f;
            yield return new WaitForSeconds(0.1f);
        }
        cool.c = cool.m;
        if (hitBox)
        {
            hitBox.hp = hp;
            hitBox.gameObject.SetActive(true);
        }
    }

    public void OnHitBoxTrigger(HitBox hitBox, Collider _col)
    {
        // Pushes the collider straight away from the character, with a force scaled by
        // forceFactorI. A buff is applied only to an Actor and only when the buff id is not 0. The
        // shield then takes the same Dmg value it dealt.
        if ((1 << _col.gameObject.layer & lMask) == 0) return;

        var actor = _col.GetComponent<Actor>();
        var dir = _col.transform.position - character.tr.position;
        var force = dir.normalized * forceFactorI;
        _col.SendMessage("OnHit", new DmgInfo { dmg = statsD[Stat.Type.Dmg].c, force = force });
        if (actor && onTriggerBuffS.id != 0)
        {
            var b = Buff.MakeBuff(onTriggerBuffS);
            b.ApplyTo(actor);
        }

        OnHitHitBox(hitBox, new DmgInfo { dmg = statsD[Stat.Type.Dmg].c });
    }
}
