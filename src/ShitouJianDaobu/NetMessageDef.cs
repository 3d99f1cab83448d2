using System.Runtime.InteropServices;
using LitJson;
using UnityEngine;

/// <summary>
/// Element type of the fixed 15-slot vipListData array in MSG_S_REFRASH_VIP_INFO_RSP; its size is
/// part of that message's byte layout.
/// </summary>
public struct MSG_VIP_INFO_DATA_ITEM
{
	public byte ucExpAddStatus;             //vip体验卡购买状态
	/// <summary>
	/// Zero means not owned and -1 means owned forever, so check for -1 before treating the value
	/// as a day count.
	/// </summary>
	public int iCarUseLeftDays;//座驾剩余天数  0为未拥有  -1为永久拥有
}

/// <summary>
/// This struct has no StructLayout attribute, so it gets the default sequential layout and
/// alignment rather than Pack=1. Adding packing would move every field after the byte members.
/// </summary>
public struct MSG_S_REFRASH_VIP_INFO_RSP
{
	public int iUserID;  //玩家ID
	public int iVipLevel;   //玩家现在的VIP等级 0-15    0为非VIP
	public int iLevelTreasure; //玩家的VIP等级有效时间
	public int iNexVipLevel;   //玩家下一个等级的VIP
	public int iNextLevelTreasure;//玩家的VIP等级有效时间
	public int iRechangeNum;   //距离下一VIP等级所需要充值的金额
	public int iDiamondRewardMomey;  //钻石VIP每日返利金币数
	public int iDiamondTrearsure;//钻石VIP返利有效时间
	/// <summary>
	/// The gold and diamond trial card states share the codes 0, 1 and 2, so one decoder can serve
	/// both bytes.
	/// </summary>
	public byte ucGoldSpreeStatus;//金VIP体验卡购买状态   0未购买过 1正在使用   2已失效
	public byte ucDiamonSpreeStatus;//钻石VIP体验卡购买状态   0未购买过 1正在使用   2已失效
	public byte ucVipFace;
	public byte ucVipAnimation;//是否开启VIP表情
	public int iCurUseCarLevel;//当前使用座驾ID
	/// <summary>
	/// Exactly 15 entries are marshalled whatever the VIP level, and changing SizeConst shifts the
	/// size of every message that carries this struct.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=15)]
	public MSG_VIP_INFO_DATA_ITEM[] vipListData;
}


public struct MSG_S_UNLOCK_GIVE_MONEY
{
	public int iUserID;
	public int iTotalGiveMoney; //赠送玩家的总金额
	public int iUnlockGiveMoney;//需要解锁的金额
	public int iWalletMoney;    //玩家的钱
}

public struct MSG_S_OPEN_VIP_RECIVESPREET_RSP
{
	public int iResult;            //返回结果  0 领取成功 1 领取失败 2vip等级不够  3 已经领取  4 其他错误
	public int iVipLevel;          //领取vip体验卡的等级  1  2
	public int iWeaponPropID;      //头部游戏武器道具Id
	public int iWeaponPropNum;     //头部游戏武器道具数量
	public int iShowPropID;	       //仅仅用于展示的道具
	public int iShowPropNum;       //仅仅用于展示的道具
}

public struct MSG_S_VIP_VIRTUAL_LIST_RSP
{
	/// int
	public int iAmount;
}


public struct PRIVILEGE_ITERM
{
	public int iVipLevel;
	public int iVipSpreed;
	public int iWeaponPropID;
	public int iShowPropID;
	public int iTreasure;                   //续费获得的VIP天数
	public int iDiamondRewardMomey;             //钻石VIP每日奖励的金额
	public int iDiamondTrearsure;               //钻石VIP每日奖励的金额剩余天数
	public int iAddExpVal;                      //充值返利对应牌局经验
	/// <summary>
	/// The description is a fixed 120-byte buffer. Text read from it has to be cut at the first
	/// zero byte before decoding.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=120)]
	public byte[] szCarFunDesc;
}


public struct REWARD_GOLD_SPRESS_ITERM
{
	public int iRewardType;
	public int iRewardAmount;
	public int iPropID;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=16)]
	public byte[] szRewardDesc;
}


/// <summary>
/// Transfer by nickname: the destination name is 61 bytes here, while the password and certify code
/// fields are 50 bytes each. Every buffer must be exactly its SizeConst long when marshalled.
/// </summary>
public struct MSG_TRANS_MONEY
{
	/// BYTE[61]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=61)]
	public byte[] szDestName;
	
