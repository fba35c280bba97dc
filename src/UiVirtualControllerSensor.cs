/*
 * Tilt controller: horizontal move follows device acceleration, vertical move depends on whether
 * the screen is held.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UiVirtualControllerSensor : UiVirtualController
{
    float inputX;
    float inputY;

    protected override void UpdateInput()
    {
        // Gravity
        var dTime = Time.deltaTime;
        var g = Input.acceleration;
        // Tilt is amplified 35 times and clamped to -1..1, then eased toward at a rate of 7 per
        // second; a tilt of 0.02 gives a target of 0.7.
        inputX = Mathf.Lerp(inputX, Mathf.Clamp(g.x * 35, -1f, 1f), dTime * 7f);
        if (Input.GetMouseButton(0))
        {
            // Holding gives 2.5 and releasing -1.5, so move is never zero and isMovePressed is
            // always true here.
            inputY = 2.5f;
        }
        else
        {
            inputY = -1.5f;
        }
        move = new Vector2(inputX, inputY);
        isMovePressed = move.sqrMagnitude > 0;
    }
}
