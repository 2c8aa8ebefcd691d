/*
 * Shows the cheer activity screen, where the player picks one of up to five cards to back. SetData
 * parses the server's list of cards with their rank and score, the player's current side and
 * whether a change is allowed, then Show(true) runs SetForm to fill the widgets for the selected
 * slot. Slot clicks, the confirmed change, the gem-paid change and the fight button all read the
 * shared list, selected slot and side fields. The change paths send the chosen card's message
 * position and card id to the server. The public ChangeCamp(byte, ushort) stores the new side,
 * clears the score and the change permission, and redraws.
 */
using System.Collections.Generic;
using UnityEngine;

// 為誰應援 - 為誰應援
public class UI025_Cheer : UISingleton<UI025_Cheer>
{
    // 選取框
    private UISprite mSSelected;

    // 角色圖片
    private UITexture mTRole;

    // 角色姓名
    private UILabel mLTitle;

    // 此次應援獲得聲望
    private UILabel mLReputation;

    // 當前排名
    private UILabel mLNowRank;

    // 角色逑語
    private UILabel mLRoleSaying;

    // 應援聲望總數
    private UILabel mLTotalReputation;

    // 當前排名
    private UISprite mSRank;

    // 切換角色
    private UIButton mBtnChange;

    // 活動標題
    private UILabel mLUITitle;

    // 選取框圖片
    private UISprite[] mSSelectedIcon = new UISprite[5];
    
    // 角色圖片
    private UITexture[] mSRoleIcon = new UITexture[5];
    
    // 按鈕
    private UIButton[] mBRole = new UIButton[5];

    // 紀錄陣營
    private byte mCamp;
    /// <summary>
    /// Reputation from this cheer; SetForm shows it only while the player's own side is selected,
    /// and it is reset to 0 after a side change.
    /// </summary>
    private uint mScore;
    /// <summary>
    /// 1 lets the change button appear for other sides; the public ChangeCamp sets it to 0, so only
    /// one change shows per load.
    /// </summary>
    private byte mIsCanChange;

    /// <summary>
    /// 1-based slot shown on screen; when ranks are visible, the list is sorted by rank, so the
    /// slot number is also a rank.
    /// </summary>
    private byte mNowSelectIdx;
    /// <summary>
    /// Set from the first byte of the server data; while true, totals and ranks show "- -" and the
    /// list keeps message order.
    /// </summary>
    private bool mIsBlind;

    // 戰鬥按鈕
    private GameObject mFightBtn;
        
