/*
 * Base for the on-screen controllers, exposing move and look vectors and press flags through the
 * static ins. On non-mobile platforms it fills move from the Horizontal and Vertical axes unless
 * isForceNotUseKeyboard is set; otherwise input comes from the subclass's UpdateInput.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UiVirtualController : MonoBehaviour
{
    public static UiVirtualController ins;
    public Vector2 move;
    public Vector2 look;
    public bool isMovePressed;
    public bool isLookPressed;
    protected bool useKeyboard;
    [SerializeField] protected bool isForceNotUseKeyboard;

    virtual protected void Awake()
    {
        ins = this;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                useKeyboard = false;
                break;
            default:
                useKeyboard = !isForceNotUseKeyboard;
                break;
        }
    }

    /// <summary>
    /// Update itself is not virtual; subclasses change input only through UpdateInput, which runs
    /// only when the keyboard is off.
    /// </summary>
    protected void Update()
    {
        if (useKeyboard) // WASD/Arrow InputSystem 사용.
        {
            move = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
            isMovePressed = move.sqrMagnitude > 0;
        }
        else
        {
            UpdateInput();
        }
    }

    virtual protected void UpdateInput()
    {

    }
}
