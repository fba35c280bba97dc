using UnityEngine;
using Xunit;

public class ExtrasTests
{
    static RectTransform Notice(int i) { return (RectTransform)Program.Find("UiDisplayBoard/txt_notice(Clone)#" + i).transform; }

    [Fact]
    public void DisplayBoardScrollsItsNoticesLeftEndToEnd()
    {
        Game.Lobby();
        Host.Frame();
        Assert.Contains("UiDisplayBoard/txt_notice(Clone)#1: A full costume set adds its set effect", Game.Show());
        Assert.Equal(new[] { 537.5f, 937.5f, 2077.5f }, new[] { Notice(0).anchoredPosition.x, Notice(1).anchoredPosition.x, Notice(2).anchoredPosition.x });
        Game.Wait(2);
        Assert.Equal(237.5f, Notice(0).anchoredPosition.x, 0.5f);
        Assert.Equal(637.5f, Notice(1).anchoredPosition.x, 0.5f);
    }

    [Fact]
    public void ANoticeShorterThanTheFloorTakesMinWidthALongerOneItsLength()
    {
        Game.Lobby();
        Host.Frame();
        Assert.Equal(400f, Notice(0).sizeDelta.x);
        Assert.Equal(38 * 30f, Notice(1).sizeDelta.x);
    }

    [Fact]
    public void ANoticePastTheLeftEdgeRejoinsBehindTheLast()
    {
        Game.Lobby();
        Game.Wait(6.6f);
        Assert.InRange(Notice(0).anchoredPosition.x - Notice(2).anchoredPosition.x, 960f, 962.5f);
        Assert.True(Notice(1).anchoredPosition.x < Notice(2).anchoredPosition.x);
    }
}
