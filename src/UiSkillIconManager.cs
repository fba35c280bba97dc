using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps one pooled icon for each skill, keyed by the Skill.S instance.
/// </summary>
public class UiSkillIconManager : MonoBehaviour
{
    public static UiSkillIconManager ins;

    [SerializeField]
    private RectTransform iconP;
    [SerializeField]
    private RectTransform iconRoot;
    [SerializeField]
    private LayoutGroup lg;

    private Dictionary<Skill.S, UiSkillIcon> icons = new Dictionary<Skill.S, UiSkillIcon>();


    //=============================================================================


    //================================================================================
    // Function
    //================================================================================

    void Awake()
    {
        ins = this;
        // The icon prefab lives in the scene as a hidden template.
        iconP.gameObject.SetActive(false);
    }

    public void AddOrUpdate(Skill.S skillS)
    {
        //아이콘 정보를 추가하거나 업데이트하는 함수입니다
        //만약 스킬 레벨이 1보다 작으면 함수를 종료합니다
        //아이콘 정보가 있으면 업데이트, 없으면 추가합니다
        //레이아웃을 강제로 재계산합니다
        if (skillS.l < 1) return;

        if (icons.ContainsKey(skillS))// Update
        {
            icons[skillS].UpdateUI();
        }
        else// Add
        {
            UiSkillIcon newIcon = PoolManager.ins.GetObjectFromPool(iconP, iconRoot).GetComponent<UiSkillIcon>();
            newIcon.Init(skillS);
            icons.Add(skillS, newIcon);
        }
        // 아이콘들을 다시 레이아웃 한다.
        lg.enabled = true;
        LayoutRebuilder.ForceRebuildLayoutImmediate(iconRoot);
        lg.enabled = false;
    }

    public void Remove(Skill.S skillS)
    {
        //주어진 코드 블록은 아이콘을 삭제하는 함수입니다. 먼저, 지정된 스킬에 해당하는 아이콘을 아이콘 목록에서 찾습니다
        //해당 아이콘을 풀에 다시 반환한 후 아이콘 목록에서 해당 아이콘을 제거합니다

        if (icons.ContainsKey(skillS))
        {
            // 아이콘을 풀에 반환한다.
            PoolManager.ins.ReturnObjToPool(icons[skillS].rt);
            // 아이콘을 제거한다.
            icons.Remove(skillS);
        }
    }
}