	/// UINT
	public uint uMoney;
	
	/// char[50]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=50)]
	public byte[] szMD5Pass;
	
	/// char[50]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=50)]
	public byte[] szCertifyCode;
}

public struct MSG_WEB_EXCHANGE
{
	/// int
	public int iUserID;
	
	/// int
	public int iCostExchangBill;
	
	/// int
	public int iAddGold;
}

public struct MSG_TRANS_MONEY_RES
{
	/// int
	public int iUserID;
	
	/// int
	public int iDestUserID;
	
	/// char[61]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=61)]
	public byte[] szSrcName;
	
	/// char[61]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=61)]
	public byte[] szDestName;
	
	/// UINT
	public uint uMoney;
	
	/// int
	public int iTranTax;
}


/// <summary>
/// Same transfer as MSG_TRANS_MONEY, except the target is given by user ID, so the 61-byte name
/// buffer is replaced by a 4-byte uint.
/// </summary>
public struct MSG_TRANS_MONEY_BYUSERID
{
	/// UINT
	public uint uDestUserID;
	
	/// UINT
	public uint uMoney;
	
	/// char[50]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=50)]
	public byte[] szMD5Pass;
	
	/// char[50]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=50)]
	public byte[] szCertifyCode;
}


/// <summary>
/// Header that comes before every message. It is six 4-byte uints, 24 bytes in all, and the order
/// of the fields is the wire order.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
public struct NetMessageHead
{
	
	/// UINT
	public uint dwMessageSize;
	
	/// UINT
	public uint dwMainID;
	
	/// UINT
	public uint dwAssistantID;
	
	/// UINT
	public uint dwHandleCode;
	
	/// UINT
	public uint dwClientIP;
	
	/// UINT
	public uint dwCheck;
}

/// <summary>
/// The values are not listed in numeric order, and 4 and 5 are unused. Match results by value,
/// never by position in the enum.
/// </summary>
public enum QuickRegistResultStatus
{
	///成功
	ASS_ERR_SUCCESS = 0,
	///无效的用户名
	ASS_ERR_REG_WRONG_USER_NAME = 1,
	///用户名为空
	ASS_ERR_REG_NAME_IS_NULL = 2,
	///密码为空
	ASS_ERR_REG_PWD_IS_NULL = 3,
	///无效的昵称
	ASS_ERR_REG_WRONG_NICK_NAME = 8,
	///ip地址注册过多
	ASS_ERR_IP_LIMIT_COUNT_FULL = 12,
	///ASS_ERR_NOT_EXTERNSION 不是推广账号
	ASS_ERR_NOT_EXTERNSION = 11,
	///ASS_ERR_ID_CARD_IS_USERD  身份证号已使用
	ASS_ERR_ID_CARD_IS_USERD = 10,
	///邮箱已被使用
	ASS_ERR_EMAIL_HAVE_USED = 6,
	///推荐人不存在
	ASS_ERR_RECOMMERDER_NOT_EXIST = 7,
	///该用户名已存在
	ASS_ERR_USER_NAME_EXIST = 9,
}

public enum PAN_ROTATION_SPEED
{
	ROTATION_SPEED_UP,
	ROTATION_SPEED_CONTANT,
	ROTATION_SPEED_DOWN,
	ROTATION__END,
	ROTATION_NO,
	ROTATION_BACK,
	ROTATION_TO,
}

/// <summary>
/// The values from 0x01 to 0x06 are consecutive codes, not single bits, so compare them for
/// equality rather than masking. The same goes for 0x14 and 0x15.
/// </summary>
public enum USER_STATE
{
	//没有任何状态
	USER_NO_STATE = 0x00,
	//旁观查看状态（未坐下）
	USER_LOOK_STATE = 0x01,
	//坐下（未申请）
	USER_SITTING = 0x02,
	//已经申请离开（等待下局开始离开）
	USER_ARGEE = 0x03,
	//旁观
	USER_WATCH_GAME = 0x04,
	//桌子上状态标志（按位 或）
	//同意状态
	USER_DESK_AGREE = 0x05,
	//旁观坐下(未申请)
	USER_WATCH_SIT = 0x06,
	//玩家逃跑
	USER_CUT_GAME = 0x14,
	//正在游戏中
	USER_PLAY_GAME = 0x15,
};

public struct VIPVirtualPeople
{
	public int iVipLevel;              //vip等级
	public int iPepoleNum;         //添加人数
}

