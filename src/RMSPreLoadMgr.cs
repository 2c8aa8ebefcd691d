/*
 * Preloads effects and card pictures through RMS.LoadEx and keeps each loaded object in a static
 * name-keyed cache that lasts until ClearResObjs. Effect and picture IDs are first turned into
 * resource names, and GetResObj then serves the cached objects by those names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RMSPreLoadMgr {
	public static Dictionary<string, Object> mCacheObjDic = new Dictionary<string, Object>();

	/// <summary>
	/// 是否已预加载特效
	/// </summary>
	public static bool ChkLoadedEff(int effId)
	{
		string effname = GFunction.GetEffectName (effId);
		return mCacheObjDic.ContainsKey (effname);
	}

	/// <summary>
	/// 预加载特效
	/// </summary>
	public static IEnumerator PreLoadEffect(int effId)
	{
		string effname = GFunction.GetEffectName (effId);
		yield return PreLoadObj (effname);
	}

	/// <summary>
	/// 预先加载大图
	/// </summary>
	public static IEnumerator PreLoadBigCardTex(ushort cardId, ushort cardRank)
	{
		TCardData cd = GCardSys.GetCardData (cardId);
		// A returned card with cardId 0 marks an unknown card, so nothing is loaded.
		if (cd.cardId == 0) yield break;

		string picName = GCardSys.GetCardPicName (cd.picId, cardRank, true);
		yield return PreLoadObj (picName);
	}

	/// <summary>
	/// 预加载资源
	/// </summary>
	public static IEnumerator PreLoadObj(string resName)
	{
		// Names already cached are not loaded again.
		if (mCacheObjDic.ContainsKey (resName))
						yield break;

		ResObj resObj = new ResObj ();
		yield return MonoSingleton<RMS>.Inst.LoadEx (resName, resObj, null, null);

		mCacheObjDic.Add (resName, resObj.Obj);
		resObj.DelObj ();
	}

	public static Object GetResObj(string resName)
	{
		if (mCacheObjDic.ContainsKey (resName))
			       return mCacheObjDic [resName];
		// Returns null for names never preloaded or already cleared.
		return null;
	}

	public static void ClearResObjs()
	{
		if (mCacheObjDic != null)
			mCacheObjDic.Clear ();
	}
}
