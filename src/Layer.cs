/*
 * Maps a tag to an integer mask: tag "A" gets creature-side masks from each method, and every
 * other tag gets CharacterOnly.
 */
using UnityEngine;
using DG.Tweening;

public static class Layer {
    public const int CharacterOnly = 256;
    public const int CreatureOnly = 2048;
    public const int ObjAndScreen = 134220801;

    public static int GetEnemy(string tag) {
        return tag == "A" ? CreatureOnly : CharacterOnly;
    }

    public static int GetEnmeyAndStructure(string tag) {
        return tag == "A" ? 2560 : CharacterOnly;
    }

    public static int GetEnmeyAndObj(string tag) {
        return tag == "A" ? 3584 : CharacterOnly;
    }
}
