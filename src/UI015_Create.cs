/*
 * Runs the new-character screen as three pages, shown one at a time: name and birthday entry, a
 * nine-question quiz, and a summary that sends everything to the server. NextPage moves forward by
 * raising mPage, starting a story sequence and hiding the screen. When the screen is shown again,
 * OnShow calls SetPage with the stored page, so mPage must be set before hiding. ChkInput controls
 * the first page's button, the quiz fills six scores in mQstPoint, and DoOk pushes the collected
 * values in a fixed order before one send.
 */
using System;
using UnityEngine;
public class UI015_Create : UISingleton<UI015_Create>
{
    enum Page
    {
        Info,
        Ques,
        Data,
    }

    Page mPage;
    /// <summary>
    /// One root per page, indexed by the enum value, so there are three slots, for Info, Ques and
    /// Data; they are filled from G0, G1 and G2 on load.
    /// </summary>
    GameObject[] mPageObj = new GameObject[(int)Page.Data + 1];

    UIInput[] mInput = new UIInput[2];
    UILabel[] mWarnL = new UILabel[2];
    UILabel[] mBirthL = new UILabel[2];
    GameObject mNextBtn;

    /// <summary>
    /// Hides every page root and clears the warnings before showing the chosen page, then runs that
    /// page's setup; entering Ques always rebuilds the question list and resets the scores.
    /// </summary>
    void SetPage(Page page)
    {
        for (int i = 0; i < mPageObj.Length; i++ )
        {
            mPageObj[i].SetActive(false);
        }
        for (int i = 0; i < mWarnL.Length; i++)
        {
            mWarnL[i].text = string.Empty;
        }
        mPage = page;
        mPageObj[(int)page].SetActive(true);
        switch (mPage)
        {
            case Page.Info:
                // The next button stays hidden on the first page until ChkInput finds every field
                // valid.
                mLInviteCode.text = string.Empty;
                mNextBtn.SetActive(false);
                break;
            case Page.Ques:
                SetQst();
                break;
            case Page.Data:
                ShowData();
                break;
        }
    }

    void ServerChkName()
    {
        NextPage();
    }

    public void NextPage()
    {
        // Only Ques and Data start a story sequence here; the matching page is built later, by
        // OnShow, once the screen is shown again.
        mPage = mPage + 1;
        if (mPage == Page.Ques)
        {
            MonoSingleton<UI012_AvgMode>.Inst.SetAvgData(2);
            MonoSingleton<UI012_AvgMode>.Inst.Play(EAvgUiMode.Avg, EUi.Create);
            Show(false);
        }
        else if (mPage == Page.Data)
        {
            MonoSingleton<UI012_AvgMode>.Inst.SetAvgData(3);
            MonoSingleton<UI012_AvgMode>.Inst.Play(EAvgUiMode.Avg, EUi.Create);
            Show(false);
        }
    }

    void SetMonth()
    {
        // The day range depends on the month, so picking a new month discards any chosen day.
        mBirthL[1].text = string.Empty;
        MonoSingleton<UI001_Combobox>.Inst.ShowIntPickerEx(mBirthL[0], ChkBirthday, 1, 12);
    }
    void SetDay()
    {
        // A day can only be picked once a month is set, since the picker's upper bound comes from
        // it; for example, month 4 gives a picker from 1 to 30.
        if (mBirthL[0].text.Equals(string.Empty))
            return;

        int month = int.Parse(mBirthL[0].text);
        int daycount = 0;
        if (month == 1 ||
            month == 3 ||
            month == 5 ||
            month == 7 ||
            month == 8 ||
            month == 10 ||
            month == 12)
        {
            daycount = 31;
        }
        else if (month == 4 ||
                month == 6 ||
                month == 9 ||
                month == 11)
        {
            daycount = 30;
        }
        else if (month == 2)
        {
            daycount = 28;
        }
        MonoSingleton<UI001_Combobox>.Inst.ShowIntPickerEx(mBirthL[1], ChkBirthday, 1, daycount);
    }
    void ChkBirthday(int selected)
    {
        ChkInput();
    }

