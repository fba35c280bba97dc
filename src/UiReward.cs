/*
 * Reward popup that stores a title, a value and a close callback, then plays a fanfare sound and
 * particle effect before opening as a popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiReward : UiPopup
{
    public static UiReward ins;


    [SerializeField]
    private Text txt_title;
    [SerializeField]
    private Text txt_desc;

    [SerializeField]
    private ParticleSystem ptc_fanfare;

    [SerializeField]
    private AudioClip ac_fanfare;

    private double prod;
    private Action actOnClose;


    //================================================================================
    // Function
    //================================================================================

    void Awake()
    {
        ins = this;
    }

    /// <summary>
    /// Sets the fanfare particle object active and ends with the parameterless Show, which opens
    /// the popup itself.
    /// </summary>
    public void Show(string _title,string _desc, double _prod, float exp, Action _actOnClose)
    {
        txt_title.text = _title;
        actOnClose = _actOnClose;
        prod = _prod;

        AudioManager.ins.Play(ac_fanfare);

        ptc_fanfare.gameObject.SetActive(true);

        Show();
    }
}
