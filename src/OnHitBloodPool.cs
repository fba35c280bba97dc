/*
 * When enabled, gives this blood pool a random scale from 0.8 to 1.5, sets its colour alpha to
 * 0.5, holds it for 7.5 seconds, then fades alpha to zero over half a second.
 */
using UnityEngine;
using System.Collections;

public class OnHitBloodPool : MonoBehaviour
{
    [SerializeField]
    Transform tr;

    [SerializeField]
    Renderer ren;

    void OnEnable()
    {
        StartCoroutine("IEnum_start");
    }

    IEnumerator IEnum_start()
    {
        int id = ShaderHelper.ins.color;
        float t = 0;

        // Renderer.material gives this renderer its own material instance, so the fade leaves
        // other pools untouched.
        var mat = ren.material;
        var c = mat.GetColor(id);
        tr.localScale = Vector3.one * Random.Range(0.8f, 1.5f);

        mat.SetColor(id, new Color(c.r, c.g, c.b, 0.5f));

        yield return new WaitForSeconds(7.5f);

        t = 0.5f;
        while (t > 0)
        {
            t -= Time.deltaTime;
            mat.SetColor(id, new Color(c.r, c.g, c.b, t));
            yield return null;
        }
    }
}
