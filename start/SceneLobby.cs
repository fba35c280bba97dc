/*
 * Builds the lobby scene from code: BuildLobby makes the LobbyManager, the camera and the preview
 * character, then a canvas, and each helper creates child objects and hands the parts a script
 * needs to it through chained Set calls keyed by a string name. Order matters where one part reads
 * another: the random box button exists before LobbyTop positions it and reads its txt_cnt, and
 * the three panel roots exist before their fillers and the tab bar. BuildCharacter takes its two
 * starting skills from the skill prefabs that SkillPrefab builds in SceneSkills.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>2_lobby: the preview character, the coin and consumables bar, the random box, the tabs over
    /// the upgrade, costume and shop panels, the quest balloon, the quit dialog, the ad-free layout, the
    /// gamble cards and Jui's popups.</summary>
    static void BuildLobby()
    {
        // Made first because later steps hand it the character, the audio clip, the labels, the
        // start button and the bursts.
        var lobby = new GameObject("LobbyManager").AddComponent<LobbyManager>();
        // Tagged MainCamera so Unity's Camera.main finds it; its transform is also given to
        // UiAdManager as camTr further down.
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0f, 1.2f, -4f);
        lobby.lCharacter = BuildCharacter("Character");

        var canvas = Canvas("Canvas");
        // Created before LobbyTop, which places it and reads its txt_cnt label and its transform
        // for the random box fields.
        var randomBox = RandomBoxBtn(canvas);
        LobbyTop(canvas, lobby, randomBox);

        var panels = Add<RectTransform>("root_panels", canvas);
        // Raises the bottom edge of the panel area 150 units above the canvas bottom; UiAdManager
        // later gets this same RectTransform in its offsets list with offsetMin 0.
        panels.offsetMin = new Vector2(0f, 150f);
        var ui = panels.gameObject.AddComponent<UiLobby>();
        // Index 0, 1 and 2 are upgrade, costume and shop, and the tabs at the end are created in
        // that same order, so reordering one without the other pairs tabs with the wrong panels.
        var roots = new[] { Panel("panel_upgrade", panels), Panel("panel_costume", panels), Panel("panel_shop", panels) };
        ui.Set("roots", roots);
        UpgradePanel(roots[0], ui);
        CostumePanel(roots[1], ui);
        ShopPanel(roots[2], ui);
        Tabs(canvas, ui.gameObject, ("tgl_upgrade", "업그레이드", "Upgrade"), ("tgl_costume", "코스튬", "Costume"), ("tgl_shop", "상점", "Shop"));

        // The click calls UiQuestBtn.OnClick_this on the same object, and the balloon label sits
        // inside img_balloon under the button.
        var quest = Btn("btn_quest", canvas).gameObject.AddComponent<UiQuestBtn>();
        quest.GetComponent<Button>().onClick.AddPersistentListener(quest, nameof(UiQuestBtn.OnClick_this));
        quest.Set("txt_balloon", Label("txt_balloon", Add<Image>("img_balloon", quest.transform).transform));

        QuitDialog(canvas);
        BuildDisplayBoard(canvas);

        var adBg = Add<Image>("img_adBg", canvas).gameObject;
        Label("txt", adBg.transform, "AD");
        // The ad layout gets the camera, a camOffsestY of -0.3, the AD background object and one
        // offset entry for the panel area.
        Node("UiAdManager", canvas).AddComponent<UiAdManager>().Set("camTr", cam.transform).Set("camOffsestY", -0.3f).Set("go_adBgImg", adBg)
            .Set("offsets", new[] { new UiAdManager.Offset { rt = panels, controlOffsetMin = true, offsetMin = 0f } });
        Gamble(canvas);
        BuildJui(canvas);
    }

    /// <summary>The version, the coins with their burst, the consumables, and the start, ranking and
    /// save buttons.</summary>
    static void LobbyTop(Transform canvas, LobbyManager lobby, UiRandomBoxBtn randomBox)
    {
        // The coin label sits at (-350, 880) and is also the target that the gold burst flies to.
        var coin = Label("txt_coin", canvas);
        coin.rectTransform.anchoredPosition = new Vector2(-350f, 880f);
        randomBox.GetComponent<RectTransform>().anchoredPosition = new Vector2(380f, 700f);
        // Built non-interactable; within this file only the LobbyManager receives a reference to
        // it, as btn_startGame.
        var start = Btn("btn_start", canvas, lobby, nameof(LobbyManager.OnClick_start), "시작", "Start");
        start.interactable = false;
        // One chain fills the LobbyManager: the random box's own txt_cnt becomes
        // txt_adBoxQuantity, and the coin label is wrapped in a UiPunchText, so txt_coin receives
        // that component rather than the Text itself.
        lobby.Set("ac_bgm", Art<AudioClip>("bgm_lobby")).Set("txt_version", Label("txt_version", canvas))
            .Set("txt_coin", coin.gameObject.AddComponent<UiPunchText>().Set("txt", coin)).Set("btn_startGame", start)
            .Set("root_adBoxBtn", randomBox.transform).Set("txt_adBoxQuantity", randomBox.Get("txt_cnt"))
            .Set("uiBurst_gold", Burst("fx_gold", canvas, coin.rectTransform)).Set("uiBurst_cube", Burst("fx_cube", canvas, (RectTransform)randomBox.transform));
        Btn("btn_ranking", canvas, lobby, nameof(LobbyManager.OnClick_ranking), "랭킹", "Ranking");
        Btn("btn_save", canvas, lobby, nameof(LobbyManager.OnClick_save), "저장", "Save");
        Btn("btn_deleteSave", canvas, lobby, nameof(LobbyManager.OnClick_deleteSave), "저장 삭제", "Delete save");
        Consumables(canvas);
    }

    /// <summary>The consumables bar with its icon template and quantity.</summary>
    static void Consumables(Transform canvas)
    {
        var bar = Add<HorizontalLayoutGroup>("consumables", canvas);
        var icon = Add<Image>("icon", bar.transform);
        Label("txt_quantity", Add<Image>("img_quantity", icon.transform).transform);
        // The icon with its quantity badge is passed as p_icon, and the bar's
        // HorizontalLayoutGroup is passed both as horLg and, through its transform, as rootRt.
        bar.gameObject.AddComponent<UiConsumableIng>().Set("rootRt", bar.transform).Set("horLg", bar).Set("p_icon", icon.transform).Set("showCnt", true);
    }

    /// <summary>A coin burst flying to target: the item template the burst pools twelve copies of.</summary>
    static UiAboveGoldBurst Burst(string name, Transform canvas, RectTransform target)
    {
        var burst = Node(name, canvas).AddComponent<UiAboveGoldBurst>();
        var item = Add<Image>("item", burst.transform).gameObject.AddComponent<UiAboveGoldBurstItem>();
        // rt is a plain field and is assigned directly; the two curves and the 360 angular
        // velocity on Y are the same for every burst.
        item.rt = (RectTransform)item.transform;
        item.Set("curve_force", Curve("zo")).Set("curve_scale", Curve("ooz")).Set("angVelY", 360f);
        // The two bursts made in LobbyTop differ only in their name and their endRt.
        return burst.Set("endRt", target).Set("ins_item", item);
    }

    static RectTransform Panel(string name, Transform parent)
    {
        var panel = Add<RectTransform>(name, parent);
        // The CanvasGroup lets one component drive the alpha and interactivity of the whole panel.
        panel.gameObject.AddComponent<CanvasGroup>();
        return panel;
    }

    /// <summary>The tab bar: one UiToggle a tab, in panel order; the group tells target which is on.</summary>
    static void Tabs(Transform canvas, GameObject target, params (string name, string ko, string en)[] tabs)
    {
        var bar = Node("tabs", canvas);
        var group = bar.AddComponent<UiToggleGroup>().Set("sendMsgTarget", target).Set("sendMsgMethod_on", "OnToggleOn")
            .Set("sendMsgMethod_off", "OnToggleOff").Set("rt", bar.transform);
        foreach (var (name, ko, en) in tabs)
        {
            var tab = Add<Image>(name, bar.transform).gameObject;
            // Every tab gets its own Animator and a UiToggle pointing at the one shared group.
            var toggle = tab.AddComponent<UiToggle>().Set("anim", tab.AddComponent<Animator>()).Set("group", group);
            toggle.rt = (RectTransform)tab.transform;
            Say("txt", tab.transform, ko, en);
        }
    }

    /// <summary>The upgrade list with its row template: icon, name, description, price and buy button.</summary>
    static void UpgradePanel(RectTransform panel, UiLobby ui)
    {
        var list = Add<VerticalLayoutGroup>("root_upLi", panel).transform;
        var li = Add<RectTransform>("upLi", list).gameObject.AddComponent<UiUpgradableLi>();
        li.rt = (RectTransform)li.transform;
        // The buy button is made before the row's fields are set because the price label is
        // parented under it.
        var buy = Btn("btn_upgrade", li.transform, li, nameof(UiUpgradableLi.OnClick_upgrade));
        li.Set("img_icon", Add<Image>("img_icon", li.transform)).Set("txt_name", Label("txt_name", li.transform))
            .Set("txt_desc", Label("txt_desc", li.transform)).Set("txt_price", Label("txt_price", buy.transform)).Set("btn_upgrade", buy);
        // The row template lives inside the list it fills, and UiLobby receives both.
        ui.Set("root_upLi", list).Set("p_upLi", li);
    }

    /// <summary>The costume list with its set row template: name, stars, the three pieces (Head, Body,
    /// Accesary, in Costume.Type order) and the set effect.</summary>
    static void CostumePanel(RectTransform panel, UiLobby ui)
    {
        var list = Add<VerticalLayoutGroup>("root_costumeLi", panel);
        var set = Add<RectTransform>("costumeLi", list.transform).gameObject.AddComponent<UiCostumeSetLi>();
        set.rt = (RectTransform)set.transform;
        var root = Add<RectTransform>("root", set.transform);
        var stars = Node("stars", root);
        var pieces = Add<HorizontalLayoutGroup>("pieces", root);
        // Select runs lazily, so ToList is what creates the three pieces here, in head, body,
        // accesary order under the layout group.
        set.uiCostumeLis = new[] { "head", "body", "accesary" }.Select(n => CostumeLi(n, pieces.transform)).ToList();
        set.Set("parentRt", list.transform).Set("rootRt", root).Set("txt_name", Label("txt_name", root)).Set("txt_effect", Label("txt_effect", root))
            .Set("lg", pieces).Set("starGos", Enumerable.Range(0, 5).Select(i => Add<Image>("img_star", stars.transform).gameObject).ToArray());
        // The ContentSizeFitter is added to the list object inside the same chain that hands it to
        // UiLobby as csf_costume.
        ui.Set("root_cosutmeLi", list.transform).Set("p_cosutmeLi", set).Set("vlg_costume", list)
            .Set("csf_costume", list.gameObject.AddComponent<ContentSizeFitter>());
    }

    static UiCostumeLi CostumeLi(string name, Transform parent)
    {
        var li = Node(name, parent).AddComponent<UiCostumeLi>();
        var t = li.transform;
        var icon = Add<Image>("img_icon", t);
        var equip = Btn("btn_equip", t, li, nameof(UiCostumeLi.OnClick_equip), "장착", "Equip");
        // Unlike btn_equip, this button gets null for both the target and the method, so no click
        // handler is named for it.
        var equiped = Btn("btn_equiped", t, null, null, "장착중", "Equipped");
        // The equipped mark is a child of the icon image, so it moves with the icon.
        return li.Set("txt_name", Label("txt_name", t)).Set("txt_effect", Label("txt_effect", t)).Set("txt_lv", Label("txt_lv", t))
            .Set("txt_lvProgress", Label("txt_lvProgress", t)).Set("img_icon", icon).Set("img_iconEquipedMark", Add<Image>("img_equipedMark", icon.transform))
            .Set("img_lvProgressBar", Add<Image>("img_lvProgressBar", t)).Set("btn_equip", equip).Set("btn_equiped", equiped);
    }

    static void QuitDialog(Transform canvas)
    {
        var quit = Node("UiQuit", canvas).AddComponent<UiQuit>();
        var root = Add<Image>("root", quit.transform).transform;
        Say("txt_msg", root, "게임을 종료하시겠습니까?", "Quit the game?");
        Btn("btn_yes", root, quit, nameof(UiQuit.OnClickYes), "예", "Yes");
        Btn("btn_no", root, quit, nameof(UiQuit.OnClickNo), "아니오", "No");
        // Only the root Image is passed as rootRt; the message and both buttons are its children.
        quit.Set("rootRt", root);
    }

    /// <summary>A label that takes its text in the player's language (JLangSimple).</summary>
    static Text Say(string name, Transform parent, string ko, string en)
    {
        // The label starts with the English text, and JLangSimple is then given both strings.
        var t = Label(name, parent, en);
        t.gameObject.AddComponent<JLangSimple>().data = new JLang.Data(ko, en);
        return t;
    }

    /// <summary>The character: a Rigidbody, the Animator and one blank skinned renderer per costume
    /// mesh under meshRoot (ApplyCostume finds them by name), the punch and rage burst skills.</summary>
    static Character BuildCharacter(string name)
    {
        var go = new GameObject(name) { tag = "A" };
        var body = go.AddComponent<Rigidbody>();
        // Kinematic and without gravity, so physics never moves the body; only code positions it.
        body.isKinematic = true;
        body.useGravity = false;
        var c = go.AddComponent<Character>();
        c.tr = go.transform;
        c.meshRoot = new GameObject("mesh").transform;
        // Passing false keeps the new child's local position at zero under the character; fireRoot
        // is attached the same way.
        c.meshRoot.SetParent(c.tr, false);
        // The Animator sits on meshRoot, not on the character root.
        c.meshRoot.gameObject.AddComponent<Animator>();
        c.fireRoot = new GameObject("fireRoot").transform;
        c.fireRoot.SetParent(c.tr, false);
        c.centerOffset = new Vector3(0f, 1f, 0f);
        c.renderers = new List<Renderer>();
        // Flattens the costumes of every set, skips blank meshName values and drops duplicates, so
        // two costumes sharing one mesh name share one renderer; each renderer is an empty
        // SkinnedMeshRenderer named after its mesh under meshRoot.
        foreach (var mesh in Costume.infos.SelectMany(s => s.costumes).Select(i => i.meshName).Where(m => m != "").Distinct())
            c.renderers.Add(new GameObject(mesh).AddParentedComponent<SkinnedMeshRenderer>(c.meshRoot));
        c.bSkills = new List<Character.BaseSkill>();
        // Object.Instantiate clones the Punch and RageBurst prefabs under c.tr, so changes to
        // these instances leave the prefabs untouched.
        c.bSkill = Object.Instantiate(SkillPrefab(Skill.Punch), c.tr);
        c.sSkill = Object.Instantiate(SkillPrefab(Skill.RageBurst), c.tr);
        return c;
    }
}
