/*
 * Drives the random box button: a coroutine refreshes it every second, turning the saved box count
 * and the UTC time of the next free box into a countdown or a Free label. When the countdown runs
 * out, one box is added to adBox and freeAdCnt is set to 1, marking that box as the ad-gated one.
 * Opening that box plays a rewarded ad and restarts a one-hour wait. Other boxes open directly, or
 * all at once through a coroutine that blocks input while it steps UiGamble through each box.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UiRandomBoxBtn : MonoBehaviour
{
    public static UiRandomBoxBtn ins;


    [SerializeField]
    private ParticleSystem ptc;

    [SerializeField]
    private Text txt_leftT;
    [SerializeField]
    private Text txt_cnt;

    [SerializeField]
    private GameObject glossGo;
    [SerializeField]
    private GameObject openAllBtnGo;

    //=============================================================================
    private EventSystem es;

    /// <summary>
    /// Time left until the next free box; negative once nextAdBoxOpenTime has passed.
    /// </summary>
    public TimeSpan leftTSpan;


    //================================================================================
    // Function
    //================================================================================

    void Awake()
    {
        ins = this;
    }
    IEnumerator Start()
    {
        //이 코루틴은 현재 EventSystem을 저장한 뒤 1초마다 랜덤 박스 버튼의 UI를 갱신합니다
        es = EventSystem.current;

        while (true)
        {
            UpdateUI();
            yield return new WaitForSeconds(1);
        }
    }

    public void UpdateUI()
    {
        txt_cnt.text = User.ins.s.adBox.ToString();

        leftTSpan = User.ins.s.nextAdBoxOpenTime.Subtract(DateTime.UtcNow);

        double leftTotalTsec = leftTSpan.TotalSeconds;

        // While time remains, freeAdCnt is held at 0. After the time passes, the freeAdCnt == 0
        // check grants exactly one box, because freeAdCnt becomes 1 and stays so until the ad box
        // is opened.
        if (leftTotalTsec > 0)
            User.ins.s.freeAdCnt = 0;
        else
        {
            if (User.ins.s.freeAdCnt == 0)
            {
                User.ins.s.adBox++;
                print("adBox++");
                User.ins.s.freeAdCnt = 1;
            }
        }

        if (User.ins.s.adBox > 0)
        {
            ptc.Play();
            glossGo.SetActive(true);

            // The Free label appears only when the one remaining box is the ad box.
            if (User.ins.s.freeAdCnt > 0 && User.ins.s.adBox <= 1)
            {
                if (User.ins.s.isAdDisabled)
                {
                    txt_leftT.text = JLang.Get("Free", "Free");
                }
                else
                {
                    txt_leftT.text = JLang.Get("Free(광고)", "Free(AD)");
                }
            }
            else  txt_leftT.text = string.Empty;

            // Open-all needs at least two boxes besides the ad box: adBox 2 with freeAdCnt 0 shows
            // it, while adBox 2 with freeAdCnt 1 does not.
            if ((User.ins.s.adBox > 1 && User.ins.s.freeAdCnt == 0) ||
                (User.ins.s.adBox > 2 && User.ins.s.freeAdCnt == 1))
            {
                openAllBtnGo.SetActive(true);
            }
            else openAllBtnGo.SetActive(false);
        }
        else
        {
            ptc.Stop();
            glossGo.SetActive(false);

            if (leftTotalTsec <= 0)
                txt_leftT.text = "00:00:00";
            else
            {
                txt_leftT.text =
    leftTSpan.Hours.ToString("00") + ":" +
    leftTSpan.Minutes.ToString("00") + ":" +
    leftTSpan.Seconds.ToString("00");
            }

            openAllBtnGo.SetActive(false);
        }
    }

    public void OnClick_open()
    {
        if (User.ins.s.adBox <= 0)
            return;

        // The ad box is opened only after the rewarded ad. Its callback clears freeAdCnt, starts
        // the next one-hour wait in UTC and takes the box off the count.
        if (User.ins.s.freeAdCnt > 0 && User.ins.s.adBox <= 1)
        {
            StartCoroutine(AdManager.ins.IEnum_showUnityAdWhenReady(() =>
                UiGamble.ins.ShowBox(() =>
                                   {
                                       User.ins.s.freeAdCnt = 0;
                                       User.ins.s.nextAdBoxOpenTime = DateTime.UtcNow.AddHours(1);
                                       User.ins.s.adBox--;
                                       UpdateUI();
                                   }
                ), null, null, "rewardedVideo")
                );
        }
        else
        {
            User.ins.s.adBox--;
            UiGamble.ins.ShowBox(null);
        }
    }

    public void OnClick_openAll()
    {
        if (User.ins.s.adBox > 1 && User.ins.s.freeAdCnt == 0 ||
            User.ins.s.adBox > 2 && User.ins.s.freeAdCnt == 1)
        {
            // Restarting by name keeps a single open-all run going.
            StopCoroutine("IEnum_openAll");

            StartCoroutine("IEnum_openAll");
        }
    }
    private IEnumerator IEnum_openAll()
    {
        // 남은 박스를 차례로 열고 카드를 모두 공개한 뒤 닫습니다.
        // 진행 중에는 EventSystem을 꺼서 입력을 막습니다.

        es.enabled = false;
        while (true)
        {
            // Stops with the ad box left unopened, or when no boxes remain; es is set in Start, so
            // Start must run first.
            if (User.ins.s.adBox <= 1 && User.ins.s.freeAdCnt == 1) break;
            if (User.ins.s.adBox <= 0) break;

            UiGamble.ins.ShowBox(() => {; });

            yield return new WaitForSeconds(0.3f);

            UiGamble.ins.ShowCards();

            yield return new WaitForSeconds(0.3f);

            for (int i = 0; i < UiGamble.ins.uiItems.Length; i++)
            {
                UiGamble.ins.uiItems[i].OnClickToReveal();
                yield return new WaitForSeconds(0.2f);
            }

            yield return new WaitForSeconds(1f);

            UiGamble.ins.OnClick_close();

            User.ins.s.adBox--;


            yield return new WaitForSeconds(0.3f);
        }
        es.enabled = true;
    }
}
