/*
 * Game-over popup. Show reads the distance from ScrollManager and the run's coin from GM, credits
 * that coin to the user's total and saves through GPSManager. It then fills the texts and tweens
 * the panel height from 50 to 1180 over 1.5 s.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class UiGameOver : MonoBehaviour
{
	public static UiGameOver ins;

	#region Parameters
	[SerializeField]
	RectTransform rt_root;
	[SerializeField]
	RectTransform rt_popupScale;
	[SerializeField]
	Text txt_dist;
	[SerializeField]
	Text txt_combo;
	[SerializeField]
	Text txt_gold;
	[SerializeField]
	Button btn_adGold;
	float goldReward;
	#endregion //Parameters

	void Awake()
	{
		ins = this;

		rt_root.gameObject.SetActive(false);
	}

	#region Ui
	public void Show()
	{
		// 거리 및 점수 계산
		var dist = ScrollManager.ins.distZ;
		var coin = GM.ins.coin;
		goldReward = coin;
		User.ins.s.coin += goldReward;
		GPSManager.ins.Save();

		txt_dist.text = dist.ToString("N0");
		txt_combo.text = GM.ins.maxCombo.ToString("N0");
		txt_gold.text = goldReward.ToString("N0");

		// 보이기
		rt_popupScale.sizeDelta = new Vector2(1200, 50);
		rt_root.gameObject.SetActive(true);

		btn_adGold.interactable = true;

		LeanTween.value(gameObject, (t) =>
		{
			rt_popupScale.sizeDelta = Vector2.Lerp(
				new Vector2(1200, 50),
				new Vector2(1200, 1180),
				t);
		}, 0, 1, 1.5f).setEaseInOutSine();
	}

	public void Hide()
	{
		rt_root.gameObject.SetActive(false);
	}
	#endregion //Ui

	#region OnClick
	public void OnClick_restart()
	{
		Hide();
		GM.ins.RestartGame();
	}

	public void OnClick_toLobby()
	{
		Loading.LoadScene("2_lobby", 1);
	}

	public void OnClick_adGold()
	{
		print("OnClick_adGold");
		// The callback disables the button and adds twice goldReward on top of what Show already
		// credited. For example, 100 coins shows 300 and raises the total by 300 in all. Show
		// re-enables the button on the next game over.
		StartCoroutine(AdManager.ins.IEnum_showUnityAdWhenReady(() =>
		{
			btn_adGold.interactable = false;
			txt_gold.text = (goldReward * 3).ToString("N0");
			User.ins.s.coin += goldReward * 2.0f;
			GPSManager.ins.Save();
		}, null, null, "rewardedVideo"));
	}

	public void OnClick_ranking()
	{
		GPSManager.ins.ShowLeaderboardsUI();
	}
	#endregion //OnClick
}
