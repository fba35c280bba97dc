/*
 * Exercises a round's extras through the game harness: the day clock and weather, night lighting,
 * the mini leaderboard, the freeze key, the frame and creature counters, inspector buttons and the
 * lobby's scrolling notice board. Each test starts a round or the lobby, advances simulated time
 * with Game.Wait or Host.Frame, and reads objects back by name. Inspector methods are invoked as
 * text commands through the Button helper.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ExtrasTests
{
    /// <summary>
    /// Runs a method on a named object through the program's command line. Empty output is the only
    /// sign of success, so any message the command prints fails the test.
    /// </summary>
    static void Button(string target, string method)
    {
        var output = new StringWriter();
        Program.Command("button " + target + " " + method, output);
        Assert.Equal("", output.ToString());
    }
    static Light Sun() { return (Light)TimeAndWeather.ins.Get("light_sun"); }
    static Light[] PointLights() { return TimeAndWeather.ins.GetComponentsInChildren<Light>().Where(l => l.type == LightType.Point).ToArray(); }
    /// <summary>
    /// Addresses a mini leaderboard row by index, e.g. Row(0, "txt_score") reads
    /// UiMiniLeaderboardLi#0/txt_score.
    /// </summary>
    static string Row(int i, string text) { return Game.Text("UiMiniLeaderboardLi#" + i + "/" + text); }
    static float MaxDist() { return User.ins.records[User.Record.Id.MaxDist].Get(); }

    [Fact]
    public void HourAdvancesEveryHourSpanSettingSkyAndSunWhileItRainsAndThunders()
    {
        Game.Round();
        var tw = TimeAndWeather.ins;
        // A round begins at hour 11, in rain, with the rain ambience playing.
        Assert.Equal(11f, tw.hour);
        Assert.NotNull(GameObject.Find("ptc_rain"));
        Assert.Equal("ac_rain", ((AudioSource)AudioManager.ins.Get("as_ambient")).clip.name);
        bool flashed = false;
        // At the 60 frames per second the counter reports, 310 frames take about 5.17 s. That is
        // just past one 5 s hour span (see HourWrapsToZeroAfter24), so the clock moves from 11 to
        // 12 exactly once. The thunder light must appear in at least one of those frames.
        for (int i = 0; i < 310; i++)
        {
            Host.Frame();
            flashed |= GameObject.Find("light_thunder") != null;
        }
        Assert.True(flashed);
        Assert.Equal(12f, tw.hour);
        Assert.Equal(Color.white, RenderSettings.ambientSkyColor);
        Assert.Equal(1f, Sun().intensity);
        // At noon the sun points straight down with a 45 degree yaw; the tenth of a degree allows
        // for float error.
        Assert.True(Quaternion.Angle(Quaternion.Euler(90f, 45f, 0f), Sun().transform.rotation) < 0.1f);
    }

    [Fact]
    public void HourWrapsToZeroAfter24()
    {
        Game.Round();
        TimeAndWeather.ins.hour = 23;
        // 5.1 s passes one span, so 23 becomes 24 rather than wrapping straight to 0. The next 5 s
        // span turns 24 into 0.
        Game.Wait(5.1f);
        Assert.Equal(24f, TimeAndWeather.ins.hour);
        Game.Wait(5f);
        Assert.Equal(0f, TimeAndWeather.ins.hour);
    }

    [Fact]
    public void SetTimeAtNightLightsThePointLightsAndPutsOutTheSun()
    {
        Game.Round();
        TimeAndWeather.ins.hour = 20;
        Button("TimeAndWeather", "SetTime");
        Assert.False(Sun().gameObject.activeSelf);
        Assert.All(PointLights(), l => Assert.True(l.enabled));
        TimeAndWeather.ins.hour = 12;
        Button("TimeAndWeather", "SetTime");
        Assert.True(Sun().gameObject.activeSelf);
        Assert.All(PointLights(), l => Assert.False(l.enabled));
    }

    [Fact]
    public void MiniLeaderboardShowsOneRowAScoreHidingTheRestThenSubmitsTheDistanceEvery10Seconds()
    {
        Game.Round();
        // With no other entries, the board holds only the player: rank 1, score 0, a rank-up
        // marker, and rows 1 and 2 hidden.
        Assert.Equal(new[] { "1", "Player", "0" }, new[] { Row(0, "txt_rank"), Row(0, "txt_playerName"), Row(0, "txt_score") });
        Assert.True(Program.Find("UiMiniLeaderboardLi#0/img_rankUp") != null);
        Assert.Null(Program.Find("UiMiniLeaderboardLi#0/img_rankDown"));
        Assert.DoesNotContain("UiMiniLeaderboardLi#1", Game.Show());
        Assert.DoesNotContain("UiMiniLeaderboardLi#2", Game.Show());
        // 10.2 s covers the first distance submission. The score shown is the record truncated to
        // a whole number.
        Game.Wait(10.2f);
        Assert.True(MaxDist() > 0f);
        Assert.Equal(((long)MaxDist()).ToString(), Row(0, "txt_score"));
    }

    [Fact]
    public void KeyFFreezesTheGame()
    {
        Game.Round();
        Game.Wait(1f);
        // F sets the time scale to 0. The distance read half a second later must therefore be
        // unchanged 2 s on.
        Game.Command("key F");
        Game.Wait(0.5f);
        var dist = Game.Text("txt_dist");
        Game.Wait(2f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(dist, Game.Text("txt_dist"));
    }

    [Fact]
    public void FrameCounterAndCreatureCountShowOnlyWhenGMSaysSo()
    {
        Game.Round();
        Assert.DoesNotContain("txt_fps", Game.Show());
        Assert.DoesNotContain("txt_creatureCnt", Game.Show());
        // The game scene is rebuilt with both display flags switched on in the GM object before
        // loading, since a plain round shows neither.
        Host.RegisterScene(Loading.Game, () =>
        {
            Scenes.BuildGame();
            Object.FindObjectOfType<GM>().Set("showFPS", true).Set("showCreatureCnt", true);
        });
        Host.LoadSceneNow(Loading.Game);
        Game.Wait(8f);
        Assert.Equal("60.00", Game.Text("txt_fps"));
        Assert.NotEmpty(GM.ins.creatures);
        Assert.Equal(GM.ins.creatures.Count.ToString(), Game.Text("txt_creatureCnt"));

        // Paused frames count as 0 in the next average.
        Game.Command("key Escape");
        Game.Wait(1f);
        Game.Click("btn_no");
        Game.Wait(0.5f);
        // After a second of pause and half a second of play, the average lands strictly between 1
        // and 59.
        Assert.InRange(float.Parse(Game.Text("txt_fps")), 1f, 59f);
    }

    [Fact]
    public void InspectorButtonsFlipSkillsCustomizeTheModelAndFindACreaturesEquipRoots()
    {
        Game.Round();
        // SetAllSkillDisable toggles: the first press turns every skill off, the second turns them
        // back on.
        Button("GM", "SetAllSkillDisable");
        Assert.All(GM.ins.skillSs, s => Assert.False(s.use));
        Button("GM", "SetAllSkillDisable");
        Assert.All(GM.ins.skillSs, s => Assert.True(s.use));

        Button("CharacterCustomize", "Customize");
        Button("CharacterCustomize", "Customize");
        // After two Customize presses, each hand holds exactly one equipment clone.
        Assert.Equal("sword(Clone)", Program.Find("hand_r/equip_r").transform.Cast<Transform>().Single().name);
        Assert.Equal("shield(Clone)", Program.Find("hand_l/equip_l").transform.Cast<Transform>().Single().name);
        Assert.Equal("anicon_custom", Program.Find("CharacterCustomize/model").GetComponent<Animator>().runtimeAnimatorController.name);

        // The new defender gets a tenth of a second to fill equipRootR. The field is then cleared,
        // and SetRef must find the very same equip_r transform again.
        var defender = Object.Instantiate(Scenes.CreaturePrefab(Creature.Type.Defender));
        defender.name = "defender";
        Game.Wait(0.1f);
        var root = defender.GetComponent<Creature>().Get("equipRootR");
        defender.GetComponent<Creature>().Set("equipRootR", null);
        Button("defender", "SetRef");
        Assert.Same(root, defender.GetComponent<Creature>().Get("equipRootR"));
        Assert.Equal("equip_r", ((Transform)root).name);
    }
    static RectTransform Notice(int i) { return (RectTransform)Program.Find("UiDisplayBoard/txt_notice(Clone)#" + i).transform; }

    [Fact]
    public void DisplayBoardScrollsItsNoticesLeftEndToEnd()
    {
        Game.Lobby();
        Host.Frame();
        Assert.Contains("UiDisplayBoard/txt_notice(Clone)#1: A full costume set adds its set effect", Game.Show());
        // Each notice starts where the previous one ends: 537.5 + 400 = 937.5, and 937.5 + 1140 =
        // 2077.5.
        Assert.Equal(new[] { 537.5f, 937.5f, 2077.5f }, new[] { Notice(0).anchoredPosition.x, Notice(1).anchoredPosition.x, Notice(2).anchoredPosition.x });
        Game.Wait(2);
        // Two seconds move every notice 300 units left, 150 per second.
        Assert.Equal(237.5f, Notice(0).anchoredPosition.x, 0.5f);
        Assert.Equal(637.5f, Notice(1).anchoredPosition.x, 0.5f);
    }

    [Fact]
    public void ANoticeShorterThanTheFloorTakesMinWidthALongerOneItsLength()
    {
        Game.Lobby();
        Host.Frame();
        Assert.Equal(400f, Notice(0).sizeDelta.x);
        // The short first notice takes the 400 minimum. The second is 38 characters at 30 units
        // each, 1140.
        Assert.Equal(38 * 30f, Notice(1).sizeDelta.x);
    }

    [Fact]
    public void ANoticePastTheLeftEdgeRejoinsBehindTheLast()
    {
        Game.Lobby();
        // After 6.6 s, about 990 units of travel, notice 0 has left the left edge. It is now
        // placed 960 to 962.5 units beyond notice 2, while notice 1 leads notice 2.
        Game.Wait(6.6f);
        Assert.InRange(Notice(0).anchoredPosition.x - Notice(2).anchoredPosition.x, 960f, 962.5f);
        Assert.True(Notice(1).anchoredPosition.x < Notice(2).anchoredPosition.x);
    }
}
