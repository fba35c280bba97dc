using UnityEngine;

public class PickupCoin : Pickup
{
	[SerializeField] private Vector3 endPos;
	
	public override void Init (float _amount)
	{
		base.Init (_amount);
	}
	
	protected override void FixedUpdate ()
	{
		if (isOn)
		{
			if (isContactWithMagnet)
			{
				Vector3 toCharPos = character.tr.position - tr.position;
				Vector3 vel = toCharPos.normalized;
				float magnitude = toCharPos.magnitude;
				float mulF = curve_forMagnet.Evaluate (magnitude * magnetRadiusR);
				tr.position += vel*magnetForce*mulF*dt;
			}
		}
		else
		{
			// The destination moves along z with scrollM.distZ.
			Vector3 to = endPos + new Vector3(0f, 0f, scrollM.distZ);
			Vector3 toCharPos = to - tr.position;
			Vector3 vel = toCharPos.normalized;
			float magnitude = toCharPos.magnitude;
			// Speed is ten times the remaining distance, capped at 30, on top of the scroll speed. At 2
			// units it moves 20 per second, and beyond 3 units it moves 30.
			float speed = Mathf.Min (30f, magnitude*10f);
			tr.position += (vel*speed + new Vector3(0f, 0f, scrollM.velZ))*dt;

			// The coin is credited and pooled once it is within 1 unit.
			if (magnitude < 1f)
			{
				GM.ins.OnGetCoin (amount);
				PoolManager.ins.ReturnObjToPool (tr);
			}
		}
		
		tr.rotation *= Quaternion.Euler (0f, 300f*dt, 0f);
	}
}