/// <summary>
/// Several names share one value, for example SW_NORMAL and SW_SHOWNORMAL are both 1, so converting
/// a value back to a name is ambiguous.
/// </summary>
public enum WINDOWSTATES
{
	/// SW_HIDE->0
	SW_HIDE = 0,
	
	/// SW_SHOWNORMAL->1
	SW_SHOWNORMAL = 1,
	
	/// SW_NORMAL->1
	SW_NORMAL = 1,
	
	/// SW_SHOWMINIMIZED->2
	SW_SHOWMINIMIZED = 2,
	
	/// SW_SHOWMAXIMIZED->3
	SW_SHOWMAXIMIZED = 3,
	
	/// SW_MAXIMIZE->3
	SW_MAXIMIZE = 3,
	
	/// SW_SHOWNOACTIVATE->4
	SW_SHOWNOACTIVATE = 4,
	
	/// SW_SHOW->5
	SW_SHOW = 5,
	
	/// SW_MINIMIZE->6
	SW_MINIMIZE = 6,
	
	/// SW_SHOWMINNOACTIVE->7
	SW_SHOWMINNOACTIVE = 7,
	
	/// SW_SHOWNA->8
	SW_SHOWNA = 8,
	
	/// SW_RESTORE->9
	SW_RESTORE = 9,
	
	/// SW_SHOWDEFAULT->10
	SW_SHOWDEFAULT = 10,
	
	/// SW_FORCEMINIMIZE->11
	SW_FORCEMINIMIZE = 11,
	
	/// SW_MAX->11
	SW_MAX = 11,
}

public struct UnReadEmailNotify
{
	public int iUnReadCount;   //未读邮件数量
	public int iFlag;          //邮箱标记 0 表示邮箱
};

public struct TAG_BOARDCAST
{
	public int nPropID;						//道具ID
	public int dwUserID;						//用户ID
	public int crColor;						//字体颜色
	/// <summary>
	/// A 2-byte short placed between int fields. Under default alignment this leaves padding before
	/// the name buffer.
	/// </summary>
	public short iLength;					//字体大小
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=32)]
	public byte[] szUserName;			//玩家名
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=256)]
	public byte[] szMessage;			//玩家说话
	public int iAreaID;						//区域ID
}

public struct TAG_PROP_BUY
{
	public int dwUserID; //购买道具的用户ID
	public int nPropID; //购买道具ID
	public int iPropPayMoney; //购买游戏道具支付的现金
	public int nPropBuyCount; //购买道具数量
	public int iPresentGold; //赠送的金币多少
	public int nIPC;
};



public enum ServerTypes
{
	B_SERVER = 1,       // B 服务器
	Z_SERVER = 2,       // Z 服务器
	W_SERVER = 3,       // W 服务器
	F_SERVER = 4,   // F 服务器,工具服务器
}

public struct TagDWRouletteInfo
{
	public int iRewardIndex;
	public int iGameMoeny;
	public int iUIIndex;
}
public struct Msg_LevelReq
{
	public int iUserID;				//用户ID
};

public enum PutOutMoneyStatusResults
{
	/// ASS_GR_CHECKOUT_ERROR->1
	ASS_GR_CHECKOUT_ERROR = 1,
	
	/// ASS_GR_CHECKOUT_SUCCESS->2
	ASS_GR_CHECKOUT_SUCCESS = 2,
	
	/// ASS_GR_PASSWORD_ERROR->4
	ASS_GR_PASSWORD_ERROR = 4,
	
	/// ASS_GR_BANK_ACCOUT_LOCKED->10
	ASS_GR_BANK_ACCOUT_LOCKED = 10,
	
	/// ASS_GR_BANK_ERR_IN_GAME->11
	ASS_GR_BANK_ERR_IN_GAME = 11,
	
	/// ASS_GR_BANK_NOT_MONEY->12
	ASS_GR_BANK_NOT_MONEY = 12,
}

public enum PutInMoneyStatusResults
{
	/// ASS_GR_CHECKIN_ERROR->1
	ASS_GR_CHECKIN_ERROR = 1,
	
	/// ASS_GR_CHECKIN_SUCCESS->2
	ASS_GR_CHECKIN_SUCCESS = 2,
	
	/// ASS_GR_CHECKIN_ERROR_PLAYING->3
	ASS_GR_CHECKIN_ERROR_PLAYING = 3,
}

