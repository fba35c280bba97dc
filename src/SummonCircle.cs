/*
 * Shows a summoning circle that rises from below, sprays physics-driven soul pickups for a given
 * time and then flies off before returning itself to the pool. It follows the scroll at 10 units
 * ahead on z.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System.Collections;

public class SummonCircle : MonoBehaviour
{
    [SerializeField]
    Transform p;
    [SerializeField]
    Transform meshTr;
    [SerializeField]
    ParticleSystem ptc_magicMark;

    Transform tr;

    Coroutine co;

    private void Awake()
    {
        tr = transform;
    }

    /// <summary>
    /// A second call stops the running sequence and its tween before starting over, so the circle
    /// never runs two sequences at once.
    /// </summary>
    public void Show(float durtion)
    {
        if (co != null)
        {
            StopCoroutine(co);
            LeanTween.cancel(meshTr.gameObject);
        }
        co = StartCoroutine(IEnum_show(durtion));
    }

    void FixedUpdate()
    {
        // Pins x and y to 0 and keeps the circle 10 units ahead of the scroll distance on every
        // physics step.
        tr.position = new Vector3(0, 0, ScrollManager.ins.distZ + 10);
    }

    IEnumerator IEnum_show(float durtion)
    {
        meshTr.localPosition = new Vector3(0, -5, 0);
        gameObject.SetActive(true);

        ptc_magicMark.Play();
        yield return new WaitForSeconds(1);
        LeanTween.moveLocal(meshTr.gameObject, new Vector3(0, 5, 0), 1.5f).setEaseOutCubic();
        yield return new WaitForSeconds(1.5f);

        // Spawns one pickup every 0.12 seconds until the duration is used up. For example, a
        // duration of 1 gives 9 pickups, because after 8 steps 0.04 is left and the loop runs once
        // more.
        float t = durtion;
        float interval = 0.12f;
        while (t > 0)
        {
            t -= interval;
            var ins = PoolManager.ins.GetObjectFromPool(p, meshTr.position, tr.rotation);
            var soul = ins.GetComponent<PickupSoul>();
            soul.Init(1);
            // Each pickup is made solid and non-kinematic, with rotation frozen. A Rigidbody is
            // added if it has none. It is then launched at a random speed of -7 to 7 on x and z
            // and 0 to 5 up.
            soul.col.isTrigger = false;
            if (!soul.rg) soul.rg = ins.gameObject.AddComponent<Rigidbody>();
            soul.rg.isKinematic = false;
            soul.rg.constraints = RigidbodyConstraints.FreezeRotation;
            soul.rg.AddForce(new Vector3(Random.Range(-7f, 7f), Random.Range(0f, 5), Random.Range(-7f, 7f)), ForceMode.VelocityChange);
            yield return new WaitForSeconds(interval);
        }
        ptc_magicMark.Stop();
        // The exit tween ignores time scale. The circle goes back to the pool after 2 seconds,
        // just after the 1.5 second rise.
        LeanTween.moveLocal(meshTr.gameObject, new Vector3(0, 30, 0), 1.5f).setEaseInCubic().setIgnoreTimeScale(true);
        yield return new WaitForSeconds(2);
        PoolManager.ins.ReturnObjToPool(tr);
    }
}
