/*
 * Keeps the player's save data in step between local PlayerPrefs storage and a Google Play Games
 * saved-game snapshot, and drives the first load of that data. Start subscribes to the plugin's
 * connection, snapshot and score events, then either loads directly in the Windows editor or asks
 * for a connection, whose events call Load or Save. Load prefers the local copy, falls back to
 * requesting the cloud snapshot (finished asynchronously in ActionGameSaveLoaded), and otherwise
 * keeps User.ins.s as it is. Every load path ends in OnLoadComplete, which sets isInitLoaded, and
 * Save does nothing until that flag is set.
 */
using UnityEngine;
using Newtonsoft.Json;
using SA.Common.Pattern;
using SA.AndroidNative.Firebase;

public class GPSManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the first instance to wake; a later instance leaves it alone but still runs its
    /// own Start and subscriptions.
    /// </summary>
    public static GPSManager ins;
    public float version;
    public string url;
    [SerializeField] bool isConnectOnStart;
    [SerializeField] Texture2D dummySaveTex;
    /// <summary>
    /// Gate for Save, false until OnLoadComplete runs; the connect and disconnect handlers also
    /// read it to choose between Save and Load.
    /// </summary>
    [HideInInspector] public bool isInitLoaded = false;
    /// <summary>
    /// Run by ActionConnectionResultReceived on a successful connection and cleared after every
    /// connection result, so it runs at most once per assignment.
    /// </summary>
    System.Action actOnConnect;
    bool isEditor;

    // Leaderboards.
    bool showLeaderboardUI;

    /// <summary>
    /// Serves as the PlayerPrefs key and as the snapshot name and description, so the local and
    /// cloud copies share one identifier.
    /// </summary>
    public const string autoSave = "autoSave";
    public const string leaderBoard_distance = "distance";
    /// <summary>
    /// Id used for loading and reading scores; score submission uses leaderBoard_distance instead.
    /// </summary>
    public const string leaderBoard_distnaceId = "CgkIg4bOoecEEAIQAQ";

    void Awake()
    {
        // Only the first instance registers; isInitLoaded is reset here, before Start can reach
        // Load.
        if (ins == null)
        {
            ins = this;
            isEditor = Application.platform == RuntimePlatform.WindowsEditor;
            isInitLoaded = false;
        }
    }

    void Start()
    {
		Analytics.Init();
		Analytics.SetEnabled(true);
		// Handlers are subscribed before Connect below, so the connection result has a listener
		// when it arrives.
		GooglePlayConnection.ActionPlayerConnected += ActionPlayerConnected;
        GooglePlayConnection.ActionPlayerDisconnected += ActionPlayerDisconnected;
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
        GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
        GooglePlaySavedGamesManager.ActionNewGameSaveRequest += ActionNewGameSaveRequest;
        GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;
        GooglePlaySavedGamesManager.ActionConflict += ActionConflict;
        GooglePlayManager.ActionScoreSubmited += ActionScoreSubmited;
        GooglePlaySavedGamesManager.ActionGameSaveRemoved += ActionGameSaveRemoved;
		

		Analytics.Init();

		// With isConnectOnStart off nothing here loads data, so Save stays disabled until a
		// connection event or another caller runs Load.
		if (isConnectOnStart)
        {
            if (isEditor)
            {
                Debug.Log("UnityJ : Editor - direct load");
                // The editor skips connecting and loads straight away.
                Load();
            }
            else
            {
                Debug.Log("UnityJ : gps connect try!");
                Singleton<GooglePlayConnection>.Instance.Connect();
            }
        }
    }

    /// <summary>
    /// Writes the serialized User.ins.s to PlayerPrefs every time, then uploads the same json as a
    /// snapshot only when both plugin singletons exist and the connection is up; otherwise it only
    /// logs.
    /// </summary>
    public void Save()
    {
        // Before the first load User.ins.s holds defaults, and saving them would replace the
        // stored game.
        if (!isInitLoaded)
        {
            return;
        }

        Debug.Log("UnityJ : Save()");
        
        string json = JsonConvert.SerializeObject(User.ins.s);
        PlayerPrefs.SetString(autoSave, json);


		
        if (Singleton<GooglePlaySavedGamesManager>.Instance)
        {
            if (Singleton<GooglePlayConnection>.Instance)
            {
                if (Singleton<GooglePlayConnection>.Instance.IsConnected)
                {
                    Debug.Log("UnityJ : Cloud save (Connected) - cloud save " + json);
                    // The json is the snapshot's string data with dummySaveTex as its image;
                    // ActionGameSaveResult logs the outcome.
                    Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot(autoSave, autoSave, dummySaveTex, json, 10);
                }
                else
                {
                    Debug.Log("UnityJ : Cloud save (Not Connected) - no cloud save " + json);
                }
            }
            else
            {
                Debug.Log("UnityJ : Cloud save (GooglePlayConnection.Instance is null) - no cloud save " + json);
            }
        }
        else
        {
            Debug.Log("UnityJ : Cloud save (GooglePlaySavedGamesManager instance is null) - no cloud save " + json);
        }
    }

    /// <summary>
    /// Local data wins over cloud: with the key present it deserializes and finishes at once; when
    /// connected without a local key it requests the snapshot and finishes in ActionGameSaveLoaded;
    /// otherwise it finishes with whatever User.ins.s already holds.
    /// </summary>
    public void Load()
    {
        Debug.Log("UnityJ : Load()");
        if (PlayerPrefs.HasKey(autoSave))
        {
            Debug.Log("UnityJ : 로컬세이브 파일 있음. 로컬세이브파일로 로드");
            User.ins.s = User.ins.s.Deserialze(PlayerPrefs.GetString(autoSave));
            OnLoadComplete();
        }
        else if (Singleton<GooglePlayConnection>.Instance.IsConnected)
        {
            Debug.Log("UnityJ : 클라우드 로드 시도 - autoSave");
            Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName(autoSave);
        }
        else
        {
            if (isEditor)
            {
                Debug.Log("UnityJ : 로컬 초기데이터로 진행 - 세이브파일 없고 에디터임.");
            }
            else
            {
                Debug.Log("UnityJ : 로컬 초기데이터로 진행 - 세이브파일 없고 구글릎레이서비스 커넥트 안됨");
            }
            OnLoadComplete();
        }
    }

    /// <summary>
    /// The flag is set before the user and ad systems start, so anything they trigger can already
    /// call Save.
    /// </summary>
    void OnLoadComplete()
    {
        isInitLoaded = true;
        User.ins.OnLoadComplete();
        AdManager.ins.Init();
    }

    /// <summary>
    /// Blocks the quit-time save first, so OnApplicationQuit cannot write the data back after
    /// deletion. When connected, the local wipe and quit wait for ActionGameSaveRemoved; otherwise
    /// both happen immediately.
    /// </summary>
    public void DeleteAutoSave()
    {
        dontSaveOnQuit = true;
        if (Singleton<GooglePlayConnection>.Instance.IsConnected)
        {
            Debug.Log("UnityJ : DeleteAutoSave() - gps connected try remove cloudsave");
            Singleton<GooglePlaySavedGamesManager>.Instance.DeleteSpanshotByName(autoSave);
        }
        else
        {
            Debug.Log("UnityJ : DeleteAutoSave() - gps not connected delete imediatley");
            User.ins.DeleteAllSave();
            Application.Quit();
        }
    }

    /// <summary>
    /// On failure dontSaveOnQuit is cleared, so the game goes on saving normally and its data is
    /// kept.
    /// </summary>
    void ActionGameSaveRemoved(GP_DeleteSnapshotResult result)
    {
        if (result.IsSucceeded)
        {
            Debug.Log("UnityJ : ActionGameSaveRemoved - success");
            User.ins.DeleteAllSave();

            Application.Quit();
        }
        else
        {
            Debug.Log("UnityJ : ActionGameSaveRemoved - fail : " + result.Response.ToString());
            dontSaveOnQuit = false;
        }
    }

    /// <summary>
    /// Saves only on entering pause, not on resume.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause == true)
        {
            Debug.Log("UnityJ : OnApplicationPause true - Save()");
            Save();
        }
    }
    bool dontSaveOnQuit;
    void OnApplicationQuit()
    {
        if (dontSaveOnQuit)
        {
            Debug.Log("UnityJ : OnApplicationQuit - dontSaveOnQuit");
        }
        else
        {
            Debug.Log("UnityJ : OnApplicationQuit - Save()");
            Save();
        }
    }

    /// <summary>
    /// A connection after loading pushes current data to the cloud; a connection before loading
    /// triggers the first Load, which may read the snapshot.
    /// </summary>
    void ActionPlayerConnected()
    {
        Debug.Log("UnityJ : ActionPlayerConnected");

        if (isInitLoaded)
        {
            Save();
        }
        else
        {
            Load();
        }
    }

    void ActionPlayerDisconnected()
    {
        // Once loaded, the data in play is newer than the last save, so nothing is loaded again.
        if (isInitLoaded)
        {
            return;
        }
        // Both branches call Load and differ only in the log, so a lost or failed connection
        // before loading still completes the load from local data or defaults.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            Debug.Log("UnityJ : ActionPlayerDisconnected - editor > load");
            Load();
        }
        else
        {
            Debug.Log("UnityJ : ActionPlayerDisconnected - not editor > load");
            Load();
        }
    }

    /// <summary>
    /// On success refreshes the stored player name and the analytics user id from the connected
    /// player before running actOnConnect.
    /// </summary>
    void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        if (result.IsSuccess)
        {
            Debug.Log("UnityJ : GPSManager > ActionConnectionResultReceived - success");
            User.ins.s.playerName = GooglePlayManager.Instance.player.name; // - 이름 수시로 바뀔수도 있기 때문에 갱신해준다.
            Analytics.SetUserId(GooglePlayManager.Instance.player.playerId);

            if (actOnConnect != null) actOnConnect();
        }
        else
        {
            Debug.Log("UnityJ : GPSManager > ActionConnectionResultReceived - fail : " + result.code.ToString());
        }

        // Cleared after success and failure alike, so a pending action never carries over to a
        // later connection.
        actOnConnect = null;
    }

    void ActionNewGameSaveRequest()
    {
        Debug.Log("UnityJ : ActionNewGameSaveRequest ");
    }

    void ActionGameSaveResult(GP_SpanshotLoadResult result)
    {
        if (result.IsSucceeded)
        {
            Debug.Log("UnityJ : ActionGameSaveResult 클라우드 세이브 성공 " + result.Message);
        }
        else
        {
            Debug.Log("UnityJ : ActionGameSaveResult 클라우드 세이브 실패 " + result.Message);
        }
    }

    /// <summary>
    /// Payloads of 10 characters or fewer are treated as empty and leave the defaults in place,
    /// e.g. a 2-character "{}" is skipped. OnLoadComplete runs on every outcome so the first load
    /// always finishes.
    /// </summary>
    void ActionGameSaveLoaded(GP_SpanshotLoadResult result)
    {
        if (result.IsSucceeded)
        {
            if (result.Snapshot.stringData.Length > 10)
            {
                Debug.Log("UnityJ : a ActionGameSaveLoaded: 클라우드 로드 성공 - " + result.Snapshot.stringData);
                User.ins.s = User.ins.s.Deserialze(result.Snapshot.stringData);
            }
            else
            {
                Debug.Log("UnityJ : a ActionGameSaveLoaded: 클라우드 로드 실패 (result.Snapshot.stringData.Length <= 10). 초기데이터로 로드");
            }
        }
        else
        {
            Debug.Log("UnityJ : a ActionGameSaveLoaded: 클라우드 로드 실패. 초기데이터로 로드");
        }
        OnLoadComplete();
    }

    /// <summary>
    /// Keeps whichever side has the newer LastModifiedTimestamp; on a tie result.Snapshot is kept.
    /// </summary>
    void ActionConflict(GP_SnapshotConflict result)
    {
        Debug.Log("UnityJ : Conflict Detected: " + result.Snapshot.stringData);

        GP_Snapshot localSnapshot = result.Snapshot;
        GP_Snapshot serverSnapshot = result.ConflictingSnapshot;

        GP_Snapshot selectedSnapshot = localSnapshot;

        if (localSnapshot.meta.LastModifiedTimestamp < serverSnapshot.meta.LastModifiedTimestamp)
        {
            selectedSnapshot = serverSnapshot;
        }

        result.Resolve(selectedSnapshot);
    }

    /// <summary>
    /// Submits the current best distance and sets a flag; the leaderboard UI opens only when
    /// ActionScoreSubmited reports back, so it shows the fresh score.
    /// </summary>
    public void ShowLeaderboardsUI()
    {
        Debug.Log("UnityJ : ShowLeaderboard()");
        showLeaderboardUI = true;
        GooglePlayManager.Instance.SubmitScore(leaderBoard_distance, (long)User.ins.records[User.Record.Id.MaxDist].Get());
    }

    /// <summary>
    /// Every submission result reaches here, including UiMiniLeaderboard's periodic ones; the UI
    /// opens only while showLeaderboardUI is set, and the flag is then cleared whatever the result.
    /// </summary>
    void ActionScoreSubmited(GP_LeaderboardResult result)
    {
        Debug.Log("UnityJ : ActionScoreSubmited " + result.Leaderboard.Id + " :" + result.Message);
        if (showLeaderboardUI)
        {
            GooglePlayManager.Instance.ShowLeaderBoardsUI();
            showLeaderboardUI = false;
        }
    }
}
