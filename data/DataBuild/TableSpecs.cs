/*
 * Turns each tables/NAME.json into the binary layout its loader reads, and keeps the rows for
 * Checks. BuildAll walks All in order, parses each file with comments ignored, lets its TableSpec
 * write through a BinaryWriter into memory, and stores the bytes in TableSet.Files, which Builder
 * writes out as NAME.jnz. The TableSpec subclasses differ only in framing: counted sections in a
 * fixed order, rows up to the end of the file, 65535-row counted chunks, or a counted list of
 * sections. The Section subclasses turn a JSON array into row objects, plain values or key/value
 * pairs, check them, and write them through TableWriter. A table with no JSON file and a JSON file
 * with no table both stop the build.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace DataBuild
{
    /// <summary>The built tables: file name (without .jnz) to bytes, in build order, and the rows read.</summary>
    public class TableSet
    {
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        /// <summary>Table name, then section name, then the rows built (row structs, or values).</summary>
        public readonly Dictionary<string, Dictionary<string, List<object>>> Rows = new Dictionary<string, Dictionary<string, List<object>>>();

        /// <summary>
        /// A table with no rows gives an empty list, and so does a named section it does not have.
        /// Without a section name it takes the first stored section, which for a one-section table
        /// is its only one. Cast&lt;T&gt; throws InvalidCastException if the stored objects are not
        /// T.
        /// </summary>
        public List<T> Get<T>(string table, string section = null)
        {
            Dictionary<string, List<object>> secs;
            if (!Rows.TryGetValue(table, out secs))
                return new List<T>();
            List<object> rows = section == null ? secs.Values.FirstOrDefault() : (secs.ContainsKey(section) ? secs[section] : null);
            return rows == null ? new List<T>() : rows.Cast<T>().ToList();
        }

        /// <summary>
        /// Storing a section again under the same name replaces its rows.
        /// </summary>
        public void Remember(string table, string section, List<object> rows)
        {
            if (!Rows.ContainsKey(table))
                Rows[table] = new Dictionary<string, List<object>>();
            Rows[table][section] = rows;
        }
    }

    /// <summary>
    /// One section of a table file, named after the dictionary (or array) its GData loader fills.
    /// Every section is a u16 count and its entries, unless the file says otherwise.
    /// </summary>
    public abstract class Section
    {
        public string Name;

        /// <summary>Builds the entries of the JSON array; checks them.</summary>
        public abstract List<object> Build(JArray arr, string where);

        /// <summary>Writes one entry.</summary>
        public abstract void WriteEntry(BinaryWriter bw, object entry);

        /// <summary>
        /// The count is a u16, so a section of 70000 entries throws here; ChunkedTable splits its
        /// rows to stay under the limit.
        /// </summary>
        public void WriteCounted(BinaryWriter bw, List<object> entries, string where)
        {
            if (entries.Count > ushort.MaxValue)
                throw new DataException(where + ": more than 65535 entries");
            TableWriter.Value(bw, (ushort)entries.Count);
            foreach (object e in entries)
                WriteEntry(bw, e);
        }
    }

    /// <summary>Rows of a row struct, written with GDataWriter.SaveStruct; the key (first field) is unique.</summary>
    public class RowSection : Section
    {
        public Type RowType;
        /// <summary>
        /// When false, rows may repeat their first field, as the CharSpTalk rows do.
        /// </summary>
        public bool UniqueKey = true;

        public RowSection(string name, Type rowType, bool uniqueKey = true)
        {
            Name = name;
            RowType = rowType;
            UniqueKey = uniqueKey;
        }

        /// <summary>
        /// Each row is built from its JSON element by RowBuilder, and its position goes into any
        /// error message.
        /// </summary>
        public override List<object> Build(JArray arr, string where)
        {
            List<object> rows = new List<object>();
            for (int i = 0; i < arr.Count; i++)
                rows.Add(RowBuilder.Build(RowType, arr[i], where + "[" + i + "]"));
            if (UniqueKey)
            {
                // The key is the first public instance field that reflection returns for the row
                // type.
                FieldInfo first = RowType.GetFields(BindingFlags.Public | BindingFlags.Instance)[0];
                HashSet<object> seen = new HashSet<object>();
                foreach (object r in rows)
                {
                    object k = first.GetValue(r);
                    // Keys are compared as boxed values, so two rows with the same number in that
                    // field collide.
                    if (!seen.Add(k))
                        throw new DataException(where + ": key " + first.Name + "=" + k + " appears twice");
                }
            }
            return rows;
        }

        public override void WriteEntry(BinaryWriter bw, object entry)
        {
            TableWriter.Row(bw, entry);
        }
    }

    /// <summary>Plain values of one primitive type, written with GDataWriter.SaveValue.</summary>
    public class ValueSection : Section
    {
        public Type ValueType;

        public ValueSection(string name, Type valueType)
        {
            Name = name;
            ValueType = valueType;
        }

        public override List<object> Build(JArray arr, string where)
        {
            List<object> values = new List<object>();
            for (int i = 0; i < arr.Count; i++)
            {
                try
                {
                    // Refuses anything that is not a JSON integer, such as 1.5 or "3"; a value
                    // that does not fit the type, such as 70000 for a ushort, throws in ToObject
                    // and is reported with its position below.
                    if (arr[i].Type != JTokenType.Integer)
                        throw new DataException("expected an integer");
                    values.Add(arr[i].ToObject(ValueType));
                }
                catch (Exception e)
                {
                    throw new DataException(where + "[" + i + "]: " + e.Message);
                }
            }
            return values;
        }

        public override void WriteEntry(BinaryWriter bw, object entry)
        {
            TableWriter.Value(bw, entry);
        }
    }

    /// <summary>
    /// Key/value rows that the loader reads as two plain values (no row struct), e.g. CardMark's
    /// rarity bonus rows. JSON: objects with the two names given here.
    /// </summary>
    public class PairSection : Section
    {
        public string KeyName, ValueName;
        public Type KeyType, ValueType;

        public PairSection(string name, string keyName, Type keyType, string valueName, Type valueType)
        {
            Name = name;
            KeyName = keyName;
            KeyType = keyType;
            ValueName = valueName;
            ValueType = valueType;
        }

        public override List<object> Build(JArray arr, string where)
        {
            List<object> rows = new List<object>();
            HashSet<object> seen = new HashSet<object>();
            for (int i = 0; i < arr.Count; i++)
            {
                string w = where + "[" + i + "]";
                JObject o = arr[i] as JObject;
                // Each object must have exactly the two named properties and nothing else.
                if (o == null || o.Count != 2 || o[KeyName] == null || o[ValueName] == null)
                    throw new DataException(w + ": expected {\"" + KeyName + "\": .., \"" + ValueName + "\": ..}");
                object k, v;
                try
                {
                    k = o[KeyName].ToObject(KeyType);
                    v = o[ValueName].ToObject(ValueType);
                }
                catch (Exception e)
                {
                    throw new DataException(w + ": " + e.Message);
                }
                // A repeated key is refused, compared by boxed value after conversion.
                if (!seen.Add(k))
                    throw new DataException(w + ": " + KeyName + " " + k + " appears twice");
                rows.Add(new KeyValuePair<object, object>(k, v));
            }
            return rows;
        }

        public override void WriteEntry(BinaryWriter bw, object entry)
        {
            // Unboxes the pair that Build stored; key and value are written one after the other,
            // with no row struct.
            KeyValuePair<object, object> kv = (KeyValuePair<object, object>)entry;
            TableWriter.Value(bw, kv.Key);
            TableWriter.Value(bw, kv.Value);
        }
    }

    /// <summary>How one table file's JSON becomes the bytes its GData loader reads.</summary>
    public abstract class TableSpec
    {
        public string Name;

        public abstract void Write(JToken json, BinaryWriter bw, TableSet set);

        protected static JArray ArrayOf(JToken json, string where)
        {
            // A null token (a missing section) and a non-array value both give this error.
            if (json == null || json.Type != JTokenType.Array)
                throw new DataException(where + ": expected an array");
            return (JArray)json;
        }
    }

    /// <summary>
    /// A file of counted sections in a fixed order (GData.LoadStructData and most custom loaders).
    /// JSON: an array for a single section, else an object with one array per section, named after
    /// the section.
    /// </summary>
    public class SectionTable : TableSpec
    {
        public Section[] Sections;

        public SectionTable(string name, params Section[] sections)
        {
            Name = name;
            Sections = sections;
        }

        public override void Write(JToken json, BinaryWriter bw, TableSet set)
        {
            // A one-section table takes a bare array; a table with several sections needs an
            // object.
            bool single = Sections.Length == 1;
            if (!single)
            {
                if (json.Type != JTokenType.Object)
                    throw new DataException(Name + ".json: expected an object with the sections " + string.Join(", ", Sections.Select(s => s.Name)));
                // Properties that match no section are refused; a missing section surfaces as a
                // null token in ArrayOf.
                foreach (JProperty p in ((JObject)json).Properties())
                {
                    if (!Sections.Any(s => s.Name == p.Name))
                        throw new DataException(Name + ".json: unknown section \"" + p.Name + "\"");
                }
            }
            // Sections are written in declared order whatever the order of the JSON properties,
            // since the loader reads them in that order.
            foreach (Section sec in Sections)
            {
                string where = Name + ".json" + (single ? "" : "/" + sec.Name);
                JArray arr = ArrayOf(single ? json : json[sec.Name], where);
                List<object> entries = sec.Build(arr, where);
                sec.WriteCounted(bw, entries, where);
                set.Remember(Name, sec.Name, entries);
            }
        }
    }

    /// <summary>
    /// Rows one after another up to the end of the file, with no count (GData.LoadAvgData, in the
    /// layout Scene_AvgEditor.SaveAvgData writes). JSON: an array of rows.
    /// </summary>
    public class UncountedTable : TableSpec
    {
        public RowSection Rows;

        public UncountedTable(string name, string section, Type rowType)
        {
            Name = name;
            Rows = new RowSection(section, rowType);
        }

        public override void Write(JToken json, BinaryWriter bw, TableSet set)
        {
            // No count is written, so the loader reads rows until the end of the file; an empty
            // array gives an empty file.
            List<object> rows = Rows.Build(ArrayOf(json, Name + ".json"), Name + ".json");
            foreach (object r in rows)
                Rows.WriteEntry(bw, r);
            set.Remember(Name, Rows.Name, rows);
        }
    }

    /// <summary>
    /// Counted sections of one row type up to the end of the file (GData.LoadTextData), so the
    /// file may hold more than 65535 rows. JSON: one array of rows; the build cuts it into sections.
    /// </summary>
    public class ChunkedTable : TableSpec
    {
        public RowSection Rows;

        public ChunkedTable(string name, string section, Type rowType)
        {
            Name = name;
            Rows = new RowSection(section, rowType);
        }

        public override void Write(JToken json, BinaryWriter bw, TableSet set)
        {
            List<object> rows = Rows.Build(ArrayOf(json, Name + ".json"), Name + ".json");
            // The at == 0 term makes an empty table still write one zero count. With 70000 rows,
            // at 0 writes 65535 rows, at 65535 writes 4465, and at 131070 the loop stops; exactly
            // 65535 rows give one chunk.
            for (int at = 0; at < rows.Count || at == 0; at += ushort.MaxValue)
                Rows.WriteCounted(bw, rows.Skip(at).Take(ushort.MaxValue).ToList(), Name + ".json");
            // Checks see all rows as one section, whatever the chunking.
            set.Remember(Name, Rows.Name, rows);
        }
    }

    /// <summary>
    /// A u16 count of sections, then the sections, all of one kind; the section's place is its
    /// index in the loader's list (GData.LoadMyCardValueData). JSON: an object whose properties are
    /// the sections in list order.
    /// </summary>
    public class SectionListTable : TableSpec
    {
        public Func<string, Section> NewSection;

        public SectionListTable(string name, Func<string, Section> newSection)
        {
            Name = name;
            NewSection = newSection;
        }

        public override void Write(JToken json, BinaryWriter bw, TableSet set)
        {
            if (json.Type != JTokenType.Object)
                throw new DataException(Name + ".json: expected an object, one array per section in list order");
            // Property order in the JSON object is the section order; the section count is written
            // first as a u16.
            List<JProperty> props = ((JObject)json).Properties().ToList();
            TableWriter.Value(bw, (ushort)props.Count);
            foreach (JProperty p in props)
            {
                string where = Name + ".json/" + p.Name;
                // A new Section is made for each property, named after it, and its rows are
                // remembered under that name.
                Section sec = NewSection(p.Name);
                List<object> entries = sec.Build(ArrayOf(p.Value, where), where);
                sec.WriteCounted(bw, entries, where);
                set.Remember(Name, p.Name, entries);
            }
        }
    }

    public static partial class TableSpecs
    {
        /// <summary>
        /// Makes a SectionTable with one RowSection per name given, all of the same row type, in
        /// the order given.
        /// </summary>
        private static SectionTable Rows(string name, Type rowType, params string[] sections)
        {
            return new SectionTable(name, sections.Select(s => (Section)new RowSection(s, rowType)).ToArray());
        }

        /// <summary>The LoadStructData tables (Main.DoLoadData and the two editor scenes).</summary>
        public static readonly TableSpec[] StructTables = new TableSpec[]
        {
            Rows("CommonStr", typeof(TTextData), "mCommonStrDataDic"),
            Rows("Npc", typeof(TNpcData), "mNpcDataDic"),
            Rows("Card", typeof(TCardData), "mCardDataDic"),
            Rows("CardPic", typeof(TCardPicData), "mCardPicDataDic"),
            Rows("CardMarkStr", typeof(TTextUshortIdData), "mCardMark2StrDataDic"),
            Rows("CardStr", typeof(TTwoTextData), "mCardStrDataDic"),
            Rows("CreQst", typeof(TCreQstData), "mCreQstDataDic"),
            Rows("NpcStr", typeof(TTextData), "mNpcStrDataDic"),
            Rows("CreQstStr", typeof(TTriStrData), "mCreQstStrDic"),
            Rows("MissionStr", typeof(TTwoTextData), "mMissionStrDic"),
            Rows("WarStr", typeof(TTextUshortIdData), "mWarStrDic"),
            Rows("CharInfo", typeof(TCharInfoData), "mCharInfoDic"),
            Rows("Explo", typeof(TTextUshortIdData), "mExploStageDic"),
            Rows("ExploStr", typeof(TExploStr), "mExploStrDic"),
            Rows("MainStage", typeof(TMainStage), "mMainStageDic"),
            Rows("Route", typeof(TExploRoute), "mExploRoute"),
            Rows("SkillStr", typeof(TTextUshortIdData), "mSkillStrDic"),
            Rows("Skill", typeof(TSkillData), "mSkillDataDic"),
            Rows("LoginGift", typeof(TDailyGiftData), "mGiftDataDic"),
            Rows("MeetStr", typeof(TTextUshortIdData), "mDateStrMainOptionDic", "mDateStrSubOptionDic", "mDateStrResultDic"),
            Rows("ChatStr", typeof(TTextUshortIdData), "mChatStrMainOptionDic", "mChatStrSubOptionDic", "mChatStrResultDic"),
            Rows("LoginNews", typeof(TLoginNewsData), "mLoginNewsDic"),
            Rows("Achievement", typeof(TAchData), "mAchDataDic"),
            Rows("MailboxStr", typeof(TTriStrData), "mMailboxStrDataDic"),
            Rows("AchStr", typeof(TTwoTextData), "mAchStrDic"),
            Rows("collect", typeof(TCollectData), "mCollectDataDic"),
            Rows("collectStr", typeof(TTextUshortIdData), "mCollectStrDataDic"),
            Rows("AcitvityStr", typeof(TTwoTextData), "mActStrDic"),
            Rows("Reward", typeof(TRewardBag), "mRewardBagDataDic"),
            Rows("PKReward", typeof(TPKRewardData), "mPkRewardDataDic"),
            Rows("DirtyStr", typeof(TTextUshortIdData), "mDirtyNameDataDic"),
            Rows("NpcPKStr", typeof(TTextData), "mPkActStrDataDic"),
            Rows("GuildStr", typeof(TTextUshortIdData), "mGuildLvInfoDic", "mGuildBuildInfoDic"),
            Rows("Org", typeof(TGuildLvUpData), "mGuildLvUpDataDic"),
            Rows("OrgBuilding", typeof(TGuildBuildData), "mGuildBuildDataDic"),
            Rows("Push", typeof(TTextTwoIdUshortData), "mNotifyStrDic"),
            Rows("AvgIdleToFace", typeof(TIntIDOneValueData), "mGirlIdleToEmoDic", "mBoyIdleToEmoDic"),
            Rows("Combo", typeof(TComboData), "mComboDataDic"),
            Rows("ComboStr", typeof(TTextData), "mComboStrDic"),
        };

        /// <summary>The files of the custom loaders in GData.TableLoaders.cs, in their layouts.</summary>
        public static readonly TableSpec[] CustomTables = new TableSpec[]
        {
            new SectionTable("CardMark",
                new RowSection("mCardMark1DataDic", typeof(TCardMark1Data)),
                new RowSection("mCardMark2DataDic", typeof(TCardMark2Data)),
                new PairSection("mCardRarityDataDic", "rarity", typeof(byte), "bonus", typeof(int)),
                new PairSection("mCardExpDataDic", "level", typeof(ushort), "exp", typeof(int)),
                new RowSection("mCardUpdateDataDic", typeof(TCardUpdateData))),
            Rows("LvUp", typeof(TLvUpData), "mLvUpDataDic"),
            Rows("Mission", typeof(TMissionData), "mMissionDataDic"),
            new SectionTable("WorkStr",
                new RowSection("mWorkStrDic", typeof(TTextTwoIdData)),
                new RowSection("mWorkGroupStrDic", typeof(TTextUshortIdData)),
                new RowSection("mStudyStrDic", typeof(TTextTwoIdData)),
                new RowSection("mStudyGroupStrDic", typeof(TTextUshortIdData))),
            Rows("Work", typeof(TWorkData), "mWorkDataDic"),
            Rows("Study", typeof(TStudyData), "mStudyDataDic"),
            new SectionTable("CharSpTalk", new RowSection("mCharSpTalkDic", typeof(TCharSpTalkData), false)),
            new SectionTable("Shop1",
                new ValueSection("mShopAy", typeof(ushort)),
                new ValueSection("mGemPriceAy", typeof(int))),
            Rows("Mark2Str", typeof(TTextByteIdData), "mCardMark2EffStrDataDic"),
            Rows("Egg_C", typeof(TMachineData), "mMachineData"),
            new SectionTable("Club",
                new RowSection("mClubDataDic", typeof(TClubData)),
                new RowSection("mClubLVDataDic", typeof(TClubLVData)),
                new RowSection("mClubStrDic", typeof(TTextUshortIdData))),
            Rows("Discover_C", typeof(TExploData), "mExploDataDic"),
            Rows("Guide", typeof(TNewbieData), "mNewbieDataDic"),
            Rows("Actions", typeof(TActivityData), "mActivityDataDic"),
            new SectionListTable("MyCardValue", s => new PairSection(s, "price", typeof(ushort), "value", typeof(uint))),
            Rows("CG", typeof(TCGCollect), "mCGDataDic"),
            new SectionTable("PKAct",
                new ValueSection("mPKActPriceAy", typeof(uint)),
                new PairSection("mPKActScoreDicAy", "wins", typeof(byte), "score", typeof(uint))),
            Rows("Exchange_C", typeof(TExchangeData), "mExchangeDataAy"),
            new SectionTable("ExchangeStr",
                new RowSection("mExchangeStrDataDic", typeof(TTextUshortIdData)),
                new RowSection("mFragmentStrAy", typeof(TTwoTextData)),
                new RowSection("mWordCollectStrAy", typeof(TTwoTextData))),
            new UncountedTable("Avg", "mAvgDataDic", typeof(TAvgData)),
            new ChunkedTable("TextData", "mTextDataDic", typeof(TTextData)),
        };

        public static IEnumerable<TableSpec> All
        {
            // Struct tables come first, then the custom ones; this is the order of TableSet.Files.
            get { return StructTables.Concat(CustomTables); }
        }

        public static TableSet BuildAll(string tablesDir)
        {
            TableSet set = new TableSet();
            HashSet<string> known = new HashSet<string>();
            foreach (TableSpec spec in All)
            {
                // A table name listed twice in the specs stops the build before its file is read
                // again.
                if (!known.Add(spec.Name))
                    throw new DataException("table " + spec.Name + " is specified twice");
                string path = Path.Combine(tablesDir, spec.Name + ".json");
                if (!File.Exists(path))
                    throw new DataException("missing table " + path);
                JToken json;
                try
                {
                    // Comments in the JSON are skipped; a parse error becomes a DataException that
                    // names the file.
                    json = JToken.Parse(File.ReadAllText(path), new JsonLoadSettings { CommentHandling = CommentHandling.Ignore });
                }
                catch (Newtonsoft.Json.JsonException e)
                {
                    throw new DataException(spec.Name + ".json: " + e.Message);
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    // The writer uses UTF-8 for strings and leaves ms open, so disposing it
                    // flushes everything before ms.ToArray below.
                    using (BinaryWriter bw = new BinaryWriter(ms, System.Text.Encoding.UTF8, true))
                    {
                        spec.Write(json, bw, set);
                    }
                    set.Files[spec.Name] = ms.ToArray();
                }
            }
            // The reverse check looks only at the top level of tablesDir; a JSON file no spec
            // reads stops the build.
            foreach (string f in Directory.GetFiles(tablesDir, "*.json"))
            {
                string n = Path.GetFileNameWithoutExtension(f);
                if (!known.Contains(n))
                    throw new DataException("no loader reads " + f);
            }
            return set;
        }
    }
}
