/*
 * Declares the numeric message identifiers, the result codes and the payload structs that the
 * client's messages are built from. A message is identified by a main ID from MAIN_MSG_TYPE
 * together with an assistant ID from ASS_MSG_TYPE. Many values repeat inside both enums, so a
 * number is only meaningful together with its main ID. The structs are plain field carriers with
 * no methods or shared state, and no call order applies to them. Array fields carry a MyType
 * attribute with a count. ComNameInfo embeds AssistantHead from the IPC definitions, so the two
 * sets of definitions are used together.
 */
#region

using System.Runtime.InteropServices;

#endregion

#region constant

#endregion

#region 枚举

/// <summary>
/// Most values here are reused: 1 alone names ASS_BSRV_GW_ADDR_LIST, ASS_NET_TEST,
/// ASS_GP_LOGON_BY_NAME, ASS_GP_LIST_KIND and many more. Enum.ToString or Enum.GetName on such a
/// value returns only one of the names that share it. Two members with the same value also cannot
/// both be case labels in one switch. No member is 0, so default(ASS_MSG_TYPE) has no name.
/// </summary>
public enum ASS_MSG_TYPE
{
    ASS_BSRV_GW_ADDR_LIST = 1, //W6轮到服务器返回服务器地址列表
    ASS_NET_TEST = 1, //测试之用

    ASS_GP_LOGON_BY_NAME = 1, //
    ASS_GP_LOGON_SUCCESS = 5,
    ASS_GP_LOGON_ERROR = 6, //登陆不成功,玩家密码错误或帐户过期 ...
    ASS_GP_LOGON_REG = 11, //被踢

    ASS_GP_LIST_KIND = 1, //获取游戏列表
    ASS_GP_LIST_NAME = 2, //获取游戏列表
    ASS_GP_PC_LIST_KIND = 5, //获取游戏列表
    ASS_GP_LIST_ROOM = 3, //获取房间列表,单步式,得到一条房间列表为一条消息

    ASS_GR_LOGON_BY_ID = 5, //根据ID登陆游戏房间

    ASS_GR_LOGON_SUCCESS = 2, //
    ASS_GR_LOGON_ERROR = 3,
    ASS_GR_SEND_FINISH = 4,


    ASS_GR_ONLINE_USER = 1, //列出当前所有房间人
    ASS_GR_NETCUT_USER = 2, //当前房间断线用户

    ASS_GR_DESK_STATION = 3, //桌子状态

    ASS_GR_USER_COME = 5, //玩家进入
    ASS_GR_USER_LEFT = 6, //玩家离开
    ASS_GR_USER_CUT = 7, //断线离开

    ASS_GR_USER_HIT_BEGIN = 10, //玩家请求开始
    ASS_GR_JOIN_QUEUE = 11, //加入队列
    ASS_GR_QUIT_QUEUE = 12, //退出队列
    ASS_GR_QUEUE_USER_SIT = 13, //让排队用户坐下

    ASS_GR_ACTION_LEFTWAIT = 31, //退出排队

    ASS_GR_NORMAL_TALK = 1, //普通聊天

    ASS_GR_USER_AGREE = 3, //玩家同意游戏
    ASS_GR_GAME_BEGIN = 4, //游戏开始
    ASS_GR_GAME_END = 5, //游戏结束
    ASS_GR_USER_POINT = 6, //玩家成绩
    ASS_GR_SUNSHINE_ACTIVE_REFREASH = 9, // 阳光，活跃度刷新
    ASS_GR_SEND_MONEY_NOTFIY = 30, // 送钱提示消息
    ASS_GR_BJL_VIRTUAL_DESK = 36, //百家乐排队相关数据和虚拟当数量

    //ANS MESSAGE
    ASS_GM_GAME_INFO = 1, //发送数据
    ASS_GM_NORMAL_TALK = 4, //普通聊天

    ASS_GM_AGREE_GAME = 1, //同意游戏

    /// <summary>
    /// 0xc8 is 200, the same value as ASS_PROP, so the two cannot be told apart by value. 0xc9 is
    /// 201.
    /// </summary>
    ASS_GM_SEND_ALL_CARD_AT_END = 0xc8, //发送所有牌

    ASS_GM_SEND_USERLOST_INFO = 0xc9, //通知玩家输赢情况

    ASS_GM_GAME_STATION = 2, //场景消息


    //UPG GMMessageHead

    ASS_UG_USER_SET = 50,

    ASS_GAME_BEGIN = 51,
    ASS_GAME_NOTE_QIANGZHUANG = 52,//客户端请求抢庄

    ASS_QIANGZHUANG_RSP = 53, //抢庄操作回应
    ASS_RAND_ONE_NT = 54, //随机生成一个庄家
    ASS_SEND_BEGIN_XIAZHU = 55, //通知玩家开始下注
    ASS_XIAZHU_RSP = 56,
    ASS_SEND_CARD_MSG = 57, //发牌指令
    ASS_SEND_CARD_FINISH = 58, //客户端发送准备完毕指令
    ASS_BIGIN_KAIPAI_MSG = 59, //通知开始开牌
    ASS_BIGIN_KAIPAI_RSP = 60, //开牌
    ASS_CONTINUE_END = 61, //正常结束
    ASS_QUEDING_NT = 62,

    ASS_GETMAXTYPE_MSG = 71, //通知客户端获得最大牌型信息


    ASS_REPLACE_OUT_CARD = 80, //代替用户出牌信息

