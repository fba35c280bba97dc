using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game as the start does, in a fresh world and save folder.</summary>
public static class Game
{
    public static string NewSave()
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Starts the game as a new process would: the game's statics as they start.</summary>
    public static void Boot(string save)
    {
        Loading.opr = null;
        Loading.isIntroLoaded = false;
        Loading.isFirstLoadingSceneLoaded = false;
        Loading.targetScene = null;
        Loading.resolutionFactor = 1f;
        Program.Boot(save, 0);
    }

    /// <summary>A later run just as it reaches the lobby; a first run (the intro) saves edit's changes first.</summary>
    public static string Lobby(Action<User.S> edit = null)
    {
        var save = NewSave();
        Boot(save);
        Wait(1);
        edit?.Invoke(User.ins.s);
        GPSManager.ins.Save();
        Boot(save);
        while (Host.activeScene != Loading.Lobby) Host.Frame();
        return save;
    }

    /// <summary>A later run from the lobby's start button into a running round of 3_game, the tutorial done
    /// unless edit says otherwise.</summary>
    public static string Round(Action<User.S> edit = null)
    {
        var save = Lobby(s => { s.isTutoDone = true; edit?.Invoke(s); });
        StartRound();
        return save;
    }

    /// <summary>A round without the consumables, whose start dash and boosts would change what a test reads.</summary>
    public static void BareRound(Action<User.S> edit = null) { Round(s => { s.consumables.Clear(); edit?.Invoke(s); }); }

    /// <summary>From the lobby, through its start button, into a running round.</summary>
    public static void StartRound()
    {
        Wait(0.5f);
        Click("btn_start");
        while (Host.activeScene != Loading.Game) Host.Frame();
        Host.Frame();
    }

    public static Character Hero { get { return GM.ins.lCharacter; } }
    public static Character.Stat Hp(Character c) { return c.statsD[Character.Stat.Type.Hp]; }
    public static Skill.S SkillS(string id) { return Hero.s.skillSs.Find(s => s.id == id); }

    /// <summary>Raises the skill a level as a picked card does; its instance.</summary>
    public static Skill Take(string id)
    {
        Hero.AddSkill(SkillS(id));
        return SkillS(id).ins;
    }

    /// <summary>A creature from its pool, dz ahead of the character, as a spawner hands one on.</summary>
    public static Creature Spawn(float dz, float x = 0f, Creature.Type type = Creature.Type.Melee)
    {
        var c = PoolManager.ins.GetObjectFromPool(Scenes.CreaturePrefab(type), new Vector3(x, 0f, Hero.tr.position.z + dz), Quaternion.Euler(0f, 180f, 0f)).GetComponent<Creature>();
        c.Init(c.s);
        return c;
    }

    public static void Wait(float seconds) { Host.Run(seconds); }

    public static void Command(string line) { Program.Command(line, TextWriter.Null); }

    public static string Show() { return Program.Show(); }

    /// <summary>The text of the Text at that path, as `show` would print it.</summary>
    public static string Text(string path) { return Program.Find(path).GetComponent<UnityEngine.UI.Text>().text; }

    public static void Click(string path)
    {
        var output = new StringWriter();
        Program.Click(path, output);
        Assert.Equal("", output.ToString());
    }

    /// <summary>Quits as the player does, so the game saves on its way out.</summary>
    public static void Quit() { Command("quit"); }
}
