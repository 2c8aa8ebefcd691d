/*
 * Shows login news one entry at a time, each as scrolling text or as a banner image, cycling with
 * a Next button. OnLoadComplete caches the widgets and snapshots the news IDs from
 * GData.mLoginNewsDic into mShowDataList. OnShow(true) displays the first entry, and each Next
 * click advances with wraparound. OpenNews shows the UI only when the dictionary has entries.
 * ShowNextNews relies on that, since it indexes the list without a length check.
 */
using UnityEngine;

public class UI001_News : UISingleton<UI001_News>
{
	private GameObject mDragBox;
	private UILabel mLblTitle;
	private UILabel mLblInfo;
	private UITexture mImgBanner;
	
	private UIDraggablePanel mPanDrag ;
	private UIPanel mPanInfo;
	private UIPanel mPanBanner;
	
	/// <summary>
	/// News IDs in the dictionary's enumeration order at load time.
	/// </summary>
	private byte[] mShowDataList;
	
	private int mNowNewsIdx;

    public void OpenNews()
    {
        if (GData.mLoginNewsDic.Count > 0)
        {
            Show(true);
        }
    }

	void Update()
	{
		if(mDragBox != null)
		{
			// Keeps the drag box at minus the panel's y. For example, a panel moved to y 120 puts
			// the box at -120.
			TransformUtil.SetLocalPositionY(mDragBox.transform , mPanInfo.transform.localPosition.y * -1);	
		}
	}
	
	private void GetShowData()
	{
		if(GData.mLoginNewsDic.Count == 0)
		{
			mShowDataList = new byte[0];
			return;
		}
		
		mShowDataList = new byte[GData.mLoginNewsDic.Count];
		
		int tmpCounter = 0 ;
		
		foreach(TLoginNewsData tmpData in GData.mLoginNewsDic.Values)
		{
			mShowDataList[tmpCounter] = tmpData.newsId ;
			tmpCounter ++ ;
		}
	}
	
	
	private void ShowNextNews()
	{
		TLoginNewsData tmpNewsData;
		
		byte tmpKey = mShowDataList[mNowNewsIdx];

		if(GData.mLoginNewsDic.ContainsKey(tmpKey))
		{
			tmpNewsData = GData.mLoginNewsDic[tmpKey];
		}
		else
		{
			return;
		}
		
		mLblTitle.text = tmpNewsData.newsTitle;
		
		// Type 0 is text in the scroll panel, reset to the top. Any other type loads newsContent
		// as the banner texture through a coroutine.
		if(tmpNewsData.newsType == 0)
		{
			GameObjectUtil.SetGobjActive(mPanInfo.gameObject , true);
			GameObjectUtil.SetGobjActive(mPanBanner.gameObject , false);
			
			mLblInfo.text = tmpNewsData.newsContent;
			mPanDrag.ResetPosition();
			
			TransformUtil.SetLocalPositionY(mDragBox.transform , 0);
		}
		else
		{
			GameObjectUtil.SetGobjActive(mPanInfo.gameObject , false);
			GameObjectUtil.SetGobjActive(mPanBanner.gameObject , true);
			
			CoroutineManager.StartCoroutineEx(GCardSys.SetTexture(mImgBanner , tmpNewsData.newsContent));
		}
		
		mNowNewsIdx ++ ;
		
		// With 3 IDs the index runs 0, 1, 2 and then wraps back to 0.
		if(mNowNewsIdx >= mShowDataList.Length)
		{
			mNowNewsIdx = 0;
		}
	}
	
	#region UI事件
	
	private void BtnCloseClick()
	{
		Show(false);
		UI001_News.DestroyInst();
	}
	
	private void BtnNextClick()
	{
		ShowNextNews();
	}
	
	#endregion UI事件
	protected override void OnLoadComplete()
	{
		string tmpStr = ResName;
		ComponentUtil.GetComponent<UILayer>(ResName).Kind = UILayer.LayerKind.Top;
		AddBtnEvent(tmpStr + "/btnClose" , "BtnCloseClick");
		AddBtnEvent(tmpStr + "/btnNext" , "BtnNextClick");
		
		mLblTitle = ComponentUtil.GetComponent<UILabel>(ResName + "/grpTitle/lblTitle");
		tmpStr = ResName + "/grpInfo/panInfo";
		mDragBox = GameObject.Find(tmpStr + "/dragBox");
		mLblInfo = ComponentUtil.GetComponent<UILabel>(tmpStr + "/lblInfo");
		mPanDrag = ComponentUtil.GetComponent<UIDraggablePanel>(tmpStr);
		mPanInfo = ComponentUtil.GetComponent<UIPanel>(tmpStr);
		
		tmpStr = ResName + "/grpInfo/panBanner";
		mImgBanner = ComponentUtil.GetComponent<UITexture>(tmpStr + "/imgBanner");
		mPanBanner = ComponentUtil.GetComponent<UIPanel>(tmpStr);

        GetShowData();
	}
	
	protected override void OnShow(bool isShow)
	{
		if(isShow)
		{
			ShowNextNews();
		}
		else
		{
			// On close, the time-limit guide starts only if the daily UI is absent and the
			// tutorial check passes.
			if (!UI001_Daily.IsExist && GFunction.TimeLimitTutorial())
			{
                UI_Newbie.Inst.Guide(ENewbieGuide.TimeLimit);
            }
		}
	}
}
