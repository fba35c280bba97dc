/*
 * Shows floating damage numbers from 100 Text copies made in Awake. Pop places one at the screen
 * point of a world position, punches its scale and fades its alpha along aCurve_alpha in the
 * critical or normal colour. After one second it goes back into the queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiDmgText : MonoBehaviour
{
	public static UiDmgText ins;

	[SerializeField]
	Camera cam;
	[SerializeField]
	Text p_txt;
	[SerializeField]
	Color color_normal;
	[SerializeField]
	Color color_critical;
	[SerializeField]
	AnimationCurve aCurve_alpha;
	public Queue<Text> pool;

	public void Awake()
	{
		ins = this;


		pool = new Queue<Text>();
		for (int i = 0; i < 100; i++)
		{
			var ins = Instantiate(p_txt);
			ins.rectTransform.SetParent(transform);
			ins.rectTransform.anchoredPosition = Vector3.zero;
			ins.rectTransform.localScale = Vector3.one;

			pool.Enqueue(ins);
			ins.gameObject.SetActive(false);
		}
		p_txt.gameObject.SetActive(false);
	}

	public void Pop(string str, Vector3 pos, bool isCritical)
	{
		StartCoroutine(IEnum_pop(str, pos, isCritical));
	}

	IEnumerator IEnum_pop(string str, Vector3 pos, bool isCritical)
	{
		// The queue does not grow, so at most 100 numbers can be showing at once during their
		// one-second lifetime.
		var txt = pool.Dequeue();
		var txtRt = txt.rectTransform;
		txtRt.position = RectTransformUtility.WorldToScreenPoint(cam, pos);
		txt.gameObject.SetActive(true);
		txt.text = str;
		LeanTween.scale(txt.gameObject, Vector3.one * 2.0f, 0.7f).setEasePunch();
		var color = isCritical ? color_critical : color_normal;
		LeanTween.value(txt.gameObject, (t) =>
		{
			txt.color = new Color(color.r, color.g, color.b,
				aCurve_alpha.Evaluate(t));
		}, 0f, 1f, 0.75f).setEaseOutQuint();

		yield return new WaitForSeconds(1);
		txt.gameObject.SetActive(false);
		pool.Enqueue(txt);
	}
}
