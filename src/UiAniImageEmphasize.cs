/*
 * Draws an attention pulse around this image. Start adds three child copies of it, and while the
 * root's anchored position lies within 700 horizontally and 400 vertically, the copies grow and
 * fade one after another. Update checks that range every 0.2 seconds and starts or stops the pulse
 * loop; OnDisable both stops it and resets the copies.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UiAniImageEmphasize : MonoBehaviour
{
    public AnimationCurve curve_forTween;
    public float maxScaleFactor = 3;
    public float maxAlpha = 0.75f;

    /// <summary>
    /// The three copies built in Start; null until then.
    /// </summary>
    ImageIns[] imgInss;

    [SerializeField]
    RectTransform root;

    float t;
    bool isOn;
    bool isInitiated;

    ImageIns origin;

    public class ImageIns
    {
        public RectTransform rtr;
        public Image img;
    }

    void Awake()
    {
        if (!root)
        {
            root = GetComponent<RectTransform>();
        }
    }

    void Start()
    {
        origin = new ImageIns
        {
            img = GetComponent<Image>(),
            rtr = GetComponent<RectTransform>(),
        };
        imgInss = new ImageIns[3];
        for (int i = 0; i < imgInss.Length; i++)
        {
            GameObject go = new GameObject("img");
            Image img = go.AddComponent<Image>();
            img.raycastTarget = false;
            RectTransform rtr = go.GetComponent<RectTransform>();
            img.sprite = origin.img.sprite;
            img.color = origin.img.color;
            rtr.sizeDelta = origin.rtr.sizeDelta;;
            go.AttachTo(origin.rtr);
            imgInss[i] = new ImageIns
            {
                img = img,
                rtr = rtr,
            };
        }
        isInitiated = true;
    }

    IEnumerator IEnum_updateImgInss()
    {
        while (true)
        {
            // Starts one copy every 0.4 seconds, then rests 0.8 seconds, so a round of three takes
            // 2 seconds and each copy's 1-second tween overlaps the next.
            for (int i = 0; i < imgInss.Length; i++)
            {
                StartCoroutine("IEnum_updateImgIns", imgInss[i]);
                yield return new WaitForSeconds(0.4f);
            }
            yield return new WaitForSeconds(0.8f);
        }
    }

    IEnumerator IEnum_updateImgIns(ImageIns imgIns)
    {
        // Only the RGB of the copy's current colour is kept; alpha comes from the tween.
        Color c = imgIns.img.color;
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime;
            float curvedT = curve_forTween.Evaluate(t);
            // With the defaults, curvedT 0.5 gives scale 2 and alpha 0.375.
            float scaleFactor = Mathf.Lerp(1, maxScaleFactor, curvedT);
            float alpha = Mathf.Lerp(maxAlpha, 0, curvedT);
            imgIns.rtr.localScale = new Vector3(scaleFactor, scaleFactor, 1);
            imgIns.img.color = new Color(c.r, c.g, c.b, alpha);
            yield return null;
        }
    }

    void OnEnable()
    {
        // Cleared so that, after re-enabling, Update starts the loop again.
        isOn = false;
    }

    void OnDisable()
    {
        // OnDisable can run before Start has built the copies, for example when the object is
        // disabled first, so this flag guards the array access.
        if (!isInitiated) return;
        StopAllCoroutines();
        var originC = origin.img.color;
        for (int i = 0; i < imgInss.Length; i++)
        {
            imgInss[i].rtr.localScale = Vector3.one;
            imgInss[i].img.color = new Color(originC.r, originC.g, originC.b, maxAlpha);
        }
    }

    void Update()
    {
        t += Time.deltaTime;
        if (t < 0.2f) return;
        t = 0;
        if (Mathf.Abs(root.anchoredPosition.x) < 700)
        {
            if (Mathf.Abs(root.anchoredPosition.y) < 400)
            {
                if (!isOn)
                {
                    isOn = true;
                    StartCoroutine("IEnum_updateImgInss");
                }
                return;
            }
        }
        if (isOn)
        {
            isOn = false;
            // Called directly to stop the loop and reset copies to scale 1 and alpha maxAlpha
            // without disabling the component.
            OnDisable();
        }
    }
}
