using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The lobby's display board: short notices in the player's language scrolling leftward
    /// end to end, from the board's right edge.</summary>
    public static void BuildDisplayBoard(Transform canvas)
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
}
