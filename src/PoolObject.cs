/*
 * Returns its object to the pool by name a set delay after every enable.
 */
using System.Collections;
using UnityEngine;

public class PoolObject : MonoBehaviour
{
    [SerializeField] float delayToPool;
    Collider col; //for sfx, only occur once;
    Transform tr;
    [SerializeField] float posYmove = -1; //if 0, it's doing ptc
    void Awake()
    {
        tr = transform;
        col = GetComponent<Collider>();
    }
    private void OnEnable()
    {
        // The coroutine is started by name string.
        StartCoroutine("IEnum_delayToPool");
    }
    IEnumerator IEnum_delayToPool()
    {
        // Re-enabled on each use because the previous cycle switched it off.
        if (col) col.enabled = true;
        // With posYmove at zero, or with no collider, it simply waits delayToPool; otherwise the
        // collider goes off at the delay and the return waits one more second.
        if (posYmove == 0) //if doing Particle
        {
            yield return new WaitForSeconds(delayToPool);
            PoolManager.ins.ReturnObjToPool(tr);
        }
        else if (col)
        {
            yield return new WaitForSeconds(delayToPool);
            col.enabled = false;
            yield return new WaitForSeconds(1f); //잔여 사운드 나갈 때까지 대기;
            PoolManager.ins.ReturnObjToPool(tr);
        }
        else
        {
            yield return new WaitForSeconds(delayToPool);
            PoolManager.ins.ReturnObjToPool(tr);
        }
    }
}
