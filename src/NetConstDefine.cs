#region W 服务器协议

/// <summary>
/// W 服务器（游戏房间）协议常量，以及发给游戏进程的 IPC 消息 ID
/// </summary>
public static class NetConstDefine
{
    /// <summary>
    /// When used as the head length in DataParse.CutMessages, it is the smallest cut: a head
    /// claiming fewer bytes still removes 24.
    /// </summary>
    public const int kNetMessageHeadLength = 24;        //消息头长度
    /// <summary>
    /// Matches the 61-byte szPassword in MSG_GR_S_UserSit.
    /// </summary>
    public const int PASS_LEN = 61;                     //桌子密码长度
    public const int DEV_HEIGHT_VERSION = 4;            //房间版本号

    /// <summary>
    /// HEATBEAT and MaxHearBeatLostCount together span 6 intervals of 5 seconds, 30 seconds in all.
    /// </summary>
    public const float HEATBEAT = 5f;                   //心跳间隔（秒）
    public const int MaxHearBeatLostCount = 6;          //心跳最多丢失次数
    public const int MaxConnectTime = 3;                //连接超时（秒）
    public const int MaxBringToTopCount = 3;            //窗口最多置顶次数

    //连接
    public const int DM_GR_LOGON = 1;
    /// <summary>
    /// Assistant IDs are unique only within their main ID: 3 is ASS_GR_LOGON_BY_NAME under
    /// DM_GR_LOGON but ASS_GR_HAVE_THING under MDM_GR_CONCTROL, so a handler must match dwMainID
    /// before dwAssistantID.
    /// </summary>
    public const int ASS_GR_SOCKET_CHECK = 1;           //心跳
    public const int ASS_GR_LOGON_BY_ID = 2;            //连接成功，请求登录房间
    public const int ASS_GR_LOGON_BY_NAME = 3;

    //登录房间
    public const int MDM_GR_CONCTROL = 100;
    public const int ASS_GR_HAVE_PERSON = 2;            //登录成功
    public const int ASS_GR_HAVE_THING = 3;             //登录失败
    public const int ASS_GR_ENTER_ROOM = 4;             //房间信息发送完成

    //房间信息
    public const int MDM_GR_INFO = 101;
    public const int ASS_SUPER_USER_MASTER = 3;         //桌主
    public const int ASS_GR_LOGON_SUCCESS = 4;          //擂台桌子（MSG_GR_DeskStation2）

    //用户动作
    public const int MDM_GR_USER_ACTION = 102;
    public const int ASS_GR_USER_DOWN = 1;              //起立
    public const int ASS_GR_USER_SIT = 2;               //坐下
    public const int ASS_GR_USER_SIT_FAILE = 3;
    public const int ASS_GR_USER_SIT_SUCCESS = 4;
    public const int ASS_GR_USER_COME = 5;              //进入房间
    public const int ASS_GR_USER_LEFT = 6;              //离开房间
    public const int ASS_GR_USER_CUT = 7;               //断线
    public const int ASS_GR_GET_USER_INFO = 8;          //坐下结果
    public const int ASS_GR_GET_USER_INFO_LIST = 9;
    public const int ASS_GR_USER_HIT_BEGIN = 10;
    public const int ASS_GR_SIT_TEAM = 13;              //排队配桌
    public const int ASS_GR_NOEXPVAL = 16;              //钱不够被踢出房间
    public const int ASS_GR_NOMONEY = 17;               //钱不够（也发给游戏进程）
    public const int ASS_OUT_DESK = 21;                 //擂台删除
    public const int ASS_CHUANGJIAN_DESK = 22;          //摆擂结果
    public const int ASS_GR_USER_STATE = 23;            //状态改变
    public const int ASS_GET_JIANDAO_RECORD = 24;       //石头剪刀布战绩
    public const int ASS_GET_JIANDAO_CONFIG = 25;       //石头剪刀布配置
    public const int ASS_DELETE_DESK = 27;              //撤擂结果
    public const int ASS_GR_NEW_ASSIGN_USER_DESK = 30;  //重新排队
    public const int ASS_GR_GET_USER_INFO_SUCCESS = 50; //坐下结果码
    public const int ASS_GR_GET_USER_INFO_FAILED = 69;

    //游戏
    public const int MDM_GR_GAME_CONCTROL = 103;
    public const int ASS_GR_SIT_BEGIN = 3;              //同意开始
    public const int ASS_GR_GAME_BEGIN = 4;
    public const int ASS_GR_GAME_END = 5;
    public const int ASS_GR_REFRESH_USERPOINT = 6;      //成绩
    public const int ASS_GR_SHIKONG_USER = 9;           //阳光、活跃度
    public const int ASS_GR_SHIKONG = 30;               //送钱
    public const int ASS_GR_GAME_VIRTUAL_DESK_INFO = 36;//百家乐虚拟桌子

