using UnityEngine;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// These records are value types holding arrays and strings by reference. Copying a record copies
/// the array reference, so two copies share and change the same array contents.
/// </summary>
[Serializable]
public struct TClub
{
	public	byte		LV;
	public	uint		EXP;
	
	/// <summary>
	/// The bool argument is unused throughout this file. It exists so each struct can have an
	/// explicit initialising constructor; default values leave arrays and strings null.
	/// </summary>
	public TClub(bool flag)
	{
		LV = 0;
		EXP = 0;
	}
}

[Serializable]
public struct TExploSav
{
	public ushort Done;			// 以求子次数
	public ushort CurExpo;		// 目前已進行探索ID
	public ushort ReID;			// 可重新進行探索的ID
	public ushort ReExplo;		// 可重新探索的次數
	public uint ActSN;			// 探索Action的Sequence number
	
	public TExploSav(bool flag)
	{
		Done = 0;
		CurExpo = 0;
		ReID = 0;
		ReExplo = 0;
		ActSN = 0;
	}
	
	public void Clear()
	{
		Done = 0;
		CurExpo = 0;
		ReID = 0;
		ReExplo = 0;
		ActSN = 0;
	}
}

[Serializable]
public struct TExploStr
{
	public ushort ID;
	public string Name;
	public string KingText;
	/// <summary>
	/// Keep the allocated length (10) equal to SizeConst, because fixed-size marshalling expects
	/// exactly that many elements.
	/// </summary>
	[OBTADOR( UnmanagedType.ByValArray, SizeConst = 10 )]
	public TExploContent[] Cotent;
	
	public TExploStr(bool flag)
	{
		ID = 0;
		Name = string.Empty;
		KingText = string.Empty;
		Cotent = new TExploContent[10];
	}
}

[Serializable]
public struct TMainStageBG
{
	public byte Times;
	public string Name;
	
	public TMainStageBG(bool flag)
	{
		Times = 0;
		Name = string.Empty;
	}
}

[Serializable]
public struct TExploContent
{
	public ushort CardID;
	public string Cotent;
	
	public TExploContent(bool flag)
	{
		CardID = 0;
		Cotent = string.Empty;	
	}
}

[Serializable]
public struct TMachine
{
	public byte MachineNO;
	public ushort MachineKey;
	public uint Coupon;
	public uint SN;				// 機台封包的Sequence number
	public byte OnOff;			// 是否開啟(PHP那邊的啟閉狀態)
	
	public TMachine(bool flag)
	{
		MachineNO = 0;
		MachineKey = 0;
		Coupon = 0;
		SN = 0;
		OnOff = 0;
	}
}

[Serializable]
public struct TMachineData
{
	public byte Key;
	public byte Pos;
	public uint SN;							// 機台封包的Sequence num
	public string IconName;
	public string showName;
	public byte Consume;
	public ushort GemCost_1;
	public ushort GemCost_5;
	public ushort GemCost_10;
	public ushort GiftMachineID;					// 可頒布禮包的機制ID
	public byte GiftCoupon;							// 禮包的券
	public byte GiftConsume;						// 禮包的消費
	public byte AvailableY;
	public byte AvailableM;
	public byte AvailableD;
	public byte AvailableT;
	public byte RemoveY;
	public byte RemoveM;
	public byte RemoveD;
	public byte RemoveT;
	public ushort N_Odds;
	public ushort R_Odds;
	public ushort SR_Odds;
	public ushort SSR_Odds;
	public ushort SSSR_Odds;
	/// <summary>
	/// Card list length must stay 50 to match SizeConst and the allocation in the constructor.
	/// </summary>
	[OBTADOR( UnmanagedType.ByValArray, SizeConst = 50 )]
	public ushort[] CardID;
	
	public TMachineData(bool flag)
	{
		Key = 0;
		Pos = 0;
		SN = 0;
		IconName = string.Empty;
		showName = string.Empty;
		Consume = 0;
		GemCost_1 = 0;
		GemCost_5 = 0;
		GemCost_10 = 0;
		GiftMachineID = 0;
		GiftCoupon = 0;
		GiftConsume = 0;
		AvailableY = 0;
		AvailableM = 0;
		AvailableD = 0;
		AvailableT = 0;
		RemoveY = 0;
		RemoveM = 0;
		RemoveD = 0;
		RemoveT = 0;
		N_Odds = 0;
		R_Odds = 0;
		SR_Odds = 0;
		SSR_Odds = 0;
		SSSR_Odds = 0;
		CardID = new ushort[50];
	}
}

[Serializable]
public struct TActivity
{
	public ushort	ActivityID;	// ->原本的公告序號
	public byte		OnOff;		// -> PHP那端的設定開關
	
	public TActivity(bool flag)
	{
		ActivityID = 0;
		OnOff = 0;
	}
}

