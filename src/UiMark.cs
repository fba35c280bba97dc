/*
 * Base class for screen markers that follow a world object. Init binds the camera and target,
 * takes the offset from the target's Actor and shows the mark, and each LateUpdate projects the
 * target to screen space. Marks join UiMarkManager's list in Start and leave it in OnDestroy, so
 * mode changes reach them through OnModeChange.
 */
using UnityEngine;

public class UiMark : MonoBehaviour
{
    public RectTransform rt;

    protected GM.Mode mode;
    protected Camera cam;
    protected Transform targetTr;
    protected Actor actor;
    protected Vector3 offset;

    public virtual void Init(Camera _cam, Transform _targetTr)
    {
        cam = _cam;
        targetTr = _targetTr;
        // The target must carry an Actor component.
        actor = _targetTr.GetComponent<Actor>();
        offset = actor.uiMarkOffset;
        Show();
    }

    void Start()
    {
        if (UiMarkManager.ins)
            UiMarkManager.ins.inss_uiMark.Add(this);
    }

    public void OnDestroy()
    {
        if (UiMarkManager.ins)
            UiMarkManager.ins.inss_uiMark.Remove(this);
    }

    protected virtual void LateUpdate()
    {
        // LateUpdate runs after the frame's movement, so the mark follows the target's final
        // position.
        rt.position = RectTransformUtility.WorldToScreenPoint(cam, targetTr.position + offset);
    }

    public virtual void SetOffset(Vector3 _offset)
    {
        offset = _offset;
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void UpdateUi()
    {
            
    }

    public virtual void OnModeChange(GM.Mode _mode)
    {
        mode = _mode;

        UpdateUi();
    }
}
