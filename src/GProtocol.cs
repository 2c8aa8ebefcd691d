using UnityEngine;
using System.Collections.Generic;

public class GProtocol : MonoBehaviour {

    void NetMsg_001_000(TByteArray aMsg)
    {
        byte retCode = Com_Socket.Inst.Get<byte>(ref aMsg);

        switch (retCode) 
        {
            case 0:
                #if DEBUG_LEVEL_WARN
                D.log("Login fail");
                #endif
                //Debug模式下，尷尬場景回登入畫面
                if (GDefine._Debug && UI001_Start.IsExist)
                {
                    UI001_Start.Inst.CloseUI();
                    UI001_Login.Inst.Show(true);
                }
                break;
            case 1:
                GData.mRolePlId = Com_Socket.Inst.Get<uint>(ref aMsg);
                Com_Socket.Inst.Get<ushort>(ref aMsg);
                GData.mNowIsLogin = true;
                GPlayerPrefs.GSIp = Com_Socket.Inst.ConnectIp;
                
                GData.mServerNO = Com_Socket.Inst.Get<ushort>(ref aMsg);
                GPlayerPrefs.GSNo = GData.mServerNO;

                GData.mServerFlow = Com_Socket.Inst.Get<ushort>(ref aMsg);

                GData.mCheckCode = Com_Socket.Inst.Get<uint>(ref aMsg);

                GPlayerPrefs.AccountName = Com_Socket.Inst.Get<string>(ref aMsg);
                GPlayerPrefs.Password = Com_Socket.Inst.Get<string>(ref aMsg);
                GData.mIOSCheat = Com_Socket.Inst.Get<byte>(ref aMsg);

                if (UI001_Start.IsExist)
                {
                    if (UI001_Start.Inst.mLogInType == LogInType.FB ||
                        UI001_Start.Inst.mLogInType == LogInType.Twitter)
                    {
                        if (!GMissionMgr.ChkMissionClear(280))
                        {
                            Com_Socket.Inst.Push<ushort>(280);
                            Com_Socket.Inst.SendMsg((byte)MSG.ID.NT_CB, (byte)CB.ID.FinMission);
                            GMissionMgr.SetMissionMark(280, 1);
                        }
                    }
                }

                if (UI021_Setting.IsExist)
                {
                    if (UI021_Setting.Inst.Visible)
                    {
                        UI021_Setting.Inst.ChkSendBinding();
                    }
                }

                if (UI009_Prepaid.IsExist && UI009_Prepaid.Inst.Visible)
                {
                    if (GDefine._Area == EArea.Taiwan && GDefine._Is168)
                    {
                        GDaldarioConnector.Connector.ContinuePay();
                    }
                    else
                    {
                        GStoreKitManager.ContinuePurchase();
                    }
                }

                GData.mLockList = GXmlSaveLoad<System.Collections.Generic.List<uint>>.LoadXml(GData.mServerNO + GData.mRolePlId + "Lock.xml");
                if(GData.mLockList == null)
                {
                    GData.mLockList = new System.Collections.Generic.List<uint>();
                }
                break;

            case 2:
                GData.mRolePlId = Com_Socket.Inst.Get<uint>(ref aMsg);
                Com_Socket.Inst.Get<ushort>(ref aMsg);
                GPlayerPrefs.AccountName = Com_Socket.Inst.Get<string>(ref aMsg);
                GPlayerPrefs.Password = Com_Socket.Inst.Get<string>(ref aMsg);
                 
                string tempIp = Com_Socket.Inst.Get<string>(ref aMsg);
                Com_Socket.Inst.SocketConnect(tempIp,GDefine.GAME_SERVER_PORT);
                break;
            default:
                break;
        }
    }

    void NetMsg_001_001(TByteArray aMsg)
    {
        Main.mConnectCnt = 0;

		if (UI001_Start.IsExist) {
			if (UI001_Start.Inst.Visible && !UI001_Start.Inst.ChkLogin ()) {
				UI001_Start.Inst.ShowLogIn (true);
			}
		} else if (UI001_Login.IsExist) {
			if (UI001_Login.Inst.Visible)
				UI001_Login.Inst.DoLogin ();
		} else {
			GFunction.AutoLogin ();
		}
    }

    void NetMsg_001_009(TByteArray aMsg)
    {
        int tmpTime = Com_Socket.Inst.Get<int>(ref aMsg);
        Com_Socket.Inst.Push<int>(tmpTime);
        Com_Socket.Inst.SendMsg((byte)MSG.ID.NT_Login, (byte)Login.ID.ReceiveTime);
    }

	void NetMsg_001_010(TByteArray aMsg)
	{
        MonoSingleton<GWaitSvrMgr>.Inst.StopWaitServer();
		byte stat = Com_Socket.Inst.Get<byte> (ref aMsg);
		string tempStr = GFunction.GetCommStr (100 + stat);
		if (tempStr == string.Empty) {
			tempStr = string.Format (GFunction.GetCommStr (30153), stat.ToString ());
		} else {
			tempStr = string.Format (GFunction.GetCommStr (30153), tempStr);
		}

        if (stat == (byte)SysCloseType.LastVersion)
        {
			GFunction.ShowMessageBox1Btn (tempStr,GFunction.GoToAppStore);
        }
        else
        {
			GFunction.ShowMessageBox(tempStr, Com_Socket.Inst.SocketReConnect);
        }
	}

	void NetMsg_001_011(TByteArray aMsg)
	{
		GData.RefreshDataOverDay ();
	}

    void NetMsg_002_001(TByteArray aMsg)
    {
		if (!UI015_Create.IsExist)
        {
            UI012_AvgMode.Inst.SetAvgData(1);
            UI012_AvgMode.Inst.Play(EAvgUiMode.Avg, EUi.Create);
		}

		if (UI001_Login.IsExist) {
			UI001_Login.Inst.CloseUI ();
		}

		if (UI001_Start.IsExist) {
			UI001_Start.Inst.CloseUI ();
		}
    }

