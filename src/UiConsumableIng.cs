/*
 * Keeps a row of icons for consumables in use. consumables and inss_li are parallel lists: the
 * icon for consumables[k] is inss_li[k], so every add and remove must change both at the same
 * index. Icons are copies of the hidden p_icon template, placed by briefly enabling the layout
 * group.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UiConsumableIng : MonoBehaviour
{
    public static UiConsumableIng ins;

    [SerializeField]
    RectTransform rootRt;

    [SerializeField]
    HorizontalLayoutGroup horLg;

    [SerializeField]
    Transform p_icon;

    [SerializeField]
    bool showCnt;

    List<Consumable> consumables = new List<Consumable>();
    List<Transform> inss_li = new List<Transform>();

    void Awake()
    {
        p_icon.gameObject.SetActive(false);
    }

	void OnEnable()
    {
        // Set on enable rather than in Awake, so the static points at the most recently enabled
        // instance.
        ins = this;
	}

    public void AddConsumable(Consumable consumable)
    {
        // A quantity of zero or less neither adds an icon nor updates an existing icon's count.
        if (consumable.q <= 0) return;

        if (consumables.Contains(consumable))
        {
            int idx = consumables.IndexOf(consumable);
            var ins = inss_li[idx];
            var txt_cnt = ins.Find("img_quantity");

            if (showCnt)
            {
                txt_cnt.GetComponentInChildren<Text>().text = consumable.q.ToString();
            }
        }
        else
        {
            consumables.Add(consumable);
            Transform ins = Transform.Instantiate(p_icon);
            var img = ins.GetComponent<Image>();
            var txt_cnt = ins.Find("img_quantity");

            ins.SetParent(rootRt);
            ins.localPosition = Vector3.zero;
            ins.localScale = Vector3.one;
            ins.gameObject.SetActive(true);
            img.sprite = consumable.GetIcon();

            if (showCnt)
            {
                txt_cnt.gameObject.SetActive(true);
                txt_cnt.GetComponentInChildren<Text>().text = consumable.q.ToString();
            }
            else if(txt_cnt)
            {
                txt_cnt.gameObject.SetActive(false);
            }

            inss_li.Add(ins);

            // The layout group is on only for this forced rebuild, so icons are positioned once
            // and the group does not rearrange them while disabled.
            horLg.enabled = true;
            LayoutRebuilder.ForceRebuildLayoutImmediate(rootRt);
            horLg.enabled = false;
        }
    }

    public void RemoveConsumable(Consumable consumable)
    {
        // The consumable must be present; otherwise IndexOf returns -1 and the list access throws.
        int idx = consumables.IndexOf(consumable);
        Destroy(inss_li[idx].gameObject);
        inss_li.RemoveAt(idx);
        consumables.RemoveAt(idx);

        horLg.enabled = true;
        LayoutRebuilder.ForceRebuildLayoutImmediate(rootRt);
        horLg.enabled = false;
    }
}
