/*
 * Brought back by a spawner, given the record of that spawn.
 */
using UnityEngine;

public interface IRespawnable
{
	void Respawn (Spawner spawner, Spawner.Spawned spanwed);
}
