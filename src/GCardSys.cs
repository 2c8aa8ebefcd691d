/*
 * Turns the card tables held in GData into gameplay numbers, display text and card visuals, and
 * runs a queue of newly obtained cards that are shown one at a time. Lookups such as GetCardData
 * and GetMark2Data return either a table row or a fallback row, and most other methods check for
 * an id of 0 before they use the row. Stat getters combine a first-mark base (a base value plus
 * level and rank growth) with a rarity multiplier, and bag-card overloads also apply second-mark
 * bonuses. SetCard and SetCardHead fill a prefab's named children, while card pictures load
 * asynchronously through the SetTexture coroutine, which tags each UITexture with the name it last
 * requested so that stale loads are dropped. GetCard appends to mCardList, ShowCard displays its
 * head, and ShowFinish pops the head and calls ShowCard again until the queue is empty.
 */
using UnityEngine;
using System.Collections;

public static class GCardSys
{
    /// <summary>
    /// Indexes into TCardMark2Data.pra1Ay/pra2Ay.
    /// </summary>
    public enum CARD_MARK2_PRA
    {
        /// <summary>
        /// Index 0 is the value that every bonus getter below reads; index 1 appears only as the
        /// second format argument in GetMark2EffName.
        /// </summary>
        IDX_A1 = 0,
        IDX_A2 = 1,
    }

    private const string IMGCARD_NAME = "imgCard";

    private const string LBLCARDRANK_NAME = "lblCardRank";

    private const string IMGRARITY_NAME = "S0";

    private const string IMGKIND_NAME = "S1";

    private static EUi mBackUI;

    /// <summary>
    /// Fallback picture names that GetDefaultCardPic picks from, using the numeric prefix of a
    /// failed resource name modulo the array length (six).
    /// </summary>
    private static string[] DEFAULT_CARD_PIC;

    /// <summary>
    /// Child names searched under the root passed to SetCard. The same short names mean different
    /// children in other layouts (SetCardHead uses S1 for the kind icon, SetStar uses S1..S5 for
    /// star sprites), because each search starts from a different root.
    /// </summary>
    private static string FrameObjName;

    private static string TextureObjName;

    private static string BGObjName;

    private static string CardKindName;

    private static string InfoObjName;

    private static string LVObjName;

    private static string HPObjName;

    private static string PowerObjName;

    private static string FiveRankName;

    /// <summary>
    /// FrameName, InfoName, RoleBGName and StarGroupName each have five entries, indexed by rarity
    /// index 0..4 or by rank minus one, so callers must stay within those ranges.
    /// </summary>
    private static string[] FrameName;

    private static string[] InfoName;

    /// <summary>
    /// Ordered R0, R1, R2, R3, R5; R4 is kept separately as FiveRankName and is the only marker
    /// SetFlower shows once the level reaches rank five.
    /// </summary>
    private static string[] RankObjName;

    private static string[] RoleBGName;

    private static string[] StarGroupName;

    private static string[] StarObjName;

    /// <summary>
    /// SetFlower uses entry 0 for rank slots already reached by level and entry 1 for slots the
    /// card's rank allows but its level has not reached.
    /// </summary>
    private static string[] FlowerObjName;

    /// <summary>
    /// Queue of cards waiting to be revealed; index 0 is the card currently on screen, and
    /// ShowFinish removes it only after the reveal UI calls back.
    /// </summary>
    private static System.Collections.Generic.List<TBagCardData> mCardList;

    /// <summary>
    /// Callback run once when the reveal queue empties; ShowCard(endfunc) replaces it and ShowCard
    /// clears it after invoking it.
    /// </summary>
    private static System.Action mShowCardEndFunc;

    /// <summary>
    /// Runs before the first access to any member of GCardSys, so every name table and the empty
    /// queue exist before the first call.
    /// </summary>
    static GCardSys()
    {
        DEFAULT_CARD_PIC = new string[]{"0-1", "10001-1", "10101-1", "10201-1", "10301-1", "10401-1"
        };
        FrameObjName = "S0";
        TextureObjName = "S1";
        BGObjName = "S2";
        CardKindName = "S3";
        InfoObjName = "S4";
        LVObjName = "L0";
        HPObjName = "L1";
        PowerObjName = "L2";
        FiveRankName = "R4";
        FrameName = new string[]{"01_N", "02_R", "03_SR", "04_SSR", "05_SSSR"};
        InfoName = new string[]{"01_N_LV", "02_R_LV", "03_SR_LV", "04_SSR_LV", "05_SSSR_LV"};
        RankObjName = new string[]{"R0", "R1", "R2", "R3", "R5"};
        RoleBGName = new string[]{"01_BAK", "02_BAK", "03_BAK", "04_BAK", "05_BAK"};
        StarGroupName = new string[]{"grp1", "grp2", "grp3", "grp4", "grp5"};
        StarObjName = new string[]{"S1", "S2", "S3", "S4", "S5"};
        FlowerObjName = new string[]{"C1UI_041", "C1UI_041a"};
        mCardList = new System.Collections.Generic.List<TBagCardData>();
        mShowCardEndFunc = null;
    }

    /// <summary>
    /// Picks the background sprite from rank and card kind; a rank of 0 is treated as 1, and any
    /// rank above 5 would index past RoleBGName.
    /// </summary>
    private static string GetBGName(ushort rank, TCardData card)
    {
        if (rank <= 0)
        {
            rank = 1;
        }
        // Kind-1 cards with ids up to 10999 use the plain name, e.g. rank 3 gives "03_BAK", while
        // id 11000 at rank 3 gives "03_BAKM". Kind-2 cards always get the M suffix, and every
        // other kind gets "ITEM_BAK".
        if (card.cardKind == 1)
        {
            if (card.cardId <= 10999)
            {
                return RoleBGName[rank - 1];
            }
            return RoleBGName[rank - 1] + "M";
        }
        else if (card.cardKind == 2)
        {
            return RoleBGName[rank - 1] + "M";
        }
        return "ITEM_BAK";
    }

    /// <summary>
    /// Ignores a null sprite and writes spriteName only when it differs, so repeated calls with the
    /// same name leave the sprite untouched.
    /// </summary>
    private static void SetSprite(UISprite s, string spname)
    {
        if (s != null && s.spriteName != spname)
        {
            s.spriteName = spname;
        }
    }

    private static void SetSlicedSprite(UISlicedSprite s, string name)
    {
        if (s != null && s.spriteName != name)
        {
            s.spriteName = name;
        }
    }

    /// <summary>
    /// Shows the rank markers under go: slots up to the card's rank are visible, and among those
    /// the first rankNum (the rank reached by level) use the first flower sprite.
    /// </summary>
    private static void SetFlower(GameObject go, ushort lv, byte rank)
    {
        if (go != null)
        {
            ushort rankNum = 0;
            ushort rankLv = 0;
            // Splits the total level into an in-rank level and a level-derived rank; for example,
            // lv 70 gives rankLv 5 and rankNum 3.
            LvGetRankLv(lv, ref rankLv, ref rankNum);
            if (rank <= 0)
            {
                rank = 1;
            }
            // Reaching rank five by level overrides the card's own rank: every R slot is hidden
            // and only R4 is shown.
            if (rankNum == 5)
            {
                for (int i = 0; i < RankObjName.Length; i++)
                {
                    GameObject rankObj = GameObjectUtil.FindChildGameObjectByName(go, RankObjName[i]);
                    if (rankObj != null)
                    {
                        rankObj.SetActive(false);
                    }
                }
                GameObjectUtil.FindChildGameObjectByName(go, FiveRankName).SetActive(true);
            }
            else
            {
                // Worked case: lv 70 (rankNum 3) with rank 4 gives R0..R2 the first flower, R3 the
                // second, and hides R5 and R4. Rank must not exceed 5, or RankObjName[i] goes out
                // of range.
                for (int i = 0; i < rank; i++)
                {
                    GameObject rankObj = GameObjectUtil.FindChildGameObjectByName(go, RankObjName[i]);
                    if (rankObj != null)
                    {
                        rankObj.SetActive(true);
                        UISprite rankSprite = rankObj.GetComponent<UISprite>();
                        if (i < rankNum)
                        {
                            SetSprite(rankSprite, FlowerObjName[0]);
                        }
                        else
                        {
                            SetSprite(rankSprite, FlowerObjName[1]);
                        }
                    }
                }
                for (int i = rank; i < RankObjName.Length; i++)
                {
                    GameObject rankObj = GameObjectUtil.FindChildGameObjectByName(go, RankObjName[i]);
                    if (rankObj != null)
                    {
                        rankObj.SetActive(false);
                    }
                }
                GameObjectUtil.FindChildGameObjectByName(go, FiveRankName).SetActive(false);
            }
        }
    }

