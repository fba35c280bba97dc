/*
 * Runs a scrolling ticker of localized messages. Start makes one text copy per unit from the
 * p_textRt template and lays them left to right from startPos. Update moves each copy left by
 * scrollSpeed per second and, once one has gone past its own width, puts it behind the rightmost
 * copy.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UiDisplayBoard : MonoBehaviour
{
    [SerializeField]
    List<Unit> units;

    [SerializeField]
    RectTransform p_textRt;

    [SerializeField]
    RectTransform rt;

    [SerializeField]
    float minWidth;

    [SerializeField]
    float charSize;

    [SerializeField]
    float scrollSpeed;

    [SerializeField]
    float startPos;

    /// <summary>
    /// The rightmost unit; a wrapped unit is placed after it and then takes its place.
    /// </summary>
    Unit lastUnit;

    [System.Serializable]
    public class Unit
    {
        public JLang.Data msg;
        [HideInInspector]
        public float width;
        [HideInInspector]
        public RectTransform ins_rt;
    }


    void Start()
    {
        for (int i = 0; i < units.Count; i++)
        {
            string str = JLang.ToStr(units[i].msg);
            // minWidth is a floor: a short text still takes minWidth, a long one its length times charSize.
            units[i].width = Mathf.Max(minWidth, str.Length * charSize);
            var ins = Instantiate(p_textRt);
            ins.SetParent(rt);
            ins.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y, 0);
            ins.localScale = Vector3.one;
            ins.sizeDelta = new Vector2(units[i].width, charSize * 1.2f);
            ins.GetComponent<Text>().text = str;
            ins.anchoredPosition = new Vector2(startPos, 0);
            lastUnit = units[i];
            // startPos itself advances, so each copy starts where the previous one ends: widths
            // 300 and 500 from 0 put them at 0 and 300.
            startPos += units[i].width;
            units[i].ins_rt = ins;
        }

        p_textRt.gameObject.SetActive(false);
        // With one unit or none, nothing scrolls.
        if (units.Count < 2) enabled = false;
    }

    void Update()
    {
        for (int i = 0; i < units.Count; i++)
        {
            var unit = units[i].ins_rt;
            // A copy wraps once its x reaches -1.1 times its width; it does not move on the frame
            // it is repositioned.
            if(unit.anchoredPosition.x > -units[i].width * 1.1f)
            {
                unit.anchoredPosition += new Vector2(-scrollSpeed * Time.deltaTime, 0);
            }else
            {
                unit.anchoredPosition = lastUnit.ins_rt.anchoredPosition + new Vector2(lastUnit.width, 0); 
                lastUnit = units[i];
            }
        }
    }
}
