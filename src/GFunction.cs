/*
 * Static helpers over the shared GData store. Most lookups read a loaded table and, when the table
 * is null or lacks the key, return string.Empty or a record built with the true-argument
 * constructor, so callers test a field such as aId, npcId or cardId for zero instead of catching
 * errors. Other helpers build asset names from zero-padded numbers, format durations, and read or
 * write bit flags packed in byte arrays. They also derive stat, affection and support-card bonuses
 * from equipped cards. Several methods push fields to Com_Socket and then call SendMsg, so the
 * push order is the message layout. The Facebook posting flows subscribe handlers before starting
 * a login or permission request, and the success and failure handlers remove them again.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member is static. mDt is the class's only field; all other state lives in GData and in
/// MonoSingleton instances.
/// </summary>
public class GFunction
{
    /// <summary>
    /// Card kinds (TCardData.cardKind) UI005_Battle tells apart. CC_KIND_PLAYER is kind 7, the one
    /// kind GConst.CARD_KIND_PIC_AY keeps no picture for: the player's card shows the role's head
    /// picture instead.
    /// </summary>
    public enum CHARACTER_CARD_KIND
    {
        CC_KIND_PLAYER = 7,
    }

    /// <summary>
    /// Frame-time accumulator for UpdateGameSec. ChkTimeOut resets it to zero when it reaches one
    /// second and drops the overshoot: 0.98 plus a 0.05 frame gives 1.03, which counts as one tick,
    /// and the 0.03 is lost.
    /// </summary>
    private static float mDt;

    /// <summary>
    /// Update game sec.
    /// </summary>
    public static void UpdateGameSec(float deltaTime)
    {
        // Meant to be called once per frame with that frame's delta. A single call adds at most
        // one game second, so a 2.5-second stall still counts as one second.
        if (ChkTimeOut(ref mDt, deltaTime, 1.0f)) {
            GData.mGame_Sec += 1;
            // Cooldowns count down on the same one-second tick, so they follow mGame_Sec rather
            // than wall-clock time.
            UpdateRejectLoveCD();
        }
    }

    /// <summary>
    /// Lowers every positive reject-love cooldown by one second. When a character's cooldown
    /// reaches zero, it sends a Relation UI update for that character at that moment.
    /// </summary>
    public static void UpdateRejectLoveCD()
    {
        for (int i = 0; i < GData.mRelation.relationAy.Length; i++) {
            // Zero or negative cooldowns are skipped. They are not pushed further down, and the
            // zero-transition update below fires once per cooldown.
            if (GData.mRelation.relationAy[i].rejectLoveCDSec <= 0) { continue; }

            GData.mRelation.relationAy[i].rejectLoveCDSec -= 1;
            if (GData.mRelation.relationAy[i].rejectLoveCDSec <= 0) {
                // i + 1 turns the 0-based relationAy slot into the 1-based character index that
                // ChkCharacterIdx and relationAy[charIdx - 1] use elsewhere.
                GUIUpdateMag.UpdateUI(UpdateType.Relation, i + 1);
            }
        }
    }

    /// <summary>
    /// Get the text by text id.
    /// </summary>
    /// <returns> The text.</returns>
    /// <param name="idKey">Identifier key.</param>
    public static string GetText(int idKey)
    {
        // mTextDataDic is an array of dictionaries bucketed by id modulo the array length; with 10
        // buckets, id 30052 is looked up in bucket 2. A null bucket or a missing id yields
        // string.Empty. The id must be non-negative, because C# % keeps the sign and a negative id
        // gives a negative index.
        int chkIdx = idKey % GData.mTextDataDic.Length;
        if ((GData.mTextDataDic[chkIdx] != null) && (GData.mTextDataDic[chkIdx].ContainsKey(idKey))) {
            return GData.mTextDataDic[chkIdx][idKey].textStr;
        }
        return string.Empty;
    }

    /// <summary>
    /// Gets the name of the character for display.
    /// </summary>
    /// <returns>The character name.</returns>
    /// <param name="idKey">Identifier key.</param>
    public static string GetCharacterName(int idKey)
    {
        // Id 1 is the player's own name, family and given parts joined with no separator. Id 2
        // returns the literal "select". Any other id is looked up as an NPC name, with
        // string.Empty when missing.
        if (idKey == 1) {	//Select role name.
            return GData.mRoleData.FName + GData.mRoleData.GName;
        } else if (idKey == 2) {
            return "select";
        } else {

            if ((GData.mNpcStrDataDic != null) && GData.mNpcStrDataDic.ContainsKey(idKey)) {
                return GData.mNpcStrDataDic[idKey].textStr;
            }

        }
        return string.Empty;
    }

    /// <summary>
    /// 以Npc取得今天稱呼的名稱
    /// </summary>
    public static string GetRoleNameByNpc(int npcId)
    {
        // Asks for a RoleCallChar line that matches the NPC's current affection rank. It comes
        // back empty when the NPC is not one of the six characters, has no special-talk table, or
        // has no line for that rank.
        string aName = GetCharSpecialTalkStr((ushort)npcId, (byte)ESpTalkType.RoleCallChar);
        if (aName == string.Empty) {
            // Fallback: the player's full name, built the same way as GetCharacterName(1).
            aName = GData.mRoleData.FName + GData.mRoleData.GName;
        } else {
            // The chosen line may hold tags, so it is parsed with aPra1 0. A nested "n" tag then
            // resolves through NPC 0, which maps to character index 0 unless the NPC table gives
            // id 0 a parent, so it ends at the full-name fallback.
            aName = GetParseText(aName, 0);
        }

        return aName;
    }

    /// <summary>
    /// Gets the NPC data.
    /// </summary>
    /// <returns>The NPC data.</returns>
    /// <param name="npcId">Npc identifier.</param>
    public static TNpcData GetNpcData(ushort npcId)
    {
        if ((GData.mNpcDataDic != null) && GData.mNpcDataDic.ContainsKey(npcId)) {
            return GData.mNpcDataDic[npcId];
        }
        // Miss fallback. GetBigCharFileName compares the returned npcId with the requested id to
        // tell a real record from this one.
        return new TNpcData(true);
    }

    /// <summary>
    /// 取得約會的主選項文字
    /// </summary>
    public static string GetDateMainOptStr(ushort idKey)
    {
        // The date and encounter option and result lookups below share one pattern: a null table
        // or a missing key gives string.Empty, which GetRandomSelStr then uses as the option
        // label.
        if ((GData.mDateStrMainOptionDic != null) && GData.mDateStrMainOptionDic.ContainsKey(idKey)) {
            return GData.mDateStrMainOptionDic[idKey].textStr;
        }
        return string.Empty;
    }
    /// <summary>
    /// 取得約會的次選項文字
    /// </summary>
    public static string GetDateSubOptStr(ushort idKey)
    {
        if ((GData.mDateStrSubOptionDic != null) && GData.mDateStrSubOptionDic.ContainsKey(idKey)) {
            return GData.mDateStrSubOptionDic[idKey].textStr;
        }
        return string.Empty;
    }
    /// <summary>
    /// 取得約會結果的文字
    /// </summary>
    public static string GetDateResultStr(ushort idKey)
    {
        if ((GData.mDateStrResultDic != null) && GData.mDateStrResultDic.ContainsKey(idKey)) {
            return GData.mDateStrResultDic[idKey].textStr;
        }
        return string.Empty;
    }

    /// <summary>
    /// 取得邂逅的主選項文字
    /// </summary>
    public static string GetChatMainOptStr(ushort idKey)
    {
        if ((GData.mChatStrMainOptionDic != null) && GData.mChatStrMainOptionDic.ContainsKey(idKey)) {
            return GData.mChatStrMainOptionDic[idKey].textStr;
        }
        return string.Empty;
    }
    /// <summary>
    /// 取得邂逅的次選項文字
    /// </summary>
    public static string GetChatSubOptStr(ushort idKey)
    {
        if ((GData.mChatStrSubOptionDic != null) && GData.mChatStrSubOptionDic.ContainsKey(idKey)) {
            return GData.mChatStrSubOptionDic[idKey].textStr;
        }
        return string.Empty;
    }
    /// <summary>
    /// 取得邂逅結果的文字
    /// </summary>
    public static string GetChatResultStr(ushort idKey)
    {
        if ((GData.mChatStrResultDic != null) && GData.mChatStrResultDic.ContainsKey(idKey)) {
            return GData.mChatStrResultDic[idKey].textStr;
        }
        return string.Empty;
    }

    /// <summary>
    /// 取得CommonTextData的字串
    /// </summary>
    public static string GetCommStr(int idKey)
    {
        // Common-text table behind most fixed wording in this class. Many ids are formed by adding
        // an offset, e.g. GetStPowerName(3) reads id 30055.
        if ((GData.mCommonStrDataDic != null) && GData.mCommonStrDataDic.ContainsKey(idKey)) {
            return GData.mCommonStrDataDic[idKey].textStr;
        }
        return string.Empty;
    }

    /// <summary>
    /// 取得旁白背景圖片檔案名稱
    /// </summary>
    public static string GetAvgBgFileName(int picId)
    {
        // Id 0 falls back to background 10. Other ids are padded to at least four digits: 7 gives
        // "BG0007" and 12345 gives "BG12345".
        if (picId == 0) {
            return "BG" + "0010";
        } else {
            return "BG" + picId.ToString("D4");
        }
    }
    public static string GetSpecialCgFileName(int picId)
    {
        // Id 0 means no CG and yields string.Empty for the caller to test; 12 gives "CG0012".
        if (picId == 0) {
            return string.Empty;
        } else {
            return "CG" + picId.ToString("D4");
        }
    }
    /// <summary>
    /// 取得立繪檔案名稱
    /// </summary>
    public static string GetBigCharFileName(ushort npcId)
    {
        // Resolves the NPC record and its parent's character index (1 to 6 for the main
        // characters, 0 otherwise) to choose one of three name forms.
        TNpcData aTemp = GetNpcData(npcId);
        byte aCharIdx = GFunction.GetCharacterIdx(aTemp.oriNpcId);
        if (ChkCharacterIdx(aCharIdx)) {
            // relationAy is 0-based while character indices start at 1.
            int npcSpStat = GData.mRelation.relationAy[aCharIdx - 1].npcSpStat;
            // The plain picture is used in any of these cases: the character is in its Normal
            // special state; the story player is in main story, special date or memory mode; or
            // the story player holds a different temporary NPC. Otherwise the state number is
            // appended.
            if ((npcSpStat == (int)ENpcSpecialType.Normal) || (MonoSingleton<UI012_AvgMode>.Inst.NowAvgType == EAvgType.MainStory) ||
                (MonoSingleton<UI012_AvgMode>.Inst.NowAvgType == EAvgType.SpDate) || (MonoSingleton<UI012_AvgMode>.Inst.NowAvgType == EAvgType.Memory) ||
                ((MonoSingleton<UI012_AvgMode>.Inst.mTempNpcId != 0) && (MonoSingleton<UI012_AvgMode>.Inst.mTempNpcId != aTemp.oriNpcId))) {
                return string.Format("CB{0}", aTemp.picNo.ToString("D5"));
            } else {
                // Example: picNo 123 in special state 2 gives "CB00123_2".
                return string.Format("CB{0}", aTemp.picNo.ToString("D5")) + "_" + npcSpStat.ToString();
            }
        } else if ((aTemp.npcId != 0) && (aTemp.npcId == npcId)) {
            return string.Format("CB{0}", aTemp.picNo.ToString("D5"));
        } else {
            // Unknown NPC: the requested id itself is padded, e.g. 42 gives "CB00042".
            return string.Format("CB{0}", npcId.ToString("D5"));
        }
    }
    /// <summary>
    /// 取得小圖 (卡面)檔案名稱
    /// </summary>
    public static string GetSmallCharFileName(ushort npcId)
    {
        // Uses the raw NPC id, not the parent or picNo as GetBigCharFileName does: 10003 gives
        // "CS10003".
        return string.Format("CS{0}", npcId.ToString("D5"));
    }
    /// <summary>
    /// 取得小頭像檔案名稱
    /// </summary>
    public static string GetCharPicFileName(byte charIdx)
    {
        // Pads to three digits: character 2 gives "CharPic002".
        return string.Format("CharPic{0}", charIdx.ToString("D3"));
    }

    /// <summary>
    /// Gets the random selection string.
    /// </summary>
    /// <returns>The random sel string.</returns>
    /// <param name="selkind">Sel kind.</param>
    /// <param name="optId">Opt identifier.</param>
    /// <param name="optCost">Opt cost.</param>
    public static string GetRandomSelStr(int selkind, int optId, int optCost)
    {
        // Only the two date option kinds show a cost. Encounter and dynamic options return bare
        // text, and an unknown kind returns string.Empty.
        switch((ERandomSelType)selkind) {
            case ERandomSelType.MainDateOpt:
                // A zero cost adds nothing. An affordable cost is shown plain, e.g. "text (50)".
                // When coin is below the cost, the number is wrapped in GConst.COLOR_AY[1] and
                // closed with "[-]", so a cost of 50 with 30 coin renders in that color.
                if (optCost <= GData.mRoleData.Coin) {
                    return GetDateMainOptStr((ushort)optId) + (optCost != 0 ? " (" + optCost.ToString() + ")" : string.Empty);
                }else{
                    return GetDateMainOptStr((ushort)optId) + (optCost != 0 ? " (" + GConst.COLOR_AY[1] + optCost.ToString() + "[-])" : string.Empty);
                }
            case ERandomSelType.SubDateOpt:
                if (optCost <= GData.mRoleData.Coin) {
                    return GetDateSubOptStr((ushort)optId) + (optCost != 0 ? " (" + optCost.ToString() + ")" : string.Empty);
                }else{
                    return GetDateSubOptStr((ushort)optId) + (optCost != 0 ? " (" + GConst.COLOR_AY[1] + optCost.ToString() + "[-])" : string.Empty);
                }
            case ERandomSelType.DynamicOpt:
                return GetCommStr(optId);
            case ERandomSelType.MainChatOpt:
                return GetChatMainOptStr((ushort)optId);
            case ERandomSelType.SubChatOpt:
                return GetChatSubOptStr((ushort)optId);
        }
        return string.Empty;
    }

    /// <summary>
    /// Gets the qst data.
    /// </summary>
    /// <returns>The qst data.</returns>
    /// <param name="key">Key.</param>
    /// <param name="flag">If set to <c>true</c> flag.</param>
    public static byte GetQstData(ushort key, bool flag)
    {
        // A null table and a missing key both give 0, so 0 also stands for no quest data. Key 0 is
        // treated as a quiet miss.
        if (GData.mCreQstDataDic == null) {
            D.error("mCreQstDataDic is not loaded.");
            return 0;
        }

        if (GData.mCreQstDataDic.ContainsKey(key)) {
            // flag picks Op1 when true and Op2 when false.
            if (flag) {
                return GData.mCreQstDataDic[key].Op1;
            } else {
                return GData.mCreQstDataDic[key].Op2;
            }
        } else {
            if (key != 0) {
                D.warn("mCreQstDataDic key =" + key + " is empty.");
            }
        }
        return 0;
    }

    /// <summary>
    /// Gets the name of the study.
    /// </summary>
    /// <returns>The study name.</returns>
    /// <param name="studyId">Study identifier.</param>
    public static string GetStudyName(ushort studyId)
    {
        if ((GData.mStudyStrDic != null) && GData.mStudyStrDic.ContainsKey(studyId)) {
            return GData.mStudyStrDic[studyId].textStr;
        }
        return string.Empty;
    }
    /// <summary>
    /// Gets the name of the study group.
    /// </summary>
    /// <returns>The study group name.</returns>
    /// <param name="grpId">Group identifier.</param>
    public static string GetStudyGrpName(ushort grpId)
    {
        if ((GData.mStudyGroupStrDic != null) && GData.mStudyGroupStrDic.ContainsKey(grpId)) {
            return GData.mStudyGroupStrDic[grpId].textStr;
        }
        return string.Empty;
    }
    /// <summary>
    /// Gets the study grp lv.
    /// </summary>
    /// <returns>The study grp lv.</returns>
    /// <param name="grpId">Grp identifier.</param>
    public static int GetStudyGrpLv(ushort grpId)
    {
        // Collects up to three study ids of the group, then scans from the last slot down. It
        // returns the 1-based position of the highest id the player qualifies for, or 0; a player
        // who meets slots 1 and 2 but not 3 gets 2. Level order is the order in which
        // GetStudyIdByGroup meets entries, which is the dictionary's enumeration order.
        int[] chkIdAy = new int[3];
        GetStudyIdByGroup(grpId, ref chkIdAy);
        for (int i = chkIdAy.Length - 1; i >= 0; i--) {
            if (ChkPlayerCanStudy((ushort)chkIdAy[i])) {
                return (i + 1);
            }
        }
        return 0;
    }
    /// <summary>
    /// Gets the study need act.
    /// </summary>
    /// <returns>The study need act.</returns>
    /// <param name="studyId">Study identifier.</param>
    public static int GetStudyNeedAct(ushort studyId)
    {
        // A missing study record, recognised by aId 0, gives 0.
        TWorkStudyClientData aStudyData = GetStudyData(studyId);
        if (aStudyData.aId != 0) {
            return aStudyData.needAct;
        }
        return 0;
    }

    /// <summary>
    /// Gets the study data.
    /// </summary>
    /// <returns>The study data.</returns>
    /// <param name="studyId">Study identifier.</param>
    public static TWorkStudyClientData GetStudyData(ushort studyId)
    {
        if ((GData.mStudyDataDic != null) && GData.mStudyDataDic.ContainsKey(studyId)) {
            return GData.mStudyDataDic[studyId];
        }
        // Miss fallback. ChkPlayerCanStudy detects it by comparing aId with the requested id.
        return new TWorkStudyClientData(true);
    }

    /// <summary>
    /// 以Group取得StudyTextData資料，流程類, (修行2 >> 103 立禪、104 閱讀、105 詩會)
    /// </summary>
    public static void GetStudyIdByGroup(ushort grpId, ref int[] valueAy)
    {
        // Group 0 leaves the array untouched. Matches are written in dictionary enumeration order
        // and stop once valueAy is full. Slots past the last match keep what they held, which is
        // zero for the fresh arrays GetStudyGrpLv passes.
        if (grpId == 0) {
            return;
        }

        int aIdx = 0;
        foreach (TTextTwoIdData aTemp in GData.mStudyStrDic.Values) {
            if (aTemp.textGroup == grpId) {
                valueAy[aIdx] = aTemp.textId;

                aIdx++;
                if (aIdx >= valueAy.Length) {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Gets the name of the work.
    /// </summary>
    /// <returns>The work name.</returns>
    /// <param name="workId">Work identifier.</param>
    public static string GetWorkName(ushort workId)
    {
        if ((GData.mWorkStrDic != null) && GData.mWorkStrDic.ContainsKey(workId)) {
            return GData.mWorkStrDic[workId].textStr;
        }
        return string.Empty;
    }
    /// <summary>
    /// Gets the name of the work group.
    /// </summary>
    /// <returns>The work group name.</returns>
    /// <param name="grpId">The work identifier.</param>
    public static string GetWorkGrpName(ushort grpId)
    {
        if ((GData.mWorkGroupStrDic != null) && GData.mWorkGroupStrDic.ContainsKey(grpId)) {
            return GData.mWorkGroupStrDic[grpId].textStr;
        }
        return string.Empty;
    }
    /// <summary>
    /// Gets the work grp lv.
    /// </summary>
    /// <returns>The work grp lv.</returns>
    /// <param name="grpId">Grp identifier.</param>
    public static int GetWorkGrpLv(ushort grpId)
    {
        // Same level scan as GetStudyGrpLv, over the work tables and ChkPlayerCanWork.
        int[] chkIdAy = new int[3];
        GetWorkIdByGroup(grpId, ref chkIdAy);
        for (int i = chkIdAy.Length - 1; i >= 0; i--) {
            if (ChkPlayerCanWork((ushort)chkIdAy[i])) {
                return (i + 1);
            }
        }
        return 0;
    }
    /// <summary>
    /// Gets the work need act.
    /// </summary>
    /// <returns>The work need act.</returns>
    /// <param name="workId">Work identifier.</param>
    public static int GetWorkNeedAct(ushort workId)
    {
        // A missing work record, recognised by aId 0, gives 0.
        TWorkStudyClientData aWorkData = GetWorkData(workId);
        if (aWorkData.aId != 0) {
            return aWorkData.needAct;
        }
        return 0;
    }
    /// <summary>
    /// Gets the work data.
    /// </summary>
    /// <returns>The work data.</returns>
    /// <param name="workId">Work identifier.</param>
    public static TWorkStudyClientData GetWorkData(ushort workId)
    {
        if ((GData.mWorkDataDic != null) && GData.mWorkDataDic.ContainsKey(workId)) {
            return GData.mWorkDataDic[workId];
        }
        return new TWorkStudyClientData(true);
    }
    /// <summary>
    /// 以Group取得WorkTextData資料，流程類
    /// </summary>
    public static void GetWorkIdByGroup(ushort grpId, ref int[] valueAy)
    {
        // Same filling rule as GetStudyIdByGroup, over the work text table.
        if (grpId == 0) {
            return;
        }

        int aIdx = 0;
        foreach (TTextTwoIdData aTemp in GData.mWorkStrDic.Values) {
            if (aTemp.textGroup == grpId) {
                valueAy[aIdx] = aTemp.textId;

                aIdx++;
                if (aIdx >= valueAy.Length) {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 以NPC取得Character的Idx
    /// </summary>
    public static byte GetCharacterIdx(ushort npcId)
    {
        // Character indices come from the parent NPC: 10001 to 10005 map to 1 to 5, 10007 maps to
        // 6, and everything else, 10006 included, gives 0. A child NPC whose parent is 10003
        // therefore gives 3.
        ushort aNpcId = GetOriNpcId(npcId);
        byte aCharacterIdx = 0;
        if ((aNpcId >= 10001) && (aNpcId <= 10005)) {
            aCharacterIdx = (byte)(aNpcId - 10000);
        } else if (aNpcId == 10007) {
            aCharacterIdx = 6;
        }
        return aCharacterIdx;
    }

    /// <summary>
    /// 以Character的Idx取得Images.CharacterName.NpcId
    /// </summary>
    public static ushort GetCharacterNpcId(byte charIdx)
    {
        // Inverse of GetCharacterIdx: 1 to 5 give 10001 to 10005, 6 gives 10007, and anything
        // outside 1 to 6 gives 0.
        if (ChkCharacterIdx(charIdx)) {
            if (charIdx <= 5) {
                return (ushort)(charIdx + 10000);
            } else if (charIdx == 6) {
                return 10007;
            }
        }
        return 0;
    }

    /// <summary>
    /// 以NPC取得父NPC
    /// </summary>
    public static ushort GetOriNpcId(ushort npcId)
    {
        // Follows one level only. A record with a nonzero oriNpcId returns that parent; a missing
        // record or a zero parent returns the id unchanged.
        if ((GData.mNpcDataDic != null) && GData.mNpcDataDic.ContainsKey(npcId)) {
            if (GData.mNpcDataDic[npcId].oriNpcId != 0) {
                return GData.mNpcDataDic[npcId].oriNpcId;
            }
        }
        return npcId;
    }

    /// <summary>
    /// 取得BGM檔案名稱
    /// </summary>
    public static string GetBGMFileName(int bgmId)
    {
        // Pads to three digits: 5 gives "BGM005". Sound effect names below follow the same rule.
        return string.Format("BGM{0}", bgmId.ToString("D3"));
    }
    /// <summary>
    /// 取得SE檔案名稱
    /// </summary>
    public static string GetSoundFileName(int seId)
    {
        return string.Format("SE{0}", seId.ToString("D3"));
    }

    /// <summary>
    /// Get the NPC gender
    /// </summary>
    public static byte GetNpcGender(ushort npcId)
    {
        if ((GData.mNpcDataDic != null) && GData.mNpcDataDic.ContainsKey(npcId)) {
            return GData.mNpcDataDic[npcId].npcGender;
        }
        // A missing NPC or table counts as ENpcGender.None. GetAvgIdleFaceAniName handles None
        // like a girl.
        return (byte)ENpcGender.None;
    }

    /// <summary>
    /// Gets the character special talk to it.
    /// </summary>
    /// <returns>The character special talk to it.</returns>
    /// <param name="npcId">Npc identifier.</param>
    /// <param name="talkType">Talk type.</param>
    public static string GetCharSpecialTalkStr(ushort npcId, byte talkType)
    {
        // Picks a random line for the NPC's current affection rank from the special-talk table,
        // keyed by parent NPC and current special state. Non-characters and missing tables give
        // string.Empty.
        byte aCharIdx = GetCharacterIdx(npcId);
        string aTalkStr = string.Empty;

        if (ChkCharacterIdx(aCharIdx)) {
            // The rank includes the equipped affection bonus, because GetCharRelationRank asks
            // GetCharRelation with isAddBonus true.
            byte nowRank = GetCharRelationRank(aCharIdx);
            TCharSpTalkData aSpTalk = GetCharSpTalkData(GetOriNpcId(npcId), GData.mRelation.relationAy[aCharIdx - 1].npcSpStat);
            // npcId 0 marks the GetCharSpTalkData fallback.
            if (aSpTalk.npcId != 0) {
                List<string> tempTalkAy = new List<string>();
                TTextByteIdData[] useTalkAy = new TTextByteIdData[0];
                switch((ESpTalkType)talkType) {
                    case ESpTalkType.ChattedTalk:
                        useTalkAy = aSpTalk.chattedTalkAy;
                        break;
                    case ESpTalkType.CharCallRole:
                        useTalkAy = aSpTalk.charCallRoleAy;
                        break;
                    case ESpTalkType.RoleCallChar:
                        useTalkAy = aSpTalk.roleCallCharAy;
                        break;
                    default:
                        // Any talk type other than the three above lands here. While the
                        // reject-love cooldown runs, it returns the fixed reject line with no rank
                        // filtering or randomness.
                        if (GData.mRelation.relationAy[aCharIdx - 1].rejectLoveCDSec > 0) {
                            return aSpTalk.rejectLoveFstTalk;
                        }

                        useTalkAy = aSpTalk.firstTalkAy;
                        break;
                }

                // Entries are kept when their textId equals the rank; with rank 3 and textIds [1,
                // 3, 3, 5], two lines qualify.
                for (int i = 0; i < useTalkAy.Length; i++) {
                    if (useTalkAy[i].textId == nowRank) {
                        tempTalkAy.Add(useTalkAy[i].textStr);
                    }
                }

                if (tempTalkAy.Count > 0) {
                    // Next(n) returns 0 to n - 1, so each qualifying line is equally likely. No
                    // match leaves string.Empty.
                    int aNum = GData.mRandomSeed.Next(tempTalkAy.Count);
                    aTalkStr = tempTalkAy[aNum];
                }
                tempTalkAy.Clear();
                tempTalkAy = null;
            }
        }

        return aTalkStr;
    }

    /// <summary>
    /// Gets the name of the war.
    /// </summary>
    /// <returns>The war name.</returns>
    /// <param name="warId">War identifier.</param>
    public static string GetWarName(ushort warId)
    {
        if ((GData.mWarStrDic != null) && GData.mWarStrDic.ContainsKey(warId)) {
            return GData.mWarStrDic[warId].textStr;
        }
        return string.Empty;
    }

    /// <summary>
    /// Gets the full time.
    /// </summary>
    /// <returns>The full time.</returns>
    /// <param name="timeSec">Time sec.</param>
    public static string GetFullTime(uint timeSec)
    {
        // Hours are not capped at 24: 3725 gives "1：02：05" and 90000 gives "25：00：00". The
        // separator is the full-width colon.
        uint aHour = timeSec / 3600;
        timeSec -= (aHour * 3600);
        uint aMin = timeSec / 60;
        timeSec -= (aMin * 60);
        uint aSec = timeSec;
        return string.Format("{0}：{1:D2}：{2:D2}", aHour, aMin, aSec);
    }

    public static string GetSimpleTime(uint timeSec)
    {
        uint aHour = timeSec / 3600;
        timeSec -= (aHour * 3600);
        uint aMin = timeSec / 60;
        timeSec -= (aMin * 60);
        uint aSec = timeSec;
        // Under an hour the hour field is dropped: 125 gives "2：05", while 3725 gives "1：02：05".
        if (aHour > 0) {
            return string.Format("{0}：{1:D2}：{2:D2}", aHour, aMin, aSec);
        } else {
            return string.Format("{0}：{1:D2}", aMin, aSec);
        }
    }

    public static string GetExtraTime(uint timeSec)
    {
        // Shows the two largest units, led by the first nonzero of days, hours and minutes; the
        // second unit may be 0. 90061 seconds gives 1 day 1 hour, 3725 gives 1 hour 2 minutes, and
        // 59 gives only seconds. The unit words come from common texts.
        uint aDay = timeSec / 86400;
        timeSec -= (aDay * 86400);
        uint aHour = timeSec / 3600;
        timeSec -= (aHour * 3600);
        uint aMin = timeSec / 60;
        timeSec -= (aMin * 60);
        uint aSec = timeSec;

        if (aDay != 0) {
            return string.Format("{0} {1} {2} {3}", aDay, GetCommStr(35028), aHour, GetCommStr(35029));//d d h h
        }else if (aHour != 0) {
            return string.Format("{0} {1} {2} {3}", aHour, GetCommStr(35029), aMin, GetCommStr(30485));//h h m m
        }else if (aMin != 0) {
            return string.Format("{0} {1} {2} {3}", aMin, GetCommStr(30485), aSec, GetCommStr(35030));//m m s s
        }else{
            return string.Format("{0} {1}", aSec, GetCommStr(35030));//s s
        }
    }

    public static string GetExtraTime1(uint timeSec)
    {
        // Shows only the largest nonzero unit, rounded down: 3599 gives 59 minutes and 7300 gives
        // 2 hours. Anything under a minute is shown as 1 minute.
        uint aDay = timeSec / 86400;
        timeSec -= (aDay * 86400);
        if (aDay != 0) {
            return string.Format("{0} {1}", aDay, GetCommStr(35028));//d d
        }

        uint aHour = timeSec / 3600;
        timeSec -= (aHour * 3600);
        if (aHour != 0) {
            return string.Format("{0} {1}", aHour, GetCommStr(35029));//h h
        }
        timeSec -= (aHour * 3600);

        uint aMin = timeSec / 60;
        if (aMin != 0) {
            return string.Format("{0} {1}", aMin, GetCommStr(30485));//mis
        }else{
            return string.Format("{0} {1}", 1, GetCommStr(30485));
        }
    }

    public static int GetMinFromSec(int timeSec)
    {
        // Rounds down, and anything up to 60, including zero and negatives, becomes 1: 60 gives 1,
        // 119 gives 1, 120 gives 2.
        if (timeSec > 60) {
            return (timeSec / 60);
        }else{
            return 1;
        }
    }

    /// <summary>
    /// Gets the player status power.
    /// </summary>
    /// <returns>The player status power.</returns>
    /// <param name="aId">A identifier.</param>
    public static int GetPlayerStPower(int aId)
    {
        // Includes the equipment bonus by default; pass false for the raw stat.
        return GetPlayerStPower(aId, true);

    }
    public static int GetPlayerStPower(int aId, bool isAddBonus)
    {
        int aStPower = 0;
        switch((EStPowerType)aId) {
            case EStPowerType.AllPower:
                // AllPower sums six stats and leaves Ethics out.
                aStPower = GData.mRoleData.Liter + GData.mRoleData.Tech + GData.mRoleData.Art + GData.mRoleData.Physic + GData.mRoleData.Other + GData.mRoleData.Looks;
                break;
            case EStPowerType.Liter:
                aStPower = GData.mRoleData.Liter;
                break;
            case EStPowerType.Tech:
                aStPower = GData.mRoleData.Tech;
                break;
            case EStPowerType.Art:
                aStPower = GData.mRoleData.Art;
                break;
            case EStPowerType.Physic:
                aStPower = GData.mRoleData.Physic;
                break;
            case EStPowerType.Other:
                aStPower = GData.mRoleData.Other;
                break;
            case EStPowerType.Looks:
                aStPower = GData.mRoleData.Looks;
                break;
            case EStPowerType.Ethics:
                aStPower = GData.mRoleData.Ethics;
                break;
        }

        // The equipment bonus from GetBonusStPower is added last. It is 0 for Ethics and for ids
        // outside 1 to 7 other than 0.
        if (isAddBonus) {
            aStPower += GetBonusStPower(aId);
        }

        return aStPower;
    }

    /// <summary>
    /// Gets the name of the status power.
    /// </summary>
    /// <returns>The status power name.</returns>
    /// <param name="aId">A identifier.</param>
    public static string GetStPowerName(int aId)
    {
        // Name ids are 30052 plus the stat id, so id 3 reads common text 30055. Ids outside 1 to 7
        // give string.Empty.
        if (ChkStPower(aId)) {
            return GetCommStr(30052 + aId);
        }
        return string.Empty;
    }

    /// <summary>
    /// Gets the role type bonus.
    /// </summary>
    /// <returns>The bonus users status power.</returns>
    /// <param name="aId">A identifier.</param>
    public static int GetBonusStPower(int aId)
    {
        // Only the card equipped in slot Card11 counts; an empty slot gives no bonus.
        if (GData.mRoleEqCardData.CardDataAy[(int)EEqPosType.Card11].cardId == 0) {
            return 0;
        }

        // Ids outside 1 to 7 are rejected, except 0, which continues to the checks below.
        if (!ChkStPower(aId) && aId != 0) {
            return 0;
        }

        if (aId == (byte)EStPowerType.Ethics) {	//道德心沒類別
            return 0;
        }

        // Indexed by stat id. Slot 0 is a placeholder, and slots 1 to 6 hold the raise effect for
        // each of the six summed stats, so the stat ids must follow that order.
        ushort[] equipEffAy = { 0,
            (ushort)GMark2IdNum.RaiseLiterAdd, //創作意欲UP
            (ushort)GMark2IdNum.RaiseTechAdd, //博識UP
            (ushort)GMark2IdNum.RaiseArtAdd, //藝術感UP
            (ushort)GMark2IdNum.RaisePhysicAdd, //體育UP
            (ushort)GMark2IdNum.RaiseOtherAdd, //才藝UP
            (ushort)GMark2IdNum.RaiseLooksAdd //魅力度UP
        };

        TCardData aCardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[(int)EEqPosType.Card11].cardId);
        if (aCardData.cardId != 0) {
            // The bonus lives in the card's second mark (cardMarkAy[1]). Its first effect id
            // decides the stat, and pra1Ay[0] is the amount.
            TCardMark2Data aCardMark2 = GCardSys.GetMark2Data(aCardData.cardMarkAy[1]);
            if (aId != (byte)EStPowerType.AllPower) {
                if (aCardMark2.effId1 == equipEffAy[aId]) {
                    return aCardMark2.pra1Ay[0];
                }
            } else {
                // For AllPower, one matching raise effect is enough, and that single amount is
                // returned rather than a sum. A card raising Art by 15 adds 15 to Art, 15 to
                // AllPower and 0 to Liter.
                for (int i = (byte)EStPowerType.Liter; i <= (byte)EStPowerType.Looks; i++) {
                    if (aCardMark2.effId1 == equipEffAy[i]) {
                        return aCardMark2.pra1Ay[0];
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// 取得人物資訊，目前用和愛德娜的感情以上去該人物家
    /// </summary>
    public static TCharInfoData GetCharInfo(ushort npcId)
    {
        if ((GData.mCharInfoDic != null) && GData.mCharInfoDic.ContainsKey(npcId)) {
            return GData.mCharInfoDic[npcId];
        }
        return new TCharInfoData(true);
    }

    public static TCharSpTalkData GetCharSpTalkData(ushort npcId, byte npcType)
    {
        // The key is the parent NPC id, an underscore, then the special state, e.g. "10002_0".
        string aKey = npcId.ToString() + "_" + npcType.ToString();

        if ((GData.mCharSpTalkDic != null) && GData.mCharSpTalkDic.ContainsKey(aKey)) {
            return GData.mCharSpTalkDic[aKey];
        }
        return new TCharSpTalkData(true);
    }

    /// <summary>
    /// Gets the character relation.
    /// </summary>
    /// <returns>The character relation.</returns>
    /// <param name="charIdx">Char identifier.</param>
    /// <param name="isAddBonus">If set to <c>true</c> is add bonus.</param>
    public static uint GetCharRelation(byte charIdx, bool isAddBonus = false)
    {
        if (ChkCharacterIdx(charIdx)) {

            // relationAy is 0-based while character indices start at 1.
            uint aNowRelation = GData.mRelation.relationAy[charIdx - 1].Preference;
            // The bonus is added only to nonzero affection, so a character at 0 stays at rank 0
            // even with a bonus card equipped.
            if (isAddBonus && (aNowRelation != 0)) {
                aNowRelation += GetCharRelationBonus(charIdx);
            }

            return aNowRelation;
        }
        return 0;
    }
    /// <summary>
    /// 裝備能獲得好感度
    /// </summary>
    public static uint GetCharRelationBonus(byte charIdx)
    {
        // Reads the card in slot Card12. Its second mark's first effect must be the affection
        // effect listed for this character.
        if (GData.mRoleEqCardData.CardDataAy[(int)EEqPosType.Card12].cardId == 0) {
            return 0;
        }

        if (!ChkCharacterIdx(charIdx)) {
            return 0;
        }

        // Slot 0 is a placeholder and slots 1 to 5 hold one effect per character. Character 6
        // falls outside the array and gets no bonus.
        ushort[] equipEffAy = { 0,
            (ushort)GMark2IdNum.RaiseBearcatLovePoint,    //↑ミーシェの親密度
            (ushort)GMark2IdNum.RaiseBrownbearLovePoint,  //↑ベルの親密度
            (ushort)GMark2IdNum.RaiseLopezLovePoint,      //↑ロペの親密度
            (ushort)GMark2IdNum.RaiseElinaLovePoint,      //↑イリナの親密度
            (ushort)GMark2IdNum.RaiseLilyLovePoint        //↑リリィの親密度
        };

        // The range test uses this six-entry table rather than ChkCharacterIdx, which would allow
        // index 6.
        if (ChkIdxInAyRange(charIdx, equipEffAy)) {
            TCardData aCardData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[(int)EEqPosType.Card12].cardId);
            if (aCardData.cardId != 0) {
                TCardMark2Data aCardMark2 = GCardSys.GetMark2Data(aCardData.cardMarkAy[1]);
                if (equipEffAy[charIdx] == aCardMark2.effId1) {
                    return aCardMark2.pra1Ay[0];
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Gets the character relation rank.
    /// </summary>
    /// <returns>The character relation rank.</returns>
    /// <param name="charIdx">Char identifier.</param>
    public static byte GetCharRelationRank(byte charIdx)
    {
        if (!ChkCharacterIdx(charIdx)) {
            return 0;
        }

        uint aNowRelation = GFunction.GetCharRelation(charIdx, true);
        return GetRelationRank(aNowRelation);
    }

    public static byte GetRelationRank(uint nowRelation)
    {
        // nowRelation is unsigned, so this tests for exactly 0.
        if (nowRelation <= 0) {
            return 0;
        }

        // Thresholds are read as ascending upper bounds. The rank is the 1-based position of the
        // first threshold at or above the value, and anything above them all gets the top rank.
        // With [100, 300, 600]: 1 and 100 give 1, 101 gives 2, and 1000 gives 3.
        for (int i = 0; i < GData.mRelationRankAy.Length; i++) {
            if (GData.mRelationRankAy[i] >= nowRelation) {
                return (byte)(i + 1);
            }
        }

        return (byte)GData.mRelationRankAy.Length;
    }

    public static string GetRelationRankStr(uint nowRelation)
    {
        byte aRank = GetRelationRank(nowRelation);
        return GetRelationRankStr(aRank, true);
    }

    public static string GetRelationRankStr(byte nowRank, bool isRank)
    {
        // Rank names are common text 30061 plus the rank. Rank 0, or a rank past the table, reads
        // 30126.
        if ((nowRank >= 1) && (nowRank <= GData.mRelationRankAy.Length)) {
            return GetCommStr(30061 + nowRank);
        }
        return GetCommStr(30126);
    }

    public static string GetGenderHeaderName(ushort npcId)
    {
        // NPCs that are neither boy nor girl, and unknown NPCs, get no prefix.
        if (GetNpcGender(npcId) == (byte)ENpcGender.Boy) {
            return "Boy_";
        }else if (GetNpcGender(npcId) == (byte)ENpcGender.Girl) {
            return "Girl_";
        }
        return string.Empty;
    }

    /// <summary>
    /// Gets the avg act ani name.
    /// 旁白動作檔案名稱
    /// </summary>
    public static string GetAvgActAniName(int actId)
    {
        // 0 means no action and yields string.Empty; 12 gives "Act012". Face names below follow
        // the same rule.
        if (actId == 0) {
            return string.Empty;
        }
        return string.Format("Act{0}", actId.ToString("D3"));
    }
    /// <summary>
    /// 旁白表情檔案名稱
    /// </summary>
    public static string GetAvgFaceAniName(int emoId)
    {
        if (emoId == 0) {
            return string.Empty;
        }
        return string.Format("Face{0}", emoId.ToString("D3"));
    }
    /// <summary>
    /// 旁白待機用動作檔案名稱
    /// </summary>
    public static string GetAvgIdleActAniName(int actId, int idleId)
    {
        // An explicit idle id wins. Otherwise action n maps to idle n + 10 (action 3 gives
        // "idle013"). With neither, a random idle from 1 to 10 is picked, since Next(1, 11)
        // excludes 11.
        if (idleId != 0) {
            return string.Format("idle{0}", idleId.ToString("D3"));
        }

        if (actId != 0) {
            return string.Format("idle{0}", (actId + 10).ToString("D3"));
        }else{
            return string.Format("idle{0}", GData.mRandomSeed.Next(1, 11).ToString("D3"));
        }
    }
    /// <summary>
    /// 旁白待機用表情檔案名稱 (只有男生或女生才有)
    /// </summary>
    public static string GetAvgIdleFaceAniName(ushort npcId, int actId, int emoId)
    {
        // Passes actId + 10 as the idle id, the same offset GetAvgIdleActAniName uses, and
        // discards the resolved emotion id.
        int resIdleId = 0;
        return  GetAvgIdleFaceAniName(npcId, actId + 10, emoId, ref resIdleId);
    }
    public static string GetAvgIdleFaceAniName(ushort npcId, int idleID, int emoId, ref int resEmoId)
    {
        string faceStr = GetAvgFaceAniName(emoId);
        // Only emotion 0 falls back to a default. Boys use the boy table; every other gender, None
        // included, uses the girl table. resEmoId changes only when the table holds the idle id.
        if (emoId == 0) {
            if (GetNpcGender(npcId) == (byte)ENpcGender.Boy) {
                faceStr = GetBoyDefaultIdleEmo(idleID, ref resEmoId);
            }else{
                faceStr = GetGirlDefaultIdleEmo(idleID, ref resEmoId);
            }
        }
        return faceStr;
    }
    public static string GetGirlDefaultIdleEmo(int idleID, ref int resEmoId)
    {
        // The sitting-idle face is the default when the idle id is not in the table.
        string faceStr = GetAvgFaceAniName((int)EAvgEmoGroup.Group4_CocoSit);    //坐姿閒置用的情緒
        if (GData.mGirlIdleToEmoDic.ContainsKey(idleID)) {
            resEmoId = GData.mGirlIdleToEmoDic[idleID].dataValue;
            faceStr = string.Format("Face{0}", resEmoId.ToString("D3"));
        }
        return faceStr;
    }
    public static string GetBoyDefaultIdleEmo(int idleID, ref int resEmoId)
    {
        string faceStr = GetAvgFaceAniName((int)EAvgEmoGroup.Group4_CocoSit);    //坐姿閒置用的情緒
        if (GData.mBoyIdleToEmoDic.ContainsKey(idleID)) {
            resEmoId = GData.mBoyIdleToEmoDic[idleID].dataValue;
            faceStr = string.Format("Face{0}", resEmoId.ToString("D3"));
        }
        return faceStr;
    }

    /// <summary>
    /// Returns the home-mode action id for a touch on a character, or 0 for no action.
    /// </summary>
    public static int GetHomeModeActAniId(byte charIdx, ETouchPoint touchPos, byte touchRes, byte playStep)
    {
        if (ChkCharacterIdx(charIdx)) {
            // In the Normal state each character owns six ids starting at 60 + (charIdx - 1) * 6 +
            // 1. A first touch on head, hand or mouth gives offsets 1 to 3; later touches give 4,
            // or 5 on the mouth; anger gives 6. Character 3's first head touch gives 60 + 12 + 1 =
            // 73.
            if (GData.mRelation.relationAy[charIdx - 1].npcSpStat == (int)ENpcSpecialType.Normal) {
                if ((touchRes == (int)EHomeTouchRes.Touched) && (playStep == 0)) {
                    if (touchPos == ETouchPoint.None) {
                        return 0;
                    }else if (touchPos == ETouchPoint.Head) {
                        return 60 + ((charIdx - 1) * 6) + 1;
                    }else if (touchPos == ETouchPoint.Hand) {
                        return 60 + ((charIdx - 1) * 6) + 2;
                    }else if (touchPos == ETouchPoint.Mouth) {
                        return 60 + ((charIdx - 1) * 6) + 3;
                    }
                }else{
                    // Reached for touches after the first step, and for anger at any step.
                    if (touchRes == (int)EHomeTouchRes.Touched) {
                        if (touchPos == ETouchPoint.None) {
                            return 0;
                        }else if (touchPos == ETouchPoint.Mouth) {
                            return 60 + ((charIdx - 1) * 6) + 5;
                        }else{
                            return 60 + ((charIdx - 1) * 6) + 4;
                        }
                    }else if (touchRes == (int)EHomeTouchRes.Angry) {
                        return 60 + ((charIdx - 1) * 6) + 6;
                    }
                }
            }else if (charIdx == 2) {               //愛德娜黑化
                // In a special state, character 2 reacts only to anger. Characters other than 2
                // and 3 that are outside Normal get 0.
                if (touchRes == (int)EHomeTouchRes.Angry) {
                    return GConst.HOME_ACT_BLACK[5];
                }
            }else if (charIdx == 3) {               //保羅黑化
                // Character 3's special state uses HOME_ACT_BLACK slots 0 to 4. A first touch on
                // nothing, head or hand gives slots 0 to 2; later touches give 3 and anger gives
                // 4. A first mouth touch gives 0.
                if ((touchRes == (int)EHomeTouchRes.Touched) && (playStep == 0)) {
                    if (touchPos == ETouchPoint.None) {
                        return GConst.HOME_ACT_BLACK[0];
                    }else if (touchPos == ETouchPoint.Head) {
                        return GConst.HOME_ACT_BLACK[1];
                    }else if (touchPos == ETouchPoint.Hand) {
                        return GConst.HOME_ACT_BLACK[2];
                    }
                }else{
                    if (touchRes == (int)EHomeTouchRes.Touched) {
                        return GConst.HOME_ACT_BLACK[3];
                    }else if (touchRes == (int)EHomeTouchRes.Angry) {
                        return GConst.HOME_ACT_BLACK[4];
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Gets the page text.
    /// </summary>
    /// <returns>The page text.</returns>
    /// <param name="oriText">Ori text.</param>
    public static string[] GetPageText(string oriText)
    {
        // Pages are separated by "<p/>" and empty pages are dropped, so "a<p/><p/>b" gives two
        // pages.
        string[] sep = { "<p/>" };
        return oriText.Split(sep, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// Gets the parse text.
    /// 解讀字串中的標籤
    /// aPra1若非0則代表攻擊或防禦的那個使用者NpcId
    /// </summary>
    public static string GetParseText(string oriText, int aPra1)
    {
        StringBuilder aSb = new StringBuilder(oriText);
        // Matches self-closing tags with no slash or ">" inside, such as "<a/>" or "<c=10002/>".
        MatchCollection aMc = Regex.Matches(oriText, @"<[^/>]+/>");

        string aStr = string.Empty;
        foreach (Match aMh in aMc) {
            // Drops the leading "<" and the trailing "/>": "<c=10002/>" has length 10, so
            // Substring(1, 7) gives "c=10002".
            string aToken1 = aMh.Value.Trim().Substring(1, aMh.Value.Length - 3); //扣掉<>和<空白>

            //進一步解講5~7個字元並分辨出op及data
            string[] sVals = aToken1.Split(new char[] { ',' });
            // Only the part before the first comma is used, and it is lower-cased, so "<A/>" works
            // like "<a/>".
            string op = sVals[0].ToLower();
            string[] sSubVals1 = op.Split(new char[] { '=' });
            int opData;
            if (sSubVals1.Length == 1) {
                opData = 0;
            }else if (sSubVals1.Length == 2) {
                op = sSubVals1[0];
                // A value that does not parse leaves opData at 0, since TryParse sets it on
                // failure, and the tag is still handled.
                if (!int.TryParse(sSubVals1[1], out opData)) {
                    D.error("Parse label value error:" + op + " :" + oriText);
                }
            }else{
                D.error("First token has problem:" + op);
                // More than one "=" skips the tag, which stays in the text.
                continue;
            }

            // Unknown ops keep the tag text as their replacement, so they stay visible.
            aStr = aMh.Value;
            switch(op) {
                case "a":	//本機玩家姓
                    aStr = GData.mRoleData.FName;
                    break;
                case "b":	//本機玩家名
                    aStr = GData.mRoleData.GName;
                    break;
                case "c":	//特定NPC今日的稱呼
                    // Takes the NPC's CharCallRole line for its current rank, falling back to the
                    // NPC's name.
                    aStr = GetCharSpecialTalkStr((ushort)opData, (byte)ESpTalkType.CharCallRole);
                    if (aStr == string.Empty) {
                        aStr = GetCharacterName(opData);
                    }
                    break;
                case "n":	//指定效果發動人今日的稱呼
                    aStr = GetRoleNameByNpc(aPra1);
                    break;
                case "s":	//播放音效
                    // Sound tags play at once during parsing and are removed from the text.
                    MonoSingleton<AudioSys>.Inst.PlaySound(opData);
                    aStr = string.Empty;
                    break;
            }

            // Replace swaps every copy of this tag text at once, so identical tags share one
            // value, even for random lines. Later matches of the same text find nothing to
            // replace, but a repeated sound tag still plays once per copy.
            aSb.Replace(aMh.Value, aStr);
        }
        return aSb.ToString();
    }

    public static float GetTalkTime(int strLength)
    {
        // Integer division runs before the float conversion: 13 characters give 2.0.
        return (strLength / 6);
    }

    /// <summary>
    /// 俱樂部部長的EXP的比例
    /// </summary>
    public static float GetClubExp(byte clubId)
    {
        TClub aClubData = GetClubData(clubId);
        // Level 0, level 20 or higher, and zero EXP all give 0 instead of a fraction.
        if ((aClubData.LV == 0) || (aClubData.LV >= 20) || (aClubData.EXP == 0)) {
            return 0;
        }

        // Fraction of the level's requirement: EXP 150 with NeedExp 600 gives 0.25.
        return (aClubData.EXP / (float)GetClubLVData(aClubData.LV).NeedExp);
    }

    /// <summary>
    /// 目前俱樂部部長AP活動需求值
    /// </summary>
    public static int GetCurClubNeedAct()
    {
        // Chains the current club id to its saved level, then to that level's UseEnergy. A miss at
        // any step falls through to the default records.
        return GetClubLVData(GetClubData(GData.mClubSav.CurClub).LV).UseEnergy;
    }

    /// <summary>
    /// Gets the name of the club.
    /// </summary>
    /// <returns>The club name.</returns>
    /// <param name="clubId">Club identifier.</param>
    public static string GetClubName(ushort clubId)
    {
        if ((GData.mClubStrDic != null) && GData.mClubStrDic.ContainsKey(clubId)) {
            return GData.mClubStrDic[clubId].textStr;
        }

        // A missing club shows the common "no club" wording instead of string.Empty.
        return GetCommStr((int)ECommTextCoding.Club_None);
    }

    /// <summary>
    /// Gets the club data.
    /// </summary>
    /// <returns>The club data.</returns>
    /// <param name="clubId">Club identifier.</param>
    public static TClub GetClubData(byte clubId)
    {
        // Club ids 1 to 10 map to ClubData slots 0 to 9; other ids get a fresh default record.
        if ((clubId > 0) && (clubId <= 10)) {
            return GData.mClubSav.ClubData[clubId - 1];
        }

        return new TClub(true);
    }

    /// <summary>
    /// Gets the club LV data.
    /// </summary>
    /// <returns>The club LV data.</returns>
    /// <param name="idKey">Identifier key.</param>
    public static TClubLVData GetClubLVData(ushort idKey)
    {
        if ((GData.mClubLVDataDic != null) && GData.mClubLVDataDic.ContainsKey(idKey)) {
            return GData.mClubLVDataDic[idKey];
        }

        return new TClubLVData(true);
    }

    /// <summary>
    /// Gets the explo stage.
    /// </summary>
    /// <returns>The explo stage.</returns>
    /// <param name="key">Key.</param>
    public static string GetExploStage(ushort key)
    {
        if ((GData.mExploStageDic != null) && GData.mExploStageDic.ContainsKey(key)) {
            return GData.mExploStageDic[key].textStr;
        }

        return string.Empty;
    }

    /// <summary>
    /// Gets the name of the explo.
    /// </summary>
    /// <returns>The explo name.</returns>
    /// <param name="key">Key.</param>
    public static string GetExploName(ushort key)
    {
        if ((GData.mExploStrDic != null) && GData.mExploStrDic.ContainsKey(key)) {
            return GData.mExploStrDic[key].Name;
        }

        return string.Empty;
    }

    /// <summary>
    /// Gets the explo king text.
    /// </summary>
    /// <returns>The explo king text.</returns>
    /// <param name="key">Key.</param>
    public static string GetExploKingText(ushort key)
    {
        if ((GData.mExploStrDic != null) && GData.mExploStrDic.ContainsKey(key)) {
            return GData.mExploStrDic[key].KingText;
        }

        return string.Empty;
    }

    /// <summary>
    /// Gets the explo content.
    /// </summary>
    /// <returns>The explo content.</returns>
    /// <param name="key">Key.</param>
    public static TExploContent[] GetExploContent(ushort key)
    {
        if ((GData.mExploStrDic != null) && GData.mExploStrDic.ContainsKey(key)) {
            return GData.mExploStrDic[key].Cotent;
        }

        // A miss returns a fresh ten-element array, so callers can index 0 to 9 either way.
        return new TExploContent[10];
    }

    /// <summary>
    /// Gets the name of the effect.
    /// </summary>
    /// <returns>The effect name.</returns>
    /// <param name="effId">Eff identifier.</param>
    public static string GetEffectName(int effId)
    {
        return string.Format("Ef{0}", effId.ToString("D4"));
    }

    /// <summary>
    /// Gets the explo button position.
    /// </summary>
    /// <returns>The explo button position.</returns>
    /// <param name="mapkind">Mapkind.</param>
    public static Vector3[] GetExploBtnPos(byte mapkind)
    {
        // Pos stores x,y pairs: button i sits at Pos[2i], Pos[2i + 1], so fifteen buttons need
        // thirty values. An unknown map yields fifteen zero vectors.
        Vector3[] btnPos = new Vector3[15];
        if ((GData.mExploRoute != null) && GData.mExploRoute.ContainsKey(mapkind)) {
            for (int i = 0; i < btnPos.Length; i++) {
                btnPos[i] = new Vector3(GData.mExploRoute[mapkind].Pos[i * 2], GData.mExploRoute[mapkind].Pos[(i * 2) + 1], 0);
            }

        }

        return btnPos;
    }

    /// <summary>
    /// Gets the explo dot rot.
    /// </summary>
    /// <returns>The explo dot rot.</returns>
    /// <param name="mapkind">Mapkind.</param>
    public static short[] GetExploDotRot(byte mapkind)
    {
        if ((GData.mExploRoute != null) && GData.mExploRoute.ContainsKey(mapkind)) {
            return GData.mExploRoute[mapkind].Rot;
        }

        // An unknown map yields seven zeros.
        return new short[7];
    }

    /// <summary>
    /// Gets the explo data.
    /// </summary>
    /// <returns>The explo data.</returns>
    /// <param name="exploid">Exploid.</param>
    public static TExploData GetExploData(ushort exploid)
    {
        if ((GData.mExploDataDic != null) && GData.mExploDataDic.ContainsKey(exploid)) {
            return GData.mExploDataDic[exploid];
        }

        return new TExploData(true);
    }

    public static TMainStageBG[] GetMainStageBG(ushort exploid)
    {
        // mMainStageDic must be loaded before this is called. A miss returns a fresh five-element
        // array.
        if (GData.mMainStageDic.ContainsKey(exploid)) {
            return GData.mMainStageDic[exploid].BG;
        }

        return new TMainStageBG[5];
    }

    /// <summary>
    /// Gets the exp bar.
    /// </summary>
    /// <returns>The exp bar.</returns>
    /// <param name="exp">Exp.</param>
    public static float GetExpBar(uint exp, ushort lv)
    {
        if (GData.mLvUpDataDic.ContainsKey(lv)) {
            // Fraction of the level's need: 250 of 1000 gives 0.25. Unknown levels give 0.
            return (exp / (float)GData.mLvUpDataDic[lv].NeedExp);
        }

        return 0.0f;
    }

    public static TLvUpData GetLvUpData(ushort lv)
    {
        if (GData.mLvUpDataDic.ContainsKey(lv)) {
            return GData.mLvUpDataDic[lv];
        }

        return new TLvUpData(true);
    }

    public static int GetBagCardNum()
    {
        int cardNum = 0;
        // Counts occupied slots across the first bagVolume bags only.
        for (int i = 0; i < GData.mRoleBagData.bagVolume; i++) {
            for (int j = 0; j < GData.mRoleBagData.RoleBagAy[i].CardDataAy.Length; j++) {
                if (GData.mRoleBagData.RoleBagAy[i].CardDataAy[j].cardId != 0) {
                    cardNum++;
                }
            }
        }

        return cardNum;
    }

    public static int GetBagCardNum(ushort cardId, int needNum)
    {
        int aCardNum = 0;
        // Card id 0 counts nothing. With needNum above 0, the scan stops once that many copies are
        // found and returns needNum, so 5 copies with needNum 3 give 3. needNum 0 or less counts
        // every copy.
        if (cardId != 0) {
            for (int i = 0; i < GData.mRoleBagData.bagVolume; i++) {
                for (int j = 0; j < GData.mRoleBagData.RoleBagAy[i].CardDataAy.Length; j++) {
                    if (GData.mRoleBagData.RoleBagAy[i].CardDataAy[j].cardId == cardId) {
                        aCardNum++;

                        if ((needNum > 0) && (aCardNum >= needNum)) {
                            return needNum;
                        }
                    }
                }
            }
        }

        return aCardNum;
    }

    public static bool GetBagEmptyPos(out byte bagIdx, out byte cardIdx)
    {
        bagIdx = 0;
        cardIdx =0;
        // Bag and slot come back 1-based, searched bag by bag. Each bag is taken to hold 50 slots,
        // the same figure ChkBagIsFull uses.
        for (byte i = 1; i <= GData.mRoleBagData.bagVolume; i++) {
            for (byte j = 1; j <= 50; j++) {
                if (GData.mRoleBagData.RoleBagAy[i-1].CardDataAy[j-1].cardId == 0) {
                    bagIdx = i;
                    cardIdx = j;
                    return true;
                }
            }
        }
        return false;
    }

    public static ushort GetAchiveCardID(ushort exploid)
    {
        if (GData.mExploDataDic.ContainsKey(exploid)) {
            return GData.mExploDataDic[exploid].AchiveCard;
        }
        return 0;
    }

    /// <summary>
    /// 傳入8位byte資料取得bit0~7(trsPos:0~7)的值
    /// </summary>
    public static int GetBit0_7(int aByteData, int bitIdx)
    {
        // Masks one bit and reduces it to 1 or 0; an index outside 0 to 7 gives -1. For 0x0A, bit
        // 1 gives 1 and bit 2 gives 0.
        switch (bitIdx) {
            case 0:
                aByteData &= 0x01;
                break;
            case 1:
                aByteData &= 0x02;
                break;
            case 2:
                aByteData &= 0x04;
                break;
            case 3:
                aByteData &= 0x08;
                break;
            case 4:
                aByteData &= 0x10;
                break;
            case 5:
                aByteData &= 0x20;
                break;
            case 6:
                aByteData &= 0x40;
                break;
            case 7:
                aByteData &= 0x80;
                break;
            default:
                return -1;
        }

        if (aByteData > 0) {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// 傳入16位byte資料取得bit0~15(trsPos:0~15)的值
    /// </summary>
    public static int GetBit0_15(int aUshortData, int bitIdx)
    {
        // Same idea as GetBit0_7 for a 16-bit value: 0x0100 gives 1 for bit 8.
        switch (bitIdx) {
            case 0:
                aUshortData &= 0x0001;
                break;
            case 1:
                aUshortData &= 0x0002;
                break;
            case 2:
                aUshortData &= 0x0004;
                break;
            case 3:
                aUshortData &= 0x0008;
                break;
            case 4:
                aUshortData &= 0x0010;
                break;
            case 5:
                aUshortData &= 0x0020;
                break;
            case 6:
                aUshortData &= 0x0040;
                break;
            case 7:
                aUshortData &= 0x0080;
                break;
            case 8:
                aUshortData &= 0x0100;
                break;
            case 9:
                aUshortData &= 0x0200;
                break;
            case 10:
                aUshortData &= 0x0400;
                break;
            case 11:
                aUshortData &= 0x0800;
                break;
            case 12:
                aUshortData &= 0x1000;
                break;
            case 13:
                aUshortData &= 0x2000;
                break;
            case 14:
                aUshortData &= 0x4000;
                break;
            case 15:
                aUshortData &= 0x8000;
                break;
        }

        if (aUshortData > 0) {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// 傳入8位n個byte資料取得bit0~n(trsPos:0~(n*8))的值
    /// </summary>
    public static int GetBit_n(byte[] aByteData, int bitIdx)
    {
        if (bitIdx < 0) {
            return -1;
        }

        // Bit k lives in byte k / 8 at position k % 8, least significant first, so bit 13 is bit 5
        // of byte 1. Negative or past-the-end indices give -1, which callers testing for >= 1 or
        // == 0 treat as neither set nor clear.
        int aIdx = bitIdx / 8;
        int aBit = bitIdx % 8;

        if (aIdx >= aByteData.Length) {
            return -1;
        }

        return GetBit0_7(aByteData[aIdx], aBit);
    }

    /// <summary>
    /// 以Player Id取得Player的首抱對名稱
    /// </summary>
    public static string GetPlayerNameFromCache(uint playerId)
    {
        // A cache miss sends a request for the name and returns string.Empty at once. Callers show
        // nothing until SetPlayerNameToCache fills the entry, and each further miss sends another
        // request.
        if (GData.mPlayerClientCacheDic.ContainsKey(playerId)) {
            return GData.mPlayerClientCacheDic[playerId].plName;
        }

        MonoSingleton<Com_Socket>.Inst.Push<uint>(playerId);
        MonoSingleton<Com_Socket>.Inst.SendMsg(15, 0);
        
        return string.Empty;
    }

    /// <summary>
    /// 以公會Id查期公會名稱，查詢未有時傳送Query到GData更新
    /// </summary>
    public static string GetGuildNameFromCache(uint guildID)
    {
        // Guild 0 means no guild and returns that wording without a request.
        if (guildID ==0) {
            return GetCommStr((int)ECommTextCoding.Guild_NoGuild);
        }

        //有資料就是直接取
        if (GData.mGuildNameCacheDic.ContainsKey(guildID)) {
            return GData.mGuildNameCacheDic[guildID];
        }

        //沒資料就拉一次, Guild名稱最多用於排行榜
        MonoSingleton<Com_Socket>.Inst.Push<uint>(guildID);
        MonoSingleton<Com_Socket>.Inst.SendMsg(18, 0);

        return string.Empty;
    }

    /// <summary>
    /// Gets the time gift data.
    /// </summary>
    /// <returns>The time gift data.</returns>
    /// <param name="id">Identifier.</param>
    public static TDailyGiftData GetGiftData(byte id)
    {
        if (GData.mGiftDataDic.ContainsKey(id)) {
            return GData.mGiftDataDic[id];
        }

        return new TDailyGiftData(true);
    }

    /// <summary>
    /// Gets the mail box string.
    /// </summary>
    /// <returns>The mail box string.</returns>
    /// <param name="id">Identifier.</param>
    public static TTriStrData GetMailBoxStr(ushort id)
    {
        if ((GData.mMailboxStrDataDic != null) && GData.mMailboxStrDataDic.ContainsKey(id)) {
            return GData.mMailboxStrDataDic[id];
        }
        return new TTriStrData(true);
    }

    /// <summary>
    /// 以Character的Idx拿得到的Character數量
    /// </summary>
    public static int GetCharCGCollectNum(byte charIdx)
    {
        // Counts collected CG bits in mCGCollect for one character: its scene bits plus one cover
        // bit.
        if (ChkCharacterIdx(charIdx)) {
            int charAmt = 0;
            if (charIdx != 6) {			//然菜
                // Characters 1 to 5 read bits charIdx * 6 through charIdx * 6 + 5, so character 2
                // reads bits 12 to 17.
                int cgIdBnd = charIdx * 6;
                //前6個圖
                for (int j = cgIdBnd; j < (cgIdBnd + 6); j++) {
                    if (GFunction.GetBit_n(GData.mCGCollect, j) >= 1) {		
                        charAmt += 1;
                    }
                }
            }else{
                // Character 6 reads five scene bits, 49 to 53.
                for (int j = 0; j < 5; j++) {
                    if (GFunction.GetBit_n(GData.mCGCollect, (49 + j)) >= 1) {		//邂逅圖
                        charAmt += 1;	//莉莉姬
                    }
                }
            }

            //後1個封面圖
            if (GFunction.GetBit_n(GData.mCGCollect, charIdx - 1) >= 1) {	//封面圖
                // Cover bits are 0 to 5, one per character, so the total reaches 7 for characters
                // 1 to 5 and 6 for character 6.
                charAmt += 1;
            }

            return charAmt;
        }

        return 0; 
    }

    /// <summary>
    /// 收藏的字串
    /// </summary>
    public static string GetCollectStr(ushort id)
    {
        if ((GData.mCollectStrDataDic != null) && GData.mCollectStrDataDic.ContainsKey(id)) {
            return GData.mCollectStrDataDic[id].textStr;
        }
        return string.Empty;
    }

    /// <summary>
    /// Gets the eft timer.
    /// </summary>
    /// <returns>The eft timer.</returns>
    public static float GetEftTimer(GameObject eftobj)
    {
        // Reads the duration of the ParticleSystem on the child named "timer". Without that child,
        // 0 is returned.
        GameObject aObj = GameObjectUtil.FindChildGameObjectByName(eftobj, "timer");
        if (aObj) {
            return aObj.GetComponent<ParticleSystem>().duration;
        }
        return 0.0f;
    }

    /// <summary>
    /// Gets the machine data.
    /// </summary>
    /// <returns>The machine data.</returns>
    /// <param name="key">Key.</param>
    public static TMachineData GetMachineData(byte key)
    {
        if ((GData.mMachineData != null) && GData.mMachineData.ContainsKey(key)) {
            return GData.mMachineData[key];
        }
        return new TMachineData(true);
    }

    /// <summary>
    /// Gets the activity data.
    /// </summary>
    /// <returns>The activity data.</returns>
    /// <param name="actid">Actid.</param>
    public static TActivityData GetActivityData(ushort actid)
    {
        if ((GData.mActivityDataDic != null) && GData.mActivityDataDic.ContainsKey(actid)) {
            return GData.mActivityDataDic[actid];
        }
        return new TActivityData(true);
    }

    public static string GetActivityStr(ushort actid, ActivityStrKind kind)
    {
        // Title reads textStr1 and Content reads textStr2; other kinds give string.Empty.
        if ((GData.mActStrDic != null) && GData.mActStrDic.ContainsKey(actid)) {
            if (kind == ActivityStrKind.Title) {
                return GData.mActStrDic[actid].textStr1;
            }else if (kind == ActivityStrKind.Content) {
                return GData.mActStrDic[actid].textStr2;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Gets the PKReward data.
    /// </summary>
    /// <returns>The pK reward data.</returns>
    /// <param name="id">Identifier.</param>
    public static TPKRewardData GetPkRewardData(ushort id)
    {
        if ((GData.mPkRewardDataDic != null) && GData.mPkRewardDataDic.ContainsKey(id)) {
            return GData.mPkRewardDataDic[id];
        }
        return new TPKRewardData(true);
    }

    public static double GetRealTimeTotalMinutes()
    {
        // Elapsed time since mGameStartTick in DateTime ticks of 100 ns, read from the local
        // clock: 600,000,000 ticks is 60 seconds. The seconds and milliseconds variants below
        // differ only in unit.
        long allTicks = System.DateTime.Now.Ticks - GData.mGameStartTick;
        TimeSpan realTimeSpan = new TimeSpan(allTicks);
        return realTimeSpan.TotalMinutes;
    }

    public static double GetRealTimeTotalSecs()
    {
        long allTicks = System.DateTime.Now.Ticks - GData.mGameStartTick;
        TimeSpan realTimeSpan = new TimeSpan(allTicks);
        return realTimeSpan.TotalSeconds;
    }

    public static double GetRealTimeTotalMsec()
    {
        long allTicks = System.DateTime.Now.Ticks - GData.mGameStartTick;
        TimeSpan realTimeSpan = new TimeSpan(allTicks);
        return realTimeSpan.TotalMilliseconds;
    }

    public static int GetStrLength(string chars)
    {
        // Display width: characters up to 128, and 0xFF, count 1, and all others count 2, so "ab"
        // plus one CJK character gives 4. A null string throws inside the try and yields 0.
        int index = 0, count = 0;
        try {
            int length =chars.Length;
            while (length-- > 0) {
                char ch = chars[index++];
                if (ch <= (char)128 || ch == (char)0xff)
                    count+=1;
                else
                    count+=2;
            }
        } catch {
            return 0;
        }
        return count;
    }

    public static string GetDirtyName(ushort key)
    {
        if ((GData.mDirtyNameDataDic != null) && GData.mDirtyNameDataDic.ContainsKey(key)) {
            return GData.mDirtyNameDataDic[key].textStr;
        }
        return string.Empty;
    }

    public static string GetGachaPic(uint snNum)
    {
        // Linear search by SN; no match gives a fixed placeholder sprite name.
        foreach(TMachineData aData in GData.mMachineData.Values) {
            if (snNum == aData.SN) {
                return aData.IconName;
            }
        }

        return "C1UI_047";
    }
    public static string GetGachaName(uint snNum)
    {
        // Matches on Pos rather than on SN as GetGachaPic does, so the two take different ids.
        foreach(TMachineData aData in GData.mMachineData.Values) {
            if (snNum == aData.Pos) {
                return aData.showName;
            }
        }
        return string.Empty;
    }


    public static string GetFragmentPic(uint aId)
    {
        // Linear search by textId: textStr2 holds the picture and textStr1 the name. No match
        // gives the default reward picture.
        for (int i = 0; i < GData.mFragmentStrAy.Length; i++) {
            if (GData.mFragmentStrAy[i].textId == aId) {
                return GData.mFragmentStrAy[i].textStr2;
            }
        }
        return GConst.REWARD_PIC_STR_AY[0];
    }
    public static string GetFragmentName(uint aId)
    {
        for (int i = 0; i < GData.mFragmentStrAy.Length; i++) {
            if (GData.mFragmentStrAy[i].textId == aId) {
                return GData.mFragmentStrAy[i].textStr1;
            }
        }
        return string.Empty;
    }
    public static uint GetFragmentNum(uint aId)
    {
        // Ids are 1-based, so id 1 reads slot 0. The upper bound is GConst.MAX_FRAGMENT_NUM.
        int aIdx = (int)aId - 1;
        if ((aIdx >= 0) && (aIdx < GConst.MAX_FRAGMENT_NUM)) {
            return GData.mFragmentNumAy[aIdx];
        }
        return 0;
    }

    public static string GetWordCollectPic(uint aId)
    {
        for (int i = 0; i < GData.mWordCollectStrAy.Length; i++) {
            if (GData.mWordCollectStrAy[i].textId == aId) {
                return GData.mWordCollectStrAy[i].textStr2;
            }
        }
        return GConst.REWARD_PIC_STR_AY[0];
    }
    public static string GetWordCollectName(uint aId)
    {
        for (int i = 0; i < GData.mWordCollectStrAy.Length; i++) {
            if (GData.mWordCollectStrAy[i].textId == aId) {
                return GData.mWordCollectStrAy[i].textStr1;
            }
        }
        return string.Empty;
    }
    public static ushort GetWordCollectNum(uint aId)
    {
        // Ids are 1-based and checked against the array length; out of range gives 0.
        int aIdx = (int)aId - 1;
        if (ChkIdxInAyRange(aIdx, GData.mWordCollectNumAy)) {
            return GData.mWordCollectNumAy[aIdx];
        }
        return 0;
    }

    /// <summary>
    /// Gets the exchange title.
    /// </summary>
    public static string GetExchangeTitle(ushort aId)
    {
        if (GData.mExchangeStrDataDic.ContainsKey(aId)) {
            return GData.mExchangeStrDataDic[aId].textStr;
        }
        return string.Empty;
    }

    /// <summary>
    /// Gets the exchange data index.
    /// </summary>
    public static int GetExchangeDataIdx(ushort aId)
    {
        // Linear search; -1 means no exchange has that id.
        for (int i = 0; i < GData.mExchangeDataAy.Length; i++) {
            if (GData.mExchangeDataAy[i].Id == aId) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Gets the exchange limit now number.
    /// </summary>
    public static int GetExchangeLimitNowNum(ushort aId)
    {
        int aLimitNum = GetExchangeLimitMaxNum(aId); //最大使用量

        // Ids 1001 to 1010 count against mDailyExchangeNum and ids 2001 to 2010 against
        // mEverExchangeNum, each at slot id minus its range base. The result is the limit minus
        // uses, floored at 0: limit 5 with 2 used gives 3. Other ids give -1.
        if ((aId >= 1001) && (aId <= 1010)) { //每日重置
            if (aLimitNum >= GData.mDailyExchangeNum[aId - 1001]) {
                return aLimitNum - GData.mDailyExchangeNum[aId - 1001];
            }
            return 0;
        }else if ((aId >= 2001) && (aId <= 2010)) { //720重置
            if (aLimitNum >= GData.mEverExchangeNum[aId - 2001]) {
                return aLimitNum - GData.mEverExchangeNum[aId - 2001];
            }
            return 0;
        }
        return -1;
    }
    public static int GetExchangeLimitMaxNum(ushort aId)
    {
        int aDataIdx = GetExchangeDataIdx(aId);
        // Unknown ids give 0, since the -1 index fails the range test.
        if (ChkIdxInAyRange(aDataIdx, GData.mExchangeDataAy)) {
            return GData.mExchangeDataAy[aDataIdx].LimitNum;
        }
        return 0;
    }

    /// <summary>
    /// Gets the name of the npc PKing string.
    /// </summary>
    /// <returns>The npc PKing string.</returns>
    /// <param name="npcid">Npcid.</param>
    public static string GetNpcPKStr(int npcid)
    {
        if ((GData.mPkActStrDataDic != null) && GData.mPkActStrDataDic.ContainsKey(npcid)) {
            return GData.mPkActStrDataDic[npcid].textStr;
        }

        return string.Empty;
    }

    /// <summary>
    /// Gets the amount of the cg total.
    /// </summary>
    /// <returns>The cg total num.</returns>
    public static int GetCgTotalNum()
    {
        int amt = 0;
        // The total is the sum of CGNoAy lengths over every entry.
        foreach(TCGCollect aCgData in GData.mCGDataDic.Values) {
            amt += aCgData.CGNoAy.Length;
        }
        return amt;
    }

    /// <summary>
    /// 公會
    /// Gets the guild Icon name by kind.
    /// </summary>
    public static string GetGuildIconName(ushort iconID)
    {
        // Icon ids are 1-based and the sprite suffix is 0-based, so 3 gives "C1UI_282_2". 0 is
        // left as is, so ids 0 and 1 share a sprite.
        if ( iconID > 0) {
            iconID -=1;
        }
        return string.Format("C1UI_282_{0}", iconID);
    }
    public static string GetGuildLvInfo(ushort guildLv)
    {
        if (GData.mGuildLvInfoDic.ContainsKey(guildLv))
            return GData.mGuildLvInfoDic[guildLv].textStr;
        return string.Empty;
    }

    public static string GetGuildLvName(ushort guildLv)
    {
        return GetCommStr(30386) + " " + GetCommStr(30075) + guildLv.ToString();
    }

    public static string GetBuildInfo(ushort buildID)
    {
        if (GData.mGuildBuildInfoDic.ContainsKey(buildID))
            return GData.mGuildBuildInfoDic[buildID].textStr;
        return string.Empty;
    }

    public static string GetBuildGrpName(ushort buildID, bool isShowLv = false)
    {
        // Build ids put the group in the hundreds and the level below that: 305 is group 3 at
        // level 5, named by common text 30404 + 3 - 1 = 30406.
        int idx1 = buildID /100 - 1;
        int lv = buildID %100;

        string str = GetCommStr(idx1 + 30404);
        if (isShowLv) {
            str += " " + GetCommStr(30075) + lv.ToString();
        }

        return str;
    }

    public static string GetBuildBuffName(ushort buildID)
    {
        if (GData.mGuildBuildDataDic.ContainsKey(buildID)) {
            return GCardSys.GetMark2Name(GData.mGuildBuildDataDic[buildID].buffMark2ID);
        }
        return string.Empty;
    }

    public static string GetBuildBuffEffInfo(ushort buildID)
    {
        string info = string.Empty;
        ushort mark2ID = 0;
        if (GData.mGuildBuildDataDic.ContainsKey(buildID)) {
            TGuildBuildData buildData = GData.mGuildBuildDataDic[buildID];
            mark2ID = buildData.buffMark2ID;
            // Substring(2) drops the first two characters of each label text before the value is
            // appended.
            info = GetCommStr(30178).Substring(2) + " " + GCardSys.GetMark2UseKindStr(mark2ID) + "\n";
            info += GetCommStr(30180).Substring(2) + " " + GCardSys.GetMark2EffName(mark2ID, 1) + "\n";
            // useRate is divided by 100 to give a percentage, e.g. 2500 shows as 25%.
            info += GetCommStr(30179).Substring(2) + " " + (GCardSys.GetMark2Data(mark2ID).useRate / 100).ToString() + "%\n";
            uint useTime = GetBuffNowTime(buildID);
            // With no active buff, the static duration is shown with the minute word. An active
            // buff shows its remaining time as h：mm：ss.
            if (useTime <= 0) {
                info += GetCommStr(30484).Substring(2) + " " + GData.mGuildBuildDataDic[buildID].buffTime.ToString() + " " + GetCommStr(30485);
            } else {
                info += GetCommStr(30484).Substring(2) + " " + GFunction.GetFullTime(useTime);
            }
               
        }
        return info;
    }
    /// <summary>
    /// 得到已經讚頌過的公會 Buff持續時間
    /// </summary>
    public static uint GetBuffNowTime(ushort buildID)
    {
        // summTime is an expiry on the GetRealTimeTotalSecs clock. The first entry for this
        // building whose expiry is still ahead gives its remaining seconds; otherwise the result
        // is 0.
        for (int i = 0; i < GData.mSelfBuildBuffAy.Length; i++) {
            if (GData.mSelfBuildBuffAy[i].buildID == buildID && GData.mSelfBuildBuffAy[i].summTime > (uint)GetRealTimeTotalSecs()) {
                return GData.mSelfBuildBuffAy[i].summTime - (uint)GetRealTimeTotalSecs();
            }           
        }
        return 0;
    }

    public static ushort GetBuildBuffEffID(ushort buildID)
    {
        if (GData.mGuildBuildDataDic.ContainsKey(buildID)) {
            TCardMark2Data mark2Data =  GCardSys.GetMark2Data(GData.mGuildBuildDataDic[buildID].buffMark2ID);
            return mark2Data.effId1;
        }
        return 0;
    }

    public static TGuildLvUpData GetGuildLvUpData(ushort guildLv)
    {
        if (GData.mGuildLvUpDataDic.ContainsKey(guildLv))
            return GData.mGuildLvUpDataDic[guildLv];
        return new TGuildLvUpData(true);
    }

    public static int GetBuildBuffSummPrice(ushort buildID)
    {
        if (GData.mGuildBuildDataDic.ContainsKey(buildID))
            return GData.mGuildBuildDataDic[buildID].buffNeedSoul;
        return 0;
    }

    public static int GetGuildMaxMember(ushort guildLv)
    {
        return GFunction.GetGuildLvUpData(guildLv).memberMax;
    }

    public static int GetGuildMaxSubLeader(ushort guildLv)
    {
        return GFunction.GetGuildLvUpData(guildLv).subLeaderMax;
    }

    public static int GetGuildNowSubLeader()
    {
        // Counts sub-leaders in mGuildMemberList and adds the local player separately when
        // mGuildRank is SubLeader.
        int subLederNum= 0;
        for (int i = 0; i < GData.mGuildMemberList.Count; i++) {
            if (GData.mGuildMemberList[i].guildRank == (byte)EGuildRank.SubLeader) {
                subLederNum++;
            }
        }
        if (GData.mGuildRank ==(byte)EGuildRank.SubLeader) {
            subLederNum++;
        }
        return subLederNum;
    }

    public static string GetGuildNextLvBuildGrp(ushort guildLv)
    {
        ushort nextGuildLv = (ushort)(guildLv +1);
        string buildGrp = string.Empty;
        // If the next level exists, lists every building unlocked exactly at it, one per line with
        // its level; otherwise it shows the max-level wording. A level that unlocks nothing gives
        // string.Empty.
        if (GData.mGuildLvUpDataDic.ContainsKey(nextGuildLv)) {
            foreach(TGuildBuildData item in GData.mGuildBuildDataDic.Values) {
                if (item.needGuildLv == nextGuildLv) {
                    if (buildGrp != string.Empty) {
                        buildGrp += "\n";
                    }
                    buildGrp += GFunction.GetBuildGrpName(item.buildID, true);
                }
            }
        }else{
            buildGrp = GetCommStr(30411);
        }
        return buildGrp;
    }

    public static TGuildBuildData GetGuildBuildData(ushort buildID)
    {
        if (GData.mGuildBuildDataDic.ContainsKey(buildID)) {
            return GData.mGuildBuildDataDic[buildID];
        }
        return new TGuildBuildData(true);
    }
    public static uint GetGuildBuildTime(ushort buildID)
    {
        // The group index is buildID / 100 and indexes mSelfBuildAy directly, so 305 reads slot 3.
        // Only groups passing ChkBuildGrpIdx with build time still ahead give a nonzero remainder.
        int buildIdx = buildID /100;
        if (ChkBuildGrpIdx((ushort)buildIdx) && (GData.mSelfBuildAy[buildIdx].buildTimeSec > GetRealTimeTotalSecs())) {
            return (uint)(GData.mSelfBuildAy[buildIdx].buildTimeSec - GetRealTimeTotalSecs());
        }
        return 0;
    }
    public static string GetBuildBuffPicName(ushort buildID)
    {
        TGuildBuildData buildData = GFunction.GetGuildBuildData(buildID);
        TCardMark2Data mark2Data = GCardSys.GetMark2Data(buildData.buffMark2ID);
        // The effect id is padded to three digits, e.g. 7 gives "buff007".
        return string.Format("buff{0:D3}",mark2Data.effId1);
    }

    public static string GetGuildRankStr(uint guildID, byte guildRank)
    {
        // No guild overrides the rank. Ranks other than leader and sub-leader read common text
        // 30448.
        if (guildID == 0) {
            return GetCommStr(20020);
        }

        if (guildRank ==(byte)EGuildRank.Leader){
            return GetCommStr(30446);
        } else if (guildRank == (byte)EGuildRank.SubLeader) {
            return GetCommStr(30447);
        } else {
            return GetCommStr(30448);
        }
    }

    public static string GetGuildResName(int resID)
    {
        switch (resID) {
            case 1:
                return GFunction.GetCommStr(30379);
            case 2:
                return GFunction.GetCommStr(30381);
            case 3:
                return GFunction.GetCommStr(30383);
        }
        return string.Empty;
    }

    public static string GetGuildResPic(int resID)
    {
        switch(resID) {
            case 1:
                return "C1UI_285a";
            case 2:
                return "C1UI_285b";
            case 3:
                return "C1UI_285c";

        }
        return string.Empty;
    }

    public static uint GetGuildQstTimeSec(int qstKind)
    {
        // mGuildQstCostAy keeps three values per quest kind: minutes, cost points and reward
        // points, so kind 2 uses indices 6, 7 and 8. Minutes become seconds here: 30 gives 1800.
        int aIdx = qstKind * 3;
        if (ChkIdxInAyRange(aIdx, GData.mGuildQstCostAy)) {
            return GData.mGuildQstCostAy[aIdx] * 60u;     //分做單位
        }
        return 0;
    }
    public static ushort GetGuildQstCostSacPoint(int qstKind)
    {
        int aIdx = qstKind * 3 +1;
        if (ChkIdxInAyRange(aIdx, GData.mGuildQstCostAy)) {
            return GData.mGuildQstCostAy[aIdx];
        }
        return 0;
    }
    public static ushort GetGuildQstRewardLovePoint(int qstKind)
    {
        int aIdx = qstKind * 3 +2;
        if (ChkIdxInAyRange(aIdx, GData.mGuildQstCostAy)) {
            return GData.mGuildQstCostAy[aIdx];
        }
        return 0;
    }

    public static string GetElementName(int eleID)
    {
        return GetCommStr(20108 + eleID);
    }

    /// <summary>
    /// Gets the energy full notify string.
    /// </summary>
    public static string GetEnergyFullNotifyStr(int typeId)
    {
        // An empty notify table falls back to a fixed common text. Otherwise one line whose Id2
        // equals typeId is picked at random; no match gives string.Empty.
        if (GData.mNotifyStrDic.Count <= 0) {
            return GetCommStr(30520);
        }

        BetterList<string> randStr = new BetterList<string>();
        string aStr = string.Empty;
        foreach(TTextTwoIdUshortData dt in GData.mNotifyStrDic.Values) {
            if (dt.Id2 == typeId) {
                randStr.Add(dt.textStr);
            }
        }

        if (randStr.Count > 0) {
            // Next(65536) % Count maps the random value onto one of the matching lines.
            int aNum = GData.mRandomSeed.Next(65536) % randStr.Count;
            aStr = randStr[aNum];
        }
        randStr.Clear();
        randStr = null;

        return aStr;
    }

    /// <summary>
    /// Gets the energy full notify title.
    /// </summary>
    public static string GetEnergyFullNotifyTitle()
    {
        if (GData.mNotifyStrDic.Count <= 0) {
            return GetCommStr(30521);
        }

        return GetCommStr(10001);
    }

    /// <summary>
    /// Gets the name of the rank nick.
    /// </summary>
    public static string GetPkRankNickName(byte rankNickID)
    {
        return GetCommStr(35057 + rankNickID);
    }

    public static int GetSupportCardEqPosFromIdx(int roleIdx, int cardIdx)
    {
        // Support slots are laid out role by role, with a stride equal to the value of
        // EEqPosType.Support5, so role 2 card 3 sits at that stride plus 2. cardIdx is 1-based;
        // roles below 1 give -1.
        if (roleIdx <= 0){
            return -1;
        }
        return (roleIdx -1) * (int)EEqPosType.Support5 + (cardIdx - 1);
    }

    public static string GetSupportTypeBgPic(int typeId)
    {
        // Type 1 gives "C1UI_313" and type 2 gives "C1UI_314".
        return "C1UI_" + (313 + (typeId -1)).ToString();
    }

    /// <summary>
    /// Gets the combo eff info.
    /// </summary>
    public static string GetComboEffInfo(ushort comboID)
    {
        if (GData.mComboDataDic.ContainsKey(comboID)) {
            string combStr = string.Empty;
            ushort npcId;
            TComboData combData = GData.mComboDataDic[comboID];
            // Items with id 0 are skipped, but numbering keeps the item's position, so the list
            // can jump from 1. to 3.
            for(int i = 0; i < combData.comboItemAy.Length; i++) {
                if (combData.comboItemAy[i].itemId == 0) {
                    continue;
                }

                if (i != 0) {
                    combStr +="\n";
                }

                combStr += string.Format("{0}.",i + 1);
                // comboKind 1 lists card ids and names each card's NPC; other kinds list NPC ids
                // directly.
                if (combData.comboKind == 1) {
                    TCardData aCardData = GCardSys.GetCardData(combData.comboItemAy[i].itemId);
                    if (aCardData.cardId == 0) {
                        continue;
                    }
                    npcId = aCardData.npcId;
                    combStr += GetCommStr(35082) + "「" + GConst.NICO_COLOR_AY[(int)ENicoColor.Yellow] + GCardSys.GetCardName(aCardData.cardId) + "[-]」\n";
                }else{
                    npcId = combData.comboItemAy[i].itemId;
                    combStr += GetCommStr(35082) + GConst.NICO_COLOR_AY[(int)ENicoColor.Yellow] + GetCharacterName(npcId) + "[-]\n";
                }
                // A required affection value adds an indented line, formatted with the NPC name
                // and the needed points.
                if (combData.comboItemAy[i].needLovePoint > 0) {
                    combStr += "   " + string.Format(GetCommStr(35083),GConst.NICO_COLOR_AY[(int)ENicoColor.Yellow] + GetCharacterName(npcId) + "[-]",combData.comboItemAy[i].needLovePoint) + "\n";
                }
            }
            return combStr;
        }
        return string.Empty;
    }

    public static int GetEqposFromRoleIdx(int roleIdx)
    {
        // Roles 1 to 5 map to Card0 to Card4; anything else falls back to Card0.
        switch(roleIdx) {
            case 1:
                return (int)EEqPosType.Card0;
            case 2:
                return (int)EEqPosType.Card1;
            case 3:
                return (int)EEqPosType.Card2;
            case 4:
                return (int)EEqPosType.Card3;
            case 5:
                return (int)EEqPosType.Card4;
            default:
                return (int)EEqPosType.Card0;
        }
    }
    /// <summary>
    /// Gets the support atk.
    /// 玩家的總攻擊力是他的本體卡的材料 + 還有組隊卡的 8%
    /// 例如：本體卡攻擊力是  3000，組隊卡價格是 280，則總攻擊力是 3000 + (280*0.08) = 3022
    /// </summary>
    public static int GetSupportAtk(int roleIdx)
    {
        // Each support card adds truncate(atk × 0.08), multiplied by 1.2 when its property equals
        // the main card's property; the int cast truncates again. Atk 1234 gives 98, or 117 when
        // the property matches.
        int aEqPos = GetEqposFromRoleIdx(roleIdx);
        int aAtk = 0;
        float aCpAtk = 0.0f;

        //取得本體卡資料
        TCardData aCardMainData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[aEqPos].cardId);
        TCardData aCardCpData;
        // -1 stands for an empty main slot; a support card then matches only if its own property
        // is -1.
        int aCrop = -1;
        if (aCardMainData.cardId != 0) {
            aCrop = aCardMainData.cardProperty;
        }

        // The enum value of each support slot is passed as the 1-based card index for
        // GetSupportCardEqPosFromIdx.
        for (int i = (int)ECardEquipType.Support0; i <= (int)ECardEquipType.Support4; i++) {
            aEqPos = GetSupportCardEqPosFromIdx(roleIdx, i);
            if (GData.mRoleEqSupportData.supportCardAy[aEqPos].cardId == 0){
                continue;
            }

            aCardCpData = GCardSys.GetCardData(GData.mRoleEqSupportData.supportCardAy[aEqPos].cardId);
            if (aCardCpData.cardId != 0) {
                aCpAtk = (float)(System.Math.Truncate(GCardSys.GetCardAtk(GData.mRoleEqSupportData.supportCardAy[aEqPos]) * 0.08f));
                if (aCardCpData.cardProperty == aCrop) {
                    aCpAtk *= 1.2f;
                }
                aAtk += (int)aCpAtk;
            }
        }

        return aAtk;
    }

    public static int GetSupportHP(int roleIdx)
    {
        int aEqPos = GetEqposFromRoleIdx(roleIdx);
        int aHP = 0;
        float aCpHP = 0.0f;

        //取得本體卡資料
        TCardData aCardMainData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[aEqPos].cardId);
        TCardData aCardCpData;
        int aCrop = -1;
        if (aCardMainData.cardId != 0) {
            aCrop = aCardMainData.cardProperty;
        }

        for (int i = (int)ECardEquipType.Support0; i <= (int)ECardEquipType.Support4; i++) {
            aEqPos = GetSupportCardEqPosFromIdx(roleIdx, i);
            if (GData.mRoleEqSupportData.supportCardAy[aEqPos].cardId == 0){
                continue;
            }

            aCardCpData = GCardSys.GetCardData(GData.mRoleEqSupportData.supportCardAy[aEqPos].cardId);
            if (aCardCpData.cardId != 0) {
                // HP uses 10%: HP 1234 gives 123, or 147 with a matching property.
                aCpHP = (float)(System.Math.Truncate(GCardSys.GetCardHP(GData.mRoleEqSupportData.supportCardAy[aEqPos]) * 0.1f));
                if (aCardCpData.cardProperty == aCrop) {
                    aCpHP *= 1.2f;
                }
                aHP += (int)aCpHP;
            }
        }

        return aHP;
    }

    public static float GetSupportAddVal(int valKind, int roleIdx)
    {
        // Gathers each slot's support type; supType[i - 1] treats the slot's enum value as
        // 1-based.
        int[] supType = new int[(int)ECardEquipType.Support4 - (int)ECardEquipType.Support0 + 1];
        int aEqPos;
        for (int i = (int)ECardEquipType.Support0; i <= (int)ECardEquipType.Support4; i++) {
            aEqPos = GetSupportCardEqPosFromIdx(roleIdx, i);
            supType[i - 1] = GData.mRoleEqSupportData.supportTypeAy[aEqPos];
        }

        return GetSupportAddVal(valKind, roleIdx, supType);
    }

    /// <summary>
    /// Gets the support atk.
    /// </summary>
    public static float GetSupportAddVal(int valKind, int roleIdx, int[] supType)
    {
        float aAddVal = 0;
        // Exactly five types are required; any other length gives 0.
        if (supType.Length != 5) {
            return 0;
        }

        for (int i = (int)ECardEquipType.Support0; i <= (int)ECardEquipType.Support4; i++) {
            aAddVal += GetSupportVal(valKind, roleIdx, i, supType[i - 1]);
        }

        // Per-card values are percentages, so dividing the sum by 100 gives a multiplier: 150 plus
        // 100 gives 2.5.
        return (aAddVal / 100);
    }

    /// <summary>
    /// Percentage that one support card adds to one stat. Each stat accepts two support types: a
    /// primary one that also adds the mark2 bonus times the rank factor, and a secondary one that
    /// gives only the star value.
    /// </summary>
    public static float GetSupportVal(int valKind, int roleIdx, int cardIdx, int supType)
    {
        int aEqPos = GetEqposFromRoleIdx(roleIdx);
        float aAddVal = 0.0f;

        //取得本體卡資料
        TCardData aCardMainData = GCardSys.GetCardData(GData.mRoleEqCardData.CardDataAy[aEqPos].cardId);
        TCardData aCardCpData;
        TCardMark1Data aMark1;
        int aCrop = -1;
        if (aCardMainData.cardId != 0) {
            aCrop = aCardMainData.cardProperty;
        }

        // An empty support slot adds nothing.
        aEqPos = GetSupportCardEqPosFromIdx(roleIdx, cardIdx);
        if (GData.mRoleEqSupportData.supportCardAy[aEqPos].cardId == 0){
            return 0;
        }

        aCardCpData = GCardSys.GetCardData(GData.mRoleEqSupportData.supportCardAy[aEqPos].cardId);
        aMark1 = GCardSys.GetMark1Data(aCardCpData.cardMarkAy[0]);
        ushort aMark2 = GData.mRoleEqSupportData.supportCardAy[aEqPos].mark2id;
        byte aRank = GData.mRoleEqSupportData.supportCardAy[aEqPos].rank;

        switch(valKind) {
            case (int)ECpSupType.AtkBonus:	//Match Attack Bonus Up% = Attack of card corresponding to Fav.Type1 × ((Match Attack Bonus)+(Rank Bonus)) ÷ 100 ＋ (If 「oneself and fav.attribute are matched, +100%」)
                // Attack: type 1 is primary and type 4 secondary. Three stars give 300; with mark2
                // bonus 20 and RANK_BONUS 1.5, type 1 reaches 330, and a matching property adds
                // 100 for 430.
                if ((supType == 1) || (supType == 4)) {
                    aAddVal = GCardSys.GetStarNum(1, aMark1.attRate) * 100;
                    if (supType == 1) {
                        aAddVal += (GCardSys.GetMark2AttBonus(aMark2) * GConst.RANK_BONUS[aRank]);
                    }
                    if (aCrop == aCardCpData.cardProperty) {
                        aAddVal += 100;
                    }
                }
                break;
            case (int)ECpSupType.DefBonus:	//Match Defense Bonus Up % = Second Defense Rate × ((Match Defense Bonus)+(Rank Bonus)) ÷ 100 ＋ (If 「oneself and fav.attribute are matched, +100%」)
                // Defense: type 3 is primary and type 5 secondary.
                if ((supType == 3) || (supType == 5)) {
                    aAddVal = GCardSys.GetStarNum(2, aMark1.defRate) * 100;
                    if (supType == 3) {
                        aAddVal += (GCardSys.GetMark2DefBonus(aMark2) * GConst.RANK_BONUS[aRank]);
                    }
                    if (aCrop == aCardCpData.cardProperty) {
                        aAddVal += 100;
                    }
                }
                break;
            case (int)ECpSupType.DodgeBonus:	//Match Dodge Up% = First Dodge Rate × ((Match Dodge Bonus)+(Rank Bonus)) ÷ 100 ＋ (If「oneself and fav.attribute are matched, +100%」)
                // Dodge: type 5 is primary and type 2 secondary.
                if ((supType == 5) || (supType == 2)) {
                    aAddVal = GCardSys.GetStarNum(3, aMark1.dodgeRate) * 100;
                    if (supType == 5) {
                        aAddVal += (GCardSys.GetMark2DodgeBonus(aMark2) * GConst.RANK_BONUS[aRank]);
                    }
                    if (aCrop == aCardCpData.cardProperty) {
                        aAddVal += 100;
                    }
                }
                break;
            case (int)ECpSupType.HitBonus:	//Match Hit Up% = Second Hit Rate × ((Match Hit Bonus)+(Rank Bonus)) ÷ 100 ＋ (If「oneself and fav.attribute are matched, +100%」)
                // Hit: type 2 is primary and type 1 secondary.
                if ((supType == 2) || (supType == 1)) {
                    aAddVal = GCardSys.GetStarNum(4, aMark1.hitRate) * 100;
                    if (supType == 2) {
                        aAddVal += (GCardSys.GetMark2HitBonus(aMark2) * GConst.RANK_BONUS[aRank]);
                    }
                    if (aCrop == aCardCpData.cardProperty) {
                        aAddVal += 100;
                    }
                }
                break;
            case (int)ECpSupType.CriBonus:	//Match Critical Up % = First Critical Rate × ((Match Critical Bonus)+(Rank Bonus)) ÷ 100 ＋ (If「oneself and fav.attribute are matched, +100%」)
                // Critical: type 4 is primary and adds the mark2 bonus without the rank factor.
                // Type 3 halves the star value before the property bonus, so four stars give 200,
                // or 300 with a match.
                if ((supType == 4) || (supType == 3)) {
                    aAddVal = GCardSys.GetStarNum(5, aMark1.criRate) * 100;
                    if (supType == 4) {
                        aAddVal += (GCardSys.GetMark2CriBonus(aMark2));
                    }
                    if (supType == 3) {
                        aAddVal /= 2;
                    }
                    if (aCrop == aCardCpData.cardProperty) {
                        aAddVal += 100;
                    }
                }
                break;
        }

        return aAddVal;
    }

    public static void SetQstStr(ushort key, ref string str1, ref string str2, ref string str3)
    {
        // A null table or a missing key leaves all three strings as they were. Key 0 is a quiet
        // miss.
        if (GData.mCreQstStrDic == null) {
            D.error("mCreQstStrDic is not loaded.");
            return;
        }

        if (GData.mCreQstStrDic.ContainsKey(key)) {
            str1 = GData.mCreQstStrDic[key].Str1;
            str2 = GData.mCreQstStrDic[key].Str2;
            str3 = GData.mCreQstStrDic[key].Str3;
        } else {
            if (key != 0) {
                D.warn("mCreQstStrDic key =" + key + " is empty.");
            }
        }
    }

    /// <summary>
    /// Hook up with the position in 1 byte data
    /// </summary>
    public static void SetBit0_7(ref byte aByteData, int bitIdx, int setValue)
    {
        // Indices outside 0 to 7 are ignored. A positive setValue ORs the mask in; zero or less
        // ANDs with its complement. 0x05 with bit 1 set gives 0x07, and 0x05 with bit 0 cleared
        // gives 0x04.
        if ((bitIdx < 0) || (bitIdx > 7)) {
            return;
        }

        if (setValue > 0) {
            switch (bitIdx) {
                case 0:
                    aByteData = (byte)(aByteData | 0x01);
                    break;
                case 1:
                    aByteData = (byte)(aByteData | 0x02);
                    break;
                case 2:
                    aByteData = (byte)(aByteData | 0x04);
                    break;
                case 3:
                    aByteData = (byte)(aByteData | 0x08);
                    break;
                case 4:
                    aByteData = (byte)(aByteData | 0x10);
                    break;
                case 5:
                    aByteData = (byte)(aByteData | 0x20);
                    break;
                case 6:
                    aByteData = (byte)(aByteData | 0x40);
                    break;
                case 7:
                    aByteData = (byte)(aByteData | 0x80);
                    break;
            }
        }else{
            switch (bitIdx) {
                case 0:
                    aByteData = (byte)(aByteData & 0xfe);
                    break;
                case 1:
                    aByteData = (byte)(aByteData & 0xfd);
                    break;
                case 2:
                    aByteData = (byte)(aByteData & 0xfb);
                    break;
                case 3:
                    aByteData = (byte)(aByteData & 0xf7);
                    break;
                case 4:
                    aByteData = (byte)(aByteData & 0xef);
                    break;
                case 5:
                    aByteData = (byte)(aByteData & 0xdf);
                    break;
                case 6:
                    aByteData = (byte)(aByteData & 0xbf);
                    break;
                case 7:
                    aByteData = (byte)(aByteData & 0x7f);
                    break;
            }
        }
    }

    /// <summary>
    /// Hook up with the position in n byte data
    /// </summary>
    public static void SetBit_n(ref byte[] aByteData, int bitIdx, int markValue)
    {
        if (bitIdx < 0) {
            return;
        }

        // Same byte and bit mapping as GetBit_n. Out-of-range indices are ignored, and the byte is
        // changed in place.
        int aIdx = bitIdx / 8;
        int aBit = bitIdx % 8;

        if (aIdx >= aByteData.Length) {
            return;
        }

        SetBit0_7(ref aByteData[aIdx], aBit, markValue);
    }

    /// <summary>
    /// Add玩家的首抱對名稱
    /// </summary>
    public static void SetPlayerNameToCache(uint plId, string plName)
    {
        //不接受0
        if (plId == 0) {
            // Id 0 is rejected.
            return;
        }

        TPlayerClientCache aTemp = new TPlayerClientCache(true);
        aTemp.plId = plId;
        aTemp.plName = plName;

        //沒資料就先移出再新增, 如有資料直接更新一更新的時間
        if (GData.mPlayerClientCacheDic.ContainsKey(aTemp.plId)) {
            // Removing first lets the Add below replace the entry, because Dictionary.Add throws
            // on a duplicate key.
            GData.mPlayerClientCacheDic.Remove(aTemp.plId);
        }

        GData.mPlayerClientCacheDic.Add(aTemp.plId, aTemp);
    }

    /// <summary>
    /// 公會
    /// Add guild name to cache
    /// </summary>
    public static void SetGuildNameToCache(uint guildID, string guildName)
    {
        if (guildID == 0) {
            return;
        }

        //如有資料直接更新一更新的時間
        if (GData.mGuildNameCacheDic.ContainsKey(guildID)) {
            // Same remove-then-add replacement as SetPlayerNameToCache.
            GData.mGuildNameCacheDic.Remove(guildID);
        }

        GData.mGuildNameCacheDic.Add(guildID, guildName);
    }

    /// <summary>
    /// Fills a reward cell. gObj must have children "lblRewardNum" and "imgReward"; "panCard" and
    /// "zoom" are looked up too. The zoom sprite is hidden first and shown again only for
    /// Chashapon.
    /// </summary>
    public static void SetReward(GameObject gObj, byte rewardKind, uint rewardPra1, uint rewardPra2)
    {
        UIButton aBtn = gObj.GetComponent<UIButton>();
        UILabel showRewardNum = GameObjectUtil.FindChildGameObjectByName(gObj, "lblRewardNum").GetComponent<UILabel>();
        UISlicedSprite showRewardPic = GameObjectUtil.FindChildGameObjectByName(gObj, "imgReward").GetComponent<UISlicedSprite>();
        GameObject cardPanel = GameObjectUtil.FindChildGameObjectByName(gObj, "panCard");
        GameObject zoomPanel = GameObjectUtil.FindChildGameObjectByName(gObj, "zoom");
        UISprite zoomSpr = null;
        if (zoomPanel != null) {
            zoomSpr = zoomPanel.GetComponent<UISprite>();
            if (zoomSpr != null) {
                zoomSpr.gameObject.SetActive(false);
            }
        }
        switch((ERewardKind)rewardKind) {
            case ERewardKind.RankCard:
            case ERewardKind.NormalCard:
                // Card rewards need both values above 0; otherwise nothing else changes. The
                // button is enabled for cards and Chashapon only.
                if ((rewardPra1 > 0) && (rewardPra2 > 0)) {
                    if (aBtn != null) {
                        aBtn.isEnabled = true;
                    }
                    GameObjectUtil.SetGobjActive(showRewardPic.gameObject, false);
                    GameObjectUtil.SetGobjActive(cardPanel, true);
                    // RankCard passes rewardPra2 to SetCardHead and shows x1. NormalCard uses
                    // rewardPra2 as the count.
                    if (rewardKind == (byte)ERewardKind.RankCard) {
                        GCardSys.SetCardHead(cardPanel, (ushort)rewardPra1, (ushort)rewardPra2);
                        showRewardNum.text = "x1";
                    }else{
                        GCardSys.SetCardHead(cardPanel, (ushort)rewardPra1, 1);
                        showRewardNum.text = "x" + rewardPra2.ToString();
                    }
                }
                break;
            case ERewardKind.Relation:
                if (aBtn != null) {
                    aBtn.isEnabled = false;
                }
                GameObjectUtil.SetGobjActive(showRewardPic.gameObject, true);
                GameObjectUtil.SetGobjActive(cardPanel, false);
                showRewardPic.spriteName = GConst.REWARD_PIC_STR_AY[(int)ERewardKind.Relation];
                // Relation takes its count from rewardPra2.
                showRewardNum.text = "x" + rewardPra2.ToString();
                break;
            case ERewardKind.Money:
            case ERewardKind.Exp:
            case ERewardKind.Cash:
            case ERewardKind.GachaTicket:
            case ERewardKind.NoBoomTicket:
            case ERewardKind.DateGachaTicket:
            case ERewardKind.ReMark2Ticket:
                if (aBtn != null) {
                    aBtn.isEnabled = false;
                }
                GameObjectUtil.SetGobjActive(showRewardPic.gameObject, true);
                GameObjectUtil.SetGobjActive(cardPanel, false);
                // REWARD_PIC_STR_AY is indexed by the raw kind, so its order must follow
                // ERewardKind. These kinds take their count from rewardPra1.
                showRewardPic.spriteName = GConst.REWARD_PIC_STR_AY[rewardKind];
                showRewardNum.text = "x" + rewardPra1.ToString();
                break;
            case ERewardKind.EnergyCan:
            case ERewardKind.DateEnergyCan:
            case ERewardKind.PKCan:
            case ERewardKind.RebornPotion:
                string canStr = string.Empty;
                if (rewardKind == (byte)ERewardKind.EnergyCan) {
                    // For cans and potions, rewardPra1 picks the sprite variant from the per-kind
                    // table and rewardPra2 is the count.
                    canStr = GConst.REWARD_ENERGYCAN_PIC_AY[rewardPra1];
                }else if (rewardKind == (byte)ERewardKind.DateEnergyCan) {
                    canStr = GConst.REWARD_DATAENERGY_PIC_AY[rewardPra1];
                }else if (rewardKind == (byte)ERewardKind.RebornPotion) {
                    canStr = GConst.REWARD_REBORNPOTION_PIC_AY[rewardPra1];
                }else{
                    canStr = GConst.REWARD_PKGENERGY_PIC_AY[rewardPra1];
                }

                if (aBtn != null) {
                    aBtn.isEnabled = false;
                }
                GameObjectUtil.SetGobjActive(showRewardPic.gameObject, true);
                GameObjectUtil.SetGobjActive(cardPanel, false);
                showRewardPic.spriteName = canStr;
                showRewardNum.text = "x" + rewardPra2.ToString();
                break;
            case ERewardKind.EventGachaTicket:
                if (aBtn != null) {
                    aBtn.isEnabled = false;
                }

                GameObjectUtil.SetGobjActive(showRewardPic.gameObject, true);
                GameObjectUtil.SetGobjActive(cardPanel, false);
                // rewardPra1 is the gacha SN used for the picture; rewardPra2 is the count.
                showRewardPic.spriteName = GFunction.GetGachaPic(rewardPra1);
                showRewardNum.text = "x" + rewardPra2.ToString();
                break;
            case ERewardKind.Chashapon:
                if (aBtn != null) {
                    aBtn.isEnabled = true;
                }

                GameObjectUtil.SetGobjActive(showRewardPic.gameObject, true);
                GameObjectUtil.SetGobjActive(cardPanel, false);
                showRewardPic.spriteName = GConst.REWARD_PIC_STR_AY[rewardKind];
                showRewardNum.text = "x" + rewardPra2.ToString();
                if (zoomSpr != null) {
                    zoomSpr.gameObject.SetActive(true);
                }
                break;
            case ERewardKind.Fragment:
                if (aBtn != null) {
                    aBtn.isEnabled = false;
                }

                GameObjectUtil.SetGobjActive(showRewardPic.gameObject, true);
                GameObjectUtil.SetGobjActive(cardPanel, false);
                showRewardPic.spriteName = GFunction.GetFragmentPic(rewardPra1);
                showRewardNum.text = "x" + rewardPra2.ToString();
                break;
            case ERewardKind.GuildRes:
                if (aBtn != null) {
                    aBtn.isEnabled = false;
                }

                GameObjectUtil.SetGobjActive(showRewardPic.gameObject, true);
                GameObjectUtil.SetGobjActive(cardPanel, false);
                showRewardPic.spriteName = GFunction.GetGuildResPic((int)rewardPra1);
                // This kind's count prefix is an uppercase X.
                showRewardNum.text = "X" + rewardPra2.ToString();
                break;
            case ERewardKind.WordCollect:
                if (aBtn != null) {
                    aBtn.isEnabled = false;
                }

                GameObjectUtil.SetGobjActive(showRewardPic.gameObject, true);
                GameObjectUtil.SetGobjActive(cardPanel, false);
                showRewardPic.spriteName = GFunction.GetWordCollectPic(rewardPra1);
                showRewardNum.text = "x" + rewardPra2.ToString();
                break;
            default:
                if (aBtn != null) {
                    aBtn.isEnabled = false;
                }
                GameObjectUtil.SetGobjActive(showRewardPic.gameObject, true);
                GameObjectUtil.SetGobjActive(cardPanel, false);
                // Unknown kinds show the default picture and no count.
                showRewardPic.spriteName = GConst.REWARD_PIC_STR_AY[0];
                showRewardNum.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Adds deltaTime. On reaching checkTime it resets to 0 and returns true, discarding the
    /// overshoot.
    /// </summary>
    public static bool ChkTimeOut(ref float aTime, float deltaTime, float checkTime)
    {
        aTime += deltaTime;
        if (aTime >= checkTime) {
            aTime = 0.0f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Chks the time out.
    /// </summary>
    /// <returns><c>true</c>, if time out was chked, <c>false</c> otherwise.</returns>
    /// <param name="countStartSec">Count start sec.</param>
    /// <param name="checkTime">Check time.</param>
    public static bool ChkTimeOut(uint countStartSec, int checkTime)
    {
        // A start of 0 counts as never started and times out at once.
        if (countStartSec <= 0u) {
            return true;
        }

        //當(現在秒數-舊秒數) > 下一次時間時重置
        if (GData.mGame_Sec > countStartSec && (GData.mGame_Sec - countStartSec) > checkTime) {
            // Elapsed game seconds must exceed checkTime strictly: with start 100 and check 60,
            // the result is false at 160 and true at 161. A clock behind the start gives false.
            return true;
        }
        return false;
    }

    /// <summary>
    /// Check player event valid.
    /// </summary>
    public static bool ChkPlayerCanDoEvent()
    {
        // Blocks input during a camera effect, while waiting for the server, when the UI camera
        // hit an object, or while any UI mask is counted.
        if (MonoSingleton<CameraEff>.Inst.IsEffing || MonoSingleton<GWaitSvrMgr>.Inst.IsWaitServer
            || UICamera.isHitObj || (GData.mUiMaskCount > 0)) {

            return false;
        }

        return true;
    }

    /// <summary>
    /// <returns><c>true</c>, if chk is home mode was ed, <c>false</c> otherwise.</returns>
    /// </summary>
    public static bool ChkIsHomeMode()
    {
        // IsExist is tested first, so Inst is read only when an instance exists.
        if (MonoSingleton<UI012_AvgMode>.IsExist && MonoSingleton<UI012_AvgMode>.Inst.IsPlaying
            && (MonoSingleton<UI012_AvgMode>.Inst.AvgUiMode == EAvgUiMode.Home) && MonoSingleton<UI012_AvgMode>.Inst.IsHomeCanClick) {

            return true;
        }

        return false;
    }

    public static bool ChkPlayerCanDate()
    {
        if (GData.mRoleData.Date == 0) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Chks the player can study.
    /// </summary>
    public static bool ChkPlayerCanStudy(ushort studyId)
    {
        TWorkStudyClientData aStudyData = GetStudyData(studyId);

        // aId differing from studyId means the record is missing.
        if (aStudyData.aId != studyId) {
            return false;
        }

        int aStPower;
        // needStPowerAy[i] applies to stat id i + 1, bonus included. A value of 0 or more is a
        // minimum; a negative value is a maximum by its absolute value. With [10, -50], stat 1
        // must be at least 10 and stat 2 at most 50.
        for (int i = 0; i < aStudyData.needStPowerAy.Length; i++) {
            aStPower = GetPlayerStPower(i + 1);
            if (aStudyData.needStPowerAy[i] >= 0) {	//要求能力大於或等於需求值
                if (aStPower < aStudyData.needStPowerAy[i]) {
                    return false;
                }
            } else {			//要求能力沒有達的需求
                if (aStPower > Mathf.Abs(aStudyData.needStPowerAy[i])) {
                    return false;
                }
            }
        }

        return true;
    }
    /// <summary>
    /// Chks the player can Work.
    /// </summary>
    public static bool ChkPlayerCanWork(ushort workId)
    {
        TWorkStudyClientData aWorkData = GetWorkData(workId);

        // Same rules as ChkPlayerCanStudy, over the work table.
        if (aWorkData.aId != workId) {
            return false;
        }

        int aStPower;
        for (int i = 0; i < aWorkData.needStPowerAy.Length; i++) {
            aStPower = GetPlayerStPower(i + 1);
            if (aWorkData.needStPowerAy[i] >= 0) {	//要求能力大於或等於需求值
                if (aStPower < aWorkData.needStPowerAy[i]) {
                    return false;
                }
            } else {			//要求能力沒有達的需求
                if (aStPower > Mathf.Abs(aWorkData.needStPowerAy[i])) {
                    return false;
                }
            }
        }

        return true;
    }
    /// <summary>
    /// Chks the AVG data exists.
    /// 檢查AvgData要播放的指定的劇情是否存在
    /// </summary>
    public static bool ChkAvgDataExists(ushort avgId)
    {
        if ((GData.mAvgDataDic == null) ||!GData.mAvgDataDic.ContainsKey(avgId)) {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Chks the act enough.
    /// </summary>
    public static bool ChkActEnough(int needAct)
    {
        return (GData.mRoleData.CurAct >= needAct);
    }

    /// <summary>
    /// Chks the character idx.
    /// </summary>
    public static bool ChkCharacterIdx(byte aIdx)
    {
        // Valid indices are 1 to 6, matching relationAy[idx - 1] and the GetCharacterIdx range.
        if ((aIdx < 1) || (aIdx > 6)) {
            return false;
        }

        return true;
    }
    public static bool ChkExCharacterIdx(byte aIdx)
    {
        // A separate range, 101 to 103.
        if ((aIdx < 101) || (aIdx > 103)) {
            return false;
        }

        return true;
    }

    public static bool ChkIdxInAyRange<T>(int aIdx, T[] chkAy)
    {
        return ((aIdx >= 0) && (aIdx < chkAy.Length));
    }

    /// <summary>
    /// Chks the bag has space.
    /// </summary>
    public static bool ChkBagHasSpace(int spaceNum)
    {
        // Counts empty slots only until spaceNum is reached. On failure it shows the bag-full
        // message box itself.
        int emptyNum = 0;
        for (int i = 0; i < GData.mRoleBagData.bagVolume; i++) {
            for (int j = 0; j < GData.mRoleBagData.RoleBagAy[i].CardDataAy.Length; j++) {
                if (GData.mRoleBagData.RoleBagAy[i].CardDataAy[j].cardId == 0) {
                    emptyNum++;
                    if (emptyNum >= spaceNum) {
                        return true;
                    }
                }
            }
        }

        ShowMessageBox(GetCommStr(10010), GetCommStr(30194));
        return false;
    }

    /// <summary>
    /// Chks the status power.
    /// </summary>
    public static bool ChkStPower(int aId)
    {
        return ((aId >= 1) && (aId <= 7));
    }

    public static bool ChkExploDone(int exploid)
    {
        // Ids below 2001 are checked against the first save and the rest against the second. Done
        // is compared as a progress value: with Done 1005, 1003 counts as done and 1006 does not.
        if (exploid < 2001) {
            if (GData.mExploSav[0].Done >= exploid) {
                return true;
            }
            return false;
        }

        if (GData.mExploSav[1].Done >= exploid) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 檢查指定NPC是否有告白蹤跡
    /// </summary>
    public static bool ChkAcceptLove(int charIdx)
    {
        // Takes a 0-based relationAy slot, unlike the 1-based character indices used elsewhere.
        if (GData.mRelation.relationAy[charIdx].acceptLove == 1) {
            return true;
        }
        return false;
    }

    public static bool ChkHasKing(ushort exploid)
    {
        if (GData.mExploDataDic.ContainsKey(exploid)) {
            if (GData.mExploDataDic[exploid].KingId > 0) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 檢查是否好友的串列位子, 玩家Idx=0不算
    /// </summary>
    public static bool ChkFriendIdx(byte aIdx)
    {
        if ((aIdx > 0) && (aIdx < GData.mFriendListAy.Length)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否好友, 回小於等於0代表非好友,大於0則是好友串列對應Idx
    /// </summary>
    public static byte ChkPlayerIsFriend(uint plId)
    {
        // Scans from slot 1; 0 means not a friend.
        for (int i = 1; i < GData.mFriendListAy.Length; i++) {
            if (plId == GData.mFriendListAy[i].plId) {
                return (byte)i;
            }
        }
        return 0;
    }


    public static bool ChkEverHelloToFriend(byte friendIdx)
    {
        // An invalid index counts as already greeted, which makes ChkCanSayHello refuse it.
        if (ChkFriendIdx(friendIdx)) {
            return (GData.mFriendListAy[friendIdx].sayHelloToday != 0);
        }
        return true;
    }

    public static bool ChkCanSayHello()
    {
        // Empty friend slots (plId 0) are skipped. Returns true as soon as one friend can be
        // greeted.
        for (int i = 1; i < GData.mFriendListAy.Length; i++) {
            if (GData.mFriendListAy[i].plId == 0) {
                continue;
            }

            if (ChkCanSayHello((byte)i)) {
                return true;
            }
        }

        return false;
    }

    public static bool ChkCanSayHello(byte friendIdx)
    {
        // A friend can be greeted once per day, within a daily total of 60 greetings.
        return (!ChkEverHelloToFriend(friendIdx) && (GData.mRoleHelloData.helloNumToday < 60));
    }

    public static void ChkNewbie()
    {
        // The step counter is bumped before NextStep runs.
        if (MonoSingleton<UI_Newbie>.IsExist) {
            MonoSingleton<UI_Newbie>.Inst.mCurStepNum++;
            MonoSingleton<UI_Newbie>.Inst.NextStep();
        }
    }

    public static void ChkNewbieProcess()
    {
        if (MonoSingleton<UI_Newbie>.IsExist) {
            MonoSingleton<UI_Newbie>.Inst.OnProcess(true);
        }
    }

    public static void ChkNewCollect(byte bag, byte idx)
    {
        // Walks collection sets keyed 1 to Count, ten card ids each, and keeps aCardNum as a
        // running count of nonzero ids. Bit aCardNum - 1 of mCardCollect is then the current
        // entry's position: if set 1 holds 3 ids, the second id of set 2 is bit 4.
        ushort aCardNum = 0;
        // bag and idx are 1-based.
        TBagCardData aTempCard = GData.mRoleBagData.RoleBagAy[bag - 1].CardDataAy[idx - 1];
        for(ushort i = 1; i <= GData.mCollectDataDic.Count; i++) {
            if (GData.mCollectDataDic.ContainsKey(i)) {
                for (byte j = 1; j <= 10; j++) {
                    if (GData.mCollectDataDic[i].cardid[j - 1] != 0) {
                        aCardNum++;
                    }

                    if ((GData.mCollectDataDic[i].cardid[j - 1] == aTempCard.cardId) && (GFunction.GetBit_n(GData.mCardCollect, aCardNum -1) == 0)) {
                        //新收藏回報server
                        MonoSingleton<Com_Socket>.Inst.Push<byte>(bag);
                        MonoSingleton<Com_Socket>.Inst.Push<byte>(idx);
                        MonoSingleton<Com_Socket>.Inst.Push<ushort>(aTempCard.cardId);
                        MonoSingleton<Com_Socket>.Inst.Push<ushort>(i);
                        MonoSingleton<Com_Socket>.Inst.Push<byte>(j);
                        // Sends bag, slot, card, set and position in that order. A card listed in
                        // several uncollected entries sends one message per entry.
                        MonoSingleton<Com_Socket>.Inst.SendMsg(5, 40);
                    }
                }
            }
        }
    }

    public static bool ChkNewCollect(ushort cardid)
    {
        // Same walk as the reporting overload, but it only answers whether the card would fill a
        // new collection entry.
        ushort aCardNum = 0;
        for(ushort i = 1; i <= GData.mCollectDataDic.Count; i++) {
            if (GData.mCollectDataDic.ContainsKey(i)) {
                for (byte j = 1; j <= 10; j++) {
                    if (GData.mCollectDataDic[i].cardid[j - 1] != 0) {
                        aCardNum++;
                    }

                    if ((GData.mCollectDataDic[i].cardid[j - 1] == cardid) && (GFunction.GetBit_n(GData.mCardCollect, aCardNum -1) == 0)) {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public static bool ChkBagIsFull()
    {
        return ChkBagIsFull(false);
    }
    public static bool ChkBagIsFull(bool isShowMsg)
    {
        // Full means the card count equals bagVolume × 50, the slot count GetBagEmptyPos assumes.
        if (GFunction.GetBagCardNum() == (GData.mRoleBagData.bagVolume * 50)) {
            if (isShowMsg) {
                ShowMessageBox(GetCommStr(10010), GetCommStr(30194));
            }

            return true;
        }

        return false;
    }

    public static bool ChkExchangeDataIdx(int dataIdx)
    {
        return ((dataIdx >= 0) && (dataIdx < GData.mExchangeDataAy.Length));
    }

    //檢測BuildGrpId
    public static bool ChkBuildGrpIdx(ushort buildGrpIdx)
    {
        // Group indices run from EBuildGrpIdx.Resource up to 7.
        return ((buildGrpIdx >= (int)EBuildGrpIdx.Resource) && (buildGrpIdx <= 7));
    }
    public static bool ChkBuildID(ushort buildID)
    {
        return GData.mGuildBuildDataDic.ContainsKey(buildID);
    }

    /// <summary>
    /// 檢測是否有公會建築
    /// </summary>
    public static bool ChkHasBuilding()
    {
        // Checks groups 1 to 6, as building id i × 100, for construction time still running.
        for (int i = 1; i < 7; i++) {
            if (GetGuildBuildTime((ushort)(i*100)) > 0)
                return true;
        }
        return false;
    }
    /// <summary>
    /// 判讀是否為不當名稱
    /// </summary>
    public static bool ChkDirtyStr(string tempStr)
    {
        // Banned words are read by keys 0 to Count - 1. The empty test matters because IndexOf
        // finds an empty string at 0, so a missing key would otherwise reject every name. Matching
        // ignores case; false means the name holds a banned word.
        string dirtyStr = string.Empty;
        for(ushort i = 0; i < GData.mDirtyNameDataDic.Count; i++) {
            dirtyStr = GFunction.GetDirtyName(i);
            //忘了大小寫
            if (tempStr.IndexOf(dirtyStr, StringComparison.OrdinalIgnoreCase) >= 0 && dirtyStr != string.Empty) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 檢測是否被讚頌過讚頌
    /// </summary>
    public static bool ChkBuildBuffIsSumm(ushort buildID)
    {
        for (int i = 0; i < GData.mSelfBuildBuffAy.Length; i++) {
            // Same active test as GetBuffNowTime.
            if (GData.mSelfBuildBuffAy[i].buildID == buildID && GData.mSelfBuildBuffAy[i].summTime > (uint)GetRealTimeTotalSecs()) {
                return true;
            }
        }
        return false;
    }

    public static bool ChkSameEffGuildBuff(ushort buildID)
    {
        ushort buildEffID = 0;
        ushort effId = GFunction.GetBuildBuffEffID(buildID);
        if (effId == 0) {
            return false;
        }

        // Another active buff with the same effect id blocks this one; effect 0 returns false
        // before the scan.
        for (int i = 0; i < GData.mSelfBuildBuffAy.Length; i++) {
            buildEffID = GetBuildBuffEffID(GData.mSelfBuildBuffAy[i].buildID);
            if (buildEffID == effId && GData.mSelfBuildBuffAy[i].summTime > (uint)GetRealTimeTotalSecs()) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 檢查buffAry中是否已經假想使用
    /// </summary>
    public static ushort ChkGuildBuffFull()
    {
        // Returns 0 while some slot is unused or expired. When every slot is active, it returns
        // the buildID of the slot with the lowest summSN the scan settles on.
        int aIdx = 0;
        uint minSN = 0;
        for (int i = 0; i < GData.mSelfBuildBuffAy.Length; i++) {
            if (GData.mSelfBuildBuffAy[i].buildID == 0) { //陣列還沒有使用過的值
                return 0;
            }
            // Because the test is <, a buff expiring in the current second still counts as active.
            if (GData.mSelfBuildBuffAy[i].summTime < (uint)GetRealTimeTotalSecs()) { //已經消失的使用效果值
                return 0;
            }
            if (minSN == 0) {
                minSN = GData.mSelfBuildBuffAy[i].summSN;
            }else{
                if (GData.mSelfBuildBuffAy[i].summSN < minSN) {
                    minSN = GData.mSelfBuildBuffAy[i].summSN;
                    aIdx = i;
                }
            }
        }
        return GData.mSelfBuildBuffAy[aIdx].buildID;
    }
    /// <summary>
    /// 檢查是否同一張卡片在支援卡中
    /// </summary>
    public static bool ChkHasSamSupCard(int roleIdx, ushort cardID)
    {
        int eqPos;
        // Checks card positions 1 up to the value of Support5 for the role.
        for (int i = 1; i <= (int)EEqPosType.Support5; i++) {
            eqPos = GetSupportCardEqPosFromIdx(roleIdx, i);
            if (cardID == GData.mRoleEqSupportData.supportCardAy[eqPos].cardId) {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// 檢查是否是組隊卡中的一張
    /// </summary>
    public static bool ChkIsEquipedCard(uint cardSNum)
    {
        // Compares serial numbers, so another copy of the same card does not count.
        for (int i = 0; i < GData.mRoleEqCardData.CardDataAy.Length; i++) {
            if (GData.mRoleEqCardData.CardDataAy[i].cardSNum == cardSNum) {
                return true;
            }
        }

        return false;
    }
    ///檢查是否有任務項目可以收集
    public static void ChkCanGetGQuestReward()
    {
        // The first finished quest, or the first whose qstTime deadline on the
        // GetRealTimeTotalSecs clock has passed, shows one message and stops the scan. qstTime 0
        // is skipped by the deadline test.
        for (int i = 0; i < GData.mGuildQuestAy.Length; i++) {
            if (GData.mGuildQuestAy[i].finishFlag) {
                ShowMessageBox(35084);//有聖堂任務可以收集
                return;
            }else if (GData.mGuildQuestAy[i].qstTime != 0 && GData.mGuildQuestAy[i].qstTime < GetRealTimeTotalSecs()) {
                ShowMessageBox(35084);//有聖堂任務可以收集
                return;
            }
        }
    }
    #region Account
    public static void DoOpenUi(EUi uiKind)
    {
        DoOpenUi(uiKind, true);
    }
    public static void DoOpenUi(EUi uiKind, bool isShow)
    {
        // Most kinds call Show on a singleton; some use a dedicated open call when showing.
        switch(uiKind) {
            case EUi.None:
                break;
            case EUi.AvgMode:
                MonoSingleton<UI012_AvgMode>.Inst.Show(isShow);
                MonoSingleton<UI012_AvgModeBg>.Inst.Show(isShow);
                break;
            case EUi.Battle:
                break;
            case EUi.Login:
                MonoSingleton<UI001_Login>.Inst.Show(isShow);
                break;
            case EUi.Explore:
                MonoSingleton<UI004_Explore>.Inst.Show(isShow);
                break;
            case EUi.BossExplore:
                MonoSingleton<UI023_BossExplore>.Inst.Show(isShow);
                break;
            case EUi.Activity:
                // Activity opens the same UI as BossExplore.
                MonoSingleton<UI023_BossExplore>.Inst.Show(isShow);
                break;
            case EUi.Main:
                MonoSingleton<UI001_Main>.Inst.Show(isShow);
                break;
            case EUi.Create:
                MonoSingleton<UI015_Create>.Inst.Show(isShow);
                break;
            case EUi.Mission:
                if (isShow) {
                    MonoSingleton<UI006_Mission>.Inst.OpenMission();
                }else{
                    MonoSingleton<UI006_Mission>.Inst.Show(false);
                }
                break;
            case EUi.Bag:
                break;
            case EUi.CardSet:
                break;
            case EUi.Cashapon:
                if (isShow) {
                    MonoSingleton<UI009_Cashapon>.Inst.OpenGaSha();
                }else{
                    MonoSingleton<UI009_Cashapon>.Inst.Show(false);
                }
                break;
            case EUi.CharInfo:
                // Ignores isShow and reopens with the currently selected character.
                MonoSingleton<UI013_CharInfo>.Inst.OpenCharInfo(MonoSingleton<UI013_CharInfo>.Inst.NowSelCharIdx);
                break;
            case EUi.FriendList:
                MonoSingleton<UI017_FriendsList>.Inst.Show(isShow);
                break;
            case EUi.FriendSearch:
                MonoSingleton<UI017_FriendsSearch>.Inst.Show(isShow);
                break;
            case EUi.FriendInvite:
                MonoSingleton<UI017_FriendsInvite>.Inst.Show(isShow);
                break;
            case EUi.MemberInvite:
                MonoSingleton<UI026_MemberInvite>.Inst.Show(isShow);
                break;
            case EUi.PlayerInfo:
                MonoSingleton<UI010_PlayerInfo>.Inst.Show(isShow);
                break;
            case EUi.SocialInfo:
                MonoSingleton<UI017_SocialInfo>.Inst.Show(isShow);
                break;
            case EUi.Menu:
                if (isShow) {
                    // Menu and Menu1 open pages 0 and 1. Hiding destroys the menu, and only when
                    // it exists.
                    MonoSingleton<UI001_Menu>.Inst.OpenMenu(0);
                }else if (MonoSingleton<UI001_Menu>.IsExist){
                    MonoSingleton<UI001_Menu>.Inst.DestroyUI();
                }
                break;
            case EUi.Menu1:
                if (isShow) {
                    MonoSingleton<UI001_Menu>.Inst.OpenMenu(1);
                }else if (MonoSingleton<UI001_Menu>.IsExist){
                    MonoSingleton<UI001_Menu>.Inst.DestroyUI();
                }
                break;
            case EUi.Map:
                if (isShow) {
                    MonoSingleton<UI004_Story>.Inst.OpenStory();
                }else{
                    MonoSingleton<UI004_Story>.Inst.Show(false);
                }
                break;
            case EUi.MailBox:
                //如果要開啟M信箱，檢查目前的M信箱數量
                if (GData.mRoleData.Pack > GData.mPackgeDataList.Count) {
                    // Ignores isShow. When mRoleData.Pack is above the loaded package list count,
                    // a request goes out instead of the mailbox opening.
                    MonoSingleton<Com_Socket>.Inst.SendMsg(12, 1);
                }else{
                    MonoSingleton<UI019_MailBox>.Inst.OpUI((int)EMailUIPage.MailBox);
                }

                break;
            case EUi.PK:
                MonoSingleton<UI023_PK>.Inst.Show(isShow);
                break;
            case EUi.Rank:
                MonoSingleton<UI023_Rank>.Inst.Show(isShow);
                break;
            case EUi.PrePaid:
                if (isShow) {
                    MonoSingleton<UI009_Prepaid>.Inst.OpenStore(null);
                }else{
                    MonoSingleton<UI009_Prepaid>.Inst.Show(false);
                }
                break;
            case EUi.PKAct:
                MonoSingleton<UI025_CheerPK>.Inst.Show(isShow);
                break;
            case EUi.Collection:
                MonoSingleton<UI013_CGCollection>.Inst.Show(isShow);
                break;
            case EUi.GuildSearch:
                MonoSingleton<UI026_GuildSearch>.Inst.Show(isShow);
                break;
            case EUi.GuildMember:
                MonoSingleton<UI026_MemberList>.Inst.Show(isShow);
                break;
            case EUi.GuildBattle:
                MonoSingleton<UI026_GuildBattle>.Inst.Show(isShow);
                break;
            case EUi.GuildRank:
                MonoSingleton<UI026_GuildRank>.Inst.Show(isShow);
                break;
            case EUi.PKRank:
                MonoSingleton<UI023_PKRankAct>.Inst.Show(isShow);
                break;
            case EUi.CardSupport:
                MonoSingleton<UI003_CardSupport>.Inst.Show(isShow);
                break;
            default:
                // Unknown kinds fall back to the main UI.
                MonoSingleton<UI001_Main>.Inst.Show(isShow);
                break;
        }
    }
    /// <summary>
    /// Logs in again with the saved account and password.
    /// </summary>
    public static void AutoLogin()
    {
        //如果目前在登入頁面直接離開
        if (MonoSingleton<UI001_Login>.IsExist) {
            // Does nothing while the login UI exists.
            return;
        }

        if ((GPlayerPrefs.AccountName == string.Empty) || (GPlayerPrefs.Password == string.Empty)) {
            // A missing saved account or password restarts through Main instead.
            Main.mInst.ReStart();
            return;
        }

        // The push order is the message layout: login code, check code, account, password,
        // service, then two flag bytes. SendMsg sends them, and StartWaitServer begins the wait.
        MonoSingleton<Com_Socket>.Inst.Push<int>((int)EAccRegResult.GsLoginAcc);//自動登入
        MonoSingleton<Com_Socket>.Inst.Push<uint>(GData.mCheckCode);//收到email帳密要進行判讀字串 CRC32
        MonoSingleton<Com_Socket>.Inst.Push<string>(GPlayerPrefs.AccountName);
        MonoSingleton<Com_Socket>.Inst.Push<string>(GPlayerPrefs.Password);
        MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)EAccService.LocalAccount);
        MonoSingleton<Com_Socket>.Inst.Push<byte>(0);//是否是要登入存在的角色, 不用
        MonoSingleton<Com_Socket>.Inst.Push<byte>(0);
        MonoSingleton<Com_Socket>.Inst.SendMsg((byte)EWorldProtocol.Game, (byte)EGameProtocol.AccountLogin);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((byte)EWorldProtocol.Game, (byte)GError.ErrorNone);
    }

    public static void UDIDLogin(string udid)
    {
        MonoSingleton<Com_Socket>.Inst.Push<int>((int)EAccRegResult.GsLoginAcc);//自動登入
        MonoSingleton<Com_Socket>.Inst.Push<uint>(GData.mCheckCode);//收到email帳密要進行判讀字串 CRC32
        // Device-id accounts get an "@udid" suffix, and the password is derived from the id
        // through StringUtil.ToMD5 and Get8Char.
        MonoSingleton<Com_Socket>.Inst.Push<string>(udid + "@udid");
        string aPw = StringUtil.Get8Char(StringUtil.ToMD5(udid));
        MonoSingleton<Com_Socket>.Inst.Push<string>(aPw);
        MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)EAccService.LocalAccount);
        MonoSingleton<Com_Socket>.Inst.Push<byte>(0);//是否是要登入存在的角色, 不用
        MonoSingleton<Com_Socket>.Inst.Push<byte>(0);
        MonoSingleton<Com_Socket>.Inst.SendMsg((byte)EWorldProtocol.Game, (byte)EGameProtocol.AccountLogin);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((byte)EWorldProtocol.Game, (byte)GError.ErrorNone);
    }

    public static void FBLogin(string fbid)
    {
        // Same layout with an "@fb" suffix, last flag byte 1, and the access token appended. An
        // empty id returns to the login choice when the start UI is visible.
        if (!string.IsNullOrEmpty(fbid)) {
            MonoSingleton<Com_Socket>.Inst.Push<int>((int)EAccRegResult.GsLoginAcc);//自動登入
            MonoSingleton<Com_Socket>.Inst.Push<uint>(GData.mCheckCode);//收到email帳密要進行判讀字串 CRC32
            MonoSingleton<Com_Socket>.Inst.Push<string>(fbid + "@fb");
            string aPw = StringUtil.Get8Char(StringUtil.ToMD5(fbid));
            MonoSingleton<Com_Socket>.Inst.Push<string>(aPw);
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)EAccService.LocalAccount);
            MonoSingleton<Com_Socket>.Inst.Push<byte>(0);//是否是要登入存在的角色, 不用
            MonoSingleton<Com_Socket>.Inst.Push<byte>(1);
            MonoSingleton<Com_Socket>.Inst.Push<string>(GFacebook.Inst.AccessToken);
            MonoSingleton<Com_Socket>.Inst.SendMsg((byte)EWorldProtocol.Game, (byte)EGameProtocol.AccountLogin);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((byte)EWorldProtocol.Game, (byte)GError.ErrorNone);
        }else if (MonoSingleton<UI001_Start>.Inst.Visible) {
            MonoSingleton<UI001_Start>.Inst.ShowLogIn(true);
        }
    }

    public static void P168Login(string memberid)
    {
        // Same layout with its own suffix and last flag byte 3.
        if (!string.IsNullOrEmpty(memberid)) {
            MonoSingleton<Com_Socket>.Inst.Push<int>((int)EAccRegResult.GsLoginAcc);//自動登入
            MonoSingleton<Com_Socket>.Inst.Push<uint>(GData.mCheckCode);//收到email帳密要進行判讀字串 CRC32
            MonoSingleton<Com_Socket>.Inst.Push<string>(memberid + "@168");
            string aPw = StringUtil.Get8Char(StringUtil.ToMD5(memberid));
            MonoSingleton<Com_Socket>.Inst.Push<string>(aPw);
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)EAccService.LocalAccount);
            MonoSingleton<Com_Socket>.Inst.Push<byte>(0);//是否是要登入存在的角色, 不用
            MonoSingleton<Com_Socket>.Inst.Push<byte>(3);
            MonoSingleton<Com_Socket>.Inst.SendMsg((byte)EWorldProtocol.Game, (byte)EGameProtocol.AccountLogin);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((byte)EWorldProtocol.Game, (byte)GError.ErrorNone);
        }else if (MonoSingleton<UI001_Start>.Inst.Visible) {
            MonoSingleton<UI001_Start>.Inst.ShowLogIn(true);
        }
    }

    /// <summary>
    /// 一般エラー表示
    /// </summary>
    public static void ShowMessageBox(ushort commstrId)
    {
        // Resolves a common-text id and shows it in the one-button box.
        string aMsg = GetCommStr(commstrId);

        //使用MsgBox1Btn
        MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(aMsg);
    }
    public static void ShowMessageBox(string titleStr, string tempStr)
    {
        MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(titleStr, tempStr);
    }
    public static void ShowMessageBox(string tempStr)
    {
        MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(tempStr);
    }
    public static void ShowMessageBox1Btn(string tempStr, Action okAct)
    {
        MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(tempStr, okAct);
    }
    public static void ShowMessageBox1Btn(string titleStr, string msgStr, Action okAct)
    {
        MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(titleStr, msgStr, okAct);
    }

    public static void ShowMessageBox(string tempStr, Action okAct)
    {
        //使用MsgBox2Btn
        MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(tempStr, okAct);
    }
    public static void ShowMessageBox(string tempStr, Action okAct, Action noAct)
    {
        //使用MsgBox2Btn
        MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(tempStr, okAct, noAct);
    }
    /// <summary>
    /// Passes no cancel action; the three ints go to the box along with okAct.
    /// </summary>
    public static void ShowMessageBox(string tempStr, Action<int, int, int> okAct, int praVal1, int praVal2, int praVal3)
    {
        //使用MsgBox2Btn
        MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(tempStr, okAct, (Action)null, praVal1, praVal2, praVal3);
    }

    public static void ShowShopMsgBox(string titleStr, string infoStr, int addMoney, Action<int, int, int> funcOk, int praV1, int praV2, int praV3)
    {
        MonoSingleton<UI_ShopMsgBox>.Inst.ShowMessage(titleStr, infoStr, addMoney, funcOk, praV1, praV2, praV3);
    }
    #endregion

    public static int SortMailPackgeListBySN(TMailPackgeData P1, TMailPackgeData P2)
    {
        // Ascending by sn for List.Sort. Comparing rather than subtracting avoids unsigned
        // wrap-around.
        uint aSN1 = P1.sn, aSN2 = P2.sn;
        if (aSN1 > aSN2) {
            return 1;
        }else if (aSN1 < aSN2) {
            return -1;
        }else{
            return 0;
        }
    }

    public static int SortMailListBySN(TMailMsgData P1, TMailMsgData P2)
    {
        uint aSN1 = P1.sn, aSN2 = P2.sn;
        if (aSN1 > aSN2) {
            return 1;
        }else if (aSN1 < aSN2) {
            return -1;
        }else{
            return 0;
        }
    }

    public static void GoToAppStore()
    {
        // Picks the download page by build type.
        if (GDefine._IsAPK) {
            Application.OpenURL("http://sk.game.example/download");
        }else{
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.dratatra.sakura");
        }
    }


    /// <summary>
    /// 開啟URL
    /// </summary>
    /// <param name="urlStr">Url string.</param>
    /// <param name="isAppOpen">是否用App開啟</param>
    public static void OpenURL(string urlStr, bool isAppOpen)
    {
        // true hands the URL to Application.OpenURL; false shows it in a page through GAndroidKit.
        if (isAppOpen) {
            Application.OpenURL(urlStr);
        }else{
            GAndroidKit.ShowWebPage(string.Empty, urlStr);
        }
    }




    /// <summary>
    /// Resends the protocol.
    /// </summary>
    public static void ResendProtocol()
    {
        //再發送封包給連線失敗的UI
        if (MonoSingleton<UI001_Main>.IsExist) {
            // The main UI is refreshed only when visible, and the pending newbie request is
            // re-sent when UI_Newbie has mIsSend set. UI001_Daily.ReSend runs whenever the main UI
            // exists.
            if (MonoSingleton<UI001_Main>.Inst.Visible) {
                GUIUpdateMag.RefreshMainUI();
                if (MonoSingleton<UI_Newbie>.IsExist && MonoSingleton<UI_Newbie>.Inst.mIsSend) {
                    MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)EGameMsgEvent.ApFriendId);
                    MonoSingleton<Com_Socket>.Inst.SendMsg(6, 1);
                    MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(6, 11);
                }
            }
            UI001_Daily.ReSend();
        }

        // Only the first existing UI among Bag, Explore, Cashapon and BossExplore is considered,
        // and it re-sends only when visible.
        if (MonoSingleton<UI003_Bag>.IsExist) {
            if (MonoSingleton<UI003_Bag>.Inst.Visible) {
                MonoSingleton<UI003_Bag>.Inst.ReSend();
            }
        }else if (MonoSingleton<UI004_Explore>.IsExist) {
            if (MonoSingleton<UI004_Explore>.Inst.Visible) {
                GUIUpdateMag.RefreshExploUI();
                MonoSingleton<UI004_Explore>.Inst.ReSend();
            }
        }else if (MonoSingleton<UI009_Cashapon>.IsExist) {
            if (MonoSingleton<UI009_Cashapon>.Inst.Visible) {
                MonoSingleton<UI009_Cashapon>.Inst.ReSend();
            }
        }else if (MonoSingleton<UI023_BossExplore>.IsExist) {
            if (MonoSingleton<UI023_BossExplore>.Inst.Visible) {
                GUIUpdateMag.RefreshActivityUI();
                MonoSingleton<UI023_BossExplore>.Inst.ReSend();
            }
        }
    }

    public static void PostFBAch()
    {
        // Three common texts, each formatted with the achievement name, make up the post.
        string achName = GAchMgr.GetAchName(GData.mAchID);
        string name = string.Format(GetCommStr(10077), achName);
        string caption = string.Format(GetCommStr(10078), achName);
        string description = string.Format(GetCommStr(10079), achName);
        GFacebook.Inst.PostMessageExtras(name, caption, description);
    }

    public static void PostBindOkMsg()
    {
        GFacebook.Inst.PostMessageExtras(GetCommStr(10075), GetCommStr(10001), GetCommStr(10076));
    }

    public static void PostPlayingMsg()
    {
        string aServerName = string.Empty;
        // An unknown server leaves its name empty in the post.
        if (GData.mServerDataDic.ContainsKey(GData.mServerNO)) {
            aServerName = GData.mServerDataDic[GData.mServerNO].gsName;
        }

        string aMsg = string.Format(GetCommStr(30340), aServerName, GData.mInviteCode, GData.mRolePlId.ToString(), "http://sk.game.example");
        GFacebook.Inst.PostMessageExtras(aMsg, GetCommStr(10001), GetCommStr(10076));

        //回報有申請PostMsg到server
        MonoSingleton<Com_Socket>.Inst.SendMsg(2, 9);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(2, 9);

        // Records on UI001_Daily that the post request went out.
        UI001_Daily.IsSend = 1;
    }

    public static void GetInfoSuccess()
    {
        D.log("GetInfoSuccess");
        // Unsubscribes itself first, so a later info event does not post again.
        GFacebook.Inst.onGetInfoSuccess -= GetInfoSuccess;
        ReauthorizAndPostFBAch();
    }

    public static void GetInfoSuccessPlayMsg()
    {
        D.log("GetInfoSuccessPlayMsg");
        GFacebook.Inst.onGetInfoSuccess -= GetInfoSuccessPlayMsg;
        ReauthorizAndPostPlayingMsg();
    }

    public static void PostFBAchAsk()
    {
        //如果要求過登入fb  直到有成功欽到前不再要求
        if (GPlayerPrefs.IsFBRequestDone && !GFacebook.Inst._hasPublishActions) {
            // Once the permission has been asked for and not granted, no further prompts are
            // shown.
            return;
        }

        // At most one prompt per 60 real minutes; mPostAchTime 0 means no prompt yet.
        if ((GData.mPostAchTime == 0.0d) || ((GetRealTimeTotalMinutes() - GData.mPostAchTime) >= 60.0d)) {
            GData.mPostAchTime = GetRealTimeTotalMinutes();

            string aMsg = string.Format(GetCommStr(30338), GAchMgr.GetAchName(GData.mAchID));
            // Logged-out players go through login first; logged-in players go straight to the
            // permission step.
            if (!GFacebook.Inst.IsLoggedIn()) {
                ShowMessageBox(aMsg, LoginAndPostFbAch);
            }else{
                ShowMessageBox(aMsg, ReauthorizAndPostFBAch);
            }
        }
    }

    /// <summary>
    /// 8.	未登入且未允許權限 （狀態2）要達成成就的時候
    /// </summary>
    public static void LoginAndPostFbAch()
    {
        //需要登入
        if (!GFacebook.Inst.IsLoggedIn()) {
            // Logs out before subscribing and logging in. On success the chain runs
            // LogInSuccessed, GetInfo, GetInfoSuccess, ReauthorizAndPostFBAch and then PostFBAch.
            GFacebook.Inst.LogOut();
            FacebookManager.sessionOpenedEvent += LogInSuccessed;
            FacebookManager.loginFailedEvent += LogInFailed;
            GFacebook.Inst.LogIn();
        }
    }
    /// <summary>
    /// 2.	已登入但未允許權限（狀態3）要達成成就的時候
    /// </summary>
    public static void ReauthorizAndPostFBAch()
    {
        //需要赫取發文權限且只要求一次
        if (GPlayerPrefs.IsFBRequestDone) {
            // The permission was requested before, so it posts directly.
            PostFBAch();
            return;
        }

        // The flag is set before the request, so the permission is asked for once whatever the
        // outcome.
        GPlayerPrefs.IsFBRequestDone = true;
        string[] aPermiss = { "publish_actions" };
        FacebookManager.reauthorizationSucceededEvent += PostFBAch;
        FacebookManager.reauthorizationFailedEvent += ReauthorizationFailed;
        FacebookAndroid.reauthorizeWithPublishPermissions(aPermiss, (FacebookSessionDefaultAudience)3);
    }

    /// <summary>
    /// 加入好友時check是否有允許權限 （但未登入頁會有異常）
    /// </summary>
    public static void PostFBPlayingAsk()
    {
        //只有日台版需求
        if ((GDefine._Area != EArea.Japan) && (GDefine._Area != EArea.HK)) {
            // Only the Japan and HK areas are prompted.
            return;
        }

        if (!GFacebook.Inst.IsLoggedIn()) {
            ShowMessageBox(GetCommStr(30339), LoginAndPostPlayingMsg);
        }else{
            ShowMessageBox(GetCommStr(30339), ReauthorizAndPostPlayingMsg);
        }
    }

    /// <summary>
    /// 如果尚未登入 Check後登入發文
    /// </summary>
    public static void LoginAndPostPlayingMsg()
    {
        if (!GFacebook.Inst.IsLoggedIn()) {
            // Same login chain as LoginAndPostFbAch, ending in PostPlayingMsg.
            GFacebook.Inst.LogOut();
            FacebookManager.sessionOpenedEvent += LogInSuccessedPlayMsg;
            FacebookManager.loginFailedEvent += LogInFailedPlayMsg;
            GFacebook.Inst.LogIn();
        }
    }

    /// <summary>
    /// 要發文
    /// </summary>
    public static void ReauthorizAndPostPlayingMsg()
    {
        // Same once-only permission rule as ReauthorizAndPostFBAch.
        if (GPlayerPrefs.IsFBRequestDone) {
            PostPlayingMsg();
            return;
        }

        GPlayerPrefs.IsFBRequestDone = true;
        string[] aPermiss = { "publish_actions" };
        FacebookManager.reauthorizationSucceededEvent += PostPlayingMsg;
        FacebookManager.reauthorizationFailedEvent += ReauthorizationFailedPlayMsg;
        FacebookAndroid.reauthorizeWithPublishPermissions(aPermiss, (FacebookSessionDefaultAudience)3);
    }

    /// <summary>
    /// 已經有權限
    /// </summary>
    public static void ReauthorizAndPostBindOkMsg()
    {
        // Same once-only rule, ending in PostBindOkMsg.
        if (GPlayerPrefs.IsFBRequestDone) {
            PostBindOkMsg();
            return;
        }

        GPlayerPrefs.IsFBRequestDone = true;
        string[] aPermiss = { "publish_actions" };
        FacebookManager.reauthorizationSucceededEvent += PostBindOkMsg;
        FacebookManager.reauthorizationFailedEvent += ReauthorizationFailedBind;
        FacebookAndroid.reauthorizeWithPublishPermissions(aPermiss, (FacebookSessionDefaultAudience)3);
    }

    /// <summary>
    /// logins the successed.
    /// </summary>
    public static void LogInSuccessed()
    {
        D.log("LogInSuccessed");
        // Drops both login handlers, then asks for account info and continues the achievement flow
        // in GetInfoSuccess.
        FacebookManager.sessionOpenedEvent -= LogInSuccessed;
        FacebookManager.loginFailedEvent -= LogInFailed;
        GFacebook.Inst.onGetInfoSuccess += GetInfoSuccess;
        // The access token is set before GetInfo starts.
        GFacebook.Inst.SetAccessToken();
        CoroutineManager.StartCoroutineEx(GFacebook.Inst.GetInfo());
    }

    /// <summary>
    /// logins the successed.
    /// </summary>
    public static void LogInSuccessedPlayMsg()
    {
        D.log("LogInSuccessedPlayMsg");
        FacebookManager.sessionOpenedEvent -= LogInSuccessedPlayMsg;
        FacebookManager.loginFailedEvent -= LogInFailedPlayMsg;
        GFacebook.Inst.onGetInfoSuccess += GetInfoSuccessPlayMsg;
        GFacebook.Inst.SetAccessToken();
        CoroutineManager.StartCoroutineEx(GFacebook.Inst.GetInfo());
    }

    /// <summary>
    /// logins the failed.
    /// </summary>
    public static void LogInFailed(Prime31.P31Error error)
    {
        D.log(error.message);
        // Removes both handlers, so a later unrelated login does not continue this flow.
        FacebookManager.sessionOpenedEvent -= LogInSuccessed;
        FacebookManager.loginFailedEvent -= LogInFailed;
    }

    /// <summary>
    /// logins the failed.
    /// </summary>
    public static void LogInFailedPlayMsg(Prime31.P31Error error)
    {
        D.log(error.message);
        FacebookManager.sessionOpenedEvent -= LogInSuccessedPlayMsg;
        FacebookManager.loginFailedEvent -= LogInFailedPlayMsg;
    }

    public static void ReauthorizationFailed(Prime31.P31Error error)
    {
        D.log("ReauthorizationFailed");
        // Removes the failure handler and the pending post handler together.
        FacebookManager.reauthorizationFailedEvent -= ReauthorizationFailed;
        FacebookManager.reauthorizationSucceededEvent -= PostFBAch;
    }

    public static void ReauthorizationFailedPlayMsg(Prime31.P31Error error)
    {
        D.log("ReauthorizationFailedPlayMsg");
        FacebookManager.reauthorizationFailedEvent -= ReauthorizationFailedPlayMsg;
        FacebookManager.reauthorizationSucceededEvent -= PostPlayingMsg;
    }

    public static void ReauthorizationFailedBind(Prime31.P31Error error)
    {
        D.log("ReauthorizationFailedBind");
        FacebookManager.reauthorizationFailedEvent -= ReauthorizationFailedBind;
        FacebookManager.reauthorizationSucceededEvent -= PostBindOkMsg;
    }

    public static bool TimeLimitTutorial()
    {
        // While mission REORDER_CARD is not cleared, any mission id in slot 11 or later makes this
        // true.
        if (!GMissionMgr.ChkMissionClear((ushort)MissionIdMain.REORDER_CARD)) {
            for (byte i = 11; i < GData.mRoleMissionAy.Length; i++) {
                if (GData.mRoleMissionAy[i].missionId > 0) {
                    return true;
                }
            }
        }

        return false;
    }
}
