using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The shop's items in the order the billing plug-in's settings list their SKUs: remove ads,
    /// the coin multiplier, a box pack.</summary>
    static readonly (string sku, string name, string ko, string en)[] shopItems =
    {
        ("remove_ads", "item_removeAd", "광고 제거", "Remove ads"),
        ("coin_x2", "item_coinX2", "코인 2배", "Coins x2"),
        ("box_10", "item_box10", "상자 10개", "10 boxes"),
    };

    /// <summary>Blank icons for the coin, each consumable and each costume piece, where the game loads them.</summary>
    static void ShopArt()
    {
        foreach (var c in Consumable.infos) Host.RegisterResource("consumable/" + c.id, Art<Sprite>(c.id.ToString()));
        foreach (var info in Costume.infos.SelectMany(s => s.costumes))
            Host.RegisterResource("costume/" + info.texName + info.type + "Icon", Art<Sprite>(info.texName + info.type));
    }

    /// <summary>The random box: a button that opens a box (OnClick_open), its count, time left, glow and
    /// the open-all button.</summary>
    static UiRandomBoxBtn RandomBoxBtn(Transform canvas)
    {
        var btn = Btn("btn_randomBox", canvas);
        var box = btn.gameObject.AddComponent<UiRandomBoxBtn>();
        btn.onClick.AddPersistentListener(box, nameof(UiRandomBoxBtn.OnClick_open));
        var t = box.transform;
        var openAll = Btn("btn_openAll", t, box, nameof(UiRandomBoxBtn.OnClick_openAll), "모두 열기", "Open all");
        return box.Set("ptc", Node("ptc", t).AddComponent<ParticleSystem>()).Set("txt_leftT", Label("txt_leftT", t))
            .Set("txt_cnt", Label("txt_cnt", t)).Set("glossGo", Add<Image>("img_gloss", t).gameObject).Set("openAllBtnGo", openAll.gameObject);
    }

    /// <summary>The shop tab: the ad box button (UiLobby.OnClick_adShopBox) and the in-app items, each with
    /// its price on the buy button, which asks IAPManager to buy its SKU.</summary>
    static void ShopPanel(RectTransform panel, UiLobby ui)
    {
        var adBox = Btn("btn_adBox", panel, ui, nameof(UiLobby.OnClick_adShopBox));
        ui.Set("btn_adBox", adBox).Set("txt_adBoxBtn", Label("txt_adBoxBtn", adBox.transform));

        var list = Add<VerticalLayoutGroup>("root_items", panel).transform;
        var iap = Node("IAPManager", panel).AddComponent<IAPManager>();
        var items = new List<IAPManager.Item>();
        foreach (var (sku, name, ko, en) in shopItems)
        {
            AndroidInAppPurchaseManager.Client.AddProduct(sku);
            var row = Node(name, list);
            Say("txt_name", row.transform, ko, en);
            var buy = Btn("btn_buy", row.transform);
            buy.onClick.AddPersistentListener(iap, nameof(IAPManager.OnClick_purchase), sku);
            items.Add(new IAPManager.Item { sku = sku, txt_price = Label("txt_price", buy.transform), btn_buy = buy });
        }
        items[0].isRemoveAd = true;
        items[1].goldMulti = 2f;
        items[2].itemBoxCnt = 10;
        items[2].isConsumable = true;
        iap.Set("items", items);
    }

    /// <summary>GameInfo's icons, and the box popup: the box button deals the cards, four card slots (slot 0
    /// the template that UiGamble copies), the close button.</summary>
    static void Gamble(Transform canvas)
    {
        var info = new GameObject("GameInfo").AddComponent<GameInfo>();
        info.icon_coin = Art<Sprite>("icon_coin");
        info.icon_soul = Art<Sprite>("icon_soul");

        var gamble = Node("UiGamble", canvas).AddComponent<UiGamble>();
        var root = Add<Image>("root", gamble.transform).rectTransform;
        var box = Btn("btn_box", root, gamble, nameof(UiGamble.OnClick_box), "상자 열기", "Open the box");
        var card = GambleItem(root);
        var close = Btn("btn_close", root, gamble, nameof(UiGamble.OnClick_close), "닫기", "Close");
        gamble.uiItems = new UiGambleItem[4];
        gamble.uiItems[0] = card;
        gamble.Set("btn_box", box).Set("btn_close", close).Set("rootRt", root);
    }

    /// <summary>A card: a click reveals it; the cover ("?") hides its face until then.</summary>
    static UiGambleItem GambleItem(Transform parent)
    {
        var btn = Btn("card", parent);
        var card = btn.gameObject.AddComponent<UiGambleItem>();
        btn.onClick.AddPersistentListener(card, nameof(UiGambleItem.OnClickToReveal));
        var t = card.transform;
        card.rt = (RectTransform)t;
        var bg = Add<Image>("img_iconBg", t);
        card.Set("img_iconBg", bg).Set("img_icon", Add<Image>("img_icon", bg.transform)).Set("txt_category", Label("txt_category", t))
            .Set("txt_name", Label("txt_name", t)).Set("txt_desc", Label("txt_desc", t)).Set("txt_quantity", Label("txt_quantity", t));
        var stars = Add<HorizontalLayoutGroup>("stars", t);
        var news = Add<Image>("img_new", t).rectTransform;
        Label("txt", news, "NEW");
        var lvUp = Add<Image>("img_lvUp", t).rectTransform;
        Label("txt", lvUp, "LV UP");
        var cover = Add<Image>("img_cover", t);
        Label("txt", cover.transform, "?");
        return card.Set("lg", stars).Set("starGos", Enumerable.Range(0, 5).Select(i => Add<Image>("img_star", stars.transform).gameObject).ToArray())
            .Set("rt_new", news).Set("rt_lvUP", lvUp).Set("img_cover", cover).Set("c_coin", new Color(1f, 0.8f, 0.2f, 1f))
            .Set("c_consumable", new Color(0.3f, 0.7f, 1f, 1f)).Set("c_costume", new Color(0.7f, 0.4f, 1f, 1f));
    }
}