[Serializable]
public struct TActivityData
{
	public byte IsOpenID;
	public ushort ActID;
	public byte IconID;
	public uint SerialNO;
	
	public byte ActKind;
	[OBTADOR( UnmanagedType.ByValArray, SizeConst = 5 )]
	public uint[] Parameter;
	
	public byte RestrictKind;
	public uint RestrictPara;
	public ushort Leaderboard;		//活動排行榜
	
	/// <summary>
	/// AvailableDate and RemoveDate each hold four bytes, allocated to match SizeConst = 4.
	/// </summary>
	[OBTADOR( UnmanagedType.ByValArray, SizeConst = 4 )]
	public byte[] AvailableDate;
	[OBTADOR( UnmanagedType.ByValArray, SizeConst = 4 )]
	public byte[] RemoveDate;
	
	/// <summary>
	/// Five consume entries, each built with its constructor so no slot holds default field values
	/// from the array allocation.
	/// </summary>
	[OBTADOR( UnmanagedType.ByValArray, SizeConst = 5 )]
	public TRewardData[] ConsumeAy;
	/// <summary>
	/// Has no SizeConst, so its length varies and is set by InitRewardAy.
	/// </summary>
	public TActReward[] RewardAy;
	
	public TActivityData(bool flag)
	{
		IsOpenID = 0;
		ActID = 0;
		IconID = 0;
		SerialNO = 0;
		ActKind = 0;
		Parameter = new uint[5];
		RestrictKind = 0;
		RestrictPara = 0;
		Leaderboard = 0;
		AvailableDate = new byte[4];
		RemoveDate = new byte[4];
		
		ConsumeAy = new TRewardData[5];
		for(int i = 0; i < ConsumeAy.Length; i++){
			ConsumeAy[i] = new TRewardData(true);	
		}
		
		// Starts empty rather than null, so Length can be read before InitRewardAy runs.
		RewardAy = new TActReward[0];
	}
	
	/// <summary>
	/// Replaces any existing rewards with dataNum freshly built entries. Zero gives an empty array,
	/// and a negative count makes the array allocation throw.
	/// </summary>
	public void InitRewardAy(int dataNum)
	{
		RewardAy = new TActReward[dataNum];
		for(int j = 0; j < dataNum; j++){
			RewardAy[j] = new TActReward(true);	
		}
	}
}

[Serializable]
public struct TActReward
{
	public byte	RewardID;
	public byte	RewardKind;
	public uint Low;
	public uint High;
	public ushort RewardBagID;
	
	public TActReward(bool flag)
	{
		RewardID = 0;
		RewardKind = 0;
		Low = 0;
		High = 0;
		RewardBagID = 0;
	}
}

[Serializable]
public struct TRewardBag
{
	public ushort RewardBagID;
	[OBTADOR( UnmanagedType.ByValArray, SizeConst = 5 )]
	public TRewardData[] PrizeAy;
	
	public TRewardBag(bool flag)
	{
		RewardBagID = 0;
		// Five prizes, matching SizeConst; each slot is initialised through TRewardData's
		// constructor.
		PrizeAy = new TRewardData[5];
		for(int i = 0; i < PrizeAy.Length; i++){
			PrizeAy[i] = new TRewardData(true);	
		}
	}
}

[Serializable]
public struct TBossData
{
	//boss server使用
	public uint PlayerID;
	
	public ushort BossID;
	public ushort BossSN;
	
	//StatusRelate
	public ushort BossLV;
	public uint BossMaxHP;
	public uint BossNowHP;
	public ushort RemainSecs;
	
	public TBossData(bool flag)
	{
		PlayerID = 0;
		
		BossID = 0;
		BossSN = 0;
		BossLV = 0;
		BossMaxHP = 0;
		BossNowHP = 0;
		RemainSecs = 0;
	}
}

[Serializable]
public struct TGuildWarData
{
	public uint GuildID;				// 公會ID
	public byte Rank;					// 打王排行ID
	public uint FrontScore;				// 前鋒分數
	public uint InnerScore;				// 中衛分數
	public uint BackScore;				// 後衛分數
	
	public TGuildWarData(bool flag)
	{
		GuildID = 0;
		Rank = 0;
		FrontScore = 0;
		InnerScore = 0;
		BackScore = 0;
	}
}

[Serializable]
public struct TRank
{
	public ushort Rank;					// 目前排名
	public uint Score;					// 玩家本身成績分數
	public uint ID;						// 玩家id
	public ushort TexID;				// 頭像ID
	public ushort TexLV;				// 頭像等級
	
	public TRank(bool flag)
	{
		Rank = 0;
		Score = 0;
		ID = 0;
		TexID = 0;
		TexLV = 0;
	}
}

