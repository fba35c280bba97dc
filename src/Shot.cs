/*
 * Base for projectiles: holds the inspector settings that shots share, the current DmgInfo, and
 * per-shot counters that subclasses reset in Init. DoHitEffect takes p_hit from the pool at the
 * hit point plus the offset and sends it Init with the DmgInfo.
 */
using UnityEngine;

using Sirenix.OdinInspector;

public class Shot : MonoBehaviour
{
    [FoldoutGroup("Shot")]
    public LayerMask lmask_attackable;
    [FoldoutGroup("Shot")]
    public float knockBack;
    [FoldoutGroup("Shot")]
    public int reflectCnt;
    [FoldoutGroup("Shot")]
    public int penatrateCnt;
    [FoldoutGroup("Shot")]
    public Transform p_hit;
    [FoldoutGroup("Shot")]
    public Vector3 hitOffset;
    [FoldoutGroup("Shot")]
    public bool isHitFaceNormal;
    [FoldoutGroup("Shot")]
    public Buff.S buffS;
    [FoldoutGroup("Shot")]
    public float life = 3f;
    /// <summary>
    /// Bullet overwrites this with fixedDeltaTime on every step.
    /// </summary>
    [FoldoutGroup("Shot")]
    public float delT = 0.03f;
    /// <summary>
    /// Multiplied into the damage on each reflection; 0.1 leaves 10 percent.
    /// </summary>
    [FoldoutGroup("Shot")]
    public float dmgReduceRateOnReflect = 0.1f;
    [FoldoutGroup("Shot")]
    public float dmgReduceRateOnPenatrate = 0.2f;
    [HideInInspector] public Transform tr;
    protected DmgInfo d;
    protected int reflectCnt_;
    protected int penatrateCnt_;
    protected virtual void Awake()
    {
        tr = transform;
    }
    /// <summary>
    /// The base version only stores the data; Bullet's override also resets the counters and the
    /// target.
    /// </summary>
    public virtual void Init(DmgInfo _d)
    {
        d = _d;
    }
    public virtual void ApplyLv(float lv) { }
    public virtual void DoHitEffect(RaycastHit hit)
    {
        if (!p_hit) return;
        // When set, the rotation turns the prefab's forward onto the surface normal; otherwise the
        // prefab keeps its own rotation.
        if (isHitFaceNormal)
        {
            Transform go = PoolManager.ins.GetObjectFromPool(p_hit, hit.point + hitOffset,
                      Quaternion.FromToRotation(p_hit.forward, hit.normal));
            go.SendMessage("Init", d, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Transform go = PoolManager.ins.GetObjectFromPool(p_hit, hit.point + hitOffset, p_hit.rotation);
            go.SendMessage("Init", d, SendMessageOptions.DontRequireReceiver);
        }
    }
}
