/*
 * Covers the lobby: its startup state, stat upgrades and prices, costume equipping and set
 * bonuses, tabs, the quest balloon, leaderboards, saving, quitting, ad layout and the move to a
 * round. Tests edit the save through Game.Lobby's callback before the lobby loads and wait half a
 * second for it to settle. They then click named UI objects and read back the save, the
 * character's stats or the text shown. Actions that only print, such as opening a URL or a board,
 * are checked through Log.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using T = Character.Stat.Type;

public class LobbyTests
{
    /// <summary>
    /// Path prefix of the upgrade list; its rows are numbered from #0.
    /// </summary>
    const string Rows = "root_upLi/";
    static Button Button(string path) { return Program.Find(path).GetComponent<Button>(); }
    static Character.Stat Stat(User.S s, T t) { return s.characterS.stats.Find(x => x.t == t); }
    static Costume.S Piece(int set, Costume.Type type) { return User.ins.s.characterS.costumeSs.Find(c => c.setId == set && c.type == type); }
    /// <summary>
    /// Reads m of the lobby character's stat of type t, the value the tests compare against
    /// expected totals.
    /// </summary>
    static float M(T t) { return LobbyManager.ins.lCharacter.statsD[t].m; }
    static float SkillLv(string id) { return User.ins.s.characterS.skillSs.Find(x => x.id == id).l; }
    static float Alpha(string panel) { return GameObject.Find(panel).GetComponent<CanvasGroup>().alpha; }
    static void Key(string key) { Game.Command("key " + key); Game.Wait(0.1f); }

    /// <summary>What the game logs while act runs.</summary>
    static string Log(Action act)
    {
        // Console output goes to a buffer and is restored in finally, so a failing act still
        // leaves the console as it was.
        var stdout = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { act(); } finally { Console.SetOut(stdout); }
        return log.ToString();
    }

    [Fact]
    public void StartShowsVersionCoinsConsumablesAndRowsThenTheStartButton()
    {
        Game.Lobby();
        // The start button stays off until the lobby has had half a second.
        Assert.False(Button("btn_start").interactable);
        Game.Wait(0.5f);
        Assert.True(Button("btn_start").interactable);
        Assert.Equal("1", Game.Text("txt_version"));
        Assert.Equal("1K", Game.Text("txt_coin"));
        var lines = Game.Show().Split('\n');
        Assert.Equal(5, lines.Count(l => l.Contains("/txt_quantity: 1")));
        // The lobby lists 22 upgrade rows and 27 costume sets.
        Assert.Equal(22, lines.Count(l => l.Contains("/upLi(Clone)#") && l.Contains("/txt_name: ")));
        Assert.Equal(27, lines.Count(l => l.Contains("/costumeLi(Clone)#") && l.Contains("/root/txt_name: ")));
    }

    [Fact]
    public void UpgradePaysRaisesTheStatAndRefreshesEveryRow()
    {
        // With 40 coins, the first upgrade costs 30: HP goes to level 2, coins to 10, and max HP
        // from 103 to 113. The second row then turns off, and its click changes nothing.
        Game.Lobby(s => s.coin = 40);
        Game.Wait(0.5f);
        Assert.True(Button(Rows + "upLi(Clone)#1/btn_upgrade").interactable);
        Game.Click(Rows + "upLi(Clone)#0/btn_upgrade");
        Assert.Equal(2, Stat(User.ins.s, T.Hp).l);
        Assert.Equal(10f, User.ins.s.coin);
        Assert.Equal(113f, M(T.Hp));
        Assert.Equal("Max HP 113", Game.Text(Rows + "upLi(Clone)#0/txt_desc"));
        Assert.Equal("10", Game.Text("txt_coin"));
        Assert.False(Button(Rows + "upLi(Clone)#1/btn_upgrade").interactable);

        Game.Click(Rows + "upLi(Clone)#1/btn_upgrade");
        Assert.Equal(1, Stat(User.ins.s, T.HpRegen).l);
        Assert.Equal(10f, User.ins.s.coin);
    }

    [Fact]
    public void PriceGrowsThreePercentALevelAndAFullStatIsNotForSale()
    {
        Game.Lobby(s => { Stat(s, T.MovingSpeed).l = 150; Stat(s, T.SAtkCool).l = 100; });
        Game.Wait(0.5f);
        var hp = Stat(User.ins.s, T.Hp);
        Assert.Equal(30f, hp.GetPrice());
        hp.l = 11;
        // At level 11 the price is 30 × 1.03^10, about 40.32.
        Assert.Equal(30f * Mathf.Pow(1.03f, 10), hp.GetPrice());
        // MovingSpeed at level 150 and SAtkCool at 100 give 20 and 5. Rows #3 and #12 then show
        // Max and cannot be pressed.
        Assert.Equal(20f, M(T.MovingSpeed));
        Assert.Equal(5f, M(T.SAtkCool));
        foreach (var row in new[] { "upLi(Clone)#3", "upLi(Clone)#12" })
        {
            Assert.Equal("Max", Game.Text(Rows + row + "/btn_upgrade/txt_price"));
            Assert.False(Button(Rows + row + "/btn_upgrade").interactable);
        }
    }

    [Fact]
    public void EquippingAnOwnedPieceTakesOffItsTypeAndAppliesItsBonus()
    {
        Game.Lobby(s => s.characterS.costumeSs.Find(c => c.setId == 2 && c.type == Costume.Type.Head).l = 1);
        Game.Wait(0.5f);
        const string head = "costumeLi(Clone)#2/root/pieces/head/";
        Assert.Equal("Bear Mask", Game.Text(head + "txt_name"));
        // Pieces not yet owned show ??? instead of a name.
        Assert.Equal("???", Game.Text("costumeLi(Clone)#2/root/pieces/body/txt_name"));
        Assert.Equal(103f, M(T.Hp));

        Game.Click("tgl_costume");
        // Equipping set 2's head takes set 0's head off. It raises max HP from 103 to 122, gives
        // PunchFire level 1 and swaps which head renderer is active.
        Game.Click(head + "btn_equip");
        Assert.False(Piece(0, Costume.Type.Head).isEquiped);
        Assert.True(Piece(2, Costume.Type.Head).isEquiped);
        Assert.Equal(122f, M(T.Hp));
        Assert.Equal(1f, SkillLv(Skill.PunchFire));
        Assert.NotNull(Program.Find(head + "btn_equiped"));
        Assert.NotNull(Program.Find("costumeLi(Clone)#0/root/pieces/head/btn_equip"));
        var renderers = LobbyManager.ins.lCharacter.renderers;
        Assert.True(renderers.Find(r => r.name == "beardall_head").gameObject.activeSelf);
        Assert.False(renderers.Find(r => r.name == "0_head").gameObject.activeSelf);
    }

    [Fact]
    public void TheSetBonusNeedsThreeOwnedPieces()
    {
        // With set 1's three non-accessory pieces, speed stays 10 and the effect text asks for
        // pieces. Adding the accessory gives 11 (10% up) and RangeShuriken level 2.
        Game.Lobby(s => s.characterS.costumeSs.FindAll(c => c.setId == 1 && c.type != Costume.Type.Accesary).ForEach(c => c.l = 1));
        Game.Wait(0.5f);
        const string effect = "costumeLi(Clone)#1/root/txt_effect";
        Assert.Equal(10f, M(T.MovingSpeed));
        Assert.Equal("Set effect : 3 pieces need to activate", Game.Text(effect));

        Piece(1, Costume.Type.Accesary).l = 1;
        // Stats and set rows are rebuilt by hand after the save edit, the character first.
        LobbyManager.ins.lCharacter.Init(User.ins.s.characterS);
        UiLobby.ins.UpdateAllCostumeSetLis();
        Assert.Equal(11f, M(T.MovingSpeed), 3);
        Assert.Equal(2f, SkillLv(Skill.RangeShuriken));
        Assert.Equal("Shurikens +2\nFast runner +10% up", Game.Text(effect));
    }

    [Fact]
    public void ATabShowsItsPanelAndHidesTheOthers()
    {
        Game.Lobby();
        Game.Wait(0.5f);
        Assert.Equal(new[] { 1f, 0f, 0f }, new[] { Alpha("panel_upgrade"), Alpha("panel_costume"), Alpha("panel_shop") });
        Game.Click("tgl_costume");
        Assert.Equal(new[] { 0f, 1f, 0f }, new[] { Alpha("panel_upgrade"), Alpha("panel_costume"), Alpha("panel_shop") });
        // Buttons on the hidden upgrade panel stop being interactable.
        Assert.False(Button(Rows + "upLi(Clone)#0/btn_upgrade").IsInteractable());
        Game.Click("tgl_shop");
        Game.Wait(0.1f);
        Assert.Equal(new[] { 0f, 0f, 1f }, new[] { Alpha("panel_upgrade"), Alpha("panel_costume"), Alpha("panel_shop") });
        Assert.Equal("Take", Game.Text("txt_adBoxBtn"));
    }

    [Fact]
    public void TheRateQuestOpensTheStorePageThenPaysItsCube()
    {
        Game.Lobby();
        Game.Wait(0.5f);
        Assert.Equal("Great load, Please click me and rate this game.\nWe will devote 1 magic cubes as offering.", Game.Text("txt_balloon"));
        // The first click on the rate quest only opens the store URL, logged as OpenURL. The
        // second pays one cube and plays a burst of 11, and the balloon moves on to the 500 m
        // quest.
        Assert.Contains("OpenURL: " + GPSManager.ins.url, Log(() => Game.Click("btn_quest")));
        Assert.Equal("Great load, We prepared 1 magic cube as offering. Please click me.", Game.Text("txt_balloon"));

        var cubes = User.ins.s.adBox;
        var burst = GameObject.Find("fx_cube").GetComponent<UiAboveGoldBurst>();
        Game.Click("btn_quest");
        Assert.Equal(cubes + 1, User.ins.s.adBox);
        Assert.Equal(11, burst.pool.Count);
        Assert.StartsWith("Great load, Please run over 500 m.", Game.Text("txt_balloon"));
    }

    [Fact]
    public void AQuestCompletedByItsRecordPaysItsCoinsOnce()
    {
        // A saved best distance of 600 completes the 500 m quest as the lobby loads. Two clicks
        // still pay its 300 coins only once.
        Game.Lobby(s => { s.quests[0].cpl = s.quests[0].rwd = true; s.records.Find(r => r.id == User.Record.Id.MaxDist).val = 600; });
        Game.Wait(0.5f);
        Assert.True(User.ins.s.quests[1].cpl);
        Assert.Equal("Great load, We prepared 300 G as offering. Please click me.", Game.Text("txt_balloon"));
        var coin = User.ins.s.coin;
        Game.Click("btn_quest");
        Game.Click("btn_quest");
        Assert.Equal(coin + 300, User.ins.s.coin);
        Assert.True(User.ins.s.quests[1].rwd);
        Assert.Equal(11, GameObject.Find("fx_gold").GetComponent<UiAboveGoldBurst>().pool.Count);
    }

    [Fact]
    public void TheClickPaysTheCompletedQuestTheBalloonOffersPastAnUnfinishedOne()
    {
        // Quest 1 is still open, but a combo record of 30 completes quest 2. The balloon offers
        // its 500 and the click pays quest 2, after which the balloon returns to quest 1.
        Game.Lobby(s => { s.quests[0].cpl = s.quests[0].rwd = true; s.records.Find(r => r.id == User.Record.Id.MaxCombo).val = 30; });
        Game.Wait(0.5f);
        Assert.False(User.ins.s.quests[1].cpl);
        Assert.Equal("Great load, We prepared 500 G as offering. Please click me.", Game.Text("txt_balloon"));
        var coin = User.ins.s.coin;
        Game.Click("btn_quest");
        Assert.Equal(coin + 500, User.ins.s.coin);
        Assert.True(User.ins.s.quests[2].rwd);
        Assert.StartsWith("Great load, Please run over 500 m.", Game.Text("txt_balloon"));
    }

    [Fact]
    public void SetsUnlockFiveEvery500UpToTheLastSet()
    {
        // Five sets unlock per 500: at 1250 the last index is 14. From 2500 on it is the last set,
        // and larger values stay in range.
        Assert.Equal(14, Costume.Set.GetMaxIdx(1250));
        Assert.Equal(Costume.infos.Count - 1, Costume.Set.GetMaxIdx(2500));
        Assert.NotNull(Costume.infos[Costume.Set.GetMaxIdx(5000)]);
    }

    [Fact]
    public void ABetterRecordCompletesTheCurrentQuest()
    {
        Game.Lobby(s => s.quests[0].cpl = true);
        var quests = User.ins.s.quests;
        var dist = User.ins.records[User.Record.Id.MaxDist];
        Assert.Same(quests[1], User.ins.curQuest);
        // Set returns true only on an improvement: 499 beats 0, and 400 does not beat 499.
        // Reaching 500 completes the 500 m quest and moves curQuest on.
        Assert.True(dist.Set(499));
        Assert.False(quests[1].cpl);
        Assert.False(dist.Set(400));
        Assert.True(dist.Set(500));
        Assert.True(quests[1].cpl);
        Assert.Same(quests[2], User.ins.curQuest);
    }

    [Fact]
    public void RankingSubmitsTheBestDistanceAndShowsTheBoard()
    {
        Game.Lobby(s => s.records.Find(r => r.id == User.Record.Id.MaxDist).val = 1234);
        Game.Wait(0.5f);
        var log = Log(() => Game.Click("btn_ranking"));
        Assert.Contains("Leaderboard distance:", log);
        Assert.Contains("1. Player 1234", log);
    }

    [Fact]
    public void BoardsRankOtherPlayersAndTheMiniLeaderboardCentresOnThePlayerWhoRisesPastTheNextScore()
    {
        var save = Game.Lobby(s => s.isTutoDone = true);
        // Board entries are tab-separated lines of board id, name and score in the save folder.
        File.WriteAllLines(Path.Combine(save, "leaderboards.txt"), new[] { "Dee 10", "Player 50", "Ann 5000", "Cid 40", "Bob 100" }
            .Select(l => GPSManager.leaderBoard_distnaceId + "\t" + l.Replace(' ', '\t')));
        Game.Wait(0.5f);
        var log = Log(() => Game.Click("btn_ranking"));
        // The board is ordered by score, highest first, and ranked from 1.
        Assert.Contains(string.Join(Environment.NewLine, "1. Ann 5000", "  2. Bob 100", "  3. Player 50", "  4. Cid 40", "  5. Dee 10"), log);
        Game.StartRound();
        string Row(int i, string text) { return Game.Text("UiMiniLeaderboardLi#" + i + "/" + text); }
        string Rows() { return string.Join(" | ", Enumerable.Range(0, 3).Select(i => Row(i, "txt_rank") + " " + Row(i, "txt_playerName") + " " + Row(i, "txt_score"))); }
        // The mini leaderboard shows three rows with the player highlighted in the middle. After
        // the 10 s submission the player's distance, now above 100, moves it to rank 2.
        Assert.Equal("2 Bob 100 | 3 Player 50 | 4 Cid 40", Rows());
        Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(i => Program.Find("UiMiniLeaderboardLi#" + i + "/img_highlight").GetComponent<Image>().enabled));
        Game.Wait(10.2f);
        Assert.Equal("1 Ann 5000 | 2 Player " + (long)User.ins.records[User.Record.Id.MaxDist].Get() + " | 3 Bob 100", Rows());
    }

    [Fact]
    public void SaveWritesTheSaveAndDeleteSaveRemovesItAndQuits()
    {
        Game.Lobby();
        Game.Wait(0.5f);
        User.ins.s.coin = 4321;
        Game.Click("btn_save");
        // Saving writes the coins into the PlayerPrefs entry and a snapshot file. Deleting removes
        // both and asks to quit.
        Assert.Contains("\"coin\":4321", PlayerPrefs.GetString(GPSManager.autoSave));
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "snapshots", GPSManager.autoSave + ".json")));
        Game.Click("btn_deleteSave");
        Assert.True(Host.quitRequested);
        Assert.False(PlayerPrefs.HasKey(GPSManager.autoSave));
        Assert.False(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "snapshots", GPSManager.autoSave + ".json")));
    }

    [Fact]
    public void EscapeAsksToQuitNoHidesYesQuits()
    {
        Game.Lobby();
        Game.Wait(0.5f);
        Assert.Null(Program.Find("UiQuit/root"));
        Key("Escape");
        Assert.NotNull(Program.Find("UiQuit/root"));
        Game.Click("btn_no");
        Assert.Null(Program.Find("UiQuit/root"));
        Key("Escape");
        Game.Click("btn_yes");
        Assert.True(Host.quitRequested);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WithoutAdsTheAdBackgroundGoesAndThePanelsGoDown(bool adFree)
    {
        Game.Lobby(s => s.isAdDisabled = adFree);
        Game.Wait(0.1f);
        Assert.Equal(!adFree, Program.Find("img_adBg") != null);
        // With ads, the panels sit 150 up and the camera at height 1.2; without them, at 0 and
        // 0.9.
        Assert.Equal(adFree ? 0f : 150f, ((RectTransform)GameObject.Find("root_panels").transform).offsetMin.y);
        Assert.Equal(adFree ? 0.9f : 1.2f, Camera.main.transform.position.y, 3);
    }

    [Fact]
    public void StartGoesThroughTheTipsToTheGame()
    {
        Game.Lobby();
        Game.Wait(0.5f);
        Game.Click("btn_start");
        Game.Wait(0.5f);
        Assert.Equal(Loading.Load, Host.activeScene);
        // The loading scene shows one of the tips and holds past 4.5 s, reaching the game by 5.5
        // s.
        Assert.Contains(Loading.tips, t => JLang.ToStr(t) == Game.Text("txt_tip"));
        Game.Wait(4);
        Assert.Equal(Loading.Load, Host.activeScene);
        Game.Wait(1);
        Assert.Equal(Loading.Game, Host.activeScene);
    }
}
