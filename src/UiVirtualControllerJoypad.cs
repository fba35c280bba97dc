using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UiVirtualControllerJoypad : UiVirtualController, IPointerDownHandler
{
    Vector2 lPos;
    Vector2 rtLPos;
    RectTransform rt;
    RectTransform rootRt;
    [SerializeField] float radius = 250f;
    [SerializeField] float deadZoneRadius = 150f;
    [SerializeField] AnimationCurve curve;
    bool isMovingMode;
    float downTime;
    float uptime;

    protected override void Awake()
    {
        base.Awake();
        rt = GetComponent<RectTransform>();
        rootRt = rt.parent.GetComponent<RectTransform>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        StartCoroutine("IEnum_down", eventData);
    }
}
