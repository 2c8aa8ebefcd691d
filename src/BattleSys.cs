/*
 * Parses one battle report from a byte message into a board snapshot per step plus step records,
 * then hands off to the battle UI. SetMsg stores the message and runs SetBasicData, which reads
 * the header and both sides' cards, calls SetStepData for the steps, and then reads a tail that
 * depends on the battle kind. Each Get takes the next value from mBattleMsg, so the read order is
 * the wire format. SetStepData starts a camera fade whose callback LoadData shows UI005_Battle.
 * GetEffData preloads the effects gathered during parsing and then starts playback. All state is
 * static and is read back through GetData and the properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class BattleSys
{
	/// <summary>
	/// One card slot as the battle shows it: card ID, rank, and current against maximum HP.
	/// SetStepData copies it field by field into each step's board.
	/// </summary>
	public struct TCardShowData
	{
		public ushort		ID;
		public ushort		Rank;
		public uint		MaxHp;
		public uint		NowHp;
		
		/// <summary>
		/// The flag argument is not read; the constructor only sets every field to zero.
		/// </summary>
		public TCardShowData(bool boolFlag)
		{
			ID				= 0;
			Rank 			= 0;
			MaxHp			= 0;
			NowHp			= 0;
		}
	}
	
	/// <summary>
	/// A full board of FightCardNum * 2 slots. It is a struct holding an array reference, so
	/// copying the struct shares the array. For that reason SetStepData allocates a new one for
	/// each step.
	/// </summary>
	public struct TAllCardData
	{
		public TCardShowData[]	AllCardData;
		public TAllCardData(bool boolFlag)
		{
			// Sized from FightCardNum's value at construction time: 5 gives ten slots, indexed by
			// the message's 1-based slot numbers minus one.
			AllCardData = new TCardShowData[FightCardNum * 2];
		}
	}
	
    /// <summary>
    /// One parsed step. kind selects an EBattleFunc case in SetStepData, and the other fields are
    /// generic slots whose meaning depends on that case; for DAMAGE, byte2 is the target slot and
    /// uint2 its new HP.
    /// </summary>
    public struct TBattleStepData
    {
        public byte kind;
        public byte byte1;
        public byte byte2;
        public byte byte3;
        public ushort ushort1;
        public ushort ushort2;
        public ushort ushort3;
        public ushort ushort4;
        public uint uint1;
        public uint uint2;
        public TBattleStepData(bool boolFlag)
        {
            kind = 0;
            byte1 = 0;
            byte2 = 0;
            byte3 = 0;
            ushort1 = 0;
            ushort2 = 0;
            ushort3 = 0;
            ushort4 = 0;
            uint1 = 0;
            uint2 = 0;
        }
    }

    public struct TBattleRoleData
    {
        public ushort id;
        public ushort rank;
        public TBattleRoleData(bool boolFlag)
        {
            id = 0;
            rank = 0;
        }
    }

    /// <summary>
    /// UI005_Battle's names for the battle kinds (BattleKind*, compared with BattleKind) and for
    /// the step kinds (the rest, compared with TBattleStepData.kind). They are the EBattleKind and
    /// EBattleFunc values under other names, so BattleSys, UI005_Battle and the game server share
    /// one set. ShowTeam and ShowUnionSkill are kinds no report carries: SetStepData stops at a
    /// kind it does not know, and UI005_Battle would stop on them.
    /// </summary>
    public enum battle_kind : byte
    {
        BattleKindBossChallenge = (byte)EBattleKind.PIRATE,
        BattleKindPVP = (byte)EBattleKind.PLAYER_GRAB,
        BattleKindPkAct = (byte)EBattleKind.CHALLENGE_ARENA,
        BattleKindGvG = (byte)EBattleKind.CHALLENGE_COROSSEUM,
        BattleKindCheerPVP = (byte)EBattleKind.ARENA_NUMBER_SEVEN,

        BattleKindGetRival = (byte)EBattleFunc.WAR_END,
        BattleKindAttack = (byte)EBattleFunc.DAMAGE,
        BattleKindChangeHp = (byte)EBattleFunc.DODGE,
        BattleKindUseSkillMiss = (byte)EBattleFunc.RECOVER,
        BattleKindTimeOut = (byte)EBattleFunc.CHR_ADD,
        BattleKindUseSkill = (byte)EBattleFunc.SKILL,
        BattleKindAddHelp = (byte)EBattleFunc.BUFF,
        BattleKindAttackMiss = (byte)EBattleFunc.COUNTER,
        BattleKindTimeOutMiss = (byte)EBattleFunc.CHR_DEL,
        BattleKindPkResult = (byte)EBattleFunc.PLAYER_WIN,
        BattleKindKill = (byte)EBattleFunc.CARD_FALL,
        BattleKindFriendHelp = (byte)EBattleFunc.REWARD,
        BattleKindCheerPkResult = (byte)EBattleFunc.PLAYER_FAIL,
        BattleKindReBattleHelp = (byte)EBattleFunc.CHR_CHANGE,
        BattleKindUnionEff = (byte)EBattleFunc.COMBO,
        BattleKindGvGResult = (byte)EBattleFunc.COROSSEUM_PLAYER_FAIL,
        BattleKindPkActResult = (byte)EBattleFunc.ARENA_PLAYER_FAIL,
        BattleKindShowTeam = 21,
        BattleKindShowUnionSkill = 22,
    }

    /// <summary>
    /// Result byte of an attack step (DAMAGE byte3, COUNTER byte2); 0 is a plain hit. Values not
    /// fixed by the code; chosen from 1.
    /// </summary>
    public enum attack_result : byte
    {
        ATKTargetEscape = 1,
        ATKTargetRespond = 2,
    }

    /// <summary>
    /// Result byte of the WAR_END step: 0 lost, 1 won (rewards follow), 2 won at the top rank, as
    /// SetStepData reads it and UI004_Explore.EndBattle takes it.
    /// </summary>
    public enum win_kind : byte
    {
        WinKindNormalLose = 0,
        WinKindNormal = 1,
        WinKindSpecial = 2,
    }

    /// <summary>
    /// Battle effect ids (Ef####) UI005_Battle plays. Only preloaded effects play, so these are
    /// the ids GetEffData loads: the twenty of mBattleEffID, in the order GetEffNum uses them, and
    /// the ones SetStepData adds for the steps (1015 win, 1016 lose, 1066 top rank, 1070 COMBO,
    /// 1071 RANDOM_CMBO).
    /// </summary>
    public enum util_eff
    {
        S_SmallATKSelf = 1001,
        S_SmallATKEnemy = 1002,
        S_SmallCritNormal = 1006,
        S_SmallCritThree = 1007,
        S_SmallCritFive = 1008,
        S_CastSkillSmall = 1010,
        S_SmallSkillSelf = 1011,
        S_SmallSkillEnemy = 1014,
        S_BattleVicSelf = 1015,
        S_BattleDraw = 1016,
        S_BattleTxtA = 1022,
        S_BattleTxtB = 1031,
        S_BattleTxtC = 1038,
        S_NewBattlePVP = 1039,
        S_PVPTitle = 1040,
        S_BattleTagSelf = 1041,
        S_BattleVicEnemy = 1066,
        S_BattleTagEnemy = 1069,
        S_RefringForSelf = 1070,
        S_RefringtestPoint = 1071,
    }

    /// <summary>
    /// Battle effect ids played on a card, chosen like util_eff; the deaths are the ids
    /// SetStepData adds for CARD_FALL (1068 own side, 1067 enemy).
    /// </summary>
    public enum card_eff
    {
        S_FlashBoom = 1003,
        S_CardHitSelf = 1004,
        S_CardHitEnemy = 1005,
        S_Level02Self = 1020,
        S_Level02Enemy = 1021,
        S_CardDeathEnemy = 1067,
        S_CardDeathSelf = 1068,
    }

    /// <summary>
    /// Slots per side. It sizes TAllCardData, bounds each side's fighter count and separates own
    /// indices 0-4 from enemy indices 5-9.
    /// </summary>
    public static byte FightCardNum = 5;

    /// <summary>
    /// Read only for ELITE battles with result 0; a value of 2 means a TFriendHelpData record
    /// followed and was read into mFriendHelpData.
    /// </summary>
    public static byte mHelpResult;
    public static TFriendHelpData mFriendHelpData;

    /// <summary>
    /// Read only by the PvP and arena kinds; other kinds leave the previous battle's value.
    /// </summary>
    public static byte mEnemyRankNickID = 0;

    /// <summary>
    /// Read only for CHALLENGE_COROSSEUM reports, together with mEnemyHeadLV.
    /// </summary>
    public static ushort mEnemyHeadID;
    public static ushort mEnemyHeadLV;

    /// <summary>
    /// RANDOM_CMBO ids split by the step's byte1: 1 goes to mSelfCmoboList, anything else to
    /// mEnemyComboList. Both lists are cleared for each report.
    /// </summary>
    public static List<ushort>	mSelfCmoboList		= new List<ushort>();
    public static List<ushort>	mEnemyComboList		= new List<ushort>();

    static int[] mBattleEffID = {
								1001, 1002, 1003, 1004, 1005,
								1006, 1007, 1008, 1010, 1011,
								1014, 1020, 1021, 1022, 1031,
								1038, 1039, 1040, 1041, 1069
								};
	/// <summary>
	/// Extra effect ids found while parsing steps (results, deaths, skills, combos); GetEffData
	/// preloads them after mBattleEffID.
	/// </summary>
	static BetterList<int>	mOtherEffIdList	= new BetterList<int>();
    /// <summary>
    /// The report being parsed. It is replaced by SetMsg and consumed in order by the Get calls
    /// below.
    /// </summary>
    static TByteArray mBattleMsg;

    /// <summary>
    /// EBattleKind value from the first header byte; it selects which tail SetBasicData reads after
    /// the steps.
    /// </summary>
    static byte mBattleKind;
    static ushort mBattleId;
    /// <summary>
    /// Result byte from the last result step (WAR_END, PLAYER_WIN or one of the *_FAIL kinds). It
    /// is not cleared between reports, so a report without such a step keeps the previous value.
    /// </summary>
    static byte mBattleResult;

    /// <summary>
    /// Working board: it holds the starting board in SetBasicData and is then replaced by a fresh
    /// copy for each step in SetStepData.
    /// </summary>
    static TAllCardData mCardData = new TAllCardData(true);
    /// <summary>
    /// The board after each kept step: index 0 is the starting board and index k the board after
    /// step k. After a full parse it holds one more entry than mStepDataList.
    /// </summary>
    static List<TAllCardData> mCardDataList = new List<TAllCardData>();
	static List<TBattleStepData> mStepDataList = new List<TBattleStepData>();
	/// <summary>
	/// Card IDs in the order they were read, own side first.
	/// </summary>
	static BetterList<ushort>	mRoleIdList = new BetterList<ushort>();

    /// <summary>
    /// For each side (0 own, 1 enemy), the 1-based slot of the last card read with HP above zero.
    /// Own cards in slots 1, 2 and 3, with slot 3 at 0 HP, give 2. A side with no living card keeps
    /// the old value.
    /// </summary>
    static byte[] mFighterIdx = new byte[2];
    /// <summary>
    /// Index 0 holds the own count. Index 1 holds the enemy count plus FightCardNum, which is the
    /// end of the enemy index range; 3 enemies give 8.
    /// </summary>
    static byte[] mFighterNum = new byte[2];

    /// <summary>
    /// Joined by EnemyName. It defaults to the name of the card at index FightCardNum with
    /// mEnemyName2 empty, and the PvP kinds overwrite both from the message.
    /// </summary>
    static string mEnemyName1;
    static string mEnemyName2;

    /// <summary>
    /// Filled by REWARD_DATA steps and cleared at the start of each SetStepData; Reward hands out
    /// this same list.
    /// </summary>
    static List<TRewardData> mRewardList = new List<TRewardData>();
    static byte mCanContinue;
    /// <summary>
    /// Both prices are read only in the WAR_END step.
    /// </summary>
    static ushort mRevivePrice;
    static ushort mPowerRevivePrice;

    /// <summary>
    /// Counts only kept steps. REWARD_DATA and BATTLE_OVER are not stored, so GetData accepts steps
    /// 1 to StepNum.
    /// </summary>
    public static int  StepNum { get { return mStepDataList.Count; } }

    /// <summary>
    /// Reads in wire order: the header (kind, id, continue flag), the own cards, the enemy cards,
    /// the steps through SetStepData, then the kind-specific tail. A fighter count outside its
    /// range logs and returns before the starting board is stored or any step is read.
    /// </summary>
    static void SetBasicData()
    {
        // Clear the per-report collections first so entries from the previous battle don't mix
        // into this one.
        mRoleIdList.Clear();
        mCardDataList.Clear();
        mStepDataList.Clear();
		mSelfCmoboList.Clear();
		mEnemyComboList.Clear();
        mCardData = new TAllCardData(true);
		mOtherEffIdList.Clear();

        mBattleKind = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
        mBattleId = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);
        mCanContinue = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);

        byte slotPos = 0;

        mFighterNum[0] = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
        if (mFighterNum[0] > FightCardNum || mFighterNum[0] < 0)
        {
            D.log("War people num error");
            return;
        }
        // Zero all ten slots so a slot the message does not name stays at ID 0 and 0 HP.
        for (int k = 0; k < FightCardNum * 2; k++)
        {
            mCardData.AllCardData[k] = new TCardShowData(true);
        }
        // Runs FightCardNum iterations but reads a record only for the first mFighterNum[0] of
        // them; a count of 3 reads at i = 0, 1, 2.
        for (int i = 0; i < FightCardNum; ++i)
        {
            if (i <= mFighterNum[0] - 1)
            {
				// Each record begins with its 1-based slot number, and the card is stored by that
				// number rather than by the loop index.
				slotPos
					= MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);

                mCardData.AllCardData[slotPos - 1].ID
					= MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);

					// Values read without being stored are skipped fields. Reading them keeps
					// later reads aligned with the record layout.
					MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);


				MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);
				MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);
				MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);

                mCardData.AllCardData[slotPos - 1].Rank
					= MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);

				MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);

                mCardData.AllCardData[slotPos - 1].MaxHp
					= MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);
                mCardData.AllCardData[slotPos - 1].NowHp
					= MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);
				
				mRoleIdList.Add(mCardData.AllCardData[slotPos - 1].ID);
                // A later living card overwrites an earlier one, so the last one read wins.
                if (mCardData.AllCardData[slotPos - 1].NowHp > 0)
                {
                    mFighterIdx[0] = slotPos;
                }
            }
        }

        //enemy
        mFighterNum[1] = (byte)(MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg) + FightCardNum);
        if (mFighterNum[1] > FightCardNum * 2 || mFighterNum[1] < FightCardNum)
        {
            D.log("War people num error");
            return;
        }
        // i runs from FightCardNum to FightCardNum*2-1 and a record is read while i <=
        // mFighterNum[1]-1; mFighterNum[1] = 8 reads at i = 5, 6, 7.
        for (int i = FightCardNum; i < FightCardNum * 2; ++i)
        {
            if (i <= mFighterNum[1] - 1)
            {
                // Same record layout as the own side, placed by slot number into the same ten-slot
                // array.
                slotPos
					= MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);

                mCardData.AllCardData[slotPos - 1].ID
					= MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);

					MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);

				MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);
				MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);
				MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);

                mCardData.AllCardData[slotPos - 1].Rank
					= MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);

				MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);

                mCardData.AllCardData[slotPos - 1].MaxHp
					= MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);
                mCardData.AllCardData[slotPos - 1].NowHp
					= MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);

                mRoleIdList.Add(mCardData.AllCardData[slotPos - 1].ID);
                if (mCardData.AllCardData[slotPos - 1].NowHp > 0)
                {
                    mFighterIdx[1] = slotPos;
                }
            }
        }

        // The starting board becomes snapshot 0. SetStepData copies from the last snapshot, so it
        // must be stored before that call.
        mCardDataList.Add(mCardData);

        // In the message the steps sit between the cards and the kind-specific tail. The ELITE
        // case below also tests mBattleResult, which SetStepData sets, so this call must come at
        // this point.
        SetStepData();

        // mCardData now holds the last step's board, but IDs are copied unchanged into every
        // board, so index FightCardNum still has the initial card there.
        mEnemyName1 = GCardSys.GetCardName(mCardData.AllCardData[FightCardNum].ID);
        mEnemyName2 = string.Empty;

        switch (mBattleKind)
        {
            case (byte)(EBattleKind.PRACTICE):
            case (byte)(EBattleKind.PIRATE):
            case (byte)(EBattleKind.STORY):
                break;
            case (byte)(EBattleKind.ELITE):
                // The help byte is present only after a lost battle (result 0). Help result 2 is
                // followed by a TFriendHelpData record.
                if (mBattleResult == 0)
                {
                    mHelpResult = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
                    if (mHelpResult == 2)
                    {
                        mFriendHelpData = new TFriendHelpData(true);
                        mFriendHelpData = MonoSingleton<Com_Socket>.Inst.Get<TFriendHelpData>(mFriendHelpData, ref mBattleMsg);
                    }
                }
                
                break;
            // PvP and arena kinds send the enemy name as two strings plus a rank byte. Each kind
            // has its own leading values to skip.
            case (byte)(EBattleKind.PLAYER_GRAB):
                mEnemyName1 = MonoSingleton<Com_Socket>.Inst.Get<string>(ref mBattleMsg);
                mEnemyName2 = MonoSingleton<Com_Socket>.Inst.Get<string>(ref mBattleMsg);
	            mEnemyRankNickID = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
                break;
            case (byte)(EBattleKind.CHALLENGE_ARENA):
	            MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);
                mEnemyName1 = MonoSingleton<Com_Socket>.Inst.Get<string>(ref mBattleMsg);
                mEnemyName2 = MonoSingleton<Com_Socket>.Inst.Get<string>(ref mBattleMsg);
	            mEnemyRankNickID = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
                break;
            case (byte)(EBattleKind.CHALLENGE_COROSSEUM):
                MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);
                mEnemyName1 = MonoSingleton<Com_Socket>.Inst.Get<string>(ref mBattleMsg);
                mEnemyName2 = MonoSingleton<Com_Socket>.Inst.Get<string>(ref mBattleMsg);
                mEnemyRankNickID = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
					mEnemyHeadID = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);
					mEnemyHeadLV = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);
                break;
            case (byte)(EBattleKind.ARENA_NUMBER_SEVEN):
				MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);
				MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);
                mEnemyName1 = MonoSingleton<Com_Socket>.Inst.Get<string>(ref mBattleMsg);
                mEnemyName2 = MonoSingleton<Com_Socket>.Inst.Get<string>(ref mBattleMsg);
                mEnemyRankNickID = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
                break;
        }
    }

    static void SetStepData()
    {
		TBattleStepData	stepData;
		TBattleRoleData	roleData	= new TBattleRoleData(true);

		mRewardList.Clear();

		// With zero steps, only the starting board remains and the fade still starts.
		ushort stepSize = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);
		for (ushort i = 0; i < stepSize; i++)
        {
            stepData = new TBattleStepData(true);
			stepData.kind = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);

			// A new array for each step. Reusing the previous board's array would also change
			// every earlier snapshot that shares it.
			mCardData = new TAllCardData(true);
            // Copy every slot from the latest board so changes accumulate: HP set in step 3 is
            // still present in step 4's board.
            for (int j = 0; j < FightCardNum * 2; j++)
            {
                mCardData.AllCardData[j].ID = mCardDataList[mCardDataList.Count - 1].AllCardData[j].ID;
                mCardData.AllCardData[j].MaxHp = mCardDataList[mCardDataList.Count - 1].AllCardData[j].MaxHp;
                mCardData.AllCardData[j].NowHp = mCardDataList[mCardDataList.Count - 1].AllCardData[j].NowHp;
                mCardData.AllCardData[j].Rank = mCardDataList[mCardDataList.Count - 1].AllCardData[j].Rank;

                roleData.id = mCardDataList[mCardDataList.Count - 1].AllCardData[j].ID;
                roleData.rank = mCardDataList[mCardDataList.Count - 1].AllCardData[j].Rank;
            }

            switch (stepData.kind)
            {
                // WAR_END also carries the two revive prices after its result byte.
                case (byte)(EBattleFunc.WAR_END):
						stepData.byte1 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
                    	mBattleResult = stepData.byte1;
						mRevivePrice = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);
						mPowerRevivePrice = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);

					// Queue the result effect so GetEffData preloads it; the byte values follow
					// win_kind. Any other value queues nothing.
					if(stepData.byte1 == 0)	//lose
					{
						mOtherEffIdList.Add(1016);
					}
					else if(stepData.byte1 == 2)	//max rank
					{
						mOtherEffIdList.Add(1066);
					}
					else if(stepData.byte1 == 1)	//win
					{
						mOtherEffIdList.Add(1015);
                	}
                break;
                case (byte)(EBattleFunc.DAMAGE):
						// byte2 is the 1-based target slot and uint2 its HP after the hit. Only
						// that HP changes on the board.
						stepData.byte1 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.byte2 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.byte3 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.uint1 = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);
						stepData.uint2 = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);
					mCardData.AllCardData[stepData.byte2 - 1].NowHp = stepData.uint2;
                break;
                case (byte)(EBattleFunc.DODGE):
						// byte1 is the slot and uint1 the HP it ends with; RECOVER below uses the
						// same layout.
						stepData.byte1 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.uint1 = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);

					mCardData.AllCardData[stepData.byte1 - 1].NowHp = stepData.uint1;
                break;
                case (byte)(EBattleFunc.RECOVER):
						stepData.byte1 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.uint1 = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);

					mCardData.AllCardData[stepData.byte1 - 1].NowHp = stepData.uint1;
                break;
                case (byte)(EBattleFunc.CHR_ADD):
						// Kept only in the step; the board is not changed.
						stepData.byte1 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.ushort1 = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);

					roleData.id = stepData.ushort1;
					roleData.rank = 1;
                break;
                case (byte)(EBattleFunc.SKILL):
						// byte1 is the casting slot and ushort1 the skill id. The caster's card
						// supplies the property used for the effect.
						stepData.byte1 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.ushort1 = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);

					TSkillData skilldata = GCardSys.GetSkillData(stepData.ushort1);
					TCardData carddata = GCardSys.GetCardData(mCardData.AllCardData[stepData.byte1 - 1].ID);

					// Only skills with a non-zero skillId queue an effect.
					if(skilldata.skillId != 0)
					{
						int effId = 0;
						// Casters in slots 1-5 pass side 2, which GetSkillEffId raises by one. An
						// own caster with skill kind 1 and property 2 gives 1045; an enemy one
						// gives 1044.
						if(stepData.byte1 <= 5)
						{
							if(skilldata.kind == 1)
							{
								effId = GetSkillEffId(1, carddata.cardProperty, 2);
							}
							else if(skilldata.kind == 2)
							{
								effId = GetSkillEffId(2, carddata.cardProperty, 2);
							}
						}
						else
						{
							if(skilldata.kind == 1)
							{
								effId = GetSkillEffId(1, carddata.cardProperty, 1);
							}
							else if(skilldata.kind == 2)
							{
								effId = GetSkillEffId(2, carddata.cardProperty, 1);
							}
						}

						// Queue each skill effect once, however often the skill is cast.
						if(!mOtherEffIdList.Contains(effId))
						{
							mOtherEffIdList.Add(effId);
						}
					}
                break;
                case (byte)(EBattleFunc.BUFF):
						stepData.byte1 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.ushort1 = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);
                break;
                case (byte)(EBattleFunc.COUNTER):
						// byte1 is the slot whose HP is set, to uint2.
						stepData.byte1 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.byte2 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.uint1 = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);
						stepData.uint2 = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);

					mCardData.AllCardData[stepData.byte1 - 1].NowHp = stepData.uint2;
                break;
                case (byte)(EBattleFunc.CHR_DEL):
						stepData.byte1 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.ushort1 = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);

					roleData.id = stepData.ushort1;
					roleData.rank = 1;
                break;
                case (byte)(EBattleFunc.PLAYER_WIN):
						// Result byte first, then four ushorts, a byte and a uint, all kept in the
						// step.
						stepData.byte1 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.ushort1 = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);
						stepData.ushort2 = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);
						stepData.ushort3 = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);
						stepData.ushort4 = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);
						stepData.byte2 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.uint1 = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);

						mBattleResult = stepData.byte1;

					if(stepData.byte1 == 0)	//lose
					{
						mOtherEffIdList.Add(1016);
					}
					else if(stepData.byte1 == 2)	//max rank
					{
						mOtherEffIdList.Add(1066);
					}
					else if(stepData.byte1 == 1)	//win
					{
						mOtherEffIdList.Add(1015);
                	}
                break;
                case (byte)(EBattleFunc.CARD_FALL):
						// A fallen card's HP is forced to 0 on the board. Slots 1-5 queue the
						// own-side death effect and other slots queue the enemy one.
						stepData.byte1 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);

					mCardData.AllCardData[stepData.byte1 - 1].NowHp = 0;
					if(stepData.byte1 <= 5)
					{
						mOtherEffIdList.Add(1068);
					}
					else
					{
						mOtherEffIdList.Add(1067);
					}
                break;
                case (byte)(EBattleFunc.REWARD):
						stepData.ushort1 = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);
						stepData.ushort2 = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);
						stepData.ushort3 = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);
                break;
                case (byte)(EBattleFunc.PLAYER_FAIL):
						stepData.byte1 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.uint1 = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);
						stepData.byte2 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.byte3 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);

						mBattleResult = stepData.byte1;

					if(stepData.byte1 == 0)	//lose
					{
						mOtherEffIdList.Add(1016);
					}
					else if(stepData.byte1 == 2)	//max rank
					{
						mOtherEffIdList.Add(1066);
					}
					else if(stepData.byte1 == 1)	//win
					{
						mOtherEffIdList.Add(1015);
                	}
                break;
                case (byte)(EBattleFunc.REWARD_DATA):
						// Reward records go to mRewardList; the filter after the switch drops this
						// step.
						TRewardData rewardData = new TRewardData(true);
						rewardData = MonoSingleton<Com_Socket>.Inst.Get<TRewardData>(rewardData, ref mBattleMsg);
						mRewardList.Add(rewardData);
                break;
                // Carries no fields and is dropped like REWARD_DATA.
                case (byte)(EBattleFunc.BATTLE_OVER):
                break;
                case (byte)(EBattleFunc.CHR_CHANGE):
						// Only the card id follows the kind; there is no slot byte.
						stepData.ushort1 = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);

					roleData.id = stepData.ushort1;
					roleData.rank = 1;
                break;
                case (byte)(EBattleFunc.COMBO):
						stepData.byte1 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.ushort1 = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);

					// The combo effect is queued once per report.
					if(!mOtherEffIdList.Contains(1070))
					{
						mOtherEffIdList.Add(1070);
					}
                break;
                case (byte)(EBattleFunc.COROSSEUM_PLAYER_FAIL):
						stepData.byte1 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.uint1 = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);
						stepData.byte2 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.byte3 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						// A single byte, widened into ushort1.
						stepData.ushort1 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);

						mBattleResult = stepData.byte1;

					if(stepData.byte1 == 0)	//lose
					{
						mOtherEffIdList.Add(1016);
					}
					else if(stepData.byte1 == 2)	//max rank
					{
						mOtherEffIdList.Add(1066);
					}
					else if(stepData.byte1 == 1)	//win
					{
						mOtherEffIdList.Add(1015);
                	}
                break;
                case (byte)(EBattleFunc.ARENA_PLAYER_FAIL):
						// Unlike PLAYER_FAIL, a uint sits between byte2 and byte3.
						stepData.byte1 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.uint1 = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);
						stepData.byte2 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.uint2 = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref mBattleMsg);
						stepData.byte3 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);

						mBattleResult = stepData.byte1;

					if(stepData.byte1 == 0)	//lose
					{
						mOtherEffIdList.Add(1016);
					}
					else if(stepData.byte1 == 2)	//max rank
					{
						mOtherEffIdList.Add(1066);
					}
					else if(stepData.byte1 == 1)	//win
					{
						mOtherEffIdList.Add(1015);
                	}
                break;
                case (byte)(EBattleFunc.RANDOM_CMBO):
						stepData.byte1 = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref mBattleMsg);
						stepData.ushort1 = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref mBattleMsg);

					// byte1 of 1 marks the own side.
					if(stepData.byte1 == 1)
					{
						mSelfCmoboList.Add(stepData.ushort1);
					}
					else
					{
						mEnemyComboList.Add(stepData.ushort1);
					}

					if(!mOtherEffIdList.Contains(1071))
					{
						mOtherEffIdList.Add(1071);
					}
                break;

                // An unknown kind ends parsing: return leaves the method, so later steps are not
                // read and the fade that leads to LoadData does not start.
                default:
						UnityEngine.Debug.Log("battlemsg error, Kind: " + stepData.kind);
                return;
            }

			// Steps with no board change are not stored, which keeps mCardDataList exactly one
			// entry longer than mStepDataList.
			if(stepData.kind != (byte)(EBattleFunc.REWARD_DATA)
				&& stepData.kind != (byte)(EBattleFunc.BATTLE_OVER))
			{
				mCardDataList.Add(mCardData);
				mStepDataList.Add(stepData);
			}
        }

		// Fade out; its callback LoadData opens UI005_Battle.
		MonoSingleton<CameraEff>.Inst.StartEff(
			ENewCamEffect.FadeOut, 0, LoadData
			);
    }

    /// <summary>
    /// Closes the loading screen opened by LoadData, then starts playback if UI005_Battle exists.
    /// GetEffData calls it after preloading.
    /// </summary>
    static void ShowBattleUI()
    {
		LoadingEff.LoadingEnd(null);

    	if(MonoSingleton<UI005_Battle>.IsExist)
    	{
    		MonoSingleton<UI005_Battle>.Inst.StartBattle();
    	}
    }

    /// <summary>
    /// Entry point for a new report: stores the message and parses it at once. Every other member
    /// reads the state this fills.
    /// </summary>
    public static void SetMsg(TByteArray Msg)
    {
        mBattleMsg = Msg;
        SetBasicData();
    }

    #region 访问数据

	/// <summary>
	/// Coroutine: frees unused objects, then preloads each mBattleEffID entry and each queued id
	/// that ChkLoadedEff reports missing. Only after that does it call ShowBattleUI, so playback
	/// starts with its effects loaded.
	/// </summary>
	public static IEnumerator GetEffData()
    {
        yield return MonoSingleton<RMS>.Inst.ClearUnusedObj();

        for (int k = 0; k < mBattleEffID.Length; ++k)
		{
			string effname = GFunction.GetEffectName(mBattleEffID[k]);

			if (!RMSPreLoadMgr.ChkLoadedEff(mBattleEffID[k]))
			{
				yield return RMSPreLoadMgr.PreLoadObj(effname);
			}
        }

		for (int k = 0; k < mOtherEffIdList.Count; ++k)
		{
			string effname = GFunction.GetEffectName(mOtherEffIdList[k]);

			if (!RMSPreLoadMgr.ChkLoadedEff(mOtherEffIdList[k]))
			{
				yield return RMSPreLoadMgr.PreLoadObj(effname);
			}
		}

		ShowBattleUI();
    }

	/// <summary>
	/// Skip path: preloads only the result effect, 1015 when mBattleResult is 1 and 1016 for any
	/// other value, then calls SkipBattle.
	/// </summary>
	public static IEnumerator GetSkipEffData()
	{
		yield return MonoSingleton<RMS>.Inst.ClearUnusedObj();

		if(mBattleResult == 1)
		{
			if(!RMSPreLoadMgr.ChkLoadedEff(1015))
			{
				yield return RMSPreLoadMgr.PreLoadEffect(1015);
			}
		}
		else
		{
			if(!RMSPreLoadMgr.ChkLoadedEff(1016))
			{
				yield return RMSPreLoadMgr.PreLoadEffect(1016);
			}
		}
		if(MonoSingleton<UI005_Battle>.IsExist)
		{
			MonoSingleton<UI005_Battle>.Inst.SkipBattle();
		}
	}

    /// <summary>
    /// Step 0 gives the starting board and an empty step. 0xFFFF gives the final board and the last
    /// step. Step k gives the board after step k with mStepDataList[k-1]. With 3 steps, step 3
    /// gives mCardDataList[3] and mStepDataList[2], and step 4 returns false. The returned board
    /// shares its array with the stored snapshot.
    /// </summary>
    public static bool GetData(ushort step, ref TBattleStepData stepdata, ref TAllCardData carddata)
    {
        if (step == 0)
        {
            carddata = mCardDataList[0];
            stepdata = new TBattleStepData(true);
        }
        else if (step == 0xFFFF)
        {
            carddata = mCardDataList[mCardDataList.Count - 1];
            stepdata = mStepDataList[mStepDataList.Count - 1];
        }
        else
        {
            if (step > mStepDataList.Count)
			{
				return false;
			}
            carddata = mCardDataList[step];
			stepdata = mStepDataList[step - 1];
        }

        return true;
    }

    /// <summary>
    /// HP at 0-based index idx on the starting board, before any step.
    /// </summary>
    public static uint GetOrgNowHP(int idx)
    {
        return mCardDataList[0].AllCardData[idx].NowHp;
    }

    /// <summary>
    /// Returns the array itself, so a caller's writes change this class's state; FighterNum below
    /// behaves the same way.
    /// </summary>
    public static byte[] FighterIdx
	{
		get
		{
			return mFighterIdx;
		}
	}

	public static byte[] FighterNum
	{
		get
		{
			return mFighterNum;
		}
	}

	public static byte BattleKind
	{
		get
		{
			return mBattleKind;
		}
	}

    public static string EnemyName
    {
        get
        {
            // For kinds with no names in the tail, this is the name of the card at index
            // FightCardNum.
            return mEnemyName1 + mEnemyName2;
        }
    }

    /// <summary>
    /// The same list that the next SetStepData clears.
    /// </summary>
    public static List<TRewardData> Reward
	{
		get
		{
			return mRewardList;
		}
	}

    public static ushort BattleId
    {
        get
        {
            return mBattleId;
        }
    }

    public static byte CanContinue
    {
        get
        {
            return mCanContinue;
        }
    }

    public static ushort RevivePrice
    {
        get
        {
            return mRevivePrice;
        }
    }

    public static ushort PowerRevivePrice 
    {
        get
        {
            return mPowerRevivePrice;
        }
    }

	/// <summary>
	/// Maps skill kind (1 or 2) and card property (0-5) to an effect id, then side 2 adds one: kind
	/// 2, property 3, side 2 gives 1059. An unmatched kind or property leaves 0 before the side
	/// step.
	/// </summary>
	public static int GetSkillEffId(byte kind, byte property, byte side)
	{
		int effId = 0;
		switch(kind)
		{
			case 1:
				switch(property)
				{
					case 0:
						effId = 1042;
						break;
					case 1:
						effId = 1050;
						break;
					case 2:
						effId = 1044;
						break;
					case 3:
						effId = 1046;
						break;
					case 4:
						effId = 1048;
						break;
					case 5:
						effId = 1052;
						break;
				}
			break;
			case 2:
				switch(property)
				{
					case 0:
						effId = 1054;
						break;
					case 1:
						effId = 1062;
						break;
					case 2:
						effId = 1056;
						break;
					case 3:
						effId = 1058;
						break;
					case 4:
						effId = 1060;
						break;
					case 5:
						effId = 1064;
						break;
				}
			break;
		}

		if(side == 2)
		{
			effId++;
		}

		return effId;
	}

    #endregion

    /// <summary>
    /// Fade callback: opens the loading screen, which ShowBattleUI later closes, and shows
    /// UI005_Battle.
    /// </summary>
    public static void LoadData()
    {
		LoadingEff.LoadingStart((System.Action)null);
		MonoSingleton<UI005_Battle>.Inst.Show(true);
    }
}
