/*
 * Drives a chapter-select screen with one main story list, one explore list and six side-story
 * lists. OnLoadComplete clones template buttons into each list, using the save progress in
 * GData.mExploSav to decide how many chapters and stages to show. Each button's GameObject name
 * encodes what it opens, and the click handlers (MainCh, ExploCh, StroyCh) parse that name back.
 * They choose a target ExploID and ExploType on UI004_Explore, then show it. FoldOtherSg and
 * FoldOtherCh make the collapsible sections behave as accordions by tracking each tween's open
 * state in a parallel bool array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI004_Story : UISingleton<UI004_Story>
{
	/// <summary>
	/// Open state of each Story0..Story7 section, matched by index to mSgTween.
	/// </summary>
	bool[] mIsPlayed = new bool[8];
	bool mAgain=false;
	/// <summary>
	/// Open state of each explore chapter row, matched by index to mExploCHTween. It is sized in
	/// OnLoadComplete only when the explore section is built.
	/// </summary>
	bool[] mIsPlayedAy;
	/// <summary>
	/// Containers Tween2..Tween7, one per side-story line, indexed like the ChkAcceptLove(i)
	/// checks.
	/// </summary>
	GameObject[] mAfStoryContain = new GameObject[6];
	GameObject mExploChModel=null;
	GameObject mMainChBtn=null,mExploSgBtn=null;
	GameObject mMainChContain=null,mExploChContain=null;
	GameObject[] mProgressLock = new GameObject[7];
	UILabel[] mNameLbl = new UILabel[7];
	UITable mTable0=null,mTable1=null;
	UIButtonTween[] mSgTween = new UIButtonTween[8];
	UIButtonTween[] mExploCHTween=null;

	void CloseUI()
	{
		MonoSingleton<UI001_Main>.Inst.Show(true);
		Show(false);
		MonoSingleton<UI004_Story>.DestroyInst();
	}

	/// <summary>
	/// The name is split on 'y', so "Story3" gives index 3. Sections 0 and 1 always toggle, while
	/// section n≥2 needs ChkAcceptLove(n-2). Other open sections are closed by a reverse play, and
	/// the clicked one flips state. The direction is reset to Toggle after each play so later plays
	/// start from a known mode.
	/// </summary>
	void FoldOtherSg(GameObject go)
	{
		int index=0;
		string[] str=go.name.Split('y');
		if(str.Length>=2)
		{
			int.TryParse(str[1], out index);
		}
		
		if(index>1&&!GFunction.ChkAcceptLove(index-2))
		{
			return;
		}

		for (int i=0; i<mSgTween.Length; ++i)
		{
			if (go != mSgTween[i].gameObject)
			{
				if (mIsPlayed[i])
				{
					mIsPlayed[i] = false;
					mSgTween[i].playDirection = AnimationOrTween.Direction.Reverse;
					mSgTween[i].Play(true);
					mSgTween[i].playDirection = AnimationOrTween.Direction.Toggle;
				}
			}
			else
			{
				if (mIsPlayed[i])
				{
					mSgTween[i].playDirection = AnimationOrTween.Direction.Reverse;
					mIsPlayed[i] = false;
				}
				else
				{
					mIsPlayed[i] = true;
				}
				mSgTween[i].Play(true);
				mSgTween[i].playDirection = AnimationOrTween.Direction.Toggle;
			}			
		}
	}

	/// <summary>
	/// Uses the entry after the last finished main story ID, or the last one once the maximum is
	/// reached. It returns the number before '-' in that entry's name, so "3-2" gives 3. A name
	/// without '-' gives 1, and a non-numeric prefix makes int.Parse throw.
	/// </summary>
	int GetMainChNum()
	{
		TExploData tData=new TExploData(true);
		if(GData.mExploSav[0].Done < GData.mMaxStoryID)
		{
			tData = GFunction.GetExploData((ushort)(GData.mExploSav[0].Done + 1U));
		}
		else
		{
			tData = GFunction.GetExploData(GData.mExploSav[0].Done);
		}
		
		int num = 1;
		string[] arr = tData.Name.Split('-');
		if(arr.Length>=2)
		{
			num = int.Parse(arr[0]);
		}
		
		return num;
	}

	/// <summary>
	/// Example: Done=2165 gives (2165-2000)/80+1 = 3 chapters. At or past the maximum the +1 is
	/// dropped. No progress still shows one chapter.
	/// </summary>
	int GetExploChNum()
	{
		if(GData.mExploSav[1].Done == 0)
		{
			return 1;
		}
		else if(GData.mExploSav[1].Done >= GData.mMaxExploID)
		{
			return (GData.mMaxExploID - 2000)/80;
		}
		else
		{
			return (GData.mExploSav[1].Done - 2000) / 80 + 1;
		}
	}

	/// <summary>
	/// Same as GetMainChNum, but for side-story line idx stored in save slot idx+10. With no
	/// progress it reads the line's first ID from mMinAfID.
	/// </summary>
	int GetStoryChNum(int idx)
	{
		TExploData tData = new TExploData(true);
		if(GData.mExploSav[idx + 10].Done == 0)
		{
			tData = GFunction.GetExploData(GData.mMinAfID[idx]);
		}
		else if(GData.mExploSav[idx + 10].Done < GData.mMaxAfID[idx])
		{
			tData = GFunction.GetExploData((ushort)(GData.mExploSav[idx + 10].Done + 1U));
		}
		else
		{
			tData = GFunction.GetExploData(GData.mExploSav[idx + 10].Done);
		}
		
		int num = 1;
		string[] arr = tData.Name.Split('-');
		if(arr.Length>=2)
		{
			num = int.Parse(arr[0]);
		}
		
		return num;
	}

	/// <summary>
	/// Counts stages reached in the explore line. Example: Done=2029 gives 30.
	/// </summary>
	int GetMaxSg()
	{
		int num = 0;
		if(GData.mExploSav[1].Done == 0)
		{
			num = 1;
		}
		else if (GData.mExploSav[1].Done >= GData.mMaxExploID)
		{
			num = GData.mMaxExploID - 2000;
		}
		else
		{
			num = GData.mExploSav[1].Done - 1999;
		}		
		return num;
	}

	/// <summary>
	/// go.name is the chapter number set in OnLoadComplete. The scan assumes IDs are ordered by
	/// chapter prefix and stops at the first larger prefix. A name without '-' keeps num from the
	/// previous entry.
	/// </summary>
	void MainCh(GameObject go)
	{
		Show(false);
		int index=1;
		int num=1;
		int.TryParse(go.name, out index);
		List<int> lst=new List<int>();
		TExploData tData=new TExploData(true);
		for(int i = GData.mMinStoryID;i <= GData.mMaxStoryID;i ++)
		{
			tData = GFunction.GetExploData((ushort)i);
			string[] arr = tData.Name.Split('-');
			if(arr.Length>=2)
			{
				int.TryParse(arr[0], out num);
			}
			if(index == num)
			{
				lst.Add(i);
			}
			if(index<num)
				break;
		}
		// Defaults to the chapter's last ID, then moves to the first ID not yet done. Example: IDs
		// 105..108 with Done=106 pick 107. lst must be non-empty here, because indexing an empty
		// list throws.
		MonoSingleton<UI004_Explore>.Inst.ExploID = (ushort)(lst[lst.Count-1]);
		foreach(int item in lst)
		{
			if(item > GData.mExploSav[0].Done)
			{
				MonoSingleton<UI004_Explore>.Inst.ExploID = (ushort)item;
				break;
			}
		}

		MonoSingleton<UI004_Explore>.Inst.ExploType = ExploType.Story;
		MonoSingleton<UI004_Explore>.Inst.Show(true);
		GFunction.ChkNewbieProcess();
		MonoSingleton<UI004_Story>.DestroyInst();
	}

	/// <summary>
	/// go.name holds i*80+j*8 from the stage buttons. Example: "32" becomes 2032, and with
	/// Done=2029 it opens 2030, because targets past progress are clamped to the next unplayed ID.
	/// </summary>
	void ExploCh(GameObject go)
	{
		Show(false);
		int index=1;
		int.TryParse(go.name, out index);
		index += 2000;
		if(GData.mExploSav[1].Done == 0)
		{
			MonoSingleton<UI004_Explore>.Inst.ExploID = 2001;
		}
		else if(index > GData.mExploSav[1].Done)
		{
			MonoSingleton<UI004_Explore>.Inst.ExploID =(ushort)(GData.mExploSav[1].Done + 1);
		}
		else
		{
			MonoSingleton<UI004_Explore>.Inst.ExploID = (ushort)index;
		}
		
		MonoSingleton<UI004_Explore>.Inst.ExploType = ExploType.Mission;
		MonoSingleton<UI004_Explore>.Inst.Show(true);
		MonoSingleton<UI004_Story>.DestroyInst();
	}

	/// <summary>
	/// go.name is "line_chapter", as built in OnLoadComplete. The line index j selects both the ID
	/// range mMinAfID[j]..mMaxAfID[j] and save slot j+10. The chapter lookup mirrors MainCh.
	/// </summary>
	void StroyCh(GameObject go)
	{
		Show(false);
		int num=1;
		int index=1;
		int j=0;
		List<int> lst=new List<int>();
		TExploData tData=new TExploData(true);
		string[] str = go.name.Split('_');
		if(str.Length>=2)
		{
			int.TryParse(str[0], out j);
			int.TryParse(str[1], out index);
		}
		for(int i = GData.mMinAfID[j];i <= GData.mMaxAfID[j];i ++)
		{
			tData = GFunction.GetExploData((ushort)i);
			string[] arr = tData.Name.Split('-');
			if(arr.Length>=2)
			{
				int.TryParse(arr[0], out num);
			}
			if(index == num)
			{
				lst.Add(i);
			}
			if(index<num)
				break;
		}
		MonoSingleton<UI004_Explore>.Inst.ExploID = (ushort)(lst[lst.Count-1]);
		// The ExploType value is the line index plus 10, the same offset used for the save slot.
		MonoSingleton<UI004_Explore>.Inst.ExploType = (ExploType)(j + 10);
		foreach(int item in lst)
		{
			if(item > GData.mExploSav[j + 10].Done)
			{
				MonoSingleton<UI004_Explore>.Inst.ExploID = (ushort)item;
				break;
			}
		}
		MonoSingleton<UI004_Explore>.Inst.Show(true);
	}

	/// <summary>
	/// Same accordion logic as FoldOtherSg, over the explore rows, with no unlock check. Null
	/// entries are skipped.
	/// </summary>
	void FoldOtherCh(GameObject go)
	{
		for(int i = 0;i < mExploCHTween.Length;i++)
		{
			if(mExploCHTween[i] != null)
			{
				if(go != mExploCHTween[i].gameObject)
				{
					if(mIsPlayedAy[i])
					{
						mIsPlayedAy[i] = false;
						mExploCHTween[i].playDirection = AnimationOrTween.Direction.Reverse;
						mExploCHTween[i].Play(true);
						mExploCHTween[i].playDirection = AnimationOrTween.Direction.Toggle;
					}
				}
				else
				{
					if(mIsPlayedAy[i])
					{
						mExploCHTween[i].playDirection = AnimationOrTween.Direction.Reverse;
						mIsPlayedAy[i] = false;
					}
					else
					{
						mIsPlayedAy[i] = true;
					}
					mExploCHTween[i].Play(true);
					mExploCHTween[i].playDirection = AnimationOrTween.Direction.Toggle;
				}			
			}
		}
	}

	void OpenUI()
	{
		Show(true);
	}

	/// <summary>
	/// Repositions the outer table after a row's fold tween ends so rows below move to match the
	/// new height.
	/// </summary>
	void OnTweenFinished(UITweener t)
	{
		mTable0.Reposition();
	}

	void OnTableReposition() 
	{ 
		mTable0.Reposition(); 
	}

	protected override void OnLoadComplete() 
	{
		mMainChBtn=GameObjectUtil.FindChildGameObjectByName(gameObject, "MainChBtn");
		mExploChModel=GameObjectUtil.FindChildGameObjectByName(gameObject, "ExploChModel");
		mExploSgBtn=GameObjectUtil.FindChildGameObjectByName(gameObject, "ExploSgBtn");
		mMainChContain=GameObjectUtil.FindChildGameObjectByName(gameObject, "Tween0");
		mExploChContain=GameObjectUtil.FindChildGameObjectByName(gameObject, "Table1");
		mTable0=GameObjectUtil.FindChildGameObjectByName(gameObject, "Table0").GetComponent<UITable>();
		mTable1=mExploChContain.GetComponent<UITable>();
		// Whenever the inner explore table lays out, the outer table is laid out again too.
		mTable1.onReposition=OnTableReposition;
		for(int i = 0;i < mAfStoryContain.Length;i++)
		{
			mAfStoryContain[i]=GameObjectUtil.FindChildGameObjectByName(gameObject, "Tween" + (i + 2));
		}
		for(int i = 1;i <= mNameLbl.Length;i++)
		{
			mNameLbl[i-1]=GameObjectUtil.FindChildGameObjectByName(gameObject, "Name" + i).GetComponent<UILabel>();
			mProgressLock[i-1]=GameObjectUtil.FindChildGameObjectByName(gameObject, "Lock" + i);
		}
		AddBtnEvent(ResName + "/B0", "CloseUI");

		for(int i=0;i<mSgTween.Length;++i)
		{
			mSgTween[i] = GameObjectUtil.FindChildGameObjectByName(gameObject, "Story" + i).GetComponent<UIButtonTween>();
			AddBtnEvent(mSgTween[i].gameObject, "FoldOtherSg");
		}
		
		GameObject obj=null;
		UILabel labelTmp=null;
		int num=GetMainChNum();
		int k=0;
		// Highest chapter is created first, so k places it at the top, with rows 100 units apart.
		for(int i=num-1;i>=0;i--)
		{
			obj= UnityEngine.Object.Instantiate(mMainChBtn) as GameObject;
			GameObjectUtil.SetGobjActive(obj, true);
			obj.name=(i+1).ToString();
			obj.transform.parent=mMainChContain.transform;
			obj.transform.localScale=Vector3.one;
			obj.transform.localPosition=new Vector3(0f, -100*k, 0f);
			k++;
			labelTmp = GameObjectUtil.FindChildGameObjectByName(obj, "L0").GetComponent<UILabel>();
			labelTmp.text = GFunction.GetExploName((ushort)(101 + i));
			AddBtnEvent(obj, "MainCh");
		}
		// The explore section is built only past this main story progress. Otherwise mExploCHTween
		// and mIsPlayedAy stay null.
		if(GData.mExploSav[0].Done >= 1020)
		{
			k=0;
			int num1 = GetExploChNum();
			int num2 = GetMaxSg();
			mNameLbl[0].text = GFunction.GetCommStr(10017);
			GameObjectUtil.SetGobjActive(mProgressLock[0], false);
			GameObject[] objs = new GameObject[num1];
			GameObject[] trans = new GameObject[num1];
			mIsPlayedAy = new bool[num1];
			mExploCHTween = new UIButtonTween[num1];
			for(int i=num1-1;i>=0;i--)
			{
				objs[i] = UnityEngine.Object.Instantiate(mExploChModel) as GameObject;
				GameObjectUtil.SetGobjActive(objs[i], true);
				// Names and positions use k (order from the top), while array slots use i, so slot
				// i holds the row named num1-1-i.
				objs[i].name = k.ToString();
				objs[i].transform.parent = mExploChContain.transform;
				objs[i].transform.localScale = Vector3.one;
				objs[i].transform.localPosition = new Vector3(0f, -100*k, 0f);
				trans[i] = GameObjectUtil.FindChildGameObjectByName(objs[i], "T");
				trans[i].name = "T" + k;
				labelTmp = GameObjectUtil.FindChildGameObjectByName(objs[i], "L0").GetComponent<UILabel>();
				labelTmp.text = GFunction.GetExploName((ushort)(i + 1));
				mExploCHTween[i] = GameObjectUtil.FindChildGameObjectByName(objs[i], "ExploChBtn").GetComponent<UIButtonTween>();
				mExploCHTween[i].name = "ExploChBtn" + k;
				AddBtnEvent(mExploCHTween[i].gameObject, "FoldOtherCh");
				mExploCHTween[i].eventReceiver = gameObject;
				mExploCHTween[i].callWhenFinished = "OnTweenFinished";
				mExploCHTween[i].onFinished = OnTweenFinished; 
				k++;
				int l=0;
				// Finds l, the number of stage buttons, as the highest j+1 with i*80+j*8 below
				// num2. Example: i=0 and num2=30 stop at j=3 (24<30), so l=4, giving buttons named
				// 32, 24, 16 and 8. When none fit, l stays 0 and no buttons are made.
				for(int j=9;j>=0;j--)
				{
					int minIdx = i*80+j*8;
					if(minIdx<num2)
					{
						l=j+1;
						break;
					}
				}
				int m=0;
				for(int j=l;j>0;j--)
				{
					obj=UnityEngine.Object.Instantiate(mExploSgBtn) as GameObject;
					obj.name=(i*80+j*8).ToString();
					obj.transform.parent=trans[i].transform;
					obj.transform.localScale=Vector3.one;
					obj.transform.localPosition=new Vector3(97f, -100*m, 0f);
					m++;
					labelTmp = GameObjectUtil.FindChildGameObjectByName(obj, "L0").GetComponent<UILabel>();
					labelTmp.text = GFunction.GetExploName((ushort)(i*10+j+200));
					AddBtnEvent(obj, "ExploCh");
				}
			}
		}
		
		for(int i=0;i<mAfStoryContain.Length;i++)
		{
			if(GFunction.ChkAcceptLove(i))
			{
				int num1 = GetStoryChNum(i);
				int k1=0;
				int num2=0;
				if(i+1 < 6)
				{
					num2=10097+i;
				}
				else
				{
					num2=10153;
				}
				mNameLbl[i+1].text = GFunction.GetCommStr(num2);
				GameObjectUtil.SetGobjActive(mProgressLock[i+1], false);
				for(int j=num1-1;j>=0;j--)
				{
					obj = UnityEngine.Object.Instantiate(mMainChBtn) as GameObject;
					GameObjectUtil.SetGobjActive(obj, true);
					// Encodes line index and chapter number for StroyCh, for example "2_3".
					obj.name=i+"_"+(j+1);
					obj.transform.parent=mAfStoryContain[i].transform;
					obj.transform.localScale=Vector3.one;
					obj.transform.localPosition=new Vector3(0f, -100*k1, 0f);
					k1++;
					labelTmp = GameObjectUtil.FindChildGameObjectByName(obj, "L0").GetComponent<UILabel>();
					labelTmp.text = GFunction.GetExploName((ushort)(i*100+301+j));
					AddBtnEvent(obj, "StroyCh");
				}
			}
		}
		
		if(!GMissionMgr.ChkMissionClear(201))
		{
			GameObjectUtil.SetGobjActive(mMainChContain, true);
		}
		GFunction.ChkNewbie();
	}

	/// <summary>
	/// Hiding the screen destroys the singleton, so the next open rebuilds every list from the
	/// current save.
	/// </summary>
	protected override void OnShow(bool show) 
	{
		if (!show)
		{
			MonoSingleton<UI004_Story>.DestroyInst();
		}
	}

	public void OpenStory()
	{
		// OpenUI is handed to LoadingEff.LoadingClear as a callback instead of calling Show(true)
		// directly.
		LoadingEff.LoadingClear(OpenUI);
	}
}