    ASS_NO_CONTINUE_END = 85, //玩家强退信息
    ASS_NO_CALL_SCORE_END = 86, //玩家不叫
    ASS_CUT_END = 87, //玩家断线
    ASS_SAFE_END = 88, //游戏安全结束，注：玩家掉线结束
    ASS_TERMINATE_END = 89, //玩家强退
    ASS_AHEAD_END = 90, //提前结束
    ASS_AUTO = 91, //托管
    ASS_MESSAGE = 94, //显示游戏信息
    ASS_AI_STATION = 95, //机器人玩家托管
    ASS_CHANGE_KAIPAI_MODE = 97, //切换开牌模式
    ASS_SHOW_CARD = 98, //开牌信息


    ASS_PROP = 200, //道具消息


    //ANS MESSAGE

    ASS_GP_USER_SUGGESTION = 8,
    ASS_GR_USER_UP = 1, //玩家起立
    ASS_GR_USER_SIT = 2, //玩家坐下
    ASS_GR_WATCH_UP = 3, //观察者起立
    ASS_GR_WATCH_SIT = 4, //观察者坐下
    ASS_GR_USER_SIT_RESULT = 8, //玩家坐下结果
    ASS_GR_USER_STATE = 23, //玩家状态
    ASS_GR_LEFT_DESKSTATION = 26, //玩家离开指定位置

    ASS_GR_ACTION_NEED_REQUEUE = 30, //需要重新进入队列

    ASS_GR_NoMoneyTickRoom = 16, //休闲场-踢人通知
    ASS_GR_NO_MONEY_NOTI_GAME = 17, //休闲场-金钱不足-弹框通知

    ASS_GP_USERREFLASH = 1, //刷新用户信息
    ASS_GR_CHECK_OUT = 2, //银行取款
    ASS_GR_CHECK_IN = 3, //银行存款

    ASS_GP_MONEY_TRANS_CONFIG = 20, //转账配置
    ASS_GP_TRANS_MONEY = 21, //转账
    ASS_GP_TRANS_MONEY_BYUSERID = 24, //官方内部人员给指定id转账(运营配置)

    ASS_GR_TASKDAILY_UPDATE = 1, //任务--更新(完成任务数，距离剩余时间等)(把数据组放一起，以后增加任务数据时不用改动协议)
    ASS_GR_TASKDAILY_GET_CUR_TASK = 2, //任务--请求游戏每日任务
    ASS_GR_TASKDAILY_RECV_NEW = 3, //任务--领取任务
    ASS_GR_TASKDAILY_GET_AWARD = 4, //任务--领取任务奖励(好友送的，现在先只客户端检测再通知给服务器)

    ASS_LEVEL_REQ = 1, //等级--请求当前等级信息
    ASS_LEVELLIST_RSP = 2, //等级--客户端请求(等级数据列表)
    ASS_LEVELREWARD_RSP = 3, //等级--服务端返回(升级页发送给客户端其他更新奖励数据)
    ASS_LEVELUPGRADELOG_RSP = 4, //等级--升级接口页返回(页面显示)
    ASS_LEVEL_RELATE_GRADE_RSP = 5, //等级-等级对应的等级名称数据
    ASS_GR_UPDATELEVEL_MSG = 205, // 房间通知自己被踢

    ASS_PROP_GETUSERPROP = 1, //请求用户道具
    ASS_PROP_BUY = 3, //购买道具M-C
    ASS_PROP_BIG_BOARDCASE = 7, //大喇叭消息
    ASS_PROP_SMALL_BOARDCASE = 8, // 小喇叭消息
    ASS_PROP_SUPER_BORDCAST = 10, //超级喇叭消息
    ASS_UNREAD_EMAIL_NOTIFY = 16, //未读邮件通知
    ASS_WEB_USER_INFO_CHANGE = 17, //有web网页操作，通知游戏服，用户相关信息有变化，刷新
    ASS_WEB_EXCHANGE = 20, //兑换
    ASS_WEB_RECHARGE = 21, //充值
    ASS_GR_RANK_GETTREASURE = 4, //财富排行

    ASS_OPEN_VIP_GOLDSPREE_REQ = 8, // VIP-金币补给请求
    /// <summary>
    /// A member with no initializer takes the previous value plus one, so this response is 9. That
    /// equals ASS_GR_SUNSHINE_ACTIVE_REFREASH. Each REQ/RSP pair below follows the same rule:
    /// 12→13, 14→15, 16→17, 18→19, 20→21.
    /// </summary>
    ASS_OPEN_VIP_GOLDSPREE_RSP, // VIP-金币补给返回


    ASS_OPEN_VIP_DIAMONDSPREE_REQ = 12, // VIP-钻石补给请求
    ASS_OPEN_VIP_DIAMONDSPREE_RSP, // VIP-钻石补给返回

    ASS_OPEN_VIP_RECIVESPREE_REQ = 14, // VIP-领取补给请求
    ASS_OPEN_VIP_RECIVESPREE_RSP, // VIP-领取补给返回

    /// <summary>
    /// Both members of this pair collide with earlier members. The request, 16, equals
    /// ASS_UNREAD_EMAIL_NOTIFY, and the implicit response, 17, equals ASS_WEB_USER_INFO_CHANGE.
    /// </summary>
    ASS_GET_VIP_VIRTUAL_LIST_REQ = 16, // VIP-补给列表请求
    ASS_GET_VIP_VIRTUAL_LIST_RSP, // VIP-补给列表返回

