/*
 * Runs the lobby: it waits until the Play Games manager reports its initial load, then fills the
 * character, consumables and coin display from the user's saved state. It enables the start button
 * after a short pause. It also raises the quit dialog on Escape, credits coins and cubes with a
 * capped particle burst, and forwards button taps to scene loading, leaderboards, saving and ads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.EventSystems;
using JExt;
using ExoticUnityLib;
using System.Linq;
using Sirenix.OdinInspector;

public class LobbyManager : MonoBehaviour
{
    /// <summary>
    /// Set on enable so other objects can reach the active lobby.
    /// </summary>
    public static LobbyManager ins;
    
	public Character lCharacter;
    [SerializeField]
    AudioClip ac_bgm;
    [SerializeField]
    UiPunchText txt_coin;
    [SerializeField]
    Transform root_adBoxBtn;
    [SerializeField]
    Text txt_adBoxQuantity;
    [SerializeField]
    Text txt_version;
    [SerializeField]
    Button btn_startGame;

    void OnEnable()
    {
        ins = this;
    }
	IEnumerator Start ()
	{
        txt_version.text = GPSManager.ins.version.ToString();
        AudioManager.ins.SetBgm(ac_bgm, 0.8f);
        // Polls each frame, so the user data read below is not used before the initial load is
        // done.
        while (true)
        {
			if(GPSManager.ins.isInitLoaded)
			{
                break;
			}
            yield return null;
        }
        
        lCharacter.Init(User.ins.s.characterS);
        
        foreach(var consumableS in User.ins.s.consumables)
        {
            UiConsumableIng.ins.AddConsumable(consumableS);
        }
        OnCoinChanged();
        OnAdboxChanged();
        
        UiLobby.ins.Init(lCharacter);

        // The start button stays off until setup has finished and a further 0.3 seconds have
        // passed.
        yield return new WaitForSeconds(0.3f);
        btn_startGame.interactable = true;
    }

    void Update()
    {
        // Escape toggles the quit dialog; confirming quits the application and cancelling does
        // nothing.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(UiQuit.ins.isOn)
            {
                UiQuit.ins.Hide();
            }
            else
            {
                UiQuit.ins.Show(null, 1f, () =>
                {
                    print("quit");
                    Application.Quit();
                }, () => { });
            }
            
        }
    }
    public void OnCoinChanged()
    {
        // The coin count is rounded before formatting, and the upgradable lists refresh because
        // they depend on coins.
        txt_coin.UpdateUi(Mathf.Round(User.ins.s.coin).ToKmbPositiveOnly());     
        UiLobby.ins.UpdateAllUiUpgradableLis();
    }
    public void OnAdboxChanged()
    {
    }
    public void AddCoins(float _amount)
    {
        User.ins.s.coin += _amount;
        // Bursts at most 10 particles: 250 coins bursts 10, and 3.7 coins bursts 3.
        uiBurst_gold.Burst((int)Mathf.Min(_amount, 10f));
        OnCoinChanged();
    }
    [SerializeField]
    UiAboveGoldBurst uiBurst_gold;
    [SerializeField]
    UiAboveGoldBurst uiBurst_cube;
    public void AddCube(float _amount)
    {
        User.ins.s.adBox += _amount;
        uiBurst_cube.Burst((int)Mathf.Min(_amount, 10f));
        OnAdboxChanged();
    }
    public void OnClick_start()
    {
        // The game scene loads at 0.75 of the native resolution.
        Loading.LoadScene(Loading.Game, 0.75f);
    }
    public void OnClick_ranking()
    {
        GPSManager.ins.ShowLeaderboardsUI();
    }
    public void OnClick_deleteSave()
    {
        Debug.Log("AltaVan : OnClick_deleteSave");
        GPSManager.ins.DeleteAutoSave();
    }
    public void OnClick_save()
    {
        Debug.Log("AltaVan : OnClick_save");
        GPSManager.ins.Save();
    }
    public void OnClikc_removeAd()
    {
        Debug.Log("AltaVan : OnClick_removeAd");
        AdManager.ins.DisableAllAds();
    }
}