[Serializable]
public struct TGuildRank
{
	public ushort Rank;					// 目前排名
	public uint Score;					// 公會總分
	public uint GuildID; 				// 公會ID
	public ushort IconID; 				// 公會圖示
	
	public TGuildRank(bool flag)
	{
		Rank = 0;
		Score = 0;
		GuildID = 0;
		IconID = 0;
	}
}

[Serializable]
public struct TGuildMemberScore
{
	public uint Score;					// 個人對公會貢獻
	public byte Rank;					// 個人排名
	public uint ID;						// 玩家ID
	public ushort TexID;				// 頭像ID
	public ushort TexLV;				// 頭像等級
	public byte OnlineStat;				// 在線狀態
	
	public TGuildMemberScore(bool flag)
	{
		Score = 0;
		Rank = 0;
		ID = 0;
		TexID = 0;
		TexLV = 0;
		OnlineStat = 0;
	}
}

[Serializable]
public struct TGemPriceData
{
	public ushort Shield;
	public ushort Act20;
	public ushort Act50;
	public ushort Act100;
	public ushort Date1;
	public ushort Date100;
	
	public  TGemPriceData( bool flag )
	{
		Shield = 0;
		Act20 = 0;
		Act50 = 0;
		Act100 = 0;
		Date1 = 0;
		Date100 = 0;
	}
}

[Serializable]
public struct TRoleMission
{
	//伺服器結構
	public ushort missionId;						//user id command id
	public int[] missionValue;
	public int limitLastTime;
	public bool isNew;
	
	/// <summary>
	/// The flag argument is never read. It only gives the struct a constructor that allocates the
	/// array, since default(TRoleMission) leaves missionValue null.
	/// </summary>
	public TRoleMission(bool flag)
	{
		missionId = 0;
		// Exactly three values. Clear relies on this length and reallocates when it differs.
		missionValue = new int[3];
		for(int i = 0; i < 3; ++i)
			missionValue[i] = 0;
		limitLastTime = 0;
		isNew = false;
	}
	
	/// <summary>
	/// missionValue must already be non-null here, as with the bool constructor, because its Length
	/// is read before any reallocation. It is only reallocated when the length is not 3.
	/// limitLastTime is left untouched.
	/// </summary>
	public void Clear()
	{
		missionId = 0;
		if(missionValue.Length != 3)
			missionValue = new int[3];
		for(int i = 0; i < 3; ++i)
			missionValue[i] = 0;
		isNew = false;
	}
}

[Serializable]
public struct TPlayerClientCache
{
	public uint plId;
	public string plName;
	
	public TPlayerClientCache(bool boolFlag)
	{
		plId = 0;
		plName = string.Empty;
	}
}

[Serializable]
public struct TFriendClientData
{
	public uint plId;
	public ushort plPic;
	public ushort plPicLv;
	public uint plLevel;
	public byte plOnlineStat;
	public byte sayHelloToday;			//今天有無互動
	public byte tempIdx;
	
	public TFriendClientData(bool boolFlag)
	{
		plId = 0;
		plPic = 0;
		plPicLv = 0;
		// A new friend record starts at level 1, not 0.
		plLevel = 1;
		plOnlineStat = 0;
		sayHelloToday = 0;
		tempIdx = 0;
	}
	
	/// <summary>
	/// Resets plLevel to 1, as the constructor does, not to 0. tempIdx keeps its current value.
	/// </summary>
	public void Clear()
	{
		plId = 0;
		plPic = 0;
		plPicLv = 0;
		plLevel = 1;
		plOnlineStat = 0;
		sayHelloToday = 0;
	}
	
	/// <summary>
	/// Copies field by field into this instance. tempIdx is not copied, so each copy keeps its own
	/// value.
	/// </summary>
	public void Copy(TFriendClientData sourceData)
	{
		plId = sourceData.plId;
		plPic = sourceData.plPic;
		plPicLv = sourceData.plPicLv;
		plLevel = sourceData.plLevel;
		plOnlineStat = sourceData.plOnlineStat;
		sayHelloToday = sourceData.sayHelloToday;
	}
}

[Serializable]
public struct TFriendHelpData
{
	public byte Idx;					//此筆資料對應的OnlineData的Idx
	public uint FriendID;				//幫忙探勘者的ID
	public ushort Pic;					//卡片ID
	public ushort PicLv;				//卡片覺醒數
	public ushort LV;					//卡片等級
	
	public TFriendHelpData(bool boolFlag)
	{
		Idx = 0;
		FriendID = 0;
		Pic = 0;
		PicLv = 0;
		LV = 0;	
	}
}

