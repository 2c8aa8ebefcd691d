using UnityEngine;

/// <summary>
/// Holds only constants and static tables, so it is never meant to be instantiated.
/// </summary>
public class GConst 
{
	/// <summary>
	/// The build version
	/// </summary>
	public const string BUNDLE_VERSION = "1.1.4";
    /// <summary>
    /// Project identifier.
    /// </summary>
    public const string PROJECT_NAME = "Sakura";

    /// <summary>
    /// The trailing "/" lets a file name be appended directly.
    /// </summary>
    public const string URL_CACHING_DOMAIN = "cdn-cache.example/";

    /// <summary>
    /// File name only. Any folder is added where the file is read.
    /// </summary>
    public const string GAME_SERVER_IP_FILE = "ServerIP.txt";
   
     

    #region about Status
    /// <summary>
    /// Refresh last access time to stop. (counter, should be counted as minute)
    /// </summary>
    public const double MINUTES_TO_RESTART = 60d;

    /// <summary>
    /// Stop Checker work to stop(conter, should be counted as minute)
    /// </summary>
    public const double MINUTES_TO_RECONNECT = 1d;


    /// <summary>
    /// The minutes_to_postach.
    /// </summary>
    public const double MINUTES_TO_POSTACH = 60d;

    /// <summary>
    /// energy recovery time
    /// </summary>
    public const int SEC_ONE_ENERGY_RECOVER = 3*60;

    /// <summary>
    /// date recovery time
    /// </summary>
    public const int SEC_ONE_DATE_RECOVER = 60*60*4;

    /// <summary>
    /// bounus time promote a notification
    /// </summary>
    public const int SEC_TO_NOTIFY = 60 * 60 * 4;
    #endregion

    #region about Address
    /// <summary>
    /// The try connect count.
    /// </summary>
    public const byte TRY_CONNECT_COUNT = 3;
   
    #endregion

    #region  File Data 처리 시
    /// <summary>
    /// Data file path.
    /// </summary>
    public const string DATA_FILE_PATH = "Resources/Data/";
   
    /// <summary>
    /// Data save extension
    /// </summary>
    public const string DATA_SAVE_EXT = ".bytes";
    #endregion

    #region  File Names
    /// <summary>
    /// The file name 
    /// </summary>
    public const string FILE_NAME_ACH_DATA = "Achievement"; //수정불가
    /// <summary>
    /// These names are marked 수정불가 (not to be changed), since they must match the data files on
    /// disk. Together with DATA_FILE_PATH and DATA_SAVE_EXT they give, for example,
    /// "Resources/Data/Actions.bytes".
    /// </summary>
    public const string FILE_NAME_ACT_DATA = "Actions"; // 수정불가
    public const string FILE_NAME_AVG_DATA = "Avg"; // 수정불가
    public const string FILE_NAME_AVG_IDLE_TO_FACE_DATA = "AvgIdleToFace"; // 수정불가
    public const string FILE_NAME_CARD_DATA = "Card"; // 수정불가
    public const string FILE_NAME_CARDMARK_DATA = "CardMark"; // 수정불가
    public const string FILE_NAME_CARDPIC_DATA = "CardPic"; // 수정불가
    public const string FILE_NAME_CG_DATA = "CG"; // 수정불가
    /// <summary>
    /// Starts with a lowercase letter, unlike most of these names. Keep the case exactly as it is.
    /// </summary>
    public const string FILE_NAME_COLLECT_DATA = "collect"; // 수정불가
    public const string FILE_NAME_COMBO_DATA = "Combo"; // 수정불가
    public const string FILE_NAME_CREQST_DATA = "CreQst"; // 수정불가
    public const string FILE_NAME_EXPLO_DATA = "Discover_C"; // 수정불가
    public const string FILE_NAME_EGG_DATA = "Egg_C"; // 수정불가

    public const string FILE_NAME_EXCHANGE_DATA = "Exchange_C"; // 수정불가
    public const string FILE_NAME_EXPLO_STAGE_DATA = "Explo"; // 수정불가
    public const string FILE_NAME_GROUPACT_DATA = "GroupAct"; // 수정불가
    public const string FILE_NAME_NEWBIE_DATA = "Guide"; // 수정불가
    public const string FILE_NAME_GIFT_DATA = "LoginGift"; // 수정불가
    public const string FILE_NAME_LVUP_DATA = "LvUp"; // 수정불가
    public const string FILE_NAME_MAIN_STAGE_DATA = "MainStage"; // 수정불가
    public const string FILE_NAME_MISSION_DATA = "Mission"; // 수정불가
    public const string FILE_NAME_MYCARD_DATA = "MyCardValue"; // 수정불가
    public const string FILE_NAME_NPC_DATA = "Npc"; // 수정불가

