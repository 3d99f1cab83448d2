/*
 * Fixed-layout messages for the B, Z and W servers. DataParse turns them into bytes from field
 * order and each [MyType(n)] count, so reordering fields or changing an n changes the bytes on the
 * wire; the Pack setting plays no part in DataParse. Text travels in fixed byte arrays, and the
 * constructors taking an int ignore the argument and only allocate those arrays.
 */
using System.Runtime.InteropServices;

#region B 服务器

/// <summary>
/// B 服务器返回的 Z 服务器地址、好友网关、更新地址和版本号
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct BCenterMsg
{
    /// <summary>
    /// DataParse reads this struct as 254 bytes, with the fields in exactly this order.
    /// </summary>
    public int m_is_haveZhuanZhang;                             //是否有转账
    [MyType(50)] public byte[] m_strGameSerialNO;               //版本号 BRITETRO.x.x
    [MyType(20)] public byte[] m_strMainserverIPAddr;           //Z 服务器
    public int m_iMainserverPort;
    [MyType(20)] public byte[] m_strMainserverIPAddrCnc;        //Z 服务器（网通）
    public int m_iMainserverPortCnc;
    [MyType(20)] public byte[] m_strFriendGwIPAddr;             //好友网关
    public int m_iFriendGwPort;
    /// <summary>
    /// HallUIManager.DownLoadGame turns these 128 bytes into a string, trims it and appends
    /// /gameID.zip to build the download URL.
    /// </summary>
    [MyType(128)] public byte[] m_strDownLoadUpdatepADDR;       //更新地址
}

#endregion

#region Z 服务器

/// <summary>
/// 账号登录
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MSG_GP_S_LogonByNameStruct
{
    /// <summary>
    /// Written as 311 bytes. There is no constructor, so any array left null is sent as zeros.
    /// </summary>
    public int gsqPs;                                           //地区ID，-1 不分地区
    [MyType(61)] public byte[] szName;                          //账号
    [MyType(50)] public byte[] szMD5Pass;                       //MD5 密码
    public uint uRoomVer;
    [MyType(64)] public byte[] szMathineCode;                   //机器码
    [MyType(128)] public byte[] TML_SN;                         //硬盘号+MAC
}

/// <summary>
/// 登录成功返回的用户信息
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MSG_GP_R_LogonResult
{
    /// <summary>
    /// 429 bytes in DataParse's layout; if a reply is shorter, BytesToStruct zero-fills the fields
    /// after its end.
    /// </summary>
    public int dwUserID;
    public int dwMoney;                                         //游戏币
    public int dwBank;                                          //银行
    public int dwTreasure;                                      //元宝
    public int dwFascination;                                   //魅力
    public int bLogoID;                                         //头像
    public byte bBoy;                                           //1 男
    [MyType(61)] public byte[] szName;                          //账号
    [MyType(61)] public byte[] nickName;                        //昵称
    [MyType(50)] public byte[] szMD5Pass;                       //登录房间用的密码
    [MyType(128)] public byte[] TML_SN;
    [MyType(50)] public byte[] cTitle;                          //称号
    public int iExperience;
    public int iGameLevel;
    public int iMaxLevelExp;
    public int iExchangeBill;                                   //奖券
    public int iCutRoomID;                                      //断线房间
    public int dwMasterPower;                                   //1 管理员
    public int iVipLevel;
    public int iVipFace;
    public int iVipAnimation;
    public byte byCeritfiyFlag;
    public byte byNeedCertifyCellPhone;
    public int iUserCertifyMoney;
    public int iSignupMatchID;
    public int iSignupRoomID;
    public int iCurMatchID;
}

/// <summary>
/// 快速注册
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MSG_C_REG_QUICK
{
    /// <summary>
    /// Written as 268 bytes. szName is 20 bytes here, so DataParse writes only the first 20
    /// elements of a longer array.
    /// </summary>
    [MyType(20)] public byte[] szName;
    [MyType(61)] public byte[] nickName;
    [MyType(50)] public byte[] szMD5Pass;
    public byte bBoy;
    [MyType(128)] public byte[] szToken;                        //机器标识
    public int iAreaID;
    public int iWBFlag;                                         //推荐码

    /// <summary>
    /// Each array is allocated at its declared length, so bytes can be copied straight into it.
    /// </summary>
    public MSG_C_REG_QUICK(int a) : this()
    {
        szName = new byte[20];
        nickName = new byte[61];
        szMD5Pass = new byte[50];
        szToken = new byte[128];
    }
}

/// <summary>
/// 请求一个游戏的房间列表
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MSG_GP_GETROOMList1
{
    /// <summary>
    /// The struct holds exactly one sItem, and the constructor sets iCount to 1 to match.
    /// </summary>
    public int iCount;
    public MSG_GP_SR_GetRoomStruct sItem;

    public MSG_GP_GETROOMList1(int a) : this()
    {
        iCount = 1;
    }
}

