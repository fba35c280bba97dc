/*
 * Shows an averaged frame rate in the Text on this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiFramePerSecond : MonoBehaviour
{
    private float accum = 0;
    private int frames = 0;
    private float timeleft;
    public float updateInterval = 0.5F;
    public string fps;

    Text lb_fps;

    void Start()
    {
        lb_fps = GetComponent<Text>();

        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // timeScale over unscaled frame time gives 60 for 1/60-second frames at timeScale 1; the
        // sum is averaged over the frames of each updateInterval, which is counted in scaled time.
        accum += Time.timeScale / Time.unscaledDeltaTime;
        ++frames;

        if (timeleft <= 0.0)
        {
            fps = string.Empty + (accum / frames).ToString("f2");
            lb_fps.text = fps;

            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
