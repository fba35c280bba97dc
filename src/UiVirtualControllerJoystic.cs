/*
 * A two-finger touch controller: the first touch off the UI places the stick base under the finger
 * and drives move from the knob's offset, and a further touch drives look with its per-frame
 * delta. Finger ids bind each role to its touch until that touch ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UiVirtualControllerJoystic : UiVirtualController
{
    [SerializeField] RectTransform rt_imgBg;
    [SerializeField] RectTransform rt_imgJoystic;

    /// <summary>
    /// Finger ids owning each role; they mean something only while the matching pressed flag is
    /// set.
    /// </summary>
    int moveTouchId;
    int lookTouchId;
    float widthHalf;
    /// <summary>
    /// Resting anchored position that both base and knob return to on release.
    /// </summary>
    Vector2 initPos;

    EventSystem es;

    private void Start()
    {
        es = EventSystem.current;
        initPos = rt_imgBg.anchoredPosition;

        widthHalf = Screen.width * 0.5f;
    }

    protected override void UpdateInput()
    {
        Touch[] t = Input.touches;

        for (int i = 0, ilen = t.Length; i < ilen; i++)
        {
            // Touches over UI elements are skipped, so pressing a button does not also steer.
            if (es.IsPointerOverGameObject(t[i].fingerId)) // UI Element?
            {
                // GUI Action
            }
            else
            {
                // Joystick
                if (t[i].phase == TouchPhase.Began && (!isMovePressed || t[i].fingerId == moveTouchId))
                {
                    // A new touch takes the stick when none is held; the base jumps under the
                    // finger and move restarts from zero.
                    isMovePressed = true;
                    moveTouchId = t[i].fingerId;
                    move = Vector2.zero;
                    rt_imgBg.position = t[i].position;
                }
                // A further finger pans while the stick is held.
                else if (t[i].phase == TouchPhase.Began)
                {
                    // Any other new touch becomes the look finger, replacing a previous one.
                    isLookPressed = true;
                    lookTouchId = t[i].fingerId;
                    look = Vector2.zero;
                }
                if (t[i].fingerId == moveTouchId && isMovePressed)
                {
                    switch (t[i].phase)
                    {
                        case TouchPhase.Moved:
                        case TouchPhase.Stationary:
                            // Uses the knob position from before it moves to the finger this
                            // frame: an offset of 20 units gives 0.6, and 34 or more is clamped to
                            // length 1.
                            move = (rt_imgJoystic.position - rt_imgBg.position) * 0.03f;
                            move = Vector2.ClampMagnitude(move, 1);
                            rt_imgJoystic.position = t[i].position;
                            break;
                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:
                            isMovePressed = false;
                            move = Vector2.zero;
                            // Base and knob both return to the base's stored resting position.
                            rt_imgBg.anchoredPosition = initPos;
                            rt_imgJoystic.anchoredPosition = initPos;
                            break;
                    }
                }
                // Pan
                else if (t[i].fingerId == lookTouchId && isLookPressed)
                {
                    switch (t[i].phase)
                    {
                        case TouchPhase.Moved:
                        case TouchPhase.Stationary:
                            // look is the raw per-frame pixel delta, with no smoothing.
                            look = t[i].deltaPosition;
                            break;
                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:
                            isLookPressed = false;
                            look = Vector2.zero;
                            break;
                    }
                }
            }
        }
    }
}
