/*
 * Returns a spawned object to the pool, or runs a custom action set in the inspector instead, when
 * a collider on layer 31 leaves its trigger. Objects that are themselves on layer 28 are never
 * returned this way.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class SpawnedObjTriggerCheck : SerializedMonoBehaviour
{
    [SerializeField]
    System.Action actOnReturnToPool;

    Transform tr;
    int lMask = 1 << 31;

    private void Awake()
    {
        tr = transform;
    }

    private void OnTriggerExit(Collider col)
    {
        if ((1 << col.gameObject.layer & lMask) == 0) return;

        if (gameObject.layer == 28)
            return;

        if (actOnReturnToPool != null)
        {
            actOnReturnToPool();
        }
        else
        {
            PoolManager.ins.ReturnObjToPool(tr);
        }
    }


}
