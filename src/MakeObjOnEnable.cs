/*
 * On each enable, takes p from the pool at tr's x and z, at the fixed height posY, with no
 * rotation.
 */
using UnityEngine;

public class MakeObjOnEnable : MonoBehaviour
{
    [SerializeField] Transform tr;
    [SerializeField] Transform p;
    [SerializeField] float posY;
    private void OnEnable()
    {
        PoolManager.ins.GetObjectFromPool(p, new Vector3(tr.position.x, posY, tr.position.z), Quaternion.identity);
    }
}
