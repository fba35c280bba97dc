/*
 * Adjusts the layout for ad-free mode. At Start, and on each later UpdateUi call, it checks
 * User.ins.s.isAdDisabled and, if set, hides the ad background, shifts the camera by camOffsestY
 * on Y and overwrites vertical offsets of the listed RectTransforms. Nothing is undone when the
 * flag is false.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiAdManager : MonoBehaviour
{
    public static UiAdManager ins;

    [SerializeField]
    Transform camTr;

    [SerializeField]
    float camOffsestY;

    [SerializeField]
    GameObject go_adBgImg;

    [SerializeField]
    Offset[] offsets;

    /// <summary>
    /// Only the y of offsetMin or offsetMax is replaced, and only where its control flag is set; x
    /// is kept.
    /// </summary>
    [System.Serializable]
    public class Offset
    {
        public RectTransform rt;
        public bool controlOffsetMin;
        public float offsetMin;
        public bool controlOffsetMax;
        public float offsetMax;
    }

    void Awake()
    {
        ins = this;
    }

    void Start()
    {
        UpdateUi();
    }

    public void UpdateUi()
    {
        if (User.ins.s.isAdDisabled)
        {
            go_adBgImg.SetActive(false);
            if (camTr)
            {
                // Added rather than assigned, so each call that finds the flag set shifts the
                // camera again.
                camTr.position += new Vector3(0, camOffsestY, 0);
            }

            if (offsets != null)
            {
                for (int i = 0; i < offsets.Length; i++)
                {
                    var offset = offsets[i];
                    if (offset.controlOffsetMin)
                    {
                        offset.rt.offsetMin = new Vector2(offset.rt.offsetMin.x, offset.offsetMin);
                    }
                    if (offset.controlOffsetMax)
                    {
                        offset.rt.offsetMax = new Vector2(offset.rt.offsetMax.x, offset.offsetMax);
                    }
                }
            }
        }
    }
}