    ASS_REFRASH_VIP_INFO_REQ = 18, // VIP-刷新VIP列表请求
    ASS_REFRASH_VIP_INFO_RSP, // VIP-刷新VIP列表返回

    /// <summary>
    /// The implicit response here is 21, the same value as ASS_WEB_RECHARGE. Inserting a member
    /// between a request and its response would shift the response value.
    /// </summary>
    ASS_GET_VIP_PRIVILEGE_LIST_REQ = 20, // VIP-特权列表请求
    ASS_GET_VIP_PRIVILEGE_LIST_RSP, // VIP-特权列表返回


    ASS_GP_MAQ_MSG_NOTIFY = 1, //消息播报

    ASS_GR_ZSERVER_RELOG_KICK = 1, //登录房间时，异地登录踢下线(自动登录了)
    ASS_GR_VIP_GAME_SETTLE_CTRL_WIN = 203, //VIP玩家服务端控制结算-通知赢取百人牛牛百家乐游戏结果

    ASS_GR_CHANGE_NICK = 1, //修改昵称以及更换用户头像通知
    ASS_GR_PAO_DIAN_GetUserData = 1, //发跑点--玩家状态
    ASS_GR_PAO_DIAN_GetConfig = 2, //发跑点--配置

    ASS_BuyFuGuiDou = 1, //购买福贵斗状态

    /// <summary>
    /// 0x50 is 80, which is also ASS_REPLACE_OUT_CARD. The next member, 0x51, is 81.
    /// </summary>
    ASS_DW_ROULETTE_GETINFO = 0x50, //顶尖一局后弹出轮盘:请求信息
    ASS_DW_ROULETTE_OPEN_REWARD = 0x51, //顶尖一局后弹出轮盘:停止后奖励信息

    /// <summary>
    /// 0x17 is 23, which equals ASS_GR_USER_STATE. 0x03 on the next line is plain 3.
    /// </summary>
    ASS_GP_UNLOCK_GIVE_MONEY = 0x17, // VIP赠送解锁请求
    ASS_GP_GET_GIVE_MONEY_INFO = 0x03, // VIP赠送信息请求


    ASS_GP_GAME_NET_CUT_FINISH_INFO = 0x01, // 游戏断线结算信息请求
    

    IPC_SUB_SHOW_OR_HIDE_WEB_DLG = 6, //

    ASS_SEND_USER_INFO = 12, //获取用户信息

    ASS_GET_CONTROL_GAME_LIST = 8, //服务器控制池查询

    ASS_GR_DESK_STATION2 = 4, //游戏载入玩家
    ASS_GR_CREATE_DESK = 20, //服务器下发创建桌子信息
    ASS_GR_DESK_DEL_CREATE = 21, //服务器下发删创建桌子信息

    ASS_GR_CREATE_DESK_ERROR = 22, //服务器下发创建桌子错误信息
    ASS_GR_DEL_CREATE_ERROR = 27, //服务器下发删创建桌子错误信息

    ASS_GR_GET_JianDao_Record = 24, //请求邀请战战报
    ASS_GR_GET_JianDao_Config = 25, //现死战配置
}

/// <summary>
/// Main IDs also repeat. 101 and 102 each carry two names, so a value maps back to only one of
/// them. 150 and 180 match IPC_FRAME_GAMEMASSAGE and IPC_MAIN_GAMEMASSAGE in IPC_MAIN_TYPE.
/// MDM_GP_MAQ_MSG has the same value as IPC_MAIN_MAQ_MSG, which lets a value pass between the two
/// enums by integer cast. No member is 0.
/// </summary>
public enum MAIN_MSG_TYPE
{
    MDM_BSRV_GW_ADDR_LIST = 16777251,
    MDM_CONNECT = 1,
    MDM_GP_REQURE_GAME_PARA = 102,
    MDM_GP_LOGON = 100,
    MDM_GP_LIST = 101,
    /// <summary>
    /// This repeats MDM_GP_LIST's 101. The next member repeats MDM_GP_REQURE_GAME_PARA's 102.
    /// </summary>
    MDM_GR_USER_LIST = 101,
    MDM_GR_USER_ACTION = 102,
    MDM_GP_RANK = 117,
    MDM_GR_TASKDAILY = 118,
    MDM_GR_LEVEL = 16777224,
    MDM_GR_ROOM = 103,
    MDM_GP_PLAYER_2_GM = 121,
    MDM_GM_GAME_FRAME = 150,
    MDM_GM_GAME_NOTIFY = 180,
    MDM_GR_PROP = 160,
    MDM_GP_USER_INFOR = 149,
    MDM_GP_MONEY = 16777218,
    MDM_GR_MONEY = 107,
    MDM_GP_USERREFLASH = 113,
    MDM_GP_PROP = 140,
    MDM_WEB_MAIN_ID = 300,
    MDM_GR_VIP = 16777225,
    MDM_GP_MAQ_MSG = 16777220,
    MDM_GR_SOCKET_CLOSE = 120,
    MDM_GR_PLAYMATE_MSG = 33554437,
    MDM_GR_PAO_DIAN = 33554441,
    MDM_GP_Buy_FuGuiDou = 16777235,
    MDM_GR_ACTIVE = 16777223,
    MDM_GP_GAME_NET_CUT_INFO = 16777266,
    MDM_OTHER_SERVER = 16777247,
    MDM_GP_CHECK = 99999
}

