using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counter text that punches its scale each time its value is set.
/// </summary>
public class UiPunchText : MonoBehaviour
{
    [SerializeField]
    Text txt;

    public void UpdateUi(string str)
    {
        if (txt == null)
        {
            txt = GetComponent<Text>();
        }
        txt.text = str;

        // The previous punch is cut short, so the scale is reset before the next one starts.
        LeanTween.cancel(gameObject);
        transform.localScale = Vector3.one;
        LeanTween.scale(gameObject, Vector3.one * 1.2f, 0.3f).setEasePunch();
    }
}
