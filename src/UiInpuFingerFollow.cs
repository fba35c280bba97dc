/*
 * Turns a mouse drag on desktop, or the first touch on mobile, into a smoothed drag vector in
 * input that other scripts read through the static ins. Each frame's delta goes into a queue with
 * a running sum, and input is the average of the most recent samples.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class UiInpuFingerFollow : MonoBehaviour
{
    public static UiInpuFingerFollow ins;
    public Vector2 input;
    /// <summary>
    /// inputs holds the recent deltas and inputsSum their total, so averaging needs no loop; both
    /// are cleared together on release.
    /// </summary>
    Queue<Vector2> inputs = new Queue<Vector2>();
    Vector2 inputsSum;
    [SerializeField] UnityEngine.UI.CanvasScaler cScaler;
    float xFactor;
    float yFactor;
    /// <summary>
    /// Only Android and iPhone read touches; every other platform, the editor included, reads the
    /// mouse.
    /// </summary>
    bool isMouseMode;

    void Awake()
    {
        ins = this;
        xFactor = cScaler.referenceResolution.x / Screen.width;
        yFactor = cScaler.referenceResolution.y / Screen.height;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                isMouseMode = false;
                break;
            default:
                isMouseMode = true;
                break;
        }
    }

    void Update()
    {            
        if(isMouseMode)
        {            
            if (Input.GetMouseButtonDown(0))
            {
                // A new press zeroes the output but leaves the queue and sum, relying on the
                // release branch to have cleared them.
                input = Vector2.zero;
            }
            else if (Input.GetMouseButton(0))
            {
                var delta = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
                inputs.Enqueue(delta);
                inputsSum += delta;
                // Window of 5 samples: while filling, the sum is divided by the count; once a
                // sixth arrives the oldest is removed and the sum of 5 is multiplied by 0.2. E.g.
                // deltas (1,0) then (3,0) give (2,0).
                if (inputs.Count <= 5)
                {
                    input = (inputsSum) / inputs.Count;
                }
                else
                {
                    inputsSum -= inputs.Dequeue();
                    input = inputsSum * 0.2f;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                input = Vector2.zero;
                inputsSum = Vector2.zero;
                inputs.Clear();
            }
        }
        else
        {
            var touches = Input.touches;
            if(touches.Length > 0)
            {
                var t = touches[0];
                switch (t.phase)
                {
                    case TouchPhase.Began:
                        {
                            input = Vector2.zero;
                        }
                        break;
                    case TouchPhase.Moved:
                    case TouchPhase.Stationary:
                        {
                            // Touch deltas are in pixels and are scaled by frame time here, unlike
                            // the mouse axes.
                            var delta = t.deltaPosition * Time.deltaTime;
                            inputs.Enqueue(delta);
                            inputsSum += delta;
                            // Same averaging over a 10-sample window, so 0.1 is the divide-by-10
                            // factor.
                            if (inputs.Count <= 10)
                            {
                                input = (inputsSum) / inputs.Count;
                            }
                            else
                            {
                                inputsSum -= inputs.Dequeue();
                                input = inputsSum * 0.1f;
                            }
                        }
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        {
                            input = Vector2.zero;
                            inputsSum = Vector2.zero;
                            inputs.Clear();
                        }
                        break;
                }
            }
        }
    }
}
