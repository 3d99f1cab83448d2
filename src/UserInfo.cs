#region 用户

/// <summary>
/// 用户信息：自己（CommonBase._MyUserInfo）和房间里的其他玩家
/// </summary>
public class SUserBaseInfo
{
    /// <summary>
    /// Plain fields with no validation; SUserDetailInfo inherits all of them unchanged.
    /// </summary>
    public int uiUserID;
    public string szLoginID;                    //账号
    public string szNickName;                   //昵称
    /// <summary>
    /// Held as raw bytes, unlike the text fields around it.
    /// </summary>
    public byte[] szMD5PassWord;                //登录房间用的密码
    public string TML_SN;
    public string szTitle;                      //称号
    public string szSignature;                  //个性签名
    public bool bBoy;
    public int iImageNO;                        //头像
    public uint uiAge;
    public long dwBirthday;
    public int StarTag;                         //星座
    public int BornTag;                         //生肖
    public int BloodTag;                        //血型
    public string szCountry;
    public string szProvince;
    public string szCity;
    public string szGameSign;
    public int uAreaID;
    public int uAgencyID;
    public int uRemain;

    /// <summary>
    /// All currency fields are int, so each is capped at int.MaxValue and can also hold negative
    /// values.
    /// </summary>
    public int iMoney;                          //游戏币
    public int iBank;                           //银行
    public int iTreasure;                       //元宝
    public int iExchangeBill;                   //奖券
    public int iTotalGiveMoney;                 //赠币总数
    public int iUnlockGiveMoney;                //可提取的赠币
    public int iFascination;                    //魅力
    public int iExperience;
    public int iMaxExpVal;
    public int iGameLevel;
    public int iVipLevel;
    public int iVipFace;
    public int iVipAnimation;
    public int iCurUseCarLevel;                 //座驾
    public int iActiveVal;                      //活跃度
    public int iSunshineVal;                    //阳光值
    public int iWinCount;
    public int iLostCount;
    public int iDrawCount;
    public int iPoint;
    public int nMedalID;
    /// <summary>
    /// Left null until assigned; nothing here allocates it.
    /// </summary>
    public int[] arrPerformaceInLevel;
    public long tmAvoidWar;
    public int isVirtual;
    public int iMasterPower;                    //1 管理员
    public int byCeritfiyFlag;
    public int byNeedCertifyCellPhone;
    public int iUserCertifyMoney;
    public int iCutRoomID;                      //断线房间
    public int iSignupMatchID;
    public int iSignupRoomID;
    public int iCurMatchID;

    /// <summary>
    /// Both default to 255, so a new instance starts with no desk and no seat. Code that seats a
    /// player must overwrite both fields.
    /// </summary>
    public int iDeskNO = 255;                   //桌子号，255 没有桌子
    public int iDeskStation = 255;              //座位号，255 没有座位
    public int iUserState;

    /// <summary>
    /// One counter per horn type.
    /// </summary>
    public int bigLaba;                         //大喇叭
    public int smallLaba;                       //小喇叭
    public int superLaba;                       //超级喇叭
}

/// <summary>
/// 个人信息界面显示的用户信息
/// </summary>
public class SUserDetailInfo : SUserBaseInfo
{
}

#endregion

#region 聊天、公告、道具

/// <summary>
/// 聊天和喇叭消息
/// </summary>
public class ChatMessage
{
    public int ID;
    public int LabaType;                        //喇叭类型
    public int PropID;
    public int iMaqType;
    public int iTalkShowStopTimes;
    public string Message;
    public string SendUserName;
    public string SendUserNickName;
    public bool SendUserSex;
    public float ReceiveTime;
}

/// <summary>
/// 图片公告
/// </summary>
public class ImageNotice
{
    public int ID;
    public string Name;
    public string WebUrl;
    public string ImgUrl;
    public string PhoneImgUrl;
    public int Version;
}

/// <summary>
/// 文字公告
/// </summary>
public class WordNotice
{
    public int ID;
    public string Title;
    /// <summary>
    /// Kept as text, so any ordering by date has to parse it first.
    /// </summary>
    public string Date;
}

/// <summary>
/// 商城道具
/// </summary>
public class PropInfo
{
    public int Propid;
    public string Propname;
    public int Price;
    public int Vipprice;
    public int MoneyType;
    public int PresentGold;
    public string Intro;
}

#endregion
