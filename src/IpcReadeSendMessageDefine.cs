#region using

#endregion

#region

using System.Runtime.InteropServices;

#endregion

#region struct define

/// <summary>
///     IPC自定义报文头
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct IPCNetMessageHead
{
    /// <summary>
    /// Pack = 1 on five uints gives a fixed 20-byte head. dwMessageSize presumably counts this head
    /// plus the body, but only the sender's code can confirm that.
    /// </summary>
    public uint dwMessageSize;
    /// <summary>
    /// IPC_MAIN_GAMEMASSAGE is 180, the same value as MDM_GM_GAME_NOTIFY, so game-notify traffic
    /// maps across by number.
    /// </summary>
    public uint dwMainID; //后续作为IPC_MAIN_GAMEMASSAGE处理
    public uint dwAssistantID;
    public uint dwHandleCode;
    public uint nVersion; //配置版本  103 balance
}

/// <summary>
///     用户数据文件头结构
/// </summary>
public struct AssistantHead
{
    /// <summary>
    /// The size is in bytes and must match the struct it heads.
    /// </summary>
    public uint uSize; // 数据包大小=sizeof(NameStruct)
    public uint bDataType; // 数据包处理代码
}

#endregion

#region 枚举定义

/// <summary>
/// Like ASS_MSG_TYPE, these sub ids are only unique within an IPC main id. Values such as 0, 1, 2
/// and 4 repeat many times.
/// </summary>
public enum IPC_ASS_TYPE
{
    //游戏基础信息start
    IPC_SUB_GAMEBASEINFO = 0, //游戏基础数据包
    //游戏基础信息END

    //游戏初始化start
    IPC_SUB_REINIT = 2, //重新配置函数
    //游戏初始化end

    //玩家相关start
    IPC_SUB_USERINFOLIST = 0, //玩家信息列表
    IPC_SUB_USERAGREE = 1, //玩家同意
    IPC_SUB_USERSITDOWN = 2, //用户坐下
    IPC_SUB_USERSTANDUP = 3, //用户起立
    IPC_SUB_USEROFFLINE = 4, //用户断线
    IPC_SUB_USERDETAILINFO = 6, //用户详细信息
    IPC_SUB_UPDATEUSERINFO = 7, //用户详细信息
    IPC_SUB_USERSTANDUP_STATION = 9, //换位子

    IPC_SUB_USERSIT_STATION = 10, //玩家会位子
    IPC_SUB_BOSS_KEY = 11, //老板键
    IPC_SUB_SEND_MONEY = 12, //玩家送钱
    IPC_SUB_NO_MONEY_PALY_GAME = 17, //玩家不在混，强制下线
    //玩家相关end

    //心跳相关start
    IPC_SUB_HEART = 1, //心跳
    //心跳相关end

    //加入游戏相关start
    IPC_SUB_JOIN = 1, //玩家加入队列
    //加入游戏相关end

    //游戏开始相关start
    IPC_SUB_GAMEBEGIN = 1, //打开局域网游戏界面，游戏开始
    //游戏开始相关end

    //游戏结束相关start
    IPC_SUB_GAMEEND = 2, //游戏结束
    IPC_SUB_NEED_REQUEUE = 4, //需要重新进入队列
    //游戏结束相关end

    //游戏信息相关start
    IPC_SUB_GAMEINFO = 1, //通知客户端显示游戏信息的消息
    IPC_GM_NORMAL_TALK = 4, // 提示模块--系统消息
    //游戏信息相关end

    //等级模块相关开始
    IPC_SUB_LEVEL_LIST = 1, //等级数据列表
    IPC_SUB_LEVEL_REWARDLIST = 2, //等级数据列表
    IPC_SUB_LEVEL_UPDATELEVEL = 3, //玩家经验和等级的更新数据
    //等级模块相关结束

    IPC_SUB_MAQ_MSG_NOTIFY = 1, // 道具商场消息播报

    ASS_GR_PAO_DIAN_GetUserData = 1, //发跑点--玩家状态
    ASS_GR_PAO_DIAN_GetConfig = 2, //发跑点--配置