    void GoToP1()
    {
        // Both orders of the two name parts are checked, so parts "ab" and "cd" are tested as
        // "abcd" and as "cdab"; a false result from either check shows message 10063.
        string name = mInput[0].text + mInput[1].text;
        string reversename = mInput[1].text + mInput[0].text;
        if (!GFunction.ChkDirtyStr(name) || !GFunction.ChkDirtyStr(reversename))
        {
            GFunction.ShowMessageBox(10063);
            return;
        }

        // On confirm, ServerChkName advances straight to the quiz.
        MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(GFunction.GetCommStr(19), ServerChkName);
    }
    public void ChkInput()
    {
        // The button starts hidden and is shown only if every check below passes, so any early
        // return leaves it off.
        GameObjectUtil.SetGobjActive(mNextBtn, false);
        for (int i = 0; i < mWarnL.Length; i++)
        {
            mWarnL[i].text = string.Empty;
            // A part longer than 8 by GetStrLength gets a warning, which later blocks the button.
            if (GFunction.GetStrLength(mInput[i].text) > 8)
            {
                mWarnL[i].text = GFunction.GetCommStr(10014);
            }
        }

        int month = 0;
        if (mBirthL[0].text.Equals(string.Empty))
            return;
        else
            month = int.Parse(mBirthL[0].text);

        // A month outside the listed values leaves daycount at 0, so any picked day then fails the
        // check below.
        int daycount = 0;
        if (month == 1 ||
            month == 3 ||
            month == 5 ||
            month == 7 ||
            month == 8 ||
            month == 10 ||
            month == 12)
        {
            daycount = 31;
        }
        else if (month == 4 ||
                month == 6 ||
                month == 9 ||
                month == 11)
        {
            daycount = 30;
        }
        else if (month == 2)
        {
            daycount = 28;
        }
        {
            if (mBirthL[1].text.Equals(string.Empty))
                return;
            else if (int.Parse(mBirthL[1].text) > daycount)
                return;
        }

        for (int i = 0; i < mWarnL.Length; i++)
        {
            if (!mWarnL[i].text.Equals(string.Empty))
            {
                return;
            }
        }
        // One index serves names, birthday labels and warnings, which relies on all three arrays
        // having two entries.
        for (int i = 0; i < mInput.Length; i++)
        {
            if (mInput[i].text.Equals(string.Empty) ||
                mBirthL[i].text.Equals(string.Empty) ||
                !mWarnL[i].text.Equals(string.Empty))
            {
                return;
            }
        }

        GameObjectUtil.SetGobjActive(mNextBtn, true);
    }

#region Q & A
    GameObject[] mQstBtn = new GameObject[2];
    UILabel[] mQstLabel = new UILabel[3];

    /// <summary>
    /// Question ids still to be answered; the front entry is the one on screen.
    /// </summary>
    BetterList<ushort> mQstList = new BetterList<ushort>();
    /// <summary>
    /// Six scores, each starting at 10 and raised by 10 per answer, so over nine questions one
    /// score can reach at most 100, which fits in a byte.
    /// </summary>
    byte[] mQstPoint;

    void SetQst()
    {
        mQstList.Clear();
        SetQstIDList();
        SetLabel(1);
        mQstPoint = new byte[6];
        for (int i = 0; i < mQstPoint.Length; i++)
        {
            mQstPoint[i] = 10;
        }
    }

