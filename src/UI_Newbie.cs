/*
 * Drives the tutorial overlay for one guide at a time, stepping through the ProgressAy entries of
 * the TNewbieData chosen by Guide. Each NextStep places the arrow and label and sets the shield.
 * Then, by the step's UIPath, it adds nothing, plays an effect, shows a full-screen picture, or
 * copies a live UI object above the shield. Shield clicks page through Text_2 and Text_3 before
 * revealing the copy, and picture clicks page through them and then advance the step. When every
 * step is done, SendMark reports the guide and either chains into the next guide or hides the
 * overlay.
 */
using UnityEngine;
using System;


public class UI_Newbie : UISingleton<UI_Newbie>
{
	ENewbieGuide mNewbieGuide;
	Transform mArrow;
	GameObject mBG;
	GameObject mTemp;
	GameObject mShield;
	GameObject mEftObj;
	UILabel mLabel;
	UITexture mTexture;

	public bool mIsSend = false;
	public int mCurStepNum = 0;

	string mTexName = string.Empty;
	TNewbieData mNewbieData;
	/// <summary>
	/// Raised once when the overlay finishes loading and then cleared, so each subscriber runs at
	/// most once per load.
	/// </summary>
	public event Action mOnLoadCompleteEvent;

	public ENewbieGuide NewbieGuide
	{
		get { return mNewbieGuide; }
	}

	void Awake()
	{
		UiMask = false;
	}

	bool ChkMarkComplete(ushort mark)
	{
		return GMissionMgr.ChkMissionClear(mark);
	}
	
	void SetArrow()
	{
		mArrow.localPosition = new Vector3(mNewbieData.ProgressAy[mCurStepNum].ArrowPosX,
		                                   mNewbieData.ProgressAy[mCurStepNum].ArrowPosY, -6);
		
		mArrow.rotation = Quaternion.Euler(0, 0, mNewbieData.ProgressAy[mCurStepNum].ArrowRotZ);
	}
	
	void SetLabel()
	{		
		mLabel.gameObject.transform.localPosition = new Vector3(mNewbieData.ProgressAy[mCurStepNum].LabelPosX,
		                                                        mNewbieData.ProgressAy[mCurStepNum].LabelPosY, -1);	
		mLabel.text = mNewbieData.ProgressAy[mCurStepNum].Text_1;
	}	
	
	/// <summary>
	/// LockType 1 gives a full-screen shield with BG; any other value leaves only a thin strip at
	/// the top.
	/// </summary>
	bool ChkLock()
	{	
		if(mNewbieData.ProgressAy[mCurStepNum].LockType == 1)
		{
			OpenShield(true);
			return true;
		}
		{
			OpenShield(false);
			return false;
		}
	}
	
	/// <summary>
	/// Example with Text_1 A, Text_2 B and Text_3 C: the label goes A, B, C, and a click on C
	/// reveals the copy. With Text_3 empty it goes A, B, and the next click reveals it. For
	/// StudyWork and Love at step 0, GFunction.ChkNewbie runs instead of the reveal.
	/// </summary>
	void TouchShield()
	{		
		if (mTemp == null)
			return;

		// At Mission step 1, any shield click hands control to GFunction.ChkNewbie before the page
		// checks.
		if(mNewbieGuide == ENewbieGuide.Mission && mCurStepNum == 1)
		{
			GFunction.ChkNewbie();
			return ;
		}
		
		string text_2 = mNewbieData.ProgressAy[mCurStepNum].Text_2;
		string text_3 = mNewbieData.ProgressAy[mCurStepNum].Text_3;
		
		if (string.Equals(text_2, string.Empty))
			return;
		
		if(string.Equals(text_3, string.Empty))  //本层只有一页对话
		{	
			if(mLabel.text.Equals(text_2))
			{
				GameObjectUtil.SetGobjActive(mTemp, true);
				return;
			}
		}
		else //本层有多页对话
		{
			if(mLabel.text.Equals(text_3))
			{
				if (mCurStepNum == 0)
				{
					if (mNewbieGuide == ENewbieGuide.StudyWork || mNewbieGuide == ENewbieGuide.Love)
					{
						GFunction.ChkNewbie();
						return;
					}
				}
				
				GameObjectUtil.SetGobjActive(mTemp, true);
				return;
			}
		}
		
		if(!mLabel.text.Equals(text_2))             
			mLabel.text = text_2;
		else if(!string.Equals(text_3, string.Empty))  // 本层有多页对话
		{
			if(!mLabel.text.Equals(text_3))
			{
				mLabel.text = text_3;
				if (mNewbieGuide != ENewbieGuide.StudyWork && mNewbieGuide != ENewbieGuide.Love)
					GameObjectUtil.SetGobjActive(mTemp, true);
			}
		}
	}
	
