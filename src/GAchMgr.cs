using System.Collections.Generic;

/// <summary>
/// Achievement queries and updates over the Achievement and AchStr tables
/// (GData.mAchDataDic, GData.mAchStrDic), the cleared marks (GData.mAchMark, one bit per
/// achievement id) and the counters the server keeps (GData.mRoleAchValue).
/// An achievement's condition is read like a mission condition: achCond.praAy[0] picks what is
/// counted (a type, character or rank, 0 for all of them) and achCond.praAy[1] is the target.
/// </summary>
public class GAchMgr
{
    #region 查詢

    public static bool ChkAchId(ushort achId)
    {
        return GData.mAchDataDic.ContainsKey(achId);
    }

    /// <summary>
    /// Category 0 is the list of achievements that can be claimed; 1..MAX_ACH_CATE are the table's
    /// categories.
    /// </summary>
    public static bool ChkAchCate(int achCate)
    {
        return (achCate >= 0) && (achCate <= GConst.MAX_ACH_CATE);
    }

    public static TAchData GetAchData(ushort achId)
    {
        if (GData.mAchDataDic.ContainsKey(achId))
        {
            return GData.mAchDataDic[achId];
        }

        return new TAchData(true);
    }

    public static string GetAchName(ushort achId)
    {
        if (GData.mAchStrDic.ContainsKey(achId))
        {
            return GData.mAchStrDic[achId].textStr1;
        }

        return string.Empty;
    }

    public static string GetAchTips(ushort achId)
    {
        if (GData.mAchStrDic.ContainsKey(achId))
        {
            return GData.mAchStrDic[achId].textStr2;
        }

        return string.Empty;
    }

    /// <summary>
    /// 1 once the achievement's reward has been claimed, 0 before, -1 for an id outside the marks.
    /// </summary>
    public static int GetAchMark(ushort achId)
    {
        if (achId < 1 || achId > GConst.MAX_ACH_MARKID)
        {
            return -1;
        }

        return GFunction.GetBit_n(GData.mAchMark, achId - 1);
    }

    /// <summary>
    /// The reward has been claimed.
    /// </summary>
    public static bool ChkAchClear(ushort achId)
    {
        return GetAchMark(achId) == 1;
    }

    /// <summary>
    /// The condition is reached, whether or not the reward has been claimed.
    /// </summary>
    public static bool ChkAchDone(ushort achId)
    {
        if (!ChkAchId(achId))
        {
            return false;
        }

        return GetAchNowNum(achId) >= GetAchTargetNum(achId);
    }

    public static bool ChkAchIsShowBar(ushort achId)
    {
        return GetAchData(achId).isShowBar != 0;
    }

    /// <summary>
    /// Number of achievements whose condition is reached and whose reward is not yet claimed.
    /// </summary>
    public static int ChkCanClearAch()
    {
        int count = 0;

        foreach (ushort achId in GData.mAchDataDic.Keys)
        {
            if (ChkAchDone(achId) && !ChkAchClear(achId))
            {
                count++;
            }
        }

        return count;
    }

    public static uint GetAchTargetNum(ushort achId)
    {
        return GetAchData(achId).achCond.praAy[1];
    }

