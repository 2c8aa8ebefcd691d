using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Table loaders. Every table is the file Data/&lt;name&gt;.jnz, fetched through RMSGlobal.GetDataUrl
/// (the downloaded copy under persistentDataPath, else StreamingAssets) and read with the reflection
/// reader of Com_Socket, in the format GDataWriter writes:
/// - a row is its struct's public fields in declaration order, little-endian: byte/bool/sbyte 1
///   byte, (u)short 2, (u)int and float 4, ulong and double 8; a string is a u16 count of UTF-16
///   code units then UTF-16LE; a fixed array (sized by the struct's (bool) constructor) is its
///   elements one after another with no count; a nested struct is its fields;
/// - a section is a u16 row count then the rows;
/// - a variable array (a struct field with no fixed size, filled by the struct's Init*Ay method) is
///   a u16 count then the elements, at the field's place in the row.
/// A missing or unreadable file leaves the tables empty; isGoNext moves the update bar one step.
/// </summary>
public static partial class GData
{
	/// <summary>Reads the sections of one data file from buf.</summary>
	private delegate void DataReader(ref TByteArray buf);

	/// <summary>
	/// Loads Data/&lt;name&gt;.jnz into dicts: one section per dictionary, in argument order. The key of
	/// a row is its first field, so K must be that field's type. A file with rows for several
	/// dictionaries (MeetStr, ChatStr, GuildStr, AvgIdleToFace) keeps them apart this way, because
	/// their ids may overlap.
	/// </summary>
	public static IEnumerator LoadStructData<K, V>(string name, bool isGoNext, params Dictionary<K, V>[] dicts)
	{
		for (int i = 0; i < dicts.Length; i++)
		{
			dicts[i].Clear();
		}

		return LoadDataFile(name, isGoNext, delegate(ref TByteArray buf)
		{
			for (int i = 0; i < dicts.Length; i++)
			{
				ReadSection<K, V>(ref buf, dicts[i]);
			}
		});
	}

	/// <summary>
	/// File "CardMark", five sections:
	/// 1. TCardMark1Data rows (13 u16) into mCardMark1DataDic, key markId;
	/// 2. TCardMark2Data rows into mCardMark2DataDic, key markId;
	/// 3. rarity bonus rows (u8 rarity, i32 bonus in 1/10000) into mCardRarityDataDic;
	/// 4. card level rows (u16 level, i32 exp needed) into mCardExpDataDic;
	/// 5. TCardUpdateData rows (u16 cardRarity, u32 Exp, u32 Money) into mCardUpdateDataDic, key cardRarity.
	/// </summary>
	public static IEnumerator LoadCardMarkData()
	{
		return LoadDataFile(GConst.FILE_NAME_CARDMARK_DATA, true, ReadCardMarkData);
	}

	/// <summary>File "LvUp": one section of TLvUpData rows into mLvUpDataDic, key RoleLv.</summary>
	public static IEnumerator LoadLvUpData()
	{
		return LoadDataFile(GConst.FILE_NAME_LVUP_DATA, true, delegate(ref TByteArray buf)
		{
			mLvUpDataDic.Clear();
			ReadSection<ushort, TLvUpData>(ref buf, mLvUpDataDic);
		});
	}

	/// <summary>
	/// File "Mission": one section of TMissionData rows (6 u16, TCondition[3], u32 rewardExp, u32
	/// rewardMoney, TRewardData[4]) into mMissionDataDic, key missionId.
	/// </summary>
	public static IEnumerator LoadMissionData()
	{
		return LoadDataFile(GConst.FILE_NAME_MISSION_DATA, true, delegate(ref TByteArray buf)
		{
			mMissionDataDic.Clear();
			ReadSection<ushort, TMissionData>(ref buf, mMissionDataDic);
		});
	}

