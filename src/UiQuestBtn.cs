using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Quest prompt button: shows a speech balloon for the first quest with an unclaimed reward,
/// otherwise for the first unfinished quest, and hides itself once every quest is finished and
/// claimed.
/// </summary>
public class UiQuestBtn : MonoBehaviour
{
    [SerializeField]
    private Text txt_balloon;


    //================================================================================
    // Function
    //================================================================================

    IEnumerator Start()
    {
        //이 코루틴함수는 퀘스트 버튼을 시작하는 코루틴입니다.
        //while문은 GPSManager가 초기화되고 로드될 때까지 대기합니다.
        //그 후에 퀘스트 완료 여부를 확인하고, 완료된 퀘스트가 있으면 해당 퀘스트의 완료 상태를 변경합니다.
        //마지막으로 CheckQuest() 함수를 호출하여 퀘스트 버튼의 상태를 갱신합니다
        while (!GPSManager.ins.isInitLoaded) yield return null;
        // One more frame after init is loaded before reading quests and records.
        yield return null;

        for (int i = 0; i < User.ins.s.quests.Count; i++)
        {
            User.Quest q = User.ins.s.quests[i];
            // A quest with no matching record is left as it is; only a record value at or above
            // the target marks it complete.
            User.Record r = User.ins.s.records.Find
            (x => x.id == q.recordId);
            if (r != null)
            {
                // This only ever sets cpl to true, so a completed quest is never reset here.
                if (r.val >= q.targetVal)
                    q.cpl = true;
            }
        }

        CheckQuest();
    }

