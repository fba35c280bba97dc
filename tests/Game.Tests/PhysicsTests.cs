/*
 * Drives a bare round with touch commands and frame steps, then checks how bodies meet the ground.
 * Missed bombs burn where they land, and a hero dragged behind the scroll keeps running. Summoned
 * souls drop and are gathered, and an obstacle halts the run until it is punched apart. Each test
 * starts from BareRound, adds skills or pooled objects, and advances time with Game.Wait or
 * Host.Frame before it reads positions and scroll speed.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

public class PhysicsTests
{
    /// <summary>
    /// Lists the children of the named PoolManager pool that are switched on, which are the objects
    /// now in play.
    /// </summary>
    static Transform[] Active(string pool) { return Program.Find("PoolManager/" + pool).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray(); }

    /// <summary>A full punch as the player gives it, the pointer held a second and let go; the farthest the hero got.</summary>
    static float Punch()
    {
        Command("touch 540 960");
        Game.Wait(1f);
        Command("release");
        float z = Hero.tr.position.z;
        // Keeps the largest z over 45 frames after release, so the result is the peak of the lunge
        // even if the hero is pushed back afterwards.
        for (int f = 0; f < 45; f++)
        {
            Host.Frame();
            z = Mathf.Max(z, Hero.tr.position.z);
        }
        return z;
    }

    [Fact]
    public void BombsThatMissExplodeOnTheGroundWhereTheyLandAndTheRunGoesOnThroughTheirFire()
    {
        BareRound();
        // With the current cooldown at zero the bomb fires as soon as it can, so five seconds are
        // enough for bombs to land.
        Take(Skill.RangeBomb).statsD[Skill.Stat.Type.CoolTime].c = 0f;
        Game.Wait(5f);
        var zones = Active("zone_bomb");
        Assert.Equal(2, zones.Length);
        Assert.All(zones, z => Assert.Equal(0f, z.position.y, 3));
        // The scroll speed still equals the default, so burning zones on the ground never stop the
        // run.
        Assert.Equal(GM.ins.defaultScrollVelZ, ScrollManager.ins.velZ);
    }

    [Fact]
    public void AHeroBehindTheScrollRunsOnOverTheGroundsOfTheChunksLaidAhead()
    {
        BareRound();
        Command("touch 540 600");
        Game.Wait(0.1f);
        Command("move 540 400");
        Game.Wait(1.5f);
        Command("release");
        // Dragging the pointer from y 600 to y 400 leaves the hero more than 15 units behind the
        // scroll distance.
        Assert.True(Hero.tr.position.z < ScrollManager.ins.distZ - 15f);
        for (int f = 0; f < 600; f++, Host.Frame()) Assert.Equal(GM.ins.defaultScrollVelZ, ScrollManager.ins.velZ);
    }

    [Fact]
    public void TheSoulGeneratorsSoulsFallLandAndAreTakenIntoTheSoulBar()
    {
        BareRound();
        Take(Skill.GenExp);
        Game.Wait(6f);
        // None hangs where the circle threw it (y 5); at least ten lie on the ground, their radius of 0.6 above it.
        var souls = Active("soul_summoned");
        Assert.DoesNotContain(souls, s => s.GetComponent<Rigidbody>().isKinematic && s.position.y > 4.9f);
        Assert.True(souls.Count(s => Mathf.Abs(s.position.y - 0.6f) < 0.01f) >= 10);
        // Those in the running hero's way are taken into the bar.
        Game.Wait(2f);
        Assert.True(GM.ins.img_soulBar.fillAmount > 0f);
    }

    [Fact]
    public void AHeroStoppedByAnObstacleBreaksItWithPunchesFromWhereItStands()
    {
        BareRound();
        var obstacle = PoolManager.ins.GetObjectFromPool(Scenes.ObstaclePrefab(), Hero.tr.position + new Vector3(0f, 0f, 6f), Quaternion.identity).GetComponent<Obstacle>();
        obstacle.Respawn(null, null);
        Game.Wait(2f);
        Assert.Equal(0f, ScrollManager.ins.velZ);
        // The obstacle's near face is taken as 0.75 in front of its centre. Each punch must peak
        // before that face, so the hero strikes from where it stands.
        float face = obstacle.tr.position.z - 0.75f;
        for (int i = 0; i < 3; i++)
        {
            float hp = (float)obstacle.Get("hp");
            Assert.True(Punch() < face);
            Assert.True((float)obstacle.Get("hp") < hp);
        }
        Punch();
        Assert.False(obstacle.gameObject.activeSelf);
    }
}