    /// <summary>
    /// Chooses the kind icon: role property for kind 1, equipment property for kind 2, and the
    /// kind's own picture for any other kind that passes the range check, each indexed by
    /// cardProperty or cardKind.
    /// </summary>
    private static void SetCardKind(GameObject go, TCardData cd)
    {
        if (go != null)
        {
            UISprite kindSprite = GameObjectUtil.FindChildGameObjectByName(go, CardKindName).GetComponent<UISprite>();
            if (GFunction.ChkIdxInAyRange<string>(cd.cardKind, GConst.CARD_KIND_PIC_AY))
            {
                if (cd.cardKind == 1)
                {
                    SetSprite(kindSprite, GConst.CARD_ROLEPROPERTY_PIC_AY[cd.cardProperty]);
                }
                else if (cd.cardKind == 2)
                {
                    SetSprite(kindSprite, GConst.CARD_EQPROPERTY_PIC_AY[cd.cardProperty]);
                }
                else
                {
                    SetSprite(kindSprite, GConst.CARD_KIND_PIC_AY[cd.cardKind]);
                }
            }
            else
            {
                // A kind outside GConst.CARD_KIND_PIC_AY blanks the icon directly rather than
                // through SetSprite.
                kindSprite.spriteName = string.Empty;
            }
        }
    }

