/*
 * Defines the data records for game tables and player state, with two of them able to fill
 * themselves from a network message. Each struct has a constructor taking a bool it never reads,
 * because C# before version 10 does not let a struct declare its own parameterless constructor.
 * Those constructors set scalars to zero, strings to string.Empty and arrays to fresh or empty
 * arrays, whereas default(T) would leave strings and arrays null. Records with variable-length
 * lists start with an empty array and are sized later by Init methods that replace the array with
 * a given number of freshly constructed elements. TEqCardData.GetData reads a fixed sequence from
 * one TByteArray, calling TBagCardData.GetData for each of 19 card slots and then reading 5 order
 * bytes, so the call order defines how the message is consumed.
 */
using System;
using System.Runtime.InteropServices;

// TNpcData
// code start 0

[Serializable]
public struct TNpcData
{
    public ushort npcId;										// NPC的ID
    public byte npcKind;										// 1代表男性NPC, 2代表女性NPC
    public byte npcGender;                                      // 性别
    public ushort picNo;										// Npc头像的Id
    public ushort oriNpcId;                                     // 剧情中的原始对象Id; 如果当前NPCId不等于0，则NPC的文本为剧情中的原始对象的头像

    /// <summary>
    /// The bool argument is never read. Callers write new TNpcData(true) to get an explicitly
    /// zeroed record, and the same pattern recurs in every struct below.
    /// </summary>
    public TNpcData(bool boolFlag)
    {
        npcId = 0;
        npcKind = 0;
        npcGender = 0;
        picNo = 0;
        oriNpcId = 0;
    }
}
// TNpcData
// code end 


// TAvgData
// code start 0

[Serializable]
public struct TAvgData
{
    /// <summary>
    /// The three ids are fixed scalars, while the event list varies in length per entry and is
    /// sized by InitAvgEventAy or CopyFrom.
    /// </summary>
    public ushort avgId;											// 文本Id
    public ushort initBgPicId;										// 初始背景图片Id
    public ushort initBGMId;										// 初始音乐Id

    public TAvgEvent[] avgEventAy;								    // 每一个数组都是一句对话当中出现的，可以包含当前事件的文本Id，图片Id，以及玩家选择题当中的分支信息

    /// <summary>
    /// Starts avgEventAy as a zero-length array rather than null, so code can read Length or loop
    /// over it before InitAvgEventAy or CopyFrom runs.
    /// </summary>
    public TAvgData(bool boolFlag)
    {
        avgId = 0;
        initBgPicId = 0;
        initBGMId = 0;

        avgEventAy = new TAvgEvent[0];
    }

    // 初始化AVG事件数组
    public void InitAvgEventAy(int evtNum)
    {
        // Replaces any existing array and discards its events. An evtNum of 0 gives an empty
        // array, and a negative evtNum makes the allocation throw OverflowException.
        avgEventAy = new TAvgEvent[evtNum];
        for (int i = 0; i < evtNum; i++)
        {
            // Each slot is built with TAvgEvent's bool constructor instead of being left at the
            // type's default value; CopyFrom relies on this when it writes into each slot's praAy.
            avgEventAy[i] = new TAvgEvent(true);
        }
    }

    /// <summary>
    /// Gives this record its own event array: InitAvgEventAy reallocates it to aSource's length,
    /// then eventId, effId and praAy entries 0 to 2 are copied slot by slot. For example, a source
    /// with 4 events yields a new 4-slot array that is not the same array object as aSource's.
    /// aSource.avgEventAy must be non-null. Because TAvgData is a struct, the result lands only in
    /// the variable or array slot CopyFrom is called on, not in a copy such as a property's return
    /// value.
    /// </summary>
    public void CopyFrom(TAvgData aSource)
    {
        int arrayLen = 0;
        avgId = aSource.avgId;
        initBgPicId = aSource.initBgPicId;
        initBGMId = aSource.initBGMId;
        // The length is taken before reallocating, so the loop below covers exactly the source's
        // events.
        arrayLen = aSource.avgEventAy.Length;
        InitAvgEventAy(arrayLen);
        for (int i = 0; i < arrayLen; i++)
        {
            avgEventAy[i].eventId = aSource.avgEventAy[i].eventId;
            avgEventAy[i].effId = aSource.avgEventAy[i].effId;
            // Only the first three praAy entries are copied. Each new slot's praAy must therefore
            // hold at least three entries or this indexing throws, and any entries past index 2
            // keep whatever TAvgEvent's constructor gave them.
            avgEventAy[i].praAy[0] = aSource.avgEventAy[i].praAy[0];
            avgEventAy[i].praAy[1] = aSource.avgEventAy[i].praAy[1];
            avgEventAy[i].praAy[2] = aSource.avgEventAy[i].praAy[2];
        }
    }
}
// TAvgData
// code end 


// TCardData
// code start 0

// 卡牌属性
[Serializable]
public struct TCardData
{
    public ushort cardId;									// 卡牌Id。十进制为4位整数，如1001，第一位为卡牌品质，0为N卡，1为R卡，2为SR卡，3为SSR卡，4为UR卡，后面三位为NPC的Id
    public byte    cardKind;									// 卡牌种类 0代表NPC卡牌，1代表装备卡牌
    public byte cardProperty;                              // 小卡属性
    public ushort npcId;                                    // 其对应的NPC的id
    public ushort picId;                                    // 小卡的背景图Id
    public ushort modelId;                                  // 小卡的模型Id

    /// <summary>
    /// A byte, so the rarity code is limited to 0 to 255.
    /// </summary>
    public byte cardRarity;								    // 卡牌稀有度, 0为N, 1为R,  2为SR, 3为SSR, 4为UR, 5为N+, 6为R+, 7为SR+, 8为SSR+, 9为UR+
    /// <summary>
    /// The attribute only stores SizeConst = 2 and allocates nothing. The two slots come from the
    /// bool constructor, and a default TCardData has cardMarkAy set to null.
    /// </summary>
    [OBTADORAttribute(UnmanagedType.ByValArray, SizeConst = 2)]
    public ushort[] cardMarkAy;							    // 卡牌携带的标记，包括模型的对应标记和技能的对应标记，两项

