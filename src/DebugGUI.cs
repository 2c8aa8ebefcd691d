/*
 * Keeps a draggable on-screen debug window alive across scene loads. Update samples the frame
 * rate, and OnGUI draws the window through ShowDebugWindow. The static mIsGoldenFinger flag
 * switches the window body between two modes. The first is a collapsible panel with an FPS toggle,
 * relation boxes and a log area fed by Log. The second is a set of buttons and four text fields
 * that build messages on the Com_Socket singleton. Every message is built by pushing typed values
 * and then calling SendMsg, so the pushes for a message must come before its SendMsg. Other code
 * can read the public static flags and reach this component through Inst.
 */
using UnityEngine;

/// <summary>
/// 按鈕模擬用
/// </summary>
public class DebugGUI : MonoBehaviour {
    /// <summary>
    /// fps 數
    /// </summary>
    private float mFPS;
    /// <summary>
    /// fps 更新間隔
    /// </summary>
    private float mUpdateInterval = 0.1f;
    /// <summary>
    /// 上次 fps 更新時間
    /// </summary>
    private float mLastInterval;
    /// <summary>
    /// fps 計數
    /// </summary>
    private int mFrames;
    /// <summary>
    /// Label 樣式
    /// </summary>
    private GUIStyle mLblStyle;
    /// <summary>
    /// GUI 捲軸位置
    /// </summary>
    public Vector2 scroll;
    /// <summary>
    /// log 紀錄
    /// </summary>
    private string mLog = string.Empty;
    /// <summary>
    /// 封包編號
    /// </summary>
    private string mPraIdStr = string.Empty;
    /// <summary>
    /// 參數1
    /// </summary>
    private string mPra1Str = string.Empty;
    /// <summary>
    /// 參數2
    /// </summary>
    private string mPra2Str = string.Empty;
    /// <summary>
    /// 參數3
    /// </summary>
    private string mPra3Str = string.Empty;
    /// <summary>
    /// GUILayout.Button 專用的捲軸位置
    /// </summary>
    private Vector2 mScrollPos = new Vector2(00f, 0f);
    /// <summary>
    /// DebugGUI 視窗位置
    /// </summary>
    private Rect mWindowRect = new Rect(200, 10, 230, 60);
    /// <summary>
    /// GUIStyle
    /// </summary>
    public GUIStyle mGUIStyle = new GUIStyle();
    /// <summary>
    /// 是否顯示關係值
    /// </summary>
    public static bool mIsShowRelation;
    /// <summary>
    /// 是否顯示 DebugGUI
    /// </summary>
    public static bool mIsShowDebugGUI;
    /// <summary>
    /// 是否開啟 超次元隨身碟
    /// </summary>
    public static bool mIsGoldenFinger;

    /// <summary>
    /// 本執行個體
    /// </summary>
    public static DebugGUI Inst = null;

    /// <summary>
    /// 啟動
    /// </summary>
    void Awake()
    {
        // Each Awake overwrites Inst, so if more than one DebugGUI exists, Inst points at the last
        // one to wake.
        Inst = this;
        // Seeding the sample start here means the first FPS reading covers only frames since this
        // component woke. Otherwise it would divide by the whole time since the application
        // started.
        mLastInterval = Time.realtimeSinceStartup;
        //場景切換的時候不要刪掉按鈕
        DontDestroyOnLoad(this);

        //移動檔案到 device 要用的path
        D.log(RMSGlobal.GetDataPath("filename.ext"));
        // These calls only write the resolved paths to the log; they change no state.
        D.log(RMSGlobal.GetDataPath("ResMagData.txt"));
        D.log(RMSGlobal.GetDLFileSavePath("filename.ext"));
    }

    /// <summary>
    /// 更新時檢查
    /// </summary>
    void Update()
    {
        //每秒迴圈次數
        ++mFrames;
        //程式執行秒數
        float timeNow = Time.realtimeSinceStartup;
        // A sample closes once more than mUpdateInterval (0.1 s) of real time has passed. FPS is
        // the number of frames counted divided by the real seconds elapsed; for example, 7 frames
        // over 0.116 s gives about 60.3. Real time keeps the reading independent of
        // Time.timeScale.
        if (timeNow > mLastInterval + mUpdateInterval)
        {
            //1秒內 更新的次數（畫面幀數）/程式執行秒數
            mFPS = mFrames / (timeNow - mLastInterval);
            // The counter reset and the new start time must change together, or the next sample
            // would mix frames from two windows.
            mFrames = 0;
            mLastInterval = timeNow;
        }
    }