/// <summary>
/// Pack=1 means no padding, so the struct is 4+4+32+4+4 = 48 bytes.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet=System.Runtime.InteropServices.CharSet.Ansi, Pack=1)]
public struct SBankOperate
{
	//操作类型
	public int nType;
	//操作金额
	public int nMoney;
	//银行密码
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=32)]
	public byte[] szPass;
	//银行密码是否经过MD5加密
	public int nPassBit;
	//操作成功后玩家银行剩余数量
	public int nResMoney;
};

public enum TASKDAILY_UPDATE_CODE
{
	//成功
	ASS_RES_TASKDAILY_UPDATE_CODE_SUCC = 0,
	//无效任务
	ASS_RES_TASKDAILY_UPDATE_CODE_NOTASK = 1,
	//不能操作当前的任务
	ASS_RES_TASKDAILY_UPDATE_CODE_NOTCUR = 2,
	//当前没有领取任务
	ASS_RES_TASKDAILY_UPDATE_CODE_NOGET = 3,
	//等待领取奖励中
	ASS_RES_TASKDAILY_UPDATE_CODE_WAITAWARD = 4,
}

/// <summary>
/// Only this code set uses -1 for an error. Its values 1 to 3 mean different things from the same
/// numbers in TASKDAILY_UPDATE_CODE.
/// </summary>
public enum TASKDAILY_CUR_TASK_CODE
{
	//错误
	ASS_RES_TASKDAILY_CUR_TASK_CODE_ERROR = -1,
	//成功
	ASS_RES_TASKDAILY_CUR_TASK_CODE_SUCC = 0,
	//当前还未领取任务
	ASS_RES_TASKDAILY_CUR_TASK_CODE_NOGET = 1,
	//今日无任务,明天再来吧
	ASS_RES_TASKDAILY_CUR_TASK_CODE_NOTASK = 2,
	//等待领取奖励中
	ASS_RES_TASKDAILY_CUR_TASK_CODE_WAITAWARD = 3,
	//所有任务都完成了
	ASS_RES_TASKDAILY_CUR_TASK_CODE_ALLCOMP = 4,
}

/// <summary>
/// Pack=1 means the 1-byte bBoy is followed straight away by the 8-byte birthday, with no alignment
/// gap.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet=System.Runtime.InteropServices.CharSet.Ansi, Pack=1)]
public struct SUserInfo
{
	///DWORD
	public uint uiUserID;	//用户ID
	///int
	public int iImageNO;		//头像
	///char[122]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=122)]
	public byte[] szNickName;		//昵称
	///DWORD
	public uint uiAge;					//用户年龄
	///byte
	public byte bBoy;				//性别
	/// <summary>
	/// An 8-byte long, so the peer must also use a 64-bit value at this offset.
	/// </summary>
	public long dwBirthday;				//出生日期
	///int
	public int StarTag;					//星座
	///int
	public int BornTag;					//生肖
	///int
	public int BloodTag;					//血型
	///char[64]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=64)]
	public byte[] szCountry;				//国家
	///char[122]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=122)]
	public byte[] szProvince;				//省
	///char[122]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=122)]
	public byte[] szCity;					//城市
	///char[122]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=122)]
	public byte[] szGameSign;				//游戏签名
	///int
	public int iLevel;		//游戏级数
	///int
	public int iDeskNO;			//当前座位号
	///int
	public int iDeskStation; 				//当前桌子号
	///int
	public int iRoomID;		//房间ID
	///int
	public int iUserState;					//玩家状态
	///int
	public int iMoney;			//游戏币数量
	///int
	public int iBank;			//银行里的钱
	///int
	public int iTreasure;					//钻石
	///int
	public int iExchangeBill; //奖券
	///int
	public int iFlag;			//状态
	///int
	public int iWinCount;		//赢的盘数
	///int
	public int iLostCount;		//输的盘数
	///int
	public int iDrawCount;		//和的盘数
	///int
	public int iPoint;			//积分
	///int
	public int nMedalID;		//勋章ID
	///int[10]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
	public int[] arrShowID;		//饰品徽章列表
	///int
	public int iActiveVal;		//活跃度
	///int
	public int iSunshineVal;	//阳光分
	///int[10]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=10)]
	public int[] arrPerformaceInLevel; //按级开局数{{标准房},{初级房},{发烧房}}
	///int
	public int iExpVal;			//经验
	///int
	public int iMaxExpVal;		//经验上限
	///char[122]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=122)]
	public byte[] szUserName;				//玩家账号
///time_t
	public long tmAvoidWar;				//开始防战斗倒计时时间
	public int iVipLevel;
	public int iVipFace;
	public int iVipAnimation;
	public int iCurUseCarLevel;//当前使用座驾级数
}