    /// <summary>
    /// Three parallel group-and-rate pairs kept as separate fields rather than arrays. Each rate is
    /// a byte, so it can only hold 0 to 255.
    /// </summary>
    public ushort card2RndGroup1;						    // 要被扣除的卡牌的下一个卡牌分组
    public byte     rndRate1;								// 要被扣除的卡牌的随机下一张的这个组的比例值，单位是万分号
    public ushort card2RndGroup2;						    // 要被扣除的卡牌的下一个卡牌分组
    public byte     rndRate2;								// 要被扣除的卡牌的随机下一张的这个组的比例值，单位是万分号
    public ushort card2RndGroup3;						    // 要被扣除的卡牌的下一个卡牌分组
    public byte     rndRate3;								// 要被扣除的卡牌的随机下一张的这个组的比例值，单位是万分号
    public ushort cardSkill;							    // 卡牌拥有的技能Id
    public byte     cardFlag;								// 分解碎片类型：0.N 1通用R 2通用SR 3普通SSR 4限定SSR
    public byte     useNum;									// 道具的使用次数
    /// <summary>
    /// The only uint in this record, so a price can exceed the 65535 limit that the ushort ids
    /// have.
    /// </summary>
    public uint    price;								    // 道具的价格
    public byte fragmentKind;                              // 这张卡的碎片种类，0为神装碎片，1为经验碎片
    public ushort fragmentNum;                             // 这张卡在当前状态下，能抽中其碎片的数量

    /// <summary>
    /// Zeroes every scalar and gives cardMarkAy its two slots, matching the SizeConst on that
    /// field.
    /// </summary>
    public TCardData(bool boolFlag)
    {
        cardId = 0;
        cardKind = 0;
        cardProperty = 0;
        npcId = 0;
        picId = 0;
        modelId = 0;
        cardRarity = 0;

        cardMarkAy = new ushort[2];

        card2RndGroup1 = 0;
        rndRate1 = 0;
        card2RndGroup2 = 0;
        rndRate2 = 0;
        card2RndGroup3 = 0;
        rndRate3 = 0;
        cardSkill = 0;
        cardFlag = 0;
        useNum = 0;
        price = 0;
        fragmentKind = 0;
        fragmentNum = 0;
    }
}
// TCardData
// code end 
// TSimpleCardData
// code start 0

// 卡牌属性(精简版)
[Serializable]
public struct TSimpleCardData
{
    public ushort cardId;									// 卡牌Id。十进制为4位整数，如1001，第一位为卡牌品质，0为N卡，1为R卡，2为SR卡，3为SSR卡，后面三位为NPC的Id
    /// <summary>
    /// A byte here, so the rank stays within 0 to 255.
    /// </summary>
    public byte cardRank;                              // 小卡的品阶
    public TSimpleCardData(bool boolFlag)
    {
        cardId = 0;
        cardRank = 0;
    }
}
// TSimpleCardData
// code end 


// TCardPicData
// code start 0
// 小卡列表
[Serializable]
public struct TCardPicData
{
    public ushort PicId;                                    // 当前小卡的Id
    public string PicName1;                                 // 小卡的背景原始图名
    public string PicName2;                                 // 小卡的背景横翻图名
    public string PicName3;                                 // 小卡的背景竖翻图名
    public string PicName4;                                 // 小卡的背景横翻白板图名
    public string PicName5;                                 // 小卡的背景竖翻白板图名

    /// <summary>
    /// Sets all five picture names to string.Empty, so string members can be called on them without
    /// a null check; a default TCardPicData would hold null in each.
    /// </summary>
    public TCardPicData(bool boolFlag)
    {
        PicId = 0;
        PicName1 = string.Empty;
        PicName2 = string.Empty;
        PicName3 = string.Empty;
        PicName4 = string.Empty;
        PicName5 = string.Empty;
    }
}
// TCardPicData
// code end 

// 背景属性
// code start 0
[Serializable]
public struct TCardMark1Data
{
    /// <summary>
    /// Every stat in this record is a ushort, so each lies in 0 to 65535 and none can go negative;
    /// a reduction has to be expressed some other way than a negative value here.
    /// </summary>
    public ushort markId;                                   // 标记ID
    public ushort picId;                                    // 对应的小卡图片ID
    public ushort hpBase;									// HP基础值
    public ushort hpRankGrow;							    // HP阶初定值
    public ushort hpLvGrow;								    // HP等级成长
    public ushort spBase;									// SP基础值
    public ushort spRankGrow;							    // SP阶初定值
    public ushort spLvGrow;								    // SP等级成长
    public ushort hitRate;								    // 命中加成
    public ushort dodgeRate;							    // 闪避加成
    public ushort criRate;								    // 暴击加成
    public ushort attRate;								    // 伤害加成
    public ushort defRate;								    // 防御加成
    public TCardMark1Data(bool boolFlag)
    {
        markId = 0;
        picId = 0;
        hpBase = 0;
        hpRankGrow = 0;
        hpLvGrow = 0;
        spBase = 0;
        spRankGrow = 0;
        spLvGrow = 0;
        hitRate = 0;
        dodgeRate = 0;
        criRate = 0;
        attRate = 0;
        defRate = 0;
    }
}
// TCardMark1Data
// code end 


// TSkillData
// code start 0

[Serializable]
//技能属性
public struct TSkillData
{
    /// <summary>
    /// All fields are zeroed by the bool constructor; kind is a byte, while the rate, growth and
    /// probability values are ushort.
    /// </summary>
    public ushort skillId;
    public byte kind;									    // 1回血,2加攻,3暴击率,4加防,5抗性,6抗暴击率,7加hp,8回血
    public ushort damagerate;    								                   // 加百分比
    public ushort damagegrow;									 	             // 固定血量加成(增/减)(很多变态策划的做法)
    public ushort probability;									                   // 几率(万恶分号)
    public ushort progrow;

    public TSkillData(bool boolFlag)
    {
        skillId = 0;
        kind = 0;
        damagerate = 0;
        damagegrow = 0;
        probability = 0;
        progrow = 0;
    }
}
// TSkillData
// code end 




// TBagCardData
// code start 0