[Serializable]
public struct THelloData
{
	public byte unReadHelloNum;			//今天沒有讀取的人(應該是玩家在呼叫疑問號時預先傳送的)
	public byte normalHelloPoint;		//打招呼點數
	public byte spHelloPoint;			//要改成接受所有的問候都可以收104
	public byte helloNumToday;			//今天已經打了多少招呼
	
	public THelloData(bool boolFlag)
	{
		unReadHelloNum = 0;
		normalHelloPoint = 0;
		spHelloPoint = 0;
		helloNumToday = 0;
	}
}

#region ARCHIV
[Serializable]
public struct TAchValueData
{
	public uint[] workCount;				// 生產system計數
	public uint[] studyCount;				// 研究所計數
	public uint[] enhanceCount;				// 強化street計數
	public uint[] rankUpCount;				// 轉生次數(判斷涌現index[0])
	public uint[] dateCount;				// 約會次數
	public uint[] chatCount;				// 對話數量計數
	public uint[] exploreCount;				// 探索platform計數,完成探索計數
	public ushort cardCollectSetNum;			// 套裝收集ok數量計數
	/// <summary>
	/// Seven entries, sized so the layout in the existing comment fits: six mileage slots plus one
	/// unlock slot.
	/// </summary>
	public ushort[] spDateRec;					//前六位記約會里程,最後一位記全解鎖
	public uint highestCardPower;
	public uint highestCardHp;				// highest數字取得卡片
	public uint[] getCardRankCount;			// 相異星級取得卡片數
	public uint[] getCardRarityCount;		// 相異稀有度取得卡片數

	public byte hiddenEnd;					// 隱藏結局
	
	//PK記錄
	public ushort[] pkResultCount; 			// denote pk result win and lose
	
	/// <summary>
	/// The array lengths here (19, 12, 2, 3, 6, 6, 2, 7, 5, 5, 2) are the only place their sizes
	/// are set. Code indexing these counters must stay within them.
	/// </summary>
	public TAchValueData(bool boolFlag)
	{
		workCount = new uint[19];
		studyCount = new uint[12];
		enhanceCount = new uint[2];
		rankUpCount = new uint[3];
		dateCount = new uint[6];
		chatCount = new uint[6];
		exploreCount = new uint[2];
		cardCollectSetNum = 0;
		spDateRec = new ushort[7];
		highestCardPower = 0;
		highestCardHp = 0;
		getCardRankCount = new uint[5];
		getCardRarityCount = new uint[5];
		hiddenEnd = 0;
		pkResultCount = new ushort[2];
	}
}
#endregion

[Serializable]
public struct TMailPackgeData
{
	public	byte		idx;
	public	byte		flag;			//0->有東西 1->沒東西
	public	ushort		tilteid;
	public	ushort		Pra1;			//spid,cardiid,actionID
	public	ushort		Pra2;
	public	uint		sn;
	public	ushort		cardid;
	public	ushort		cardlv;

	public TMailPackgeData(bool boolFlag)
	{
		idx = 0;
		flag = 0;
		tilteid = 0;
		Pra1 = 0;
		Pra2 = 0;
		sn = 0;
		cardid = 0;
		cardlv = 0;
	}
}

[Serializable]
public struct TMailMsgData
{
	public	byte		idx;
	public	byte		flag;			//0->有東西 1->沒東西
	public	string	tilte;
	public	uint		sn;
	public	uint		msgerid;
	public	ushort		plPic;
	public	ushort		plLv;

	public TMailMsgData(bool boolFlag)
	{
		idx = 0;
		flag = 0;
		tilte = string.Empty;
		sn = 0;
		msgerid = 0;
		plPic = 0;
		plLv = 0;
	}
}

#region PK
#region common
[Serializable]
public struct TPKRankRoleData
{
	public uint 		pkRank;			//為了記住此玩家之前的名次 	
	public	uint		playerID;
	public	ushort		headID;
	public	ushort		headLv;
	public	ushort		pkPower;
	
	public TPKRankRoleData(bool boolFlag)
	{
		//記下此資訊供分階判斷
		pkRank = 0;
		playerID = 0;
		headID = 0;
		headLv = 0;
		pkPower = 0;
	}
	
	//快取資料管理
	public void Clear()
	{
		pkRank = 0;
		playerID = 0;
		headID = 0;
		headLv = 0;
		pkPower = 0;	
	}
}

[Serializable]
public struct TPkRecordData
{
	public	uint	playerID;
	public	byte	isAtt;
	public	byte 	isWin;
	public	uint	pkRank;
	public	byte	isRankUp;
	public	ushort	headID;
	public	ushort	headLv;
	
	public TPkRecordData(bool boolFlag)
	{
		playerID = 0;
		isAtt = 0;
		isWin = 0;
		pkRank = 0;
		isRankUp = 0;
		headID = 0;
		headLv = 0;
	}
	
