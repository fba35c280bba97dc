/*
 * Damage categories; each takes its declaration-order value starting from zero.
 */
using UnityEngine;

public enum DmgType
{
	Default,
	Explosion,
	SaftyZone, DeadZone,
	Critical,
	Debuff,
	Melee,
	InstantDestroy
}
