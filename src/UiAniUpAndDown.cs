/*
 * Bobs this RectTransform: after interval seconds idle, it plays the curve once, setting anchored
 * y to the curve value times amplitude and x to 0, then waits again.
 */
using System.Collections;
using UnityEngine;

public class UiAniUpAndDown : MonoBehaviour
{
    public AnimationCurve curve;
    public float amplitude = 10;
    public float upAndDownSpeed = 2;
    private RectTransform rtr;
    public float interval;
    float t;
    float t_interval;

    void Awake()
    {
        rtr = GetComponent<RectTransform>();
    }

    IEnumerator Start()
    {
        while (true)
        {
            t_interval += Time.deltaTime;
            if (t_interval > interval)
            {
                // With upAndDownSpeed 2 one bounce lasts about half a second; t_interval keeps
                // counting meanwhile, and both reset together once t passes 1.
                t += Time.deltaTime * upAndDownSpeed;
                rtr.anchoredPosition = new Vector2(0, curve.Evaluate(t) * amplitude);
                if (t > 1)
                {
                    t = 0;
                    t_interval = 0;
                }
            }
            yield return null;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