	//快取資料管理
	public void Clear()
	{
		playerID = 0;
		isAtt = 0;
		isWin = 0;
		pkRank = 0;
		isRankUp = 0;
		headID = 0;
		headLv = 0;	
	}
}

[Serializable]
public struct TPKRoleData
{
	public byte idx;
	public uint id;
	public ushort plid;
	public ushort pllv;
	public ushort power;
	
	public TPKRoleData(bool boolFlag)
	{
		idx = 0;
		id = 0;
		plid = 0;
		pllv = 0;
		power = 0;
	}
}

[Serializable]
public struct TPKRewardData
{
	public ushort id;
	public ushort cost;
	public byte kind1;
	public uint pra1;
	public uint pra2;
	public byte kind2;
	public uint pra3;
	public uint pra4;
	public byte kind3;
	public uint pra5;
	public uint pra6;

	public TPKRewardData(bool boolFlag)
	{
		id = 0;
		cost = 0;
		kind1 = 0;
		pra1 = 0;
		pra2 = 0;
		kind2 = 0;
		pra3 = 0;
		pra4 = 0;
		kind3 = 0;
		pra5 = 0;
		pra6 = 0;
	}
}
#endregion
#endregion

#region SHOP
[Serializable]
public struct TGemShop
{
	public byte ItemID; 			// 顯示順序
	public ushort GemNum;			// 鑽石數
	public ushort Price;			// 台幣
	public string Currency;			// 幣別
	public ushort Bonus;			// 贈送鑽石
	public string ProductID;		// CP在google market建立的虛擬商品的編號(唯一)
	
	public TGemShop(bool flag)
	{
		ItemID = 0;
		GemNum = 0;
		Price = 0;
		Currency = string.Empty;
		Bonus = 0;
		ProductID = string.Empty;
	}
}
#endregion

#region EXCHANGE
/// <summary>
/// Unlike most records here this one is not marked Serializable.
/// </summary>
public struct TExchangeData
{
	public ushort Id;
	public byte GrpID;
	public ushort ResetFlag;
	public TRewardData GetItem;
	public byte LimitNum;
	public TExchangeNeedItem[] NeedItemAy;
	public byte StartYear;
	
	public TExchangeData(bool boolFlag)
	{
		Id = 0;
		GrpID = 0;
		ResetFlag = 0;
		GetItem = new TRewardData(true);
		LimitNum = 0;
		// Nine needed-item slots, each built through TExchangeNeedItem's constructor.
		NeedItemAy = new TExchangeNeedItem[9];
		for(int i = 0; i < NeedItemAy.Length; i++){
			NeedItemAy[i] = new TExchangeNeedItem(true);
		}
		StartYear = 0;
	}
}
#endregion

#region PK_ACTIVITY
[Serializable]
public struct TPKActRoleData
{
	public	ushort	CardId;
	public	byte	Rank;
	public	ushort	Lv;
	public	ushort	HeadID;
	public	ushort	HeadLv;
	public	uint	PlayerID;

	public TPKActRoleData(bool boolFlag)
	{
		CardId = 0;
		Rank = 0;
		Lv = 0;
		HeadID = 0;
		HeadLv = 0;
		PlayerID = 0;
	}
}

[Serializable]
public struct TPKSetCardData
{
	public	byte	kind;
	public	byte	bagidx;
	public	byte	idx;
	public	ushort	cardid;

	public TPKSetCardData(bool boolFlag)
	{
		kind = 0;
		bagidx = 0;
		idx = 0;
		cardid = 0;
	}
}
#endregion


/// <summary>
/// gsIPList starts as an empty BetterList, never null, when built with this constructor.
/// </summary>
public struct TServerData
{
	public string gsName;
	public BetterList<string> gsIPList;
	
	public TServerData(bool boolFlag)
	{
		gsName = string.Empty;
		gsIPList = new BetterList<string>();	
	}
}

public struct TGuildData
{
	public uint guildID;
	public ushort guildIcon;
	public ushort guildLv;
	public ushort guildMemberNum;
	public string guildName;
	public string guildComment;
	/// <summary>
	/// Three resource values, allocated to match SizeConst.
	/// </summary>
	[OBTADOR( UnmanagedType.ByValArray, SizeConst = 3 )]
	public uint[] guildResAy;
	
	public TGuildData(bool boolFlag)
	{
		guildID = 0;
		guildIcon = 0;
		guildLv = 0;
		guildMemberNum = 0;
		guildName = string.Empty;
		guildComment = string.Empty;
		// Copy below does not touch this array, so after Copy it still refers to this instance's
		// own array.
		guildResAy = new uint[3];
	}
	
	public void Copy(TGuildData sData)
	{
		guildID = sData.guildID;
		guildIcon = sData.guildIcon;
		guildLv = sData.guildLv;
		guildMemberNum = sData.guildMemberNum;
		guildName = sData.guildName;
		guildComment = sData.guildComment;
	}
}