    void NetMsg_002_002(TByteArray aMsg)
    {
        byte retCode = Com_Socket.Inst.Get<byte>(ref aMsg);

        switch (retCode)
        {
            case 0:
                #if DEBUG_LEVEL_WARN
                D.log("創角失敗");
                #endif
                break;

            case 1:
                UI015_Create.Inst.CloseUI();
                UI001_Main.Inst.Show(true);
                break;

            case 2:
                #if DEBUG_LEVEL_WARN
                D.log("名字重複");
                #endif
                break;

            case 3:
                #if DEBUG_LEVEL_WARN
                D.log("生日錯誤");
                #endif
                break;

            case 4:
                #if DEBUG_LEVEL_WARN
                D.log("社團錯誤");
                #endif
                break;

            case 5:
                #if DEBUG_LEVEL_WARN
                D.log("學力錯誤");
                #endif
                break;
            case 6:
                #if DEBUG_LEVEL_WARN
                D.log("邀請碼已達使用次數");
                #endif
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(30280));
                break;
            case 7:
                #if DEBUG_LEVEL_WARN
                D.log("邀請碼錯誤");
                #endif
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(30279));
                break;
            default:
                break;
        }
    }

    void NetMsg_002_003(TByteArray aMsg)
    {
        byte getType = Com_Socket.Inst.Get<byte>(ref aMsg);

        switch (getType)
        {
            case 0:
                break;

            case 1:	//取得角色屬性
                GData.mRoleData = Com_Socket.Inst.Get<TRoleData>(GData.mRoleData, ref aMsg);
                GData.mRoleHelloData.unReadHelloNum = Com_Socket.Inst.Get<byte>(ref aMsg);
                GData.mUnReadFriendInvite = Com_Socket.Inst.Get<byte>(ref aMsg);
                GData.mUnReadMail = Com_Socket.Inst.Get<byte>(ref aMsg);
                GData.mUnReadPackage = Com_Socket.Inst.Get<byte>(ref aMsg);
                GData.mPkPower = Com_Socket.Inst.Get<ushort>(ref aMsg);
                GData.mTotalGemPurchase = Com_Socket.Inst.Get<uint>(ref aMsg);
                GData.mIsFirstPurchase = Com_Socket.Inst.Get <byte>(ref aMsg);
                GData.mInviteCode = Com_Socket.Inst.Get<string>(ref aMsg);
                GData.mIsActTime = Com_Socket.Inst.Get<byte>(ref aMsg);
                GData.mBitFlag = Com_Socket.Inst.Get <byte>(ref aMsg);
                GData.mResetMark2 = Com_Socket.Inst.Get <uint>(ref aMsg);
                for (int i = 0; i < GData.mFragmentNumAy.Length; i++)
                {
                    GData.mFragmentNumAy[i] = Com_Socket.Inst.Get <uint>(ref aMsg);
                }
                for (int i = 0; i < GData.mContinueFightCard.Length; i++)
                {
                    GData.mContinueFightCard[i] = Com_Socket.Inst.Get<ushort>(ref aMsg);
                }
                GData.mGuildID = Com_Socket.Inst.Get <uint>(ref aMsg);
                for (int i = 0; i < GData.mSelfGuildResAy.Length; i++)
                {
                    GData.mSelfGuildResAy[i] = Com_Socket.Inst.Get <uint>(ref aMsg);
                }
                GData.mAlertFlag = Com_Socket.Inst.Get <byte>(ref aMsg);
                GData.mGuildRank = Com_Socket.Inst.Get <byte>(ref aMsg);
                GData.mEvolutionFail = Com_Socket.Inst.Get <byte>(ref aMsg);
                GData.mPkRankNickID = Com_Socket.Inst.Get <byte>(ref aMsg);

                Main.mInst.UpdateAct();
                Main.mInst.UpdateDate();
                break;

            case 2:	//取得排程卡
                GData.mRoleEqCardData.GetData(ref aMsg);
                GData.mRoleEqSupportData.GetData(ref aMsg);
                break;

            case 3:	//取得背包卡
                GData.mRoleBagData.bagVolume = Com_Socket.Inst.Get<byte>(ref aMsg);

                for (byte i = 0; i < GData.mRoleBagData.bagVolume; i++)
                {
                    if (!GFunction.ChkIdxInAyRange(i, GData.mRoleBagData.RoleBagAy))
                    {
                        return;
                    }

                    GData.mRoleBagData.RoleBagAy[i].Clear();

                    byte tempMax = Com_Socket.Inst.Get<byte>(ref aMsg);

                    for (byte j = 0; j < tempMax; j++)
                    {
                        byte tempIdx = Com_Socket.Inst.Get<byte>(ref aMsg);
                        if (!GFunction.ChkIdxInAyRange(tempIdx - 1, GData.mRoleBagData.RoleBagAy[i].CardDataAy))
                        {
                            return;
                        }
                        GData.mRoleBagData.RoleBagAy[i].CardDataAy[tempIdx - 1].GetData(ref aMsg);
                    }
                }
                break;

            case 4:	//任務資料
                byte max = Com_Socket.Inst.Get<byte>(ref aMsg);
                byte tmpMissionID = 0;
                for (int i = 0; i < max; i++)
                {
                    tmpMissionID = Com_Socket.Inst.Get<byte>(ref aMsg);
                    if (GMissionMgr.ChkMissionIdx(tmpMissionID))
                    {
                        GData.mRoleMissionAy[tmpMissionID].Clear();
                        GData.mRoleMissionAy[tmpMissionID].missionId = Com_Socket.Inst.Get<ushort>(ref aMsg);

                        for (int j = 0; j < 3; j++)
                        {
                            GData.mRoleMissionAy[tmpMissionID].missionValue[j] = Com_Socket.Inst.Get<int>(ref aMsg);
                        }
                        GData.mRoleMissionAy[tmpMissionID].limitLastTime = Com_Socket.Inst.Get<int>(ref aMsg) + (int)GFunction.GetRealTimeTotalSecs();
                    }
                }
                for (int i = 0; i < GData.mMissionMark.Length; i++)
                {
                    GData.mMissionMark[i] = Com_Socket.Inst.Get<byte>(ref aMsg);
                }
                break;

            case 5:	//遊戲資料
                ushort dailyExchangeEevNum = Com_Socket.Inst.Get<ushort>(ref aMsg);
                ushort everExchangeEevNum = Com_Socket.Inst.Get<ushort>(ref aMsg);
                ushort pkTimes = Com_Socket.Inst.Get<ushort>(ref aMsg);
                UI001_Daily.Inst.SetData(dailyExchangeEevNum, everExchangeEevNum, pkTimes);
                break;

            case 6:	//社團資料
                GData.mClubSav.CurClub = Com_Socket.Inst.Get<byte>(ref aMsg);
                GData.mClubSav.IsChange = Com_Socket.Inst.Get<byte>(ref aMsg);
                for (int i = 0; i < 10; i++)
                {
                    GData.mClubSav.ClubData[i] = Com_Socket.Inst.Get<TClub>(GData.mClubSav.ClubData[i], ref aMsg);
                }
                break;

            case 7:	//人物關係
                GData.mRelation = Com_Socket.Inst.Get<TAllRelation>(GData.mRelation, ref aMsg);
                break;

            case 8:	//plot有無撥放過
                for (byte i = 0; i < 15; i++)
                {
                    GData.mCGCollect[i] = Com_Socket.Inst.Get<byte>(ref aMsg);
                }
                break;

            case 9:
                byte exploType = Com_Socket.Inst.Get<byte>(ref aMsg);

                switch (exploType)
                {
                    case 1:
                        GData.mExploSav[0].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[0].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[0].ReID = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[0].ReExplo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        break;

                    case 2:
                        GData.mExploSav[1].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[1].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        break;

                    case 3:
                        GData.mExploSav[2].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[2].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[2].ActSN = Com_Socket.Inst.Get<uint>(ref aMsg);
                        break;

                    case 6:
                        GData.mExploSav[3].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[3].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[3].ActSN = Com_Socket.Inst.Get<uint>(ref aMsg);
                        break;

                    case 7:
                        GData.mExploSav[4].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[4].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[4].ActSN = Com_Socket.Inst.Get<uint>(ref aMsg);
                        break;

                    case 8:
                        GData.mExploSav[5].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[5].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[5].ActSN = Com_Socket.Inst.Get<uint>(ref aMsg);
                        break;

                    case 27:
                        GData.mExploSav[6].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[6].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[6].ActSN = Com_Socket.Inst.Get<uint>(ref aMsg);
                        break;

                    case 28:
                        GData.mExploSav[7].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[7].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[7].ActSN = Com_Socket.Inst.Get<uint>(ref aMsg);
                        break;

                    case 29:
                        GData.mExploSav[8].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[8].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[8].ActSN = Com_Socket.Inst.Get<uint>(ref aMsg);
                        break;

                    case 30:
                        GData.mExploSav[9].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[9].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[9].ActSN = Com_Socket.Inst.Get<uint>(ref aMsg);
                        break;

                    case 21:
                        GData.mExploSav[10].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[10].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[10].ReID = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[10].ReExplo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        break;

                    case 22:
                        GData.mExploSav[11].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[11].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[11].ReID = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[11].ReExplo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        break;

                    case 23:
                        GData.mExploSav[12].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[12].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[12].ReID = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[12].ReExplo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        break;

                    case 24:
                        GData.mExploSav[13].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[13].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[13].ReID = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[13].ReExplo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        break;

                    case 25:
                        GData.mExploSav[14].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[14].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[14].ReID = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[14].ReExplo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        break;

                    case 26:
                        GData.mExploSav[15].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[15].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[15].ReID = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[15].ReExplo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        break;

                    case 47:
                        GData.mExploSav[16].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[16].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[16].ActSN = Com_Socket.Inst.Get<uint>(ref aMsg);
                        break;

                    case 48:
                        GData.mExploSav[17].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[17].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[17].ActSN = Com_Socket.Inst.Get<uint>(ref aMsg);
                        break;

                    case 49:
                        GData.mExploSav[18].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[18].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[18].ActSN = Com_Socket.Inst.Get<uint>(ref aMsg);
                        break;

                    case 62:
                        GData.mExploSav[19].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[19].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[19].ActSN = Com_Socket.Inst.Get<uint>(ref aMsg);
                        break;

                    case 63:
                        GData.mExploSav[20].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[20].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[20].ActSN = Com_Socket.Inst.Get<uint>(ref aMsg);
                        break;

                    case 64:
                        GData.mExploSav[21].Done = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[21].CurExpo = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mExploSav[21].ActSN = Com_Socket.Inst.Get<uint>(ref aMsg);
                        break;
                }
                break;

            case 10:
                for (byte i = 0; i < 10; i++)
                {
                    GData.mCCollectReward[i] = Com_Socket.Inst.Get<byte>(ref aMsg);
                }

                for (byte i = 0; i < 75; i++)
                {
                    GData.mCardCollect[i] = Com_Socket.Inst.Get<byte>(ref aMsg);
                }
                break;

            case 11:
                for (int i = 0; i < 50; i++)
                {
                    GData.mAchMark[i] = Com_Socket.Inst.Get<byte>(ref aMsg);
                }

                GData.mRoleAchValue = Com_Socket.Inst.Get<TAchValueData>(GData.mRoleAchValue, ref aMsg);
                GAchMgr.UpdateHighestCardAch();
                break;
            case 12:

                for (int i = 0; i < GData.mDailyExchangeNum.Length; i++)
                {
                    GData.mDailyExchangeNum[i] = Com_Socket.Inst.Get<byte>(ref aMsg);
                }

                for (int i = 0; i < GData.mEverExchangeNum.Length; i++)
                {
                    GData.mEverExchangeNum[i] = Com_Socket.Inst.Get<byte>(ref aMsg);
                }
                break;

            case 13:
                for (int i = 0; i < GData.mWordCollectNumAy.Length; i++)
                {
                    GData.mWordCollectNumAy[i] = Com_Socket.Inst.Get <ushort>(ref aMsg);
                }
                break;

            case 14:
                uint vTime = 0;
                for (int i = 0; i < GData.mGuildQuestAy.Length; i++)
                {
                    GData.mGuildQuestAy[i].lovePoint = Com_Socket.Inst.Get<ushort>(ref aMsg);
                    GData.mGuildQuestAy[i].finishFlag = Com_Socket.Inst.Get<byte>(ref aMsg) == 1;
                    vTime = Com_Socket.Inst.Get<ushort>(ref aMsg);
                    GData.mGuildQuestAy[i].qstTime = vTime == 0 ? 0 : (uint)(vTime + GFunction.GetRealTimeTotalSecs());
                    if (GData.mGuildQuestAy[i].finishFlag)
                    {
                        GData.mGuildQuestAy[i].qstTime = 0;
                    }
                }
                if (UI026_GuildQuest.IsExist && UI026_GuildQuest.Inst.Visible)
                {
                    UI026_GuildQuest.Inst.CloseQstMsg();
                    UI026_GuildQuest.Inst.RefreshLovePoint(0);
                    UI026_GuildQuest.Inst.RefreshUI();
                }
                break;

            default:
                break;
        }
    }

    void NetMsg_002_006(TByteArray aMsg)
    {
        GData.mInvitedTimes = Com_Socket.Inst.Get<byte>(ref aMsg);
        GData.mInviteCode = Com_Socket.Inst.Get<string>(ref aMsg);
        UI021_Setting.Inst.Show(true);

		if (UI001_Menu.IsExist && UI001_Menu.Inst.Visible)
			UI001_Menu.Inst.DestroyUI ();
    }

    void NetMsg_002_007(TByteArray aMsg)
    {
        byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);
        switch (retType)
        {
            case 0:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(30281));
                break;
            case 1:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(30282));
                break;
            case 2:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(30283));
                break;
            case 3:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(30284));
                break;
        }
    }

    void NetMsg_002_008(TByteArray aMsg)
    {
        ushort retIdKind = Com_Socket.Inst.Get<ushort>(ref aMsg);
        #if DEBUG_LEVEL_WARN
        D.log("ID_Kind = " + retIdKind);
        #endif
        byte verifyStat = Com_Socket.Inst.Get<byte>(ref aMsg);
        if (retIdKind > 0)
        {
            if (verifyStat == 0)
            {
                #if DEBUG_LEVEL_WARN
                D.log("綁定成功");
                #endif
                Com_Socket.Inst.Push<ushort>(280);
                Com_Socket.Inst.SendMsg((byte)MSG.ID.NT_CB, (byte)CB.ID.FinMission);

                GMissionMgr.SetMissionMark(280, 1);

                if (UI021_Setting.IsExist)
                {
                    if (UI021_Setting.Inst.Visible)
                    {
                        UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10064), UI021_Setting.Inst.ChkBindingBtn);
                    }
                }

                //補Google登入回
                if (GDefine._Area != EArea.Japan && GDefine._Area != EArea.China)
                {
                    GFunction.ReauthorizAndPostBindOkMsg();
                }
            }
            else if (verifyStat == 1)
            {
                #if DEBUG_LEVEL_WARN
                D.log("帳號已經綁過其他ID");
                #endif
                GFunction.ShowMessageBox(GFunction.GetCommStr(10064 + verifyStat));
                GMissionMgr.SetMissionMark(280, 0);
                UI021_Setting.Inst.ChkBindingBtn();
            }
            else if (verifyStat == 2)
            {
                #if DEBUG_LEVEL_WARN
                D.log("帳號未登入驗證失敗");
                #endif
                GFunction.ShowMessageBox(GFunction.GetCommStr(10064 + verifyStat));
            }
        }
    }

    void NetMsg_002_009(TByteArray aMsg)
    {
        GData.mBitFlag = Com_Socket.Inst.Get<byte>(ref aMsg);
        if (GFunction.GetBit0_7(GData.mBitFlag, 0) != 0)
        {
            UI001_Daily.IsSend = 0; //接收第一天者首次brust回來之後，就要重整日計事項
        }
    }

    void NetMsg_002_011(TByteArray aMsg)
    {
        byte nameType = Com_Socket.Inst.Get<byte>(ref aMsg);

        if (nameType == 0)
        {
            if (UI015_Create.IsExist)
            {
                UI015_Create.Inst.NextPage();
            }
        }
        else
        {
            GFunction.ShowMessageBox(10063);
        }
    }

    void NetMsg_003_000(TByteArray aMsg) {
        ushort upType = Com_Socket.Inst.Get<ushort>(ref aMsg);
        byte chkBonus = 0;
        switch (upType)
        {
            case 1: //CurAct
                ushort preValue = GData.mRoleData.CurAct;

                GData.mRoleData.CurAct = Com_Socket.Inst.Get<ushort>(ref aMsg);

                GUIUpdateMag.UpdateUI(UpdateType.Act, GData.mRoleData.CurAct - preValue);
                Main.mInst.UpdateAct();
                break;

            case 2: //MaxAct
                preValue = GData.mRoleData.MaxAct;

                GData.mRoleData.MaxAct = Com_Socket.Inst.Get<ushort>(ref aMsg);

                GUIUpdateMag.UpdateUI(UpdateType.MaxAct, GData.mRoleData.MaxAct - preValue);
                break;

            case 3: //Exp
                GData.mRoleData.Exp = Com_Socket.Inst.Get<uint>(ref aMsg);

                GUIUpdateMag.UpdateUI(UpdateType.Exp, (int)GData.mRoleData.Exp);
                break;

            case 4: //LV
                preValue = GData.mRoleData.LV;

                GData.mRoleData.LV = Com_Socket.Inst.Get<ushort>(ref aMsg);

                GUIUpdateMag.UpdateUI(UpdateType.Lv, GData.mRoleData.LV - preValue);
                GMissionMgr.LvUpGetNewMission();
                GMissionMgr.UpdateMissionCond((byte)EMissionCond.RectifyUnitLv, (uint)GData.mRoleData.LV);
                break;

            case 5: //Coin
                uint preValue2 = GData.mRoleData.Coin;

                GData.mRoleData.Coin = Com_Socket.Inst.Get<uint>(ref aMsg);

                GUIUpdateMag.UpdateUI(UpdateType.Coin, (int)(GData.mRoleData.Coin - preValue2));
                GMissionMgr.UpdateMissionCond((byte)EMissionCond.RectifyWorkCoinLimit, GData.mRoleData.Coin);
                break;

            case 7: //Gem
                preValue2 = GData.mRoleData.Gem;

                GData.mRoleData.Gem = Com_Socket.Inst.Get<uint>(ref aMsg);

                GUIUpdateMag.UpdateUI(UpdateType.Gem, (int)(GData.mRoleData.Gem - preValue2));
                break;

            case 8: //Date
                preValue = GData.mRoleData.Date;

                GData.mRoleData.Date = Com_Socket.Inst.Get<ushort>(ref aMsg);

                GUIUpdateMag.UpdateUI(UpdateType.Date, GData.mRoleData.Date - preValue);
                Main.mInst.UpdateDate();
                break;

            case 9: //Liter
                preValue = GData.mRoleData.Liter;

                GData.mRoleData.Liter = Com_Socket.Inst.Get<ushort>(ref aMsg);

                GUIUpdateMag.UpdateUI(UpdateType.Liter, GData.mRoleData.Liter - preValue);
                GMissionMgr.UpdateMissionCond((byte)EMissionCond.RectifyAbility, 1);
                break;

            case 10: //Tech
                preValue = GData.mRoleData.Tech;

                GData.mRoleData.Tech = Com_Socket.Inst.Get<ushort>(ref aMsg);

                GUIUpdateMag.UpdateUI(UpdateType.Tech, GData.mRoleData.Tech - preValue);
                GMissionMgr.UpdateMissionCond((byte)EMissionCond.RectifyAbility, 2);
                break;

            case 11: //Art
                preValue = GData.mRoleData.Art;

                GData.mRoleData.Art = Com_Socket.Inst.Get<ushort>(ref aMsg);

                GUIUpdateMag.UpdateUI(UpdateType.Art, GData.mRoleData.Art - preValue);
                GMissionMgr.UpdateMissionCond((byte)EMissionCond.RectifyAbility, 3);
                break;

            case 12: //Physic
                preValue = GData.mRoleData.Physic;

                GData.mRoleData.Physic = Com_Socket.Inst.Get<ushort>(ref aMsg);

                GUIUpdateMag.UpdateUI(UpdateType.Physic, GData.mRoleData.Physic - preValue);
                GMissionMgr.UpdateMissionCond((byte)EMissionCond.RectifyAbility, 4);
                break;

            case 13: //Other
                preValue = GData.mRoleData.Other;

                GData.mRoleData.Other = Com_Socket.Inst.Get<ushort>(ref aMsg);

                GUIUpdateMag.UpdateUI(UpdateType.Other, GData.mRoleData.Other - preValue);
                GMissionMgr.UpdateMissionCond((byte)EMissionCond.RectifyAbility, 5);
                break;

            case 14: //Look
                preValue = GData.mRoleData.Looks;

                GData.mRoleData.Looks = Com_Socket.Inst.Get<ushort>(ref aMsg);

                GUIUpdateMag.UpdateUI(UpdateType.Charm, GData.mRoleData.Looks - preValue);
                GMissionMgr.UpdateMissionCond((byte)EMissionCond.RectifyAbility, 6);
                break;

            case 15: //Ethics
                GData.mRoleData.Ethics = Com_Socket.Inst.Get<ushort>(ref aMsg);

                GUIUpdateMag.UpdateUI(UpdateType.Moral, 0);
                break;

            case 43: //HeadTexLV
                GData.mRoleData.HeadTexLV = Com_Socket.Inst.Get<ushort>(ref aMsg);
                GUIUpdateMag.UpdateUI(UpdateType.PlPic, 0);
                break;

            case 44: //UnReadFriendInvite
                GData.mUnReadFriendInvite = Com_Socket.Inst.Get<byte>(ref aMsg);
                break;

            case 45: //unReadHelloNum after normal hello
                GData.mRoleHelloData.unReadHelloNum = Com_Socket.Inst.Get<byte>(ref aMsg);
                break;

            case 46: //NormalHello point
                GData.mRoleHelloData.normalHelloPoint = Com_Socket.Inst.Get<byte>(ref aMsg);
                GUIUpdateMag.UpdateUI(UpdateType.HelloData);
                break;

            case 47: //SpHello point
                GData.mRoleHelloData.spHelloPoint = Com_Socket.Inst.Get<byte>(ref aMsg);
                GUIUpdateMag.UpdateUI(UpdateType.HelloData);
                break;

            case 48: //HelloNumToday
                GData.mRoleHelloData.helloNumToday = Com_Socket.Inst.Get<byte>(ref aMsg);
                GUIUpdateMag.UpdateUI(UpdateType.HelloData);
                break;

            case 49: //HeadTexID
                GData.mRoleData.HeadTexID = Com_Socket.Inst.Get<ushort>(ref aMsg);
                break;

            case 50: //ClubLv, ClubExp
                byte clubId = Com_Socket.Inst.Get<byte>(ref aMsg);
                if (!GFunction.ChkIdxInAyRange(clubId - 1, GData.mClubSav.ClubData))
                {
                    break;
                }

                preValue = GData.mClubSav.ClubData[clubId - 1].LV;

                GData.mClubSav.ClubData[clubId - 1].LV = Com_Socket.Inst.Get<byte>(ref aMsg);
                GData.mClubSav.ClubData[clubId - 1].EXP = Com_Socket.Inst.Get<uint>(ref aMsg);

                GUIUpdateMag.UpdateUI(UpdateType.Club, GData.mClubSav.ClubData[clubId - 1].LV - preValue);
                break;

            case 51: //CurClub
                GData.mClubSav.CurClub = Com_Socket.Inst.Get<byte>(ref aMsg);
                GData.mClubSav.IsChange = Com_Socket.Inst.Get<byte>(ref aMsg);

                if (UI016_Club.IsExist && UI016_Club.Inst.Visible)
                {
                    UI016_Club.Inst.ChgClubFinish();
                }
                break;

            case 55: //Relation
                byte idx = Com_Socket.Inst.Get<byte>(ref aMsg);
                if (!GFunction.ChkCharacterIdx(idx))
                {
                    break;
                }
                uint preValue3 = GFunction.GetCharRelation(idx, false);
                GData.mRelation.relationAy[idx - 1].Preference = Com_Socket.Inst.Get<uint>(ref aMsg);

                GMissionMgr.UpdateMissionCond((byte)EMissionCond.Relation, idx);
                GUIUpdateMag.UpdateUI(UpdateType.Relation, idx);

                if (UI012_AvgModeBg.Inst.Visible && UI012_AvgMode.Inst.IsPlaying)
                {
                    ushort id = GFunction.GetCharacterNpcId(idx);
                    if (id != 0)
                    {
                        if (preValue3 > GFunction.GetCharRelation(idx, false))
                        {
                            UI012_AvgModeBg.Inst.PlayEffect(id, EPlayEffType.RelationDn);
                            GMissionMgr.UpdateMissionCond((byte)EMissionCond.LowerRelation, idx);
                        }
                        else if (preValue3 < GFunction.GetCharRelation(idx, false))
                        {
                            UI012_AvgModeBg.Inst.PlayEffect(id, EPlayEffType.RelationUp);
                            GMissionMgr.UpdateMissionCond((byte)EMissionCond.UpperRelation, idx);
                        }
                    }
                }
                break;

            case 61: //SceneNO
                GData.mRoleData.SceneNO = Com_Socket.Inst.Get<ushort>(ref aMsg);
                break;

            case 62: //ActRec
                GData.mRoleData.ActRec = Com_Socket.Inst.Get<byte>(ref aMsg);
                Main.mInst.UpdateAct();
                break;

            case 63: //DateRec
                GData.mRoleData.DateRec = Com_Socket.Inst.Get<ushort>(ref aMsg);
                Main.mInst.UpdateDate();
                break;

            case 67: //ResetMark2
                GData.mResetMark2 = Com_Socket.Inst.Get<uint>(ref aMsg);
                break;

            case 68: //Coupon
                byte machineIdx = Com_Socket.Inst.Get<byte>(ref aMsg);
                if (!GFunction.ChkIdxInAyRange(machineIdx - 1, GData.mMachine))
                {
                    break;
                }
                uint preValue5 = GData.mMachine[machineIdx - 1].Coupon;
                GData.mMachine[machineIdx - 1].Coupon = Com_Socket.Inst.Get<uint>(ref aMsg);
                GUIUpdateMag.UpdateUI(UpdateType.Coupon, (int)(GData.mMachine[machineIdx - 1].Coupon - preValue5), machineIdx);
                GMissionMgr.UpdateMissionCond((byte)EMissionCond.CouponAmount, (uint)machineIdx);
                break;

            case 69: //Shield
                GData.mRoleData.Shield = Com_Socket.Inst.Get<uint>(ref aMsg);
                break;

            case 70: //EgyCard
                byte egyType = Com_Socket.Inst.Get<byte>(ref aMsg);
                if (GFunction.ChkIdxInAyRange(egyType - 1, GData.mRoleData.EgyCard))
                {
                    GData.mRoleData.EgyCard[egyType - 1] = Com_Socket.Inst.Get<uint>(ref aMsg);
                }
                break;

            case 71: //DateCard
                byte datetype = Com_Socket.Inst.Get<byte>(ref aMsg);
                if (GFunction.ChkIdxInAyRange(datetype - 1, GData.mRoleData.DateCard))
                {
                    GData.mRoleData.DateCard[datetype - 1] = Com_Socket.Inst.Get<uint>(ref aMsg);
                }
                break;

            case 72: //PKResultCount - win
                GData.mRoleAchValue.pkResultCount[0] = Com_Socket.Inst.Get<ushort>(ref aMsg);
                break;

            case 73: //PKResultCount - woin
                GData.mRoleAchValue.pkResultCount[1] = Com_Socket.Inst.Get<ushort>(ref aMsg);
                break;

            case 74: //MaxDate
                GData.mRoleData.MaxDate = Com_Socket.Inst.Get<ushort>(ref aMsg);
                GUIUpdateMag.UpdateUI(UpdateType.MaxDate);
                break;

            case 75: //PkTimes
                GData.mPkTimes = Com_Socket.Inst.Get<ushort>(ref aMsg);
                if (UI023_PK.IsExist && UI023_PK.Inst.Visible)
                {
                    UI023_PK.Inst.UpdateUI();
                }
                if (UI023_PKRankAct.IsExist && UI023_PKRankAct.Inst.Visible)
                {
                    UI023_PKRankAct.Inst.UpdatePkTimes();
                }
                break;

            case 76: //WinTimes
                GData.mPkWinTimes = Com_Socket.Inst.Get<ushort>(ref aMsg);
                break;

            case 77: //PkCard
                byte pkType = Com_Socket.Inst.Get<byte>(ref aMsg);
                if (GFunction.ChkIdxInAyRange(pkType - 1, GData.mRoleData.PKCard))
                {
                    GData.mRoleData.PKCard[pkType - 1] = Com_Socket.Inst.Get<uint>(ref aMsg);
                }
                break;

            case 78: //TotalGemPurchase
                GData.mTotalGemPurchase = Com_Socket.Inst.Get<uint>(ref aMsg);
                #if DEBUG_LEVEL_WARN
                D.log("TotalGemPurchase:" + GData.mTotalGemPurchase);
                #endif
                break;

            case 80: //Fragment
                chkBonus = Com_Socket.Inst.Get<byte>(ref aMsg);
                if (chkBonus > 0 && GFunction.ChkIdxInAyRange(chkBonus - 1, GData.mFragmentNumAy))
                {
                    preValue2 = GData.mFragmentNumAy[chkBonus - 1];
                    GData.mFragmentNumAy[chkBonus - 1] = Com_Socket.Inst.Get<uint>(ref aMsg);
                    if (GData.mFragmentNumAy[chkBonus - 1] > preValue2)
                    {
                        GMissionMgr.UpdateMissionCond((byte)EMissionCond.CardFragment, chkBonus);//手機卡累積達x張
                    }
                    GMissionMgr.UpdateMissionCond((byte)EMissionCond.HasCardFrag, chkBonus);//手機卡累積達x張
                }
                break;

            case 81: //ContinueFightCard
                byte cardIdx = Com_Socket.Inst.Get<byte>(ref aMsg);
                if (GFunction.ChkIdxInAyRange(cardIdx - 1, GData.mContinueFightCard))
                {
                    GData.mContinueFightCard[cardIdx - 1] = Com_Socket.Inst.Get<ushort>(ref aMsg);
                }
                break;

            case 82: //Daily exchange num
                byte exchnageCode = Com_Socket.Inst.Get<byte>(ref aMsg);
                if (GFunction.ChkIdxInAyRange(exchnageCode - 1, GData.mDailyExchangeNum))
                {
                    GData.mDailyExchangeNum[exchnageCode - 1] = Com_Socket.Inst.Get<byte>(ref aMsg);
                }
                if (UI024_Exchange.IsExist && UI024_Exchange.Inst.Visible)
                {
                    UI024_Exchange.Inst.UpdateShowData();
                }
                break;

            case 83: //Ever exchange num
                exchnageCode = Com_Socket.Inst.Get<byte>(ref aMsg);
                if (GFunction.ChkIdxInAyRange(exchnageCode - 1, GData.mEverExchangeNum))
                {
                    GData.mEverExchangeNum[exchnageCode - 1] = Com_Socket.Inst.Get<byte>(ref aMsg);
                }
                if (UI024_Exchange.IsExist && UI024_Exchange.Inst.Visible)
                {
                    UI024_Exchange.Inst.UpdateShowData();
                }
                break;

            case 84: //GuildID
                GData.mGuildID = Com_Socket.Inst.Get<uint>(ref aMsg);
                if (GData.mGuildID == 0)
                {
                    GFunction.ShowMessageBox(30491);
                    GUIUpdateMag.UpdateUI(UpdateType.GuildID, 0);
                }
                break;

            case 85: //GuildRes
                for (int i = 0; i < 3; i++)
                {
                    preValue3 = GData.mSelfGuildResAy[i];
                    GData.mSelfGuildResAy[i] = Com_Socket.Inst.Get<uint>(ref aMsg);
                    if (GData.mSelfGuildResAy[i] > preValue3)
                    {
                        GData.AddGuildRes(i, (int)(GData.mSelfGuildResAy[i] - preValue3));
                    }
                    if (GData.mSelfGuildResAy[i] != preValue3)
                    {
                        GUIUpdateMag.UpdateUI(UpdateType.SelfGuildRes, i + 1, (int)(GData.mSelfGuildResAy[i] - preValue3));
                    }
                }
                if (!GData.NeedDelayAddGuildRes())
                {
                    GData.ChkAddGuildRes();
                }
                break;

            case 86: //WordCollectNum
                chkBonus = Com_Socket.Inst.Get<byte>(ref aMsg);
                if (chkBonus > 0 && GFunction.ChkIdxInAyRange(chkBonus - 1, GData.mWordCollectNumAy))
                {
                    GData.mWordCollectNumAy[chkBonus - 1] = Com_Socket.Inst.Get<ushort>(ref aMsg);
                }
                break;

            case 87: //lovePoint
                chkBonus = Com_Socket.Inst.Get<byte>(ref aMsg);
                if (!GFunction.ChkIdxInAyRange(chkBonus - 1, GData.mGuildQuestAy))
                {
                    break;
                }
                GData.mGuildQuestAy[chkBonus - 1].lovePoint = Com_Socket.Inst.Get<ushort>(ref aMsg);
                if (UI026_GuildQuest.IsExist && UI026_GuildQuest.Inst.Visible)
                {
                    UI026_GuildQuest.Inst.RefreshLovePoint(chkBonus);
                }
                break;
            case 101://當日工作卡數
                {
                    byte swType = Com_Socket.Inst.Get<byte>(ref aMsg);
                    uint workCnt = Com_Socket.Inst.Get<uint>(ref aMsg);
                    if(GFunction.ChkIdxInAyRange(swType-1,GData.mRoleAchValue.workCount))
                    {
                        GData.mRoleAchValue.workCount[swType - 1] = workCnt;
                    }
                }
                break;
            case 102://當日學習卡數
                {
                    byte swType = Com_Socket.Inst.Get<byte>(ref aMsg);
                    uint sdCnt = Com_Socket.Inst.Get<uint>(ref aMsg);
                    if (GFunction.ChkIdxInAyRange(swType - 1, GData.mRoleAchValue.studyCount))
                    {
                        GData.mRoleAchValue.studyCount[swType - 1] = sdCnt;
                    }
                }
                break;
            case 103://強化成功次數
                {
                    GData.mRoleAchValue.enhanceCount[0] = Com_Socket.Inst.Get<uint>(ref aMsg);
                }
                break;
            case 104:
                {
                    GData.mRoleAchValue.enhanceCount[1] = Com_Socket.Inst.Get<uint>(ref aMsg);
                }
                break;
            case 105://獲得進化鏡次數
                {
                    GData.mRoleAchValue.rankUpCount[0] = Com_Socket.Inst.Get<uint>(ref aMsg);

                }
                break;
            case 106://進化成功次數
                {
                    GData.mRoleAchValue.rankUpCount[1] = Com_Socket.Inst.Get<uint>(ref aMsg);

                }
                break;
            case 107://進化失敗次數
                {
                    GData.mRoleAchValue.rankUpCount[2] = Com_Socket.Inst.Get<uint>(ref aMsg);

                }
                break;
            case 108://約會次數
                {
                    byte dcType = Com_Socket.Inst.Get<byte>(ref aMsg);
                    uint dateCnt = Com_Socket.Inst.Get<uint>(ref aMsg);
                    if (GFunction.ChkCharacterIdx(dcType))
                    {
                        GData.mRoleAchValue.dateCount[dcType - 1] = dateCnt;
                    }
                    break;
                }
            case 109://交談次數
                {
                    byte dcType = Com_Socket.Inst.Get<byte>(ref aMsg);
                    uint chatCnt = Com_Socket.Inst.Get<uint>(ref aMsg);
                    if (GFunction.ChkCharacterIdx(dcType))
                    {
                        GData.mRoleAchValue.chatCount[dcType - 1] = chatCnt;
                    }
                    break;
                }
            case 110://探索關卡次數
                {
                    GData.mRoleAchValue.exploreCount[0] = Com_Socket.Inst.Get<uint>(ref aMsg);
                    break;
                }
            case 111://探索成功關卡次數
                {
                    GData.mRoleAchValue.exploreCount[1] = Com_Socket.Inst.Get<uint>(ref aMsg);
                }
                break;
            case 112://卡片圖鑑集滿組數
                {
                    GData.mRoleAchValue.cardCollectSetNum = Com_Socket.Inst.Get<ushort>(ref aMsg);
                    break;
                }
            case 113://特殊約會次數
                {
                    byte cType = Com_Socket.Inst.Get<byte>(ref aMsg);
                    uint spttime = Com_Socket.Inst.Get<ushort>(ref aMsg);
                    if (GFunction.ChkCharacterIdx(cType) || cType == (byte)Sponsor.ID.Louis + 1)
                    {
                        GData.mRoleAchValue.spDateRec[cType - 1] = (ushort)spttime;
                    }
                    break;
                }
            case 114://單一卡片的最高攻擊力
                GData.mRoleAchValue.highestCardPower = Com_Socket.Inst.Get<uint>(ref aMsg);
                break;
            case 115://單一卡片的最高內在力
                GData.mRoleAchValue.highestCardHp = Com_Socket.Inst.Get<uint>(ref aMsg);
                break;
            case 116://獲得1.2.3.4.5.S卡次數.
                {
                    byte cgrType = Com_Socket.Inst.Get<byte>(ref aMsg);
                    uint cgrCnt = Com_Socket.Inst.Get<uint>(ref aMsg);
                    if (GFunction.ChkIdxInAyRange(cgrType-1,GData.mRoleAchValue.getCardRankCount))
                    {
                        GData.mRoleAchValue.getCardRankCount[cgrType-1] = cgrCnt;
                    }
                    break;
                }
            case 117://獲得N.R.SR.UR.SSR卡次數
                {
                    byte cgrType = Com_Socket.Inst.Get<byte>(ref aMsg);
                    uint cgrCnt = Com_Socket.Inst.Get<uint>(ref aMsg);
                    if (GFunction.ChkIdxInAyRange(cgrType - 1, GData.mRoleAchValue.getCardRarityCount))
                    {
                        GData.mRoleAchValue.getCardRarityCount[cgrType - 1] = cgrCnt;
                    }
                    break;
                }
            case 118: // 隱藏ED擁有的數量
                {
                    GData.mRoleAchValue.hiddenEnd = Com_Socket.Inst.Get<byte>(ref aMsg);
                    break;
                }
            default:
                break;
        }
    }

    void NetMsg_003_001(TByteArray aMsg)
    {
        byte upType = Com_Socket.Inst.Get<byte>(ref aMsg);
        switch (upType)
        {
            case 1: //CurAct
                ushort preValue = GData.mRoleData.CurAct;

                GData.mRoleData.CurAct = Com_Socket.Inst.Get<ushort>(ref aMsg);

                GUIUpdateMag.UpdateUI(UpdateType.Act, GData.mRoleData.CurAct - preValue);
                break;

            case 2: //Date
                preValue = GData.mRoleData.Date;

                GData.mRoleData.Date = Com_Socket.Inst.Get<ushort>(ref aMsg);

                GUIUpdateMag.UpdateUI(UpdateType.Date, GData.mRoleData.Date - preValue);
                break;

            default:
                break;
        }
    }

    void NetMsg_004_000(TByteArray aMsg)
    {
        byte tempChkType = Com_Socket.Inst.Get<byte>(ref aMsg);

        switch (tempChkType)
        {
            case 0:
                if (!GData.mIsReLogin || GData.mIsReStart 
                    || UI001_Login.IsExist || UI001_Start.IsExist)
                {
                    GData.mIsReStart = false;
                    if (UI001_Login.IsExist)
                    {
                        UI001_Login.Inst.CloseUI();
                    }
                    else if (UI001_Start.IsExist)
                    {
                        UI001_Start.Inst.CloseUI();
                    }

                    UI001_Main.Inst.LoginShow();

                    //快速跳過畫面的人，在登入後會顯示內容跟登入畫面重疊
                    if (GMissionMgr.ChkMissionClear(204) && 
                        GMissionMgr.ChkMissionClear(205) && 
                        GMissionMgr.ChkMissionClear(207))
                    {
                        UI001_News.Inst.OpenNews();
                    }
                    GMissionMgr.LvUpGetNewMission();
                    GMissionMgr.UpdateMissionCond();
                }
                
                if (GData.mIsReLogin && !GData.mIsReStart)
                {
					if (UI012_AvgMode.IsExist && UI012_AvgMode.Inst.IsPlaying && UI012_AvgMode.Inst.AvgUiMode == EAvgUiMode.Home) 
					{
						UI012_AvgMode.Inst.ResetHomeModeTouch ();
					}
					GFunction.ResendProtocol ();
				}

                break;
            case 1:
                break;
            case 2:
                break;
            default:
                break;
        }
    }

    void NetMsg_005_001(TByteArray aMsg)
    {
        byte tempRetType = Com_Socket.Inst.Get<byte>(ref aMsg);

        if (!ChkCardPos(0, tempRetType))
        {
            return;
        }

        if (tempRetType < (byte)EquipPos.SupportA1)
        {
            GData.mRoleEqCardData.CardDataAy[tempRetType - 1].GetData(ref aMsg);

            if (UI003_Bag.IsExist)
            {
                UI003_Bag.Inst.mIsSend = 0;
                if (UI003_Bag.Inst.Visible)
                {
                    UI003_Bag.Inst.ChangeEqCard();
					GFunction.ChkNewbie ();	//CARD_POS_Notice
                } 
            }
        }
        else
        {
            GData.mRoleEqSupportData.supportCardAy[tempRetType - (byte)EquipPos.SupportA1].GetData(ref aMsg);

            if (UI003_Bag.IsExist)
            {
                UI003_Bag.Inst.Show(false);
            }
            if (UI003_CardSupport.IsExist)
            {
                UI003_CardSupport.Inst.RefreshSupCardChange();
                UI003_CardSupport.Inst.Show(true);
            }
        }
    }

    void NetMsg_005_002(TByteArray aMsg)
    {
        byte tempRetType = Com_Socket.Inst.Get<byte>(ref aMsg);

        if (!ChkCardPos(0, tempRetType))
        {
            return;
        }

        if (tempRetType < (byte)EquipPos.SupportA1)
        {
            GData.mRoleEqCardData.CardDataAy[tempRetType - 1].Clear();

            if(UI003_Bag.IsExist && UI003_Bag.Inst.Visible)
            {
                UI003_Bag.Inst.ChangeEqCard();
            }
        }
        else
        {
            GData.mRoleEqSupportData.supportCardAy[tempRetType - (byte)EquipPos.SupportA1].Clear();

            if(UI003_Bag.IsExist)
            {
                UI003_Bag.Inst.Show(false);
            }

            if(UI003_CardSupport.IsExist)
            {
                UI003_CardSupport.Inst.RefreshSupCardChange();
                UI003_CardSupport.Inst.Show(true);
            }
        }
    }

    void NetMsg_005_003(TByteArray aMsg)
    {
        byte cardType = Com_Socket.Inst.Get<byte>(ref aMsg);
        byte cardRet = Com_Socket.Inst.Get<byte>(ref aMsg);

        switch (cardType)
        {
            case 0://UpdateCardEfficiency
                if (cardRet == 1)
                {
                    GFunction.ShowMessageBox(GFunction.GetCommStr(20172));
                }
                break;
            case 1://CardChgOrder
                if (cardRet == 1)
                {
                    GFunction.ShowMessageBox(GFunction.GetCommStr(20173));
                }
                for (int i = 0; i < 5; i++)
                {
                    GData.mRoleEqCardData.CardOrderAy[i] = Com_Socket.Inst.Get<byte>(ref aMsg);
                }
                break;
        }
    }

    void NetMsg_005_004(TByteArray aMsg)
    {
        GData.mRoleBagData.bagVolume = Com_Socket.Inst.Get<byte>(ref aMsg);

        if(UI008_Shop.IsExist && UI008_Shop.Inst.Visible)
        {
            UI008_Shop.Inst.UpdateCardNum();
        }
        if (UI003_Bag.IsExist && UI003_Bag.Inst.Visible)
        {
            UI003_Bag.Inst.UpdateCardNum();
        }
    }

    void NetMsg_005_005(TByteArray aMsg)
    {
    }

    void NetMsg_005_006(TByteArray aMsg)
    {
        byte retBagType = Com_Socket.Inst.Get<byte>(ref aMsg);
        byte retBagIdx = Com_Socket.Inst.Get<byte>(ref aMsg);
        ushort retCardID = Com_Socket.Inst.Get<ushort>(ref aMsg);

        if (ChkBagPos(retBagType, retBagIdx) && GData.mRoleBagData.RoleBagAy[retBagType - 1].CardDataAy[retBagIdx - 1].cardId == retCardID)//確定是會議中傳輸的卡
        {
            GData.mRoleBagData.RoleBagAy[retBagType - 1].CardDataAy[retBagIdx - 1].Clear();

            if (UI008_Shop.IsExist && UI008_Shop.Inst.Visible)
            {
                UI008_Shop.Inst.UpdateCardNum();
            }
            if (UI003_Bag.IsExist && UI003_Bag.Inst.Visible)
            {
                UI003_Bag.Inst.UpdateCardNum();
                UI003_Bag.Inst.SetBagCards();
            }
        }
    }

    void NetMsg_005_008(TByteArray aMsg)
    {
        byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);
        byte retBagType = Com_Socket.Inst.Get<byte>(ref aMsg);
        byte retBagIdx = Com_Socket.Inst.Get<byte>(ref aMsg);

        TBagCardData ret = new TBagCardData(true);
        ret.GetData(ref aMsg);

        if (!ChkBagPos(retBagType, retBagIdx))
        {
            return;
        }

        GData.mRoleBagData.RoleBagAy[retBagType - 1].CardDataAy[retBagIdx - 1] = ret;

        if (UI008_Shop.IsExist && UI008_Shop.Inst.Visible)
        {
            UI008_Shop.Inst.UpdateCardNum();
        }
        if (UI003_Bag.IsExist && UI003_Bag.Inst.Visible)
        {
            UI003_Bag.Inst.UpdateCardNum();
            UI003_Bag.Inst.SetBagCards();
        }

		GFunction.ChkNewCollect (retBagType, retBagIdx);

        if (GMissionMgr.ChkCanDoGetCardMission())
        {
            GMissionMgr.UpdateMissionCond((byte)EMissionCond.GetCard, ret.cardId);
        }

        GAchMgr.UpdateHighestCardAtk(retBagType,retBagIdx);
        GAchMgr.UpdateHighestCardHp(retBagType, retBagIdx);

        if (retType == 1) //抽探索獲得卡片
        {
            GCardSys.GetCard(ret);

			if(GCardSys.IsDelayShowCard())
            {
                return;
            }
            else
            {
				if (UI004_Explore.IsExist && UI_Newbie.IsExist) {	//GET_CARD_Notice 
					if (UI004_Explore.Inst.Visible) {
						UI022_Reward.SetCallBack (UI004_Explore.Inst.ShowCardEnd);
						UI022_Reward.OpenReward ();
					}
				} else {
					UI022_Reward.OpenReward ();
				}
            }
        }
    }

    void NetMsg_005_009(TByteArray aMsg)
    {
        byte type = Com_Socket.Inst.Get<byte>(ref aMsg);
        ushort cardid = Com_Socket.Inst.Get<ushort>(ref aMsg);
        ushort num = Com_Socket.Inst.Get<ushort>(ref aMsg);

        switch (type)
        {
            case 1:
                type = 7;
                break;
            case 2:
                type = 8;
                break;
            case 3:
                type = 9;
                break;
            case 4:
                type = 18;
                break;
            case 5:
                type = 19;
                break;
            default:
                return;
        }
        
        if (GData.mRoleEqCardData.CardDataAy[type - 1].cardId == cardid)
        {
            if (num == 0)
            {
                GData.mRoleEqCardData.CardDataAy[type - 1].Clear();
            }
            else
            {
                GData.mRoleEqCardData.CardDataAy[type - 1].usenum = num;
            }
        }
    }

    void NetMsg_005_010(TByteArray aMsg)
    {
        byte pkBagType = Com_Socket.Inst.Get<byte>(ref aMsg);
        byte pkBagIndex = Com_Socket.Inst.Get<byte>(ref aMsg);
        ushort pkCardId = Com_Socket.Inst.Get<ushort>(ref aMsg);
        ushort pkNum = Com_Socket.Inst.Get<ushort>(ref aMsg);
        if (pkBagType > 0)
        {
            if (ChkBagPos(pkBagType, pkBagIndex) && GData.mRoleBagData.RoleBagAy[pkBagType - 1].CardDataAy[pkBagIndex - 1].cardId == pkCardId)
            {
                if (pkNum == 0)
                {
                    GData.mRoleBagData.RoleBagAy[pkBagType - 1].CardDataAy[pkBagIndex - 1].Clear();
                }
                else
                {
                    GData.mRoleBagData.RoleBagAy[pkBagType - 1].CardDataAy[pkBagIndex - 1].usenum = pkNum;
                }
            }
        }
        else
        {
            if (GFunction.ChkIdxInAyRange(pkBagIndex - 1, GData.mRoleEqCardData.CardDataAy) && GData.mRoleEqCardData.CardDataAy[pkBagIndex - 1].cardId == pkCardId)
            {
                if (pkNum == 0)
                {
                    GData.mRoleEqCardData.CardDataAy[pkBagIndex - 1].Clear();
                }
                else
                {
                    GData.mRoleEqCardData.CardDataAy[pkBagIndex - 1].usenum = pkNum;
                }
            }
        }
    }

    void NetMsg_005_011(TByteArray aMsg)
    {
        byte type = Com_Socket.Inst.Get<byte>(ref aMsg);

        if (type == 1)
        {
            byte pos = Com_Socket.Inst.Get<byte>(ref aMsg);

            for (int i = 0; i < 5; i++)
            {
                int realPos = GFunction.GetSupportCardEqPosFromIdx(pos, i + 1);
                GData.mRoleEqSupportData.supportTypeAy[realPos] = Com_Socket.Inst.Get<byte>(ref aMsg);
                if (GData.mRoleEqSupportData.supportTypeAy[realPos] == 0)
                {
                    GData.mRoleEqSupportData.supportTypeAy[realPos] = (byte)(i + 1);
                }
            }
        }

        UI003_CardSupport.Inst.RefreshTypeChange();
    }

	void NetMsg_005_012(TByteArray aMsg) 
	{
        UI003_CardSupport.Inst.ReceiveComboIDList(aMsg);
	}

	void NetMsg_005_020(TByteArray aMsg)
	{
		byte upType = Com_Socket.Inst.Get<byte>(ref aMsg);
		switch (upType) 
		{
		case 0:
			return;
		case 1:
            GMissionMgr.UpdateMissionCond((byte)EMissionCond.CardUpgrade, 0);//我的卡合成卡
            break;
		case 2:
            GMissionMgr.UpdateMissionCond((byte)EMissionCond.CardUpgrade, 0);
            break;
		}
		TBagCardData tmpOriCard = new TBagCardData (true);
		TBagCardData tmpNewCard = new TBagCardData (true);

		byte retBagType = Com_Socket.Inst.Get<byte> (ref aMsg);
		byte retBagIdx = Com_Socket.Inst.Get<byte> (ref aMsg);
		tmpNewCard.GetData (ref aMsg);

		if (!ChkCardPos (retBagType, retBagIdx)) {
			return;
		}

		if (retBagType == 0) {//排程
			if(retBagIdx < (byte)EquipPos.SupportA1)
			{
				tmpOriCard = GData.mRoleEqCardData.CardDataAy [retBagIdx - 1];
			}
			else
			{
				tmpOriCard = GData.mRoleEqSupportData.supportCardAy[retBagIdx - (byte)EquipPos.SupportA1];
			}


			if(retBagIdx < (byte)EquipPos.SupportA1)
			{
				GData.mRoleEqCardData.CardDataAy [retBagIdx - 1] = tmpNewCard;
			}
			else
			{
				GData.mRoleEqSupportData.supportCardAy[retBagIdx - (byte)EquipPos.SupportA1] =  tmpNewCard;
			}
		} else {//背包
			tmpOriCard = GData.mRoleBagData.RoleBagAy [retBagType - 1].CardDataAy [retBagIdx - 1];

			GData.mRoleBagData.RoleBagAy [retBagType - 1].CardDataAy [retBagIdx - 1] = tmpNewCard;
		}

		if (UI003_Bag.IsExist) {
			UI003_Bag.Inst.mIsSend = 0;
			if (UI003_Bag.Inst.Visible) {
				UI003_Bag.Inst.UpdateCard (upType, tmpOriCard, tmpNewCard);
			}
		}

        GAchMgr.UpdateHighestCardAtk(retBagType, retBagIdx);
        GAchMgr.UpdateHighestCardHp(retBagType, retBagIdx);

        if (UI_Newbie.IsExist) 
		{
			GFunction.ChkNewbieProcess ();
			Com_Socket.Inst.Push<ushort>(203);
			Com_Socket.Inst.SendMsg ((byte)MSG.ID.NT_CB, (byte)CB.ID.FinMission);
			GMissionMgr.SetMissionMark (203, 1);
		}
	}

	void NetMsg_005_021(TByteArray aMsg)
	{
		byte rkType = Com_Socket.Inst.Get<byte> (ref aMsg);
		switch (rkType) 
		{
		case 0:
			break;
		case 1:
			if(UI003_Bag.IsExist && UI003_Bag.Inst.Visible)
			{
				if(UI003_Bag.Inst.UIState == (byte)UI003_Bag.SrcUIState.RankUpCard)
				{
                    GMissionMgr.UpdateMissionCond((byte)EMissionCond.UpgradeRank, 0);
                }
				else
				{
                    GMissionMgr.UpdateMissionCond((byte)EMissionCond.CardRankUpgrade, 0);
                }
			}
			break;
		}

		TBagCardData tmpOriCard = new TBagCardData (true);
		TBagCardData tmpNewCard = new TBagCardData (true);

		byte retBagType = Com_Socket.Inst.Get<byte> (ref aMsg);
		byte retBagIdx = Com_Socket.Inst.Get<byte> (ref aMsg);
		tmpNewCard.GetData (ref aMsg);
        GData.mEvolutionFail = Com_Socket.Inst.Get<byte>(ref aMsg);
        if (!ChkCardPos(retBagType, retBagIdx))
        {
            return;
        }
        if (retBagType == 0) {//排程
			if(retBagIdx < (byte)EquipPos.SupportA1)
			{
				tmpOriCard = GData.mRoleEqCardData.CardDataAy [retBagIdx - 1];
			}
			else
			{
				tmpOriCard = GData.mRoleEqSupportData.supportCardAy[retBagIdx - (byte)EquipPos.SupportA1];
			}
			
			if (tmpOriCard.cardId == tmpNewCard.cardId) {
				if(retBagIdx < (byte)EquipPos.SupportA1)
				{
					GData.mRoleEqCardData.CardDataAy [retBagIdx - 1] = tmpNewCard;
				}
				else
				{
					GData.mRoleEqSupportData.supportCardAy[retBagIdx - (byte)EquipPos.SupportA1] = tmpNewCard;
				}

				if (UI003_Bag.IsExist && UI003_Bag.Inst.Visible) {
					UI003_Bag.Inst.EvoCard (rkType, tmpOriCard, tmpNewCard);
				}
			}
		} else {//背包
			tmpOriCard = GData.mRoleBagData.RoleBagAy [retBagType - 1].CardDataAy [retBagIdx - 1];
			
			if (tmpOriCard.cardId == tmpNewCard.cardId) {
				GData.mRoleBagData.RoleBagAy [retBagType - 1].CardDataAy [retBagIdx - 1] = tmpNewCard;
				if (UI003_Bag.IsExist && UI003_Bag.Inst.Visible) {
					UI003_Bag.Inst.EvoCard (rkType, tmpOriCard, GData.mRoleBagData.RoleBagAy [retBagType - 1].CardDataAy [retBagIdx - 1]);
				}
			}
		}
        GAchMgr.UpdateHighestCardAtk(retBagType, retBagIdx);
        GAchMgr.UpdateHighestCardHp(retBagType, retBagIdx);
    }

	void NetMsg_005_030(TByteArray aMsg)
	{
		byte reType = Com_Socket.Inst.Get<byte> (ref aMsg);
		if(reType == 1)
		{
			GFunction.ShowMessageBox(33);
		}
	}
	void NetMsg_005_040(TByteArray aMsg)
	{
		ushort cardId = Com_Socket.Inst.Get<ushort>(ref aMsg);
		GFunction.SetBit_n(ref GData.mCardCollect, cardId - 1, 1);
	}

	void NetMsg_005_041(TByteArray aMsg)
	{
		ushort id = Com_Socket.Inst.Get<ushort>(ref aMsg);
		GFunction.SetBit_n(ref GData.mCCollectReward, id-1, 1);
		if(GData.mCollectDataDic.ContainsKey(id))
		{
			UI022_Reward.SetReward(GData.mCollectDataDic[id].rewardkind, GData.mCollectDataDic[id].pra1, GData.mCollectDataDic[id].pra2);
			UI022_Reward.OpenReward();
		}
		if(UI018_CardCollection.IsExist)
		{
			if(UI018_CardCollection.Inst.Visible)
			{
				UI018_CardCollection.Inst.ReloadUI();
			}
		}
	}
	
    void NetMsg_006_001(TByteArray aMsg)
    {
        ushort id = Com_Socket.Inst.Get<ushort>(ref aMsg);
        byte val = Com_Socket.Inst.Get<byte>(ref aMsg);

        GMissionMgr.SetMissionMark(id, val);
    }

    void NetMsg_006_002(TByteArray aMsg)
    {
        byte pos = Com_Socket.Inst.Get<byte>(ref aMsg);
        if (GMissionMgr.ChkMissionIdx(pos))
        {
            GData.mRoleMissionAy[pos].Clear();
            GData.mRoleMissionAy[pos].missionId = Com_Socket.Inst.Get<ushort>(ref aMsg);

            for (int i = 0; i < 3; i++)
            {
                GData.mRoleMissionAy[pos].missionValue[i] = Com_Socket.Inst.Get<int>(ref aMsg);
            }

            GData.mRoleMissionAy[pos].limitLastTime = Com_Socket.Inst.Get<int>(ref aMsg) + (int)GFunction.GetRealTimeTotalSecs();

            GData.mRoleMissionAy[pos].isNew = true;

            GMissionMgr.UpdateMissionCond(pos);
            GUIUpdateMag.UpdateUI(UpdateType.MissionNum, 0, GData.mRoleMissionAy[pos].missionId);
        }
    }

    void NetMsg_006_003(TByteArray aMsg)
    {
        byte pos = Com_Socket.Inst.Get<byte>(ref aMsg);
        if (GMissionMgr.ChkMissionIdx(pos))
        {
            ushort tempID = Com_Socket.Inst.Get<ushort>(ref aMsg);
            if (GData.mRoleMissionAy[pos].missionId == tempID)
            {
                GData.mRoleMissionAy[pos].Clear();
            }

            GUIUpdateMag.UpdateUI(UpdateType.MissionNum, 1);
        }
    }

    void NetMsg_006_004(TByteArray aMsg)
    {
        byte pos = Com_Socket.Inst.Get<byte>(ref aMsg);

        if (GMissionMgr.ChkMissionIdx(pos))
        {
            ushort tempID = Com_Socket.Inst.Get<ushort>(ref aMsg);
            if (GData.mRoleMissionAy[pos].missionId == tempID)
            {
                byte missionVal = Com_Socket.Inst.Get<byte>(ref aMsg);
                if (GMissionMgr.ChkMissionValueIdx((byte)(missionVal - 1)))
                {
                    GData.mRoleMissionAy[pos].missionValue[missionVal - 1] = Com_Socket.Inst.Get<int>(ref aMsg);
                    GMissionMgr.UpdateMissionHint(pos, (byte)(missionVal - 1));

                    GUIUpdateMag.UpdateUI(UpdateType.MissionStat);
                }
            }
        }
    }

    void NetMsg_006_005(TByteArray aMsg)
    {
    }

    void NetMsg_006_006(TByteArray aMsg)
    {
    }

    void NetMsg_006_008(TByteArray aMsg)
    {
        byte pos = Com_Socket.Inst.Get<byte>(ref aMsg);

        if (GMissionMgr.ChkMissionIdx(pos))
        {
            ushort tempID = Com_Socket.Inst.Get<ushort>(ref aMsg);
            if (GData.mRoleMissionAy[pos].missionId == tempID)
            {
                GData.mRoleMissionAy[pos].Clear();
            }

            GUIUpdateMag.UpdateUI(UpdateType.MissionNum, 1);
            GMissionMgr.LvUpGetNewMission();

            UI022_Reward.SetMissionReward(tempID);
            UI022_Reward.OpenReward();
        }
    }

    void NetMsg_006_009(TByteArray aMsg)
    {
    
    }

    void NetMsg_006_010(TByteArray aMsg)
    {
        ushort id = Com_Socket.Inst.Get<ushort>(ref aMsg);
        ushort preMission = Com_Socket.Inst.Get<ushort>(ref aMsg);//前置任務

        UI012_AvgMode.Inst.SetAvgData(preMission, id);
        if (GMissionMgr.ChkIsMainStoryMission(id))
        {
            UI012_AvgMode.Inst.Play(EAvgUiMode.Avg, EUi.MainStory);
        }
        else
        {
            UI012_AvgMode.Inst.Play(EAvgUiMode.Avg, EUi.Mission);
        }
    }

    void NetMsg_006_011(TByteArray aMsg)
    {
        byte cnt = Com_Socket.Inst.Get<byte>(ref aMsg);
        for (int i = 0; i < cnt; i++)
        {
            byte type = Com_Socket.Inst.Get<byte>(ref aMsg);
            uint par1 = Com_Socket.Inst.Get<uint>(ref aMsg);
            uint par2 = Com_Socket.Inst.Get<uint>(ref aMsg);
            UI022_Reward.SetReward(type, par1, par2);
        }
        UI022_Reward.SetCallBack(UI_Newbie.Inst.GuideMission);
        UI022_Reward.OpenReward();
    }

    void NetMsg_007_001(TByteArray aMsg)
    {
        byte ret = Com_Socket.Inst.Get<byte>(ref aMsg);
        switch (ret)
        {
            case 0:
                break;

            case 1:
                return;

            case 2:
                return;

            default:
                return;
        }
        BattleSys.SetMsg(aMsg);
    }
    /// <summary>
    /// 印製時數玩家收到經驗後跑主介面bonus動畫
    /// </summary>
    /// <param name="aMsg"></param>
    void NetMsg_009_001(TByteArray aMsg)
    {
        if (UI001_Main.IsExist)
        {
            Com_Socket.Inst.Get<ushort>(ref aMsg);//用不到
            UI001_Main.Inst.PlayBonusEff(Com_Socket.Inst.Get<byte>(ref aMsg));
        }
    }
    /// <summary>
    /// 印製時數玩家收到經驗，直接印在畫面上
    /// </summary>
    /// <param name="aMsg"></param>
    void NetMsg_009_002(TByteArray aMsg)
    {
        if (UI001_Main.IsExist)
        {
            Com_Socket.Inst.Get<ushort>(ref aMsg);//用不到
            UI001_Main.Inst.PlayBonusEff(Com_Socket.Inst.Get<byte>(ref aMsg));
        }
    }

    void NetMsg_010_001(TByteArray aMsg)
    {
        ushort exploID = Com_Socket.Inst.Get<ushort>(ref aMsg);
        if (exploID > 3000 && exploID < 21000 || exploID > 27000)
        {
			if (UI023_BossExplore.IsExist) 
			{
				UI023_BossExplore.Inst.DealMsg(exploID, aMsg);
            }
        } else {
			if (UI004_Explore.IsExist)
				UI004_Explore.Inst.DealMsg (exploID, aMsg);
        }
    }

    void NetMsg_010_002(TByteArray aMsg)
    {
        ushort exploID = Com_Socket.Inst.Get<ushort>(ref aMsg);
        byte preExploFinish = Com_Socket.Inst.Get<byte>(ref aMsg);
        if (exploID > 3000 && exploID < 21000 || exploID > 27000)
        {
			if (UI023_BossExplore.IsExist) 
			{
				UI023_BossExplore.Inst.ChkSkip (preExploFinish);
			}
        } else {
			if (UI004_Explore.IsExist)
				UI004_Explore.Inst.ChkSkip (preExploFinish);
        }
    }

    void NetMsg_010_003(TByteArray aMsg)
    {
        ushort finishType = Com_Socket.Inst.Get<ushort>(ref aMsg);
        uint par = Com_Socket.Inst.Get<uint>(ref aMsg);
        uint actSN = Com_Socket.Inst.Get<uint>(ref aMsg);
        byte pra_cnt = Com_Socket.Inst.Get<byte>(ref aMsg);

        TRewardData[] traAy = new TRewardData[pra_cnt];
        for (int i = 0; i < pra_cnt; i++)
        {
            traAy[i] = new TRewardData(true);
            traAy[i] = Com_Socket.Inst.Get<TRewardData>(traAy[i], ref aMsg);
        }

		if (finishType > 3000 && finishType < 21000 || finishType > 27000) {
			if (UI023_BossExplore.IsExist) {
				UI023_BossExplore.Inst.SetFinish (finishType, par, actSN, traAy);
			}
		} else {
			if (UI004_Explore.IsExist) {
				UI004_Explore.Inst.SetFinish (finishType, par, actSN, traAy);
			}
        }
        GMissionMgr.UpdateMissionCond((byte)EMissionCond.BattleTimes, finishType);
    }

    void NetMsg_010_004(TByteArray aMsg)
    {
        ushort cID = Com_Socket.Inst.Get<ushort>(ref aMsg);
        byte preExPlo = Com_Socket.Inst.Get<byte>(ref aMsg);
		if (UI004_Explore.IsExist)
			UI004_Explore.Inst.UpdateCardCollect (cID, preExPlo);
    }

    void NetMsg_010_008(TByteArray aMsg)
    {
        uint iD = Com_Socket.Inst.Get<uint>(ref aMsg);
        string content = Com_Socket.Inst.Get<string>(ref aMsg);

		if (UI004_Explore.IsExist)
			UI004_Explore.Inst.UpdateFComment (iD, content);
    }

    void NetMsg_010_010(TByteArray aMsg)
    {
        byte cnt = Com_Socket.Inst.Get<byte>(ref aMsg);
        TFriendHelpData tempData = new TFriendHelpData(true);
        if (UI004_Explore.IsExist)
        {
            UI004_Explore.Inst.FriendHelpList.Clear();
		} else if (UI023_BossExplore.IsExist) {
			UI023_BossExplore.Inst.FriendHelpList.Clear ();
        }
        for (byte i = 0; i < cnt; i++)
        {
            tempData = Com_Socket.Inst.Get<TFriendHelpData>(tempData, ref aMsg);
            if (UI004_Explore.IsExist)
            {
                UI004_Explore.Inst.FriendHelpList.Add(tempData);
            }
			else if (UI023_BossExplore.IsExist)
			{
				UI023_BossExplore.Inst.FriendHelpList.Add (tempData);
			}
        }
        if (UI004_Explore.IsExist)
        {
            UI004_Explore.Inst.mInputStrAy = new string[UI004_Explore.Inst.FriendHelpList.Count + 1];
            UI004_Explore.Inst.mInputStrAy[0] = GFunction.GetCommStr(10086);
            UI004_Explore.Inst.SetHelpList();
        }
		else if (UI023_BossExplore.IsExist)
		{
			UI023_BossExplore.Inst.mInputStrAy = new string[UI023_BossExplore.Inst.FriendHelpList.Count + 1];
			UI023_BossExplore.Inst.mInputStrAy[0] = GFunction.GetCommStr(10086);
			UI023_BossExplore.Inst.SetHelpList();
		}
    }

    void NetMsg_011_000(TByteArray aMsg)
    {
        byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);
        switch (retType)
        {
            case 0: // 戳人物
                Com_NpcController.OpenOption();
                break;
            case 1: //特殊約會
                MonoSingleton<GWaitSvrMgr>.Inst.EndWaitServer((byte)MSG.ID.NT_avmode, (byte)avmode.ID.rcvconfirmplay);
                byte idx = Com_Socket.Inst.Get<byte>(ref aMsg);
                ushort id = Com_Socket.Inst.Get<ushort>(ref aMsg);

                UI012_AvgMode.Inst.mTempNpcId = GFunction.GetCharacterNpcId(idx);
                UI012_AvgMode.Inst.SetAvgData(id, EAvgType.SpDate, idx);
                if (UI012_AvgMode.Inst.Visible)
                {
                    UI012_AvgMode.Inst.CommGoNext();
                    UI012_AvgMode.Inst.PlayNext();
                }
                else
                {
                    UI012_AvgMode.Inst.Play(EAvgUiMode.Avg, EUi.Main);
                }
                break;
            default:
                break;
        }
    }

    void NetMsg_011_001(TByteArray aMsg)
    {
        byte cfmType = Com_Socket.Inst.Get<byte>(ref aMsg);
        switch (cfmType)
        {
            case 0: // 交談選項
                UI012_AvgMode.Inst.SetRandomOption(ERandomSelType.MainChatOpt, ref aMsg);
                UI012_AvgMode.Inst.PlayNext();
                GMissionMgr.UpdateMissionCond((byte)EMissionCond.MainChat, 0);
                
                break;

            case 1: // 快速交談
                UI012_AvgMode.Inst.SetChatTalkInstant(GFunction.GetCharSpecialTalkStr(UI012_AvgMode.Inst.mTempNpcId, 1), UI012_AvgMode.Inst.mLastTalkerId);
                UI012_AvgMode.Inst.SetChatTalk(0, 50011);
                UI012_AvgMode.Inst.SetUIMode(EAvgUiMode.Avg);
                break;

            case 2:
                if (GFunction.ChkCharacterIdx(UI012_AvgMode.Inst.CharIdx))
                {
                    ushort closeId = (ushort)(50992 + (UI012_AvgMode.Inst.CharIdx-1) * 1000);
                    UI012_AvgMode.Inst.SetAvgData(closeId);
                }

                UI012_AvgMode.Inst.PlayNext();
                break;

            default:
                break;
        }
    }

    void NetMsg_011_002(TByteArray aMsg)
    {
        byte cfmType = Com_Socket.Inst.Get<byte>(ref aMsg);
        ushort id = 0;
        switch (cfmType)
        {
            case 0: // 約會
                id = Com_Socket.Inst.Get<ushort>(ref aMsg);	//avgid
                UI012_AvgMode.Inst.SetAvgData(id, EAvgType.Date);
                UI012_AvgMode.Inst.SetRndOptWithCost(ERandomSelType.MainDateOpt, ref aMsg);
                UI012_AvgMode.Inst.PlayNext();
                GMissionMgr.UpdateMissionCond((byte)EMissionCond.MainDateNo3,0);
                break;

            case 1: // 快速往後跳
                Com_Socket.Inst.Get<ushort>(ref aMsg);
                id = Com_Socket.Inst.Get<ushort>(ref aMsg);
                UI012_AvgMode.Inst.SetAvgData(id);
                UI012_AvgMode.Inst.PlayNext();
                break;

            case 2: // 快速往後跳
                Com_Socket.Inst.Get<byte>(ref aMsg);
                Com_Socket.Inst.Get<ushort>(ref aMsg);
                id = Com_Socket.Inst.Get<ushort>(ref aMsg);
                UI012_AvgMode.Inst.SetAvgData(id);
                UI012_AvgMode.Inst.PlayNext();
                break;

            case 3:
				if (GFunction.ChkCharacterIdx(UI012_AvgMode.Inst.CharIdx))
				{
					ushort closeId = (ushort)(50991 + (UI012_AvgMode.Inst.CharIdx - 1) * 1000);
					UI012_AvgMode.Inst.SetAvgData(closeId);
				}
                UI012_AvgMode.Inst.PlayNext();
                break;
        }
    }

    void NetMsg_011_003(TByteArray aMsg)
    {
        MonoSingleton<GWaitSvrMgr>.Inst.EndWaitServer((byte)MSG.ID.NT_avmode, (byte)avmode.ID.rcvconfirmplay);
        ushort id = Com_Socket.Inst.Get<ushort>(ref aMsg);

        UI012_AvgMode.Inst.CommGoNext();
        UI012_AvgMode.Inst.SetAvgData(id);
        UI012_AvgMode.Inst.SetRndOptWithCost(ERandomSelType.SubDateOpt, ref aMsg);
        UI012_AvgMode.Inst.PlayNext();
    }

    void NetMsg_011_004(TByteArray aMsg)
    {
        ushort dateResId = Com_Socket.Inst.Get<ushort>(ref aMsg);
        ushort bgId = Com_Socket.Inst.Get<ushort>(ref aMsg);
        ushort avgId = Com_Socket.Inst.Get<ushort>(ref aMsg);

        UI012_AvgMode.Inst.CommGoNext();
        if (dateResId != 0)
        {
            UI012_AvgMode.Inst.SetDateResult(dateResId);
        }

        if (bgId != 0)
        {
            UI012_AvgMode.Inst.SetAvgBg(bgId, 1);
        }
        UI012_AvgMode.Inst.SetAvgData(avgId);
        if (aMsg.Index < aMsg.Size)
        {
            avgId = Com_Socket.Inst.Get<ushort>(ref aMsg);
            UI012_AvgMode.Inst.SetHideLR();
            UI012_AvgMode.Inst.SetAvgData(avgId, EAvgType.Home);
            UI012_AvgMode.Inst.SetHomeMode();
        }
        UI012_AvgMode.Inst.PlayNext();
    }

    void NetMsg_011_005(TByteArray aMsg)
    {
        MonoSingleton<GWaitSvrMgr>.Inst.EndWaitServer((byte)MSG.ID.NT_avmode, (byte)avmode.ID.rcvsubchat);
        ushort id = Com_Socket.Inst.Get<ushort>(ref aMsg);

        UI012_AvgMode.Inst.CommGoNext();
        UI012_AvgMode.Inst.SetRandomOption(ERandomSelType.SubChatOpt, ref aMsg);
        UI012_AvgMode.Inst.PlayNext();
    }

    void NetMsg_011_006(TByteArray aMsg)
    {
        Com_Socket.Inst.Get<ushort>(ref aMsg);
        ushort id = Com_Socket.Inst.Get<ushort>(ref aMsg);

        UI012_AvgMode.Inst.CommGoNext();
        UI012_AvgMode.Inst.SetAvgData(id);
        UI012_AvgMode.Inst.PlayNext();
    }

    void NetMsg_011_007(TByteArray aMsg)
    {
        byte sdType = Com_Socket.Inst.Get<byte>(ref aMsg);
        ushort id = 0;
        switch (sdType)
        {
            case 0:
                id = Com_Socket.Inst.Get<ushort>(ref aMsg);

                UI012_AvgMode.Inst.SetAvgData(id);
                UI012_AvgMode.Inst.PlayNext();
                if (aMsg.Index < aMsg.Size)
                {
                    byte npcIdx = GFunction.GetCharacterIdx(UI012_AvgMode.Inst.mTempNpcId);
                    if (GFunction.ChkCharacterIdx(npcIdx))
                    {
                        GData.mRelation.relationAy[npcIdx - 1].SpGiftId1 = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mRelation.relationAy[npcIdx - 1].SpGiftId2 = Com_Socket.Inst.Get<ushort>(ref aMsg);
                        GData.mRelation.relationAy[npcIdx - 1].SpGiftId3 = Com_Socket.Inst.Get<ushort>(ref aMsg);
                    }
                }
                break;

            case 1:
                UI012_AvgMode.Inst.SetChatTalkInstant(GFunction.GetText(85459), 0);
                UI012_AvgMode.Inst.SetUIMode(EAvgUiMode.Avg);
                break;

            case 2:
				if (GFunction.ChkCharacterIdx(UI012_AvgMode.Inst.CharIdx))
				{
					ushort closeId = (ushort)(50993 + (UI012_AvgMode.Inst.CharIdx - 1) * 1000);
					UI012_AvgMode.Inst.SetAvgData(closeId);
				}
                UI012_AvgMode.Inst.PlayNext();
                break;
        }
    }

    void NetMsg_011_009(TByteArray aMsg)
    {
        byte idx = Com_Socket.Inst.Get<byte>(ref aMsg);
        if (GFunction.ChkCharacterIdx(idx))
        {
            GData.mRelation.relationAy[idx - 1].Clear();
            GData.mRelation.relationAy[idx - 1].Preference = 1;

            ushort npcId = GFunction.GetCharacterNpcId(idx);
            string pattern = string.Format(GFunction.GetCommStr(30085), GFunction.GetCharacterName(npcId));
            GFunction.ShowMessageBox(pattern);
            GUIUpdateMag.UpdateUI(UpdateType.Relation, idx);
        }
    }

    void NetMsg_011_010(TByteArray aMsg)
    {
        byte idx = Com_Socket.Inst.Get<byte>(ref aMsg);
        if (GFunction.ChkCharacterIdx(idx))
        {
            GData.mRelation.relationAy[idx - 1].fallInLoveStat = 1;
        }
    }
	/// <summary>
	/// 處理表白後Npc答應的通知
	/// </summary>
	/// <param name="aMsg">A message.</param>
	void NetMsg_011_011(TByteArray aMsg)
	{
		byte idx = Com_Socket.Inst.Get<byte>(ref aMsg);
		if (GFunction.ChkCharacterIdx (idx))
		{
			ushort id = Com_Socket.Inst.Get<ushort>(ref aMsg); //avgid
			byte useItem = Com_Socket.Inst.Get<byte>(ref aMsg); // 是否有使用羽翼娃娃
			UI012_AvgMode.Inst.ReceiveLoveAnswer ();
			UI012_AvgMode.Inst.SetAvgData (id);
			if (useItem == 1) 
			{
				UI012_AvgMode.Inst.SetAvgData (40220);
			}
			UI012_AvgMode.Inst.PlayNext ();
			GData.mAcceptLove = true;
			GData.mRelation.relationAy [idx - 1].fallInLoveStat = 0;
			GData.mRelation.relationAy [idx - 1].rejectLoveCDSec = 0;
			GData.mRelation.relationAy [idx - 1].acceptLove = 1;
			GUIUpdateMag.UpdateUI (UpdateType.Relation, idx);
		}
	}

    /// <summary>
    /// 處理表白後Npc拒絕的通知
    /// </summary>
    /// <param name="aMsg"></param>
    void NetMsg_011_012(TByteArray aMsg)
    {
        byte idx = Com_Socket.Inst.Get<byte>(ref aMsg);
        if (GFunction.ChkCharacterIdx(idx))
        {
            ushort id = Com_Socket.Inst.Get<ushort>(ref aMsg);//avgid
            ushort lisSec = Com_Socket.Inst.Get<ushort>(ref aMsg);
            byte useItem = Com_Socket.Inst.Get<byte>(ref aMsg);// 是否有使用羽翼娃娃
            UI012_AvgMode.Inst.ReceiveLoveAnswer();
            UI012_AvgMode.Inst.SetAvgData(id);
            if (useItem == 1) 
			{
                UI012_AvgMode.Inst.SetAvgData(40219);
            }
            UI012_AvgMode.Inst.PlayNext();
            GData.mRelation.relationAy[idx - 1].fallInLoveStat = 0;
            GData.mRelation.relationAy[idx - 1].rejectLoveCDSec = lisSec;
            GUIUpdateMag.UpdateUI(UpdateType.Relation, idx);
        }
    }

    /// <summary>
    /// 更新NPC 特殊贈品通知
    /// </summary>
    /// <param name="aMsg"></param>
    void NetMsg_011_013(TByteArray aMsg)
    {
        byte idx = Com_Socket.Inst.Get<byte>(ref aMsg);
        if (GFunction.ChkCharacterIdx(idx))
        {
            GData.mRelation.relationAy[idx - 1].npcSpStat = Com_Socket.Inst.Get<byte>(ref aMsg);

            if (UI012_AvgMode.IsExist && UI012_AvgMode.Inst.IsPlaying)
            {
                UI012_AvgMode.Inst.CommGoNext();
            }
        }
    }

    /// <summary>
    /// Ripper觸控結果通知
    /// </summary>
    /// <param name="aMsg"></param>
    void NetMsg_011_014(TByteArray aMsg)
    {
        Com_Socket.Inst.Get<byte>(ref aMsg);
        ushort avgId = Com_Socket.Inst.Get<ushort>(ref aMsg);
        byte touchResultType = Com_Socket.Inst.Get<byte>(ref aMsg);
        UI012_AvgMode.Inst.SetAvgData(avgId);
        UI012_AvgMode.Inst.ShowTouchResult(touchResultType);
    }

    /// <summary>
    /// 已解鎖特殊CG通知
    /// </summary>
    /// <param name="aMsg"></param>
    void NetMsg_011_015(TByteArray aMsg)
    {
        ushort cgSN = Com_Socket.Inst.Get<ushort>(ref aMsg);		//CG序號
        GFunction.SetBit_n(ref GData.mCGCollect, cgSN - 1, 1);
    }

    /// <summary>
    /// 開始閒聊的通知
    /// </summary>
    /// <param name="aMsg"></param>
    void NetMsg_011_016(TByteArray aMsg)
    {
        byte idx = Com_Socket.Inst.Get<byte>(ref aMsg);
        ushort id = Com_Socket.Inst.Get<ushort>(ref aMsg);

        UI012_AvgMode.Inst.mTempNpcId = GFunction.GetCharacterNpcId(idx);

        UI012_AvgMode.Inst.SetAvgData(id, EAvgDefaultBgType.Default);

        if (aMsg.Index < aMsg.Size)
        {
            UI012_AvgMode.Inst.SetRandomOption(ERandomSelType.MainChatOpt, ref aMsg);
        }

        UI001_Main.Inst.PlaySpEvt();
    }

	void NetMsg_011_017(TByteArray aMsg)
	{
		byte idx = Com_Socket.Inst.Get<byte>(ref aMsg);

        if (UI012_AvgModeBg.Inst.Visible && UI012_AvgMode.Inst.IsPlaying)
        {
            ushort id = GFunction.GetCharacterNpcId(idx);
            if (id != 0)
            {
                UI012_AvgModeBg.Inst.PlayEffect(id, EPlayEffType.RelationDn);
            }
        }
	}

    void NetMsg_011_020(TByteArray aMsg)//選項後的通知
    {
        byte chkTipStat = Com_Socket.Inst.Get<byte>(ref aMsg);     //通知點選的是第幾個選項

        if (chkTipStat == 1)
        {
            UI012_AvgMode.Inst.SetAvgData(40600, EAvgType.Tipster);
            if (UI012_AvgMode.Inst.Visible)
            {
                UI012_AvgMode.Inst.PlayNext();
            }
            else
            {
                UI012_AvgMode.Inst.Play(EAvgUiMode.Avg, EUi.Main);
            }
        }
        else
        {
            Com_NpcController.OpenTipsterOption();
        }
    }

    void NetMsg_011_021(TByteArray aMsg)//反創成功通知, S caed
    {
        byte chkTipStat = Com_Socket.Inst.Get<byte>(ref aMsg);     //通知點選的是第幾個選項
        UI012_AvgMode.Inst.NowAvgType = EAvgType.Tipster;
        if (chkTipStat == 0)
        {
            UI012_AvgMode.Inst.SetChatTalk(UI012_AvgMode.Inst.mLastTalkerId, 95002);
            UI012_AvgMode.Inst.PlayNext();
        }
        else
        {
            uint firstId = Com_Socket.Inst.Get<uint>(ref aMsg);
            uint maxId = Com_Socket.Inst.Get<uint>(ref aMsg);
            for (int i = (int)firstId; i <= maxId; i++)
            {
                UI012_AvgMode.Inst.SetChatTalk(UI012_AvgMode.Inst.mLastTalkerId, i);
            }
            UI012_AvgMode.Inst.PlayNext();
        }
    }

    void NetMsg_011_022(TByteArray aMsg)////反檢舉成功通知, S Ded
    {
        byte chkTipStat = Com_Socket.Inst.Get<byte>(ref aMsg);     //通知點選的是第幾個選項
        UI012_AvgMode.Inst.NowAvgType = EAvgType.Tipster;
        if (chkTipStat == 0)
        {
            UI012_AvgMode.Inst.SetChatTalk(UI012_AvgMode.Inst.mLastTalkerId, 95001);
            UI012_AvgMode.Inst.PlayNext();
        }
        else
        {
            uint firstId = Com_Socket.Inst.Get<uint>(ref aMsg);
            uint maxId = Com_Socket.Inst.Get<uint>(ref aMsg);
            for (int i = (int)firstId; i <= maxId; i++)
            {
                UI012_AvgMode.Inst.SetChatTalk(UI012_AvgMode.Inst.mLastTalkerId, i);
            }
            UI012_AvgMode.Inst.PlayNext();
        }
    }

    void NetMsg_012_000(TByteArray aMsg)
    {
        byte preValue = GData.mRoleData.Pack;

        GData.mRoleData.Pack = Com_Socket.Inst.Get<byte>(ref aMsg);
        GData.mRoleData.Mail = Com_Socket.Inst.Get<byte>(ref aMsg);

        GData.mUnReadPackage = Com_Socket.Inst.Get<byte>(ref aMsg);
        GData.mUnReadMail = Com_Socket.Inst.Get<byte>(ref aMsg);

        if (UI001_Main.IsExist && UI001_Main.Inst.Visible)
        {
            UI001_Main.Inst.ChkNeedAlert();
        }
        if (UI001_Menu.IsExist && UI001_Menu.Inst.Visible)
        {
            UI001_Menu.Inst.ChkNeedAlert();
        }

        if (preValue != GData.mRoleData.Pack && GData.mRoleData.Pack == 60)
        {
            UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20095));
        }
    }

    void NetMsg_012_001(TByteArray aMsg)
    {
        GData.mPackgeDataList.Clear();
        byte max = Com_Socket.Inst.Get<byte>(ref aMsg);

        TMailPackgeData tempPackge = new TMailPackgeData(true);

        for (byte i = 0; i < max; i++)
        {
            tempPackge = Com_Socket.Inst.Get<TMailPackgeData>(tempPackge, ref aMsg);
            GData.mPackgeDataList.Add(tempPackge);
        }
        GData.mPackgeDataList.Sort(GFunction.SortMailPackgeListBySN);
        GData.mRoleData.Pack = max;

        if (UI001_Menu.IsExist && UI001_Menu.Inst.Visible)
        {
            UI001_Menu.Inst.DestroyUI();
        }
        UI019_MailBox.Inst.OpUI(1);
    }

    void NetMsg_012_002(TByteArray aMsg)
    {
		if (UI019_MailBox.IsExist) {
			UI019_MailBox.Inst.AddPackage (aMsg);
			UI019_MailBox.Inst.RefreshUI (3);
		}
    }

    void NetMsg_012_003(TByteArray aMsg)
    {
        byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);
        switch (retType)
        {
            case 0:
                //確定是卡片的抽獎過程收到，就不秀出訊息來干擾demo
                if (UI_GetCard.IsExist && UI_GetCard.Inst.Visible)
                {
                    return;                 
                }
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20081));
                break;
            case 1:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20082));
                break;
            case 2:
                GFunction.ShowMessageBox(GFunction.GetCommStr(10010), GFunction.GetCommStr(30194));
                break;
        }
    }

    void NetMsg_012_004(TByteArray aMsg)
    {
        //收到封包的時候，一次收到多個封包資料，給刪除用
        byte tempCnt = Com_Socket.Inst.Get<byte>(ref aMsg);
        
        byte tempPackType ;
        uint tempPacketId ;
        for (int i = 0; i < tempCnt; i++)
        {
            tempPackType = Com_Socket.Inst.Get<byte>(ref aMsg);	//1物品2卡片3黑框
            tempPacketId = Com_Socket.Inst.Get<uint>(ref aMsg);	//idx
            Com_Socket.Inst.Get<byte>(ref aMsg);

            if(UI019_MailBox.IsExist)
            {
                UI019_MailBox.Inst.DeletePack(tempPackType, tempPacketId);
            }

            for (byte j = 0; j < GData.mPackgeDataList.Count; j++)
            {
                if (GData.mPackgeDataList[j].idx == tempPackType)
                {
                    if (GData.mPackgeDataList[j].sn == tempPacketId)
                    {
                        GData.mPackgeDataList.RemoveAt(j);
                        break;
                    }
                }
            }
        }

        if (UI019_MailBox.IsExist)
        {
            UI019_MailBox.Inst.ReLoadPackage();
        }
    }

    void NetMsg_012_011(TByteArray aMsg)
    {
        GData.mMailDataList.Clear();
        byte max = Com_Socket.Inst.Get<byte>(ref aMsg);

        TMailMsgData tempMail = new TMailMsgData(true);

        for (byte i = 0; i < max; i++)
        {
            tempMail = Com_Socket.Inst.Get<TMailMsgData>(tempMail, ref aMsg);
            GData.mMailDataList.Add(tempMail);
        }

        GData.mMailDataList.Sort(GFunction.SortMailListBySN);
        GData.mRoleData.Mail = max;

        UI019_MailBox.Inst.RefreshUI(2);
    }

    void NetMsg_012_012(TByteArray aMsg)
    {
		if (UI019_MailBox.IsExist) {
			UI019_MailBox.Inst.AddMail (aMsg);
			UI019_MailBox.Inst.RefreshUI (4);
		}
    }

    void NetMsg_012_013(TByteArray aMsg)
    {
        byte tempCnt = Com_Socket.Inst.Get<byte>(ref aMsg);
        byte tempMailType = 0;
        uint tempMailIdx = 0;
        for (int i = 0; i < tempCnt; i++)
        {
            tempMailType = Com_Socket.Inst.Get<byte>(ref aMsg);
            tempMailIdx = Com_Socket.Inst.Get<uint>(ref aMsg);

            if (UI019_MailBox.IsExist)
            {
                UI019_MailBox.Inst.DeleteMail(tempMailType, tempMailIdx);
            }

            for (byte j = 0; j < GData.mMailDataList.Count; j++)
            {
                if (GData.mMailDataList[j].idx == tempMailType)
                {
                    if (GData.mMailDataList[j].sn == tempMailIdx)
                    {
                        GData.mMailDataList.RemoveAt(j);
                        break;
                    }
                }
            }
        }

        if (UI019_MailBox.IsExist)
        {
            UI019_MailBox.Inst.ReLoadMail();
        }
    }

    void NetMsg_012_014(TByteArray aMsg)
    {
        byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);

        switch (retType)
        {
            case 0:
                if (UI019_MailBox.IsExist)
                {
                    UI019_MailBox.Inst.MailOK();
                }
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20076));
                break;

            case 1:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20077));
                break;

            case 2:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20078));
                break;

            case 3:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20079));
                break;

            case 4:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20080));
                break;

            default:
                break;
        }
    }

    void NetMsg_012_015(TByteArray aMsg)
    {
        UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20096));
    }

    void NetMsg_014_000(TByteArray aMsg)
    {
        byte machineIdx = Com_Socket.Inst.Get<byte>(ref aMsg);
        if (!GFunction.ChkIdxInAyRange(machineIdx - 1, GData.mMachine))
        {
            return;
        }
        GData.mMachine[machineIdx - 1].MachineNO = machineIdx;
        GData.mMachine[machineIdx - 1].MachineKey = Com_Socket.Inst.Get<ushort>(ref aMsg);
        GData.mMachine[machineIdx - 1].SN = Com_Socket.Inst.Get<uint>(ref aMsg);
        GData.mMachine[machineIdx - 1].OnOff = Com_Socket.Inst.Get<byte>(ref aMsg);

        byte resultType = Com_Socket.Inst.Get<byte>(ref aMsg);
        if (GData.mMachine[machineIdx - 1].OnOff == 1)
        {
            GData.mMachine[machineIdx - 1].Coupon = Com_Socket.Inst.Get<uint>(ref aMsg);
        }
        if (UI009_Cashapon.IsExist && UI009_Cashapon.Inst.Visible)
        {
            UI009_Cashapon.Inst.RefreshMachine(resultType);
        }
    }

    void NetMsg_014_012(TByteArray aMsg)
    {
        byte resultType = Com_Socket.Inst.Get<byte>(ref aMsg); //1.無靈符 2 靈符不足
        switch (resultType)
        {
            case 1:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20098));
                break;

            case 2:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20097));
                break;

            case 4:
                break;

            default:
                break;
        }
    }

    void NetMsg_014_002(TByteArray aMsg)
    {
        byte getCardCnt = Com_Socket.Inst.Get<byte>(ref aMsg); //取得卡片數
        TBagCardData tempCard = new TBagCardData(true);
        for (int i = 0; i < getCardCnt; i++)
        {
            tempCard.GetData(ref aMsg);
            UI009_Cashapon.Inst.mObtainedList.Add(tempCard);
        }

        if (UI009_Cashapon.IsExist && UI009_Cashapon.Inst.Visible)
        {
            UI009_Cashapon.Inst.ShowSpinResult();
        }
    }

    void BuyBagMaxItem()
    {
        if (GData.mBuyBagMaxCost > GData.mRoleData.Gem)
        {
            UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(102));
            return;
        }
        Com_Socket.Inst.Push<ushort>((ushort)9);
        Com_Socket.Inst.Push<uint>(GData.mBuyBagMaxCost);
        Com_Socket.Inst.SendMsg((byte)MSG.ID.NT_CardShop, (byte)CardShop.ID.BuyItem);
        MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((byte)MSG.ID.NT_CardShop, (byte)CardShop.ID.BuyItem);
    }

    void BuyResetMark2Item()
    {
        UI002_CardInfo.Inst.ResetMark(1);
    }

    void BuyResetMark2Item1()
    {
        UI002_CardInfo.Inst.ResetMark(0);
    }
    void NetMsg_014_013(TByteArray aMsg)
    {
        byte retType = 0;
        byte retKind = 0;
        ushort i_retItemIdx = Com_Socket.Inst.Get<ushort>(ref aMsg);
        uint u_retItemPrice = Com_Socket.Inst.Get<uint>(ref aMsg);
        uint u_retItemChgCoin = Com_Socket.Inst.Get<uint>(ref aMsg);
        byte retCurMaxItem = Com_Socket.Inst.Get<byte>(ref aMsg);
        byte retMaxMaxItem = Com_Socket.Inst.Get<byte>(ref aMsg);

        string _tempMsg = string.Empty;

        switch (i_retItemIdx)
        {
            case 2:
                retType = (byte)ItemType.EvoPoint;
                retKind = 1;
                break;

            case 3:
                retType = (byte)ItemType.EvoPoint;
                retKind = 2;
                break;

            case 4:
                retType = (byte)ItemType.Energy;
                retKind = 1;
                break;

            case 5:
                retType = (byte)ItemType.Energy;
                retKind = 2;
                break;

            case 6:
                retType = (byte)ItemType.Energy;
                retKind = 3;
                break;

            case 7:
                retType = (byte)ItemType.EvoPoint;
                retKind = 3;
                break;

            case 8:
                retType = (byte)ItemType.Energy;
                retKind = 4;
                break;

            case 9:
                GData.mBuyBagMaxCost = u_retItemPrice;

                if (retCurMaxItem == retMaxMaxItem)
                {
                    UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20115));
                    return;
                }

                _tempMsg = string.Format(GFunction.GetCommStr(20071), GData.mBuyBagMaxCost, string.Format(GFunction.GetCommStr(20114), retCurMaxItem, retMaxMaxItem));

                UI_MsgBox2Btn.Inst.ShowMessage(_tempMsg, BuyBagMaxItem);
                return;

            case 10:
                if (UI023_PK.IsExist && UI023_PK.Inst.Visible)
                {
                    UI023_PK.Inst.BuyPkRefresh (u_retItemPrice);
                }
                return;
            case 11:
                retType = (byte)ItemType.MaxMark2;
                retKind = 1;
                break;
            case 12:
                retType = (byte)ItemType.MaxMark2;
                retKind = 2;
                break;
            case 13:
                GData.mBuyResetMark2Cost = u_retItemPrice;
                if (GData.mResetMark2 > 0)
                {
                    _tempMsg = GFunction.GetCommStr(20146);
                    UI_MsgBox2Btn.Inst.ShowMessage(_tempMsg, BuyResetMark2Item);
                }
                else if(GData.mRoleData.Gem >= u_retItemPrice)
                {
                    _tempMsg = string.Format(GFunction.GetCommStr(20147), u_retItemPrice);
                    UI_MsgBox2Btn.Inst.ShowMessage(_tempMsg, BuyResetMark2Item1);
                }
                else
                {
                    string titleMsg = GFunction.GetCommStr(10008);
                    string contentMag = string.Format(GFunction.GetCommStr(10005), u_retItemPrice - GData.mRoleData.Gem);
                    UI_MsgBox1Btn.Inst.ShowMessage(titleMsg, contentMag);
                }
                return;
        }
        UI011_Energy.Inst.SetKindCost(retType, retKind, u_retItemPrice, u_retItemChgCoin, retCurMaxItem, retMaxMaxItem);
    }

    void NetMsg_014_014(TByteArray aMsg)
    {
        byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);
        ushort getItemIdx = Com_Socket.Inst.Get<ushort>(ref aMsg);
        switch (retType)
        {
            case 0: //Chk
                UI_MsgBox1Btn.Inst.ShowMessage(string.Format(GFunction.GetCommStr(20170), getItemIdx));
                break;

            case 2:
                if (getItemIdx == 18)
                {
                    GFunction.ShowMessageBox(30516);
                }
                break;

            case 3:
                GFunction.ShowMessageBox(30517);
                break;

            default:
                break;
        }

        if (retType != 1)
        {
            return;
        }

        switch (getItemIdx)
        {
            case 4:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20066));
                break;

            case 5:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20067));
                break;

            case 6:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20068));
                break;

            case 2:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20069));
                break;

            case 3:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20070));
                break;

            case 7:
                UI_MsgBox1Btn.Inst.ShowMessage(string.Format(GFunction.GetCommStr(20093), GData.mRoleData.MaxDate));
                UI011_Energy.Inst.OpUI(2);
                break;

            case 8:
                UI_MsgBox1Btn.Inst.ShowMessage(string.Format(GFunction.GetCommStr(20092), GData.mRoleData.MaxAct));
                UI011_Energy.Inst.OpUI(1);
                break;

            case 13:
                byte pkKindIdx = Com_Socket.Inst.Get<byte>(ref aMsg);
                byte pkType = Com_Socket.Inst.Get<byte>(ref aMsg);
                ushort usePkCardId = Com_Socket.Inst.Get<ushort>(ref aMsg);
                ushort useMark2PkId = Com_Socket.Inst.Get<ushort>(ref aMsg);
                if (pkKindIdx == 0)
                {
                    if (GFunction.ChkIdxInAyRange(pkType - 1, GData.mRoleEqCardData.CardDataAy))
                    {
                        if (GData.mRoleEqCardData.CardDataAy[pkType - 1].cardId == usePkCardId)
                        {
                            GData.mRoleEqCardData.CardDataAy[pkType - 1].mark2id = useMark2PkId;
                        }

                        if (UI002_CardInfo.IsExist && UI002_CardInfo.Inst.Visible)
                        {
                            UI002_CardInfo.Inst.SetData(GData.mRoleEqCardData.CardDataAy[pkType - 1]);
                        }
                    }
                    else
                    {
                        int realIdx = pkType - 20;
                        if (!GFunction.ChkIdxInAyRange(realIdx, GData.mRoleEqSupportData.supportCardAy))
                        {
                            break;
                        }
                        if (GData.mRoleEqSupportData.supportCardAy[realIdx].cardId == usePkCardId)
                        {
                            GData.mRoleEqSupportData.supportCardAy[realIdx].mark2id = useMark2PkId;
                        }

                        if (UI002_CardInfo.IsExist && UI002_CardInfo.Inst.Visible)
                        {
                            UI002_CardInfo.Inst.SetData(GData.mRoleEqSupportData.supportCardAy[realIdx]);
                        }
                        if (UI003_CardSupport.IsExist)
                        {
                            UI003_CardSupport.Inst.RefreshSupCardChange();
                        }
                    }
                }
                else
                {
                    if (ChkBagPos(pkKindIdx, pkType) && GData.mRoleBagData.RoleBagAy[pkKindIdx - 1].CardDataAy[pkType - 1].cardId == usePkCardId)
                    {
                        GData.mRoleBagData.RoleBagAy[pkKindIdx - 1].CardDataAy[pkType - 1].mark2id = useMark2PkId;
                        if (UI002_CardInfo.IsExist && UI002_CardInfo.Inst.Visible)
                        {
                            UI002_CardInfo.Inst.SetData(GData.mRoleBagData.RoleBagAy[pkKindIdx - 1].CardDataAy[pkType - 1]);
                        }
                    }
                }
                if (UI003_Bag.IsExist && UI003_Bag.Inst.Visible)
                {
                    UI003_Bag.Inst.SetBagCards();
                    UI003_Bag.Inst.RefreshCardInfo();
                }
                GFunction.ShowMessageBox(string.Format(GFunction.GetCommStr(20148), GCardSys.GetMark2Name(useMark2PkId)));
                break;
            case 14:
                GData.mRoleData.FName = Com_Socket.Inst.Get<string>(ref aMsg);
                GData.mRoleData.GName = Com_Socket.Inst.Get<string>(ref aMsg);
                GData.mRoleData.BMonth = Com_Socket.Inst.Get<byte>(ref aMsg);
                GData.mRoleData.BDay = Com_Socket.Inst.Get<byte>(ref aMsg);
                
                GFunction.ShowMessageBox(10089);
                if (UI010_PlayerInfo.IsExist && UI010_PlayerInfo.Inst.Visible)
                {
                    UI010_PlayerInfo.Inst.UpdateNameBirth();
                }
                break;
            case 19:
            case 21:
            case 22:
                byte questId = Com_Socket.Inst.Get<byte>(ref aMsg);
                if(GFunction.ChkCharacterIdx(questId))
                {
                    GData.mGuildQuestAy[questId - 1].finishFlag = true;
                    GData.mGuildQuestAy[questId - 1].qstTime = 0;
                    if (UI026_GuildQuest.IsExist && UI026_GuildQuest.Inst.Visible)
                    {
                        UI026_GuildQuest.Inst.RefreshUI();
                    }
                }
                break;
            case 20:
                if (UI026_GuildInfo.IsExist && UI026_GuildInfo.Inst.Visible)
                {
                    UI026_GuildInfo.Inst.ReceiveChangeName(Com_Socket.Inst.Get<string>(ref aMsg));
                }
                break;
            default:
                break;
        }
    }

    void NetMsg_014_020(TByteArray aMsg)
    {
        byte getBonusType = Com_Socket.Inst.Get<byte>(ref aMsg);
        switch (getBonusType)       //是否儲值及符合第一次儲值飛鑽筆數的要求
        {
            case 0:
                GData.mIsFirstPurchase = 0;
                Com_Socket.Inst.SendMsg((byte)MSG.ID.NT_CardShop, (byte)CardShop.ID.PkKindItem);
                string tempString = string.Format(GFunction.GetCommStr(30313), Com_Socket.Inst.Get<uint>(ref aMsg));
                GFunction.ShowMessageBox(tempString);
                break;
            case 1:
                GFunction.ShowMessageBox((ushort)30314);
                break;
            case 2:
                GFunction.ShowMessageBox(30315);
                break;
            case 3:
                GFunction.ShowMessageBox(30316);
                break;
            case 4:
                GFunction.ShowMessageBox(30317);
                break;
            case 5:
                GFunction.ShowMessageBox(10059);
                break;
        }
    }

    void NetMsg_014_021(TByteArray aMsg)
    {
        byte totalBonus = Com_Socket.Inst.Get<byte>(ref aMsg);
        ushort[] tempBonuses = new ushort[totalBonus];

        for (int i = 0; i < totalBonus; i++)
        {
            tempBonuses[i] = Com_Socket.Inst.Get<ushort>(ref aMsg);
        }

        if(UI009_Prepaid.IsExist)
        {
            UI009_Prepaid.Inst.SetBonus(tempBonuses);
        }
    }

    void NetMsg_014_040(TByteArray aMsg)
    {
        GData.mExchangeEndTimeDic.Clear();
        //這邊是用dictionary去表示，因此有同ID狀態者就不重複加。
        int max = Com_Socket.Inst.Get<ushort>(ref aMsg);
        ushort tempKey;
        double tempValue;
        for (int i = 0; i < max; i++)
        {
            tempKey = Com_Socket.Inst.Get<ushort>(ref aMsg);
            tempValue = Com_Socket.Inst.Get<uint>(ref aMsg) + GFunction.GetRealTimeTotalSecs();
            if (!GData.mExchangeEndTimeDic.ContainsKey(tempKey))
            {
                GData.mExchangeEndTimeDic.Add(tempKey, tempValue);
            }
        }

        UI024_Exchange.Inst.Show(true);

		if (UI001_Menu.IsExist)
			UI001_Menu.Inst.DestroyUI ();
    }

    void NetMsg_014_041(TByteArray aMsg)
    {
        byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);
        ushort retItemIdx = Com_Socket.Inst.Get<ushort>(ref aMsg);

        switch (retType)
        {
            case 0:
                GFunction.ShowMessageBox(30352);
                break;

            case 1:
                byte max = Com_Socket.Inst.Get<byte>(ref aMsg);
                byte retCode;
                uint par1, par2;
                for (int i = 0; i < max; i++)
                {
                    retCode = Com_Socket.Inst.Get<byte>(ref aMsg);
                    par1 = Com_Socket.Inst.Get<uint>(ref aMsg);
                    par2 = Com_Socket.Inst.Get<uint>(ref aMsg);
                    UI022_Reward.SetReward(retCode, par1, par2);
                }
                UI022_Reward.SetCallBack(GData.ChkAddGuildRes);
                UI022_Reward.OpenReward();

                GUIUpdateMag.UpdateUI(UpdateType.Exchange, retItemIdx);
                break;

            case 2:
                GFunction.ShowMessageBox(30353);
                break;

            case 3:
                GFunction.ShowMessageBox(30377);
                break;

            case 4:
                GFunction.ShowMessageBox(35086);
                break;

            default:
                break;
        }
    }

    void NetMsg_014_042(TByteArray aMsg)
    {
        byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);
        switch (retType)
        {
            case 0:
                GFunction.ShowMessageBox(10053);
                break;

            case 1:
                GUIUpdateMag.UpdateUI(UpdateType.Exchange);
                break;

            case 2:
                GFunction.ShowMessageBox(30353);
                break;

            default:
                break;
        }
    }

    void NetMsg_015_000(TByteArray aMsg)
    {
        uint id = Com_Socket.Inst.Get<uint>(ref aMsg);
        ushort roleLv = Com_Socket.Inst.Get<ushort>(ref aMsg);
        ushort gender = Com_Socket.Inst.Get<ushort>(ref aMsg);
        ushort headId = Com_Socket.Inst.Get<ushort>(ref aMsg);
        string name = Com_Socket.Inst.Get<string>(ref aMsg);
        name += Com_Socket.Inst.Get<string>(ref aMsg);
        GFunction.SetPlayerNameToCache(id, name);
        GUIUpdateMag.UpdateUI(UpdateType.PlayerName, (int)id);
    }

    void NetMsg_015_001(TByteArray aMsg)
    {
        UI017_SocialInfo.Inst.ReceiveInfoCard(aMsg);
    }

    void NetMsg_015_002(TByteArray aMsg)
    {
        if (GData.mIsEverGetFriendList)
        {
            GData.AddFriend(aMsg);
        }
    }

    void NetMsg_015_003(TByteArray aMsg)
    {
        byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);
        uint idx = Com_Socket.Inst.Get<uint>(ref aMsg);
        switch (retType)
        {
            case 0:
            case 1:
                if (UI017_FriendsInvite.IsExist && UI017_FriendsInvite.Inst.Visible)
                {
                    UI017_FriendsInvite.Inst.DelInvitePlayer(idx);
                }
                break;
            case 2:
                GFunction.ShowMessageBox(30345);
                break;
            case 3:
                GFunction.ShowMessageBox(30123);
                break;
        }
    }

    void NetMsg_015_004(TByteArray aMsg)
    {
        if (GData.mIsEverGetFriendList)
        {
            GData.DelFriend(aMsg);
        }
    }

    void NetMsg_015_005(TByteArray aMsg)
    {
        GData.ReceiveFriendList(aMsg);
        if (UI019_MailBox.IsExist && UI019_MailBox.Inst.Visible)
        {
            UI019_MailBox.Inst.RefreshUI();
        }
        else if (UI023_PK.IsExist && UI023_PK.Inst.Visible)
        {
            UI023_PK.Inst.RefreshFriendsPK();
        }
        else
        {
            UI017_FriendsList.Inst.ResetAndShow();
        }
    }

    void NetMsg_015_006(TByteArray aMsg)
    {
        UI017_FriendsSearch.Inst.ReceiveSuggestionList(aMsg);
    }

    void NetMsg_015_007(TByteArray aMsg)
    {
    }

    void NetMsg_015_008(TByteArray aMsg)
    {
        UI017_FriendsInvite.Inst.ReceiveInviteList(aMsg);
        GData.mUnReadFriendInvite = 0;
    }

    void NetMsg_015_010(TByteArray aMsg)
    {
        UI017_HelloMsgBox.Inst.ReceiveHelloMsg(aMsg);
        GData.mRoleHelloData.unReadHelloNum = 0;
    }

    void NetMsg_016_000(TByteArray aMsg)
    {
        GData.mActivityList.Clear();
        TActivity first = new TActivity(true);
        first.ActivityID = 60001;
        first.OnOff = 1;
        GData.mActivityList.Add(first);
        byte intCnt = Com_Socket.Inst.Get<byte>(ref aMsg);
        for (byte i = 0; i < intCnt; i++)
        {
            first = Com_Socket.Inst.Get<TActivity>(first, ref aMsg);
            GData.mActivityList.Add(first);
        }
        UI023_Activity.Inst.Show(true);

        if (UI001_Main.IsExist)
        {
            UI001_Main.Inst.Show(false);
        }
        if (UI023_PKRankAct.IsExist)
        {
            UI023_PKRankAct.Inst.Show(false);
            UI023_PKRankAct.DestroyInst();
        }
		if (UI023_BossExplore.IsExist) 
		{
			UI023_BossExplore.Inst.Show (false);
			UI023_BossExplore.DestroyInst ();
        }
		if (UI026_GuildBattle.IsExist)
		{
			UI026_GuildBattle.Inst.Show (false);
			UI026_GuildBattle.DestroyInst ();
		}
    }

    void NetMsg_016_001(TByteArray aMsg)
    {
        ushort activityId = Com_Socket.Inst.Get<ushort>(ref aMsg);

        byte onOff = Com_Socket.Inst.Get<byte>(ref aMsg);

        GData.mIsActTime = Com_Socket.Inst.Get<byte>(ref aMsg);

        if (UI001_Main.IsExist && UI001_Main.Inst.Visible)
        {
            UI001_Main.Inst.ChkNeedAlert();
        }

        TActivity temp = new TActivity(true);
        temp.ActivityID = activityId;
        temp.OnOff = onOff;
        for (byte i = 0; i < GData.mActivityList.Count; i++)
        {
            if (GData.mActivityList[i].ActivityID == activityId)
            {
                GData.mActivityList.RemoveAt(i);
                GData.mActivityList.Insert(i, temp);
                break;
            }
            else if (i == GData.mActivityList.Count - 1)
            {
                GData.mActivityList.Add(temp);
            }
        }
    }

    void NetMsg_016_002(TByteArray aMsg)
    {
        byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);
        byte retRst = Com_Socket.Inst.Get<byte>(ref aMsg);
        if (retRst == 255)
        {
         //   5.0.0.0 patch 08-15 碰撞問題>.<
            GFunction.ShowMessageBox(GFunction.GetCommStr(10103));
            return;
        }

        byte nowPage = Com_Socket.Inst.Get<byte>(ref aMsg);
        byte totalPage = Com_Socket.Inst.Get<byte>(ref aMsg);

        if (retType == 15 || retType == 17)
        {
            UI026_GuildRank.Inst.SetAct(retType, retRst);
            if (retRst == 6)
            {
                TGuildMemberScore tempData = new TGuildMemberScore(true);
                for (byte i = 0; i < totalPage; i++)
                {
                    tempData = Com_Socket.Inst.Get<TGuildMemberScore>(tempData, ref aMsg);
                    UI026_GuildRank.Inst.AddMemberScore(tempData);
                }
                tempData = Com_Socket.Inst.Get<TGuildMemberScore>(tempData, ref aMsg);
                UI026_GuildRank.Inst.SetMyMemberScore(tempData);
            }
            else
            {
                TGuildRank tempData = new TGuildRank(true);
                for (byte i = 0; i < totalPage; i++)
                {
                    tempData = Com_Socket.Inst.Get<TGuildRank>(tempData, ref aMsg);
                    UI026_GuildRank.Inst.AddGuildRank(tempData);
                }
                tempData = Com_Socket.Inst.Get<TGuildRank>(tempData, ref aMsg);
                UI026_GuildRank.Inst.SetMyGuildRank(tempData);
            }
            UI026_GuildRank.Inst.Show(true);
        }
        else
        {
            UI023_Rank.Inst.SetAct(retType, retRst, nowPage);
            TRank tempData = new TRank(true);
            for (byte i = 0; i < totalPage; i++)
            {
                tempData = Com_Socket.Inst.Get<TRank>(tempData, ref aMsg);
                UI023_Rank.Inst.AddRank(tempData);
            }
            tempData = Com_Socket.Inst.Get<TRank>(tempData, ref aMsg);
            UI023_Rank.Inst.SetMyRank(tempData);
            UI023_Rank.Inst.Show(true);
        }

        if (UI023_Activity.Inst.Visible)
        {
            UI023_Activity.Inst.Show(false);//轉場景超醜QQ
        }
    }

    void NetMsg_016_003(TByteArray aMsg)
    {
        ushort retActId = Com_Socket.Inst.Get<ushort>(ref aMsg);
        byte retRst = Com_Socket.Inst.Get<byte>(ref aMsg);
        if (retRst == 0 || retRst == 14)
        {
            //  5.0.0.0 patch 08-15 碰撞問題，GAct可以跳過舊的開啟新的方式寫前台活動
            if (UI023_Activity.Inst.ActivityKind == ActivityKind.GBAT 
                || UI023_Activity.Inst.ActivityKind == ActivityKind.GKING)
            {

                Com_Socket.Inst.Push<byte>((byte)UI023_Activity.Inst.ActivityKind);
                Com_Socket.Inst.SendMsg((byte)MSG.ID.NT_Activity, (byte)Activity.ID.GBActInfo);
                MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((byte)MSG.ID.NT_Activity, (byte)Activity.ID.GBActInfo);

                UI026_GuildBattle.Inst.mActID = retActId;
                return;
            }

            if (UI023_Activity.Inst.ActivityKind != ActivityKind.CHEER && UI023_Activity.Inst.ActivityKind != ActivityKind.SPK)//5.1.1
            {
                UI023_BossExplore.Inst.StartAct(retActId);
            }
            if (UI023_Activity.IsExist)
            {
                if (retRst == 14 && UI023_Activity.Inst.ConsumeOpened)
                {
                    GFunction.ShowMessageBox(10218);
                }
                
                UI023_Activity.Inst.Show(false);
                UI023_Activity.DestroyInst();                
            }
            GData.mNowActId = retActId;
        }
        else
        {
            //關閉消耗界面
            if (UI023_Activity.IsExist && UI023_Activity.Inst.Visible)
            {
                UI023_Activity.Inst.CloseConsumePanel();
            }
            if (retRst == 1)
            {
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10042));
            }
            else if (retRst == 2)
            {
                UI_MsgBox1Btn.Inst.ShowMessage(string.Format(GFunction.GetCommStr(10023), UI023_Activity.Inst.ActivityData.RestrictPara));
            }
            else if (retRst == 3)
            {
                TExploData tempData = GFunction.GetExploData((ushort)UI023_Activity.Inst.ActivityData.RestrictPara);
                string tempString = string.Empty;
                if (tempData.Id > 26000)
                {
                    tempString = GFunction.GetCommStr(10165);
                }
                else if (tempData.Id > 25000)
                {
                    tempString = GFunction.GetCommStr(10164);
				} else if (tempData.Id > 24000) {
					tempString = GFunction.GetCommStr (10163);
				} else if (tempData.Id > 23000) {
					tempString = GFunction.GetCommStr (10162);
				} else if (tempData.Id > 22000) {
					tempString = GFunction.GetCommStr (10161);
				} else if (tempData.Id > 21000) {
					tempString = GFunction.GetCommStr (10160);
				} else if (tempData.Id > 2000) {
					tempString = GFunction.GetCommStr (10017);
				} else if (tempData.Id > 1000) {
					tempString = GFunction.GetCommStr (10158);
				}
                UI_MsgBox1Btn.Inst.ShowMessage(string.Format(GFunction.GetCommStr(10024), tempString + tempData.Name));
            }
            else if (retRst == 4)
            {
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10174));
            }
            else if (retRst == 5)
            {
                UI_MsgBox1Btn.Inst.ShowMessage(string.Format(GFunction.GetCommStr(10157), UI023_Activity.Inst.ActivityData.RestrictPara));
            }
			else if (retRst == 6)
			{
				UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10171));
			}
			else if (retRst == 7)
			{
				UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10176));
			}
			else if (retRst == 8)
			{
				UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10177));
			}
			else if (retRst == 9)
			{
				UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10178));
			}
			else if (retRst == 10)
			{
				UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10179));
			}
            else if (retRst == 11)
            {
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10172));
            }
            else if (retRst == 12)
            {
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10170));
            }
            else if (retRst == 13)
            {
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10208));
            }
        }
    }

    void NetMsg_016_004(TByteArray aMsg)
    {
        ushort retActId = Com_Socket.Inst.Get<ushort>(ref aMsg);
        byte retMark = Com_Socket.Inst.Get<byte>(ref aMsg);
        if (retMark == 0)
        {
            uint[] tempCost = new uint[3];
            if (UI023_Activity.Inst.ActivityKind == ActivityKind.GACT1 || UI023_Activity.Inst.ActivityKind == ActivityKind.GACT2
                || UI023_Activity.Inst.ActivityKind == ActivityKind.GACT3 || UI023_Activity.Inst.ActivityKind == ActivityKind.GBAT)
            {
                for (int i = 0; i < 3; i++)
                {
                    tempCost[i] = Com_Socket.Inst.Get<uint>(ref aMsg);
                }
            }
            UI023_Activity.Inst.OpenConsumePanel(tempCost);
        }
        else if (retMark == 1)
        {
            Com_Socket.Inst.Push<ushort>(retActId);
            Com_Socket.Inst.SendMsg((byte)MSG.ID.NT_Activity, (byte)Activity.ID.SetActivityJoin);
            MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer((byte)MSG.ID.NT_Activity, (byte)Activity.ID.SetActivityJoin);
			if (UI023_Activity.Inst.ActivityData.ActKind != (byte)ActivityKind.BossExplo) {
				if (UI023_Activity.Inst.ActivityData.ActKind < 15) {
					UI023_BossExplore.Inst.ActID = retActId;
				}
			}
        }
    }

    void NetMsg_016_010(TByteArray aMsg)//Boss的排行榜
    {
        UI023_BossChallenge.Inst.Score = Com_Socket.Inst.Get<uint>(ref aMsg);
        UI023_BossChallenge.Inst.Asked = Com_Socket.Inst.Get<byte>(ref aMsg);
        byte cnt = Com_Socket.Inst.Get<byte>(ref aMsg);
        TBossData tempData = new TBossData(true);
        for (int i = 0; i < cnt; i++)
        {
            tempData = Com_Socket.Inst.Get<TBossData>(tempData, ref aMsg);
            UI023_BossChallenge.Inst.AddBossData(tempData);
        }
        if (UI023_BossExplore.Inst.mChkMark)
        {
            UI023_BossExplore.Inst.mChkMark = false;
            UI023_BossExplore.Inst.SetExclamationMark();
        }
        else
        {
            UI023_BossChallenge.Inst.CreateList();
            UI023_BossExplore.Inst.Show(false);
        }
    }

    void NetMsg_016_011(TByteArray aMsg)
    {
        MonoSingleton<GWaitSvrMgr>.Inst.EndWaitServer((byte)MSG.ID.NT_Battle, (byte)Battle.ID.AtkCal);
        byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);

        if (retType >= 0 && retType < (byte)ActivityBossResult.Ready)
        {
            if(UI023_BossChallenge.IsExist)
            {
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10046 + retType), UI023_BossChallenge.Inst.RefreshList);
            } else if(UI023_BossExplore.IsExist)
            {
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10046 + retType));
				UI023_BossExplore.Inst.EndBattle (0, 3);
            }
        }
        else if (retType == 100)
        {
            uint tempHurt = Com_Socket.Inst.Get<uint>(ref aMsg);
            uint tempHurtAcc = Com_Socket.Inst.Get<uint>(ref aMsg);
            if (UI023_BossChallenge.IsExist && UI023_BossChallenge.Inst.Visible)
            {
                UI023_BossChallenge.Inst.UpdateFightRes(tempHurt, tempHurtAcc);
            }
        }
    }

	void NetMsg_016_021(TByteArray aMsg)
	{
		GData.mPkDataVer = Com_Socket.Inst.Get<uint> (ref aMsg);
		GData.mPkTimes = Com_Socket.Inst.Get<ushort> (ref aMsg);
        GData.mPkWinTimes = Com_Socket.Inst.Get<ushort>(ref aMsg);
		GData.mPkRefreshTime = (uint)GFunction.GetRealTimeTotalSecs () + Com_Socket.Inst.Get<ushort> (ref aMsg);
		byte length = Com_Socket.Inst.Get<byte> (ref aMsg);
		TPKRoleData tePKRoleData = new TPKRoleData (true);
		GData.mPkRoleList.Clear ();
        for (int i = 0; i < length; i++)
        {
            tePKRoleData = Com_Socket.Inst.Get<TPKRoleData>(tePKRoleData, ref aMsg);
            GData.mPkRoleList.Add(tePKRoleData);
        }

        UI023_PK.Inst.Show(true);

        if (UI001_Menu.IsExist && UI001_Menu.Inst.Visible)
        {
            UI001_Menu.Inst.DestroyUI();
        }
	}

    void NetMsg_016_023(TByteArray aMsg)
    {
        byte paraCount = Com_Socket.Inst.Get<byte>(ref aMsg);
        byte tempCode = 0;
        uint tempPar1 = 0;
        uint tempPar2 = 0;
        for (int i = 0; i < paraCount; i++)
        {
            tempCode = Com_Socket.Inst.Get<byte>(ref aMsg);
            tempPar1 = Com_Socket.Inst.Get<uint>(ref aMsg);
            tempPar2 = Com_Socket.Inst.Get<uint>(ref aMsg);
            UI022_Reward.SetReward(tempCode, tempPar1, tempPar2);
        }
        UI022_Reward.OpenReward();

        if (UI023_PK.IsExist && UI023_PK.Inst.Visible)
        {
            UI023_PK.Inst.UpdateUI();
        }
    }

    void NetMsg_016_024(TByteArray aMsg)
    {
        MonoSingleton<GWaitSvrMgr>.Inst.EndWaitServer((byte)MSG.ID.NT_Battle, (byte)Battle.ID.AtkCal);
    }

    void NetMsg_016_030(TByteArray aMsg)
    {
        UI025_Cheer.Inst.SetData(aMsg);

        if (UI025_CheerPK.IsExist && UI025_CheerPK.Inst.Visible)
        {
            UI025_CheerPK.Inst.Show(false);
            UI025_CheerPK.DestroyInst();
        }
    }

    void BuyChangeCampItem()
    {
        if (UI025_Cheer.IsExist)
        {
            UI025_Cheer.Inst.UseGemToChangeCamp();
        }
    }

    void NetMsg_016_031(TByteArray aMsg)
    {
        byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);
        switch (retType)
        {
            case 0:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20174));
                break;

            case 1:
                byte setType = Com_Socket.Inst.Get<byte>(ref aMsg);
                ushort retID = Com_Socket.Inst.Get<ushort>(ref aMsg);
                UI025_Cheer.Inst.ChangeCamp(setType, retID);
                break;

            case 2:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20159));
                break;

            case 3:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20160));
                break;

            case 4:
                GData.mBuyChangeCampCost = Com_Socket.Inst.Get<uint>(ref aMsg);
                UI_MsgBox2Btn.Inst.ShowMessage(string.Format(GFunction.GetCommStr(20157), GData.mBuyChangeCampCost), BuyChangeCampItem);
                break;
        }
    }

    void NetMsg_016_032(TByteArray aMsg)
    {
        byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);
        switch (retType)
        {
            case 0:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20175));
                break;

            case 1:
                if (UI005_Battle.IsExist && UI005_Battle.Inst.Visible)
                {
                    UI005_Battle.Inst.CloseUI1();
                }

                if (UI025_Cheer.IsExist && UI025_Cheer.Inst.Visible)
                {
                    UI025_Cheer.Inst.Show(false);
                    UI025_Cheer.DestroyInst();
                }

                UI025_CheerPK.Inst.SetData(aMsg);
                break;

            case 2:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(10124));
                break;
        }
    }

    void NetMsg_016_033(TByteArray aMsg)
    {
        if (aMsg.Size == 0)//主實關閉
        {
            return;
        }

        byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);
        MonoSingleton<GWaitSvrMgr>.Inst.StopWaitServer();
        switch (retType)
        {
            case 0:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20176));
                break;

            case 1:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20161));
                break;
        }
    }

    void NetMsg_016_034(TByteArray aMsg)
    {
        byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);
        switch (retType)
        {
            case 0:
                UI_MsgBox1Btn.Inst.ShowMessage(GFunction.GetCommStr(20162));
                break;

            case 1:
                break;
        }
    }

	void NetMsg_016_035(TByteArray aMsg)
	{
		uint setIdx0 = Com_Socket.Inst.Get<uint>(ref aMsg);
		uint setIdx1 = Com_Socket.Inst.Get<uint>(ref aMsg);

		UI025_CheerPK.Inst.UpdateScore (setIdx1, setIdx0);
	}

	void NetMsg_016_036(TByteArray aMsg)
	{
        if (UI003_Bag.IsExist && UI003_Bag.Inst.Visible)
        {
            UI003_Bag.Inst.Show(false);
            UI003_Bag.DestroyInst();
            UI025_CheerPK.Inst.Show(true);
        }
        if (UI025_CheerPK.IsExist && UI025_CheerPK.Inst.Visible)
        {
            UI025_CheerPK.Inst.SetSettingOneCard(aMsg);
        }
	}

	void NetMsg_016_037(TByteArray aMsg)
	{
		if (UI025_CheerPK.IsExist && UI025_CheerPK.Inst.Visible)
        {
            UI025_CheerPK.Inst.SetSettingCard(aMsg);
        }
	}

	void NetMsg_016_038(TByteArray aMsg)
	{
        if (UI025_CheerPK.IsExist)
        {
            UI025_CheerPK.Inst.RefreshForm(aMsg);
        }
	}


	void NetMsg_016_040(TByteArray aMsg)
	{
		UI026_GuildBattle.Inst.SetData (aMsg);
	}
	void NetMsg_016_041(TByteArray aMsg)
	{
		byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);
		switch (retType) {
		case 0:
			GFunction.ShowMessageBox (GFunction.GetCommStr (10198), GFunction.GetCommStr (10199));
			break;
		case 1:
			byte tempType = Com_Socket.Inst.Get<byte> (ref aMsg);
			UI026_GuildBattle.Inst.SetWay (tempType);
			break;
		case 2:
			GFunction.ShowMessageBox (10198);
			Com_Socket.Inst.SendMsg ((byte)MSG.ID.NT_Activity, (byte)Activity.ID.ActivityList);
			MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer ((byte)MSG.ID.NT_Activity, (byte)Activity.ID.ActivityList);
			break;
		}
	}
	void NetMsg_016_042(TByteArray aMsg)
	{
		MonoSingleton<GWaitSvrMgr>.Inst.EndWaitServer((byte)MSG.ID.NT_Battle, (byte)Battle.ID.AtkCal);
		byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);
		if (retType < 3) {
			if (retType == 0) {
				GFunction.ShowMessageBox (10205);
			} else if (retType == 1) {
                if (UI026_GuildBattle.Inst.mActKind == 15)
                {
                    GFunction.ShowMessageBox(10206);
                }
                else if (UI026_GuildBattle.Inst.mActKind == 17)
                {
                    GFunction.ShowMessageBox(10209);
                }
			} else if (retType == 2) {
				GFunction.ShowMessageBox (10207);
			}
			Com_Socket.Inst.Push<byte>(UI026_GuildBattle.Inst.mActKind);
			Com_Socket.Inst.SendMsg ((byte)MSG.ID.NT_Activity, (byte)Activity.ID.GBActInfo);
			MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer ((byte)MSG.ID.NT_Activity, (byte)Activity.ID.GBActInfo);
		} else if(retType >= 3){
            if (retType == 3)
            {
                GFunction.ShowMessageBox(10213);
            }
            else if (retType == 4)
            {
                GFunction.ShowMessageBox(10208);
            }
            else if (retType == 5)
            {
                GFunction.ShowMessageBox(10042);
            }

			Com_Socket.Inst.SendMsg ((byte)MSG.ID.NT_Activity, (byte)Activity.ID.ActivityList);
			MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer ((byte)MSG.ID.NT_Activity, (byte)Activity.ID.ActivityList);
		}
	}

    void NetMsg_016_050(TByteArray aMsg)
    {
        UI023_PKRankAct.Inst.ReceivePkList(aMsg);
    }

    void NetMsg_016_051(TByteArray aMsg)
    {
        UI023_PKRankAct.Inst.ReceivePkRankList(aMsg);
    }

    void NetMsg_016_052(TByteArray aMsg)
    {
        byte retType = Com_Socket.Inst.Get<byte>(ref aMsg);
        if (retType == 0)
        {
            GFunction.ShowMessageBox(30117);
        }
        else if (retType == 2)
        {
            UI023_PKRankAct.Inst.ReceivePKOver();
        }
        else if (retType == 3)
        {
            GFunction.ShowMessageBox1Btn(GFunction.GetCommStr(30545), UI023_PKRankAct.Inst.SendRenewListMsg);
        }
    }

    void NetMsg_016_053(TByteArray aMsg)
    {
        UI023_PKRankAct.Inst.ReceivePkRecordList(aMsg);
    }

    void NetMsg_017_001(TByteArray aMsg)
    {
        GData.mAchID = Com_Socket.Inst.Get<ushort>(ref aMsg);
        byte complete = Com_Socket.Inst.Get<byte>(ref aMsg);
        GAchMgr.SetAchMark(GData.mAchID, complete);
        if (complete > 0)
        {
            GUIUpdateMag.UpdateUI(UpdateType.AchStat, GData.mAchID);
            GData.RefreshClearAch(GData.mAchID);
        }
        else
        {
            GUIUpdateMag.UpdateUI(UpdateType.AchStat);
        }
    }

    void NetMsg_018_000(TByteArray aMsg)
    {
        uint id = Com_Socket.Inst.Get<uint>(ref aMsg);
        string name = Com_Socket.Inst.Get<string>(ref aMsg);
        GFunction.SetGuildNameToCache(id, name);
        GUIUpdateMag.UpdateUI(UpdateType.GuildName, (int)id);
    }

    void NetMsg_018_002(TByteArray aMsg)
    {
        byte ret = Com_Socket.Inst.Get<byte>(ref aMsg);
        if (ret == 0)
        {
            GFunction.ShowMessageBox(30480);
        }
        else
        {
            GFunction.ShowMessageBox(30481);

            ushort buildID = Com_Socket.Inst.Get<ushort>(ref aMsg);
            byte buffIdx = (byte)(Com_Socket.Inst.Get<byte>(ref aMsg) - 1);
            if (GFunction.ChkIdxInAyRange(buffIdx, GData.mSelfBuildBuffAy))
            {
                GData.mSelfBuildBuffAy[buffIdx].buildID = buildID;
                GData.mSelfBuildBuffAy[buffIdx].summTime = (uint)(Com_Socket.Inst.Get<uint>(ref aMsg) + GFunction.GetRealTimeTotalSecs());
                GData.mSelfBuildBuffAy[buffIdx].summSN = Com_Socket.Inst.Get<uint>(ref aMsg);

                GData.SacPoint = Com_Socket.Inst.Get<uint>(ref aMsg);

                if (UI026_GuildBuff.IsExist && UI026_GuildBuff.Inst.Visible)
                {
                    UI026_GuildBuff.Inst.UpdateBuildBuff();
                    UI026_GuildBuff.Inst.UpdateRes();
                }
            }
        }
    }

    void NetMsg_018_003(TByteArray aMsg)
    {
        byte ret = Com_Socket.Inst.Get<byte>(ref aMsg);
        byte totalBuff = Com_Socket.Inst.Get<byte>(ref aMsg);

        if (ret != 0)
        {
            ushort buildID = 0;
            byte buffIdx = 0;

            for (int i = 0; i < GData.mSelfBuildBuffAy.Length; i++)
            {
                GData.mSelfBuildBuffAy[i].Clear();
            }

            for (int i = 0; i < totalBuff; i++)
            {
                buildID = Com_Socket.Inst.Get<ushort>(ref aMsg);
                buffIdx = (byte)(Com_Socket.Inst.Get<byte>(ref aMsg) - 1);

                if (GFunction.ChkIdxInAyRange(buffIdx, GData.mSelfBuildBuffAy))
                {
                    GData.mSelfBuildBuffAy[buffIdx].buildID = buildID;
                    GData.mSelfBuildBuffAy[buffIdx].summTime = (uint)(Com_Socket.Inst.Get<uint>(ref aMsg) + GFunction.GetRealTimeTotalSecs());
                    GData.mSelfBuildBuffAy[buffIdx].summSN = Com_Socket.Inst.Get<uint>(ref aMsg);
                }
            }
        }

        UI026_GuildBuff.Inst.ReceiveBuildBuff();
    }

    void NetMsg_018_004(TByteArray aMsg)
    {
        if (UI001_Menu.IsExist)
        {
            UI003_Bag.mNewEvoBonusRate = (int)Com_Socket.Inst.Get<uint>(ref aMsg);
            UI001_Menu.Inst.SureOpenNewEvo();
        }
    }

    void NetMsg_018_005(TByteArray aMsg)
    {
        byte ret = Com_Socket.Inst.Get<byte>(ref aMsg);

        switch (ret)
        {
            case 0:
                byte questId = Com_Socket.Inst.Get<byte>(ref aMsg);
                if (!GFunction.ChkIdxInAyRange(questId - 1, GData.mGuildQuestAy))
                {
                    break;
                }

                GData.mGuildQuestAy[questId - 1].qstTime = (uint)(Com_Socket.Inst.Get<ushort>(ref aMsg) + GFunction.GetRealTimeTotalSecs());

                GData.SacPoint = Com_Socket.Inst.Get<uint>(ref aMsg);

                if (UI026_GuildQuest.IsExist && UI026_GuildQuest.Inst.Visible)
                {
                    UI026_GuildQuest.Inst.SetQstKindToGData();
                    UI026_GuildQuest.Inst.CloseQstMsg();
                    UI026_GuildQuest.Inst.RefreshUI();
                }
                break;
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
            case 4:
                break;
            default:
                break;
        }
    }

    void NetMsg_018_006(TByteArray aMsg)
    {
        byte retCode = Com_Socket.Inst.Get<byte>(ref aMsg);

        if (retCode == 0)
        {
            if (UI026_GuildQuest.IsExist && UI026_GuildQuest.Inst.Visible)
                UI026_GuildQuest.Inst.CloseQstMsg();

            byte questId = Com_Socket.Inst.Get<byte>(ref aMsg);

            byte resultCnt = Com_Socket.Inst.Get<byte>(ref aMsg);
            byte retType = 0;
            uint par1 = 0;
            uint par2 = 0;
            for (int i = 0; i < resultCnt; i++)
            {
                retType = Com_Socket.Inst.Get<byte>(ref aMsg);
                par1 = Com_Socket.Inst.Get<uint>(ref aMsg);
                par2 = Com_Socket.Inst.Get<uint>(ref aMsg);

                if (retType == (byte)RewardType.Fragment)
                    continue;
                UI022_Reward.SetReward(retType, par1, par2);
            }

            if (GFunction.ChkCharacterIdx(questId))
            {
                GData.mGuildQuestAy[questId - 1].finishFlag = false;
                GData.mGuildQuestAy[questId - 1].qstTime = 0;
                UI022_Reward.SetCallBack(UI026_GuildQuest.Inst.RefreshUI);
            }
            else
            {
                UI022_Reward.SetCallBack(null);
            }

            UI022_Reward.OpenReward();
        }
    }

    void NetMsg_018_007(TByteArray aMsg)
    {
        uint vTime = 0;
        for (int i = 0; i < GData.mGuildQuestAy.Length; i++)
        {
            GData.mGuildQuestAy[i].finishFlag = Com_Socket.Inst.Get<byte>(ref aMsg) == 1;
            vTime = Com_Socket.Inst.Get<ushort>(ref aMsg);
            GData.mGuildQuestAy[i].qstTime = vTime == 0 ? 0 : (uint)(vTime + GFunction.GetRealTimeTotalSecs());
            if (GData.mGuildQuestAy[i].finishFlag)
            {
                GData.mGuildQuestAy[i].qstTime = 0;
            }
            GData.mGuildQuestAy[i].qstKind = Com_Socket.Inst.Get<byte>(ref aMsg);
        }

        if (UI026_GuildInfo.IsExist && UI026_GuildInfo.Inst.Visible)
        {
            UI026_GuildInfo.Inst.Show(false);
        }
        UI026_GuildQuest.Inst.Show(true);
    }

    void NetMsg_018_030(TByteArray aMsg)
    {
        UI026_GuildSearch.Inst.ReceiveGuildList(aMsg);
    }

    void NetMsg_018_031(TByteArray aMsg)
    {
        byte ret = Com_Socket.Inst.Get<byte>(ref aMsg);

        if (ret == 0)
        {
            GFunction.ShowMessageBox(30403);
        }
        else
        {
            UI026_GuildInfo.Inst.ReceiveGuildData(aMsg);
        }
    }

    void NetMsg_018_033(TByteArray aMsg)
    {
        byte ret = Com_Socket.Inst.Get<byte>(ref aMsg);

        switch (ret)
        {
            case 0:
                GFunction.ShowMessageBox(30466);
                break;
            case 1:
                GFunction.ShowMessageBox(30468);
                break;
            case 2:
                GFunction.ShowMessageBox(30467);
                break;
            case 3:
                GFunction.ShowMessageBox(GFunction.GetCommStr(30466) + "\n" + GFunction.GetCommStr(30544));
                break;
        }
    }

    void NetMsg_018_034(TByteArray aMsg)
    {
        byte ret = Com_Socket.Inst.Get<byte>(ref aMsg);

        switch (ret)
        {
            case 0:
                GFunction.ShowMessageBox(30438);
                break;

            case 1:
                if (UI026_GuildSearch.IsExist)
                {
                    UI026_GuildSearch.Inst.Show(false);
                    UI026_GuildSearch.DestroyInst();
                }

                UI026_GuildInfo.Inst.UiToReturn = EUi.Menu1;
                UI026_GuildInfo.Inst.ReceiveGuildData(aMsg);

                GFunction.ShowMessageBox(30445);
                break;
            case 2:
                GFunction.ShowMessageBox(30439);
                break;
            case 3:
                GFunction.ShowMessageBox(30440);
                break;
            case 4://既定名称
                GFunction.ShowMessageBox(30440);
                break;

            case 5:
                GFunction.ShowMessageBox(30440);
                break;

            case 6:
                GFunction.ShowMessageBox(30517);
                break;
            default:
                break;
        }
    }

    void NetMsg_018_035(TByteArray aMsg)
    {
        byte ret = Com_Socket.Inst.Get<byte>(ref aMsg);

        if (ret == 0)
        {
            GFunction.ShowMessageBox(30442);
        }
    }

    void NetMsg_018_036(TByteArray aMsg)
    {
        UI026_MemberInvite.Inst.ReceiveMemberInvite(aMsg);
    }

    void NetMsg_018_037(TByteArray aMsg)
    {
        byte retCode = Com_Socket.Inst.Get<byte>(ref aMsg);
        uint id = Com_Socket.Inst.Get<uint>(ref aMsg);

        switch (retCode)
        {
            case 0:
                GFunction.ShowMessageBox(30476);
                if (UI026_MemberInvite.IsExist && UI026_MemberInvite.Inst.Visible)
                {
                    UI026_MemberInvite.Inst.DelInvitePlayer(id);
                }
                break;
            case 1:
                GFunction.ShowMessageBox(30475);
                if (UI026_MemberInvite.IsExist && UI026_MemberInvite.Inst.Visible)
                {
                    UI026_MemberInvite.Inst.DelInvitePlayer(id);
                }
                GData.AddGuildMember(id);
                break;
            case 2:
                GFunction.ShowMessageBox(30477);
                break;
            case 3:
                GFunction.ShowMessageBox(30478);
                break;
            case 4:
                GFunction.ShowMessageBox(30479);
                break;
            default:
                break;
        }
    }

    void NetMsg_018_040(TByteArray aMsg)
    {
        byte retCode = Com_Socket.Inst.Get<byte>(ref aMsg);
        byte isKick = Com_Socket.Inst.Get<byte>(ref aMsg);
        uint id = Com_Socket.Inst.Get<uint>(ref aMsg);

        if (retCode == 0)
        {
            GFunction.ShowMessageBox(30458);
        }
        else
        {
            GFunction.ShowMessageBox(30457);
            GData.DelGuildMember(id);
        }
    }

    void NetMsg_018_041(TByteArray aMsg)
    {
        byte retCode = Com_Socket.Inst.Get<byte>(ref aMsg);
        byte isUpgrade = Com_Socket.Inst.Get<byte>(ref aMsg);
        uint id = Com_Socket.Inst.Get<uint>(ref aMsg);
        byte newGuildRank = Com_Socket.Inst.Get<byte>(ref aMsg);

        if (retCode == 0)
        {
            GFunction.ShowMessageBox(30461);
        }
        else
        {
            if (id == GData.mRolePlId)
            {
                GData.mGuildRank = newGuildRank;
            }
            else
            {
                if (GData.mGuildRank == 1)
                {
                    if (newGuildRank == 1)
                    {
                        GFunction.ShowMessageBox(30459);
                    }
                    else if (newGuildRank == 2)
                    {
                        GFunction.ShowMessageBox(30472);
                    }
                    else if (newGuildRank == 0)
                    {
                        GFunction.ShowMessageBox(30460);
                    }
                }
            }
            GUIUpdateMag.UpdateUI(UpdateType.GuildRank, (int)id, newGuildRank);
        }
    }

    void NetMsg_018_042(TByteArray aMsg)
    {
        byte retCode = Com_Socket.Inst.Get<byte>(ref aMsg);
        ushort iconID = Com_Socket.Inst.Get<ushort>(ref aMsg);

        if (retCode == 0)
        {
            GFunction.ShowMessageBox(30410);
        }
        else
        {
            UI026_GuildInfo.Inst.ReceiveIconChange(iconID);
        }
    }

    void NetMsg_018_043(TByteArray aMsg)
    {
        byte retCode = Com_Socket.Inst.Get<byte>(ref aMsg);

        if (retCode == 0)
        {
            return;
        }

        byte resType = Com_Socket.Inst.Get<byte>(ref aMsg);
        uint num = Com_Socket.Inst.Get<uint>(ref aMsg);

        uint preSacPoint = GData.SacPoint;
        GData.SacPoint = Com_Socket.Inst.Get<uint>(ref aMsg);
        
        GFunction.ShowMessageBox(string.Format(GFunction.GetCommStr(30495), GData.SacPoint - preSacPoint));

        GUIUpdateMag.UpdateUI(UpdateType.GuildRes, resType, (int)num);
        
        GMissionMgr.UpdateMissionCond((byte)EMissionCond.GuildRes, resType);
    }

    void NetMsg_018_044(TByteArray aMsg)
    {
        byte retCode = Com_Socket.Inst.Get<byte>(ref aMsg);

        ushort buildIdx = Com_Socket.Inst.Get<ushort>(ref aMsg);
        byte isUpgrade = Com_Socket.Inst.Get<byte>(ref aMsg);

        for (int i = 0; i < 3; i++)
        {
            GData.mTempGuildData.guildResAy[i] = Com_Socket.Inst.Get<uint>(ref aMsg);
        }

        if (retCode == 0)
        {
            GFunction.ShowMessageBox(30492);
        }
        else
        {
            if (buildIdx == 0)
            {
                GFunction.ShowMessageBox(string.Format(GFunction.GetCommStr(30490), GFunction.GetCommStr(30386)));
            }
            else
            {
                GFunction.ShowMessageBox(string.Format(GFunction.GetCommStr(30490), GFunction.GetBuildGrpName((ushort)(buildIdx * 100 + 1))));
            }
            uint tempTime = Com_Socket.Inst.Get<uint>(ref aMsg);
            if (GFunction.ChkIdxInAyRange(buildIdx, GData.mSelfBuildAy))
            {
                GData.mSelfBuildAy[buildIdx].buildTimeSec = (uint)(tempTime + GFunction.GetRealTimeTotalSecs());
            }
        }
        GUIUpdateMag.UpdateUI(UpdateType.GuildBuild, buildIdx);
    }

    void NetMsg_018_045(TByteArray aMsg)
    {
        GData.ReceiveGuildMemberList(aMsg);

        if(UI019_MailBox.IsExist)
        {
            UI019_MailBox.Inst.RefreshUI();
        }
        else if(UI023_PK.IsExist)
        {
            UI023_PK.Inst.RefreshFriendsPK();
        }
        else if (UI026_MemberList.IsExist)
        {
            UI026_MemberList.Inst.ReceiveMemberList();
        }
    }

    void NetMsg_018_046(TByteArray aMsg)
    {
        ushort buildIdx = Com_Socket.Inst.Get<ushort>(ref aMsg);
        ushort afterLv = Com_Socket.Inst.Get<ushort>(ref aMsg);

        if (GFunction.ChkBuildGrpIdx(buildIdx))
        {
            GData.mSelfBuildAy[buildIdx].buildLv = (byte)afterLv;
            GData.mSelfBuildAy[buildIdx].buildTimeSec = 0;

            GUIUpdateMag.UpdateUI(UpdateType.GuildBuild, buildIdx, afterLv);
        }
    }

    void NetMsg_018_047(TByteArray aMsg)
    {
        Com_Socket.Inst.Get<byte>(ref aMsg);
        uint mid = Com_Socket.Inst.Get<uint>(ref aMsg);
        byte newRank = Com_Socket.Inst.Get<byte>(ref aMsg);
        GData.mGuildRank = newRank;
        GUIUpdateMag.UpdateUI(UpdateType.GuildRank, (int)mid, newRank);
    }

    void NetMsg_018_048(TByteArray aMsg)
    {
        GData.mAlertFlag = Com_Socket.Inst.Get<byte>(ref aMsg);
    }

    void NetMsg_018_049(TByteArray aMsg)
    {
        ushort buildIdx = Com_Socket.Inst.Get<ushort>(ref aMsg);

        if (GFunction.ChkBuildGrpIdx(buildIdx))
        {
            uint time = Com_Socket.Inst.Get<uint>(ref aMsg);
            GData.mSelfBuildAy[buildIdx].buildTimeSec = (uint)(time + GFunction.GetRealTimeTotalSecs());

            if (UI026_GuildInfo.IsExist && UI026_GuildInfo.Inst.Visible)
            {
                UI026_GuildInfo.Inst.SetTargetBuildTime(time);
            }
            if (UI026_GuildBuild.IsExist && UI026_GuildBuild.Inst.Visible)
            {
                UI026_GuildBuild.Inst.SetTargetBuildTime(time);
            }
        }
    }

    private bool ChkBagPos(byte aBagType, byte aBagIdx)
    {
        return GFunction.ChkIdxInAyRange(aBagType - 1, GData.mRoleBagData.RoleBagAy)
            && GFunction.ChkIdxInAyRange(aBagIdx - 1, GData.mRoleBagData.RoleBagAy[aBagType - 1].CardDataAy);
    }

    private bool ChkCardPos(byte aBagType, byte aBagIdx)
    {
        if (aBagType != 0)
        {
            return ChkBagPos(aBagType, aBagIdx);
        }
        if (aBagIdx < (byte)EquipPos.SupportA1)
        {
            return GFunction.ChkIdxInAyRange(aBagIdx - 1, GData.mRoleEqCardData.CardDataAy);
        }
        return GFunction.ChkIdxInAyRange(aBagIdx - (byte)EquipPos.SupportA1, GData.mRoleEqSupportData.supportCardAy);
    }
}