// 卡牌背包
[Serializable]
public struct TBagCardData
{
    public ushort cardId;              // 对应t_cardData[cardId]
    public uint cardSNum;             // 对应绝对id
    public ushort mark2id;       // 资料卡 0：无资料卡;
    public ushort mark3id;//改成卡牌标志    // 卡牌标志，技能卡对应的NPC，这里发指的是同一对象，包机装备与NPC
    public ushort usenum;//改成剩余卡牌次数      // 技能卡初始为空
    public ushort ranklv;        // 这个数据对技能卡不起作用
    public uint exp;            // 这个数据对技能卡不起作用
    public byte rank;             // 装备的品质
    public byte minusCost;        // 装备卡的最大是装备的

    /// <summary>
    /// Sets the same nine fields to zero as Clear does.
    /// </summary>
    public TBagCardData(bool boolFlag)
    {
        cardId = 0;
        cardSNum = 0;
        mark2id = 0;
        mark3id = 0;      // 卡牌标志，技能卡对应的NPC，这里发指的是同一对象
        usenum = 0;  // 技能卡初始为空
        ranklv = 0;
        exp = 0;
        rank = 0;
        minusCost = 0;
    }

    /// <summary>
    /// Resets the slot to the constructor's zero state. Because TBagCardData is a struct, this
    /// affects only the storage it is called through, such as an array element or a field, and not
    /// a copy held in a local variable.
    /// </summary>
    public void Clear()
    {
        cardId = 0;
        cardSNum = 0;
        mark2id = 0;
        mark3id = 0;      // 卡牌标志，技能卡对应的NPC，这里发指的是同一对象
        usenum = 0;  // 技能卡初始为空
        ranklv = 0;
        exp = 0;
        rank = 0;
        minusCost = 0;
    }

    /// <summary>
    /// Fills this record from aMsg with a run of Com_Socket.Get calls. Each call takes the next
    /// value of the stated type, so the order and types of these reads are the per-card layout of
    /// the message. The total read per card is ushort, uint, then ushort, ushort, uint, byte, byte
    /// for every kind, so a caller can read several cards back to back without knowing their kinds.
    /// </summary>
    public void GetData(ref TByteArray aMsg)
    {
        // cardId is read first because its kind decides which fields the following two ushort
        // values are stored in.
        cardId = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
        cardSNum = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);

        // GCardSys.GetCardKind turns cardId into a kind number. Kinds 1 and 2 share a case, 3 and
        // 5 have their own, and any other value goes to default.
        int cardGenId = GCardSys.GetCardKind(cardId);
        // The branches differ only in where the two ushorts go. For kind 5, the first ushort
        // becomes usenum and the second ranklv. For kind 3, they become mark2id and mark3id. For
        // 1, 2 and default, they become mark2id and ranklv.
        switch (cardGenId)
        {
            case 1:   // 背景
            case 2:   // 身体
                mark2id = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
                // Fields absent for this kind are set to zero instead of being skipped, so values
                // left by an earlier GetData on the same slot do not carry over.
                usenum = 0;
                mark3id = 0;
                ranklv = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
                exp = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);
                rank = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                minusCost = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                break;
            case 3:
                mark2id = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
                usenum = 0;
                mark3id = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
                // Kind 3 carries mark3id in the position where other kinds carry ranklv, so ranklv
                // is zeroed here.
                ranklv = 0;
                exp = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);
                rank = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);  // 装备的品质
                minusCost = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                break;
            case 5:   // 技能
                // Kind 5 has no mark2id; its first ushort is usenum instead.
                mark2id = 0;
                usenum = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
                mark3id = 0;
                ranklv = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
                exp = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);
                rank = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                minusCost = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                break;
            // Reads exactly as kinds 1 and 2 do, so a kind without its own case, such as 4, still
            // consumes the same number and types of values from aMsg and keeps later reads
            // aligned.
            default:
                mark2id = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
                usenum = 0;
                mark3id = 0;
                ranklv = MonoSingleton<Com_Socket>.Inst.Get<ushort>(ref aMsg);
                exp = MonoSingleton<Com_Socket>.Inst.Get<uint>(ref aMsg);
                rank = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);  // 卡牌品质
                minusCost = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
                break;
        }
    }
}
// TBagCardData
// code end 

// 玩家卡牌背包总数据
// code start 0
[Serializable]
public struct TRoleBagData
{
    /// <summary>
    /// The attribute only records SizeConst = 20 and does not size the array. The 20 slots are made
    /// in the constructor, and a default TRoleBagData has RoleBagAy set to null.
    /// </summary>
    [OBTADORAttribute(UnmanagedType.ByValArray, SizeConst = 20)]
    public TBagData[] RoleBagAy;
    public int bagVolume;     //当前背包的大小
    public TRoleBagData(bool boolFlag)
    {
        // Each slot is created through TBagData's bool constructor rather than left at its default
        // value.
        RoleBagAy = new TBagData[20];
        for (int i = 0; i < RoleBagAy.Length; i++)
        {
            RoleBagAy[i] = new TBagData(true);
        }
        // bagVolume starts at 1, not 0, and Clear below leaves it unchanged.
        bagVolume = 1;
    }

    /// <summary>
    /// Clears each slot in place through its array index, which updates the stored element even if
    /// TBagData is a struct. The array must come from the bool constructor, since on a default
    /// TRoleBagData RoleBagAy is null and this throws NullReferenceException.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < RoleBagAy.Length; i++)
        {
            RoleBagAy[i].Clear();
        }
    }
}
// TRoleBagData
// code end 

// 玩家装备栏总数据
// code start 0
[Serializable]
public struct TEqCardData
{
    /// <summary>
    /// SizeConst = 19 matches the 19 slots allocated in the constructor. CardOrderAy below has no
    /// size attribute and gets its 5 bytes only from the constructor.
    /// </summary>
    [OBTADORAttribute(UnmanagedType.ByValArray, SizeConst = 19)]
    public TBagCardData[] CardDataAy;
    public byte[] CardOrderAy;

    public TEqCardData(bool boolFlag)
    {
        CardDataAy = new TBagCardData[19];
        for (int i = 0; i < CardDataAy.Length; i++)
        {
            CardDataAy[i] = new TBagCardData(true);
        }
        CardOrderAy = new byte[5];
    }