public struct TGuildBuildRoleData
{
	public byte buildLv;				// 建築等級
	public uint buildTimeSec;			// 建築完工的剩餘時間(client only)
	
	public TGuildBuildRoleData(bool boolFlag)
	{
		buildLv = 0;
		buildTimeSec = 0;	
	}
}

public struct TGuildMemberData
{
	public byte memberIdx;				// 玩家在名單中的位置
	public TFriendClientData commonData;// 玩家普通資訊
	public byte guildRank;				// 公會職務
	public uint sacPoint;				// 貢獻點數
	public uint totalSacPoint;			// 總貢獻度
	
	public TGuildMemberData(bool boolFlag)
	{
		memberIdx = 0;
		commonData = new TFriendClientData(true);
		guildRank = 0;
		sacPoint = 0;
		totalSacPoint = 0;
	}
	
	/// <summary>
	/// commonData is a struct field, so Copy runs on this instance's own copy and changes it in
	/// place. totalSacPoint is not taken from sourceData.
	/// </summary>
	public void Copy(TGuildMemberData sourceData)
	{
		memberIdx = sourceData.memberIdx;
		commonData.Copy(sourceData.commonData);
		guildRank = sourceData.guildRank;
		sacPoint = sourceData.sacPoint;
	}
}

public struct TBuildBuffData
{
	public ushort buildID;				// 建築ID
	public uint summTime;				// 啟用時間
	public uint summSN;					// sn,主要是用來分別相同類型建築加成值高低
	
	public TBuildBuffData(bool boolFlag)
	{
		buildID = 0;
		summTime = 0;
		summSN = 0;
	}
	
	public void Clear()
	{
		buildID = 0;
		summTime = 0;
		summSN = 0;	
	}
}

// 公會支線任務玩dialog用結構
public struct TGuildQuestData
{
	public ushort lovePoint;			//愛閾
	public uint qstTime;				//完成任務時，總公會任務達成次數(伺服器竟然用uint當時間?!)
	public bool finishFlag;				//任務完成標誌(done/not done theFlag)
	public byte qstKind;				//任務種類
	
	public TGuildQuestData(bool boolFlag)
	{
		lovePoint = 0;
		qstTime = 0;
		finishFlag = false;
		qstKind = 0;
	}
}

// 拿到的支援裝備資訊結構
public struct TEqSupportData
{
	/// <summary>
	/// supportCardAy and supportTypeAy are paired by index: slot i of each describes the same
	/// entry.
	/// </summary>
	[OBTADOR( UnmanagedType.ByValArray, SizeConst = 25 )]
	public TBagCardData[] supportCardAy;
	
	[OBTADOR( UnmanagedType.ByValArray, SizeConst = 25 )]
	public byte[] supportTypeAy;
	
	/// <summary>
	/// Builds 25 cards and 25 type bytes to match the SizeConst values above. GetData walks both
	/// arrays by their Length, so they must be allocated before it is called.
	/// </summary>
	public TEqSupportData(bool boolFlag)
	{
		supportCardAy = new TBagCardData[25];
		for(int i = 0; i < supportCardAy.Length; i++){
			supportCardAy[i] = new TBagCardData(true);	
		}
		supportTypeAy = new byte[25];
	}
	
	/// <summary>
	/// Reads the card block first and the type block second, so the order of these two loops must
	/// match the order the bytes arrive in aMsg. Each element consumes its own bytes, so changing
	/// either array length shifts every later read.
	/// </summary>
	public void GetData(ref TByteArray aMsg)
	{
		for(int i = 0; i < supportCardAy.Length; i++){
			supportCardAy[i].GetData(ref aMsg);	
		}
		
		for(int j = 0; j < supportTypeAy.Length; j++){
			supportTypeAy[j] = Com_Socket.Inst.Get<byte>(ref aMsg);		// 装备种类
			// A zero type is replaced by a value cycling 1 to 5 by slot. For example, slot 0
			// becomes 1, slot 4 becomes 5, slot 5 becomes 1 again and slot 12 becomes 3. Nonzero
			// bytes are kept as received.
			if(supportTypeAy[j] == 0){
				//0-1不見了...
				supportTypeAy[j] = (byte)(j%5 +1);
			}
		}	
	}
}

//游戏产品相关的静态数据，设置等
public static class GDefine
{
	/// <summary>
	/// Only the last part of the version; VERSION below is built from it.
	/// </summary>
	public const int VER_CODE = 131;								//版本号的最后值
	public const int GAME_SERVER_PORT = 5169;
	/// <summary>
	/// Derived from VER_CODE. With VER_CODE = 131 this is 10000 + 131 = 10131, so bumping VER_CODE
	/// alone changes VERSION.
	/// </summary>
	public const int VERSION = (10000 + VER_CODE);					//当前版本号	
	///---網址相關
	public static string GAME_SERVER_IP = "203.0.113.10";
	
