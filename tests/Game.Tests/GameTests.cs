/*
 * Drives whole rounds of the runner through the harness. It covers the save copied for the round,
 * the tutorial pause, chunk recycling, pooled spawners, creature spawn rules, the three virtual
 * controllers, pause and quit, multi-touch, and a few camera and UI parts. Tests start with
 * Game.Round, optionally editing the save first, then advance time and feed input as text commands
 * or fed touches. Command waits a tenth of a second after each input so later asserts see it
 * handled.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    static float Dist() { return float.Parse(Game.Text("txt_dist")); }
    static Transform Hero() { return GM.ins.lCharacter.tr; }
    static void Command(string line) { Game.Command(line); Game.Wait(0.1f); }
    /// <summary>The active instances of a pooled prefab (not the pool's root of that name).</summary>
    static List<Transform> Active(string name) { return Host.AllComponents<Transform>().Where(t => t.name == name && t.parent && t.parent.name == name).ToList(); }
    /// <summary>
    /// Returns the z positions of active chunk roots (names starting unit_), sorted so a test can
    /// compare them as a list.
    /// </summary>
    static List<float> Units() { return Host.Roots().Where(g => g.activeSelf && g.name.StartsWith("unit_")).Select(g => g.transform.position.z).OrderBy(z => z).ToList(); }

    [Fact]
    public void RoundStartsFromACopyOfTheSaveUsesConsumablesThenCoinsAppearAheadAndDistanceCounts()
    {
        // Picks the first costume piece that adds skills, with its set id. The edit below equips
        // it in place of whatever piece of that type was worn.
        var (set, piece) = Costume.infos.SelectMany(x => x.costumes.Select(c => (x.id, c))).First(x => x.c.skillAdds.Count > 0);
        Game.Round(s =>
        {
            foreach (var c in s.characterS.costumeSs.Where(c => c.type == piece.type)) c.isEquiped = false;
            var worn = s.characterS.costumeSs.Find(c => c.setId == set && c.type == piece.type);
            worn.l = 1;
            worn.isEquiped = true;
        });
        // The round works on a copy of the character save, not on the user's own object.
        Assert.NotSame(User.ins.s.characterS, GM.ins.lCharacter.s);
        // There is one skill icon per skill the equipped piece adds.
        Assert.Equal(piece.skillAdds.Count, Program.Pos("skillIcon").Split('\n').Count(l => l.Contains("UiSkillIconManager/skillIcon")));
        Assert.Equal("0", Game.Text("txt_coin"));
        // Five consumable icons show quantity 1. Afterwards the save holds only Resurraction with
        // q above zero.
        Assert.Equal(5, Game.Show().Split('\n').Count(l => l.Contains("consumables/icon(Clone)#") && l.EndsWith("txt_quantity: 1")));
        Assert.Equal(new[] { Consumable.Id.Resurraction }, User.ins.s.consumables.Where(c => c.q > 0).Select(c => c.id));
        Assert.Equal(GM.ins.lCharacter.statsD[Character.Stat.Type.ItemCoinMulti].m, GM.ins.lCharacter.statsD[Character.Stat.Type.ItemCoinMulti].c);
        Assert.Null(Program.Find("UiTutorial"));

        Game.Wait(2f);
        Assert.True(Dist() > 0f);
        // At least one active coin must lie more than 10 units ahead of the scroll distance.
        Assert.Contains(Active(GM.ins.p_coin.name), c => c.position.z > ScrollManager.ins.distZ + 10f);
        var d = Dist();
        Game.Wait(1f);
        Assert.True(Dist() > d);
    }

    [Fact]
    public void TutorialStopsTimeOnTheFirstRoundUntilClosedAndIsSavedDone()
    {
        // Clearing isTutoDone brings up the tutorial. Time stays stopped and the distance stays at
        // 0 until it is closed.
        var save = Game.Round(s => s.isTutoDone = false);
        Game.Wait(1f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("0", Game.Text("txt_dist"));
        Game.Click("UiTutorial/btn_close");
        Game.Wait(1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Dist() > 0f);
        Assert.True(User.ins.s.isTutoDone);

        // Escape then yes saves and leaves. Booting again from the same save folder must skip the
        // tutorial, because the done flag was written.
        Command("key Escape");
        Game.Click("btn_yes");
        Game.Boot(save);
        while (Host.activeScene != Loading.Lobby) Host.Frame();
        Game.StartRound();
        Game.Wait(1f);
        Assert.Null(Program.Find("UiTutorial"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ChunksArePlacedAheadAndRecycledBehindAsTheDistanceCrossesThem()
    {
        Game.Round();
        Game.Wait(0.3f);
        // Chunks are 30 long and start at -15 and 15. Each time distZ passes 31 or 61, the rear
        // chunk moves 60 ahead (-15 to 45, then 15 to 75), and only two chunk roots ever exist.
        Assert.Equal(new List<float> { -15f, 15f }, Units());
        while (ScrollManager.ins.distZ < 31f) Host.Frame();
        Game.Wait(0.3f);
        Assert.Equal(new List<float> { 15f, 45f }, Units());
        while (ScrollManager.ins.distZ < 61f) Host.Frame();
        Game.Wait(0.3f);
        Assert.Equal(new List<float> { 45f, 75f }, Units());
        Assert.Equal(2, Host.Roots().Count(g => g.name.StartsWith("unit_")));
    }

    [Fact]
    public void SpawnersReachedByTheCameraSpawnObjectsThatGoBackToThePoolBehindIt()
    {
        Game.Round();
        var name = Scenes.ObstaclePrefab().name;
        while (!PoolManager.ins.pools.ContainsKey(name) || PoolManager.ins.pools[name].Count == 0) Host.Frame();
        // The pooled obstacle on top is inactive and more than 9 units behind the camera. Every
        // active one is within 10.5 behind it.
        var back = PoolManager.ins.pools[name].Peek();
        Assert.False(back.gameObject.activeSelf);
        Assert.True(back.position.z < GM.ins.camTr.position.z - 9f);
        Assert.All(Active(name), t => Assert.True(t.position.z > GM.ins.camTr.position.z - 10.5f));
    }

    [Fact]
    public void CreaturesSpawnUnderTheCapAndTwoUnitsApart()
    {
        Game.Round();
        Game.Wait(0.3f);
        var spawner = Host.AllComponents<Spawner>().First(s => s.type == Spawner.Type.Creautre);
        var trigger = GM.ins.camTr.GetComponentInChildren<BoxCollider>();
        var scroll = ScrollManager.ins;
        int Spawned() { return spawner.spawneds.Count(s => s.ins && s.ins.gameObject.activeSelf); }
        // Reach sends OnTriggerEnter with the camera's box collider directly, so the scroll values
        // set just before decide the outcome.
        void Reach() { spawner.SendMessage("OnTriggerEnter", trigger); }

        // At distZ 50, a last spawn at 48.5 is only 1.5 back, under the two units needed, so
        // nothing spawns. At 48 the gap is exactly 2: every slot spawns, and the last spawn
        // distance becomes 50.
        scroll.distZ = 50f;
        scroll.lastCreatureSpawnDistZ = 48.5f;
        Reach();
        Assert.Equal(0, Spawned());
        scroll.lastCreatureSpawnDistZ = 48f;
        Reach();
        Assert.Equal(spawner.spawneds.Count, Spawned());
        Assert.Equal(50f, scroll.lastCreatureSpawnDistZ);

        foreach (var s in spawner.spawneds) s.ins.gameObject.SetActive(false);
        // Padding the creature list with nulls up to maxCreatureCnt reaches the cap, so reaching
        // the spawner 10 units on still spawns nothing.
        scroll.distZ = 60f;
        while (GM.ins.creatures.Count < scroll.maxCreatureCnt) GM.ins.creatures.Add(null);
        Reach();
        Assert.Equal(0, Spawned());
    }

    [Fact]
    public void JoystickMovesTheCharacterSidewaysAndForwardWhileTheScrollCarriesIt()
    {
        Game.Round();
        Assert.IsType<UiVirtualControllerJoystic>(GM.ins.vController);
        var start = Hero().position;
        // A 100 pixel drag right moves the hero more than 8 units sideways in a second. A drag 200
        // up adds over 10 units forward on top of the 6 per second the scroll carries. After
        // release, x holds and only those 6 units remain.
        Command("touch 540 600");
        Command("move 640 600");
        Game.Wait(1f);
        var side = Hero().position;
        Assert.True(side.x > start.x + 8f);
        Command("move 540 800");
        Game.Wait(1f);
        Assert.True(Hero().position.z - side.z > 6f + 10f);
        Command("release");
        var end = Hero().position;
        Game.Wait(1f);
        Assert.Equal(end.x, Hero().position.x, 1);
        Assert.Equal(6f, Hero().position.z - end.z, 0);
    }

    [Fact]
    public void JoypadAndSensorPlacedInsteadWriteMove()
    {
        Game.Round();
        UiVirtualControllerJoypad pad = null;
        UiVirtualControllerSensor sensor = null;
        // A joypad with a linear curve and a sensor are added beside the existing controller, both
        // with keyboard input off, and the pad becomes the active controller.
        Host.Build(() =>
        {
            var root = GM.ins.vController.transform.parent;
            pad = Scenes.Add<RectTransform>("pad", root).gameObject.AddComponent<UiVirtualControllerJoypad>();
            pad.transform.localPosition = new Vector3(540f, 600f, 0f);
            pad.Set("isForceNotUseKeyboard", true).Set("curve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
            sensor = Scenes.Add<RectTransform>("sensor", root).gameObject.AddComponent<UiVirtualControllerSensor>().Set("isForceNotUseKeyboard", true);
        });
        GM.ins.vController = pad;
        Command("touch 540 600");
        // The pointer-down is also sent to the pad directly so it registers the press at 540, 600.
        pad.OnPointerDown(new PointerEventData { position = new Vector2(540f, 600f) });
        // A 100 pixel drag still gives zero move. At 300 pixels, move.y reaches 1 and the pad is
        // drawn along to 250 above its start.
        Command("move 540 700");
        Assert.True(pad.isMovePressed);
        Assert.Equal(Vector2.zero, pad.move);
        Command("move 540 900");
        Assert.Equal(1f, pad.move.y, 2);
        Assert.Equal(250f, pad.transform.localPosition.y - 600f, 1);
        var z = Hero().position.z;
        Game.Wait(1f);
        Assert.True(Hero().position.z - z > 6f + 10f);
        Command("release");
        Assert.False(pad.isMovePressed);
        Assert.Equal(Vector2.zero, pad.move);

        // A tilt of (0.02, 0, -1) gives the sensor a move of 0.7 sideways and -1.5 forward. A
        // touch then changes move.y to 2.5.
        Input.acceleration = new Vector3(0.02f, 0f, -1f);
        Game.Wait(1f);
        Assert.Equal(0.7f, sensor.move.x, 2);
        Assert.Equal(-1.5f, sensor.move.y);
        Assert.True(sensor.isMovePressed);
        Command("touch 540 600");
        Assert.Equal(2.5f, sensor.move.y);
    }

    [Fact]
    public void EscapeStopsTheRoundUntilNoOrEscapeAgainAndYesSavesForTheLobby()
    {
        var save = Game.Round();
        Game.Wait(1f);
        // Escape stops time and freezes distZ. No resumes, and a second Escape closes the dialog
        // the same way. Yes restores time, writes the 123 coins into the save's PlayerPrefs.json,
        // and goes through the loading scene to the lobby within about 6 s.
        Command("key Escape");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("UiQuit/root/btn_no [button]", Game.Show());
        var d = ScrollManager.ins.distZ;
        Game.Wait(1f);
        Assert.Equal(d, ScrollManager.ins.distZ);
        Game.Click("btn_no");
        Assert.Equal(1f, Time.timeScale);
        Game.Wait(0.5f);
        Assert.True(ScrollManager.ins.distZ > d);

        Command("key Escape");
        Command("key Escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("UiQuit/root", Game.Show());

        Command("key Escape");
        User.ins.s.coin = 123;
        Game.Click("btn_yes");
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("123", File.ReadAllText(Path.Combine(save, "PlayerPrefs.json")));
        Game.Wait(0.1f);
        Assert.Equal(Loading.Load, Host.activeScene);
        Game.Wait(6f);
        Assert.Equal(Loading.Lobby, Host.activeScene);
    }

    [Fact]
    public void ARecycledChunkIsFreedInItsOwnTypesListOnly()
    {
        Game.Round();
        // Sweeping distZ from 100 to 670 in 30 unit steps recycles many chunks. Each type's
        // instance list must then hold only clones of its own prefab, with no entry twice.
        for (float d = 100f; d < 700f; d += 30f)
        {
            ScrollManager.ins.distZ = d;
            Game.Wait(0.3f);
        }
        var units = (List<Scroll.Unit>)ScrollManager.ins.Get("units");
        Assert.All(units, u => Assert.All(u.inss, t => Assert.Equal(u.prefab.name + "(Clone)", t.name)));
        Assert.All(units, u => Assert.Equal(u.inss.Count, u.inss.Distinct().Count()));
    }

    /// <summary>
    /// Builds a touch at height 600 whose delta is dx along x.
    /// </summary>
    static Touch Finger(int id, TouchPhase phase, float x, float dx = 0f) { return new Touch { fingerId = id, phase = phase, position = new Vector2(x, 600f), deltaPosition = new Vector2(dx, 0f) }; }

    [Fact]
    public void ASecondFingerPansWhileTheFirstKeepsTheStick()
    {
        Game.Round();
        var stick = GM.ins.vController;
        // Finger 0 begins first and drags right to take the stick. Finger 1 begins later, and its
        // 20 pixel move must become the look vector while finger 0 keeps move.x above 0.9.
        Input.touchesFed = new[] { Finger(0, TouchPhase.Began, 540f) };
        Host.Frame();
        Input.touchesFed = new[] { Finger(0, TouchPhase.Moved, 640f, 100f), Finger(1, TouchPhase.Began, 900f) };
        Host.Frame();
        Input.touchesFed = new[] { Finger(0, TouchPhase.Stationary, 640f), Finger(1, TouchPhase.Moved, 920f, 20f) };
        Host.Frame();
        Input.touchesFed = null;
        Assert.True(stick.isMovePressed && stick.isLookPressed);
        Assert.True(stick.move.x > 0.9f);
        Assert.Equal(new Vector2(20f, 0f), stick.look);
    }

    [Fact]
    public void CameraPartsHighlightAnimatorUpdatorAndUiEffectWork()
    {
        Game.Round();
        CamEffect.ins.SetClipDistMin(0.1f);
        Assert.Equal(0.1f, Camera.main.nearClipPlane);

        UiHighlight hl = null;
        Image off = null, target = null;
        AnimatorUpdator upd = null;
        UiEffectController fx = null;
        // Builds a highlight with its rect, an image that ignores raycasts, a target image, an
        // animator carrying AnimatorUpdator, and an effect prefab that starts an Emphasize on its
        // image once instantiated.
        Host.Build(() =>
        {
            var canvas = GM.ins.canvsa.transform;
            hl = Scenes.Add<RectTransform>("UiHighlight", canvas).gameObject.AddComponent<UiHighlight>().Set("rt_highlight", Scenes.Add<RectTransform>("rt_highlight", canvas));
            off = Scenes.Add<Image>("img_off", canvas);
            off.raycastTarget = false;
            target = Scenes.Add<Image>("btn_target", canvas);
            upd = Scenes.Add<Animator>("model", canvas).gameObject.AddComponent<AnimatorUpdator>();
            var p = Host.Asset(Scenes.Add<UiEffectController>("fx"));
            p.Set("isStartOnStart", true).Set("uiEffect", new UiEffectController.UiEffect.Emphasize().Set("img", Scenes.Add<Image>("img", p.transform)));
            fx = Object.Instantiate(p, canvas);
        });
        Game.Wait(0.5f);
        // Showing and then hiding the highlight must leave raycastTarget as it was on each image:
        // false on img_off, true on btn_target.
        hl.Show(target.rectTransform);
        Host.Frame();
        hl.Hide();
        Assert.False(off.raycastTarget);
        Assert.True(target.raycastTarget);
        // Throttled: the time since the last animator update stays under the interval.
        Assert.InRange((float)upd.Get("t"), 0f, 0.033f);
        // The started effect leaves three children under the instance.
        Assert.Equal(3, fx.transform.childCount);
    }
}
