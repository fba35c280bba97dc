// Stand-in for Android Native's Google Play Games services (sign-in, saved games, leaderboards): a local player; snapshots and each board's scores (the player's best and other players') kept in files under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SA.Common.Pattern;
using UnityEngine;

// ---- sign-in ----

public enum GP_ConnectionResultCode { SUCCESS }

public class GooglePlayConnectionResult
{
    public GP_ConnectionResultCode code { get; }
    public bool IsSuccess { get { return code == GP_ConnectionResultCode.SUCCESS; } }
    internal GooglePlayConnectionResult(GP_ConnectionResultCode code) { this.code = code; }
}

public class GooglePlayerTemplate
{
    public string playerId { get; }
    public string name { get; }
    public Texture2D icon { get; }   // no picture: null, as before the plug-in has loaded one
    internal GooglePlayerTemplate(string playerId, string name) { this.playerId = playerId; this.name = name; }
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    public static Action ActionPlayerConnected;
    public static Action ActionPlayerDisconnected;
    public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    static GooglePlayConnection()
    {
        Host.onReset += () => { ActionPlayerConnected = null; ActionPlayerDisconnected = null; ActionConnectionResultReceived = null; };
    }

    public bool IsConnected { get; private set; }

    /// <summary>Signs in at once as the local player.</summary>
    public void Connect()
    {
        if (IsConnected) return;
        IsConnected = true;
        // Sign-in finishes at once with a fixed player id and name, whereas the Play Games plug-in
        // connects asynchronously and reports the account that actually signed in.
        GooglePlayManager.Instance.player = new GooglePlayerTemplate("local", "Player");
        ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult(GP_ConnectionResultCode.SUCCESS));
        ActionPlayerConnected?.Invoke();
    }

    internal static bool Connected { get { return Instance.IsConnected; } }
}

// ---- results ----

public enum GP_GamesStatusCodes { STATUS_OK, STATUS_NOT_CONNECTED, STATUS_SNAPSHOT_NOT_FOUND }

public class GooglePlayResult
{
    public GP_GamesStatusCodes Response { get; }
    public bool IsSucceeded { get { return Response == GP_GamesStatusCodes.STATUS_OK; } }
    public string Message { get; }
    internal GooglePlayResult(GP_GamesStatusCodes code, string message = null)
    {
        Response = code;
        Message = message ?? code.ToString();
    }
    internal static GP_GamesStatusCodes Status() { return GooglePlayConnection.Connected ? GP_GamesStatusCodes.STATUS_OK : GP_GamesStatusCodes.STATUS_NOT_CONNECTED; }
}

// ---- leaderboards ----

public enum GPBoardTimeSpan { ALL_TIME }
public enum GPCollectionType { GLOBAL }

public class GPScore
{
    public int Rank { get; }
    public long LongScore { get; private set; }
    public string PlayerId { get; }
    public GooglePlayerTemplate Player { get; }
    internal GPScore(int rank, long score, GooglePlayerTemplate player) { Rank = rank; LongScore = score; Player = player; PlayerId = player.playerId; }
    public void UpdateScore(long score) { LongScore = score; }
}

public class GPLeaderBoard
{
    public string Id { get; }
    internal string Name { get; }
    readonly List<GPScore> scores;
    internal GPLeaderBoard(string id, string name, List<GPScore> scores) { Id = id; Name = name; this.scores = scores; }
    /// <summary>
    /// Both arguments are ignored and the same list always comes back, whereas the plug-in keeps a
    /// separate score list for each time span and collection.
    /// </summary>
    public List<GPScore> GetScoresList(GPBoardTimeSpan timeSpan, GPCollectionType collection) { return scores; }
}

public class GP_LeaderboardResult : GooglePlayResult
{
    public GPLeaderBoard Leaderboard { get; }
    internal GP_LeaderboardResult(GPLeaderBoard board, GP_GamesStatusCodes code) : base(code) { Leaderboard = board; }
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    public static Action<GP_LeaderboardResult> ActionScoreSubmited;
    public static Action<GooglePlayResult> ActionScoresListLoaded;

    static GooglePlayManager()
    {
        Host.onReset += () => { ActionScoreSubmited = null; ActionScoresListLoaded = null; };
    }

    // The plug-in's settings asset lists the game's leaderboards (id, name); this is its entry.
    static readonly string[,] settingsBoards = { { "CgkIg4bOoecEEAIQAQ", "distance" } };

    public GooglePlayerTemplate player { get; internal set; }

