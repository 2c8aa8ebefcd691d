// Part of the game server stand-in: copies of the game's own wire structs (src/ComEnum.cs,
// src/TDataStruct.cs, src/API_defineStruct.cs), fields only, kept in the game's field order. They
// stand here while Game.csproj does not build; once it does, this file goes and the project
// references ../../Game.csproj so the layouts stay one. Global namespace, same names as the game's.
using System;

public struct TBagCardData
{
	public ushort cardId;
	public uint cardSNum;
	public ushort mark2id;
	public ushort mark3id;
	public ushort usenum;
	public ushort ranklv;
	public uint exp;
	public byte rank;
	public byte minusCost;

	public TBagCardData(bool boolFlag)
	{
		cardId = 0;
		cardSNum = 0;
		mark2id = 0;
		mark3id = 0;
		usenum = 0;
		ranklv = 0;
		exp = 0;
		rank = 0;
		minusCost = 0;
	}
}

public struct TBagData
{
	public TBagCardData[] CardDataAy;

	public TBagData(bool boolFlag)
	{
		CardDataAy = new TBagCardData[50];
		for (int i = 0; i < CardDataAy.Length; i++)
		{
			CardDataAy[i] = new TBagCardData(true);
		}
	}
}

public struct TRoleBagData
{
	public TBagData[] RoleBagAy;
	public int bagVolume;

	public TRoleBagData(bool boolFlag)
	{
		RoleBagAy = new TBagData[20];
		for (int i = 0; i < RoleBagAy.Length; i++)
		{
			RoleBagAy[i] = new TBagData(true);
		}
		bagVolume = 1;
	}
}

public struct TEqCardData
{
	public TBagCardData[] CardDataAy;
	public byte[] CardOrderAy;

	public TEqCardData(bool boolFlag)
	{
		CardDataAy = new TBagCardData[19];
		for (int i = 0; i < CardDataAy.Length; i++)
		{
			CardDataAy[i] = new TBagCardData(true);
		}
		CardOrderAy = new byte[5];
	}
}

public struct TEqSupportData
{
	public TBagCardData[] supportCardAy;
	public byte[] supportTypeAy;

	public TEqSupportData(bool boolFlag)
	{
		supportCardAy = new TBagCardData[25];
		for (int i = 0; i < supportCardAy.Length; i++)
		{
			supportCardAy[i] = new TBagCardData(true);
		}
		supportTypeAy = new byte[25];
	}
}

public struct TRoleData
{
	public ushort HeadTexID, HeadTexLV;
	public string FName;
	public string GName;
	public ushort SceneNO;
	public uint Exp;
	public ushort LV;
	public ushort CurAct;
	public ushort MaxAct;
	public uint Coin;
	public uint Gem;
	public ushort Date;
	public byte BMonth, BDay;
	public byte ActRec;
	public ushort DateRec;
	public ushort Liter, Tech, Art, Physic, Other, Looks, Ethics;
	public byte Pack;
	public uint Shield;
	public uint[] EgyCard;
	public uint[] DateCard;
	public uint[] PKCard;
	public byte Mail;
	public ushort MaxDate;

	public TRoleData(bool flag)
	{
		HeadTexID = 0;
		HeadTexLV = 0;
		FName = string.Empty;
		GName = string.Empty;
		SceneNO = 0;
		Exp = 0;
		LV = 0;
		CurAct = 0;
		MaxAct = 0;
		Coin = 0;
		Gem = 0;
		Date = 0;
		BMonth = 0;
		BDay = 0;
		ActRec = 0;
		DateRec = 0;
		Liter = 0;
		Tech = 0;
		Art = 0;
		Physic = 0;
		Other = 0;
		Looks = 0;
		Ethics = 0;
		Pack = 0;
		Shield = 0;
		EgyCard = new uint[3];
		DateCard = new uint[2];
		PKCard = new uint[2];
		Mail = 0;
		MaxDate = 0;
	}
}

public struct TRelation
{
	public uint Preference;
	public byte fallInLoveStat;
	public ushort rejectLoveCDSec;
	public ushort SpGiftId1;
	public ushort SpGiftId2;
	public ushort SpGiftId3;
	public byte npcSpStat;
	public byte acceptLove;
}

public struct TAllRelation
{
	public TRelation[] relationAy;

	public TAllRelation(bool flag)
	{
		relationAy = new TRelation[6];
	}
}

public struct TClub
{
	public byte LV;
	public uint EXP;
}

public struct TAllClub
{
	public byte CurClub;
	public byte IsChange;
	public TClub[] ClubData;

	public TAllClub(bool flag)
	{
		CurClub = 0;
		IsChange = 0;
		ClubData = new TClub[10];
	}
}

public struct TExploSav
{
	public ushort Done;
	public ushort CurExpo;
	public ushort ReID;
	public ushort ReExplo;
	public uint ActSN;
}

public struct TRoleMission
{
	public ushort missionId;
	public int[] missionValue;
	public int limitLastTime;
	public bool isNew;

	public TRoleMission(bool flag)
	{
		missionId = 0;
		missionValue = new int[3];
		limitLastTime = 0;
		isNew = false;
	}
}

public struct TAchValueData
{
	public uint[] workCount;
	public uint[] studyCount;
	public uint[] enhanceCount;
	public uint[] rankUpCount;
	public uint[] dateCount;
	public uint[] chatCount;
	public uint[] exploreCount;
	public ushort cardCollectSetNum;
	public ushort[] spDateRec;
	public uint highestCardPower;
	public uint highestCardHp;
	public uint[] getCardRankCount;
	public uint[] getCardRarityCount;
	public byte hiddenEnd;
	public ushort[] pkResultCount;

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

public struct TGuildQuestData
{
	public ushort lovePoint;
	public uint qstTime;
	public bool finishFlag;
	public byte qstKind;
}

public struct TDailyGiftData
{
	public ushort id;
	public byte groupid;
	public byte rewardkind;
	public uint rewardpra1;
	public uint rewardpra2;
}