	/// <summary>
	/// File "WorkStr", four sections: TTextTwoIdData rows (u16 textId, u8 textGroup, str) of the
	/// works into mWorkStrDic; TTextUshortIdData rows of the work groups into mWorkGroupStrDic;
	/// TTextTwoIdData rows of the studies into mStudyStrDic; TTextUshortIdData rows of the study
	/// groups into mStudyGroupStrDic. textGroup ties a work or study to its group.
	/// </summary>
	public static IEnumerator LoadWorkStrData()
	{
		return LoadDataFile(GConst.FILE_NAME_WORKSTR_DATA, true, delegate(ref TByteArray buf)
		{
			mWorkStrDic.Clear();
			mWorkGroupStrDic.Clear();
			mStudyStrDic.Clear();
			mStudyGroupStrDic.Clear();
			ReadSection<ushort, TTextTwoIdData>(ref buf, mWorkStrDic);
			ReadSection<ushort, TTextUshortIdData>(ref buf, mWorkGroupStrDic);
			ReadSection<ushort, TTextTwoIdData>(ref buf, mStudyStrDic);
			ReadSection<ushort, TTextUshortIdData>(ref buf, mStudyGroupStrDic);
		});
	}

	/// <summary>
	/// Files "Work" (kind 0) and "Study" (kind 1): one section of TWorkData rows (kind 0) or
	/// TStudyData rows (kind 1), kept in aDic as TWorkStudyClientData by work or study id. A work's
	/// single reward (rewardStPower7) goes to the seventh reward stat; a study has no money reward.
	/// </summary>
	public static IEnumerator LoadWorkStudyData(int kind, string name, Dictionary<ushort, TWorkStudyClientData> aDic)
	{
		return LoadDataFile(name, true, delegate(ref TByteArray buf)
		{
			aDic.Clear();
			int rowNum = Com_Socket.Inst.Get<ushort>(ref buf);
			for (int i = 0; i < rowNum && buf.Index < buf.Size; i++)
			{
				TWorkStudyClientData clientData = new TWorkStudyClientData(true);
				if (kind == 0)
				{
					TWorkData workData = Com_Socket.Inst.Get<TWorkData>(new TWorkData(true), ref buf);
					clientData.aId = workData.workId;
					clientData.needAct = workData.needAct;
					Array.Copy(workData.needStPowerAy, clientData.needStPowerAy, clientData.needStPowerAy.Length);
					clientData.rewardStPower[6] = workData.rewardStPower7;
					clientData.rewardMoney = workData.rewardMoney;
				}
				else
				{
					TStudyData studyData = Com_Socket.Inst.Get<TStudyData>(new TStudyData(true), ref buf);
					clientData.aId = studyData.studyId;
					clientData.needAct = studyData.needAct;
					Array.Copy(studyData.needStPowerAy, clientData.needStPowerAy, clientData.needStPowerAy.Length);
					Array.Copy(studyData.rewardStPower, clientData.rewardStPower, clientData.rewardStPower.Length);
				}
				aDic[clientData.aId] = clientData;
			}
		});
	}

