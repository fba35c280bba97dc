/*
 * Makes child UiToggles act as tabs. OnToggle turns one on and the rest off, sending the on or off
 * message with each toggle's index to sendMsgTarget, with no error if it lacks that method.
 * ToggleTgl hides or shows a toggle, repacks visible ones 260 apart and selects the lowest visible
 * index.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiToggleGroup : MonoBehaviour
{
    [SerializeField]
    GameObject sendMsgTarget;
    [SerializeField]
    string sendMsgMethod_on;
    [SerializeField]
    string sendMsgMethod_off;
    [SerializeField]
    RectTransform rt;

    UiToggle[] tgls;

    int activeIdx;

    void Awake()
    {
        // Without includeInactive, toggles inactive at Awake are left out of the array and stay
        // out.
        tgls = GetComponentsInChildren<UiToggle>();
    }

    void Start()
    {
        OnToggle(tgls[activeIdx]);
    }

    public void ToggleTgl(int idx, bool isOn)
    {
        tgls[idx].gameObject.SetActive(isOn);
        int cnt = 0;
        activeIdx = 999;
        for(int i =0; i < tgls.Length; i++)
        {
            if (tgls[i].gameObject.activeSelf)
            {
                if(i < activeIdx)
                {
                    activeIdx = i;
                }

                // With toggle 0 hidden, toggle 1 goes to x 0, toggle 2 to 260, and 1 becomes
                // active.
                tgls[i].rt.anchoredPosition = new Vector2(cnt * 260, 0);
                cnt++;
            }
        }
        OnToggle(tgls[activeIdx]);
    }

    public void OnToggle(UiToggle _tgl)
    {
        for(int i = 0; i < tgls.Length; i++)
        {
            if(_tgl == tgls[i])
            {
                tgls[i].Toggle(true);
                sendMsgTarget.SendMessage(sendMsgMethod_on, i, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                tgls[i].Toggle(false);
                sendMsgTarget.SendMessage(sendMsgMethod_off, i, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