    /// <summary>
    /// Reads 19 card records through TBagCardData.GetData and then 5 order bytes, all in sequence
    /// from the same aMsg. The loop bounds are the array lengths, so resizing either array in the
    /// constructor changes how much of the message is consumed and where the next reader starts.
    /// </summary>
    public void GetData(ref TByteArray aMsg)
    {
        for (int i = 0; i < CardDataAy.Length; i++)
        {
            // GetData is called directly on the array slot so the data is written into the stored
            // element. Copying the element to a local first, or iterating with foreach, would fill
            // a copy and leave the slot unchanged.
            CardDataAy[i].GetData(ref aMsg);
        }
        for (int i = 0; i < CardOrderAy.Length; i++)
        {
            // The order bytes come after all 19 cards, so they cannot be read before the card loop
            // finishes.
            CardOrderAy[i] = MonoSingleton<Com_Socket>.Inst.Get<byte>(ref aMsg);
        }
    }
}
// TEqCardData
// code end 



// 根据后台数据生成升级表
// code start 0
[Serializable]
public struct TClubLVData
{
    public ushort LV;
    public uint NeedExp;
    public byte UseEnergy;
    public ushort GetExp;

    /// <summary>
    /// Zeroes all four fields; the level is a ushort, while the energy use is a byte and stays
    /// within 0 to 255.
    /// </summary>
    public TClubLVData(bool boolFlag)
    {
        LV = 0;
        NeedExp = 0;
        UseEnergy = 0;
        GetExp = 0;
    }
}
// TClubLVData
// code end 


// TStudyData
// code start 0
// 学习表
[Serializable]
public struct TStudyData
{
    public ushort studyId;									                         // 学习的Id
    public byte studyCate;						                                 // 0打工，1课程学习，2自学
    public byte needAct;								                             // 需要体力
    /// <summary>
    /// rewardExpMin and rewardExpMax are bytes, so the experience range they bound lies within 0 to
    /// 255.
    /// </summary>
    public byte rewardExpMin;							                             // 获得经验随机值的最小值
    public byte rewardExpMax;							                             // 获得经验随机值的最大值
    /// <summary>
    /// The kind and both crystal counts are bytes, so each stays within 0 to 255.
    /// </summary>
    public byte rewardSoulCrystalKind;                                             // 奖励水晶的种类（1-4）
    public byte rewardSoulCrystalMin;                                              // 奖励水晶1个数的最小值
    public byte rewardSoulCrystalMax;                                              // 奖励水晶1个数的最大值
    [OBTADORAttribute(UnmanagedType.ByValArray, SizeConst = 7)]
    public int[] needStPowerAy;							    // 要求的突破属性[1文学,，2科技,，3艺术,，4体育,，5其它,，6外貌,，7道德]

    [OBTADORAttribute(UnmanagedType.ByValArray, SizeConst = 7)]
    public int[] rewardStPower;							    // 奖励的突破属性
    [OBTADORAttribute(UnmanagedType.ByValArray, SizeConst = 3)]
    public ushort[] rewardCardIdAy;						    // 奖励的物品ID
    /// <summary>
    /// Allocates 7, 7 and 3 entries, matching each field's SizeConst; the attributes themselves do
    /// not size the arrays, and a default TStudyData leaves all three null.
    /// </summary>
    public TStudyData(bool boolFlag)
    {
        studyId = 0;
        studyCate = 0;
        needAct = 0;
        rewardExpMin = 0;
        rewardExpMax = 0;
        rewardSoulCrystalKind = 0;
        rewardSoulCrystalMin = 0;
        rewardSoulCrystalMax = 0;
        needStPowerAy = new int[7];
        rewardStPower = new int[7];
        rewardCardIdAy = new ushort[3];
    }
}
// TStudyData
// code end 



//  工作表
// code start 0
[Serializable]
public struct TWorkStudyClientData
{
    public ushort aId;
    public byte needAct;
    /// <summary>
    /// Uses the same seven-slot size as TStudyData's two power arrays but has no size attribute;
    /// the constructor is the only place the 7 is set.
    /// </summary>
    public int[] needStPowerAy;                             // 要求的突破属性
    public int[] rewardStPower;                             // 奖励的突破属性
    public int rewardMoney;

    public TWorkStudyClientData(bool boolFlag)
    {
        aId = 0;
        needAct = 0;
        needStPowerAy = new int[7];                             // 要求的突破属性
        rewardStPower = new int[7];                             // 奖励的突破属性
        rewardMoney = 0;
    }
}
// TWorkStudyClientData
// code end 

// 等级升级奖励
// code start 0
[Serializable]
public struct TLvUpData
{
    public ushort RoleLv;
    public uint NeedExp;
    public ushort MaxAct;
    public ushort MaxDate;
    public ushort MaxCost;
    /// <summary>
    /// Zeroes all five fields; NeedExp is the only uint here.
    /// </summary>
    public TLvUpData(bool boolFlag)
    {
        RoleLv = 0;
        NeedExp = 0;
        MaxAct = 0;
        MaxDate = 0;
        MaxCost = 0;
    }
}
// TLvUpData
// code end 
// TCardUpdateData
// code start 0
[Serializable]
public struct TCardUpdateData
{
    /// <summary>
    /// A ushort here, while TCardData.cardRarity is a byte, so values moved from this field into
    /// TCardData must fit 0 to 255.
    /// </summary>
    public ushort cardRarity;
    public uint Exp;
    public uint Money;
    public TCardUpdateData(bool boolFlag)
    {
        cardRarity = 0;
        Exp = 0;
        Money = 0;
    }
}
// TCardUpdateData
// code end 

// 开始新的问卷调查
// code start 0
[Serializable]                                      // 问题给与的好感度值
public struct TCreQstData
{
    public ushort ID;                         // 问题的ID
    public byte Op1;                          // 给与好感度的等级 
    public byte Op2;                          // 给与好感度的等级
    /// <summary>
    /// Zeroes the id and both option levels.
    /// </summary>
    public TCreQstData(bool flag)
    {
        ID = 0;
        Op1 = 0;
        Op2 = 0;
    }
}
// 开始新的问卷调查
// code end 
public struct TExchangeNeedItem
{
    /// <summary>
    /// Built with TRewardData's bool constructor in this struct's constructor rather than left at
    /// its default value.
    /// </summary>
    public TRewardData Item;                      // 物品
    public ushort Price;                         // 物品需要多少点货币，值为0时，让客户端自行购买
    public TExchangeNeedItem(bool boolFlag)
    {
        Item = new TRewardData(true);
        Price = 0;
    }
}
// TMissionData
// code start 0
[Serializable]
public struct TMissionData
{
    public ushort missionId;									                     // 对应数据表的Id
    public ushort senderNpcId;								                     // 任务的发起NPc
    public ushort needLv;								                             // 需要的等级
    public ushort limitLv;								                             // 限制的等级
    public ushort preMissionId;							                             // 前置任务的ID
    public ushort mainStoryId;							                             // 关联的主线剧情ID

