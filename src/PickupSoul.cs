/*
 * Soul pickup whose particle size grows with amount. An uncollected soul returns to the pool after
 * ten seconds, and magnets can pull it. Once collected it flies to a point that moves with the
 * scroll, then credits GM and returns to the pool.
 */
using UnityEngine;

public class PickupSoul : Pickup
{
	[SerializeField] private Vector3 endPos;
	[SerializeField] private ParticleSystem[] ptcs;
	public Rigidbody rg;
	public Collider col;

	float t;
	
	public override void Init (float _amount)
	{
		base.Init (_amount);
		
		// Half the amount, kept within 0.5 to 2: amount 3 gives 1.5, amount 6 gives 2.
		float ptcSize = Mathf.Clamp (amount*0.5f, 0.5f, 2f);
		for (int i = 0; i < ptcs.Length; i++)
			ptcs[i].transform.localScale = Vector3.one*ptcSize;
			
		col.isTrigger = true;
		
		// Reset so a reused instance gets its full lifetime.
		t = 0f;
	}
	
	protected override void FixedUpdate ()
	{
		t += dt;
		// After 10 seconds a soul not yet collected is pooled; a collected one flies on to its bar.
		if (isOn && t > 10f)
		{
			PoolManager.ins.ReturnObjToPool (tr);
		}
		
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
			Vector3 to = endPos + new Vector3(0f, 0f, scrollM.distZ);
			Vector3 toCharPos = to - tr.position;
			Vector3 vel = toCharPos.normalized;
			float magnitude = toCharPos.magnitude;
			// Ten times the distance, capped at 30; 1.5 units away moves 15 per second.
			float speed = Mathf.Min (30f, magnitude*10f);
			// Adding the scroll velocity keeps pace with the moving target.
			tr.position += (vel*speed + new Vector3(0f, 0f, scrollM.velZ))*dt;
			
			// Counted as collected once within 2 units.
			if (magnitude < 2f)
			{
				GM.ins.OnGetSoul (amount);
				PoolManager.ins.ReturnObjToPool (tr);
			}
		}
	}

	void OnCollisionEnter (Collision collision)
	{
		// Layer 0 is Unity's Default layer; touching it restores trigger mode and makes the
		// rigidbody kinematic, when one is assigned.
		if (collision.gameObject.layer == 0)
		{
			col.isTrigger = true;
			if (rg)
				rg.isKinematic = true;
		}
	}
}
