/*
 * Sets the HP slider. SetSimple only changes the value. Set also fades a hit overlay from alpha 1
 * to 0 over 0.3 unscaled seconds, cancelling any running fade so rapid hits restart it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiHpBar : MonoBehaviour
{
	public static UiHpBar ins;

	[SerializeField]
	Slider sld;
	[SerializeField]
	CanvasRenderer cr_hitFx;

	LTDescr ltDescr;

	void Awake()
	{
		ins = this;
		cr_hitFx.gameObject.SetActive(false);
	}

	public void SetSimple(float fillRatio)
	{
		sld.value = fillRatio;
	}

	public void Set(float fillRatio)
	{
		sld.value = fillRatio;
		cr_hitFx.gameObject.SetActive(true);
		if (ltDescr != null)
		{
			LeanTween.cancel(ltDescr.uniqueId);
		}
		ltDescr = LeanTween.value(gameObject, (t) => cr_hitFx.SetAlpha(t),
		1, 0, 0.3f).setEaseOutSine().setIgnoreTimeScale(true)
		.setOnComplete(() =>
		{
			ltDescr = null;
			cr_hitFx.gameObject.SetActive(false);
		});
	}
}
