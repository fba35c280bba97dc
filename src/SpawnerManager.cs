/*
 * Holds a root transform, a spawner prefab and a list of spawners, along with per-prefab records
 * of an instance and its local position, rotation and scale. No logic runs in this class.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class SpawnerManager : MonoBehaviour
{
    [SerializeField]
    Transform prefabRoot;
    [SerializeField]
    Spawner spawnerP;
    [SerializeField]
    List<Spawner> spawners;

    List<Prefab> prefabs;
    [System.Serializable]
    public class Prefab
    {
        public Transform prefab;
        public Transform ins;
        [HideInInspector]
        public Vector3 lPos;
        [HideInInspector]
        public Quaternion lRot;
        [HideInInspector]
        public Vector3 lScale;
    }
}
