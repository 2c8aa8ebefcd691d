/// <summary>
/// Tracks the player's active missions, held in slots of GData.mRoleMissionAy, against mission
/// definitions in GData.mMissionDataDic. In each condition entry, praAy[0] picks a target (0
/// meaning any) and praAy[1] gives the required amount, while the slot keeps the stored progress
/// per condition in missionValue. Game events enter through UpdateMissionCond, which runs
/// CheckMissionCond and CheckCondNeed and reports progress over Com_Socket; new missions are
/// requested with GetNewMission. Building tip text can itself trigger a report once live values
/// have reached a target. Cleared missions are bits in a 280-bit mark set.
/// </summary>
public class GMissionMgr
{
    public GMissionMgr()
    {
    }
    /// <summary>
    /// Decides whether one condition is met by the value condPra1 reported for it. Here needVal is
    /// the condition's target (praAy[0]) and needNum its required amount (praAy[1]). Kinds without
    /// a case only match targets: needVal 0 matches any condPra1, otherwise the two must be equal.
    /// </summary>
    private static bool CheckCondNeed(byte condKind, uint condPra1, uint needVal, uint needNum)
    {
        bool result2;
        switch ((EMissionCondKind)condKind)
        {
            case EMissionCondKind.MainstoryClear:
                // condPra1 must reach the target: needVal 5 is met by condPra1 5 or 7 but not by
                // 4.
                result2 = (needVal == 0 || needVal <= condPra1);
                break;
            case EMissionCondKind.RelationRank:
                result2 = false;
                // Checks characters 1 to 6. Target 0 accepts any of them reaching needNum, while
                // target 3 also needs condPra1 to be 3, and then only character 3's relation
                // counts.
                for (int num = 0; num < 6; num++)
                {
                    if ((needVal == 0 || (needVal == condPra1 && condPra1 == (uint)(num + 1))) && GFunction.GetCharRelation((byte)(num + 1), true) >= needNum)
                    {
                        result2 = true;
                        break;
                    }
                }
                break;
            case EMissionCondKind.StudyPower:
                result2 = false;
                // Same test over power indices 1 to 6, which are passed directly rather than
                // offset by one.
                for (int num = 1; num < 7; num++)
                {
                    if ((needVal == 0 || (needVal == condPra1 && condPra1 == (uint)num)) && GFunction.GetPlayerStPower(num) >= (long)((ulong)needNum))
                    {
                        result2 = true;
                        break;
                    }
                }
                break;
            case EMissionCondKind.Level:
            case EMissionCondKind.AllMoney:
                // UpdateMissionCond passes the current level or coin total as condPra1, so needNum
                // 10 is met by 12; the target is ignored.
                result2 = (needNum <= condPra1);
                break;
            case EMissionCondKind.SearchClear:
                // The reported value is not used; only GFunction.ChkExploDone(needVal) decides.
                result2 = GFunction.ChkExploDone((int)needVal);
                break;
            case EMissionCondKind.FragmentNum:
                result2 = false;
                // Fragment IDs run from 1 to the length of GData.mFragmentNumAy, using the same
                // target rule as relations.
                for (int num = 0; num < GData.mFragmentNumAy.Length; num++)
                {
                    if ((needVal == 0 || (needVal == condPra1 && condPra1 == (uint)(num + 1))) && GFunction.GetFragmentNum((uint)(num + 1)) >= needNum)
                    {
                        result2 = true;
                        break;
                    }
                }
                break;
            default:
                result2 = (needVal == 0 || needVal == condPra1);
                break;
        }
        return result2;
    }
    /// <summary>
    /// Reports progress for the first condition of the given kind that CheckCondNeed accepts and
    /// whose stored progress is still below the required amount, then returns true. Otherwise it
    /// sends nothing and returns false. Slot 0 is accepted as well as slots 1 to 18. The stored
    /// missionValue is not changed here.
    /// </summary>
    private static bool CheckMissionCond(byte missionIdx, byte condKind, uint condPra1)
    {
        bool result;
        if (!(missionIdx == 0 || GMissionMgr.ChkMissionIdx(missionIdx)))
        {
            result = false;
        }
        else
        {
            TMissionData missionData = GMissionMgr.GetMissionData(GData.mRoleMissionAy[missionIdx].missionId);
            if (missionData.missionId == 0)
            {
                result = false;
            }
            else
            {
                int num = 0;
                while (checked(num < missionData.conditionData.Length))
                {
                    if (missionData.conditionData[num].condKind == condKind && GMissionMgr.CheckCondNeed(condKind, condPra1, missionData.conditionData[num].praAy[0], missionData.conditionData[num].praAy[1]) && GData.mRoleMissionAy[missionIdx].missionValue[num] < (long)((ulong)missionData.conditionData[num].praAy[1]))
                    {
                        ushort missionId = GData.mRoleMissionAy[missionIdx].missionId;
                        // Slot 0 is reported with mission ID 0, whatever it holds.
                        if (missionIdx == 0)
                        {
                            missionId = 0;
                        }
                        MonoSingleton<Com_Socket>.Inst.Push<byte>(missionIdx);
                        MonoSingleton<Com_Socket>.Inst.Push<ushort>(missionId);
                        // Conditions are numbered from 1 in the message, so entry 0 goes out as 1.
                        MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)checked(num + 1));
                        MonoSingleton<Com_Socket>.Inst.SendMsg(6, 7);
                        result = true;
                        return result;
                    }
                    num = checked(num + 1);
                }
                result = false;
            }
        }
        return result;
    }
    /// <summary>
    /// Entry point for a game event. It walks slots 18 down to 0, skipping empty ones, and stops
    /// after the first mission that sends a report, so one event yields at most one report. The
    /// array needs at least 19 entries.
    /// </summary>
    public static void UpdateMissionCond(byte condKind, uint condPra1)
    {
        int num = 18;
        while (-1 < num)
        {
            if (GData.mRoleMissionAy[num].missionId != 0 && GMissionMgr.CheckMissionCond((byte)num, condKind, condPra1))
            {
                break;
            }
            num = checked(num + -1);
        }
    }
    /// <summary>
    /// Re-checks every condition of one mission against live state. Level and coin totals are
    /// passed as the value. SearchClear passes 0 because only the target is tested. Relation, power
    /// and fragment conditions pass their own target, so CheckCondNeed looks at that target only.
    /// Other kinds are not re-checked here, and each condition can send its own report.
    /// </summary>
    public static void UpdateMissionCond(byte missionIdx)
    {
        if (missionIdx == 0 || GMissionMgr.ChkMissionIdx(missionIdx))
        {
            TMissionData missionData = GMissionMgr.GetMissionData(GData.mRoleMissionAy[missionIdx].missionId);
            if (missionData.missionId != 0)
            {
                int num = 0;
                while (checked(num < missionData.conditionData.Length))
                {
                    byte condKind = missionData.conditionData[num].condKind;
                    switch ((EMissionCondKind)condKind)
                    {
                        case EMissionCondKind.SearchClear:
                            GMissionMgr.CheckMissionCond(missionIdx, condKind, 0u);
                            break;
                        case EMissionCondKind.Level:
                            GMissionMgr.CheckMissionCond(missionIdx, condKind, GData.mRoleData.LV);
                            break;
                        case EMissionCondKind.AllMoney:
                            GMissionMgr.CheckMissionCond(missionIdx, condKind, GData.mRoleData.Coin);
                            break;
                        case EMissionCondKind.RelationRank:
                        case EMissionCondKind.StudyPower:
                        case EMissionCondKind.FragmentNum:
                            GMissionMgr.CheckMissionCond(missionIdx, condKind, missionData.conditionData[num].praAy[0]);
                            break;
                    }
                    num = checked(num + 1);
                }
            }
        }
    }
    /// <summary>
    /// Re-checks slots 1 to the array's last index; unlike the event overload, slot 0 is left out.
    /// </summary>
    public static void UpdateMissionCond()
    {
        int num = checked(GData.mRoleMissionAy.Length - 1);
        int i = 1;
        while (i <= num)
        {
            if (GData.mRoleMissionAy[i].missionId != 0)
            {
                GMissionMgr.UpdateMissionCond(checked((byte)i));
            }
            i = checked(i + 1);
        }
    }
    /// <summary>
    /// Adds the tip of one condition to the hint list. This happens only for slots 1 to 18,
    /// condition indexes 0 to 2 and a mission that has data.
    /// </summary>
    public static void UpdateMissionHint(byte missionIdx, byte condIdx)
    {
        if (GMissionMgr.ChkMissionIdx(missionIdx) && GMissionMgr.ChkMissionValueIdx(condIdx) && GMissionMgr.GetMissionData(GData.mRoleMissionAy[missionIdx].missionId).missionId != 0)
        {
            UI001_MissionHint.AddMissionHint(GMissionMgr.GetMissionTips(missionIdx, condIdx));
        }
    }
    /// <summary>
    /// Done takes priority over New. Slot 0, an invalid slot or a mission without data all read as
    /// Progressing.
    /// </summary>
    public static EMissionState GetMissionState(byte missionIdx)
    {
        EMissionState result;
        if (!GMissionMgr.ChkMissionIdx(missionIdx))
        {
            result = EMissionState.Progressing;
        }
        else
        {
            ushort missionId = GData.mRoleMissionAy[missionIdx].missionId;
            if (GMissionMgr.GetMissionData(missionId).missionId == 0)
            {
                result = EMissionState.Progressing;
            }
            else if (GMissionMgr.ChkMissionDone(missionIdx))
            {
                result = EMissionState.Done;
            }
            else if (GData.mRoleMissionAy[missionIdx].isNew)
            {
                result = EMissionState.New;
            }
            else
            {
                result = EMissionState.Progressing;
            }
        }
        return result;
    }
    /// <summary>
    /// Joins the tips of all conditions. A newline goes before each condition after the first whose
    /// kind is nonzero, so an entry of kind 0 gets no separator. Entries past index 2 give empty
    /// tips.
    /// </summary>
    public static string GetMissionTips(int missionIdx)
    {
        string text = string.Empty;
        string result;
        if (!GMissionMgr.ChkMissionIdx(missionIdx))
        {
            result = text;
        }
        else
        {
            ushort missionId = GData.mRoleMissionAy[missionIdx].missionId;
            TMissionData missionData = GMissionMgr.GetMissionData(missionId);
            if (missionData.missionId == 0)
            {
                result = string.Empty;
            }
            else
            {
                int num = 0;
                while (checked(num < missionData.conditionData.Length))
                {
                    if (missionData.conditionData[num].condKind != 0 && checked(num > 0))
                    {
                        text += "\n";
                    }
                    text += GMissionMgr.GetMissionTips(missionIdx, (byte)num);
                    num = checked(num + 1);
                }
                result = text;
            }
        }
        return result;
    }
    /// <summary>
    /// Builds one condition's text. A praAy[0] target of 0 picks the generic wording; otherwise a
    /// named war, study, card and so on is shown. praAy[1] is the required amount, and the shown
    /// progress starts as the stored missionValue. Kinds without a case return an empty string, and
    /// every kind except RelationRank then gets a progress counter.
    /// </summary>
    public static string GetMissionTips(int missionIdx, byte condIdx)
    {
        string empty = string.Empty;
        string result;
        if (!GMissionMgr.ChkMissionIdx(missionIdx))
        {
            result = empty;
        }
        else
        {
            ushort missionId = GData.mRoleMissionAy[missionIdx].missionId;
            TMissionData missionData = GMissionMgr.GetMissionData(missionId);
            if (missionData.missionId == 0)
            {
                result = string.Empty;
            }
            else if (!GMissionMgr.ChkMissionValueIdx(condIdx))
            {
                result = empty;
            }
            else
            {
                uint num = 0u;
                uint num2 = 0u;
                int num3 = 0;
                num = missionData.conditionData[condIdx].praAy[0];
                num2 = missionData.conditionData[condIdx].praAy[1];
                byte condKind = missionData.conditionData[condIdx].condKind;
                EMissionCondKind eMissionCondKind = (EMissionCondKind)condKind;
                EMissionCondKind eMissionCondKind2 = eMissionCondKind;
                num3 = GData.mRoleMissionAy[missionIdx].missionValue[condIdx];
                switch (eMissionCondKind2)
                {
                    case EMissionCondKind.War:
                    {
                        if (num != 0u)
                        {
                            empty += string.Format(GFunction.GetCommStr(30029), GFunction.GetWarName((ushort)num));
                        }
                        else
                        {
                            empty += GFunction.GetCommStr(30030);
                        }
                        break;
                    }
                    case EMissionCondKind.Study:
                    {
                        if (num != 0u)
                        {
                            empty += string.Format(GFunction.GetCommStr(30031), GFunction.GetStudyName((ushort)num));
                        }
                        else
                        {
                            empty += GFunction.GetCommStr(30032);
                        }
                        break;
                    }
                    case EMissionCondKind.Work:
                    {
                        if (num != 0u)
                        {
                            empty += string.Format(GFunction.GetCommStr(30033), GFunction.GetWorkName((ushort)num));
                        }
                        else
                        {
                            empty += GFunction.GetCommStr(30034);
                        }
                        break;
                    }
                    case EMissionCondKind.Club:
                    {
                        if (num != 0u)
                        {
                            empty += string.Format(GFunction.GetCommStr(30035), GFunction.GetClubName((ushort)num));
                        }
                        else
                        {
                            empty += GFunction.GetCommStr(30036);
                        }
                        break;
                    }
                    case EMissionCondKind.MainstoryClear:
                    {
                        // The target is always named here, with no generic wording for 0.
                        empty += string.Format(GFunction.GetCommStr(30037), GFunction.GetExploName((ushort)num));
                        break;
                    }
                    case EMissionCondKind.GetCard:
                    {
                        empty += string.Format(GFunction.GetCommStr(30038), GCardSys.GetCardName((ushort)num));
                        break;
                    }
                    case EMissionCondKind.PowerUp:
                    {
                        empty += GFunction.GetCommStr(30039);
                        break;
                    }
                    case EMissionCondKind.RankUp:
                    {
                        empty += GFunction.GetCommStr(30040);
                        break;
                    }
                    case EMissionCondKind.Search:
                    {
                        empty += GFunction.GetCommStr(30041);
                        break;
                    }
                    case EMissionCondKind.SearchClear:
                    {
                        empty += string.Format(GFunction.GetCommStr(30042), GFunction.GetExploName((ushort)num));
                        break;
                    }
                    case EMissionCondKind.NormalDate:
                    {
                        empty += GFunction.GetCommStr(30043);
                        break;
                    }
                    case EMissionCondKind.Chat:
                    {
                        empty += GFunction.GetCommStr(30044);
                        break;
                    }
                    case EMissionCondKind.RelationRank:
                    {
                        if (num != 0u)
                        {
                            ushort characterNpcId = GFunction.GetCharacterNpcId((byte)num);
                            empty += string.Format(GFunction.GetCommStr(30046), GFunction.GetCharacterName(characterNpcId), GFunction.GetRelationRankStr(num2));
                        }
                        else
                        {
                            empty += string.Format(GFunction.GetCommStr(30047), GFunction.GetRelationRankStr(num2));
                        }
                        break;
                    }
                    case EMissionCondKind.Level:
                    {
                        empty += GFunction.GetCommStr(30048);
                        // Level shows the live level instead of stored progress. If the level has
                        // reached the requirement but stored progress has not, the mission is
                        // re-checked, so building a tip may send a report.
                        num3 = checked((int)GData.mRoleData.LV);
                        if (num3 >= (long)((ulong)num2) && GData.mRoleMissionAy[missionIdx].missionValue[(int)condIdx] < (long)((ulong)num2))
                        {
                            GMissionMgr.UpdateMissionCond(checked((byte)missionIdx));
                        }
                        break;
                    }
                    case EMissionCondKind.WorkMoney:
                    {
                        empty += GFunction.GetCommStr(30049);
                        break;
                    }
                    case EMissionCondKind.AllMoney:
                    {
                        empty += GFunction.GetCommStr(30050);
                        num3 = checked((int)GData.mRoleData.Coin);
                        // Once stored progress has reached the requirement, the shown value is
                        // pinned to it. With 100 required, 100 stored and 80 coins now held, the
                        // counter shows 100 of 100 rather than 80.
                        if (GData.mRoleMissionAy[missionIdx].missionValue[(int)condIdx] >= (long)((ulong)num2))
                        {
                            num3 = checked((int)num2);
                        }
                        if (num3 >= (long)((ulong)num2) && GData.mRoleMissionAy[missionIdx].missionValue[(int)condIdx] < (long)((ulong)num2))
                        {
                            GMissionMgr.UpdateMissionCond(checked((byte)missionIdx));
                        }
                        break;
                    }
                    case EMissionCondKind.StudyPower:
                    {
                        if (num > 0u)
                        {
                            empty += string.Format(GFunction.GetCommStr(30051), GFunction.GetStPowerName((int)num));
                        }
                        else
                        {
                            empty += GFunction.GetCommStr(30052);
                        }
                        if (num != 0u)
                        {
                            num3 = GFunction.GetPlayerStPower((int)num);
                        }
                        else
                        {
                            // Target 0 shows the highest of the six power values, for instance 9
                            // when they are 4, 9, 2, 0, 7, 1.
                            int num4 = 0;
                            int num7 = 1;
                            while (num7 < 7)
                            {
                                if (GFunction.GetPlayerStPower(num7) > num4)
                                {
                                    num4 = GFunction.GetPlayerStPower(num7);
                                }
                                num7 = checked(num7 + 1);
                            }
                            num3 = num4;
                        }
                        if (GData.mRoleMissionAy[missionIdx].missionValue[condIdx] >= (long)((ulong)num2))
                        {
                            num3 = checked((int)num2);
                        }
                        if (num3 >= (long)((ulong)num2) && GData.mRoleMissionAy[missionIdx].missionValue[condIdx] < (long)((ulong)num2))
                        {
                            GMissionMgr.UpdateMissionCond(checked((byte)missionIdx));
                        }
                        break;
                    }
                    case EMissionCondKind.AddFriend:
                    {
                        empty += GFunction.GetCommStr(30526);
                        break;
                    }
                    case EMissionCondKind.SayHello:
                    {
                        empty += GFunction.GetCommStr(30527);
                        break;
                    }
                    case EMissionCondKind.SellCard:
                    {
                        if (num != 0u)
                        {
                            empty += string.Format(GFunction.GetCommStr(30528), GCardSys.GetCardName((ushort)num));
                        }
                        else
                        {
                            empty += GFunction.GetCommStr(30529);
                        }
                        break;
                    }
                    case EMissionCondKind.PK:
                    {
                        empty += GFunction.GetCommStr(30530);
                        break;
                    }
                    case EMissionCondKind.GetFragment:
                    {
                        if (num != 0u)
                        {
                            empty += string.Format(GFunction.GetCommStr(30532), GFunction.GetFragmentName(num));
                        }
                        else
                        {
                            empty += GFunction.GetCommStr(30531);
                        }
                        break;
                    }
                    case EMissionCondKind.FragmentNum:
                    {
                        if (num != 0u)
                        {
                            empty += string.Format(GFunction.GetCommStr(30534), GFunction.GetFragmentName(num));
                        }
                        else
                        {
                            empty += GFunction.GetCommStr(30533);
                        }
                        if (num != 0u)
                        {
                            num3 = checked((int)GFunction.GetFragmentNum(num));
                        }
                        else
                        {
                            // Target 0 shows the largest count over fragment IDs 1 to
                            // GConst.MAX_FRAGMENT_NUM.
                            int num9 = 0;
                            uint num10 = 1u;
                            while (num10 <= GConst.MAX_FRAGMENT_NUM)
                            {
                                if ((long)((ulong)GFunction.GetFragmentNum(num10)) > num9)
                                {
                                    num9 = checked((int)GFunction.GetFragmentNum(num10));
                                }
                                num10 += 1u;
                            }
                            num3 = num9;
                        }
                        if (GData.mRoleMissionAy[missionIdx].missionValue[condIdx] >= (long)((ulong)num2))
                        {
                            num3 = checked((int)num2);
                        }
                        if (num3 >= (long)((ulong)num2) && GData.mRoleMissionAy[missionIdx].missionValue[condIdx] < (long)((ulong)num2))
                        {
                            GMissionMgr.UpdateMissionCond(checked((byte)missionIdx));
                        }
                        break;
                    }
                    case EMissionCondKind.SacGuildRes:
                    {
                        if (num != 0u)
                        {
                            empty += string.Format(GFunction.GetCommStr(30536), GFunction.GetGuildResName((int)num));
                        }
                        else
                        {
                            empty += GFunction.GetCommStr(30535);
                        }
                        break;
                    }
                    case EMissionCondKind.GetEvtTicket:
                    {
                        empty += string.Format(GFunction.GetCommStr(30537), GFunction.GetGachaName(num));
                        break;
                    }
                    case EMissionCondKind.NewEvo:
                    {
                        empty += GFunction.GetCommStr(30538);
                        break;
                    }
                    case EMissionCondKind.RelationUp:
                    {
                        if (num != 0u)
                        {
                            ushort characterNpcId2 = GFunction.GetCharacterNpcId((byte)num);
                            empty += string.Format(GFunction.GetCommStr(30539), GFunction.GetCharacterName(characterNpcId2));
                        }
                        else
                        {
                            empty += GFunction.GetCommStr(30540);
                        }
                        break;
                    }
                    case EMissionCondKind.RelationDn:
                    {
                        if (num != 0u)
                        {
                            ushort characterNpcId3 = GFunction.GetCharacterNpcId((byte)num);
                            empty += string.Format(GFunction.GetCommStr(30541), GFunction.GetCharacterName(characterNpcId3));
                        }
                        else
                        {
                            empty += GFunction.GetCommStr(30542);
                        }
                        break;
                    }
                    default:
                    {
                        result = string.Empty;
                        return result;
                    }
                }
                // The counter never shows more than the requirement: 7 of 5 is shown as 5 of 5,
                // while 3 of 5 is shown as it is.
                if (eMissionCondKind2 != EMissionCondKind.RelationRank)
                {
                    if (num3 > (long)((ulong)num2))
                    {
                        empty += string.Format(GFunction.GetCommStr(30028), num2, num2);
                    }
                    else
                    {
                        empty += string.Format(GFunction.GetCommStr(30028), num3, num2);
                    }
                }
                result = empty;
            }
        }
        return result;
    }
    /// <summary>
    /// Requests every mission that ChkCanGetMission accepts, in the dictionary's enumeration order,
    /// until as many requests as free slots (18 minus occupied) have been sent. The limit is tested
    /// after each request, so with no free slot one request is still sent.
    /// </summary>
    public static void LvUpGetNewMission()
    {
        int missionRoleNum = GMissionMgr.GetMissionRoleNum();
        int num = 0;
        checked
        {
            int num2 = 18 - missionRoleNum;
            foreach (TMissionData current in GData.mMissionDataDic.Values)
            {
                if (GMissionMgr.ChkCanGetMission(current.missionId))
                {
                    GMissionMgr.GetNewMission(current.missionId, 0);
                    num++;
                    if (num >= num2)
                    {
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Mission IDs outside 1 to 200 are ignored. The message (6, 9) carries the new ID, followed by
    /// the slot and ID of lastMissionId only when that mission is held in slot 0 to 18. Slot 0
    /// sends ID 0, and an unheld or invalid lastMissionId sends the new ID alone.
    /// </summary>
    public static void GetNewMission(ushort missionId, ushort lastMissionId)
    {
        if (!GMissionMgr.ChkMissionId(missionId))
        {
            return;
        }
        MonoSingleton<Com_Socket>.Inst.Push<ushort>(missionId);
        if (GMissionMgr.ChkMissionId(lastMissionId))
        {
            int missionRoleIdx = GMissionMgr.GetMissionRoleIdx(lastMissionId);
            if (missionRoleIdx == 0 || GMissionMgr.ChkMissionIdx(missionRoleIdx))
            {
                MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)missionRoleIdx);
                if (missionRoleIdx == 0)
                {
                    lastMissionId = 0;
                }
                MonoSingleton<Com_Socket>.Inst.Push<ushort>(lastMissionId);
            }
        }
        MonoSingleton<Com_Socket>.Inst.SendMsg(6, 9);
    }
    /// <summary>
    /// Returns the first slot holding the ID, slot 0 included, or -1 for ID 0 or no match.
    /// </summary>
    public static int GetMissionRoleIdx(ushort missionId)
    {
        int result;
        if (missionId == 0)
        {
            result = -1;
        }
        else
        {
            int num = 0;
            while (num < GData.mRoleMissionAy.Length)
            {
                if (GData.mRoleMissionAy[num].missionId == missionId)
                {
                    result = num;
                    return result;
                }
                num = checked(num + 1);
            }
            result = -1;
        }
        return result;
    }
    /// <summary>
    /// Falls back to new TMissionData(true) when the table is missing or lacks the ID; callers
    /// treat a zero missionId as that no-data case.
    /// </summary>
    public static TMissionData GetMissionData(ushort missionId)
    {
        TMissionData result;
        if (GData.mMissionDataDic != null && GData.mMissionDataDic.ContainsKey(missionId))
        {
            result = GData.mMissionDataDic[missionId];
        }
        else
        {
            result = new TMissionData(true);
        }
        return result;
    }
    /// <summary>
    /// Empty when the string table is missing or lacks the ID; GetMissionInfo reads textStr2 the
    /// same way.
    /// </summary>
    public static string GetMissionName(ushort missionId)
    {
        string result;
        if (GData.mMissionStrDic != null && GData.mMissionStrDic.ContainsKey(missionId))
        {
            result = GData.mMissionStrDic[missionId].textStr1;
        }
        else
        {
            result = string.Empty;
        }
        return result;
    }
    public static string GetMissionInfo(ushort missionId)
    {
        string result;
        if (GData.mMissionStrDic != null && GData.mMissionStrDic.ContainsKey(missionId))
        {
            result = GData.mMissionStrDic[missionId].textStr2;
        }
        else
        {
            result = string.Empty;
        }
        return result;
    }
    public static string GetMissionSenderName(ushort missionId)
    {
        TMissionData missionData = GMissionMgr.GetMissionData(missionId);
        string result;
        if (missionData.missionId == 0)
        {
            result = string.Empty;
        }
        else
        {
            result = GFunction.GetCharacterName(missionData.senderNpcId);
        }
        return result;
    }
    /// <summary>
    /// Returns praAy[0] of the first condition with kind value 1, truncated to 16 bits. Returns 0
    /// when there is no such condition or the mission has no data.
    /// </summary>
    public static ushort GetMissionWarId(ushort missionId)
    {
        TMissionData missionData = GMissionMgr.GetMissionData(missionId);
        ushort result;
        if (missionData.missionId != 0)
        {
            int num = 0;
            while (checked(num < missionData.conditionData.Length))
            {
                if (missionData.conditionData[num].condKind == 1)
                {
                    result = (ushort)missionData.conditionData[num].praAy[0];
                    return result;
                }
                num = checked(num + 1);
            }
        }
        result = 0;
        return result;
    }
    /// <summary>
    /// Counts occupied slots, slot 0 included, and stops at 18, so the result never exceeds it.
    /// </summary>
    public static int GetMissionRoleNum()
    {
        int num = 0;
        int num2 = 0;
        checked
        {
            while (num2 < GData.mRoleMissionAy.Length)
            {
                if (GData.mRoleMissionAy[num2].missionId != 0)
                {
                    num++;
                }
                if (num >= 18)
                {
                    return 18;
                }
                num2++;
            }
            return num;
        }
    }
    /// <summary>
    /// Mark IDs 1 to 280 map to bits 0 to 279 of GData.mMissionMark, so mark 1 reads bit 0; any
    /// other ID gives -1.
    /// </summary>
    public static int GetMissionMark(ushort markId)
    {
        int result;
        if (markId < 1 || markId > 280)
        {
            result = -1;
        }
        else
        {
            result = GFunction.GetBit_n(GData.mMissionMark, markId - 1);
        }
        return result;
    }
    /// <summary>
    /// Writes markVal into the bit for markId; IDs outside 1 to 280 are ignored.
    /// </summary>
    public static void SetMissionMark(ushort markId, byte markVal)
    {
        if (markId >= 1 && markId <= 280)
        {
            GFunction.SetBit_n(ref GData.mMissionMark, markId - 1, markVal);
        }
    }
    /// <summary>
    /// A mission is done when each of the first three condition entries is unused (kind 0) or has
    /// stored progress at or above its requirement, so the definition must hold at least three
    /// entries. Slot 0 is accepted, and missing data reads as not done.
    /// </summary>
    public static bool ChkMissionDone(byte missionIdx)
    {
        bool result;
        if (missionIdx == 0 || GMissionMgr.ChkMissionIdx(missionIdx))
        {
            TMissionData missionData = GMissionMgr.GetMissionData(GData.mRoleMissionAy[missionIdx].missionId);
            if (missionData.missionId == 0)
            {
                result = false;
                return result;
            }
            int num = 0;
            while (num < 3)
            {
                if (missionData.conditionData[num].condKind != 0 && (long)((ulong)missionData.conditionData[num].praAy[1]) > GData.mRoleMissionAy[missionIdx].missionValue[num])
                {
                    result = false;
                    return result;
                }
                num = checked(num + 1);
            }
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }
    /// <summary>
    /// Mission IDs double as mark IDs, so mission 1 is cleared when bit 0 is set. An out-of-range
    /// ID gives -1 and so false.
    /// </summary>
    public static bool ChkMissionClear(ushort missionId)
    {
        int missionMark = GMissionMgr.GetMissionMark(missionId);
        return missionMark == 1;
    }
    /// <summary>
    /// Uses the same mark bits. The checked cast throws OverflowException if the enum value does
    /// not fit in 16 bits.
    /// </summary>
    public static bool ChkMissionClear(ENewbieGuide newbieGuide)
    {
        int missionMark = GMissionMgr.GetMissionMark(checked((ushort)newbieGuide));
        return missionMark == 1;
    }
    /// <summary>
    /// A mission is eligible when its ID is in range and not cleared, it has data and is held in no
    /// slot, the level lies in needLv to limitLv (0 meaning no cap), and any prerequisite is
    /// cleared. With needLv 5 and limitLv 10, level 10 qualifies and 11 does not.
    /// </summary>
    public static bool ChkCanGetMission(ushort missionId)
    {
        if (!GMissionMgr.ChkMissionId(missionId))
        {
            return false;
        }
        if (GMissionMgr.ChkMissionClear(missionId))
        {
            return false;
        }
        TMissionData missionData = GMissionMgr.GetMissionData(missionId);
        if (missionData.missionId != 0)
        {
            if (GMissionMgr.GetMissionRoleIdx(missionId) == -1 && !GMissionMgr.ChkMissionClear(missionId) && missionData.needLv <= GData.mRoleData.LV && (missionData.limitLv == 0 || missionData.limitLv >= GData.mRoleData.LV) && (missionData.preMissionId == 0 || GMissionMgr.ChkMissionClear(missionData.preMissionId)))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// A mission counts as main story only when it has data and a nonzero mainStoryId.
    /// </summary>
    public static bool ChkIsMainStoryMission(ushort missionId)
    {
        TMissionData missionData = GMissionMgr.GetMissionData(missionId);
        return missionData.missionId != 0 && missionData.mainStoryId != 0;
    }
    /// <summary>
    /// Valid slots are 1 to 18; callers that also accept slot 0 test it separately.
    /// </summary>
    public static bool ChkMissionIdx(int aIdx)
    {
        return aIdx > 0 && aIdx <= 18;
    }
    /// <summary>
    /// Each mission has condition indexes 0 to 2.
    /// </summary>
    public static bool ChkMissionValueIdx(byte aIdx)
    {
        return aIdx < 3;
    }
    /// <summary>
    /// Valid mission IDs are 1 to 200, which keeps them inside the 280 mark bits.
    /// </summary>
    public static bool ChkMissionId(ushort missionId)
    {
        return missionId >= 1 && missionId <= 200;
    }
    /// <summary>
    /// False while UI003_CardSupport exists, or while UI003_Bag exists in state 1, 5, 8 or 17; true
    /// otherwise.
    /// </summary>
    public static bool ChkCanDoGetCardMission()
    {
        bool result;
        if (MonoSingleton<UI003_CardSupport>.IsExist)
        {
            result = false;
        }
        else if (MonoSingleton<UI003_Bag>.IsExist)
        {
            result = (MonoSingleton<UI003_Bag>.Inst.UIState != 1 && MonoSingleton<UI003_Bag>.Inst.UIState != 5 && MonoSingleton<UI003_Bag>.Inst.UIState != 8 && MonoSingleton<UI003_Bag>.Inst.UIState != 17);
        }
        else
        {
            result = true;
        }
        return result;
    }
}
