/*
 * Drives the activity screen. It builds one menu button per entry of GData.mActivityList, shows
 * the selected entry's schedule and cost type, and builds a reward info page on demand. It also
 * opens a consume panel that compares each required cost with what the player holds, and sends
 * activity, leaderboard and start requests over Com_Socket. All derived properties (CurActivityID,
 * ActivityData, ActivityKind, CurActOnOff) read through mCurIdx, so mCurIdx must be set before any
 * of them is used. OnLoadComplete has to run first because the other methods clone the template
 * objects and write to the labels it looks up. SetInfo and B_CloseInfo work as a pair: rows built
 * by the first are destroyed only by the second.
 */
using UnityEngine;
using System.Collections.Generic;


// 活動
//
public class UI023_Activity : UISingleton<UI023_Activity>
{
    /// <summary>
    /// Counter used as the name of each generated info-page row; SetInfo starts from this value and
    /// resets it to 15 when done, and as a byte it wraps past 255.
    /// </summary>
    byte mInitNO = 13;
    /// <summary>
    /// Gate for OnShow: its body runs only while this is false, and it sets the flag to true, so
    /// only the first OnShow call on an instance builds or clears the menu.
    /// </summary>
    bool isOpenrd = false;
    /// <summary>
    /// Index into GData.mActivityList for the selected activity; every derived property below reads
    /// through it.
    /// </summary>
    int mCurIdx = 0;
    /// <summary>
    /// Position in ActivityData.Parameter for the next kind-4, low-1 reward row; GetConditionStr
    /// advances it and B_CloseInfo resets it to 0.
    /// </summary>
    int mTemp = 0;
    /// <summary>
    /// Reads the list entry at mCurIdx, so it throws if the list is empty or mCurIdx is out of
    /// range.
    /// </summary>
    public ushort CurActivityID
    {
        get { return GData.mActivityList[mCurIdx].ActivityID; }
    }
    public TActivityData ActivityData
    {
        get { return GFunction.GetActivityData(CurActivityID); }
    }
    public ActivityKind ActivityKind
    {
        get { return (ActivityKind)ActivityData.ActKind; }
    }
    byte CurActOnOff
    {
        get { return GData.mActivityList[mCurIdx].OnOff; }
    }
    int ActivityNum
    {
        get { return GData.mActivityList.Count; }
    }
    /// <summary>
    /// Upper end of a range of eight IDs starting at Parameter[0]; for example, Parameter[0] = 100
    /// gives MinSgID 100 and MaxSgID 107, and the ushort cast truncates larger sums.
    /// </summary>
    ushort MaxSgID
    {
        get { return (ushort)(ActivityData.Parameter[0] + 7); }
    }
    ushort MinSgID
    {
        get { return (ushort)(ActivityData.Parameter[0]); }
    }

    // GameObject

    GameObject mLeaderBoardBtn;
    GameObject mRewardTitleObj;
    GameObject mRewardMObj;
    GameObject mInfoMObj;
    GameObject mActMObj;
    GameObject mInfoPageObj;
    GameObject mLastMark;
    GameObject mEmptyColumnMObj;
    GameObject mContentObj;
    GameObject mConsumePanelObj;
    GameObject mConsumeConfirmBtn;
    Transform mMenuContain;
    UITable mModelContain;
    UILabel mContentLabel;
    /// <summary>
    /// Five shortage markers and labels used by OpenConsumePanel, one per consume slot, so
    /// ConsumeAy must have no more than five entries.
    /// </summary>
    GameObject[] mLackObj = new GameObject[5];
    UILabel[] mLackLabel = new UILabel[5];

    UILabel[] mListLabel = new UILabel[6];
    /// <summary>
    /// Menu buttons cloned by UpdateList; OnShow(false) destroys them.
    /// </summary>
    List<GameObject> mDynamicListObjList = new List<GameObject>();
    /// <summary>
    /// Rows cloned into the info table by SetInfo; B_CloseInfo destroys them.
    /// </summary>
    List<GameObject> mDynamicInfoObjList = new List<GameObject>();

    //----------------------------------------------------------
    #region initialize
    //  add list

    void UpdateList()
    {
        GameObject go;
        // idx counts only the buttons placed, while the button name uses the list index i, so
        // entries with ID 0 leave no gap on screen but keep their list index as the name.
        int idx = 0;
        for (int i = 0; i < ActivityNum; i++)
        {
            if (GData.mActivityList[i].ActivityID != 0)
            {
                go = Instantiate(mActMObj) as GameObject;
                go.name = i.ToString();
                go.transform.parent = mMenuContain;
                go.transform.localScale = Vector3.one;
                // Stacks buttons 120 units apart from y = 190; for example, the third placed
                // button sits at 190 - 240 = -50.
                go.transform.localPosition = new Vector3(-230, 190 - 120 * idx, 0);
                idx++;

                // SetListBtn also fills the detail area for the button named "0", so selection
                // state depends on the name having been assigned above.
                SetListBtn(go, GData.mActivityList[i].ActivityID, GData.mActivityList[i].OnOff);
                AddBtnEvent(go, "B_ActivityInfo");
                mDynamicListObjList.Add(go);
            }
        }

        // With an empty list the content area is hidden; UpdateListInfo(0, 0) then returns at once
        // because 0 >= ActivityNum.
        if (ActivityNum == 0)
        {
            GameObjectUtil.SetGobjActive(mContentObj, false);
            UpdateListInfo(0, 0);
        }
    }