	/// <summary>
	/// File "CharSpTalk": one section of rows, kept in mCharSpTalkDic by npcId + "_" + npcType.
	/// Row: u16 npcId, u8 npcType, then four variable arrays of TTextByteIdData (u8 textId, str) -
	/// firstTalkAy, chattedTalkAy, charCallRoleAy, roleCallCharAy - each a u16 count then the
	/// entries, then str rejectLoveFstTalk.
	/// </summary>
	public static IEnumerator LoadCharSpTalk()
	{
		return LoadDataFile(GConst.FILE_NAME_CHARSPTALK_DATA, true, delegate(ref TByteArray buf)
		{
			mCharSpTalkDic.Clear();
			int rowNum = Com_Socket.Inst.Get<ushort>(ref buf);
			for (int i = 0; i < rowNum && buf.Index < buf.Size; i++)
			{
				TCharSpTalkData talkData = new TCharSpTalkData(true);
				talkData.npcId = Com_Socket.Inst.Get<ushort>(ref buf);
				talkData.npcType = Com_Socket.Inst.Get<byte>(ref buf);
				talkData.InitFirstTalkAy(Com_Socket.Inst.Get<ushort>(ref buf));
				ReadRows(ref buf, talkData.firstTalkAy);
				talkData.InitChattedTalkAy(Com_Socket.Inst.Get<ushort>(ref buf));
				ReadRows(ref buf, talkData.chattedTalkAy);
				talkData.InitCharCallRoleAy(Com_Socket.Inst.Get<ushort>(ref buf));
				ReadRows(ref buf, talkData.charCallRoleAy);
				talkData.InitRoleCallCharAy(Com_Socket.Inst.Get<ushort>(ref buf));
				ReadRows(ref buf, talkData.roleCallCharAy);
				talkData.rejectLoveFstTalk = Com_Socket.Inst.Get<string>(ref buf);
				mCharSpTalkDic[talkData.npcId.ToString() + "_" + talkData.npcType.ToString()] = talkData;
			}
		});
	}

	/// <summary>
	/// File "Shop1", two sections: u16 card ids into mShopAy (0 for an empty cell), then i32 gem
	/// prices into mGemPriceAy (indexes as the callers use them: 0 evolution without breaking, 3
	/// build rush, 4/6/7 guild quest rush, 5 guild rename, EGemPrice.ChangeName).
	/// </summary>
	public static IEnumerator LoadShopData()
	{
		return LoadDataFile(GConst.FILE_NAME_SHOP_DATA, true, delegate(ref TByteArray buf)
		{
			mShopAy = ReadValues<ushort>(ref buf);
			mGemPriceAy = ReadValues<int>(ref buf);
		});
	}

	/// <summary>
	/// File "Mark2Str": one section of TTextByteIdData rows (u8 textId, str) into
	/// mCardMark2EffStrDataDic, key the effect id.
	/// </summary>
	public static IEnumerator LoadMark2StrData()
	{
		return LoadDataFile("Mark2Str", true, delegate(ref TByteArray buf)
		{
			mCardMark2EffStrDataDic.Clear();
			ReadSection<byte, TTextByteIdData>(ref buf, mCardMark2EffStrDataDic);
		});
	}

	/// <summary>
	/// File "Egg_C": one section of TMachineData rows (u8 Key first, u16[50] CardID last) into
	/// mMachineData, key Key.
	/// </summary>
	public static IEnumerator LoadEggData()
	{
		return LoadDataFile(GConst.FILE_NAME_EGG_DATA, true, delegate(ref TByteArray buf)
		{
			mMachineData.Clear();
			ReadSection<byte, TMachineData>(ref buf, mMachineData);
		});
	}

	/// <summary>
	/// File "Club", three sections: TClubData rows (u16 ClubID, u8[2], u8, TClubPrizeData[20]) put
	/// at mClubDataDic[ClubID] for ClubID 1 to GConst.MAX_CLUB; TClubLVData rows into
	/// mClubLVDataDic, key LV; TTextUshortIdData rows (club names) into mClubStrDic, key club id.
	/// </summary>
	public static IEnumerator LoadClubData()
	{
		return LoadDataFile("Club", true, delegate(ref TByteArray buf)
		{
			mClubDataDic = NewStructArray<TClubData>(GConst.MAX_CLUB + 1);
			mClubLVDataDic.Clear();
			mClubStrDic.Clear();
			TClubData[] clubAy = ReadRowArray<TClubData>(ref buf);
			for (int i = 0; i < clubAy.Length; i++)
			{
				if (clubAy[i].ClubID > 0 && clubAy[i].ClubID < mClubDataDic.Length)
				{
					mClubDataDic[clubAy[i].ClubID] = clubAy[i];
				}
			}
			ReadSection<ushort, TClubLVData>(ref buf, mClubLVDataDic);
			ReadSection<ushort, TTextUshortIdData>(ref buf, mClubStrDic);
		});
	}

