/*
 * Shows one of several activity leaderboards as a scrolling list of rows cloned from two template
 * objects: guild rankings, or member scores of the player's own guild. Callers set the activity
 * and list kind with SetAct, which also clears old data. They then feed rows through AddGuildRank
 * or AddMemberScore and the player's own entry through SetMyGuildRank. OnShow builds the header
 * and rows only while no rows exist, and each tab button clears everything and sends a server
 * request for another kind. SetPlayerName and SetGuildName later patch row labels, relying on rows
 * and data entries sharing indices.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI026_GuildRank : UISingleton< UI026_GuildRank >
{
    /// <summary>
    /// Header labels filled in OnLoadComplete: index 0 shows the own guild's rank, 1 its score, 2
    /// the text inside the hint group and 3 the title built from the activity name.
    /// </summary>
    private UILabel [] mInfoL = new UILabel[ 4 ];
    private GameObject mHint;
    private GameObject mBtn;
    private GameObject mGuildRankMObj;
    private GameObject mMemberScoreMObj;
    private Transform mContainer;
    
    /// <summary>
    /// Clip range given to the list panel in ProduceRank; for an NGUI panel the four values are the
    /// clip center x and y followed by width and height.
    /// </summary>
    private Vector4 mPanelVector = new Vector4( -75f, -5f, 800f, 515f );
    
    private List< TGuildRank > GuildRankList = new List< TGuildRank >();
    private List< TGuildMemberScore > MemberScoreList = new List< TGuildMemberScore >();
    /// <summary>
    /// Every row instantiated by ProduceRank, in the same order as the data list it came from, so
    /// index i here is entry i of MemberScoreList or GuildRankList; ClearAllList destroys and
    /// empties it.
    /// </summary>
    private List< GameObject > mDynamicObjList = new List< GameObject >();
    
    private UIPanel mPanel;
    private TGuildRank mMyGuildRank;
    private TGuildMemberScore mMyMemberScore;
    private byte mAct;
    private ActRankKind mKind;

    /// <summary>
    /// Read from the activity window, so that window's singleton has to exist whenever this is
    /// used; SetTitleHintBtn compares the own rank against it.
    /// </summary>
    private ushort RankNum
    {
        get{ return MonoSingleton< UI023_Activity >.Inst.ActivityData.Leaderboard; }
    }

    /// <summary>
    /// Resets the panel offset and clip so a rebuilt list starts at the top, then clones one
    /// template per entry of the list that matches mKind: member rows for MemberScore, guild rows
    /// for every other kind.
    /// </summary>
    private void ProduceRank()
    {
        mPanel.transform.localPosition = Vector3.zero;
        mPanel.clipRange = mPanelVector;
        GameObject obj;

        if( mKind == ActRankKind.MemberScore )
        {
            for( int i = 0; i < MemberScoreList.Count; i++ )
            {
                obj = Instantiate( mMemberScoreMObj ) as GameObject;
                obj.transform.parent = mContainer;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = new Vector3( 0f, 0f, -1f );
                // Rows stack downward 120 units apart: row 0 sits at y 10, row 1 at -110, row 3 at
                // -350.
                TransformUtil.SetLocalPositionY( obj.transform, 10 - ( i * 120 ) );

                obj.name = MemberScoreList[ i ].ID.ToString();

                GameObjectUtil.FindChildGameObjectByName( obj, "Name" ).GetComponent< UILabel >().text = GFunction.GetPlayerNameFromCache( MemberScoreList[ i ].ID );
                GameObjectUtil.FindChildGameObjectByName( obj, "lblSacPoint" ).GetComponent< UILabel >().text = MemberScoreList[ i ].Score.ToString( "#,0" );
                GameObjectUtil.FindChildGameObjectByName( obj, "Rank" ).GetComponent< UILabel >().text = "【" + GFunction.GetGuildRankStr( GData.mGuildID, MemberScoreList[ i ].Rank ) + "】";
                GameObjectUtil.FindChildGameObjectByName( obj, "imgOnlineStat" ).GetComponent< UISlicedSprite >().spriteName = GConst.ONLINE_STAT_PIC[ ( int )MemberScoreList[ i ].OnlineStat ];
                GCardSys.SetHeadTex( GameObjectUtil.FindChildGameObjectByName( obj, "imgHead" ).GetComponent< UITexture >(), MemberScoreList[ i ].TexID, (byte)MemberScoreList[ i ].TexLV );

                GameObject nameCard = GameObjectUtil.FindChildGameObjectByName( obj, "btnCard" );
                // The card button is renamed to the row index so B_NameCard can parse it back into
                // a MemberScoreList index; the guild button below gets the same treatment for
                // B_GuildInfo.
                nameCard.name = i.ToString();
                AddBtnEvent( nameCard, "B_NameCard" );
                mDynamicObjList.Add( obj );
            }
        }
        else
        {
            for( int i = 0; i < GuildRankList.Count; i++ )
            {
                obj = Instantiate( mGuildRankMObj ) as GameObject;
                obj.transform.parent = mContainer;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = new Vector3( 0f, 0f, -1f );
                TransformUtil.SetLocalPositionY( obj.transform, 10 - ( i * 120 ) );

                obj.name = GuildRankList[ i ].GuildID.ToString();

                GameObject name;
                name = GameObjectUtil.FindChildGameObjectByName( obj, "Name" );
                name.GetComponent< UILabel >().text = GFunction.GetGuildNameFromCache( GuildRankList[ i ].GuildID );
                
                GameObject score;
                score = GameObjectUtil.FindChildGameObjectByName( obj, "Score" );
                // For activity 17 shown as KingGuild or as the enum's zero value, the score label
                // and L1 are hidden and the name moves up to y 172; SetRank repeats the same test.
                if( ( mAct == 17 ) && ( ( mKind == ActRankKind.KingGuild ) || ( mKind == 0 ) ) )
                {
                    GameObjectUtil.SetGobjActive( score, false );
                    GameObjectUtil.SetGobjActive( GameObjectUtil.FindChildGameObjectByName( obj, "L1" ), false );
                    TransformUtil.SetLocalPositionY( name.transform, 172 );
                }
                else score.GetComponent< UILabel >().text = GuildRankList[ i ].Score.ToString( "#,0" );
                
                GameObjectUtil.FindChildGameObjectByName( obj, "Icon" ).GetComponent< UISlicedSprite >().spriteName = GFunction.GetGuildIconName( GuildRankList[ i ].IconID );

                SetRank( obj, GuildRankList[ i ].Rank );

                GameObject gObj;
                gObj = GameObjectUtil.FindChildGameObjectByName( obj, "btnGuild" );
                gObj.name = i.ToString();
                AddBtnEvent( gObj, "B_GuildInfo" );
                mDynamicObjList.Add( obj );
            }            
        }
    }

    /// <summary>
    /// Ranks up to 3, including 0, show a sprite from Level and hide the Rank label; larger ranks
    /// hide the sprite and print the number through one of two format strings chosen by the
    /// activity 17 test.
    /// </summary>
    private void SetRank( GameObject go, ushort rank )
    {
        if( rank > 3 )
        {
            GameObjectUtil.SetGobjActive( GameObjectUtil.FindChildGameObjectByName( go, "Level" ), false );

            if( ( mAct == 17 ) && ( ( mKind == ActRankKind.KingGuild ) || ( mKind == 0 ) ) )
            {
                GameObjectUtil.FindChildGameObjectByName( go, "Rank" ).GetComponent< UILabel >().text = string.Format( GFunction.GetCommStr( 10217 ), rank.ToString( "#,0" ) );
            }
            else
            {
                GameObjectUtil.FindChildGameObjectByName( go, "Rank" ).GetComponent< UILabel >().text = string.Format( GFunction.GetCommStr( 10048 ), rank.ToString( "#,0" ) );
            }
        }
        else
        {
            GameObjectUtil.SetGobjActive( GameObjectUtil.FindChildGameObjectByName( go, "Rank" ), false );
            // Sprite name is built from the rank: rank 1 gives C1UI_228, rank 3 gives C1UI_230,
            // and rank 0 gives C1UI_227.
            GameObjectUtil.FindChildGameObjectByName( go, "Level" ).GetComponent< UISprite >().spriteName = "C1UI_" + ( 227 + rank );
        }
    }

    /// <summary>
    /// Scans the whole list for the own guild's ID, so with duplicates the last match wins; with no
    /// match the TGuildRank(true) value is returned.
    /// </summary>
    private TGuildRank GetSelfGuildRank()
    {
        TGuildRank grank = new TGuildRank( true );
        for( int i = 0; i < GuildRankList.Count; i++ )
        {
            if( GuildRankList[ i ].GuildID == mMyGuildRank.GuildID )
            {
                grank = GuildRankList[ i ];
            }
        }
        return grank;
    }

    /// <summary>
    /// Tab buttons are hidden for the Old kind; rank and score show -- when zero, and the score
    /// always shows -- for activity 17.
    /// </summary>
    private void SetTitleHintBtn()
    {
        GameObjectUtil.SetGobjActive( mBtn, !( mKind == ActRankKind.Old ) );
        
        if( mMyGuildRank.Rank == 0 ) mInfoL[ 0 ].text = "--";
        else mInfoL[ 0 ].text = mMyGuildRank.Rank.ToString( "#,0" );

        if( ( mMyGuildRank.Score == 0 ) || ( mAct == 17 ) ) mInfoL[ 1 ].text = "--";
        else mInfoL[ 1 ].text = mMyGuildRank.Score.ToString( "#,0" );
        
        mInfoL[ 3 ].text = GFunction.GetActivityStr( MonoSingleton< UI023_Activity >.Inst.CurActivityID, ActivityStrKind.Name );
        
        // Hidden first so the hint stays visible only when the Guild20 check below turns it on.
        GameObjectUtil.SetGobjActive( mHint, false );
        switch( mKind )
        {
            case ActRankKind.Old:        
                mInfoL[ 3 ].text += GFunction.GetCommStr( 10070 );
                break;
            case ActRankKind.Guild20:
                mInfoL[ 3 ].text += GFunction.GetCommStr( 10175 );
                // A rank outside 1..RankNum counts as off the board: with RankNum 20, rank 25 or
                // rank 0 shows the hint formatted with 20.
                if( ( mMyGuildRank.Rank <= 0 ) || ( mMyGuildRank.Rank > RankNum ) )
                {
                    mInfoL[ 2 ].text = string.Format( GFunction.GetCommStr( 10187 ), RankNum );
                    GameObjectUtil.SetGobjActive( mHint, true );
                }
                break;
            case ActRankKind.MyGuild:
                mInfoL[ 3 ].text += GFunction.GetCommStr( 10186 );
                break;
            case ActRankKind.MemberScore:
                // MemberScore replaces the whole title instead of appending to the activity name.
                mInfoL[ 3 ].text = GFunction.GetCommStr( 10185 );
                break;
        }
    }

    //
    // clicks
    //
    private void ClearAllList()
    {
        // Destroys every instantiated row and empties both data lists; mMyGuildRank is kept.
        // Because OnShow builds only while mDynamicObjList is empty, this is what lets the next
        // show draw fresh rows.
        foreach( GameObject g in mDynamicObjList )
        {
            Destroy( g );
        }        
        mDynamicObjList.Clear();
        
        GuildRankList.Clear();
        MemberScoreList.Clear();
    }

    private void B_Return()
    {
        // Clears first, then returns to the activity window and destroys this singleton so a later
        // open starts from a new instance.
        ClearAllList();
        MonoSingleton< UI023_Activity >.Inst.Show( true );
        Show( false );
        MonoSingleton< UI026_GuildRank >.DestroyInst();
    }

    private void B_Main()
    {
        ClearAllList();
        MonoSingleton< UI001_Main >.Inst.Show( true );
        Show( false );
        // Unlike B_Return, the activity window is destroyed too when it exists.
        if( MonoSingleton< UI023_Activity >.IsExist ) MonoSingleton< UI023_Activity >.DestroyInst();
        MonoSingleton< UI026_GuildRank >.DestroyInst();
    }

    /// <summary>
    /// Tab handler: a click on the kind already shown does nothing; otherwise rows and data are
    /// cleared and message 16,2 is sent with the activity, kind byte 4 and a zero flag, then the
    /// wait for the reply starts. The three handlers below differ only in kind bytes 6, 5 and 7.
    /// </summary>
    private void B_MyGuildRank()
    {
        #region
        if( mKind == ActRankKind.MyGuild )
            return;
        #endregion
        #region
        ClearAllList();
        MonoSingleton< Com_Socket >.Inst.Push< byte >( mAct );              // 活動
        MonoSingleton< Com_Socket >.Inst.Push< byte >( ( byte )4 );               // 類別
        MonoSingleton< Com_Socket >.Inst.Push< byte >( ( byte )0 );                 // 是否為舊資料
        MonoSingleton< Com_Socket >.Inst.SendMsg( 16, 2 );
        MonoSingleton< GWaitSvrMgr >.Inst.StartWaitServer( 16, 2 );
        #endregion
    }

    private void B_MemberScore()
    {
        #region
        if( mKind == ActRankKind.MemberScore )
            return;
        #endregion
        #region
        ClearAllList();
        MonoSingleton< Com_Socket >.Inst.Push< byte >( mAct );              // 活動
        MonoSingleton< Com_Socket >.Inst.Push< byte >( ( byte )6 );           // 類別
        MonoSingleton< Com_Socket >.Inst.Push< byte >( ( byte )0 );                 // 是否為舊資料
        MonoSingleton< Com_Socket >.Inst.SendMsg( 16, 2 );
        MonoSingleton< GWaitSvrMgr >.Inst.StartWaitServer( 16, 2 );
        #endregion
    }

    private void B_Guild20Rank()
    {
        #region
        if( mKind == ActRankKind.Guild20 )
            return;
        #endregion
        #region
        ClearAllList();
        MonoSingleton< Com_Socket >.Inst.Push< byte >( mAct );              // 活動
        MonoSingleton< Com_Socket >.Inst.Push< byte >( ( byte )5 );               // 類別
        MonoSingleton< Com_Socket >.Inst.Push< byte >( ( byte )0 );                 // 是否為舊資料
        MonoSingleton< Com_Socket >.Inst.SendMsg( 16, 2 );
        MonoSingleton< GWaitSvrMgr >.Inst.StartWaitServer( 16, 2 );
        #endregion
    }

    private void B_KingGuildRank()
    {
        #region
        if( mKind == ActRankKind.KingGuild )
            return;
        #endregion
        #region
        ClearAllList();
        MonoSingleton< Com_Socket >.Inst.Push< byte >( mAct );              // 活動
        MonoSingleton< Com_Socket >.Inst.Push< byte >( ( byte )7 );             // 類別
        MonoSingleton< Com_Socket >.Inst.Push< byte >( ( byte )0 );                 // 是否為舊資料
        MonoSingleton< Com_Socket >.Inst.SendMsg( 16, 2 );
        MonoSingleton< GWaitSvrMgr >.Inst.StartWaitServer( 16, 2 );
        #endregion
    }

    /// <summary>
    /// The clicked button's name is the row index set in ProduceRank; a guild ID of 0 shows message
    /// 30403 instead of opening the guild info window, which is told to return to this screen.
    /// </summary>
    private void B_GuildInfo( GameObject go )
    {
        int index;
        if( int.TryParse( go.name, out index ) )
        {
            if( GuildRankList[ index ].GuildID != 0 )
            {
                MonoSingleton< UI026_GuildInfo >.Inst.OpenGuildInfo( GuildRankList[ index ].GuildID, EUi.GuildRank );
            }
            else GFunction.ShowMessageBox( 30403 );
        }
    }
        
    /// <summary>
    /// Same index scheme as B_GuildInfo but over MemberScoreList; a player ID of 0 shows message
    /// 30117 instead of the card.
    /// </summary>
    private void B_NameCard( GameObject go )
    {
        int index;
        if( int.TryParse( go.name, out index ) )
        {
            if( MemberScoreList[ index ].ID != 0 )
            {
                MonoSingleton< UI017_SocialInfo >.Inst.OpenInfoCard( MemberScoreList[ index ].ID, EUi.GuildRank );
            }
            else GFunction.ShowMessageBox( 30117 );
        }
    }

    protected override void OnLoadComplete ()
    {
        mPanel = GameObjectUtil.FindChildGameObjectByName( gameObject, "List" ).GetComponent< UIPanel >();
        mBtn = GameObjectUtil.FindChildGameObjectByName( gameObject, "Btn" );
        mHint = GameObjectUtil.FindChildGameObjectByName( gameObject, "Hint" );
        mGuildRankMObj = GameObjectUtil.FindChildGameObjectByName( gameObject, "RankModelGuild" );
        mMemberScoreMObj = GameObjectUtil.FindChildGameObjectByName( gameObject, "RankModeMember" );
        mContainer = ComponentUtil.GetComponent< Transform >( ResName + "/List" );
        mInfoL[ 0 ] = ComponentUtil.GetComponent< UILabel >( ResName + "/GuildRank" );
        mInfoL[ 1 ] = ComponentUtil.GetComponent< UILabel >( ResName + "/GuildScore" );
        mInfoL[ 2 ] = ComponentUtil.GetComponent< UILabel >( ResName + "/Hint/L1" );
        mInfoL[ 3 ] = ComponentUtil.GetComponent< UILabel >( ResName + "/L0" );
        
        AddBtnEvent( ResName + "/BReturn", "B_Return" );
        AddBtnEvent( ResName + "/BMain", "B_Main" );
        AddBtnEvent( ResName + "/Btn/B1", "B_MemberScore" );

        // Tab wiring uses mAct as it is when loading completes: 17 wires B0 to the KingGuild
        // request and hides B2, 15 wires B0 and B2 to the Guild20 and MyGuild requests, and any
        // other value leaves B0 and B2 without handlers here.
        if( mAct == 17 )
        {
            AddBtnEvent( ResName + "/Btn/B0", "B_KingGuildRank" );
            GameObject grp = GameObjectUtil.FindChildGameObjectByName( gameObject, "B2" );
            GameObjectUtil.SetGobjActive( grp, false );
        }
        else if( mAct == 15 )
        {
            AddBtnEvent( ResName + "/Btn/B0", "B_Guild20Rank" );
            AddBtnEvent( ResName + "/Btn/B2", "B_MyGuildRank" );
        }
    }

    protected override void OnShow ( bool isShow )
    {
        // Building only while no rows exist keeps a repeated show from duplicating rows.
        if( isShow && ( mDynamicObjList.Count == 0 ) )
        {
            SetTitleHintBtn();
            ProduceRank();
        }
    }

    public void SetAct( byte act, byte kind )
    {
        // Clears rows and data before storing the new activity and kind, so anything added
        // afterwards belongs to this kind.
        ClearAllList();
        mAct = act;
        mKind = ( ActRankKind )kind;
    }

    public void AddGuildRank( TGuildRank grank )
    {
        GuildRankList.Add( grank );
    }

    public void AddMemberScore( TGuildMemberScore mscore )
    {
        MemberScoreList.Add( mscore );
    }

    public void SetMyGuildRank( TGuildRank grank )
    {
        mMyGuildRank = grank;
    }

    public void SetMyMemberScore( TGuildMemberScore mscore )
    {
        mMyMemberScore = mscore;
    }           
    
    /// <summary>
    /// Updates the name label of the first member row whose ID matches, finding the row in
    /// mDynamicObjList by the same index, which lines up because ProduceRank adds one row per entry
    /// in order. Ignored while hidden or for ID 0.
    /// </summary>
    public void SetPlayerName( uint pid )
    {
        if( Visible && ( pid > 0 ) )
        {
            for( int i = 0; i < MemberScoreList.Count; i++ )
            {
                if( pid == MemberScoreList[ i ].ID )
                {
                    GameObjectUtil.FindChildGameObjectByName( mDynamicObjList[ i ], "Name" ).GetComponent< UILabel >().text = GFunction.GetPlayerNameFromCache( pid );
                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Guild counterpart of SetPlayerName, matching on GuildID in GuildRankList.
    /// </summary>
    public void SetGuildName( uint guildid )
    {
        if( Visible && ( guildid > 0 ) )
        {
            for( int i = 0; i < GuildRankList.Count; i++ )
            {
                if( GuildRankList[ i ].GuildID == guildid )
                {
                    GameObjectUtil.FindChildGameObjectByName( mDynamicObjList[ i ], "Name" ).GetComponent< UILabel >().text = GFunction.GetGuildNameFromCache( guildid );
                    break;
                }
            }
        }
    }
}
