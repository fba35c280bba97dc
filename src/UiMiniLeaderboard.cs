/*
 * Shows a small player-centred slice of the distance leaderboard and keeps it current. Start
 * caches the MaxDist record, requests scores, then every 10 seconds raises that record to
 * ScrollManager's current distance and submits it. Each submission result triggers a fresh score
 * request, and the loaded list fills the row views in lis.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using SA.Common.Pattern;
using SA.Common;

public class UiMiniLeaderboard : MonoBehaviour
{
    public static UiMiniLeaderboard ins;
    GPLeaderBoard loadedLeaderBoard;
    [SerializeField] UiMiniLeaderboardLi[] lis;
    User.Record maxDist;
    /// <summary>
    /// Rank seen at the previous refresh, read and updated by UiMiniLeaderboardLi; the large start
    /// value makes the first highlighted row show a rise.
    /// </summary>
    public int lastRank = 9999999;

    private void Awake()
    {
        ins = this;
        for (int i = 0; i < lis.Length; i++)
        {
            lis[i].gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        GooglePlayManager.ActionScoreSubmited += ActionScoreSubmited;
        GooglePlayManager.ActionScoresListLoaded += ActionScoreRequestReceived;
    }

    private void OnDisable()
    {
        GooglePlayManager.ActionScoreSubmited -= ActionScoreSubmited;
        GooglePlayManager.ActionScoresListLoaded -= ActionScoreRequestReceived;
    }


    /// <summary>
    /// The loop never exits, so it runs until the GameObject is deactivated or destroyed,
    /// submitting every 10 seconds even when the value is unchanged.
    /// </summary>
    IEnumerator Start()
    {
        maxDist = User.ins.records[User.Record.Id.MaxDist];
        RequestScores();
        while (true)
        {
            // The record only grows; a distance below the stored best leaves it as is.
            if(ScrollManager.ins.distZ > maxDist.Get())
            {
                maxDist.Set(ScrollManager.ins.distZ);
            }
            Singleton<GooglePlayManager>.Instance.SubmitScore(GPSManager.leaderBoard_distance, (long)User.ins.records[User.Record.Id.MaxDist].Get());
            yield return new WaitForSeconds(10);
        }
    }

    private void RequestScores() {

        Debug.Log("UnityJ : RequestScores()");
        // Asks for scores around the player, all time, on the global collection, for the same
        // board id read back in ActionScoreRequestReceived.
        Singleton<GooglePlayManager>.Instance.LoadPlayerCenteredScores(GPSManager.leaderBoard_distnaceId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 3);
	}

    void ActionScoreRequestReceived(GooglePlayResult result)
    {
        Debug.Log("UnityJ : ActionScoreRequestReceived()");
        if (result.IsSucceeded)
        {
            Debug.Log("UnityJ : ActionScoreRequestReceived() - success " + result.Message);

            loadedLeaderBoard = Singleton<GooglePlayManager>.Instance.GetLeaderBoard(GPSManager.leaderBoard_distnaceId);
            List<GPScore> scorelist = loadedLeaderBoard.GetScoresList(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);

            // Rows past the end of the returned list are hidden, so a list of 2 scores shows only
            // the first 2 rows.
            for(int i = 0; i < lis.Length; i++)
            {
                if(i < scorelist.Count)
                {
                    Debug.Log("UnityJ : ActionScoreRequestReceived() - scorelist " + scorelist[i].Rank + "/" + scorelist[i].PlayerId);
                    lis[i].gameObject.SetActive(true);
                    lis[i].Init(scorelist[i]);
                    // The player's entry is matched by display name and its cached score set to
                    // the local best after the row has been drawn.
                    if (scorelist[i].Player.name == Singleton<GooglePlayManager>.Instance.player.name) scorelist[i].UpdateScore((long)maxDist.Get());
                }
                else
                {
                    lis[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            Debug.Log("UnityJ : ActionScoreRequestReceived() - fail " + result.Message);
        }
    }

    void OnScoreUpdated(GooglePlayResult res)
    {
        Debug.Log("UnityJ : OnScoreUpdated " + res.Message);
    }

    /// <summary>
    /// Any submission result, from here or from GPSManager, reloads the scores, so the board
    /// refreshes about every 10 seconds.
    /// </summary>
    void ActionScoreSubmited(GP_LeaderboardResult result)
    {
        Debug.Log("UnityJ : ActionScoreSubmited " + result.Leaderboard.Id + " :" + result.Message);
        RequestScores();
    }
}