	/// <summary>
	/// File "Discover_C": one section of TExploData rows into mExploDataDic, key Id. The id ranges
	/// found give the bounds the explore screens page through: main story 1001 to 2000
	/// (mMinStoryID, mMaxStoryID), missions 2001 to 3000 (mMinExploID, mMaxExploID) and after story
	/// k, 21001 + 1000k to 22000 + 1000k (mMinAfID[k], mMaxAfID[k]); 0 when a range has no row.
	/// </summary>
	public static IEnumerator LoadExploData()
	{
		return LoadDataFile(GConst.FILE_NAME_EXPLO_DATA, true, delegate(ref TByteArray buf)
		{
			mExploDataDic.Clear();
			ReadSection<ushort, TExploData>(ref buf, mExploDataDic);

			mMinStoryID = 0;
			mMaxStoryID = 0;
			mMinExploID = 0;
			mMaxExploID = 0;
			for (int i = 0; i < AF_STORY_NUM; i++)
			{
				mMinAfID[i] = 0;
				mMaxAfID[i] = 0;
			}
			foreach (ushort id in mExploDataDic.Keys)
			{
				if (id > 1000 && id <= 2000)
				{
					SetIdRange(id, ref mMinStoryID, ref mMaxStoryID);
				}
				else if (id > 2000 && id <= 3000)
				{
					SetIdRange(id, ref mMinExploID, ref mMaxExploID);
				}
				else if (id > 21000 && id <= 21000 + AF_STORY_NUM * 1000)
				{
					int afIdx = (id - 21001) / 1000;
					SetIdRange(id, ref mMinAfID[afIdx], ref mMaxAfID[afIdx]);
				}
			}
		});
	}

	/// <summary>
	/// File "Guide": one section of rows into mNewbieDataDic, key MarkID (an ENewbieGuide value).
	/// Row: u16 MarkID, then the variable array ProgressAy: u16 count, then TNewbieProgressData
	/// entries (u8 LockType, 5 i16, str UIPath, str Text_1, str Text_2, str Text_3).
	/// </summary>
	public static IEnumerator LoadNewbieData()
	{
		return LoadDataFile(GConst.FILE_NAME_NEWBIE_DATA, true, delegate(ref TByteArray buf)
		{
			mNewbieDataDic.Clear();
			int rowNum = Com_Socket.Inst.Get<ushort>(ref buf);
			for (int i = 0; i < rowNum && buf.Index < buf.Size; i++)
			{
				TNewbieData newbieData = new TNewbieData(true);
				newbieData.MarkID = Com_Socket.Inst.Get<ushort>(ref buf);
				newbieData.InitProgressAy(Com_Socket.Inst.Get<ushort>(ref buf));
				ReadRows(ref buf, newbieData.ProgressAy);
				mNewbieDataDic[newbieData.MarkID] = newbieData;
			}
		});
	}

	/// <summary>
	/// File "Actions": one section of TActivityData rows into mActivityDataDic, key ActID. Row: the
	/// fixed fields IsOpenID to ConsumeAy (u8, u16 ActID, u8, u32, u8, u32[5], u8, u32, u16, u8[4],
	/// u8[4], TRewardData[5]), then the variable array RewardAy: u16 count, then TActReward entries
	/// (u8, u8, u32, u32, u16).
	/// </summary>
	public static IEnumerator LoadActivityData()
	{
		return LoadDataFile(GConst.FILE_NAME_ACT_DATA, true, delegate(ref TByteArray buf)
		{
			mActivityDataDic.Clear();
			int rowNum = Com_Socket.Inst.Get<ushort>(ref buf);
			for (int i = 0; i < rowNum && buf.Index < buf.Size; i++)
			{
				// RewardAy is the last field and starts empty, so this reads the fixed fields only.
				TActivityData actData = Com_Socket.Inst.Get<TActivityData>(new TActivityData(true), ref buf);
				actData.InitRewardAy(Com_Socket.Inst.Get<ushort>(ref buf));
				ReadRows(ref buf, actData.RewardAy);
				mActivityDataDic[actData.ActID] = actData;
			}
		});
	}

