/*
 * Runs one game session as a scene-wide singleton. Start lines the character, camera and scroll
 * distance up at startDist, loads the saved character, applies consumables, waits for the
 * tutorial, and then starts the coin-spawning and distance-text coroutines. Each frame it passes
 * stick and touch input to the character, and FixedUpdate moves the camera at the scroll speed.
 * Creature and pickup events add up damage, combo, coins and souls, and souls queue skill-select
 * screens. On death, a resurrection from a skill or consumable restores HP after one second;
 * otherwise records are saved and the game-over screen is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using DG.Tweening;
using Sirenix.OdinInspector;

public class GM : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if a second GM wakes, it overwrites this reference.
    /// </summary>
    public static GM ins;
    
    public enum Mode
    {
        Idle,
        Construction,
        Defense,
        Waiting,
        Playing,
        Pause,
        Win,
        Loose
    }

    public enum RecevieType
    {
        Burst,
        UpText
    }

    public Mode mode;
    [HideInInspector] public bool canMoveCamOverride;
    [HideInInspector] public bool isCheckClickPointRay;

    public Character lCharacter;
    public List<Skill.S> skillSs;

    // UI ----------
    [FoldoutGroup("UI")] public Canvas canvsa;
    [FoldoutGroup("UI")] public UiPunchText uiCoin;
    [FoldoutGroup("UI")] public Image img_soulBar;
    [FoldoutGroup("UI")] public Image img_soulBarBlink;
    [FoldoutGroup("UI")] public Image img_power;
    [FoldoutGroup("UI")] public Text txt_dist;
    [FoldoutGroup("UI")] public Text txt_totalDmg;
    [FoldoutGroup("UI")] public Text txt_maxDmg;
    [FoldoutGroup("UI")] public Text txt_maxCombo;
    [FoldoutGroup("UI")] public UiVirtualController vController;
    [FoldoutGroup("UI")] public UiSkillButton uiSkillBtn;
    [FoldoutGroup("UI")] public RectTransform rt_adBox;
    [FoldoutGroup("UI")] public RectTransform ptc_adBox;
    [FoldoutGroup("UI")] public RectTransform img_adBoxGloss;
    [FoldoutGroup("UI")] public RectTransform rt_targetMark;
    [FoldoutGroup("UI")] public RectTransform rt_warningMarkP;
    [FoldoutGroup("UI")] public RectTransform rt_warningMarkRoot;
    [FoldoutGroup("UI")] public Animator anim_targetMark;
    [FoldoutGroup("UI")] [SerializeField] private UiEffectA uiDmg;
    [FoldoutGroup("UI")] [SerializeField] private UiTutorial uiTuto;
    /// <summary>
    /// Each full block of soulBootsUpComboCnt hits adds soulBootUpRatio to the soul multiplier;
    /// with 0.1 and 3, a combo of 7 gives 1 + 2 * 0.1 = 1.2.
    /// </summary>
    [FoldoutGroup("Combo")] [SerializeField] private float soulBootUpRatio = 0.1f;
    [FoldoutGroup("Combo")] [SerializeField] private float goldBootUpRatio = 0.1f;
    [FoldoutGroup("Combo")] [SerializeField] private int soulBootsUpComboCnt = 3;
    [FoldoutGroup("Combo")] [SerializeField] private int goldBoostUpComboCnt = 5;
    [FoldoutGroup("Combo")] [SerializeField] private RectTransform rt_comboBoost;
    [FoldoutGroup("Combo")] [SerializeField] private Slider comboSlider;
    [FoldoutGroup("Combo")] [SerializeField] private Text txt_soulBoostRate;
    [FoldoutGroup("Combo")] [SerializeField] private Text txt_goldBoostRate;
    [FoldoutGroup("Combo")] [SerializeField] private Image img_soulBoostChargeBar;
    [FoldoutGroup("Combo")] [SerializeField] private Image img_goldBoostChargeBar;

    // Game ----------
    [FoldoutGroup("Ref")] public Transform camTr;
    [FoldoutGroup("Ref")] public Transform p_coin;
    [FoldoutGroup("Ref")] public Transform p_soul;
    [FoldoutGroup("Ref")] public Transform p_hitFx;
    [FoldoutGroup("Ref")] public Transform p_hitTrailFx;
    [FoldoutGroup("Ref")] [SerializeField] private ScrollManager scrollM;
    [FoldoutGroup("Ref")] [SerializeField] private GameObject subCols;
    [FoldoutGroup("Ref")] [SerializeField] private AudioClip ac_bgm;
    [FoldoutGroup("Test")] [SerializeField] private bool showCreatureCnt;
    [FoldoutGroup("Test")] [SerializeField] private bool showFPS;
    [FoldoutGroup("Test")] [SerializeField] public float startDist;
    [FoldoutGroup("Test")] [SerializeField] private Text txt_creatureCnt;
    [FoldoutGroup("Test")] [SerializeField] private Text txt_fps;
    /// <summary>
    /// Extra multipliers folded into soul gain, coin chance and coin gain; 1 leaves them unchanged.
    /// </summary>
    [FoldoutGroup("Test")] [SerializeField] public float soulGetMulti = 1f;
    [FoldoutGroup("Test")] [SerializeField] public float coinChanceMulti = 1f;
    [FoldoutGroup("Test")] [SerializeField] public float dmgMulti = 1f;
    [FoldoutGroup("Test")] [SerializeField] public float coinGetMulti = 1f;
    /// <summary>
    /// Scroll speed applied at Start and again after each resurrection.
    /// </summary>
    public float defaultScrollVelZ = 6f;

    // Ref
    [HideInInspector] public float coin;
    [HideInInspector] public float totalDmg;
    [HideInInspector] public float maxDmg;
    [HideInInspector] public bool isPaused;
    [HideInInspector] public bool canShowUiSkillCards;
    [HideInInspector] public int maxCombo;
    [HideInInspector] public int comboCnt;
    [HideInInspector] public int skillUpTotalCnt;
    [HideInInspector] public int skillUpStackCnt;
    [HideInInspector] public Dictionary<Costume.Set, List<Costume.S>> costumeSs = new Dictionary<Costume.Set, List<Costume.S>>();
    
    // Private
    private float souls;                
    /// <summary>
    /// Souls needed for the next skill-up; it grows by 10 each time, so the thresholds are 10, 20,
    /// 30 and so on.
    /// </summary>
    private float nextSoulToSkillUp = 10f;
    /// <summary>
    /// The combo timer runs comboTime + 1 seconds, so with 3 a combo ends 4 seconds after the last
    /// hit.
    /// </summary>
    private float comboTime = 3;
    private float comboSoulBoostRate = 1f;
    private float comboCoinBoostRate = 1f;
    /// <summary>
    /// Allows one consumable resurrection per session; skill-based resurrections ignore this flag.
    /// </summary>
    private bool isResurractionUsedOnce;

    // TEST
    [FoldoutGroup("Test")] [ReadOnly] [SerializeField] private bool isAllSkillUse = true;
    [FoldoutGroup("Test")] [Button(ButtonSizes.Small)]
    private void SetAllSkillDisable() {
        // Flips the flag and writes the same value to every skill, so all skills end up on or all
        // off.
        isAllSkillUse = !isAllSkillUse;
        for (int i = 0; i < skillSs.Count; i++) 
            skillSs[i].use = isAllSkillUse;
    }

    [HideInInspector] public List<Creature> creatures = new List<Creature>();

    #region init
    private void Awake() {
        ins = this;
        canvsa.gameObject.SetActive(true);
        subCols.SetActive(true);
        txt_creatureCnt.gameObject.SetActive(showCreatureCnt);
        txt_fps.gameObject.SetActive(showFPS);
    }

    IEnumerator Start() {
        // 터치 배율 수정
        if(Loading.isFirstLoadingSceneLoaded == false) {
            const float mul = 0.75f;
            Screen.SetResolution((int)(Loading.initResolutionX * mul),
                (int)(Loading.initResolutionY * mul), true);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        // 시작 조정
        lCharacter.tr.position += new Vector3(0f, 0f, startDist);
        camTr.position += new Vector3(0f, 0f, startDist);
        ScrollManager.ins.distZ = startDist;
        ScrollManager.ins.velZ = defaultScrollVelZ;

        // bgm
        AudioManager.ins.SetBgm(ac_bgm, 0.75f);

        // With comboCnt at 0, both boost rates become 1 and both labels read "+0%".
        UpdateComboBoost();
        isResurractionUsedOnce = false;

        lCharacter.Init(User.ins.s.characterS.Duplicate());
        lCharacter.TogglePlay(true);
        for (int i=0; i<lCharacter.s.skillSs.Count; i++) {
            UiSkillIconManager.ins.AddOrUpdate(lCharacter.s.skillSs[i]);
        }
        canShowUiSkillCards = true;

        // Adding 0 only refreshes the coin display after the reset.
        coin = 0;
        OnGetCoin(0);

        uiSkillBtn.Init(lCharacter, lCharacter.sSkill);
        HideComboBoost();

        // Each saved consumable gets a UI entry and applies its start-of-game effect to the
        // character.
        for (int i = 0; i < User.ins.s.consumables.Count; i++) {
            var consum = User.ins.s.consumables[i];
            UiConsumableIng.ins.AddConsumable(consum);
            consum.UseOnGameStart(lCharacter);
        }

        if (User.ins.s.isTutoDone == false) {
            // Show is called every frame until the completion callback sets isTutoDone; yield
            // return null still advances while timeScale is 0. The code below does not run until
            // the tutorial ends.
            while (User.ins.s.isTutoDone == false) {
                uiTuto.Show(()=> {
                    Time.timeScale = 0;
                }, () => {
                    User.ins.s.isTutoDone = true;
                    Time.timeScale = 1;
                });
                yield return null;
            }
        }

        float startPosZ = lCharacter.statsD[Character.Stat.Type.StartPos].c;
        // A positive StartPos stat makes the character dash forward by that amount through its
        // SkillDash, with an empty completion callback.
        if (startPosZ > 0) {
            ((SkillDash)lCharacter.sSkill).StartUse(startPosZ, delegate {});
        }

        // Stopping by name before starting keeps a single copy running; Unity's string-based
        // StopCoroutine only affects coroutines that were started by name.
        StopCoroutine("IEnum_controlCoins");
        StartCoroutine("IEnum_controlCoins");
        StopCoroutine("IEnum_updateDistText");
        StartCoroutine("IEnum_updateDistText");
    }
    #endregion

    #region GM
    /// <summary>
    /// Checks the Resurrection skill level first and the consumable second. A consumable only
    /// counts while its quantity is positive and none has been used this session.
    /// </summary>
    public void OnCharacterDie() {
        // 사망 시 공통 처리
        uiSkillBtn.Deactivate();

        // 사망 시 부활 효과인지 검사
        var resSkill = lCharacter.s.skillSs.Find(x => x.id == "Resurrection");
        var resConsum = User.ins.s.consumables.Find(x => x.id == Consumable.Id.Resurraction);
        bool isRes = false;
        // 스킬에 부활 있음? 
        if (resSkill != null && resSkill.l > 0) {
            // 체력 최대치 회복하고 재시작
            isRes = true;
            // Each revive uses one skill level, and the icon is removed once the level reaches 0.
            resSkill.l--;
            print(resSkill.l);
            if (resSkill.l <= 0) {
                UiSkillIconManager.ins.Remove(resSkill);
            } else {
                UiSkillIconManager.ins.AddOrUpdate(resSkill);
            }
        }
        // 아이템에 부활 있음?
        else if (resConsum != null && resConsum.q > 0 && isResurractionUsedOnce == false) {
            // 체력 최대치 회복하고 재시작
            isRes = true;
            isResurractionUsedOnce = true;
            resConsum.q--;
            UiConsumableIng.ins.RemoveConsumable(resConsum);
        }
        if (isRes) {
            // After one second, HP becomes max HP times the Resurraction stat; for example, max
            // 200 and a stat of 0.5 give 100. Play, the skill button and scroll speed then resume.
            LeanTween.delayedCall(1f, () => {
                lCharacter.statsD[Character.Stat.Type.Hp].c = lCharacter.statsD[Character.Stat.Type.Hp].m *
                                                              lCharacter.statsD[Character.Stat.Type.Resurraction].c;
                lCharacter.TogglePlay(true);
                uiSkillBtn.Activate();
                ScrollManager.ins.velZ = defaultScrollVelZ;
            });
        } else {
            // The best distance and combo are recorded before the game-over screen is shown.
            User.ins.records[User.Record.Id.MaxDist].Set(scrollM.distZ);
            User.ins.records[User.Record.Id.MaxCombo].Set(maxCombo);
            UiGameOver.ins.Show();
        }
    }

    public void RestartGame() {
        Loading.LoadScene("3_game", 0.75f);
    }
    #endregion

    private void Update() {
        var v = vController.move;
        lCharacter.UpdateByGM(v.x, v.y, Time.deltaTime);
        // Holding the mouse button or a touch keeps the punch ready; releasing it clears that
        // state.
        if (Input.GetMouseButtonDown(0)) {
            lCharacter.TogglePunchReady(true);
        } else if (Input.GetMouseButtonUp(0)) {
            lCharacter.TogglePunchReady(false);
        }
        // Escape closes an open quit dialog. Otherwise it pauses with timeScale 0 and opens one:
        // the first callback resumes and saves through GPSManager, and the second only resumes.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (UiQuit.ins.isOn) {
                UiQuit.ins.Hide();
            } else {
                isPaused = true;
                Time.timeScale = 0;
                print("2_lobby");
                UiQuit.ins.Show("2_lobby", 1f, () => {
                    isPaused = false;
                    Time.timeScale = 1;
                    GPSManager.ins.Save();
                }, () => {
                    isPaused = false;
                    Time.timeScale = 1;
                });
            }
        }
    }

    void FixedUpdate() {
        #region 카메라 이동
        Vector3 camPos = camTr.position;
        // Moves the camera by velZ per second of physics time, so the camera follows the scroll
        // speed; velZ 6 moves it 6 units a second.
        camPos += new Vector3(0,0, scrollM.velZ * Time.fixedDeltaTime);
        camTr.position = camPos;
        #endregion 카메라 이동
    }

    IEnumerator IEnum_controlCoins() {
        while (true) {
            // Every 0.1 scaled seconds while scrolling forward, a coin spawns with probability
            // CoinChance * coinChanceMulti * velZ. For example, 0.01 * 1 * 6 gives about a 6%
            // chance per tick. The spawn point is at a random x in [-8, 8], 20 units ahead of
            // distZ.
            if (scrollM.velZ > 0) {
                var r = UnityEngine.Random.Range(0f, 1f);
                var chance = lCharacter.statsD[Character.Stat.Type.CoinChance].c * coinChanceMulti * scrollM.velZ;
                if (r < chance) {
                    Vector3 sPos = new Vector3(UnityEngine.Random.Range(-8f, 8f), 0.4f, scrollM.distZ + 20f);
                    Transform coinTr = PoolManager.ins.GetObjectFromPool(p_coin, sPos, Quaternion.identity);

                    float toPoint = 1f;
                    coinTr.GetComponent<PickupCoin>().Init(toPoint);
                }
            }
     
            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator IEnum_updateDistText() {
        while (true) {
            // The distance label refreshes every 0.3 seconds and shows whole units.
            txt_dist.text = scrollM.distZ.ToString("0");
            yield return new WaitForSeconds(0.3f);
        }
    }

    #region Events
    public void OnCreatureAdded(Creature creature) {
        creatures.Add(creature);
        // The count label only updates when showCreatureCnt is set.
        if (showCreatureCnt == true) {
            txt_creatureCnt.text = creatures.Count + "";
        }
    }

    public void OnCreatureRemoved(Creature creature) {
        creatures.Remove(creature);
        if (showCreatureCnt == true && txt_creatureCnt) {
            txt_creatureCnt.text = creatures.Count + "";
        }
    }

    public void OnCreatureDie(Creature creature) {
        // One soul pickup spawns one unit above the dead creature and carries its full soul value.
        const int soulCnt = 1;
        float soul = creature.soul;
        for (int i = 0; i < soulCnt; i++) {
            Transform soulTr = PoolManager.ins.GetObjectFromPool(p_soul, creature.tr.position + Vector3.up, Quaternion.identity);
            soulTr.GetComponent<PickupSoul>().Init(soul);
        }
    }

    public void OnCreaturePunchHit(DmgInfo d) {
        // Every hit extends the combo, adds its damage to the total and raises the maxima when
        // they are exceeded. Restarting the timer coroutine gives the combo a fresh window.
        comboCnt++;

        totalDmg += d.dmg;
        uiDmg.Show(d.dmg.ToKmbPositiveOnly(), d.isCritical, d.isPerfectHit);
        txt_totalDmg.text = totalDmg.ToKmbPositiveOnly();

        if (d.dmg > maxDmg) {
            maxDmg = d.dmg;
            txt_maxDmg.text = maxDmg.ToKmbPositiveOnly();
        }
        if (comboCnt > maxCombo) {
            maxCombo = comboCnt;
            txt_maxCombo.text = maxCombo + "";
        }

        UiCombo.ins.Show(comboCnt, d.dmg);
        ShowComboBoost();
        UpdateComboBoost();
        StopCoroutine("IEnum_updateComboTime");
        StartCoroutine("IEnum_updateComboTime");
    }

    public void OnGetCoin(float _amount) {        
        // For example, amount 1 with CoinMulti 0.5, ItemCoinMulti 1, combo rate 1.2 and the other
        // factors at 1 gives 1 * 1.5 * 1 * 1.2 = 1.8. The display rounds the running total.
        coin += _amount * (1f + lCharacter.statsD[Character.Stat.Type.CoinMulti].c)
            * lCharacter.statsD[Character.Stat.Type.ItemCoinMulti].c * comboCoinBoostRate
            * coinGetMulti * User.ins.s.coinMultiByIap;
        uiCoin.UpdateUi(Mathf.Round(coin).ToKmbPositiveOnly());
    }

    public void OnGetSoul(float _amount) {
        souls += _amount * (1f + lCharacter.statsD[Character.Stat.Type.ExpMulti].c) * comboSoulBoostRate * soulGetMulti;            
        
        // Each call also raises max HP by (i + lvFactor * (l - 1)) * ItemHpMaxAdd, whatever the
        // soul amount.
        var hp = lCharacter.statsD[Character.Stat.Type.Hp];
        float add = (hp.i + hp.lvFactor * (hp.l - 1)) * lCharacter.statsD[Character.Stat.Type.ItemHpMaxAdd].c;
        hp.m += add;
        
        if (souls >= nextSoulToSkillUp) {
            // Reaching the threshold resets souls to 0 and drops any excess, then queues one more
            // skill-up. The next threshold is 10 + 10 * total; after the first skill-up it is 20.
            souls = 0;
            skillUpTotalCnt++;
            skillUpStackCnt++;
            nextSoulToSkillUp = 10 + (skillUpTotalCnt * 10);
            img_soulBar.fillAmount = souls / nextSoulToSkillUp;            
            StopCoroutine("IEnum_showUiSkillSelect");
            StartCoroutine("IEnum_showUiSkillSelect");
        }
        img_soulBar.fillAmount = souls / nextSoulToSkillUp;            
    }

    IEnumerator IEnum_showUiSkillSelect() {
        // Opens one selection screen at a time. Its close callback frees the flag and uses up one
        // stacked skill-up, so queued skill-ups show one after another. Restarting the coroutine
        // does not open a second screen while one is open.
        while (skillUpStackCnt > 0) {
            if (canShowUiSkillCards == true) {
                canShowUiSkillCards = false;
                UiSkillSelect.ins.Show(lCharacter, 1, delegate { canShowUiSkillCards = true; skillUpStackCnt--; });
            }
            yield return null;
        }
    }

    public void OnGetAdBox(Vector3 pos) {
        // The saved ad-box count goes up, and the box icon jumps to the pickup's screen position.
        // It then tweens back to its UI spot over 0.5 seconds, after which the particle is hidden
        // and the gloss is shown.
        User.ins.s.adBox ++;
        Vector3 toPos = rt_adBox.position;
        rt_adBox.gameObject.SetActive(true);
        rt_adBox.position = RectTransformUtility.WorldToScreenPoint(Camera.main, pos);
        LeanTween.move(rt_adBox.gameObject, toPos, 0.5f).setEaseInOutCubic().setOnComplete(() => {
            ptc_adBox.gameObject.SetActive(false);
            img_adBoxGloss.gameObject.SetActive(true);
        });
    }
    #endregion Events


    private void ShowComboBoost() {
        rt_comboBoost.gameObject.SetActive(true);        
    }

    private void HideComboBoost() {
        rt_comboBoost.gameObject.SetActive(false);       
    }

    private void UpdateComboBoost() {        
        // Integer division counts only full blocks. With comboCnt 7, 7 / 3 = 2 gives a soul rate
        // of 1.2 ("+20%"), and 7 / 5 = 1 gives a gold rate of 1.1 ("+10%").
        comboSoulBoostRate = 1f + (comboCnt / soulBootsUpComboCnt) * soulBootUpRatio;
        comboCoinBoostRate = 1f + (comboCnt / goldBoostUpComboCnt) * goldBootUpRatio;
        txt_soulBoostRate.text = "+" + ((comboSoulBoostRate - 1) * 100).ToString("0") + "%";
        txt_goldBoostRate.text = "+" + ((comboCoinBoostRate - 1) * 100).ToString("0") + "%";
        // The bar fill is the progress into the current block; for example, 7 % 3 = 1 gives 0.333.
        float soulBoostFill = (float)(comboCnt % soulBootsUpComboCnt) / (float)soulBootsUpComboCnt;
        float goldBoostFill = (float)(comboCnt % goldBoostUpComboCnt) / (float)goldBoostUpComboCnt;
        // On an exact multiple such as 6, the fill is shown as full instead of 0. The next update
        // sees a fill of 1 or more and restarts the bar from 0.
        if (comboCnt > 0) {
            if (soulBoostFill == 0)
                soulBoostFill = 1f;
            if (goldBoostFill == 0)
                goldBoostFill = 1f;
        }
        var soulStartFill = img_soulBoostChargeBar.fillAmount;
        var goldStartFill = img_goldBoostChargeBar.fillAmount;

        if (soulStartFill >= 1) {
            soulStartFill = 0;
            img_soulBoostChargeBar.fillAmount = 0;
        }

        if (goldStartFill >= 1) {
            goldStartFill = 0;
            img_goldBoostChargeBar.fillAmount = 0;
        }

        // Both bars tween to their targets over 0.15 seconds, ignoring timeScale so they still
        // move while paused.
        LeanTween.value(this.gameObject, t => {
            img_soulBoostChargeBar.fillAmount = Mathf.Lerp(soulStartFill, soulBoostFill, t);
            img_goldBoostChargeBar.fillAmount = Mathf.Lerp(goldStartFill, goldBoostFill, t);
        }, 0, 1f, 0.15f).setEaseOutQuint().setIgnoreTimeScale(true);
    }

    IEnumerator IEnum_updateComboTime() {
        // The slider counts down from (comboTime + 1) / comboTime. When the time runs out, both
        // boosts return to 1, the combo resets and the boost panel hides.
        var leftT = comboTime + 1;
        var comboTimeR = 1 / comboTime;
        while (leftT > 0) {
            leftT -= Time.deltaTime;
            comboSlider.value = leftT * comboTimeR;
            yield return null;
        }

        comboSoulBoostRate = 1f;
        comboCoinBoostRate = 1f;
        comboCnt = 0;
        HideComboBoost();
    }
}