    /// <summary>
    /// 繪製 GUI
    /// </summary>
    void OnGUI()
    {
        // These skin settings are reapplied on every OnGUI call. They modify the shared GUI.skin
        // styles, so any other OnGUI code drawing with the same skin gets them too.
        GUI.skin.button.fontSize = 28;
        GUI.skin.box.fontSize = 24;
        GUI.skin.box.alignment = TextAnchor.MiddleLeft;
        GUI.skin.textField.fontSize = 24;

        // The bar and its thumb get the same fixed width so the thumb spans the full bar.
        GUI.skin.verticalScrollbar.fixedWidth = 25;
        GUI.skin.verticalScrollbarThumb.fixedWidth = 25;

        //視窗設定
        mWindowRect = GUILayout.Window(0, mWindowRect, ShowDebugWindow, "DebugGUI");
    }

    /// <summary>
    /// 顯示 DebugGUI 視窗
    /// </summary>
    /// <param name="windowId"> 視窗 id </param>
    void ShowDebugWindow(int windowId)
    {
        // In Golden Finger mode, ShowGoldenFingerWindow replaces the whole body for this pass and
        // nothing below runs. That method calls DragWindow itself, so the window stays draggable.
        if (mIsGoldenFinger)
        {
            ShowGoldenFingerWindow();
            return;
        }

        //若被點到
        if (GUILayout.Button("FPS : " + string.Format("{0:F1}", mFPS), GUILayout.Height(60), GUILayout.Width(230)))
        {
            //顯示設定
            mIsShowDebugGUI = !mIsShowDebugGUI;
            // The toggle resizes the window while keeping its position: 760×420 when expanded and
            // 230×60 when collapsed.
            if (mIsShowDebugGUI) mWindowRect = new Rect(mWindowRect.x, mWindowRect.y, 760, 420);
            //關閉設定
            else mWindowRect = new Rect(mWindowRect.x, mWindowRect.y, 230, 60);
        }

        //按鈕顯示區域設定
        GUILayout.BeginArea(new Rect(10, 90, 230, 360));
        // The button area is always begun and ended, even when collapsed, so the Begin/End pair
        // stays balanced; only its contents depend on the flag.
        if (mIsShowDebugGUI)
        {
            //若被點到
            if (GUILayout.Button("Golden Finger", GUILayout.Height(60)))
            {
                // The rest of this pass still draws the normal panel. The flag is read at the top
                // of ShowDebugWindow, so the switch shows from the next call on. mIsShowDebugGUI
                // stays true, so returning through Debug UI lands on the expanded panel.
                mIsGoldenFinger = !mIsGoldenFinger;
                mWindowRect = new Rect(mWindowRect.x, mWindowRect.y, 500, 420);
            }

            //按鈕設定
            if (GUILayout.Button("Show Relation", GUILayout.Height(60)))
            {
                // This flag only controls whether the relation boxes in the log area are drawn.
                mIsShowRelation = !mIsShowRelation;
            }

            //若被點到
            if (GUILayout.Button("Clear Log", GUILayout.Height(60)))
            {
                // Clearing drops everything appended by Log, so the next Log call starts the text
                // with a newline.
                mLog = string.Empty;
            }

            if (GUILayout.Button("Red Button", GUILayout.Height(60)))
            {
                // This writes through D.log, not through this class's Log method.
                D.log("碰！");
            }
        }
        GUILayout.EndArea();

        //紀錄列表區域設定
        GUILayout.BeginArea(new Rect(250, 20, 500, 380));
        if (mIsShowDebugGUI)
        {
            // Each box shows GetCharRelation for ids 1 to 6, with the result for false before the
            // slash and the result for true after it.
            if (mIsShowRelation)
            {
                //千櫻院麗子
                GUILayout.Box("千櫻院麗子 : " + GFunction.GetCharRelation(1, false) + " / " + GFunction.GetCharRelation(1, true));
                //椎名   悠理
                GUILayout.Box("椎名   悠理 : " + GFunction.GetCharRelation(2, false) + " / " + GFunction.GetCharRelation(2, true));
                //平澤   佳奈
                GUILayout.Box("平澤   佳奈 : " + GFunction.GetCharRelation(3, false) + " / " + GFunction.GetCharRelation(3, true));
                //雨宮   夏希
                GUILayout.Box("雨宮   夏希 : " + GFunction.GetCharRelation(4, false) + " / " + GFunction.GetCharRelation(4, true));
                //西園寺綾乃
                GUILayout.Box("西園寺綾乃 : " + GFunction.GetCharRelation(5, false) + " / " + GFunction.GetCharRelation(5, true));
                //早乙女   癸
                GUILayout.Box("早乙女   癸 : " + GFunction.GetCharRelation(6, false) + " / " + GFunction.GetCharRelation(6, true));
            }

            // GUIStyle is a class, so mGUIStyle becomes the skin's label style itself, not a copy.
            // The three settings below therefore apply to GUI.skin.label for every later label
            // that uses it. The GUIStyle created in the field initializer is replaced the first
            // time this runs.
            mGUIStyle = GUI.skin.label;
            //背景色設定為透明
            mGUIStyle.normal = GUI.skin.box.normal;
            //邊框為透明
            mGUIStyle.border = GUI.skin.box.border;
            //文字放大
            mGUIStyle.fontSize = 24;

            //Log區域設定
            scroll = GUILayout.BeginScrollView(scroll);
            // MaxWidth 490 fits the label inside the 500-wide area. A long log grows the label's
            // height, and the scroll view, whose position is kept in the public scroll field, lets
            // it be scrolled.
            GUILayout.Label("Log :" + mLog, mGUIStyle, GUILayout.MaxWidth(490));
            GUILayout.EndScrollView();
        }
        // Both areas are closed before DragWindow. With no rect argument, DragWindow makes the
        // whole window a drag handle, and calling it after the controls lets their clicks be
        // handled first.
        GUILayout.EndArea();

        //Button、紀錄列表可拖動
        GUI.DragWindow();
    }

