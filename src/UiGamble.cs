/*
 * Runs the reward box screen. ShowBox opens the screen with the box button and parks the cards
 * below view. Tapping the box calls ShowCards, which rolls a reward for each of four cards and
 * slides them into a two-by-two grid. Each card gets a callback that grants its reward when it is
 * revealed, every reveal reports back through OnOpenCard, and the close button appears after the
 * fourth. OnClick_close slides the cards away, hides the screen and then runs the callback given
 * to ShowBox.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Linq;
using System;

public class UiGamble : MonoBehaviour
{
    public static UiGamble ins;

    [SerializeField]
    Button btn_box;
    [SerializeField]
    Button btn_close;

    [SerializeField]
    RectTransform rootRt;

    /// <summary>
    /// Only element 0 is set up in the scene; Awake fills the other slots with clones of it, and
    /// ShowCards uses slots 0 to 3, so the array needs at least four entries.
    /// </summary>
    public UiGambleItem[] uiItems;

    Action actOnClose;

    int openCardCnt = 0; // close 버튼을 위한 카운터

    void Awake()
    {
        ins = this;

        for (int i = 1; i < uiItems.Length; i++)
        {
            uiItems[i] = Instantiate(uiItems[0]);
            uiItems[i].rt.SetParent(rootRt);
            uiItems[i].rt.SetSiblingIndex(i + 1);
            uiItems[i].rt.localScale = Vector3.one;
        }

        rootRt.gameObject.SetActive(false);
    }

    public void OnOpenCard()
    {
        openCardCnt++;
        // Four matches the four cards dealt in ShowCards; ShowBox resets the counter for each new
        // box.
        if (openCardCnt >= 4)
            btn_close.gameObject.SetActive(true);
    }

    public void ShowBox(Action _actOnClose = null)
    {
        actOnClose = _actOnClose;

        openCardCnt = 0;

        rootRt.gameObject.SetActive(true);
        btn_box.gameObject.SetActive(true);
        btn_close.gameObject.SetActive(false);

        LeanTween.scale(btn_box.gameObject, Vector3.one * 1.3f, 0.4f).setEasePunch();

        for (int i = 0; i < uiItems.Length; i++)
        {
            // At -2000 every card sits below the visible area until ShowCards moves it in.
            uiItems[i].rt.anchoredPosition = new Vector2(0f, -2000f);
        }
    }

    public void ShowCards()
    {
        btn_box.gameObject.SetActive(false);
        rootRt.gameObject.SetActive(true);
        
        // A record of 400 gives a range of 60 to 120 coins; a record of 100 gives 30, which is
        // raised to the floor of 50, so the range is 25 to 50.
        float maxDist = Mathf.Max(50f, User.ins.records[User.Record.Id.MaxDist].Get() * 0.3f);
        float minDist = maxDist * 0.5f;

        for (int i = 0; i < 4; i++)
        {
            var uiItem = uiItems[i];
            // Below 0.5 gives coins, 0.5 to 0.75 a consumable and 0.75 and up a costume, so the
            // odds are 50, 25 and 25 percent.
            float rand = UnityEngine.Random.Range(0f, 1f);

            uiItem.rt.anchoredPosition = new Vector2(0, -1000f);

            // 코인 아이템
            if (rand < 0.5f)
            {
                float coin = Mathf.Round(UnityEngine.Random.Range(minDist, maxDist));
                // uiItem, coin and the other reward values are declared inside the loop, so each
                // card's callback keeps its own reward.
                uiItem.Init(coin, () =>
                {
                    if (LobbyManager.ins)
                    {
                        // Coins go into the save here only while the lobby exists; if a GM
                        // instance exists, it is told through OnGetCoin.
                        User.ins.s.coin += coin;
                        LobbyManager.ins.OnCoinChanged();
                    }

                    if (GM.ins)
                        GM.ins.OnGetCoin(coin);
                });
            }
            // 소모아이템
            else if (rand < 0.75f)
            {
                // Random.Range with integers excludes the upper bound, so any index of
                // Consumable.infos can come up.
                int idx = UnityEngine.Random.Range(0, Consumable.infos.Count);
                Consumable consumable = Consumable.infos[idx];

                uiItem.Init(consumable, () =>
                {
                    Consumable userConsumable = User.ins.s.consumables.Find(x => x.id == consumable.id);

                    if (userConsumable == null)
                    {
                        userConsumable = new Consumable(consumable.id, consumable.q, "", "", "", "");
                        User.ins.s.consumables.Add(userConsumable);
                        UiConsumableIng.ins.AddConsumable(userConsumable);
                    }
                    else
                    {
                        // Owning the item already adds one to its stack; otherwise the user's list
                        // gets its own copy of the shared info object, with its quantity.
                        userConsumable.q += 1;
                        UiConsumableIng.ins.AddConsumable(userConsumable);
                    }
                });
            }
            // 코스튬
            else
            {
                int setInfoInfosCnt = Costume.infos.Count;
                int setIdx = UnityEngine.Random.Range(0, setInfoInfosCnt);

                // Only the first three costumes of a set can be drawn, so every set needs at least
                // three.
                int costumeCnt = 3;
                int costumeIdx = UnityEngine.Random.Range(0, costumeCnt);

                var setInfo = Costume.infos[setIdx];
                var cInfo = setInfo.costumes[costumeIdx];

                // Only an entry marked in use counts as owned here; a stored, unused entry is
                // handled in the else branch.
                var userCosS = User.ins.s.characterS.costumeSs.Find(x => x.setId == setInfo.id && x.type == cInfo.type && x.use);

                bool haveItAready = userCosS != null; // 이미 사용중:true 또는 미사용으로 갖고있음:false.
                // The integer range excludes 15, so progress is 5 to 14.
                int lProgress = UnityEngine.Random.Range(5, 15);

                uiItem.Init(setInfo, cInfo, lProgress, () =>
                {
                    // 이미 보유중이면 현재 레벨 진행치에 progress를 올림
                    if (haveItAready)
                    {
                        if (LobbyManager.ins)
                        {
                            // With progress at 3 and a roll of 8, the total reaches 11, so the
                            // level goes up by one and progress restarts from 0, dropping the
                            // extra 1.
                            userCosS.lProgress += lProgress;

                            if (userCosS.lProgress >= 10)
                            {
                                userCosS.lProgress = 0;
                                userCosS.l++;

                                // Reaching level 1 shows the new badge, and any higher level shows
                                // the level up badge.
                                if (userCosS.l == 1)
                                    uiItem.ShowNotice(true, false);
                                else
                                    uiItem.ShowNotice(false, true);
                            }
                        }
                    }
                    // 없는 코스튬이면 유저에 코스튬 정보 추가
                    else
                    {
                        // A stored entry is reactivated and keeps its level; with none, a new
                        // entry starts at level 1 and unequipped.
                        var storedCosS = User.ins.s.characterS.costumeSs.Find(x => x.setId == setInfo.id && x.type == cInfo.type && !x.use);

                        if (storedCosS == null)
                        {
                            var userCosInfo = new Costume.S();
                            userCosInfo.setId = setInfo.id;
                            userCosInfo.type = cInfo.type;
                            userCosInfo.l = 1;
                            userCosInfo.use = true;
                            userCosInfo.isEquiped = false;

                            User.ins.s.characterS.costumeSs.Add(userCosInfo);
                        }
                        else
                            storedCosS.use = true;
                    }

                    if (LobbyManager.ins)
                    {
                        UiLobby.ins.UpdateAllCostumeSetLis();
                    }

                    // Rewrites the card text from the user's entry, now that the reward has been
                    // applied.
                    uiItem.UpdateDescription();
                });
            }
        }

        // Ignoring time scale lets the cards move even while the game's time scale is 0.
        LeanTween.move(uiItems[0].rt, new Vector2(-300, 480f), 0.2f).setIgnoreTimeScale(true);
        LeanTween.move(uiItems[1].rt, new Vector2(300f, 480f), 0.2f).setIgnoreTimeScale(true);
        LeanTween.move(uiItems[2].rt, new Vector2(-300, -365f), 0.2f).setIgnoreTimeScale(true);
        LeanTween.move(uiItems[3].rt, new Vector2(300f, -365f), 0.2f).setIgnoreTimeScale(true);
    }

    public void OnClick_box()
    {
        ShowCards();
    }

    public void OnClick_close()
    {
        LeanTween.move(uiItems[0].rt, new Vector2(0, -2000f), 0.1f).setIgnoreTimeScale(true);
        LeanTween.move(uiItems[1].rt, new Vector2(0, -2000f), 0.1f).setIgnoreTimeScale(true);
        LeanTween.move(uiItems[2].rt, new Vector2(0, -2000f), 0.1f).setIgnoreTimeScale(true);
        // All four tweens last 0.1 seconds, so only the last one needs the completion that hides
        // the screen and runs the close callback.
        LeanTween.move(uiItems[3].rt, new Vector2(0, -2000f), 0.1f).setIgnoreTimeScale(true).setOnComplete(() =>
        {
            rootRt.gameObject.SetActive(false);

            if (actOnClose != null)
                actOnClose();
        });
    }
}
