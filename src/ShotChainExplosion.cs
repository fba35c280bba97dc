/*
 * Fires waves of pooled explosions in a fan that widens in front of the caster. Wave n, counting
 * from 0, places n + 1 explosions 3n units ahead, spread evenly across ang degrees. Waves are 0.2
 * s apart, and their number comes from the damage info's shot count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ShotChainExplosion : Shot{
    [SerializeField]
    int ang;
    [SerializeField]
    AudioClip ac_explode;
    [SerializeField]
    Transform explosionP;
    public override void Init(DmgInfo _d){
        StartCoroutine ("IEnum_fire", _d);
    }

    public IEnumerator IEnum_fire(DmgInfo _d){
        // The shot count is truncated to an int. The loop still fires one wave when this is 0 or
        // less, because the break check comes after the first wave.
        int waveCnt = (int)_d.shotCnt;
        int waveCnt_ = 0;
        int shotCnt_ = 1;
        // Start point is 3.5 units ahead of the caster and slightly raised. It is captured once,
        // so later waves ignore where the caster moves.
        Vector3 startPos = _d.from.tr.position + Vector3.up * 0.02f + _d.from.tr.forward * 3.5f;
        Quaternion startRot = _d.from.tr.rotation;

        while (true) {
            for (int i = 0; i < shotCnt_; i++) {
                float maxAng = -ang * 0.5f;
                float curAng = 0;
                if (shotCnt_ > 1) {
                    // With ang 60 and three shots, the angles are -30, 0 and 30; a single shot
                    // goes straight ahead.
                    curAng = maxAng + ang / (shotCnt_ - 1f) * i;
                }
                Vector3 genPos = startPos + startRot * Quaternion.Euler (0, curAng, 0) * new Vector3 (0, 0, 3 * waveCnt_);
                Quaternion genRot = Quaternion.identity;
                Transform tmp = PoolManager.ins.GetObjectFromPool (explosionP, genPos, genRot);
                tmp.SendMessage ("Init", _d);
                AudioManager.ins.Play (ac_explode);
            }

            waveCnt_++;
            shotCnt_++;
            if (waveCnt_ >= waveCnt)
                break;

            yield return new WaitForSeconds (0.2f);
        }
    }
}
