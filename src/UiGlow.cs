/*
 * Fades a glow in over 0.1 s on Show, with scale reset to one, and out over 0.5 s on Hide. The
 * object is deactivated when the fade-out completes.
 */
using UnityEngine;

public class UiGlow : MonoBehaviour
{
	#region Parameters
	[SerializeField]
	CanvasRenderer cr;
	[SerializeField]
	Transform tr;
	#endregion //Parameters

	public void Show()
	{
		tr.localScale = Vector3.one;
		cr.SetAlpha(0);
		gameObject.SetActive(true);
		LeanTween.value(gameObject, (t) =>
		{
			cr.SetAlpha(Mathf.Lerp(0, 1, t));
		}, 0, 1, 0.1f).setEaseOutSine();
	}

	public void Hide()
	{
		LeanTween.value(gameObject, (t) =>
		{
			cr.SetAlpha(Mathf.Lerp(0, 1, t));
		}, 1, 0, 0.5f).setEaseOutSine().setOnComplete(()=> 
		{
			gameObject.SetActive(false);
		});
	}
}
