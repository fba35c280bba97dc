/*
 * Shakes a camera rig by easing its local position and rotation toward random offsets that are
 * re-rolled after each interval, and holds camera settings such as the near clip plane and a FOV
 * target. DoHitShake runs a timed coroutine that scales the shake by a curve from ACurveManager.
 * When the coroutine ends it restores the settings that were saved when no shake was running.
 */
using System.Collections;
using UnityEngine;
public class CamEffect : MonoBehaviour
{
    public static CamEffect ins;
    [SerializeField] Transform tr;
    Camera cam;

    float randPosAngInterval = 0.02f;
    float shakePosFactor;
    float shakeAngFactor;
    float t;
    Vector3 randPos;
    Vector3 randAng;

    float initShakePosFactor;
    float initShakeAngFactor;
    float initRandPosAngInterval;
    float initShakeLerpDamp;


    float shakeLerpDamp = 30f;
    float fov = 50;
    float fovDamp = 3f;
    float refFov;
    Coroutine coru_doHitShake;

    void Awake()
    {
        ins = this;
        cam = GetComponentInChildren<Camera>();
    }
    #region set
    public void ToggleOn()
    {
        enabled = true;
    }
    public void SetClipDistMin(float _dist)
    {
        cam.nearClipPlane = _dist;
    }
    public void SetFov(float _fov, float _fovDamp)
    {
        fov = _fov;
        fovDamp = _fovDamp;
    }
    public void SetShake(float _shakePosFactor, float _shakeAngFactor, float _randPosAngInterval = 0.02f, float _shakeLerpDamp = 30)
    {
        shakePosFactor = _shakePosFactor;
        shakeAngFactor = _shakeAngFactor;
        randPosAngInterval = _randPosAngInterval;
        shakeLerpDamp = _shakeLerpDamp;
    }
    #endregion
    protected void UpdateShakeAndFov(float _delT)
    {
        t += _delT;
        // At an interval of 0.02, a new random target is picked about every 20 ms.
        if (t > randPosAngInterval)
        {
            randPos = Random.insideUnitSphere;
            randAng = Random.insideUnitSphere;
            t = 0;
        }

        // The lerp factor is delT times the damp; at 30 and 1/60 s the rig moves halfway to its
        // target each frame.
        tr.localPosition = Vector3.Lerp(tr.localPosition, randPos * shakePosFactor, _delT * shakeLerpDamp);
        tr.localRotation = Quaternion.Lerp(tr.localRotation, Quaternion.Euler(randAng * shakeAngFactor), _delT * shakeLerpDamp);
    }
    public void DoHitShake(float _shakePosFactor, float _shakeAngFactor, float _duration, float _randPosAngInterval = 0.02f, float _shakeLerpDamp = 30)
    {
        // Coroutines cannot start on an inactive object, so the request is dropped.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // A restart stops the running shake but keeps the values saved before the first one, so
        // chained shakes restore the state that existed before any shake.
        if (coru_doHitShake != null)
        {
            StopCoroutine(coru_doHitShake);
        }
        else
        {
            initShakePosFactor = shakePosFactor;
            initShakeAngFactor = shakeAngFactor;
            initRandPosAngInterval = randPosAngInterval;
            initShakeLerpDamp = shakeLerpDamp;
        }
        coru_doHitShake = StartCoroutine(IEnum_doHitShake(_duration, _shakePosFactor, _shakeAngFactor, _randPosAngInterval, _shakeLerpDamp));
    }

    protected IEnumerator IEnum_doHitShake(float _duration, float _shakePosFactor, float _shakeAngFactor, float _randPosAngInterval, float _shakeLerpDamp)
    {
        float t = 0f;
        // With a duration of 0.5 s, tSpan is 2, so t reaches 1 after 0.5 s of unscaled time; the
        // shake therefore still runs while timeScale is 0.
        float tSpan = 1 / _duration;
        randPosAngInterval = _randPosAngInterval;
        shakeLerpDamp = _shakeLerpDamp;
        while (t < 1f)
        {
            t += Time.unscaledDeltaTime * tSpan;
            var amountFactor = ACurveManager.ins.zozzz.Evaluate(t);
            shakePosFactor = _shakePosFactor * amountFactor;
            shakeAngFactor = _shakeAngFactor * amountFactor;
            UpdateShakeAndFov(Time.unscaledDeltaTime);
            yield return null;
        }

        shakePosFactor = initShakePosFactor;
        shakeAngFactor = initShakeAngFactor;
        randPosAngInterval = initRandPosAngInterval;
        shakeLerpDamp = initShakeLerpDamp;
        // The position snaps back to the rig origin after the final eased step.
        tr.localPosition = Vector3.zero;
        coru_doHitShake = null;
    }
}
