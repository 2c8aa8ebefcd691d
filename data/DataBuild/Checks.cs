/*
 * Cross-checks the tables built by TableSpecs against the names loaded by ResourceList before
 * Builder writes anything. Run collects every problem through two local helpers instead of
 * stopping at the first, then throws one DataException that lists them all, so a single run
 * reports every broken link. On the way it collects the BGM ids the story rows play, which Builder
 * merges with the @bgm ids to choose which mp3 files to write. Rows are read only through
 * TableSet.Get, which gives an empty list for a table or section it has no rows for.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataBuild
{
    /// <summary>
    /// Cross-checks between the tables and the resource list: every id a row points at has its row,
    /// and every resource name the rows make the client ask for is in resources.txt. Returns the BGM
    /// ids the story data plays, for the mp3 placeholders.
    /// </summary>
    public static class Checks
    {
        /// <summary>
        /// The event effect ids the switch in Run compares with TAvgEvent.effId; events with any
        /// other id get no check.
        /// </summary>
        private const ushort EFF_TALK = 1, EFF_SHOW_PEOPLE = 2, EFF_SELECT = 3, EFF_CHANGE_AVG = 4, EFF_SPECIAL_CG = 5,
            EFF_CHANGE_BGM = 10, EFF_CHANGE_BG = 12, EFF_LOVE_ANSWER = 14;

        /// <summary>
        /// Returns the collected BGM ids without duplicates, or throws once at the end if any check
        /// failed.
        /// </summary>
        public static List<int> Run(TableSet t, ResourceList res)
        {
            // Failures only accumulate here; nothing is thrown until every table has been checked.
            List<string> errors = new List<string>();
            void Need(bool ok, string what)
            {
                if (!ok)
                    errors.Add(what);
            }
            // Looks the name up exactly as given in the name-to-bundle map, which uses the default
            // case-sensitive string comparer.
            void NeedRes(string name, string from)
            {
                Need(res.Has(name), from + ": resource " + name + " is not in resources.txt");
            }

            // CommonStr: the texts read through Substring(2) (GFunction.GetMark2Info, GetBuildBuffInfo).
            Dictionary<int, string> common = t.Get<TTextData>("CommonStr").ToDictionary(r => r.textId, r => r.textStr);
            // These rows are read through Substring(2), which throws on a string shorter than two
            // characters, so both a missing row and a too-short text are reported.
            foreach (int id in new int[] { 30178, 30179, 30180, 30484 })
                Need(common.ContainsKey(id) && common[id].Length >= 2, "CommonStr " + id + " needs at least 2 characters");

            // Cards: picture rows, art names in a CardPic pack, marks, skills, names.
            Dictionary<ushort, TCardPicData> pics = t.Get<TCardPicData>("CardPic").ToDictionary(r => r.PicId);
            HashSet<ushort> mark1 = new HashSet<ushort>(t.Get<TCardMark1Data>("CardMark", "mCardMark1DataDic").Select(r => r.markId));
            HashSet<ushort> mark2 = new HashSet<ushort>(t.Get<TCardMark2Data>("CardMark", "mCardMark2DataDic").Select(r => r.markId));
            HashSet<ushort> skills = new HashSet<ushort>(t.Get<TSkillData>("Skill").Select(r => r.skillId));
            HashSet<ushort> cardNames = new HashSet<ushort>(t.Get<TTwoTextData>("CardStr").Select(r => r.textId));
            // PairSection stores the rarity key boxed as a byte, so the (byte) cast here unboxes
            // it; any other key type would throw InvalidCastException.
            HashSet<byte> rarities = new HashSet<byte>(t.Get<KeyValuePair<object, object>>("CardMark", "mCardRarityDataDic").Select(r => (byte)r.Key));
            List<TCardData> cards = t.Get<TCardData>("Card");
            HashSet<ushort> cardIds = new HashSet<ushort>(cards.Select(c => c.cardId));
            foreach (TCardData c in cards)
            {
                string w = "Card " + c.cardId;
                Need(pics.ContainsKey(c.picId), w + ": no CardPic row " + c.picId);
                Need(cardNames.Contains(c.cardId), w + ": no CardStr row");
                Need(rarities.Contains(c.cardRarity), w + ": rarity " + c.cardRarity + " has no CardMark bonus row");
                // A mark slot of 0 means no mark and is not looked up; slot 0 is checked against
                // mark1 and slot 1 against mark2.
                if (c.cardMarkAy[0] != 0)
                    Need(mark1.Contains(c.cardMarkAy[0]), w + ": no mark1 row " + c.cardMarkAy[0]);
                if (c.cardMarkAy[1] != 0)
                    Need(mark2.Contains(c.cardMarkAy[1]), w + ": no mark2 row " + c.cardMarkAy[1]);
                if (c.cardSkill != 0)
                    Need(skills.Contains(c.cardSkill), w + ": no skill " + c.cardSkill);
            }
            // Every CardPic row is checked, including rows that no card points at.
            foreach (TCardPicData p in pics.Values)
            {
                // Empty picture slots are skipped; a row may fill one to five of them.
                foreach (string n in new string[] { p.PicName1, p.PicName2, p.PicName3, p.PicName4, p.PicName5 })
                {
                    if (string.IsNullOrEmpty(n))
                        continue;
                    // For a picture name X, the three resources X, Xm and Xs must all be listed.
                    foreach (string name in new string[] { n, n + "m", n + "s" })
                    {
                        NeedRes(name, "CardPic " + p.PicId);
                        string b = res.BundleOf(name);
                        // A null bundle means the name is missing, which NeedRes has already
                        // reported; a listed name must sit in a pack that Builder writes with
                        // CardPicPack.
                        Need(b == null || RMSGlobal.ChkIsCardPic(b), "CardPic " + p.PicId + ": " + name + " must live in a CardPic##### pack, not " + b);
                    }
                }
            }

            // Story: text, people, backgrounds, pictures, music, jumps.
            HashSet<int> texts = new HashSet<int>(t.Get<TTextData>("TextData").Select(r => r.textId));
            Dictionary<ushort, TNpcData> npcs = t.Get<TNpcData>("Npc").ToDictionary(r => r.npcId);
            List<TAvgData> avgs = t.Get<TAvgData>("Avg");
            HashSet<ushort> avgIds = new HashSet<ushort>(avgs.Select(a => a.avgId));
            // initBGMId 0 means the scene starts with no music and is not collected.
            List<int> bgm = new List<int>();
            foreach (TAvgData a in avgs)
            {
                string w = "Avg " + a.avgId;
                if (a.initBgPicId != 0)
                    NeedRes(GFunction.GetAvgBgFileName(a.initBgPicId), w);
                if (a.initBGMId != 0)
                    bgm.Add(a.initBGMId);
                // The index i is used both in the error messages and to look ahead at the events
                // that hold option or answer texts.
                for (int i = 0; i < a.avgEventAy.Length; i++)
                {
                    TAvgEvent e = a.avgEventAy[i];
                    string we = w + " event " + i;
                    switch (e.effId)
                    {
                        case EFF_TALK:
                            // Checks the inclusive text id range praAy[1] to praAy[2]; if praAy[2]
                            // is lower, Math.Max reduces it to praAy[1] alone. For example 100 and
                            // 102 check 100, 101 and 102; 100 and 0 check only 100.
                            for (int id = e.praAy[1]; id <= Math.Max(e.praAy[1], e.praAy[2]); id++)
                                Need(texts.Contains(id), we + ": no TextData " + id);
                            // Talker ids 0, 1 and 2 are not looked up in Npc; only higher ids need
                            // a row.
                            if (e.praAy[0] > 2)
                                Need(npcs.ContainsKey((ushort)e.praAy[0]), we + ": talker " + e.praAy[0] + " has no Npc row");
                            break;
                        case EFF_SHOW_PEOPLE:
                            Need(npcs.ContainsKey((ushort)e.praAy[0]), we + ": no Npc " + e.praAy[0]);
                            // Repeats the lookup so that a missing Npc, already reported, does not
                            // throw KeyNotFoundException. The portrait name is CB plus picNo as
                            // five digits, so picNo 7 needs CB00007.
                            if (npcs.ContainsKey((ushort)e.praAy[0]))
                                NeedRes("CB" + npcs[(ushort)e.praAy[0]].picNo.ToString("D5"), we);
                            break;
                        case EFF_SELECT:
                            Need(texts.Contains(e.praAy[1]), we + ": no TextData " + e.praAy[1]);
                            // praAy[0] is the option count and each option's text id is praAy[0]
                            // of one of the following events. With a count of 2 at event 5, events
                            // 6 and 7 are checked; the bounds test comes first so && stops before
                            // indexing past the end.
                            for (int k = 1; k <= e.praAy[0]; k++)
                                Need(i + k < a.avgEventAy.Length && texts.Contains(a.avgEventAy[i + k].praAy[0]), we + ": option " + k + " has no text");
                            break;
                        case EFF_LOVE_ANSWER:
                            Need(texts.Contains(e.praAy[0]), we + ": no TextData " + e.praAy[0]);
                            // A love answer is followed by exactly two answer events, checked like
                            // the options of a select event.
                            for (int k = 1; k <= 2; k++)
                                Need(i + k < a.avgEventAy.Length && texts.Contains(a.avgEventAy[i + k].praAy[0]), we + ": answer " + k + " has no text");
                            break;
                        case EFF_CHANGE_AVG:
                            Need(avgIds.Contains((ushort)e.praAy[0]), we + ": no Avg " + e.praAy[0]);
                            break;
                        case EFF_SPECIAL_CG:
                            // A special CG id of 0 is skipped; any other id must map to a listed
                            // file name.
                            if (e.praAy[0] != 0)
                                NeedRes(GFunction.GetSpecialCgFileName(e.praAy[0]), we);
                            break;
                        case EFF_CHANGE_BGM:
                            // Every change-BGM id is collected as given, for the mp3 files Builder
                            // writes.
                            bgm.Add(e.praAy[0]);
                            break;
                        case EFF_CHANGE_BG:
                            NeedRes(GFunction.GetAvgBgFileName(e.praAy[0]), we);
                            break;
                    }
                }
            }
            foreach (TCharInfoData c in t.Get<TCharInfoData>("CharInfo"))
            {
                // A loveLetterAvgId of 0 means no letter; any other id must be a scene in Avg.
                if (c.loveLetterAvgId != 0)
                    Need(avgIds.Contains(c.loveLetterAvgId), "CharInfo " + c.npcId + ": no Avg " + c.loveLetterAvgId);
            }

            // Explore: stage backgrounds.
            foreach (TTextUshortIdData s in t.Get<TTextUshortIdData>("Explo"))
                NeedRes(s.textStr, "Explo " + s.textId);

            // Tutorial pictures and effects.
            foreach (TNewbieData g in t.Get<TNewbieData>("Guide"))
            {
                foreach (TNewbieProgressData p in g.ProgressAy)
                {
                    // Only UI paths containing Ef or NW (case-sensitive) are treated as resource
                    // names; other paths are not looked up.
                    if (p.UIPath.Contains("Ef") || p.UIPath.Contains("NW"))
                        NeedRes(p.UIPath, "Guide " + g.MarkID);
                }
            }

            // Gacha machines: the cards they give.
            foreach (TMachineData m in t.Get<TMachineData>("Egg_C"))
            {
                foreach (ushort c in m.CardID)
                {
                    // A card id of 0 is an empty machine slot and is not checked.
                    if (c != 0)
                        Need(cardIds.Contains(c), "Egg_C " + m.Key + ": no Card " + c);
                }
            }
            foreach (object o in t.Get<object>("Shop1", "mShopAy"))
            {
                // ValueSection converts mShopAy entries to ushort, so this cast unboxes them; a 0
                // entry is skipped.
                ushort c = (ushort)o;
                if (c != 0)
                    Need(cardIds.Contains(c), "Shop1: no Card " + c);
            }

            // Login news banners.
            foreach (TLoginNewsData n in t.Get<TLoginNewsData>("LoginNews"))
            {
                if (n.newsType != 0)
                    NeedRes(n.newsContent, "LoginNews " + n.newsId);
            }

            // Each error goes on its own indented line after the heading.
            if (errors.Count > 0)
                throw new DataException("the data does not hold together:\n  " + string.Join("\n  ", errors));
            // Distinct keeps the first occurrence of each id, in the order the scenes and events
            // were read.
            return bgm.Distinct().ToList();
        }
    }
}
