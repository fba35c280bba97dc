/*
 * Builds and refreshes the lobby tabs. Init replaces the upgrade rows with one per character stat
 * and the costume set rows with one per entry in Costume.infos, and the update methods refresh all
 * rows or one row after a change. Tab toggles show or hide a CanvasGroup per tab, and opening tab
 * 2 starts a once-per-second tick for the ad box button. OnClick_adShopBox plays a rewarded ad,
 * opens the reward box and, once it closes, uses up the ad reward.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class UiLobby : MonoBehaviour
{
    public static UiLobby ins;

    [HideInInspector]
    public Character character;

    /// <summary>
    /// Indexed by the toggle index, and each root needs a CanvasGroup.
    /// </summary>
    [SerializeField]
    RectTransform[] roots;

    [FoldoutGroup("Upgrede")]
    [SerializeField]
    RectTransform root_upLi;
    [FoldoutGroup("Upgrede")]
    [SerializeField]
    UiUpgradableLi p_upLi;

    [FoldoutGroup("Costume")]
    [SerializeField]
    RectTransform root_cosutmeLi;
    [FoldoutGroup("Costume")]
    [SerializeField]
    UiCostumeSetLi p_cosutmeLi;
    [FoldoutGroup("Costume")]
    [SerializeField]
    VerticalLayoutGroup vlg_costume;
    [FoldoutGroup("Costume")]
    [SerializeField]
    ContentSizeFitter csf_costume;

    [FoldoutGroup("Shop")]
    [SerializeField]
    Button btn_adBox;
    [FoldoutGroup("Shop")]
    [SerializeField]
    Text txt_adBoxBtn;

    List<UiUpgradableLi> inss_upLi = new List<UiUpgradableLi>();
    List<UiCostumeSetLi> inss_costumeSetLi = new List<UiCostumeSetLi>();

    void Awake()
    {
        ins = this;

        // The prefabs stay inactive in the scene, so each clone is activated explicitly after it
        // is created.
        p_upLi.gameObject.SetActive(false);
        p_cosutmeLi.gameObject.SetActive(false);
    }

    public void Init(Character _chracter)
    {
        character = _chracter;
        var s = character.s;

        // 업그레이드 가능한 스탯
        var sts = s.stats;

        // Destroy takes effect at the end of the frame, but the list is cleared right away so only
        // the new rows are tracked.
        for (int i = 0; i < inss_upLi.Count; i++)
            Destroy(inss_upLi[i].gameObject);
        inss_upLi.Clear();

        for (int i = 0; i < sts.Count; i++)
        {
            var st = sts[i];
                        
            var ui = Instantiate(p_upLi);
            ui.rt.SetParent(root_upLi);
            ui.rt.localScale = Vector3.one;
            ui.rt.localPosition = Vector3.zero;
            ui.rt.localRotation = Quaternion.identity;

            ui.gameObject.SetActive(true);
            ui.Init(st);

            inss_upLi.Add(ui);
        }
                
        for (int i = 0; i < inss_costumeSetLi.Count; i++)
            Destroy(inss_costumeSetLi[i].gameObject);
        inss_costumeSetLi.Clear();

        // 코스튬 세트
        for (int i = 0; i < Costume.infos.Count; i++)
        {
            var inss = Instantiate(p_cosutmeLi);
            inss.rt.SetParent(root_cosutmeLi);
            inss.rt.localScale = Vector3.one;
            inss.rt.localPosition = Vector3.zero;
            inss.rt.localRotation = Quaternion.identity;

            inss.gameObject.SetActive(true);
            inss.Init(Costume.infos[i]);
            inss_costumeSetLi.Add(inss);
        }
    }

    public void UpdateAllCostumeSetLis()
    {
        print("UpdateAllCostumeSetLis");

        for (int i = 0; i < inss_costumeSetLi.Count; i++)
        {
            inss_costumeSetLi[i].UpdateUi();
        }
    }

    public void UpdateAllUiUpgradableLis()
    {
        print("UpdateAllUiUpgradableLis");

        for (int i = 0; i < inss_upLi.Count; i++)
        {
            var l = inss_upLi[i];
            l.Init(l.stat);
        }
    }
    
    public void OnUpgradableChanged(Character.Stat stat)
    {
        // Rows are matched by reference to the same stat object; with no match nothing happens.
        var li = inss_upLi.Find(x => x.stat == stat);

        if (li)
        {
            li.Init(stat);
        }
    }

    public void OnCostumeChanged(Costume.S cosS)
    {
        var setUi = inss_costumeSetLi.Find(x => x.setInfo.id == cosS.setId);

        if(setUi != null)
        {
            // The numeric value of the costume type is used as the index, so uiCostumeLis must
            // follow the order of that type.
            var costumUi = setUi.uiCostumeLis[(int)cosS.type];
            costumUi.UpdateUi();
        }        
    }

    void OnToggleOn(int idx)
    {
        CanvasGroup cg = roots[idx].GetComponent<CanvasGroup>();
        cg.alpha = 1f;
        cg.interactable = true;
        cg.blocksRaycasts = true;

        // Stopping first keeps at most one tick running; the coroutine is started by name so the
        // stop by name reaches it. Opening any tab stops it, and only tab 2 restarts it.
        StopCoroutine("IEnum_updateAdBoxTime");

        if (idx == 2)
            StartCoroutine("IEnum_updateAdBoxTime");
    }

    void OnToggleOff(int idx)
    {
        CanvasGroup cg = roots[idx].GetComponent<CanvasGroup>();
        cg.alpha = 0f;
        cg.interactable = false;
        cg.blocksRaycasts = false;
    }

    System.Collections.IEnumerator IEnum_updateAdBoxTime()
    {
        // The button stays off until the first UpdateUI call in the loop sets its state.
        btn_adBox.interactable = false;

        while (true)
        {
            UpdateUI();

            yield return new WaitForSeconds(1.0f);
        }
    }

    public void UpdateUI()
    {
        // 무료 업글 가능할때
        if (User.ins.s.freeAdCnt > 0)
        {
            txt_adBoxBtn.text = JLang.Get("획득", "Take");
            btn_adBox.interactable = true;
        }
        // 무료 업글 까지 시간
        else
        {
            var tSpan = UiRandomBoxBtn.ins.leftTSpan;
            // TimeSpan.Hours stays within 0 to 23, so whole days are not shown; 5 minutes 7
            // seconds reads "00:05:07".
            txt_adBoxBtn.text = tSpan.Hours.ToString("00") + ":" + tSpan.Minutes.ToString("00") + ":" + tSpan.Seconds.ToString("00");
            btn_adBox.interactable = false;
        }
    }

    public void OnClick_adShopBox()
    {
        // The counters change in the close callback, after the player closes the card screen, not
        // as soon as the ad ends.
        StartCoroutine(AdManager.ins.IEnum_showUnityAdWhenReady(() =>
        {
            UiGamble.ins.ShowBox(() =>
            {
                btn_adBox.interactable = false;

                User.ins.s.nextAdBoxOpenTime = System.DateTime.UtcNow.AddHours(1f); // 1시간 마다 열림
                User.ins.s.adBox -= 1; // 광고보고 랜덤 업글 구매 횟수 제한
                User.ins.s.freeAdCnt = 0; // 광고보고 받는 무료 업그레이드하기 포인트

                // Both the shared box button and this tab's button are refreshed with the new
                // counts.
                UiRandomBoxBtn.ins.UpdateUI();
                UpdateUI();
            });
        }, null, null, "rewardedVideo"));
    }

    public void OnClick_shopLi(int idx)
    {

    }
}
