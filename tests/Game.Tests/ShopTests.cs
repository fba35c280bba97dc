using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// The first card sits under root and three clones follow, one path per dealt card.
    /// </summary>
    static readonly string[] Cards = { "root/card", "card(Clone)#0", "card(Clone)#1", "card(Clone)#2" };
    static User.S S { get { return User.ins.s; } }
    static string Card(int i, string field) { return ((Text)UiGamble.ins.uiItems[i].Get(field)).text; }
    /// <summary>
    /// Takes the last space-separated word of the description as the coin amount, which holds only
    /// for coin cards.
    /// </summary>
    static float Coins(int i) { return float.Parse(Card(i, "txt_desc").Split(' ').Last()); }
    static double MinutesLeft() { return (S.nextAdBoxOpenTime - DateTime.UtcNow).TotalMinutes; }

    /// <summary>
    /// Searches every set's costumes for the first one with that name, and throws if none matches.
    /// It pairs that costume with the save's state for the same set id and type, which is null when
    /// the save has no such piece.
    /// </summary>
    static (Costume.Set.Info set, Costume.Info info, Costume.S s) Piece(string name)
    {
        var (set, info) = Costume.infos.SelectMany(x => x.costumes.Select(c => (x, c))).First(x => x.c.name == name);
        return (set, info, S.characterS.costumeSs.Find(c => c.setId == set.id && c.type == info.type));
    }

    /// <summary>The box button deals the cards; each is clicked, then close.</summary>
    static void OpenRevealClose()
    {
        Game.Click("btn_box");
        Game.Wait(0.3f);
        foreach (var card in Cards) Game.Click(card);
        Game.Wait(0.3f);
        Game.Click("btn_close");
        Game.Wait(0.3f);
    }

    /// <summary>Deals that many boxes straight through the game code and reads their cards.</summary>
    static List<(string kind, string name, string quantity, float coin)> Deal(int boxes)
    {
        var cards = new List<(string, string, string, float)>();
        for (int b = 0; b < boxes; b++)
        {
            // ShowBox runs before ShowCards for each box, and the four cards are read before any
            // of them is revealed.
            UiGamble.ins.ShowBox();
            UiGamble.ins.ShowCards();
            for (int i = 0; i < 4; i++)
                cards.Add((Card(i, "txt_category"), Card(i, "txt_name"), Card(i, "txt_quantity"), Card(i, "txt_category") == "G" ? Coins(i) : 0));
        }
        return cards;
    }

    [Fact]
    public void TheOnlyFreeBoxPlaysAnAdAndIsUsedOnCloseOtherBoxesOpenAtOnce()
    {
        Game.Lobby();
        Game.Wait(1.1f);
        Assert.Equal("1", Game.Text("btn_randomBox/txt_cnt"));
        Assert.Equal("Free(AD)", Game.Text("txt_leftT"));
        Game.Click("btn_randomBox");
        Assert.NotNull(Program.Find("UiGamble/root/btn_box"));
        // The box is open but the free count is still 1, because it is spent only when the box
        // closes.
        Assert.Equal(1f, S.adBox);
        OpenRevealClose();
        Assert.Null(Program.Find("UiGamble/root"));
        Assert.Equal(0f, S.adBox);
        Assert.Equal("0", Game.Text("btn_randomBox/txt_cnt"));
        // The next free box is about an hour off, so the timer reads 00:59:.
        Assert.StartsWith("00:59:", Game.Text("txt_leftT"));

        Game.Lobby(s => s.adBox = 2);
        Game.Wait(1.1f);
        // With two boxes in the save the lobby counts 3 and shows no timer text. Opening one goes
        // straight to the box and leaves adBox at 2.
        Assert.Equal("3", Game.Text("btn_randomBox/txt_cnt"));
        Assert.Equal("", Game.Text("txt_leftT"));
        Game.Click("btn_randomBox");
        Assert.Equal(2f, S.adBox);
        Assert.NotNull(Program.Find("UiGamble/root/btn_box"));
    }

    [Fact]
    public void EachRevealedCardGrantsWhatItShowsAndTheFourthBringsClose()
    {
        Game.Lobby(s => s.adBox = 1);
        Game.Wait(0.5f);
        Game.Click("btn_randomBox");
        Game.Click("btn_box");
        Game.Wait(0.3f);
        Assert.Null(Program.Find("btn_box"));
        var kinds = new HashSet<string>();
        for (int i = 0; i < 4; i++)
        {
            Assert.Null(Program.Find("btn_close"));
            // Before each reveal the card still shows its "?" cover and there is no close button
            // yet.
            Assert.Equal("?", Game.Text(Cards[i] + "/img_cover/txt"));
            // Coin, the consumable total and costume progress are noted first so the reveal's
            // effect can be measured.
            var (coin, items) = (S.coin, S.consumables.Sum(c => c.q));
            var kind = Card(i, "txt_category");
            var piece = kind == "C" ? Piece(Card(i, "txt_name")) : default;
            // Level times ten plus progress is kept as one number, so a reveal that levels the
            // piece up still counts as a change. For example, 1·10+8 = 18 becomes 2·10+0 = 20.
            var progress = kind == "C" ? piece.s.l * 10 + piece.s.lProgress : 0;
            Game.Click(Cards[i]);
            Game.Wait(0.3f);
            Assert.Null(Program.Find(Cards[i] + "/img_cover"));
            kinds.Add(kind);
            if (kind == "G") Assert.Equal(coin + Coins(i), S.coin);
            if (kind == "I") Assert.Equal(items + 1, S.consumables.Sum(c => c.q));
            if (kind == "C")
            {
                Assert.NotEqual(progress, piece.s.l * 10 + piece.s.lProgress);
                var row = "costumeLi(Clone)#" + piece.set.id + "/root/pieces/" + piece.info.type.ToString().ToLower() + "/txt_lvProgress";
                Assert.Equal(piece.s.lProgress + "/10", Game.Text(row));
            }
        }
        // Across the four cards every kind appears, so the set holds exactly C, G and I.
        Assert.Equal(new[] { "C", "G", "I" }, kinds.OrderBy(k => k));
        Game.Click("btn_close");
        Game.Wait(0.3f);
        Assert.Null(Program.Find("UiGamble/root"));
    }

    [Fact]
    public void TheShopAdBoxOpensAfterTheAdAndItsCloseSetsTheHour()
    {
        Game.Lobby();
        Game.Wait(0.5f);
        Game.Click("tgl_shop");
        Game.Wait(0.1f);
        Assert.Equal("Take", Game.Text("txt_adBoxBtn"));
        Game.Click("btn_adBox");
        Assert.NotNull(Program.Find("UiGamble/root/btn_box"));
        OpenRevealClose();
        // Closing the shop box spends both the box and the free ad count and starts the hour. The
        // shop button then shows the timer and is disabled, and the lobby count drops to 0.
        Assert.Equal((0f, 0), (S.adBox, S.freeAdCnt));
        Assert.InRange(MinutesLeft(), 59, 60);
        Assert.StartsWith("00:59:", Game.Text("txt_adBoxBtn"));
        Assert.False(Program.Find("btn_adBox").GetComponent<Button>().interactable);
        Assert.Equal("0", Game.Text("btn_randomBox/txt_cnt"));
    }

    [Fact]
    public void PricesComeFromTheStoreAndAnUnpaidPurchaseFailsWithItsToast()
    {
        Game.Lobby();
        Game.Wait(0.5f);
        Game.Click("tgl_shop");
        // The three buy buttons show the prices the store returns.
        Assert.Equal(new[] { "$0.99", "$1.99", "$2.99" }, new[] { "item_removeAd", "item_coinX2", "item_box10" }.Select(i => Game.Text(i + "/btn_buy/txt_price")));
        Game.Click("item_removeAd/btn_buy");
        Game.Wait(0.5f);
        // An unpaid purchase shows its toast, grants no ad removal and keeps the ad background.
        // The toast is gone two seconds after the click (0.5 + 1.5).
        Assert.Equal("Purchase fail - unpaid", Game.Text("cg_toast/txt_toast"));
        Assert.False(S.isAdDisabled);
        Assert.NotNull(Program.Find("img_adBg"));
        Game.Wait(1.5f);
        Assert.Null(Program.Find("cg_toast"));
    }

    [Fact]
    public void APaidPurchaseGrantsItsItemAndSaves()
    {
        Game.Lobby();
        Game.Wait(0.5f);
        Game.Click("tgl_shop");
        // This static flag makes the store report payment, so the clicks below complete at once.
        AndroidInAppPurchaseManager.TestPaid = true;
        Game.Click("item_removeAd/btn_buy");
        Assert.True(S.isAdDisabled);
        Assert.Null(Program.Find("img_adBg"));
        // With ads removed the ad background is gone and the panels' bottom offset goes back to 0.
        Assert.Equal(0f, ((RectTransform)GameObject.Find("root_panels").transform).offsetMin.y);
        Assert.Equal("Purchased", Game.Text("item_removeAd/btn_buy/txt_price"));
        Assert.False(Program.Find("item_removeAd/btn_buy").GetComponent<Button>().interactable);
        Game.Click("item_coinX2/btn_buy");
        Assert.Equal(2f, S.coinMultiByIap);
        var boxes = S.adBox;
        Game.Click("item_box10/btn_buy");
        // The ten-box pack adds to the saved count and stays for sale at its price, unlike the
        // one-time ad removal.
        Assert.Equal(boxes + 10, S.adBox);
        Assert.Equal("$2.99", Game.Text("item_box10/btn_buy/txt_price"));
        // The autosave string is JSON and whole floats are written with a trailing .0. So 1 box
        // plus 10 is expected as "adBox":11.0.
        var saved = PlayerPrefs.GetString(GPSManager.autoSave);
        Assert.Contains("\"isAdDisabled\":true", saved);
        Assert.Contains("\"coinMultiByIap\":2.0", saved);
        Assert.Contains("\"adBox\":" + (boxes + 10) + ".0", saved);
    }

    [Fact]
    public void ARewardedAdIsAlwaysReadyAndWithAdsRemovedNoBannerNorAdIsShown()
    {
        Game.Lobby();
        bool done = false;
        // The callback has already run when StartCoroutine returns, so the rewarded ad counts as
        // ready and finished without any waiting.
        AdManager.ins.StartCoroutine(AdManager.ins.IEnum_showUnityAdWhenReady(() => done = true, null, null, "rewardedVideo"));
        Assert.True(Advertisement.isInitialized);
        Assert.True(done);

        // Reloading with ads removed leaves Advertisement uninitialised and labels the free box
        // "Free". The box opens without an ad, and no banner shows once the game scene loads.
        Game.Lobby(s => s.isAdDisabled = true);
        Assert.False(Advertisement.isInitialized);
        Game.Wait(0.5f);
        Assert.Equal("Free", Game.Text("txt_leftT"));
        Game.Click("btn_randomBox");
        Assert.NotNull(Program.Find("UiGamble/root/btn_box"));
        Game.Click("btn_start");
        Game.Wait(0.5f);
        Assert.Equal(Loading.Load, Host.activeScene);
        Assert.False(Advertisement.Banner.isShowing);
    }

    [Fact]
    public void ABoxRollsCoinsConsumablesAndCostumePieces()
    {
        Game.Lobby();
        // Ten boxes give 40 cards, and between 12 and 28 of them must be coin cards.
        var cards = Deal(10);
        Assert.Equal(new[] { "C", "G", "I" }, cards.Select(c => c.kind).Distinct().OrderBy(k => k));
        Assert.InRange(cards.Count(c => c.kind == "G"), 12, 28);
        var consumables = Consumable.infos.Select(c => c.GetName()).ToList();
        foreach (var c in cards)
        {
            if (c.kind == "G") Assert.Equal("Gold Coin", c.name);
            if (c.kind == "I") Assert.Contains(c.name, consumables);
            if (c.kind == "C")
            {
                Assert.NotNull(Piece(c.name).s);
                // Costume quantities read as "+n" and must lie between 5 and 14.
                Assert.InRange(int.Parse(c.quantity.TrimStart('+')), 5, 14);
            }
        }
    }

    /// <summary>
    /// With a best of 1000 each coin card gives 150 to 300, and with no best distance 25 to 50. In
    /// both rows the upper bound is twice the lower.
    /// </summary>
    [Theory]
    [InlineData(1000f, 150f, 300f)]
    [InlineData(0f, 25f, 50f)]
    public void CoinsRangeFromTheBestDistance(float best, float min, float max)
    {
        // The MaxDist record is set in the save before the lobby loads, so the deals read it.
        Game.Lobby(s => s.records.Find(r => r.id == User.Record.Id.MaxDist).val = best);
        var coins = Deal(10).Where(c => c.kind == "G").Select(c => c.coin).ToList();
        Assert.NotEmpty(coins);
        Assert.All(coins, c => Assert.InRange(c, min, max));
    }

    [Fact]
    public void ConsumableCardsForItemsNotOwnedGiveTheSaveItsOwnCopies()
    {
        Game.Lobby(s => s.consumables.Clear());
        var infoQs = Consumable.infos.Select(c => c.q).ToList();
        int revealed = 0;
        for (int box = 0; box < 10; box++)
        {
            UiGamble.ins.ShowBox();
            UiGamble.ins.ShowCards();
            for (int i = 0; i < 4; i++)
            {
                // Only consumable cards are revealed, through OnClickToReveal, with a short wait
                // for each one.
                if (Card(i, "txt_category") != "I") continue;
                UiGamble.ins.uiItems[i].OnClickToReveal();
                Game.Wait(0.3f);
                revealed++;
            }
        }
        // More reveals than catalog entries means some items repeat. Every reveal adds one to the
        // save, no save entry is a catalog info and catalog quantities are unchanged, so reveals
        // fill the save's own copies.
        Assert.True(revealed > Consumable.infos.Count);
        Assert.Equal(revealed, S.consumables.Sum(c => c.q));
        Assert.DoesNotContain(S.consumables, c => Consumable.infos.Contains(c));
        Assert.Equal(infoQs, Consumable.infos.Select(c => c.q));
    }

    [Fact]
    public void ACostumeCardOnAnOwnedPieceAddsProgressAndTenMakeALevel()
    {
        // Every piece starts at level 1 with progress 3. A quantity of 7 or more levels it up
        // while 5 or 6 does not, and ten boxes show both.
        Game.Lobby(s => s.characterS.costumeSs.ForEach(c => { c.l = 1; c.lProgress = 3; }));
        var seen = new HashSet<bool>();
        for (int box = 0; box < 10; box++)
        {
            UiGamble.ins.ShowBox();
            UiGamble.ins.ShowCards();
            for (int i = 0; i < 4; i++)
            {
                if (Card(i, "txt_category") != "C") continue;
                var piece = Piece(Card(i, "txt_name")).s;
                int before = piece.lProgress, add = int.Parse(Card(i, "txt_quantity").TrimStart('+'));
                int level = piece.l;
                UiGamble.ins.uiItems[i].OnClickToReveal();
                Game.Wait(0.3f);
                // Reaching ten levels the piece up and resets progress to 0, dropping any excess.
                // So 3 + 8 = 11 gives level 2 with progress 0, and 3 + 5 gives level 1 with
                // progress 8.
                bool up = before + add >= 10;
                seen.Add(up);
                Assert.Equal(up ? (level + 1, 0) : (level, before + add), (piece.l, piece.lProgress));
                // The level-up badge on the card shows exactly when the level rose.
                Assert.Equal(up, ((RectTransform)UiGamble.ins.uiItems[i].Get("rt_lvUP")).gameObject.activeSelf);
            }
        }
        Assert.Equal(2, seen.Count);
    }

    [Fact]
    public void TheFreeBoxComesOnceAnHourAfterTheLastIsUsed()
    {
        Game.Lobby();
        Game.Wait(0.5f);
        Game.Click("btn_randomBox");
        OpenRevealClose();
        Assert.InRange(MinutesLeft(), 59, 60);
        Game.Wait(2);
        // Two seconds later nothing has been granted, because the hour has not passed.
        Assert.Equal((0f, 0), (S.adBox, S.freeAdCnt));

        // Moving the next open time one second into the past lets the lobby grant one box and one
        // free ad count within 1.1 s. Three more seconds grant nothing further.
        S.nextAdBoxOpenTime = DateTime.UtcNow.AddSeconds(-1);
        Game.Wait(1.1f);
        Assert.Equal((1f, 1), (S.adBox, S.freeAdCnt));
        Assert.Equal("Free(AD)", Game.Text("txt_leftT"));
        Game.Wait(3);
        Assert.Equal(1f, S.adBox);
    }

    [Fact]
    public void OpenAllOpensEveryBoxButTheAdGatedOne()
    {
        Game.Lobby(s => s.adBox = 2);
        Game.Wait(0.5f);
        var coin = S.coin;
        Game.Click("btn_openAll");
        Game.Wait(1f);
        // While everything is opening the event system is gone, so no input reaches the UI.
        Assert.Null(UnityEngine.EventSystems.EventSystem.current);
        Game.Wait(10f);
        // After ten seconds the saved boxes are open and only the ad-gated free box remains, with
        // a free ad count of 1. Input is back, the box screen and the open-all button are gone,
        // and every card's cover is off.
        Assert.Equal((1f, 1), (S.adBox, S.freeAdCnt));
        Assert.NotNull(UnityEngine.EventSystems.EventSystem.current);
        Assert.Null(Program.Find("UiGamble/root"));
        Assert.Null(Program.Find("btn_openAll"));
        Assert.Equal("Free(AD)", Game.Text("txt_leftT"));
        Assert.All(UiGamble.ins.uiItems, c => Assert.False(((Image)c.Get("img_cover")).gameObject.activeSelf));
        Assert.True(S.coin > coin);
    }

    [Fact]
    public void AFailedPurchaseGrantsNothing()
    {
        Game.Lobby();
        Game.Wait(0.5f);
        Game.Click("tgl_shop");
        // The whole save is serialised and the stored autosave read before the clicks, so any
        // change in memory or on disk fails the test.
        var before = JsonConvert.SerializeObject(S);
        var saved = PlayerPrefs.GetString(GPSManager.autoSave);
        foreach (var item in new[] { "item_removeAd", "item_coinX2", "item_box10" }) Game.Click(item + "/btn_buy");
        Game.Wait(0.5f);
        Assert.Equal(before, JsonConvert.SerializeObject(S));
        Assert.Equal(saved, PlayerPrefs.GetString(GPSManager.autoSave));
        // The store client has recorded no purchase.
        Assert.Empty(AndroidInAppPurchaseManager.Client.Inventory.Purchases);
    }
}