    /// <summary>
    /// The player's present value for the achievement's condition.
    /// </summary>
    public static uint GetAchNowNum(ushort achId)
    {
        TAchData achData = GetAchData(achId);
        if (achData.achId == 0)
        {
            return 0;
        }

        uint pra = achData.achCond.praAy[0];
        uint nowNum = 0;

        switch ((EAchCondKind)achData.achCond.condKind)
        {
            case EAchCondKind.Work:
                nowNum = GetCount(GData.mRoleAchValue.workCount, pra);
                break;
            case EAchCondKind.Study:
                nowNum = GetCount(GData.mRoleAchValue.studyCount, pra);
                break;
            case EAchCondKind.Enhance:
                nowNum = GetCount(GData.mRoleAchValue.enhanceCount, pra);
                break;
            case EAchCondKind.RankUp:
                nowNum = GetCount(GData.mRoleAchValue.rankUpCount, pra);
                break;
            case EAchCondKind.Date:
                nowNum = GetCount(GData.mRoleAchValue.dateCount, pra);
                break;
            case EAchCondKind.Chat:
                nowNum = GetCount(GData.mRoleAchValue.chatCount, pra);
                break;
            case EAchCondKind.ExploreCate:
                nowNum = GetCount(GData.mRoleAchValue.exploreCount, pra);
                break;
            case EAchCondKind.ClubLv:
                // praAy[0] is a club id; 0 takes the highest level among all clubs.
                if (pra == 0)
                {
                    for (byte clubId = 1; clubId <= GData.mClubSav.ClubData.Length; clubId++)
                    {
                        nowNum = System.Math.Max(nowNum, GFunction.GetClubData(clubId).LV);
                    }
                }
                else
                {
                    nowNum = GFunction.GetClubData((byte)pra).LV;
                }
                break;
            case EAchCondKind.StudyPower:
                nowNum = (uint)System.Math.Max(0, GFunction.GetPlayerStPower((int)pra));
                break;
            case EAchCondKind.Level:
                nowNum = GData.mRoleData.LV;
                break;
            case EAchCondKind.Money:
                nowNum = GData.mRoleData.Coin;
                break;
            case EAchCondKind.Relation:
                // praAy[0] is the relation to reach; the value is the number of characters at or
                // above it.
                for (byte charIdx = 1; charIdx <= GData.mRelation.relationAy.Length; charIdx++)
                {
                    if (GFunction.ChkCharacterIdx(charIdx) && GFunction.GetCharRelation(charIdx, true) >= pra)
                    {
                        nowNum++;
                    }
                }
                break;
            case EAchCondKind.FallInLove:
                for (int i = 0; i < GData.mRelation.relationAy.Length; i++)
                {
                    if (GData.mRelation.relationAy[i].fallInLoveStat != 0)
                    {
                        nowNum++;
                    }
                }
                break;
            case EAchCondKind.CGCollect:
                for (int i = 0; i < GData.mCGCollect.Length * 8; i++)
                {
                    if (GFunction.GetBit_n(GData.mCGCollect, i) >= 1)
                    {
                        nowNum++;
                    }
                }
                break;
            case EAchCondKind.CardSet:
                nowNum = GData.mRoleAchValue.cardCollectSetNum;
                break;
            case EAchCondKind.PK:
                // Index 0 counts the wins.
                nowNum = GData.mRoleAchValue.pkResultCount[0];
                break;
            case EAchCondKind.ExploreId:
                // praAy[0] is the explore id; the value is 1 once it is done.
                nowNum = GFunction.ChkExploDone((int)pra) ? 1u : 0u;
                break;
            case EAchCondKind.SpDate:
                for (int i = 0; i < GData.mRoleAchValue.spDateRec.Length; i++)
                {
                    if (pra == 0 || pra == i + 1)
                    {
                        nowNum += GData.mRoleAchValue.spDateRec[i];
                    }
                }
                break;
            case EAchCondKind.MaxCardPower:
                nowNum = GData.mRoleAchValue.highestCardPower;
                break;
            case EAchCondKind.MaxCardHp:
                nowNum = GData.mRoleAchValue.highestCardHp;
                break;
            case EAchCondKind.CardGet:
                // praAy[0] is a card rank (star count).
                nowNum = GetCount(GData.mRoleAchValue.getCardRankCount, pra);
                break;
            case EAchCondKind.HiddenEnd:
                nowNum = GData.mRoleAchValue.hiddenEnd;
                break;
        }

        return nowNum;
    }

    /// <summary>
    /// Entry pra (1-based) of a counter array, or the sum of all entries for 0.
    /// </summary>
    private static uint GetCount(uint[] countAy, uint pra)
    {
        if (pra == 0)
        {
            uint sum = 0;
            for (int i = 0; i < countAy.Length; i++)
            {
                sum += countAy[i];
            }
            return sum;
        }

        if (GFunction.ChkIdxInAyRange((int)pra - 1, countAy))
        {
            return countAy[pra - 1];
        }

        return 0;
    }

