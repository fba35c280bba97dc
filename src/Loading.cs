/*
 * Holds static state shared across scene loads: the pending async load, the scene to open after
 * the loading scene, the screen size captured once, the resolution factor to apply, and the tip
 * lines shown while loading.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using JExt;
using System.Collections.Generic;

public static class Loading
{

	public static AsyncOperation opr;
    public static bool isIntroLoaded = false;
    public static bool isFirstLoadingSceneLoaded = false;
    public static float initResolutionX, initResolutionY;
    public static float resolutionFactor = 1f;

    public const string Load = "0_loading";
    public const string Intro = "1_intro";
    public const string Lobby = "2_lobby";
    public const string Game = "3_game";

    public static string targetScene;

    public static List<JLang.Data> tips = new List<JLang.Data>()
    {
        new JLang.Data("같은 커스튬 획득시 커스튬의 성능이 강화됩니다."
                       ,"Custume will be upgraded, when getting a same one."),
        new JLang.Data("세트아이템 효과는 장착하지 않아도 발동됩니다."
                        ,"Set item effect will be activated, though not equipped"),
        new JLang.Data("화면을 드래그해 캐릭터를 움직일 수 있습니다."
                        ,"You can move a character by dragging"),
        new JLang.Data("드래그하다가 손을 때면 캐릭터가 타겟을 향해 돌진해 펀치를 날립니다."
                        ,"Drag and release to dash and punch.")
    };

	/// <summary>
	/// Records the target and factor, then opens the loading scene, which does the actual async
	/// load; any call made while a previous async load is still running is ignored.
	/// </summary>
	public static void LoadScene(string sceneName, float _resloutionFactor)
	{
		if (opr != null && !opr.isDone)
        {
			return;
        }

        targetScene = sceneName;
        resolutionFactor = _resloutionFactor;
        SceneManager.LoadScene(Loading.Load);
	}

}
