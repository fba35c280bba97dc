/*
 * Runs in the loading scene: it captures the device resolution once and applies the requested
 * resolution factor. It then loads the intro on first run, or else the stored target scene or the
 * lobby, after an optional wait with a banner ad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingManager : MonoBehaviour
{
    [SerializeField]
    Text txt_tip;

    /// <summary>
    /// Only the first loading scene records the native size, so every later factor scales from it;
    /// for example, 1920 by 1080 with factor 0.75 becomes 1440 by 810.
    /// </summary>
    void Awake()
    {
        if (!Loading.isFirstLoadingSceneLoaded)
        {
            Loading.isFirstLoadingSceneLoaded = true;
            Loading.initResolutionX = Screen.width;
            Loading.initResolutionY = Screen.height;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
    }

	void Start ()
	{
        Resources.UnloadUnusedAssets();
        Screen.SetResolution((int)(Loading.initResolutionX * Loading.resolutionFactor), (int)(Loading.initResolutionY * Loading.resolutionFactor), true);
       
        var doShowIntro = true;
        // A missing key means first run, and the key is set to 1 after the intro, so the intro is
        // chosen only while the key is absent or 0.
        if (PlayerPrefs.HasKey("showIntro"))
        {
            doShowIntro = PlayerPrefs.GetInt("showIntro") == 0;
        }
        var needToShowIntro = doShowIntro && !Loading.isIntroLoaded;
        var hasTargetScene = Loading.targetScene != null && Loading.targetScene != string.Empty;
        // A requested scene always wins over the intro.
        if(hasTargetScene)
        {
            needToShowIntro = false;
        }
        if(needToShowIntro)
        {
            txt_tip.text = JLang.Get(string.Empty, string.Empty);
        }
        else
        {
            txt_tip.text = JLang.ToStr(Loading.tips[Random.Range(0, Loading.tips.Count)]);
        }

        if (needToShowIntro)
        {
            PlayerPrefs.SetInt("showIntro", 1);
            Loading.isIntroLoaded = true;
            Loading.opr = SceneManager.LoadSceneAsync(Loading.Intro);
        }
        else
        {
            // Coming back from the intro, the wait is 0 and the flag is cleared. Otherwise the
            // banner shows, and a requested scene waits 5 seconds (for example, lobby to game),
            // while a plain start goes straight to the lobby.
            var leftTime = 5f;
            if (Loading.isIntroLoaded)
            {
                leftTime = 0f;
                Loading.isIntroLoaded = false;
            }
            else
            {
                if (AdManager.ins)
                    AdManager.ins.ToggleBanner(true);
                leftTime = hasTargetScene ? 5 : 0f;
            }
            
            LeanTween.delayedCall(leftTime, () =>
            {
                if (hasTargetScene)
                {
                    Loading.opr = SceneManager.LoadSceneAsync(Loading.targetScene);
                }
                else
                {
                    Loading.opr = SceneManager.LoadSceneAsync(Loading.Lobby);
                }
            });
        }
    }

    /// <summary>
    /// Hides the banner when the loading scene goes away.
    /// </summary>
    void OnDisable()
    {
        if (AdManager.ins)
            AdManager.ins.ToggleBanner(false);
    }
}
