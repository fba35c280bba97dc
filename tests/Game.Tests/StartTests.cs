using System.IO;
using SA.Common.Pattern;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstRunGoesToTheIntroAndALaterRunToTheLobby()
    {
        var save = Game.NewSave();
        Game.Boot(save);
        Game.Wait(3);
        Assert.Equal(Loading.Intro, Host.activeScene);
        Game.Quit();

        Game.Boot(save);
        Game.Wait(8);
        Assert.Equal(Loading.Lobby, Host.activeScene);
    }

    [Fact]
    public void SceneChangeWithATargetShowsATipForFiveSeconds()
    {
        var save = Game.NewSave();
        Game.Boot(save);
        Game.Wait(1);
        Game.Boot(save);
        Game.Wait(1);
        Assert.Equal(Loading.Lobby, Host.activeScene);
        Loading.LoadScene(Loading.Game, 1f);
        Game.Wait(0.5f);
        Assert.Equal(Loading.Load, Host.activeScene);
        var tip = GameObject.Find("txt_tip").GetComponent<UnityEngine.UI.Text>().text;
        Assert.Contains(Loading.tips, t => JLang.ToStr(t) == tip);
        Assert.True(UnityEngine.Advertisements.Advertisement.Banner.isShowing);
        Game.Wait(4);
        Assert.Equal(Loading.Load, Host.activeScene);
        Game.Wait(1);
        Assert.Equal(Loading.Game, Host.activeScene);
        Assert.False(UnityEngine.Advertisements.Advertisement.Banner.isShowing);
    }

    [Fact]
    public void ASaveWrittenByOneRunIsLoadedByTheNext()
    {
        var save = Game.NewSave();
        Game.Boot(save);
        Game.Wait(1);
        User.ins.s.coin = 4321;
        GPSManager.ins.Save();

        Game.Boot(save);
        Game.Wait(1);
        Assert.Equal(4321, User.ins.s.coin);
        Assert.NotNull(User.ins.curQuest);
        Assert.Equal(5, User.ins.records.Count);
    }

    [Fact]
    public void LocalSaveIsTakenBeforeTheCloudSnapshot()
    {
        var save = Game.NewSave();
        Game.Boot(save);
        Game.Wait(1);
        User.ins.s.coin = 10;
        GPSManager.ins.Save();
        Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot(GPSManager.autoSave, "", null, Newtonsoft.Json.JsonConvert.SerializeObject(new { coin = 20 }), 0);

        Game.Boot(save);
        Game.Wait(1);
        Assert.Equal(10, User.ins.s.coin);
    }

    [Fact]
    public void CloudSnapshotIsTakenWhenThereIsNoLocalSave()
    {
        var save = Game.NewSave();
        Game.Boot(save);
        Game.Wait(1);
        User.ins.s.coin = 77;
        GPSManager.ins.Save();
        PlayerPrefs.DeleteAll();

        Game.Boot(save);
        Game.Wait(1);
        Assert.Equal(77, User.ins.s.coin);
    }

    [Fact]
    public void DefaultsAreTakenWhenThereIsNoSaveAtAll()
    {
        Game.Boot(Game.NewSave());
        Game.Wait(1);
        Assert.True(GPSManager.ins.isInitLoaded);
        Assert.Equal(DefaultSave.Make().coin, User.ins.s.coin);
        Assert.Same(User.ins.s.quests[0], User.ins.curQuest);
    }
}
