/*
 * Matches Unity's visibility callbacks, called when render visibility changes.
 */
using UnityEngine;

public interface IRenderCheck
{
	void OnBecameVisible ();
	void OnBecameInvisible ();
}
