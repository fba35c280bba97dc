/*
 * Collects the opposing actors inside a sphere and picks from them. GetActors runs one
 * Physics.OverlapSphere and filters out the non-actor, same-tag, self, inactive and dead hits. The
 * three public methods each call it afresh, and return the nearest actor, a random one, or all of
 * them as transforms sorted by distance. Nothing is cached, so every call reflects the colliders
 * at that moment.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the other side's actors around a point: colliders on the mask within the radius whose
/// Actor has a tag other than fromTag, never self and never a dead character.
/// </summary>
public static class Detector
{
    public static Actor GetClosestActor(string fromTag, Vector3 pos, Transform self, float radius, int layerMask)
    {
        List<Actor> actors = GetActors(fromTag, pos, self, radius, layerMask);
        Actor closest = null;
        // Starting at float.MaxValue lets the first actor always win. With an empty list no
        // comparison succeeds and null is returned. Squared distances order the same as real ones
        // without a square root.
        float minSqrDist = float.MaxValue;
        for (int i = 0; i < actors.Count; i++)
        {
            float sqrDist = (actors[i].transform.position - pos).sqrMagnitude;
            // Strict less-than keeps the earlier actor on a tie. For example, two actors both at
            // squared distance 4 leave the first one in the list.
            if (sqrDist < minSqrDist)
            {
                minSqrDist = sqrDist;
                closest = actors[i];
            }
        }
        return closest;
    }

    public static Actor GetRandomActor(string fromTag, Vector3 pos, Transform self, float radius, int layerMask)
    {
        List<Actor> actors = GetActors(fromTag, pos, self, radius, layerMask);
        if (actors.Count == 0)
        {
            return null;
        }
        // The integer overload of UnityEngine.Random.Range excludes its upper bound, so the index
        // runs from 0 to Count-1. It draws from the generator that Program.Boot seeds.
        return actors[Random.Range(0, actors.Count)];
    }

    /// <summary>
    /// Closest first; an empty list when nothing is in range.
    /// </summary>
    public static List<Transform> GetClosestTargets(string fromTag, Vector3 pos, Transform self, float radius, int layerMask)
    {
        List<Actor> actors = GetActors(fromTag, pos, self, radius, layerMask);
        // Sorted by squared distance from pos. List.Sort is not stable, so actors at equal
        // distances can come out in either order.
        actors.Sort((a, b) => (a.transform.position - pos).sqrMagnitude.CompareTo((b.transform.position - pos).sqrMagnitude));
        List<Transform> trs = new List<Transform>();
        for (int i = 0; i < actors.Count; i++)
        {
            trs.Add(actors[i].transform);
        }
        return trs;
    }

    static List<Actor> GetActors(string fromTag, Vector3 pos, Transform self, float radius, int layerMask)
    {
        Collider[] cols = Physics.OverlapSphere(pos, radius, layerMask);
        List<Actor> actors = new List<Actor>();
        for (int i = 0; i < cols.Length; i++)
        {
            Actor actor = cols[i].GetComponent<Actor>();
            // The null check comes first because colliders without an Actor give null. Self is
            // matched by transform, and objects inactive in the hierarchy are skipped.
            if (actor == null || actor.transform == self || actor.CompareTag(fromTag) || !actor.gameObject.activeInHierarchy)
            {
                continue;
            }
            // The as cast gives null for actors that are not Characters, so only Characters are
            // tested for the Dead state.
            Character character = actor as Character;
            if (character != null && character.state == Character.State.Dead)
            {
                continue;
            }
            // An actor with several colliders is hit once per collider. Contains keeps one entry
            // for it.
            if (!actors.Contains(actor))
            {
                actors.Add(actor);
            }
        }
        return actors;
    }
}