	/// <summary>
	/// File "MyCardValue": a u16 count of payment kinds (list index = EDeduction value), then for
	/// each kind a section of (u16 price, u32 value) rows into mMyCardValueDicAy[kind].
	/// </summary>
	public static IEnumerator LoadMyCardValueData()
	{
		return LoadDataFile(GConst.FILE_NAME_MYCARD_DATA, true, delegate(ref TByteArray buf)
		{
			mMyCardValueDicAy.Clear();
			int kindNum = Com_Socket.Inst.Get<ushort>(ref buf);
			for (int i = 0; i < kindNum; i++)
			{
				Dictionary<ushort, uint> valueDic = new Dictionary<ushort, uint>();
				int rowNum = Com_Socket.Inst.Get<ushort>(ref buf);
				for (int j = 0; j < rowNum && buf.Index < buf.Size; j++)
				{
					ushort price = Com_Socket.Inst.Get<ushort>(ref buf);
					valueDic[price] = Com_Socket.Inst.Get<uint>(ref buf);
				}
				mMyCardValueDicAy.Add(valueDic);
			}
		});
	}

	/// <summary>
	/// File "CG": one section of rows into mCGDataDic, key Subject (the character). Row: u8 Subject,
	/// then the variable array CGNoAy: u16 count, then TCGNo entries (u8 CGNo, u16 StrID, u16 AVGNo).
	/// </summary>
	public static IEnumerator LoadCGData()
	{
		return LoadDataFile(GConst.FILE_NAME_CG_DATA, true, delegate(ref TByteArray buf)
		{
			mCGDataDic.Clear();
			int rowNum = Com_Socket.Inst.Get<ushort>(ref buf);
			for (int i = 0; i < rowNum && buf.Index < buf.Size; i++)
			{
				TCGCollect cgData = new TCGCollect(true);
				cgData.Subject = Com_Socket.Inst.Get<byte>(ref buf);
				cgData.InitCGNoAy(Com_Socket.Inst.Get<ushort>(ref buf));
				ReadRows(ref buf, cgData.CGNoAy);
				mCGDataDic[cgData.Subject] = cgData;
			}
		});
	}

	/// <summary>
	/// File "PKAct", two sections: u32 coin prices into mPKActPriceAy ([0] a fight, [1] a reset, [2]
	/// a guild battle), then (u8 wins in a row, u32 score) rows into mPKActScoreDicAy.
	/// </summary>
	public static IEnumerator LoadPKActData()
	{
		return LoadDataFile(GConst.FILE_NAME_PKACT_DATA, true, delegate(ref TByteArray buf)
		{
			mPKActPriceAy = ReadValues<uint>(ref buf);
			mPKActScoreDicAy.Clear();
			int rowNum = Com_Socket.Inst.Get<ushort>(ref buf);
			for (int i = 0; i < rowNum && buf.Index < buf.Size; i++)
			{
				byte winNum = Com_Socket.Inst.Get<byte>(ref buf);
				mPKActScoreDicAy[winNum] = Com_Socket.Inst.Get<uint>(ref buf);
			}
		});
	}

	/// <summary>
	/// File "Exchange_C": one section of TExchangeData rows (u16 Id, u8 GrpID, u16 ResetFlag,
	/// TRewardData GetItem, u8 LimitNum, TExchangeNeedItem[9] {TRewardData Item; u16 Price}, u8
	/// StartYear) into mExchangeDataAy, in file order.
	/// </summary>
	public static IEnumerator LoadExchangeData()
	{
		return LoadDataFile(GConst.FILE_NAME_EXCHANGE_DATA, true, delegate(ref TByteArray buf)
		{
			mExchangeDataAy = ReadRowArray<TExchangeData>(ref buf);
		});
	}

