using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Achievement lists for the achievement screens, built from the Achievement table; GAchMgr answers
/// the questions about a single achievement.
/// </summary>
public static partial class GData
{
	/// <summary>
	/// Sorts the achievements of mAchDataDic into mAchIdCateListAy[1..MAX_ACH_CATE] by cateId, in
	/// id order, and counts the claimed ones of each category into mAchCateFinCount.
	/// </summary>
	public static void LoadAchCate()
	{
		for (int i = 1; i < mAchIdCateListAy.Length; i++)
		{
			mAchIdCateListAy[i].Clear();
		}
		foreach (TAchData achData in mAchDataDic.Values)
		{
			if (achData.cateId >= 1 && achData.cateId < mAchIdCateListAy.Length)
			{
				mAchIdCateListAy[achData.cateId].Add(achData.achId);
			}
		}
		for (int i = 1; i < mAchIdCateListAy.Length; i++)
		{
			mAchIdCateListAy[i].Sort();
			CountAchCateFin(i);
		}
	}

	/// <summary>
	/// Rebuilds mAchIdCateListAy[0]: the achievements that are done and not yet claimed, in id
	/// order.
	/// </summary>
	public static void LoadCanClearAchIdList()
	{
		mAchIdCateListAy[0].Clear();
		foreach (ushort achId in mAchDataDic.Keys)
		{
			if (GAchMgr.ChkAchDone(achId) && !GAchMgr.ChkAchClear(achId))
			{
				mAchIdCateListAy[0].Add(achId);
			}
		}
		mAchIdCateListAy[0].Sort();
	}

	/// <summary>
	/// An achievement claimed (17,1): recounts the claimed ones of its category and takes it off the
	/// claimable list.
	/// </summary>
	public static void RefreshClearAch(ushort achId)
	{
		mAchIdCateListAy[0].Remove(achId);
		if (mAchDataDic.ContainsKey(achId))
		{
			int cateId = mAchDataDic[achId].cateId;
			if (cateId >= 1 && cateId < mAchIdCateListAy.Length)
			{
				CountAchCateFin(cateId);
			}
		}
	}

	private static void CountAchCateFin(int cateId)
	{
		int finNum = 0;
		for (int i = 0; i < mAchIdCateListAy[cateId].Count; i++)
		{
			if (GAchMgr.ChkAchClear(mAchIdCateListAy[cateId][i]))
			{
				finNum++;
			}
		}
		mAchCateFinCount[cateId] = finNum;
	}
}
