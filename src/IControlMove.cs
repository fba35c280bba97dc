/*
 * Receives a movement update from x, y and a time step.
 */
using UnityEngine;

public interface IControlMove
{
	void UpdateByGM (float x, float y, float delT);
}
