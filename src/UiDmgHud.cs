/*
 * Fades a full-screen damage overlay. OnHit flashes hitColor. Show flashes any colour and blocks
 * OnHit until its fade ends. Both restart the same coroutine, which lowers alpha to zero and then
 * hides the renderer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiDmgHud : MonoBehaviour
{
	public static UiDmgHud ins;

	[SerializeField]
	CanvasRenderer cr;
	[SerializeField]
	Image img;
	[SerializeField]
	Color hitColor;

	bool isOnShowing;
	float transSpeedDamp = 3.5f;
	float alpahFaoctor = 0.5f;

	void Awake()
	{
		ins = this;
	}

	public void OnHit()
	{
		if (isOnShowing)
			return;
		img.color = hitColor;
		transSpeedDamp = 1.5f;
		alpahFaoctor = 1;
		StopCoroutine("IEnum_onHit");
		StartCoroutine("IEnum_onHit");
	}

	public void Show(Color _color)
	{
		isOnShowing = true;
		img.color = _color;
		transSpeedDamp = 1.5f;
		alpahFaoctor = 1;
		StopCoroutine("IEnum_onHit");
		StartCoroutine("IEnum_onHit");
	}

	protected virtual IEnumerator IEnum_onHit()
	{
		cr.gameObject.SetActive(true);
		float t0 = 1;
		while (t0 > 0)
		{
			// Unscaled time, so the fade runs during pauses; at speed 1.5 it lasts about 0.67 s.
			t0 -= Time.unscaledDeltaTime * transSpeedDamp;
			cr.SetAlpha(t0 * alpahFaoctor);
			yield return null;
		}
		cr.gameObject.SetActive(false);
		isOnShowing = false;
	}
}