    public const string FILE_NAME_GUILD_DATA = "Org"; // 수정불가
    public const string FILE_NAME_GUILDBUILD_DATA = "OrgBuilding"; // 수정불가
    public const string FILE_NAME_PKACT_DATA = "PKAct"; // 수정불가
    public const string FILE_NAME_PKREWARD_DATA = "PKReward"; // 수정불가
    public const string FILE_NAME_REWARD_DATA = "Reward"; // 수정불가
    public const string FILE_NAME_EXPLO_PATH_DATA = "Route"; // 수정불가
    /// <summary>
    /// The name ends in "1".
    /// </summary>
    public const string FILE_NAME_SHOP_DATA = "Shop1"; // 수정불가
    public const string FILE_NAME_SKILL_DATA = "Skill"; // 수정불가
    public const string FILE_NAME_STUDY_DATA = "Study"; // 수정불가
    public const string FILE_NAME_WAR_DATA = "War"; // 수정불가
    public const string FILE_NAME_WORK_DATA = "Work"; // 수정불가

    public const string FILE_NAME_ACHSTR_DATA = "AchStr"; // 수정불가
    /// <summary>
    /// Spelled "AcitvityStr". Keep this spelling.
    /// </summary>
    public const string FILE_NAME_ACT_STR_DATA = "AcitvityStr"; // 수정불가
    public const string FILE_NAME_CARDMARKSTR_DATA = "CardMarkStr"; // 수정불가
    public const string FILE_NAME_CARDSTR_DATA = "CardStr"; // 수정불가
    public const string FILE_NAME_CHARINFO_DATA = "CharInfo"; // 수정불가
    public const string FILE_NAME_CHARSPTALK_DATA = "CharSpTalk"; // 수정불가
    public const string FILE_NAME_CHATSTR_DATA = "ChatStr"; // 수정불가
    public const string FILE_NAME_COLLECTSTR_DATA = "collectStr"; // 수정불가
    public const string FILE_NAME_COMBOSTR_DATA = "ComboStr"; // 수정불가
    public const string FILE_NAME_COMMSTR_DATA = "CommonStr"; // 수정불가

    public const string FILE_NAME_CREQSTSTR_DATA = "CreQstStr"; // 수정불가
    public const string FILE_NAME_DIRTYSTR_DATA = "DirtyStr"; // 수정불가
    public const string FILE_NAME_EXCHANGESTR_DATA = "ExchangeStr"; // 수정불가
    public const string FILE_NAME_EXPLO_STR_DATA = "ExploStr"; // 수정불가
    public const string FILE_NAME_GUILD_STR_DATA = "GuildStr"; // 수정불가
    public const string FILE_NAME_LOINGNEWS_DATA = "LoginNews"; // 수정불가
    public const string FILE_NAME_MAILBOXSTR_DATA = "MailboxStr"; // 수정불가
    public const string FILE_NAME_MEETSTR_DATA = "MeetStr"; // 수정불가
    public const string FILE_NAME_MISSIONSTR_DATA = "MissionStr"; // 수정불가
    public const string FILE_NAME_NPCPKSTR_DATA = "NpcPKStr"; // 수정불가

    public const string FILE_NAME_NPCSTR_DATA = "NpcStr"; // 수정불가
    public const string FILE_NAME_PUSHNOTIFICATION = "Push"; // 수정불가
    public const string FILE_NAME_SKILLSTR_DATA = "SkillStr"; // 수정불가
    public const string FILE_NAME_TEXT_DATA = "TextData"; // 수정불가
    public const string FILE_NAME_WARSTR_DATA = "WarStr"; // 수정불가
    public const string FILE_NAME_WORKSTR_DATA = "WorkStr"; // 수정불가
    /// <summary>
    /// Format strings for string.Format: "{0:D3}" pads the id to three digits, so id 7 gives
    /// "BGM007" and "SE007". Ids of 1000 or more are not cut, and give four digits, e.g. "BGM1000".
    /// </summary>
    public const string BGM_NAME = "BGM{0:D3}";
    public const string SE_NAME = "SE{0:D3}";
    /// <summary>
    /// Effect names pad to four digits, so id 12 gives "Ef0012". This differs from BGM_NAME and
    /// SE_NAME, which pad to three.
    /// </summary>
    public const string EFF_NAME = "Ef{0:D4}";
    public const string FILE_NAME_LOCK = "Lock.xml";
    #endregion

