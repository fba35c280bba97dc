/*
 * Pools 100 floating-text items built from the ins_item template in Awake. Show takes the next
 * item and starts it in black, and each item queues itself back when its animation ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiUpText : MonoBehaviour
{
    public static UiUpText ins;

    [SerializeField]
    UiUpTextItem ins_item;

    public Queue<UiUpTextItem> pool;

    public void Awake()
    {
        ins = this;

        pool = new Queue<UiUpTextItem>();

        for (int i = 0; i < 100; i++)
        {
            var ins = Instantiate(this.ins_item);
            ins.rt.SetParent(transform);
            ins.rt.anchoredPosition = Vector3.zero;
            ins.rt.localScale = Vector3.one;
            ins.uiUpText = this;
            pool.Enqueue(ins);
            ins.gameObject.SetActive(false);
        }

        ins_item.gameObject.SetActive(false);
    }

    public void Show(RectTransform _root, Sprite _spr, string _str)
    {
        // With all 100 items showing, the queue is empty and Dequeue throws.
        var ins = pool.Dequeue();
        ins.Init(_root, _spr, _str, Color.black);
    }

}
