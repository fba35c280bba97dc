/*
 * Each frame draws a two-point line from the fire root along its forward direction, ending at the
 * first raycast hit within 100 units, or at 100 units when nothing is hit.
 */
using UnityEngine;

public class ShooterLaser : MonoBehaviour
{
    [SerializeField]
    Transform fireRoot;
    [SerializeField]
    LineRenderer lr;
    RaycastHit hit;
    Vector3 endPos;
    void Update ()
	{
        var initPos = fireRoot.position;
        var ray = new Ray(fireRoot.position, fireRoot.forward);
        // 전방에 맞았는지 확인해봄.
        if (Physics.Raycast(ray, out hit, 100f, 1))
        {
            endPos = hit.point;
        }
        else
        {
            endPos = fireRoot.position + fireRoot.forward * 100f;
        }

        lr.SetPosition(0, initPos);
        lr.SetPosition(1, endPos);
	}
}
