/*
 * Holds a stage number and its five section records, which the constructor allocates.
 */
using System;
using System.Runtime.InteropServices;

[Serializable]
public struct TMainStage
{
	public ushort StageID;	//스테이지 번호
	[OBTADORAttribute(UnmanagedType.ByValArray, SizeConst = 5)]
	public TMainStageBG[] BG;	//구간
	
	public TMainStage(bool flag)
	{
		StageID = 0;
		BG = new TMainStageBG[5];
	}
}
