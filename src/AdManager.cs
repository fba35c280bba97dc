using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Unity Ads: the banner of the loading screen and the rewarded videos. Lives on the User object,
/// so the copy that a later visit to the loading scene builds goes with User's duplicate.
/// </summary>
public class AdManager : MonoBehaviour
{
    public static AdManager ins;

    [SerializeField]
    string gameId;
    [SerializeField]
    string bannerPlacementId = "banner";

    bool isBannerOn;

    void Awake()
    {
        if (!ins)
        {
            ins = this;
        }
    }

    /// <summary>
    /// Called once the save has loaded, since a bought ad removal is only known then.
    /// </summary>
    public void Init()
    {
        if (User.ins.s.isAdDisabled)
        {
            return;
        }
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(gameId, false);
        }
        UpdateBanner();
    }

    public void DisableAllAds()
    {
        bool wasDisabled = User.ins.s.isAdDisabled;
        User.ins.s.isAdDisabled = true;
        UpdateBanner();
        // UiAdManager moves the layout up by the banner's height each time it is told, so only once.
        if (!wasDisabled && UiAdManager.ins)
        {
            UiAdManager.ins.UpdateUi();
        }
    }

    /// <summary>
    /// The wish is kept, so a banner asked for before Init shows once ads are initialised.
    /// </summary>
    public void ToggleBanner(bool isOn)
    {
        isBannerOn = isOn;
        UpdateBanner();
    }

    void UpdateBanner()
    {
        if (isBannerOn && !User.ins.s.isAdDisabled && Advertisement.isInitialized)
        {
            Advertisement.Banner.Show(bannerPlacementId);
        }
        else
        {
            Advertisement.Banner.Hide();
        }
    }

    /// <summary>
    /// With ads removed the reward is given without an ad.
    /// </summary>
    public IEnumerator IEnum_showUnityAdWhenReady(Action onFinished, Action onSkipped, Action onFailed, string placementId)
    {
        if (User.ins.s.isAdDisabled)
        {
            if (onFinished != null) onFinished();
            yield break;
        }
        // Frames, not game time: the game may be paused under a popup.
        while (!Advertisement.isInitialized || !Advertisement.IsReady(placementId))
        {
            yield return null;
        }

        Advertisement.Show(placementId, new ShowOptions
        {
            resultCallback = (result) =>
            {
                Action act = null;
                switch (result)
                {
                    case ShowResult.Finished:
                        act = onFinished;
                        break;
                    case ShowResult.Skipped:
                        act = onSkipped;
                        break;
                    case ShowResult.Failed:
                        act = onFailed;
                        break;
                }
                if (act != null) act();
            }
        });
    }
}
