/*
 * Tutorial highlight. Show places a frame over a target and turns off raycasts on the scene's
 * Images so only the target takes clicks. LateUpdate keeps the frame on the target, and Hide
 * restores the raycasts. IEnum_show also waits for the named button's click before hiding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiHighlight : MonoBehaviour
{
	public static UiHighlight ins;
	[SerializeField]
	RectTransform rt_highlight;
	RectTransform targetRt;
	List<Image> imgs_off = new List<Image>();

	private void Awake()
	{
		ins = this;
		rt_highlight.gameObject.SetActive(false);
	}

	public IEnumerator IEnum_show(string _uiName, float delay_after = 0.1f)
	{
		// GameObject.Find returns only active objects, so the named button must be active.
		var btn = GameObject.Find(_uiName).GetComponent<Button>();
		var rt = btn.GetComponent<RectTransform>();
		Show(rt);

		bool isBtnPressed = false;
		UnityEngine.Events.UnityAction act_ = () =>
		{
			isBtnPressed = true;
		};
		btn.onClick.AddListener(act_);
		while (!isBtnPressed)
		{
			yield return null;
		}
		// Removed after the click so repeated calls do not stack listeners.
		btn.onClick.RemoveListener(act_);
		Hide();
		yield return new WaitForSeconds(delay_after);
	}

	public void Show(string _uiName)
	{
		var go = GameObject.Find(_uiName);
		var rt = go.GetComponent<RectTransform>();
		Show(rt);
	}

	public void Show(RectTransform _rt)
	{
		rt_highlight.gameObject.SetActive(true);

		// Every clickable Image is made unclickable so only the highlighted target receives input.
		var imgs = FindObjectsOfType<Image>();
		for (int i = 0; i < imgs.Length; i++)
		{
			if (!imgs[i].raycastTarget) continue;
			imgs[i].raycastTarget = false;
			imgs_off.Add(imgs[i]);
		}

		// Turned back on because the loop above also switches it off when it is an Image.
		var img = _rt.GetComponent<Graphic>();
		img.raycastTarget = true;

		targetRt = _rt;
		rt_highlight.sizeDelta = _rt.sizeDelta;
		// Enabling the component lets LateUpdate track the target; Hide disables it again.
		this.enabled = true;
	}

	private void LateUpdate()
	{
		// A destroyed target makes the frame hide itself and restores raycasts.
		if (targetRt)
		{
			rt_highlight.position = targetRt.position;
		}else
		{
			Hide();
		}
	}

	public void Hide()
	{
		this.enabled = false;
		targetRt = null;

		// Restores raycasts only on the Images that Show turned off.
		for (int i = 0; i < imgs_off.Count; i++)
		{
			if (imgs_off[i]) imgs_off[i].raycastTarget = true;
		}
		imgs_off.Clear();

		rt_highlight.gameObject.SetActive(false);
	}
}
