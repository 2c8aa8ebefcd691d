using UnityEngine;
using System;

#region server communications

public enum LogInType : int
{
    Self,
    UDID,
    FB,
    TouchScreen,
    Daldario,
    Twitter,
}

public enum UpdateType : int
{
    /// <summary>
    /// Values are implicit from Act = 0 upward, so inserting a kind renumbers every later one; new
    /// kinds belong at the end.
    /// </summary>
    Act,
    Club,
    MaxAct,
    Exp,
    Lv,
    Coin,
    Gem,
    Date,
    Coupon,
    MissionNum,
    Relation,
    PlayerName,
    FriendsNum,
    FriendsData,
    Art,
    Charm,
    Liter,
    Tech,
    Other,
    Physic,
    PlPic,
    HelloData,
	MissionStat,
	Moral,
	AchStat,
	MaxDate,
	Exchange,
	GuildRes,
	SelfGuildRes,
	GuildName,
	GuildBuild, // Lv
	GuildRank,
	GuildID,
}

#endregion

#region partwork logic

public enum ExploType : int {
    Story,
    Mission,
    /// <summary>
    /// After1 restarts the numbering at 10, so After1 to After6 are 10 to 15 and the values 2 to 9
    /// are left unused.
    /// </summary>
    After1 = 10,
    After2,
    After3,
    After4,
    After5,
    After6,
    /// <summary>UI004_Explore's name for the main story, which it reads from mMinStoryID.</summary>
    Main = Story,
    /// <summary>Base of the after-stories: type - Af0 indexes GData.mMinAfID (After1 gives 0).</summary>
    Af0 = After1,
};








#region event logic
#region definition

// event kinds
public enum EEventKind : int {
    /// <summary>
    /// Every kind has an explicit number, so reordering members keeps their values.
    /// </summary>
    None = 0,                       // 無し                                  [EventID常時]
    OpenUi = 1,                     // UIを開く                              [UiType, ReferID]
    CharClick = 2,                  // 女の子タッチ                          [EventID常時]
    DoStudy = 3,                   // 受講                                  [EventID常時]
    DoWork = 4,                    // バイト                                [EventID常時]
    DoClub = 5,                    // 部活                                  [EventID常時]
    Tipster = 6,                    // 情報屋（リロード）                    [EventID常時]
    Hospital = 7,                   // 病院		                             [EventID常時]
}

// UI種別
public enum EUi : int
{
    None = 0,
    AvgMode,        // AVG実行画面
    Battle,
    Create,
    Login,
    Main,
    Mission,
    MainStory,
    Explore,
    Bag,
    CardSet,
    Cashapon,
    CharInfo,
    CardUpdate,
    CardEvo,
    FriendList,
    FriendSearch,
    PlayerInfo,
    SocialInfo,
    Menu,
    Map,
	MailBox,
	Activity,
	PK,
	Rank,
	PrePaid,
	FriendInvite,
	BossExplore,
	PKAct,
	Collection,
	Menu1,
	GuildSearch,
	GuildMember,
	MemberInvite,
	GuildBattle,
	GuildRank,
	PKRank,
	CardSupport,
	
}

#endregion

#endregion

public enum ESignType : int {
    None = 0,          // 未設定
	Study,				// 学業
	Work,				// バイト
	Club,				// 部活
    Hospital,           // 病院
};

#region reward image

// template of reward
public enum ERewardKind : int
{
    None = 0,                   // 無し
    Money,                      // 所持金
    Exp,                        // ふれんど経験値
    RankCard,                   // ランクカード
    NormalCard,                 // ノーマルカード
    Relation,                   // 絆
    Cash,                       // 課金pt
    GachaTicket, 		        // ガチャ券(ふつー)
    Avg,                        // ストーリー解放
    FinMainStory,               // ストーリー全完化
    EnergyCan,                  // 燃料缶
    DateEnergyCan,              // やる気入り燃料缶
    NoBoomTicket,               // ランク上昇ロック
    DateGachaTicket,            // ガチャ券(デート)
    EventGachaTicket,           // ガチャ券(イベント)
    PKCan,                      // 加工品
    Chashapon,                  // valentine Gacha
    ReMark2Ticket,				// リマークチケット

    GetCG,                      // CG解放
    Fragment,                   // 欠片解放
    RebornPotion,               // 特訓回数追加

	/// <summary>
	/// Blank lines do not reset the implicit count, so GuildRes is 21 and WordCollect is 22.
	/// </summary>
	GuildRes,                   // ギルドの補給物資
	WordCollect,                // 単語帳完成

    /// <summary>
    /// Other spellings of the kinds above, as UI022_Reward, UI006_Mission and UI023_Activity use
    /// them: CARD/MapCard show a card with rank 1 (NormalCard), CARD_RANDOM/RoleCard/HeroCard a
    /// card with its rank (RankCard), PrizeBag a reward bag (Chashapon).
    /// </summary>
    NONE = None,
    MONEY = Money,
    Coin = Money,
    EP = Exp,
    CARD = NormalCard,
    MapCard = NormalCard,
    CARD_RANDOM = RankCard,
    RoleCard = RankCard,
    HeroCard = RankCard,
    PrizeBag = Chashapon,

