/*
 * Notified with a burst start position once its production stack runs out.
 */
using UnityEngine;

public interface IHasProdStack
{
	void OnProdStackAllSpent (Vector2 _burstStartPos);
}
