/*
 * Plays a particle effect with an optional random sound. Pooled copies play on enable and return
 * to the pool after duration seconds; copies with generatedFromPool cleared play only when Play is
 * called.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class FX : MonoBehaviour
{
    public Transform tr;
    [SerializeField]
    private ParticleSystem ptc;
    [SerializeField]
    private AudioClip[] acs;
    private int acsLength;
    public bool generatedFromPool = true;
    [ShowIf("generatedFromPool", true)]
    [SerializeField]
    private float duration = 1;
    
    private void Awake()
    {
        acsLength = acs.Length;
    }

    private void OnEnable()
    {
        // Owners that keep an FX attached clear this flag, which skips the automatic play and pool
        // return.
        if (!generatedFromPool) { return; }
        Play(1);
        LeanTween.delayedCall(gameObject, duration, () =>
        {
            PoolManager.ins.ReturnObjToPool(tr);
        });
    }

    public void Play(float _intensity = 1)
    {
        ptc.Play();
        if (acsLength > 0)
        {
            AudioManager.ins.Play(acs[Random.Range(0, acsLength)]);
        }
    }
}
