/*
 * Shows the player's stats, stat bonuses, level progress and head image, and sells a gem-priced
 * change of name and birthday. The edit flow runs from the B_ChgName confirm box to OpenEdit. The
 * month and day pickers and the inputs then drive ChkInput, which enables OK. B_Confirm checks
 * names against the dirty-name list and asks again, and ChangeName sends the DecGem request. The
 * public ChgHeadTex and UpdateNameBirth refresh parts of the screen after those changes.
 */
using UnityEngine;

public class UI010_PlayerInfo : UISingleton<UI010_PlayerInfo>
{
	UIInput[] mInput = new UIInput[2];
	UILabel[] mWarnL = new UILabel[2];
	/// <summary>
	/// Index 0 is the month label and index 1 the day label. The edit panel reads both.
	/// </summary>
	UILabel[] mBirthL = new UILabel[2];
	UILabel[] mLabel = new UILabel[11];
	UILabel[] mLabelBonus = new UILabel[6];
	GameObject mEdit;
	GameObject mOKBtn;
	UILabel mLInviteCode;
	UIFilledSprite mFilledSpt;
	UITexture mHeadT;

	void SetMonth()
	{
		// Changing the month clears the day, so the day must be picked again within the new
		// month's range.
		mBirthL[1].text = string.Empty;
		MonoSingleton<UI001_Combobox>.Inst.ShowIntPickerEx(mBirthL[0], ChkBirthday, 1, 12);
	}
	void SetDay()
	{
		// 月份未設定
		if (mBirthL[0].text.Equals(string.Empty))
			return;

		int m = int.Parse(mBirthL[0].text);
		int maxday = 0;
		// Maximum day per month. A month outside 1 to 12 leaves 0, which caps the picker at 0.
		if (m == 1 || m == 3 || m == 5 || m == 7 || m == 8 || m == 10 || m == 12)
			maxday = 31;
		else if (m == 4 || m == 6 || m == 9 || m == 11)
			maxday = 30;
		else if (m == 2)
			maxday = 28;

		MonoSingleton<UI001_Combobox>.Inst.ShowIntPickerEx(mBirthL[1], ChkBirthday, 1, maxday);
	}

