/*
 * Slides a gloss highlight between pos1 and pos2 along the curve on unscaled time, so it keeps
 * moving while the game is paused.
 */
using UnityEngine;

public class UiGloss : MonoBehaviour
{
    [SerializeField]
    AnimationCurve curve;

    [SerializeField]
    Vector2 pos1 = new Vector2(-150, 0);

    [SerializeField]
    Vector2 pos2 = new Vector2(150, 0);

    [SerializeField]
    float tOffset;

    RectTransform rt;
    float t;

    void Awake()
    {
        t = tOffset;
        rt = GetComponent<RectTransform>();
    }

    void OnEnable()
    {
        t = tOffset;
    }
    // Update is called once per frame
    void Update()
    {
        // At 0.8 per second t reaches 1.2 after 1.5 seconds and restarts at 0; tOffset sets the
        // starting point on enable.
        t += Time.unscaledDeltaTime * 0.8f;
        rt.anchoredPosition = Vector2.Lerp(pos1, pos2, curve.Evaluate(t));
        if (t > 1.2f)
        {
            t = 0;
        }
    }
}
