/*
 * Draws one leaderboard row from a GPScore: rank, name, score and icon, with a highlight and a
 * rank-change arrow only on the signed-in player's row.
 */
using UnityEngine.UI;
using UnityEngine;

public class UiMiniLeaderboardLi : MonoBehaviour
{
	[SerializeField] UnityEngine.UI.Image img_highlight;
    [SerializeField] GameObject rankUpGo;
    [SerializeField] GameObject rankDownGo;
    [SerializeField] RawImage rImg_icon;
    [SerializeField] Text txt_rank;
    [SerializeField] Text txt_playerName;
    [SerializeField] Text txt_score;

    public void Init(GPScore score)
    {
        var player = score.Player;

        txt_rank.text = score.Rank.ToString();
        txt_playerName.text = player.name;
        txt_score.text = score.LongScore.ToString();

        rImg_icon.texture = player.icon;

        Debug.Log("UnityJ : " + player.name + "/" + GooglePlayManager.Instance.player.name);

        // The local player is recognised by display name, not by player id.
        if (player.name == GooglePlayManager.Instance.player.name)
        {
            img_highlight.enabled = true;

            // A rank number lower than or equal to last time counts as a rise: with lastRank 5,
            // rank 5 or 3 shows rankUpGo and rank 7 shows rankDownGo. The new rank is stored for
            // the next refresh.
            bool isRankIncreased = score.Rank <= UiMiniLeaderboard.ins.lastRank;
            UiMiniLeaderboard.ins.lastRank = score.Rank;
            rankUpGo.SetActive(isRankIncreased);
            rankDownGo.SetActive(!isRankIncreased);
        }
        else
        {
            img_highlight.enabled = false;
            rankUpGo.SetActive(false);
            rankDownGo.SetActive(false);
        }
    }
}