    /// <summary>
    /// Shows the info plate and level, HP and power labels only for kinds 1 and 2 and hides all
    /// four for every other kind. The plate sprite follows the rarity index.
    /// </summary>
    private static void SetCardInfo(GameObject go, TCardData cd, ushort Lv, byte rank)
    {
        ushort rankLv = 0;
        ushort rankNum = 0;
        if (cd.cardKind == 1 || cd.cardKind == 2)
        {
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(go, InfoObjName), true);
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(go, LVObjName), true);
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(go, HPObjName), true);
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(go, PowerObjName), true);
            SetSprite(GameObjectUtil.FindChildGameObjectByName(go, InfoObjName).GetComponent<UISprite>(), InfoName[GetRarityIdx(cd.cardRarity)]);
            // Lv is the total level, but the label shows the level inside the current rank; HP and
            // power still use the total level.
            LvGetRankLv(Lv, ref rankLv, ref rankNum);
            GameObjectUtil.FindChildGameObjectByName(go, LVObjName).GetComponent<UILabel>().text = rankLv.ToString();
            GameObjectUtil.FindChildGameObjectByName(go, HPObjName).GetComponent<UILabel>().text = GetCardHP(cd, Lv, rank).ToString();
            GameObjectUtil.FindChildGameObjectByName(go, PowerObjName).GetComponent<UILabel>().text = GetCardAtk(cd, Lv, rank).ToString();
        }
        else
        {
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(go, InfoObjName), false);
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(go, LVObjName), false);
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(go, HPObjName), false);
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(go, PowerObjName), false);
        }
    }

    /// <summary>
    /// Fills five star sprites S1..S5: the first starnum get "C1UI_220" and the rest "C1UI_219". A
    /// starnum of 0 gives all of the latter, and a value above 5 gives all of the former.
    /// </summary>
    private static void SetStar(GameObject go, byte starnum)
    {
        for (byte idx = 0; idx < 5; idx += 1)
        {
            if (idx < starnum)
            {
                SetSprite(GameObjectUtil.FindChildGameObjectByName(go, StarObjName[idx]).GetComponent<UISprite>(), "C1UI_220");
            }
            else
            {
                SetSprite(GameObjectUtil.FindChildGameObjectByName(go, StarObjName[idx]).GetComponent<UISprite>(), "C1UI_219");
            }
        }
    }

    /// <summary>
    /// Returns 0 for an unknown id, detected by the fallback row's cardId of 0.
    /// </summary>
    public static byte GetCardKind(ushort idkey)
    {
        TCardData cardData = GetCardData(idkey);
        if (cardData.cardId == 0)
        {
            return 0;
        }
        return cardData.cardKind;
    }

    /// <summary>
    /// Table values are scaled by 10000, so 12000 becomes a 1.2 multiplier. A missing rarity gives
    /// 0, which makes GetCardHP and GetCardAtk return 0.
    /// </summary>
    public static float GetRarityBonusData(byte rarity)
    {
        if (GData.mCardRarityDataDic != null && GData.mCardRarityDataDic.ContainsKey(rarity))
        {
            return GData.mCardRarityDataDic[rarity] / 10000f;
        }
        return 0f;
    }

    /// <summary>
    /// HP is the first mark's base HP at this level and rank multiplied by the rarity bonus, then
    /// truncated to ushort.
    /// </summary>
    public static ushort GetCardHP(TCardData card, ushort alv, byte rank)
    {
        ushort cardHP = 0;
        float rarityBonusData = 0;
        cardHP = GetBaseHP(card.cardMarkAy[0], alv, rank);
        rarityBonusData = GetRarityBonusData(card.cardRarity);
        // Truncation drops the fraction, e.g. base 333 with a 1.5 bonus gives 499.
        return (ushort)(cardHP * rarityBonusData);
    }

    /// <summary>
    /// Bag cards pass ranklv (the total level) and then apply the second mark's HP multiplier
    /// without truncation, e.g. 600 × 1.1 = 660.
    /// </summary>
    public static float GetCardHP(TBagCardData cardData)
    {
        float num = GetCardHP(cardData.cardId, cardData.ranklv, cardData.rank);
        float num2 = GCardSys.GetMark2HPBonus(cardData.mark2id);
        return num * num2;
    }

    public static ushort GetCardHP(ushort cardid, ushort alv, byte rank)
    {
        TCardData cardData = GetCardData(cardid);
        return GetCardHP(cardData, alv, rank);
    }

    /// <summary>
    /// Mirrors GetCardHP using the first mark's attack base and growth values.
    /// </summary>
    public static ushort GetCardAtk(TCardData card, ushort alv, byte rank)
    {
        ushort cardAtk = 0;
        float rarityBonusData = 0;
        cardAtk = GetBaseAtk(card.cardMarkAy[0], alv, rank);
        rarityBonusData = GetRarityBonusData(card.cardRarity);
        return (ushort)(cardAtk * rarityBonusData);
    }

    /// <summary>
    /// Bag-card attack is the rarity-scaled attack times the second mark's attack multiplier,
    /// returned as an untruncated float.
    /// </summary>
    public static float GetCardAtk(TBagCardData cardData)
    {
        float num = GetCardAtk(cardData.cardId, cardData.ranklv, cardData.rank);
        float num2 = GCardSys.GetMark2AtkBonus(cardData.mark2id);
        return num * num2;
    }

    public static ushort GetCardAtk(ushort cardid, ushort alv, byte rank)
    {
        TCardData cardData = GetCardData(cardid);
        return GetCardAtk(cardData, alv, rank);
    }

    /// <summary>
    /// Linear growth: hpBase + lv × hpLvGrow + rank × hpRankGrow. For example, 100 + 20 × 10 + 2 ×
    /// 50 = 400. An unknown mark gives 0.
    /// </summary>
    public static ushort GetBaseHP(ushort mark1id, ushort lv, byte rank)
    {
        TCardMark1Data mark1Data = GetMark1Data(mark1id);
        if (mark1Data.markId == 0)
        {
            return 0;
        }
        return (ushort)(mark1Data.hpBase + lv * mark1Data.hpLvGrow + rank * mark1Data.hpRankGrow);
    }

    /// <summary>
    /// Same formula as GetBaseHP using the sp fields, returning 0 for an unknown mark.
    /// </summary>
    public static ushort GetBaseAtk(ushort mark1id, ushort lv, byte rank)
    {
        TCardMark1Data mark1Data = GetMark1Data(mark1id);
        if (mark1Data.markId == 0)
        {
            return 0;
        }
        return (ushort)(mark1Data.spBase + lv * mark1Data.spLvGrow + rank * mark1Data.spRankGrow);
    }

    /// <summary>
    /// Maps raw rarity onto indexes 0..4 in blocks of twenty, where a multiple of twenty belongs to
    /// the lower block: 1–20 → 0, 21–40 → 1, 60 → 2, 100 → 4, and 0 → 0. Values above 100 yield 5
    /// or more, which overruns the five-entry rarity tables.
    /// </summary>
    public static int GetRarityIdx(byte rarity)
    {
        if ((rarity % 20) > 0)
        {
            return rarity / 20;
        }
        if ((rarity % 20) == 0)
        {
            if ((rarity / 20) == 0)
            {
                return 0;
            }
            return (rarity / 20 - 1);
        }
        return 0;
    }

    /// <summary>
    /// Returns the rarity index rather than the raw rarity, and 0 for an unknown card.
    /// </summary>
    public static int GetCardRarity(ushort cardId)
    {
        TCardData cardData = GetCardData(cardId);
        if (cardData.cardId != 0)
        {
            return GetRarityIdx(cardData.cardRarity);
        }
        return 0;
    }

    /// <summary>
    /// A card id of 0 from the fallback row yields a price of 0.
    /// </summary>
    public static uint GetCardPrice(ushort idkey)
    {
        TCardData cardData = GetCardData(idkey);
        if (cardData.cardId > 0)
        {
            return cardData.price;
        }
        return (uint)0;
    }

    /// <summary>
    /// Unit price times count as uint, so a count of 0 gives 0.
    /// </summary>
    public static uint GetCardPrice(ushort idkey, uint cardnum)
    {
        if (cardnum >= 0)
        {
            return GCardSys.GetCardPrice(idkey) * cardnum;
        }
        return (uint)0;
    }

    /// <summary>
    /// Selling returns a tenth of the buy price by integer division, e.g. 95 gives 9.
    /// </summary>
    public static uint GetCardSellPrice(ushort idkey)
    {
        uint price = GCardSys.GetCardPrice(idkey);
        if (price != 0)
        {
            price = price / (uint)10;
        }
        return price;
    }

    /// <summary>
    /// Pays fragments only when the card's fragmentKind matches fragId, scaled by the clamped rank:
    /// fragmentNum 3 at rank 0 gives 3, and at rank 7 gives 15.
    /// </summary>
    public static uint GetCardSellFragment(ushort idKey, byte cardRank, ushort fragId)
    {
        TCardData cardData = GetCardData(idKey);
        if (cardData.cardId > 0 && cardData.fragmentKind == fragId)
        {
            return cardData.fragmentNum * (uint)ChkCardRank(cardRank);
        }
        return 0;
    }

    /// <summary>
    /// textStr1 of the card's string row, or empty when missing.
    /// </summary>
    public static string GetCardName(ushort idkey)
    {
        if (GData.mCardStrDataDic != null && GData.mCardStrDataDic.ContainsKey(idkey))
        {
            return GData.mCardStrDataDic[idkey].textStr1;
        }
        return string.Empty;
    }

    /// <summary>
    /// textStr2 of the same row used by GetCardName.
    /// </summary>
    public static string GetCardInfo(ushort idkey)
    {
        if (GData.mCardStrDataDic != null && GData.mCardStrDataDic.ContainsKey(idkey))
        {
            return GData.mCardStrDataDic[idkey].textStr2;
        }
        return string.Empty;
    }

    /// <summary>
    /// Small-picture variant, which appends the "m" suffix.
    /// </summary>
    public static string GetCardPicName(ushort picid, ushort rank)
    {
        return GCardSys.GetCardPicName(picid, rank, false);
    }

    /// <summary>
    /// Resolves a picture name by rank (0 counts as 1). An unknown picid falls back to "0-1",
    /// logging only when picid is nonzero.
    /// </summary>
    public static string GetCardPicName(ushort picid, ushort rank, bool isBigPic)
    {
        string str = "0-1";
        if (rank == 0)
        {
            rank = 1;
        }
        if (GData.mCardPicDataDic.ContainsKey(picid))
        {
            if (rank == 1)
            {
                str = GData.mCardPicDataDic[picid].PicName1;
            }
            else if (rank == 2)
            {
                str = GData.mCardPicDataDic[picid].PicName2;
            }
            else if (rank == 3)
            {
                str = GData.mCardPicDataDic[picid].PicName3;
            }
            else if (rank == 4)
            {
                str = GData.mCardPicDataDic[picid].PicName4;
            }
            else if (rank == 5)
            {
                str = GData.mCardPicDataDic[picid].PicName5;
            }
            else
            {
                // A rank above 5 returns an empty name immediately, without the suffix; every
                // caller that checks for empty then skips loading.
                D.log(string.Format("Rank{0} invalid", rank), new object[0]);
                return string.Empty;
            }
        }
        else if (picid != 0)
        {
            D.log(string.Format("PicName not find,PicID:{0} Rank{1}", picid, rank), new object[0]);
        }
        // Small pictures append "m", e.g. an unknown picid gives "0-1m" small or "0-1" big.
        if (!isBigPic)
        {
            str = str + "m";
        }
        return str;
    }

    /// <summary>
    /// Head icons take the big-picture name plus "s", and an empty name stays empty.
    /// </summary>
    public static string GetCardHeadPicName(ushort picid, ushort rank)
    {
        string cardPicName = GCardSys.GetCardPicName(picid, rank, true);
        if (cardPicName != string.Empty)
        {
            return cardPicName + "s";
        }
        return string.Empty;
    }

    /// <summary>
    /// Category 1..11 maps to a common string id: up to CARD_CATE_SHIFT1 it is offset from
    /// CARD_CATE_STR_SHIFT1, and up to CARD_CATE_SHIFT2 it is offset from CARD_CATE_STR_SHIFT2
    /// after subtracting SHIFT1. Anything else gives an empty string.
    /// </summary>
    public static string GetCardCateName(byte cardcate)
    {
        if (GCardSys.ChkCardCate(cardcate))
        {
            if (cardcate <= GConst.CARD_CATE_SHIFT1)
            {
                return GFunction.GetCommStr(GConst.CARD_CATE_STR_SHIFT1 + cardcate);
            }
            if (cardcate <= GConst.CARD_CATE_SHIFT2)
            {
                return GFunction.GetCommStr(GConst.CARD_CATE_STR_SHIFT2 + (cardcate - GConst.CARD_CATE_SHIFT1));
            }
        }
        return string.Empty;
    }

    public static string GetCardRarityStr(ushort cardid)
    {
        int cardRarity = GetCardRarity(cardid);
        return GetRarityStr(cardRarity);
    }

    /// <summary>
    /// Any index outside 0..4 reads as "N", the same as index 0.
    /// </summary>
    public static string GetRarityStr(int rarityidx)
    {
        switch(rarityidx)
        {
            case 0:
            {
                return "N";
            }

            case 1:
            {
                return "R";
            }

            case 2:
            {
                return "SR";
            }

            case 3:
            {
                return "SSR";
            }

            case 4:
            {
                return "SSSR";
            }
            
            default:
            {
                return "N";
            }
        }
    }

    public static string GetSkillName(ushort skid)
    {
        if (GData.mSkillStrDic != null && GData.mSkillStrDic.ContainsKey(skid))
        {
            return GData.mSkillStrDic[skid].textStr;
        }
        return string.Empty;
    }

    public static string GetMark2Name(ushort mark2id)
    {
        if (GData.mCardMark2StrDataDic != null && GData.mCardMark2StrDataDic.ContainsKey(mark2id))
        {
            return GData.mCardMark2StrDataDic[mark2id].textStr;
        }
        return string.Empty;
    }

    /// <summary>
    /// The effect id keys a format string whose {0} and {1} receive the mark parameters in
    /// GetMark2EffName.
    /// </summary>
    public static string GetMark2EffName(byte effid)
    {
        if (GData.mCardMark2EffStrDataDic != null && GData.mCardMark2EffStrDataDic.ContainsKey(effid))
        {
            return GData.mCardMark2EffStrDataDic[effid].textStr;
        }
        return string.Empty;
    }

    /// <summary>
    /// Builds one line per nonzero effect of the mark by formatting the effect's template with that
    /// effect's two parameters; an unknown mark gives an empty string.
    /// </summary>
    public static string GetMark2EffName(ushort markId, byte cardKind)
    {
        TCardMark2Data mark2Data = GetMark2Data(markId);
        string str = string.Empty;
        if (mark2Data.markId != 0)
        {
            if (mark2Data.effId1 != 0)
            {
                // Kinds 8, 9 and 10, and effect 210, show the parameters as stored; all other
                // cases divide them by 100, so a stored 1500 shows as 15.
                if (cardKind == 8 || cardKind == 9 || cardKind == 10 || mark2Data.effId1 == 210)
                {
                    string prefix = str;
                    str = prefix + string.Format(GCardSys.GetMark2EffName((byte)mark2Data.effId1), mark2Data.pra1Ay[0], mark2Data.pra1Ay[1]);
                }
                else
                {
                    string prefix = str;
                    str = prefix + string.Format(GCardSys.GetMark2EffName((byte)mark2Data.effId1), mark2Data.pra1Ay[0] / 100, mark2Data.pra1Ay[1] / 100);
                }
            }
            // The newline is added even when effect 1 was 0, so such a text starts with a line
            // break.
            if (mark2Data.effId2 != 0)
            {
                string firstPart = str;
                str = firstPart + "\n";
                if (cardKind == 8 || cardKind == 9 || cardKind == 10 || mark2Data.effId2 == 210)
                {
                    string prefix = str;
                    str = prefix + string.Format(GCardSys.GetMark2EffName((byte)mark2Data.effId2), mark2Data.pra2Ay[0], mark2Data.pra2Ay[1]);
                }
                else
                {
                    string prefix = str;
                    str = prefix + string.Format(GCardSys.GetMark2EffName((byte)mark2Data.effId2), mark2Data.pra2Ay[0] / 100, mark2Data.pra2Ay[1] / 100);
                }
            }
        }
        return str;
    }

    /// <summary>
    /// Maps targetKind 0..5 to fixed common strings; any other value returns an empty string.
    /// </summary>
    public static string GetMark2TargetStr(ushort mark2id)
    {
        byte num = GetMark2Data(mark2id).targetKind;
        string str = string.Empty;
        switch (num)
        {
            case 0:
            {
                return GFunction.GetCommStr(20015);
            }

            case 1:
            {
                return GFunction.GetCommStr(20016);
            }

            case 2:
            {
                return GFunction.GetCommStr(20017);
            }

            case 3:
            {
                return GFunction.GetCommStr(20018);
            }

            case 4:
            {
                return GFunction.GetCommStr(20019);
            }

            case 5:
            {
                return GFunction.GetCommStr(35081);
            }
            
            default:
            {
                return str;
            }
        }
    }

    /// <summary>
    /// Picks a template by useKind. Kinds 10 and 11 first insert the club or element name taken
    /// from useKindPra.
    /// </summary>
    public static string GetMark2UseKindStr(ushort mark2id)
    {
        TCardMark2Data mark2Data = GetMark2Data(mark2id);
        string str = string.Empty;
        switch (mark2Data.useKind)
        {
            case 0:
            {
                str = GFunction.GetCommStr(20020);
                break;
            }

            case 1:
            {
                str = GFunction.GetCommStr(20021);
                break;
            }

            case 2:
            {
                str = GFunction.GetCommStr(20022);
                break;
            }

            case 3:
            {
                str = GFunction.GetCommStr(20023);
                break;
            }

            case 4:
            {
                str = GFunction.GetCommStr(20024);
                break;
            }

            case 5:
            {
                str = GFunction.GetCommStr(20025);
                break;
            }

            case 6:
            {
                str = GFunction.GetCommStr(20026);
                break;
            }

            case 7:
            {
                str = GFunction.GetCommStr(20027);
                break;
            }

            case 8:
            {
                str = GFunction.GetCommStr(20028);
                break;
            }

            case 9:
            {
                str = GFunction.GetCommStr(20029);
                break;
            }

            case 10:
            {
                str = string.Format(GFunction.GetCommStr(20072), GFunction.GetClubName(mark2Data.useKindPra));
                break;
            }

            case 11:
            {
                str = string.Format(GFunction.GetCommStr(30511), GFunction.GetElementName(mark2Data.useKindPra));
                break;
            }
        }
        // Every template, including the ones already filled for kinds 10 and 11, is formatted
        // again with useKindPra / 100 as {0}; an unmatched useKind leaves the result empty.
        str = string.Format(str, mark2Data.useKindPra / 100);
        return str;
    }

    /// <summary>
    /// Attack multiplier starting at 1. Effect 6 adds param/10000 and effect 16 subtracts it,
    /// summed over both effect slots: 6 with 1500 and 16 with 500 give 1.10.
    /// </summary>
    public static float GetMark2AtkBonus(ushort mark2ID)
    {
        TCardMark2Data mark2Data = GetMark2Data(mark2ID);
        float pra = 1;
        if (mark2Data.markId != 0)
        {
            if (mark2Data.effId1 == 6)
            {
                pra += mark2Data.pra1Ay[0] / 10000f;
            }
            else if (mark2Data.effId1 == 16)
            {
                pra -= mark2Data.pra1Ay[0] / 10000f;
            }
            if (mark2Data.effId2 == 6)
            {
                pra += mark2Data.pra2Ay[0] / 10000f;
            }
            else if (mark2Data.effId2 == 16)
            {
                pra -= mark2Data.pra2Ay[0] / 10000f;
            }
        }
        return pra;
    }

    /// <summary>
    /// HP multiplier built like GetMark2AtkBonus, with effect 5 adding and effect 15 subtracting
    /// param/10000.
    /// </summary>
    public static float GetMark2HPBonus(ushort mark2ID)
    {
        TCardMark2Data mark2Data = GetMark2Data(mark2ID);
        float pra = 1;
        if (mark2Data.markId != 0)
        {
            if (mark2Data.effId1 == 5)
            {
                pra += mark2Data.pra1Ay[0] / 10000f;
            }
            else if (mark2Data.effId1 == 15)
            {
                pra -= mark2Data.pra1Ay[0] / 10000f;
            }
            if (mark2Data.effId2 == 5)
            {
                pra += mark2Data.pra2Ay[0] / 10000f;
            }
            else if (mark2Data.effId2 == 15)
            {
                pra -= mark2Data.pra2Ay[0] / 10000f;
            }
        }
        return pra;
    }

    /// <summary>
    /// Additive bonus starting at 0 that uses raw parameters: effect 3 adds and effect 13
    /// subtracts. Each bonus id has a matching id ten higher with the opposite sign.
    /// </summary>
    public static float GetMark2AttBonus(ushort mark2ID)
    {
        TCardMark2Data mark2Data = GetMark2Data(mark2ID);
        float pra = 0;
        if (mark2Data.markId != 0)
        {
            if (mark2Data.effId1 == 3)
            {
                pra += mark2Data.pra1Ay[0];
            }
            else if (mark2Data.effId1 == 13)
            {
                pra -= mark2Data.pra1Ay[0];
            }
            if (mark2Data.effId2 == 3)
            {
                pra += mark2Data.pra2Ay[0];
            }
            else if (mark2Data.effId2 == 13)
            {
                pra -= mark2Data.pra2Ay[0];
            }
        }
        return pra;
    }

    /// <summary>
    /// Same pattern for effects 4 and 14.
    /// </summary>
    public static float GetMark2DefBonus(ushort mark2ID)
    {
        TCardMark2Data mark2Data = GetMark2Data(mark2ID);
        float pra = 0;
        if (mark2Data.markId != 0)
        {
            if (mark2Data.effId1 == 4)
            {
                pra += mark2Data.pra1Ay[0];
            }
            else if (mark2Data.effId1 == 14)
            {
                pra -= mark2Data.pra1Ay[0];
            }
            if (mark2Data.effId2 == 4)
            {
                pra += mark2Data.pra2Ay[0];
            }
            else if (mark2Data.effId2 == 14)
            {
                pra -= mark2Data.pra2Ay[0];
            }
        }
        return pra;
    }

    /// <summary>
    /// Same pattern for effects 1 and 11.
    /// </summary>
    public static float GetMark2HitBonus(ushort mark2ID)
    {
        TCardMark2Data mark2Data = GetMark2Data(mark2ID);
        float pra = 0;
        if (mark2Data.markId != 0)
        {
            if (mark2Data.effId1 == 1)
            {
                pra += mark2Data.pra1Ay[0];
            }
            else if (mark2Data.effId1 == 11)
            {
                pra -= mark2Data.pra1Ay[0];
            }
            if (mark2Data.effId2 == 1)
            {
                pra += mark2Data.pra2Ay[0];
            }
            else if (mark2Data.effId2 == 11)
            {
                pra -= mark2Data.pra2Ay[0];
            }
        }
        return pra;
    }

    /// <summary>
    /// Same pattern for effects 2 and 12.
    /// </summary>
    public static float GetMark2DodgeBonus(ushort mark2ID)
    {
        TCardMark2Data mark2Data = GetMark2Data(mark2ID);
        float pra = 0;
        if (mark2Data.markId != 0)
        {
            if (mark2Data.effId1 == 2)
            {
                pra += mark2Data.pra1Ay[0];
            }
            else if (mark2Data.effId1 == 12)
            {
                pra -= mark2Data.pra1Ay[0];
            }
            if (mark2Data.effId2 == 2)
            {
                pra += mark2Data.pra2Ay[0];
            }
            else if (mark2Data.effId2 == 12)
            {
                pra -= mark2Data.pra2Ay[0];
            }
        }
        return pra;
    }

    /// <summary>
    /// Unlike the other bonuses, the parameter only chooses a step: above 500 counts 200, otherwise
    /// 100. So 600 gives +200, and 500 gives +100.
    /// </summary>
    public static float GetMark2CriBonus(ushort mark2ID)
    {
        TCardMark2Data mark2Data = GetMark2Data(mark2ID);
        float pra = 0;
        if (mark2Data.markId != 0)
        {
            if (mark2Data.effId1 == 8)
            {
                if (mark2Data.pra1Ay[0] > 500)
                {
                    pra += 200;
                }
                else
                {
                    pra += 100;
                }
            }
            else if (mark2Data.effId1 == 18)
            {
                if (mark2Data.pra1Ay[0] > 500)
                {
                    pra -= 200;
                }
                else
                {
                    pra -= 100;
                }
            }
            if (mark2Data.effId2 == 8)
            {
                if (mark2Data.pra2Ay[0] > 500)
                {
                    pra += 200;
                }
                else
                {
                    pra += 100;
                }
            }
            else if (mark2Data.effId2 == 18)
            {
                if (mark2Data.pra2Ay[0] > 500)
                {
                    pra -= 200;
                }
                else
                {
                    pra -= 100;
                }
            }
        }
        return pra;
    }

    /// <summary>
    /// Returns the table row, or a row built with new TCardData(true); callers treat a cardId of 0
    /// as not found.
    /// </summary>
    public static TCardData GetCardData(ushort cardId)
    {
        if (GData.mCardDataDic != null && GData.mCardDataDic.ContainsKey(cardId))
        {
            return GData.mCardDataDic[cardId];
        }
        return new TCardData(true);
    }

    /// <summary>
    /// Same lookup-or-fallback pattern, keyed by skill index.
    /// </summary>
    public static TSkillData GetSkillData(ushort skillidx)
    {
        if (GData.mSkillDataDic != null && GData.mSkillDataDic.ContainsKey(skillidx))
        {
            return GData.mSkillDataDic[skillidx];
        }
        return new TSkillData(true);
    }

    /// <summary>
    /// Fallback rows are detected through markId 0 by GetBaseHP, GetBaseAtk and SetStarInfo.
    /// </summary>
    public static TCardMark1Data GetMark1Data(ushort mark1idx)
    {
        if (GData.mCardMark1DataDic != null && GData.mCardMark1DataDic.ContainsKey(mark1idx))
        {
            return GData.mCardMark1DataDic[mark1idx];
        }
        return new TCardMark1Data(true);
    }

    /// <summary>
    /// Used by every mark2 getter; the bonus getters return their neutral value (1 or 0) when the
    /// row's markId is 0.
    /// </summary>
    public static TCardMark2Data GetMark2Data(ushort mark2idx)
    {
        if (GData.mCardMark2DataDic != null && GData.mCardMark2DataDic.ContainsKey(mark2idx))
        {
            return GData.mCardMark2DataDic[mark2idx];
        }
        return new TCardMark2Data(true);
    }

    /// <summary>
    /// Upgrade data is keyed by the card's rarity, not its id, so all cards of one rarity share a
    /// row.
    /// </summary>
    public static TCardUpdateData GetCardUpdateData(ushort cardid)
    {
        TCardData cardData = GetCardData(cardid);
        if (cardData.cardId == 0)
        {
            return new TCardUpdateData(true);
        }
        if (GData.mCardUpdateDataDic != null && GData.mCardUpdateDataDic.ContainsKey(cardData.cardRarity))
        {
            return GData.mCardUpdateDataDic[cardData.cardRarity];
        }
        return new TCardUpdateData(true);
    }

    /// <summary>
    /// Level thresholds grow by 5 per rank starting at 30. Each step subtracts the current
    /// threshold: lv 70 → 40 at rank 2 (threshold 35) → 5 at rank 3 (threshold 40). lv 30 stays 30
    /// at rank 1, and lv 0 gives 0 at rank 1.
    /// </summary>
    public static void LvGetRankLv(ushort lv, ref ushort alv, ref ushort arank)
    {
        alv = lv;
        arank = 1;
        ushort num = 30;
        ushort num2 = 5;
        ushort num3 = (ushort)(num + (arank - 1) * num2);
        while (alv > num3)
        {
            arank = (ushort)(arank + 1);
            alv = (ushort)(alv - num3);
            num3 = (ushort)(num + (arank - 1) * num2);
        }
    }

    /// <summary>
    /// Inverse of LvGetRankLv: adds the thresholds of every lower rank, starting with 30. For
    /// example, lv 5 at rank 3 gives 5 + 30 + 35 = 70.
    /// </summary>
    public static void RankLvGetLv(ushort lv, ushort rank, ref ushort alv)
    {
        alv = lv;
        ushort num = 30;
        ushort num2 = 5;
        ushort num3 = num;
        while (rank > 1)
        {
            rank = (ushort)(rank - 1);
            alv = (ushort)(alv + num3);
            num3 = (ushort)(num + (rank - 1) * num2);
        }
    }

    /// <summary>
    /// Both values grow linearly with rank, e.g. damagerate 100 and damagegrow 10 at rank 3 give
    /// 130, truncated to ushort.
    /// </summary>
    public static void GetSkillDamPro(ushort skillid, byte rank, ref ushort dama, ref ushort pro)
    {
        TSkillData skillData = GetSkillData(skillid);
        dama = (ushort)(skillData.damagerate + rank * skillData.damagegrow);
        pro = (ushort)(skillData.probability + rank * skillData.progrow);
    }

    /// <summary>
    /// Each stat kind has its own five exact values for one to five stars (9100..9500, 2100..2500
    /// or 100..500); anything else, including values between steps, gives 0 stars.
    /// </summary>
    public static byte GetStarNum(byte kind, ushort num)
    {
        byte starNum = 0;
        switch (kind)
        {
            case 1:
            case 4:
            switch (num)
            {
                case 9100:
                {
                    starNum = 1;
                    break;
                }

                case 9200:
                {
                    starNum = 2;
                    break;
                }

                case 9300:
                {
                    starNum = 3;
                    break;
                }

                case 9400:
                {
                    starNum = 4;
                    break;
                }

                case 9500:
                {
                    starNum = 5;
                    break;
                }
            }
            
            break;

            case 2:
            switch (num)
            {
                case 2100:
                {
                    starNum = 1;
                    break;
                }

                case 2200:
                {
                    starNum = 2;
                    break;
                }

                case 2300:
                {
                    starNum = 3;
                    break;
                }

                case 2400:
                {
                    starNum = 4;
                    break;
                }

                case 2500:
                {
                    starNum = 5;
                    break;
                }
            }
            
            break;

            case 3:
            case 5:
            switch (num)
            {
                case 100:
                {
                    starNum = 1;
                    break;
                }

                case 200:
                {
                    starNum = 2;
                    break;
                }

                case 300:
                {
                    starNum = 3;
                    break;
                }

                case 400:
                {
                    starNum = 4;
                    break;
                }

                case 500:
                {
                    starNum = 5;
                    break;
                }
            }
            
            break;
        }
        return starNum;
    }

    /// <summary>
    /// Rank 1..5 caps the in-rank level at 30, 35, 40, 45 and 50, which are the same thresholds
    /// LvGetRankLv uses; other ranks give 0.
    /// </summary>
    public static ushort GetCardMaxLV(TBagCardData card, byte rank)
    {
        ushort maxLv = 0;
        switch (rank)
        {
            case 1:
            {
                maxLv = 30;
                break;
            }

            case 2:
            {
                maxLv = 35;
                break;
            }

            case 3:
            {
                maxLv = 40;
                break;
            }

            case 4:
            {
                maxLv = 45;
                break;
            }

            case 5:
            {
                maxLv = 50;
                break;
            }
        }
        return maxLv;
    }

    /// <summary>
    /// Reads the card's static second mark from cardMarkAy[1].
    /// </summary>
    public static string GetCardEffInfo(ushort cardid)
    {
        return GetMark2EffName(GetCardData(cardid).cardMarkAy[1], GetCardKind(cardid));
    }

    /// <summary>
    /// Lists the bag card's mark2 effects and, if present, its mark3 effects on a second line; when
    /// both are empty it falls back to the card's static mark text.
    /// </summary>
    public static string GetCardEffInfo(TBagCardData bagCard)
    {
        string str = string.Empty;
        str = str + GetMark2EffName(bagCard.mark2id, GetCardKind(bagCard.cardId));
        if (bagCard.mark3id != 0)
        {
            string prefix = str;
            // The mark3 text is prefixed with GConst.COLOR_AY[11] and closed with "[-]" so that
            // only that line is coloured.
            str = prefix + "\n" + GConst.COLOR_AY[11] + GetMark2EffName(bagCard.mark3id, GetCardKind(bagCard.cardId)) + "[-]";
        }
        if (str.Equals(string.Empty))
        {
            str = GetCardEffInfo(bagCard.cardId);
        }
        return str;
    }

    /// <summary>
    /// Only kinds 1 and 2 cost anything: rarity indexes 0..4 cost 1, 3, 5, 7 and 10. Every other
    /// kind or index costs 0.
    /// </summary>
    public static byte GetCardCost(ushort cardid)
    {
        TCardData cardData = GetCardData(cardid);
        if (cardData.cardKind == 1 || cardData.cardKind == 2)
        {
            switch (GetRarityIdx(cardData.cardRarity))
            {
                case 0:
                {
                    return 1;
                }

                case 1:
                {
                    return 3;
                }

                case 2:
                {
                    return 5;
                }

                case 3:
                {
                    return 7;
                }

                case 4:
                {
                    return 10;
                }
            }
            
            return 0;
        }
        return 0;
    }

    /// <summary>
    /// The reduction applies only when it leaves at least 1: cost 5 with minusCost 2 gives 3, but
    /// minusCost 5 or more keeps the full 5.
    /// </summary>
    public static byte GetCardCost(TBagCardData bagCard)
    {
        byte cardCost = GCardSys.GetCardCost(bagCard.cardId);
        if (cardCost > bagCard.minusCost)
        {
            return (byte)(cardCost - bagCard.minusCost);
        }
        return cardCost;
    }

    /// <summary>
    /// Experience needed at a level, or 0 when the level has no table row.
    /// </summary>
    public static int GetCardLvNeedExp(ushort lv)
    {
        if (GData.mCardExpDataDic != null && GData.mCardExpDataDic.ContainsKey(lv))
        {
            return GData.mCardExpDataDic[lv];
        }
        return 0;
    }

    /// <summary>
    /// Builds a fallback name from the first five characters parsed as a number (0 if unparsable)
    /// modulo 6, then re-adds an "s" or "m" suffix found anywhere in the name, checking "s" first.
    /// For example, "10203-2m" gives 10203 % 6 = 3 → "10201-1m". resName needs at least five
    /// characters or Substring throws.
    /// </summary>
    public static string GetDefaultCardPic(string resName)
    {
        string str = resName.Substring(0, 5);
        int num = 0;
        int.TryParse(str, out num);
        str = DEFAULT_CARD_PIC[num % DEFAULT_CARD_PIC.Length];
        if (resName.Contains("s"))
        {
            return str + "s";
        }
        if (resName.Contains("m"))
        {
            return str + "m";
        }
        return str;
    }

    /// <summary>
    /// Queues the bag card for reveal; an entry with cardId 0 is ignored.
    /// </summary>
    public static void GetCard(TBagCardData bcd)
    {
        if (bcd.cardId > 0)
        {
            mCardList.Add(bcd);
        }
    }

    /// <summary>
    /// Builds a fresh entry at level 1 with the rank clamped to 1..5.
    /// </summary>
    public static void GetCard(ushort cardId, ushort cardRank)
    {
        if (cardId > 0)
        {
            TBagCardData bagCardData = new TBagCardData(true);
            bagCardData.cardId = cardId;
            bagCardData.ranklv = 1;
            bagCardData.rank = (byte)ChkCardRank(cardRank);
            mCardList.Add(bagCardData);
        }
    }

    /// <summary>
    /// Shows the head of the queue and passes ShowFinish as the callback, so the queue drains one
    /// card per finished reveal.
    /// </summary>
    public static void ShowCard()
    {
        if (mCardList.Count > 0)
        {
            // Calls LoadingEff.LoadingStart(null) before asking UI_GetCard to show the card.
            LoadingEff.LoadingStart(null);
            MonoSingleton<UI_GetCard>.Inst.ShowCard(mCardList[0], new System.Action(ShowFinish));
        }
        else
        {
            // With the queue empty, the reveal UI is destroyed, the pending end callback runs once
            // and is cleared, and the explore and boss-explore screens get ShowCardEnd if they are
            // visible and on a card event.
            MonoSingleton<UI_GetCard>.DestroyInst();
            if (mShowCardEndFunc != null)
            {
                mShowCardEndFunc();
                mShowCardEndFunc = null;
            }
            
            if (MonoSingleton<UI004_Explore>.IsExist && MonoSingleton<UI004_Explore>.Inst.Visible && MonoSingleton<UI004_Explore>.Inst.mEvent == ExploEvent.Card)
            {
                MonoSingleton<UI004_Explore>.Inst.ShowCardEnd();
            }
            if (MonoSingleton<UI023_BossExplore>.IsExist && MonoSingleton<UI023_BossExplore>.Inst.Visible && MonoSingleton<UI023_BossExplore>.Inst.mEvent == BossExploEvent.Card)
            {
                MonoSingleton<UI023_BossExplore>.Inst.ShowCardEnd();
            }
        }
    }

    /// <summary>
    /// Replaces any earlier end callback before starting or continuing the queue.
    /// </summary>
    public static void ShowCard(System.Action endfunc)
    {
        mShowCardEndFunc = endfunc;
        ShowCard();
    }

    /// <summary>
    /// True while any card remains queued, including the one currently shown.
    /// </summary>
    public static bool IsNeedShowCard()
    {
        return mCardList.Count > 0;
    }

    /// <summary>
    /// True while the AVG mode is playing or while any of the club, PK, card collection, exchange
    /// or guild quest screens exists and is visible.
    /// </summary>
    public static bool IsDelayShowCard()
    {
        bool visible;
        if (!MonoSingleton<UI012_AvgMode>.IsExist || !MonoSingleton<UI012_AvgMode>.Inst.IsPlaying)
        {
            if (!MonoSingleton<UI016_Club>.IsExist || !MonoSingleton<UI016_Club>.Inst.Visible)
            {
                if (!MonoSingleton<UI023_PK>.IsExist || !MonoSingleton<UI023_PK>.Inst.Visible)
                {
                    if (!MonoSingleton<UI018_CardCollection>.IsExist || !MonoSingleton<UI018_CardCollection>.Inst.Visible)
                    {
                        if (!MonoSingleton<UI024_Exchange>.IsExist || !MonoSingleton<UI024_Exchange>.Inst.Visible)
                        {
                            visible = MonoSingleton<UI026_GuildQuest>.IsExist && MonoSingleton<UI026_GuildQuest>.Inst.Visible;
                            return visible;
                        }
                    }
                }
            }
        }
        visible = true;
        return visible;
    }

    /// <summary>
    /// The guard keeps a stray callback on an empty queue from throwing; the follow-up ShowCard
    /// either shows the next card or runs the end handling.
    /// </summary>
    private static void ShowFinish()
    {
        if (mCardList.Count > 0)
        {
            mCardList.RemoveAt(0);
        }
        ShowCard();
    }

    /// <summary>
    /// Valid categories are 1 through 11 inclusive.
    /// </summary>
    public static bool ChkCardCate(int cardcate)
    {
        if (cardcate <= 0 || cardcate > 11)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A non-positive count is never affordable; otherwise the uint total is compared with the
    /// role's Coin.
    /// </summary>
    public static bool ChkBuyCardMoneyEnough(ushort cardid, int buynum)
    {
        if (buynum <= 0)
        {
            return false;
        }
        uint num = GCardSys.GetCardPrice(cardid) * (uint)buynum;
        return GData.mRoleData.Coin >= num;
    }

    /// <summary>
    /// Clamps the rank to 1..5, so 0 becomes 1 and 9 becomes 5.
    /// </summary>
    public static ushort ChkCardRank(ushort cardRank)
    {
        if (cardRank <= 0)
        {
            return 1;
        }
        if (cardRank > 5)
        {
            return 5;
        }
        return cardRank;
    }

    /// <summary>
    /// Compares the in-rank level from ranklv with the cap for the stored rank. For example, ranklv
    /// 70 at rank 3 gives in-rank level 5 against a cap of 40, so the card is not full.
    /// </summary>
    public static bool CheckCardLvIsFull(TBagCardData bagcard)
    {
        ushort num = 0;
        ushort num2 = 0;
        ushort cardMaxLV = GetCardMaxLV(bagcard, bagcard.rank);
        LvGetRankLv(bagcard.ranklv, ref num2, ref num);
        return num2 >= cardMaxLV;
    }

    /// <summary>
    /// True when GFunction.GetBit0_7 reports 1 at position 2 of the card's cardFlag.
    /// </summary>
    public static bool CheckIsSuperEvo(ushort cardid)
    {
        return GFunction.GetBit0_7(GetCardData(cardid).cardFlag, 2) == 1;
    }

    /// <summary>
    /// True only when the card and its static second mark both exist and the mark's first effect is
    /// 210, the same id GetMark2EffName shows without dividing.
    /// </summary>
    public static bool CheckIsDownCost(ushort cardId)
    {
        TCardData cardData = GetCardData(cardId);
        if (cardData.cardId == cardId)
        {
            TCardMark2Data mark2Data = GetMark2Data(cardData.cardMarkAy[1]);
            if (mark2Data.markId == cardData.cardMarkAy[1])
            {
                return mark2Data.effId1 == 210;
            }
        }
        return false;
    }

    /// <summary>
    /// Bag overloads forward the card's ranklv and rank; the id-only overload draws level 1 and
    /// rank 1, with small pictures unless isBigPic is given.
    /// </summary>
    public static void SetCard(GameObject gObj, TBagCardData bagCD)
    {
        GCardSys.SetCard(gObj, bagCD.cardId, bagCD.ranklv, false, bagCD.rank);
    }

    public static void SetCard(GameObject gObj, TBagCardData bagCD, bool isBigPic)
    {
        GCardSys.SetCard(gObj, bagCD.cardId, bagCD.ranklv, isBigPic, bagCD.rank);
    }

    public static void SetCard(GameObject gObj, ushort cardId)
    {
        GCardSys.SetCard(gObj, cardId, 1, false, 1);
    }

    /// <summary>
    /// Sets the frame by rarity, the info labels, the picture, the rank flowers, the background by
    /// rank and kind, and the kind icon on children under gObj; an unknown id still draws using the
    /// fallback row.
    /// </summary>
    public static void SetCard(GameObject gObj, ushort cardId, ushort Lv, bool isBigCard, byte Rank)
    {
        if (gObj != null)
        {
            TCardData cardData = GetCardData(cardId);
            GameObject frameObj = GameObjectUtil.FindChildGameObjectByName(gObj, FrameObjName);
            UISprite frameSprite = frameObj.GetComponent<UISprite>();
            SetSprite(frameSprite, FrameName[GetRarityIdx(cardData.cardRarity)]);
            SetCardInfo(gObj, cardData, Lv, Rank);
            GameObject texObj = GameObjectUtil.FindChildGameObjectByName(gObj, TextureObjName);
            UITexture picTex = texObj.GetComponent<UITexture>();
            string str = GCardSys.GetCardPicName(cardData.picId, Rank, isBigCard);
            // The picture loads asynchronously, so every other part is set before it appears.
            CoroutineManager.StartCoroutineEx(SetTexture(picTex, str));
            SetFlower(gObj, Lv, Rank);
            GameObject bgObj = GameObjectUtil.FindChildGameObjectByName(gObj, BGObjName);
            UISprite bgSprite = bgObj.GetComponent<UISprite>();
            SetSprite(bgSprite, GetBGName(Rank, cardData));
            SetCardKind(gObj, cardData);
        }
    }

    /// <summary>
    /// Fills a head icon under go, but only when a head picture name exists: texture imgCard,
    /// rarity frame S0 with an "s" suffix, kind icon S1 as a sliced sprite, and the rank label.
    /// </summary>
    public static void SetCardHead(GameObject go, TBagCardData bcd)
    {
        TCardData cardData = GetCardData(bcd.cardId);
        string cardHeadPicName = GCardSys.GetCardHeadPicName(cardData.picId, bcd.rank);
        if (!cardHeadPicName.Equals(string.Empty))
        {
            GameObject cardObj = GameObjectUtil.FindChildGameObjectByName(go, "imgCard");
            UITexture cardTex = cardObj.GetComponent<UITexture>();
            CoroutineManager.StartCoroutineEx(SetTexture(cardTex, cardHeadPicName));
            GameObject rarityObj = GameObjectUtil.FindChildGameObjectByName(go, "S0");
            UISprite raritySprite = rarityObj.GetComponent<UISprite>();
            SetSprite(raritySprite, FrameName[GetRarityIdx(cardData.cardRarity)] + "s");
            if (GFunction.ChkIdxInAyRange<string>(cardData.cardKind, GConst.CARD_KIND_PIC_AY))
            {
                if (cardData.cardKind == 1)
                {
                    GameObject kindObj = GameObjectUtil.FindChildGameObjectByName(go, "S1");
                    UISlicedSprite kindSprite = kindObj.GetComponent<UISlicedSprite>();
                    SetSlicedSprite(kindSprite, GConst.CARD_ROLEPROPERTY_PIC_AY[cardData.cardProperty]);
                }
                else if (cardData.cardKind == 2)
                {
                    GameObject kindObj = GameObjectUtil.FindChildGameObjectByName(go, "S1");
                    UISlicedSprite kindSprite = kindObj.GetComponent<UISlicedSprite>();
                    SetSlicedSprite(kindSprite, GConst.CARD_EQPROPERTY_PIC_AY[cardData.cardProperty]);
                }
                else
                {
                    GameObject kindObj = GameObjectUtil.FindChildGameObjectByName(go, "S1");
                    UISlicedSprite kindSprite = kindObj.GetComponent<UISlicedSprite>();
                    SetSlicedSprite(kindSprite, GConst.CARD_KIND_PIC_AY[cardData.cardKind]);
                }
            }
            else
            {
                GameObject kindObj = GameObjectUtil.FindChildGameObjectByName(go, "S1");
                UISlicedSprite kindSprite = kindObj.GetComponent<UISlicedSprite>();
                kindSprite.spriteName = string.Empty;
            }
            // A rank of 0 is shown as 1 on the label.
            byte rankNum = bcd.rank;
            if (rankNum <= 0)
            {
                rankNum = 1;
            }
            GameObject rankObj = GameObjectUtil.FindChildGameObjectByName(go, "lblCardRank");
            UILabel rankLabel = rankObj.GetComponent<UILabel>();
            rankLabel.text = rankNum.ToString();
        }
    }

    /// <summary>
    /// Same as the bag overload but with an explicit rank, which also selects the head picture.
    /// </summary>
    public static void SetCardHead(GameObject go, ushort cardid, ushort rank)
    {
        TCardData cardData = GetCardData(cardid);
        string cardHeadPicName = GCardSys.GetCardHeadPicName(cardData.picId, rank);
        if (!cardHeadPicName.Equals(string.Empty))
        {
            GameObject cardObj = GameObjectUtil.FindChildGameObjectByName(go, "imgCard");
            UITexture cardTex = cardObj.GetComponent<UITexture>();
            CoroutineManager.StartCoroutineEx(SetTexture(cardTex, cardHeadPicName));
            GameObject rarityObj = GameObjectUtil.FindChildGameObjectByName(go, "S0");
            UISprite raritySprite = rarityObj.GetComponent<UISprite>();
            SetSprite(raritySprite, FrameName[GetRarityIdx(cardData.cardRarity)] + "s");
            if (GFunction.ChkIdxInAyRange<string>(cardData.cardKind, GConst.CARD_KIND_PIC_AY))
            {
                if (cardData.cardKind == 1)
                {
                    GameObject kindObj = GameObjectUtil.FindChildGameObjectByName(go, "S1");
                    UISlicedSprite kindSprite = kindObj.GetComponent<UISlicedSprite>();
                    SetSlicedSprite(kindSprite, GConst.CARD_ROLEPROPERTY_PIC_AY[cardData.cardProperty]);
                }
                else if (cardData.cardKind == 2)
                {
                    GameObject kindObj = GameObjectUtil.FindChildGameObjectByName(go, "S1");
                    UISlicedSprite kindSprite = kindObj.GetComponent<UISlicedSprite>();
                    SetSlicedSprite(kindSprite, GConst.CARD_EQPROPERTY_PIC_AY[cardData.cardProperty]);
                }
                else
                {
                    GameObject kindObj = GameObjectUtil.FindChildGameObjectByName(go, "S1");
                    UISlicedSprite kindSprite = kindObj.GetComponent<UISlicedSprite>();
                    SetSlicedSprite(kindSprite, GConst.CARD_KIND_PIC_AY[cardData.cardKind]);
                }
            }
            else
            {
                GameObject kindObj = GameObjectUtil.FindChildGameObjectByName(go, "S1");
                UISlicedSprite kindSprite = kindObj.GetComponent<UISlicedSprite>();
                kindSprite.spriteName = string.Empty;
            }
            if (rank <= 0)
            {
                rank = 1;
            }
            GameObject rankObj = GameObjectUtil.FindChildGameObjectByName(go, "lblCardRank");
            UILabel rankLabel = rankObj.GetComponent<UILabel>();
            rankLabel.text = rank.ToString();
        }
    }

    /// <summary>
    /// Loads the rank-1 head picture into t, returning early when t is null.
    /// </summary>
    public static void SetHeadTex(UITexture t, ushort cardId)
    {
        if (t == null)
        {
            return;
        }
        TCardData cardData = GetCardData(cardId);
        string cardHeadPicName = GCardSys.GetCardHeadPicName(cardData.picId, 1);
        if (!cardHeadPicName.Equals(string.Empty))
        {
            CoroutineManager.StartCoroutineEx(SetTexture(t, cardHeadPicName));
        }
    }

    /// <summary>
    /// Same as the rank-1 overload but with the head picture chosen by rank.
    /// </summary>
    public static void SetHeadTex(UITexture t, ushort cardId, byte rank)
    {
        if (t == null)
        {
            return;
        }
        TCardData cardData = GetCardData(cardId);
        string cardHeadPicName = GCardSys.GetCardHeadPicName(cardData.picId, rank);
        if (!cardHeadPicName.Equals(string.Empty))
        {
            CoroutineManager.StartCoroutineEx(SetTexture(t, cardHeadPicName));
        }
    }

    /// <summary>
    /// Coroutine form that yields the load, so a caller can wait until the texture is applied.
    /// </summary>
    public static IEnumerator SetHeadTexCoroutine(UITexture t, ushort cardId, byte rank)
    {
        if (t == null)
        {
            yield break;
        }
        TCardData cd = GetCardData(cardId);
        string resname = GCardSys.GetCardHeadPicName(cd.picId, rank);
        if (resname.Equals(string.Empty))
        {
            yield break;
        }
        yield return SetTexture(t, resname);
    }

    /// <summary>
    /// Small-picture shortcut for bag cards.
    /// </summary>
    public static void SetTexture(GameObject go, TBagCardData bcd)
    {
        GCardSys.SetTexture(go, bcd, false);
    }

    /// <summary>
    /// Loads a bag card's picture into the UITexture on gObj, choosing the picture by the card's
    /// rank.
    /// </summary>
    public static void SetTexture(GameObject gObj, TBagCardData bagCD, bool isBigPic)
    {
        if (gObj == null)
        {
            return;
        }
        TCardData cardData = GetCardData(bagCD.cardId);
        string cardPicName = GCardSys.GetCardPicName(cardData.picId, bagCD.rank, isBigPic);
        if (!cardPicName.Equals(string.Empty))
        {
            UITexture tex = gObj.GetComponent<UITexture>();
            CoroutineManager.StartCoroutineEx(SetTexture(tex, cardPicName));
        }
    }

    /// <summary>
    /// Uses the small picture for the given rank.
    /// </summary>
    public static void SetTexture(GameObject go, ushort cardid, byte rank)
    {
        if (go == null)
        {
            return;
        }
        TCardData cardData = GetCardData(cardid);
        string cardPicName = GCardSys.GetCardPicName(cardData.picId, rank);
        if (!cardPicName.Equals(string.Empty))
        {
            UITexture tex = go.GetComponent<UITexture>();
            CoroutineManager.StartCoroutineEx(SetTexture(tex, cardPicName));
        }
    }

    /// <summary>
    /// Reads the UITexture from go and forwards to the UITexture overload.
    /// </summary>
    public static void SetTexture(GameObject go, ushort cardId, byte cardrank, bool isBigPic)
    {
        UITexture tex = go.GetComponent<UITexture>();
        GCardSys.SetTexture(tex, cardId, cardrank, isBigPic);
    }

    /// <summary>
    /// Small-picture shortcut for the UITexture overload.
    /// </summary>
    public static void SetTexture(UITexture tex, ushort cardid, byte cardrank)
    {
        GCardSys.SetTexture(tex, cardid, cardrank, false);
    }

    /// <summary>
    /// Shared entry point for loading by card id; it skips a null texture or an empty picture name.
    /// </summary>
    public static void SetTexture(UITexture picTex, ushort cardId, byte rank, bool isBigPic)
    {
        if (picTex == null)
        {
            return;
        }
        TCardData cardData = GetCardData(cardId);
        string cardPicName = GCardSys.GetCardPicName(cardData.picId, rank, isBigPic);
        if (!cardPicName.Equals(string.Empty))
        {
            CoroutineManager.StartCoroutineEx(SetTexture(picTex, cardPicName));
        }
    }

    /// <summary>
    /// Always loads the small rank-1 picture.
    /// </summary>
    public static void SetTexture(UITexture tex, ushort cardid)
    {
        TCardData cardData = GetCardData(cardid);
        string cardPicName = GCardSys.GetCardPicName(cardData.picId, 1);
        if (!cardPicName.Equals(string.Empty))
        {
            CoroutineManager.StartCoroutineEx(SetTexture(tex, cardPicName));
        }
    }

    /// <summary>
    /// Loads resname into tex and applies it only if it is still the latest name requested for that
    /// texture.
    /// </summary>
    public static IEnumerator SetTexture(UITexture tex, string resname)
    {
        if (resname.Equals(string.Empty))
        {
            yield break;
        }
        if (tex == null)
        {
            yield break;
        }
        // A texture already tagged with this name and not hidden is left alone; a hidden one
        // (alpha 0, as during a pending load) is requested again.
        if (tex.mWhatINeed.Equals(resname) && tex.alpha != 0)
        {
            yield break;
        }
        bool isneedclear = false;
        if (tex.mainTexture != null)
        {
            isneedclear = true;
        }
        // The name is recorded before any yield, so a later call for the same texture supersedes
        // this one.
        tex.mWhatINeed = resname;
        if (isneedclear)
        {
            // An existing picture is hidden while the new one loads, so the wrong card never shows
            // in the meantime.
            tex.alpha = 0;
        }
        ResObj resobj = new ResObj();
        // A preloaded object is used directly; otherwise the coroutine waits for RMS to load the
        // resource.
        if (RMSPreLoadMgr.GetResObj(resname) != null)
        {
            resobj.Obj = RMSPreLoadMgr.GetResObj(resname);
        }
        else
        {
            yield return MonoSingleton<RMS>.Inst.LoadEx(resname, resobj, null, null);
        }
        // If loading fails, one of the default pictures with the same suffix is loaded instead.
        if (resobj.Obj == null)
        {
            string tempname = GetDefaultCardPic(resname);
            yield return MonoSingleton<RMS>.Inst.LoadEx(tempname, resobj, null, null);
        }
        // If another request changed mWhatINeed during the wait, this result is not applied and
        // the texture stays as the newer request leaves it.
        if (tex.mWhatINeed.Equals(resname))
        {
            if (isneedclear)
            {
                tex.mainTexture = null;
            }
            tex.mainTexture = resobj.Obj as Texture;
            tex.alpha = 1;
        }
        // DelObj is called on the holder whether or not the texture was applied.
        resobj.DelObj();
    }

    /// <summary>
    /// Converts the first mark's five rates into star counts for groups grp1..grp5 (attack,
    /// defence, dodge, hit, critical); an unknown mark leaves the stars unchanged.
    /// </summary>
    public static void SetStarInfo(GameObject go, TCardData cd)
    {
        TCardMark1Data mark1Data = GetMark1Data(cd.cardMarkAy[0]);
        if (mark1Data.markId != 0)
        {
            ushort num = mark1Data.attRate;
            GCardSys.SetStar(GameObjectUtil.FindChildGameObjectByName(go, StarGroupName[0]), GetStarNum(1, num));
            num = mark1Data.defRate;
            GCardSys.SetStar(GameObjectUtil.FindChildGameObjectByName(go, StarGroupName[1]), GetStarNum(2, num));
            num = mark1Data.dodgeRate;
            GCardSys.SetStar(GameObjectUtil.FindChildGameObjectByName(go, StarGroupName[2]), GetStarNum(3, num));
            num = mark1Data.hitRate;
            GCardSys.SetStar(GameObjectUtil.FindChildGameObjectByName(go, StarGroupName[3]), GetStarNum(4, num));
            num = mark1Data.criRate;
            GCardSys.SetStar(GameObjectUtil.FindChildGameObjectByName(go, StarGroupName[4]), GetStarNum(5, num));
        }
    }
}
