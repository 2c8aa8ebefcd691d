/*
 * Runs a scripted dialogue scene from a flat list of TAvgEvent steps. Callers fill the list
 * through the SetAvgData and Set* methods. Play, PlayNext or PlayAnother then runs DoPreLoad as a
 * coroutine, which loads the characters, backgrounds, effects and CG pictures the list refers to
 * before playback starts. DoAvgEff interprets the step at mAvgNowStep. Instant steps advance and
 * recurse, while the rest wait for a click, a choice, a camera-fade callback or a server reply.
 * Stop runs DoUnLoad, which empties the queue and caches, then after a fade-in sends any
 * end-of-scene message and opens the screen that was given to Play.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//avg mode
public class UI012_AvgMode : UISingleton<UI012_AvgMode>
{	
	#region vars
	
	/// <summary>
	/// Play queue in order. Some effects span several consecutive entries: Emotion takes extra
	/// parameters from the next entry, Select and LoveAnswer are followed by one entry per option,
	/// and RandomSel is followed by an option entry and, for date kinds, a cost entry.
	/// </summary>
	BetterList<TAvgEvent> mAvgStepList = new BetterList<TAvgEvent>();
	/// <summary>
	/// Index into mAvgStepList of the step DoAvgEff runs next. GoToEvent can set it to Count, which
	/// makes the next click end the scene.
	/// </summary>
	int mAvgNowStep = 0;
	/// <summary>
	/// Offset within a Talk step's text range. With praAy[1]=500 and praAy[2]=502, successive
	/// clicks show texts 500, 501 and 502 and then move to the next step.
	/// </summary>
	int mAvgNowSubStep = 0;
	/// <summary>
	/// Passed as the second argument to GMissionMgr.GetNewMission on the next GetMission step, then
	/// reset to 0. Stop uses a non-zero value in a MainStory scene to call GetNewMission(0).
	/// </summary>
	ushort mAvgMissionId = 0;

	/// <summary>
	/// Current layout, changed only through SetUpByUiMode. It gates clicks in PanelChatClick,
	/// BtnHideChatClick and ObjHomeClick. It also decides whether running past the end of the queue
	/// ends the scene.
	/// </summary>
	EAvgUiMode mNowUiMode = EAvgUiMode.Avg;
	/// <summary>
	/// Chooses what ChkAvgEndToDo sends, how choices are reported and the default camera effect for
	/// queued backgrounds. ChkAvgEndToDo resets it to Normal.
	/// </summary>
	EAvgType mNowAvgType = EAvgType.Normal;
	/// <summary>
	/// Screen passed to GFunction.DoOpenUi once the scene has unloaded, except in editor mode.
	/// </summary>
	EUi mUiOpenWhenStop = EUi.Main;
	
	/// <summary>
	/// Next runs a step only while this is true, mIsLoadingData is false (no DoPreLoad in progress)
	/// and mIsStoping is false (between Stop and the end of DoUnLoad).
	/// </summary>
	bool mIsPlaying = false;
	bool mIsStoping = false;
	bool mIsLoadingData = false;
	
	/// <summary>
	/// Touched point and the server's result for it in home mode. Both go back to None/0 when home
	/// mode is left or the scene ends.
	/// </summary>
	ETouchPoint mTempTouchPos = ETouchPoint.None; //点击位置
	byte mTempTouchRes = 0; //点击结果
	
	/// <summary>
	/// Exposed through IsHomeCanClick. It becomes true on entering home mode or in
	/// ResetHomeModeTouch, and false while a touch waits for the server.
	/// </summary>
	bool mIsHomeCanClick = false;
	
	/// <summary>
	/// Last text and speaker passed to Talk. Talk logs a line only when either one differs, so
	/// showing the same line again does not duplicate the log. Both are reset at each play start so
	/// the first line is always logged.
	/// </summary>
	string mLastTalkStr = string.Empty;
	int mLastTalkePeople = -1;
	
	#region ui var

	UILabel mLblChat;
	UILabel mLblTalkerName;
	/// <summary>
	/// Option labels and buttons; index i holds option i+1, because AvgSelect numbers options from
	/// 1.
	/// </summary>
	UILabel[] mLblSel =new UILabel[3];

	GameObject mPanSelect;
	GameObject mPanOption;
	GameObject mPanTipster;
	GameObject mImgNextTalk;
	GameObject mGrpChatObj;
	GameObject mImgChatBg;
	GameObject mGrpNameBg;
	
	UITexture mImgSpecialCg;
	GameObject[] mBtnSel = new GameObject[3];
	EffectPos mEffReward;
	EffectPos mEffPos;
	
	GameObject mHomeClickObj = null;
	
	/// <summary>
	/// Backlog window. Update keeps its drag box aligned while the panel scrolls.
	/// </summary>
	GameObject mLogObj;
	GameObject mLogDragObj;
	UILabel mLblLog;
	UIPanel mPanLog;
	UIDraggablePanel mPanDragLog;
	UIScrollBar mScrLogBar;
	
	GameObject mBtnShowLogObj;
	
	UISlicedSprite mImgTalkerNameBg;

	#endregion

	/// <summary>
	/// True while the player has hidden the chat group. The next chat click then restores it
	/// instead of advancing.
	/// </summary>
	bool mNowHideChat = false;
	
	/// <summary>
	/// CG textures loaded by PreLoadCgPic, keyed by file name. ShowSpecialCg reads from it and
	/// DoUnLoad clears it.
	/// </summary>
	Dictionary<string, UnityEngine.Object> mPreloadRecDic = new Dictionary<string, UnityEngine.Object>();
	
	/// <summary>
	/// NPC used by home mode; CharIdx is derived from it on every read.
	/// </summary>
	public ushort mTempNpcId = 0;
	/// <summary>
	/// Speaker of the last Talk. Select and LoveAnswer reuse it for the question line.
	/// </summary>
	public int mLastTalkerId = 0;
	
	/// <summary>
	/// Extra parameters from SetAvgData(avgId, avgType, ...). For MainStory, entries 0 to 2 are
	/// pushed as ushort, byte and ushort before the choice, and entry 3 equal to 1 ends the scene
	/// through ChkMainStoryEndWithGoTo instead of Stop. For SpDate, entry 0 is pushed as a byte.
	/// </summary>
	public int[] mEndToDoPra = new int[0];
	
	/// <summary>
	/// Set by SetDynamicOption and called from AvgSelect with the 1-based option number.
	/// </summary>
	Action<int> mFuncDynSelect = null;
	#region editor

	/// <summary>
	/// When true, ChkUIClose leaves the main UI alone and ChkAvgEndToDo opens no screen.
	/// </summary>
	public bool mIsEditorMode = false;
	#endregion
	
	#endregion
	
	#region unity callback functions

	private void Update() 
	{
		
		// dragBox is a child of panLog. Setting its local y to minus the panel's y keeps it at a
		// fixed place within grpLog while the panel scrolls.
		if (mLogObj != null && mLogObj.activeSelf && mLogDragObj != null) 
		{
			TransformUtil.SetLocalPositionY(mLogDragObj.transform, mPanLog.transform.localPosition.y * -1);
		}
	}
	#endregion
	//######################

	#region avg main functions
	
	
	void DoAvgEff()
	{
		// Steps that need nothing from the player advance and recurse, so a run of them executes
		// in one call: ShowPeople, GetMission, FinQuest, ChangeBgm, SoundEffect, Emotion, HideLR,
		// and KanaBlack when its state is already set. Other steps leave the cursor for a click, a
		// choice or a callback. Past the end of the queue, the scene ends unless a menu layout is
		// showing.
		if(ChkAvgStep(mAvgNowStep, mAvgStepList.Count - 1))
		{
			TAvgEvent tempdata = mAvgStepList[mAvgNowStep];
			
			int pra1 = tempdata.praAy[0];
			int pra2 = tempdata.praAy[1];
			int pra3 = tempdata.praAy[2];

			string tempstr = string.Empty;
			
			// Any step other than Talk resets the background view's talking state with (0,0).
			if (tempdata.effId != (int)EAvgEffType.Talk)
			{
				MonoSingleton<UI012_AvgModeBg>.Inst.SetPeopleTalk(0,0);
			}
			switch ((EAvgEffType)tempdata.effId)
			{
			case EAvgEffType.None:
				break;
			// praAy[0] is the speaker and praAy[1]..praAy[2] is an inclusive range of text ids,
			// one per click. With 500..501, the first call shows 500 and sets sub to 1; the second
			// shows 501, then 502>501 resets sub and advances the step. A range with equal ends,
			// as AddTalkEvtToPlayQueue builds, shows a single line.
			case EAvgEffType.Talk:
				tempstr = GFunction.GetText((pra2 + mAvgNowSubStep));
				Talk(tempstr, pra1);
				
				mAvgNowSubStep++;
				
				if((pra2 + mAvgNowSubStep) > pra3)
				{
					mAvgNowSubStep = 0;
					mAvgNowStep++;
				}
				break;
			case EAvgEffType.ShowPeople:
				MonoSingleton<UI012_AvgModeBg>.Inst.SetPeopleShow((ushort)pra1, pra2, pra3);
				mAvgNowStep++;
				DoAvgEff();
				break;
			// praAy[1] is the question text and praAy[0] the option count. The cursor stays here
			// so AvgSelect can read the option entries that follow.
			case EAvgEffType.Select:
				tempstr = GFunction.GetText(pra2);
				Talk(tempstr, mLastTalkerId);
				ShowAvgSelect(pra1);
				break;
			case EAvgEffType.ChangeAvg:
				ChangeAvg((ushort)pra1);
				break;
			// The cursor is moved later by ShowSpecialCg, after the fade-out finishes.
			case EAvgEffType.SpecialCg:
				SetSpecialCg(pra1, pra2);
				break;
			// Waits for a choice. AvgSelect (DynamicOpt) or CommGoNext moves the cursor past this
			// step's extra entries.
			case EAvgEffType.RandomSel:
				ShowRandomSelect();
				break;
			case EAvgEffType.GotoEvent:
				GoToEvent(pra1);
				break;
			case EAvgEffType.GetMission:
				GetNewMission((ushort)pra1);
				mAvgNowStep++;
				DoAvgEff();
				break;
			case EAvgEffType.FinQuest:
				mAvgNowStep++;
				DoAvgEff();
				break;
			case EAvgEffType.ChangeBgm:
				MonoSingleton<AudioSys>.Inst.PlayMusic(pra1);
				mAvgNowStep++;
				DoAvgEff();
				break;
			case EAvgEffType.SoundEffect:
				MonoSingleton<AudioSys>.Inst.PlaySound(pra1);
				mAvgNowStep++;
				DoAvgEff();
				break;
			// Stays current until CommGoNext, which advances past ChangeBgPic, CameraEff,
			// KanaBlack and HomeMode steps.
			case EAvgEffType.ChangeBgPic:
				MonoSingleton<UI012_AvgModeBg>.Inst.ChangeBgPic(pra1, pra2);
				break;
			// Uses two entries: this step's three parameters plus the three of the next entry, so
			// it advances by 2. The next entry must exist.
			case EAvgEffType.Emotion:
				tempdata = mAvgStepList[mAvgNowStep + 1];
				MonoSingleton<UI012_AvgModeBg>.Inst.SetPeopleEmotion((ushort)pra1, pra2, 
				                                            pra3, tempdata.praAy[0], 
				                                            tempdata.praAy[1], tempdata.praAy[2]);

				mAvgNowStep += 2;
				DoAvgEff();
				break;
			// praAy[0] is the question. There are always two options, taken from the next two
			// entries; ReceiveLoveAnswer later skips those three entries.
			case EAvgEffType.LoveAnswer:
				tempstr = GFunction.GetText(pra1);
				Talk(tempstr, mLastTalkerId);
				ShowAvgSelect(2);
				break;
			case EAvgEffType.KanaBlack:
				// If the flag is zero, a request is sent and the step stays current while the
				// reply is awaited. Otherwise the step is skipped.
				if(GData.mRelation.relationAy[2].npcSpStat == 0)
				{
					MonoSingleton<Com_Socket>.Inst.SendMsg(11,13);
					MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(11,13);
				}
				else
				{
					mAvgNowStep++;
					DoAvgEff();
				}
				break;
			case EAvgEffType.CameraEff:
				MonoSingleton<UI012_AvgModeBg>.Inst.PlayCameraEff(pra1);
				break;
			// Result texts are shown without a speaker. The cursor advances without recursing, so
			// the following step runs on the next click.
			case EAvgEffType.DateResult:
				tempstr = GFunction.GetDateResultStr((ushort)pra1);				
				Talk(tempstr, 0);
				mAvgNowStep++;
				break;
			case EAvgEffType.ChatResult:
				tempstr = GFunction.GetChatResultStr((ushort)pra1);
				Talk(tempstr, 0);
				mAvgNowStep++;
				break;
			case EAvgEffType.HomeMode:
				// Outside home mode, switches to the Loading layout and calls SwitchHomeMode after
				// the delay returned by PlayEff(10). Inside home mode, switches back at once.
				if(mNowUiMode != EAvgUiMode.Home)
				{
					SetUpByUiMode(EAvgUiMode.Loading);
					base.Invoke("SwitchHomeMode", mEffPos.PlayEff(10));
				}
				else
				{
					SwitchHomeMode();
				}
				break;
			case EAvgEffType.HideLR:
				MonoSingleton<UI012_AvgModeBg>.Inst.HideLRCharacter();
				mAvgNowStep++;
				DoAvgEff();
				break;
			case EAvgEffType.EndAvg:
				// For MainStory with mEndToDoPra[3]==1, only the end message is sent and Stop is
				// not called. mEndToDoPra must have at least four entries in that case.
				if (mNowAvgType==EAvgType.MainStory && mEndToDoPra[3]==1)
				{
					ChkMainStoryEndWithGoTo();
				}
				else
				{
					LoadingEff.LoadingStart(new Action(Stop));
				}
				break;
			}
		}
		else 
		{
			// While the option or tipster menu is up, running past the end does nothing, so the
			// menu stays. Tipster scenes reopen their menu; other scenes end as EndAvg does.
			if (mNowUiMode!=EAvgUiMode.Option && mNowUiMode!=EAvgUiMode.TipsterOpt)
			{
				if (mNowAvgType==EAvgType.MainStory && mEndToDoPra[3]==1)
				{
					ChkMainStoryEndWithGoTo();
				}
				else if (mNowAvgType==EAvgType.Tipster)
				{
					ReOpenTipster();
				}
				else
				{
					LoadingEff.LoadingStart(new Action(Stop));
				}
			}
		}
	}
	
	
	/// <summary>
	/// Click-driven entry to DoAvgEff. It ignores calls while a server reply is awaited, data is
	/// loading, the scene is stopping or not playing, so fast clicks at those times cannot skip
	/// steps.
	/// </summary>
	void Next()
	{	
		if (!MonoSingleton<GWaitSvrMgr>.Inst.IsWaitServer && mIsPlaying 
		    && !mIsLoadingData && !mIsStoping && mIsPlaying)
		{
			DoAvgEff();
		}
	}
	
	void Previous()
	{
	}
	
	/// <summary>
	/// Clears play flags, touch state and the queue. Used by DoUnLoad and ChangeAvg. The cursor
	/// itself is reset by DoPlay and DoPlayNoFade.
	/// </summary>
	void AvgEnd()
	{	
		mIsPlaying = false;
		MonoSingleton<GWaitSvrMgr>.Inst.StopWaitServer();
		mIsLoadingData = false;
		mTempNpcId = 0;
		mTempTouchPos = ETouchPoint.None;
		mTempTouchRes = 0;
		mAvgStepList.Clear();
	}
	
	/// <summary>
	/// Shows selNum option buttons for the current Select or LoveAnswer step. Option i gets its
	/// text from mAvgStepList[mAvgNowStep+i].praAy[0], or an empty label if that entry lies past
	/// the end of the queue.
	/// </summary>
	void ShowAvgSelect(int selNum)
	{
		if (!ChkAvgSelectNum(selNum)) 
		{
			return;
		}

		int i;
		string str = string.Empty;
		TAvgEvent tempdata = mAvgStepList[mAvgNowStep];
		if (tempdata.effId==(int)EAvgEffType.Select 
		    || tempdata.effId==(int)EAvgEffType.LoveAnswer)
		{
			ShowImgNextTalk(false);
			ShowPanSelect(true);
			
			// This hides every button past the last one used; with three options there is no
			// such button.
			for (i=selNum;i<mBtnSel.Length;i++)
			{
				GameObjectUtil.SetGobjActive(mBtnSel[i], false);
			}
			
			// With selNum 2 at step 10, button 1 shows step 11's text and button 2 shows step
			// 12's; button 3 was hidden by the loop above.
			for (i=1;i<=selNum;i++)
			{
				GameObjectUtil.SetGobjActive(mBtnSel[i-1], true);
				
				if (ChkAvgStep(mAvgNowStep+i, mAvgStepList.Count - 1)) 
				{
					tempdata = mAvgStepList[mAvgNowStep+i];
					
					str = GFunction.GetText(tempdata.praAy[0]);
					
					mLblSel[i-1].text = str;
				}
				else 
				{
					mLblSel[i-1].text = string.Empty;
				}
			}
		}
	}

	/// <summary>
	/// Builds three labels from the option entry at step+1. For the date kinds it also passes the
	/// cost entry at step+2; other kinds get the values of a freshly built event.
	/// </summary>
	void ShowRandomSelect()
	{
		string str = string.Empty;
		// tempdata2 starts as a new event so the non-date kinds still have a praAy to index.
		TAvgEvent tempdata,tempdata2 = new TAvgEvent(true);
		tempdata = mAvgStepList[mAvgNowStep];
		int selKind = tempdata.praAy[0];
		if (tempdata.effId==(int)EAvgEffType.RandomSel)
		{
			ShowImgNextTalk(false);
			ShowPanSelect(true);
			
			tempdata = mAvgStepList[mAvgNowStep+1];
			switch ((ERandomSelType)selKind)
			{
			case ERandomSelType.MainDateOpt:
			case ERandomSelType.SubDateOpt:
				tempdata2 = mAvgStepList[mAvgNowStep+2];
				break;
			}
			
			for (int i=0;i<3;i++ )
			{
				str = GFunction.GetRandomSelStr(selKind, tempdata.praAy[i], tempdata2.praAy[i]);
				
				mLblSel[i].text = str;
			}
		}
	}
	
	/// <summary>
	/// selId is 1-based. The chosen label is logged in a colour, then the current step type decides
	/// how the choice is reported.
	/// </summary>
	void AvgSelect(int selId)
	{
		ShowPanSelect(false);
		
		if (GFunction.ChkIdxInAyRange<UILabel>(selId-1, mLblSel)) 
		{
			AddLog(2, GConst.COLOR_AY[6] + mLblSel[selId-1].text + "[-]");
		}
		
		if(!ChkAvgStep(mAvgNowStep, mAvgStepList.Count - 1))
		{
			return;
		}
		TAvgEvent tempdata = mAvgStepList[mAvgNowStep];
		if (tempdata.effId==(int)EAvgEffType.Select || tempdata.effId==(int)EAvgEffType.LoveAnswer)
		{
			// An option entry with a non-zero praAy[1] is a jump to that event id. Otherwise
			// MainStory sends mEndToDoPra[0..2] plus selId, and FallInLove answers with the
			// 0-based index.
			if (!ChkIsGotoEvent(selId))
			{
				switch (mNowAvgType)
				{
				case EAvgType.MainStory:
					if (mEndToDoPra.Length>=3)
					{
						MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)mEndToDoPra[0]);
						MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)mEndToDoPra[1]);
						MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)mEndToDoPra[2]);		
						MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)selId);	
						MonoSingleton<Com_Socket>.Inst.SendMsg(10, 6);
						MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(10, 1);
						// Copies the same parameters and choice to the explore screen if it
						// exists.
						SaveReSendPra((byte)selId);
					}
					break;
				case EAvgType.FallInLove:
					DoLoverLetterAnswer(selId-1);
					break;
				}
			}
			else 
			{
				if(ChkAvgStep(mAvgNowStep+selId, mAvgStepList.Count - 1))
				{
					tempdata = mAvgStepList[mAvgNowStep+selId];
					GoToEvent(tempdata.praAy[1]);
				}
			}
		}
		else if (tempdata.effId==(int)EAvgEffType.RandomSel)	
		{
			// Date and chat kinds send the choice and wait for reply 4 (dates) or 6 (chats).
			// DynamicOpt calls the callback and skips the RandomSel and option entries.
			int selKind = tempdata.praAy[0];
			switch ((ERandomSelType)selKind)
			{
			case ERandomSelType.MainDateOpt:
			case ERandomSelType.SubDateOpt:
			case ERandomSelType.MainChatOpt:
			case ERandomSelType.SubChatOpt:
				MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)selId);
				MonoSingleton<Com_Socket>.Inst.SendMsg(11, 3);

				if (tempdata.praAy[0]==(int)ERandomSelType.MainDateOpt || tempdata.praAy[0]==(int)ERandomSelType.SubDateOpt)
				{
					MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(11, 4);
				}
				else
				{
					MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(11, 6);
				}
				break;
			case ERandomSelType.DynamicOpt:
				if (mFuncDynSelect!=null) 
				{
					mFuncDynSelect(selId);
				}
				mAvgNowStep+=2;
				break;
			}		
		}
	}
	
	#region atom avg functions
	
	/// <summary>
	/// Shows the parsed text, and the speaker's name unless the speaker is 0. The name background
	/// appears only when the name is non-empty, and the next arrow only in the Avg layout. It then
	/// tells the background view who is talking, with a time derived from the text length.
	/// </summary>
	void Talk(string textStr, int talkPeople)
	{
		mLastTalkerId = talkPeople;
		mLblChat.text = GFunction.GetParseText(textStr, talkPeople);
		if (talkPeople != 0)
		{
			mLblTalkerName.text = GFunction.GetCharacterName(talkPeople);
		}
		else
		{
			mLblTalkerName.text = string.Empty;
		}


		if (mLblTalkerName.text == string.Empty)
		{
			ShowImgTalkerNameBg(false);
		}
		else
		{
			ShowImgTalkerNameBg(true);
		}
		
		if (mNowUiMode==EAvgUiMode.Avg)
		{
			ShowImgNextTalk(true);
		}
		
		// Log de-duplication: a line is logged only when its text or speaker differs from the last
		// call.
		if ((!mLastTalkStr.Equals(textStr)) 
		    || mLastTalkePeople != talkPeople)
		{
			AddLog(talkPeople, mLblChat.text);
		}
		
		mLastTalkStr = textStr;
		mLastTalkePeople = talkPeople;

		ShowChatObj(true);
		MonoSingleton<UI012_AvgModeBg>.Inst.SetPeopleTalk((ushort)talkPeople,GFunction.GetTalkTime(textStr.Length));
	}
	
	/// <summary>
	/// Jumps to the first step with a matching eventId other than the current index. With no match
	/// the cursor becomes Count, so nothing runs now and the next click takes DoAvgEff's
	/// end-of-queue path.
	/// </summary>
	void GoToEvent(int evtId)
	{
		mAvgNowStep = GetStepFromEvtId(evtId);
		if (ChkAvgStep(mAvgNowStep, mAvgStepList.Count - 1)) 
		{
			DoAvgEff();
		}
	}
	
	/// <summary>
	/// AvgEnd empties the queue and clears mIsPlaying, SetAvgData appends the new scene, and
	/// PlayAnother preloads it and restarts at step 0 without a fade. The cleared mIsPlaying is
	/// what lets DoPlayNoFade run.
	/// </summary>
	void ChangeAvg(ushort avgId)
	{
		AvgEnd();
		SetAvgData(avgId);	
		
		PlayAnother();
	}
	
	void GetNewMission(ushort missionId)
	{
		GMissionMgr.GetNewMission(missionId, mAvgMissionId);
		mAvgMissionId = 0;
	}

	/// <summary>
	/// Option menu buttons: 1 invites to a date if allowed and no reply is pending, otherwise opens
	/// the energy screen; 2 chats; 3 hides both views and opens the bag, which returns to this
	/// screen; 4 exits.
	/// </summary>
	void DoOptSel(int optId)
	{
		byte charaIdx = CharIdx;
		switch (optId)
		{
		case 1:
			if (GFunction.ChkPlayerCanDate() && !MonoSingleton<GWaitSvrMgr>.Inst.IsWaitServer)
			{
				MonoSingleton<Com_Socket>.Inst.Push<byte>(charaIdx);
				MonoSingleton<Com_Socket>.Inst.SendMsg(11, 2);
				MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(11, 2);
			}
			else 
			{
				MonoSingleton<UI011_Energy>.Inst.OpUI(2);
			}
			break;
		case 2:
			if(!MonoSingleton<GWaitSvrMgr>.Inst.IsWaitServer)
			{
				MonoSingleton<Com_Socket>.Inst.Push<byte>(charaIdx);
				MonoSingleton<Com_Socket>.Inst.SendMsg(11, 1);
				MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(11, 1);
			}
			break;
		case 3:
			if(!MonoSingleton<GWaitSvrMgr>.Inst.IsWaitServer)
			{
				Show(false);
				MonoSingleton<UI012_AvgModeBg>.Inst.Show(false);
				MonoSingleton<UI003_Bag>.Inst.OpenBag(2, EUi.AvgMode);
			}
			break;
		case 4:
			LoadingEff.LoadingStart(new Action(Stop));
			break;
		}
	}

	/// <summary>
	/// Tipster menu buttons: 1 and 2 send one of two requests and wait for the matching reply, and
	/// 3 exits.
	/// </summary>
	void DoTipsterSelect(int optId)
	{
		switch (optId)
		{
		case 1:
			MonoSingleton<Com_Socket>.Inst.SendMsg(11, 22);
			MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(11, 22);
			break;
		case 2:
			MonoSingleton<Com_Socket>.Inst.SendMsg(11, 21);
			MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(11, 21);
			break;
		case 3:
			LoadingEff.LoadingStart(new Action(Stop));
			break;
		}
	}
	
	/// <summary>
	/// Index 0 sends one answer message and any other index sends the other. Nothing is sent when
	/// CharIdx is not a valid character index.
	/// </summary>
	void DoLoverLetterAnswer(int answerId)
	{
		if (GFunction.ChkCharacterIdx(CharIdx)) 
		{
			MonoSingleton<Com_Socket>.Inst.Push<byte>(CharIdx);
			
			if (answerId == 0) 
			{
				MonoSingleton<Com_Socket>.Inst.SendMsg(11, 11);
				MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(11, 11);
			}
			else 
			{
				MonoSingleton<Com_Socket>.Inst.SendMsg(11, 12);
				MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(11, 12);
			}
		}
	}
	
	/// <summary>
	/// The current index is skipped, so a step never jumps to itself. Returns Count when no other
	/// step has evtId.
	/// </summary>
	int GetStepFromEvtId(int evtId)
	{
		int oldstep = mAvgNowStep;
		for(int i=0;i<mAvgStepList.Count;i++)
		{
			if (mAvgStepList[i].eventId == evtId && i != oldstep)
			{
				return i;
			}
		}		
		return mAvgStepList.Count;
	}

	#endregion
	
	#endregion
	
	#region tools functions

	/// <summary>
	/// Returns false and queues nothing when the avg data is missing. The scene's own background
	/// comes first. If it has none and a default is requested, location 0 uses picture 9, Hospital
	/// uses 92 and anything else uses 12. Then comes its BGM, or 3 by default, then every event of
	/// the scene in order.
	/// </summary>
	bool AddAvgToPlayQueue(ushort avgId, EAvgDefaultBgType defaultBgType)
	{
		TAvgData tempdata;
		if (GFunction.ChkAvgDataExists(avgId))
		{
			tempdata = GData.mAvgDataDic[avgId];
		}
		else 
		{
			return false;
		}
		
		if (tempdata.initBgPicId != 0) 
		{
			AddAvgBgToPlayQueue(tempdata.initBgPicId, 0);
		}
		else if(defaultBgType != EAvgDefaultBgType.None)
		{
			if(GData.mNowLocation == 0)
			{
				MonoSingleton<UI012_AvgMode>.Inst.SetAvgBg(9, 0);
			}
			else
			{
				if(defaultBgType == EAvgDefaultBgType.Hospital)
				{
					MonoSingleton<UI012_AvgMode>.Inst.SetAvgBg(92, 0);
				}
				else
				{
					MonoSingleton<UI012_AvgMode>.Inst.SetAvgBg(12, 0);
				}
			}
		}
		
		if (tempdata.initBGMId != 0)
		{
			AddAvgBgmToPlayQueue(tempdata.initBGMId);
		}
		else if(defaultBgType != EAvgDefaultBgType.None)
		{
			AddAvgBgmToPlayQueue(3);
		}
		
		for(int i=0;i<tempdata.avgEventAy.Length;i++)
		{
			mAvgStepList.Add(tempdata.avgEventAy[i]);
		}

		return true;
	}
	
	/// <summary>
	/// Adds a cost entry after the option entry; ShowRandomSelect reads it at step+2 for the date
	/// kinds.
	/// </summary>
	void AddRandomOptToPlayQueue(int selKind,int[] optAy, int[] costAy)
	{
		AddRandomOptToPlayQueue(selKind, optAy);
		TAvgEvent tempdata = new TAvgEvent(true);
		for(int i=0;i<3;i++)
		{
			tempdata.praAy[i] = costAy[i];
		}
		mAvgStepList.Add(tempdata);
	}
	
	/// <summary>
	/// Adds two entries: the RandomSel step holding the kind, then an entry holding the three
	/// option ids.
	/// </summary>
	void AddRandomOptToPlayQueue(int selKind,int[] optAy)
	{
		TAvgEvent tempdata = new TAvgEvent(true);
		tempdata.effId = (int)EAvgEffType.RandomSel;
		tempdata.praAy[0] = selKind;
		mAvgStepList.Add(tempdata);
		
		tempdata = new TAvgEvent(true);
		for(int i=0;i<3;i++)
		{
			tempdata.praAy[i] = optAy[i];
		}
		
		mAvgStepList.Add(tempdata);
	}
	
	/// <summary>
	/// Start and end text ids are equal, so DoAvgEff shows one line and advances.
	/// </summary>
	void AddTalkEvtToPlayQueue(int talkPeople, int textId)
	{
		TAvgEvent tempdata = new TAvgEvent(true);
		tempdata.effId = (int)EAvgEffType.Talk;
		tempdata.praAy[0] = talkPeople;
		tempdata.praAy[1] = textId;
		tempdata.praAy[2] = textId;
		
		mAvgStepList.Add(tempdata);
	}
	
	void AddResultToPlayQueue(EAvgEffType effId, int resId)
	{
		TAvgEvent tempdata = new TAvgEvent(true);
		tempdata.effId = (ushort)effId;
		tempdata.praAy[0] = resId;
		mAvgStepList.Add(tempdata);
	}
	
	void AddShowPeopleEvtToPlayQueue(ushort npcId, int showKind, int showPos)
	{
		TAvgEvent tempdata = new TAvgEvent(true);
		tempdata.effId = (int)EAvgEffType.ShowPeople;
		tempdata.praAy[0] = npcId;
		tempdata.praAy[1] = showKind;
		tempdata.praAy[2] = showPos;

		mAvgStepList.Add(tempdata);
	}
	
	void AddAvgBgToPlayQueue(int picId, int cameraEffId)
	{
		TAvgEvent tempdata = new TAvgEvent(true);
		tempdata.effId = (int)EAvgEffType.ChangeBgPic;
		tempdata.praAy[0] = picId;
		
		// Scenes other than Home and MainStory get camera effect 1 when none is given. mNowAvgType
		// is read at queue time, so it must be set before queueing.
		if (mNowAvgType!=EAvgType.Home && mNowAvgType!=EAvgType.MainStory && cameraEffId==0)
		{
			cameraEffId = 1;
		}
		
		tempdata.praAy[1] = cameraEffId;
		
		mAvgStepList.Add(tempdata);
	}
	
	void AddAvgBgmToPlayQueue(int bgmId)
	{
		TAvgEvent tempdata = new TAvgEvent(true);
		tempdata.effId = (int)EAvgEffType.ChangeBgm;
		tempdata.praAy[0] = bgmId;
		
		mAvgStepList.Add(tempdata);
	}
	
	void AddEffectToPlayQueue(ushort effId)
	{
		TAvgEvent tempdata = new TAvgEvent(true);
		tempdata.effId = effId;
		
		mAvgStepList.Add(tempdata);
	}

	/// <summary>
	/// Loading has no case, so it only records the mode. Entering Home re-enables clicks and the
	/// background camera.
	/// </summary>
	void SetUpByUiMode(EAvgUiMode uiMode)
	{
		mNowUiMode = uiMode;
		switch (mNowUiMode)
		{
		case EAvgUiMode.Avg:
			ShowChatObj(true);
			ShowPanOption(false);
			ShowPanTipster(false);
			ShowImgNextTalk(true);
			break;
		case EAvgUiMode.Option:
			ShowPanOption(true);
			ShowPanTipster(false);
			ShowImgNextTalk(false);
			break;
		case EAvgUiMode.Home:
			ShowChatObj(false);
			ShowImgTalkerNameBg(false);
			ShowImgNextTalk(false);
			mIsHomeCanClick = true;
			MonoSingleton<UI012_AvgModeBg>.Inst.ComAvgCamEnable = true;
			break;
		case EAvgUiMode.TipsterOpt:
			ShowImgNextTalk(false);
			ShowPanOption(false);
			ShowPanTipster(true);
			break;
		}
	}
	
	/// <summary>
	/// Completion callback of DoPreLoad from Play. It shows both views, resets the cursor and log
	/// de-duplication, runs the first step, hides the main UI and fades in. In the option layout it
	/// may also start the love guide.
	/// </summary>
	void DoPlay()
	{	
		if (!mIsPlaying) 
		{
			MonoSingleton<UI012_AvgModeBg>.Inst.Show(true);
			Show(true);
			
			mAvgNowStep = 0;
			mAvgNowSubStep = 0;
			
			mLastTalkStr = string.Empty;
			mLastTalkePeople = -1;
			
			mIsPlaying = true;
			mIsStoping = false;
			mNowHideChat = false;
			
			Next();
			ChkUIClose();
			
			MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeIn, 0, null);
			if(mNowUiMode == EAvgUiMode.Option)
			{
				if(GMissionMgr.ChkMissionClear(ENewbieGuide.Reward) && !GMissionMgr.ChkMissionClear(ENewbieGuide.Love)
				   && !MonoSingleton<UI004_Explore>.IsExist)
				{
					MonoSingleton<UI_Newbie>.Inst.Guide(ENewbieGuide.Love);
				}
			}
		}
	}
	
	/// <summary>
	/// Used after ChangeAvg. Unlike DoPlay it does not show views, fade in or reset the hidden-chat
	/// state.
	/// </summary>
	void DoPlayNoFade()
	{	
		if (!mIsPlaying) 
		{			
			mAvgNowStep = 0;
			mAvgNowSubStep = 0;
			
			mLastTalkStr = string.Empty;
			mLastTalkePeople = -1;
			
			mIsPlaying = true;
			mIsStoping = false;
			
			Next();
			ChkUIClose();
		}
	}
	
	/// <summary>
	/// Runs after SwitchHomeMode's fade-out. Entering sets the home layout and effects. Leaving
	/// clears touch state, restores the Avg layout and calls CommGoNext to pass the HomeMode step
	/// and continue.
	/// </summary>
	void DoSwitchHomeMode()
	{
		if(mNowUiMode != EAvgUiMode.Home)
		{
			SetUpByUiMode(EAvgUiMode.Home);
			SwitchHomeModeEff();
			MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeIn, 0, null);
		}
		else
		{
			mTempTouchPos = ETouchPoint.None;
			mTempTouchRes = 0;
			
			SetUpByUiMode(EAvgUiMode.Avg);
			MonoSingleton<UI012_AvgModeBg>.Inst.ResetPos();
			CommGoNext();
			MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeIn, 0, null);
		}
	}
	
	void SwitchHomeModeEff()
	{
		// Each test reduces to "not (touched this point with result 1)". After a Head touch with
		// result 1, only the mouth and hand effects are played.
		if((mTempTouchPos != ETouchPoint.Head) || (mTempTouchPos == ETouchPoint.None) || (mTempTouchRes!=1))
		{
			MonoSingleton<UI012_AvgModeBg>.Inst.PlayEffect(mTempNpcId, EPlayEffType.TouchHead);
		}
		
		if((mTempTouchPos != ETouchPoint.Mouth) || (mTempTouchPos == ETouchPoint.None) || (mTempTouchRes!=1))
		{
			MonoSingleton<UI012_AvgModeBg>.Inst.PlayEffect(mTempNpcId, EPlayEffType.TouchMouth);
		}
		
		if((mTempTouchPos != ETouchPoint.Hand) || (mTempTouchPos == ETouchPoint.None) || (mTempTouchRes!=1))
		{
			MonoSingleton<UI012_AvgModeBg>.Inst.PlayEffect(mTempNpcId, EPlayEffType.TouchHandR);
			MonoSingleton<UI012_AvgModeBg>.Inst.PlayEffect(mTempNpcId, EPlayEffType.TouchHandL);
		}
	}
	
	/// <summary>
	/// The reverse of SwitchHomeModeEff: when the result is 1, it calls PlayEffect only for the
	/// touched point.
	/// </summary>
	void CloseAllHomeModeEff()
	{
		if(mTempTouchRes == 1)
		{
			if(mTempTouchPos == ETouchPoint.Head)
			{
				MonoSingleton<UI012_AvgModeBg>.Inst.PlayEffect(mTempNpcId, EPlayEffType.TouchHead);
			}
			
			if(mTempTouchPos == ETouchPoint.Mouth)
			{
				MonoSingleton<UI012_AvgModeBg>.Inst.PlayEffect(mTempNpcId, EPlayEffType.TouchMouth);
			}
			
			if(mTempTouchPos == ETouchPoint.Hand)
			{
				MonoSingleton<UI012_AvgModeBg>.Inst.PlayEffect(mTempNpcId, EPlayEffType.TouchHandR);
				MonoSingleton<UI012_AvgModeBg>.Inst.PlayEffect(mTempNpcId, EPlayEffType.TouchHandL);
			}
		}
	}
	
	void ChkUIClose()
	{
		if (!mIsEditorMode && MonoSingleton<UI001_Main>.IsExist) 
		{
			MonoSingleton<UI001_Main>.Inst.Show(false);
		}
	}
	
	IEnumerator DoPreLoad(Action endFunc)
	{
		// Blocks Next until loading ends. It preloads three fixed effects, then home-mode assets
		// for Date scenes, then the characters, backgrounds, emotion effects and CG pictures named
		// by the queue. It batch-loads collected animations, reloads character animations if
		// needed, and finally calls endFunc.
		mIsLoadingData = true;
		bool isneedreloadani = false;
		string effname = string.Empty;
		Dictionary<string, ushort> aniloaddic = new Dictionary<string, ushort>();
		LoadingEff.LoadingStart(null);
		ChkUIClose();
		if(!Visible)
		{
			yield return MonoSingleton<RMS>.Inst.ClearUnusedObj();
		}
		int[] effiday = new int[]
		{
			2,
			8,
			10,
		};
		
		for (int i=0; i<effiday.Length; i++) 
		{
			if (!RMSPreLoadMgr.ChkLoadedEff(effiday[i]))
			{
				effname = GFunction.GetEffectName(effiday[i]);
				yield return RMSPreLoadMgr.PreLoadObj(effname);
			}
		}
		
		if(mNowAvgType == EAvgType.Date)
		{
			yield return PreLoadHomeMode();
			isneedreloadani = true;
		}
		
		for(int i=0;i<mAvgStepList.Count;i++)
		{
			TAvgEvent tempdata = mAvgStepList[i];
			int pra1 = tempdata.praAy[0];
			int pra2 = tempdata.praAy[1];
			int pra3 = tempdata.praAy[2];
			
			switch ((EAvgEffType)tempdata.effId)
			{
			case EAvgEffType.ShowPeople:
				if (MonoSingleton<UI012_AvgModeBg>.Inst.ChkPreLoadChar((ushort)tempdata.praAy[0])) 
				{
					yield return MonoSingleton<UI012_AvgModeBg>.Inst.PreLoadCharObj((ushort)tempdata.praAy[0]);
					yield return MonoSingleton<UI012_AvgModeBg>.Inst.PreLoadDefaultAni((ushort)tempdata.praAy[0]);
				}
				break;
			case EAvgEffType.ChangeBgPic:
				yield return MonoSingleton<UI012_AvgModeBg>.Inst.PreLoadAvgBg(tempdata.praAy[0]);
				break;
			case EAvgEffType.Emotion:
				// pra1..pra3 still hold the Emotion step's values while tempdata now holds the
				// following entry, matching how DoAvgEff splits the parameters.
				tempdata = mAvgStepList[i+1];
				
				if(tempdata.praAy[0] != 0)
				{
					if(!RMSPreLoadMgr.ChkLoadedEff(
						Com_AvgActorController.EFFTYPE_TO_EFFID[tempdata.praAy[0]]))
					{
					effname = GFunction.GetEffectName(
						Com_AvgActorController.EFFTYPE_TO_EFFID[tempdata.praAy[0]]);
					yield return RMSPreLoadMgr.PreLoadObj(effname);
					}
				}
				
				MonoSingleton<UI012_AvgModeBg>.Inst.GetPreLoadAniList(ref aniloaddic,
					                 (ushort)pra1, pra2, pra3,
					                 tempdata.praAy[1], tempdata.praAy[2]);
				isneedreloadani = true;
				break;
			case EAvgEffType.SpecialCg:
				yield return PreLoadCgPic(tempdata.praAy[0]);
				break;
			}
		}
		
		if(aniloaddic.Count > 0)
		{
			yield return MonoSingleton<UI012_AvgModeBg>.Inst.PreLoadAnimation(aniloaddic);
			isneedreloadani = true;
		}
		
		if(isneedreloadani)
		{
			MonoSingleton<UI012_AvgModeBg>.Inst.DoReloadCharAni();
		}
		
		mIsLoadingData = false;
		LoadingEff.LoadingEnd(null);
		if(endFunc != null)
		{
			endFunc();
		}
	}
	
	IEnumerator PreLoadHomeMode()
	{
		int[] effiday = new int[]
		{
			1,
			3,
			4,
			16,
			17
		};
		
		string effname = string.Empty;
		
		for (int i=0; i<effiday.Length; i++) 
		{
			if (!RMSPreLoadMgr.ChkLoadedEff(effiday[i]))
			{
				effname = GFunction.GetEffectName(effiday[i]);
				yield return RMSPreLoadMgr.PreLoadObj(effname);
			}
		}
		
		if (GFunction.ChkCharacterIdx(CharIdx)) 
		{
			// Animation ids are a block of six per character; CharIdx 2 gives 60+6+1=67 through
			// 72.
			if(GData.mRelation.relationAy[CharIdx-1].npcSpStat == 0)
			{
				int ifrom = 60 + (CharIdx-1) * 6 + 1;
				int ito = 60 + (CharIdx-1) * 6 + 6;
				for(int i=ifrom;i<=ito;i++)
				{
					yield return MonoSingleton<UI012_AvgModeBg>.Inst.PreLoadAnimation(mTempNpcId, i, 0, 0, 0, 0);
				}
			}
			else if (CharIdx == 2) 
			{
				yield return MonoSingleton<UI012_AvgModeBg>.Inst.PreLoadAnimation(mTempNpcId,
				                                                GConst.HOME_ACT_BLACK[5], 0, 0, 0, 0);
			}
			else if (CharIdx == 3) 
			{
				for(int i=1;i<=4;i++)
				{
					yield return MonoSingleton<UI012_AvgModeBg>.Inst.PreLoadAnimation(mTempNpcId,
					                                                GConst.HOME_ACT_BLACK[i], 0, 0, 0, 0);
				}
			}
		}
	}
	
	IEnumerator PreLoadCgPic(int picId)
	{
		// Ids of 0 and names already cached are skipped. A loaded object is kept in mPreloadRecDic
		// before DelObj is called on the ResObj.
		if (picId==0) 
		{
			yield break;
		}
		
		ResObj resobj = new ResObj();
		string tempstr = GFunction.GetSpecialCgFileName(picId);
		
		if (mPreloadRecDic.ContainsKey(tempstr)) 
		{
			yield break;
		}
		
		yield return MonoSingleton<RMS>.Inst.LoadEx(tempstr, resobj, null, null);
		
		if (resobj.Obj != null) 
		{
			if (!mPreloadRecDic.ContainsKey(tempstr)) 
			{
				mPreloadRecDic.Add(tempstr, resobj.Obj);
			}
			
			resobj.DelObj();
		}
	}
	
	IEnumerator DoUnLoad()
	{
		// Caches, log, background view, queue and CG are cleared before waiting on ClearUnusedObj.
		// ChkAvgEndToDo runs after the fade-in, and mIsStoping is cleared last, so Next stays
		// blocked through the whole unload.
		if (mPreloadRecDic != null) 
		{
			mPreloadRecDic.Clear();
		}
		
		RMSPreLoadMgr.ClearResObjs();
		
		mLblLog.text = string.Empty;
		
		MonoSingleton<UI012_AvgModeBg>.Inst.Close();
		
		Show(false);
		AvgEnd();
		
		LoadingEff.LoadingEnd(null);
		
		mImgSpecialCg.mainTexture = null;
		GameObjectUtil.SetGobjActive(mImgSpecialCg.gameObject, false);
		
		yield return MonoSingleton<RMS>.Inst.ClearUnusedObj();
		
		
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeIn, 0, ChkAvgEndToDo);
		mIsStoping = false;
	}
	
	
	bool ChkIsGotoEvent(int selId)
	{
		// True when the option entry at step+selId has a non-zero jump target in praAy[1].
		if (ChkAvgStep(mAvgNowStep+selId, mAvgStepList.Count - 1)) 
		{
			if(mAvgStepList[mAvgNowStep+selId].praAy[1] != 0)
			{
				return true;
			}
		}
		return false;
	}
	
	void ChkAvgEndToDo()
	{
		// MainStory reports choice 0 and SpDate sends its entry. The type and parameters are then
		// reset so the next scene starts as Normal.
		switch (mNowAvgType)
		{
		case EAvgType.MainStory:
			MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)mEndToDoPra[0]);
			MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)mEndToDoPra[1]);
			MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)mEndToDoPra[2]);		
			MonoSingleton<Com_Socket>.Inst.Push<byte>(0);		
			MonoSingleton<Com_Socket>.Inst.SendMsg(10, 6);
			MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(10, 1);
			SaveReSendPra(0);
			break;
		case EAvgType.SpDate:
			MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)mEndToDoPra[0]);
			MonoSingleton<Com_Socket>.Inst.SendMsg(11, 8);
			break;
		}
		mNowAvgType = EAvgType.Normal;
		mEndToDoPra = new int[0];
		
		if(!mIsEditorMode)
		{
			GFunction.DoOpenUi(mUiOpenWhenStop);			
		}
	}
	
	void ChkMainStoryEndWithGoTo()
	{
		// Sends the same end message as ChkAvgEndToDo but does not call Stop or reset the type and
		// parameters.
		switch (mNowAvgType)
		{
		case EAvgType.MainStory:
			if (mEndToDoPra[3] == 1)
			{
				MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)mEndToDoPra[0]);
				MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)mEndToDoPra[1]);
				MonoSingleton<Com_Socket>.Inst.Push<ushort>((ushort)mEndToDoPra[2]);		
				MonoSingleton<Com_Socket>.Inst.Push<byte>(0);		
				MonoSingleton<Com_Socket>.Inst.SendMsg(10, 6);
				MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(10, 1);
				SaveReSendPra(0);
			}
			break;
		}
	}
	
	bool ChkAvgSelectNum(int selNum)
	{
		// Accepts 0 to 3 inclusive.
		if (selNum<0 || selNum>3) 
		{
			return false;
		}
		return true;
	}
	
	bool ChkAvgStep(int nowStep, int maxStep)
	{
		// Inclusive range. Callers pass Count-1, so an empty queue fails for every step.
		if (nowStep<0 || nowStep>maxStep) 
		{
			return false;
		}
		return true;
	}
	
	void ShowImgNextTalk(bool isShow)
	{
		// The next arrow and the log button are always shown or hidden together.
		GameObjectUtil.SetGobjActive(mImgNextTalk, isShow);
		GameObjectUtil.SetGobjActive(mBtnShowLogObj, isShow);
	}

	void ShowImgTalkerNameBg(bool isShow)
	{
		GameObjectUtil.SetGobjActive(mLblTalkerName.gameObject, isShow);
		// Name background width is the name's text width plus 60.
		TransformUtil.SetLocalScaleX(mImgTalkerNameBg.transform, mLblTalkerName.textWidth + 60);
		GameObjectUtil.SetGobjActive(mGrpNameBg, isShow);
	}
	
	void SwitchChatObj()
	{
		if(!mNowHideChat)
		{
			GameObjectUtil.SetGobjActive(mGrpChatObj, false);
			mNowHideChat = true;
		}
		else
		{
			GameObjectUtil.SetGobjActive(mGrpChatObj, true);
			mNowHideChat = false;
		}
	}
	
	void ShowPanOption(bool isShow)
	{
		GameObjectUtil.SetGobjActive(mPanOption, isShow);
	}
	
	void ShowPanTipster(bool isShow)
	{
		GameObjectUtil.SetGobjActive(mPanTipster, isShow);
	}
	
	void ShowPanSelect(bool isShow)
	{
		GameObjectUtil.SetGobjActive(mPanSelect, isShow);
		for(int i=0;i<mBtnSel.Length;i++)
		{
			GameObjectUtil.SetGobjActive(mBtnSel[i], isShow);
		}
	}
	
	void ShowChatObj(bool isShow)
	{
		GameObjectUtil.SetGobjActive(mLblChat.gameObject, isShow);
		GameObjectUtil.SetGobjActive(mImgChatBg, isShow);
		GameObjectUtil.SetGobjActive(mGrpChatObj, isShow);
	}
	
	void SetSpecialCg(int picId, int cameraEff)
	{
		// Fades out, then calls ShowSpecialCg with picId.
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeOut, 0 , new Action<int>(ShowSpecialCg), picId);		
	}
	
	void ShowSpecialCg(int picId)	
	{
		// Picture 0 removes the CG and continues at once. Any other id shows the cached texture
		// (null if not preloaded), hides the chat and advances the cursor, so the next click runs
		// the following step.
		if(picId == 0)
		{
			mImgSpecialCg.mainTexture = null;
			GameObjectUtil.SetGobjActive(mImgSpecialCg.gameObject, false);
			mAvgNowStep++;
			DoAvgEff();
		}
		else
		{
			string tempstr = GFunction.GetSpecialCgFileName(picId);
			if (mPreloadRecDic.ContainsKey(tempstr)) 
			{
				mImgSpecialCg.mainTexture = mPreloadRecDic[tempstr] as Texture;
			}
			else 
			{
				mImgSpecialCg.mainTexture = null;
			}
			GameObjectUtil.SetGobjActive(mImgSpecialCg.gameObject, true);
			ShowChatObj(false);
			ShowImgTalkerNameBg(false);
			ShowImgNextTalk(false);
			mAvgNowStep++;
		}
		
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeIn, 0, null);
	}
	
	//UI
	void ShowTouchMouthAct()
	{
		// Callback after the mouth-touch fade-out: it plays the animation, moves the view to the
		// mouth position and fades back in.
		DoShowTouchMouthAct();
		MonoSingleton<UI012_AvgModeBg>.Inst.SetTouchMouthPos(CharIdx);
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeIn, 0, null);
	}
	
	void DoShowTouchMouthAct()
	{
		// After the clip length has passed, the click target is toggled so the player can
		// continue.
		int aniid = GFunction.GetHomeModeActAniId(CharIdx, mTempTouchPos, mTempTouchRes, 0);
		MonoSingleton<UI012_AvgModeBg>.Inst.SetPeopleEmotion(mTempNpcId, aniid,
		                                                		0, 0, 0, 0);

		base.Invoke("SwitchHomeClickObj", Com_AvgActorController.GetAniClipLength(mTempNpcId, aniid));
	}
	
	void ShowNextTouchRes()
	{
		// Plays the follow-up animation (result 1, variant 1), hides the click target and leaves
		// home mode after the clip.
		CloseAllHomeModeEff();
		int aniid = GFunction.GetHomeModeActAniId(CharIdx, mTempTouchPos, 1, 1);
		MonoSingleton<UI012_AvgModeBg>.Inst.SetPeopleEmotion(mTempNpcId, aniid,
		                                                     0, 0, 0, 0);
		GameObjectUtil.SetGobjActive(mHomeClickObj, false);
		mEffPos.PlayEff(1);
		base.Invoke("SwitchHomeMode", Com_AvgActorController.GetAniClipLength(mTempNpcId, aniid));
	}
	
	void SwitchHomeClickObj()
	{
		GameObjectUtil.SetGobjActive(mHomeClickObj, !mHomeClickObj.activeSelf);
	}
	
	void DoShowTouchResult()
	{
		int aniid = 0;
		SwitchHomeModeEff();
		switch (mTempTouchRes)
		{
		case 1:
			if (mTempTouchPos != ETouchPoint.Mouth) 
			{
				aniid = GFunction.GetHomeModeActAniId(CharIdx, mTempTouchPos, mTempTouchRes, 0);
				MonoSingleton<UI012_AvgModeBg>.Inst.SetPeopleEmotion(mTempNpcId, aniid,
				                                            			0, 0, 0, 0);
		
				base.Invoke("SwitchHomeClickObj", Com_AvgActorController.GetAniClipLength(mTempNpcId, aniid));
			}
			else 
			{
				MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeOut, 0, ShowTouchMouthAct);
			}
			break;
		case 2:
			aniid = GFunction.GetHomeModeActAniId(CharIdx, mTempTouchPos, mTempTouchRes, 0);
			MonoSingleton<UI012_AvgModeBg>.Inst.SetPeopleEmotion(mTempNpcId, aniid,
			                                                          0, 0, 0, 0);
		
			base.Invoke("SwitchHomeMode", Com_AvgActorController.GetAniClipLength(mTempNpcId, aniid));
			break;
		default:
			SwitchHomeMode();
			break;
		}
	}

	void SaveReSendPra(byte selid)
	{
		// Only when the explore screen exists, the end parameters and choice are copied to it and
		// its send state is set.
		if (MonoSingleton<UI004_Explore>.IsExist) 
		{
			MonoSingleton<UI004_Explore>.Inst.mIsSend = 6;
			MonoSingleton<UI004_Explore>.Inst.mEndToDoPra[0] = mEndToDoPra[0];
			MonoSingleton<UI004_Explore>.Inst.mEndToDoPra[1] = mEndToDoPra[1];
			MonoSingleton<UI004_Explore>.Inst.mEndToDoPra[2] = mEndToDoPra[2];
			MonoSingleton<UI004_Explore>.Inst.mAVGSelID = selid;
		}
	}
	
	void ReOpenTipster()
	{
		SetUpByUiMode(EAvgUiMode.TipsterOpt);
		SetChatTalkInstant(GFunction.GetText(95003), mLastTalkerId);
	}

	void AddLog(int talkerId, string talkStr)
	{
		// Entries are separated by a blank line. A spoken line is logged as the name, a full-width
		// colon, a newline and then the text, for example "Name：\nHello".
		if (talkStr == string.Empty) 
		{
			return;
		}

		if (mLblLog.text != string.Empty) 
		{
			mLblLog.text += "\n\n";
		}
		
		if (talkerId != 0) 
		{
			mLblLog.text += GFunction.GetCharacterName(talkerId) + "：" + "\n" +  talkStr;
		}
		else 
		{
			mLblLog.text += talkStr;
		}
	}
	#endregion
	
	//######################
	
	#region ui callback functions

	void ButtonSel1Click()
	{
		// Button handlers are bound by method name in OnLoadComplete, so renaming any of them
		// breaks its binding.
		AvgSelect(1);
	}
	
	void ButtonSel2Click()
	{
		AvgSelect(2);
	}
	
	void ButtonSel3Click()
	{
		AvgSelect(3);
	}
	
	void ButtonInviteClick()
	{
		DoOptSel(1);
	}
	
	void ButtonChatClick()
	{
		DoOptSel(2);
	}

	void ButtonGiftClick()
	{
		DoOptSel(3);
	}

	void ButtonExitClick()
	{
		DoOptSel(4);
	}
	
	void BtnNoFreeInfoClick()
	{
		DoTipsterSelect(1);
	}
	
	void BtnFreeInfoClick()
	{
		DoTipsterSelect(2);
	}

	void PanelChatClick()
	{
		// Ignored during camera effects or outside the Avg layout. When the chat is hidden, a
		// click only restores it.
		if (!MonoSingleton<CameraEff>.Inst.IsEffing 
		    && !MonoSingleton<UI012_AvgModeBg>.Inst.IsCameraEff 
		    && mNowUiMode==EAvgUiMode.Avg) 
		{
			if(mNowHideChat)
			{
				SwitchChatObj();
			}
			else
			{
				Next();
			}
		}
	}
	
	void ObjHomeClick()
	{
		// Home clicks are ignored while a camera effect runs.
		if (!MonoSingleton<CameraEff>.Inst.IsEffing && mNowUiMode==EAvgUiMode.Home)
		{
			ShowNextTouchRes();
		}
	}
	
	void ButtonLogClick()
	{
		GameObjectUtil.SetGobjActive(mLogObj, true);
		// Opens scrolled to the bottom, where the newest entries are.
		mPanDragLog.ResetPosition();
		mPanDragLog.UpdateScrollbars(true);
		
		if (mPanDragLog.shouldMoveVertically) 
		{
			mScrLogBar.scrollValue = 1;
			mPanDragLog.SetDragAmount(0, 1, false);
		}
	}
	
	void ButtonCloseLogClick()
	{
		GameObjectUtil.SetGobjActive(mLogObj, false);
	}
	
	void BtnHideChatClick()
	{
		// Not allowed while the choice panel is shown, so options cannot be hidden.
		if(!MonoSingleton<CameraEff>.Inst.IsEffing 
		   && !MonoSingleton<UI012_AvgModeBg>.Inst.IsCameraEff 
		   && mNowUiMode==EAvgUiMode.Avg
		   && !mPanSelect.activeSelf)
		{
			SwitchChatObj();
		}
	}
	
	#endregion
	
	#region base callback functions

	protected override void OnLoadComplete () 
	{
		// Handlers are bound by name string. Label and button arrays are filled in order btnSel1
		// to btnSel3.
		AddBtnEvent(ResName + "/panSelect/btnSel1", "ButtonSel1Click");
		AddBtnEvent(ResName + "/panSelect/btnSel2", "ButtonSel2Click");
		AddBtnEvent(ResName + "/panSelect/btnSel3", "ButtonSel3Click");
		AddBtnEvent(ResName + "/panChat", "PanelChatClick");
		AddBtnEvent(ResName + "/panOption/btnInvite", "ButtonInviteClick");
		AddBtnEvent(ResName + "/panOption/btnChat", "ButtonChatClick");
		AddBtnEvent(ResName + "/panOption/btnGift", "ButtonGiftClick");
		AddBtnEvent(ResName + "/panOption/btnExit", "ButtonExitClick");
		AddBtnEvent(ResName + "/objHomeClick", "ObjHomeClick");
		AddBtnEvent(ResName + "/panTipster/btnNoFree", "BtnNoFreeInfoClick");
		AddBtnEvent(ResName + "/panTipster/btnFree", "BtnFreeInfoClick");
		AddBtnEvent(ResName + "/panTipster/btnExit", "ButtonExitClick");
		AddBtnEvent(ResName + "/panChat/grpChatObj/btnLog", "ButtonLogClick");
		AddBtnEvent(ResName + "/grpLog/btnCloseLog", "ButtonCloseLogClick");
		AddBtnEvent(ResName + "/btnHideChat", "BtnHideChatClick");
		
		
		mLblSel[0] = ComponentUtil.GetComponent<UILabel>(ResName + "/panSelect/btnSel1/L0");
		mLblSel[1] = ComponentUtil.GetComponent<UILabel>(ResName + "/panSelect/btnSel2/L0");
		mLblSel[2] = ComponentUtil.GetComponent<UILabel>(ResName + "/panSelect/btnSel3/L0");
		
		mBtnSel[0] = GameObject.Find(ResName + "/panSelect/btnSel1");
		mBtnSel[1] = GameObject.Find(ResName + "/panSelect/btnSel2");
		mBtnSel[2] = GameObject.Find(ResName + "/panSelect/btnSel3");
		
		mLblChat = ComponentUtil.GetComponent<UILabel>(ResName + "/panChat/grpChatObj/lblChat");
		mLblTalkerName = ComponentUtil.GetComponent<UILabel>(ResName + "/panChat/grpChatObj/lblTalkerName");
		if (mLblTalkerName.font == null) 
		{
			mLblTalkerName.font = NGUIUtil.mFontMSJH;
		}
		mGrpChatObj = GameObject.Find(ResName + "/panChat/grpChatObj");
		mPanSelect = GameObject.Find(ResName + "/panSelect");
		mPanOption = GameObject.Find(ResName + "/panOption");
		mPanTipster = GameObject.Find(ResName + "/panTipster");
		mImgNextTalk = GameObject.Find(ResName + "/panChat/grpChatObj/imgNextTalk");
		mImgSpecialCg = ComponentUtil.GetComponent<UITexture>(ResName + "/panChat/imgSpecialCg");
		mImgChatBg = GameObject.Find(ResName + "/panChat/grpChatObj/imgChatBg");
		mGrpNameBg = GameObject.Find(ResName + "/panChat/grpChatObj/grpNameBg");
		mImgTalkerNameBg = ComponentUtil.GetComponent<UISlicedSprite>(ResName + "/panChat/grpChatObj/grpNameBg/imgNameBg");
		mEffReward = ComponentUtil.GetComponent<EffectPos>(ResName + "/panChat/effReward");
		mEffPos = ComponentUtil.GetComponent<EffectPos>(ResName + "/EffectPos");
		
		mHomeClickObj = GameObject.Find(ResName + "/objHomeClick");
		
		mLogObj = GameObject.Find(ResName + "/grpLog");
		mLogDragObj = GameObject.Find(ResName + "/grpLog/panLog/dragBox");
		mLblLog = ComponentUtil.GetComponent<UILabel>(ResName + "/grpLog/panLog/lblLog");
		if (mLblLog.font == null) 
		{
			mLblLog.font = NGUIUtil.mFontMSJH;
		}
		mPanLog = ComponentUtil.GetComponent<UIPanel>(ResName + "/grpLog/panLog");
		mPanDragLog = ComponentUtil.GetComponent<UIDraggablePanel>(ResName + "/grpLog/panLog");
		
		mScrLogBar = ComponentUtil.GetComponent<UIScrollBar>(ResName + "/grpLog/scrLogBar");
		
		mBtnShowLogObj = GameObject.Find(ResName + "/panChat/grpChatObj/btnLog");
	}
	
	protected override void OnShow (bool isShow) 
	{
		// Each show hides the choice panel, home click target and log, and empties the log.
		if (isShow) 
		{
			ShowPanSelect(false);
			GameObjectUtil.SetGobjActive(mHomeClickObj, false);
			GameObjectUtil.SetGobjActive(mLogObj, false);
			mScrLogBar.alpha = 0;
			mLblLog.text = string.Empty;
		}
	}


	protected override void OnDestroyInst()
	{
		if (mAvgStepList != null) 
		{
			mAvgStepList.Release();
			mAvgStepList = null;
		}
		
		base.OnDestroyInst();
	}

	#endregion
	
	#region api

	public void SetAvgData(ushort avgId)
	{
		// The SetAvgData overloads append to the queue without clearing it, so several calls build
		// one combined scene.
		AddAvgToPlayQueue(avgId, EAvgDefaultBgType.None);
	}
	
	public void SetAvgData(ushort avgId, EAvgDefaultBgType defaultBg)
	{
		AddAvgToPlayQueue(avgId, defaultBg);
	}
	
	public void SetAvgData(ushort avgId, ushort missionId)
	{
		mAvgMissionId = missionId;
		AddAvgToPlayQueue(avgId, EAvgDefaultBgType.None);
	}
	
	public void SetAvgData(ushort avgId, EAvgType avgType, params int[] praAy)
	{
		mNowAvgType = avgType;
		// Parameters are copied only when at least one is given; otherwise the previous
		// mEndToDoPra is kept.
		if (praAy.Length>=1) 
		{
			mEndToDoPra = new int[praAy.Length];
			praAy.CopyTo(mEndToDoPra, 0);
		}
		AddAvgToPlayQueue(avgId, EAvgDefaultBgType.None);
	}
	
	public void Play(EAvgUiMode uiMode, EUi stopUiOpen)
	{
		// The layout is set before preloading so DoPlay's guide check sees it.
		SetUpByUiMode(uiMode);
		
		mUiOpenWhenStop = stopUiOpen;
		CoroutineManager.StartCoroutineEx(DoPreLoad(DoPlay));
	}
	
	public void Stop()
	{
		mIsStoping = true;
		
		// Passes the pending mission id through GetNewMission, which then resets it.
		if(mAvgMissionId != 0 && mNowAvgType == EAvgType.MainStory)
		{
			GetNewMission(0);
		}
		CoroutineManager.StartCoroutineEx(DoUnLoad());
	}
	
	public void PlayNext()
	{
		// Continues the current queue at the cursor after loading newly appended steps. It uses
		// Next, so the cursor is not reset.
		SetUpByUiMode(EAvgUiMode.Avg);

		CoroutineManager.StartCoroutineEx(DoPreLoad(Next));
	}
	
	public void PlayAnother()
	{
		CoroutineManager.StartCoroutineEx(DoPreLoad(DoPlayNoFade));
	}

	public void ReceiveLoveAnswer()
	{
		// Skips the LoveAnswer step and its two option entries.
		mAvgNowStep += 3;
	}

	public void SetUIMode(EAvgUiMode uiMode)
	{
		SetUpByUiMode(uiMode);
	}
	
	public void SetRandomOption(ERandomSelType selType, ref TByteArray aMsg)
	{
		byte i = 0;
		int[] optAy = new int[3];
		// Reads values until the message is consumed: SubChatOpt uses ushort and other kinds use
		// byte. optAy has three slots, so the message must carry at most three values.
		while (aMsg.Index < aMsg.Size) 
		{
			if (selType == ERandomSelType.SubChatOpt) 
			{
				optAy[i] = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
			}
			else 
			{
				optAy[i] = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
			}
			i++;
		}
		
		if (i>0) 
		{
			AddRandomOptToPlayQueue((int)selType, optAy);
		}
	}
	
	public void SetRndOptWithCost(ERandomSelType selType, ref TByteArray aMsg)
	{
		byte i = 0;
		int[] optAy = new int[3];
		int[] costAy = new int[3];
		// Each option is a ushort id followed by an int cost.
		while (aMsg.Index < aMsg.Size) 
		{
			optAy[i] = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
			costAy[i] = MonoSingleton<Com_Socket>.Inst.Get<int>(ref aMsg);
			i++;
		}
		
		if (i>0) 
		{
			AddRandomOptToPlayQueue((int)selType, optAy, costAy);
		}
	}
	
	public void SetDateResult(ushort resId)
	{
		AddResultToPlayQueue(EAvgEffType.DateResult, resId);
	}
	
	public void SetChatResult(ushort resId)
	{
		AddResultToPlayQueue(EAvgEffType.ChatResult, resId);
	}

	public void SetDynamicOption(Action<int> funcDynSelect, int[] optUiStrIdAy)
	{
		// Queues a RandomSel step of kind 3 with the given option ids and stores the callback for
		// AvgSelect.
		mFuncDynSelect = funcDynSelect;
		AddRandomOptToPlayQueue(3, optUiStrIdAy);
	}
	
	public void SetChatTalk(int talkPeople, int textId)
	{
		AddTalkEvtToPlayQueue(talkPeople, textId);
	}
	
	public void SetChatTalkInstant(string talkStr, int talkPeople)
	{
		// Shows the line at once without queueing it or moving the cursor.
		Talk(talkStr, talkPeople);
	}
	
	/// <summary>
	/// 显示人物
	/// </summary>
	/// <param name="npcId">Npc identifier.</param>
	/// <param name="showKind">Show kind.</param>
	/// <param name="showPos"></param>
	public void SetPeopleShow(ushort npcId, int showKind, int showPos = 0)
	{
		AddShowPeopleEvtToPlayQueue(npcId, showKind, showPos);
	}
	
	/// <summary>
	/// Sets the avg bg.
	/// </summary>
	/// <param name="picId">image id</param>
	/// <param name="cameraEffId">camera effect id</param>
	public void SetAvgBg(int picId, int cameraEffId)
	{		
		AddAvgBgToPlayQueue(picId,cameraEffId);
	}
	
	public void SetAvgBgm(int bgmId)
	{
		AddAvgBgmToPlayQueue(bgmId);
	}
	/// <summary>
	/// Sets the home mode.
	/// </summary>
	public void SetHomeMode()
	{
		AddEffectToPlayQueue((ushort)EAvgEffType.HomeMode);
	}

	/// <summary>
	/// Sets the hide LR.
	/// </summary>
	public void SetHideLR()
	{
		AddEffectToPlayQueue((ushort)EAvgEffType.HideLR);
	}
	
	public void CommGoNext()
	{
		// Moves past steps that wait on outside completion. MainStory Select skips the step and
		// its options: 3 options at step 5 gives step 9. RandomSel skips 3 entries for date kinds
		// and 2 for the rest. ChangeAvg and SpecialCg are left as they are.
		if(ChkAvgStep(mAvgNowStep, mAvgStepList.Count - 1))
		{
			switch ((EAvgEffType)mAvgStepList[mAvgNowStep].effId)
			{
			case EAvgEffType.ChangeAvg:
			case EAvgEffType.SpecialCg:
				break;
			case EAvgEffType.ChangeBgPic:
			case EAvgEffType.CameraEff:
			case EAvgEffType.KanaBlack:
			case EAvgEffType.HomeMode:
				mAvgNowStep ++;
				DoAvgEff();
				break;
			case EAvgEffType.Select:
				if (mNowAvgType == EAvgType.MainStory) 
				{
					mAvgNowStep += 1+mAvgStepList[mAvgNowStep].praAy[0];
				}
				break;
			case EAvgEffType.RandomSel:
				if(mAvgStepList[mAvgNowStep].praAy[0] == (int)ERandomSelType.MainDateOpt 
				   || mAvgStepList[mAvgNowStep].praAy[0] == (int)ERandomSelType.SubDateOpt)
				{
					mAvgNowStep += 3;
				}
				else 
				{
					mAvgNowStep += 2;			
				}
				break;
			}
		}
	}
	
	public void ShowRewardEff(ERewardKind rewardKind, uint rewardPra1, uint rewardPra2 = 0)
	{
		mEffReward.PlayRewardLbl(rewardKind, rewardPra1, rewardPra2);
	}
	
	public void ShowTouchResult(byte touchRes)
	{
		// Stores the server result, then preloads before DoShowTouchResult.
		mTempTouchRes = touchRes;
		CoroutineManager.StartCoroutineEx(DoPreLoad(DoShowTouchResult));
	}
	
	public void SwitchHomeMode()
	{
		// Also called by name through Invoke. It toggles home mode after the fade-out.
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeOut, 0, DoSwitchHomeMode);
	}
	
	public void HomeModeTouch(ETouchPoint touchPos)
	{
		// Disables further touches and the background camera until the result is handled or
		// ResetHomeModeTouch runs.
		mIsHomeCanClick = false;
		MonoSingleton<UI012_AvgModeBg>.Inst.ComAvgCamEnable = false;
		
		mTempTouchPos = touchPos;
		MonoSingleton<Com_Socket>.Inst.Push<byte>((byte)touchPos);
		MonoSingleton<Com_Socket>.Inst.SendMsg(11, 14);
		MonoSingleton<GWaitSvrMgr>.Inst.StartWaitServer(11, 14);
	}
	
	public void ResetHomeModeTouch()
	{
		// Re-enables touches only while the Home layout is current.
		if(AvgUiMode == EAvgUiMode.Home)
		{
			mIsHomeCanClick = true;
			MonoSingleton<UI012_AvgModeBg>.Inst.ComAvgCamEnable = true;
		}
	}
	
	#endregion
	
	#region attributes
	
	public bool IsPlaying
	{
		get 
		{
			return mIsPlaying;
		}
	}
	
	public bool IsHomeCanClick
	{
		get 
		{
			return mIsHomeCanClick;
		}
	}

	public byte CharIdx
	{
		get 
		{
			return GFunction.GetCharacterIdx(mTempNpcId);
		}
	}
	
	public EAvgUiMode AvgUiMode
	{
		get 
		{
			return mNowUiMode;
		}
	}
	
	public EAvgType NowAvgType
	{
		get 
		{
			return mNowAvgType;
		}
		set 
		{
			// Changing the type after queueing does not alter backgrounds that are already queued.
			mNowAvgType = value;
		}
	}
	
	#endregion
	//######################
}
