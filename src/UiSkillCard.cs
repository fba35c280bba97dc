using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

/// <summary>
/// One selectable skill card in the pick-a-skill screen.
/// </summary>
public class UiSkillCard : MonoBehaviour
{
    [ShowInInspector,ReadOnly]
    private Skill.S skillS;

    public RectTransform rt;

    [SerializeField]
    Text txt_lv;
    [SerializeField]
    Text txt_name;
    [SerializeField]
    Text txt_desc;
    [SerializeField]
    Image img_icon;

    //=============================================================================

    public bool canUse;


    //================================================================================
    // Function
    //================================================================================

    public void Init(string id)
    {
        //이 코드 블럭은 스킬을 초기화하는 함수입니다
        //주어진 함수는 Init이며, id를 매개변수로 받아서 해당 스킬을 초기화합니다
        //스킬 정보가 없으면 레벨 0의 스킬 정보를 생성하고 스킬 정보를 추가합니다
        //그 후에 스킬 정보를 이용하여 UI를 업데이트합니다

        canUse = true;

        Debug.Log("UnityJ : " + id);
        // The card edits the character's own skill list, so showing an unowned skill adds a level
        // 0 entry even if it is never picked.
        skillS = GM.ins.lCharacter.s.skillSs.Find(x => x.id == id);

        if (skillS == null)
        {
            skillS = new Skill.S
            {
                id = id,
                l = 0
            };
            GM.ins.lCharacter.s.skillSs.Add(skillS);
        }

        // The level shown is the one reached if this card is picked, so an unowned skill shows
        // Lv.1.
        txt_lv.text = "Lv." + (skillS.l + 1);
        txt_name.text = skillS.GetFullName();
        txt_desc.text = skillS.GetDescription();
        img_icon.sprite = skillS.GetIcon();
    }
    //================================================================================
    // Event Method
    //================================================================================

    public void OnClickThis()
    {
        //이 코드 블록은 클릭 이벤트 핸들러 함수입니다.
        //주어진 함수에서 canUse 값이 false이면 함수를 종료합니다
        //UiSkillSelect.ins.OnClick_skillCard(skillS) 함수를 호출하여 skillS 객체를 인자로 전달합니다
        if (!canUse) return;

        // canUse is cleared on every card after a pick, which blocks double picks during the card
        // animations.
        UiSkillSelect.ins.OnClick_skillCard(skillS);
    }
}
