using System;
using System.Runtime.InteropServices;

[Serializable]
public struct TCollectData
{
	public UInt16 id;	//일련번호
	public byte kind;		//타입
	[OBTADORAttribute(UnmanagedType.ByValArray, SizeConst = 10)]
	public UInt16[] cardid;	//카드번호들
	public byte rewardkind;	//보상종류
	public UInt32 pra1;		//보상크기(경험치나 골드 크기), 타입 (상주전문가)
	public UInt32 pra2;		//기타 인자
	
	//초기화하는 콩스틀럭터
	public TCollectData( bool boolFlag)
	{
		id = 0;
		kind = 0;
		// Ten entries, matching SizeConst. A default TCollectData not built through this
		// constructor has cardid null.
		cardid = new UInt16[10];
		rewardkind = 0;
		pra1 = 0;
		pra2 = 0;
	}
};