    /// <summary>
    /// Kinds UI023_Activity lists among the costs it does not count; no reward of this game has
    /// them. Numbered from 100 so the kinds above keep their range; values not fixed by the code.
    /// </summary>
    BattleCoe = 100,
    MaxFriend,
    Ap,
    RedFriend,
    Fatigue,
    TeamVigor,
    CardLvlUpRedeem,
    CardknightLvlUpRedeem,
    GvGPrize,
    ArenaPrize,
    ForceMarch,
    BuyConsume,
    SaleSkillPoint,
    KnightKingdomPrize,
    KnightKingdomFame,
    WarriorCoin,
    WarriorPrize1,
    WarriorPrize2,
    PrizeWheel,
    UnionTower,
    SvrTFPoint,
    CherryValue,
    CherryPrize,
    MagicBook,
    MagicBookPiece,
    EquipModify,

    /// <summary>
    /// Set apart at 999 so the sequential kinds, now ending at WordCollect = 22, can grow without
    /// reaching it.
    /// </summary>
    Energy = 999,               // 前提：燃料缶を表示できるか
}

public enum EAvgType : int
{
    Normal,
    MainStory,
    SpDate,
    FallInLove,
    Date,
    Home,
    Tipster,
    /// <summary>
    /// Tipster is 6, so 7 is what Memory would get anyway; the explicit value keeps it at 7 if a
    /// member is inserted above.
    /// </summary>
    Memory = 7,/// <summary>
               /// 思い出アルバム情報
               /// </summary>
}

// emit
public enum EmitType : int
{
    Exp = 0,
    Gem,
    Money,
    Energy,
    Coupon,
    Art,
    Charm,
    Liter,
    Tech,
    Other,
    Physic,
	/// <summary>
	/// The guild bonuses follow Physic = 10, so Guild1 to Guild3 are 11 to 13.
	/// </summary>
	Guild1, // ギルドの補給物資消費色ボーナス
	Guild2, // ギルドの欠けてる色補完
	Guild3, // ギルドの欠けてる色の成功率減少
}

#endregion

#region mission conditions

// kind of mission condition
public enum EMissionCondKind : int
{
    None = 0,       // 対象外

    // battle win
    War,                 // バトル勝利

    // table work
    Study,               // 受講一人完了
    Work,                // バイト一人完了
    Club,                // 部活一人完了

    // story work
    [Obsolete("MainstoryClear is obsolete. Use SearchClear.")]
    MainstoryClear,       // ストーリー完全クリア数(obsolete)

    /// <summary>
    /// MainstoryClear stays declared so that GetCard keeps 6 and every later kind keeps its number.
    /// Search is 9 and SearchClear is 10, two separate values.
    /// </summary>
    GetCard,            // カードを指定枚数所持する
    PowerUp,            // パワーアップ回数
    RankUp,             // ランクアップ回数
    Search,             // 探索クリア数

    SearchClear,             // 探索クリア数

    NormalDate,         // 通常デート勝利
    Chat,               // チャット勝利
    RelationRank,       // 絆ランク
    Level,              // レベル
    WorkMoney,          // 一週間の生活費
    AllMoney,           // 所持金合計(隠し含む)
    StudyPower,         // 一週間の勉学力

    AddFriend,          // 友達追加回数
    SayHello,           // 挨拶ボタン任意数

    SellCard,           // カードを売却する任意枚数
    PK,                 // PK回数

    InviteCode,         // 招待コードを受け取った場合
    GetFragment,        // 欠片取得数
    FragmentNum,        // 欠片取得数(所持数)

    SacGuildRes,
    GetEvtTicket,
    NewEvo,

	RelationUp, // 絆アップ回数
	RelationDn, // 絆ダウン回数

	/// <summary>UI017_HelloMsgBox's name for greeting a friend, counted as SayHello.</summary>
	FriendSayHello = SayHello,
}

#endregion


#region other

public enum EPlayEffType : int
{
    None,
    RelationUp,         // 親愛上昇エフェクト
    RelationDn,         // 親愛下降エフェクト
    Blush,              // 赤面
    Tear,               // 涙

    TouchHead,          // 頭なでなで
    TouchMouth,         // 口を触る
    TouchWaist,         // 腰に手を回す

    KiOfHuman,          // 人間の気
    KiOfDarkBlade,      // 暗黒剣の気
    KiOfNightCrow,      // 夜雀の気
    KiOfLifa,           // ライファの気
    TouchHandR,         // 右手を持つ
	TouchHandL,         // 左手を持つ

	FireFist,		// 炎拳
	ThunderFist,	// 雷拳
};

public enum EBgPicChangeEff : int
{
    None,
    Fade,
    VenetianBlind,
    ScreenVibrate,
    Snow,
}

#endregion




#endregion


#region download

// download status
public enum EDownLoadStep : int
{
    /// <summary>
    /// The two failures take 0 and 1, and the progress steps start at NeedNewVersion = 2.
    /// </summary>
    SomeError,      // 通信エラー
    WriteProcError, // 書き込み失敗
    NeedNewVersion, // マスター最新化必要
    VersionOk,      // 最新版
    GetListOver,    // リスト取得完了
	DownLoadOver,   // ダウンロード完了
	DlResMagOver,    // ダウンロードファイル管理情報作成完了
    EnterGame,      // ゲーム起動
    SvrListOk,      // masterリソースの取得完了
    OptiOk,         // optionデータ取得完了
}

#endregion
