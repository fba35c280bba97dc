/*
 * Tutorial panel that runs a show callback before activating itself and a stored hide callback
 * after deactivating.
 */
using System;
using UnityEngine;

public class UiTutorial : MonoBehaviour
{
    private Action act_onHide;


    //================================================================================
    // Function
    //================================================================================

    public void Show(Action _act_onShow, Action _act_onHide)
    {
        _act_onShow?.Invoke();

        act_onHide = _act_onHide;
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
        // Invokes the callback from the most recent Show.
        act_onHide?.Invoke();
    }
}