public struct NoteNTMsg
{
	/// int
	public int iNtStation;
}
public struct StrResultInfo
{
	/// int
	public int iMoney;
	
	/// int
	public int iDeskStation;
	
	/// int
	public int iUserID;
}

public enum NiuCardTypes
{
	/// ERROR_POINT->-1
	ERROR_POINT = -1,
	
	/// NO_POINT->0
	NO_POINT = 0,
	
	/// BULL_ONE->1
	BULL_ONE = 1,
	
	/// BULL_TWO->2
	BULL_TWO = 2,
	
	/// BULL_THREE->3
	BULL_THREE = 3,
	
	/// BULL_FOUR->4
	BULL_FOUR = 4,
	
	/// BULL_FIVE->5
	BULL_FIVE = 5,
	
	/// BULL_SIX->6
	BULL_SIX = 6,
	
	/// BULL_SEVEN->7
	BULL_SEVEN = 7,
	
	/// BULL_EIGHT->8
	BULL_EIGHT = 8,
	
	/// BULL_NINE->9
	BULL_NINE = 9,
	
	/// BULL_BULL->10
	BULL_BULL = 10,
	
	/// BULL_WUHUANIU->11
	BULL_WUHUANIU = 11,
	
	/// BULL_HULU->12
	BULL_HULU = 12,
	
	/// BULL_SIZHA->13
	BULL_SIZHA = 13,
	
	/// BULL_WUXIAONIU->14
	BULL_WUXIAONIU = 14,
}

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
public struct sJianDaoConfig
{
	
	/// int
	public int nMaxMoney;
	
	/// int
	public int nMinMoney;
	
	/// int
	public int nMaxCount;
	
	/// int
	public int nTax;
	
	/// int
	public int nLifeTime;
	
	/// BYTE
	public byte bLoseDeduct;
	
	/// BYTE
	public byte bHide;
}

/// <summary>
/// This is the managed form and holds strings, so it is not marshalled directly. sOneCoopRankItem
/// is the fixed-buffer wire form.
/// </summary>
public struct sOneCoopRank
{
	/// <summary>
	/// A value of 0 marks the player's own entry, not a real rank position.
	/// </summary>
	public int iID;				//排行名次 - 如果是0 表示玩家自身
	public string szRankName;	//玩家昵称
	public string szRankSign;	//玩家签名
	public int iRankMoney;		//排名金额
	public int iRankNum;		//当前名次
};

/// <summary>
/// Wire form of a ranking entry: a 4-byte ID, a 64-byte name, a 128-byte signature and a 4-byte
/// amount.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
struct sOneCoopRankItem
{
	public int iID;
	
	/// char[64]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=64)]
	public byte[] szRankName;
	
	/// char[128]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=128)]
	public byte[] szRankSign;
	
	/// int
	public int iRankMoney;
};


/// <summary>
/// Under default sequential layout, the byte btShow is followed by padding before iShowPosX.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
public struct SOPEN_WEB_DLG
{
	/// BYTE
	public byte btShow;
	
	/// int
	public int iShowPosX;
	
	/// int
	public int iShowPosY;
	
	/// char[512]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=512)]
	public byte[] szTitleName;
	
	/// char[512]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=512)]
	public byte[] szUrl;
}

namespace ShitouJianDaobu
{
	/// <summary>
	/// The values start at 1, so 0 can stand for no choice made.
	/// </summary>
	public enum enHandType
	{
		enJianDao = 1,
		enStone = 2,
		enBu = 3,
	}
}

/// <summary>
/// The gateway address is a fixed 20-byte text buffer and the port is sent separately as an int.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
public struct SFAMILY_IPC_INIT_DATA
{
	
	/// DWORD
	public uint uiUserID;
	
	/// int
	public int iVipLevel;
	
	/// char[122]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=122)]
	public byte[] szNickName;
	
	/// char[20]
	[MarshalAs(UnmanagedType.ByValArray, SizeConst=20)]
	public byte[] szFriendGwIPAddr;
	
	/// int
	public int iFriendGwPort;
	
	/// int
	public int areaID;
	
	/// int
	public int agencyID;
}

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
public struct SFAMILY_IPC_NOTIFY_JOIN_STATUS
{
	
	/// BYTE
	public byte btJoinStatus;
}

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
public struct SFAMILY_IPC_SHOW_FG_MAIN
{
	
	/// BYTE
	public byte btShow;
	
	/// int
	public int iShowPosX;
	
	/// int
	public int iShowPosY;
}
