/*
 * Lets an object take a hit described by damage info.
 */
using UnityEngine;

public interface IDestoyable
{
	void OnHit (DmgInfo d);
}
