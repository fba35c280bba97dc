/*
 * A trigger area that gives its buff to each collider entering on an enemy layer, using the level
 * and mask taken from the damage info. Unless infinite, it lasts 5 seconds, stops its particles,
 * and returns to the pool 2 seconds later.
 */
using UnityEngine;
using System.Collections;

public class BuffZone : MonoBehaviour {

	[SerializeField] private Buff.S buffS;
	[SerializeField] private bool isInfinite;
	private int lMask;
	private Transform tr;
	public ParticleSystem ptc_zone;
	public Collider col;

	void Awake () {

		tr = transform;
	}

	public void Init (DmgInfo _d) {

		buffS.l = _d.lv;
		lMask = Layer.GetEnemy(_d.from.tag);
		if (!isInfinite) {

			// Stopping first lets a reused zone start its timer afresh.
			StopCoroutine("IEnum_init");
			StartCoroutine("IEnum_init");
		}
	}
	private IEnumerator IEnum_init () {

		float duration = 5;
		yield return new WaitForSeconds(duration);
		if (ptc_zone) {
			
			ptc_zone.Stop();
		}
		else {

			print(gameObject.name + "ptc_zone null");
		}
		yield return new WaitForSeconds(2);
		PoolManager.ins.ReturnObjToPool(tr);
	}
	void OnTriggerEnter(Collider col) {

		if (((1 << col.gameObject.layer) & lMask) == 0) return;
		var buff = Buff.MakeBuff(buffS);
		buff.ApplyTo(col.GetComponent<Actor>());
	}
}
