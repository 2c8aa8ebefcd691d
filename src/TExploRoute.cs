/*
 * Holds one exploration route: a place data number plus fixed-length position and direction
 * arrays.
 */
using System;
using System.Runtime.InteropServices;

[Serializable]
public struct TExploRoute
{
	public byte ID;	//탐험장소 데이터 번호
	[OBTADORAttribute(UnmanagedType.ByValArray, SizeConst = 30)]
	public short[] Pos;	//위치
	[OBTADORAttribute(UnmanagedType.ByValArray, SizeConst = 7)]
	public short[] Rot;	//방향값 (26단계, 0~180)
	
	public TExploRoute(bool flag)
	{
		ID = 0;
		// Array lengths match each field's SizeConst.
		Pos = new short[30];
		Rot = new short[7];
	}
}
