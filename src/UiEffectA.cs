/*
 * Plays a hit popup. Show activates the object, stops any running effect and starts a new one. The
 * critical particles play for critical or perfect hits and the normal ones otherwise. The badges
 * are shown, the scale jitters briefly, and the object hides itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UiEffectA : MonoBehaviour
{
	#region Parameters
	[SerializeField]
	RectTransform rt;

	[SerializeField]
	ParticleSystem ptc;
	[SerializeField]
	ParticleSystem ptcCri;
	[SerializeField]
	Text txt;
	[SerializeField]
	GameObject txtCriGo;
	[SerializeField]
	GameObject txtPerfectGo;
	#endregion //Parameters

	void Awake()
	{
		gameObject.SetActive(false);
	}

	Coroutine co;
	public void Show(string str, bool isCritical, bool isPerfectHit)
	{
		gameObject.SetActive(true);
		if (co != null)
			StopCoroutine(co);
		co = StartCoroutine(IEnum_show(str, isCritical, isPerfectHit));
	}

	IEnumerator IEnum_show(string str, bool isCritical, bool isPerfectHit)
	{
		if (isCritical)
		{
			ptcCri.Play();
		}
		else if (isPerfectHit)
		{
			ptcCri.Play();
		}
		else
		{
			ptc.Play();
		}
		txtCriGo.SetActive(isCritical);
		txtPerfectGo.SetActive(isPerfectHit);
		txt.text = str;

		float scaleFactor0 = 1;
		if (isCritical)
		{
			scaleFactor0 = 1.3f;
		}
		if (isPerfectHit)
		{
			scaleFactor0 = 1.3f;
		}

		// Every 0.03 s a random factor in [-t, t] is picked, scaled by 1.3 for critical or perfect
		// hits, so the shake shrinks as t runs out. For example, at t 0.2 a critical target is
		// 0.74–1.26. Lerp with dt*300 reaches it almost at once.
		float t = 0.3f;
		float t0 = 0;
		float scaleFactor = 0;
		while (t > 0)
		{
			var dt = Time.unscaledDeltaTime;
			t -= dt;
			t0 += dt;
			if (t0 > 0.03f)
			{
				t0 = 0;
				scaleFactor = Random.Range(-t, t);
			}
			rt.localScale = Vector3.Lerp(rt.localScale,
				Vector3.one + Vector3.one * scaleFactor0 * scaleFactor,
				dt * 300);
			yield return null;
		}

		// This hold uses scaled time, unlike the unscaled jitter.
		yield return new WaitForSeconds(1);
		gameObject.SetActive(false);
	}
}
