/*
 * Plays combat rounds frame by frame through Host and the static Game helpers, then checks game
 * state and UI text through GM.ins, ScrollManager.ins, PoolManager.ins and User.ins. Most tests
 * start with BareRound and place enemies with Spawn or pooled prefabs at z offsets from Hero. Time
 * passes only through Game.Wait and Host.Frame, so each assertion sees the state after that many
 * frames. Get and Set take member names as strings, so renaming one of those members is not caught
 * when compiling.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;
using T = Character.Stat.Type;

public class CombatTests
{
    /// <summary>
    /// Checks activeSelf rather than activeInHierarchy, so it reports whether the root itself was
    /// switched on, whatever its parents are.
    /// </summary>
    static bool GameOverShown { get { return ((RectTransform)UiGameOver.ins.Get("rt_root")).gameObject.activeSelf; } }

    /// <summary>
    /// Every blow is melee with a push along +z, so tests differ only in attacker and amount; a
    /// null attacker is used for hits with no source.
    /// </summary>
    static DmgInfo Blow(Actor from, float dmg) { return new DmgInfo { dmg = dmg, from = from, dmgType = DmgType.Melee, force = Vector3.forward }; }

    [Fact]
    public void HeldPointerChargesTheGaugeAndMarksTheCreatureInFrontAndReleasePunchesIt()
    {
        BareRound();
        var creature = Spawn(9f);
        Command("touch 540 960");
        Game.Wait(0.5f);
        // Holding for 0.5 s should fill about half the gauge, which means it fills in about a
        // second; the 0.4 to 0.6 range allows for frame rounding.
        Assert.InRange(GM.ins.img_power.fillAmount, 0.4f, 0.6f);
        Assert.True(GM.ins.rt_targetMark.gameObject.activeSelf);
        Assert.Same(creature, Hero.targetActor);
        Command("release");
        Host.Frame();
        // The gauge must be empty on the very release frame, but the damage, the combo text and
        // the hidden mark are checked only after another 0.5 s.
        Assert.Equal(0f, GM.ins.img_power.fillAmount);
        Game.Wait(0.5f);
        Assert.True(Hp(creature).c < Hp(creature).m);
        Assert.Equal("1 COMBO", Game.Text("txt_combo"));
        Assert.False(GM.ins.rt_targetMark.gameObject.activeSelf);
    }

    [Fact]
    public void PunchHitsCountTheComboAndItsBoostsUntilItsTimeRunsOut()
    {
        BareRound();
        // Hits of 10, 20 and 30 give a total of 60 and a maximum of 30, and three hits raise only
        // the soul boost (+10%).
        for (int i = 1; i <= 3; i++) GM.ins.OnCreaturePunchHit(Blow(Hero, 10f * i));
        Assert.Equal("3 COMBO", Game.Text("txt_combo"));
        Assert.Equal("60", Game.Text("txt_totalDmg"));
        Assert.Equal("30", Game.Text("txt_maxDmg"));
        Assert.Equal("3", Game.Text("txt_maxCombo"));
        Assert.Equal("+10%", Game.Text("txt_soulBoostRate"));
        Assert.Equal("+0%", Game.Text("txt_goldBoostRate"));
        // The boost panel must still be on at 3.5 s and off by 4.5 s, so the combo lapses
        // somewhere between those times.
        Game.Wait(3.5f);
        Assert.True(((RectTransform)GM.ins.Get("rt_comboBoost")).gameObject.activeSelf);
        Game.Wait(1f);
        Assert.False(((RectTransform)GM.ins.Get("rt_comboBoost")).gameObject.activeSelf);
        GM.ins.OnCreaturePunchHit(Blow(Hero, 5f));
        // After the lapse a new hit restarts the combo at 1, while maxCombo keeps the best run of
        // 3.
        Assert.Equal("1 COMBO", Game.Text("txt_combo"));
        Assert.Equal("3", Game.Text("txt_maxCombo"));
    }

    [Fact]
    public void ComboBoostsRiseInWholeStepsAndScaleCoinsAndSouls()
    {
        BareRound();
        for (int i = 0; i < 10; i++) GM.ins.OnCreaturePunchHit(Blow(Hero, 1f));
        Assert.Equal("+30%", Game.Text("txt_soulBoostRate"));
        Assert.Equal("+20%", Game.Text("txt_goldBoostRate"));
        // Coin is zeroed first so that both the field and its text show only this pickup.
        GM.ins.coin = 0f;
        GM.ins.OnGetCoin(10f);
        // 10 x (1 + CoinMulti 1) x ItemCoinMulti 1 x combo 1.2
        Assert.Equal(24f, GM.ins.coin, 3);
        Assert.Equal("24", Game.Text("txt_coin"));
    }

    [Fact]
    public void SoulsFillTheBarAndEachSkillUpNeedsTenMore()
    {
        BareRound();
        GM.ins.OnGetSoul(2f);
        // 2 x (1 + ExpMulti 1) of 10
        Assert.Equal(0.4f, GM.ins.img_soulBar.fillAmount, 3);
        // With ExpMulti the 3 souls count as 6, and 4 + 6 reaches the threshold of 10 exactly, so
        // the threshold steps to 20 and the bar starts again from 0.
        GM.ins.OnGetSoul(3f);
        Assert.Equal(20f, (float)GM.ins.Get("nextSoulToSkillUp"));
        Assert.Equal(0f, GM.ins.img_soulBar.fillAmount);
        Game.Wait(0.1f);
        // The skill choice opens one short wait later and pauses the game through timeScale 0.
        Assert.True(Program.Find("UiSkillSelect/root").gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void CreaturesInitialiseByTypeAttackTheCharacterAndDropASoulOnDeath()
    {
        BareRound();
        var melee = Spawn(20f);
        Assert.Equal(Character.State.Hold, melee.state);
        Assert.Equal(11, melee.gameObject.layer);
        Assert.Contains(melee, GM.ins.creatures);
        Game.Wait(0.2f);
        Assert.True(((UiMarkWarning)melee.Get("uiMarkWarning")).gameObject.activeSelf);
        // A killing blow moves the creature from layer 11 to 28 in the same call. Deactivation,
        // removal from GM.ins.creatures and the soul drop all come within the next 0.5 s.
        melee.OnHit(Blow(Hero, 1000f));
        Assert.Equal(28, melee.gameObject.layer);
        Game.Wait(0.5f);
        Assert.False(melee.gameObject.activeSelf);
        Assert.DoesNotContain(melee, GM.ins.creatures);
        Assert.Contains(Program.Find("PoolManager/soul").transform.Cast<Transform>(), s => s.gameObject.activeSelf);

        var shooter = Spawn(14f, 3f, Creature.Type.Range);
        Assert.Equal(Character.State.Idle, shooter.state);
        float hp = Hp(Hero).c;
        // Within 4 s the shooter must move to within 1 unit of x = 0 and damage the hero.
        Game.Wait(4f);
        Assert.True(Mathf.Abs(shooter.tr.position.x) < 1f);
        Assert.True(Hp(Hero).c < hp);
    }

    [Fact]
    public void ArmourSoaksHitsPieceByPieceAndABrokenPieceIsPassedOver()
    {
        BareRound();
        var defender = Spawn(20f, 0f, Creature.Type.Defender);
        var shield = defender.armors[0];
        var helmet = defender.armors[1];
        Assert.Equal(10f, shield.hp);
        // Of this 15 the shield takes its 10 and breaks, which hides its mesh; the body keeps 25.
        defender.OnHit(Blow(Hero, 15f));
        Assert.False(shield.meshToDestory.gameObject.activeSelf);
        Assert.Equal(5f, helmet.hp);
        Assert.Equal(25f, Hp(defender).c);
        // The Rigidbody count is taken after the first break, so breaking the shield a second time
        // would raise it.
        int debris = GameObject.FindObjectsOfType<Rigidbody>().Length;
        // Showing the broken shield's mesh again tests that the piece is skipped because of its
        // hp, not because its mesh is hidden: the 3 points go to the helmet (5 to 2) and no new
        // debris appears.
        shield.meshToDestory.gameObject.SetActive(true);
        defender.OnHit(Blow(Hero, 3f));
        Assert.Equal(2f, helmet.hp);
        Assert.True(shield.meshToDestory.gameObject.activeSelf);
        Assert.Equal(debris, GameObject.FindObjectsOfType<Rigidbody>().Length);
        // The helmet soaks its last 2 of these 10 and 8 reach the body, so 25 minus 8 leaves 17;
        // with the armour gone the bare mesh is shown.
        defender.OnHit(Blow(Hero, 10f));
        Assert.Equal(17f, Hp(defender).c);
        Assert.Equal("mesh_DefenderBare", ((SkinnedMeshRenderer)defender.Get("smr")).sharedMesh.name);
    }

    [Fact]
    public void ALostMainEquipNeedsNoFallbackSkillAndItsStateLastsOneLife()
    {
        BareRound();
        var bare = Spawn(20f, 0f, Creature.Type.Defender);
        // equipL is pointed at the shield mesh with no fallback skill set, so breaking it must
        // only hide the mesh.
        bare.Set("equipL", bare.armors[0].meshToDestory);
        bare.OnHit(Blow(Hero, 15f));
        Assert.False(bare.armors[0].meshToDestory.gameObject.activeSelf);

        var armed = Spawn(30f, 0f, Creature.Type.Defender);
        armed.Set("equipL", armed.armors[0].meshToDestory).Set("stateOnMainEquipDestruct", Character.State.Idle)
            .Set("bSkillOnMainEquipDestruct", Object.Instantiate(Scenes.SkillPrefab(Skill.Punch), armed.tr));
        armed.OnHit(Blow(Hero, 1000f));
        Game.Wait(1f);
        Assert.False(armed.gameObject.activeSelf);
        // Spawn must return this same pooled instance, and the Hold state shows that the Idle
        // state set for losing the main equip did not carry into the new life.
        Assert.Same(armed, Spawn(30f, 0f, Creature.Type.Defender));
        Assert.Equal(Character.State.Hold, armed.state);
    }

    /// <summary>A flying creature from its pool, hovering dz ahead, x to the side.</summary>
    static CreatureAir Drone(float dz, float x)
    {
        CreatureAir c = null;
        // The object built here only serves as the prefab: its transform keys GetObjectFromPool,
        // and c is then replaced by the pooled instance, on which Init runs.
        Host.Build(() =>
        {
            var go = new GameObject("drone") { tag = "H", layer = 11 };
            go.AddComponent<Rigidbody>();
            go.AddComponent<SphereCollider>().radius = 0.5f;
            new GameObject("mesh").AddComponent<Animator>().transform.SetParent(go.transform);
            c = go.AddComponent<CreatureAir>();
            c.tr = go.transform;
            // Level 1 with 25 hp and moving speed 2; empty costume and skill lists and no armour
            // keep the drone bare.
            c.s = new Character.S { l = 1, costumeSs = new(), skillSs = new(), stats = new() { new Character.Stat { t = T.Hp, i = 25f }, new Character.Stat { t = T.MovingSpeed, i = 2f } } };
            c.bSkills = new();
            c.armors = new Creature.Armor[0];
            // The propeller, explosion prefab and hit effect are filled in by name, because no
            // scene provides them.
            c.Set("propeller", c.tr).Set("p_explosion", GM.ins.p_hitFx).Set("hitEffect", go.AddComponent<HitEffect>());
            Host.Asset(c);
        });
        // Every drone hovers at the fixed height 4.6, dz ahead of the hero and x to the side.
        c = PoolManager.ins.GetObjectFromPool(c.tr, new Vector3(x, 4.6f, Hero.tr.position.z + dz), Quaternion.identity).GetComponent<CreatureAir>();
        c.Init(c.s);
        return c;
    }

    [Fact]
    public void AKilledDroneFallsAndExplodesAlsoRightAfterAnotherHit()
    {
        BareRound();
        var shot = Drone(20f, 5f);
        var hitTwice = Drone(20f, -5f);
        Game.Wait(0.5f);
        shot.OnHit(Blow(Hero, 1000f));
        // The second drone takes a small hit first, and the killing blow comes 0.1 s later while
        // it is still reacting; both must be gone within 3 s.
        hitTwice.OnHit(Blow(Hero, 1f));
        Game.Wait(0.1f);
        hitTwice.OnHit(Blow(Hero, 1000f));
        Game.Wait(3f);
        Assert.False(shot.gameObject.activeSelf);
        Assert.False(hitTwice.gameObject.activeSelf);
    }

    [Fact]
    public void AHitFromTheSameSideDealsATenth()
    {
        BareRound();
        var a = Spawn(20f);
        var b = Spawn(24f);
        a.OnHit(Blow(b, 10f));
        Assert.Equal(24f, Hp(a).c);
    }

    [Fact]
    public void ABrokenBoxMayLeaveAPickupAndAnObstacleAheadStopsTheScrollUntilTheWayIsClear()
    {
        BareRound();
        var p = Hero.tr.position;
        var box = PoolManager.ins.GetObjectFromPool(Scenes.BoxPrefab(), p + new Vector3(0f, 0f, 20f), Quaternion.identity).GetComponent<Box>();
        ((System.Collections.Generic.List<Box.Content>)box.Get("contents"))[0].chanceStack = 1f;
        box.Respawn(null, null);
        box.OnHit(Blow(Hero, 100f));
        Assert.False(box.gameObject.activeSelf);
        Assert.Contains(Program.Find("PoolManager/coin").transform.Cast<Transform>(), c => c.gameObject.activeSelf && (c.position - box.tr.position).magnitude < 0.1f);

        var obstacle = PoolManager.ins.GetObjectFromPool(Scenes.ObstaclePrefab(), p + new Vector3(0f, 0f, 6f), Quaternion.identity).GetComponent<Obstacle>();
        obstacle.Respawn(null, null);
        Game.Wait(2f);
        Assert.Equal(0f, ScrollManager.ins.velZ);
        // Distance is sampled once the scroll has stopped and must stay the same over the next
        // second.
        float dist = ScrollManager.ins.distZ;
        Game.Wait(1f);
        Assert.Equal(dist, ScrollManager.ins.distZ);
        // Returning the obstacle to its pool clears the way, and within a second the scroll is
        // back at its default speed.
        PoolManager.ins.ReturnObjToPool(obstacle.tr);
        Game.Wait(1f);
        Assert.Equal(GM.ins.defaultScrollVelZ, ScrollManager.ins.velZ);
    }

    [Fact]
    public void ObstaclesAndFencesTakeHitsAsTheirCodeSays()
    {
        BareRound();
        var p = Hero.tr.position + new Vector3(5f, 0f, 15f);
        var obstacle = PoolManager.ins.GetObjectFromPool(Scenes.ObstaclePrefab(), p, Quaternion.identity).GetComponent<Obstacle>();
        obstacle.Respawn(null, null);
        var creature = Spawn(15f, 3f);
        // A light hit with a strong sideways push (+x) knocks the creature toward the obstacle
        // placed 5 to the side, and the obstacle's hp must drop below 40 from that.
        creature.OnHit(new DmgInfo { dmg = 1f, from = Hero, dmgType = DmgType.Melee, force = new Vector3(60f, 0f, 0f) });
        Game.Wait(1f);
        Assert.True((float)obstacle.Get("hp") < 40f);

        var fence = Object.Instantiate(Scenes.FencePrefab(), p, Quaternion.identity).GetComponent<Fence>();
        fence.OnHit(Blow(Hero, 10f));
        // Assert.True on a UnityEngine.Object uses its bool conversion, which turns false once the
        // object is destroyed; the fence survives one 10 hit and is gone 0.1 s after the second.
        Assert.True(fence);
        fence.OnHit(Blow(Hero, 10f));
        Game.Wait(0.1f);
        Assert.False(fence);
    }

    [Fact]
    public void TouchedCoinsAndSoulsFlyToTheirBarsAndAPotionHeals()
    {
        BareRound();
        var p = Hero.tr.position + new Vector3(0f, 0.5f, 3f);
        PoolManager.ins.GetObjectFromPool(GM.ins.p_coin, p, Quaternion.identity).GetComponent<PickupCoin>().Init(1f);
        PoolManager.ins.GetObjectFromPool(GM.ins.p_soul, p, Quaternion.identity).GetComponent<PickupSoul>().Init(1f);
        Hp(Hero).c = 50f;
        PoolManager.ins.GetObjectFromPool(Scenes.PotionPrefab(), p, Quaternion.identity);
        Game.Wait(2f);
        // Each pickup is Init(1), and the multipliers double it: 1 x (1 + CoinMulti 1) gives 2
        // coins, and 1 x 2 souls of 10 gives a bar of 0.2.
        Assert.Equal(2f, GM.ins.coin);
        Assert.Equal(Mathf.Round(GM.ins.coin).ToString(), Game.Text("txt_coin"));
        Assert.Equal(0.2f, GM.ins.img_soulBar.fillAmount, 3);
        // Hp is lowered to 50 first, so at least 60 afterwards shows that the potion healed at
        // least 10.
        Assert.True(Hp(Hero).c >= 60f);
    }

    [Fact]
    public void ACoinTouchedAtDashSpeedStillReachesItsBar()
    {
        BareRound();
        ScrollManager.ins.velZ = 12f;
        // With the scroll at dash speed 12, the coin starts 20 behind and 9 to the side and is
        // touched directly; it must still be counted within 2 s.
        var coin = PoolManager.ins.GetObjectFromPool(GM.ins.p_coin, Hero.tr.position + new Vector3(9f, 0.5f, -20f), Quaternion.identity).GetComponent<PickupCoin>();
        coin.Init(1f);
        GM.ins.coin = 0f;
        coin.OnTriggerWithLocalCharacter(Hero);
        Game.Wait(2f);
        Assert.True(GM.ins.coin > 0f);
    }

    [Fact]
    public void ASoulTouchedJustBeforeItsTimeRunsOutStillReachesItsBarOnce()
    {
        BareRound();
        var p = Hero.tr.position + new Vector3(9f, 0.5f, -20f);
        var far = PoolManager.ins.GetObjectFromPool(GM.ins.p_soul, p, Quaternion.identity).GetComponent<PickupSoul>();
        var near = PoolManager.ins.GetObjectFromPool(GM.ins.p_soul, p, Quaternion.identity).GetComponent<PickupSoul>();
        far.Init(1f);
        near.Init(1f);
        while ((float)near.Get("t") + Time.fixedDeltaTime <= 10f) Host.Frame();
        near.tr.position = (Vector3)near.Get("endPos") + new Vector3(0f, 0f, ScrollManager.ins.distZ);
        far.OnTriggerWithLocalCharacter(Hero);
        near.OnTriggerWithLocalCharacter(Hero);
        Game.Wait(3f);
        // Exactly one copy of the near soul's transform in the pool means it was returned once,
        // not twice.
        Assert.Equal(1, PoolManager.ins.pools["soul"].Count(s => s == near.tr));
        // 2 x 1 x (1 + ExpMulti 1) of 10
        Assert.Equal(0.4f, GM.ins.img_soulBar.fillAmount, 3);
    }

    [Fact]
    public void AShellWhoseLifeRunsOutInFlightBurstsWhereItIs()
    {
        BareRound();
        var prefab = ((System.Collections.Generic.List<SkillRange.ShotInfo>)Scenes.SkillPrefab(Skill.RangeExplosion).Get("shotInfos"))[0].p_shot;
        var at = Hero.tr.position + new Vector3(5f, 1f, 0f);
        // The shell comes from the first shotInfo of the RangeExplosion skill and is fired with
        // identity rotation, 5 to the side and 1 up, with no target.
        PoolManager.ins.GetShot(prefab, at, Quaternion.identity).Init(new DmgInfo { from = Hero, p = prefab });
        Game.Wait(4f);
        // Single throws unless exactly one explosion zone is active. Precision 1 compares x and z
        // rounded to one decimal place.
        var zone = Program.Find("PoolManager/zone_explosion").transform.Cast<Transform>().Single(z => z.gameObject.activeSelf);
        Assert.Equal(at.x, zone.position.x, 1);
        Assert.Equal(at.z, zone.position.z, 1);
    }

    [Fact]
    public void HitsLowerHpAndAtZeroTheCharacterDiesAndTheRoundEnds()
    {
        BareRound();
        var creature = Spawn(20f);
        Hero.OnHit(Blow(creature, 30f));
        // The blow is reduced by the hero's current Defense: for 30 damage the hp becomes m - (30
        // - defense).
        Assert.Equal(Hp(Hero).m - (30f - Hero.statsD[T.Defense].c), Hp(Hero).c);
        Assert.Equal(Hp(Hero).c / Hp(Hero).m, Program.Find("UiHpBar").GetComponent<UnityEngine.UI.Slider>().value, 3);
        Hero.OnHit(Blow(creature, 1000f));
        Assert.Equal(Character.State.Dead, Hero.state);
        Game.Wait(3.5f);
        // After 3.5 s the scroll must be stopped and the game-over root shown.
        Assert.Equal(0f, ScrollManager.ins.velZ);
        Assert.True(GameOverShown);
    }

    [Fact]
    public void TheSkillRevivesBeforeTheItemAndTheItemOnlyOnce()
    {
        // Only the Resurraction consumable is kept, and the Resurrection skill is set to level 1,
        // so two revivals are available.
        Game.Round(s => s.consumables.RemoveAll(x => x.id != Consumable.Id.Resurraction));
        Hero.s.skillSs.Find(x => x.id == Skill.Resurrection).l = 1;
        Assert.Equal(1, User.ins.s.consumables.Find(x => x.id == Consumable.Id.Resurraction).q);
        for (int life = 0; life < 2; life++)
        {
            Hero.OnHit(Blow(null, 10000f));
            Game.Wait(4.5f);
            Assert.Equal(Character.State.Idle, Hero.state);
            // Each revival leaves Idle with hp between 30% of the maximum and that plus 1.
            Assert.InRange(Hp(Hero).c, Hp(Hero).m * 0.3f, Hp(Hero).m * 0.3f + 1f);
            Assert.False(GameOverShown);
        }
        Assert.Equal(0, User.ins.s.consumables.Find(x => x.id == Consumable.Id.Resurraction).q);
        // The item count is put back to 1, yet the third death is final, which shows the item
        // revives no more than once in a round.
        User.ins.s.consumables.Find(x => x.id == Consumable.Id.Resurraction).q = 1;
        Hero.OnHit(Blow(null, 10000f));
        Game.Wait(4.5f);
        Assert.Equal(Character.State.Dead, Hero.state);
        Assert.True(GameOverShown);
    }

    [Fact]
    public void AHitAnOnHitSkillZeroedCostsNothing()
    {
        BareRound();
        float hp = Hp(Hero).c;
        Hero.AddSkill(Hero.s.skillSs.Find(x => x.id == Skill.Invincible));
        // The 0.1 s wait lets the added skill take effect before the hit is made.
        Game.Wait(0.1f);
        Hero.OnHit(Blow(null, 50f));
        Assert.Equal(hp, Hp(Hero).c);
    }

    [Fact]
    public void GameOverShowsTheRoundAndAddsItsGoldOnceMoreWithTheAdAndRecordsTheBests()
    {
        BareRound();
        float coins = User.ins.s.coin;
        GM.ins.coin = 40f;
        GM.ins.maxCombo = 7;
        // OnCharacterDie is called directly, skipping the death animation; the round's 40 gold is
        // added to User.ins.s.coin in the same call.
        GM.ins.OnCharacterDie();
        Assert.Equal("40", Game.Text("UiGameOver/root/popup/txt_gold"));
        Assert.Equal("7", Game.Text("UiGameOver/root/popup/txt_combo"));
        // Both sides format with N0 in the same culture, so thousands separators match.
        Assert.Equal(ScrollManager.ins.distZ.ToString("N0"), Game.Text("UiGameOver/root/popup/txt_dist"));
        Assert.Equal(coins + 40f, User.ins.s.coin);
        Assert.Equal(7f, User.ins.records[User.Record.Id.MaxCombo].val);
        Assert.Equal(ScrollManager.ins.distZ, User.ins.records[User.Record.Id.MaxDist].val);
        Game.Click("btn_adGold");
        Game.Wait(0.1f);
        // The ad adds 80, twice the round's gold, making 120 in the popup and in the saved coins,
        // and it turns the button off afterwards.
        Assert.Equal("120", Game.Text("UiGameOver/root/popup/txt_gold"));
        Assert.Equal(coins + 120f, User.ins.s.coin);
        Assert.Contains("btn_adGold [button off]", Game.Show());
    }

    [Fact]
    public void GameOverRestartsTheRoundOrGoesToTheLobby()
    {
        BareRound();
        GM.ins.OnCharacterDie();
        Game.Click("btn_restart");
        Game.Wait(0.1f);
        // Restart passes through the Load scene first; the loops step frames until the Game and
        // then the Lobby scene are active.
        Assert.Equal(Loading.Load, Host.activeScene);
        while (Host.activeScene != Loading.Game) Host.Frame();
        Game.Wait(1f);
        // In the reloaded round the game-over root is hidden again, so OnCharacterDie can show it
        // once more.
        Assert.False(GameOverShown);
        GM.ins.OnCharacterDie();
        Game.Click("btn_lobby");
        while (Host.activeScene != Loading.Lobby) Host.Frame();
    }
}
