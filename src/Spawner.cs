/*
 * Spawns a group of pooled objects or creatures when something enters its trigger, once the scroll
 * has passed distance 5. Each entry's local position and rotation are applied relative to the
 * spawner. Every new instance that has IRespawnable is told which spawner and entry made it.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public Transform tr;
    [ReadOnly]
    public int lv;
    [ReadOnly]
    public Type type;
    public List<Spawned> spawneds;

    private void OnTriggerEnter(Collider col)
    {
        if (ScrollManager.ins.distZ < 5) { return; }
        switch (type)
        {
            case Type.Obj:
                // An Obj spawner fires only about half the time it is triggered.
                if (Random.Range(0f, 1f) >= 0.5f)
                    return;

                for (int i = 0; i < spawneds.Count; i++)
                {
                    var spawnedObj = spawneds[i];
                    spawnedObj.ins = PoolManager.ins.GetObjectFromPool(spawnedObj.prefab, tr.position + tr.rotation * spawnedObj.lPos, tr.rotation * spawnedObj.lrot);
                    var irespawnable = spawnedObj.ins.GetComponent<IRespawnable>();
                    if (irespawnable != null)
                    {
                        irespawnable.Respawn(this, spawnedObj);
                    }
                }
                break;
            case Type.Creautre:
                // Creatures spawn only while the creature count is below the cap. They also need
                // at least 2 units of scroll distance since the last creature spawn.
                if (GM.ins.creatures.Count >= ScrollManager.ins.maxCreatureCnt) return;
                if (ScrollManager.ins.distZ < ScrollManager.ins.lastCreatureSpawnDistZ + 2) return;

                for (int i = 0; i < spawneds.Count; i++)
                {
                    var spawnedObj = spawneds[i];

                    // The prefab is looked up by creature type, so entries whose type has no
                    // prefab are skipped. The last-spawn distance is updated only when something
                    // actually spawns.
                    var prefab = ScrollManager.ins.GetCreaturePrefab(spawnedObj.type);
                    if (prefab)
                    {
                        ScrollManager.ins.lastCreatureSpawnDistZ = ScrollManager.ins.distZ;
                        spawnedObj.ins = PoolManager.ins.GetObjectFromPool(prefab.tr, tr.position + tr.rotation * spawnedObj.lPos, tr.rotation * spawnedObj.lrot);
                        var irespawnable = spawnedObj.ins.GetComponent<IRespawnable>();
                        if (irespawnable != null)
                        {
                            irespawnable.Respawn(this, spawnedObj);
                        }
                    }
                }

                break;
        }
    }

    public enum Type
    {
        Obj,
        Creautre,
    }

    [System.Serializable, SerializeField]
    public class Spawned
    {
        [ReadOnly]
        public Creature.Type type;

        [ReadOnly]
        public Transform prefab;

        /// <summary>
        /// 스폰 대상 오브젝트
        /// *** 주의 *** 
        /// ghost를 Instatiate 하는 것이 아닌 그 오브젝트를 한번 스폰할 때 마다 한번씩 불러줌.
        /// </summary>
        public Transform ins;
        [HideInInspector]
        public Vector3 lPos;
        [HideInInspector]
        public Quaternion lrot;
        [HideInInspector]
        public Vector3 lScale;
    }
}