/// <summary>
/// Shares names and values 0–22 and 100–102 with ERR_FG_LOGON_Z_RESULTS. This enum adds 30–34 and
/// 801–805, while the other adds 23. Converting between them goes through the integer, and a value
/// without a member survives as an unnamed number. For example, 801 cast to ERR_FG_LOGON_Z_RESULTS
/// has no name. A zero-initialized field reads as ERR_GP_ERROR_UNKNOW.
/// </summary>
public enum ERROR_CODE
{
    ERR_GP_ERROR_UNKNOW = 0,
    ERR_GP_LOGON_SUCCESS = 1,
    ERR_GP_USER_NO_FIND = 2,
    ERR_GP_USER_PASS_ERROR = 3,
    ERR_GP_USER_VALIDATA = 4,
    ERR_GP_USER_IP_LIMITED = 5,
    ERR_GP_USER_EXIST = 6,
    ERR_GP_PASS_LIMITED = 7,
    ERR_GP_IP_NO_ORDER = 8,
    ERR_GP_LIST_PART = 9,
    ERR_GP_LIST_FINISH = 10,
    ERR_GP_USER_LOGON = 11,
    ERR_GP_USERNICK_EXIST = 12,
    ERR_GP_USER_BAD = 13,
    ERR_GP_IP_FULL = 14,
    ERR_GP_LOCK_SUCCESS = 15,
    ERR_GP_ACCOUNT_HAS_LOCK = 16,
    ERR_GP_UNLOCK_SUCCESS = 17,
    ERR_GP_NO_LOCK = 18,
    ERR_GP_CODE_DISMATCH = 19,
    ERR_GP_ACCOUNT_LOCKED = 20,
    ERR_GP_ERROR_DUOKAI = 21,
    ERR_GP_AREA_CANNOT_LOGON = 22,
    ERR_GP_USER_NOT_EXIST = 30,
    ERR_GP_USER_OVERDATE = 31,
    ERR_GP_DATABASE_FUNC_ERROR = 32,
    ERR_GP_DATABASE_RETURN_ERROR = 33,
    ERR_GP_LIST_BEGIN = 34,
    ERR_GP_USER_LOCKED_BY_PWD = 100,
    ERR_GP_PWD_ERR_WITH_CHANCE_CNT = 101,
    ERR_GP_TOO_MANY_USER_IN_ONE_COM = 102,
    ERR_GP_NOT_CONN_CENTER_SRV = 801,
    ERR_GP_DB_IN_PACEKT_ERR = 802,
    ERR_GP_DB_EXEC_SP_FAILED = 803,
    ERR_GP_DB_DIS_HANDLE_FAILED = 804,
    ERR_GP_DB_NOT_FIND_CONFIG_INFO = 805
}

/// <summary>
/// ERR_GP_PWD_EMPTY = 23 is the only value here that ERROR_CODE lacks.
/// </summary>
public enum ERR_FG_LOGON_Z_RESULTS
{
    ERR_GP_ERROR_UNKNOW = 0,
    ERR_GP_LOGON_SUCCESS = 1,
    ERR_GP_USER_NO_FIND = 2,
    ERR_GP_USER_PASS_ERROR = 3,
    ERR_GP_USER_VALIDATA = 4,
    ERR_GP_USER_IP_LIMITED = 5,
    ERR_GP_USER_EXIST = 6,
    ERR_GP_PASS_LIMITED = 7,
    ERR_GP_IP_NO_ORDER = 8,
    ERR_GP_LIST_PART = 9,
    ERR_GP_LIST_FINISH = 10,
    ERR_GP_USER_LOGON = 11,
    ERR_GP_USERNICK_EXIST = 12,
    ERR_GP_USER_BAD = 13,
    ERR_GP_IP_FULL = 14,
    ERR_GP_LOCK_SUCCESS = 15,
    ERR_GP_ACCOUNT_HAS_LOCK = 16,
    ERR_GP_UNLOCK_SUCCESS = 17,
    ERR_GP_NO_LOCK = 18,
    ERR_GP_CODE_DISMATCH = 19,
    ERR_GP_ACCOUNT_LOCKED = 20,
    ERR_GP_ERROR_DUOKAI = 21,
    ERR_GP_AREA_CANNOT_LOGON = 22,
    ERR_GP_PWD_EMPTY = 23,
    ERR_GP_USER_LOCKED_BY_PWD = 100,
    ERR_GP_PWD_ERR_WITH_CHANCE_CNT = 101,
    ERR_GP_TOO_MANY_USER_IN_ONE_COM = 102
}

/// <summary>
/// The values run contiguously from 0 to 21, but they do not mean the same thing as the equal
/// numbers in ERROR_CODE. For example, 6 is ERR_GR_IP_NO_ORDER here and ERR_GP_USER_EXIST there. A
/// code must therefore be read with the enum of the message it came from.
/// </summary>
public enum LOGIN_ERROR_TYPE
{
    ERR_GR_ERROR_UNKNOW = 0,
    ERR_GR_LOGON_SUCCESS = 1,
    ERR_GR_USER_NO_FIND = 2,
    ERR_GR_USER_PASS_ERROR = 3,
    ERR_GR_USER_VALIDATA = 4,
    ERR_GR_USER_IP_LIMITED = 5,
    ERR_GR_IP_NO_ORDER = 6,
    ERR_GR_ONLY_MEMBER = 7,
    ERR_GR_IN_OTHER_ROOM = 8,
    ERR_GR_ACCOUNTS_IN_USE = 9,
    ERR_GR_PEOPLE_FULL = 10,
    ERR_GR_LIST_PART = 11,
    ERR_GR_LIST_FINISH = 12,
    ERR_GR_STOP_LOGON = 13,
    ERR_GR_NOMONEY = 14,
    ERR_GR_MATCH_LOGON = 15,
    ERR_GR_TIME_OVER = 16,
    ERR_GR_USER_LOCK = 17,
    ERR_GR_GM_LOCK = 18,
    ERR_GR_LAWLESS = 19,
    ERR_GR_MAXMONEY = 20,
    ERR_GR_USERLEVEL = 21
}

