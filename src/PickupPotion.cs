/*
 * Heals the touching character, plays an effect attached to them and returns itself to the pool;
 * magnets ignore it.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class PickupPotion : Pickup
{
	[SerializeField] private FX fx;
	
	public override void OnTriggerWithLocalCharacter (Character _character)
	{
		if (!isOn) return;
		
		character = _character;
		
		// Base heal of 10 times the multiplier's m value; m of 1.5 heals 15.
		float healAmount = 10f * character.statsD[Character.Stat.Type.HpPotionMulti].m;
		print (character.name + " hp 회복..." + healAmount);
		character.statsD[Character.Stat.Type.Hp].c += healAmount;
		// Caps current hp at max: c 95, m 100, heal 10 ends at 100.
		character.statsD[Character.Stat.Type.Hp].c = Mathf.Min (character.statsD[ Character.Stat.Type.Hp ].c, character.statsD[ Character.Stat.Type.Hp ].m);
		
		FX _fx = PoolManager.ins.GetObjectFromPool ( fx.tr, character.tr.position, Quaternion.identity ).GetComponent<FX>();
		// Parenting makes the effect follow the character; scale is reset afterwards.
		_fx.tr.SetParent (character.tr);
		_fx.tr.localScale = Vector3.one;
		_fx.Play (1f);
		
		isOn = false;
		PoolManager.ins.ReturnObjToPool (tr);
	}
	
	public override void OnTriggerWithPickupMagnet (SkillMagnet skillMagnet) {}
}
