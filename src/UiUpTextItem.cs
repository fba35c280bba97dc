/*
 * One pooled floating text: Init moves it under _root, sets the text and optional sprite and
 * punches its scale. Over 1.5 seconds it then rises from y 30 to 50 while fading, and returns
 * itself to its UiUpText pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiUpTextItem : MonoBehaviour
{
    public RectTransform rt;
    public UiUpText uiUpText;

    [SerializeField]
    CanvasGroup cg;
    [SerializeField]
    Image img;
    [SerializeField]
    Text txt;


    public void Init(RectTransform _root, Sprite _spr, string _str, Color color)
    {
        gameObject.SetActive(true);
        rt.SetParent(_root);
        rt.anchoredPosition = new Vector2(0, 30);
        txt.text = _str;
        // With no sprite given, the image keeps whatever sprite it last had.
        if (_spr)
        {
            img.sprite = _spr;
        }

        LeanTween.scale(rt, Vector3.one * 1.2f, 0.5f).setEasePunch();

        LeanTween.value(gameObject, (t) =>
        {
            // Lerp from 2 gives a value of 1 or more until t reaches 0.5, so the visible fade
            // falls in the second half.
            cg.alpha = Mathf.Lerp(2, 0, t);
            rt.anchoredPosition = Vector2.Lerp(new Vector2(0, 30), new Vector2(0, 50), t);
        }, 0, 1, 1.5f).setOnComplete(()=>
        {
            uiUpText.pool.Enqueue(this);
            gameObject.SetActive(false);
        });
    }
}