    #endregion

    #region 更新

    /// <summary>
    /// Records the server's answer for an achievement: 1 claimed, 0 not.
    /// </summary>
    public static void SetAchMark(ushort achId, byte markVal)
    {
        if (achId >= 1 && achId <= GConst.MAX_ACH_MARKID)
        {
            GFunction.SetBit_n(ref GData.mAchMark, achId - 1, markVal);
        }
    }

    /// <summary>
    /// Raises the highest attack and HP records to the best card the player holds now, equipped,
    /// support or in the bag.
    /// </summary>
    public static void UpdateHighestCardAch()
    {
        List<TBagCardData> cardList = new List<TBagCardData>();
        cardList.AddRange(GData.mRoleEqCardData.CardDataAy);
        cardList.AddRange(GData.mRoleEqSupportData.supportCardAy);
        for (int i = 0; i < GData.mRoleBagData.RoleBagAy.Length; i++)
        {
            cardList.AddRange(GData.mRoleBagData.RoleBagAy[i].CardDataAy);
        }

        foreach (TBagCardData card in cardList)
        {
            UpdateHighestCard(card);
        }
    }

    /// <summary>
    /// Checks one card after it changed. bagType 0 is an equipped slot (support slots from
    /// EquipPos.SupportA1), otherwise bagType and bagIdx are the 1-based bag and slot.
    /// </summary>
    public static void UpdateHighestCardAtk(byte bagType, byte bagIdx)
    {
        TBagCardData card;
        if (GetCard(bagType, bagIdx, out card) && card.cardId != 0)
        {
            uint atk = (uint)GCardSys.GetCardAtk(card);
            if (atk > GData.mRoleAchValue.highestCardPower)
            {
                GData.mRoleAchValue.highestCardPower = atk;
            }
        }
    }

    public static void UpdateHighestCardHp(byte bagType, byte bagIdx)
    {
        TBagCardData card;
        if (GetCard(bagType, bagIdx, out card) && card.cardId != 0)
        {
            uint hp = (uint)GCardSys.GetCardHP(card);
            if (hp > GData.mRoleAchValue.highestCardHp)
            {
                GData.mRoleAchValue.highestCardHp = hp;
            }
        }
    }

    private static void UpdateHighestCard(TBagCardData card)
    {
        if (card.cardId == 0)
        {
            return;
        }

        uint atk = (uint)GCardSys.GetCardAtk(card);
        if (atk > GData.mRoleAchValue.highestCardPower)
        {
            GData.mRoleAchValue.highestCardPower = atk;
        }

        uint hp = (uint)GCardSys.GetCardHP(card);
        if (hp > GData.mRoleAchValue.highestCardHp)
        {
            GData.mRoleAchValue.highestCardHp = hp;
        }
    }

    private static bool GetCard(byte bagType, byte bagIdx, out TBagCardData card)
    {
        card = new TBagCardData(true);

        if (bagType == 0)
        {
            if (bagIdx < (byte)EquipPos.SupportA1)
            {
                if (GFunction.ChkIdxInAyRange(bagIdx - 1, GData.mRoleEqCardData.CardDataAy))
                {
                    card = GData.mRoleEqCardData.CardDataAy[bagIdx - 1];
                    return true;
                }
            }
            else if (GFunction.ChkIdxInAyRange(bagIdx - (byte)EquipPos.SupportA1, GData.mRoleEqSupportData.supportCardAy))
            {
                card = GData.mRoleEqSupportData.supportCardAy[bagIdx - (byte)EquipPos.SupportA1];
                return true;
            }

            return false;
        }

        if (GFunction.ChkIdxInAyRange(bagType - 1, GData.mRoleBagData.RoleBagAy)
            && GFunction.ChkIdxInAyRange(bagIdx - 1, GData.mRoleBagData.RoleBagAy[bagType - 1].CardDataAy))
        {
            card = GData.mRoleBagData.RoleBagAy[bagType - 1].CardDataAy[bagIdx - 1];
            return true;
        }

        return false;
    }

    #endregion
}
