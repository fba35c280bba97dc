/*
 * A floating joypad that tracks the pointer from the moment it goes down on the pad and feeds move
 * until release.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UiVirtualControllerJoypad : UiVirtualController, IPointerDownHandler
{
    Vector2 lPos;
    Vector2 rtLPos;
    RectTransform rt;
    RectTransform rootRt;
    /// <summary>
    /// radius caps both the pad's travel and the curve input; deadZoneRadius is the drag distance
    /// needed before move leaves zero.
    /// </summary>
    [SerializeField] float radius = 250f;
    [SerializeField] float deadZoneRadius = 150f;
    [SerializeField] AnimationCurve curve;
    bool isMovingMode;
    float downTime;
    float uptime;

    protected override void Awake()
    {
        base.Awake();
        rt = GetComponent<RectTransform>();
        rootRt = rt.parent.GetComponent<RectTransform>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Each press starts its own IEnum_down coroutine, started by name.
        StartCoroutine("IEnum_down", eventData);
    }

    /// <summary>
    /// While the pointer is held the pad follows it within radius; past the dead zone it moves the
    /// character along the curve until released.
    /// </summary>
    IEnumerator IEnum_down(PointerEventData eventData)
    {
        downTime = Time.time;
        isMovePressed = true;
        rtLPos = rt.localPosition;
        Vector2 pos = eventData.position;
        // Lasts while mouse button 0 is down, taking the first touch's position whenever a touch
        // exists.
        while (Input.GetMouseButton(0))
        {
            Touch[] t = Input.touches;
            if (t.Length > 0) pos = t[0].position;
            lPos = rootRt.InverseTransformPoint(pos);
            Vector2 d = lPos - rtLPos;
            // Once the drag passes the dead zone, moving mode stays on until release even if the
            // finger returns inside it.
            if (d.magnitude > deadZoneRadius) isMovingMode = true;
            // Direction is the unit drag vector and length is the curve at distance over radius
            // clamped to 0..1; with radius 250 a 125-unit drag reads curve(0.5).
            move = isMovingMode ? d.normalized * curve.Evaluate(Mathf.Clamp01(d.magnitude / radius)) : Vector2.zero;
            rt.localPosition = rtLPos + Vector2.ClampMagnitude(d, radius);
            yield return null;
        }
        // Release clears the flags and move and puts the pad back where the press began.
        uptime = Time.time;
        isMovePressed = false;
        isMovingMode = false;
        move = Vector2.zero;
        rt.localPosition = rtLPos;
    }
}
