/*
 * Skill icon that shows a skill's sprite and level and, when the skill has a CoolTime stat,
 * redraws a cooldown fill every 0.1 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UiSkillIcon : MonoBehaviour
{
    public RectTransform rt;

    [SerializeField]
    private Image img_icon;
    [SerializeField]
    private Image img_cool;
    [SerializeField]
    private Text txt_lv;


    //=============================================================================
    private Skill.S skillS;

    //================================================================================
    // Function
    //================================================================================
    
    public void Init(Skill.S _skillS)
    {
        //이 코드 블록은 스킬 아이콘 정보를 초기화하는 함수입니다
        //주어진 함수는 스킬 아이콘 정보를 초기화하기 위해 UpdateUI() 함수를 호출합니다
        skillS = _skillS;

        UpdateUI();
    }
    /// <summary>
    /// Stopping first keeps a single refresh loop per icon.
    /// </summary>
    public void UpdateUI()
    {
        // IEnum_updateUI 코루틴을 다시 시작하여 스킬의 UI를 업데이트합니다
        StopCoroutine("IEnum_updateUI");

        StartCoroutine("IEnum_updateUI");
    }

    private IEnumerator IEnum_updateUI()
    {
        // Null when the skill has no CoolTime stat, which hides the fill image.
        Skill.Stat cool = skillS.ins.stats.Find(x => x.t == Skill.Stat.Type.CoolTime);

        img_icon.sprite = skillS.GetIcon();

        txt_lv.text = skillS.l.ToString();

        if (cool != null)
        {
            img_cool.gameObject.SetActive(true);
            // The fill is the current cooldown over the maximum, computed through a precomputed
            // reciprocal, so m 5 and c 2 give 0.4; the loop never ends on its own.
            float coolMR = 1 / cool.m;

            while (true)
            {
                img_cool.fillAmount = cool.c * coolMR;

                yield return new WaitForSeconds(0.1f);
            }
        }
        else img_cool.gameObject.SetActive(false);
    }
}
