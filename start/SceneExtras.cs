using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The lobby's display board: short notices in the player's language scrolling leftward
    /// end to end, from the board's right edge.</summary>
    static void BuildDisplayBoard(Transform canvas)
    {
        var board = Add<Image>("UiDisplayBoard", canvas).rectTransform;
        board.anchoredPosition = new Vector2(0f, 780f);
        board.sizeDelta = new Vector2(1080f, 48f);
        var notice = Label("txt_notice", board).rectTransform;
        board.gameObject.AddComponent<UiDisplayBoard>().Set("p_textRt", notice).Set("rt", board)
            .Set("minWidth", 400f).Set("charSize", 30f).Set("scrollSpeed", 150f).Set("startPos", 540f)
            .Set("units", new List<UiDisplayBoard.Unit>
            {
                new UiDisplayBoard.Unit { msg = new JLang.Data("환영합니다!", "Welcome!") },
                new UiDisplayBoard.Unit { msg = new JLang.Data("코스튬 세트를 모으면 세트 효과가 붙어요", "A full costume set adds its set effect") },
                new UiDisplayBoard.Unit { msg = new JLang.Data("더 멀리 달려 랭킹에 오르세요", "Run farther to climb the ranking") },
            });
    }

    /// <summary>3_game's extras: time and weather with its lights and rain, the mini leaderboard, the
    /// capture key, a model to customize and the frame counter on GM's txt_fps; the scroll's speed
    /// carries the rain.</summary>
    static void BuildGameExtras(Transform canvas, Text txt_fps, ScrollManager scroll)
    {
        txt_fps.gameObject.AddComponent<UiFramePerSecond>();
        Weather(scroll);
        MiniLeaderboard(canvas);
        new GameObject("CaptureHelper").AddComponent<CaptureHelper>();
        CustomizeModel();
    }

    /// <summary>A storm: the sun, the thunder flash, two rain volumes 40 apart, two point lights lit at
    /// night; the sky is dark at midnight, white at noon, and the sun is up from 7 to 17.</summary>
    static void Weather(ScrollManager scroll)
    {
        var tw = new GameObject("TimeAndWeather").AddComponent<TimeAndWeather>();
        var sun = Lamp("light_sun", tw.transform, LightType.Directional);
        var thunder = Lamp("light_thunder", tw.transform, LightType.Directional);
        thunder.gameObject.SetActive(false);
        Lamp("light_point", tw.transform, LightType.Point);
        Lamp("light_point", tw.transform, LightType.Point);
        var rain = new List<Transform>();
        for (int i = 0; i < 2; i++)
        {
            var ptc = new GameObject("ptc_rain").AddParentedComponent<ParticleSystem>(tw.transform).transform;
            ptc.position = new Vector3(0f, 10f, 40f * i);
            rain.Add(ptc);
        }
        Color night = new Color(0.1f, 0.1f, 0.3f), dusk = new Color(1f, 0.6f, 0.4f);
        var sky = new Gradient
        {
            colorKeys = new[] { new GradientColorKey(night, 0f), new GradientColorKey(dusk, 0.25f), new GradientColorKey(Color.white, 0.5f), new GradientColorKey(dusk, 0.75f), new GradientColorKey(night, 1f) },
            alphaKeys = new[] { new GradientAlphaKey(0.1f, 0f), new GradientAlphaKey(0.3f, 0.25f), new GradientAlphaKey(1f, 0.5f), new GradientAlphaKey(0.3f, 0.75f), new GradientAlphaKey(0.1f, 1f) },
        };
        tw.Set("light_sun", sun).Set("tr_lightSun", sun.transform).Set("gra_sky", sky).Set("trs_rainPtc", rain)
            .Set("aClip_rain", Art<AudioClip>("ac_rain")).Set("light_thunder", thunder)
            .Set("ac_thunders", new[] { Art<AudioClip>("ac_thunder0"), Art<AudioClip>("ac_thunder1") })
            .Set("scrollM", scroll);
        tw.isOnRain = true;
        tw.isOnThunder = true;
    }

    static Light Lamp(string name, Transform parent, LightType type)
    {
        var light = new GameObject(name).AddParentedComponent<Light>(parent);
        light.type = type;
        return light;
    }

    /// <summary>Three rows, one a player-centred score: rank, name, distance, the player's highlight
    /// and rank marks.</summary>
    static void MiniLeaderboard(Transform canvas)
    {
        var board = Add<VerticalLayoutGroup>("UiMiniLeaderboard", canvas);
        var rows = new UiMiniLeaderboardLi[3];
        for (int i = 0; i < rows.Length; i++)
        {
            var li = Node("UiMiniLeaderboardLi", board.transform).AddComponent<UiMiniLeaderboardLi>();
            var t = li.transform;
            rows[i] = li.Set("img_highlight", Add<Image>("img_highlight", t)).Set("rankUpGo", Add<Image>("img_rankUp", t).gameObject)
                .Set("rankDownGo", Add<Image>("img_rankDown", t).gameObject).Set("rImg_icon", Add<RawImage>("rImg_icon", t))
                .Set("txt_rank", Label("txt_rank", t)).Set("txt_playerName", Label("txt_playerName", t)).Set("txt_score", Label("txt_score", t));
        }
        board.gameObject.AddComponent<UiMiniLeaderboard>().Set("lis", rows);
    }

    /// <summary>A model whose hands hold nothing yet: Customize puts a sword in equip_r, a shield in
    /// equip_l and gives its animator the controller.</summary>
    static void CustomizeModel()
    {
        var custom = new GameObject("CharacterCustomize").AddComponent<CharacterCustomize>();
        custom.transform.position = new Vector3(-12f, 0f, 0f);
        var model = new GameObject("model");
        model.transform.SetParent(custom.transform, false);
        model.AddComponent<Animator>();
        foreach (var side in new[] { "r", "l" })
        {
            var hand = new GameObject("hand_" + side).transform;
            hand.SetParent(model.transform, false);
            new GameObject("equip_" + side).transform.SetParent(hand, false);
        }
        custom.Set("tr", custom.transform).Set("tr3d", model.transform).Set("anicon", Art<RuntimeAnimatorController>("anicon_custom"))
            .Set("equipR", Host.Asset(new GameObject("sword")).transform).Set("equipL", Host.Asset(new GameObject("shield")).transform);
    }
}
