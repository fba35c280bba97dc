/*
 * Shows a fill gauge over a creature's screen position; OnFillMax swaps it for an accent image
 * with a punch scale, and OnFillReset swaps back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiMarkWarning : MonoBehaviour
{
    public Transform tr;

    [SerializeField]
    Image img_fill;
    [SerializeField]
    Image img_accent;

    Creature creature;

    public void Init(Creature _creature)
    {
        OnFillReset();

        gameObject.SetActive(true);
        creature = _creature;
    }

    public void OnFillMax()
    {
        img_fill.gameObject.SetActive(false);
        img_accent.gameObject.SetActive(true);

        LeanTween.scale(img_accent.gameObject, Vector3.one * 2f, 0.5f).setEasePunch();
    }

    public void OnFillReset()
    {
        img_fill.gameObject.SetActive(true);
        img_accent.gameObject.SetActive(false);
    }

    public void UpdateUI(float _fillFactor)
    {
        img_fill.fillAmount = _fillFactor;
    }

    void FixedUpdate()
    {
        // Runs in FixedUpdate with Camera.main, so Init must set the creature before the first
        // physics step.
        tr.position = UnityEngine.RectTransformUtility.WorldToScreenPoint(UnityEngine.Camera.main, creature.tr.position + creature.uiMarkOffset);
    }
}