    public const int MDM_GR_TALK = 104;
    public const int MDM_GR_MONEY = 107;
    public const int MDM_REFRESH = 113;
    public const int ASS_UPDATE_USER = 1;
    public const int MDM_TASK = 118;
    /// <summary>
    /// This is the same value, 150, as MDM_GR_GAME_MANAGE below, so the two cannot both be case
    /// labels in one switch.
    /// </summary>
    public const int MDM_GM_MANAGE = 150;               //原样转给游戏进程
    public const int MDM_KEEP_ALIVE = 180;
    public const int MDM_SHUIJINGTABEL = 16777224;
    public const int ASS_SHUIJINGBOUUS = 205;           //升级奖励
    public const int MDM_PLATELIVE = 33554437;
    public const int ASS_NAICK = 1;                     //昵称
    public const int MDM_PAODIAN = 33554441;
    public const int ASS_PAODIAN_USERDATA = 1;
    public const int ASS_PAODIAN_CONFIG = 2;

    //发给游戏进程（IPC）
    public const int MDM_GR_USER_STATE = 9;
    public const int STATUS_GAME_BEGIN = 1;
    public const int STATUS_GAME_END = 2;
    /// <summary>
    /// MDM_GR_PERSON_ACTION and MDM_GM_MANAGE_SETTING are both 10, and so is ASS_GR_SET_USERINFO,
    /// so only the main and assistant pair together identify an IPC message.
    /// </summary>
    public const int MDM_GR_PERSON_ACTION = 10;
    public const int MDM_GM_MANAGE_SETTING = 10;
    public const int ASS_GR_USER_GAME_INFO = 0;
    public const int ASS_GR_USER_STATUS = 5;
    public const int ASS_GR_UPDATE_USERINFO = 7;
    public const int ASS_GR_SET_USERINFO = 10;
    public const int ASS_LEVELS = 1;                    //主 ID 22
    public const int ASS_REWARDS = 2;
    /// <summary>
    /// Equal to MDM_GM_MANAGE, so room messages and IPC messages use the same main ID here.
    /// </summary>
    public const int MDM_GR_GAME_MANAGE = 150;
    public const int ASS_CHAT = 4;                      //结算聊天

    //用户状态
    public const int USER_NO = 0;
    /// <summary>
    /// The states jump from 3 to 20, so a test such as state &gt; USER_ARGEE matches both USER_CUT
    /// and USER_PLAY_GAME. All five values fit in a byte.
    /// </summary>
    public const int USER_SITTING = 2;
    public const int USER_ARGEE = 3;
    public const int USER_CUT = 20;
    public const int USER_PLAY_GAME = 21;
}

/// <summary>
/// 登录房间失败的原因（dwHandleCode）
/// </summary>
public static class URE_TYPE
{
    /// <summary>
    /// These codes form a separate table from Constant.ERR_RP_STRING, and equal numbers need not
    /// mean the same thing: 3 is a password error in both, but 8 here is being in another room
    /// while ERR_RP_STRING[8] is the wrong-login-address text.
    /// </summary>
    public const uint URE_ERROR = 0;
    public const uint URE_NOT_EXIST = 2;
    public const uint URE_PASS_ERROR = 3;
    public const uint URE_NOT_AVAILABLE = 4;
    public const uint URE_IP_FORBID = 5;
    public const uint URE_NOT_ASSIGN_ADDR = 6;
    public const uint URE_VIP_GAMEROOM = 7;
    public const uint URE_IN_OTHER_GAMEROOM = 8;
    public const uint URE_USER_ACTIVE = 9;
    public const uint URE_PEOPLE_FULL = 10;
    public const uint URE_IN_PART_LIST = 11;
    public const uint URE_IN_ALL_LIST = 12;
    public const uint URE_STOP_LOGIN = 13;
    public const uint URE_NOT_ENOUGH_MONEY = 14;
    public const uint URE_IN_GAME_ROOM = 15;
    public const uint URE_TIME_END = 16;
    public const uint URE_NO_VALIDATE = 17;
    public const uint URE_ADMIN_CUT = 18;
    public const uint URE_INVALID_ROOM_CLI_VER = 19;
    public const uint URE_OUTSIDE_MAX_MONEY = 20;
    public const uint URE_ERROR_LEVEL = 21;
}

#endregion

#region 大厅常量

/// <summary>
/// Room-rule constants are single-bit flags to test against ComRoomInfo.dwRoomRule with &amp;.
/// ERR_RP_STRING has 24 entries, so a dwHandleCode outside 0–23 used as an index throws
/// IndexOutOfRangeException; index 1 is the success text.
/// </summary>
public static class Constant
{
    //房间规则
    public const uint GRR_AUTO_SIT_DESK = 0x10;         //自动坐下
    public const uint GRR_VIP_ROOM = 0x20;              //VIP 房
    public const uint GRR_QUEUE_GAME = 0x1000;          //排队
    public const uint GRR_EXPERCISE_ROOM = 0x2000;      //体验场
    public const uint GRR_PK_ROOM = 0x8000;             //练习房
    public const uint GRR_MATCH_REG = 0x40000;          //比赛
    /// <summary>
    /// 0x400000 is bit 22, so a rule value of 0x401000 marks a queued Unity3D room.
    /// </summary>
    public const uint GRR_UNITY3D = 0x400000;           //Unity3D 游戏

