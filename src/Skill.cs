/*
 * Provides the base component for skills attached to a Character, plus a static table of skill ids
 * with their names and descriptions in two languages. Each skill id keys the infos table and also
 * names the prefab under Resources/Skills and the icon under Resources/Skills/Icons. The nested S
 * class is the serializable per-character record of a skill: its id, use flag and level. It loads
 * its prefab and texts only when first asked for them, and is linked to a live component through
 * ins. Skill.Init must run before a subclass reads its stats: it binds the character and record,
 * settles the level and rebuilds statsD from the stats list for that level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using System;

/// <summary>
/// Subclasses override Init to place themselves and start their behaviour. Each skill constant's
/// value equals its own name, and it serves both as a key into infos and as a resource file name,
/// so changing a value means renaming the matching prefab and icon assets too.
/// </summary>
public class Skill : SerializedMonoBehaviour
{
	#region variable
	#region skill constant
	//Atk
	public const string Punch = "Punch";
	public const string RageBurst = "RageBurst";
	public const string RageBurstRecharge = "RageBurstRecharge";
    public const string RageBurstForAWhile = "RageBurstForAWhile";
	public const string PunchFire = "PunchFire";
	//Item
	public const string GenExp = "GenExp";
	public const string ExpBoost = "ExpBoost";
	public const string CoinBoost = "CoinBoost";
	public const string CoinChance= "CoinChance";
	public const string MagnetCoin = "MagnetCoin";
	public const string MagnetSoul = "MagnetSoul";
    public const string HpRecharge = "HpRecharge";
    //Means
    public const string DefenseUp = "DefenseUp";
	public const string Invincible = "Invincible";
	public const string OnHitBuff = "OnHitBuff";
	public const string RevolvingShield = "RevolvingShield";
	public const string Resurrection = "Resurrection";
	public const string Invisible = "Invisible";
	//Range Attack
	public const string RangeFire = "RangeFire";
	public const string RangeIce = "RangeIce";
	public const string RangeLight = "RangeLight";
	public const string RangeElectric = "RangeElectric";
	public const string RangePoison = "RangePoison";
	public const string RangeMulti = "RangeMulti";
	public const string RangeMultiOnHit = "RangeMultiOnHit";
	public const string RangeGuide = "RangeGuide";
	public const string RangeReflect = "RangeReflect";
	public const string RangePanertrate = "RangePanertrate";
	public const string RangeExplosion = "RangeExplosion";
	public const string RangeShuriken = "RangeShuriken";
	public const string RangeBoomerang = "RangeBoomerang";
	public const string RangeFlyingSword = "RangeFlyingSword";
	public const string RangeBomb = "RangeBomb";
	public const string RangeRandomSpike = "RangeRandomSpike";
	public const string RevolvingFire = "RevolvingFire";
	public const string FollowingLaser = "FollowingLaser";
	public const string AuraDmg = "AuraDmg";
	public const string Dash = "Dash";
	public const string HpDrain = "HpDrain";
	public const string Reflect= "Reflect";
    #endregion
    /// <summary>
    /// Serialized record for this component. Init replaces it whenever it is given a non-null
    /// record, so the inspector value is only a fallback.
    /// </summary>
    public S s;
	[HideInInspector]
    public JLang.Data fullName;
	[HideInInspector]    
	public Character character;
    [HideInInspector]
    public bool isOn;
    [FoldoutGroup("Ref")]
    [SerializeField]
    protected Transform tr;
    [FoldoutGroup("Ref")]
    public RuntimeAnimatorController anicon;
	/// <summary>
	/// Authored stat definitions. Init converts them into statsD for the current level.
	/// </summary>
	public List<Stat> stats;
	/// <summary>
	/// Keyed by stat type and rebuilt on every Init call. Indexing it with a type it lacks, as in
	/// statsD[Stat.Type.CoolTime], throws KeyNotFoundException.
	/// </summary>
	[HideInInspector]public Dictionary<Stat.Type, Stat> statsD = new Dictionary<Stat.Type, Stat>();
	#endregion
	/// <summary>
	/// Plain serializable skill record kept per character. It holds id, use and level l, plus a
	/// cached name, description, icon, prefab and live instance that are not serialized with it.
	/// </summary>
	[Serializable]
    public class S : ICloneable
    {
        //Ref
        [HorizontalGroup("H"), ValueDropdown("GetIds"), HideLabel] 
        public string id;
        /// <summary>
        /// NonSerialized, so a freshly constructed or deserialized record starts uninitialized and
        /// reloads its texts and icon on first access through any getter.
        /// </summary>
        [NonSerialized]
        protected bool isInited = false;
        [NonSerialized]
        protected string fullName;
        [NonSerialized]
        protected string desc;
        [NonSerialized]
        protected Sprite icon;
        Skill p_;        
        [NonSerialized]  public Skill ins;
        /// <summary>
        /// On first read, loads the prefab from Resources/Skills/&lt;id&gt; and caches it.
        /// Resources.Load returns null when nothing is found, so after a failed load every later
        /// read tries again. The setter stores a prefab directly and bypasses the id. JsonIgnore
        /// keeps the property out of Json.NET output.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]public Skill p 
        {
            get
            {
                if (p_ == null)
                {
                    p_ = Resources.Load<Skill>("Skills/" + id);
                }
                return p_;
            }
            set
            {
                p_ = value;
            }
        }
       

        //Ctrl
        [HorizontalGroup("H"), HideLabel] 
        public bool use = true;        
        [HorizontalGroup("H"), LabelWidth(20)] 
        public float l = 1;
        /// <summary>
        /// Reads the four infos entries for id: positions 0 and 1 go to JLang.Get for the name, and
        /// positions 2 and 3 for the description. An id that is not in infos throws
        /// KeyNotFoundException on the first call to any getter.
        /// </summary>
        protected void Init()
        {
            isInited = true;
            fullName = JLang.Get((string)infos[id][0], (string)infos[id][1]);
            desc = JLang.Get((string)infos[id][2], (string)infos[id][3]);
            icon = Resources.Load<Sprite>("Skills/Icons/" + id);
        }
        public string GetFullName()
        {
            if (!isInited) Init();
            return fullName;
        }
		public string GetDescription()
        {
			if (!isInited) Init();
            return desc;
        }
		public Sprite GetIcon()
		{
			if (!isInited) Init();
            return icon;
        }
		/// <summary>
		/// ins is set by Skill.Init, not by this record's Init. Calling Init here only makes sure
		/// the texts are loaded too, and the method returns null until some component has been
		/// initialized with this record.
		/// </summary>
		public Skill GetIns()
        {
			if (!isInited) Init();
            return ins;
        }
		/// <summary>
		/// Collects every key of infos. It feeds the ValueDropdown on id, so the inspector offers
		/// only ids that the table knows.
		/// </summary>
		public static List<string> GetIds()
        {
            List<string> l = new List<string>();
            foreach (KeyValuePair<string, List<object>> v in infos)
            {
                l.Add(v.Key);
            }
            return l;
        }
		/// <summary>
		/// MemberwiseClone makes a shallow copy. The clone shares the cached prefab, instance,
		/// sprite and strings, and it keeps isInited, so it does not reload its texts.
		/// </summary>
		public object Clone() { return this.MemberwiseClone(); }
    }
    /// <summary>
    /// One stat that scales with level. i, lvFactor, min and max are authored in the inspector,
    /// while c and m are read-only there and written at runtime. SkillAura treats m as the value
    /// its cooldown resets to and c as the live countdown.
    /// </summary>
    [Serializable]
    public class Stat
    {
        public enum Type
        {
            Dmg,
            CriChance,
            CriRate,
            CoolTime,
            
            Duration,
            Chance,
            ShotSpeed,
            ShotCnt,
            
            Add,
            Multi,
			Size,
            Force,
            Hp
        }
        [HorizontalGroup("H"), HideLabel] public Type t;
        [HorizontalGroup("H"), HideLabel] public float i;//initial value
        [HorizontalGroup("H"), HideLabel] public float lvFactor;
        [HorizontalGroup("H"), HideLabel] public float min;
        [HorizontalGroup("H"), HideLabel] public float max;
		[HorizontalGroup("H"), HideLabel, ReadOnly] public float c;//current value
		[HorizontalGroup("H"), HideLabel, ReadOnly] public float m;//max value
	}
	#region static variable
    /// <summary>
    /// Maps each skill id to four strings in a fixed order: Korean name, English name, Korean
    /// description, English description. S.Init and GetName index positions 0 to 3 directly, so
    /// every entry must keep this layout.
    /// </summary>
    public static Dictionary<string, List<object>> infos = new Dictionary<string, List<object>>()
    {
        {
			Punch, new List<object>()
			{
				"펀치",
				"Punch",
				"전방으로 강력한 펀치를 날립니다.\n레벨업시 DPS가 강해집니다.",
				"Hard punch\nDPS up by level"
			}
		},
         {
            PunchFire, new List<object>()
            {
                "불주먹",
                "Fire Strike",
                "일정 확률로 불기둥을 생성하는 펀치를 날립니다.\n레벨업시 확률과 DPS가 강화됩니다. 특정 레벨마다 불기둥의 갯수가 증가합니다.",
                "Fire strike on punch.\nProbabilty and DPS up by level.\nFire strike increase some lv"
            }
        },
        {
            RageBurst, new List<object>()
            {
                "레이지버스트",
                "Rage Burst",
                "무적판정 전방돌진.\n레벨업시 돌진거리 증가",
				"Untouchable rush\nRush distance up by level"
			}
		},
        {
            RageBurstRecharge, new List<object>()
            {
                "레이지버스트 리차지",
                "Rage Burst Recharge",
				"레이지버스트를 즉시 최대로 재장전합니다.",
                "Instant recharge Rage Burst to max count"
            }
        },
        {
            RageBurstForAWhile, new List<object>()
            {
                "슈퍼 레이지버스트",
                "Super Rage Burst",
                "즉시 슈퍼레이지버스트를 발동합니다.",
                "Activate Super Rage Burst"
            }
        },
        {
            GenExp, new List<object>()
            {
                "소울 제너레이터",
                "Soul Generator",
                "3초간 소울을 흩뿌리는 마법석을 소환합니다.",
                "Summon a magic stone ganerating souls for 3 seconds"
            }
        },
        {
            ExpBoost, new List<object>()
            {
                "눈썰미",
                "Fast Learner",
                "소울 획득량이 증가합니다. \n레벨업시 더많은 소울을 획득합니다.",
                "Soul acqusition amount up by level"
            }
        },
        {
            CoinBoost, new List<object>()
            {
                "금이 좋아",
                "I love gold",
                "코인 획득량이 증가합니다. \n레벨업시 더많은 코인을 획득합니다.",
                "Coin acqusition amount up by level"
            }
        },
        {
            CoinChance, new List<object>()
            {
                "금화 추적기",
                "Show me the money",
                "코인 스폰량이 증가합니다.\n레벨업시 더 많은 코인이 생성됩니다.",
                "Coin spawns more. amount increses by level"
            }
        },
        {
            HpRecharge, new List<object>()
            {
                "체력충전",
                "HP Recharger",
                "HP의 50%를 즉시 회복합니다.",
                "Restore HP for 50%"
            }
        },
        {
            MagnetSoul, new List<object>()
            {
                "소울 마그넷",
                "Soul Magnet",
                "소울을 끌어당깁니다.\n레벨업시 범위와 강도가 증가합니다.",
                "Attract souls\nRange and Intensity up by level"
            }
        },
        {
            MagnetCoin, new List<object>()
            {
                "코인 마그넷",
                "Coin Magnet",
                "코인을 끌어당깁니다.\n레벨업시 범위와 강도가 증가합니다.",
                "Attract coins\nRange and Intensity up by level"
            }
        },
        {
            DefenseUp, new List<object>()
            {
                "강철피부",
                "Iron skin",
                "레벨업시 추가적인 방어력을 획득합니다.",
                "Add Additinal defense on every level up"
            }
        },
        {
            Invincible, new List<object>()
            {
                "마법방어막",
                "Magic Barrier",
                "잠시동안 무적의 방어막이 생성됩니다.\n레벨업시 방어막의 생성간격이 감소, 지속시간인 증가합니다.",
                "Generate magic barrier for a while.\nDuration up and Interval down by level"
            }
        },
        {
            OnHitBuff, new List<object>()
            {
                "내몸에 손대지 마라",
                "Don't touch me!",
                "공격받으면 방어력이 높아지고 빨라집니다.\n레벨업시 스킬이 더욱 강화됩니다.",
                "Defense and Speed up on attacked. The skill reinforces by level"
            }
        },
        {
            RevolvingShield, new List<object>()
            {
                "회전 방패",
                "Revolving shield",
                "회전하는 방패가 생성됩니다.\n레벨업시 방패의 내구도가 증가하고 방패파괴시 리젠시간이 줄어듭니다.\n3, 6, 9, 12, 15 레벨시 방패의 갯수가 증가합니다.",
                "Summon rotating shields\nDuravility up and Regen time down by level\nMore shields at 3, 6, 12, 15 level"
            }
        },
        {
            Resurrection, new List<object>()
            {
                "부활",
                "Resurrection",
                "일정 체력을 회복하고 부활합니다.\n체력회복량은 캐릭터 업그레이드의 영향을 받습니다.",
                "Revive with some HP.\nHP amounts is affectected by character upgrade."
            }
        },
        {
            Invisible, new List<object>()
            {
                "투명인간",
                "Invisible",
                "일정시간동안 투명인간이 됩니다.\n레벨업시 지속시간이 증가하고 인터벌이 감소합니다.",
                "Invisible for a while.\nDuration up, Interval down by level"
            }
        },
        {
            RangeFire, new List<object>()
            {
                "파이어볼",
                "Fire ball",
                "전방으로 화염데미지를 주는 파이어볼을 발사합니다.\n레벨업시 DPS가 증가합니다.",
                "Shoot a fire ball foward, burning eneies\nDPS up by level"
            }
        },
        {
            RangeIce, new List<object>()
            {
                "얼음의 창",
                "Ice spear",
                "전방으로 적을 얼리는 아이스 스피어를 발사합니다.\n레벨업시 DPS가 증가합니다.",
                "Shoot a ice spear foward, freezing eneies\nDPS up by level"
            }
        },
        {
            RangeLight, new List<object>()
            {
                "빛의 화살",
                "Arrow of Light",
                "적의 방향으로 빛의 화살을 발사합니다.\n레벨업시 DPS가 증가합니다.",
                "Shoot a Light Arrow toward a enemy\nDPS up by level"
            }
        },
        {
            RangeElectric, new List<object>()
            {
                "전기감전",
                "Electric volt",
                "적의 방향으로 전기를 발사합니다.\n레벨업시 DPS와 범위가 증가합니다.",
                "Shoot a Electric Volt toward a enemy\nDPS and range up by level"
            }
        },
        {
            RangePoison, new List<object>()
            {
                "독구슬",
                "Poison clod",
                "전방으로 적을 중독시키는 독구슬을 발사합니다.\n레벨업시 DPS가 증가합니다.",
                "Shoot a posison clod foward, poisoning eneies\nDPS up by level"
            }
        },
        {
            RangeMulti, new List<object>()
            {
                "비전구슬",
                "Vision spikes",
                "다수의 비전구슬을 여러방향으로 발사합니다.\n레벨업시 DPS가 증가합니다.\n3레벨마다 투사체의 갯수가 증가합니다.",
                "Shoot multiple vision spikes.\nDPS up by level\nAdditional projectiles every 3 level up."
            }
        },
        {
            RangeMultiOnHit, new List<object>()
            {
                "갈래화살",
                "Spliting Arrow",
                "적에 피격시 쪼개지는 갈래화살을 발사합니다.\n레벨업시 DPS가 증가합니다.",
                "Shoot arrows spliting on hit.\nDPS up by level"
            }
        },
        {
            RangeGuide, new List<object>()
            {
                "유도 마법미사일",
                "Guided Magic Missile",
                "적을 따라가는 마법미사일을 발사합니다.\n레벨업시 DPS가 증가합니다.",
                "Shoot magic missiles following a enemy.\nDPS up by level"
            }
        },
        {
            RangeReflect, new List<object>()
            {
                "리플렉션샷",
                "Reflection Shot",
                "적이나 장애물에 반사되는 리플렉션샷을 발사합니다.\n레벨업시 DPS가 증가합니다.",
                "Shoot reflection shots.\nDPS up by level"
            }
        },
        {
            RangePanertrate, new List<object>()
            {
                "파멸의 빛",
                "Light of Destruction",
                "전방으로 적을 관통하는 빛을 발사합니다.\n레벨업시 DPS가 증가합니다.",
                "Shoot a light beam panertrating enemies.\nDPS up by level"
            }
        },
        {
            RangeExplosion, new List<object>()
            {
                "폭발샷",
                "Explosion shot",
                "전방으로 폭발하는 투사체를 발사합니다.\n레벨업시 DPS가 증가합니다.",
                "Shoot explosive protectiles foward.\nDPS up by level"
            }
        },
        {
            RangeShuriken, new List<object>()
            {
                "표창",
                "Shurikens",
                "랜덤한 방향으로 다수의 표창을 발사합니다.\n레벨업시 표창의 갯수와 DPS가 증가합니다.",
                "Shoot multiple shurikens toward foward random direction.\nQunitity and DPS up by level"
            }
        },
        {
            RangeBoomerang, new List<object>()
            {
                "부메랑",
                "Boomerang",
                "전방으로 부메랑을 발사합니다.\n레벨업시 부메랑의 갯수와 DPS가 증가합니다.",
                "Shoot boomerangs foward.\nQunitity and DPS up by level"
            }
        },
        {
            RangeFlyingSword, new List<object>()
            {
                "빛의 검",
                "Light sword",
                "관통하는 다수의 빛의 검을 발사합니다.\n레벨업시 투사체의 갯수와 DPS가 증가합니다.",
                "Shoot multiple light swords toward enemies.\nQunitity and DPS up by level"
            }
        },
        {
            RangeBomb, new List<object>()
            {
                "폭탄",
                "Bomb",
                "전방으로 폭탄을 던집니다.\n레벨업시 폭발반경과 DPS가 증가합니다.",
                "Throw a bome foward.\nExplosion radius and DPS up by level"
            }
        },
        {
            RangeRandomSpike, new List<object>()
            {
                "가시지옥",
                "Hell of Thorns",
                "랜덤한 방향으로 다수의 가시를 발사합니다.\n레벨업시 가시의 갯수와 DPS가 증가합니다. ",
                "Shoot spikes toward random direction.\nQunitity and DPS up by level"
            }
        },
        {
            RevolvingFire, new List<object>()
            {
                "화염구슬",
                "Flame Beads",
                "주위를 회전하는 화염구슬을 소환합니다. 레벨업시 화염구슬의 갯수와 DPS가 증가합니다.",
                "Summon revolving flame beads.\nQunitity and DPS up by level"
            }
        },
        
        {
            FollowingLaser, new List<object>()
            {
                "감시자의 눈",
                "Eye of Darkness",
                "적을 공격하는 감시자의 눈을 소환합니다. 레벨업시 DPS가 증가합니다.",
                "Summon Eye of Darkness attacking enemies.\nDPS up by level"
            }
        },
        {
            AuraDmg, new List<object>()
            {
                "독안개",
                "Poison Mist",
                "적을 중독시키는 오라를 발산합니다.\n레벨업시 DPS가 증가합니다.",
                "Diffuse Poisoning Aura.\nDPS up by level"
            }
        },
        {
            Dash, new List<object>()
            {
                "피바람 대쉬",
                "Blood Wind Dash",
                "빠른 속돈로 적에게 돌진하여 공격합니다.\n레벨업시 DPS와 돌진횟수가 증가합니다.",
                "Dash and Attack enemies.\nDash count and DPS up by level"
            }
        },
        {
            HpDrain, new List<object>()
            {
                "흡혈",
                "HP Drain",
                "공격적중시 일정확률로 HP를 회복합니다.\n레벨업시 발동확률과 회복량이 증가합니다.",
                "Restore some HP on attack.\nChance and restore amount up by level"
            }
        },
        {
            Reflect, new List<object>()
            {
                "무지개 반사",
                "Reflect",
                "적의 투사체를 일정확률로 반사합니다.\n레벨업시 발동확률이 증가합니다.",
                "Reflect enemy's projectiles.\nChance up by level"
            }
        }
	};
	
	#endregion
	
	#region function
	#region unity basics
	#endregion

	
	#region virtual function
	/// <summary>
	/// Order matters. s must be assigned before s.ins and s.l are touched, and the level must be
	/// final before ToDicAndApplyLv builds statsD from stats at level s.l. When _s is null the
	/// serialized s is reused, and if that is also null the s.ins assignment throws. For example,
	/// with a Creature owner whose s.l is 3, the skill runs at level 3 whatever l the incoming
	/// record held, and that record itself is changed.
	/// </summary>
	public virtual void Init(Character _character, S _s, Transform parent = null)
	{
        character = _character;        
		if (_s != null) s = _s;
		s.ins = this;		
		isOn = true;
		if (_character is Creature)
		{
			s.l = _character.s.l;
		}
		statsD = SkillStatic.ToDicAndApplyLv(stats, s.l);        
    }
    /// <summary>
    /// The default coroutine yields once, which waits one frame, and then ends. Subclasses override
    /// it for timed behaviour.
    /// </summary>
    public virtual IEnumerator IEnum_use() { yield return null;}
    /// <summary>
    /// In the base class, StartUse and StopUse only flip isOn. An override that does not call base
    /// leaves isOn unchanged.
    /// </summary>
    public virtual void StartUse() { isOn = true; }
    public virtual void StopUse() { isOn = false; }        
    /// <summary>
    /// OnRemove and Use are empty hooks for subclasses to fill.
    /// </summary>
    public virtual void OnRemove() {}
	public virtual void Use() {}
	#endregion
	
	#region simple function
	/// <summary>
	/// Performs the same name lookup as S.Init but caches nothing. An unknown id throws
	/// KeyNotFoundException.
	/// </summary>
	public static string GetName(string id)
	{
		return JLang.Get((string)infos[id][0], (string)infos[id][1]);
	}
	#endregion
	#endregion
}
