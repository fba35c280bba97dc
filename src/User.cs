/*
 * Holds the single persistent user object: save data, a record lookup and the current quest. Awake
 * keeps the first instance across scene loads and destroys any later one. OnLoadComplete must run
 * after s is filled. It can swap in a test save, indexes records by id and picks the current
 * quest. Record.Set keeps best values and completes the current quest when its target is reached,
 * which moves curQuest on.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

public class User : MonoBehaviour
{
    public static User ins;
    public S s;

    [HideInInspector]
    public bool isApplyCostumeWithStat;

    [HideInInspector]
    public Dictionary<Record.Id, Record> records;
    [HideInInspector]
    public Quest curQuest;
    bool isSaving;


    [SerializeField]
    bool useTestS;
    [SerializeField, ShowIf("useTestS", true)]
    string testS;

    /// <summary>
    /// Keeps the first instance alive across scenes. A later copy destroys its whole GameObject, so
    /// nothing else on that object survives.
    /// </summary>
    private void Awake()
    {
        if (ins == null)
        {
            DontDestroyOnLoad(gameObject);
            ins = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// With useTestS, the test JSON is merged against the current s through Deserialze.
    /// Dictionary.Add throws on a duplicate record id, so each id may appear only once in
    /// s.records.
    /// </summary>
    public void OnLoadComplete()
    {
        if (useTestS)
        {
            s = s.Deserialze(testS);
        }

        records = new Dictionary<Record.Id, Record>();
        for (int i = 0; i < s.records.Count; i++)
        {
            records.Add(s.records[i].id, s.records[i]);
        }

        UpdateQuest();
    }

    /// <summary>
    /// Picks the first quest in list order that is not complete. If every quest is complete,
    /// curQuest keeps its previous value.
    /// </summary>
    public void UpdateQuest()
    {
        for (int i = 0; i < s.quests.Count; i++)
        {
            if (!s.quests[i].cpl)
            {
                curQuest = s.quests[i];
                break;
            }
        }
    }


    [System.Serializable]
    public class S
    {
        public string playerName;
        public float coin;
        public float adBox;
        public int freeAdCnt;
        public bool isAdDisabled;
        public bool isTutoDone;
        /// <summary>
        /// Starts at 1, so a save without this value leaves coin gains unscaled.
        /// </summary>
        public float coinMultiByIap = 1;
        public DateTime nextAdBoxOpenTime;

        public Character.S characterS;
        public List<Consumable> consumables;
        public List<Record> records;
        public List<Quest> quests;

        /// <summary>
        /// Called on the default data, whose stats and quests serve as the template. Stats and
        /// quests are paired by list index, so reordering the defaults pairs them with the wrong
        /// saved entries. For each stat, the saved level data is kept while i, lvFactor, min and
        /// max come from the defaults. Quests keep only their saved completed and rewarded flags,
        /// because their other fields are not serialized.
        /// </summary>
        public S Deserialze(string data)
        {
            var dataS = JsonConvert.DeserializeObject<S>(data);
            ///기존 데이터는 그대로 적용하고 스텟이 변경되었을 경우 그 값만 변경해줌.
            // Stats are paired by index as quests are below; stats missing from an older save are
            // added from the defaults.
            for (int i = 0; i < characterS.stats.Count; i++)
            {
                var cur = characterS.stats[i];
                if (i >= dataS.characterS.stats.Count)
                {
                    dataS.characterS.stats.Add(cur);
                    continue;
                }
                var loaded = dataS.characterS.stats[i];
                loaded.i = cur.i;
                loaded.lvFactor = cur.lvFactor;
                loaded.min = cur.min;
                loaded.max = cur.max;
            }
            // A save without quests gets an empty list, so every default quest is then added as
            // new.
            if (dataS.quests == null)
            {
                dataS.quests = new List<Quest>();
            }
            for (int i = 0; i < quests.Count; i++)
            {
                var cur = quests[i];
                if (i < dataS.quests.Count)
                {
                    var loaded = dataS.quests[i];
                    loaded.recordId = cur.recordId;
                    loaded.targetVal = cur.targetVal;
                    loaded.rewardType = cur.rewardType;
                    loaded.rewardVal = cur.rewardVal;
                }
                else
                {
                    dataS.quests.Add(cur);
                }
            }
            return dataS;
        }
    }

    [System.Serializable]
    public class Record
    {
        public Id id;
        [ReadOnly]
        public float val;

        /// <summary>
        /// Only a strictly higher value is stored, and only then is the quest checked. For example,
        /// with val 10, Set(8) returns false and changes nothing. Set(12) stores 12 and completes a
        /// matching quest whose target is 12 or less.
        /// </summary>
        public bool Set(float _val)
        {
            if (_val > val)
            {
                val = _val;
                var quest = User.ins.curQuest;
                if (quest != null)
                {
                    if (quest.recordId == id && val >= quest.targetVal)
                    {
                        quest.cpl = true;
                        User.ins.UpdateQuest();
                    }
                }
                return true;
            }
            return false;
        }
        public float Get()
        {
            return val;
        }

        public enum Id
        {
            MaxDist, TotalDmg, MaxDmg, MaxCombo, Rate
        }

    }

    /// <summary>
    /// Only cpl and rwd go into the JSON. Goal and reward fields are restored from the defaults in
    /// Deserialze.
    /// </summary>
    [System.Serializable]
    public class Quest
    {
        [HorizontalGroup("H", 0, 0, 0, 0), HideLabel]
        [JsonIgnore]
        public Record.Id recordId;
        [HorizontalGroup("H", 0, 0, 0, 0), HideLabel]
        [JsonIgnore]
        public float targetVal;

        [HorizontalGroup("H", 0, 0, 0, 0), HideLabel]
        [JsonIgnore]
        public RewardType rewardType;
        [HorizontalGroup("H", 0, 0, 0, 0), HideLabel]
        [JsonIgnore]
        public float rewardVal;

        [HorizontalGroup("H", 0, 0, 0, 0), HideLabel]
        public bool cpl;
        [HorizontalGroup("H", 0, 0, 0, 0), HideLabel]
        public bool rwd;

        public Quest(Record.Id _recordId, float _targetVal, RewardType _rewardType, float _rewardVal)
        {
            recordId = _recordId;
            rewardType = _rewardType;
            targetVal = _targetVal;
            rewardVal = _rewardVal;
        }
        public enum RewardType
        {
            Coin, Cube
        }
    }

    /// <summary>
    /// Clears every PlayerPrefs key, not only this user's save.
    /// </summary>
    [Button(ButtonSizes.Small)]
    public void DeleteAllSave()
    {
        PlayerPrefs.DeleteAll();
    }

    [Button(ButtonSizes.Small)]
    void SetCostumeLv0()
    {
        DeleteAllSave();
        // Starts at index 3, so the first three costumes keep their levels.
        for (int i = 3; i < s.characterS.costumeSs.Count; i++)
        {
            s.characterS.costumeSs[i].l = 0;
        }
    }
    [Button(ButtonSizes.Small)]
    void SetCostumeLv1()
    {
        DeleteAllSave();
        for (int i = 3; i < s.characterS.costumeSs.Count; i++)
        {
            s.characterS.costumeSs[i].l = 1;
        }
    }
    [Button(ButtonSizes.Small)]
    void SetStatLv1()
    {
        DeleteAllSave();
        for (int i = 0; i < s.characterS.stats.Count; i++)
        {
            s.characterS.stats[i].l = 1;
        }
    }
    [Button(ButtonSizes.Small)]
    void SetStatLvBeforeMax()
    {
        DeleteAllSave();
    }

    /// <summary>
    /// Returns the Android app's internal files directory path by calling getFilesDir on the
    /// current activity. It relies on Android Java classes, so it only works in an Android player.
    /// </summary>
    string GetInternalPath()
    {
        var cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
        return activity.Call<AndroidJavaObject>("getFilesDir").Call<string>("getPath");
    }
}