    /// <summary>
    /// Z 服务器登录失败提示，下标为 dwHandleCode
    /// </summary>
    public static string[] ERR_RP_STRING = new string[]
    {
        "登录失败，未知错误！", "登录成功！", "用户名不存在！", "用户密码错误！", "账号已被禁用！", "登录IP受限制！",
        "用户名已存在！", "密码已过期！", "不是指定的登录地址！", "正在获取列表！", "列表获取完成！", "账号已在别处登录！",
        "昵称已存在！", "账号异常！", "该IP登录人数已满！", "锁定成功！", "账号已被锁定！", "解锁成功！",
        "账号没有锁定！", "机器码不匹配！", "账号已锁定，请在绑定的电脑上登录！", "不允许多开！", "该地区不能登录！", "密码不能为空！",
    };
}

/// <summary>
/// 客户端版本检验
/// </summary>
public static class CheckVersion
{
    /// <summary>
    /// Plain static fields that can change at runtime; CheckSuccess starts false.
    /// </summary>
    public static uint ClientVersion = 10001;
    public static bool CheckSuccess = false;
}

public static class GameTypeConst
{
    public const uint NET_TYPE_PLAY = 0;                //网络对战类游戏ID（没有游戏使用）
}

/// <summary>
/// 升级奖励类型
/// </summary>
public static class REWARD_LEVELCONFIG
{
    public const int REWARD_TYPE_CURRENCY = 1;          //游戏币
    public const int REWARD_TYPE_RETICKE = 2;           //奖券
    public const int REWARD_TYPE_WEALTH = 4;            //元宝
}

/// <summary>
/// 货币类型，0 金币 1 元宝
/// </summary>
public enum eMoneyType
{
    /// <summary>
    /// These values match ConfigInfo.MoneyType, which is an int, so
    /// (eMoneyType)ConfigInfo.MoneyType gives YuanBao for its default of 1.
    /// </summary>
    MenMoney = 0,
    YuanBao = 1,
}

/// <summary>
/// 下载状态（Downloader.CurrentState，下载完成、安装时为 1）
/// </summary>
public static class DownLoadState
{
    /// <summary>
    /// Stored in WWWDownLoader.CurrentState: DownLoadGame starts at 0 and sets 1 just before
    /// writing and unpacking the zip. A failed download is removed before it ever reaches 1.
    /// </summary>
    public const int DLS_Downloding = 0;
    public const int DLS_Install = 1;
}

/// <summary>
/// Z 服务器消息 ID
/// </summary>
public static class MessageIdentity
{
    /// <summary>
    /// These enums must be cast to int before they are compared with integer message IDs.
    /// </summary>
    public enum EClientMainID
    {
        ID_HALL = 16777225,                             //VIP
    }

    public enum EClientHallSubID
    {
        ID_C_REQ_OPEN_VIP_GOLDSPREE = 8,                //金币补给，回复 9
        ID_C_REQ_OPEN_VIP_DIAMONDSPREE = 12,            //钻石补给，回复 13
    }
}

namespace MSG
{
    /// <summary>
    /// 银行命令（主 ID 16777218）
    /// </summary>
    public static class ZServerPHPType
    {
        public const int CMD_GR_BANK_MONEY_OUT_WITHPASS = 2;    //取钱
        public const int CMD_GR_BANK_MONEY_IN = 3;              //存钱
        public const int CMD_GR_BANK_MONEY_TRANS = 21;          //按账号转账
        public const int CMD_GR_UNLOCK_GIVE_MONEY = 23;         //提取赠币
        public const int CMD_GR_BANK_MONEY_TRANS_BYUSERID = 24; //按ID转账
    }
}

namespace mellevia
{
    /// <summary>
    /// 游戏列表、房间列表的消息 ID
    /// </summary>
    public static class MSGID
    {
        public const int Kind = 1;                      //游戏列表
        public const int List = 101;                    //列表主 ID
        /// <summary>
        /// Page and Server are both 3 under List 101: the same number serves the outgoing request
        /// and the returned room list, so only the direction tells them apart.
        /// </summary>
        public const int Page = 3;                      //请求房间列表
        public const int Server = 3;                    //房间列表
    }

    public static class OFFSETID
    {
        /// <summary>
        /// 消息 ID 加上偏移量（偏移量为 0）
        /// </summary>
        public static int InsertOffset(int id)
        {
            // Returns id unchanged, so InsertOffset(MSGID.Kind) is 1.
            return id;
        }
    }
}

#endregion