    #region Store
	/// <summary>
	/// For appTizer Offerwall domain.
	/// </summary>
	public const string APPTIZER_URLSCHEME = "example.gameapp://";
	/// <summary>
	/// For appTizer Offerwall start event ID.
	/// </summary>
	public const string APPTIZER_STARTEVENTID = "222";
	/// <summary>
	/// For appTizer Offerwall consumption ID.
	/// </summary>
	public const int APPTIZER_CONVERSIONPOINTID = 823;
	#endregion

    #region MISC Const
    /// <summary>
    /// The CO l_ end.
    /// </summary>
    public const string COLOR_END = "[-]";
    #endregion

    #region Constants for 에세이
    /// <summary>
    /// The MA x_ clu.
    /// </summary>
    public const byte MAX_CLUB = 10;
    /// <summary>
    /// The MA x_ clu.
    /// </summary>
    public const byte MAX_CLUBLV = 20;
    /// <summary>
    /// The MA x_ relationshi.
    /// </summary>
    public const byte MAX_RELATION = 6;
    /// <summary>
    /// The RELATIO n_ sh.
    /// </summary>
    public const int RELATION_SHIFT_1 = 10000;
    /// <summary>
    /// The CHA r_ si x_ np.
    /// </summary>
    public const int CHAR_SIX_NPC_ID = 10007;
    /// <summary>
    /// The rel s_ six.
    /// </summary>
    public const byte RELATION_SIX = 6;
    /// <summary>
    /// The rel s_ ran k_4.
    /// </summary>
    public const byte RELATION_RANK_4 = 4;
    /// <summary>
    /// The M i n_ e x_ cha r_i.
    /// </summary>
    public const byte MIN_EX_CHAR = 101;
    /// <summary>
    /// The M a x_ e x_ cha r_i.
    /// </summary>
    public const byte MAX_EX_CHAR = 103;
    /// <summary>
    /// The MA x_ c g_ byt e_ nu m_i.
    /// </summary>
    public const byte MAX_CG_BYTE_NUM = 15;
    /// <summary>
    /// The MA x_ alway s_ mar k_ byte.
    /// </summary>
    public const byte MAX_ALWAYS_MARK_BYTE = 35;
    /// <summary>
    /// The MA x_ collec t_ byt e_i.
    /// </summary>
    public const byte MAX_COLLECTBYTE = 75;
    /// <summary>
    /// The MA x_ collec t_ rewar d_ byt e_i.
    /// </summary>
    public const byte MAX_COLLECTREWARDBYTE = 10; // 16x10 = 3 byte x 10
    public static readonly string[] TERRAIN_NAME_AY = new string[] { "T_School", "T_Shop" };
    #endregion

    #region Const for STATUS
    public const int MAX_STPOWER = 1000; // current
    /// <summary>
    /// 65535 is the largest ushort value, and PROTOTYPE_AVG_ID uses the same number.
    /// </summary>
    public const int MAX_AVG_DATA_ID = 65535; // current
    /// <summary>
    /// The trailing note limits this to below 255. Keep it that way if the value is stored in a
    /// byte.
    /// </summary>
    public const int MAX_BAG_SIZE = 50; // <255
    public const int MAX_BAG_NUM = 20;
    /// <summary>
    /// Mission slots of the role (GData.mRoleMissionAy holds slots 0..18, GMissionMgr walks them
    /// from 18 down).
    /// </summary>
    public const int ROLE_MISSION_MAX = 18;
    /// <summary>
    /// Reward slots of a mission (UI006_Mission btnReward1..6): experience, money and the four
    /// TMissionData.rewardItem entries.
    /// </summary>
    public const int COL_REWARD_MAX = 6;
    /// <summary>
    /// Cards in one row of UI008_Shop (TItemSet fills two cells and the list is padded to pairs).
    /// </summary>
    public const int SHOP_SHOW_COL_NUM = 2;
    public const int MAX_CARD_CATE_NUM = 11;
    public const int CARD_CATE_SHIFT1 = 10;
    public const int CARD_CATE_SHIFT2 = 20;
    public const int LOGIN_ERROR_STR_SHIFT = 100;
    public const int CONNECT_ERROR_STR_SHIFT = 2000;
    public const int CARD_CATE_STR_SHIFT1 = 30153;
    public const int CARD_CATE_STR_SHIFT2 = 30354;
    /// <summary>
    /// Matches a self-closing tag with no slash before its end, e.g. "&lt;name/&gt;".
    /// "&lt;/name&gt;" does not match, because the first character after "&lt;" may not be "/" or
    /// "&gt;".
    /// </summary>
    public const string TAG_MATCH_PATTERN = "<[^/>]+/>";
    #endregion

