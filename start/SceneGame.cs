/*
 * Builds the 3_game scene in code. BuildGame creates the GM, the camera rig, the pool, the scroll
 * and the character, and then hands the canvas to one helper per HUD group. References are wired
 * either by direct field assignment or by chained Set calls naming the target field, so those
 * names must match the components' fields. Unit builds each scroll chunk inside Host.Build and
 * registers it with Host.Asset, and BuildScroll passes the chunks on as prefabs. Objects used as
 * templates or popups are deactivated after their children are added.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Spawner triggers use layer 30, and the camera-following subCols trigger uses layer 31.
    /// </summary>
    const int SpawnerLayer = 30;
    const int PoolReturnLayer = 31;

    /// <summary>3_game: the camera with the triggers that move with it, the scrolling chunks with their
    /// spawners, the pool, the running character, the HUD and the virtual joystick.</summary>
    public static void BuildGame()
    {
        var gm = new GameObject("GM").AddComponent<GM>();
        var rig = new GameObject("Cam").transform;
        // The arm puts the camera 9 up and 7 back, tilted 50 degrees down, under the rig. The rig
        // is what GM receives as camTr, so moving it carries the camera and subCols along.
        var arm = new GameObject("CamArm").AddParentedComponent<CamEffect>(rig);
        arm.transform.localPosition = new Vector3(0f, 9f, -7f);
        arm.transform.localRotation = Quaternion.Euler(50f, 0f, 0f);
        var cam = new GameObject("Main Camera") { tag = "MainCamera" }.AddParentedComponent<Camera>(arm.transform);
        // CamEffect's tr is set to the camera's transform, not the arm's.
        arm.Set("tr", cam.transform);
        var subCols = new GameObject("subCols") { layer = PoolReturnLayer };
        subCols.transform.SetParent(rig, false);
        // The kinematic rigidbody lets the trigger follow the rig by transform without being
        // driven by physics forces.
        subCols.AddComponent<Rigidbody>().isKinematic = true;
        var area = subCols.AddComponent<BoxCollider>();
        area.isTrigger = true;
        // Relative to the rig, the box spans z -10 to 30, x from -20 to 20 and y from -10 to 10.
        area.center = new Vector3(0f, 0f, 10f);
        // Tall enough to hold what is thrown up, as the Soul Generator's souls are.
        area.size = new Vector3(40f, 20f, 40f);

        new GameObject("PoolManager").AddComponent<PoolManager>();
        var scroll = BuildScroll(rig);

        var c = BuildCharacter("Character");
        c.gameObject.AddComponent<AfterImage>().Set("character", c).Set("afterImgMat", Art<Material>("afterImg"));
        // The character is put on layer 8.
        c.gameObject.layer = 8;
        // The body that play makes dynamic keeps its height over the ground.
        c.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
        // The body collider is centred on the character's centerOffset.
        var body = c.gameObject.AddComponent<SphereCollider>();
        body.center = c.centerOffset;
        // HitEffect gets a particle system parented under the character's tr.
        c.Set("hitEffect", c.gameObject.AddComponent<HitEffect>().Set("ptc_hit", new GameObject("ptc_hit").AddParentedComponent<ParticleSystem>(c.tr)));

        var canvas = Canvas("Canvas");
        var fps = Label("txt_fps", canvas);
        gm.lCharacter = c;
        // The character's own Punch and Rage Burst are not dealt as cards.
        gm.skillSs = Skill.S.GetIds().Select(id => new Skill.S { id = id, use = id != Skill.Punch && id != Skill.RageBurst }).ToList();
        // The field name canvsa is kept as GM declares it.
        gm.canvsa = canvas.GetComponent<Canvas>();
        gm.camTr = rig;
        gm.p_coin = CoinPrefab();
        gm.p_soul = SoulPrefab();
        // Only the transforms of the pooled effects are stored in GM.
        gm.p_hitFx = PooledFx("fx_hit").tr;
        gm.p_hitTrailFx = PooledFx("fx_hitTrail").tr;
        gm.Set("scrollM", scroll).Set("subCols", subCols).Set("ac_bgm", Art<AudioClip>("bgm_game"))
            .Set("txt_creatureCnt", Label("txt_creatureCnt", canvas)).Set("txt_fps", fps);
        GameHud(canvas, gm, cam);
        ComboHud(canvas, gm);
        GameOver(canvas);
        SkillHud(canvas, gm);
        Consumables(canvas);
        QuitDialog(canvas);

        var tuto = Add<Image>("UiTutorial", canvas).gameObject.AddComponent<UiTutorial>();
        // The tutorial text shows Loading.tips[3], and its close button calls UiTutorial.Hide.
        Label("txt_tuto", tuto.transform).gameObject.AddComponent<JLangSimple>().data = Loading.tips[3];
        Btn("btn_close", tuto.transform, tuto, nameof(UiTutorial.Hide), "닫기", "Close");
        // The tutorial is hidden only after its children are built, so it stays in the scene but
        // starts invisible.
        tuto.gameObject.SetActive(false);
        gm.Set("uiTuto", tuto);

        var pad = Add<RectTransform>("UiVirtualController", canvas).gameObject.AddComponent<UiVirtualControllerJoystic>();
        var bg = Add<Image>("img_bg", pad.transform);
        // The joystick is forced not to use the keyboard. Its background and knob images are wired
        // by field name.
        gm.vController = pad.Set("isForceNotUseKeyboard", true).Set("rt_imgBg", bg.rectTransform)
            .Set("rt_imgJoystic", Add<Image>("img_joystic", pad.transform).rectTransform);
        // The joystick background starts 600 below its anchor.
        bg.rectTransform.anchoredPosition = new Vector2(0f, -600f);
        BuildGameExtras(canvas, fps, scroll);
    }

    /// <summary>The scroll: two kinds of chunk, each with spawners of objects and of creatures, and one
    /// creature entry for each creature type that has a prefab.</summary>
    static ScrollManager BuildScroll(Transform rig)
    {
        var scroll = new GameObject("ScrollManager").AddComponent<ScrollManager>();
        var units = new List<Scroll.Unit>();
        for (int i = 0; i < 2; i++)
            units.Add(new Scroll.Unit { prefab = Unit("unit_" + i, i), inss = new List<Transform>(), minDistZ = i * 100f, maxDistZ = 100000f });
        // Each type in spawnedCreatures gets one entry with the same curve and distance range.
        var creatures = spawnedCreatures.Select(t => new Scroll.CreatureInfo
        {
            creature = CreaturePrefab(t).GetComponent<Creature>(), spawnCurve = Curve("oo"), minDist = 0f, maxDist = 100000f
        }).ToList();
        var speedFx = new GameObject("ptc_speedFx").AddParentedComponent<ParticleSystem>(rig);
        // unitSizeZ 30 matches the chunk length that Unit lays out.
        return scroll.Set("camTr", rig).Set("unitSizeZ", 30f).Set("ptc_speedFx", speedFx).Set("units", units).Set("creatures", creatures);
    }

    /// <summary>A chunk 30 units long: the ground (solid, its top at y 0, as wide as the spawners), a spawner
    /// of obstacle, box and fence, and a spawner of creatures (kind picks which creature types it asks for).</summary>
    static Transform Unit(string name, int kind)
    {
        Transform unit = null;
        // Build has to run the lambda before it returns, because unit is assigned only inside it
        // and is otherwise returned as null.
        Host.Build(() =>
        {
            unit = new GameObject(name).transform;
            // A chunk's length past either end: the field ahead of the scroll is solid where shots and souls
            // land, and a chunk laid as the scroll reaches it has its ground's near edge behind the character,
            // out of the character's obstacle ray at y 0.
            var ground = new GameObject("ground").AddParentedComponent<BoxCollider>(unit);
            // The ground is 90 long on a 30-long chunk, 30 past each end. Its width of 20 matches
            // the spawners, and a height of 1 centred at y -0.5 puts its top at 0.
            ground.size = new Vector3(20f, 1f, 90f);
            ground.center = new Vector3(0f, -0.5f, 0f);
            // The object spawner sits at z -8 in the chunk, and the creature spawner at z 6.
            AddSpawner(unit, Spawner.Type.Obj, -8f, new Spawner.Spawned { prefab = ObstaclePrefab(), lPos = new Vector3(-5f, 0f, 0f) },
                new Spawner.Spawned { prefab = BoxPrefab(), lPos = new Vector3(4f, 0f, 0f) }, new Spawner.Spawned { prefab = FencePrefab(), lPos = new Vector3(7f, 0f, 4f) });
            // kind swaps Melee and Range between the first entry, at local zero, and the one at
            // (4, 0, 2). Defender stays at (-4, 0, 2) in both kinds.
            AddSpawner(unit, Spawner.Type.Creautre, 6f, new Spawner.Spawned { type = kind == 0 ? Creature.Type.Melee : Creature.Type.Range },
                new Spawner.Spawned { type = kind == 0 ? Creature.Type.Range : Creature.Type.Melee, lPos = new Vector3(4f, 0f, 2f) },
                new Spawner.Spawned { type = Creature.Type.Defender, lPos = new Vector3(-4f, 0f, 2f) });
            Host.Asset(unit);
        });
        return unit;
    }

    static void AddSpawner(Transform unit, Spawner.Type type, float z, params Spawner.Spawned[] spawneds)
    {
        var go = new GameObject("spawner_" + type) { layer = SpawnerLayer };
        go.transform.SetParent(unit, false);
        go.transform.localPosition = new Vector3(0f, 0f, z);
        var col = go.AddComponent<BoxCollider>();
        col.isTrigger = true;
        // Each spawner is a trigger slab 20 wide, 4 tall and 1 deep.
        col.size = new Vector3(20f, 4f, 1f);
        // Every spawned entry's rotation is reset to identity whatever the caller passed.
        foreach (var s in spawneds) s.lrot = Quaternion.identity;
        var spawner = go.AddComponent<Spawner>();
        spawner.tr = go.transform;
        spawner.type = type;
        spawner.spawneds = spawneds.ToList();
    }

    /// <summary>The coins, soul bar, power gauge, distance and damage texts, the hit flash, HP bar, damage
    /// effect, target and warning marks, the marks' manager and the ad box slot.</summary>
    static void GameHud(Transform canvas, GM gm, Camera cam)
    {
        var coin = Label("txt_coin", canvas);
        gm.uiCoin = coin.gameObject.AddComponent<UiPunchText>().Set("txt", coin);
        gm.img_soulBar = Add<Image>("img_soulBar", canvas);
        // The soul bar starts empty.
        gm.img_soulBar.fillAmount = 0f;
        gm.img_soulBarBlink = Add<Image>("img_soulBarBlink", gm.img_soulBar.transform);
        gm.img_power = Add<Image>("img_power", canvas);
        gm.txt_dist = Label("txt_dist", canvas, "0");
        gm.txt_totalDmg = Label("txt_totalDmg", canvas, "0");
        gm.txt_maxDmg = Label("txt_maxDmg", canvas, "0");
        gm.txt_maxCombo = Label("txt_maxCombo", canvas, "0");

        var hud = Node("UiDmgHud", canvas);
        var flash = Add<Image>("img_flash", hud.transform);
        // The flash uses a half-transparent red hit colour and is deactivated right after it is
        // wired.
        hud.AddComponent<UiDmgHud>().Set("cr", flash.gameObject.AddComponent<CanvasRenderer>()).Set("img", flash).Set("hitColor", new Color(1f, 0f, 0f, 0.5f));
        flash.gameObject.SetActive(false);
        var hp = Add<Slider>("UiHpBar", canvas);
        // The HP bar's hit effect is a CanvasRenderer on its own child object.
        hp.gameObject.AddComponent<UiHpBar>().Set("sld", hp).Set("cr_hitFx", Add<CanvasRenderer>("img_hitFx", hp.transform));

        var dmg = Add<RectTransform>("UiEffectA", canvas);
        gm.Set("uiDmg", dmg.gameObject.AddComponent<UiEffectA>().Set("rt", dmg).Set("ptc", Add<ParticleSystem>("ptc", dmg)).Set("ptcCri", Add<ParticleSystem>("ptcCri", dmg))
            .Set("txt", Label("txt", dmg)).Set("txtCriGo", Label("txt_cri", dmg, "CRITICAL").gameObject).Set("txtPerfectGo", Label("txt_perfect", dmg, "PERFECT").gameObject));

        gm.rt_targetMark = Add<Image>("img_targetMark", canvas).rectTransform;
        gm.anim_targetMark = gm.rt_targetMark.gameObject.AddComponent<Animator>();
        gm.rt_targetMark.gameObject.SetActive(false);
        gm.rt_warningMarkRoot = Add<RectTransform>("root_warningMarks", canvas);
        var warning = Add<RectTransform>("warningMark", gm.rt_warningMarkRoot).gameObject.AddComponent<UiMarkWarning>();
        warning.tr = warning.transform;
        warning.Set("img_fill", Add<Image>("img_fill", warning.transform)).Set("img_accent", Add<Image>("img_accent", warning.transform));
        warning.gameObject.SetActive(false);
        // The warning mark is both a hidden child of the marks root and the template GM receives
        // as rt_warningMarkP.
        gm.rt_warningMarkP = (RectTransform)warning.transform;

        var marks = Add<RectTransform>("UiMarkManager", canvas);
        var manager = marks.gameObject.AddComponent<UiMarkManager>().Set("cam", cam).Set("root_uiMarks", marks);
        foreach (var field in new[] { "p_uiMarkCharacter", "p_uiMarkConstruct", "p_uiMarkSturcture", "p_uiMarkPp", "p_uiMarkObstacle" })
        {
            // Each template is named after its field minus the "p_" prefix, so "p_uiMarkPp"
            // becomes "uiMarkPp". Each is hidden and then set on the manager.
            var mark = Add<RectTransform>(field.Substring(2), marks).gameObject.AddComponent<UiMark>();
            mark.rt = (RectTransform)mark.transform;
            mark.gameObject.SetActive(false);
            manager.Set(field, mark);
        }

        gm.rt_adBox = Add<Image>("img_adBox", canvas).rectTransform;
        gm.ptc_adBox = Add<RectTransform>("ptc_adBox", gm.rt_adBox);
        gm.img_adBoxGloss = Add<Image>("img_adBoxGloss", gm.rt_adBox).rectTransform;
        // The ad box and its children start hidden.
        gm.rt_adBox.gameObject.SetActive(false);
    }

    /// <summary>The combo text and slider, and the soul and coin boost rates with their charge bars.</summary>
    static void ComboHud(Transform canvas, GM gm)
    {
        var combo = Node("UiCombo", canvas);
        var slider = Add<Slider>("slider_combo", combo.transform);
        combo.AddComponent<UiCombo>().Set("curve_showComboSlide", Curve("zo")).Set("curve_comboSlideHide", Curve("oz"))
            .Set("slider_combo", slider).Set("txt_combo", Label("txt_combo", combo.transform));
        var boost = Add<RectTransform>("rt_comboBoost", canvas);
        // The combo slider is shared: UiCombo and GM both reference it.
        gm.Set("rt_comboBoost", boost).Set("comboSlider", slider)
            .Set("txt_soulBoostRate", Label("txt_soulBoostRate", boost)).Set("txt_goldBoostRate", Label("txt_goldBoostRate", boost))
            .Set("img_soulBoostChargeBar", Add<Image>("img_soulBoostChargeBar", boost)).Set("img_goldBoostChargeBar", Add<Image>("img_goldBoostChargeBar", boost));
    }

    static void GameOver(Transform canvas)
    {
        var over = Node("UiGameOver", canvas).AddComponent<UiGameOver>();
        var root = Add<Image>("root", over.transform).rectTransform;
        var popup = Add<RectTransform>("popup", root);
        Btn("btn_restart", popup, over, nameof(UiGameOver.OnClick_restart), "다시하기", "Restart");
        Btn("btn_lobby", popup, over, nameof(UiGameOver.OnClick_toLobby), "로비", "Lobby");
        Btn("btn_ranking", popup, over, nameof(UiGameOver.OnClick_ranking), "랭킹", "Ranking");
        // btn_adGold is wired to OnClick_adGold and is also stored on UiGameOver.
        over.Set("rt_root", root).Set("rt_popupScale", popup).Set("txt_dist", Label("txt_dist", popup)).Set("txt_combo", Label("txt_combo", popup))
            .Set("txt_gold", Label("txt_gold", popup)).Set("btn_adGold", Btn("btn_adGold", popup, over, nameof(UiGameOver.OnClick_adGold), "광고 보고 3배", "Watch an ad for x3"));
    }

    /// <summary>The rage burst button, the skill icons with their template, and the skill cards.</summary>
    static void SkillHud(Transform canvas, GM gm)
    {
        var btn = Btn("btn_skill", canvas);
        var skillBtn = btn.gameObject.AddComponent<UiSkillButton>();
        // Btn is called without a target here, so the listener is added separately once
        // UiSkillButton exists.
        btn.onClick.AddPersistentListener(skillBtn, nameof(UiSkillButton.OnClick_this));
        gm.uiSkillBtn = skillBtn.Set("img_coolTimeFill", Add<Image>("img_coolTimeFill", btn.transform)).Set("img_gloss", Add<Image>("img_gloss", btn.transform))
            .Set("img_icon", Add<Image>("img_icon", btn.transform)).Set("txt_cnt", Label("txt_cnt", btn.transform));

        var icons = Add<HorizontalLayoutGroup>("UiSkillIconManager", canvas);
        var icon = Add<RectTransform>("skillIcon", icons.transform).gameObject.AddComponent<UiSkillIcon>();
        icon.rt = (RectTransform)icon.transform;
        icon.Set("img_icon", Add<Image>("img_icon", icon.transform)).Set("img_cool", Add<Image>("img_cool", icon.transform)).Set("txt_lv", Label("txt_lv", icon.transform));
        // The skill icon is a template under the manager's own layout root.
        icons.gameObject.AddComponent<UiSkillIconManager>().Set("iconP", icon.rt).Set("iconRoot", icons.transform).Set("lg", icons);

        var select = Node("UiSkillSelect", canvas);
        var root = Add<Image>("root", select.transform).transform;
        var card = Add<Image>("card", root).gameObject.AddComponent<UiSkillCard>();
        card.rt = (RectTransform)card.transform;
        card.gameObject.AddComponent<Button>().onClick.AddPersistentListener(card, nameof(UiSkillCard.OnClickThis));
        card.Set("txt_lv", Label("txt_lv", card.transform)).Set("txt_name", Label("txt_name", card.transform))
            .Set("txt_desc", Label("txt_desc", card.transform)).Set("img_icon", Add<Image>("img_icon", card.transform));
        // uiCards has four slots, but only the first holds a card. The other three are null.
        select.AddComponent<UiSkillSelect>().Set("root", root).Set("uiCards", new UiSkillCard[] { card, null, null, null });
    }
}