	public const string WEB_NEWS = "http://game.example/news";
	public const string WEB_OFFICIAL = "http://game.example";
	//問題回報
	public const string WEB_BUG_REPORT = "http://game.example/report";
	//序號系統
	public const string WEB_REWARDINFO = "http://game.example/number";
	//facebook
	public const string WEB_FANS = "https://www.facebook.com/ExampleGameFans";
	//helpk
	public const string WEB_HELP = "http://guide.game.example/";
	//ios市場
	public const string WEB_APPSTORE = "https://itunes.apple.com/tw/app/idYOUR_APP_ID";
	//googleplay
	public const string WEB_GOOGLEPLAY = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME";
	//downloadUpdate
	public const string WEB_APKDOWNLOAD = "http://game.example/download";
	//官網的ranking
	public const string WEB_RANKING = "http://game.example/Ranking";
	//使用契約
	public const string WEB_CONTRACT = "http://portal.game.example/Policy/sk.htm";
	//分享圖片
	public const string FB_PIC = "https://images.game.example/share.png";
	
	/// <summary>
	/// All the build switches below are fixed getters, so changing a build flavour means editing
	/// the returned constant. Code depending on them takes the same branch every run.
	/// </summary>
	public static bool _Debug
	{
		get
		{
			return false;
		}
	}
	
	/// <summary>
	/// Fixed data-load mode; callers branching on it always see Ast.
	/// </summary>
	public static EDataLoadType _LoadType
	{
		get
		{
			return EDataLoadType.Ast;
		}
	}
	
	public static bool _IsLoadFromDisk
	{
		get
		{
			return true;
		}
	}
	public static bool _UseCaching
	{
		get
		{
			return false;
		}
	}
	
	public static bool _IsAPK
	{
		get
		{
			return true;
		}
	}
	
	public static bool _Is168
	{
		get
		{
			return false;
		}
	}
	
	public static bool _IsPlus
	{
		get
		{
			return false;
		}
	}
	
	/// <summary>
	/// Area and platform are fixed constants. Switching region or store means editing these getters
	/// together with the payment and product settings below.
	/// </summary>
	public static EArea _Area
	{
		get
		{
			return EArea.Taiwan;
		}
	}
	
	public static EBuildPlatForm _Platform
	{
		get
		{
			return EBuildPlatForm.Android;
		}
	}
	
	/// <summary>
	/// Chooses the variant by _Is168 first and then by _Debug, giving four possible addresses. With
	/// the current getters (_Is168 false, _Debug false) the last non-debug address is returned.
	/// </summary>
	public static string MoneyURL
	{
		get
		{
			if(_Is168){
				return _Debug?"http://googlemoney1.payment.example/pay168addpoint.aspx":"http://googlemoney.payment.example/pay168addpoint.aspx";			
			}
			
			return _Debug?"http://googlemoney1.payment.example/googleaddpoint.aspx":"http://googlemoney.payment.example/googleaddpoint.aspx";
		}
	}
	
	/// <summary>
	/// Returns a newly allocated array on every get, so callers may keep or change it without
	/// affecting later calls. _Is168 is tested before _IsPlus, so if both were true the first list
	/// would win. Every branch returns five ids in the same order.
	/// </summary>
	public static string[] ProductID
	{
		get
		{
			if(_Is168){
				return new string[] {
				"android.daldario.sakura.dm64",
				"android.daldario.sakura.dm336",
				"android.daldario.sakura.dm540",
				"android.daldario.sakura.dm958",
				"android.daldario.sakura.dm4000"};
			}
			else if(_IsPlus){
				return new string[] {
				"android.dratatra.sakuraplus.dm64",
				"android.dratatra.sakuraplus.dm336",
				"android.dratatra.sakuraplus.dm540",
				"android.dratatra.sakuraplus.dm958",
				"android.dratatra.sakuraplus.dm4000"};		
			}
			
			return new string[] {
				"android.dratatra.sakura.dm64",
				"android.dratatra.sakura.dm336",
				"android.dratatra.sakura.dm540",
				"android.dratatra.sakura.dm958",
				"android.dratatra.sakura.dm4000"};
		}
	}
	
