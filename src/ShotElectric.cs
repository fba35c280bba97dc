/*
 * Draws an electric arc as a LineRenderer trail. A head point chases the target in fixed 0.02 s
 * ticks and records its positions. Once it arrives, the trail drains from the back. On arrival it
 * applies the buff once and, while leftSubShotCnt is above zero, launches up to two cloned shots
 * at the nearest creatures around the struck one, each clone with one fewer branch left. If the
 * target is lost, it looks for the nearest creature within 30 units; failing that, it shrinks the
 * trail and then returns to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class ShotElectric : Shot
{
    [SerializeField]
    private LineRenderer lr;

    Transform targetTr;
    Material mat;
    Vector3 pos;
    List<Vector3> poss = new List<Vector3>();

    public override void Init(DmgInfo _d)
    {
        base.Init(_d);
        targetTr = null;

        if (d.to == null)
            d.to = Detector.GetClosestActor(d.from.tag,tr.position, tr,30, Layer.CreatureOnly);
        if (d.to != null)
            targetTr = d.to.tr;

        mat = lr.material;
        poss.Clear();
        pos = tr.position;

        StartCoroutine("IEnum_update");
    }

    IEnumerator IEnum_update()
    {
        // The same fixed tick drives both the movement and the wait between iterations.
        delT = 0.02f;
        bool isReached = false;
        bool isSubShotGenerated = false;
        while (true)
        {
            if (targetTr == null)
            {
                Actor actor = Detector.GetClosestActor(d.from.tag, tr.position, tr, 30, Layer.CreatureOnly);

                if (actor)
                {
                    targetTr = actor.tr;

                }
                else
                {
                    if (poss.Count > 0)
                    {
                        poss.RemoveAt(0);
                        lr.positionCount = poss.Count;
                        for (int i = 0; i < poss.Count; i++) lr.SetPosition(i, poss[i]);
                    }
                    else
                    {
                        PoolManager.ins.ReturnObjToPool(d.p, this);
                    }
                }
            }
            else
            {
                // Scrolls the texture to animate the arc.
                mat.mainTextureOffset += new Vector2(-7f * delT, 0);
                Vector3 targetPos = targetTr.position + Vector3.up * 0.3f;
                Vector3 posD = targetPos - pos;
                Vector3 dir = posD.normalized;
                // The head moves 20 times its distance per second, capped at 20 units per second.
                // At 0.5 units away it moves 0.2 per tick; from far away, 0.4.
                pos += Vector3.ClampMagnitude(posD * 20, 20) * delT;
                // Arrival means the head is within 0.3 units of a point 0.3 above the target's
                // origin.
                isReached = posD.magnitude < 0.3f;
                // At 15 points the oldest is dropped instead of adding one, so the next tick adds
                // again and the trail slides along at about 15 points.
                if (poss.Count < 15)
                {
                    if (!isReached)
                        poss.Add(pos);
                    else
                    {
                        if (poss.Count > 0)
                        {
                            poss.RemoveAt(0);
                        }
                        // The flag keeps the buff and branching to one time per shot, although
                        // arrival stays true on later ticks.
                        if (!isSubShotGenerated) {
                            if (buffS.id != 0) {
                                buffS.l = d.lv;
                                d.buff = Buff.MakeBuff (buffS);
                                d.buff.ApplyTo (targetTr.GetComponent<Actor>());
                            }
                            isSubShotGenerated = true;
                            if (d.leftSubShotCnt > 0)
                            {
                                // Only the first two creatures found within 20 units of the struck
                                // target get a branch.
                                List<Transform> ts = Detector.GetClosestTargets(d.from.tag, targetTr.position, tr, 20, Layer.CreatureOnly);
                                for (int i = 0, cnt= Mathf.Min (ts.Count, 2); i < cnt; i++)
                                {
                                    // Cloned so each branch has its own target and count.
                                    DmgInfo newD = (DmgInfo)d.Clone();
                                    newD.leftSubShotCnt--;
                                    newD.to = ts [i].GetComponent<Actor>();

                                    Shot shot = PoolManager.ins.GetShot(newD.p, targetTr.position, Quaternion.LookRotation(newD.to.tr.position - targetTr.position));
                                    shot.Init(newD);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (poss.Count > 0)
                    {
                        poss.RemoveAt(0);
                    }
                }

                lr.positionCount = poss.Count;
                for (int i = 0; i < poss.Count; i++)
                {
                    lr.SetPosition(i, poss[i]);
                }

                // Finishes only after arrival, once the trail has fully drained.
                if (isReached && poss.Count <= 0)
                {

                    PoolManager.ins.ReturnObjToPool(d.p,this);
                }
            }
            yield return new WaitForSeconds(delT);
        }
    }
}