    /// <summary>
    /// Fills min..max in order, then swaps each slot with a slot picked by Next(length) over the
    /// whole range; for example, max 9 and min 1 give a shuffled 1 to 9 with no repeats.
    /// </summary>
    int[] GetUnRepeatRandomNumAy(int max, int min)
    {
        int length = max - min + 1;
        int[] unrepeat = new int[length];
        for (int i = 0; i < length; i++)
        {
            unrepeat[i] = min;
            min++;
        }
        for (int i = 0; i < length; i++)
        {
            int rdm = GData.mRandomSeed.Next(length);
            int tempnum = 0;
            tempnum = unrepeat[rdm];
            unrepeat[rdm] = unrepeat[i];
            unrepeat[i] = tempnum;
        }
        return unrepeat;
    }
    void AddQstList(int[] array)
    {
        // Only the first three shuffled values are kept, so the array must hold at least three.
        for (int i = 0; i < 3; i++)
        {
            mQstList.Add((UInt16)array[i]);
        }
    }
    void SetQstIDList()
    {
        {
            int[] array;
            for (int i = 0; i < 3; i++)
            {
                // The calls are (9,1), (18,10) and (27,19), so the list gets three ids from each
                // block of nine, nine in all, grouped by block in that order.
                array = GetUnRepeatRandomNumAy((i + 1) * 9, i * 9 + 1);
                AddQstList(array);
            }
        }
    }
    void SetQstStr(UInt16 key, ref string str1, ref string str2, ref string str3)
    {
        // A missing table or key leaves the caller's empty strings in place.
        if (GData.mCreQstStrDic == null) return;
        if (GData.mCreQstStrDic.ContainsKey(key))
        {
            str1 = GData.mCreQstStrDic[key].Str1;
            str2 = GData.mCreQstStrDic[key].Str2;
            str3 = GData.mCreQstStrDic[key].Str3;
        }
    }
    void SetLabel(int serial)
    {
        string str1 = string.Empty;
        string str2 = string.Empty;
        string str3 = string.Empty;
        // The two buttons show the answers, and the label above them shows the question, numbered
        // by serial.
        SetQstStr(mQstList[0], ref str1, ref str2, ref str3);
        mQstLabel[0].text = str2;
        mQstLabel[1].text = str3;
        mQstLabel[2].text = serial + "." + str1;
    }
    void NextQst(GameObject obj)
    {
        if (mQstBtn[0].gameObject == obj)
        {
            // GetQstData returns a 1-based score index for the chosen answer: true is passed for
            // the first button and false otherwise.
            mQstPoint[GFunction.GetQstData(mQstList[0], true) - 1] += 10;
        }
        else
        {
            mQstPoint[GFunction.GetQstData(mQstList[0], false) - 1] += 10;
        }
        mQstList.RemoveAt(0);
        if (mQstList.Count == 0)
        {
            NextPage();
        }
        else
        {
            // Serial is the number of answered questions plus one; after the first answer eight
            // remain, which gives 2.
            SetLabel(9 - mQstList.Count + 1);
        }
    }
#endregion

#region DATA
    UILabel[] mDataLabel = new UILabel[9];
    UILabel mLInviteCode;

    void ShowData()
    {
        // Data labels 3 to 8 hold the six scores, and label 2 formats month and day through common
        // string 17.
        mDataLabel[0].text = mInput[0].text;
        mDataLabel[1].text = mInput[1].text;
        mDataLabel[2].text = string.Format(GFunction.GetCommStr(17),
                                            mBirthL[0].text,
                                            mBirthL[1].text);
        for (int i = 0; i < mQstPoint.Length; i++)
        {
            mDataLabel[3 + i].text = mQstPoint[i].ToString();
        }
    }

    /// <summary>
    /// A failed parse leaves num at 0, and both paths return num cast to byte, so unparsable text
    /// becomes 0.
    /// </summary>
    byte StringToByte(string str)
    {
        int num = 0;
        bool res = int.TryParse(str, out num);
        if (res)
            return (byte)num;

        return (byte)num;
    }
    void DoOk()
    {
        // Fields are pushed in this order: the two name parts, month, day, the six scores, then
        // the invite code only if it was filled in; SendMsg(2, 2) sends them together.
        MonoSingleton<Com_Socket>.Inst.Push<string>(mInput[0].text);
        MonoSingleton<Com_Socket>.Inst.Push<string>(mInput[1].text);
        MonoSingleton<Com_Socket>.Inst.Push<byte>(StringToByte(mBirthL[0].text));
        MonoSingleton<Com_Socket>.Inst.Push<byte>(StringToByte(mBirthL[1].text));
        for (int i = 0; i < mQstPoint.Length; i++)
        {
            MonoSingleton<Com_Socket>.Inst.Push<byte>(mQstPoint[i]);
        }
        if (mLInviteCode.text != string.Empty)
        {
            MonoSingleton<Com_Socket>.Inst.Push<string>(mLInviteCode.text);
        }
        MonoSingleton<Com_Socket>.Inst.SendMsg(2, 2);
    }
    void AskBack()
    {
        MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(GFunction.GetCommStr(22), BackQues);
    }
    void BackQues()
    {
        // Going back regenerates the questions and resets the scores to 10; earlier answers are
        // not restored.
        SetPage(Page.Ques);
    }
#endregion

