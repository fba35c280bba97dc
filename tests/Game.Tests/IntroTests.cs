/*
 * Walks the opening cutscene three ways, by tapping through every cut, by letting cuts advance on
 * their timer, and by skipping, each ending in the lobby. Whole gives a cut's full caption in the
 * current language, so it can be compared with the caption typed so far.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class IntroTests
{
    static IntroManager Intro() { return Object.FindObjectOfType<IntroManager>(); }

    static string Caption() { return GameObject.Find("txt_caption").GetComponent<Text>().text; }

    static string Whole(int cut)
    {
        var c = ((List<IntroManager.Cut>)Intro().Get("cuts"))[cut];
        return JLang.Get(c.ko, c.en);
    }

    [Fact]
    public void TappingThroughEveryCutReachesTheLobby()
    {
        Game.Boot(Game.NewSave());
        Game.Wait(1);
        Assert.Equal(Loading.Intro, Host.activeScene);
        int cuts = ((List<IntroManager.Cut>)Intro().Get("cuts")).Count;
        // Each cut takes two taps. The first finishes typing, since the caption was still a proper
        // prefix of the whole text; the second moves on. One more tap after the last cut loads the
        // lobby.
        for (int i = 0; i < cuts; i++)
        {
            if (i > 0) Game.Click("btn_next");
            Assert.NotEqual(Whole(i), Caption());
            Assert.StartsWith(Caption(), Whole(i));
            Game.Click("btn_next");
            Assert.Equal(Whole(i), Caption());
        }
        Game.Click("btn_next");
        Game.Wait(0.02f);
        Assert.Equal(Loading.Load, Host.activeScene);
        Game.Wait(0.5f);
        Assert.Equal(Loading.Lobby, Host.activeScene);
    }

    [Fact]
    public void WithoutTapsTheCutsAdvanceByThemselves()
    {
        Game.Boot(Game.NewSave());
        Game.Wait(1);
        var fill = GameObject.Find("img_nextBtnTime").GetComponent<Image>();
        // One second in, the auto-advance fill is part way. After timeToRead the cut index moves
        // to 1.
        Assert.InRange(fill.fillAmount, 0.1f, 0.9f);
        Assert.Equal(0, Intro().Get("cutIdx"));
        Game.Wait(Object.FindObjectOfType<UiTypeWriterText>().timeToRead);
        Assert.Equal(1, Intro().Get("cutIdx"));
        Game.Wait(15);
        Assert.Equal(Loading.Lobby, Host.activeScene);
    }

    [Fact]
    public void SkipLoadsTheLobbyOnlyOnce()
    {
        Game.Boot(Game.NewSave());
        Game.Wait(1);
        Game.Click("btn_skip");
        Assert.Equal(Loading.Lobby, Loading.targetScene);
        // Clearing targetScene after the first skip shows that later skips request nothing.
        Loading.targetScene = null;
        Game.Click("btn_skip");
        Game.Click("btn_skip");
        Assert.Null(Loading.targetScene);
        Game.Wait(0.5f);
        Assert.Equal(Loading.Lobby, Host.activeScene);
    }
}