    #region Const for Friends & Hello
    /// <summary>
    /// The MA x_ friend s_ num.
    /// </summary>
    public const int MAX_FRIENDS_NUM = 30;


    /// <summary>
    /// MAX H ell o_ NU m_ setting
    /// </summary>
    public const byte MAX_HELLO_NUM = 60;
    /// <summary>
    /// 30 hellos give one ticket, and 5 special hellos give one ticket.
    /// </summary>
    public const byte HELLO_TO_TICKET = 30;
    public const byte SPHELLO_TO_TICKET = 5;
    #endregion



    #region Const For Server Handle
    /// <summary>
    /// time to refresh message(seconds)
    /// </summary>
    public const int REFRESH_TIME_SEC = 10;
    #endregion


    #region Count for SYS Package
    public const byte Max_SYS_PACKAGE_NUM = 60;
    public const byte Max_Mail_Num = 60;
    #endregion


    #region PK const
    public const byte PK_LIMIT_LV = 15;
    public const byte PKTIMES_LIMIT = 20;
    /// <summary>
    /// ushort, because 700 does not fit in a byte.
    /// </summary>
    public const ushort PKWINTIMES_LIMIT = 700;
    #endregion


    #region Story Info(CG)

    /// <summary>
    /// The MA x_ frag m_ nu m_i.
    /// </summary>
    public const int MAX_FRAGMENT_NUM = 8;
    /// <summary>
    /// The MA x_ wor d_ collec t_ nu m_i.
    /// </summary>
    public const int MAX_WORDCOLLECT_NUM = 16;
    #endregion

    #region InsertAVg
    public const int ASIDE_NAME_ID = 0;
    public const int ROLE_NAME_ID = 1;
    public const int SELECT_NAME_ID = 2;
    public const int MAX_SELECT_NUM = 3;
    /// <summary>
    /// Equal to MAX_AVG_DATA_ID.
    /// </summary>
    public const int PROTOTYPE_AVG_ID = 65535;
    /// <summary>
    /// Each pad width is part of the asset name, so changing it changes every name built. For
    /// example, 5 gives "BG0005", "CG0005" and "CB00005".
    /// </summary>
    public const string AVGBG_NAME = "BG{0:D4}";
    public const string SPECIALCG_NAME = "CG{0:D4}";
    public const string AVG_CHAR_NAME = "CB{0:D5}";
    public const string MAP_CHAR_NAME = "CS{0:D5}";
    public const string CHAR_PIC_NAME = "CharPic{0:D3}";
    #endregion

