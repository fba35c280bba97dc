/*
 * Checks skills inside a bare round: the card selection that souls open, the rage burst dash and
 * its cooldown button, ranged, aura, on-hit and on-melee skills, shields, invisibility and
 * afterimages. Each test starts from BareRound, often after editing the save it loads. It then
 * takes skills with Take, spawns creatures with Spawn and advances time until a condition holds.
 * Private fields are read through Get. Cooldowns or trigger chances are overwritten on a skill's
 * stats so effects happen without waiting on luck or time. WaitFor provides the time-bounded
 * polling most assertions rely on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;
using T = Character.Stat.Type;

public class SkillTests
{
    static Transform Root { get { return (Transform)UiSkillSelect.ins.Get("root"); } }

    /// <summary>Sets the level of a stat in the save.</summary>
    static void Level(User.S s, T t, float l) { s.characterS.stats.Find(x => x.t == t).l = l; }

    /// <summary>
    /// A creature counts as hurt once its current hp is below its maximum.
    /// </summary>
    static bool Hurt(Creature c) { return Hp(c).c < Hp(c).m; }

    /// <summary>Runs the round until the condition holds or the time is up; whether it held.</summary>
    static bool WaitFor(Func<bool> done, float seconds)
    {
        // Each step advances time by one frame time. The condition is checked before each frame
        // and once after the last, so 5 s at a 1/60 s frame time runs up to 300 frames.
        for (float t = 0f; t < seconds; t += Host.FrameTime)
        {
            if (done()) return true;
            Host.Frame();
        }
        return done();
    }

    static float CoolFill() { return ((UnityEngine.UI.Image)GM.ins.uiSkillBtn.Get("img_coolTimeFill")).fillAmount; }

    /// <summary>
    /// Reads the skill id held by the card at that index through the selection's uiCards array.
    /// </summary>
    static string CardSkill(int i) { return ((Skill.S)((UiSkillCard[])UiSkillSelect.ins.Get("uiCards"))[i].Get("skillS")).id; }

    /// <summary>
    /// Marks only the given skill as usable, so every dealt card draws it.
    /// </summary>
    static void OnlyCards(string id) { foreach (var s in GM.ins.skillSs) s.use = s.id == id; }

    [Fact]
    public void SoulsOpenTheCardsAndAClickedCardRaisesItsSkillAndShowsItsIconWithItsLevel()
    {
        BareRound();
        // Two soul gains followed by one frame open the selection and pause time. The dump from
        // Game.Show lists all four cards at Lv.1.
        GM.ins.OnGetSoul(10f);
        GM.ins.OnGetSoul(20f);
        Host.Frame();
        Assert.True(Root.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(4, Game.Show().Split('\n').Count(l => l.Contains("UiSkillSelect/root/card") && l.EndsWith("txt_lv: Lv.1")));
        var id = CardSkill(0);

        Game.Click("UiSkillSelect/root/card");
        Game.Wait(0.3f);
        Assert.Equal(1f, SkillS(id).l);
        Assert.True(SkillS(id).ins);
        Assert.Equal("1", Game.Text("UiSkillIconManager/skillIcon#1/txt_lv"));
        // After the first pick the selection is still open; only the second pick closes it and
        // restores the time scale.
        Assert.True(Root.gameObject.activeSelf);

        Game.Click("UiSkillSelect/root/card");
        Game.Wait(0.3f);
        Assert.False(Root.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheRageButtonFillsWithItsCoolTimeAndOnceFullDashesThroughCreatures()
    {
        // With rage cool at level 51 in the save, the fill is about half at 2.5 s and a charge is
        // ready by 5.2 s.
        BareRound(s => Level(s, T.SAtkCool, 51f));
        var fire = Take(Skill.RangeFire);
        Game.Click("btn_skill");
        Assert.False(Hero.sSkill.isOn);
        Game.Wait(2.5f);
        Assert.InRange(CoolFill(), 0.4f, 0.6f);
        Game.Wait(2.7f);
        Assert.Equal("1", Game.Text("btn_skill/txt_cnt"));

        var creature = Spawn(8f);
        Game.Click("btn_skill");
        Host.Frame();
        Assert.True(Hero.sSkill.isOn);
        // The dash adds 50 to the default scroll speed, uses up the charge and switches off the
        // fire skill while it runs.
        Assert.Equal(GM.ins.defaultScrollVelZ + 50f, ScrollManager.ins.velZ);
        Assert.Equal("0", Game.Text("btn_skill/txt_cnt"));
        Assert.False(fire.isOn);
        Game.Wait(0.5f);
        Assert.False(creature.gameObject.activeSelf);
        Assert.Contains(Program.Find("PoolManager/soul").transform.Cast<Transform>(), s => s.gameObject.activeSelf);
        Game.Wait(2f);
        Assert.Equal("0", Game.Text("btn_skill/txt_cnt"));
        // The cooldown fill runs on during the dash and is about half again after 2.5 s.
        Assert.InRange(CoolFill(), 0.4f, 0.6f);

        // When the dash ends the speed is back at the default and the fire skill resumes.
        Assert.True(WaitFor(() => !Hero.sSkill.isOn, 5f));
        Assert.Equal(GM.ins.defaultScrollVelZ, ScrollManager.ins.velZ);
        Assert.True(fire.isOn);
    }

    [Fact]
    public void APositiveStartPosOpensTheRoundWithADashThatEndsAtThatDistance()
    {
        // A StartPos level of 11 opens the round with a rage dash that stops with the scroll
        // distance between 100 and 102.
        BareRound(s => Level(s, T.StartPos, 11f));
        Assert.True(Hero.sSkill.isOn);
        Assert.True(WaitFor(() => !Hero.sSkill.isOn, 4f));
        Assert.InRange(ScrollManager.ins.distZ, 100f, 102f);
    }

    [Fact]
    public void ASkillFromTheSavesCostumesFiresItsShotsAtTheCreaturesInARound()
    {
        BareRound(s =>
        {
            // Every body piece is unequipped first, so the level 2 body piece of set 17 is the
            // only body piece granting a skill.
            foreach (var c in s.characterS.costumeSs.Where(c => c.type == Costume.Type.Body)) c.isEquiped = false;
            var armor = s.characterS.costumeSs.Find(c => c.setId == 17 && c.type == Costume.Type.Body);
            armor.l = 2;
            armor.isEquiped = true;
        });
        // Its skill, RangeLight, enters the round at the piece's level of 2, as a SkillRange whose
        // icon shows "2".
        Assert.Equal(2f, SkillS(Skill.RangeLight).l);
        Assert.IsType<SkillRange>(SkillS(Skill.RangeLight).ins);
        Assert.Equal("2", Game.Text("UiSkillIconManager/skillIcon#1/txt_lv"));
        var creature = Spawn(25f, 3f);
        Assert.True(WaitFor(() => Hurt(creature), 6f));
    }

    [Fact]
    public void AShotsBuffAtTheSkillsLevelHurtsTheCreatureItHitsForItsTimeAndIsRemoved()
    {
        BareRound();
        Take(Skill.RangeElectric);
        // Taking the skill twice raises it to level 2, and the buff it puts on the creature
        // carries that level.
        Take(Skill.RangeElectric);
        var creature = Spawn(25f);
        Assert.True(WaitFor(() => creature.GetSameBuff(Buff.Id.Electric), 6f));
        var buff = creature.GetSameBuff(Buff.Id.Electric);
        Assert.Equal(2f, buff.s.l);
        float hp = Hp(creature).c;
        Game.Wait(1.5f);
        Assert.True(Hp(creature).c < hp);
        // The buff then deactivates within five seconds.
        Assert.True(WaitFor(() => !buff.gameObject.activeSelf, 5f));
    }

    [Fact]
    public void TheCardsAreDrawnFromTheUsableSkillsAndAnUnownedOneStartsAtLevelZero()
    {
        // Reflect is removed from the save and made the only usable skill. All four cards offer
        // it, its in-round level is 0, and the card shows the level it would reach, Lv.1.
        BareRound(s => s.characterS.skillSs.RemoveAll(x => x.id == Skill.Reflect));
        OnlyCards(Skill.Reflect);
        GM.ins.OnGetSoul(10f);
        Host.Frame();
        Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(Skill.Reflect, CardSkill(i)));
        Assert.Equal(0f, SkillS(Skill.Reflect).l);
        Assert.Equal("Reflect", Game.Text("UiSkillSelect/root/card/txt_name"));
        Assert.Equal("Lv.1", Game.Text("UiSkillSelect/root/card/txt_lv"));
    }

    [Fact]
    public void ACardsOnHitOrOnMeleeSkillIsRegisteredAndFiresThatRound()
    {
        BareRound();
        OnlyCards(Skill.Invincible);
        GM.ins.OnGetSoul(10f);
        Host.Frame();
        Game.Click("UiSkillSelect/root/card");
        Game.Wait(0.5f);
        // The Invincible pick is the only on-hit skill, and a hit for 30 leaves hp unchanged.
        var invincible = Assert.Single(Hero.skillOnHits);
        Assert.Equal(Skill.Invincible, invincible.s.id);
        float hp = Hp(Hero).c;
        Hero.OnHit(new DmgInfo { dmg = 30f, from = Hero });
        Assert.Equal(hp, Hp(Hero).c);

        // HpDrain, taken directly, becomes the only on-melee skill and is the same instance Take
        // returned.
        var drain = (SkillOnMeleeAttack)Take(Skill.HpDrain);
        Assert.Same(drain, Assert.Single(Hero.skillOnMeleeAtks));
    }

    [Fact]
    public void ADashUsedAtInitRunsItsDurationPastItsStatValueAndUsesUpItsLevel()
    {
        BareRound();
        var dash = Take(Skill.RageBurstForAWhile);
        // Right after Take the dash skill's level reads 0, used up by firing at init.
        Assert.Equal(0f, SkillS(Skill.RageBurstForAWhile).l);
        Game.Wait(2.5f);
        Assert.True(dash.isOn);
        // After 2.5 s the dash is still on and the run is past 100; one second later it is off.
        Assert.True(ScrollManager.ins.distZ > 100f);
        Game.Wait(1f);
        Assert.False(dash.isOn);
    }

    [Theory]
    [InlineData(Skill.RangeFire, 25f)]
    [InlineData(Skill.RangeElectric, 25f)]
    [InlineData(Skill.RangeBoomerang, 25f)]
    [InlineData(Skill.RangeFlyingSword, 25f)]
    [InlineData(Skill.RangeBomb, 21f)]
    [InlineData(Skill.RangeExplosion, 15f)]
    [InlineData(Skill.RevolvingFire, 2f)]
    [InlineData(Skill.FollowingLaser, 25f)]
    [InlineData(Skill.AuraDmg, 2f)]
    [InlineData(Skill.Dash, 10f)]
    public void EachSkillThatAttacksHurtsACreatureInARound(string id, float ahead)
    {
        BareRound();
        // If the skill has a cooldown, its current value is zeroed so it fires at once. ahead is
        // how far in front the creature spawns, close for auras and revolving fire.
        if (Take(id).statsD.TryGetValue(Skill.Stat.Type.CoolTime, out var cool)) cool.c = 0f;
        var creature = Spawn(ahead);
        Assert.True(WaitFor(() => Hurt(creature), 8f));
    }

    [Fact]
    public void BoostersAndMultipliersChangeTheCharactersStats()
    {
        BareRound();
        var coinMulti = Hero.statsD[T.CoinMulti];
        var booster = Take(Skill.CoinBoost);
        // The booster adds its Add stat to the coin multiplier's base.
        Assert.Equal(coinMulti.m + booster.statsD[Skill.Stat.Type.Add].c, coinMulti.c);

        Hp(Hero).c = 10f;
        Take(Skill.HpRecharge);
        // HpRecharge restores half the max. From 10 hp with a max of 100, that gives 60.
        Assert.Equal(10f + Hp(Hero).m * 0.5f, Hp(Hero).c, 3);

        Take(Skill.RageBurstRecharge);
        // RageBurstRecharge fills the rage charges up to their max.
        Assert.Equal(Hero.statsD[T.SAtkCnt].m, Hero.statsD[T.SAtkCnt].c);

        Take(Skill.GenExp);
        // GenExp also reads level 0 after Take, and within four seconds its summoned souls are in
        // play.
        Assert.Equal(0f, SkillS(Skill.GenExp).l);
        Game.Wait(4f);
        Assert.Contains(Program.Find("PoolManager/soul_summoned").transform.Cast<Transform>(), s => s.gameObject.activeSelf);
    }

    [Fact]
    public void IronSkinRaisesDefenseSoACreaturesHitTakesLess()
    {
        BareRound();
        var creature = Spawn(20f);
        var defense = Hero.statsD[T.Defense];
        // Lost applies an 8-damage melee hit from the creature and returns the hp that hit took.
        float Lost() { float hp = Hp(Hero).c; Hero.OnHit(new DmgInfo { dmg = 8f, from = creature, dmgType = DmgType.Melee }); return hp - Hp(Hero).c; }
        float bare = Lost();
        Take(Skill.DefenseUp);
        float iron = Lost();
        Assert.True(iron < bare);
        // Iron skin cuts each hit by 0.02 per point of the defense stat's i value; an i of 50
        // takes 1 off.
        Assert.Equal(bare - defense.i * 0.02f, iron, 3);
    }

    [Fact]
    public void DealsLeaveOutTheCharactersOwnPunchAndRageBurst()
    {
        BareRound();
        var dealt = new HashSet<string>();
        for (int i = 0; i < 100; i++)
        {
            // A hundred deals of four cards, 400 in all, must cover every skill id except Punch
            // and RageBurst and must include neither.
            UiSkillSelect.ins.Show(Hero, 1, null);
            for (int c = 0; c < 4; c++) dealt.Add(CardSkill(c));
        }
        Assert.Equal(Skill.S.GetIds().Where(id => id != Skill.Punch && id != Skill.RageBurst).OrderBy(id => id), dealt.OrderBy(id => id));
    }

    [Fact]
    public void AMagnetPullsItsKindOfPickupAndLeavesTheOther()
    {
        BareRound();
        var magnet = Take(Skill.MagnetCoin);
        // Coin and soul share one spot near the hero. After 0.1 s only the coin is in the coin
        // magnet's contact, and its character is the magnet's.
        var at = Hero.tr.position + new Vector3(3f, 0.4f, 1f);
        var coin = PoolManager.ins.GetObjectFromPool(GM.ins.p_coin, at, Quaternion.identity).GetComponent<Pickup>();
        var soul = PoolManager.ins.GetObjectFromPool(GM.ins.p_soul, at, Quaternion.identity).GetComponent<Pickup>();
        Game.Wait(0.1f);
        Assert.True((bool)coin.Get("isContactWithMagnet"));
        Assert.False((bool)soul.Get("isContactWithMagnet"));
        Assert.Same(magnet.character, coin.Get("character"));
    }

    [Fact]
    public void OnHitSkillsBuffTheCharacterAndSendAShotBack()
    {
        BareRound();
        var onHitBuff = Take(Skill.OnHitBuff);
        // With both chances at 1, the two on-hit skills trigger on every hit from the ranged
        // creature.
        onHitBuff.statsD[Skill.Stat.Type.Chance].c = 1f;
        var reflect = Take(Skill.Reflect);
        reflect.statsD[Skill.Stat.Type.Chance].c = 1f;
        Spawn(12f, 0f, Creature.Type.Range);
        var speed = Hero.statsD[T.MovingSpeed];
        Assert.True(WaitFor(() => speed.c > speed.m, 12f));
        // The speed buff lifts moving speed above its max. An active bullet whose DmgInfo comes
        // from the hero is the shot sent back.
        Assert.Contains(PoolManager.ins.GetComponentsInChildren<Bullet>(), b => b.gameObject.activeSelf && ((DmgInfo)b.Get("d")).from == Hero);
    }

    [Fact]
    public void ShieldsSoakHitsAndInvisibilityHidesTheCharacter()
    {
        BareRound();
        var shields = Take(Skill.RevolvingShield);
        var shield = shields.GetComponentInChildren<HitBox>();
        float hp = shield.hp;
        // A hit sent to the shield lowers the shield's own hp by the damage.
        shield.SendMessage("OnHit", new DmgInfo { dmg = 5f });
        Assert.Equal(hp - 5f, shield.hp);

        Take(Skill.Invisible);
        // Invisibility moves the hero to layer 9 and hides it, and the hero shows again within 2.5
        // s.
        Assert.Equal(9, Hero.gameObject.layer);
        Assert.False(Hero.isVisible);
        Game.Wait(2.5f);
        Assert.True(Hero.isVisible);
    }

    [Fact]
    public void PunchesWithOnMeleeSkillsRaiseFirePillarsAndDrainHp()
    {
        BareRound();
        var fire = Take(Skill.PunchFire);
        var drain = Take(Skill.HpDrain);
        // With both chances at 1, the two on-melee skills trigger on the punch.
        fire.statsD[Skill.Stat.Type.Chance].c = 1f;
        drain.statsD[Skill.Stat.Type.Chance].c = 1f;
        var drained = (ParticleSystem)drain.Get("ptc");
        Assert.False(drained.gameObject.activeSelf);
        var creature = Spawn(9f);
        Command("touch 540 960");
        Game.Wait(0.5f);
        Command("release");
        Assert.True(WaitFor(() => Hurt(creature), 1f));
        // Drain's particle starts playing, and a fire pillar appears in the pool.
        Assert.True(drained.gameObject.activeSelf && drained.isPlaying);
        Assert.NotNull(Program.Find("PoolManager/fx_firePillar"));
    }

    [Fact]
    public void TwoShotsInFlightKeepTheirOwnDmgInfo()
    {
        BareRound();
        var guide = Take(Skill.RangeGuide);
        Spawn(20f, -4f);
        Spawn(20f, 4f);
        // Two uses, with creatures on either side, put two guided shots in flight.
        guide.Use();
        guide.Use();
        Game.Wait(0.1f);
        var shots = PoolManager.ins.GetComponentsInChildren<Bullet>().Where(b => b.gameObject.activeSelf).ToArray();
        Assert.True(shots.Length >= 2);
        var d0 = (DmgInfo)shots[0].Get("d");
        var d1 = (DmgInfo)shots[1].Get("d");
        // Each shot holds its own DmgInfo, and its target transform is the one that DmgInfo points
        // to.
        Assert.NotSame(d0, d1);
        Assert.Same(d0.to.tr, shots[0].Get("targetTr"));
        Assert.Same(d1.to.tr, shots[1].Get("targetTr"));
    }

    [Fact]
    public void AnAurasBuffHasTheSkillsLevelAndEndsAfterItsTicks()
    {
        BareRound();
        Take(Skill.AuraDmg);
        Take(Skill.AuraDmg);
        Take(Skill.AuraDmg);
        var creature = Spawn(1f, 1f);
        Assert.True(WaitFor(() => creature.GetSameBuff(Buff.Id.Poison), 1f));
        Assert.Equal(3f, creature.GetSameBuff(Buff.Id.Poison).s.l);
        float hp = Hp(creature).c;
        Game.Wait(1.05f);
        // At level 3, about one second of poison takes 2.5 + 0.75 × 2 = 4 hp.
        Assert.Equal(hp - (2.5f + 0.75f * 2f), Hp(creature).c, 3);
        Assert.True(WaitFor(() => !creature.GetSameBuff(Buff.Id.Poison), 5f));
        // Applying fresh Poison and Heal buffs to no target must not throw.
        Buff.MakeBuff(new Buff.S { id = Buff.Id.Poison }).ApplyTo(null);
        Buff.MakeBuff(new Buff.S { id = Buff.Id.Heal }).ApplyTo(null);

        // In a second round a newly taken aura still poisons.
        BareRound();
        Take(Skill.AuraDmg);
        var next = Spawn(1f, 1f);
        Assert.True(WaitFor(() => next.GetSameBuff(Buff.Id.Poison), 1f));
    }

    [Fact]
    public void ABoomerangsAfterimagesWaitInactiveUntilItFlies()
    {
        BareRound();
        Take(Skill.RangeBoomerang).Use();
        Host.Frame();
        var boomerang = PoolManager.ins.GetComponentInChildren<ShotBoomerang>();
        // The boomerang has 11 renderers counting inactive ones, but after one frame only one of
        // them is active.
        Assert.Equal(11, boomerang.GetComponentsInChildren<MeshRenderer>(true).Length);
        Assert.Single(boomerang.GetComponentsInChildren<MeshRenderer>());
    }

    /// <summary>
    /// Returns the first shot prefab in a skill prefab's shotInfos list.
    /// </summary>
    static Shot ShotP(string id) { return ((List<SkillRange.ShotInfo>)Scenes.SkillPrefab(id).Get("shotInfos"))[0].p_shot; }

    /// <summary>
    /// Set by Blast.Init, so the test can see which DmgInfo the chain explosion passed on.
    /// </summary>
    static DmgInfo blast;
    public class Blast : MonoBehaviour { public void Init(DmgInfo d) { blast = d; } }

    [Fact]
    public void ChainBlastsCarryTheShootersDmgInfoAndPiercingShotsHitWithFullDamage()
    {
        BareRound();
        // A chain explosion uses a Blast as its explosion prefab. After Init, the captured DmgInfo
        // is the very object passed in.
        var chain = new GameObject("chain").AddComponent<ShotChainExplosion>().Set("explosionP", new GameObject("blast").AddComponent<Blast>().transform);
        var d = new DmgInfo { dmg = 33f, shotCnt = 1f, from = Hero };
        chain.Init(d);
        Assert.Same(d, blast);

        foreach (var (id, x) in new[] { (Skill.RangeFlyingSword, 0f), (Skill.RangePanertrate, -4f) })
        {
            var p = ShotP(id);
            var creature = Spawn(10f, x);
            float hp = Hp(creature).c;
            // Each shot is fired by hand at its creature for 20 damage and must take exactly 20
            // from it.
            PoolManager.ins.GetShot(p, Hero.tr.position + new Vector3(x, 1f, 0f), Hero.tr.rotation).Init(new DmgInfo { dmg = 20f, speed = 30f, from = Hero, to = creature, p = p });
            Assert.True(WaitFor(() => Hurt(creature), 4f));
            Assert.Equal(hp - 20f, Hp(creature).c, 3);
        }
    }

    [Fact]
    public void ARageBurstUsedAgainMidDashLeavesTheMassAsItWas()
    {
        BareRound();
        float mass = Hero.rg.mass;
        Hero.sSkill.Use();
        Game.Wait(0.5f);
        Hero.sSkill.Use();
        Assert.True(WaitFor(() => !Hero.sSkill.isOn, 8f));
        // Using the rage burst again mid-dash still leaves the hero's mass as it was once the dash
        // ends.
        Assert.Equal(mass, Hero.rg.mass);
    }

    [Fact]
    public void AReflectedShotKeepsItsDamageAndMirrorsOffTheLineToTheCharacter()
    {
        BareRound();
        var reflect = (SkillOnHit)Take(Skill.Reflect);
        reflect.statsD[Skill.Stat.Type.Chance].c = 1f;
        var p = ShotP(Skill.RangeFire);
        // An incoming fire shot, 3 to the side of the hero and 4 ahead, flies straight back.
        var incoming = PoolManager.ins.GetShot(p, Hero.tr.position + new Vector3(3f, 1f, 4f), Quaternion.LookRotation(Vector3.back));
        var before = PoolManager.ins.GetComponentsInChildren<Bullet>();
        reflect.OnHit(new DmgInfo { dmg = 8f, from = Spawn(20f), ins = incoming, p = p });
        var back = PoolManager.ins.GetComponentsInChildren<Bullet>().Except(before).Single();
        Assert.Equal(8f, ((DmgInfo)back.Get("d")).dmg);
        // Mirroring the shot's travel (0, -1) in x and z off the line to the hero, with direction
        // (-0.6, -0.8), gives (0, -1) - 2·0.8·(-0.6, -0.8) = (0.96, 0.28).
        Assert.Equal(0.96f, back.tr.forward.x, 2);
        Assert.Equal(0.28f, back.tr.forward.z, 2);
    }

    [Fact]
    public void AShieldTouchesWhatHasNoActorAndABrokenOneWaitsItsCoolTime()
    {
        BareRound();
        var shields = (SkillRevolvingObject)Take(Skill.RevolvingShield);
        var shield = shields.GetComponentInChildren<HitBox>();
        float hp = shield.hp;
        // A wall on layer 11 with only a collider still costs the shield hp equal to the skill's
        // Dmg stat.
        shields.OnHitBoxTrigger(shield, new GameObject("wall") { layer = 11 }.AddComponent<BoxCollider>());
        Assert.Equal(hp - shields.statsD[Skill.Stat.Type.Dmg].c, shield.hp);
        // A hit for its full hp breaks the shield. It is still off after 3 s and comes back within
        // the next 3.
        shield.SendMessage("OnHit", new DmgInfo { dmg = hp });
        Assert.False(shield.gameObject.activeSelf);
        Game.Wait(3f);
        Assert.False(shield.gameObject.activeSelf);
        Assert.True(WaitFor(() => shield.gameObject.activeSelf, 3f));
    }

    [Fact]
    public void InvisibilityStoppedWhileItHidesShowsTheCharacterAgain()
    {
        BareRound();
        int layer = Hero.gameObject.layer;
        var shader = Hero.activeSkins[0].material.shader;
        var invisible = Take(Skill.Invisible);
        Assert.False(Hero.isVisible);
        // Stopping the skill while hidden restores visibility, the original layer and the same
        // skin shader.
        invisible.StopUse();
        Assert.True(Hero.isVisible);
        Assert.Equal(layer, Hero.gameObject.layer);
        Assert.Same(shader, Hero.activeSkins[0].material.shader);
    }

    [Fact]
    public void AfterImagesFreeTheMeshAndMaterialMadeForEachSnapshot()
    {
        BareRound();
        var trail = Hero.GetComponent<AfterImage>();
        trail.StartIt();
        Game.Wait(0.1f);
        var snaps = (List<GameObject>)trail.Get("afterImgs");
        // Reads the mesh and the material of a snapshot object.
        UnityEngine.Object[] Made(GameObject go) { return new UnityEngine.Object[] { go.GetComponent<MeshFilter>().mesh, go.GetComponent<MeshRenderer>().material }; }
        var first = snaps[0];
        var faded = Made(first);
        Game.Wait(0.6f);
        // After 0.6 s the first snapshot has faded out of the list.
        Assert.DoesNotContain(first, snaps);
        var stopped = Made(snaps.Last());
        trail.StopIt();
        Host.Frame();
        // Destroyed Unity objects compare as false, so this checks that the faded snapshot's and
        // the last snapshot's mesh and material are destroyed after stopping.
        Assert.All(faded.Concat(stopped), o => Assert.False(o));
    }
}
