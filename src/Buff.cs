/*
 * Buffs are pooled per id: MakeBuff reuses or creates one, and Init loads its particle prefab.
 * ApplyTo then attaches the buff to an actor, where it either replaces a same-id buff or discards
 * itself. While attached, a coroutine shows particles on the actor and runs the actor's effect
 * coroutine. It then lets the particles fade, and Remove detaches the buff and returns it to its
 * queue.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Buff : MonoBehaviour {

	[Serializable] public class S {

		public Id id;
		/// <summary>
		/// ApplyTo compares l between buffs of the same id, and only an equal value replaces the
		/// existing buff.
		/// </summary>
		public float l = 1;
	}
	public enum Id {

		None 			= 0,
		Fire 			= 1,
		Ice 			= 2,
		IceStop 		= 3,
		Poison 			= 4,
		Electric 		= 5,
		Heal 			= 6,
	}

	[HideInInspector] public S s;
	private Transform ptcP, ptcIns;
	private Actor actor;
	public static Dictionary<Buff.Id, List<object>> info = new Dictionary<Id, List<object>>() {

		{
			Id.Fire,
			new List<object>(){
				"buff_fire"
			}
		},
		{
			Id.Ice,
			new List<object>(){
				"buff_ice"
			}
		},
		{
			Id.Poison,
			new List<object>(){
				"buff_poison"
			}
		},
		{
			Id.Electric,
			new List<object>(){
				"buff_electric"
			}
		},
		{
			Id.Heal,
			new List<object>(){
				"buff_heal"
			}
		},
	};
	/// <summary>
	/// Only ids listed here can be made or pooled; for any other id the dictionary indexer throws.
	/// </summary>
	public static Dictionary<Buff.Id, Queue<Buff>> pool = new Dictionary<Id, Queue<Buff>>() {

		{
			Id.Fire,
			new Queue<Buff>()
		},
		{
			Id.Ice,
			new Queue<Buff>()
		},
		{
			Id.Poison,
			new Queue<Buff>()
		},
		{
			Id.Electric,
			new Queue<Buff>()
		},
		{
			Id.Heal,
			new Queue<Buff>()
		},
	};

	public void Init (S _s) {

		s = _s;
		ptcP = Resources.Load<Transform>("buff/" + s.id);
	}
	public void ApplyTo (Actor _actor) {

		actor = _actor;
		if (actor) {

			var sameBuff = actor.GetSameBuff(s.id);
			if (sameBuff) {

				if (sameBuff.s.l == s.l) {

					// The old buff with the same l goes back to the pool, and this one takes its
					// place with a fresh coroutine.
					sameBuff.Remove();
					actor.AddBuff(this);
				}
				else {

					// A different l keeps the existing buff and sends this new one back to the
					// pool unused.
					Remove();
					return;
				}
			}
			else {

				actor.AddBuff(this);
			}

			gameObject.SetActive(true);
			StartCoroutine("IEnum_update");
		}
		else {
			
			// With no actor, the buff is queued for reuse right away.
			pool[s.id].Enqueue(this);
			gameObject.SetActive(false);
		}
	}
	public void Remove () {

		StopAllCoroutines();
		if (ptcIns) PoolManager.ins.ReturnObjToPool(ptcIns);
		ptcIns = null;

		actor.RemoveBuff(this);
		pool[s.id].Enqueue(this);
		gameObject.SetActive(false);
	}
	private IEnumerator IEnum_update () {

		if (ptcP) ptcIns = PoolManager.ins.GetObjectFromPool(ptcP, Vector3.zero, Quaternion.identity);
		if (ptcIns) {

			ptcIns.SetParent(actor.tr);
			ptcIns.localPosition = actor.centerOffset;
		}

		yield return StartCoroutine(actor.IEnum_applyBuff(this));

		if (ptcIns) {

			ptcIns.GetComponent<ParticleSystem>().Stop();
			yield return new WaitForSeconds(2); // for remaining particles
		}
		Remove();
		yield return null;
	}

	public static Buff MakeBuff (Buff.S s) {

		var queue = pool[s.id];
		// Buffs destroyed with an earlier scene are left out.
		while (queue.Count > 0 && !queue.Peek()) queue.Dequeue();
		if (queue.Count > 0) {
			
			var buff = queue.Dequeue();
			buff.gameObject.SetActive(true);
			buff.name = "buff_" + s.id;
			buff.Init(s);
			return buff;
		}
		else {
			
			var go = new GameObject((string)info[s.id][0]);
			var buff = go.AddComponent<Buff>();
			buff.name = "buff_" + s.id;
			buff.Init(s);
			return buff;
		}
	}
}