    // Each board's window of its last player-centred load: GetLeaderBoard returns that many scores around the player.
    readonly Dictionary<string, int> centred = new Dictionary<string, int>();

    /// <summary>Keeps the better of the stored and the given score for the local player.</summary>
    public void SubmitScore(string leaderboardName, long score)
    {
        string id = IdOf(leaderboardName);
        var status = GooglePlayResult.Status();
        if (status == GP_GamesStatusCodes.STATUS_OK)
        {
            var lines = ReadScores();
            int own = lines.FindIndex(l => l.id == id && l.name == player.name);
            if (own < 0 || score > lines[own].score)
            {
                if (own < 0) lines.Add((id, player.name, score));
                else lines[own] = (id, player.name, score);
                WriteScores(lines);
            }
        }
        ActionScoreSubmited?.Invoke(new GP_LeaderboardResult(GetLeaderBoard(id), status));
    }

    public GPLeaderBoard GetLeaderBoard(string leaderboardId)
    {
        var scores = Ranked(leaderboardId, ReadScores());
        if (centred.TryGetValue(leaderboardId, out int max) && scores.Count > max)
        {
            int own = scores.FindIndex(s => s.Player == player);
            scores = scores.GetRange(Mathf.Clamp(own - (max - 1) / 2, 0, scores.Count - max), max);
        }
        return new GPLeaderBoard(leaderboardId, NameOf(leaderboardId), scores);
    }

    public void LoadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
    {
        var status = GooglePlayResult.Status();
        // Nothing is fetched here; only the window size is stored for GetLeaderBoard to apply,
        // whereas the plug-in requests the player-centred scores from the service.
        if (status == GP_GamesStatusCodes.STATUS_OK) centred[leaderboardId] = maxResults;
        ActionScoresListLoaded?.Invoke(new GooglePlayResult(status));
    }

    /// <summary>The board's scores among the file's lines, from the best down, ranked from 1; the signed-in player's line is theirs.</summary>
    List<GPScore> Ranked(string id, List<(string id, string name, long score)> lines)
    {
        var scores = new List<GPScore>();
        foreach (var l in lines.Where(l => l.id == id).OrderByDescending(l => l.score))
            scores.Add(new GPScore(scores.Count + 1, l.score, l.name == player?.name ? player : new GooglePlayerTemplate(l.name, l.name)));
        return scores;
    }

    /// <summary>No leaderboard screen: each board and its ranks go to the log.</summary>
    public void ShowLeaderBoardsUI()
    {
        if (!GooglePlayConnection.Connected)
        {
            Debug.Log("Leaderboards: not signed in");
            return;
        }
        var lines = ReadScores();
        var ids = new List<string>();
        for (int i = 0; i < settingsBoards.GetLength(0); i++) ids.Add(settingsBoards[i, 0]);
        foreach (var l in lines) if (!ids.Contains(l.id)) ids.Add(l.id);
        foreach (var id in ids)
        {
            var scores = Ranked(id, lines);
            Debug.Log("Leaderboard " + NameOf(id) + ":" + (scores.Count == 0 ? " no scores" : ""));
            foreach (var s in scores) Debug.Log("  " + s.Rank + ". " + s.Player.name + " " + s.LongScore);
        }
    }

    static string IdOf(string name)
    {
        for (int i = 0; i < settingsBoards.GetLength(0); i++) if (settingsBoards[i, 1] == name) return settingsBoards[i, 0];
        return name;
    }
    static string NameOf(string id)
    {
        for (int i = 0; i < settingsBoards.GetLength(0); i++) if (settingsBoards[i, 0] == id) return settingsBoards[i, 1];
        return id;
    }

    // <persistentDataPath>/leaderboards.txt: one line per board and player, "id<TAB>player name<TAB>score".
    static string ScoresFile { get { return Path.Combine(Application.persistentDataPath ?? "", "leaderboards.txt"); } }

    static List<(string id, string name, long score)> ReadScores()
    {
        var lines = new List<(string id, string name, long score)>();
        if (!File.Exists(ScoresFile)) return lines;
        foreach (var line in File.ReadAllLines(ScoresFile))
        {
            var parts = line.Split('\t');
            if (parts.Length == 3 && long.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out long v)) lines.Add((parts[0], parts[1], v));
        }
        return lines;
    }

    static void WriteScores(List<(string id, string name, long score)> lines)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ScoresFile)));
        File.WriteAllLines(ScoresFile, lines.Select(l => l.id + "\t" + l.name + "\t" + l.score.ToString(CultureInfo.InvariantCulture)));
    }
}

