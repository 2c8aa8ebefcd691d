/*
 * Defines act identifiers in hex, so GACT1 (0x10) is 16 and ACT8 is 19.
 */
using UnityEngine;
using Newtonsoft.Json;

public enum ActType
{
	Boss = 0x02,
	ACT1 = 0x03,
	ACT2 = 0x04,
	ACT3 = 0x05,
	ACT4 = 0x06,
	ACT5 = 0x07,
	ACT6 = 0x08,
	ACT7 = 0x09,
	GACT1 = 0x10,
	GACT2 = 0x11,
	GACT3 = 0x12,
	ACT8 = 0x13,
	ACT9 = 0x14,
	ACT10 = 0x15,
}