    /// <summary>
    /// Fixed at 3 entries by the constructor, each built with TCondition's bool constructor. No
    /// attribute records that size, and a default TMissionData leaves it null.
    /// </summary>
    public TCondition[] conditionData;					                             // 完成任务需要达到的条件，

    public uint rewardExp;								                             // 完成任务奖励的经验
    public uint rewardMoney;							                             // 完成任务奖励的钞票

    /// <summary>
    /// Fixed at 4 entries by the constructor, each built with TRewardData's bool constructor.
    /// </summary>
    public TRewardData[] rewardItem;					                             // 完成任务奖励的物品数量和ID

    public TMissionData(bool boolFlag)
    {
        missionId = 0;
        senderNpcId = 0;
        needLv = 0;
        limitLv = 0;
        preMissionId = 0;
        mainStoryId = 0;

        conditionData = new TCondition[3];
        for (int i = 0; i < conditionData.Length; i++)
        {
            conditionData[i] = new TCondition(true);
        }
        rewardExp = 0;
        rewardMoney = 0;

        rewardItem = new TRewardData[4];
        for (int i = 0; i < rewardItem.Length; i++)
        {
            rewardItem[i] = new TRewardData(true);
        }
    }
}
// TMissionData
// code end 

// TWarData
// code start 0
[Serializable]
public struct TWarData
{
    public ushort warId;
    public ushort mainStoryId;
    public ushort missionId;
    public ushort needLv;
    /// <summary>
    /// The three main cards, three wp cards and one cheers card are separate ushort fields rather
    /// than an array, so code that walks them has to name each field.
    /// </summary>
    public ushort mainCard1;
    public ushort mainCard2;
    public ushort mainCard3;
    public ushort wpCard1;
    public ushort wpCard2;
    public ushort wpCard3;
    public ushort cheersCard;

    public TWarData(bool boolFlag)
    {
        warId = 0;
        mainStoryId = 0;
        missionId = 0;
        needLv = 0;
        mainCard1 = 0;
        mainCard2 = 0;
        mainCard3 = 0;
        wpCard1 = 0;
        wpCard2 = 0;
        wpCard3 = 0;
        cheersCard = 0;
    }
}
// TWarData
// code end 


[Serializable]
public struct TWarClientData
{
    /// <summary>
    /// Repeats the first three id fields of TWarData.
    /// </summary>
    public ushort warId;
    public ushort mainStoryId;
    public ushort missionId;

    public TWarClientData(bool boolFlag)
    {
        warId = 0;
        mainStoryId = 0;
        missionId = 0;
    }
}

// TDailyGiftData
// code start 0
[Serializable]
public struct TDailyGiftData
{
    public ushort id;
    public byte groupid;
    public byte rewardkind;         // 1代表物品数量为积分商店消耗积分数
    public uint rewardpra1;      // 对应其kind值
    public uint rewardpra2;      // 对应其kind值


    /// <summary>
    /// Zeroes all five fields; rewardpra1 and rewardpra2 are uint, so they can hold larger values
    /// than the ushort id.
    /// </summary>
    public TDailyGiftData(bool boolFlag)
    {
        id = 0;
        groupid = 0;
        rewardkind = 0;
        rewardpra1 = 0;
        rewardpra2 = 0;
    }
}
// TDailyGiftData
// code end 


// TNewbieData
// code start 0
[Serializable]
public struct TNewbieData
{
    public ushort MarkID;                                           // 对应标记Id
    /// <summary>
    /// Starts as an empty array in the constructor and is sized by InitProgressAy.
    /// </summary>
    public TNewbieProgressData[] ProgressAy;

    public TNewbieData(bool boolFlag)
    {
        MarkID = 0;
        ProgressAy = new TNewbieProgressData[0];
    }

    /// <summary>
    /// Replaces ProgressAy with dataNum fresh steps and drops any steps already there. A dataNum of
    /// 0 gives an empty array, and a negative one throws OverflowException.
    /// </summary>
    public void InitProgressAy(int dataNum)
    {
        ProgressAy = new TNewbieProgressData[dataNum];
        for (int i = 0; i < ProgressAy.Length; i++)
        {
            ProgressAy[i] = new TNewbieProgressData(true);
        }
    }
}
// TNewbieData
// code end 

// TNewbieProgressData
// code start 0
[Serializable]
public struct TNewbieProgressData
{
    public byte LockType;                                           // 每步锁定的UI节点，以及触摸事件
    /// <summary>
    /// Rotation and positions are short, so each lies in -32768 to 32767 and can be negative.
    /// </summary>
    public short ArrowRotZ;                                          // 每步箭头的Z轴旋转
    public short ArrowPosX;                                          // 每步箭头的X位置
    public short ArrowPosY;                                          // 每步箭头的Y位置
    public short LabelPosX;                                          // 每步文本的X位置
    public short LabelPosY;                                          // 每步文本的Y位置
    public string UIPath;                                          // 箭头指向得UI路径
    public string Text_1;                                          // 锁定提示语1
    public string Text_2;                                          // 锁定提示语2
    public string Text_3;                                          // 锁定提示语3

    /// <summary>
    /// The four strings start as string.Empty rather than null.
    /// </summary>
    public TNewbieProgressData(bool boolFlag)
    {
        LockType = 0;
        ArrowRotZ = 0;
        ArrowPosX = 0;
        ArrowPosY = 0;
        LabelPosX = 0;
        LabelPosY = 0;
        UIPath = string.Empty; ;                                          // 箭头指向得UI路径
        Text_1 = string.Empty; ;                                          // 锁定提示语1
        Text_2 = string.Empty; ;                                          // 锁定提示语2
        Text_3 = string.Empty; ;                                          // 锁定提示语3
    }
}
// TNewbieProgressData
// code end 


