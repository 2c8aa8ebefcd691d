/*
 * Declares value types for other code to share: connection error codes, build platforms, resource
 * load and storage kinds, internal network message and gateway header layouts, battle stats,
 * story-scene effect, character display and camera effect kinds, layer indices, tutorial step ids,
 * exploration pages and events, a payment order and a friend record. Nothing here runs logic. The
 * enums only name numbers, and each struct field holds its default (zero, false or null) until
 * other code fills it.
 */
using UnityEngine;
using System;
using System.IO.Compression;
using System.Security.Cryptography;
using WelbeTec.DesignPattern;

/// <summary>
/// None is member 0, so a defaulted EConnectError reads as no error.
/// </summary>
public enum EConnectError
{
	None,//无错误
	ConnectError,//连接出错
	ConnectingError,//地址出错
	SendMsgError,//发送数据包错误
	ConnectTimeOut,//连接超时
	LoadFileListError,//下载文件列表错误
	DownloadFileError,//下载文件错误
	LoadDataError,//加载数据错误
	LoadFstPackError,//加载初始包错误
	ReceiveMsgError,//接受数据错误
	WriteDataError, //写入数据错误
	ChkVersionError,//检查版本错误
	LoadSvrIPListError,//加载服务端地址列表失败
	OptiError,//登录平台失败
}
public enum  EBuildPlatForm : int
{
	iPhone = 0,
	iPad,
	Android,
    Web,
}
public enum EDataLoadType
{ // 资源加载类型
	Res = 0, // Resource加载本地文件
	Ast = 1, // AssetBundle加载文件
}
public enum EXMLKind : byte
{ // 文件存储类型
	Temporary = 0,// 临时文件，登录后自动清除
	Persistent,// 本地存储，存储在Documents下
	Resource// Resources下的文件，使用WWW逻辑自动转化成AssetBundle加载
}
/// <summary>
/// UserID is an array reference, so a default RequestData holds null there, not an empty array.
/// </summary>
public struct RequestData
{
    public string RequestID;
    public string[] UserID;
}
#region 网络消息
public struct TNetMsg
{
	//此结构仅做内部流通，不承担补齐结构的功能
	public int Who;//远程接收者
	public byte MsgNo;//消息编号
	public byte SubNo;
	public ushort GSWho;//游戏服务器接收者
	public int GSSN;//游戏服务器顺序号
	public TByteArray Value;//数据区
}
/// <summary>
/// The four fields hold six bytes of data in declared order; PacketLen is a ushort, so a length
/// above 65535 cannot be stored.
/// </summary>
public struct TGateHeader
{
	public ushort Header;
	public ushort PacketLen;
	public byte MsgNo;
	public byte SubNo;
}

#endregion

#region 其他信息
[System.Serializable]
public struct TBattleWarriorInfo
{
	public uint HP;
	public uint ATK;
	public uint DEF;
}
[System.Serializable]
public struct TBattleInfo
{
	public byte ActIndex;
	public byte DefIndex;
	public uint HurtValue;
	public uint[] HpAy;
}
#endregion

#region Avg相关
public enum EAvgUiMode
{
	Avg = 0,
	Option,
    Home,
    Loading,
    TipsterOpt
}

public enum EAvgEffType
{
	None = 0,
	Talk = 1,
	ShowPeople = 2,
	Select = 3,
	ChangeAvg = 4,
	SpecialCg = 5,
	RandomSel = 6,
	GotoEvent = 7,
	GetMission = 8,
	FinQuest = 9,
	ChangeBgm = 10,
	SoundEffect = 11,
	ChangeBgPic = 12,
	Emotion = 13,
	LoveAnswer = 14,
	CameraEff = 15,
	KanaBlack = 16,
	HomeMode = 17,
	HideLR = 18,
	/// <summary>
	/// Most effect ids run from 0 to 18, while the result and end markers sit far apart at 60000,
	/// 60001 and 65535, the top of the unsigned 16-bit range.
	/// </summary>
	DateResult = 60000,
    ChatResult = 60001,
	EndAvg = 65535
}
public enum ETerrain
{
	School = 0,
	Shop = 1,
	None
}

