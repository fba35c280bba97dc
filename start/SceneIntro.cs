/*
 * Builds the 1_intro scene. All cuts draw on one SpriteRenderer under IntroManager. The caption is
 * typed out by UiTypeWriterText over a tap button, and a skip button sits beside it. Each Cut
 * carries a per-character delay, a Korean and an English line, and the animations to play for it.
 * Both buttons call IntroManager, and all references are wired through Set calls that name the
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ani = IntroManager.Cut.Ani;

public static partial class Scenes
{
    /// <summary>1_intro: the cuts on one sprite, the typed caption over a full-screen tap button
    /// with its timer fill, and the skip button.</summary>
    static void BuildIntro()
    {
        var intro = new GameObject("IntroManager").AddComponent<IntroManager>();
        var spr = new GameObject("spr_cut").AddParentedComponent<SpriteRenderer>(intro.transform);

        var canvas = Canvas("Canvas");
        // The next-cut button carries its timer fill image as a child.
        var next = Btn("btn_next", canvas, intro, nameof(IntroManager.OnClick_nextCut));
        var fill = Add<Image>("img_nextBtnTime", next.transform);
        var caption = Label("txt_caption", canvas);
        var typer = caption.gameObject.AddComponent<UiTypeWriterText>().Set("txt", caption);
        Btn("btn_skip", canvas, intro, nameof(IntroManager.OnClick_skip));

        // There are four cuts. The first fades in with the intro music, the second places a sprite
        // and pops it, the third moves a sprite in from x -2, and the last fades in and pops.
        intro.Set("sprRen", spr).Set("txt", typer).Set("img_nextBtnTime", fill).Set("cuts", new List<IntroManager.Cut>
        {
            Cut(0.07f, "오래전, 바닷가의 작은 마을은 평화로웠다.", "Long ago, a small town by the sea lived in peace.",
                new Ani.Fade { spr = Art<Sprite>("cut_town"), bgm = Art<AudioClip>("bgm_intro"), duration = 1f, startScale = Vector3.one, isIn = true },
                new Ani.Scale { duration = 4f, startScale = Vector3.one, endScale = new Vector3(1.1f, 1.1f, 1f) }),
            Cut(0.06f, "어느 날 밤, 괴물들이 몰려왔다!", "One night, the creatures came!",
                new Ani.Place { spr = Art<Sprite>("cut_creatures"), startScale = Vector3.one, isResetAlpha = true },
                new Ani.Pop { delay = 0.5f, duration = 0.6f, amount = 1.2f }),
            Cut(0.06f, "모두가 달아날 때, 한 싸움꾼이 달려 나갔다.", "As everyone fled, one fighter ran the other way.",
                new Ani.Move { spr = Art<Sprite>("cut_fighter"), duration = 1.5f, startScale = Vector3.one, startPos = new Vector3(-2f, 0f, 0f), easeType = LeanTweenType.easeOutBack, isResetAlpha = true }),
            Cut(0.06f, "달려라, 주먹을 날려라, 마을을 되찾아라!", "Run, punch, and take the town back!",
                new Ani.Fade { spr = Art<Sprite>("cut_punch"), duration = 0.5f, startScale = Vector3.one, isIn = true },
                new Ani.Pop { delay = 0.5f, duration = 0.8f }),
        });
    }

    static IntroManager.Cut Cut(float charDelay, string ko, string en, params Ani[] anis)
    {
        // charDelay is stored as delay. The animations are copied into a new list, so the params
        // array is not shared with the Cut.
        return new IntroManager.Cut { delay = charDelay, ko = ko, en = en, anis = new List<Ani>(anis) };
    }
}
