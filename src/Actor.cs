/*
 * Base component for anything that can carry buffs. It keeps the list of applied buffs and finds
 * one by id. Subclasses can override the virtual buff hooks and visibility callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UiParticles;
using UnityEngine.UI;

public class Actor : MonoBehaviour, IRenderCheck {

	[FoldoutGroup("Actor")] public Transform tr;
	[FoldoutGroup("Actor")] public Sprite icon;
	[FoldoutGroup("Actor")] public JLang.Data fullName;
	[FoldoutGroup("Actor")] public Vector3 uiMarkOffset;
	[FoldoutGroup("Actor")] public Vector3 centerOffset;
	protected List<Buff> appliedBuffs = new List<Buff>();

	#region buff

	public virtual Buff GetSameBuff (Buff.Id id) {

		return appliedBuffs.Find(x=> x.s.id == id);
	}
	public virtual void AddBuff (Buff buff) {

		appliedBuffs.Add(buff);
	}
	/// <summary>
	/// The default effect ends after one frame, so on a plain Actor a buff goes straight on to its
	/// particle fade-out.
	/// </summary>
	public virtual IEnumerator IEnum_applyBuff (Buff buff) {
		
		yield return null;
	}
	public virtual void RemoveBuff (Buff buff) {

		appliedBuffs.Remove(buff);
	}
	#endregion

	#region culling
	public virtual void OnBecameVisible() {}
	public virtual void OnBecameInvisible() {}
	#endregion
}