[Serializable]
public struct TCGCollect
{
    public byte Subject;
    /// <summary>
    /// Starts empty in the constructor and is sized by InitCGNoAy.
    /// </summary>
    public TCGNo[] CGNoAy;

    public TCGCollect(bool flag)
    {
        Subject = 0;
        CGNoAy = new TCGNo[0];
    }

    /// <summary>
    /// Same pattern as InitProgressAy: replaces CGNoAy with dataNum fresh entries and discards the
    /// old ones. A dataNum of 0 gives an empty array, and a negative one throws OverflowException.
    /// </summary>
    public void InitCGNoAy(int dataNum)
    {
        CGNoAy = new TCGNo[dataNum];
        for (int i = 0; i < CGNoAy.Length; i++)
        {
            CGNoAy[i] = new TCGNo(true);
        }
    }
}

/// <summary>
/// CGNo is a byte, so it ranges over 0 to 255, while StrID and AVGNo are ushort ids.
/// </summary>
[Serializable]
public struct TCGNo
{
    public byte CGNo;
    public ushort StrID;
    public ushort AVGNo;

    public TCGNo(bool flag)
    {
        CGNo = 0;
        StrID = 0;
        AVGNo = 0;
    }
}

/// <summary>
/// needResAy gets 3 entries in the constructor, matching its SizeConst; a default TGuildLvUpData
/// leaves it null.
/// </summary>
[Serializable]
public struct TGuildLvUpData
{
    public ushort guildLv;                                                  // 公会等级
    public ushort memberMax;                                               // 公会成员上限
    public byte subLeaderMax;                                              // 公会副会长上限
    [OBTADORAttribute(UnmanagedType.ByValArray, SizeConst = 3)]
    public uint[] needResAy;                                               // 工会发展需要消耗的公会资源
    public ushort needTime;                                                // 工会发展需要消耗的时间
    public TGuildLvUpData(bool boolFlag)
    {
        guildLv = 0;
        memberMax = 0;
        subLeaderMax = 0;
        needResAy = new uint[3];
        needTime = 0;
    }
}
/// <summary>
/// needResAy has the same 3-entry layout as TGuildLvUpData's and is allocated in the constructor.
/// </summary>
[Serializable]
public struct TGuildBuildData
{
    public ushort buildID;                                 // 公会等级
    [OBTADORAttribute(UnmanagedType.ByValArray, SizeConst = 3)]
    public uint[] needResAy;                                // 工会发展需要消耗的公会资源
    public ushort needTime;                                // 工会发展需要消耗的时间
    public ushort needGuildLv;                             // 要发展工会某个建筑，公会等级需要达到的等级
    public ushort buffMark2ID;                             // 公会建筑可以为所有工会成员加一个被动的二级标记，该ID为二级标记的ID
    public ushort buffTime;                                // 建设时获得的Buff维持的时间
    public ushort buffNeedSoul;                            // 建设时获得的Buff需要消耗的仙灵水晶个数

    public TGuildBuildData(bool boolFlag)
    {
        buildID = 0;
        needResAy = new uint[3];
        needTime = 0;
        needGuildLv = 0;
        buffMark2ID = 0;
        buffTime = 0;
        buffNeedSoul = 0;
    }
}

/// <summary>
/// Unlike most ids in this file, both the id and the value are signed int.
/// </summary>
[Serializable]
public struct TIntIDOneValueData
{
    public int dataID;
    public int dataValue;

    public TIntIDOneValueData(bool boolFlag)
    {
        dataID = 0;
        dataValue = 0;
    }
}

[Serializable]
public struct TOneComboItem
{
    public ushort itemId;
    public ushort needLovePoint;			// 需要达到多少热力值

    public TOneComboItem(bool boolFlag)
    {
        itemId = 0;
        needLovePoint = 0;
    }
}
/// <summary>
/// Holds four combo items; comboKind is a byte.
/// </summary>
[Serializable]
public struct TComboData
{
    public ushort comboID;									    // 组合ID
    public ushort mark2ID;									    // 组合技能ID
    public byte comboKind;								        // 策略组合ComboKind，1为NPC社团组合，2为三围组合，3为NPC组合, 4为三围组合进化

    /// <summary>
    /// The 4 items are created in the constructor, each through TOneComboItem's bool constructor;
    /// the attribute only records SizeConst = 4.
    /// </summary>
    [OBTADORAttribute(UnmanagedType.ByValArray, SizeConst = 4)]
    public TOneComboItem[] comboItemAy;					        // 组合的策略

    public TComboData(bool boolFlag)
    {
        comboID = 0;
        mark2ID = 0;
        comboKind = 0;
        comboItemAy = new TOneComboItem[4];
        for (int i = 0; i < comboItemAy.Length; i++)
        {
            comboItemAy[i] = new TOneComboItem(true);
        }
    }
}

/// <summary>
/// This text record and the ones after it differ in the width of the id (int, ushort or byte) and
/// in how many strings they hold. Each constructor sets its strings to string.Empty rather than
/// null.
/// </summary>
[Serializable]
public struct TTextData
{
    public int textId;					// 文本的Id；把某一文件中的某一文本提取出来记录到该结构中，用户可以根据Id查询对应的文本；
    public string textStr;				// 对应 TextId的文本内容

    public TTextData(bool boolFlag)										// 构造函数，用到时需要实例化一个
    {
        textId = 0;
        textStr = string.Empty;
    }
}

[Serializable]
public struct TTextUshortIdData
{
    public ushort textId;                 // 文本的Id；把某一文件中的某一文本提取出来记录到该结构中，用户可以根据Id查询对应的文本；
    public string textStr;                // 对应 TextId的文本内容

    public TTextUshortIdData(bool boolFlag)                                        // 构造函数，用到时需要实例化一个
    {
        textId = 0;
        textStr = string.Empty;
    }
}

[Serializable]
public struct TTwoTextData
{
    public ushort textId;                 // 文本的Id；把某一文件中的某一文本提取出来记录到该结构中，用户可以根据Id查询对应的文本；
    public string textStr1;                // 对应 TextId的文本内容
    public string textStr2;                // 对应 TextId的文本内容

    public TTwoTextData(bool boolFlag)                                        // 构造函数，用到时需要实例化一个
    {
        textId = 0;
        textStr1 = string.Empty;
        textStr2 = string.Empty;
    }
}

