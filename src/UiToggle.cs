/*
 * Plays the Highlighted or Normal animator state on click. A grouped toggle ignores clicks while
 * on, and the group is told of each change.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UiToggle : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] bool isOn = false;
    [SerializeField] Animator anim = null;
    [SerializeField] UiToggleGroup group;

    public RectTransform rt;

    public void Toggle(bool _isOn)
    {
        isOn = _isOn;

        if (isOn)
            anim.Play("Highlighted", 0, 0);
        else
            anim.Play("Normal", 0, 0);

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A grouped toggle therefore can't be switched off by clicking it.
        if (group && isOn)
            return;

        isOn = !isOn;
        Toggle(isOn);

        if (group)
            group.OnToggle(this);
    }
}
