using UnityEngine;

/// <summary>
/// Base of the popups: showing one activates its object.
/// </summary>
public class UiPopup : MonoBehaviour
{
    public virtual void Show()
    {
        gameObject.SetActive(true);
    }
}
