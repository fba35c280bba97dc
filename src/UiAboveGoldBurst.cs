/*
 * Shows gold icons flying from a start point to a target using a pool of 12 items made in Awake
 * from a template. Burst launches up to quantity items, one per frame. Each item puts itself back
 * in the queue when it lands or times out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class UiAboveGoldBurst : MonoBehaviour {

    Vector3 startPos;
    Vector3 endPos;
    [SerializeField]
    RectTransform endRt;
    [SerializeField]
    float burstForce = 100;
    [SerializeField]
    UiAboveGoldBurstItem ins_item;
    public Queue<UiAboveGoldBurstItem> pool;

    int quantity = 10;
    public void Awake()
    {
        pool = new Queue<UiAboveGoldBurstItem>();
        for (int i = 0; i < 12; i++)
        {
            var item = Instantiate(ins_item);
            item.rt.SetParent(transform);
            item.rt.anchoredPosition = Vector3.zero;
            item.rt.localScale = Vector3.one;
            item.uiAboveGoldBurst = this;
            pool.Enqueue(item);
            item.gameObject.SetActive(false);
        }
        // The template is hidden, but its position is still the start point for Burst(int).
        ins_item.gameObject.SetActive(false);
    }

    public void Burst(int _quantity)
    {
        this.quantity = _quantity;
        startPos = ins_item.rt.position;
        endPos = endRt.position;

        StartCoroutine(IEnum_burst());
    }
    /// <summary>
    /// Takes world positions, which are assigned to the item's rt.position.
    /// </summary>
    public void Burst(int _quantity, Vector3 _startLocPos, Vector3 _endLocPos)
    {
        this.quantity = _quantity;
        startPos = _startLocPos;
        endPos = _endLocPos;

        StartCoroutine(IEnum_burst());
    }
    IEnumerator IEnum_burst()
    {
        for (int i = 0; i < quantity; i++)
        {
            // Stops early when the pool is empty: quantity 20 launches at most 12 while none have
            // returned.
            if (pool.Count == 0)
                break;
            var item_ = pool.Dequeue();
            item_.Init(startPos, endPos, burstForce);

            yield return null;
        }
    }
}