	void TouchScreen()
	{				
		if(mCurStepNum >= mNewbieData.ProgressAy.Length)
			return;
		
		string text_2 = mNewbieData.ProgressAy[mCurStepNum].Text_2;
		string text_3 = mNewbieData.ProgressAy[mCurStepNum].Text_3;
		
		// Shows Text_2 and then Text_3, skipping empty ones. A click after the last page advances
		// to the next step.
		if(!string.Equals(text_2, string.Empty) && mLabel.text != (text_2) && mLabel.text != (text_3))
			mLabel.text = text_2;
		else if(!string.Equals(text_3, string.Empty) && mLabel.text != (text_3))
			mLabel.text = text_3;
		else
		{
			mCurStepNum++;
			NextStep();
		}
	}
	
	void OpenBG(bool show)
	{	
		GameObjectUtil.SetGobjActive(mBG, show);
	}
	
	void ShowTexture(bool show)
	{
		GameObjectUtil.SetGobjActive(mTexture.gameObject, show);
	}
	
	bool ChkFinish()
	{	
		return mCurStepNum >= mNewbieData.ProgressAy.Length;
	}

	void SendMark()
	{		
		if (mTemp)
			Destroy(mTemp);

		// Pushes the guide id and sends message 6/1, then marks the guide cleared locally so later
		// ChkMissionClear calls see it.
		MonoSingleton<Com_Socket>.Inst.Push((ushort)mNewbieGuide);

		MonoSingleton<Com_Socket>.Inst.SendMsg(6, 1);

		GMissionMgr.SetMissionMark((ushort)mNewbieGuide, 1);

		// Reward waits for the server reply. Otherwise DrawCard is chained after Story and Date
		// when machine 0 has coupons and bagVolume * 50 exceeds the card count (volume 2 allows at
		// most 99 cards). Reward is chained once the four earlier guides are cleared.
		if (mNewbieGuide == ENewbieGuide.Reward)
		{
			MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(6, 11);
			mIsSend = true;
		}
		else if (GMissionMgr.ChkMissionClear(ENewbieGuide.Story)             && 
		         GMissionMgr.ChkMissionClear(ENewbieGuide.Date)              &&
		         GMissionMgr.ChkMissionClear(ENewbieGuide.DrawCard) == false &&
		         MonoSingleton<UI001_Main>.IsExist                           &&
		         GData.mMachine[0].Coupon > 0                                &&
		         (GData.mRoleBagData.bagVolume * 50) > GFunction.GetBagCardNum())
		{
			if (MonoSingleton<UI001_Main>.Inst.Visible)
			{
				Guide(ENewbieGuide.DrawCard);
			}
		}
		else if (GMissionMgr.ChkMissionClear(ENewbieGuide.Story)    &&
		         GMissionMgr.ChkMissionClear(ENewbieGuide.Date)     && 
		         GMissionMgr.ChkMissionClear(ENewbieGuide.DrawCard) && 
		         GMissionMgr.ChkMissionClear(ENewbieGuide.Finish)   &&
		         GMissionMgr.ChkMissionClear(ENewbieGuide.Reward) == false)
		{
			if (MonoSingleton<UI001_Main>.Inst.Visible)
				Guide(ENewbieGuide.Reward);
		}
		else
		{
			Show(false);
		}
	}
	
	/// <summary>
	/// Invoked after the effect's particle duration. The step was already advanced in the load
	/// callback, so this only reports the guide when that effect was the last step.
	/// </summary>
	void DelEf()
	{
		if (mEftObj)
			Destroy(mEftObj);
		
		if(ChkFinish())
			SendMark();
	}

	protected override void OnLoadComplete() 
	{	
		this.gameObject.GetComponent<UILayer>().Kind = UILayer.LayerKind.Top;     
        
		mLabel = ComponentUtil.GetComponent<UILabel>(ResName + "/Label");
   		
		mArrow = this.gameObject.FindChildGameObjectByName("Arrow").GetComponent<Transform>();
		
		mBG = this.gameObject.FindChildGameObjectByName("BG");
		
		mShield = this.gameObject.FindChildGameObjectByName("Shield");
		AddBtnEvent(mShield.gameObject, "TouchShield");
		
		mTexture = this.gameObject.FindChildGameObjectByName("Pic").GetComponent<UITexture>();
		AddBtnEvent(mTexture.gameObject, "TouchScreen");
		ShowTexture(false);

		if (mOnLoadCompleteEvent != null)
		{
			mOnLoadCompleteEvent();
			mOnLoadCompleteEvent = null;
		}
	}
	
	/// <summary>
	/// Hiding destroys the singleton instance through MonoSingleton.DestroyInst.
	/// </summary>
	protected override void OnShow(bool isShow)
	{
		if (isShow)
		{
			NextStep();
			return ;
		}
		
		MonoSingleton<UI_Newbie>.DestroyInst();
	}

	public void Guide(ENewbieGuide newbieGuide)
	{
		mIsSend = false;
		mNewbieGuide = newbieGuide;
		mCurStepNum = 0;

		if (GData.mNewbieDataDic.ContainsKey((ushort)mNewbieGuide))
		{
			mNewbieData = GData.mNewbieDataDic[(ushort)mNewbieGuide];

			Show(true);
		}
		else
		{
			MonoSingleton<UI_Newbie>.DestroyInst();
		}


	}
	
