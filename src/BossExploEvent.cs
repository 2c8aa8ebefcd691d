using UnityEngine;

/// <summary>
/// Values run from 0 to 7 with no gaps.
/// </summary>
public enum BossExploEvent
{
	Battle = 0,			// 进入战斗
	Fail = 1,			// 探索失败
	King = 2,			// 国王
	Explo = 3,			// 探索 
	Story = 4,			// 剧情
	Coin = 5,			// 获得金币
	Finish = 6,			// 完成
	Card = 7,			// 获得英雄
}
