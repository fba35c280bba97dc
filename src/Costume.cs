/*
 * Builds a static catalog of costume sets and holds the arithmetic that scales their bonuses by
 * level. Each set has a set-wide skill and stat bonus plus three pieces (head, body, accessory)
 * that carry their own bonuses. Costume.infos is built once in the static constructor, which also
 * loads every piece's texture through Resources, so the first use of Costume's statics pays for
 * all of those loads. Mutable per-costume state lives in S instances, whose l field feeds
 * S.GetSkillLv and S.GetUpSMulti. Info.GetDescripiton combines a piece's catalog bonuses with an S
 * to produce display text. Set.GetSetLv turns piece levels into a set level, which Set.GetSkillLv
 * and Set.GetStatMulti take as setLv, and Set.GetMaxIdx turns a distance into the highest unlocked
 * set index.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Acts only as a container for the nested types, the Type enum and the static infos list; it
/// declares no instance members, so callers reach everything through its statics and nested
/// classes.
/// </summary>
public class Costume
{
    /// <summary>
    /// Serializable record of one costume's mutable state. Fields without NonSerialized are saved
    /// by Unity. The NonSerialized fields (icon, name, skillAdds, uparadableMultise) and the
    /// private character reference are not saved, so they are null after loading until code assigns
    /// them. The HorizontalGroup widths and HideLabel lay the saved fields out as one label-free
    /// inspector row in Odin.
    /// </summary>
    [Serializable]
    public class S
    {
        [HorizontalGroup("row0", 10), HideLabel]
        public bool use;

        /// <summary>
        /// Each infos entry's id equals its position in the list, so a set id can index
        /// Costume.infos directly when it is in the range 0 to infos.Count - 1.
        /// </summary>
        [HorizontalGroup("row0", 20), HideLabel]
        public int setId;

        /// <summary>
        /// Inside Costume this name resolves to the nested enum Costume.Type, not System.Type, even
        /// though System is imported; Unity stores the enum as its underlying int.
        /// </summary>
        [HorizontalGroup("row0", 100), HideLabel]
        public Type type;

        [HorizontalGroup("row0", 20), HideLabel]
        public int lProgress;

        /// <summary>
        /// Not serialized, so it is null after loading; Info.GetIcon returns a Sprite rather than
        /// filling this Texture2D.
        /// </summary>
        [NonSerialized]
        public Texture2D icon;

        /// <summary>
        /// Starts at 1, the level at which GetSkillLv and GetUpSMulti add nothing. GetDescripiton
        /// treats 0 as a special case and shows the raw catalog values instead of scaling them.
        /// </summary>
        [HorizontalGroup("row0", 20), HideLabel]
        public int l = 1;

        [HorizontalGroup("row0", 10), HideLabel]
        public bool isEquiped;

        [NonSerialized]
        public string name;

        /// <summary>
        /// Not serialized and has no initializer, so it stays null until assigned, unlike the
        /// catalog's Info.skillAdds, which the static constructor always fills.
        /// </summary>
        [NonSerialized]
        public Dictionary<string, int> skillAdds;

        /// <summary>
        /// Also not serialized and null until assigned; it is keyed by string, while the catalog's
        /// statMultise dictionaries are keyed by Character.Stat.Type.
        /// </summary>
        [NonSerialized]
        public Dictionary<string, float> uparadableMultise;

        /// <summary>
        /// Private and not marked for serialization, so Unity does not save it; Init is the only
        /// code that assigns it.
        /// </summary>
        Character character;

        /// <summary>
        /// Needs to be called after an S is created or deserialized to attach the owning Character,
        /// because character is never restored from saved data.
        /// </summary>
        public void Init(Character _character)
        {
            this.character = _character;
        }

        /// <summary>
        /// Adds one skill level for each costume level above 1 to the catalog value intLv. With
        /// intLv 1: l 1 gives 1, l 3 gives 3, and l 0 gives 0, which is why GetDescripiton does not
        /// call this method when l is 0.
        /// </summary>
        public int GetSkillLv(int intLv)
        {
            return intLv + (l - 1);
        }
        /// <summary>
        /// Raises a stat multiplier by 0.05 for each level above 1, with no clamping. With
        /// initMulti 0.1: l 1 gives 0.1, l 3 gives 0.2 (shown as 20), and l 0 would give 0.05.
        /// </summary>
        public float GetUpSMulti(float initMulti)
        {
            return initMulti + 0.05f * (l - 1);
        }
    }

    /// <summary>
    /// Catalog data for one costume piece: its slot, display name, resource names and per-piece
    /// bonuses, which GetDescripiton turns into text. In the static constructor, skillAdds and
    /// statMultise are set by object initializers, which run after the constructor body has already
    /// loaded the texture.
    /// </summary>
    public class Info
    {
        /// <summary>
        /// Besides choosing the slot, this value becomes part of the icon path in GetIcon through
        /// ToString, so renaming an enum member changes which Sprite is loaded.
        /// </summary>
        public Type type;
        public string name;
        /// <summary>
        /// All three pieces of a set share this value in the catalog. It prefixes both the texture
        /// path in the constructor and the icon path in GetIcon.
        /// </summary>
        public string texName;
        /// <summary>
        /// Empty for every accessory in the catalog; head and body pieces carry a mesh name here.
        /// </summary>
        public string meshName;
        /// <summary>
        /// Loaded once in the constructor. Resources.Load returns null when no Texture2D exists at
        /// the path, so a missing asset leaves this null instead of throwing.
        /// </summary>
        public Texture2D tex;

        /// <summary>
        /// Maps a skill key to the levels this piece adds. GetDescripiton loops over it with no
        /// null check, so every Info must get a dictionary, even an empty one, as each catalog
        /// entry does.
        /// </summary>
        public Dictionary<string, int> skillAdds;
        /// <summary>
        /// Maps a stat to a fractional bonus, where 0.1 means 10 percent. It may be empty, as in
        /// the Black Wolf and Gentleman pieces, but must not be null because GetDescripiton loops
        /// over it.
        /// </summary>
        public Dictionary<Character.Stat.Type, float> statMultise;

        /// <summary>
        /// Runs before the catalog's object initializers assign skillAdds and statMultise, so code
        /// placed here must not read those dictionaries.
        /// </summary>
        public Info(Type _type, string koName, string enName, string _texName, string _meshName)
        {
            this.type = _type;
            // The display name is fixed here by JLang.Get from the two given names, so it is
            // computed once when the catalog is built rather than on each read.
            this.name = JLang.Get(koName, enName);
            this.texName = _texName;
            this.meshName = _meshName;

            // For texName c_darkload_base000 this loads costume/c_darkload_base000 from a
            // Resources folder. The load is synchronous and runs for every piece while the static
            // constructor builds infos.
            this.tex = Resources.Load<Texture2D>("costume/" + this.texName);
        }
        /// <summary>
        /// Builds the path from texName, the slot name and an Icon suffix: c_darkload_base000 with
        /// Head gives costume/c_darkload_base000HeadIcon. Nothing is cached, so each call performs
        /// a new Resources.Load and may return null if no Sprite is at that path.
        /// </summary>
        public Sprite GetIcon()
        {
            return Resources.Load<Sprite>("costume/" + this.texName + this.type.ToString() + "Icon");
        }
        /// <summary>
        /// Builds multi-line text with one line per skill in skillAdds, then one line per stat in
        /// statMultise, each showing the value scaled by cosS.l. For the Sports Wear head at l 2
        /// this gives the RangeShuriken name with +2, a newline, then the MovingSpeed name with +15
        /// and the JLang suffix. cosS is read only inside the loops, so a null cosS throws only
        /// when a dictionary has an entry.
        /// </summary>
        public string GetDescripiton(S cosS)
        {
            string str = string.Empty;
            string skillStr = string.Empty;
            // Counts skill lines so that only lines after the first are preceded by a newline.
            int i = 0;
            foreach (KeyValuePair<string, int> skillAdd in this.skillAdds)
            {
                // At l 0 the raw catalog value is shown, because GetSkillLv would subtract one and
                // turn a catalog value of 1 into +0.
                if (cosS.l == 0)
                {
                    skillStr = Skill.GetName(skillAdd.Key) + " +" + skillAdd.Value;
                }
                else
                {
                    skillStr = Skill.GetName(skillAdd.Key) + " +" + cosS.GetSkillLv(skillAdd.Value);
                }
                // The first skill line is appended bare and later ones are joined with a newline,
                // so two skills give two lines with no trailing newline.
                if (i == 0) str += skillStr;
                else str = str + "\n" + skillStr;
                ++i;
            }
            i = 0;
            foreach (var statMultise in this.statMultise)
            {
                // The stat's display name comes from the first two entries of its
                // Character.Stat.infos row, each cast to string and passed to JLang.Get in the
                // same positions the constructors use for their two names.
                var statStr = JLang.Get((string)Character.Stat.infos[statMultise.Key][0], (string)Character.Stat.infos[statMultise.Key][1]);
                // As with skills, l 0 shows the raw multiplier, because GetUpSMulti would lower a
                // catalog 0.1 to 0.05.
                if (cosS.l == 0)
                {
                    // Each stat line always starts with a newline, so when skillAdds is empty the
                    // text opens with a line break. The value is multiplied by 100 and formatted
                    // with 0.##, so 0.1 prints 10 and 0.07 prints 7 with no trailing zeros, and at
                    // most two decimals are kept.
                    str = str + "\n" + statStr + " +" + (statMultise.Value * 100).ToString("0.##") + JLang.Get("% 효율", "% up");
                }
                else
                {
                    // Example: a Red Wolf piece at 0.07 with l 4 gives 0.07 + 0.15 = 0.22, printed
                    // as 22.
                    str = str + "\n" + statStr + " +" + (cosS.GetUpSMulti(statMultise.Value) * 100).ToString("0.##") + JLang.Get("% 효율", "% up");
                }
                ++i;
            }
            // Returns an empty string only when both dictionaries are empty, which no piece in the
            // catalog has.
            return str;
        }
    }

    /// <summary>
    /// Groups the set-level catalog record with static helpers that scale set bonuses by a set
    /// level and map a distance to an unlock index.
    /// </summary>
    public class Set
    {
        /// <summary>
        /// Catalog record for one set. Its skillAdds and statMultise are set-wide values kept apart
        /// from the bonuses of each piece in costumes. As with Costume.Info, every field except id
        /// and name comes from the object initializer.
        /// </summary>
        public class Info
        {
            /// <summary>
            /// Matches the entry's position in Costume.infos throughout the catalog, from 0 to 26.
            /// </summary>
            public int id;
            public string name;
            /// <summary>
            /// Ranges from 0 to 5 in the catalog; no method in Costume reads it.
            /// </summary>
            public int star;
            public Dictionary<string, int> skillAdds;
            public Dictionary<Character.Stat.Type, float> statMultise;

            /// <summary>
            /// Holds exactly three pieces for every catalog set, in Head, Body, Accesary order.
            /// </summary>
            public List<Costume.Info> costumes;

            public Info(int _id, string koName, string enName)
            {
                this.id = _id;
                this.name = JLang.Get(koName, enName);
            }

            /// <summary>
            /// Returns 0 for every set, regardless of id or star.
            /// </summary>
            public float GetMinDist()
            {
                return 0;
            }

        }
        /// <summary>
        /// Sums l over the given costume states and divides by 3, whatever the list length. Pieces
        /// at l 1, 2 and 3 give 6 / 3 = 2; three pieces at l 1 give 1; two pieces at l 1 give about
        /// 0.67; an empty list gives 0. The 3f literal forces float division so fractional levels
        /// are kept.
        /// </summary>
        public static float GetSetLv(List<S> costumeSs)
        {
            return costumeSs.Sum(x => x.l) / 3f;
        }
        /// <summary>
        /// Adds half a skill level for each set level above 1, then rounds. With initVal 2: setLv 1
        /// gives 2 and setLv 3 gives 3. Mathf.Round sends halves to the even integer, so initVal 2
        /// at setLv 2 gives 2.5, rounded to 2, while initVal 3 at setLv 2 gives 3.5, rounded to 4.
        /// </summary>
        public static float GetSkillLv(float initVal, float setLv)
        {
            return Mathf.Round(initVal + (setLv - 1) * 0.5f);
        }
        /// <summary>
        /// Adds 0.05 for each set level above 1, without rounding or clamping. A set value of 0.1
        /// at setLv 2 gives 0.15. The setLv of about 0.67 from two level-1 pieces gives about
        /// 0.083, which is below the base value.
        /// </summary>
        public static float GetStatMulti(float initVal, float setLv)
        {
            return initVal + (setLv - 1) * 0.05f;
        }
        /// <summary>
        /// Unlocks sets in steps of five for each 500 of distance. The cast truncates toward zero
        /// first. For example, dist 0 gives (0 + 1) * 5 - 1 = 4; dist 499.9 also gives 4; dist 500
        /// gives 9; dist 1250 gives (2 + 1) * 5 - 1 = 14. The result is capped at the last index,
        /// infos.Count - 1, which is 26 with the list below. A negative dist of -500 or less gives
        /// (-1 + 1) * 5 - 1 = -1.
        /// </summary>
        public static int GetMaxIdx(float dist)
        {
            // The cast truncates toward zero before the integer division, so a dist of -499.9
            // becomes -499, divides to 0, and still yields 4.
            return Mathf.Min(Costume.infos.Count - 1, (((int)dist / 500) + 1) * 5 - 1);
        }

    }

    /// <summary>
    /// The slot of a piece. Member names become part of sprite paths through ToString in GetIcon,
    /// so they must match asset names, and member order fixes the int stored when an S is
    /// serialized.
    /// </summary>
    public enum Type
    {
        Head,
        Body,
        /// <summary>
        /// Every catalog accessory has an empty meshName.
        /// </summary>
        Accesary
    }
    /// <summary>
    /// Public and static, filled once by the static constructor; all callers share the same list
    /// and the same dictionaries inside it, so a change made through one reference is seen
    /// everywhere.
    /// </summary>
    public static List<Costume.Set.Info> infos;
    /// <summary>
    /// Runs once, before the first use of a Costume static member. It constructs 81 Info objects,
    /// and each one loads a texture synchronously. An exception here, such as the ArgumentException
    /// from a duplicate key in a dictionary initializer, surfaces as a TypeInitializationException
    /// and leaves Costume unusable.
    /// </summary>
    static Costume()
    {
        // Entries are listed in id order so that infos[i].id equals i. GetMaxIdx works on
        // positions in this list and caps its result at infos.Count - 1.
        infos = new List<Costume.Set.Info>() {
            new Costume.Set.Info( 0, "베이직 세트", "Basic Set" )
            {
                // The Basic Set has star 0 and empty set-level dictionaries, so only its pieces'
                // Hp bonus contributes anything.
                star = 0,
                skillAdds = new Dictionary<string, int>(),
                statMultise = new Dictionary<Character.Stat.Type, float>(),
                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "베이직 머리스타일", "Basic Hair Style", "c_darkload_base000", "0_head")
                    {
                        // Each basic piece adds 1 percent Hp and no skills, so GetDescripiton
                        // returns only a stat line that starts with a newline. At l 5 that line
                        // shows 0.01 + 0.2 = 0.21, printed as 21.
                        skillAdds = new Dictionary<string, int>{  },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.01f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "베이직 판금흉갑", "Basic Breastplate", "c_darkload_base000", "0_body")
                    {
                        skillAdds = new Dictionary<string, int>{  },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.01f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "구리반지", "Copper Ring", "c_darkload_base000", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{  },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.01f},
                        },
                    },
                },
            },

            new Costume.Set.Info( 1, "트레이닝복 세트", "Sports Wear Set")
            {
                star = 1,
                skillAdds = new Dictionary<string, int>{
                    {"RangeShuriken", 2 },
                },
                statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.MovingSpeed, 0.1f},
                },
                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "트레이닝복 머리", "Sports Stylish Hair", "c_darkload_base001", "0_head")
                    {
                        // Sports Wear pieces each add RangeShuriken 1 and MovingSpeed 0.1, and the
                        // set adds RangeShuriken 2 and MovingSpeed 0.1. With pieces at l 2, 2 and
                        // 2 the set level is 2, so Set.GetSkillLv gives Round(2.5) = 2 and
                        // Set.GetStatMulti gives 0.15.
                        skillAdds = new Dictionary<string, int>{
                            {"RangeShuriken", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.MovingSpeed, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "트레이닝복", "Sports Wear", "c_darkload_base001", "0_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeShuriken", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.MovingSpeed, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "트렌디한 메탈반지", "Trendy Metal Ring", "c_darkload_base001", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeShuriken", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.MovingSpeed, 0.1f},
                        },
                    },
                },
            },
            new Costume.Set.Info( 2, "곰돌이인형", "Bear Dall Set") {
                star = 1,
                    skillAdds = new Dictionary<string, int>{
                    {"PunchFire", 2 }
                },
                    statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.Hp, 0.1f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "곰돌이인형 탈", "Bear Mask", "c_darkload_beardall", "beardall_head")
                    {
                        // Bear pieces carry Hp 0.2 each, double the set-level Hp 0.1. At set level
                        // 1 the set values stay PunchFire 2 and Hp 0.1.
                        skillAdds = new Dictionary<string, int>{
                            {"PunchFire", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.2f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "곰돌이인형 옷", "Bear Dall Cloth", "c_darkload_beardall", "beardall_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"PunchFire", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.2f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "곰돌이 목걸이", "Bear Necklace", "c_darkload_beardall", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"PunchFire", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.2f},
                        },
                    },
                },
            },
            new Costume.Set.Info( 3, "도깨비 세트", "Goblin Set" ) {
                star = 1,
                    skillAdds = new Dictionary<string, int>{
                    {"RangeGuide", 2 }
                },
                    statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.BAtkCriChance, 0.1f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "도깨비 투구", "Goblin Helmet", "c_darkload_dokkebi", "dokkebi_head")
                    {
                        // Both the pieces and the set use BAtkCriChance 0.1. A piece at l 3
                        // describes itself as RangeGuide +3 and 20.
                        skillAdds = new Dictionary<string, int>{
                            {"RangeGuide", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkCriChance, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "도깨비 갑옷", "Goblin Armor", "c_darkload_dokkebi", "dokkebi_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeGuide", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkCriChance, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "도깨비의 팔찌", "Goblin Bracelet", "c_darkload_dokkebi", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeGuide", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkCriChance, 0.1f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 4, "드릴맨 세트", "Drill Man Set" ) {
                star = 1,
                    skillAdds = new Dictionary<string, int>{
                    {"RangeBomb", 2 }
                },
                    statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.BAtkPow, 0.1f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "드릴맨 투구", "Drill Man Helmet", "c_darkload_drill", "drill_head")
                    {
                        // The pieces add RangeBomb 1 and BAtkPow 0.1, and the set adds RangeBomb 2
                        // and BAtkPow 0.1. Pieces whose levels sum to 9 give set level 3, for a
                        // set skill of Round(2 + 1) = 3 and a set stat of 0.2.
                        skillAdds = new Dictionary<string, int>{
                            {"RangeBomb", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkPow, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "드릴맨 갑옷", "Drill Man Armor", "c_darkload_drill", "drill_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeBomb", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkPow, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "드릴맨 반지", "Drill Man Ring", "c_darkload_drill", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeBomb", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkPow, 0.1f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 5, "피크닉 세트", "Picnic Set" ) {
                star = 1,
                skillAdds = new Dictionary<string, int>{
                    {"RangeBoomerang", 2 }
                },
                statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.BAtkCriRate, 0.1f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "피크닉 선글라스", "Picnic Sunglass", "c_darkload_duckballoon", "duckballoon_head")
                    {
                        // Picnic pieces hold BAtkCriRate 0.3, three times the set's 0.1, so a
                        // piece at l 1 prints 30 and at l 2 prints 35.
                        skillAdds = new Dictionary<string, int>{
                            {"RangeBoomerang", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkCriRate, 0.3f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "오리인형 튜브", "Duck Tube", "c_darkload_duckballoon", "duckballoon_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeBoomerang", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkCriRate, 0.3f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "피크닉 풍선", "Picnic Baloon", "c_darkload_duckballoon", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeBoomerang", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkCriRate, 0.3f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 6, "흑기사 세트", "Black Knight Set" ) {
                star = 1,
                skillAdds = new Dictionary<string, int>{
                    {"RangeFlyingSword", 2 }
                },
                statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.Defense, 0.1f}
                },
                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "흑기사 투구", "Black Knight Helmet", "c_darkload_heavyArmor000", "heavyArmor000_head")
                    {
                        // Defense 0.1 and RangeFlyingSword are used throughout this set. A piece
                        // at l 0 shows +1 and 10, the same as at l 1, because GetDescripiton skips
                        // scaling at 0.
                        skillAdds = new Dictionary<string, int>{
                            {"RangeFlyingSword", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Defense, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "흑기사 강철 갑옷", "Black Knight Armor", "c_darkload_heavyArmor000", "heavyArmor000_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeFlyingSword", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Defense, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "흑기사 목걸이", "Black Knight Necklace", "c_darkload_heavyArmor000", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeFlyingSword", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Defense, 0.1f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 7, "거신의 강철 갑옷 세트", "Metal Giant Set" ) {
                star = 1,
                skillAdds = new Dictionary<string, int>{
                    {"RangeMultiOnHit", 2 }
                },
                statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.BAtkPow, 0.1f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "거신의 강철 투구", "Metal Giant Helmet", "c_darkload_heavyArmor001", "heavyArmor001_head")
                    {
                        // The pieces add RangeMultiOnHit 1 and BAtkPow 0.1, and the set adds
                        // RangeMultiOnHit 2 with the same BAtkPow stat key as the Drill Man set.
                        skillAdds = new Dictionary<string, int>{
                            {"RangeMultiOnHit", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkPow, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "거신의 강철 갑옷", "Metal Giant Armor", "c_darkload_heavyArmor001", "heavyArmor001_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeMultiOnHit", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkPow, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "거신의 강철장갑", "Metal Giant Guntlet", "c_darkload_heavyArmor001", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeMultiOnHit", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkPow, 0.1f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 8, "붉은기사 세트", "Red Kngiht Set" ) {
                star = 1,
                skillAdds = new Dictionary<string, int>{
                    {"PunchFire", 2 }
                },
                statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.ItemHpMaxAdd, 0.1f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "붉은기사 투구", "Red Knight Helmet", "c_darkload_heavyArmor002", "heavyArmor002_head")
                    {
                        // This set shares the PunchFire skill key with the Bear set and pairs it
                        // with ItemHpMaxAdd 0.1 for both the pieces and the set.
                        skillAdds = new Dictionary<string, int>{
                            {"PunchFire", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.ItemHpMaxAdd, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "붉은기사 갑옷", "Red Knight Heavy Armor", "c_darkload_heavyArmor002", "heavyArmor002_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"PunchFire", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.ItemHpMaxAdd, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "붉은기사 펜던트", "Red Knight Pendant", "c_darkload_heavyArmor002", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"PunchFire", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.ItemHpMaxAdd, 0.1f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 9, "홍염의 기사 세트", "Flame Knight Set" ) {
                star = 1,
                skillAdds = new Dictionary<string, int>{
                    {"RevolvingFire", 2 }
                },
                statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.HpRegen, 0.1f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "홍염 투구", "Flame Knight Helmet", "c_darkload_heavyArmor003", "heavyArmor003_head")
                    {
                        // At l 10 a Flame Knight piece shows RevolvingFire +10 and 0.1 + 0.45 =
                        // 0.55, printed as 55.
                        skillAdds = new Dictionary<string, int>{
                            {"RevolvingFire", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.HpRegen, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "홍염 갑옷", "Flame Knight Armor", "c_darkload_heavyArmor003", "heavyArmor003_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RevolvingFire", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.HpRegen, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "홍염 반지", "Ring of Flame", "c_darkload_heavyArmor003", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RevolvingFire", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.HpRegen, 0.1f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 10, "성기사 세트", "Sliver Paladin Set") {
                star = 2,
                    skillAdds = new Dictionary<string, int>{
                    {"RangePanertrate", 3 }
                },
                    statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.SAtkCool, 0.2f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "성기사 투구", "Sliver Paladin Helmet", "c_darkload_heavyArmor004", "heavyArmor004_head")
                    {
                        // The set adds RangePanertrate 3 and SAtkCool 0.2, and each piece adds
                        // 0.1. At set level 2, Set.GetSkillLv gives Round(3.5) = 4 and
                        // Set.GetStatMulti gives 0.25.
                        skillAdds = new Dictionary<string, int>{
                            {"RangePanertrate", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.SAtkCool, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "성기사 갑옷", "Sliver Paladin Armor", "c_darkload_heavyArmor004", "heavyArmor004_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangePanertrate", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.SAtkCool, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "성자의 목걸이", "Holy Sliver Necklace", "c_darkload_heavyArmor004", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangePanertrate", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.SAtkCool, 0.1f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 11, "강철구 세트", "Iron Ball Set" ) {
                star = 2,
                    skillAdds = new Dictionary<string, int>{
                    {"RangeReflect", 3 }
                },
                    statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.BAtkCriChance, 0.2f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "강철구 투구", "Iron Ball Helmet", "c_darkload_ironball", "ironball_head")
                    {
                        // The set adds BAtkCriChance 0.2 and each piece adds 0.1. Pieces summing
                        // to 12 give set level 4, so the skill is Round(3 + 1.5) = Round(4.5) = 4,
                        // since halves go to even, and the stat is 0.2 + 0.15 = 0.35.
                        skillAdds = new Dictionary<string, int>{
                            {"RangeReflect", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkCriChance, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "강철구 갑옷", "Iron Ball Armor", "c_darkload_ironball", "ironball_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeReflect", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkCriChance, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "강철구 장신구", "Iron Ball Accessory", "c_darkload_ironball", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeReflect", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkCriChance, 0.1f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 12, "갱스터 세트", "Gangster Set" ) {
                star = 2,
                    skillAdds = new Dictionary<string, int>{
                    {"OnHitBuff", 3 }
                },
                    statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.BAtkCriRate, 0.2f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "갱스터 선글라스", "Gangster Sunglass", "c_darkload_jopok000", "jopok000_head")
                    {
                        // The pieces add Hp 0.3 while the set grants BAtkCriRate 0.2, so the set
                        // stat and the piece stat use different keys, and GetDescripiton reports
                        // only the piece's Hp.
                        skillAdds = new Dictionary<string, int>{
                            {"OnHitBuff", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.3f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "갱스터 코스튬", "Gangster Costume", "c_darkload_jopok000", "jopok000_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"OnHitBuff", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.3f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "금목걸이", "Gold Chain Necklace", "c_darkload_jopok000", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"OnHitBuff", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.3f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 13, "해결사 세트", "Trouble Solver Set" ) {
                star = 2,
                skillAdds = new Dictionary<string, int>{
                    {"Dash", 3 }
                },
                statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.BAtkCoolTime, 0.2f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "해결사 마스크", "Trouble Solver Mask", "c_darkload_jopok001", "jopok001_head")
                    {
                        // BAtkCoolTime 0.05 per piece prints 5 at l 1 and 10 at l 2; the set value
                        // of 0.2 is four times the piece value.
                        skillAdds = new Dictionary<string, int>{
                            {"Dash", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkCoolTime, 0.05f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "해결사 코스튬", "Trouble Solver Costume", "c_darkload_jopok001", "jopok000_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"Dash", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkCoolTime, 0.05f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "크롬 해골반지", "Cool Skull Ring", "c_darkload_jopok001", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"Dash", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkCoolTime, 0.05f},
                        },
                    }
                },
            },

                        new Costume.Set.Info( 14, "잿빛늑대 세트", "Ashy Wolf Set" ) {
                star = 2,
                    skillAdds = new Dictionary<string, int>{
                    {"RangeRandomSpike", 3 }
                },
                    statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.MovingSpeed, 0.2f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "잿빛늑대 투구", "Ashy Wolf Helmet", "c_darkload_leatherWolf000", "leatherWolf000_head")
                    {
                        // The pieces give Hp 0.05 while the set gives MovingSpeed 0.2;
                        // RangeRandomSpike is 1 per piece and 3 for the set.
                        skillAdds = new Dictionary<string, int>{
                            {"RangeRandomSpike", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.05f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "잿빛늑대 갑옷", "Ashy Wolf Armor", "c_darkload_leatherWolf000", "leatherWolf000_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeRandomSpike", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.05f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "잿빛늑대뼈 부적", "Wolf Bone Charm", "c_darkload_leatherWolf000", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeRandomSpike", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.05f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 15, "검은 늑대 세트", "Black Wolf Set" ) {
                star = 2,
                    skillAdds = new Dictionary<string, int>{
                    {"HpDrain", 3 },
                    {"DefenseUp", 2 }
                },
                    statMultise=new Dictionary<Character.Stat.Type, float>{

                }
                ,
                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "검은 늑대 투구", "Black Wolf Helmet", "c_darkload_leatherWolf001", "leatherWolf001_head")
                    {
                        // Each piece has two skill keys and an empty statMultise, and the
                        // set-level statMultise is empty too. GetDescripiton prints the HpDrain
                        // and DefenseUp lines in the dictionary's enumeration order and prints no
                        // stat lines.
                        skillAdds = new Dictionary<string, int>{
                            {"HpDrain", 1 },
                            {"DefenseUp", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "검은 늑대 갑옷", "Black Wolf Armor", "c_darkload_leatherWolf001", "leatherWolf001_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"HpDrain", 1 },
                            {"DefenseUp", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "늑대문양 황금동전", "Wolf Gold Coin", "c_darkload_leatherWolf001",  string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"HpDrain", 1 },
                            {"DefenseUp", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                        },
                    }
                },
            },
            new Costume.Set.Info( 16, "붉은 늑대 세트", "Red Wolf Set" ) {
                star = 2,
                    skillAdds = new Dictionary<string, int>{
                    {"RangeMulti", 3 }
                },
                    statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.SAtkDuration, 0.2f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "붉은 늑대 투구", "Red Wolf Helmet", "c_darkload_leatherWolf002", "leatherWolf001_head")
                    {
                        // SAtkDuration 0.07 per piece prints 7 at l 1, and at l 3 gives 0.07 + 0.1
                        // = 0.17, printed as 17; the set value is 0.2.
                        skillAdds = new Dictionary<string, int>{
                            {"RangeMulti", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.SAtkDuration, 0.07f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "붉은 늑대 갑옷", "Red Wolf Armor", "c_darkload_leatherWolf002", "leatherWolf002_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeMulti", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.SAtkDuration, 0.07f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "붉은 늑대의 이빨 목걸이", "Red Wolf Tooth Necklace", "c_darkload_leatherWolf002",  string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeMulti", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.SAtkDuration, 0.07f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 17, "라이트아머 세트", "Light Armor Set" ) {
                star = 3,
                    skillAdds = new Dictionary<string, int>{
                    {"RangeLight", 4 }
                },
                    statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.SAtkCool, 0.3f}
                },
                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "라이트아머 투구", "Light Armor Helmet", "c_darkload_lightArmor000", "lightArmor000_head")
                    {
                        // The set adds RangeLight 4 and SAtkCool 0.3, and each piece adds 0.05.
                        // Pieces summing to 15 give set level 5, so the skill is Round(4 + 2) = 6
                        // and the stat is 0.3 + 0.2 = 0.5.
                        skillAdds = new Dictionary<string, int>{
                            {"RangeLight", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.SAtkCool, 0.05f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "라이트아머 갑옷", "Light Body Armor", "c_darkload_lightArmor000", "lightArmor000_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeLight", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.SAtkCool, 0.05f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "장인의 금속 귀걸이", "Master's Metal Earring", "c_darkload_lightArmor000",  string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeLight", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.SAtkCool, 0.05f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 18, "붉은 해골 세트", "Red Skull Set" ) {
                star = 3,
                    skillAdds = new Dictionary<string, int>{
                    {"RangePoison", 4 }
                },
                    statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.HpRegen, 0.3f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "붉은 해골 투구", "Red Skull Helmet", "c_darkload_lightArmor001", "lightArmor001_head")
                    {
                        // The pieces add RangePoison 1 and HpRegen 0.1, and the set adds
                        // RangePoison 4 and HpRegen 0.3.
                        skillAdds = new Dictionary<string, int>{
                            {"RangePoison", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.HpRegen, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "붉은 해골 갑옷", "Red Skull Armor", "c_darkload_lightArmor001", "lightArmor001_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangePoison", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.HpRegen, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "붉은 해골 부적", "Red Skull Amulet", "c_darkload_lightArmor001", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangePoison", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.HpRegen, 0.1f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 19, "저주받은 해골기사 세트", "Cursed Skull Knight Set" ) {
                star = 3,
                    skillAdds = new Dictionary<string, int>{
                    {"FollowingLaser", 4 }
                },
                    statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.ItemHpMaxAdd, 0.3f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "해골갑옷 투구", "Cursed Skull Helmet", "c_darkload_lightArmor002", "lightArmor002_head")
                    {
                        // The pieces add FollowingLaser 1 and ItemHpMaxAdd 0.1, and the set adds
                        // FollowingLaser 4 and ItemHpMaxAdd 0.3.
                        skillAdds = new Dictionary<string, int>{
                            {"FollowingLaser", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.ItemHpMaxAdd, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "해골갑옷 갑옷", "Cursed Skull Armor", "c_darkload_lightArmor002", "lightArmor002_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"FollowingLaser", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.ItemHpMaxAdd, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "저주받은 영혼인형", "Cursed Soul Dall", "c_darkload_lightArmor002", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"FollowingLaser", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.ItemHpMaxAdd, 0.1f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 20, "마우이 전사 세트", "Maui Warrior Set" ) {
                star = 3,
                skillAdds = new Dictionary<string, int>{
                    {"RevolvingShield", 4 }
                },
                statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.Hp, 0.3f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "마우이 전사 투구", "Maui Warrior Helmet", "c_darkload_maui", "0_head")
                    {
                        // These pieces use the same mesh names as the Basic Set, 0_head and
                        // 0_body, but texName c_darkload_maui gives them their own texture and
                        // icon paths.
                        skillAdds = new Dictionary<string, int>{
                            {"RevolvingShield", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "마우이 전사 갑옷", "Maui Warrior Armor", "c_darkload_maui", "0_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RevolvingShield", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "날카로운 상어이빨 부적", "Sharp Shark Tooth Charm", "c_darkload_maui", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RevolvingShield", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.1f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 21, "미친 광대 세트", "Crazy Clown Set" ) {
                star = 3,
                skillAdds = new Dictionary<string, int>{
                    {"RangeElectric", 4 }
                },
                statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.BAtkPow, 0.3f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "미친 광대 마스크", "Crazy Clown Mask", "c_darkload_pierro000", "pierro000_head")
                    {
                        // The set adds RangeElectric 4 and BAtkPow 0.3, and each piece adds
                        // BAtkPow 0.1. Pieces at l 1, 1 and 4 give set level 2, so the skill is
                        // Round(4.5) = 4 and the stat is 0.35.
                        skillAdds = new Dictionary<string, int>{
                            {"RangeElectric", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkPow, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "미친 광대 코스튬", "Crazy Clown Costume", "c_darkload_pierro000", "pierro000_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeElectric", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkPow, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "핏빛 스페이드 에이스", "Blood Spade ace", "c_darkload_pierro000",  string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeElectric", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.BAtkPow, 0.1f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 22, "밤까마귀 세트", "Night Crow Set" ) {
                star = 3,
                skillAdds = new Dictionary<string, int>{
                    {"Invisible", 4 }
                },
                statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.ExpMulti, 0.3f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "밤까마귀 투구", "Night Crow Mask", "c_darkload_pierro001", "pierro001_head")
                    {
                        // The pieces add Invisible 1 and ExpMulti 0.1, and the set adds Invisible
                        // 4 and ExpMulti 0.3. A piece at l 3 prints Invisible +3 and 20.
                        skillAdds = new Dictionary<string, int>{
                            {"Invisible", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.ExpMulti, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "밤까마귀 코스튬", "Night Crow Costume", "c_darkload_pierro001", "pierro001_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"Invisible", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.ExpMulti, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "밤까마귀 깃털", "Night Crow Feather", "c_darkload_pierro001", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"Invisible", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.ExpMulti, 0.1f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 23, "생존의 신 세트", "Survivor Set" ) {
                star = 4,
                skillAdds = new Dictionary<string, int>{
                    {"Invincible", 5 }
                },
                statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.HpRegen, 0.4f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "생존의 신 헬멧", "Survivor Helmet", "c_darkload_pubg", "pubg_head")
                    {
                        // The set skill is Invincible 5, while each piece adds RangeGuide 1, a key
                        // also used by the Goblin Set; GetDescripiton shows only the piece's key.
                        skillAdds = new Dictionary<string, int>{
                            {"RangeGuide", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.HpRegen, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "생존의 신 코스튬", "Survivor Costume", "c_darkload_pubg", "0_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeGuide", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.HpRegen, 0.1f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "후라이팬", "Frying Pan", "c_darkload_pubg", string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"RangeGuide", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.HpRegen, 0.1f},
                        },
                    }
                },
            },
            new Costume.Set.Info( 24, "스파르타 세트", "Spartan Set" ) {
                star = 4,
                skillAdds = new Dictionary<string, int>{

                },
                statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.BAtkPow, 1f}
                },

                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "스파르타 투구", "Spartan Helmet", "c_darkload_sparta", "sparta_head")
                    {
                        // The pieces have empty skillAdds, so their descriptions start with a
                        // newline before the Hp 30 line. The set has empty skillAdds and BAtkPow
                        // 1, which Set.GetStatMulti raises to 1.05 at set level 2.
                        skillAdds = new Dictionary<string, int>{
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.3f},
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "스파르타 갑옷", "Spartan Armor", "c_darkload_sparta", "sparta_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.3f},
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "전쟁의 여신 부적", "Goddess of War Amulet", "c_darkload_sparta",  string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                            {Character.Stat.Type.Hp, 0.3f},
                        },
                    }
                },
            },
             new Costume.Set.Info( 25, "신사의 품격 세트", "Gentleman Set" ) {
                star = 4,
                skillAdds = new Dictionary<string, int>{
                    {"MagnetCoin", 4 },
                    {"RangeIce", 4 }
                },
                statMultise=new Dictionary<Character.Stat.Type, float>{
                }
                ,
                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "신사의 중절모", "Gentleman Hat", "c_darkload_suit", "suit_head")
                    {
                        // Each piece adds MagnetCoin 1 and RangeIce 1 with no stats, and the set
                        // adds 4 of each with an empty statMultise. At set level 3 each set skill
                        // becomes Round(4 + 1) = 5.
                        skillAdds = new Dictionary<string, int>{
                            {"MagnetCoin", 1 },
                            {"RangeIce", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                        },
                    },
                    new Costume.Info(Costume.Type.Body, "신사의 슈트", "Gentleman Suit", "c_darkload_suit", "suit_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"MagnetCoin", 1 },
                            {"RangeIce", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                        },
                    },
                    new Costume.Info(Costume.Type.Accesary, "신사의 금장 손목시계", "Gentleman Golden Watch", "c_darkload_suit",  string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"MagnetCoin", 1 },
                            {"RangeIce", 1 }
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>{
                        },
                    }
                },
            },



            new Costume.Set.Info( 26, "프로레슬러 세트", "Pro Wrestler Set" ) {
                star = 5,
                skillAdds = new Dictionary<string, int>{
                    {"DefenseUp", 3 },
                },
                statMultise=new Dictionary<Character.Stat.Type, float>{
                    {Character.Stat.Type.Hp, 0.8f},
                    {Character.Stat.Type.SAtkDuration, 0.5f}
                },
                costumes = new List<Costume.Info>
                {
                    new Costume.Info( Costume.Type.Head, "프로레슬러 마스크", "Pro Wrestler Mask", "c_darkload_wrestler", "0_head")
                    {
                        // This is the only set with two stat entries, at both the set and the
                        // piece level. Pieces add Reflect 1, Hp 0.2 and SAtkDuration 0.05, while
                        // the set adds DefenseUp 3, Hp 0.8 and SAtkDuration 0.5. A piece at l 2
                        // prints Reflect +2, then 25 and 10 on separate lines.
                        skillAdds = new Dictionary<string, int>{
                            {"Reflect", 1 },
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>
                        {
                            {Character.Stat.Type.Hp, 0.2f},
                            {Character.Stat.Type.SAtkDuration, 0.05f}
                        }

                    },
                    new Costume.Info(Costume.Type.Body, "프로레슬러 팬츠", "Pro Wrestler Pants", "c_darkload_wrestler", "0_body")
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"Reflect", 1 },
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>
                        {
                            {Character.Stat.Type.Hp, 0.2f},
                            {Character.Stat.Type.SAtkDuration, 0.05f}
                        }
                    },
                    new Costume.Info(Costume.Type.Accesary, "미친 매운맛 고추", "Ultra Spicy Chili", "c_darkload_wrestler",  string.Empty)
                    {
                        skillAdds = new Dictionary<string, int>{
                            {"Reflect", 1 },
                        },
                        statMultise=new Dictionary<Character.Stat.Type, float>
                        {
                            {Character.Stat.Type.Hp, 0.2f},
                            {Character.Stat.Type.SAtkDuration, 0.05f}
                        }
                    }
                }
            },
        };
    }
}