	//---ChggeName,Birthday---
	void ChkBirthday(int selected)
	{
		// The picked value is ignored because the picker writes the label itself. This only
		// rechecks the inputs.
		ChkInput();
	}
	void ChangeName()
	{
		// Gems are checked on the client first. Values are pushed in this order: command number,
		// price, both name inputs, month, day. The DecGem message is then sent and a server wait
		// starts.
		if (GData.mRoleData.Gem >= GData.mGemPriceAy[(int)EGemPrice.ChangeName])
		{
			MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)EStdNo.ChangeFamilyName);
			MonoSingleton<Com_Socket>.Inst.Push<uint>((uint)GData.mGemPriceAy[(int)EGemPrice.ChangeName]);
			MonoSingleton<Com_Socket>.Inst.Push<string>(mInput[0].text);
			MonoSingleton<Com_Socket>.Inst.Push<string>(mInput[1].text);
			MonoSingleton<Com_Socket>.Inst.Push<byte>(StringToByte(mBirthL[0].text));
			MonoSingleton<Com_Socket>.Inst.Push<byte>(StringToByte(mBirthL[1].text));
			MonoSingleton<Com_Socket>.Inst.SendMsg(ECmd.Base, (byte)EBaseCmd.DecGem);
			MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(ECmd.Base, (byte)EBaseCmd.DecGem);
		}
		else
			GFunction.ShowMessageBox(ECS.s102);
	}
	void B_Confirm()
	{
		// Both join orders are checked, so a listed word that spans the join in either order is
		// caught, ignoring case. Inputs "ab" and "cd" are checked as "abcd" and "cdab".
		string name1 = mInput[0].text + mInput[1].text;
		string name2 = mInput[1].text + mInput[0].text;

		for (ushort i = 0; i < GData.mDirtyNameDataDic.Count; i++)
		{
			string dirtyName = GFunction.GetDirtyName(i);
			if (name1.IndexOf(dirtyName, System.StringComparison.OrdinalIgnoreCase) >= 0 || name2.IndexOf(dirtyName, System.StringComparison.OrdinalIgnoreCase) >= 0)
			{
				// An empty dirty name matches every string at position 0, so it is skipped.
				if (dirtyName != string.Empty)
				{
					GFunction.ShowMessageBox(GFunction.GetCommStr(ECS.s10063) + dirtyName);
					return;
				}
			}
		}

		MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(string.Format(GFunction.GetCommStr(ECS.s10088), name1, GData.mGemPriceAy[(int)EGemPrice.ChangeName]), ChangeName);
	}
	void OpenEdit()
	{
		GameObjectUtil.SetGobjActive(mOKBtn, false);
		GameObjectUtil.SetGobjActive(mEdit, true);
		ChkInput();
	}
	void B_Cancel()
	{
		GameObjectUtil.SetGobjActive(mEdit, false);
	}
	//---End---

	//---For Edit---
	byte StringToByte(string str)
	{
		// Text that is not a number gives 0. Casting to byte keeps only the low 8 bits, so 300
		// becomes 44.
		int temp = 0;
		bool bResult = int.TryParse(str, out temp);

		if (bResult)
			return (byte)temp;
		else
			return (byte)temp;
	}
	//---End---

	public void ChkInput()
	{
		// OK starts hidden and is shown only if every check below passes.
		GameObjectUtil.SetGobjActive(mOKBtn, false);
		// 名字長度, 警示字串
		for (int i = 0; i < mWarnL.Length; i++)
		{
			mWarnL[i].text = string.Empty;
			// Each name longer than 8 by GetStrLength gets a warning, and the warning keeps OK
			// hidden.
			if (GFunction.GetStrLength(mInput[i].text) > 8)
				mWarnL[i].text = GFunction.GetCommStr(ECS.s10014);
		}

		// 日期天數
		int m = 0;
		if (mBirthL[0].text.Equals(string.Empty))
			return;
		else
			m = int.Parse(mBirthL[0].text);
		int maxday = 0;
		if (m == 1 || m == 3 || m == 5 || m == 7 || m == 8 || m == 10 || m == 12)
			maxday = 31;
		else if (m == 4 || m == 6 || m == 9 || m == 11)
			maxday = 30;
		else if (m == 2)
			maxday = 28;

		// An empty day, or a day past the month's maximum such as the 30th of month 2, keeps OK
		// hidden.
		if (mBirthL[1].text.Equals(string.Empty))
			return;
		else if (int.Parse(mBirthL[1].text) > maxday)
			return;

		for (int i = 0; i < mWarnL.Length; i++)
		{
			if (!mWarnL[i].text.Equals(string.Empty))
				return;
		}

		// Both arrays have two entries, so each name input is checked together with one birthday
		// label.
		for (int i = 0; i < mInput.Length; i++)
		{
			if (mInput[i].text.Equals(string.Empty) || mBirthL[i].text.Equals(string.Empty) || !mWarnL[i].text.Equals(string.Empty))
				return;
		}
		GameObjectUtil.SetGobjActive(mOKBtn, true);
	}

	void Close()
	{
		Show(false);
		// Close reopens menu 0. B_Main returns to the main screen instead.
		MonoSingleton<UI001_Menu>.Inst.OpenMenu(0);
		MonoSingleton<UI010_PlayerInfo>.DestroyInst();
	}
	void Reset()
	{
		/*查詢目前狀態是不是該角色*/
		MonoSingleton<Com_Socket>.Inst.Push<byte>(0);
		MonoSingleton<Com_Socket>.Inst.Push<byte>(0);
		MonoSingleton<Com_Socket>.Inst.Push<ushort>(0);
		MonoSingleton<Com_Socket>.Inst.SendMsg(ECmd.Friend, (byte)EFriend.InviteSetChk);
	}
	void Coupon()
	{
		MonoSingleton<UI010_CashaponList>.Inst.Show(true);
	}
	void ChgHead()
	{
		// The screen is hidden but not destroyed, unlike in Close and B_Main.
		MonoSingleton<UI003_Bag>.Inst.OpenBag(11, EUi.PlayerInfo);
		Show(false);
	}

	void UpdateInfo()
	{
		TRoleData data = GData.mRoleData;
		byte club = GData.mClubSav.CurClub;
		
		mLabel[0].text = data.Liter.ToString();
		mLabel[1].text = data.Tech.ToString();
		mLabel[2].text = data.Art.ToString();
		mLabel[3].text = data.Physic.ToString();
		mLabel[4].text = data.Other.ToString();
		mLabel[5].text = data.Looks.ToString();
		mLabel[6].text = data.FName + data.GName;
		mLabel[7].text = string.Format("{0} 月 {1} 日", data.BMonth, data.BDay);
		mLabel[8].text = GFunction.GetClubName(club);
		mLabel[9].text = data.LV.ToString();
        // The float cast prevents integer division. With Exp 300 and NeedExp 1200, the fill is
        // 0.25 and the label reads "25.00%".
        mFilledSpt.fillAmount = (float)data.Exp / GData.mLvUpDataDic[data.LV].NeedExp;
		mLabel[10].text = (mFilledSpt.fillAmount * 100).ToString("F2") + "%";
		GCardSys.SetTexture(mHeadT, data.HeadTexID, (byte)GData.mRoleData.HeadTexLV, true);

        // 主屬性
        int bonus = 0;
        // Stats 1 to 6 map to bonus labels 0 to 5. A zero bonus leaves its label empty.
        for (int i = 1; i <= 6; i++)
        {
            bonus = GFunction.GetBonusStPower(i);
            if (bonus != 0)
            {
                mLabelBonus[i - 1].text = "(+" + bonus.ToString() + ")";
            }
            else
            {
                mLabelBonus[i - 1].text = string.Empty;
            }
        }
	}

	void B_Main()
	{
		MonoSingleton<UI001_Main>.Inst.Show(true);
		Show(false);
		MonoSingleton<UI010_PlayerInfo>.DestroyInst();
	}

	void B_ChgName()
	{
		MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(string.Format(GFunction.GetCommStr(ECS.s10087), GData.mGemPriceAy[(int)EGemPrice.ChangeName]), OpenEdit);
	}

	protected override void OnLoadComplete()
	{
		for (int i = 0; i < mLabel.Length; i++)
		{
			mLabel[i] = ComponentUtil.GetComponent<UILabel>(ResName + "/G0/L" + i);
		}
        for (int i = 0; i < mLabelBonus.Length; i++)
        {
			// Bonus labels are named "L0-1" to "L5-1", each beside stat label L0 to L5.
			mLabelBonus[i] = ComponentUtil.GetComponent<UILabel>(ResName + "/G0/L" + i + "-1");
        }

		mHeadT = ComponentUtil.GetComponent<UITexture>(ResName + "/S0");
		mFilledSpt = ComponentUtil.GetComponent<UIFilledSprite>(ResName + "/F0");

		AddBtnEvent(ResName + "/B0", "Close");
		AddBtnEvent(ResName + "/B1", "Reset");
		AddBtnEvent(ResName + "/B2", "Coupon");
		AddBtnEvent(ResName + "/B3", "ChgHead");
		AddBtnEvent(ResName + "/B4", "B_ChgName");  //Edit
		AddBtnEvent(ResName + "/Bmain", "B_Main");

		// The warning labels are L2 and L3 in the edit panel; L0 and L1 hold the birthday.
		for (int i = 2; i < mWarnL.Length + 2; i++)
		{
			mWarnL[i - 2] = ComponentUtil.GetComponent<UILabel>(ResName + "/pEditName/L" + i);
			mWarnL[i - 2].text = string.Empty;
		}
		for (int i = 0; i < mBirthL.Length; i++)
		{
			mBirthL[i] = ComponentUtil.GetComponent<UILabel>(ResName + "/pEditName/L" + i);
		}
		for (int i = 0; i < mInput.Length; i++)
		{
			mInput[i] = ComponentUtil.GetComponent<UIInput>(ResName + "/pEditName/I" + i);
		}
		mOKBtn = GameObject.Find(ResName + "/pEditName/B0");
		AddBtnEvent(mOKBtn, "B_Confirm");
		AddBtnEvent(ResName + "/pEditName/B1", "B_Cancel");
		AddBtnEvent(ResName + "/pEditName/L0", "SetMonth");
		AddBtnEvent(ResName + "/pEditName/L1", "SetDay");

		// GameObject.Find cannot find inactive objects. So the panel and its OK button must be
		// looked up while active, and the panel is hidden only after that.
		mEdit = GameObject.Find(ResName + "/pEditName");
		GameObjectUtil.SetGobjActive(mEdit, false);
	}

	protected override void OnShow(bool show)
	{
		if (show) 
		{
			UpdateInfo();
		}

	}


	//------------------------
	//---API

	/// <summary>更換球迷頭像，刷新此處圖像(20171212調整顯示部分至大圖)</summary>
    public void ChgHeadTex()
    {
        GCardSys.SetTexture(mHeadT, GData.mRoleData.HeadTexID, (byte)GData.mRoleData.HeadTexLV, true);
	}

	/// <summary>更換球迷姓名生日成功,重新刷新姓名和生日</summary>
	public void UpdateNameBirth()
	{
		// Closes the edit panel and refreshes only the name and birthday labels.
		GameObjectUtil.SetGobjActive(mEdit, false);
		mLabel[6].text = GData.mRoleData.FName + GData.mRoleData.GName;
		mLabel[7].text = string.Format("{0} 月 {1} 日", GData.mRoleData.BMonth, GData.mRoleData.BDay);
	}
}
