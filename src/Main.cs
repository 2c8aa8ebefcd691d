/*
 * Runs the game's startup and app lifecycle as a MonoBehaviour. Start records timing, shows the
 * logo and initializes plugins. The DoStart coroutine, launched by NormalStart or ReStart, checks
 * the network, resolves server addresses and, when loading from disk, checks the version and
 * downloads resources. It then loads data tables in DoLoadData and enters the game in DoEnterGame.
 * Most failing steps show a one-button box whose button calls ReStart, which tears down UI and
 * coroutines before DoStart runs again. Update turns socket errors into a reconnect prompt and
 * handles the Escape quit prompt, and ChkReStart picks between a plain reconnect and a full
 * restart on resume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Main : MonoBehaviour
{
	/// <summary>
	/// Game-second stamp taken when DoStart finishes; zero means nothing is pending. Update waits
	/// until GFunction.ChkTimeOut reports 10 have passed, then hands screen sleep back to the
	/// system setting and clears this.
	/// </summary>
	private uint mStartOverTime;

	/// <summary>
	/// Only reset to zero here, when the app is paused.
	/// </summary>
	public static byte mConnectCnt;

	/// <summary>
	/// True while the quit prompt is open, so further Escape presses are ignored until CancelQuit
	/// resets it.
	/// </summary>
	private bool mIsQuit;

	/// <summary>
	/// Set in Start; ChkReStart does nothing while it is unset.
	/// </summary>
	public static Main mInst = null;

	/// <summary>
	/// DoStart is not launched here; it runs through NormalStart or ReStart.
	/// </summary>
	private void Start()
	{
		// The one-time data step is done here only while the preference flag is unset; DoStart
		// checks the same flag before running OptiDatas114.
		if (!GPlayerPrefs.IsOptiOk114)
		{
			RMSDownLoad.OptiFstData();
		}
		Application.targetFrameRate = 60;
		this.mStartOverTime = 0u;
		Input.multiTouchEnabled = false;
		if (GDefine._Debug)
		{
			base.gameObject.AddComponent<DebugGUI>();
		}
		// Same day value that OnApplicationPause writes on each pause.
		GData.mPauseDay = DateTime.Today;
		GData.mGameStartTick = DateTime.Now.Ticks;
		// Resolves to this component, since it is fetched from the object this script is on.
		Main.mInst = base.gameObject.GetComponent<Main>();
		MonoSingleton<UI001_LOGO>.Inst.Show(true);
		this.PluginInit();
	}

	/// <summary>
	/// Persists the same preferences and local data list that are saved on pause.
	/// </summary>
	private void OnDestroy()
	{
		GPlayerPrefs.SavePlayerPrefs();
		RMSDownLoad.SaveLocalDataList();
	}

	private void Update()
	{
		GFunction.UpdateGameSec(Time.deltaTime);
		// A non-zero code is consumed once: it is reset to zero below whether or not a message box
		// was shown.
		if (MonoSingleton<Com_Socket>.Inst.ConnectError != 0)
		{
			// If a one-button box is already visible or the update screen exists, this error is
			// dropped without a prompt.
			if (!MonoSingleton<UI_MsgBox1Btn>.IsExist || !MonoSingleton<UI_MsgBox1Btn>.Inst.Visible)
			{
				if (!MonoSingleton<UI001_Update>.IsExist)
				{
					MonoSingleton<Com_Socket>.Inst.DisConnect();
					GData.ReNewGameServerIP();
					// Looks up a per-error string at an offset from the code; for example, code 3
					// reads entry CONNECT_ERROR_STR_SHIFT + 3. If that entry is empty, string 2000
					// is formatted with the code instead.
					string text = GFunction.GetCommStr(GConst.CONNECT_ERROR_STR_SHIFT + MonoSingleton<Com_Socket>.Inst.ConnectError);
					if (text == string.Empty)
					{
						text = string.Format(GFunction.GetCommStr(2000), MonoSingleton<Com_Socket>.Inst.ConnectError);
					}
					// The box's button reconnects through DoReconnect.
					GFunction.ShowMessageBox1Btn(text, new Action(this.DoReconnect));
				}
			}
			MonoSingleton<Com_Socket>.Inst.ConnectError = 0;
		}
		if (this.mStartOverTime != 0u && GFunction.ChkTimeOut(this.mStartOverTime, 10))
		{
			// -2 is SleepTimeout.SystemSetting, undoing the NeverSleep set at the start of
			// DoStart.
			Screen.sleepTimeout = -2;
			this.mStartOverTime = 0u;
		}
		if (!this.mIsQuit && Input.GetKeyDown(KeyCode.Escape))
		{
			// During the logo or update screens Escape only clears the quit flag.
			if (!MonoSingleton<UI001_LOGO>.IsExist && !MonoSingleton<UI001_Update>.IsExist)
			{
				// A visible one-button box is hidden and destroyed so the two-button quit prompt
				// takes its place.
				if (MonoSingleton<UI_MsgBox1Btn>.IsExist && MonoSingleton<UI_MsgBox1Btn>.Inst.Visible)
				{
					MonoSingleton<UI_MsgBox1Btn>.Inst.Show(false);
					MonoSingleton<UI_MsgBox1Btn>.DestroyInst();
				}
				this.mIsQuit = true;
				// Confirm runs QuitGame; cancel runs CancelQuit and re-enables Escape.
				MonoSingleton<UI_MsgBox2Btn>.Inst.ShowMessage(GFunction.GetCommStr(10081), new Action(this.QuitGame), new Action(this.CancelQuit));
			}
			else
			{
				this.CancelQuit();
			}
		}
	}

	private IEnumerator DoStart()
	{
		// -1 is SleepTimeout.NeverSleep, which keeps the screen on during startup.
		Screen.sleepTimeout = -1;
		LoadingEff.LoadingStart(null);
		NGUIUtil.LoadFont();
		// CommonStr is read this early, with the second argument false, before any failure box
		// needs text. DoLoadData loads it again with true.
		yield return GData.LoadStructData<int, TTextData>("CommonStr", false, new Dictionary<int, TTextData>[]
		{
			GData.mCommonStrDataDic
		});
		MonoSingleton<UI001_Update>.Inst.ShowUpdate(1f, 2);
		// When offline, the helper has already shown a box that calls ReStart, so the coroutine
		// just ends.
		if (!this.IsNetworkReachability(new Action(this.ReStart)))
		{
			yield break;
		}
		yield return RMSGlobal.LoadDataServerURL();
		D.log("DataServerIP: " + RMSGlobal.SERVER_PATH, new object[0]);
		// Loading from disk needs the server list to reach SvrListOk. Otherwise the server number
		// and IP come from saved preferences, and GAME_SERVER_IP keeps its default when the saved
		// IP is empty.
		if (GDefine._IsLoadFromDisk)
		{
			yield return GData.LoadGameServerIP();
			if (RMSDownLoad.DownLoadStep != EDownLoadStep.SvrListOk)
			{
				GFunction.ShowMessageBox1Btn(GFunction.GetCommStr(2012), new Action(this.ReStart));
				yield break;
			}
		}
		else
		{
			GData.mServerNO = (ushort)GPlayerPrefs.GSNo;
			if (GPlayerPrefs.GSIp != string.Empty)
			{
				GDefine.GAME_SERVER_IP = GPlayerPrefs.GSIp;
			}
		}
		D.log("GameServerIP: " + GDefine.GAME_SERVER_IP, new object[0]);
		if (GDefine._IsLoadFromDisk)
		{
			yield return RMSDownLoad.LoadVersion();
			// SomeError offers a restart and NeedNewVersion sends the user to the store. Any other
			// step that is not VersionOk ends startup with no box.
			if (RMSDownLoad.DownLoadStep != EDownLoadStep.VersionOk)
			{
				if (RMSDownLoad.DownLoadStep == EDownLoadStep.SomeError)
				{
					GFunction.ShowMessageBox1Btn(GFunction.GetCommStr(2011), new Action(this.ReStart));
				}
				else if (RMSDownLoad.DownLoadStep == EDownLoadStep.NeedNewVersion)
				{
					GFunction.ShowMessageBox1Btn(GFunction.GetCommStr(109), new Action(GFunction.GoToAppStore));
				}
				yield break;
			}
			if (!GPlayerPrefs.IsOptiOk114)
			{
				yield return RMSDownLoad.OptiDatas114();
				if (RMSDownLoad.DownLoadStep != EDownLoadStep.OptiOk)
				{
					// The loading indicator is closed before the error box so it does not stay
					// over it.
					LoadingEff.LoadingEnd(null);
					GFunction.ShowMessageBox1Btn(GFunction.GetCommStr(2013), new Action(this.ReStart));
					yield break;
				}
			}
			yield return RMSDownLoad.LoadDataList();
			// The data list must reach GetListOver before files are downloaded.
			if (RMSDownLoad.DownLoadStep != EDownLoadStep.GetListOver)
			{
				GFunction.ShowMessageBox1Btn(GFunction.GetCommStr(2005), new Action(this.ReStart));
				yield break;
			}
			yield return this.DoDownLoad();
		}
		else
		{
			LoadingEff.LoadingStart(null);
			// Without disk loading, the step is faked so the check below passes. EnterGame (data
			// already loaded) lets DoLoadData skip reloading; DownLoadOver forces a full load.
			if (GData.mIsLoaded)
			{
				RMSDownLoad.DownLoadStep = EDownLoadStep.EnterGame;
			}
			else
			{
				RMSDownLoad.DownLoadStep = EDownLoadStep.DownLoadOver;
			}
			LoadingEff.LoadingEnd(null);
		}
		// Only DownLoadOver or EnterGame may continue. WriteProcError gets string 2010 and every
		// other step gets 2006.
		if (RMSDownLoad.DownLoadStep != EDownLoadStep.DownLoadOver && RMSDownLoad.DownLoadStep != EDownLoadStep.EnterGame)
		{
			if (RMSDownLoad.DownLoadStep == EDownLoadStep.WriteProcError)
			{
				GFunction.ShowMessageBox1Btn(GFunction.GetCommStr(2010), new Action(this.ReStart));
			}
			else
			{
				GFunction.ShowMessageBox1Btn(GFunction.GetCommStr(2006), new Action(this.ReStart));
			}
			yield break;
		}
		yield return this.DoLoadData();
		// DoLoadData sets this only after every table has loaded, so false here means loading was
		// cut short.
		if (!GData.mIsLoaded)
		{
			GFunction.ShowMessageBox1Btn(GFunction.GetCommStr(2007), new Action(this.ReStart));
			yield break;
		}
		yield return this.DoEnterGame();
		// Starts the countdown that Update uses to restore the screen sleep setting.
		this.mStartOverTime = GData.mGame_Sec;
		yield break;
	}

	/// <summary>
	/// Downloads the resource manifest and then the files, leaving the final step in
	/// RMSDownLoad.DownLoadStep for DoStart to check. Without disk loading it marks DlResMagOver
	/// directly, so the check below passes and no files are fetched.
	/// </summary>
	private IEnumerator DoDownLoad()
	{
		if (GDefine._IsLoadFromDisk)
		{
			yield return RMSDownLoad.DownloadResMag();
		}
		else
		{
			RMSDownLoad.DownLoadStep = EDownLoadStep.DlResMagOver;
		}
		if (RMSDownLoad.DownLoadStep != EDownLoadStep.DlResMagOver)
		{
			LoadingEff.LoadingEnd(null);
			GFunction.ShowMessageBox1Btn(GFunction.GetCommStr(2008), new Action(this.ReStart));
			yield break;
		}
		LoadingEff.LoadingEnd(null);
		if (GDefine._IsLoadFromDisk)
		{
			yield return RMSDownLoad.DownloadFiles();
			// Saves the local data list right after the files, so what was downloaded is recorded
			// even if later steps fail.
			RMSDownLoad.SaveLocalDataList();
		}
		yield break;
	}

	/// <summary>
	/// Reloads everything when nothing is loaded and the user is not logged in, or whenever the
	/// step is DownLoadOver. For example, a restart with mIsLoaded true and step EnterGame skips
	/// straight to clearing unused objects.
	/// </summary>
	private IEnumerator DoLoadData()
	{
		if ((!GData.mIsLoaded && !GData.mNowIsLogin) || RMSDownLoad.DownLoadStep == EDownLoadStep.DownLoadOver)
		{
			// Cleared first so a load that stops midway is never treated as complete.
			GData.mIsLoaded = false;
			MonoSingleton<UI001_Update>.Inst.ShowUpdate(58f, 2);
			// Waits frame by frame until the update screen is visible before starting the heavy
			// loads.
			while (!MonoSingleton<UI001_Update>.Inst.Visible)
			{
				yield return null;
			}
			yield return GData.LoadCardMarkData();
			yield return GData.LoadLvUpData();
			yield return GData.LoadMissionData();
			yield return GData.LoadWorkStrData();
			yield return GData.LoadWorkStudyData(0, "Work", GData.mWorkDataDic);
			yield return GData.LoadWorkStudyData(1, "Study", GData.mStudyDataDic);
			yield return GData.LoadCharSpTalk();
			yield return GData.LoadShopData();
			yield return GData.LoadMark2StrData();
			yield return GData.LoadEggData();
			yield return GData.LoadClubData();
			yield return GData.LoadExploData();
			yield return GData.LoadNewbieData();
			yield return GData.LoadActivityData();
			yield return GData.LoadMyCardValueData();
			yield return GData.LoadCGData();
			yield return GData.LoadPKActData();
			yield return GData.LoadExchangeData();
			yield return GData.LoadExchangeStrData();
			// Each LoadStructData call passes the target dictionaries in an array. Most pass one,
			// while MeetStr, ChatStr, GuildStr and AvgIdleToFace pass several from a single
			// source.
			yield return GData.LoadStructData<int, TTextData>("CommonStr", true, new Dictionary<int, TTextData>[]
			{
				GData.mCommonStrDataDic
			});
			yield return GData.LoadStructData<ushort, TNpcData>("Npc", true, new Dictionary<ushort, TNpcData>[]
			{
				GData.mNpcDataDic
			});
			yield return GData.LoadStructData<ushort, TCardData>("Card", true, new Dictionary<ushort, TCardData>[]
			{
				GData.mCardDataDic
			});
			yield return GData.LoadStructData<ushort, TCardPicData>("CardPic", true, new Dictionary<ushort, TCardPicData>[]
			{
				GData.mCardPicDataDic
			});
			yield return GData.LoadStructData<ushort, TTextUshortIdData>("CardMarkStr", true, new Dictionary<ushort, TTextUshortIdData>[]
			{
				GData.mCardMark2StrDataDic
			});
			yield return GData.LoadStructData<ushort, TTwoTextData>("CardStr", true, new Dictionary<ushort, TTwoTextData>[]
			{
				GData.mCardStrDataDic
			});
			yield return GData.LoadStructData<ushort, TCreQstData>("CreQst", true, new Dictionary<ushort, TCreQstData>[]
			{
				GData.mCreQstDataDic
			});
			yield return GData.LoadStructData<int, TTextData>("NpcStr", true, new Dictionary<int, TTextData>[]
			{
				GData.mNpcStrDataDic
			});
			yield return GData.LoadStructData<ushort, TTriStrData>("CreQstStr", true, new Dictionary<ushort, TTriStrData>[]
			{
				GData.mCreQstStrDic
			});
			yield return GData.LoadStructData<ushort, TTwoTextData>("MissionStr", true, new Dictionary<ushort, TTwoTextData>[]
			{
				GData.mMissionStrDic
			});
			yield return GData.LoadStructData<ushort, TTextUshortIdData>("WarStr", true, new Dictionary<ushort, TTextUshortIdData>[]
			{
				GData.mWarStrDic
			});
			yield return GData.LoadStructData<ushort, TCharInfoData>("CharInfo", true, new Dictionary<ushort, TCharInfoData>[]
			{
				GData.mCharInfoDic
			});
			yield return GData.LoadStructData<ushort, TTextUshortIdData>("Explo", true, new Dictionary<ushort, TTextUshortIdData>[]
			{
				GData.mExploStageDic
			});
			yield return GData.LoadStructData<ushort, TExploStr>("ExploStr", true, new Dictionary<ushort, TExploStr>[]
			{
				GData.mExploStrDic
			});
			yield return GData.LoadStructData<ushort, TMainStage>("MainStage", true, new Dictionary<ushort, TMainStage>[]
			{
				GData.mMainStageDic
			});
			yield return GData.LoadStructData<byte, TExploRoute>("Route", true, new Dictionary<byte, TExploRoute>[]
			{
				GData.mExploRoute
			});
			yield return GData.LoadStructData<ushort, TTextUshortIdData>("SkillStr", true, new Dictionary<ushort, TTextUshortIdData>[]
			{
				GData.mSkillStrDic
			});
			yield return GData.LoadStructData<ushort, TSkillData>("Skill", true, new Dictionary<ushort, TSkillData>[]
			{
				GData.mSkillDataDic
			});
			yield return GData.LoadStructData<ushort, TDailyGiftData>("LoginGift", true, new Dictionary<ushort, TDailyGiftData>[]
			{
				GData.mGiftDataDic
			});
			yield return GData.LoadStructData<ushort, TTextUshortIdData>("MeetStr", true, new Dictionary<ushort, TTextUshortIdData>[]
			{
				GData.mDateStrMainOptionDic,
				GData.mDateStrSubOptionDic,
				GData.mDateStrResultDic
			});
			yield return GData.LoadStructData<ushort, TTextUshortIdData>("ChatStr", true, new Dictionary<ushort, TTextUshortIdData>[]
			{
				GData.mChatStrMainOptionDic,
				GData.mChatStrSubOptionDic,
				GData.mChatStrResultDic
			});
			yield return GData.LoadStructData<byte, TLoginNewsData>("LoginNews", true, new Dictionary<byte, TLoginNewsData>[]
			{
				GData.mLoginNewsDic
			});
			yield return GData.LoadStructData<ushort, TAchData>("Achievement", true, new Dictionary<ushort, TAchData>[]
			{
				GData.mAchDataDic
			});
			yield return GData.LoadStructData<ushort, TTriStrData>("MailboxStr", true, new Dictionary<ushort, TTriStrData>[]
			{
				GData.mMailboxStrDataDic
			});
			yield return GData.LoadStructData<ushort, TTwoTextData>("AchStr", true, new Dictionary<ushort, TTwoTextData>[]
			{
				GData.mAchStrDic
			});
			yield return GData.LoadStructData<ushort, TCollectData>("collect", true, new Dictionary<ushort, TCollectData>[]
			{
				GData.mCollectDataDic
			});
			yield return GData.LoadStructData<ushort, TTextUshortIdData>("collectStr", true, new Dictionary<ushort, TTextUshortIdData>[]
			{
				GData.mCollectStrDataDic
			});
			yield return GData.LoadStructData<ushort, TTwoTextData>("AcitvityStr", true, new Dictionary<ushort, TTwoTextData>[]
			{
				GData.mActStrDic
			});
			yield return GData.LoadStructData<ushort, TRewardBag>("Reward", true, new Dictionary<ushort, TRewardBag>[]
			{
				GData.mRewardBagDataDic
			});
			yield return GData.LoadStructData<ushort, TPKRewardData>("PKReward", true, new Dictionary<ushort, TPKRewardData>[]
			{
				GData.mPkRewardDataDic
			});
			yield return GData.LoadStructData<ushort, TTextUshortIdData>("DirtyStr", true, new Dictionary<ushort, TTextUshortIdData>[]
			{
				GData.mDirtyNameDataDic
			});
			yield return GData.LoadStructData<int, TTextData>("NpcPKStr", true, new Dictionary<int, TTextData>[]
			{
				GData.mPkActStrDataDic
			});
			yield return GData.LoadStructData<ushort, TTextUshortIdData>("GuildStr", true, new Dictionary<ushort, TTextUshortIdData>[]
			{
				GData.mGuildLvInfoDic,
				GData.mGuildBuildInfoDic
			});
			yield return GData.LoadStructData<ushort, TGuildLvUpData>("Org", true, new Dictionary<ushort, TGuildLvUpData>[]
			{
				GData.mGuildLvUpDataDic
			});
			yield return GData.LoadStructData<ushort, TGuildBuildData>("OrgBuilding", true, new Dictionary<ushort, TGuildBuildData>[]
			{
				GData.mGuildBuildDataDic
			});
			yield return GData.LoadStructData<ushort, TTextTwoIdUshortData>("Push", true, new Dictionary<ushort, TTextTwoIdUshortData>[]
			{
				GData.mNotifyStrDic
			});
			yield return GData.LoadStructData<int, TIntIDOneValueData>("AvgIdleToFace", true, new Dictionary<int, TIntIDOneValueData>[]
			{
				GData.mGirlIdleToEmoDic,
				GData.mBoyIdleToEmoDic
			});
			yield return GData.LoadStructData<ushort, TComboData>("Combo", true, new Dictionary<ushort, TComboData>[]
			{
				GData.mComboDataDic
			});
			yield return GData.LoadStructData<int, TTextData>("ComboStr", true, new Dictionary<int, TTextData>[]
			{
				GData.mComboStrDic
			});
			MonoSingleton<UI001_Update>.Inst.ShowUpdate(1f, 4);
			yield return GData.LoadAvgData();
			MonoSingleton<UI001_Update>.Inst.ShowUpdate(1f, 3);
			yield return GData.LoadTextData();
			// Set only after every table, AVG data and text data have loaded.
			GData.mIsLoaded = true;
		}
		// Runs on both paths, whether or not tables were reloaded.
		yield return MonoSingleton<RMS>.Inst.ClearUnusedObj();
		yield break;
	}

	private IEnumerator DoEnterGame()
	{
		// The AVG screen and its background are created hidden if they do not exist yet.
		if (!MonoSingleton<UI012_AvgMode>.IsExist)
		{
			MonoSingleton<UI012_AvgMode>.Inst.Show(false, true);
		}
		if (!MonoSingleton<UI012_AvgModeBg>.IsExist)
		{
			MonoSingleton<UI012_AvgModeBg>.Inst.Show(false, true);
		}
		// A logged-in user with a saved account name and password skips data initialization. The
		// update screen is destroyed, the main screen is shown and the socket reconnects.
		bool flag = GData.mNowIsLogin && GPlayerPrefs.AccountName != string.Empty && GPlayerPrefs.Password != string.Empty;
		if (!flag)
		{
			// First entry: reward labels are preloaded, game data and SMS are initialized, and the
			// update screen is closed.
			yield return EffectRewardLabel.PreLoadRewardLbl();
			GData.InitGameData();
			MonoSingleton<SMS>.Inst.Initial();
			UI001_Update.CloseUpdate();
		}
		else
		{
			if (MonoSingleton<UI001_Update>.IsExist)
			{
				MonoSingleton<UI001_Update>.Inst.Show(false);
				MonoSingleton<UI001_Update>.DestroyInst();
			}
			LoadingEff.LoadingEnd(null);
			MonoSingleton<UI001_Main>.Inst.Show(true);
			MonoSingleton<Com_Socket>.Inst.SocketReConnect();
		}
		yield break;
	}

	/// <summary>
	/// Notifications are scheduled before the fade, and the app quits only when the fade-out
	/// callback runs DoQuitGame.
	/// </summary>
	private void QuitGame()
	{
		GNotification.ScheduleNotification();
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeOut, 0f, new Action(this.DoQuitGame));
	}

	private void DoQuitGame()
	{
		Application.Quit();
	}

	private void CancelQuit()
	{
		this.mIsQuit = false;
	}

	private void PluginInit()
	{
		GNotification.Init();
		GStoreKitManager.Init();
	}

	/// <summary>
	/// With a saved server IP the socket reconnects to its last target. Otherwise it connects to
	/// GAME_SERVER_IP on port 5169.
	/// </summary>
	private void DoReconnect()
	{
		if (GPlayerPrefs.GSIp != string.Empty)
		{
			MonoSingleton<Com_Socket>.Inst.SocketReConnect();
		}
		else
		{
			MonoSingleton<Com_Socket>.Inst.SocketConnect(GDefine.GAME_SERVER_IP, 5169);
		}
	}

	/// <summary>
	/// On pause, records the day and real-time minutes, saves preferences and the data list, and
	/// schedules notifications. On resume, it cancels notifications and runs ChkReStart only for
	/// the Ast load type.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			Main.mConnectCnt = 0;
			GData.mPauseDay = DateTime.Today;
			GData.mPauseTime = GFunction.GetRealTimeTotalMinutes();
			GPlayerPrefs.SavePlayerPrefs();
			RMSDownLoad.SaveLocalDataList();
			GNotification.ScheduleNotification();
		}
		else
		{
			if (GDefine._LoadType == EDataLoadType.Ast)
			{
				CoroutineManager.StartCoroutineEx(this.ChkReStart());
			}
			GNotification.CancelNotify();
		}
	}

	/// <summary>
	/// Stops every CoroutineManager coroutine, and ReStart relies on this running before it starts
	/// DoStart. Reversing the order would kill the new startup.
	/// </summary>
	private void ClearWhenReStart()
	{
		MonoSingleton<SMS>.Inst.DestroyRes();
		MonoSingleton<EmitManager>.DestroyInst();
		// Destroys every UI object except the update screen and resets the UI mask count.
		NGUIUtil.ClearAllUI();
		GData.mIsReStart = true;
		GData.mIsEverGetFriendList = false;
		MonoSingleton<GWaitSvrMgr>.Inst.StopWaitServer();
		CoroutineManager.StopAllCoroutineEx();
	}

	/// <summary>
	/// Called once a second by InvokeRepeating while UpdateAct keeps it running. It counts down to
	/// zero and refreshes the display, and at zero it returns without cancelling the repeat.
	/// </summary>
	private void ActCD()
	{
		if (GData.mRoleData.ActRec <= 0)
		{
			return;
		}
		GData.mRoleData.ActRec--;
		GUIUpdateMag.UpdateAct();
	}

	/// <summary>
	/// Same per-second countdown as ActCD, for the date counter driven by UpdateDate.
	/// </summary>
	private void DateCD()
	{
		if (GData.mRoleData.DateRec <= 0)
		{
			return;
		}
		GData.mRoleData.DateRec--;
		GUIUpdateMag.UpdateDate();
	}

	/// <summary>
	/// Resets the pending-send flags on each screen that currently exists, plus the daily screen's
	/// static flag, before a reconnect or restart.
	/// </summary>
	private void ClearUnSendCmd()
	{
		if (MonoSingleton<UI_Newbie>.IsExist)
		{
			MonoSingleton<UI_Newbie>.Inst.mIsSend = false;
		}
		if (MonoSingleton<UI003_Bag>.IsExist)
		{
			MonoSingleton<UI003_Bag>.Inst.mIsSend = 0;
		}
		if (MonoSingleton<UI004_Explore>.IsExist)
		{
			MonoSingleton<UI004_Explore>.Inst.mIsSend = 0;
		}
		if (MonoSingleton<UI009_Cashapon>.IsExist)
		{
			MonoSingleton<UI009_Cashapon>.Inst.mIsSend = 0;
		}
		if (MonoSingleton<UI023_BossExplore>.IsExist)
		{
			MonoSingleton<UI023_BossExplore>.Inst.mIsSend = 0;
		}
		UI001_Daily.IsSend = 0;
	}

	private void JustReconnect()
	{
		this.ClearUnSendCmd();
		MonoSingleton<Com_Socket>.Inst.SocketReConnect();
	}

	/// <summary>
	/// Shows a box and returns false when there is no connection; the caller must stop, and the
	/// box's button runs okAct.
	/// </summary>
	private bool IsNetworkReachability(Action okAct)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GFunction.ShowMessageBox1Btn(GFunction.GetCommStr(132), GFunction.GetCommStr(30285), okAct);
			return false;
		}
		return true;
	}

	private bool ChkJustReconnect()
	{
		// True on the start, login or settings screens, or while the AVG mode is playing. In these
		// states a socket reconnect is enough and no version check is done.
		return MonoSingleton<UI001_Start>.IsExist || MonoSingleton<UI001_Login>.IsExist || MonoSingleton<UI021_Setting>.IsExist || (MonoSingleton<UI012_AvgMode>.IsExist && MonoSingleton<UI012_AvgMode>.Inst.IsPlaying);
	}

	/// <summary>
	/// At or above the maximum, the timer is cancelled and the display refreshed. Below it, the
	/// one-second ActCD repeat is started unless already running, so repeated calls never stack.
	/// The timer is found by the method's name string, so renaming ActCD breaks it.
	/// </summary>
	public void UpdateAct()
	{
		if (GData.mRoleData.CurAct >= GData.mRoleData.MaxAct)
		{
			base.CancelInvoke("ActCD");
			GUIUpdateMag.UpdateAct();
		}
		else if (!base.IsInvoking("ActCD"))
		{
			base.InvokeRepeating("ActCD", 0f, 1f);
		}
	}

	/// <summary>
	/// Same pattern as UpdateAct, using the date values and the DateCD timer.
	/// </summary>
	public void UpdateDate()
	{
		if (GData.mRoleData.Date >= GData.mRoleData.MaxDate)
		{
			base.CancelInvoke("DateCD");
			GUIUpdateMag.UpdateDate();
		}
		else if (!base.IsInvoking("DateCD"))
		{
			base.InvokeRepeating("DateCD", 0f, 1f);
		}
	}

	public void NormalStart()
	{
		CoroutineManager.StartCoroutineEx(this.DoStart());
	}

	/// <summary>
	/// Clears the old state first, then starts a fresh DoStart.
	/// </summary>
	public void ReStart()
	{
		this.ClearWhenReStart();
		CoroutineManager.StartCoroutineEx(this.DoStart());
	}

	/// <summary>
	/// Runs on resume. It skips everything while the update screen exists and reconnects directly
	/// when ChkJustReconnect allows. Otherwise it checks the version, offering the store only for
	/// NeedNewVersion and staying silent on other failures. When the version is fine and the AVG
	/// mode is not playing, it fetches the data list and does a full restart only if a download is
	/// needed; in every other case it just reconnects.
	/// </summary>
	public IEnumerator ChkReStart()
	{
		if (Main.mInst)
		{
			if (!MonoSingleton<UI001_Update>.IsExist)
			{
				if (this.ChkJustReconnect())
				{
					this.JustReconnect();
					yield break;
				}
				LoadingEff.LoadingStart(null);
				yield return RMSDownLoad.LoadVersion();
				LoadingEff.LoadingEnd(null);
				if (RMSDownLoad.DownLoadStep != EDownLoadStep.VersionOk)
				{
					if (RMSDownLoad.DownLoadStep == EDownLoadStep.NeedNewVersion)
					{
						GFunction.ShowMessageBox1Btn(GFunction.GetCommStr(109), new Action(GFunction.GoToAppStore));
					}
				}
				else
				{
					if (!MonoSingleton<UI012_AvgMode>.IsExist || !MonoSingleton<UI012_AvgMode>.Inst.IsPlaying)
					{
						LoadingEff.LoadingStart(null);
						yield return RMSDownLoad.LoadDataList();
						LoadingEff.LoadingEnd(null);
						if (RMSDownLoad.IsNeedDownload)
						{
							this.ClearUnSendCmd();
							Main.mInst.ReStart();
						}
						else
						{
							this.JustReconnect();
						}
					}
					else
					{
						this.JustReconnect();
					}
				}
			}
		}
		yield break;
	}
}
