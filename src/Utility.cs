using System;
using System.Collections;
using UnityEngine;

public class Utility : MonoBehaviour
{
    public static Utility ins;

    void Awake()
    {
        ins = this;
    }

    /// <summary>
    /// Runs on this object, so the call still happens when the caller is disabled in between.
    /// </summary>
    public void DelayCall(float delay, Action act)
    {
        StartCoroutine(IEnum_delayCall(delay, act));
    }

    IEnumerator IEnum_delayCall(float delay, Action act)
    {
        yield return new WaitForSeconds(delay);
        if (act != null) act();
    }
}
