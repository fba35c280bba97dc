/*
 * Exposes coin and soul icon sprites through a static instance set in Awake.
 */
using UnityEngine;
using DG.Tweening;

public class GameInfo : MonoBehaviour {
    public static GameInfo ins;
    public Sprite icon_coin, icon_soul;

    private void Awake() {
        ins = this;
    }
}