    #region HOME Animation
    public const int ACT_DEFAULT_IDLE_SHIFT = 10;
    public const int HOME_ACT_START_ID_SHIFT = 60;
    public const int HOME_ACT_NUM = 6;
    public const string GIRL_ANI_HEADER = "Girl_";
    public const string BOY_ANI_HEADER = "Boy_";
    public const string WALK_ANI_NAME = "Walk01";
    public const string TALK_ANI_NAME = "Mouth001";
    /// <summary>
    /// Id 1 gives "idle001", with a lowercase "i", while ACT_ANI_NAME and FACE_ANI_NAME start with
    /// a capital letter.
    /// </summary>
    public const string IDLE_ANI_NAME = "idle{0:D3}";
    public const string ACT_ANI_NAME = "Act{0:D3}";
    public const string FACE_ANI_NAME = "Face{0:D3}";
    public const int FACE_ANI_ID_ABS = 1;
    public const int FACE_ANI_ID_AFFAIR = 2;
    public const int FACE_ANI_ID_ANGRY = 3;
    public const int FACE_ANI_ID_CONFI = 4;
    public const int FACE_ANI_ID_CONFU = 5;
    public const int FACE_ANI_ID_DIFFI = 6;
    public const int FACE_ANI_ID_DOUBT = 7;
    public const int FACE_ANI_ID_FURY = 8;
    public const int FACE_ANI_ID_HAPPY = 9;
    public const int FACE_ANI_ID_INNOC = 10;
    public const int FACE_ANI_ID_NERV = 11;
    public const int FACE_ANI_ID_NORMAL = 12;
    public const int FACE_ANI_ID_PAIN = 13;
    public const int FACE_ANI_ID_SAD = 14;
    public const int FACE_ANI_ID_SERI = 15;
    public const int FACE_ANI_ID_SMILE = 16;
    public const int FACE_ANI_ID_SURP = 17;
    public const int FACE_ANI_ID_MHLA = 18;
    public const int FACE_ANI_ID_MHLB = 19;
    public const int FACE_ANI_ID_SLA = 20;
    public const int FACE_ANI_ID_SLB = 21;
    public const int FACE_ANI_ID_UPSET = 22;
    public const int FACE_ANI_ID_CHAR1Kiss = 23;
    public const int FACE_ANI_ID_CHAR1SMILE = 24;
    public const int FACE_ANI_ID_CHAR2Kiss = 25;
    public const int FACE_ANI_ID_CHAR2SMILE = 26;
    public const int FACE_ANI_ID_CHAR3Kiss = 27;
    public const int FACE_ANI_ID_CHAR3SMILE = 28;
    public const int FACE_ANI_ID_CHAR4Kiss = 29;
    public const int FACE_ANI_ID_CHAR4SMILE = 30;
    public const int FACE_ANI_ID_CHAR5Kiss = 31;
    public const int FACE_ANI_ID_CHAR5SMILE = 32;
    public const int FACE_ANI_ID_CHAR5LOL = 33;
    /// <summary>
    /// Six entries. The entry at index 0 is 0.
    /// </summary>
    public static readonly int[] HOME_ACT_BLACK = new int[] { 0, 295, 296, 297, 298, 299 };
    #endregion

    #region NPC info
    public const int AVG_NPC_GENDER_UNKNOWN = 0;
    public const int AVG_NPC_GENDER_BOY = 1;
    public const int AVG_NPC_GENDER_GIRL = 2;
    /// <summary>
    /// Text speed, in characters shown per second.
    /// </summary>
    public const int TALK_STR_PER_SECOND = 6;
    #endregion

    #region Friends Function


    public const int REJECT_INVITE_FSTAVGID = 50991;
    public const int REJECT_CHAT_FSTAVGID = 50992;
    public const int REJECT_GIFT_FSTAVGID = 50993;
    public const int TIPSTER_FSTAVG_ID = 40600;
    public const int TIPSTER_NOMONEY_TALK = 95001;
    public const int TIPSTER_ALREADY_FREE_TALK = 95002;
    public const int TIPSTER_DEFAULT_TALK = 95003;
    /// <summary>
    /// 3 selections out of 9 questions, at 10 points each.
    /// </summary>
    public const byte QST_SEL = 3;
    public const byte QST_NUM = 9;
    public const byte QST_POINT = 10;
    public const string PIC_LOVE_LETTER = "C1UI_140";
    public const string PIC_BREAK_HEART = "C1UI_141";

    #endregion

    // Img Set Param
    public const string MONEY_PIC_NAME = "C1UI_044";
    /// <summary>
    /// Upper limit on a number shown on screen.
    /// </summary>
    public const int MAX_NUM_SHOW = 99999;


    /// <summary>
    /// Seven entries, for indexes 0 to 6. MAX_RELATION is 6, so every relation level from 0 up to
    /// that value has a picture.
    /// </summary>
    public static readonly string[] RELATION_STAT_PIC_AY = new string[]{
        "C1UI_188",
        "C1UI_133",
        "C1UI_134",
        "C1UI_135",
        "C1UI_136",
        "C1UI_137",
        "C1UI_138"
    };

