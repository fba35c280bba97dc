using System;
using UnityEngine;

/// <summary>
/// Pick-a-skill screen: pauses the game, deals four random cards, and repeats once for each pending
/// skill-up.
/// </summary>
public class UiSkillSelect : MonoBehaviour
{
    public static UiSkillSelect ins;


    [SerializeField]
    private Transform root;
    [SerializeField]
    private UiSkillCard[] uiCards;



    //=============================================================================
    private Character character;
    private Action actOnEnd;
    private int skillUpCnt;


    //================================================================================
    // Function
    //================================================================================

    void Awake()
    {
        ins = this;

        // The serialized array length sets how many cards are made; slot 0 is the template and the
        // rest are clones.
        for (int i = 1; i < uiCards.Length; i++)
        {
            uiCards[i] = Instantiate(uiCards[0]);
            uiCards[i].rt.SetParent(root);
            // Index i + 1 puts clones after the template, assuming the template is the root's
            // first child.
            uiCards[i].rt.SetSiblingIndex(i + 1);
            uiCards[i].rt.localScale = Vector3.one;
        }

        // The array is filled again from the hierarchy so it matches the order of the children.
        uiCards = root.GetComponentsInChildren<UiSkillCard>();

        root.gameObject.SetActive(false);
    }

    public void Show(Character _character, int _skillUpCnt, Action _actOnEnd)
    {
        //주어진 코드 블록은 스킬 선택 화면을 보여주는 함수입니다.
        //_character 매개변수에는 스킬을 받을 캐릭터가 담겨 있으며, character 변수에 할당됩니다
        //_skillUpCnt 매개변수에는 남은 스킬 선택 횟수가 담겨 있으며, skillUpCnt 변수에 할당됩니다
        //_actOnEnd 매개변수에는 선택이 종료된 후 실행될 액션이 담겨 있으며, actOnEnd 변수에 할당됩니다.
        character = _character;
        skillUpCnt = _skillUpCnt;
        actOnEnd = _actOnEnd;
        GM.ins.isPaused = true;

        // 사용할 수 있는 스킬들을 추출한다.
        var skillSs = GM.ins.skillSs.FindAll(x => x.use);

        // Time is stopped, so every tween here ignores timeScale.
        Time.timeScale = 0f;
        root.gameObject.SetActive(true);

        for (int i = 0; i < uiCards.Length; i++)
        {
            uiCards[i].rt.anchoredPosition = new Vector2(0, -2000);
        }

        // 스킬 카드 중 랜덤하게 선별해서 초기화한다.
        for (int i = 0; i < uiCards.Length; i++)
        {
            // Cards are drawn independently, so the same skill can appear on more than one card.
            int randInt = UnityEngine.Random.Range(0, skillSs.Count);
            Skill.S s = skillSs[randInt];

            uiCards[i].Init(s.id);
        }

        // The positions assume exactly four cards; fewer cards would go out of range here.
        LeanTween.move(uiCards[0].rt, new Vector2(-300, 400), 0.2f).setIgnoreTimeScale(true);
        LeanTween.move(uiCards[1].rt, new Vector2(300, 400), 0.2f).setIgnoreTimeScale(true);
        LeanTween.move(uiCards[2].rt, new Vector2(-300, -430), 0.2f).setIgnoreTimeScale(true);
        LeanTween.move(uiCards[3].rt, new Vector2(300, -430), 0.2f).setIgnoreTimeScale(true);
    }
    //================================================================================
    // Event Method
    //================================================================================

    public void OnClick_skillCard(Skill.S skillS)
    {
        //이 코드 블록은 스킬 카드 클릭 이벤트를 처리하는 함수입니다
        //캐릭터에게 스킬을 추가하고 UI 아이콘을 추가 또는 업데이트합니다
        //카드를 화면 밖으로 내보낸 뒤, 선택 횟수가 남았으면 다시 보여주고 아니면 화면을 닫고 Time.timeScale을 되돌립니다

        character.AddSkill(skillS);
        UiSkillIconManager.ins.AddOrUpdate(skillS);

        for (int i = 0; i < uiCards.Length; i++)
        {
            uiCards[i].canUse = false;
        }

        LeanTween.move(uiCards[0].rt, new Vector2(-300, 3000), 0.1f).setIgnoreTimeScale(true);
        LeanTween.move(uiCards[1].rt, new Vector2(300, 3000), 0.1f).setIgnoreTimeScale(true);
        LeanTween.move(uiCards[2].rt, new Vector2(-300, 3000), 0.1f).setIgnoreTimeScale(true);
        LeanTween.move(uiCards[3].rt, new Vector2(300, 3000), 0.1f).setIgnoreTimeScale(true);

        // The delay matches the 0.1 s exit tween, so the next deal starts after the cards have
        // left the screen.
        LeanTween.delayedCall(0.1f, () =>
        {
            skillUpCnt--;
            if (skillUpCnt > 0)
            {
                // Each further pick deals a fresh random set.
                Show(character, skillUpCnt, actOnEnd);
            }
            else
            {
                // The end callback runs before the game is unpaused.
                actOnEnd?.Invoke();

                root.gameObject.SetActive(false);
                GM.ins.isPaused = false;
                Time.timeScale = 1;
            }
        }).setIgnoreTimeScale(true);
    }
}
