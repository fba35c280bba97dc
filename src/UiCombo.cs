/*
 * Shows the combo count as "N COMBO". Show stops any running display coroutine before starting a
 * new one, so only the latest call's coroutine runs, and that coroutine waits until the combo
 * slider's value reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UiCombo : MonoBehaviour
{
    public static UiCombo ins;

    [SerializeField]
    AnimationCurve curve_showComboSlide;

    [SerializeField]
    AnimationCurve curve_comboSlideHide;

    [SerializeField]
    Slider slider_combo;

    [SerializeField]
    Text txt_combo;

    Coroutine co;

    void Awake()
    {
        ins = this;
    }

	public void Show(int combo, float dmg)
    {
        if (co != null)
        {
            StopCoroutine(co);
        }
        co = StartCoroutine(IEnum_show(combo, dmg));
    }

    IEnumerator IEnum_show(int combo, float dmg)
    {
        txt_combo.text = combo + " COMBO";

        while(slider_combo.value > 0)
        {
            yield return null;
        }
    }
}
