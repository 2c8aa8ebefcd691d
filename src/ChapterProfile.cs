/*
 * Declares enums for step text attributes and camera effects, plus two serializable structs of
 * per-NPC battle test values, the first packed to a fixed byte size.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;
using Debug = UnityEngine.Debug;


/// <summary>
/// 단계 속성을 나타낸다.
/// </summary>
public enum AvtivityStrKind {   
    Name,
    Content,
};

#region Camera Effect

public enum ECamEffect {
    Fade,
    Twirl,
    Vortex
}
#endregion

/// <summary>
/// Test Battle Simulater
/// </summary>
[Serializable, StructLayout(LayoutKind.Sequential, Pack = 1, Size = 17)]
public struct TBattleTest
{

	/// <summary>
	/// Pack = 1 leaves no padding, so this byte plus eight ushorts fill the declared Size of 17
	/// bytes exactly.
	/// </summary>
	public byte         Idx;
	public ushort NPCID;
	public ushort LV;
	public ushort Atk;
	public ushort Def;
	public ushort HP;
	public ushort Hit;
	public ushort Avo;
	public ushort Spd;
}

[Serializable]
public struct TBattleTestInfo
{
	public byte Idx;
	public ushort NPCID;
	public byte AOP;
	public ushort LV;
	public ushort Atk;
	public ushort Def;
	public ushort NowHP;
	public ushort MaxHP;
}
