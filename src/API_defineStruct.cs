/*
 * Declares fixed-size data records whose fields and inline arrays are laid out for marshaling
 * between managed and unmanaged memory. No StructLayout is given, so C# uses sequential layout,
 * and field order and types decide each byte offset. Each struct has a constructor taking an
 * unused bool flag that allocates every array at its declared SizeConst length, filling nested
 * struct arrays element by element. TBagData, TClubData and TAchData embed other records here, so
 * their constructors call the inner constructors too.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

//----------------------------------------------------------------------------------------------

[System.Serializable]
public struct TAvgEvent
{
	public ushort eventId;
	public ushort effId;

	/// <summary>
	/// ByValArray stores the three ints inline in the record rather than as a pointer, so the
	/// managed array must be exactly SizeConst long for marshaling to succeed.
	/// </summary>
	[MarshalAs( UnmanagedType.ByValArray , SizeConst= 3 )]
	public int[]	praAy;

	/// <summary>
	/// The flag is never read; it only gives the struct a declarable constructor. A default
	/// instance keeps praAy null and is not ready to marshal.
	/// </summary>
	public TAvgEvent(bool boolFlag)
	{
		eventId = 0;
		effId   = 0;
		praAy   = new int[3];
	}
}
//----------------------------------------------------------------------------------------------

//----------------------------------------------------------------------------------------------

[System.Serializable]
public struct TCardMark2Data
{
	public ushort	markId;
	public ushort	picId;
	public ushort	markGroup;
	public ushort	effId1;
	
	/// <summary>
	/// Both parameter arrays hold two ushorts each, so effId1 and effId2 each carry two parameters.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray ,SizeConst = 2)]
	public ushort[]	pra1Ay;
	
	public ushort	effId2;
	
	[MarshalAs(UnmanagedType.ByValArray ,SizeConst = 2)]
	public ushort[]	pra2Ay; 

	public byte	targetKind;
	public byte	useKind;
	public ushort useKindPra;
	public ushort useRate;

	public TCardMark2Data(bool boolFlag)
	{
		markId		= 0;
		picId		= 0;
		markGroup	= 0;
		effId1		= 0;
		pra1Ay		= new ushort[2];

		effId2		= 0;
		pra2Ay		= new ushort[2];

		targetKind	= 0;
		useKind		= 0;
		useKindPra	= 0;
		useRate		= 0;
	}
}
//----------------------------------------------------------------------------------------------

//----------------------------------------------------------------------------------------------

[System.Serializable]
public struct TBagData
{
	/// <summary>
	/// Fifty bag entries are embedded inline, so the record's unmanaged size is fifty times the
	/// size of one TBagCardData.
	/// </summary>
	[MarshalAs( UnmanagedType.ByValArray , SizeConst= 50)]
	public TBagCardData[] CardDataAy;

	public TBagData(bool boolFlag)
	{
		CardDataAy = new TBagCardData[50];
		// Each element is built with its own constructor so that any arrays inside TBagCardData
		// are allocated too, not just the outer array.
		for (int i = 0; i < CardDataAy.Length; i++) 
		{
			CardDataAy[i] = new TBagCardData(true);
		}
	}

	/// <summary>
	/// Resets only cardId in each of the slots and leaves the other fields as they are. It works in
	/// place because indexing a struct array modifies the stored element, and it throws if
	/// CardDataAy is still null.
	/// </summary>
	public void Clear()
	{
		for (int i = 0; i < CardDataAy.Length; i++) 
		{
			CardDataAy[i].cardId = 0;
		}
	}

}
//----------------------------------------------------------------------------------------------


//----------------------------------------------------------------------------------------------

[System.Serializable]
public struct TClubPrizeData
{
	
	[MarshalAs(UnmanagedType.ByValArray ,SizeConst = 2)]
	public ushort[]	PlusValueAy;
	
	public ushort	MinusValue;
	public byte		PrizeKind;
	
	[MarshalAs(UnmanagedType.ByValArray ,SizeConst = 2)]
	public uint[]	PrizePraAy;
	
	public TClubPrizeData(bool boolFlag)
	{
		PlusValueAy	= new ushort[2];
		MinusValue	= 0;
		PrizeKind	= 0;
		PrizePraAy	= new uint[2];
	}
}

[System.Serializable]
public struct TClubData
{
	public ushort ClubID;
	
	[MarshalAs(UnmanagedType.ByValArray ,SizeConst = 2)]
	public byte[] PlusKindAy;
	
	public byte MinusKind;
	
	[MarshalAs(UnmanagedType.ByValArray ,SizeConst = 20)]
	public TClubPrizeData[] PrizeAy;

	public TClubData(bool boolFlag)
	{
		ClubID		= 0;
		PlusKindAy	= new byte[2];
		MinusKind	= 0;
		// Twenty prize slots, each built by its constructor so PlusValueAy and PrizePraAy get
		// their two-element arrays.
		PrizeAy		= new TClubPrizeData[ 20 ];
		for (int i = 0; i < PrizeAy.Length; i++) 
		{
			PrizeAy[i] = new TClubPrizeData(true);
		}
	}
}
//----------------------------------------------------------------------------------------------



//----------------------------------------------------------------------------------------------
[System.Serializable]
public struct TWorkData
{
	public ushort	workId;
	public byte		workCate;
	public byte		needAct;
	public byte		rewardExpMin;
	public byte		rewardExpMax;
	
	/// <summary>
	/// Seven required amounts, one per slot of needStPowerAy.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray ,SizeConst = 7)]
	public int[]	needStPowerAy;
	
	public int		rewardMoney;
	public int		rewardStPower7;
	
	[MarshalAs(UnmanagedType.ByValArray ,SizeConst = 3)]
	public ushort[]	rewardCardIdAy;
	
	public TWorkData(bool boolFlag)
	{
		workId				= 0;
		workCate			= 0;
		needAct				= 0;
		rewardExpMin		= 0;
		rewardExpMax		= 0;
		needStPowerAy		= new int[7];
		rewardMoney			= 0;
		rewardStPower7		= 0;
		rewardCardIdAy		= new ushort[3];
	}
}
//----------------------------------------------------------------------------------------------



//----------------------------------------------------------------------------------------------

[System.Serializable]
public struct TRewardData
{	
	public byte rewardKind;
	[MarshalAs( UnmanagedType.ByValArray , SizeConst= 2)]
	public uint[] rewardPraAy;
	
	public TRewardData(bool flag)
	{
		rewardKind	= 0;
		rewardPraAy = new uint[2];
	}
}

[System.Serializable]
public struct TCondition
{
	public byte condKind;
	[MarshalAs( UnmanagedType.ByValArray , SizeConst= 2)]
	public uint[] praAy;

	public TCondition(bool boolFlag)
	{
		condKind   = 0;
		praAy      = new uint[2];
	}
}


[System.Serializable]
public struct TAchData
{
	public ushort achId;
	public byte cateId;
	public byte isShowBar;
	/// <summary>
	/// This struct is embedded inline, not referenced, so its praAy must be allocated by the
	/// constructor before marshaling.
	/// </summary>
	public TCondition achCond;		// Achievement Requirements
	
	[MarshalAs( UnmanagedType.ByValArray , SizeConst= 3 )]
	public TRewardData[]	achFinRewardAy;	// Reward for finishing achievement.

	public TAchData (bool boolFlag)
	{
		achId				= 0;
		cateId				= 0;
		isShowBar			= 0;
		achCond				= new TCondition( true );
		achFinRewardAy		= new TRewardData[ 3 ];
		// Each of the three rewards is built with its constructor so every rewardPraAy holds
		// exactly two uints.
		for (int i = 0; i < achFinRewardAy.Length; i++) {
			achFinRewardAy[i] = new TRewardData(true);
		}
	}
}
