/*
 * Builds the Jui object under a canvas, with its sound clips, curves and every Jui.Ui reference
 * its popups and messages use. Each popup root is made through Popup, which adds the component and
 * deactivates it, so Program's Walk and Show skip the popups until something shows them. Only some
 * controls are wired here: the number keys, the dialog panel, the input-field cancel and the
 * slider. The other buttons get no listener in this code.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Jui, the scene's popups and messages, with every reference of Jui.Ui that they use.
    /// The popups start hidden.</summary>
    static Jui BuildJui(Transform canvas)
    {
        var root = Node("Jui", canvas);
        // The AudioSource sits on the same object as Jui.
        root.AddComponent<AudioSource>();
        var jui = root.AddComponent<Jui>();
        var ui = new Jui.Ui();
        jui.ui = ui;
        jui.aClip = new Jui.AClip
        {
            error = Art<AudioClip>("error"),
            notice = Art<AudioClip>("notice"),
            typeWriter = Art<AudioClip>("typeWriter"),
            ready = Art<AudioClip>("ready"),
            start = Art<AudioClip>("start"),
            number = new AudioClip[0],
        };
        jui.Set("curve_alpah", Curve("zoooz")).Set("curve_move", Curve("zo"));
        var t = root.transform;

        ui.img_screen = Popup<Image>("img_screen", t);

        ui.root_mainMsg = Add<Image>("root_mainMsg", t).transform;
        ui.txt_mainMsg = Label("txt_mainMsg", ui.root_mainMsg);
        ui.txt_subMsg = Label("txt_subMsg", t);
        ui.txt_gameMsg = Label("txt_gameMsg", t);

        ui.cg_toast = Popup<CanvasGroup>("cg_toast", t);
        Label("txt_toast", ui.cg_toast.transform);

        ui.cg_yesNoPopup = Popup<CanvasGroup>("cg_yesNoPopup", t);
        Label("txt_msg", ui.cg_yesNoPopup.transform);
        Btn("btn_yes", ui.cg_yesNoPopup.transform);
        Btn("btn_no", ui.cg_yesNoPopup.transform);

        ui.root_popupOk = Popup<Image>("root_popupOk", t).transform;
        Label("txt_msg", ui.root_popupOk);
        Btn("btn_ok", ui.root_popupOk);

        ui.cg_slidePopup = Popup<CanvasGroup>("cg_slidePopup", t);
        Label("Text_msg", ui.cg_slidePopup.transform);
        // The slider uses a runtime AddListener, unlike the persistent listeners used for the
        // buttons.
        Add<Slider>("Slider", ui.cg_slidePopup.transform).onValueChanged.AddListener(jui.OnSliderValueChanged);
        ui.txt_sliderPopupVal = Label("txt_sliderPopupVal", ui.cg_slidePopup.transform);
        Btn("Button_ok", ui.cg_slidePopup.transform);
        Btn("Button_cancle", ui.cg_slidePopup.transform);

        ui.cg_progress = Popup<CanvasGroup>("cg_progress", t);
        Label("Text_msg", ui.cg_progress.transform);
        Add<Slider>("Slider", ui.cg_progress.transform);

        ui.cg_numberKeyPad = Popup<CanvasGroup>("cg_numberKeyPad", t);
        ui.txt_numberKeyPadNumber = Label("txt_number", ui.cg_numberKeyPad.transform);
        var keys = Node("pn_keys", ui.cg_numberKeyPad.transform).transform;
        // Each of the ten key buttons passes its digit as a string. For example, btn_3 passes "3".
        for (int i = 0; i < 10; i++) Btn("btn_" + i, keys).onClick.AddPersistentListener(jui, "OnClick_numberKeyPadNumber", i.ToString());
        Btn("btn_ok", keys);
        Btn("btn_cancle", keys);

        ui.cg_dialog = Popup<CanvasGroup>("cg_dialog", t);
        // The dialog root gets an Image and a Button, so tapping the whole panel calls
        // OnClick_dialog.
        ui.cg_dialog.gameObject.AddComponent<Image>();
        ui.cg_dialog.gameObject.AddComponent<Button>().onClick.AddPersistentListener(jui, "OnClick_dialog");
        Label("txt_msg", ui.cg_dialog.transform);
        ui.txt_dialogLeftT = Label("txt_dialogLeftT", ui.cg_dialog.transform);

        ui.root_popupInputField = Popup<Image>("root_popupInputField", t).transform;
        Label("txt_title", ui.root_popupInputField);
        Add<InputField>("InputField", ui.root_popupInputField);
        Btn("btn_ok", ui.root_popupInputField);
        Btn("btn_cancle", ui.root_popupInputField, jui, "HideInputField");
        return jui;
    }

    static T Popup<T>(string name, Transform parent) where T : Component
    {
        var c = Add<T>(name, parent);
        // The popup is deactivated at creation. Children added to it afterwards are inactive in
        // the hierarchy until the popup is shown.
        c.gameObject.SetActive(false);
        return c;
    }
}
