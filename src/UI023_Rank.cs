/*
 * Shows an activity leaderboard: a header with the player's own rank, score and hint text, and a
 * scrolling list with one row per ranked player. Outside code calls SetAct to reset and choose
 * activity, kind and camp, then AddRank for each entry and SetMyRank, then shows the screen;
 * OnShow fills the header through SetHintAndBtn and builds rows through ProduceRank. The MyRank,
 * TenRank, FriendRank and SelectCamp buttons clear the list and send a request of activity byte,
 * kind code and camp as message 0x10/2, then start a server wait. RankList and mDynamicObjList are
 * kept index-aligned and are always emptied together by ClearAllList. Activity 6 gets per-camp
 * handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI023_Rank : UISingleton<UI023_Rank>
{
    /// <summary>
    /// Slots set in OnLoadComplete: 0 own rank, 1 own score, 2 hint text, 3 title line, 4 label on
    /// button B3.
    /// </summary>
    private UILabel[] mInfo = new UILabel[5];
    /// <summary>
    /// The player's own camp; SetAct copies the first nonzero camp it gets while this is still 0,
    /// and keeps it after that.
    /// </summary>
    public byte mMyCamp;
    private byte mAct;
    /// <summary>
    /// A 1-based camp number; CampIdx turns it into an array index.
    /// </summary>
    private byte mCamp;
    private GameObject mHint;
    private GameObject mBtn;
    private GameObject mRankMObj;
    private Transform mContainer;
    /// <summary>
    /// Camp names for activity 6, filled in SetHintAndBtn. They are the picker choices, and the
    /// label text is read from it with CampIdx.
    /// </summary>
    private string[] mInputStrAy;
    private ActRankKind mKind;
    private TRank mMyRank;
    private List<TRank> RankList = new List<TRank>();
    /// <summary>
    /// Row objects made by ProduceRank. Entry i matches RankList[i], which UpdateShowData relies
    /// on.
    /// </summary>
    private List<GameObject> mDynamicObjList = new List<GameObject>();
    private UIPanel mPanel;
    /// <summary>
    /// ProduceRank resets the clip range to this value, so a scrolled list starts again at the top.
    /// </summary>
    private Vector4 mPanelVector = new Vector4(-75f, -5f, 800f, 515f);
    private const byte PKACT = 6;

    private int CampIdx
    {
        // For example, camp 1 gives index 0. Camp 0 would give -1.
        get { return (this.mCamp - 1); }
    }

    private ushort RankNum
    {
        // The leaderboard size from activity data. It fills the hint strings and sets the upper
        // bound for the player's own rank.
        get { return MonoSingleton<UI023_Activity>.Inst.ActivityData.Leaderboard; }
    }

    private void SetHintAndBtn()
    {
        // Kind Old in activity 6 hides B1 and B2 and moves B3 up to 170. Kind Old in any other
        // activity hides the whole button bar. Every other kind shows all three buttons, with B3
        // at -110.
        switch (this.mKind)
        {
            case ActRankKind.Old:
                if (this.mAct == 6)
                {
                    GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(this.mBtn, "B1"), false);
                    GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(this.mBtn, "B2"), false);
                    TransformUtil.SetLocalPositionY(GameObjectUtil.FindChildGameObjectByName(this.mBtn, "B3").transform, 170f);
                    GameObjectUtil.SetGobjActive(this.mBtn, true);
                }
                else
                {
                    GameObjectUtil.SetGobjActive(this.mBtn, false);
                }
                break;
            default:
                GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(this.mBtn, "B1"), true);
                GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(this.mBtn, "B2"), true);
                TransformUtil.SetLocalPositionY(GameObjectUtil.FindChildGameObjectByName(this.mBtn, "B3").transform, -110f);
                GameObjectUtil.SetGobjActive(this.mBtn, true);
                break;
        }
        // A rank or score of 0 is shown as "--". Otherwise "#,0" groups thousands, for example
        // 12345 gives "12,345".
        if (this.mMyRank.Rank == 0)
        {
            this.mInfo[0].text = "--";
        }
        else
        {
            this.mInfo[0].text = this.mMyRank.Rank.ToString("#,0");
        }
        if (this.mMyRank.Score == 0)
        {
            this.mInfo[1].text = "--";
        }
        else
        {
            this.mInfo[1].text = this.mMyRank.Score.ToString("#,0");
        }
        if (this.mAct == 6)
        {
            // Counts the positive Parameter entries, for example {101, 205, 0} gives num 2.
            int num = 0;
            for (int i = 0; i < MonoSingleton<UI023_Activity>.Inst.ActivityData.Parameter.Length; i++)
            {
                if (MonoSingleton<UI023_Activity>.Inst.ActivityData.Parameter[i] > 0)
                {
                    num++;
                }
            }
            this.mInputStrAy = new string[num];
            for (int j = 0; j < num; j++)
            {
                // Each parameter is used as a card id. The card leads to an npc, and that npc's
                // original id times ten picks the name string. Two spaces are added so the kind
                // text can follow.
                TCardData cardData = GCardSys.GetCardData((ushort)MonoSingleton<UI023_Activity>.Inst.ActivityData.Parameter[j]);
                TNpcData npcData = GFunction.GetNpcData(cardData.npcId);
                this.mInputStrAy[j] = GFunction.GetNpcPKStr(npcData.oriNpcId * 10) + "  ";
            }
            // The title starts with the current camp's name, and the switch below adds the kind
            // text.
            this.mInfo[3].text = this.mInputStrAy[this.CampIdx];
            this.mInfo[4].text = GFunction.GetCommStr(0x7692);
            if (this.RankList.Count == 0)
            {
                GameObjectUtil.SetGobjActive(this.mHint, true);
                this.mInfo[2].text = string.Format(GFunction.GetCommStr(0x2731), this.RankNum);
            }
        }
        else
        {
            this.mInfo[3].text = string.Empty;
        }
        GameObjectUtil.SetGobjActive(this.mHint, false);
        switch (this.mKind)
        {
            case ActRankKind.Old:
                this.mInfo[3].text = this.mInfo[3].text + GFunction.GetCommStr(0x2756);
                break;

            case ActRankKind.Ten:
                this.mInfo[3].text = this.mInfo[3].text + GFunction.GetCommStr(0x2754);
                break;

            case ActRankKind.Mine:
            {
                this.mInfo[3].text = this.mInfo[3].text + GFunction.GetCommStr(0x2753);
                // GetSelfRank returns a default TRank when the player is not in the list. A rank
                // outside 1..RankNum shows the hint, for example rank 150 when RankNum is 100.
                TRank rank = this.GetSelfRank();
                if ((rank.Rank <= 0) || (rank.Rank > this.RankNum))
                {
                    this.mInfo[2].text = string.Format(GFunction.GetCommStr(0x2730), this.RankNum);
                    GameObjectUtil.SetGobjActive(this.mHint, true);
                }
                break;
            }
            case ActRankKind.Friend:
                // Friend replaces the title instead of appending to it, so no camp name is shown.
                this.mInfo[3].text = GFunction.GetCommStr(0x2755);
                if (this.RankList.Count == 0)
                {
                    GameObjectUtil.SetGobjActive(this.mHint, true);
                    this.mInfo[2].text = string.Format(GFunction.GetCommStr(0x2731), this.RankNum);
                }
                break;
        }
    }

    private void B_NameCard(GameObject go)
    {
        int result = 0;
        // ProduceRank renames each card button to its row index, so the name parses back to a
        // RankList index. A name that is not a number does nothing.
        if (int.TryParse(go.name, out result))
        {
            // An entry with ID 0 gets a message box. Any other ID opens the info card and hides
            // this screen.
            if (this.RankList[result].ID != 0)
            {
                MonoSingleton<UI017_SocialInfo>.Inst.OpenInfoCard(this.RankList[result].ID, EUi.Rank, new int[0]);
                base.Show(false);
            }
            else
            {
                GFunction.ShowMessageBox(30117);
            }
        }
    }

    /// <summary>
    /// Sorts ascending by rank with rank 0 placed last, for example {0, 3, 1} becomes {1, 3, 0}.
    /// </summary>
    private static int SortListByRank(TRank data1, TRank data2)
    {
        ushort rank = data1.Rank;
        ushort num2 = data2.Rank;
        if (rank == 0)
        {
            return 1;
        }
        if (num2 == 0)
        {
            return -1;
        }
        if (rank > num2)
        {
            return 1;
        }
        if (rank < num2)
        {
            return -1;
        }
        return 0;
    }

    private void ProduceRank()
    {
        this.mPanel.transform.localPosition = Vector3.zero;
        this.mPanel.clipRange = this.mPanelVector;
        // Only the friend list is sorted. Other lists stay in the order AddRank received them.
        if (this.mKind == ActRankKind.Friend)
        {
            this.RankList.Sort(new Comparison<TRank>(UI023_Rank.SortListByRank));
        }
        for (int i = 0; i < this.RankList.Count; i++)
        {
            GameObject obj2 = UnityEngine.Object.Instantiate(this.mRankMObj) as GameObject;
            obj2.transform.parent = this.mContainer;
            obj2.transform.localScale = Vector3.one;
            obj2.transform.localPosition = new Vector3(0f, 0f, -1f);
            // Rows sit 120 units apart from y 20: row 0 at 20, row 1 at -100, row 2 at -220.
            TransformUtil.SetLocalPositionY(obj2.transform, 20 - (i * 120));
            // The row object carries the player id as its name, while its button carries the row
            // index (see below).
            obj2.name = this.RankList[i].ID.ToString();
            GameObjectUtil.FindChildGameObjectByName(obj2, "Name").GetComponent<UILabel>().text = GFunction.GetPlayerNameFromCache(this.RankList[i].ID);
            GameObjectUtil.FindChildGameObjectByName(obj2, "Score").GetComponent<UILabel>().text = this.RankList[i].Score.ToString("#,0");
            this.SetRank(obj2, this.RankList[i].Rank);
            GCardSys.SetHeadTex(GameObjectUtil.FindChildGameObjectByName(obj2, "imgHead").GetComponent<UITexture>(), this.RankList[i].TexID, (byte) this.RankList[i].TexLV);
            GameObject go = GameObjectUtil.FindChildGameObjectByName(obj2, "btnCard");
            go.name = i.ToString();
            this.AddBtnEvent(go, "B_NameCard", new object[0]);
            this.mDynamicObjList.Add(obj2);
        }
    }

    private void SetRank(GameObject go, ushort rank)
    {
        // Ranks 1 to 3, and also rank 0, use a sprite named from 0xe3 + rank; rank 2 gives
        // "C1UI_229". The text label is hidden for these ranks.
        if (rank > 3)
        {
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(go, "Level"), false);
            GameObjectUtil.FindChildGameObjectByName(go, "Rank").GetComponent<UILabel>().text = string.Format(GFunction.GetCommStr(0x2730), rank.ToString("#,0"));
        }
        else
        {
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(go, "Rank"), false);
            GameObjectUtil.FindChildGameObjectByName(go, "Level").GetComponent<UISprite>().spriteName = "C1UI_" + (0xe3 + rank);
        }
    }

    private TRank GetSelfRank()
    {
        TRank rank = new TRank(true);
        // The loop does not stop at a match, so if an ID appears twice, the last entry wins.
        for (int i = 0; i < this.RankList.Count; i++)
        {
            if (this.RankList[i].ID == GData.mRolePlId)
            {
                rank = this.RankList[i];
            }
        }
        return rank;
    }

    private void ClearAllList()
    {
        // Destroys the instantiated rows before both lists are emptied, so the lists stay aligned.
        foreach (GameObject obj2 in this.mDynamicObjList)
        {
            UnityEngine.Object.Destroy(obj2);
        }
        this.mDynamicObjList.Clear();
        this.RankList.Clear();
    }

    private void CloseUI()
    {
        // Returns to the activity screen and destroys this singleton instance.
        this.ClearAllList();
        MonoSingleton<UI023_Activity>.Inst.Show(true);
        base.Show(false);
        MonoSingleton<UI023_Rank>.DestroyInst();
    }

    private void MyRank()
    {
        if (this.mKind != ActRankKind.Mine)
        {
            this.ClearAllList();
            // In activity 6, asking for one's own rank while viewing another camp sends no
            // request. The header shows "--" and a hint, and the kind becomes Mine locally.
            if ((this.mAct == 6) && (this.mMyCamp != this.mCamp))
            {
                this.mInfo[0].text = "--";
                this.mInfo[1].text = "--";
                GameObjectUtil.SetGobjActive(this.mHint, true);
                this.mInfo[2].text = GFunction.GetCommStr(0x273b);
                this.mKind = ActRankKind.Mine;
            }
            else
            {
                // The request is activity, kind code 1, then camp. SendMsg sends the pushed bytes,
                // and the wait starts for the same message id.
                MonoSingleton<Com_Socket>.Inst.Push<byte>(this.mAct);
                MonoSingleton<Com_Socket>.Inst.Push<byte>(1);
                MonoSingleton<Com_Socket>.Inst.Push<byte>(this.mCamp);
                MonoSingleton<Com_Socket>.Inst.SendMsg(0x10, 2);
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(0x10, 2);
            }
        }
    }

    private void TenRank()
    {
        if (this.mKind != ActRankKind.Ten)
        {
            this.ClearAllList();
            MonoSingleton<Com_Socket>.Inst.Push<byte>(this.mAct);
            // Same request with kind code 2 for the top list of the current camp.
            MonoSingleton<Com_Socket>.Inst.Push<byte>(2);
            MonoSingleton<Com_Socket>.Inst.Push<byte>(this.mCamp);
            MonoSingleton<Com_Socket>.Inst.SendMsg(0x10, 2);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(0x10, 2);
        }
    }

    private void SelectCamp(int itemidx)
    {
        // Picking the camp already shown sends nothing and only appends the current kind's text to
        // the title.
        if (this.mCamp == (itemidx + 1))
        {
            switch (this.mKind)
            {
                case ActRankKind.Old:
                    this.mInfo[3].text = this.mInfo[3].text + GFunction.GetCommStr(0x2756);
                    break;

                case ActRankKind.Ten:
                    this.mInfo[3].text = this.mInfo[3].text + GFunction.GetCommStr(0x2754);
                    break;

                case ActRankKind.Mine:
                    this.mInfo[3].text = this.mInfo[3].text + GFunction.GetCommStr(0x2753);
                    break;
            }
        }
        else
        {
            this.mCamp = (byte)(itemidx + 1);
            this.ClearAllList();
            MonoSingleton<Com_Socket>.Inst.Push<byte>(this.mAct);
            // Kind code: 0 for Old, 1 when the chosen camp is the player's own, 2 for any other
            // camp.
            if (this.mKind == ActRankKind.Old)
            {
                MonoSingleton<Com_Socket>.Inst.Push<byte>(0);
            }
            else if (this.mCamp == this.mMyCamp)
            {
                MonoSingleton<Com_Socket>.Inst.Push<byte>(1);
            }
            else
            {
                MonoSingleton<Com_Socket>.Inst.Push<byte>(2);
            }
            MonoSingleton<Com_Socket>.Inst.Push<byte>(this.mCamp);
            MonoSingleton<Com_Socket>.Inst.SendMsg(0x10, 2);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(0x10, 2);
        }
    }

    private void FriendRank()
    {
        // In activity 6 the third button opens a camp picker over mInputStrAy, and the picked
        // index goes to SelectCamp. In other activities it requests the friend list, unless that
        // list is already shown.
        if (this.mAct == 6)
        {
            MonoSingleton<UI001_Combobox>.Inst.ShowStrPicker(this.mInfo[3], new Action<int>(this.SelectCamp), this.mInputStrAy, true);
        }
        else if (this.mKind != ActRankKind.Friend)
        {
            this.ClearAllList();
            MonoSingleton<Com_Socket>.Inst.Push<byte>(this.mAct);
            MonoSingleton<Com_Socket>.Inst.Push<byte>(3);
            // The friend request sends camp 0.
            MonoSingleton<Com_Socket>.Inst.Push<byte>(0);
            MonoSingleton<Com_Socket>.Inst.SendMsg(0x10, 2);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(0x10, 2);
        }
    }

    private void B_Main()
    {
        // Goes to the main screen and destroys the activity screen, if one exists, along with this
        // one.
        this.ClearAllList();
        MonoSingleton<UI001_Main>.Inst.Show(true);
        base.Show(false);
        if (MonoSingleton<UI023_Activity>.IsExist)
        {
            MonoSingleton<UI023_Activity>.Inst.Show(false);
            MonoSingleton<UI023_Activity>.DestroyInst();
        }
        MonoSingleton<UI023_Rank>.DestroyInst();
    }

    protected override void OnLoadComplete()
    {
        // Finds the child objects and labels by path and binds each button to its handler by
        // method name.
        this.mPanel = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "List").GetComponent<UIPanel>();
        this.mBtn = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Btn");
        this.mHint = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "Hint");
        this.mRankMObj = GameObjectUtil.FindChildGameObjectByName(base.gameObject, "RankModel");
        this.mInfo[0] = ComponentUtil.GetComponent<UILabel>(this.ResName + "/MyRank");
        this.mInfo[1] = ComponentUtil.GetComponent<UILabel>(this.ResName + "/MyScore");
        this.mInfo[2] = ComponentUtil.GetComponent<UILabel>(this.ResName + "/Hint/L1");
        this.mInfo[3] = ComponentUtil.GetComponent<UILabel>(this.ResName + "/L0");
        this.mInfo[4] = ComponentUtil.GetComponent<UILabel>(this.ResName + "/Btn/B3/L1");
        this.mContainer = ComponentUtil.GetComponent<Transform>(this.ResName + "/List");
        this.AddBtnEvent(this.ResName + "/B0", "CloseUI", new object[0]);
        this.AddBtnEvent(this.ResName + "/Btn/B1", "MyRank", new object[0]);
        this.AddBtnEvent(this.ResName + "/Btn/B2", "TenRank", new object[0]);
        this.AddBtnEvent(this.ResName + "/Btn/B3", "FriendRank", new object[0]);
        this.AddBtnEvent(this.ResName + "/Bmain", "B_Main", new object[0]);
    }

    protected override void OnShow(bool show)
    {
        // Builds only when no rows exist, so showing the screen again does not duplicate rows.
        // ClearAllList (called from SetAct) allows a fresh build.
        if (show && (this.mDynamicObjList.Count == 0))
        {
            this.SetHintAndBtn();
            this.ProduceRank();
        }
    }

    public void SetAct(byte act, byte kind, byte camp)
    {
        // Clears earlier rows and entries first. AddRank and SetMyRank are meant to be called
        // after this.
        this.ClearAllList();
        this.mAct = act;
        this.mKind = (ActRankKind) kind;
        this.mCamp = camp;
        if (this.mMyCamp == 0)
        {
            this.mMyCamp = this.mCamp;
        }
    }

    public void AddRank(TRank rank)
    {
        // Only stores the entry. Its row appears when OnShow next builds the list.
        this.RankList.Add(rank);
    }

    public void SetMyRank(TRank rank)
    {
        this.mMyRank = rank;
    }

    public void UpdateShowData(uint plId)
    {
        // Updates the name of the first row whose ID matches, using the same index into
        // mDynamicObjList. This assumes the rows have already been built.
        for (int i = 0; i < this.RankList.Count; i++)
        {
            if (plId == this.RankList[i].ID)
            {
                GameObjectUtil.FindChildGameObjectByName(this.mDynamicObjList[i], "Name").GetComponent<UILabel>().text = GFunction.GetPlayerNameFromCache(plId);
                return;
            }
        }
    }
}
