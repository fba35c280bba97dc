/*
 * Tests of startup: each test boots the game on a fresh save folder from Game.NewSave, advances
 * time with Game.Wait and then checks the active scene or the state in User.ins. Saved runs one
 * boot, applies an edit and saves through GPSManager, so the test's next Boot on that folder reads
 * what was written. The local save sits in PlayerPrefs under GPSManager.autoSave, and the cloud
 * copy is a JSON file under the folder's snapshots directory.
 */
using System.IO;
using SA.Common.Pattern;
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>A first run's save with edit's changes saved; the next Boot on it is the test's.</summary>
    static string Saved(System.Action edit)
    {
        var save = Game.NewSave();
        Game.Boot(save);
        Game.Wait(1);
        edit();
        GPSManager.ins.Save();
        return save;
    }

    [Fact]
    public void FirstRunGoesToTheIntroAndALaterRunToTheLobby()
    {
        var save = Game.NewSave();
        Game.Boot(save);
        // Only the first boot on a save shows the intro; after Quit, the second boot on the same
        // folder must reach the lobby within eight seconds.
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
        // This second boot comes without a Quit, and it still goes straight to the lobby.
        Game.Boot(save);
        Game.Wait(1);
        Assert.Equal(Loading.Lobby, Host.activeScene);
        // The Load scene holds for five seconds whatever the target's argument: at 0.5 s it is
        // showing with a tip and a banner, at 4.5 s it is still showing, and at 5.5 s Game is
        // active with the banner gone.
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
        var save = Saved(() => User.ins.s.coin = 4321);

        Game.Boot(save);
        Game.Wait(1);
        Assert.Equal(4321, User.ins.s.coin);
        Assert.NotNull(User.ins.curQuest);
        // The loaded User also carries a current quest and five records, not only the edited coin.
        Assert.Equal(5, User.ins.records.Count);
    }

    [Fact]
    public void LocalSaveIsTakenBeforeTheCloudSnapshot()
    {
        var save = Saved(() => User.ins.s.coin = 10);
        // The snapshot says 20 against the local 10, and the boot picks 10.
        Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot(GPSManager.autoSave, "", null, Newtonsoft.Json.JsonConvert.SerializeObject(new { coin = 20 }), 0);

        Game.Boot(save);
        Game.Wait(1);
        Assert.Equal(10, User.ins.s.coin);
    }

    [Fact]
    public void CloudSnapshotIsTakenWhenThereIsNoLocalSave()
    {
        var save = Saved(() => User.ins.s.coin = 77);
        // Clearing PlayerPrefs drops the local save, so only the snapshot file written by Saved
        // remains.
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

    [Fact]
    public void AnOlderSaveWithFewerStatsLoadsWithTheNewOnesAdded()
    {
        int count = 0;
        var save = Saved(() =>
        {
            User.ins.s.coin = 4321;
            count = User.ins.s.characterS.stats.Count;
            // Dropping the last stat mimics an older save, and count keeps the full length that
            // loading must restore.
            User.ins.s.characterS.stats.RemoveAt(count - 1);
        });

        Game.Boot(save);
        Game.Wait(1);
        Assert.Equal(4321, User.ins.s.coin);
        Assert.Equal(count, User.ins.s.characterS.stats.Count);
        Assert.NotNull(User.ins.records);
    }

    [Fact]
    public void AQuitWhileTheCloudLoadIsPendingOverwritesNoSave()
    {
        var save = Saved(() => User.ins.s.coin = 77);
        PlayerPrefs.DeleteAll();

        // The cloud's answer is held back, as a slow network would, until after the quit.
        Game.Boot(save);
        System.Action<GP_SpanshotLoadResult> loaded = null;
        GP_SpanshotLoadResult pending = null;
        GooglePlayConnection.ActionPlayerConnected += () =>
        {
            loaded = GooglePlaySavedGamesManager.ActionGameSaveLoaded;
            GooglePlaySavedGamesManager.ActionGameSaveLoaded = r => pending = r;
        };
        Game.Wait(1);
        Assert.NotNull(pending);
        Game.Quit();
        // The quit writes no local save, and the snapshot still holds 77.
        Assert.False(PlayerPrefs.HasKey(GPSManager.autoSave));
        Assert.Contains("\"coin\":77", File.ReadAllText(Path.Combine(save, "snapshots", GPSManager.autoSave + ".json")));
        loaded(pending);
        Assert.Equal(77, User.ins.s.coin);
    }

    [Fact]
    public void ADisconnectAfterTheLoadKeepsTheProgressInPlay()
    {
        Game.Lobby();
        User.ins.s.coin = 4321;
        var records = User.ins.records;
        // The disconnect is raised directly and must leave both the coin and the same records list
        // in place.
        GooglePlayConnection.ActionPlayerDisconnected();
        Assert.Equal(4321, User.ins.s.coin);
        Assert.Same(records, User.ins.records);
    }
}
