using System.Collections;
using UnityEngine;

/// <summary>
/// Hit feedback of an actor, on the actor's own object: particles and sound on each hit, debris
/// thrown off on hard hits and on destruction, and a shake for bodies the physics does not move.
/// </summary>
public class HitEffect : MonoBehaviour
{
    [SerializeField]
    ParticleSystem ptc_hit;
    [SerializeField]
    AudioClip ac_hit;

    [SerializeField]
    Transform debrisSpawnRoot;
    [SerializeField]
    AudioClip ac_debris;
    [SerializeField]
    Debris[] debriss;
    [SerializeField]
    AudioClip ac_destroy;
    [SerializeField]
    Debris[] debrissOnDestroy;

    [SerializeField]
    float shakeT = 0.3f;
    [SerializeField]
    float shakeAmount = 0.15f;

    Coroutine coShake;

    /// <summary>
    /// Pieces are clones of p, thrown off by an impulse and destroyed after lifeT.
    /// </summary>
    [System.Serializable]
    public class Debris
    {
        public Rigidbody p;
        public int cnt = 1;
        public float force = 4f;
        public float lifeT = 2f;
    }

    public void OnHitEffect()
    {
        if (ptc_hit)
        {
            ptc_hit.Play();
        }
        if (ac_hit)
        {
            AudioManager.ins.Play(ac_hit);
        }
    }

    public void ExplodeDebris()
    {
        Transform root = debrisSpawnRoot ? debrisSpawnRoot : transform;
        ExplodeDebris(root.position, root.rotation, ac_debris, debriss);
    }

    public void ExplodeDebrisOnDestroy()
    {
        Transform root = debrisSpawnRoot ? debrisSpawnRoot : transform;
        ExplodeDebris(root.position, root.rotation, ac_destroy, debrissOnDestroy);
    }

    /// <summary>
    /// The pieces are not parented, so they outlive an owner that is pooled or destroyed.
    /// </summary>
    public void ExplodeDebris(Vector3 pos, Quaternion rot, AudioClip ac, Debris[] _debriss)
    {
        if (ac)
        {
            AudioManager.ins.Play(ac);
        }
        if (_debriss == null)
        {
            return;
        }
        for (int i = 0; i < _debriss.Length; i++)
        {
            Debris d = _debriss[i];
            if (d == null || !d.p)
            {
                continue;
            }
            for (int j = 0; j < d.cnt; j++)
            {
                Rigidbody rg = Instantiate(d.p, pos, rot);
                rg.gameObject.SetActive(true);
                // Up from the spawn pose, spread at random.
                Vector3 dir = (rot * Vector3.up + Random.insideUnitSphere).normalized;
                rg.AddForce(dir * d.force, ForceMode.Impulse);
                rg.AddTorque(Random.insideUnitSphere * d.force, ForceMode.Impulse);
                Destroy(rg.gameObject, d.lifeT);
            }
        }
    }

    /// <summary>
    /// Shakes this object around its spawn pose (root's pose plus lPos) and leaves it there.
    /// </summary>
    public void Shake(Transform root, Vector3 lPos)
    {
        if (coShake != null)
        {
            StopCoroutine(coShake);
        }
        coShake = StartCoroutine(IEnum_shake(root.position + root.rotation * lPos));
    }

    IEnumerator IEnum_shake(Vector3 pos)
    {
        float t = 0f;
        while (t < shakeT)
        {
            transform.position = pos + Random.insideUnitSphere * shakeAmount * (1f - t / shakeT);
            yield return null;
            t += Time.deltaTime;
        }
        transform.position = pos;
        coShake = null;
    }
}