/// <summary>
/// The values span 50–68 with no gaps. A zero value, including default(ERR_GR_SIT_RESULTS), matches
/// no member, and Enum.IsDefined returns false for it.
/// </summary>
public enum ERR_GR_SIT_RESULTS
{
    Success = 50,
    GameIsBegin = 51,
    HasPeople = 52,
    PassError = 53,
    SameIP = 54,
    HighNetCut = 55,
    LowerExp = 56,
    HigherExp = 57,
    NotWelcome = 58,
    NotEnoughExp = 59,
    CannotLeave = 60,
    NotThisPosition = 61,
    GameIsEnd = 62,
    LowerWalletMoney = 63,
    JoinLoading = 64,
    SameIP3 = 65,
    SameIP4 = 66,
    NotWatch = 67,
    DeskIsFull = 68
}

/// <summary>
/// The values jump from 1 to 20, so 2–19 have no names. A default-initialized state is
/// GS_WAIT_SETGAME. States 20–24 are consecutive, which makes range checks like ≥ GS_XUANZHUANG
/// possible.
/// </summary>
public enum GAME_STATE
{
    GS_WAIT_SETGAME = 0,
    GS_WAIT_ARGEE = 1,
    GS_XUANZHUANG = 20,
    GS_XIAZHU = 21,
    GS_FAPAI = 22,
    GS_BIPAI = 23,
    GS_WAIT_NEXT = 24
}

/// <summary>
/// RET_BUY_OK is 0. A zero-initialized or unset field of this type therefore reads as a successful
/// purchase.
/// </summary>
public enum BUYMONEY_RESULTS
{
    RET_BUY_OK = 0,
    RET_BUY_NOMONEY = 1,
    RET_GEN_ORDER_FAILED = 2,
    RET_CHECK_ORDER_FAILED = 3
}

/// <summary>
/// The values are 10, 20 and 80 with no 0 member. An unset field holds an unnamed value rather than
/// any of these results.
/// </summary>
public enum BuyPropResults
{
    DTK_GP_PROP_BUY_ERROR = 10,
    DTK_GP_PROP_BUY_NOMONEY = 20,
    DTK_GP_PROP_BUY_SUCCEED = 80
}

/// <summary>
/// The values are 1–5. 0, the default, has no member.
/// </summary>
public enum GameTaskTypes
{
    _task_type_playtimes = 1,
    _task_type_win_times = 2,
    _task_type_special_card = 3,
    _task_type_nt_super = 4,
    _task_type_base_crazy = 5
}

#endregion

#region ASS_GM_TASK_START (870-899)

#endregion

#region 结构体

/// <summary>
/// A struct may share the name ASS_WEB_RECHARGE with an ASS_MSG_TYPE member because enum members
/// are always reached through the enum name.
/// </summary>
public struct ASS_WEB_RECHARGE
{
    public int iUserID;
    public int iTreasureChange;
}

public struct FlashUserInfo
{
    public int dwUserID;
}

#region 协议相关

/// <summary>
/// This is the only struct here with an explicit StructLayout. With a single int field, Pack = 1
/// and default packing both give a size of 4.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct MSG_GR_LeftWait
{
    public int iUserID;
}

public struct GetControlGameList
{
    public uint gameID;
}

/// <summary>
/// iCount and sItem.Length are independent values. Nothing here keeps them equal, so code that
/// fills or reads one must keep the other in step. sItem is null in a default-constructed instance.
/// </summary>
public struct MSG_GP_GETROOMList
{
    public int iCount;
    public MSG_GP_SR_GetRoomStruct[] sItem;
}

public struct MSG_GP_SR_GetRoomStruct
{
    public uint uKindID; //游戏类型
    public uint uNameID; //房间类型
    public uint uSortID; //房间分类
}

/// <summary>
///     服务器返回服务器地址列表(GateWay向客户端发送当前可用的服务器列表)
/// </summary>
public struct GwAddrInfo
{
    /// <summary>
    /// Array fields in a struct are references. In new GwAddrInfo() szGwIP is null, not a 50-byte
    /// buffer. The MyType count is the only length information attached to it.
    /// </summary>
    [MyType(50)] public byte[] szGwIP; //Gateway服务器IP列表
    public int iPort; //Gateway服务端口
}

/// <summary>
///     数据库返回失败的原因(登录注册情况下才可能返回)
/// </summary>
public struct MSG_GP_R_Logon_Failed
{
    public int iPwdErrChance; //在本次登录后, 允许再重试的次数
    [MyType(100)] public byte[] szErrReason; //错误原因
}

/// <summary>
///     返回变化后的钱(游戏中玩家钱改变 - 广播)
/// </summary>
public struct MSG_GP_USER_REFLASH
{
    public int dwUserID;
    public int dwMoney; //玩家金币
    public int dwBank; //玩家银行
    public int dwTreasure; //财富值
    public int iExperience; // 经验值
    public int iExchangeBill;
    public int iLevel; //经验等级
    public int iMaxExpVal; //本级最大经验
    public int iVipLevel; //VIP等级
    public int iVipFace; //VIP头像ID
    public int iVipAnimation; //VIP动画ID
    public int iCurUseCarLevel; //当前使用头像框等级
}

