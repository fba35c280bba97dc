/*
 * Callbacks for melee and ranged attacks aimed at a given target.
 */
using UnityEngine;

public interface IHasAI
{
	void OnMeleeAttack (Transform target);
	void OnRangeAttack (Transform target, Vector3 targetPosOffset);
}