	public void GuideMission()
	{
		if (GMissionMgr.ChkMissionClear(ENewbieGuide.Mission) == false)
		{
			if(MonoSingleton<UI001_Main>.IsExist && MonoSingleton<UI001_Main>.Inst.Visible)
				Guide(ENewbieGuide.Mission);
		}
	}
	
	public void NextStep()
	{
		if(ChkFinish())
		{			
			SendMark();
			return;
		}
				
		SetArrow();
		SetLabel();
		OnProcess(false);	
		
		var lock_b = ChkLock();
		
		// With an empty path, only Mission and TimeLimit show the picture object, with its texture
		// disabled, so it acts as an invisible click area routed to TouchScreen.
		if (mNewbieData.ProgressAy[mCurStepNum].UIPath.Equals(string.Empty)) //不遮罩也没按钮
		{		
			if(mNewbieGuide == ENewbieGuide.Mission ||
			   mNewbieGuide == ENewbieGuide.TimeLimit)
			{
				mTexture.enabled = false;
				ShowTexture(true);
			}
		}
		else if (mNewbieData.ProgressAy[mCurStepNum].UIPath.Contains("Ef")) 
		{//load特效			
			// Checked before "NW", so a path containing both is treated as an effect. The step
			// advances when loading completes, not on a click.
			MonoSingleton<RMS>.Inst.LoadEx(mNewbieData.ProgressAy[mCurStepNum].UIPath, delegate(UnityEngine.Object obj) {
				
				mEftObj = Instantiate(obj) as GameObject;					
				var parStyle = mEftObj.GetComponent<ParticleSystem>();
				mEftObj.transform.parent = this.gameObject.transform;
				mEftObj.transform.localScale = Vector3.one;
				mEftObj.transform.localPosition = Vector3.zero;
				mEftObj.transform.SetLocalPositionZ(-5);
				
				Invoke("DelEf", parStyle.duration);
				mCurStepNum++;
			});
		

			GameObjectUtil.SetGobjActive(mArrow.gameObject, false);
			GameObjectUtil.SetGobjActive(mLabel.gameObject, false); 		
		}
		else if (mNewbieData.ProgressAy[mCurStepNum].UIPath.Contains("NW")) //遮罩显示大图片
		{	
			var texPath = mNewbieData.ProgressAy[mCurStepNum].UIPath;
			// Reuses the last loaded picture when the path repeats instead of loading it again.
			if (mTexName.Equals(texPath))
			{
				ShowTexture(true);
				OpenShield(true);
			}
			else
			{
				mTexName = texPath;
				MonoSingleton<RMS>.Inst.LoadEx(mTexName, delegate(UnityEngine.Object obj) {
					mTexture.mainTexture = obj as Texture;
					ShowTexture(true);
					OpenShield(true);
				});		
				
			}
		}
		else 
		{	
			ShowTexture(false);
			if (lock_b)
			{
				GameObject targetGobj = GameObject.Find(mNewbieData.ProgressAy[mCurStepNum].UIPath);						
		
				//复制按钮
				if (targetGobj == null)
					return ;
						
				// The copy keeps the target's world position and scale but sits at local z -1
				// under this overlay, where shield clicks do not reach it.
				mTemp = Instantiate(targetGobj) as GameObject;
				mTemp.name = targetGobj.name;
				mTemp.transform.parent = this.gameObject.transform;
				mTemp.transform.position = targetGobj.transform.position;
				mTemp.transform.SetLocalPositionZ(-1);               
				mTemp.transform.localScale = targetGobj.transform.localScale;
				
		
				// While the step still has a Text_2 page, the copy stays hidden until TouchShield
				// reveals it.
				if(!string.Equals(MonoSingleton<UI_Newbie>.Inst.mNewbieData.ProgressAy[MonoSingleton<UI_Newbie>.Inst.mCurStepNum].Text_2, string.Empty))
				{
					GameObjectUtil.SetGobjActive(mTemp, false);
				}
			}
			else
			{
				GameObjectUtil.SetGobjActive(mShield, false);
			}
		}
	}
	
	public void OnProcess(bool show)
	{
		if(ChkFinish())
		{
			SendMark();
			return;
		}
		
		if (mTemp)
			Destroy(mTemp);
		
		GameObjectUtil.SetGobjActive(mArrow.gameObject, !show);
		GameObjectUtil.SetGobjActive(mLabel.gameObject, !show);
		
		OpenBG(!show);
	}
	
	/// <summary>
	/// The shield is always activated: 961 by 641 at y 0 when show is true, otherwise 961 by 75 at
	/// y 285. BG follows show.
	/// </summary>
	public void OpenShield(bool show)
	{
		GameObjectUtil.SetGobjActive(mShield, true);
		if(show)
		{
			mShield.transform.SetLocalPositionY(0);
			mShield.transform.localScale = new Vector3(961.0f, 641.0f, 1.0f);
		}
		else
		{
			mShield.transform.SetLocalPositionY(285);
			mShield.transform.localScale = new Vector3(961.0f, 75.0f, 1.0f);
		}		
		OpenBG(show);
	}	
}