    protected override void OnLoadComplete()
    {
        for (int i = 0; i < mPageObj.Length; i++)
        {
            mPageObj[i] = GameObject.Find("UI015_Create/G" + i);
        }
        mPage = Page.Info;

        // The warning labels are L2 and L3 of the first page, offset by two so they land in slots
        // 0 and 1.
        for (int i = 2; i < mWarnL.Length + 2; i++)
        {
            mWarnL[i - 2] = ComponentUtil.GetComponent<UILabel>("UI015_Create/G0/L" + i);
        }
        for (int i = 0; i < mBirthL.Length; i++)
        {
            // L0 and L1 are also wired as buttons below, where they open the month and day
            // pickers.
            mBirthL[i] = ComponentUtil.GetComponent<UILabel>("UI015_Create/G0/L" + i);
        }
        for (int i = 0; i < mInput.Length; i++)
        {
            mInput[i] = ComponentUtil.GetComponent<UIInput>("UI015_Create/G0/I" + i);
        }
        AddBtnEvent("UI015_Create/G0/B0", "GoToP1");
        mNextBtn = GameObject.Find("UI015_Create/G0/B0");
        AddBtnEvent("UI015_Create/G0/L0", "SetMonth");
        AddBtnEvent("UI015_Create/G0/L1", "SetDay");

        for (int i = 0; i < mQstBtn.Length; i++)
        {
            // Each answer button's child label fills slot 0 or 1; slot 2 is the question label,
            // set after the loop.
            mQstLabel[i] = ComponentUtil.GetComponent<UILabel>("UI015_Create/G1/B" + i + "/L0");
            AddBtnEvent("UI015_Create/G1/B" + i, "NextQst");
            mQstBtn[i] = GameObject.Find("UI015_Create/G1/B" + i);
        }
        mQstLabel[2] = ComponentUtil.GetComponent<UILabel>("UI015_Create/G1/L0");


        for (int i = 0; i < mDataLabel.Length; i++)
        {
            mDataLabel[i] = ComponentUtil.GetComponent<UILabel>("UI015_Create/G2/G0/L" + i);
        }
        mLInviteCode = ComponentUtil.GetComponent<UILabel>("UI015_Create/G2/I0/Label");
        AddBtnEvent("UI015_Create/G2/B0", "DoOk");
        AddBtnEvent("UI015_Create/G2/B1", "AskBack");

        // With mIOSCheat at 0 in the Japan area, the invite code box is hidden along with two
        // background parts, so it can't be filled in.
        if (GData.mIOSCheat == 0 && GDefine._Area == EArea.Japan)
        {
            GameObjectUtil.SetGobjActive(GameObject.Find("UI015_Create/G2/Back/back02b"), false);
            GameObjectUtil.SetGobjActive(GameObject.Find("UI015_Create/G2/Back/L1_"), false);
            GameObjectUtil.SetGobjActive(GameObject.Find("UI015_Create/G2/I0"), false);
        }
    }

    protected override void OnShow(bool show)
    {
        if (show)
        {
            // Builds whichever page mPage names; this is how a page chosen by NextPage gets set up
            // once the screen is shown again.
            SetPage(mPage);
        }
    }

    public void CloseUI()
    {
        Show(false);
        // The screen is hidden before the singleton instance is destroyed.
        MonoSingleton<UI015_Create>.DestroyInst();
    }
}
