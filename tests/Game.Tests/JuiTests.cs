/*
 * Calls Jui's show methods directly and checks the UI objects they create by name, the callbacks
 * they run and how long they stay. xUnit builds a new JuiTests for every test, so the constructor
 * gives each test a fresh lobby half a second in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jui's popups and messages in the lobby, each shown when called and answered by a click.</summary>
public class JuiTests
{
    static Jui J { get { return Jui.ins; } }
    static bool Shown(string path) { return Program.Find(path) != null; }

    public JuiTests()
    {
        Game.Lobby();
        Game.Wait(0.5f);
    }

    [Fact]
    public void AToastShowsOverTheScreenForItsTime()
    {
        J.ShowToast(Jui.Type.Notice, "Saved");
        Assert.Equal("Saved", Game.Text("cg_toast/txt_toast"));
        Assert.True(Shown("Jui/img_screen"));
        Game.Wait(1.6f);
        // The toast and its screen cover are both gone after 1.6 s.
        Assert.False(Shown("cg_toast") || Shown("Jui/img_screen"));
    }

    [Fact]
    public void YesNoOkAndSliderPopupsAnswerTheirButtons()
    {
        string answer = "";
        // Callbacks append to answer, so the final string proves their order and that yes never
        // ran.
        J.ShowPopupYesNo("Sure?", () => answer += "yes", () => answer += "no");
        Assert.Equal("Sure?", Game.Text("cg_yesNoPopup/txt_msg"));
        Game.Click("cg_yesNoPopup/btn_no");
        // The yes/no popup needs about a second to close, while the OK popup closes at once.
        Game.Wait(1.1f);
        Assert.False(Shown("cg_yesNoPopup"));

        J.Show_popupOk("Done", () => answer += ",ok");
        Assert.Equal("Done", Game.Text("root_popupOk/txt_msg"));
        Game.Click("root_popupOk/btn_ok");
        Assert.False(Shown("root_popupOk"));

        // The slider popup starts at 10. Moving the slider to 4 updates both the label and
        // sliderVal.
        J.ShowPopupSlide("How many?", 10, () => answer += ",slide " + J.sliderVal, null);
        Assert.Equal("10", Game.Text("txt_sliderPopupVal"));
        Program.Find("cg_slidePopup/Slider").GetComponent<Slider>().value = 4;
        Assert.Equal("4", Game.Text("txt_sliderPopupVal"));
        Game.Click("Button_ok");
        Assert.False(Shown("cg_slidePopup"));
        Assert.Equal("no,ok,slide 4", answer);
    }

    [Fact]
    public void TheKeypadTakesFourDigitsAndTheInputFieldItsText()
    {
        bool ok = false;
        J.StartCoroutine(J.IEnum_showNumberKeyPad(() => ok = true, null));
        // Five digits are pressed, but only the first four are kept.
        foreach (var key in new[] { "1", "2", "3", "4", "5" }) Game.Click("pn_keys/btn_" + key);
        Assert.Equal("1234", Game.Text("cg_numberKeyPad/txt_number"));
        Game.Click("pn_keys/btn_ok");
        Assert.True(ok);
        Assert.False(Shown("cg_numberKeyPad"));

        string name = null;
        // The field takes 2 to 8 characters. One letter shows a toast and skips the callback; a 19
        // character name arrives cut to its first 8.
        J.ShowInputField("Name", InputField.ContentType.Standard, 2, 8, s => name = s);
        Assert.Equal("Name", Game.Text("txt_title"));
        var field = Program.Find("root_popupInputField/InputField").GetComponent<InputField>();
        field.text = "A";
        Game.Click("root_popupInputField/btn_ok");
        Assert.True(Shown("cg_toast"));
        Assert.Equal(JLang.Get("2글자 이상 입력해주세요.", "Please type over 2 characters."), Game.Text("cg_toast/txt_toast"));
        Assert.Null(name);
        field.text = "Alexander the Great";
        Game.Click("root_popupInputField/btn_ok");
        Assert.Equal("Alexande", name);
        Assert.False(Shown("root_popupInputField"));
    }

    [Fact]
    public void TheDialogTypesItsTextAndAClickSkipsIt()
    {
        bool done = false;
        J.StartCoroutine(J.IEnum_showDialog(new List<JLang.LongData> { new JLang.LongData("안녕", "Hello there") }, () => done = true));
        Game.Wait(0.2f);
        // Typing shows 2 characters after 0.2 s. A click mid-typing completes the text, a later
        // click closes the dialog, and the callback runs after it has gone.
        Assert.Equal("He", Game.Text("cg_dialog/txt_msg"));
        Game.Wait(0.2f);
        Game.Click("cg_dialog");
        Game.Wait(0.1f);
        Assert.Equal("Hello there", Game.Text("cg_dialog/txt_msg"));
        Game.Wait(0.4f);
        Game.Click("cg_dialog");
        Game.Wait(0.1f);
        Assert.False(Shown("cg_dialog"));
        Game.Wait(0.6f);
        Assert.True(done);
    }

    [Fact]
    public void MainAndSubMessagesAndTheCountdown()
    {
        J.ShowMainMsg("Stage 1");
        J.ShowSubMsg("Time : 00:30");
        Assert.Equal("Stage 1", Game.Text("txt_mainMsg"));
        J.UpdateSubMsg("Time : 00:29");
        Assert.Equal("Time : 00:29", Game.Text("Jui/txt_subMsg"));
        J.HideMainMsg();
        J.HideSubMsg();
        Assert.False(Shown("root_mainMsg") || Shown("Jui/txt_subMsg"));

        bool started = false;
        // Counts down from 2 with a 0.5 s lead: Ready, then 2, 1 and Start a second apart. After
        // that the message hides and the callback has run.
        J.ShowCountDown("Ready", 2, 0.5f, () => started = true);
        Assert.Equal("Ready", Game.Text("txt_mainMsg"));
        Game.Wait(0.6f);
        Assert.Equal("2", Game.Text("txt_mainMsg"));
        Game.Wait(1f);
        Assert.Equal("1", Game.Text("txt_mainMsg"));
        Game.Wait(1f);
        Assert.Equal("Start", Game.Text("txt_mainMsg"));
        Game.Wait(1f);
        Assert.True(started);
        Assert.False(Shown("txt_mainMsg"));
    }
}