/// <summary>
/// A byte id, so ids run only from 0 to 255. TCharSpTalkData builds its talk arrays from this type.
/// </summary>
[Serializable]
public struct TTextByteIdData
{
    public byte textId;                 // 文本的Id；把某一文件中的某一文本提取出来记录到该结构中，用户可以根据Id查询对应的文本；
    public string textStr;                // 对应 TextId的文本内容

    public TTextByteIdData(bool boolFlag)                                        // 构造函数，用到时需要实例化一个
    {
        textId = 0;
        textStr = string.Empty;
    }
}
[Serializable]
public struct TTriStrData
{
    public ushort ID;
    public string Str1;
    public string Str2;
    public string Str3;
    public TTriStrData(bool flag)
    {
        ID = 0;
        Str1 = string.Empty;
        Str2 = string.Empty;
        Str3 = string.Empty;
    }
}

[Serializable]
public struct TTextTwoIdData
{
    public ushort textId;                 // 文本的Id；把某一文件中的某一文本提取出来记录到该结构中，用户可以根据Id查询对应的文本；
    /// <summary>
    /// The group is a byte stored next to a ushort id, so one id and group pair identifies a text.
    /// </summary>
    public byte textGroup;                // 某一文本的组号，属于同一文本的组号；
    public string textStr;                // 对应 TextId的文本内容

    public TTextTwoIdData(bool boolFlag)                                        // 构造函数，用到时需要实例化一个
    {
        textId = 0;
        textGroup = 0;
        textStr = string.Empty;
    }
}

[Serializable]
public struct TTextTwoIdUshortData
{
    public ushort Id1;
    public ushort Id2;
    public string textStr;

    public TTextTwoIdUshortData(bool boolFlag)                                        // 构造函数，用到时需要实例化一个
    {
        Id1 = 0;
        Id2 = 0;
        textStr = string.Empty;
    }
}

[Serializable]
public struct TCharInfoData
{
    public ushort npcId;                                         // 人物的ID
    public string birthDayStr;                                   // 人物的生日
    public string bloodTypeStr;                                  // 人物的血型
    /// <summary>
    /// bodyHeight and bodyWeight are bytes, so each holds 0 to 255.
    /// </summary>
    public byte bodyHeight;                                     // 人物身高
    public byte bodyWeight;                                     // 人物体重
    public string classStr;                                      // 人物的栏目，比如 生命法则，环境分析社等
    public byte club1;                                          // 人物的对应社团1
    public byte club2;                                          // 人物的对应社团2
    public string likeInfoStr;                                   // 人物喜欢的文本
    public string hateInfoStr;                                   // 人物讨厌的文本
    public ushort loveLetterAvgId;                               // 情书AVG的Id
    public string loveLetterSender;                              // 情书人物的发送者
    public string loveLetterTitle;                               // 情书人物的发送目的
    public string loveLetterContent;                             // 情书人物的内容


    /// <summary>
    /// All eleven strings start as string.Empty and all numbers as zero.
    /// </summary>
    public TCharInfoData(bool boolFlag)
    {
        npcId = 0;
        birthDayStr = string.Empty;
        bloodTypeStr = string.Empty;
        bodyHeight = 0;
        bodyWeight = 0;
        classStr = string.Empty;
        club1 = 0;
        club2 = 0;
        likeInfoStr = string.Empty;
        hateInfoStr = string.Empty;
        loveLetterAvgId = 0;
        loveLetterSender = string.Empty;
        loveLetterTitle = string.Empty;
        loveLetterContent = string.Empty;
    }
}

[Serializable]
public struct TCharSpTalkData
{
    public ushort npcId;                                                       // npcId
    public byte npcType;                                                      // 1为学校角色，2为校园约会角色
    public TTextByteIdData[] firstTalkAy;                                     // 角色接受约会后的文本
    public TTextByteIdData[] chattedTalkAy;                                   // 角色接受约会后，再次对话的文本
    public TTextByteIdData[] charCallRoleAy;                                  // 角色主动对话的文本
    public TTextByteIdData[] roleCallCharAy;                                  // 角色被动对话的文本
    public string rejectLoveFstTalk;                                              // 角色拒绝自己靠近后的高温文本
    /// <summary>
    /// The four talk arrays start empty, not null, and each is sized only by its own Init method.
    /// </summary>
    public TCharSpTalkData(bool boolFlag)
    {
        npcId = 0;
        npcType = 0;
        firstTalkAy = new TTextByteIdData[0];
        chattedTalkAy = new TTextByteIdData[0];
        charCallRoleAy = new TTextByteIdData[0];
        roleCallCharAy = new TTextByteIdData[0];
        rejectLoveFstTalk = string.Empty;
    }

    /// <summary>
    /// This Init method and the three after it share one pattern: replace the named array with
    /// dataNum fresh TTextByteIdData records and drop the old ones. A count of 0 gives an empty
    /// array, and a negative count throws OverflowException.
    /// </summary>
    public void InitFirstTalkAy(int dataNum)
    {
        firstTalkAy = new TTextByteIdData[dataNum];
        for (int i = 0; i < firstTalkAy.Length; i++)
        {
            firstTalkAy[i] = new TTextByteIdData(true);
        }
    }
    public void InitChattedTalkAy(int dataNum)
    {
        chattedTalkAy = new TTextByteIdData[dataNum];
        for (int i = 0; i < chattedTalkAy.Length; i++)
        {
            chattedTalkAy[i] = new TTextByteIdData(true);
        }
    }
    public void InitCharCallRoleAy(int dataNum)
    {
        charCallRoleAy = new TTextByteIdData[dataNum];
        for (int i = 0; i < charCallRoleAy.Length; i++)
        {
            charCallRoleAy[i] = new TTextByteIdData(true);
        }
    }
    public void InitRoleCallCharAy(int dataNum)
    {
        roleCallCharAy = new TTextByteIdData[dataNum];
        for (int i = 0; i < roleCallCharAy.Length; i++)
        {
            roleCallCharAy[i] = new TTextByteIdData(true);
        }
    }
}

