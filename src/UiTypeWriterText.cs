using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Types a text one character at a time. A tap on it runs the onClick given to StartIt.
/// </summary>
public class UiTypeWriterText : MonoBehaviour, IPointerClickHandler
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
    Action onClick;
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
    /// Returns the seconds until the text is both typed and read.
    /// </summary>
    public float StartIt(string _str, float startDelay, float charDelay, Action _onClick)
    {
        if (txt == null)
        {
            txt = GetComponent<Text>();
        }
        str = _str;
        onClick = _onClick;
        timeToRead = readT + readTPerChar * str.Length;
        readStartT = Time.time + startDelay;

        if (co != null)
        {
            StopCoroutine(co);
        }
        txt.text = string.Empty;
        isIng = true;
        co = StartCoroutine(IEnum_type(startDelay, charDelay));

        return startDelay + Mathf.Max(charDelay * str.Length, timeToRead);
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

    IEnumerator IEnum_type(float startDelay, float charDelay)
    {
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
        co = null;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick();
        }
    }
}
