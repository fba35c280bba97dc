/*
 * Renders one costume set row in the lobby list: the set's name, star rating and pieces, plus a
 * bonus text. The text turns white and lists skill and stat bonuses once three or more pieces are
 * in use above level zero, and turns grey with a hint otherwise. Init stores the set, lays out the
 * row once and then calls UpdateUi, which later refreshes can also call on their own. Update hides
 * the row's content while it is scrolled well outside the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiCostumeSetLi : MonoBehaviour
{
    public RectTransform rt;
    /// <summary>
    /// The anchored positions of parentRt and rt are summed in Update to place the row within the
    /// scrolled list.
    /// </summary>
    [SerializeField]
    RectTransform parentRt;
    [SerializeField]
    RectTransform rootRt;

    [SerializeField]
    Text txt_name;
    [SerializeField]
    Text txt_effect;

    [HideInInspector]
    public List<UiCostumeLi> uiCostumeLis;
    [HideInInspector]
    public Costume.Set.Info setInfo;

    [SerializeField]
    LayoutGroup lg;
    [SerializeField]
    GameObject[] starGos;

    public void Init(Costume.Set.Info _setInfo)
    {
        setInfo = _setInfo;

        // Laying out once and then disabling the group keeps the child positions fixed from then
        // on.
        lg.enabled = true;
        LayoutRebuilder.ForceRebuildLayoutImmediate(lg.GetComponent<RectTransform>());
        lg.enabled = false;

        // A set with star 2 and five star objects shows objects 0 and 1 only.
        for (int i = 0; i < starGos.Length; i++)
        {
            starGos[i].SetActive(i < setInfo.star);
        }

        // uiCostumeLis needs at least as many entries as the set has costumes.
        for(int i = 0; i < setInfo.costumes.Count; i++)
        {
            var costumeInfo = setInfo.costumes[i];
            uiCostumeLis[i].Init(setInfo, costumeInfo, true);
        }

        UpdateUi();
    }

    public void UpdateUi()
    {
        // Only pieces that are in use and above level 0 count toward the three-piece threshold.
        var userCostumeSs = User.ins.s.characterS.costumeSs.FindAll(x => x.setId == setInfo.id && x.use && x.l > 0);
        bool isSetOn = userCostumeSs.Count >= 3;
        string txt = string.Empty;

        txt_name.text = setInfo.name;

        if (isSetOn)
        {
            int effectCount = 0;

            txt_name.color = Color.white;
            txt_effect.color = Color.white;

            float setLv = Costume.Set.GetSetLv(userCostumeSs);

            // skills
            foreach (var item in setInfo.skillAdds)
            {
                float skillLv = Costume.Set.GetSkillLv(item.Value, setLv);
                var skillName = JLang.Get((string)Skill.infos[item.Key][0], (string)Skill.infos[item.Key][1]);

                if (effectCount == 0)
                    txt += skillName + " +" + skillLv;
                else
                    txt += "\n" + skillName + " +" + skillLv;

                effectCount++;
            }

            effectCount = 0;

            // stats
            foreach (var item in setInfo.statMultise)
            {
                float multi = Costume.Set.GetStatMulti(item.Value, setLv);
                var statName = JLang.Get((string)Character.Stat.infos[item.Key][0], (string)Character.Stat.infos[item.Key][1]);
                // A multiplier of 0.125 prints as "12.5", since the format keeps at most two
                // decimals.
                string statEffect = (multi * 100f).ToString("0.##");

                // Checking the text instead of effectCount puts the first stat line on a new line
                // after any skill lines.
                if (txt == string.Empty)
                    txt += statName + " +" + statEffect + JLang.Get("% 효율", "% up");
                else
                    txt += "\n" + statName + " +" + statEffect + JLang.Get("% 효율", "% up");

                effectCount++;
            }

            txt_effect.text = txt;
        }
        else
        {
            txt_name.color = Color.grey;
            txt_effect.color = Color.grey;
            txt_effect.text = JLang.Get("세트효과 : 3개 조각을 착용해야 활성화됩니다", "Set effect : 3 pieces need to activate");
        }

        for (int i = 0; i < setInfo.costumes.Count; i++)
        {
            uiCostumeLis[i].UpdateUi();
        }
    }

    void Update()
    {
        var pos = parentRt.anchoredPosition + rt.anchoredPosition;

        // With the parent at -500 and the row at 400, y is -100 and the row stays shown; above 100
        // or below -2000 it is hidden.
        if (pos.y > 100f)
            rootRt.gameObject.SetActive(false);
        else if (pos.y < -2000f)
            rootRt.gameObject.SetActive(false);
        else
            rootRt.gameObject.SetActive(true);
    }
}