public struct MSG_C_RGAME_PARA_REQ
{
    public int iAreaID;
}

public struct MSG_MONEY_TRANS_CONFIG
{
    public int iTransFlag;
    public int iTransMin;
    public int iTransTax;
}

public struct MSG_GR_CheckMoney
{
    public int dwUserID;
    public int dwCheckOut;
    public int dwMoneyInBank;
    public int dwMoneyInRoom;
}

#region 系统相关

/// <summary>
///     断线信息强求
/// </summary>
public struct MSG_C_GAME_NET_CUT_FINISH_INFO
{
    public int iUserID;
}

/// <summary>
///     断线结算信息返回
/// </summary>
public struct MSG_S_GAME_NET_CUT_FINISH_INFO
{
    public int iUserID;
    public int iGameID;
    public long tmNetCut; // 断开时间
    [MyType(31)] public byte[] szGameName; //游戏名
    [MyType(31)] public byte[] szRoomName; // 房间名
    public int iGameRoundCnt; //游戏局数
    public int iPreMoney; //游戏前剩余
    public int iAfterMoney; // 游戏后剩余
    public int iWinLoseMoney; // 输赢
    [MyType(64)] public byte[] szGameResult; // 游戏结果，斗地主为地主 庄闲对/和/通赔/通杀 ...
    [MyType(1024)] public byte[] szGameDetail; // 每局详情 第一局   斗地主为地主手牌,后续手牌，赔得多的倍数
}

/// <summary>
///     MDM_GR_ANSWER  疑问
/// </summary>
public struct MSG_GP_UserAreaInfo
{
    public int uAreaID;
    public int uAgencyID;
    public int uRemain; //剩余可进入的游戏局数
}

/// <summary>
/// The short sits between ints. Under default sequential packing, iLength occupies bytes 4–5, two
/// padding bytes follow, dwSendID starts at 8 and the size is 20. With Pack = 1, dwSendID would
/// start at 6 and the size would be 18.
/// </summary>
public struct MSG_GR_RS_NormalTalk2
{
    public int crColor; //信息颜色
    public short iLength; //信息文字长度
    public int dwSendID; //Source User
    public int dwTargetID; //Target User
    public int nDefaultIndex; //默认序列
}

/// <summary>
///     钱变更通知-在个人中心页面
/// </summary>
public struct MSG_GR_S_CheckMoney
{
    public uint uCount; //数组角标
    public int UserID;
}

/// <summary>
///     SCO 1、服务器原始ID 2、G 为该服务器运行的游戏位置 3、O 为游戏模式 GO组合标识:如301
/// </summary>
public struct ComNameInfo
{
    /// <summary>
    /// Head comes first, so the two uints of AssistantHead, uSize then bDataType, lead this
    /// struct's fields.
    /// </summary>
    public AssistantHead Head;
    public uint uKindID; //游戏类型
    public uint uSortID; //房间分类
    public uint uNameID; //房间类型
    [MyType(61)] public byte[] szGameName; //游戏名
    [MyType(31)] public byte[] szGameProcess; //进程名字                          游戏进程名
    public uint m_uOnLineCount; //在线人数
    [MyType(100)] public byte[] szGameActiveinfo; //游戏活动相关信息
    [MyType(100)] public byte[] szGameActiveURL; // 相关游戏活动网页URL
    public uint uGameType; //游戏类型信息  0-表示大厅游戏; 1-表示二级房间游戏 2-表示没有大厅的游戏房间
    public int uVirtualUser; //协议生成时刻，判断该房间是否已经进入了测试状态的标示
}


public struct GET_CONTROL_GAME_LIST
{
    public int userid;
}

public struct MSG_C_GET_GIVE_MONEY_INFO
{
    public int iUserID;
}

public struct MSG_C_UNLOCK_GIVE_MONEY
{
    public int iUserID;
    public int iUnlockMoneyCnt;
}

public struct MSG_S_GET_GIVE_MOENY_INFO
{
    public int iUserID;
    public int iTotalGiveMoney;
    public int iUnLockGiveMoney;
}

public struct MSG_GR_GAME_SUNSHINE_ACTIVE
{
    public int iUserID;
    public int iActiveVal;
    public int iSunshineVal;
}

public struct MSG_GR_SEND_MONEY_NOTFIY
{
    public int iUserID;
    public int iSendAmount;
    public int iSendTimes;
    public int iTotalTimes;
}

public struct MSG_GR_GAME_BJL_VIRTUAL_DESK
{
    public int iVirtualDeskCount;
    public int iDeskPeopleCount;
}

public struct MSG_CHANGE_NICK
{
    public uint uUserID;
    [MyType(20)] public byte[] szNick;
    public int uMoney;
    public int uBank;
    public int dwExperience;
    public int uLevel;
    public byte byBoy;
    public byte bChangeShow;
    /// <summary>
    /// Unlike every other MyType field in this file, this one is an int array.
    /// </summary>
    [MyType(10)] public int[] arrShowID;
    public uint uChangeStyle;
    public int iVipLevel;
}

#endregion

#region 操作系列