    /// <summary>
    /// 顯示超次元隨身碟視窗
    /// </summary>
    void ShowGoldenFingerWindow()
    {
        //若被點到
        if (GUILayout.Button("Debug UI", GUILayout.Height(60), GUILayout.Width(230)))
        {
            //顯示設定
            mIsGoldenFinger = !mIsGoldenFinger;
            mWindowRect = new Rect(mWindowRect.x, mWindowRect.y, 760, 420);
        }

        // The flag is checked again because the Debug UI button just above may have cleared it in
        // this same pass. In that case only that button and DragWindow are drawn.
        if(mIsGoldenFinger)
        {
            //按鈕顯示區域
            GUILayout.BeginArea(new Rect(10, 90, 230, 320));
            //產生捲軸
            mScrollPos = GUILayout.BeginScrollView(mScrollPos);

            //請神
            if (GUILayout.Button("God Like", GUILayout.Height(60)))
            {
                // God Like and Over Day push nothing first, so their messages carry only the two
                // SendMsg arguments.
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 24);
            }
            //隔天過去
            if (GUILayout.Button("Over Day", GUILayout.Height(60)))
            {
                MonoSingleton<Com_Socket>.Inst.SendMsg(99, 2);
            }
            //清除帳號
            if (GUILayout.Button("Clear Acc", GUILayout.Height(60)))
            {
                // Clear Acc only resets stored preferences and may reopen the login view; it sends
                // nothing.
                BtnClearAccClick();
            }
            //我不是新手
            if (GUILayout.Button("I'm Not NOOB", GUILayout.Height(60)))
            {
                BtnPassGuideClick();
            }
            //清空背包
            if (GUILayout.Button("Clear Bag", GUILayout.Height(60)))
            {
                BtnClearBagClick();
            }
            //10抽
            if (GUILayout.Button("Mega Gacha", GUILayout.Height(60)))
            {
                BtnMGClick();
            }
            //背任務
            if (GUILayout.Button("Get Mission", GUILayout.Height(60)))
            {
                BtnGetMissionClick();
            }
            //完成任務
            if (GUILayout.Button("Fin Mission", GUILayout.Height(60)))
            {
                BtnFinMissionClick();
            }
            // The scroll view was begun inside the area, so it must end first, then the area.
            GUILayout.EndScrollView();
            GUILayout.EndArea();

            //封包編號、參數設定區域
            GUILayout.BeginArea(new Rect(250, 20, 230, 320));
            // The four fields keep their text between frames in these strings, and the button
            // handlers read them. The first field is read by Set Property, Mega Gacha, Add Card,
            // Get Mission and Fin Mission. The other three are read only by Set Property and Add
            // Card.
            mPraIdStr = GUILayout.TextField(mPraIdStr, GUILayout.Height(40));
            mPra1Str = GUILayout.TextField(mPra1Str, GUILayout.Height(40));
            mPra2Str = GUILayout.TextField(mPra2Str, GUILayout.Height(40));
            mPra3Str = GUILayout.TextField(mPra3Str, GUILayout.Height(40));

            //屬性設定
            if (GUILayout.Button("Set Property", GUILayout.Height(60)))
            {
                BtnSetPropertyClick();
            }
            //加牌
            if (GUILayout.Button("Add Card", GUILayout.Height(60)))
            {
                BtnAddCardClick();
            }
            GUILayout.EndArea();
        }        