    /// <summary>
    /// Indexed by colour id, so the order matters. Entries 1 and 2 hold the same value. Inserting
    /// or removing an entry shifts every later id.
    /// </summary>
    public static readonly string[] COLOR_AY = new string[]{
        "[FFFFFF]",
        "[FF0000]",
        "[FF0000]",
        "[00FF00]",
        "[FF00FF]",
        "[505050]",
        "[FF7C00]",
        "[0A5A0A]",
        "[0142FD]",
        "[FFC015]",
        "[1BA31D]",
        "[85FF85]"
    };
    /// <summary>
    /// Indexed by colour id, from index 0 (white) to index 9 (black).
    /// </summary>
    public static readonly string[] NICO_COLOR_AY = new string[]{
        "[FFFFFF]",
        "[FF0000]",
        "[FF7F7F]",
        "[F5B330]",
        "[FFFF00]",
        "[00FF00]",
        "[00FFFF]",
        "[0000FF]",
        "[FF00FF]",
        "[000000]"        
    };
    /// <summary>
    /// Nine picture indexes: 1 to 6, then 101 to 103. The last three lie within the range
    /// MIN_EX_CHAR to MAX_EX_CHAR.
    /// </summary>
    public static readonly int[] CHAR_PIC_IDX = new int[] { 1, 2, 3, 4, 5, 6, 101, 102, 103 };
    /// <summary>
    /// Indexes 0 and 1 use the same picture.
    /// </summary>
    public static readonly string[] ONLINE_STAT_PIC = new string[] { 
        "C1BTN_005",
        "C1BTN_005",
        "C1BTN_004",
        "C1BTN_003"
    };
    #region constants for reward

    public const string REWARD_PIC_ENERGY_STR = "C1UI_046";

    /// <summary>
    /// Index 0 is string.Empty, so the pictures run from index 1 to 7.
    /// </summary>
    public static readonly string[] STPOWER_PIC_NAME = new string[]{
        string.Empty,
        "C1UI_096",
        "C1UI_097",
        "C1UI_098",
        "C1UI_099",
        "C1UI_100",
        "C1UI_101",
        "C1UI_102"
    };
    public static readonly string[] ADDRANGE_PIC_NAME = new string[]{
        "C1UI_199",
        "C1UI_196",
        "C1UI_197",
        "C1UI_198"
    };
    public static readonly string[] PIC_RANK = new string[]{   
        "C1UI_228",
        "C1UI_229",
        "C1UI_230"
    };
    /// <summary>
    /// Indexed by reward type, and the position must stay matched to the type. Types that need no
    /// image hold their own index as text, such as "3" at index 3, so the array stays in step with
    /// the ids.
    /// </summary>
    public static readonly string[] REWARD_PIC_STR_AY = new string[]
	{
		"C1UI_094", // "ST_POWER"
		"C1UI_044", // "MONEY"
		"C1UI_045", // "ENERGY_CAN"
		"3", 		// "ENERGY_DATE" - image not required
		"4", 		// "STP_POWER" - image not required 
		"C1UI_062", // "RA_POWER"
		"C1UI_048", // PK_POWER
		"C1UI_047", // "PK_CASE_POWER"
		"8", 		// "PK_CASE_ENERGY" - image not required		
		"9",  		// "PK_WIN" - image not required
		"10", 		// "PK_RATE" - image not required
		"11", 		// "EQIP_STP_POWER" - image not required
		"C1UI_088", // "PKG_ENG"
        "C1UI_087", // "PKG_ENG"
		"14", 		// "REBORN_GENE_LIMIT" - image not required
		"15", 		// "REBIRTH_POTION" - image not required
		"C1UI_233",  	// "Love Letter"
		"C1UI_255"  // Boss Mark
   	};
    /// <summary>
    /// Index 0 holds a placeholder, and images start at index 1.
    /// </summary>
    public static readonly string[] REWARD_ENERGYCAN_PIC_AY = new string[]
	{
		"0",
		"C1UI_103",
		"C1UI_184",
		"C1UI_186"
   	};
    /// <summary>
    /// Index 0 holds a placeholder, and images start at index 1.
    /// </summary>
    public static readonly string[] REWARD_DATAENERGY_PIC_AY = new string[]
	{
		"0",
		"C1UI_104",
		"C1UI_187"
   	};