    IPC_SUB_CHECK_IN_MONEY = 1, //成功存钱
    IPC_SUB_CHECK_OUT_MONEY = 2, //成功取钱
    IPC_SUB_CHECKIN_ERROR = 3, //存钱失败
    IPC_SUB_CHECKIN_ERROR_PLAYING = 4, //游戏中不能存款
    IPC_SUB_CHECKOUT_ERROR = 5, //取钱失败
    IPC_SUB_CHECKOUT_ERROR_PASSWORD = 6, //银行密码错误
    IPC_SUB_ACCOUNT_IS_LOCK = 7, //账号被锁
    IPC_SUB_BANK_NO_MONEY = 8, // 银行钱不够

    IPC_SUB_FAMILY_SUB_HEAR = 1, //刷新亲友信息

    IPC_SUB_FAMILY_STARTGAME_INIT = 2, //开始游戏时初始化房间亲友类型信息

    IPC_SUB_FAMILY_SHOW_FG_MAIN = 3, //进入对应游戏ui房间后通知客户端弹出游戏房间内亲友主界面

    IPC_SUB_FAMILY_NOTIFY_RECVMSG = 4, //通知转发亲友消息

    IPC_SUB_FAMILY_NOTIFY_JOIN_STATUS = 5, //通知房间推荐亲友的状态

    /// <summary>
    /// Hex 0x41 and 0x42 are 65 and 66.
    /// </summary>
    ASS_C_FAMILY_CoopRankList_MSG_REQ = 0x41, //排行榜
    ASS_S_FAMILY_CoopRankList_MSG_RES = 0x42,


    IPC_SUB_PUREMSG = 1, //不弹框消息
    IPC_SUB_SYSTEMMSG = 2, //弹框消息

    IPC_SUB_DESK_STATION2 = 4, //桌子状态

    IPC_GM_MASTER = 5,
    IPC_GM_SUPER = 9
}

/// <summary>
/// IPC_FRAME_GAMEMASSAGE (150) and IPC_MAIN_USER_LIST (101) equal MDM_GM_GAME_FRAME and
/// MDM_GR_USER_LIST.
/// </summary>
public enum IPC_MAIN_TYPE
{
    //视图模块消息
    IPC_MAIN_GAMEMASSAGE = 180, //game_server与client
    IPC_FRAME_GAMEMASSAGE = 150, // 对应配置库-IPCGAMEMASSAGE-IPC_MainID
    IPC_MAIN_USER_LIST = 101,
    IPC_MAIN_QUEUE = 13, //!< 排队消息
    IPC_USER_LEFTWAIT = 163, //队列操作
    IPC_MAIN_USERINFO = 10, //玩家信息变更  MDM_GR_USER
    IPC_MAIN_TASKDAILY = 15, //任务--相关 -- MDM_GR_TASKDAILY
    IPC_MAIN_BANK = 17, //银行MDM_GR_BANK
    IPC_MAIN_GAMEBASEINFO = 8, //游戏通知
    IPC_MAIN_GAMESTATE = 9, //游戏状态转变
    IPC_MAIN_HEART = 7, //心跳

    /// <summary>
    /// 50331682 is 0x03000022 and 50331683 is 0x03000023, adjacent ids in the same high-byte group.
    /// </summary>
    IPC_PAO_DIAN = 50331682, //！ 发跑点功能

    IPC_MAIN_LEVELMSG = 22, //等级数据处理

    /// <summary>
    /// This value is equal to MDM_GP_MAQ_MSG, so marquee messages keep the same main id across IPC.
    /// </summary>
    IPC_MAIN_MAQ_MSG = 16777220, // 道具商场消息播报相关


    IPC_GM_MAIN_MSG = 50331683, // IPC_GM  HandleMessage  IPC_FRAME_GAMEMASSAGE

    MDM_GP_FAMILY_GROUP_MSG = 16777264, //! 亲友群主消息

    IPC_SYSTEMMSG = 18 //! 系统消息模块
}

#endregion

#region 历史消息索引

#endregion