/// <summary>
/// The four byte counters sit between 4-byte fields and fill exactly 4 bytes. The ints after them
/// stay aligned without padding: 16 + 4 + 24 = 44 bytes under default or Pack = 1 layout.
/// </summary>
public struct MSG_GR_R_UserPoint
{
    public uint dwUserID; //玩家 ID
    public int dwPoint; //乐豆数目
    public int nExp;
    public int dwMoney; // 乐豆数量
    public byte bWinCount;
    public byte bLostCount;
    public byte bMidCount;
    public byte bCutCount;
    public int iTaxCom; // 台费比例
    public int iState; //!< 2 离开; 1 旁观; 0在椅子上
    public int iTaskIndex; //!<  完成次数
    public int iTaskAwardUnit; // !<每轮奖励
    public int iPerformLevel; //! 牛牛库存等级
    public int iPlayerPlayCnt; // 玩家本局内游戏局数
}

public struct MSG_GR_R_UserAgree
{
    public byte bDeskNO;
    public byte bDeskStation;
    public byte bAgreeGame;
}

/// <summary>
/// Under default packing, 4 + 2 = 6 data bytes round up to a size of 8. With Pack = 1 the size is
/// 6.
/// </summary>
public struct MSG_GR_R_UserCut
{
    public int dwUserID;
    public byte bDeskNO;
    public byte bDeskStation;
}

public struct MSG_GR_R_UserLeft
{
    public int dwUserID;
}

public struct BeginUpgradeStruct
{
    public int iMoney;
    public int iShowType;
}

#endregion

#region 房间相关

/// <summary>
///     同步当前桌子的人数
/// </summary>
public struct MSG_GR_DeskStation
{
    /// <summary>
    /// Under default packing, bDeskNo is followed by three padding bytes, uOwnerUserID starts at
    /// offset 4 and the size is 8. With Pack = 1 the size is 5.
    /// </summary>
    public byte bDeskNo;
    public uint uOwnerUserID;
}

public struct MSG_GR_DEL_CRTEATE_DESK
{
    public byte bDeskNo;
}

/// <summary>
/// Starts with the same byte-then-int order as MSG_GR_DeskStation, so default packing likewise puts
/// three padding bytes after bDeskNo.
/// </summary>
public struct MSG_GR_DeskStation2
{
    public byte bDeskNo;
    public int bHavePass;
    public int uOwnerUserID;
    public int nMoney;
    public int nDeskSerialNum;
    public int nEndTime;
    public int nAgencyID;
    [MyType(61)] public byte[] szDeskName;
    [MyType(61)] public byte[] szNickName;
}

public struct MSG_CGR_CREATE_DESK
{
    public int nUserID;
    public int nMoney;
    public int nRet;
    [MyType(61)] public byte[] szPassWord;
    [MyType(61)] public byte[] szDeskName;
    [MyType(61)] public byte[] szNickName;
}

public struct MSG_GET_JianDao_Record
{
    public int nChangeMoney;
    public int nTime;
    public int nOwnerRet;
    public int nChangeRet;
    public int nOwnerID;
    public int DeskSerialNum;
    public int nChallengeID;
    public int nAreadId;
    public int nTaxMoney;
    [MyType(61)] public byte[] szOwnerName;
    [MyType(61)] public byte[] szChallengeName;
}

/// <summary>
/// Carries only the count field. MSG_S_CoopRankList and MSG_S_DW_ROULETTE_INFO are the same kind of
/// count-only struct.
/// </summary>
public struct MSG_GET_JianDao_Record_List
{
    public int nCount;
}

public struct MSG_S_C_ChallengeResultInfo
{
    public int nChampionRet;
    public int nChallengeRet;
    public int enChallengeRes;
    public int nWinLoseMoney;
    public int nTaxMoney;
    [MyType(61)] public byte[] szChampionName;
    [MyType(61)] public byte[] szChallengeName;
}

/// <summary>
///     用户坐下结果
/// </summary>
public struct MSG_GR_R_UserSit
{
    /// <summary>
    /// Holds nine data bytes: an int and five bytes. Default packing rounds the size up to 12, and
    /// Pack = 1 keeps it at 9.
    /// </summary>
    public int dwUserID;
    public byte bLock;
    public byte bDeskIndex;
    public byte bDeskStation;
    public byte bUserState;
    public byte bIsDeskOwner;
}

#endregion

#region 用户状态修改

#endregion

#region 邮件

#endregion

#region 喇叭协议

public struct MSG_MAQ_MSG
{
    public int iSortID;
    public int iShowType;
    public int iMaqShowRange;
    public int iGameID;
    public int iRoomID;
    [MyType(200)] public byte[] szMsgContent;
    public int iMaqType;
    [MyType(20)] public byte[] szUserName;
    public int iTalkShowStopTimes;
    public int iAreaID;
}

#endregion

#region 补偿

#endregion

#endregion

#region 金账户系列

public struct MSG_PROP_SELL_PRO_RSP
{
    public int iUserID;
    public int iProID;
    public int iTotalSellMoney;
    public int iSellCount;
}

public struct MSG_BuyFuiGuiDou
{
    public int iUserID;
    public int iTreasure;
    public int iMoney;
}

#endregion

#region 道具相关

/// <summary>
///     获取保险柜信息
/// </summary>
public struct MSG_PROP_C_GETSAVED
{
    public int dwUserID;
}

public struct MSG_PROP_SELL_PRO_REQ
{
    public int iUserID;
    public int iProID;
}

/// <summary>
///     道具使用请求
/// </summary>
public struct UserPropRequeust
{
    public uint uProID; //道具ID
}

#region 大喇叭

