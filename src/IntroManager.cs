/*
 * Plays an intro as a sequence of cuts: each cut types out a localized line through the typewriter
 * text and starts its list of animations, which all drive one shared sprite renderer. Player taps
 * go through OnClick_nextCut. That method first completes a line that is still typing; otherwise
 * it moves to the next cut, stopping the old cut's tweens before starting the new ones. The fill
 * image counts down the time left on the current line. After the last cut has passed, the next tap
 * or the auto-advance timer loads the lobby through OnClick_skip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine.UI;
using JExt;

public class IntroManager : SerializedMonoBehaviour
{
    [SerializeField]
    SpriteRenderer sprRen;
    [SerializeField]
    UiTypeWriterText txt;
    [SerializeField]
    Image img_nextBtnTime;
    /// <summary>
    /// Cached in Awake; every animation moves and scales the sprite through this transform.
    /// </summary>
    Transform sprRenTr;
    /// <summary>
    /// Index of the cut being shown; Start begins from its serialized value, so a nonzero value
    /// starts the sequence mid-way.
    /// </summary>
    [SerializeField]
    int cutIdx;
    /// <summary>
    /// Set once the sequence advances past the last cut; after that any tap or auto-advance leads
    /// to the lobby load.
    /// </summary>
    bool isAllCutsEnd;
    /// <summary>
    /// Makes OnClick_skip load the lobby at most once, even if taps and the timer both reach it.
    /// </summary>
    bool isNextSceneLoadStarted = false;
    /// <summary>
    /// One step of the intro: delay is passed to the typewriter as its start delay, ko and en are
    /// the two language versions chosen by JLang.Get, and anis are all started together in list
    /// order.
    /// </summary>
    public class Cut
    {
        public float delay;
        public string ko;
        public string en;
        public List<Ani> anis;
        [HideInInspector]
        public bool isEnd;

        /// <summary>
        /// Base of the cut animations. All of them write to the same sprite renderer and transform,
        /// so a later entry in a cut's list overrides the sprite, position or color set by an
        /// earlier one.
        /// </summary>
        public abstract class Ani
        {
            [HorizontalGroup("H"), HideLabel]
            public Sprite spr;
            [HorizontalGroup("H"), HideLabel]
            public AudioClip bgm;
            [HorizontalGroup("H"), LabelWidth(30f)]
            public float delay;
            [HorizontalGroup("H"), LabelWidth(30f)]
            public float duration;
            public Vector3 startPos;
            public Vector3 startScale;
            [HideInInspector]
            public LTDescr ltDescr;
            [HideInInspector]
            public bool isEnd;
            IntroManager m;
            /// <summary>
            /// Keeps the manager for subclasses, then swaps the sprite only if a different one is
            /// set. startScale is applied only on such a swap and only when it is nonzero, so a
            /// zero startScale keeps the current scale. A set bgm replaces the music.
            /// </summary>
            public virtual void Start(IntroManager _m, Cut _cut)
            {
                m = _m;
                if(spr != null && spr != m.sprRen.sprite)
                {
                    m.sprRen.sprite = spr;
                    if(startScale != Vector3.zero)
                    {
                        m.sprRenTr.localScale = startScale;
                    }
                }
                if(bgm != null)
                {
                    AudioManager.ins.SetBgm(bgm, 1f);
                }
            }
            /// <summary>
            /// Cancels the running tween, if any; it is called for every animation of a cut before
            /// moving on, so tweens from an old cut stop writing to the shared renderer.
            /// </summary>
            public virtual void Stop()
            {
                if (ltDescr != null)
                {
                    LeanTween.cancel(ltDescr.uniqueId);
                }
            }
            /// <summary>
            /// Tweens alpha between 0 and 1 over duration after delay. A fade-in first snaps to
            /// alpha 0 and to startPos, while a fade-out leaves the position where it is.
            /// </summary>
            public class Fade : Ani
            {
                public bool isIn;
                public override void Start(IntroManager _m, Cut _cut)
                {
                    base.Start(_m, _cut);
                    var startColor = isIn ? new Color(1, 1, 1, 0) : new Color(1, 1, 1, 1);
                    var endColro = isIn ? new Color(1, 1, 1, 1) : new Color(1, 1, 1, 0);
                    if(isIn)
                    {
                        m.sprRen.color = startColor;
                        m.sprRenTr.position = startPos;
                    }
                    ltDescr = LeanTween.value(_m.gameObject, (t) =>
                    {
                        _m.sprRen.color = Color.Lerp(startColor, endColro, t);
                    }, 0f, 1f, duration)
                            .setDelay(delay)
                            .setOnComplete(() =>
                            {
                                isEnd = true;
                            });
                }
            }
            /// <summary>
            /// Snaps the sprite to startPos with no tween, optionally forcing full opacity.
            /// </summary>
            public class Place : Ani
            {
                public bool isResetAlpha;
                public override void Start(IntroManager _m, Cut _cut)
                {
                    base.Start(_m, _cut);
                    m.sprRenTr.position = startPos;
                    if (isResetAlpha)
                    {
                        m.sprRen.color = new Color(1, 1, 1, 1);
                    }
                }
            }
            /// <summary>
            /// Snaps to startPos, then tweens the position to endPos with the chosen easing.
            /// </summary>
            public class Move : Ani
            {
                public Vector3 endPos;
                public LeanTweenType easeType;
                public bool isResetAlpha;

                public override void Start(IntroManager _m, Cut _cut)
                {
                    base.Start(_m, _cut);
                    m.sprRenTr.position = startPos;
                    if (isResetAlpha)
                    {
                        m.sprRen.color = new Color(1, 1, 1, 1);
                    }
                    ltDescr = LeanTween.value(_m.gameObject, (t) =>
                    {
                        _m.sprRenTr.position = Vector3.Lerp(startPos, endPos, t);
                    }, 0f, 1f, duration)
                            .setDelay(delay)
                            .setEase(easeType)
                            .setOnComplete(() =>
                            {
                                isEnd = true;
                            });
                }
            }
            /// <summary>
            /// Snaps to startPos, then tweens localScale from startScale to endScale.
            /// </summary>
            public class Scale : Ani
            {
                public Vector3 endScale;
                public LeanTweenType easeType;
                public bool isResetAlpha;

                public override void Start(IntroManager _m, Cut _cut)
                {
                    base.Start(_m, _cut);
                    m.sprRenTr.position = startPos;
                    if (isResetAlpha)
                    {
                        m.sprRen.color = new Color(1, 1, 1, 1);
                    }
                    ltDescr = LeanTween.value(_m.gameObject, (t) =>
                    {
                        _m.sprRenTr.localScale = Vector3.Lerp(startScale, endScale, t);
                    }, 0f, 1f, duration)
                            .setDelay(delay)
                            .setEase(easeType);
                }
            }
            /// <summary>
            /// Punches the scale around the value it had when Start ran, after the base may already
            /// have set startScale; with amount 1.1, a scale of 2 is pushed toward 2.2.
            /// </summary>
            public class Pop : Ani
            {
                public float amount = 1.1f;
                public bool isResetAlpha;

                public override void Start(IntroManager _m, Cut _cut)
                {
                    base.Start(_m, _cut);
                    var initScale = m.sprRenTr.localScale;
                    m.sprRenTr.position = startPos;
                    if (isResetAlpha)
                    {
                        m.sprRen.color = new Color(1, 1, 1, 1);
                    }
                    ltDescr = LeanTween.scale(_m.sprRenTr.gameObject, initScale * amount, duration)
                        .setEasePunch()
                        .setDelay(delay)
                        .setOnComplete(() =>
                        {
                            isEnd = true;
                        });
                }
            }
        }
    }
    /// <summary>
    /// Caches the transform before Start runs the first cut, and empties the countdown fill.
    /// </summary>
    void Awake()
    {
        sprRenTr = sprRen.transform;
        img_nextBtnTime.fillAmount = 0f;
    }
    void Start()
    {
        StartCut(cutIdx);
    }

    [SerializeField, ListDrawerSettings(ShowIndexLabels = true, ListElementLabelName = "ko"), LabelWidth(225f)]
    List<Cut> cuts;

    /// <summary>
    /// Starts the typewriter with this cut's text and passes OnClick_nextCut as its callback; the
    /// returned time left drives the countdown fill. The fill coroutine is started by name so that
    /// the name-based StopCoroutine calls can end it.
    /// </summary>
    void StartCut(int idx)
    {
        var cut = cuts[idx];
        var leftT = txt.StartIt(JLang.Get(cut.ko, cut.en), 0f, cut.delay, OnClick_nextCut);
        StopCoroutine("IEnum_updateNextBtn");
        StartCoroutine("IEnum_updateNextBtn", leftT);
        for (int i = 0; i < cut.anis.Count; i++)
        {
            cut.anis[i].Start(this, cut);
        }
    }
    public void OnClick_nextCut()
    {
        
        // A pending auto-advance is dropped, so one tap is not followed by a second, timed
        // advance.
        StopCoroutine("IEnum_autoStartNextElement");

        bool isChange = false;

        // While text is still typing, this stops it, then counts down and auto-advances after
        // timeToRead, or with no wait when isOnTimeToRead is already set.
        if(txt.isIng)
        {
            txt.Stop();
            StopCoroutine("IEnum_updateNextBtn");
            img_nextBtnTime.fillAmount = 0f;
            var btnLeftT = 0f;
            if (!txt.isOnTimeToRead)
            {
                btnLeftT = txt.timeToRead;
            }
            StartCoroutine("IEnum_updateNextBtn", btnLeftT);
            StartCoroutine("IEnum_autoStartNextElement", btnLeftT);
        }
        else if(isAllCutsEnd)
        {
            OnClick_skip();
        }
        else
        {
            isChange = true;
        }
        
        if(isChange)
        {
            var currCut = cuts[cutIdx];
            // If this is not the last cut, it stops the old tweens, advances the index and starts
            // the next cut the same way StartCut does.
            if (cutIdx < cuts.Count - 1)
            {
                for (int i = 0; i < currCut.anis.Count; i++)
                {
                    currCut.anis[i].Stop();
                }
                cutIdx++;
                var cut = cuts[cutIdx];
                var leftT = txt.StartIt(JLang.Get(cut.ko, cut.en), 0f, cut.delay, OnClick_nextCut);

                StopCoroutine("IEnum_updateNextBtn");
                StartCoroutine("IEnum_updateNextBtn", leftT);

                for (int i = 0; i < cut.anis.Count; i++)
                {
                    cut.anis[i].Start(this, cut);
                }
            }
            else if (cutIdx < cuts.Count - 1)
            {
                cutIdx++;
                StartCut(cutIdx);
            }
            else
            {
                // Past the last cut: with the flag set and the text not typing, the recursive call
                // takes the isAllCutsEnd branch and loads the lobby.
                isAllCutsEnd = true;
                OnClick_nextCut();
            }
        }
        
    }
    /// <summary>
    /// Drives the fill down from 1 by elapsed time; with leftT 2, the fill is 0.5 after one second.
    /// The loop has no end of its own and runs until it is stopped by name, while a zero time
    /// clears the fill and ends at once.
    /// </summary>
    IEnumerator IEnum_updateNextBtn(float leftT){
        if(leftT == 0f)
        {
            img_nextBtnTime.fillAmount = 0f;
            yield break;
        }
        var t = leftT;
        while (true)
        {
            img_nextBtnTime.fillAmount = t / leftT;
            yield return null;
            t -= Time.deltaTime;
        }
    }
    /// <summary>
    /// Waits out the reading time, then advances, or loads the lobby if the last cut has passed.
    /// </summary>
    IEnumerator IEnum_autoStartNextElement(float delay)
    {
        yield return new WaitForSeconds(delay);

        if(isAllCutsEnd)
        {
            OnClick_skip();
        }
        else
        {
            OnClick_nextCut();
        }
    }
    
    public void OnClick_skip()
    {
        if(isNextSceneLoadStarted)
        {
            return;
        }
        isNextSceneLoadStarted = true;
        // Goes through the loading scene with a resolution factor of 1.
        Loading.LoadScene(Loading.Lobby, 1f);
    }
}
