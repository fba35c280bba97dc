/*
 * Recycles objects through queues: shots are keyed by prefab and other transforms by name, each
 * under a child root named after the prefab. The Get methods dequeue and reactivate a spare, or
 * instantiate a new one, creating the queue and root on the first request. Callers hand instances
 * back with the ReturnObjToPool overloads, which enqueue and deactivate them. A new instance only
 * enters a queue when it is returned, and name lookups work because instances are renamed to the
 * prefab name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public Dictionary<Shot, Queue<Shot>> shots;
    public Dictionary<string, Queue<Transform>> pools;
    public Dictionary<string, Transform> poolRoots = new Dictionary<string, Transform>();
    public static PoolManager ins;
    Transform tr;
    void Awake()
    {
        ins = this;
        tr = transform;
        shots = new Dictionary<Shot, Queue<Shot>>();
        pools = new Dictionary<string, Queue<Transform>>();
    }
    public Shot GetShot(Shot prefab, Vector3 pos, Quaternion rot)
    {
        // The first request for a prefab creates its root and an empty queue.
        if (shots.ContainsKey(prefab))
        {
            Queue<Shot> queue = shots[prefab];
            if (queue.Count > 0) //no need to new;
            {
                var shotDequeue = queue.Dequeue();
                shotDequeue.tr.position = pos;
                shotDequeue.tr.rotation = rot;
                // Reactivation fires OnEnable on the pooled object, which restarts timers such as
                // PoolObject's.
                shotDequeue.gameObject.SetActive(true);
                return shotDequeue;

            }
            else //It must be created from rsc;
            {
                var newGo = GameObject.Instantiate(prefab.gameObject, pos, rot).GetComponent<Shot>();
                newGo.name = prefab.name;
                // tr.Find locates the root that the first-request branch created under this
                // manager.
                newGo.tr.SetParent(tr.Find(prefab.name));
                return newGo;
            }
        }
        else //No Find, It must be created from rsc;
        {
            Transform newRoot = new GameObject(prefab.name).transform;
            // Dictionary.Add throws if a root with this name exists, for example when two shot
            // prefabs, or a shot and a transform pool, share a name.
            poolRoots.Add(prefab.name, newRoot);
            newRoot.SetParent(tr);
            var newGo = GameObject.Instantiate(prefab.gameObject, pos, rot).GetComponent<Shot>();
            newGo.name = prefab.name;
            newGo.tr.SetParent(newRoot);
            shots.Add(prefab, new Queue<Shot>());
            return newGo;
        }
    }
    public Transform GetObjectFromPool(Transform prefabTr, Vector3 pos, Quaternion rot)
    {
        // Keyed by name, so renamed instances map to the same queue as their prefab.
        if (pools.ContainsKey(prefabTr.name))
        {
            Queue<Transform> queue = pools[prefabTr.name];
            if (queue.Count > 0) //no need to new;
            {
                var trDequeue = queue.Dequeue();
                trDequeue.position = pos;
                trDequeue.rotation = rot;
                trDequeue.gameObject.SetActive(true);
                return trDequeue;
            }
            else //It must be created from rsc;
            {
                var newGo = GameObject.Instantiate(prefabTr.gameObject, pos, rot).transform;
                newGo.name = prefabTr.name;
                newGo.SetParent(tr.Find(prefabTr.name));
                return newGo;
            }
        }
        else //No Find, It must be created from rsc;
        {
            Transform newRoot = new GameObject(prefabTr.name).transform;
            poolRoots.Add(prefabTr.name, newRoot);
            newRoot.SetParent(tr);
            var newGo = GameObject.Instantiate(prefabTr.gameObject, pos, rot).transform;
            newGo.name = prefabTr.name;
            // The root was just parented under tr, so Find returns it.
            newGo.SetParent(tr.Find(prefabTr.name));
            pools.Add(prefabTr.name, new Queue<Transform>());
            return newGo;
        }
    }
    /// <summary>
    /// SetParent keeps the world transform by default, so the local scale is reset to one after
    /// moving under rootRt.
    /// </summary>
    public RectTransform GetObjectFromPool(RectTransform p, RectTransform rootRt)
    {
        var rt = GetObjectFromPool(p, Vector3.zero, Quaternion.identity).GetComponent<RectTransform>();
        rt.SetParent(rootRt);
        rt.localScale = Vector3.one;
        rt.gameObject.SetActive(true);
        return rt;
    }
    /// <summary>
    /// The name must already have a queue; the dictionary indexer throws otherwise.
    /// </summary>
    public void ReturnObjToPool(Transform _tr)
    {
        pools[_tr.name].Enqueue(_tr);
        _tr.gameObject.SetActive(false);
    }
    public void ReturnObjToPool(Transform _tr, string parentName)
    {
        _tr.SetParent(tr.Find(parentName));
        pools[_tr.name].Enqueue(_tr);
        _tr.gameObject.SetActive(false);
    }
    /// <summary>
    /// Uses the prefab's name as the key, for instances whose own name may differ.
    /// </summary>
    public void ReturnObjToPool(Transform _prefab, Transform _ins)
    {
        pools[_prefab.name].Enqueue(_ins);
        _ins.gameObject.SetActive(false);
    }
    public void ReturnObjToPool(Shot prefab, Shot instance)
    {
        instance.gameObject.SetActive(false);
        shots[prefab].Enqueue(instance);
    }
    /// <summary>
    /// Also moves the object back under its root, for objects reparented elsewhere while in use.
    /// </summary>
    public void ReturnObjToPoolAndSetParentToPoolRoot(Transform _tr)
    {
        pools[_tr.name].Enqueue(_tr);
        _tr.SetParent(poolRoots[_tr.name]);
        _tr.gameObject.SetActive(false);
    }
    public void ReturnObjToPoolAndSetParentToPoolRoot(Shot prefab, Shot instance)
    {
        shots[prefab].Enqueue(instance);
        instance.tr.SetParent(poolRoots[prefab.name]);
        instance.gameObject.SetActive(false);
    }
    /// <summary>
    /// Accepts objects the pool never created by making a named root and queue on first sight.
    /// </summary>
    public void CheckAndReturnObjToPool(Transform _tr)
    {
        if (!pools.ContainsKey(_tr.name))
        {
            var newTr = new GameObject(_tr.name).transform;
            newTr.SetParent(tr);
            newTr.name = _tr.name;
            _tr.SetParent(newTr);
            pools.Add(_tr.name, new Queue<Transform>());
        }
        // Only detached objects, or those under a same-named parent, are put under the pool root;
        // objects under any other parent stay there while pooled.
        if (_tr.parent == null || _tr.parent.name == _tr.name)
        {
            _tr.parent = tr.Find(_tr.name);
        }
        pools[_tr.name].Enqueue(_tr);
        _tr.gameObject.SetActive(false);
    }
}