/// <summary>
///     请求大喇叭配置
/// </summary>
public enum LabaPropIDs
{
    SMALL_LABA = 2,
    BIG_LABA = 1,
    SUPER_LABA = 17
}

#endregion

#region BUYTABLTEWIN

#endregion

#region MSG_PROP_RES_BUYTABLETWIN

#endregion

#region MSG_PROP_RES_UseTuoGuan

#endregion

#endregion

#region 跑点信息

/// <summary>
///     发跑点--配置
/// </summary>
public struct MSG_PaoDian_Config
{
    public int iEverySendTimes; // 间隔时间
    public int iEverySendMoney; // 每次发放的金额
    public int iTotalSendCount; // 总次数
    public int iMoneyCondation; // 金钱限制
    public int iLevelCondation; // 等级限制
}

public struct MSG_PaoDian_UserData
{
    public int iCurAwardMoney;
    public int iTotalAwardMoney;
    public int iCurCount;
    public int iCurLeftTimes;
}

#endregion

#region 牛牛报名人数

/// <summary>
/// nValue is a long placed after three 4-byte fields, at offset 12. Default sequential packing
/// moves it to 16, which leaves 4 padding bytes.
/// </summary>
public struct MSG_GR_RS_RANKING
{
    public uint uUserID; //玩家 ID
    public int nRank; //排行
    public int nOtherValue; //对赢是对赢局数 斗地主及其他是等级
    public long nValue; //数值
    [MyType(24)] public byte[] szNickName; //昵称
    [MyType(128)] public byte[] szSignature; //个性签名
    public int iSex; //性别 0-男 1-女
    public int iLevel; //等级
    public int iWalletMoney; //钱包
}

public struct MSG_GR_RC_RANKING_REQ
{
    public int iAreaID;
}

#endregion

#region 签到抽奖

public struct MSG_C_DW_ROULETTE_GETINFO
{
    public int iUsreID;
}

public struct MSG_S_DW_ROULETTE_INFO
{
    public int iShowRoulette;
    public int iRewardConfigCnt;
}

public struct MSG_S_DW_ROULETTE_OPEN_REWARD
{
    public int iUserID;
    public int iRewardIndex;
    public int iGameMoeny;
    public int iUIIndex;
}

#region ASS_SETHONGBAO_MSG

#endregion

#endregion

#region VIP

public struct MSG_C_OPEN_VIP_GOLDSPREE_REQ
{
    public int iUserID;
}

public struct MSG_S_OPEN_VIP_GOLDSPREE_RSP
{
    public int iResult;
    public int iVipLevel;
    public int iAmount;
}

public struct MSG_C_OPEN_VIP_DIAMONDSPREE_REQ
{
    public int iUserID;
}

public struct MSG_S_OPEN_VIP_DIAMONDSPREE_RSP
{
    public int iResult;
    public int iRewardMoney;
    public int iDeductionTrearsure;
}

public struct MSG_C_OPEN_VIP_RECIVESPREE_REQ
{
    public int iUserID;
    public int iVipLevel;
}

public struct MSG_C_REFRASH_VIP_INFO_REQ
{
    public int iUserID;
}

public struct MSG_C_GET_VIP_PRIVILEGE_REQ
{
    public int iUserID;
}

public struct MSG_S_GET_VIP_PRIVILEGE_REQ
{
    public int iAmount;
}

public struct MSG_GR_VipUserGameSettleCtrlWin
{
    public int iUserID;
    public int iRoomID;
    public int iProctype;
    public int iVipChangeMoney;
}

#endregion

#region 任务消息

public struct MSG_GR_C_TaskDailyCurReq
{
    public int iUserID;
}

public struct MSG_GR_C_TaskDailyGetAward
{
    public int iTaskDailyID;
}

public struct MSG_GR_C_TaskDailyRecvNew
{
    public int iTaskDailyID;
}

/// <summary>
/// Under default packing, three ints fill 12 bytes and 4 padding bytes put tmStartData at 16.
/// iTaskTmLeft sits at 24, and the size rounds up to 32. Pack = 1 would give 24.
/// </summary>
public struct MSG_GR_TaskUserRecord
{
    public int TaskDailyID;
    public int iFinishCount;
    public int Status;
    public long tmStartData;
    public int iTaskTmLeft;
}

public struct MSG_GR_UpdateLevel
{
    public int iUserID;
    public int iExpVal;
    public int iUpgrade;
    public int iMaxExpVal;
    public int iExpValCount;
    public int ilevelVal;
    public int iVipAdd;
}

public struct MSG_LEVEL_ITEM
{
    public int iLevel;
    public int iMaxExpVal;
}

/// <summary>
/// A grade is described by a level range, iMinLevel to iMaxLevel, plus a name buffer. Whether the
/// bounds are inclusive is not set here.
/// </summary>
public struct MSG_LEVEL_RELATE_GRADE_ITEM
{
    public int iGradeID;
    public int iMinLevel;
    public int iMaxLevel;
    [MyType(31)] public byte[] szGradeName;
}

#region ASSESSMENT_TASK

#region MDM_GM_GAME_NOTIFY

#endregion

/// <summary>
/// This struct is internal, so unlike the public structs it is visible only inside its own
/// assembly. The same holds for MSG_S_CoopRankList.
/// </summary>
internal struct MSG_C_RequestCoopRankList
{
    public int iUserID;
    public int iAreaID;
    public int iAgencyID;
    public int iClientType;
}

internal struct MSG_S_CoopRankList
{
    public int iListCount;
}

#endregion
#endregion

#endregion