// ---- saved games ----

public class GP_SnapshotMeta
{
    public long LastModifiedTimestamp { get; }
    internal GP_SnapshotMeta(long lastModified) { LastModifiedTimestamp = lastModified; }
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta { get; }
    public string stringData { get; }
    internal string name;
    internal GP_Snapshot(string name, string data, long lastModified) { this.name = name; stringData = data; meta = new GP_SnapshotMeta(lastModified); }
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    public GP_Snapshot Snapshot { get; }
    internal GP_SpanshotLoadResult(GP_GamesStatusCodes code, GP_Snapshot snapshot, string message = null) : base(code, message) { Snapshot = snapshot; }
}

public class GP_DeleteSnapshotResult : GooglePlayResult
{
    internal GP_DeleteSnapshotResult(GP_GamesStatusCodes code) : base(code) { }
}

/// <summary>Never raised here (one device, one copy of each snapshot); Resolve keeps the given snapshot.</summary>
public class GP_SnapshotConflict
{
    public GP_Snapshot Snapshot { get; }
    public GP_Snapshot ConflictingSnapshot { get; }
    internal GP_SnapshotConflict(GP_Snapshot snapshot, GP_Snapshot conflicting) { Snapshot = snapshot; ConflictingSnapshot = conflicting; }
    public void Resolve(GP_Snapshot snapshot) { GooglePlaySavedGamesManager.Write(snapshot.name, snapshot.stringData); }
}

public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager>
{
    public static Action ActionNewGameSaveRequest;
    public static Action<GP_DeleteSnapshotResult> ActionGameSaveRemoved;
    public static Action<GP_SnapshotConflict> ActionConflict;
    public static Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
    public static Action<GP_SpanshotLoadResult> ActionGameSaveResult;

    static GooglePlaySavedGamesManager()
    {
        Host.onReset += () =>
        {
            ActionNewGameSaveRequest = null; ActionGameSaveRemoved = null; ActionConflict = null;
            ActionGameSaveLoaded = null; ActionGameSaveResult = null;
        };
    }

    /// <summary>Writes the data to &lt;persistentDataPath&gt;/snapshots/&lt;name&gt;.json; raises ActionGameSaveResult.</summary>
    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string spanshotData, long PlayedTime)
    {
        // The description, cover image and played time are dropped, and the snapshot's metadata
        // holds only the file's write time, whereas Google Play saved games keep all of them in
        // the snapshot metadata.
        var status = GooglePlayResult.Status();
        GP_Snapshot snapshot = null;
        if (status == GP_GamesStatusCodes.STATUS_OK)
        {
            Write(name, spanshotData);
            snapshot = Read(name);
        }
        ActionGameSaveResult?.Invoke(new GP_SpanshotLoadResult(status, snapshot));
    }

    /// <summary>Raises ActionGameSaveLoaded with the stored snapshot, or not succeeded when there is none.</summary>
    public void LoadSpanshotByName(string name)
    {
        var status = GooglePlayResult.Status();
        GP_Snapshot snapshot = null;
        string message = null;
        if (status == GP_GamesStatusCodes.STATUS_OK)
        {
            snapshot = Read(name);
            if (snapshot == null)
            {
                status = GP_GamesStatusCodes.STATUS_SNAPSHOT_NOT_FOUND;
                message = "No snapshot named " + name;
            }
        }
        ActionGameSaveLoaded?.Invoke(new GP_SpanshotLoadResult(status, snapshot, message));
    }

    /// <summary>Removes the snapshot's file (none is fine); raises ActionGameSaveRemoved.</summary>
    public void DeleteSpanshotByName(string name)
    {
        var status = GooglePlayResult.Status();
        if (status == GP_GamesStatusCodes.STATUS_OK && File.Exists(FileOf(name))) File.Delete(FileOf(name));
        ActionGameSaveRemoved?.Invoke(new GP_DeleteSnapshotResult(status));
    }

    static string FileOf(string name) { return Path.Combine(Application.persistentDataPath ?? "", "snapshots", name + ".json"); }

    internal static void Write(string name, string data)
    {
        string file = FileOf(name);
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
        File.WriteAllText(file, data ?? "");
    }

    static GP_Snapshot Read(string name)
    {
        string file = FileOf(name);
        if (!File.Exists(file)) return null;
        long modified = new DateTimeOffset(File.GetLastWriteTimeUtc(file)).ToUnixTimeMilliseconds();
        return new GP_Snapshot(name, File.ReadAllText(file), modified);
    }
}