    public void CheckQuest()
    {
        // 이 함수는 사용자의 퀘스트 목록을 확인하고 적절한 화면 처리를 수행합니다.
        // cpl이 false이거나 rwd가 false인 퀘스트가 하나도 없는 경우에는 UI버튼을 비활성화합니다.
        // 퀘스트 상태에 맞는 안내 문구를 말풍선에 표시합니다.

        if (!User.ins.s.quests.Exists(x => x.cpl == false || x.rwd == false))
        {
            // Reached only when every quest has both cpl and rwd true, so the button stays hidden
            // until something reactivates the object.
            gameObject.SetActive(false);
            return;
        }

        txt_balloon.text = string.Empty;

        User.Quest quest = null;


        for (int i = 0; i < User.ins.s.quests.Count; i++)
        {
            // A completed quest whose reward is unclaimed takes priority over any unfinished
            // quest, and only the first one in list order is shown.
            if (User.ins.s.quests[i].cpl == true && User.ins.s.quests[i].rwd == false)
            {
                quest = User.ins.s.quests[i];
                break;
            }
        }

        if (quest != null)
        {
            float val = quest.rewardVal;
            switch (quest.rewardType)
            {
                case User.Quest.RewardType.Cube:
                    // The reward amount is a float turned into text with ToString, so a value like
                    // 50 shows as "50".
                    string text_Cube_KR = "위대하신 마왕님. 제물로 " + val.ToString() + @" 개의 매직큐브를 준비했나이다. 저를 눌러 받아주시옵소서.";
                    string text_Cube_EN = "Great load, We prepared " + val.ToString() + @" magic cube as offering. Please click me.";
                    txt_balloon.text = JLang.Get(text_Cube_KR, text_Cube_EN);
                    break;

                case User.Quest.RewardType.Coin:
                    string text_Coin_KR = "위대하신 마왕님. 제물로 " + val.ToString() + @" 골드를 준비했나이다. 저를 눌러 받아주시옵소서.";
                    string text_Coin_EN = "Great load, We prepared " + val.ToString() + @" G as offering. Please click me.";
                    txt_balloon.text = JLang.Get(text_Coin_KR, text_Coin_EN);
                    break;
            }
        }
        else
        {
            // Nothing is claimable, so the balloon shows the first quest not yet complete: its
            // goal line first, then its reward on a new line.
            txt_balloon.text = string.Empty;

            quest = null;
            for (int i = 0; i < User.ins.s.quests.Count; i++)
            {
                if (User.ins.s.quests[i].cpl == false)
                {
                    quest = User.ins.s.quests[i];
                    break;
                }
            }

            if (quest != null)
            {
                // Record ids not listed here leave the goal text empty, and the reward line below
                // still starts with a newline.
                switch (quest.recordId)
                {
                    case User.Record.Id.MaxCombo:
                        string text_PunchCombo_KR = "위대하신 마왕님. 펀치 콤보 " + quest.targetVal.ToString() + @" 회를 달성해 주십시오.";
                        string text_PunchCombo_EN = "Great load, Please make punchCombo X " + quest.targetVal.ToString() + @".";
                        txt_balloon.text = JLang.Get(text_PunchCombo_KR, text_PunchCombo_EN);

                        break;

                    case User.Record.Id.MaxDist:
                        string text_Distance_KR = "위대하신 마왕님. " + quest.targetVal.ToString() + @" m 까지 진격해 주십시오.";
                        string text_Distance_EN = "Great load, Please run over " + quest.targetVal.ToString() + @" m.";
                        txt_balloon.text = JLang.Get(text_Distance_KR, text_Distance_EN);
                        break;

                    case User.Record.Id.Rate:
                        string text_Rate_KR = "위대하신 마왕님. 저를 누르시고 부디 이 게임을 평가해주십시오.";
                        string text_Rate_EN = "Great load, Please click me and rate this game.";
                        txt_balloon.text = JLang.Get(text_Rate_KR, text_Rate_EN);
                        break;
                }

                switch (quest.rewardType)
                {
                    case User.Quest.RewardType.Cube:
                        string text_Cube_KR = "제물로 " + quest.rewardVal.ToString() + @" 개의 매직큐브를 바치겠나이다.";
                        string text_Cube_EN = "We will devote " + quest.rewardVal.ToString() + @" magic cubes as offering.";
                        // Appended with += so it follows the goal text set by the switch above.
                        txt_balloon.text += "\n" + JLang.Get(text_Cube_KR, text_Cube_EN);
                        break;

                    case User.Quest.RewardType.Coin:
                        string text_Coin_KR = "제물로 " + quest.rewardVal.ToString() + @" 골드를 바치겠나이다.";
                        string text_Coin_EN = "We will devote " + quest.rewardVal.ToString() + @" G as offering.";
                        txt_balloon.text += "\n" + JLang.Get(text_Coin_KR, text_Coin_EN);
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Acts on the quest the balloon is showing: the first completed quest not rewarded, otherwise
    /// the first quest in list order that is not rewarded.
    /// </summary>
    public void OnClick_this()
    {
        // 이 함수는 클릭 이벤트를 처리하는 함수로, 퀘스트 시스템에서 사용됩니다.
        // 말풍선처럼 완료되고 보상을 받지 않은 첫 번째 퀘스트를, 없으면 보상을 받지 않은 첫 번째 퀘스트를 선택합니다.
        // 선택된 퀘스트가 완료되었을 경우 해당 퀘스트의 보상을 지급하고 퀘스트를 보상 상태로 변경합니다.
        // 선택된 퀘스트가 완료되지 않았고 평가 퀘스트인 경우 외부 URL을 열고 퀘스트 완료 상태로 변경합니다.
        // 보상을 지급하거나 퀘스트 상태를 변경한 후 CheckQuest 함수를 호출하여 퀘스트 상태를 갱신합니다.

        User.Quest quest = User.ins.s.quests.Find(x => x.cpl == true && x.rwd == false);
        for (int i = 0; i < User.ins.s.quests.Count && quest == null; i++)
        {
            if (User.ins.s.quests[i].rwd == false)
            {
                quest = User.ins.s.quests[i];
                break;
            }
        }

        if (quest != null)
        {
            if (quest.cpl == true)
            {
                switch (quest.rewardType)
                {
                    case User.Quest.RewardType.Cube:
                        // With no LobbyManager the reward is not added, but rwd is still set to
                        // true below, so the reward is lost.
                        if (LobbyManager.ins)
                            LobbyManager.ins.AddCube(quest.rewardVal);
                        break;

                    case User.Quest.RewardType.Coin:
                        if (LobbyManager.ins)
                            LobbyManager.ins.AddCoins(quest.rewardVal);
                        break;
                }

                quest.rwd = true;
            }
            else
            {
                // For unfinished combo or distance quests a click does nothing; they complete only
                // through records in Start.
                switch (quest.recordId)
                {
                    case User.Record.Id.MaxCombo:
                        break;

                    case User.Record.Id.MaxDist:
                        break;

                    case User.Record.Id.Rate:
                        // The rate quest counts as complete as soon as the link is opened, so the
                        // next click pays its reward.
                        Application.OpenURL(GPSManager.ins.url);
                        quest.cpl = true;
                        break;
                }
            }
        }

        CheckQuest();
    }
}
