/*
 * Moves one pooled gold icon. It begins with a random outward push that fades into a pull toward
 * the end point. It leaves the screen and re-queues itself in its owner's pool within 50 units of
 * the end or after 3 s.
 */
using UnityEngine;

public class UiAboveGoldBurstItem : MonoBehaviour {


    [HideInInspector]
    public UiAboveGoldBurst uiAboveGoldBurst;

    Vector3 endLocPos;

    Vector3 startForce;
    Vector3 endForce;

    public RectTransform rt;

    [SerializeField]
    AnimationCurve curve_force;
    [SerializeField]
    AnimationCurve curve_scale;
    [SerializeField]
    float angVelY;
    float angVelY_;

    const float speed = 1f;

    float t;
    public void Init(Vector3 _startLocPos, Vector3 _endLocPos, float burstForce)
    {
        t = 0;
        rt.position = _startLocPos;
        endLocPos = _endLocPos;
        // Each axis gets a random push of -10..10 times burstForce, so up to ±1000 with the
        // default 100.
        startForce = new Vector2(Random.Range(-10f, 10f), Random.Range(-10f, 10f)) * burstForce;
        endForce = Vector2.zero;
        // Random spin rate about Y within ±angVelY degrees per second.
        angVelY_ = Random.Range( -angVelY , angVelY );
        gameObject.SetActive(true);
    }

    void Update()
    {
        float dt = Time.deltaTime;
        t += dt * speed;
        Vector3 toEnd = endLocPos - rt.position;
        float f = curve_force.Evaluate(t);
        // Lerping by f every frame compounds, so the push shrinks faster as curve_force rises.
        startForce = Vector2.Lerp(startForce, Vector2.zero, f);
        // The pull aims at the end point with strength 2000 times f.
        endForce = Vector2.Lerp(Vector3.zero, toEnd.normalized * 2000, f);
        Vector3 force = startForce + endForce;
        rt.position += force * dt * 2;
        rt.rotation *= Quaternion.Euler(0, angVelY_ * dt, 0);
        rt.localScale = Vector3.one * curve_scale.Evaluate(t * 0.7f);

        // Both exits return the item to the pool and deactivate it, which stops Update until Init
        // runs again.
        if ( toEnd.magnitude < 50 )
        {
            uiAboveGoldBurst.pool.Enqueue(this);
            gameObject.SetActive(false);
        }
        else if (t > 3)
        {
            uiAboveGoldBurst.pool.Enqueue(this);
            gameObject.SetActive(false);
        }
    }
}
