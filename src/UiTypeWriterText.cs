using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types a text one character at a time, then runs the onEnd given to StartIt once the text is
/// typed and read, unless Stop or another StartIt comes first.
/// </summary>
public class UiTypeWriterText : MonoBehaviour
{
    [SerializeField]
    Text txt;
    /// <summary>
    /// Reading time of a text: readT plus readTPerChar for each character.
    /// </summary>
    [SerializeField]
    float readT = 1f;
    [SerializeField]
    float readTPerChar = 0.06f;

    [HideInInspector]
    public bool isIng;
    /// <summary>
    /// Seconds the current text takes to read, counted from its first character.
    /// </summary>
    [HideInInspector]
    public float timeToRead;

    string str;
    float readStartT;
    Action onEnd;
    Coroutine co;

    /// <summary>
    /// True once the reader has had timeToRead since the first character, even while typing goes
    /// on.
    /// </summary>
    public bool isOnTimeToRead
    {
        get { return Time.time >= readStartT + timeToRead; }
    }

    /// <summary>
    /// Returns the seconds until the text is both typed and read, when onEnd runs.
    /// </summary>
    public float StartIt(string _str, float startDelay, float charDelay, Action _onEnd)
    {
        if (txt == null)
        {
            txt = GetComponent<Text>();
        }
        str = _str;
        onEnd = _onEnd;
        timeToRead = readT + readTPerChar * str.Length;
        readStartT = Time.time + startDelay;

        if (co != null)
        {
            StopCoroutine(co);
        }
        txt.text = string.Empty;
        isIng = true;
        var leftT = startDelay + Mathf.Max(charDelay * str.Length, timeToRead);
        co = StartCoroutine(IEnum_type(startDelay, charDelay, leftT));
        return leftT;
    }

    /// <summary>
    /// Shows the whole text now.
    /// </summary>
    public void Stop()
    {
        if (co != null)
        {
            StopCoroutine(co);
            co = null;
        }
        if (isIng)
        {
            txt.text = str;
            isIng = false;
        }
    }

    IEnumerator IEnum_type(float startDelay, float charDelay, float leftT)
    {
        var endT = Time.time + leftT;
        if (startDelay > 0f)
        {
            yield return new WaitForSeconds(startDelay);
        }
        // Counted on game time, so a delay shorter than a frame types several characters a frame.
        float t = 0f;
        while (true)
        {
            int cnt = charDelay > 0f ? Mathf.Min(str.Length, (int)(t / charDelay) + 1) : str.Length;
            txt.text = str.Substring(0, cnt);
            if (cnt >= str.Length)
            {
                break;
            }
            yield return null;
            t += Time.deltaTime;
        }
        isIng = false;
        yield return new WaitForSeconds(endT - Time.time);
        co = null;
        if (onEnd != null)
        {
            onEnd();
        }
    }
}
