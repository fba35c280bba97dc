/*
 * Shows one face-down reward card. Each Init overload fills the card for a coin, consumable or
 * costume reward, puts the cover on, clears the badges and stores the reward callback.
 * OnClickToReveal flips the card open once and runs that callback. For costume cards, the callback
 * can then call ShowNotice and UpdateDescription to show what the reward changed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UiGambleItem : MonoBehaviour
{
    public RectTransform rt;

    [SerializeField]
    RectTransform rt_new;
    [SerializeField]
    RectTransform rt_lvUP;

    [SerializeField]
    Image img_cover;
    [SerializeField]
    Image img_icon;
    [SerializeField]
    Image img_iconBg;
    [SerializeField]
    Text txt_name;
    [SerializeField]
    Text txt_desc;
    [SerializeField]
    Text txt_category;
    [SerializeField]
    Text txt_quantity;
    [SerializeField]
    Color c_coin;
    [SerializeField]
    Color c_consumable;
    [SerializeField]
    Color c_costume;
    [SerializeField]
    LayoutGroup lg;
    [SerializeField]
    GameObject[] starGos;

    /// <summary>
    /// Every Init sets this and the first tap clears it, so a card grants its reward once per Init.
    /// </summary>
    bool canClick;
    Action actOnOpen;

    /// <summary>
    /// Only the costume overload sets these, and UpdateDescription relies on them, so it works only
    /// after that overload.
    /// </summary>
    Costume.Set.Info setInfo;
    Costume.Info cInfo;

    void Awake()
    {
        // The group is switched on only briefly, in the costume overload, to lay out once.
        lg.enabled = false;
    }

    public void Init(float coin, Action _actOnOpen)
    {
        actOnOpen = _actOnOpen;
        canClick = true;

        img_cover.gameObject.SetActive(true);

        txt_name.text = JLang.Get("골드코인", "Gold Coin");
        txt_desc.text = JLang.Get("골드코인", "Gold Coin") + " " + coin;
        txt_category.text = "G";
        txt_quantity.gameObject.SetActive(false);
        
        img_icon.sprite = GameInfo.ins.icon_coin;
        img_iconBg.color = c_coin;

        rt_new.gameObject.SetActive(false);
        rt_lvUP.gameObject.SetActive(false);

        for (int i = 0; i < starGos.Length; i++)
        {
            starGos[i].SetActive(false);
        }
    }

    public void Init(Consumable consumable, Action _actOnOpen)
    {
        actOnOpen = _actOnOpen;
        canClick = true;

        img_cover.gameObject.SetActive(true);

        txt_name.text = consumable.GetName();
        txt_desc.text = consumable.GetDescription();

        print(consumable.GetName());
        img_icon.sprite = consumable.GetIcon();
        img_iconBg.color = c_consumable;

        txt_category.text = "I";
        txt_quantity.gameObject.SetActive(false);

        rt_new.gameObject.SetActive(false);
        rt_lvUP.gameObject.SetActive(false);

        for (int i = 0; i < starGos.Length; i++)
        {
            starGos[i].SetActive(false);
        }
    }

    public void Init(Costume.Set.Info _setInfo, Costume.Info _cInfo, int lProgress, Action _actOnOpen)
    {
        actOnOpen = _actOnOpen;
        canClick = true;

        setInfo = _setInfo;
        cInfo = _cInfo;

        img_cover.gameObject.SetActive(true);

        txt_name.text = _cInfo.name;
        txt_category.text = "C";
        img_icon.sprite = _cInfo.GetIcon();
        img_iconBg.color = c_costume;

        txt_quantity.gameObject.SetActive(true);
        // For costumes the quantity label shows the level progress being granted, such as "+7".
        txt_quantity.text = "+" + lProgress;

        rt_new.gameObject.SetActive(false);
        rt_lvUP.gameObject.SetActive(false);

        for (int i = 0; i < starGos.Length; i++)
        {
            starGos[i].SetActive(i < setInfo.star);
        }

        lg.enabled = true;
        LayoutRebuilder.ForceRebuildLayoutImmediate(lg.GetComponent<RectTransform>());
        lg.enabled = false;
    }

    public void ShowNotice(bool _isNew, bool _isLvUp)
    {
        rt_new.gameObject.SetActive(_isNew);
        rt_lvUP.gameObject.SetActive(_isLvUp);
    }

    public void UpdateDescription()
    {
        // Matches the first entry of the same set and type, whether or not it is in use.
        var userCosS = User.ins.s.characterS.costumeSs.Find(x => x.setId == setInfo.id && x.type == cInfo.type);
        txt_desc.text = cInfo.GetDescripiton(userCosS);
    }

    public void OnClickToReveal()
    {
        if (!canClick)
            return;

        // Cleared before the tween starts, so more taps during the flip do nothing.
        canClick = false;

        // The card shrinks to zero width in 0.1 seconds; only then is the cover removed, the card
        // widens back, UiGamble counts the reveal and the reward runs.
        LeanTween.scaleX(gameObject, 0f, 0.1f).setOnComplete(() =>
        {
            img_cover.gameObject.SetActive(false);

            LeanTween.scaleX(gameObject, 1f, 0.1f).setEaseOutCubic();

            UiGamble.ins.OnOpenCard();

            if (actOnOpen != null)
                actOnOpen();
        }).setEaseInCubic();
    }
}