[Serializable]
public struct TLoginNewsData
{
    public byte newsId;                             // 公告Id
    public byte newsType;                           // 新闻种类，0为滚动文本公告，1为链接公告（链接为connectStr）
    public string newsTitle;                         // 新闻种类为1时才有该标签
    public string newsContent;                       // 新闻种类为1时才有该标签
    public byte openUi;                             // 打开UI的ID
    /// <summary>
    /// Zeroes the ids and openUi and sets both strings to string.Empty.
    /// </summary>
    public TLoginNewsData(bool boolFlag)
    {
        newsId = 0;
        newsType = 0;
        newsTitle = string.Empty;
        newsContent = string.Empty;
        openUi = 0;
    }
}
// code end 
// code start 0

[Serializable]
public struct TRoleData
{
    /// <summary>
    /// Two ushort fields declared on one line; both are zeroed separately in the constructor.
    /// </summary>
    public ushort HeadTexID, HeadTexLV;				// 头像ID，品阶
    public string FName;                            // 玩家设定昵称
    public string GName;                            // 玩家设定昵称
    public ushort SceneNO;								// 当前场景号
    public uint   Exp;

    public ushort LV;
    public ushort CurAct;			                    // 当前行动力
    public ushort MaxAct;			                    // 可获得的最大行动力
    public uint   Coin;                                 // 钞票
    public uint   Gem;                                  // 魅力结晶点
    public ushort Date;                                 // 可进行犒劳的次数
    public byte BMonth, BDay;                           // 生日
    public byte ActRec;			                        // 最后获取体力的时刻
    public ushort DateRec;		                        // 最后获取约会次数的日期
    /// <summary>
    /// The seven stat fields are ushort, so each stays within 0 to 65535.
    /// </summary>
    public ushort Liter, Tech, Art, Physic, Other, Looks, Ethics;

    //       =================== 背包相关 =======================
    public byte Pack;			                        // 当前可用格子数
    public uint Shield;			                        // 当前剩余的防恶心盾

    /// <summary>
    /// EgyCard, DateCard and PKCard carry no size attribute. The constructor gives them 3, 2 and 2
    /// entries, and a default TRoleData leaves all three null.
    /// </summary>
    public uint[] EgyCard;                          // 当前魅力加成卡
    public uint[] DateCard;                         // 当前约会卡
    public uint[] PKCard;                           // 当前热血决斗卡
    public byte Mail;                               // 当前邮件中未读邮件的数量 
    public ushort MaxDate;                              // 最大约会次数

    public TRoleData(bool flag)
    {
        HeadTexID = 0;
        HeadTexLV = 0;
        FName = string.Empty;                    // 玩家设定昵称
        GName = string.Empty;                    // 玩家设定昵称
        SceneNO = 0;
        Exp = 0;

        LV = 0;
        CurAct = 0;			                      // 当前行动力
        MaxAct = 0;			                      // 可获得的最大行动力
        Coin = 0;                                 // 钞票
        Gem = 0;                                  // 魅力结晶点
        Date = 0;                                 // 可进行犒劳的次数
        BMonth = 0;
        BDay = 0;                                 // 生日
        ActRec = 0;
        DateRec = 0;
        Liter = 0;
        Tech = 0;
        Art = 0;
        Physic = 0;
        Other = 0;
        Looks = 0;
        Ethics = 0;

        //             =================== 背包相关 =======================
        Pack = 0;			                      // 当前可用格子数
        Shield = 0;			                      // 当前剩余的防恶心盾

        // These sizes are the only place the lengths of the three card arrays are set.
        EgyCard = new uint[3];
        DateCard = new uint[2];
        PKCard = new uint[2];
        Mail = 0;
        MaxDate = 0;
    }
}
// TRoleData
// code end 

// 所有女生对男孩的关系
// code start 0
[Serializable]
public struct TAllRelation
{
    /// <summary>
    /// Six relation records, each created by TRelation's bool constructor.
    /// </summary>
    public TRelation[] relationAy;

    public TAllRelation(bool flag)
    {
        relationAy = new TRelation[6];
        for (int i = 0; i < relationAy.Length; i++)
        {
            relationAy[i] = new TRelation(true);
        }
    }
}
// TAllRelation
// code end 

// 每个女生对男孩的关系
// code start 0
//每个女生对男孩关系
[Serializable]
public struct TRelation
{
    public uint Preference;                       // 对角色的偏好度
    public byte fallInLoveStat;					// 角色的恋爱状态, 0为没有开始，1为进行中，2为结束
    public ushort rejectLoveCDSec;                 // 拒绝表白后的冷却时间
    public ushort SpGiftId1;					// 与角色有羁绊时，第几次赠送，赠礼AVG中转的对应文本分支
    public ushort SpGiftId2;					// 与角色有羁绊时，第几次赠送，赠礼AVG中转的对应文本分支
    public ushort SpGiftId3;					// 与角色有羁绊时，第几次赠送，赠礼AVG中转的对应文本分支
    public byte npcSpStat;		// 0没见过，1见过，2赠礼成功
    public byte acceptLove;

    public TRelation(bool flag)
    {
        Preference = 0;
        fallInLoveStat = 0;
        rejectLoveCDSec = 0;
        SpGiftId1 = 0;
        SpGiftId2 = 0;
        SpGiftId3 = 0;
        npcSpStat = 0;
        acceptLove = 0;
    }

    /// <summary>
    /// Resets the same eight fields to zero as the constructor. Because TRelation is a struct, this
    /// changes only the storage it is called through, so a stored relation is cleared through
    /// relationAy[i].Clear() and not through a local copy.
    /// </summary>
    public void Clear()
    {
        Preference = 0;
        fallInLoveStat = 0;
        rejectLoveCDSec = 0;
        SpGiftId1 = 0;
        SpGiftId2 = 0;
        SpGiftId3 = 0;
        npcSpStat = 0;
        acceptLove = 0;
    }
}
// 每个女生对男孩的关系
// code end 

// 社团信息总结构体
// code start 0

[Serializable]
public struct TAllClub
{
    public byte CurClub;                                            // 当前显示的社团
    public byte IsChange;                                           // 经历改变了（在从出发计划进入，可能会更改社团信息）
    public TClub[] ClubData;                                        // 社团信息
    public TAllClub(bool flag)
    {
        CurClub = 0;
        IsChange = 0;
        // Unlike TAllRelation, which constructs each of its elements, ClubData gets ten slots left
        // at TClub's default value until they are assigned.
        ClubData = new TClub[10];
    }
}
// 社团信息总结构体
// code end 