	/// <summary>
	/// Depends only on _IsPlus. The _Is168 setting has no effect on which key is returned.
	/// </summary>
	public static string IABPublicKey
	{
		get
		{
			if(_IsPlus){
				return "YOUR_GOOGLE_PLAY_LICENSE_KEY_PLUS";
			}
			
			return "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		}
	}

	/// <summary>
	/// Protocol kind1 values of UI023_BossExplore's requests, which it also passes straight to
	/// StartWaitServer, so they are byte constants. Each is the kind1 of the handler that answers,
	/// as UI004_Explore sends the same requests with literal ids.
	/// </summary>
	public static class EProc
	{
		/// <summary>7,x: the 7,1 battle report every fight waits for.</summary>
		public const byte Battle = 7;
		/// <summary>10,x: explore.</summary>
		public const byte ExploCtrl = 10;
		/// <summary>14,x: revives (14,12 with a continue card, 14,14 with gems).</summary>
		public const byte Role = 14;
		/// <summary>16,x: activities.</summary>
		public const byte OBCtrl = 16;
	}

	/// <summary>
	/// Kind2 values under EProc.OBCtrl.
	/// </summary>
	public enum EOBType
	{
		/// <summary>16,0: back to the activity list (NetMsg_016_000).</summary>
		OB_CtrlEvent = 0,
		/// <summary>16,10: the boss list (NetMsg_016_010).</summary>
		OB_CardEx = 10,
	}

	/// <summary>
	/// Kind2 values under EProc.ExploCtrl, as UI004_Explore sends them.
	/// </summary>
	public enum EExploCtrl
	{
		/// <summary>10,1 u16 explore id: walk one step.</summary>
		ExploGo = 1,
		/// <summary>10,2 u16 explore id: run away.</summary>
		ExploEscape = 2,
		/// <summary>10,5 u16 explore id [u8 helper, u32 helper id]: fight, waits 7,1.</summary>
		ExploFight = 5,
		/// <summary>10,10: the helper list.</summary>
		ExploFriendList = 10,
	}

	/// <summary>
	/// Result byte of a 10,1 explore step, as UI004_Explore.DealMsg reads the same results. Boss
	/// and Reset have no counterpart there; their values are not fixed by the code and are chosen
	/// after UI004's 9 (draw, no fields).
	/// </summary>
	public enum EExplo
	{
		/// <summary>No fields.</summary>
		Explo = 0,
		/// <summary>5 cards, [u8 help, TFriendHelpData if help is Player], u8 can escape.</summary>
		Battle = 1,
		/// <summary>As Battle.</summary>
		King = 2,
		/// <summary>A card.</summary>
		Card = 3,
		/// <summary>u32 coins.</summary>
		Money = 4,
		/// <summary>No fields (UI004's 6, also without fields).</summary>
		Story = 6,
		/// <summary>No fields.</summary>
		Boss = 10,
		/// <summary>u8 energy still needed.</summary>
		Reset = 11,
		/// <summary>No fields: the activity is closed to the player.</summary>
		Fail = 255,
	}

	/// <summary>
	/// Continue-card bytes of the 14,12 revive, as UI004_Explore sends them (u8 4, u8 1|2, u8 1).
	/// </summary>
	public enum ERvCard
	{
		ERvCard_FightCnt = 1,
		ERvCard_PowerfightCnt = 2,
		ERvCard_Max = 4,
	}

	/// <summary>
	/// Reason byte of the 14,12 revive, as UI004_Explore sends it.
	/// </summary>
	public enum ERebattleReson
	{
		EBR_ReBattle = 1,
	}

	/// <summary>
	/// Revive request values: kind2 of the continue-card revive and the 14,14 item numbers of the
	/// gem revives, as UI004_Explore sends them.
	/// </summary>
	public enum ERole
	{
		/// <summary>14,12: use a continue card.</summary>
		rvUseFightCard = 12,
		/// <summary>Item 16: revive with gems.</summary>
		NewReBattle = 16,
		/// <summary>Item 17: power revive with gems.</summary>
		PowerReBattle = 17,
	}

	/// <summary>
	/// Helper result byte of a battle encounter: 2 is followed by the helper's data, as
	/// UI004_Explore.DealMsg reads it.
	/// </summary>
	public enum EHelpRes
	{
		Player = 2,
	}

	/// <summary>
	/// Activity kinds (TActivityData.ActKind).
	/// </summary>
	public enum EActivityKind
	{
		/// <summary>Kind 1, the boss activity (UI023_BossExplore.SetAct).</summary>
		Boss = 1,
	}

	/// <summary>
	/// Mission condition kinds UI023_BossExplore reports (EMissionCondKind values).
	/// </summary>
	public enum EMissionGoal
	{
		/// <summary>One explore step walked, as UI004_Explore reports it.</summary>
		EMG_GoList = (int)EMissionCondKind.Search,
	}

	/// <summary>
	/// BGM ids passed to AudioSys.PlayMusic(int), so they are int constants.
	/// </summary>
	public static class EAudio
	{
		/// <summary>The BGM UI004_Explore.Finish plays on the way back.</summary>
		public const int Home = 2;
	}
}
