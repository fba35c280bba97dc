/*
 * Holds four inspector-set animation curves behind a static instance that keeps the first one to
 * wake.
 */
using UnityEngine;

public class ACurveManager : MonoBehaviour
{
    public static ACurveManager ins;
    public AnimationCurve zozzz;
    public AnimationCurve zzhoo;
    public AnimationCurve zoohz;
    public AnimationCurve zhhho;
    void Awake ()
    {
        if (ins) return;
        ins = this;
    }
}