    void SetListBtn(GameObject go, ushort actid, byte onoff)
    {
        // Guards the direct lookup below; UpdateList already filters ID 0.
        if (actid == 0)
            return;

        TActivityData TempActData = GFunction.GetActivityData(actid);

        // icon
        GameObjectUtil.FindChildGameObjectByName(go, "imgIcon").GetComponent<UISprite>().spriteName = "Act_" + StringUtil.PadLeftZero(TempActData.IconID, 2);

        // lblName
        GameObjectUtil.FindChildGameObjectByName(go, "lblName").GetComponent<UILabel>().text = GFunction.GetActivityStr(actid, ActivityStrKind.Name);

        // New
        if (onoff == 0)
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(go, "New"), false);

        // cd
        UILabel time = GameObjectUtil.FindChildGameObjectByName(go, "L0").GetComponent<UILabel>();
        // RestrictKind picks the restriction caption: 0 shows nothing, 1 and 3 format RestrictPara
        // as a number, 2 names an exploration stage, and any other value leaves the label
        // unchanged.
        if (TempActData.RestrictKind == 0)
        {
            time.text = string.Empty;
        }
        else if (TempActData.RestrictKind == 1)
        {
            time.text = string.Format(GFunction.GetCommStr(10023), TempActData.RestrictPara);
        }
        else if (TempActData.RestrictKind == 2)
        {
            TExploData temp = GFunction.GetExploData((ushort)TempActData.RestrictPara);
            string name = string.Empty;

            // The ranges are tested from highest to lowest, so the first match picks the prefix;
            // for example, Id 23500 fails > 24000, passes > 23000 and gets string 10162, while Id
            // 1000 or below leaves the prefix empty.
            if (temp.Id > 26000)
            {
                name = GFunction.GetCommStr(10165);
            }
            else if (temp.Id > 25000)
            {
                name = GFunction.GetCommStr(10164);
            }
            else if (temp.Id > 24000)
            {
                name = GFunction.GetCommStr(10163);
            }
            else if (temp.Id > 23000)
            {
                name = GFunction.GetCommStr(10162);
            }
            else if (temp.Id > 22000)
            {
                name = GFunction.GetCommStr(10161);
            }
            else if (temp.Id > 21000)
            {
                name = GFunction.GetCommStr(10160);
            }
            else if (temp.Id > 2000)
            {
                name = GFunction.GetCommStr(10017);
            }
            else if (temp.Id > 1000)
            {
                name = GFunction.GetCommStr(10158);
            }

            // The prefix and the stage name are joined before formatting, so the format string
            // takes one argument.
            time.text = string.Format(GFunction.GetCommStr(10024), name + temp.Name);
        }
        else if (TempActData.RestrictKind == 3)
        {
            time.text = string.Format(GFunction.GetCommStr(10157), TempActData.RestrictPara);
        }

