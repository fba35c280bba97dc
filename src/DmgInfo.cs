/*
 * Carries one hit's damage data from the shooter to the target; Bullet clones it for each sub-shot
 * and fills in the hit instance, force and buff.
 */
using UnityEngine;

public class DmgInfo : System.ICloneable
{
    public float dmg;
    public float shotCnt;
    public float lv = 1;
    public Shot ins;
    public int subShotQuantity;
    public int leftSubShotCnt;
    public bool isCritical;
    public bool isDirectHit = true;
    public bool isPerfectHit;
    public RaycastHit hit { get; set; }
    public Actor from { get; set; }
    public Actor to { get; set; }
    public Vector3 force { get; set; }
    public Shot p { get; set; }
    public float offensePoint { get; set; }
    public float crtRate { get; set; }
    public float speed { get; set; }
    public DmgType dmgType { get; set; }
    public Buff buff { get; set; }

    public object Clone()
    {
        // MemberwiseClone is shallow: numbers are copied, while from, to, p, buff and the other
        // references are shared with the original.
        return this.MemberwiseClone();
    }
}
/// <summary>
/// A smaller record for beams, holding only the damage, the hit and the fire root.
/// </summary>
public class DmgInfo_Beam
{
    public float dmg { get; set; }
    public RaycastHit hit { get; set; }
    public Transform fireRoot { get; set; }
}