public enum ESpTalkType
{
	FirstTalk = 0,
	ChattedTalk,
	CharCallRole,
	RoleCallChar
}
public enum ERandomSelType
{
    None = 0,
    MainDateOpt = 1,
    SubDateOpt = 2,
    DynamicOpt = 3,
    MainChatOpt = 4,
    SubChatOpt = 5
}
public enum ETouchPoint
{
    None = 0,
    Head = 1,
    Hand,
    Mouth,
    Breast
}
#region 角色展示效果

public enum ECharacterState
{
	Idle,
	Rest,
	Run,
	Walk,
	/// <summary>
	/// Count comes after the four real states, so it equals 4, the number of states before it.
	/// </summary>
	Count
}

public enum ECharShowKind
{//人物出现动画
    None,
    Show,//渐现
    Hide,//渐隐
    RtoLShow,//右进左进
    LtoRShow,//左进右进
    HideToR,//右走隐
    HideToL,//左出隐
    FadeIn,//淡入
    FadeOut,//淡出
    TurnFront,
    TurnRightFront,
    TurnLeftFront,
    TurnRight,
    TurnLeft,
    TurnRightBack,
    TurnLeftBack,
    TurnBack,
    DirFront,
    DirRightFront,
    DirLeftFront,
    DirRight,
    DirLeft,
    DirRightBack,
    DirLeftBack,
    DirBack
}

public enum ENewCamEffect
{
    None = 0,
    FadeOut,
    FadeIn,
    VenetianBlindOut,
    VenetianBlindIn,
    SimpleBlackOut,
    SimpleBlackIn,
    SquareOut,
    SquareIn
}
#endregion

#endregion

#region Comm御芜拿媳
public enum ECommSelUiMode
{
	Study = 0,
	Work
}
#endregion
#region 系统
/// <summary>
/// 系统层级设置
/// </summary>
public enum ELayer
{
	/// <summary>
	/// Members count up from 0 without gaps, so UI is 8 and CharacterObj is 11; inserting a member
	/// shifts every later value.
	/// </summary>
	Defualt = 0,//默认
	TransparentFX,//半透明FX
	IgnoreRaycast,//忽略射线检测
	Layer3,
	Water,
	Layer5,
	Layer6,
	Layer7,
	UI,		//界面
	SceneObj,//场景物品
	Map,		//远景图
	CharacterObj,//角色
}
#endregion
#region 引导
public enum ENewbieGuide
{
	/// <summary>
	/// Explicit ids are listed out of order; each unassigned member takes the previous value plus
	/// one, so Date is 202 and Friend through Fail run from 209 to 216.
	/// </summary>
	Story = 201,
	Date,
	DrawCard = 205,
	Finish = 206,
	Reward = 204,
	Mission = 207,
	Strengthen = 203,
	Setting = 208,
	Friend,
	StudyWork,
	Love,
	Evolution,
	CheerAct,
	CheerPK,
	TimeLimit,
	Fail
}
#endregion
#region 探险相关
public enum ExploPage
{// 探险大界面
    StageMenu = 0, // 关卡菜单
    MainExplo, // 探险选项菜单
    Count // 页数
}
public enum ExploEvent
{
    Battle = 0, // 战斗
    Fail, // 挑战失败
    Friend, // 好友
    Story, // 剧情
    King,
    Explo, // 探险
    Coin, // 金币
    AVG, // 美女
    Finish, // 奖励
    Card // 新卡片
}
public enum EGuildRank
{ // 帮会职位
	Member = 0, // 普通会员
	Leader, // 帮主
	SubLeader // 副帮
}
#endregion

#region 支付方式
public struct DaldarioOrder
{
	public string packageName;
	public string orderId;
	public string transId;
	public bool itemChange;
	public string payName;
	public double amount;
	public int paymentId;
}
#endregion
#region 日常任务
public enum EMissionState
{
	Progressing = 0,
	New = 1,
	Done = 2,
}
#endregion

#region 卡牌
public enum PropDamageAdjust// 卡牌攻击修正
{
	None = 0,
	Add = 1, // 增加
	Minus // 减少
}
#endregion

#region FB好友
public struct FBFriendData
{
    public string Uid;
    public string Name;
    public uint PlayerID;
    public bool IsSend;
}
#endregion