    /// <summary>
    /// Indexed by card kind. Index 0 and index 7 hold placeholders, and indexes 8 to 10 share one
    /// image.
    /// </summary>
    public static readonly string[] CARD_KIND_PIC_AY = new string[]
	{
		"0",
		"C1UI_161",
		"C1UI_162",
		"C1UI_163",
		"C1UI_164",
		"C1UI_165",
		"C1UI_167",
		"7",
		"C1UI_166",
		"C1UI_166",
		"C1UI_166",
		"C1UI_274",
   	};
    public static readonly string[] CARD_ROLEPROPERTY_PIC_AY = new string[]
	{
		"C1UI_161",
		"C1UI_161a",
		"C1UI_161b",
		"C1UI_161c",
		"C1UI_161d",
		"C1UI_161e"
   	};
    public static readonly string[] CARD_EQPROPERTY_PIC_AY = new string[]
	{
		"C1UI_162",
		"C1UI_162a",
		"C1UI_162b",
		"C1UI_162c",
		"C1UI_162d",
		"C1UI_162e",
   	};
     /// <summary>
     /// Index 0 holds a placeholder, and images start at index 1.
     /// </summary>
     public static readonly string[] REWARD_PKGENERGY_PIC_AY = new string[]
	{
		"0",
		"C1UI_236",
		"C1UI_235"
   	};
    /// <summary>
    /// Index 0 holds a placeholder, and images start at index 1.
    /// </summary>
    public static readonly string[] REWARD_REBORNPOTION_PIC_AY = new string[]
	{
		"0",
		"C1UI_264",
		"C1UI_265"
   	};
    #endregion
    #region Const for Card Mark
    public static readonly string[] ORDER_FRAME_PIC_AY = new string[]
	{
		"C1UI_271",
		"C1UI_270",
		"C1UI_261",
		"C1UI_260",
		"C1UI_259"
   	};
    #endregion
    #region Const for Card Evolution
    /// <summary>
    /// The D o w n_ COS t_ limi t_ AY.
    /// </summary>
    public static readonly int[] DOWN_COST_LIMIT = new int[] { 0, 2, 2, 2, 3 };
    /// <summary>
    /// The D o w n_ CO s t_ EF f_ ID.
    /// </summary>
    public const int DOWN_COST_EFF_ID = 210;
    /// <summary>
    /// The e f_ evoe_ pic.
    /// </summary>
    public static string[] EF_EVO_PIC = new string[] { "Ef_Evo_2", "Ef_Evo_3" };
    #endregion

    #region Const For Mission
    /// <summary>
    /// Unity Color components run from 0 to 1, not 0 to 255, and alpha defaults to 1 when it is
    /// left out.
    /// </summary>
    public static readonly Color EVT_MISSION_FONT_CLR = new Color(0.64f, 0.00f, 0.14f);
    public static readonly Color EVT_MISSION_BORDER_CLR = new Color(1.00f, 0.77f, 0.77f);
    public static readonly Color NORMAL_MISSION_FONT_CLR = new Color(0.42f, 0.22f, 0.03f);
    public static readonly Color NORMAL_MISSION_BORDER_CLR = new Color(0.99f, 0.82f, 0.42f);
    #region 
    /// <summary>
    /// Level limits, 35 for P3 and 50 for P4.
    /// </summary>
    public const byte P3_LV_LIMIT = 35;
    public const byte P4_LV_LIMIT = 50;
    /// <summary>
    /// ushort, because 280 does not fit in a byte.
    /// </summary>
    public const ushort MAX_MISSION_MARKID = 280;
    public const byte MISSION_MAX_NUM = 18;
    /// <summary>
    /// Equal to MISSION_MAX_NUM.
    /// </summary>
    public const byte MISSION_NUM_SAMETIME = 18; // 15 ->18 : 2014.06.12.
    public const byte MISSION_VALUE_MAX_NUM = 3;
    /// <summary>
    /// Components run from 0 to 1, and alpha defaults to 1.
    /// </summary>
    public static readonly Color CLR_CYAN = new Color(0.5f, 0.9f, 0.9f);
    public static readonly Color CLR_WHITE = new Color(1f, 1f, 1f);
    public static readonly Color CLR_GRAY = new Color(0.5f, 0.5f, 0.5f);
    public static readonly Color CLR_RED = new Color(1f, 0, 0);
    public static readonly Color CLR_GREEN = new Color(0f, 1f, 0f);
    public const int MAX_MISSION_REWARD_NUM = 4;
    #endregion
    #region Const for EVT-Mission

    /// <summary>
    ///useful value in setting Evt-Mission. see UIManager.CS or somewhere.
    ///unique value can be set as a EVT MISSION in Mission-DB data file.
    /// </summary>
    public const int MAX_MISSION_ID = 200;
    /// <summary>
    /// Event mission ids start at 1001, well above MAX_MISSION_ID (200), so the two ranges do not
    /// overlap.
    /// </summary>
    public const int MIN_EVT_MISSION_ID = 1001;
    public const string EVT_MISSION_BTN_PIC = "C0BTN_007a";
    public const string NORMAL_MISSION_BTN_PIC = "C0BTN_007";

