/*
 * A single scene-wide UI controller, reached through the static ins set in Awake, that drives the
 * shared overlay widgets. These are a centre-top main message, a sub message, a fading game
 * message, a capped console log, a countdown, toasts, typed dialogs, a number keypad, a progress
 * bar and several popups. Each Show method fills the widgets from the Ui block, plays a clip on
 * the AudioSource and animates with LeanTween tweens keyed to the widget's GameObject. Cancelling
 * by that object therefore clears any pending hide. The IEnumerator methods must be started by the
 * caller with StartCoroutine. img_screen is shared by toasts and popups, so hiding any one of them
 * removes the backdrop for all.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Linq;



public class Jui : MonoBehaviour
{
    #region enum
    /// <summary>
    /// Picks the toast sound: Error plays aClip.error, anything else plays aClip.notice.
    /// </summary>
    public enum Type
    {
        Notice,
        Error,
    }
    #endregion
    #region class
    /// <summary>
    /// Inspector-assigned widget references; Awake and every Show method dereference them directly,
    /// so an unassigned field throws when used.
    /// </summary>
    [System.Serializable]
    public class Ui
    {
        public CanvasGroup cg_yesNoPopup;
        public CanvasGroup cg_slidePopup;
        public CanvasGroup cg_progress;
        public CanvasGroup cg_numberKeyPad;
        public CanvasGroup cg_dialog;
        public CanvasGroup cg_toast;
        public CanvasGroup cg_reward;
        public Image img_screen;
        public RectTransform rt_select;
        public RectTransform rt_levelUp;

        public Transform root_popupOk;
        public Transform root_popupInputField;
        public Transform root_mainMsg;

        public Text txt_sliderPopupVal;
        public Text txt_numberKeyPadNumber;

        public Text txt_mainMsg;
        public Text txt_subMsg;
        public Text txt_gameMsg;
        public Text txt_console;
        public Text txt_dialogLeftT;
        public GameObject p_selectBtn;
        public GameObject consoleGo;
    }
    [System.Serializable]
    public class AClip
    {
        public AudioClip error;
        public AudioClip notice;
        public AudioClip typeWriter;
        public AudioClip[] number;
        public AudioClip ready;
        public AudioClip start;
    }
    #endregion
    public Ui ui; public AClip aClip;
    /// <summary>
    /// Assigned in Awake, so it is null until then; static Log and the input-field toast go through
    /// it.
    /// </summary>
    public static Jui ins;
    /// <summary>
    /// Last value reported by OnSliderValueChanged; an OK callback of ShowPopupSlide reads the
    /// chosen amount here.
    /// </summary>
    public float sliderVal;

    [SerializeField]
    private bool isConsoleAvailable;

    [SerializeField]
    private AnimationCurve curve_alpah;
    [SerializeField]
    private AnimationCurve curve_move;

    [HideInInspector]
    public bool isJuiActivated;

    [HideInInspector]
    public bool isShownMainMsg;

    Coroutine cor_cntDown;

    /// <summary>
    /// Blocks toasts shown with _isOverride false; only the delayed hide in ShowToast clears it.
    /// </summary>
    private bool isShownToast;

    private List<string> consoleMsgs = new List<string>();

    [HideInInspector]
    public AudioSource aSource;

    //dialog
    bool isDialogClicked;
    /// <summary>
    /// Cleared by Stop_dialog to end the message loop of the list dialog.
    /// </summary>
    bool isDialogIng;
    Coroutine cor_dialog;

    /// <summary>
    /// Cancel callback stored by ShowInputField and run by HideInputField; each call replaces it.
    /// </summary>
    Action actOnCancle;

    bool isShowingPickupPopup;

	#region MonoBehavior
    /// <summary>
    /// Needs an AudioSource on the same object. It hides the main, sub and game messages so they
    /// start hidden.
    /// </summary>
    void Awake()
    {
        aSource = GetComponent<AudioSource>();
        ins = this;
        ui.root_mainMsg.gameObject.SetActive(false);
        ui.txt_subMsg.gameObject.SetActive(false);
        ui.txt_gameMsg.gameObject.SetActive(false);
	}
	#endregion
	
	#region MainMsg ==> Text that shows Center Top of Screen.   Ex) Start
    public void ShowMainMsg(string _msg)
    {
        isShownMainMsg = true;
        ui.root_mainMsg.gameObject.SetActive(true);
        ui.txt_mainMsg.text = _msg;
        aSource.PlayOneShot(aClip.notice);

        var img = ui.root_mainMsg.GetComponent<Image>();
        var c = img.color;
        var pos0 = ui.root_mainMsg.position;
        // Subtracting a negative x offset moves the banner 300 units right; the tween then slides
        // it back left to pos0.
        ui.root_mainMsg.position -= new Vector3(-300f, 0, 0);
        var pos1 = ui.root_mainMsg.position;

        LeanTween.value(gameObject, t =>
            {
                ui.root_mainMsg.position = Vector3.Lerp(pos1, pos0, curve_move.Evaluate(t*2f));
                img.color = new Color(c.r, c.g, c.b, curve_alpah.Evaluate(t));
            }, 0, 1, 1f);
    }
    public void HideMainMsg()
    {
        isShownMainMsg = false;
        ui.root_mainMsg.gameObject.SetActive(false);
    }
    /// <summary>
    /// Changes only the text, with no sound or slide, for example a running timer.
    /// </summary>
    public void UpdateMainMsg(string _msg)
    {
        if (ui.txt_mainMsg)
            ui.txt_mainMsg.text = _msg;
    }
    #endregion
    #region SubMsg ==> Text that shows below mainMsg.  Ex) Time : 00:30
    public void ShowSubMsg(string _msg)
    {
        ui.txt_subMsg.gameObject.SetActive(true);
        ui.txt_subMsg.text = _msg;
    }
    public void UpdateSubMsg(string _msg)
    {
        ui.txt_subMsg.text = _msg;
    }
    public void HideSubMsg()
    {
        ui.txt_subMsg.gameObject.SetActive(false);
    }
    #endregion
    #region ShowGameMsg 게임중에 나오는 메세지
    public void ShowGameMsg(string msg, Color c)
    {
        var go = ui.txt_gameMsg.gameObject;
        // Cancels the earlier fade and delayed hide so they cannot hide or fade this new message.
        LeanTween.cancel(go);
        go.SetActive(true);
        ui.txt_gameMsg.color = c;
        ui.txt_gameMsg.text = msg;

        // Alpha stays at 1 for 1.5 s, then fades 1→0 over 0.5 s, ending at 2 s when the delayed
        // call deactivates the object.
        LeanTween.value(go, t => ui.txt_gameMsg.color = new Color(c.r, c.g, c.b, t), 1, 0, 0.5f).setDelay(1.5f);
        LeanTween.delayedCall(go, 2f, () =>
        {
            go.SetActive(false);
        });
    }

    #endregion
    #region Logging
    /// <summary>
    /// Does nothing when the console is disabled in the inspector; otherwise it rebuilds the whole
    /// console text.
    /// </summary>
    static public void Log(string msg)
    {
        if (!ins.isConsoleAvailable)
            return;

        // Removing before adding caps the list at 11 lines: at 11 entries one is dropped and the
        // new one added.
        if (ins.consoleMsgs.Count > 10)
            ins.consoleMsgs.RemoveAt(0);
        ins.consoleMsgs.Add(msg);
        string show = string.Empty;
        // Joins the lines with newlines, with no leading newline before the first.
        for (int i = 0; i < ins.consoleMsgs.Count; i++)
        {
            if (i == 0)
                show += ins.consoleMsgs[i];
            else
            {
                show += "\n" + ins.consoleMsgs[i];
            }
        }
        ins.ui.txt_console.text = show;
    }
    #endregion
    #region ShowCountDown
    /// <summary>
    /// Stops any running countdown first, so only one runs; the stopped one's _onComplete never
    /// fires.
    /// </summary>
    public void ShowCountDown(string _msg, int _lTime, float _delay, Action _onComplete)
    {
        if (cor_cntDown != null)
            StopCoroutine(cor_cntDown);
        cor_cntDown = StartCoroutine(IEnum_showCountDown(_msg, _lTime, _delay, _onComplete));
    }
    #region IEnum_coShowCountDown
    IEnumerator IEnum_showCountDown(string _msg, int _lTime, float _delay, Action _onComplete)
    {
        LeanTween.cancel(ui.txt_mainMsg.gameObject);
        ui.txt_mainMsg.text = _msg;
        ui.root_mainMsg.gameObject.SetActive(true);
        ui.txt_mainMsg.gameObject.SetActive(true);

        // _msg stays on screen for _delay seconds before counting starts.
        yield return new WaitForSeconds(_delay);


        var txtTr = ui.txt_mainMsg.rectTransform;



        // For example, _lTime 3 shows 3, 2, 1 for one second each, each popping from half to full
        // scale. "Start" then shows for one second, about _delay + 4 s in all. With 0 it goes
        // straight to "Start".
        for (int i = _lTime; i > 0; i--)
        {
            ui.txt_mainMsg.text = i.ToString();
            txtTr.localScale = Vector3.one * 0.5f;
            LeanTween.scale(txtTr.gameObject, Vector3.one, 0.3f)
                .setEase(LeanTweenType.easeOutBounce);
            yield return new WaitForSeconds(1);
        }

        ui.txt_mainMsg.text = "Start";
        aSource.PlayOneShot(aClip.start);
        txtTr.localScale = Vector3.one * 0.5f;
        LeanTween.scale(txtTr.gameObject, Vector3.one * 1.3f, 0.3f)
            .setEase(LeanTweenType.easeOutBounce);
        yield return new WaitForSeconds(1);

        // Only the text is deactivated; root_mainMsg stays active.
        ui.txt_mainMsg.gameObject.SetActive(false);

        if (_onComplete != null)
            _onComplete();
    }
    #endregion
    #endregion
    #region ShowToast
    public void ShowToast(Type _type, string _s, float _duration = 1.5f, bool _showScreen = true, bool _isOverride = true)
    {
        // With _isOverride false a visible toast is kept and this call is dropped; by default the
        // new toast replaces it.
        if (_isOverride == false && isShownToast)
            return;
        // Drops the previous toast's pending hide so it cannot close this toast early.
        LeanTween.cancel(ui.cg_toast.gameObject);
        isShownToast = true;
        switch (_type)
        {
            case Type.Error:
                aSource.PlayOneShot(aClip.error);
                break;
            default:
                aSource.PlayOneShot(aClip.notice);
                break;
        }
        ui.img_screen.gameObject.SetActive(_showScreen);
        ui.cg_toast.gameObject.SetActive(true);
        ui.cg_toast.gameObject.GetComponentInChildren<Text>().text = _s;
        var tr = ui.cg_toast.transform;
        // Resets the pose each time, then scales from 0.6 to 1 with an overshoot ease.
        tr.localPosition = new Vector3(0, -250, 0);
        tr.localRotation = Quaternion.identity;
        tr.localScale = Vector3.one * 0.6f;
        LeanTween.scale(ui.cg_toast.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
        LeanTween.delayedCall(ui.cg_toast.gameObject, _duration, () =>
        {
            ui.img_screen.gameObject.SetActive(false);
            ui.cg_toast.gameObject.SetActive(false);
            isShownToast = false;
        });
    }
    /// <summary>
    /// Hides at once and cancels the pending delayed hide.
    /// </summary>
    public void HideToast()
    {
        LeanTween.cancel(ui.cg_toast.gameObject);
        ui.img_screen.gameObject.SetActive(false);
        ui.cg_toast.gameObject.SetActive(false);

    }
    #endregion
    #region Dialog
    /// <summary>
    /// Types one message, then waits while it is read. t starts at 1 so the first character appears
    /// on the first frame; after that one character is added each time t climbs past 1, at about
    /// _typingSpeed per second. For example, 30 characters at speed 10 give t_toRead max(3, 1.5) =
    /// 3 and a shown countdown of 3 + 3 + 1 = 7.
    /// </summary>
    IEnumerator IEnum_showDialog(string msg, Action onComplete = null, float _typingSpeed = 10)
    {
        isDialogClicked = false;

        ui.cg_dialog.gameObject.SetActive(true);
        Text txt = ui.cg_dialog.transform.Find("txt_msg").GetComponent<Text>();
        string dialog = string.Empty;
        int i = 0;
        float t = 1;
        // A click counts only after 0.3 s, so the click that opened or skipped a phase cannot also
        // end the next one.
        float t_foDelay = 0.3f;
        float t_toRead = Mathf.Max(msg.Length * 0.1f, 1.5f);

        float totalT = ((float)msg.Length / _typingSpeed) + t_toRead + 1;

        while (i < msg.Length)
        {
            ui.txt_dialogLeftT.text = totalT.ToString("0");
            t_foDelay -= Time.deltaTime;
            t += Time.deltaTime * _typingSpeed;
            totalT -= Time.deltaTime;

            if (t > 1)
            {
                t = 0;
                aSource.PlayOneShot(aClip.typeWriter);
                dialog += msg[i];
                txt.text = dialog;
                i++;
            }
            // A click while typing shows the whole text and ends the typing phase at once.
            if (isDialogClicked && t_foDelay < 0)
            {
                txt.text = msg;
                break;
            }
            yield return null;
        }
        // Resets the click flag and the 0.3 s guard, so the skip click does not also close the
        // read phase.
        isDialogClicked = false;
        t_foDelay = 0.3f;
        totalT = t_toRead;
        while (totalT > 0)
        {
            ui.txt_dialogLeftT.text = totalT.ToString("0");
            totalT -= Time.deltaTime;

            t_foDelay -= Time.deltaTime;
            if (isDialogClicked && t_foDelay < 0)
                break;
            yield return null;
        }
        ui.cg_dialog.gameObject.SetActive(false);
        // Waits 0.5 s before onComplete only when one is given; with none the coroutine ends right
        // after hiding.
        if (onComplete != null)
        {
            yield return new WaitForSeconds(0.5f);
            onComplete();
        }

    }
    /// <summary>
    /// Plays the messages in order, each through the single-message coroutine. The index advances
    /// only through that coroutine's completion callback, so a message stopped early is not counted
    /// as done.
    /// </summary>
    public IEnumerator IEnum_showDialog(List<JLang.LongData> dials, Action onComplete = null, float _typingSpeed = 10)
    {
        isJuiActivated = true;
        isDialogIng = true;
        int i = 0;
        while (i < dials.Count && isDialogIng)
        {
            var dial = dials[i];
            Action _onComplete = () => i++;
            cor_dialog =
            StartCoroutine(ins.IEnum_showDialog(JLang.ToStr(dial), _onComplete, _typingSpeed));
            yield return cor_dialog;
        }
        if (onComplete != null)
            onComplete();
        isJuiActivated = false;
    }
    /// <summary>
    /// Sets the flag that the typing and reading loops check on their next frame.
    /// </summary>
    public void OnClick_dialog()
    {
        isDialogClicked = true;
    }
    /// <summary>
    /// Ends the message loop and stops the current message; that message's completion callback
    /// never runs.
    /// </summary>
    public void Stop_dialog()
    {
        isDialogIng = false;
        if (cor_dialog != null)
            StopCoroutine(cor_dialog);
        ui.cg_dialog.gameObject.SetActive(false);
    }
    #endregion
    #region NumberKeyPad
    /// <summary>
    /// Opens the keypad and yields each frame until OK or cancel is pressed. The caller's listeners
    /// are added before the closing ones, so onOk can still read the typed text. On cancel,
    /// onCancle runs before the text is cleared.
    /// </summary>
    public IEnumerator IEnum_showNumberKeyPad(UnityAction onOk, UnityAction onCancle)
    {
        bool isKeyInputFinished = false;
        ui.txt_numberKeyPadNumber.text = string.Empty;
        ui.cg_numberKeyPad.gameObject.SetActive(true);
        var btnOk = ui.cg_numberKeyPad.transform.Find("pn_keys").Find("btn_ok").GetComponent<Button>();
        var btnCancle = ui.cg_numberKeyPad.transform.Find("pn_keys").Find("btn_cancle").GetComponent<Button>();

        // Removes the runtime listeners left from an earlier opening, so callbacks do not pile up.
        btnOk.onClick.RemoveAllListeners();
        btnCancle.onClick.RemoveAllListeners();
        if (onOk != null)
            btnOk.onClick.AddListener(onOk);
        if (onCancle != null)
            btnCancle.onClick.AddListener(onCancle);
        btnOk.onClick.AddListener(() =>
            {
                isKeyInputFinished = true;
                ui.cg_numberKeyPad.gameObject.SetActive(false);
            });
        btnCancle.onClick.AddListener(() =>
            {
                ui.txt_numberKeyPadNumber.text = string.Empty;
                isKeyInputFinished = true;
                ui.cg_numberKeyPad.gameObject.SetActive(false);
            });
        while (!isKeyInputFinished)
        {
            yield return null;
        }
    }
    /// <summary>
    /// Appends a digit while the text is under 4 characters; any more are ignored.
    /// </summary>
    public void OnClick_numberKeyPadNumber(string number)
    {
        if (ui.txt_numberKeyPadNumber.text.Length < 4//just string length
            )
        {
            ui.txt_numberKeyPadNumber.text += number;
        }
    }
    #endregion
    #region Progress
    /// <summary>
    /// Fills the slider from 0 to 1 over time seconds, or drains it from 1 to 0 when isInverse is
    /// set. Then it hides and calls onFinished. With time 0 neither loop runs, so there is no
    /// division by zero.
    /// </summary>
    public IEnumerator IEnum_showProgress(string msg, float time, bool isInverse, UnityAction onFinished)
    {
        ui.cg_progress.gameObject.SetActive(true);
        var txt = ui.cg_progress.transform.Find("Text_msg").GetComponent<Text>();
        txt.text = msg;
        var slider = ui.cg_progress.GetComponentInChildren<Slider>();

        if (isInverse)
        {
            float t = time;
            while (t > 0)
            {
                t -= Time.deltaTime;
                slider.value = t / time;
                yield return null;
            }
        }
        else
        {
            float t = 0;
            while (t < time)
            {
                t += Time.deltaTime;
                slider.value = t / time;
                yield return null;
            }
        }
        ui.cg_progress.gameObject.SetActive(false);
        if (onFinished != null)
            onFinished();
    }
    #endregion

    #region PopupSlide
    /// <summary>
    /// The slider starts at maxVal; moving it updates sliderVal through OnSliderValueChanged. The
    /// caller's listener is added before the closing one, so it runs first.
    /// </summary>
    public void ShowPopupSlide(string msg, float maxVal, UnityAction _onOk, UnityAction _onCancle)
    {
        ui.cg_slidePopup.gameObject.SetActive(true);
        var slider = ui.cg_slidePopup.transform.Find("Slider").GetComponent<Slider>();
        slider.maxValue = maxVal;
        slider.value = maxVal;
        var btnOk = ui.cg_slidePopup.transform.Find("Button_ok").GetComponent<Button>();
        var btnCancle = ui.cg_slidePopup.transform.Find("Button_cancle").GetComponent<Button>();
        btnOk.onClick.RemoveAllListeners();
        btnCancle.onClick.RemoveAllListeners();
        if (_onOk != null)
            btnOk.onClick.AddListener(_onOk);
        if (_onCancle != null)
            btnCancle.onClick.AddListener(_onCancle);
        btnOk.onClick.AddListener(() => ui.cg_slidePopup.gameObject.SetActive(false));
        btnCancle.onClick.AddListener(() => ui.cg_slidePopup.gameObject.SetActive(false));

        var txt = ui.cg_slidePopup.transform.Find("Text_msg").GetComponent<Text>();
        txt.text = msg;
    }
    public void OnSliderValueChanged(float val)
    {
        sliderVal = val;
        // The "0" format rounds to a whole number, so 2.6 shows as "3".
        ui.txt_sliderPopupVal.text = val.ToString("0");
    }
    #endregion
    #region PopupYesNo
    public void ShowPopupYesNo(string msg, UnityAction onYes, UnityAction onNo = null)
    {
        // Starts 1000 units up and drops to rest with a bounce. Estimated time keeps it moving
        // while Time.timeScale is 0.
        ui.cg_yesNoPopup.transform.localPosition = new Vector3(0, 1000f, 0);
        ui.cg_yesNoPopup.gameObject.SetActive(true);
        ui.img_screen.gameObject.SetActive(true);
        // Drops any pending delayed deactivation from an earlier HidePopupYesNo, which would
        // otherwise turn off this popup.
        LeanTween.cancel(ui.cg_yesNoPopup.gameObject);
        LeanTween.moveLocalY(ui.cg_yesNoPopup.gameObject, 0, 0.3f)
            .setEase(LeanTweenType.easeOutBounce)
            .setUseEstimatedTime(true);
        var txt = ui.cg_yesNoPopup.transform.Find("txt_msg").GetComponent<Text>();
        var btnYes = ui.cg_yesNoPopup.transform.Find("btn_yes").GetComponent<Button>();
        var btnNo = ui.cg_yesNoPopup.transform.Find("btn_no").GetComponent<Button>();
        btnYes.onClick.RemoveAllListeners();
        btnNo.onClick.RemoveAllListeners();
        if (onYes != null)
            btnYes.onClick.AddListener(onYes);
        if (onNo != null)
            btnNo.onClick.AddListener(onNo);
        btnYes.onClick.AddListener(() =>
            {
                HidePopupYesNo();
            });
        btnNo.onClick.AddListener(() =>
            {
                HidePopupYesNo();
            });

        txt.text = msg;
    }

    /// <summary>
    /// The backdrop goes at once; the popup moves back up and is deactivated after 1 s of real
    /// time.
    /// </summary>
    public void HidePopupYesNo()
    {
        ui.img_screen.gameObject.SetActive(false);
        LeanTween.moveLocalY(ui.cg_yesNoPopup.gameObject, 1000f, 0.3f).setEase(LeanTweenType.easeOutBounce).setUseEstimatedTime(true);
        LeanTween.delayedCall(ui.cg_yesNoPopup.gameObject, 1f, () =>
        {
            ui.cg_yesNoPopup.gameObject.SetActive(false);
        }).setUseEstimatedTime(true);
    }
    #endregion

    #region PopupOk
    public void Show_popupOk(string msg, UnityAction actOnOk = null) // Ok popup. 무슨일이 벌어졌다고 알려주기만함.
    {
        ui.root_popupOk.gameObject.SetActive(true);
        ui.img_screen.gameObject.SetActive(true);
        LeanTween.cancel(ui.root_popupOk.gameObject);
        // Pulses to 1.1 scale and back once, in real time.
        LeanTween.scale(ui.root_popupOk.gameObject, Vector3.one * 1.1f, 0.07f).setEase(LeanTweenType.easeInBounce).setLoopPingPong(1).setUseEstimatedTime(true);
        var txt = ui.root_popupOk.Find("txt_msg").GetComponent<Text>();
        var btnOk = ui.root_popupOk.GetComponentInChildren<Button>();
        btnOk.onClick.RemoveAllListeners();
        // The caller's action runs before the popup and backdrop are hidden.
        btnOk.onClick.AddListener(() =>
        {
            if (actOnOk != null)
                actOnOk();
            ui.root_popupOk.gameObject.SetActive(false);
            ui.img_screen.gameObject.SetActive(false);
        });
        txt.text = msg;
    }
    #endregion

    #region PopupInputField
    /// <summary>
    /// Opens the popup with empty text and characterLimit set to _maxChar. OK accepts only at least
    /// _minChar characters: input that is too short shows an error toast and leaves the popup open.
    /// Cancelling goes through HideInputField.
    /// </summary>
    public void ShowInputField(string title, InputField.ContentType _type, int _minChar, int _maxChar, System.Action<string> _actOnOk = null, System.Action _actOnCancle = null)
    {
        ui.root_popupInputField.gameObject.SetActive(true);
        LeanTween.cancel(ui.root_popupInputField.gameObject);
        LeanTween.scale(ui.root_popupInputField.gameObject, Vector3.one * 1.1f, 0.07f).setEase(LeanTweenType.easeInBounce).setLoopPingPong(1).setUseEstimatedTime(true);
        var txt = ui.root_popupInputField.Find("txt_title").GetComponent<Text>();
        var ipField = ui.root_popupInputField.Find("InputField").GetComponent<InputField>();
        ipField.text = string.Empty;
        ipField.characterLimit = _maxChar;

        var btnOk = ui.root_popupInputField.Find("btn_ok").GetComponent<Button>();
        txt.text = title;
        btnOk.onClick.RemoveAllListeners();
        btnOk.onClick.AddListener(() =>
        {
            if (ipField.text.Length < _minChar)
            {
                ins.ShowToast(Type.Error,
                              JLang.Get(_minChar + "글자 이상 입력해주세요.", "Please type over " + _minChar + " characters.")
                             );
            }
            else
            {
                if (_actOnOk != null)
                    _actOnOk(ipField.text);
                ui.root_popupInputField.gameObject.SetActive(false);
            }
        });
        actOnCancle = _actOnCancle;
    }
    /// <summary>
    /// Closing runs the stored cancel callback; the OK path never does.
    /// </summary>
    public void HideInputField()
    {
        ui.root_popupInputField.gameObject.SetActive(false);
        if (actOnCancle != null)
            actOnCancle();
    }
    #endregion
}