	/// <summary>
	/// File "ExchangeStr", three sections: TTextUshortIdData rows (exchange titles) into
	/// mExchangeStrDataDic, key exchange id; TTwoTextData rows (u16 id, str name, str sprite) of the
	/// fragments into mFragmentStrAy; TTwoTextData rows of the word collections into
	/// mWordCollectStrAy.
	/// </summary>
	public static IEnumerator LoadExchangeStrData()
	{
		return LoadDataFile(GConst.FILE_NAME_EXCHANGESTR_DATA, true, delegate(ref TByteArray buf)
		{
			mExchangeStrDataDic.Clear();
			ReadSection<ushort, TTextUshortIdData>(ref buf, mExchangeStrDataDic);
			mFragmentStrAy = ReadRowArray<TTwoTextData>(ref buf);
			mWordCollectStrAy = ReadRowArray<TTwoTextData>(ref buf);
		});
	}

	/// <summary>
	/// File "Avg", in the layout Scene_AvgEditor.SaveAvgData writes: rows one after another up to
	/// the end of the file, with no row count. Row: u16 avgId, u16 initBgPicId, u16 initBGMId, then
	/// the variable array avgEventAy: u16 count, then TAvgEvent entries (u16 eventId, u16 effId,
	/// i32[3] praAy). Kept in mAvgDataDic by avgId.
	/// </summary>
	public static IEnumerator LoadAvgData()
	{
		return LoadDataFile(GConst.FILE_NAME_AVG_DATA, true, delegate(ref TByteArray buf)
		{
			mAvgDataDic.Clear();
			int rowStart = -1;
			// A tail too short for a row is not read, so it cannot hold the loop.
			while (buf.Index < buf.Size && buf.Index != rowStart)
			{
				rowStart = buf.Index;
				// avgEventAy is the last field and starts empty, so this reads the three ids only.
				TAvgData avgData = Com_Socket.Inst.Get<TAvgData>(new TAvgData(true), ref buf);
				avgData.InitAvgEventAy(Com_Socket.Inst.Get<ushort>(ref buf));
				ReadRows(ref buf, avgData.avgEventAy);
				mAvgDataDic[avgData.avgId] = avgData;
			}
		});
	}

	/// <summary>
	/// File "TextData": sections up to the end of the file, each a u16 row count then TTextData rows
	/// (i32 textId, str), so the story text can hold more than 65535 rows. A row goes to the shard
	/// mTextDataDic[textId % mTextDataDic.Length].
	/// </summary>
	public static IEnumerator LoadTextData()
	{
		return LoadDataFile(GConst.FILE_NAME_TEXT_DATA, true, delegate(ref TByteArray buf)
		{
			for (int i = 0; i < mTextDataDic.Length; i++)
			{
				mTextDataDic[i].Clear();
			}
			int sectionStart = -1;
			while (buf.Index < buf.Size && buf.Index != sectionStart)
			{
				sectionStart = buf.Index;
				int rowNum = Com_Socket.Inst.Get<ushort>(ref buf);
				for (int i = 0; i < rowNum && buf.Index < buf.Size; i++)
				{
					TTextData textData = Com_Socket.Inst.Get<TTextData>(new TTextData(true), ref buf);
					mTextDataDic[textData.textId % mTextDataDic.Length][textData.textId] = textData;
				}
			}
		});
	}

	/// <summary>
	/// The load skeleton of the custom loaders: fetch Data/&lt;name&gt;.jnz, hand its bytes to
	/// aReader, move the update bar when isGoNext.
	/// </summary>
	private static IEnumerator LoadDataFile(string name, bool isGoNext, DataReader aReader)
	{
		WWW www = new WWW(RMSGlobal.GetDataUrl(name + RMSGlobal.DATA_EXT));
		yield return www;

		if (www.error == null && www.bytes != null)
		{
			TByteArray buf = NewDataBuffer(www.bytes);
			aReader(ref buf);
		}
		www.Dispose();

		if (isGoNext)
		{
			UI001_Update.GoNext();
		}
	}

