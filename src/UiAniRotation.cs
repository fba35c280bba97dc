/*
 * Each frame turns the RectTransform by angVel degrees per second about its local axes.
 */
using UnityEngine;

public class UiAniRotation : MonoBehaviour
{
	public Vector3 angVel;

	public RectTransform rt;

	void Awake ()
	{
		if (rt == null)
		{
			rt = GetComponent<RectTransform>();
		}
	}

	void Update ()
	{
		rt.rotation = rt.rotation * Quaternion.Euler(angVel * Time.deltaTime);
	}
}
