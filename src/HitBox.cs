/*
 * A hit region that passes damage to its parent and, if enabled, reports trigger contacts from
 * enemy or structure layers.
 */
using UnityEngine;

public class HitBox : MonoBehaviour {

	[SerializeField] private bool useTriggerEnter;
	private int lMask_attackable;
	private IHitBoxParent parent;
	public Transform tr;
	[HideInInspector] public float hp;

	public void Init (IHitBoxParent _parent, float _hp, string _tag) {

		parent = _parent;
		hp = _hp;
		lMask_attackable = Layer.GetEnmeyAndStructure(_tag);
	}

	public void OnHit (DmgInfo d) {

		parent.OnHitHitBox(this, d);
	}

	void OnTriggerEnter (Collider col) {

		if (!useTriggerEnter) return;
		// The layer becomes a single bit tested against the mask; for example, layer 9 gives 512.
		if (((1 << col.gameObject.layer) & lMask_attackable) == 0) return;
		parent.OnHitBoxTrigger(this, col);
	}
}
