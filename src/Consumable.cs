/*
 * Describes shop consumables and applies them when a game starts. A static list of entries is
 * built once, each with quantity 1 and Korean and English names and descriptions. Name and
 * description calls pass both languages to JLang.Get, and icons load lazily. UseOnGameStart spends
 * one unit and sets or raises the matching stat of a Character.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class Consumable
{
	public enum Id
	{
		GoldBoost,
		HpMaxAdd,
		SAtkCntBoost,
		Resurraction,
		StartPosBoost,
		StartAbilityBoost,
	}
	/// <summary>
	/// Holds one entry per Id except StartAbilityBoost, in enum order.
	/// </summary>
	public static List<Consumable> infos;
	public Id id;
	public int q;
	Sprite icon;
	bool isInited;
	string nameKo;
	string nameEn;
	string descKo;
	string descEn;
	static Consumable()
	{
		List<Consumable> cons = new List<Consumable>() ;
		cons.Add(new Consumable(Id.GoldBoost, 1, "황금 네잎클로버", "Gold Clover", "다음 게임에서 코인획득량이 크게 증가합니다.", "Coin acqusition up in next game"));
		cons.Add(new Consumable(Id.HpMaxAdd, 1, "생명의 돌", "Stone of Life", "다음 게임에서 소울획득시 HP최대치가 증가합니다.", "Hp Max up on getting soul in next game"));
		cons.Add(new Consumable(Id.SAtkCntBoost, 1, "푸른 광대버섯", "Blue Clown Mushroom", "다음 게임에서 레이지버스트 최대 횟수가 증가합니다.", "Rage burst max count up in next game"));
		cons.Add(new Consumable(Id.Resurraction, 1, "부활의 서", "Resurraction Scroll", "다음 게임에서 죽을 때 1회 부활합니다.", "Revive one time in next game"));
		cons.Add(new Consumable(Id.StartPosBoost, 1, "썩은 해골 주스", "Rotten Skull Juice", "다음 게임에서 시작시 더 먼거리로 돌진합니다.", "Dash far more distance in next game"));
		infos = cons;
	}

	public Consumable (Id _id, int _q, string _koNmae, string _enName, string _koDesc, string _enDesc)
	{
		this.id = _id;
		this.q = _q;
		this.nameKo = _koNmae;
		this.descKo = _koDesc;
		this.nameEn = _enName;
		this.descEn = _enDesc;
	}

	public void Init()
	{
		isInited = true;
		// The path comes from the enum name, for example GoldBoost loads
		// Resources/consumable/GoldBoost.
		icon = Resources.Load<Sprite>("consumable/"+id);
	}

	public string GetName()
	{
		return JLang.Get(nameKo, nameEn);
	}

	public string GetDescription()
	{
		return JLang.Get(descKo, descEn);
	}

	public Sprite GetIcon()
	{
		// The first call loads the sprite; later calls reuse it, even when the load returned null,
		// since isInited is already true.
		if(isInited == false)
		{
			Init();
		}
		return icon;
	}

	public void UseOnGameStart(Character character)
	{
		// Zero or negative stock does nothing, so a unit is spent only when q is at least 1.
		if(q <= 0)
			return;
		switch(id)
		{
			case Id.GoldBoost:
				q --;
				// This sets c to m rather than adding, so a second use leaves the stat the same.
				character.statsD[Character.Stat.Type.ItemCoinMulti].c 
					= character.statsD[Character.Stat.Type.ItemCoinMulti].m;
			break;
			case Id.HpMaxAdd:
				q --;
				character.statsD[Character.Stat.Type.ItemHpMaxAdd].c 
					= character.statsD[Character.Stat.Type.ItemHpMaxAdd].m;
			break;
			case Id.SAtkCntBoost:
				q --;
				// Floored: an m of 2.7 gives a c of 2.
				character.statsD[Character.Stat.Type.ItemSAtkCntAdd].c 
					= Mathf.Floor(character.statsD[Character.Stat.Type.ItemSAtkCntAdd].m);
				Debug.Log("여기여기여기여기여기여기여기여기여기여기여기여기여기여기여기여기여기여기");
			break;
			// Takes no action here and keeps q.
			case Id.Resurraction:
			break;
			case Id.StartPosBoost:
				q --;
				// This adds rather than sets: a c of 10 and an ItemStartPos m of 3.5 give 13.
				character.statsD[Character.Stat.Type.StartPos].c 
					+= Mathf.Floor(character.statsD[Character.Stat.Type.ItemStartPos].m);
			break;
		}
	}
}