/// <summary>
/// 房间列表中的一个房间
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ComRoomInfo
{
    /// <summary>
    /// 218 bytes per room, so ByteListToStructList over a block of rooms steps 218 bytes at a time.
    /// </summary>
    public uint uComType;
    public uint uKindID;
    public uint uNameID;                                        //游戏ID
    public uint uRoomID;
    public uint uPeopleCount;
    public uint uDeskPeople;                                    //每桌人数
    public uint uDeskCount;                                     //桌子数
    public uint uServicePort;                                   //W 服务器端口
    public uint szServiceIP;
    [MyType(61)] public byte[] szGameRoomName;
    public uint uVirtualUser;
    public uint uVirtualGameTime;
    public uint uVer;                                           //游戏版本
    /// <summary>
    /// Test with &amp;: for example, 0x1010 has both Constant.GRR_AUTO_SIT_DESK and
    /// Constant.GRR_QUEUE_GAME set.
    /// </summary>
    public uint dwRoomRule;                                     //房间规则 GRR_*
    public byte bVIPRoom;
    public int iLessPoint;
    public int iBasePoint;
    public int iLessMoney2Enter;
    public int iMaxMoney2Enter;
    public uint uBattleRoomID;
    public uint uBattleIndex;
    public int iMatchID;
    public int iMatchTpye;
    public int iContestType;
    public int iContesPropID;
    public int iContesPropCount;
    public int iContesMoney;
    public int iContestID;
    public int iContestMaxPeople;
    public int iContestStatus;
    /// <summary>
    /// Ten uints, 40 bytes, always read back as an array of exactly 10.
    /// </summary>
    [MyType(10)] public uint[] szProxySrvIP;                    //W 服务器地址
    public int iRoomLevel;
}

/// <summary>
/// 带密码取钱
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MSG_GR_S_CheckMoneyWithPwd_t
{
    public uint uCount;
    public int UserID;
    [MyType(50)] public byte[] szMD5Pass;

    /// <summary>
    /// Only the 50-byte password buffer is allocated; uCount and UserID stay 0 until they are set.
    /// </summary>
    public MSG_GR_S_CheckMoneyWithPwd_t(int a) : this()
    {
        szMD5Pass = new byte[50];
    }
}

/// <summary>
/// 背包里的道具
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MSG_PROP_S_GETPROP
{
    /// <summary>
    /// 96 bytes per item: twelve bytes of ints, the 50-byte name, five ints, an 8-byte long, two
    /// bytes and a final int.
    /// </summary>
    public int dwUserID;
    public int nPropID;
    public int nHoldCount;
    [MyType(50)] public byte[] szPropName;
    public int attribAction;
    public int attribValue;
    public int dwCost;
    public int dwPresentGold;
    public int nIPC;
    public long tmInvalid;
    public byte byUseFlag;
    public byte byPropType;
    public int iPropSex;
}

/// <summary>
/// 升级奖励配置
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MSG_LEVEL_REWARDITEM
{
    /// <summary>
    /// Three ints, 12 bytes per entry.
    /// </summary>
    public int iLevel;
    public int iRewardType;                                     //REWARD_LEVELCONFIG
    public int iRewardCount;
}

/// <summary>
/// 网页修改了昵称、性别
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MSG_WEB_USER_INFO_CHANG
{
    /// <summary>
    /// 69 bytes in total: an int, the 61-byte nickname and an int.
    /// </summary>
    public int iUserID;
    [MyType(61)] public byte[] szNickName;
    public int iBoy;
}

#endregion

#region W 服务器

/// <summary>
/// 登录房间
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MSG_GR_S_RoomLogon
{
    /// <summary>
    /// Written as 66 bytes: four 4-byte values and then the password.
    /// </summary>
    public uint uNameID;
    public int dwUserID;
    public uint uRoomVer;
    public uint uGameVer;
    [MyType(50)] public byte[] szMD5Pass;

    public MSG_GR_S_RoomLogon(int a) : this()
    {
        szMD5Pass = new byte[50];
    }
}

/// <summary>
/// 坐下
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MSG_GR_S_UserSit
{
    /// <summary>
    /// 63 bytes: two single bytes, then the 61-byte password, whose length matches
    /// NetConstDefine.PASS_LEN.
    /// </summary>
    public byte bDeskIndex;
    public byte bDeskStation;
    [MyType(61)] public byte[] szPassword;                      //桌子密码

    public MSG_GR_S_UserSit(int a) : this()
    {
        szPassword = new byte[61];
    }
}

/// <summary>
/// 房间里的用户
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct UserInfoStruct
{
    /// <summary>
    /// 380 bytes per user in DataParse's layout.
    /// </summary>
    public int dwUserID;
    public byte bMember;
    public byte bDeskNO;                                        //255 没有桌子
    public byte bDeskStation;                                   //255 没有位置
    public byte bUserState;
    public byte bBoy;
    public int dwMoney;
    public int dwBank;
    public int dwFascination;
    public int bLogoID;
    [MyType(61)] public byte[] nickName;
    [MyType(61)] public byte[] szName;
    public int isVirtual;
    public int dwExperience;
    public byte bGameMaster;
    public uint uWinCount;
    public uint uLostCount;
    public uint uMidCount;
    public int dwPoint;
    public int nMedalID;
    public int iActiveVal;
    public int iSunshineVal;
    /// <summary>
    /// Ten ints, 40 bytes.
    /// </summary>
    [MyType(10)] public int[] arrPerformaceInLevel;
    [MyType(128)] public byte[] szSignature;
    public long tmAvoidWar;
    public int iLevel;
    public int iVipLevel;
    public int iVipFace;
    public int iVipAnimation;
    public int iCurUseCarLevel;
}

#endregion

/// <summary>
/// Win32 的 POINT
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct POINT
{
    /// <summary>
    /// Two ints, 8 bytes under both Marshal and DataParse.
    /// </summary>
    public int x;
    public int y;
}
