using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skill button: spends a charge on click and refills charges one at a time as the cooldown runs.
/// </summary>
public class UiSkillButton : MonoBehaviour
{
    [SerializeField]
    private Image img_coolTimeFill;
    [SerializeField]
    private Image img_gloss;
    [SerializeField]
    private Image img_icon;

    [SerializeField]
    private Text txt_cnt;


    //=============================================================================
    private Character character;
    private Character.Stat sAtkCnt;
    private Character.Stat sAtkCntByItem;
    private Skill skill;

    private bool canUse;


    //================================================================================
    // Function
    //================================================================================

    public void Init(Character _character, Skill _skill)
    {
        //이 코드 블록은 캐릭터의 정보를 초기화하고 스킬을 사용할 수 있는지 확인하는 코드입니다
        //Init 함수는 캐릭터와 스킬을 초기화하고 스킬 아이콘 이미지를 설정합니다.
        //그리고 Activate() 함수를 실행합니다.

        character = _character;
        skill = _skill;
        img_icon.sprite = skill.s.GetIcon();

        Activate();
    }
    public void Activate()
    {
        canUse = true;
        StartCoroutine("IEnum_update");
    }
    public void Deactivate()
    {
        canUse = false;
        StopCoroutine("IEnum_update");
    }
    IEnumerator IEnum_update()
    {
        // IEnum_update()는 스킬 사용 횟수를 충전하는 코루틴입니다
        // SAtkCnt, ItemSAtkCntAdd, SAtkCool 타입의 스탯을 가져옵니다
        // 남은 횟수가 0 이하이면 canUse를 false로 설정합니다
        // 횟수가 최대치(SAtkCnt.m + ItemSAtkCntAdd.c)보다 작은 동안 0.1초마다 쿨타임을 줄이고 게이지를 갱신합니다
        // 쿨타임이 다 되면 횟수를 1 늘리고 쿨타임을 초기화합니다

        sAtkCnt = character.statsD[Character.Stat.Type.SAtkCnt];
        sAtkCntByItem = character.statsD[Character.Stat.Type.ItemSAtkCntAdd];
        Character.Stat cool = character.statsD[Character.Stat.Type.SAtkCool];

        print(sAtkCnt.m + "/" + sAtkCntByItem.c);

        // Empty charges block clicks until the first recharge finishes.
        if (sAtkCnt.c <= 0)
            canUse = false;

        txt_cnt.text = sAtkCnt.c.ToString();
        img_gloss.color = new Color(1, 1, 1, 0.2f);

        // The cap is the base max plus the current value of the item bonus stat.
        while (sAtkCnt.c < sAtkCnt.m + sAtkCntByItem.c)
        {
            while (true)
            {
                // Each 0.1 s step takes 0.1 off cool.c, so a cooldown with m = 3 refills one
                // charge in about 30 steps.
                cool.c -= 0.1f;
                float fill = cool.c / cool.m;
                img_coolTimeFill.fillAmount = fill;

                // Checked before waiting, so a charge is added in the same step that the fill
                // reaches zero.
                if (fill <= 0) break;

                yield return new WaitForSeconds(0.1f);
            }

            canUse = true;
            sAtkCnt.c++;
            txt_cnt.text = sAtkCnt.c.ToString();
            img_gloss.color = new Color(1, 1, 1, 1);
            // The cooldown resets only after a charge is gained; cool.c is shared with the stat,
            // so progress carries over between restarts.
            cool.c = cool.m;
        }

        img_coolTimeFill.fillAmount = 0;
    }
    //================================================================================
    // Event Method
    //================================================================================

    public void OnClick_this()
    {
        //이 코드 블록은 버튼 클릭 이벤트를 처리하는 함수입니다
        //canUse가 false이거나 남은 횟수가 0 이하이거나 스킬이 이미 켜져 있으면 함수를 종료합니다
        //그 외에는 횟수를 줄이고 스킬을 사용한 뒤 충전 코루틴을 다시 시작합니다
        if (!canUse) return;

        if (sAtkCnt.c <= 0) return;

        if (skill.isOn) return;

        // The charge is spent before Use, and the coroutine is restarted so refilling resumes
        // below the cap.
        sAtkCnt.c--;

        skill.Use();

        StopCoroutine("IEnum_update");
        StartCoroutine("IEnum_update");
    }
}