        // Show first list info
        if (go.name.Equals("0"))
        {
            // Only the entry at list index 0 is named "0", so it fills the detail area and holds
            // the selection mark at first; every other button's mark is hidden.
            UpdateListInfo(0, onoff);
            mLastMark = GameObjectUtil.FindChildGameObjectByName(go, "S0");
        }
        else
        {
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(go, "S0"), false);
        }
    }

    void UpdateListInfo(int idx, byte onoff)
    {
        // Rejects OnOff values above 1 and indexes past the list end, leaving mCurIdx and the
        // labels unchanged.
        if (onoff > 1 || idx >= ActivityNum) return;

        mCurIdx = idx;
        // Double negation: the leaderboard button is shown only for EKING, CHEER, GBAT and GKING.
        GameObjectUtil.SetGobjActive(mLeaderBoardBtn, !(ActivityKind != ActivityKind.EKING &&
                                                    ActivityKind != ActivityKind.CHEER &&
                                                    ActivityKind != ActivityKind.GBAT &&
                                                    ActivityKind != ActivityKind.GKING));
        mListLabel[0].text = GFunction.GetActivityStr(CurActivityID, ActivityStrKind.Name);

        // Date

        if (ActivityKind == ActivityKind.SPK)
        {
            // SPK shows fixed captions and only the hour fields (index 3) of its start and end
            // dates.
            mListLabel[1].text = GFunction.GetCommStr(10215);
            mListLabel[2].text = StringUtil.PadLeftZero(ActivityData.AvailableDate[3], 2) + " : 00";
            mListLabel[3].text = GFunction.GetCommStr(10216);
            mListLabel[4].text = StringUtil.PadLeftZero(ActivityData.RemoveDate[3], 2) + " : 00";
        }
        else
        {
            if (ActivityData.AvailableDate[0] == 0)
            {
                // A zero at index 0 means no year is stored, so index 1 selects a caption string
                // by offset; for example, AvailableDate[1] = 2 reads string 10105.
                mListLabel[1].text = GFunction.GetCommStr(ActivityData.AvailableDate[1] + 10103);
                mListLabel[2].text = StringUtil.PadLeftZero(ActivityData.AvailableDate[3], 2) + " : 00";
                mListLabel[3].text = GFunction.GetCommStr(ActivityData.RemoveDate[1] + 10103);
                mListLabel[4].text = StringUtil.PadLeftZero(ActivityData.RemoveDate[3], 2) + " : 00";
            }
            else
            {
                // Otherwise index 0..2 are written out as a date through GetActivityDate.
                mListLabel[1].text = GetActivityDate(ActivityData, true);
                mListLabel[2].text = StringUtil.PadLeftZero(ActivityData.AvailableDate[3], 2) + " : 00";
                mListLabel[3].text = GetActivityDate(ActivityData, false);
                mListLabel[4].text = StringUtil.PadLeftZero(ActivityData.RemoveDate[3], 2) + " : 00";
            }
        }

        // act type
        if (ActivityData.ConsumeAy[0].rewardKind > 0)
        {
            // A nonzero first consume kind means the activity has a cost; kinds above 11,
            // excluding SPK, get caption 10180 and the rest 10181.
            if (ActivityData.ActKind > 11 && ActivityKind != ActivityKind.SPK)
                mListLabel[5].text = GFunction.GetCommStr(10180);
            else
                mListLabel[5].text = GFunction.GetCommStr(10181);
        }
        else
        {
            mListLabel[5].text = string.Empty;
        }
    }

    void SetInfo()
    {
        // act info

        mContentLabel.text = GFunction.GetActivityStr(CurActivityID, ActivityStrKind.Content);

        // reward list

        if (ActivityKind != ActivityKind.EKING &&
            ActivityKind != ActivityKind.CHEER &&
            ActivityKind != ActivityKind.SPK &&
            ActivityKind != ActivityKind.GBAT &&
            ActivityKind != ActivityKind.GKING)
        {
            // Kinds other than the five listed get no reward rows, only a table re-layout.
            mModelContain.repositionNow = true;
            return;
        }

        // Fixed header: spacer, reward column, spacer; each call is named with the current
        // counter, which is then advanced.
        ProduceEmptyColumn();
        mInitNO++;

        ProduceRewardColumn(mInitNO);
        mInitNO++;

        TActReward[] RewardAy = ActivityData.RewardAy;

        ProduceEmptyColumn();
        mInitNO++;

        // Rewards are grouped by runs of equal RewardKind: a new run adds a spacer, a title and a
        // content row, and a repeated kind adds only a content row; for example, kinds [1,1,2]
        // give spacer, title, row, row, spacer, title, row.
        for (int i = 0; i < RewardAy.Length; i++)
        {
            if (i == 0)
            {
                ProduceEmptyColumn();           // add column
                mInitNO++;

                ProduceRewardTitle(mInitNO, GetPrizeStr(RewardAy[i].RewardKind));
                mInitNO++;

                ProduceRewardContent(mInitNO, GetConditionStr(RewardAy[i].RewardKind, RewardAy[i].Low, RewardAy[i].High), RewardAy[i].RewardBagID);
                mInitNO++;
            }
            else
            {
                // Only neighbouring entries are compared, so a kind that reappears after another
                // kind starts a new titled group.
                if (RewardAy[i].RewardKind == RewardAy[i - 1].RewardKind)
                {
                    ProduceRewardContent(mInitNO, GetConditionStr(RewardAy[i].RewardKind, RewardAy[i].Low, RewardAy[i].High), RewardAy[i].RewardBagID);
                    mInitNO++;
                }
                else
                {
                    ProduceEmptyColumn();           // add column
                    mInitNO++;

                    ProduceRewardTitle(mInitNO, GetPrizeStr(RewardAy[i].RewardKind));
                    mInitNO++;

                    ProduceRewardContent(mInitNO, GetConditionStr(RewardAy[i].RewardKind, RewardAy[i].Low, RewardAy[i].High), RewardAy[i].RewardBagID);
                    mInitNO++;
                }
            }
        }

        // The counter is reset only here, so any later call starts naming at 15.
        mInitNO = 15;
        // Asks the UITable to lay out the rows added above.
        mModelContain.repositionNow = true;
    }

    void ProduceRewardColumn(byte no)
    {
        // Clones the reward-column template into the table and tracks it in mDynamicInfoObjList
        // for later destruction.
        GameObject go = Instantiate(mRewardTitleObj) as GameObject;
        go.transform.parent = mModelContain.gameObject.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.name = no.ToString();

        mDynamicInfoObjList.Add(go);
    }

    void ProduceRewardTitle(byte no, string text)
    {
        // The row name comes from mInitNO rather than no; at every call in SetInfo the two are
        // equal.
        GameObject go = Instantiate(mInfoMObj) as GameObject;
        go.transform.parent = mModelContain.gameObject.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        GameObjectUtil.FindChildGameObjectByName(go, "L0").GetComponent<UILabel>().text = text;
        go.name = mInitNO.ToString();

        mDynamicInfoObjList.Add(go);
    }

    void ProduceRewardContent(byte no, string text, ushort rewardbagid)
    {
        GameObject go = Instantiate(mRewardMObj) as GameObject;
        go.transform.parent = mModelContain.gameObject.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.name = mInitNO.ToString();

        GameObjectUtil.FindChildGameObjectByName(go, "Label").GetComponent<UILabel>().text = text;
        // Each bag entry fills slot "reward1", "reward2" and so on in order, so the template must
        // have at least as many slots as the bag has entries.
        TRewardData[] rd = GetRewardBagData(rewardbagid);

        for (int i = 0; i < rd.Length; i++)
        {
            GameObject reasr = GameObjectUtil.FindChildGameObjectByName(go, "reward" + (i + 1));
            GFunction.SetReward(reasr, rd[i].rewardKind, rd[i].rewardPraAy[0], rd[i].rewardPraAy[1]);
            // The slot is renamed so the click handlers can read it back: HeroCard becomes "id_1",
            // NormalCard "id_count", and PrizeBag the bare id; other kinds get no click handler.
            if (rd[i].rewardKind == (byte)ERewardKind.HeroCard)
            {
                AddBtnEvent(reasr, "B_RewardDetail");
                reasr.name = string.Format("{0}_{1}", rd[i].rewardPraAy[0], 1);
            }
            else if (rd[i].rewardKind == (byte)ERewardKind.NormalCard)
            {
                AddBtnEvent(reasr, "B_RewardDetail");
                reasr.name = string.Format("{0}_{1}", rd[i].rewardPraAy[0], rd[i].rewardPraAy[1]);
            }
            else if (rd[i].rewardKind == (byte)ERewardKind.PrizeBag)
            {
                AddBtnEvent(reasr, "B_BagDetail");
                reasr.name = rd[i].rewardPraAy[0].ToString();
            }
        }

        mDynamicInfoObjList.Add(go);
    }

    void ProduceEmptyColumn()
    {
        GameObject go = Instantiate(mEmptyColumnMObj) as GameObject;
        go.transform.parent = mModelContain.gameObject.transform;
        // The 20x20 scale turns the template into a spacer between groups.
        go.transform.localScale = new Vector3(20, 20, 1);
        go.transform.localPosition = Vector3.zero;
        go.name = mInitNO.ToString();

        mDynamicInfoObjList.Add(go);
    }

    TRewardData[] GetRewardBagData(ushort rewardbagid)
    {
        // An unknown bag ID, or a null dictionary, falls back to the PrizeAy of a freshly
        // constructed TRewardBag(true) instead of throwing.
        if (GData.mRewardBagDataDic != null && GData.mRewardBagDataDic.ContainsKey(rewardbagid))
        {
            return GData.mRewardBagDataDic[rewardbagid].PrizeAy;
        }
        else
        {
            return new TRewardBag(true).PrizeAy;
        }
    }

    string GetActivityDate(TActivityData data, bool isop)
    {
        byte[] temp;

        if (isop)
            temp = data.AvailableDate;
        else
            temp = data.RemoveDate;

        // Index 0 is written after a literal "20" as the year, followed by index 1 and index 2.
        return string.Format("20{0} / {1} / {2}", temp[0], temp[1], temp[2]);
    }

    string GetPrizeStr(byte kind)
    {
        // Kinds 0..3 map to strings 10024..10027, kind 4 to 10102, and higher kinds to 10178 +
        // kind; for example, kind 5 reads 10183.
        if (kind < 4)
            return GFunction.GetCommStr(10024 + kind);
        else if (kind == 4)
            return GFunction.GetCommStr(10102);
        else
            return GFunction.GetCommStr(10178 + kind);
    }

    string GetConditionStr(byte kind, uint low, uint high)
    {
        // Kinds 1, 4 and 6 are ranges with a shared prefix string; kinds 2 and 5 are amounts;
        // every other kind gives an empty string.
        if (kind == 1 || kind == 4 || kind == 6)
        {
            // A kind-4 row with low == 1 names a character: the card ID is taken from
            // Parameter[mTemp], so successive such rows use Parameter entries in order.
            if (kind == 4 && low == 1)
            {
                string name = string.Empty;
                // If Parameter runs out, the name stays empty but the row is still built.
                if (mTemp < ActivityData.Parameter.Length)
                {
                    TCardData TempData = GCardSys.GetCardData((ushort)ActivityData.Parameter[mTemp]);
                    name = GFunction.GetCharacterName(TempData.npcId);
                }
                string str = GFunction.GetCommStr(10028) + low + string.Format(GFunction.GetCommStr(10125), name);
                
                // Advanced on every such call, including ones past the Parameter end; B_CloseInfo
                // resets it so the next info page starts from entry 0.
                mTemp++;
                return str;
            }
            else
            {
                // A real range shows "low ~ high", while high <= low shows low alone; for example,
                // 4 and 10 give "4 ~ 10".
                if (low < high)
                    return GFunction.GetCommStr(10028) + string.Format("{0} ~ {1}", low.ToString(), high.ToString());
                else
                    return GFunction.GetCommStr(10028) + low.ToString();
            }
        }
        else if (kind == 2 || kind == 5)
        {
            // Amounts use thousands separators, so 12000 shows as "12,000"; high = 0 selects the
            // single-value format 10029, otherwise 10030 shows both values.
            if (high == 0)
                return string.Format(GFunction.GetCommStr(10029), low.ToString("#,0"));
            else
                return string.Format(GFunction.GetCommStr(10030), low.ToString("#,0"), high.ToString("#,0"));
        }

        return string.Empty;
    }

    uint GetNowNum(int cidx, uint[] gres)
    {
        // Returns how much the player holds for consume entry cidx; an out-of-range index and
        // every kind in the long case list return 0.
        if (cidx >= 0 && cidx < ActivityData.ConsumeAy.Length)
        {
            uint rewardKind = ActivityData.ConsumeAy[cidx].rewardKind;
            uint rewardpara1 = ActivityData.ConsumeAy[cidx].rewardPraAy[0];
            uint rewardpara2 = ActivityData.ConsumeAy[cidx].rewardPraAy[1];

            switch ((ERewardKind)rewardKind)
            {
                case ERewardKind.Exp:
                case ERewardKind.RebornPotion:
                case ERewardKind.BattleCoe:
                case ERewardKind.MaxFriend:
                case ERewardKind.Ap:
                case ERewardKind.RedFriend:
                case ERewardKind.Fatigue:
                case ERewardKind.TeamVigor:
                case ERewardKind.CardLvlUpRedeem:
                case ERewardKind.CardknightLvlUpRedeem:
                case ERewardKind.HeroCard:
                case ERewardKind.GvGPrize:
                case ERewardKind.PrizeBag:
                case ERewardKind.ArenaPrize:
                case ERewardKind.ForceMarch:
                case ERewardKind.BuyConsume:
                case ERewardKind.SaleSkillPoint:
                case ERewardKind.KnightKingdomPrize:
                case ERewardKind.KnightKingdomFame:
                case ERewardKind.WarriorCoin:
                case ERewardKind.WarriorPrize1:
                case ERewardKind.WarriorPrize2:
                case ERewardKind.PrizeWheel:
                case ERewardKind.UnionTower:
                case ERewardKind.SvrTFPoint:
                case ERewardKind.CherryValue:
                case ERewardKind.CherryPrize:
                case ERewardKind.MagicBook:
                case ERewardKind.MagicBookPiece:
                case ERewardKind.EquipModify:
                    break;
                case ERewardKind.Cash:
                    return GData.mRoleData.Gem;
                case ERewardKind.Money:
                    return GData.mRoleData.Coin;
                case ERewardKind.NormalCard:
                    // NormalCard and the counted kinds ask GFunction for the quantity identified
                    // by the entry's parameters.
                    return (uint)GFunction.GetBagCardNum((ushort)rewardpara1, (int)rewardpara2);

                case ERewardKind.Fragment:
                    return GFunction.GetFragmentNum(rewardpara1);
                case ERewardKind.WordCollect:
                    return GFunction.GetWordCollectNum(rewardpara1);
                case ERewardKind.GuildRes:
                    // rewardpara1 is taken as a 1-based index into gres, so 1 reads gres[0].
                    return gres[rewardpara1 - 1];
                default:
                    break;
            }
        }
        return 0;
    }

    uint GetNeedNum(int cidx)
    {
        // Returns how much consume entry cidx requires; OpenConsumePanel compares it with
        // GetNowNum.
        if (cidx >= 0 && cidx < ActivityData.ConsumeAy.Length)
        {
            uint rewardKind = ActivityData.ConsumeAy[cidx].rewardKind;
            // Kind 0 needs nothing, so such a slot is never marked as lacking.
            if (rewardKind == 0)
            {
                return 0;
            }
            uint rewardpara1 = ActivityData.ConsumeAy[cidx].rewardPraAy[0];
            uint rewardpara2 = ActivityData.ConsumeAy[cidx].rewardPraAy[1];

            switch ((ERewardKind)rewardKind)
            {
                case ERewardKind.Exp:
                case ERewardKind.RebornPotion:
                case ERewardKind.BattleCoe:
                case ERewardKind.MaxFriend:
                case ERewardKind.Ap:
                case ERewardKind.RedFriend:
                case ERewardKind.Fatigue:
                case ERewardKind.TeamVigor:
                case ERewardKind.CardLvlUpRedeem:
                case ERewardKind.CardknightLvlUpRedeem:
                case ERewardKind.HeroCard:
                case ERewardKind.GvGPrize:
                case ERewardKind.PrizeBag:
                case ERewardKind.ArenaPrize:
                case ERewardKind.ForceMarch:
                case ERewardKind.BuyConsume:
                case ERewardKind.SaleSkillPoint:
                case ERewardKind.KnightKingdomPrize:
                case ERewardKind.KnightKingdomFame:
                case ERewardKind.WarriorCoin:
                case ERewardKind.WarriorPrize1:
                case ERewardKind.WarriorPrize2:
                case ERewardKind.PrizeWheel:
                case ERewardKind.UnionTower:
                case ERewardKind.SvrTFPoint:
                case ERewardKind.CherryValue:
                case ERewardKind.CherryPrize:
                case ERewardKind.MagicBook:
                case ERewardKind.MagicBookPiece:
                case ERewardKind.EquipModify:
                    break;
                case ERewardKind.Money:
                case ERewardKind.Cash:
                    // Currency costs store the amount in the first parameter.
                    return rewardpara1;
                case ERewardKind.NormalCard:
                case ERewardKind.Fragment:
                case ERewardKind.GuildRes:
                case ERewardKind.WordCollect:
                    // Item costs store the ID in the first parameter and the amount in the second.
                    return rewardpara2;
                default:
                    break;
            }
        }
        // Every other kind, and an out-of-range index, needs 1; because GetNowNum returns 0 for
        // those same kinds, 1 > 0 marks the slot as lacking and hides the confirm button.
        return 1;
    }

    #endregion
    //----------------------------------------------------------
    #region button

    //  list event

    void B_ActivityInfo(GameObject go)
    {
        // The button name is its list index from UpdateList; if parsing fails, id stays 0.
        ushort id = 0;
        ushort.TryParse(go.name, out id);
        GameObject mark = GameObjectUtil.FindChildGameObjectByName(go, "S0");
        // Clicking the already-marked button does nothing, so the detail labels are not refreshed.
        if (mLastMark != mark)
        {
            // mCurIdx is set before UpdateListInfo because CurActOnOff, passed as its argument,
            // reads through mCurIdx.
            mCurIdx = id;
            GameObjectUtil.SetGobjActive(mLastMark, false);
            GameObjectUtil.SetGobjActive(mark, true);
            mLastMark = mark;
            UpdateListInfo(id, CurActOnOff);
        }
        else
        {
            return;
        }
    }

    // main

    void B_CloseUI()
    {
        // Returns to the main UI, closes the boss-explore and guild-battle screens if they exist,
        // then destroys this singleton so the next open starts fresh.
        MonoSingleton<UI001_Main>.Inst.Show(true);
        Show(false);

        if (MonoSingleton<UI023_BossExplore>.IsExist)
        {
            MonoSingleton<UI023_BossExplore>.Inst.Show(false);
            MonoSingleton<UI023_BossExplore>.DestroyInst();
        }

        if (MonoSingleton<UI026_GuildBattle>.IsExist)
        {
            MonoSingleton<UI026_GuildBattle>.Inst.Show(false);
            MonoSingleton<UI026_GuildBattle>.DestroyInst();
        }

        MonoSingleton<UI023_Activity>.DestroyInst();
    }

    void B_OpenInfo()
    {
        // SetInfo adds rows on every call, so each open needs a matching B_CloseInfo to avoid
        // duplicate rows.
        SetInfo();
        GameObjectUtil.SetGobjActive(mInfoPageObj, true);
    }

    void B_CloseInfo()
    {
        GameObjectUtil.SetGobjActive(mInfoPageObj, false);
        // Resets the Parameter cursor used by GetConditionStr before the next build.
        mTemp = 0;

        // destroy list object
        foreach (GameObject go in mDynamicInfoObjList)
        {
            Destroy(go);
        }
        mDynamicInfoObjList.Clear();
    }

    // card     
	void B_RewardDetail(GameObject go)
    {
        if (go == null) return;
        // Expects the "id_count" name set in ProduceRewardContent; both parts must parse as ushort
        // or nothing opens.
        string[] path = go.name.Split('_');

        ushort cid;
        ushort cnum;
        if (ushort.TryParse(path[0], out cid) && ushort.TryParse(path[1], out cnum))
        {
            MonoSingleton<UI002_CardInfo>.Inst.SetData(cid, cnum);
        }
    }
    void B_LeaderBoard()
    {
        // Leaderboard request payload in push order: activity kind, a mode byte, then 0, sent as
        // message 16/2, with a wait started for the reply.
        MonoSingleton<Com_Socket>.Inst.Push<byte>(ActivityData.ActKind);
		if (CurActOnOff == 0)
        {
            // A closed activity sends its OnOff value, which is 0 here; an open one sends 4 for
            // GBAT, 7 for GKING and 1 for the others.
            MonoSingleton<Com_Socket>.Inst.Push<byte>(CurActOnOff);
        }
        else
        {
            if (ActivityKind == ActivityKind.GBAT)
            {
                MonoSingleton<Com_Socket>.Inst.Push<byte>(4);
            }
            else if (ActivityKind == ActivityKind.GKING)
            {
                MonoSingleton<Com_Socket>.Inst.Push<byte>(7);
            }
            else
            {
                MonoSingleton<Com_Socket>.Inst.Push<byte>(1);
            }
		}

        MonoSingleton<Com_Socket>.Inst.Push<byte>(0);
        MonoSingleton<Com_Socket>.Inst.SendMsg(16, 2);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 2);
    }

    // Do activity       
    void B_DoActivity()
    {
        // SPK skips the open/closed and guild checks and opens the PK rank screen directly.
        if (ActivityKind == ActivityKind.SPK)
        {
            MonoSingleton<UI023_PKRankAct>.Inst.OpenPkRank();
            GData.mNowActId = CurActivityID;
            return;
        }

        if (CurActOnOff == 0)
        {
			MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10031));
            return;
        }
        else
        {
            // Guild activity kinds require membership, meaning a nonzero GData.mGuildID.
            if (ActivityKind == ActivityKind.GACT1 ||
                ActivityKind == ActivityKind.GACT2 ||
                ActivityKind == ActivityKind.GACT3 ||
                ActivityKind == ActivityKind.GBAT ||
                ActivityKind == ActivityKind.GKING)
            {
                if (GData.mGuildID == 0)
                {
                    GFunction.ShowMessageBox(10208);
                    return;
                }
            }

            // With a cost, only message 16/4 is sent here; message 16/3 is sent later from
            // B_ConfirmConsume on the consume panel.
            if (ActivityData.ConsumeAy[0].rewardKind > 0)
            {
                MonoSingleton<Com_Socket>.Inst.Push<ushort>(CurActivityID);
                MonoSingleton<Com_Socket>.Inst.SendMsg(16, 4);
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 4);
            }
            else
            {
                // Without a cost, message 16/3 is sent at once and, except for CHEER, GBAT and
                // GKING, the boss-explore screen is given the activity ID.
                MonoSingleton<Com_Socket>.Inst.Push<ushort>(CurActivityID);
                MonoSingleton<Com_Socket>.Inst.SendMsg(16, 3);
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 3);

                if (ActivityKind != ActivityKind.CHEER &&
                    ActivityKind != ActivityKind.GBAT &&
                    ActivityKind != ActivityKind.GKING)
                {
                    MonoSingleton<UI023_BossExplore>.Inst.ActID = CurActivityID;
                }
            }
        }
    }

    void B_BagDetail(GameObject go)
    {
        if (go == null) return;

        ushort id;

        // The name is the bag ID set in ProduceRewardContent; the cast to byte keeps only its low
        // 8 bits, and this screen hides after showing the bag.
        if (ushort.TryParse(go.name, out id))
        {
            MonoSingleton<UI009_CashaponInfo>.Inst.ShowRewardBag((byte)id);
            Show(false);
        }
    }

    // consume panel
    void B_ConfirmConsume()
    {
        // Sends the same 16/3 request as the no-cost path of B_DoActivity; here SPK is also
        // excluded from setting the boss-explore ID.
        MonoSingleton<Com_Socket>.Inst.Push<ushort>(CurActivityID);
        MonoSingleton<Com_Socket>.Inst.SendMsg(16, 3);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 3);

        if (ActivityKind != ActivityKind.CHEER &&
            ActivityKind != ActivityKind.SPK &&
            ActivityKind != ActivityKind.GBAT &&
            ActivityKind != ActivityKind.GKING)
        {
            MonoSingleton<UI023_BossExplore>.Inst.ActID = CurActivityID;
        }
    }

    void B_CancelConsume()
    {
        // Only hides the panel; the shortage markers are reset on the next OpenConsumePanel.
        GameObjectUtil.SetGobjActive(mConsumePanelObj, false);
    }

    #endregion
    //----------------------------------------------------------
    #region override

    protected override void OnLoadComplete()
    {
        // Template objects that UpdateList and SetInfo clone; they are found by name anywhere
        // under this UI.
        mRewardMObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "RewardModel");
        mInfoMObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "InfoModel");
        mActMObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "ActModel");
        mEmptyColumnMObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "EmptyColumnModel");
        mContentObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "Content");

        mMenuContain = GameObjectUtil.FindChildGameObjectByName(gameObject, "Menu").GetComponent<Transform>();
        // The info table and its fixed content label are found by path under ResName.
        mModelContain = ComponentUtil.GetComponent<UITable>(ResName + "/G1/P0/Table");
        mContentLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/G1/P0/Table/12/Label");
        // Detail labels L0..L5: name, start caption, start hour, end caption, end hour and cost
        // caption, as filled by UpdateListInfo.
        for (int i = 0; i < mListLabel.Length; i++)
        {
            mListLabel[i] = ComponentUtil.GetComponent<UILabel>(ResName + "/G0/Content/L" + i);
        }

        // Every shortage marker starts hidden; OpenConsumePanel shows only the ones that lack.
        for (int i = 0; i < mLackObj.Length; i++)
        {
            mLackLabel[i] = GameObjectUtil.FindChildGameObjectByName(gameObject, "lblLackNum" + i).GetComponent<UILabel>();
            mLackObj[i] = GameObjectUtil.FindChildGameObjectByName(gameObject, "Lack" + i);
            GameObjectUtil.SetGobjActive(mLackObj[i], false);
        }

        mLeaderBoardBtn = GameObject.Find(ResName + "/G0/Content/B1");
        mRewardTitleObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "RewardColumnModel");

        AddBtnEvent(mLeaderBoardBtn, "B_LeaderBoard");
        AddBtnEvent(ResName + "/B0", "B_CloseUI");
        AddBtnEvent(ResName + "/G0/Content/B0", "B_OpenInfo");
        AddBtnEvent(ResName + "/G0/Content/B2", "B_DoActivity");
        AddBtnEvent(ResName + "/G1/P1/B0", "B_CloseInfo");

        AddBtnEvent(ResName + "/G2/B0", "B_ConfirmConsume");
        AddBtnEvent(ResName + "/G2/B1", "B_CancelConsume");

        // The info page (G1) and the consume panel (G2) start hidden; the confirm button is looked
        // up inside G2 before G2 is hidden.
        mInfoPageObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "G1");
        GameObjectUtil.SetGobjActive(mInfoPageObj, false);
        mConsumePanelObj = GameObjectUtil.FindChildGameObjectByName(gameObject, "G2");
        mConsumeConfirmBtn = GameObjectUtil.FindChildGameObjectByName(mConsumePanelObj, "B0");
        GameObjectUtil.SetGobjActive(mConsumePanelObj, false);
    }

    protected override void OnShow(bool show)
    {
        // On the first call, show builds the menu and hide destroys it; mNowActId is cleared as
        // well.
        if (!isOpenrd)
        {
            if (show)
                UpdateList();
            else
            {
                // destroy list object
                foreach (GameObject go in mDynamicListObjList)
                {
                    Destroy(go);
                }
                mDynamicListObjList.Clear();
            }

            isOpenrd = !isOpenrd;
            GData.mNowActId = 0;
        }
    }

    #endregion

    #region method

    public void OpenConsumePanel(uint[] gres)
    {
        // Guild rank values above 2 block GBAT and the GACT kinds with a message before the panel
        // opens.
        if (GData.mGuildRank > 2)
        {
            if (ActivityKind == ActivityKind.GBAT)
            {
                GFunction.ShowMessageBox(10172);
                return;
            }
            else if (ActivityKind == ActivityKind.GACT1 || ActivityKind == ActivityKind.GACT2 || ActivityKind == ActivityKind.GACT3)
            {
                GFunction.ShowMessageBox(10171);
                return;
            }
        }
        // Fills panel slot "reward1", "reward2" and so on with each cost entry.
        for (int i = 0; i < ActivityData.ConsumeAy.Length; i++)
        {
            GameObject reasr = GameObjectUtil.FindChildGameObjectByName(mConsumePanelObj, "reward" + (i + 1));
            GFunction.SetReward(reasr, ActivityData.ConsumeAy[i].rewardKind, ActivityData.ConsumeAy[i].rewardPraAy[0], ActivityData.ConsumeAy[i].rewardPraAy[1]);

        }
        // Only GACT1-3 and GBAT use the caller's gres; every other kind replaces it with the
        // player's own GData.mSelfGuildResAy.
        if (ActivityKind != ActivityKind.GACT1 && ActivityKind != ActivityKind.GACT2 && ActivityKind != ActivityKind.GACT3 && ActivityKind != ActivityKind.GBAT)
        {
            gres = GData.mSelfGuildResAy;
        }

        // The confirm button is shown first and hidden below if any slot lacks, so one shortage is
        // enough to block confirmation.
        GameObjectUtil.SetGobjActive(mConsumeConfirmBtn, true);

        for (int i = 0; i < mLackObj.Length; i++)
            GameObjectUtil.SetGobjActive(mLackObj[i], false);

        for (int i = 0; i < ActivityData.ConsumeAy.Length; i++)
        {
            uint nedNum = GetNeedNum(i);
            uint nowNum = GetNowNum(i, gres);
            if (nowNum < nedNum)
            {
                // Shows the shortage amount; for example, need 500 and hold 320 shows "180".
                mLackLabel[i].text = (nedNum - nowNum).ToString();
                GameObjectUtil.SetGobjActive(mLackObj[i], true);
                GameObjectUtil.SetGobjActive(mConsumeConfirmBtn, false);
            }
        }

        GameObjectUtil.SetGobjActive(mConsumePanelObj, true);
    }

    public void CloseConsumePanel()
    {
        GameObjectUtil.SetGobjActive(mConsumePanelObj, false);
    }

    public bool ConsumeOpened
    {
        // True while the consume panel object is active itself, regardless of its parents.
        get { return mConsumePanelObj.activeSelf; }
    }

    #endregion

} // End Of Class UI023_Activity