    /// <summary>
    /// Runs after the player confirms in B_Change; it resolves the selected slot to the card's
    /// position in the server message and its card id.
    /// </summary>
    private void ChangeCamp()
    {
        byte idx = mData[mNowSelectIdx - 1].Idx;
        ushort cardId = mData[mNowSelectIdx - 1].CardId;
        // With ranks visible, the slot number is a rank, so the entry whose Rank equals it
        // supplies the message position.
        if (!mIsBlind)
        {
            for (byte i = 0; i < mData.Count; ++i)
            {
                if (mData[i].Rank == mNowSelectIdx)
                {
                    idx = mData[i].Idx;
                    cardId = mData[i].CardId;
                    break;
                }
            }
        }
        
        // An index of 0 means no card was resolved, so nothing is sent.
        if (idx == 0)
        {
            return;
        }
        // Byte message position first, then the ushort card id; this push order is the payload
        // layout of message 16/31.
        MonoSingleton<Com_Socket>.Inst.Push<byte>(idx);
        MonoSingleton<Com_Socket>.Inst.Push<ushort>(cardId);
        MonoSingleton<Com_Socket>.Inst.SendMsg(16, 31);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 31);
    }

    /// <summary>
    /// Asks for confirmation first; ChangeCamp runs only from the dialog's callback.
    /// </summary>
    private void B_Change()
    {
        MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(GFunction.GetCommStr(20156), ChangeCamp);
    }

    /// <summary>
    /// Returns to the activity list and destroys this screen, so the next visit loads fresh through
    /// SetData.
    /// </summary>
    private void B_Back()
    {
        MonoSingleton<UI023_Activity>.Inst.Show(true);
        Show(false);
        MonoSingleton<UI025_Cheer>.DestroyInst();
    }

    /// <summary>
    /// Closes an open boss explore screen as well, then goes to the main screen.
    /// </summary>
    private void B_Main()
    {
        if (MonoSingleton<UI023_BossExplore>.IsExist)
        {
            MonoSingleton<UI023_BossExplore>.Inst.Show(false);
            MonoSingleton<UI023_BossExplore>.DestroyInst();
        }
        
        Show(false);
        MonoSingleton<UI001_Main>.Inst.Show(true);
        MonoSingleton<UI025_Cheer>.DestroyInst();
    }

    // 點擊上陣
    private void B_Fight()
    {
        // Sends no payload; the server is expected to know the player's side already.
        MonoSingleton<Com_Socket>.Inst.SendMsg(16, 32);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(16, 32);
    }

    // 陣營列表
    private struct TCampData
    {
        public ushort CardId;
        public byte Rank;
        public uint Score;
        public byte Idx;

        /// <summary>
        /// The argument is unused; the constructor only sets every field to zero.
        /// </summary>
        public TCampData(bool boolFlag)
        {
            CardId = 0;
            Rank = 0;
            Score = 0;
            Idx = 0;
        }
    }
    
    /// <summary>
    /// Filled by SetData in message order and, when ranks are visible, re-sorted by rank so
    /// position k holds rank k+1.
    /// </summary>
    private List<TCampData> mData = new List<TCampData>();

    /// <summary>
    /// Orders by Rank ascending, so an entry with rank 0 sorts before rank 1; equal ranks return 0.
    /// </summary>
    private static int SortRankList(TCampData p1, TCampData p2)
    {
        // 從小到大排序
        uint idx1 = p1.Rank, idx2 = p2.Rank;
        
        if (idx1 > idx2)
        {
            return 1;
        }

        if (idx1 < idx2)
        {
            return -1;
        }
        return 0;
    }

    // 角色點擊 
    private void RoleClick(object obj)
    {
        string name = ((GameObject) obj).name;
        byte prevIdx = mNowSelectIdx;

        // The five slot buttons share this handler and are told apart only by GameObject name; any
        // other name keeps the current slot.
        switch (name)
        {
            case "btnSel1":
                mNowSelectIdx = 1;
                break;
            case "btnSel2":
                mNowSelectIdx = 2;
                break;
            case "btnSel3":
                mNowSelectIdx = 3;
                break;
            case "btnSel4":
                mNowSelectIdx = 4;
                break;
            case "btnSel5":
                mNowSelectIdx = 5;
                break;
        }

        // A click on a slot with no card restores the previous selection and skips the redraw.
        if (mNowSelectIdx > mData.Count)
        {
            mNowSelectIdx = prevIdx;
            return;
        }
        
        SetForm();
    }


    private void SetForm()
    {
        // Guards slot numbers above the list size, such as a saved selection after the list
        // shrank.
        if (mNowSelectIdx > mData.Count)
        {
            return;
        }
        
        mLUITitle.text = GFunction.GetActivityStr(GData.mNowActId, ActivityStrKind.Name);
        
        TCardData card = GCardSys.GetCardData(mData[mNowSelectIdx - 1].CardId);
        TNpcData npc = GFunction.GetNpcData(card.npcId);
        
        // String keys are oriNpcId*10 for the name and oriNpcId*10 plus the rank for the saying;
        // for oriNpcId 12 and rank 2 the keys are 120 and 122.
        int idx = npc.oriNpcId * 10;
        mLTitle.text = GFunction.GetNpcPKStr(idx);

        switch (mData[mNowSelectIdx - 1].Rank)
        {
            case 1:
                idx = npc.oriNpcId * 10 + 1;
                break;
            case 2:
                idx = npc.oriNpcId * 10 + 2;
                break;
            case 3:
                idx = npc.oriNpcId * 10 + 3;
                break;
            case 4:
                idx = npc.oriNpcId * 10 + 4;
                break;
            // Rank 5 and rank 0 share the key ending in 5.
            case 5:
            case 0:
                idx = npc.oriNpcId * 10 + 5;
                break;
        }
        mLRoleSaying.text = GFunction.GetNpcPKStr(idx);

        // Highlights only the selected slot's frame and refreshes every filled slot's head image;
        // slots past the list size are left as they are.
        for (int i = 0; i < mData.Count; ++i)
        {
            GameObjectUtil.SetGobjActive(mSSelectedIcon[i].gameObject, i == mNowSelectIdx - 1);
            GCardSys.SetHeadTex(mSRoleIcon[i], mData[i].CardId);
        }

        if (mNowSelectIdx >= 1 && mNowSelectIdx <= mData.Count)
        {
            GCardSys.SetTexture(mTRole, mData[mNowSelectIdx - 1].CardId);
            // mCamp is stored in the same slot numbering, so equality means the player's own side
            // is on screen.
            if (mNowSelectIdx == mCamp)
            {
                mLReputation.text = mScore.ToString();
            }
            else
            {
                mLReputation.text = "- -";
            }

            if (mIsBlind)
            {
                mLTotalReputation.text = "- -";
                mLNowRank.text = "- -";
            }
            else
            {
                mLTotalReputation.text = mData[mNowSelectIdx - 1].Score.ToString();
                mLNowRank.text = mData[mNowSelectIdx - 1].Rank.ToString();
            }

            // Medal sprites exist only for ranks 1 to 3; PIC_RANK is indexed by rank minus 1, and
            // blind mode hides the medal.
            if (mData[mNowSelectIdx - 1].Rank > 0 && mData[mNowSelectIdx - 1].Rank <= 3 && !mIsBlind)
            {
                mSRank.spriteName = GConst.PIC_RANK[mData[mNowSelectIdx - 1].Rank - 1];
                GameObjectUtil.SetGobjActive(mSRank.gameObject, true);
            }
            else
            {
                GameObjectUtil.SetGobjActive(mSRank.gameObject, false);
            }
        }

        // Selected frame and fight button appear only on the player's own side.
        GameObjectUtil.SetGobjActive(mSSelected.gameObject, mCamp == mNowSelectIdx);
        GameObjectUtil.SetGobjActive(mFightBtn, mCamp == mNowSelectIdx);

        // Change is offered only when allowed and a different side is on screen.
        GameObjectUtil.SetGobjActive(mBtnChange.gameObject, mIsCanChange == 1 && mNowSelectIdx != mCamp);

        // Starts the newbie guide for this screen until its mission is cleared; this runs on every
        // redraw.
        if (!GMissionMgr.ChkMissionClear(ENewbieGuide.CheerAct))
        {
            MonoSingleton<UI_Newbie>.Inst.Guide(ENewbieGuide.CheerAct);
        }
    }

    public void SetData(TByteArray aMsg)
    {
        // Fields are read in a fixed order: blind flag, card count, each card's id, rank and
        // score, own side, score, then change permission.
        mData.Clear();

        byte temp = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
        
        mIsBlind = (temp == 1);
        
        byte cardCnt = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
        // An empty list shows a message, returns to the main screen and destroys this screen
        // without showing it.
        if (cardCnt == 0)
        {
            MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(10042));
            MonoSingleton<UI001_Main>.Inst.Show(true);
            MonoSingleton<UI025_Cheer>.DestroyInst();
            return;
        }
        
        // One struct is reused; List.Add stores a copy, so each entry keeps its own values.
        TCampData d = new TCampData(true);
        for (byte i = 1; i <= cardCnt; ++i)
        {
            d.CardId = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
            d.Rank = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
            d.Score = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);
            // Idx records the 1-based message position, which the change requests send back after
            // sorting has moved entries.
            d.Idx = i;
            mData.Add(d);
        }

        mCamp = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
        if (!mIsBlind)
        {
            // The side byte is a message position; it is turned into that card's rank before
            // sorting. Example: ranks 3, 1, 2 in message order with side 1 give mCamp 3, and after
            // sorting slot 3 shows that card.
            mCamp = mData[mCamp - 1].Rank;
            mData.Sort(SortRankList);
        }
        
        mScore = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);

        mIsCanChange = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
        
        // Opens on the player's own side; Show(true) then draws it through OnShow.
        mNowSelectIdx = mCamp;
        
        Show(true);
    }

    /// <summary>
    /// Stores the player's new side; a 0 index changes nothing and shows no message.
    /// </summary>
    public void ChangeCamp(byte idx, ushort npcid)
    {
        if (idx == 0)
        {
            return;
        }
        if (!mIsBlind)
        {
            // Checks the first five entries for the card id and takes that entry's rank as the new
            // side.
            for (byte i = 0; i < mBRole.Length; ++i)
            {
                if (mData[i].CardId == npcid)
                {
                    mCamp = mData[i].Rank;
                    break;
                }
            }
        }
        else
        {
            // In blind mode the list is unsorted, so the index from the server is already the slot
            // number.
            mCamp = idx;
        }
        
        // The selection is not moved, so the fight button and frame show only if the new side is
        // the slot on screen.
        mScore = 0;
        mIsCanChange = 0;
        SetForm();        
        MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(20163));
    }

    public void UseGemToChangeCamp()
    {
        // Checks the player's gems against the cost before sending; if too few, a message is shown
        // and nothing is sent.
        if (GData.mBuyChangeCampCost > GData.mRoleData.Gem)
        {
            MonoSingleton<UI_MsgBox1Btn>.Inst.ShowMessage(GFunction.GetCommStr(102));
            return;
        }

        // Resolves the selected slot exactly as ChangeCamp does.
        byte idx = mData[mNowSelectIdx - 1].Idx;
        ushort cardId = mData[mNowSelectIdx - 1].CardId;
        if (!mIsBlind)
        {
            for (byte i = 0; i < mData.Count; ++i)
            {
                if (mData[i].Rank == mNowSelectIdx)
                {
                    idx = mData[i].Idx;
                    cardId = mData[i].CardId;
                    break;
                }
            }
        }
        
        if (idx == 0)
        {
            return;
        }

        // Payload order for message 14/14 is ushort 15, the uint cost, the byte message position,
        // then the ushort card id.
        MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)15);
        MonoSingleton<Com_Socket>.Inst.Push<uint>(GData.mBuyChangeCampCost);
        MonoSingleton<Com_Socket>.Inst.Push<byte>(idx);
        MonoSingleton<Com_Socket>.Inst.Push<ushort>(cardId);
        MonoSingleton<Com_Socket>.Inst.SendMsg(14, 14);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(14, 14);
    }

    protected override void OnLoadComplete()
    {
        // Puts this screen on the bottom UI layer.
        ComponentUtil.GetComponent<UILayer>(ResName).Kind = UILayer.LayerKind.Bottom;
        
        // Array position k matches button btnSel(k+1), the same numbering RoleClick uses for slot
        // k+1.
        mSSelectedIcon[0] = ComponentUtil.GetComponent<UISprite>("UI025_Cheer/grpCheerSwitch/btnSel1/S0");
        mSSelectedIcon[1] = ComponentUtil.GetComponent<UISprite>("UI025_Cheer/grpCheerSwitch/btnSel2/S0");
        mSSelectedIcon[2] = ComponentUtil.GetComponent<UISprite>("UI025_Cheer/grpCheerSwitch/btnSel3/S0");
        mSSelectedIcon[3] = ComponentUtil.GetComponent<UISprite>("UI025_Cheer/grpCheerSwitch/btnSel4/S0");
        mSSelectedIcon[4] = ComponentUtil.GetComponent<UISprite>("UI025_Cheer/grpCheerSwitch/btnSel5/S0");
        
        mSRoleIcon[0] = ComponentUtil.GetComponent<UITexture>("UI025_Cheer/grpCheerSwitch/btnSel1/imgHead");
        mSRoleIcon[1] = ComponentUtil.GetComponent<UITexture>("UI025_Cheer/grpCheerSwitch/btnSel2/imgHead");
        mSRoleIcon[2] = ComponentUtil.GetComponent<UITexture>("UI025_Cheer/grpCheerSwitch/btnSel3/imgHead");
        mSRoleIcon[3] = ComponentUtil.GetComponent<UITexture>("UI025_Cheer/grpCheerSwitch/btnSel4/imgHead");
        mSRoleIcon[4] = ComponentUtil.GetComponent<UITexture>("UI025_Cheer/grpCheerSwitch/btnSel5/imgHead");
        
        mBRole[0] = ComponentUtil.GetComponent<UIButton>("UI025_Cheer/grpCheerSwitch/btnSel1");
        mBRole[1] = ComponentUtil.GetComponent<UIButton>("UI025_Cheer/grpCheerSwitch/btnSel2");
        mBRole[2] = ComponentUtil.GetComponent<UIButton>("UI025_Cheer/grpCheerSwitch/btnSel3");
        mBRole[3] = ComponentUtil.GetComponent<UIButton>("UI025_Cheer/grpCheerSwitch/btnSel4");
        mBRole[4] = ComponentUtil.GetComponent<UIButton>("UI025_Cheer/grpCheerSwitch/btnSel5");
        
        mSSelected = ComponentUtil.GetComponent<UISprite>("UI025_Cheer/grpInfoSet/S2");
        mTRole = ComponentUtil.GetComponent<UITexture>("UI025_Cheer/imgCharPic");
        mLTitle = ComponentUtil.GetComponent<UILabel>("UI025_Cheer/grpInfoSet/lblCharName");
        mLReputation = ComponentUtil.GetComponent<UILabel>("UI025_Cheer/grpInfoSet/L4Num");
        mLNowRank = ComponentUtil.GetComponent<UILabel>("UI025_Cheer/grpInfoSet/L2Rank");
        mLRoleSaying = ComponentUtil.GetComponent<UILabel>("UI025_Cheer/grpInfoSet/L3Info");
        mLTotalReputation = ComponentUtil.GetComponent<UILabel>("UI025_Cheer/grpInfoSet/L1Num");
        mSRank = ComponentUtil.GetComponent<UISprite>("UI025_Cheer/grpInfoSet/imgLevel");
        mBtnChange = ComponentUtil.GetComponent<UIButton>("UI025_Cheer/grpInfoSet/btnChange");
        mLUITitle = ComponentUtil.GetComponent<UILabel>("UI025_Cheer/L0");

        // Looks the fight button up by name under this screen, not by a full path.
        mFightBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "btnAlbum");

        AddBtnEvent(mFightBtn, "B_Fight");
        AddBtnEvent("UI025_Cheer/grpInfoSet/btnChange", "B_Change");
        AddBtnEvent("UI025_Cheer/btnClose", "B_Back");
        AddBtnEvent("UI025_Cheer/btnMain", "B_Main");
        AddBtnEvent("UI025_Cheer/grpCheerSwitch/btnSel1", "RoleClick");
        AddBtnEvent("UI025_Cheer/grpCheerSwitch/btnSel2", "RoleClick");
        AddBtnEvent("UI025_Cheer/grpCheerSwitch/btnSel3", "RoleClick");
        AddBtnEvent("UI025_Cheer/grpCheerSwitch/btnSel4", "RoleClick");
        AddBtnEvent("UI025_Cheer/grpCheerSwitch/btnSel5", "RoleClick");
    }

    /// <summary>
    /// Every Show(true), including the one at the end of SetData, redraws through SetForm; hiding
    /// does no work here.
    /// </summary>
    protected override void OnShow(bool show)
    {
        // 開啟顯示
        if (show)
        {
            // 設置介面
            SetForm();
        }
    }
}
