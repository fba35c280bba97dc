/*
 * Makes the character invisible in a repeating cycle, only for the Invisible id. For the Duration
 * stat it sets layer 9, isVisible false and invisibleShader on every active skin. It then restores
 * them and counts CoolTime down before repeating. Init records the original shader and layer
 * before starting the cycle. StopUse and StartUse stop and restart the cycle by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillDuration : Skill
{
    [SerializeField] Shader invisibleShader;
    Shader shaderI;
    int layerI;

    public override void Init(Character _character, S _s, Transform parent = null)
    {
        base.Init(_character, _s);
        switch (s.id)
        {
            case Invisible:
                // The shader is read from renderers[0] but written back to every entry of
                // activeSkins.
                shaderI = character.renderers[0].material.shader;
                layerI = character.gameObject.layer;
                StartCoroutine("IEnum_invisible");
                break;
        }
    }
    public override void StartUse()
    {
        base.StartUse();
        switch (s.id)
        {
            case Invisible:
                StartCoroutine("IEnum_invisible");
                break;
        }
    }
    public override void StopUse()
    {
        base.StopUse();
        switch (s.id)
        {
            case Invisible:
                StopCoroutine("IEnum_invisible");
                // Stopped while invisible, the character is shown again; a dash keeps its own layer.
                if (character.gameObject.layer == 9) character.gameObject.layer = layerI;
                character.isVisible = true;
                for (int i = 0; i < character.activeSkins.Count; i++) character.activeSkins[i].material.shader = shaderI;
                break;
        }
    }

    IEnumerator IEnum_invisible()
    {
        var cool = statsD[Stat.Type.CoolTime];
        while(true)
        {
            character.gameObject.layer = 9;
            character.isVisible = false;
            for (int i = 0; i < character.activeSkins.Count; i++)
            {
                var ren = character.activeSkins[i];
                ren.material.shader = invisibleShader;
            }

            yield return new WaitForSeconds(statsD[Stat.Type.Duration].c);

            character.gameObject.layer = layerI;
            character.isVisible = true;
            for (int i = 0; i < character.activeSkins.Count; i++)
            {
                var ren = character.activeSkins[i];
                ren.material.shader = shaderI;
            }

            // Same 0.1 second countdown. With m = 3, that is 30 waits before the next invisible
            // phase.
            cool.c = cool.m;
            while(cool.c > 0)
            {
                cool.c -= 0.1f;
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