        //Button可拖動
        GUI.DragWindow();
    }

    /// <summary>
    /// 設定 屬性事件
    /// </summary>
    void BtnSetPropertyClick()
    {
        // TryParse turns an empty or non-numeric field into 0 instead of throwing. A packet id of
        // 0 matches no case in either switch, so only the id and the final send go out.
        int packetId = 0;
        int.TryParse(mPraIdStr, out packetId);

        int pra1 = 0;
        int.TryParse(mPra1Str, out pra1);

        int pra2 = 0;
        int.TryParse(mPra2Str, out pra2);

        int pra3 = 0;
        int.TryParse(mPra3Str, out pra3);

        // Ids 9909 to 9937 push their own arguments and send a separate message whose second
        // SendMsg argument is the id minus 9900; for example, 9915 pushes pra1 and pra2 as ushort
        // and sends (99, 15). After the break, execution still reaches the common tail. That tail
        // pushes packetId and sends (99, 3), so each of these ids sends two messages. The casts
        // are unchecked by default, so out-of-range input wraps: (byte)300 becomes 44.
        switch(packetId)
        {
            //任務狀態設定
            case 9909:
            // Besides the message, 9909 also sets the mission mark locally with the same two
            // values.
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra1);
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra2);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 9);
            //client端強制改任務狀態
            GMissionMgr.SetMissionMark((ushort)pra1, (byte)pra2);
            break;

            case 9913:
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra1);
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra2);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 13);
            break;

            case 9914:
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra1);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 14);
            break;

            case 9915:
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra1);
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra2);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 15);
            break;

            case 9917:
            // A negative entry wraps in the uint cast; for example, -1 becomes 4294967295.
            MonoSingleton<Com_Socket>.Inst.Push<uint>((uint)pra1);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 17);
            break;

            case 9916:
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra1);
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra2);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 16);
            break;

            case 9918:
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra1);
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra2);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 18);
            break;

            case 9919:
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra1);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 19);
            break;

            case 9920:
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra1);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 20);
            break;

            case 9921:
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra1);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 21);
            break;

            case 9922:
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra1);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 22);
            break;

            case 9923:
            MonoSingleton<Com_Socket>.Inst.Push<uint>((uint)pra1);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 23);
            break;

            case 9925:
            // 9925, 9932 and 9934 push nothing before their send.
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 25);
            break;

            case 9926:
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra1);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 26);
            break;

            case 9927:
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra1);
            // This pushes the whole int, so pra2 keeps its sign and full range here, unlike the
            // narrowing casts elsewhere.
            MonoSingleton<Com_Socket>.Inst.Push<int>(pra2);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 27);
            break;

            case 9928:
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra1);
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra2);
            MonoSingleton<Com_Socket>.Inst.Push<int>(pra3);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 28);
            break;

            case 9929:
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra1);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 29);
            break;

            case 9930:
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra1);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 30);
            break;

            case 9931:
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra1);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 31);
            break;

            case 9932:
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 32);
            break;

            case 9933:
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra1);
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra2);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 33);
            break;

            case 9934:
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 34);
            break;

            case 9935:
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra1);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 35);
            break;

            case 9936:
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra1);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 36);
            break;

            case 9937:
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra1);
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra2);
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 37);
            break;
        }

        //封包編號
        MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)packetId);

        // After the id, this switch chooses the argument layout. For example, 50 pushes pra1 as a
        // byte, pra2 as a byte, then pra3 as an int. Ids not listed, including the 99xx ones,
        // carry only the id. In every case the message then goes out with (99, 3).
        switch(packetId)
        {
            case 60:
            case 61:
            case 63:
            case 64:
            case 65:
            case 66:
            case 75:
            case 76:
            case 1:
            case 2:
            case 4:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra1);
            break;

            case 67:
            case 69:
            case 3:
            case 5:
            case 6:
            case 7:
            case 8:
            // These ids take pra1 as a full int, with no narrowing.
            MonoSingleton<Com_Socket>.Inst.Push<int>(pra1);
            break;

            case 46:
            case 47:
            case 62:
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra1);
            break;

            case 50:
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra1);
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra2);
            MonoSingleton<Com_Socket>.Inst.Push<int>(pra3);
            break;

            case 55:
            case 70:
            case 71:
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra1);
            MonoSingleton<Com_Socket>.Inst.Push<int>(pra2);
            break;

            case 51:
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra1);
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra2);
            break;

            case 68:
            case 80:
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra1);
            MonoSingleton<Com_Socket>.Inst.Push<uint>((uint)pra2);
            break;

            case 81:
            case 86:
            case 87:
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra1);
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)pra2);
            break;

            case 82:
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra1);
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra2);
            break;

            case 83:
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra1);
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra2);
            break;

            case 84:
            MonoSingleton<Com_Socket>.Inst.Push<uint>((uint)pra1);
            break;

            case 85:
            MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pra1);
            MonoSingleton<Com_Socket>.Inst.Push<uint>((uint)pra2);
            break;
        }

        //根據設定送出封包
        MonoSingleton<Com_Socket>.Inst.SendMsg(99, 3);

    }

    /// <summary>
    /// 清空裝置帳號事件
    /// </summary>
    void BtnClearAccClick()
    {
        //GS入口網址編號
        GPlayerPrefs.GSNo = 1;
        //目前使用中的 GS IP
        GPlayerPrefs.GSIp = string.Empty;
        //上次的帳號
        GPlayerPrefs.AccountName = string.Empty;
        //上次的密碼
        GPlayerPrefs.Password = string.Empty;

        //若登入帳號密碼輸入畫面存在 且 正在顯示中
        if (MonoSingleton<UI001_Start>.IsExist && MonoSingleton<UI001_Start>.Inst.Visible)
        {
            //顯示登入帳號密碼輸入畫面
            MonoSingleton<UI001_Start>.Inst.ShowLogIn(true);
        }
    }

    /// <summary>
    /// 把新手全部完成
    /// </summary>
    void BtnPassGuideClick()
    {
        //mission 201 ~ 211
        for (int i = 0; i <= 10; ++i)
        {
            //任務編號 201 ~ 211
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)(201 + i));
            //任務完成
            MonoSingleton<Com_Socket>.Inst.Push<byte>(1);
            //發送封包
            MonoSingleton<Com_Socket>.Inst.SendMsg(99, 9);
            //client端強制完成任務
            GMissionMgr.SetMissionMark((ushort)(201 + i), 1);
        }

        //若新手教學畫面存在
        if (MonoSingleton<UI_Newbie>.IsExist)
        {
            //完成新手任務
            MonoSingleton<UI_Newbie>.Inst.Show(false);
            //刪除新手教學畫面
            MonoSingleton<UI_Newbie>.DestroyInst();
        }
    }

    /// <summary>
    /// 清空背包卡片事件
    /// </summary>
    void BtnClearBagClick()
    {
        //每個背包 50 個卡位
        for (int i = 1; i <= GData.mRoleBagData.bagVolume; ++i)
        {
            // The indexing requires RoleBagAy to have at least bagVolume entries and each
            // CardDataAy to have at least 50. Bag numbers are sent 1-based as i, and slots 1-based
            // as j + 1.
            for (int j = 0; j < 50; ++j)
            {
                // Here a cardId of 0 marks an empty slot, which is skipped. Each occupied slot
                // sends its own message; for example, a card at bag 2, slot index 4 pushes 2, 5
                // and the cardId.
                if (GData.mRoleBagData.RoleBagAy[i - 1].CardDataAy[j].cardId != 0)
                {
                    //背包
                    MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)i);
                    //背包卡位
                    MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)(j + 1));          
                    //卡片編號
                    MonoSingleton<Com_Socket>.Inst.Push<ushort>(GData.mRoleBagData.RoleBagAy[i - 1].CardDataAy[j].cardId);
                    //消除卡片
                    MonoSingleton<Com_Socket>.Inst.SendMsg(99, 6);
                }
            }
        }
    }

    /// <summary>
    /// 10抽事件
    /// </summary>
    void BtnMGClick()
    {
        //第一個參數
        int pa1 = int.Parse(mPraIdStr);
        // int.Parse throws on an empty or non-numeric first field, so nothing is pushed or sent. A
        // parsed value above 255 wraps in the byte cast.
        MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)pa1);
        //10抽
        MonoSingleton<Com_Socket>.Inst.SendMsg(99, 31);
    }

    /// <summary>
    /// 加牌事件
    /// </summary>
    void BtnAddCardClick()
    {
        //0 是卡片編號
        int cardId = int.Parse(mPraIdStr);
        // The card id comes from the first field through int.Parse, so an empty field throws
        // before anything is pushed.
        MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)cardId);

        //若有卡位、背包ID
        if(mPra1Str != string.Empty)
        {
            // The extra values are added only when the second field is non-empty. The third and
            // fourth fields fall back to 0 if blank. The layout is then ushort card, ushort
            // package, ushort slot, int id; otherwise only the card id is pushed.
            int packageNo = 0;
            int.TryParse(mPra1Str, out packageNo);

            int CardNo = 0;
            int.TryParse(mPra2Str, out CardNo);

            int CardId = 0;
            int.TryParse(mPra3Str, out CardId);

            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)packageNo);
            MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)CardNo);
            MonoSingleton<Com_Socket>.Inst.Push<int>(CardId);

        }
        // Both layouts go out with the same (99, 5) send.
        MonoSingleton<Com_Socket>.Inst.SendMsg(99, 5);
   
    }

    /// <summary>
    /// 背任務事件
    /// </summary>
    void BtnGetMissionClick()
    {
        // int.Parse throws on an empty first field, so nothing is pushed or sent.
        int taskId = int.Parse(mPraIdStr);
        MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)taskId);
        MonoSingleton<Com_Socket>.Inst.SendMsg(99, 8);
    }

    /// <summary>
    /// 完成任務事件
    /// </summary>
    void BtnFinMissionClick()
    {
        // This uses the same parse rule as Get Mission, but sends (99, 11) instead of (99, 8).
        int taskId = int.Parse(mPraIdStr);
        MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)taskId);
        MonoSingleton<Com_Socket>.Inst.SendMsg(99, 11);
    }

    /// <summary>
    /// Log 紀錄
    /// </summary>
    /// <param name="log"> Log </param>
    public void Log(string log)
    {
        // Each call adds a newline and then the text, so the first entry starts on a new line
        // after "Log :". The text keeps growing until Clear Log empties it.
        mLog = mLog + "\n" + log;
    }

}