    #endregion
    #endregion

    #region Const For ACH
    /// <summary>
    /// The MA x_ ac h_ mar k_ byte.
    /// </summary>
    public const byte MAX_ACH_MARK_BYTE = 50;
    /// <summary>
    /// The MA x_ AC h_ markid.
    /// </summary>
    public const ushort MAX_ACH_MARKID = 400;
    /// <summary>
    /// The ma x_ ac h_ cat e_ num.
    /// </summary>
    public const int MAX_ACH_CATE = 5;
    #endregion

    #region Guild Const
    public const int MAX_ICON_NUM = 3;
    public const int MAX_RES_NUM = 3;

    public const int MAX_BUILD_BUFF_NUM = 3;
    public const int MAX_BUILD_NUM = 7;
    /// <summary>
    /// Id 5 gives "buff005".
    /// </summary>
    public const string BUFF_NAME = "buff{0:D3}";

    /// <summary>
    /// To set up a guild, a player needs level 20, 300 STP and 300000 money.
    /// </summary>
    public const int GUILD_SETUP_NEED_LV = 20;
    public const int GUILD_SETUP_NEED_STP = 300;
    public const int GUILD_SETUP_NEED_MONEY = 300000;

    #region Constant for defence war
    public const int GUILD_MAX_SELF_RES = 1000000;
    /// <summary>
    /// Seven entries, for indexes 0 to 6.
    /// </summary>
    public static readonly int[] GUILD_STP_CONVERT_TARGET = new int[] { 
        0, 
        1, 
        1, 
        3, 
        2, 
        2, 
        3 
    };
    #endregion
    #endregion

    #region Const For PKRank

    /// <summary>
    /// Indexed by rank, with 11 entries for ranks 0 to 10. This matches MAX_PKRANK_RANK = 10. Some
    /// ranks share a picture, e.g. ranks 4 and 5 both map to 4.
    /// </summary>
    public static readonly int[] NICK_PIC_ID = new int[] { 0, 1, 2, 3, 4, 4, 5, 6, 6, 7, 7 };

    public const int MAX_PKRANK_ROLE = 5;
    public const int MAX_PKRANK_RANK = 10;
    public const int MAX_PKRANK_RECORD = 20;
    public const string IMG_RANKUP = "C1UI_196";
    public const string IMG_RANKDN = "C1UI_199";
    /// <summary>
    /// Indexed by rank role, with 6 entries for roles 0 to 5, matching MAX_PKRANK_ROLE = 5. Role 0
    /// gives no bonus, and role 3 gives 0.08.
    /// </summary>
    public static readonly float[] RANK_BONUS = new float[] { 0f, 0.06f, 0.07f, 0.08f, 0.09f, 0.1f };
    public const string IMG_PKRANK_NICK = "C1UI_30";
    public const int SUP_EQPOS_START = 20;
    public const int MAX_SUPPORT_NUM = 5;
    #endregion

    public static readonly string[] OLD_CHAR_PIC = new string[] {   
        "C1UI_128",
        "C1UI_129",
        "C1UI_130",
        "C1UI_131",
        "C1UI_132",
        "C1UI_276",
        "C1UI_277",
        "C1UI_278"
    };
    public static readonly string[] CAMERA_EFF_NAME_AY = new string[] {
        "FadeCam",
        "TwirlCam",
        "VortexCam"
    };
    #region Const For Support
    public const string TYPE_PIC_HEAD = "C1UI_";
    public const int TYPE_PIC_ID = 313;
    public const int MAX_SAME_SUPTYPE = 2;
    #endregion

    /// <summary>
    /// CommonStr ids of UI026_GuildQuest, each STRID_ name holding its id. NEED_MORE_GEMSTONE is
    /// the text the other gem purchases show when gems are short (10008).
    /// </summary>
    public enum STR_IDX
    {
        NEED_MORE_GEMSTONE = 10008,
        STRID_30473 = 30473,
        STRID_35039 = 35039,
        STRID_35040 = 35040,
        STRID_35042 = 35042,
        STRID_35044 = 35044,
        STRID_35045 = 35045,
        STRID_35070 = 35070,
    }

    /// <summary>
    /// Relation ranks (GFunction.GetCharRelationRank, 0 for none). Value not fixed by the code;
    /// NORMAL, the rank a guild quest needs, is chosen as the first rank.
    /// </summary>
    public enum E_RELATION_STAT
    {
        NORMAL = 1,
    }
}