	private static TByteArray NewDataBuffer(byte[] data)
	{
		TByteArray buf = new TByteArray(0);
		buf.Data = data;
		buf.Size = data.Length;
		buf.Index = 0;
		return buf;
	}

	/// <summary>
	/// Reads one section (u16 row count, then rows) into aDic, each row under its first field.
	/// </summary>
	private static void ReadSection<K, V>(ref TByteArray buf, Dictionary<K, V> aDic)
	{
		FieldInfo keyField = typeof(V).GetFields()[0];
		int rowNum = Com_Socket.Inst.Get<ushort>(ref buf);
		for (int i = 0; i < rowNum && buf.Index < buf.Size; i++)
		{
			V row = Com_Socket.Inst.Get<V>(NewRow<V>(), ref buf);
			aDic[(K)keyField.GetValue(row)] = row;
		}
	}

	/// <summary>Reads one section (u16 row count, then rows) into a new array, in file order.</summary>
	private static T[] ReadRowArray<T>(ref TByteArray buf)
	{
		T[] rowAy = new T[Com_Socket.Inst.Get<ushort>(ref buf)];
		for (int i = 0; i < rowAy.Length; i++)
		{
			rowAy[i] = Com_Socket.Inst.Get<T>(NewRow<T>(), ref buf);
		}
		return rowAy;
	}

	/// <summary>Fills the entries of an array already sized by its Init*Ay method.</summary>
	private static void ReadRows<T>(ref TByteArray buf, T[] rowAy)
	{
		for (int i = 0; i < rowAy.Length; i++)
		{
			rowAy[i] = Com_Socket.Inst.Get<T>(rowAy[i], ref buf);
		}
	}

	/// <summary>Reads a u16 count, then that many values of a primitive type.</summary>
	private static T[] ReadValues<T>(ref TByteArray buf)
	{
		T[] valueAy = new T[Com_Socket.Inst.Get<ushort>(ref buf)];
		for (int i = 0; i < valueAy.Length; i++)
		{
			valueAy[i] = Com_Socket.Inst.Get<T>(ref buf);
		}
		return valueAy;
	}

	private static void ReadCardMarkData(ref TByteArray buf)
	{
		mCardMark1DataDic.Clear();
		mCardMark2DataDic.Clear();
		mCardRarityDataDic.Clear();
		mCardExpDataDic.Clear();
		mCardUpdateDataDic.Clear();

		ReadSection<ushort, TCardMark1Data>(ref buf, mCardMark1DataDic);
		ReadSection<ushort, TCardMark2Data>(ref buf, mCardMark2DataDic);
		int rowNum = Com_Socket.Inst.Get<ushort>(ref buf);
		for (int i = 0; i < rowNum && buf.Index < buf.Size; i++)
		{
			byte rarity = Com_Socket.Inst.Get<byte>(ref buf);
			mCardRarityDataDic[rarity] = Com_Socket.Inst.Get<int>(ref buf);
		}
		rowNum = Com_Socket.Inst.Get<ushort>(ref buf);
		for (int i = 0; i < rowNum && buf.Index < buf.Size; i++)
		{
			ushort lv = Com_Socket.Inst.Get<ushort>(ref buf);
			mCardExpDataDic[lv] = Com_Socket.Inst.Get<int>(ref buf);
		}
		ReadSection<ushort, TCardUpdateData>(ref buf, mCardUpdateDataDic);
	}

	private static void SetIdRange(ushort id, ref ushort minId, ref ushort maxId)
	{
		if (minId == 0 || id < minId)
		{
			minId = id;
		}
		if (id > maxId)
		{
			maxId = id;
		}
	}
}
