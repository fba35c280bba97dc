using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

/// <summary>
/// One row for a stat upgrade, showing the price and a buy button.
/// </summary>
public class UiUpgradableLi : MonoBehaviour
{
    //================================================================================
    // variable
    //================================================================================
    public RectTransform rt;

    [SerializeField]
    private Image img_icon;
    [SerializeField]
    private Text txt_name;
    [SerializeField]
    private Text txt_desc;
    [SerializeField]
    private Text txt_price;
    [SerializeField]
    private Button btn_upgrade;



    //=============================================================================
    [HideInInspector]
    public Character.Stat stat;
    private float price;



    //================================================================================
    // Function
    //================================================================================

    public void Init(Character.Stat _stat)
    {
        //이 코드는 Init 함수로, 특정한 캐릭터의 스탯 정보를 초기화하는 함수입니다
        //입력으로 받은 _stat을 통해 스탯 정보를 초기화하고, 아이콘, 이름, 설명 등 UI 요소에 값을 설정합니다
        //스탯이 최대치에 도달했으면 버튼을 비활성화하고, 아니면 가격을 표시하며 유저의 코인이 가격 이상일 때만 버튼을 활성화합니다
        stat = _stat;
        price = stat.GetPrice();
        txt_name.text = stat.GetName();
        // [m] is replaced with the stat's m value and [%] with that value times 100, so 0.25 shows
        // as 25.
        txt_desc.text = stat.GetDesc().Replace("[m]", stat.m.ToString("0.###"));
        txt_desc.text = txt_desc.text.Replace("[%]", (stat.m * 100).ToString("0.###"));
        img_icon.sprite = _stat.GetIcon();

        // A stat with lvFactor 0 or more is full when max is positive and m reaches max; a stat
        // with negative lvFactor is full when m reaches min.
        if (_stat.max > 0 && _stat.lvFactor >= 0 && _stat.m >= _stat.max ||
           _stat.lvFactor < 0 && _stat.m <= _stat.min)
        {
            txt_price.text = JLang.Get("최대치 도달", "Max");
            btn_upgrade.interactable = false;
        }
        else
        {
            txt_price.text = JMethod.ToKmbPositiveOnly(stat.GetPrice());
            // The button state is set only on Init, so a change in coins elsewhere is not picked
            // up until the row is built again.
            btn_upgrade.interactable = User.ins.s.coin >= price;
        }
    }

    //================================================================================
    // Event Method
    //================================================================================

    public void OnClick_upgrade()
    {
        // The coin check is repeated here since the button state can be out of date.
        if (User.ins.s.coin >= price)
        {
            // Paid first: the rebuild below can re-Init this row (a costume bonus on the stat), which
            // sets price to the next level's.
            User.ins.s.coin -= price;
            stat.l++;

            // The character is rebuilt before Init so the row shows the new stat value and price.
            LobbyManager.ins.lCharacter.Init(User.ins.s.characterS);

            LobbyManager.ins.OnCoinChanged();

            Init(stat);
        }
    }
}
