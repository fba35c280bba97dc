/*
 * One row of the costume list. Init stores the set, the costume info and whether the set is open.
 * UpdateUi then finds the user's saved state for this set and costume type and shows either its
 * name, effect, level and equip buttons, or a greyed "???" row with a black icon. OnClick_equip
 * makes this the only equipped costume of its type and applies it to the lobby character.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiCostumeLi : MonoBehaviour
{
    [SerializeField]
    Text txt_name;
    [SerializeField]
    Text txt_effect;
    [SerializeField]
    Text txt_lv;
    [SerializeField]
    Text txt_lvProgress;

    [SerializeField]
    Image img_icon;
    [SerializeField]
    Image img_iconEquipedMark;
    [SerializeField]
    Image img_lvProgressBar;

    [SerializeField]
    Button btn_equip;
    [SerializeField]
    Button btn_equiped;

    Costume.S userCosS;
    Costume.Set.Info setInfo;
    Costume.Info cInfo;
    bool isSetOpen;
    bool isOpen;

    public void Init(Costume.Set.Info _setInfo, Costume.Info _cInfo, bool _isSetOpen)
    {
        setInfo = _setInfo;
        cInfo = _cInfo;
        isSetOpen = _isSetOpen;
        UpdateUi();
    }

    public void UpdateUi()
    {
        // Matched on both set id and type, taking the first such entry; null when the user has
        // none.
        userCosS = User.ins.s.characterS.costumeSs.Find(x => x.setId == setInfo.id && x.type == cInfo.type);

        // Counts as owned only when the entry exists, its use flag is set and its level is above
        // zero.
        bool isOpen = (userCosS != null && userCosS.use && userCosS.l > 0);

        if(isSetOpen && isOpen)
        {
            txt_name.text = cInfo.name;
            txt_effect.text = cInfo.GetDescripiton(userCosS);
            txt_name.color = Color.white;
            txt_effect.color = Color.white;
            img_icon.sprite = cInfo.GetIcon();
            img_icon.color = Color.white;
            // Exactly one of the two buttons shows, chosen by the equipped flag.
            btn_equip.gameObject.SetActive(!userCosS.isEquiped);
            btn_equiped.gameObject.SetActive(userCosS.isEquiped);
            img_iconEquipedMark.gameObject.SetActive(userCosS.isEquiped);
            txt_lv.text = userCosS.l.ToString();
        }else
        {
            txt_name.text = "???";
            txt_effect.text = "???";
            txt_name.color = Color.grey;
            txt_effect.color = Color.grey;
            img_icon.sprite = cInfo.GetIcon();
            img_icon.color = Color.black;
            btn_equip.gameObject.SetActive(false);
            btn_equiped.gameObject.SetActive(false);
            img_iconEquipedMark.gameObject.SetActive(false);
            txt_lv.text = JLang.Get("???", "???");
        }

        // Progress is out of 10: lProgress 7 shows "7/10" and fills the bar to 0.7; with no saved
        // entry it shows 0/10.
        var lProgress = userCosS != null ? userCosS.lProgress : 0;
        txt_lvProgress.text = lProgress + "/10";
        img_lvProgressBar.fillAmount = lProgress * 0.1f;
    }

    public void OnClick_equip()
    {
        // Clears the flag on every entry of this type, across all sets, before setting it here;
        // the equip button shows only in the open branch, where userCosS is non-null.
        var userCosSs = User.ins.s.characterS.costumeSs.FindAll(x=>x.type == userCosS.type);
        for (int i = 0; i < userCosSs.Count; i++)
        {
            userCosSs[i].isEquiped = false;
        }
        
        userCosS.isEquiped = true;
        UiLobby.ins.character.ApplyCostume(cInfo, userCosS, false);
    }
}
