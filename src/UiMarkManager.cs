/*
 * Spawns screen markers under one root, each kind from its own prefab and bound to this camera,
 * and forwards game mode changes to every registered mark. Marks register themselves in Start and
 * remove themselves when destroyed, so the list holds marks that have been active at least once
 * and still exist.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UiMarkManager : MonoBehaviour
{
    public static UiMarkManager ins;

    [SerializeField]
    Camera cam;
    [SerializeField]
    RectTransform root_uiMarks;

    [SerializeField]
    UiMark p_uiMarkCharacter;
    [SerializeField]
    UiMark p_uiMarkConstruct;
    [SerializeField]
    UiMark p_uiMarkSturcture;
    [SerializeField]
    UiMark p_uiMarkPp;
    [SerializeField]
    UiMark p_uiMarkObstacle;

    [HideInInspector]
    public List<UiMark> inss_uiMark = new List<UiMark>();

    void Awake()
    {
        ins = this;

        // A clone of this inactive prefab starts inactive; the Show called by Init activates it,
        // and only then does its Start register it.
        p_uiMarkConstruct.gameObject.SetActive(false);
    }

    public void OnGameModeChanged(GM.Mode _mode)
    {
        for(int i = 0; i < inss_uiMark.Count; i++)
        {
            inss_uiMark[i].OnModeChange(_mode);
        }
    }

    public UiMark AddUiMarkCharacter(Transform _targetTr)
    {
        var ui = Instantiate(p_uiMarkCharacter);
        // Setting the parent keeps the world transform and can change the local scale, so the
        // scale is reset to one.
        ui.rt.SetParent(root_uiMarks);
        ui.rt.localScale = Vector3.one;
        ui.Init(cam, _targetTr);

        return ui;
    }

    public UiMark AddUiMarkConstruct(Transform _targetTr)
    {
        var ui = Instantiate(p_uiMarkConstruct);
        ui.rt.SetParent(root_uiMarks);
        ui.rt.localScale = Vector3.one;
        ui.Init(cam, _targetTr);

        return ui;
    }

    public UiMark AddUiMarkSturcture(Transform _targetTr)
    {
        var ui = Instantiate(p_uiMarkSturcture);
        ui.rt.SetParent(root_uiMarks);
        ui.rt.localScale = Vector3.one;
        ui.Init(cam, _targetTr);

        return ui;
    }

    public UiMark AddUiMarkPp(Transform _targetTr)
    {
        var ui = Instantiate(p_uiMarkPp);
        ui.rt.SetParent(root_uiMarks);
        ui.rt.localScale = Vector3.one;
        ui.Init(cam, _targetTr);

        return ui;
    }

    public UiMark AddUiMarkObstacle(Transform _targetTr)
    {
        var ui = Instantiate(p_uiMarkObstacle);
        ui.rt.SetParent(root_uiMarks);
        ui.rt.localScale = Vector3.one;
        ui.Init(cam, _targetTr);

        return ui;
    }
}
