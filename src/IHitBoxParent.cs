/*
 * Receives hits and trigger contacts reported by a child hit box.
 */
using UnityEngine;

public interface IHitBoxParent
{
	void OnHitHitBox (HitBox hitBox, DmgInfo d);
	void OnHitBoxTrigger (HitBox hitBox, Collider col);
}
