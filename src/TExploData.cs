using System;
using System.Runtime.InteropServices;

[Serializable]
public struct TExploData
{
	public ushort Id;	
	public string Name;	//탐험이름
	public ushort NeedExplo;	//탐사력 필요량
	public byte NeedEgy;	//에너지 필요량	
	public uint Exp;	//경험치 보상
	public ushort KingId;	//보상 킹 아이디
	public ushort AchiveCard;	//보상 업적 아이디
	[OBTADORAttribute(UnmanagedType.ByValArray, SizeConst = 5)]
	public ushort[] CollectCard;	//수집도감 카드 uint.MaxValue 랜덤일 경우 (0,200)
	
	/// <summary>
	/// The flag is unused. C# structs allow no parameterless constructor, and default(TExploData)
	/// leaves CollectCard null.
	/// </summary>
	public TExploData(bool flag)
	{
		Id = 0;
		Name = string.Empty;
		NeedExplo = 0;
		NeedEgy = 0;
		Exp = 0;
		KingId = 0;
		AchiveCard = 0;
		CollectCard = new ushort[5];
	}
}
