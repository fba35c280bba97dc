/*
 * Drives a confirmation panel under rootRt, reached through the static ins that Awake sets while
 * hiding the panel. Show stores a scene, a resolution factor and two callbacks, then activates the
 * panel; Yes runs the quit callback and loads the scene, while No hides the panel and runs the
 * hide callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiQuit : MonoBehaviour
{
    public static UiQuit ins = null;

    [SerializeField] private RectTransform rootRt;

    private string scene = null;
    private float resolutionFactor;
    private Action actOnQuit = null;
    private Action actOnHide = null;

    [HideInInspector] public bool isOn = false;

    private void Awake()
    {
        ins = this;

        rootRt.gameObject.SetActive(false);
    }

    public void Show(string _scene, float _resolutionFactor, Action _actOnYes, Action _actOnHide)
    {
        isOn = true;
        scene = _scene;
        actOnQuit = _actOnYes;
        actOnHide = _actOnHide;
        resolutionFactor = _resolutionFactor;

        rootRt.gameObject.SetActive(true);
    }

    public void Hide()
    {
        isOn = false;

        actOnHide?.Invoke();

        rootRt.gameObject.SetActive(false);
    }

    public void OnClickYes()
    {
        actOnQuit?.Invoke();

        // With a null scene, Yes only runs the callback, and the panel stays shown.
        if (scene != null)
            Loading.LoadScene(scene, resolutionFactor);
    }

    public void OnClickNo()
    {
        Hide();
    }
}
