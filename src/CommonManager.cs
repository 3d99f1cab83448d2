/*
 * Static helpers for the client, called without any shared object. They convert between strings
 * and the zero-padded byte buffers of server structures, copy server records into client models,
 * read saved settings, clean up IP text, hash and encrypt text, test room-rule bit flags, build
 * paths under the folder above Application.dataPath, and read and write local files. The Format_
 * methods rely on ByteArrayToString and StringToUnicodeByteArray for every text field, and all
 * folder paths are built on GetHallDirectory. Exe360Path must be assigned before Start360EXE can
 * launch anything.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using LitJson;



public class CommonManager
{




    public static Dictionary<string, string> map360INIConfig = new Dictionary<string, string>();

    /// <summary>
    /// Path of the executable that Start360EXE launches. While it is null, that method starts
    /// nothing and returns false.
    /// </summary>
    public static string Exe360Path;
    /// <summary>
    /// 将byte[]数据转换为有意义的字符串
    /// </summary>
    /// <param name="data">byte[] 数据</param>
    /// <returns></returns>
    public static string ByteArrayToString(byte[] data)
    {
        if(data == null)
        {
            Debug.LogWarning("data is null!");
            return string.Empty;
        }
        // Decodes as UTF-8, strips '\0' padding at both ends and then whitespace. '\0' bytes in
        // the middle stay in the string. A null array gives an empty string after a warning
        // instead of throwing.
        return Encoding.UTF8.GetString(data).Trim(new char[]{'\0'}).Trim();
    }

    public static string ByteArrayUnicodeString(byte[] data)
    {
        if (data == null)
        {
            Debug.LogWarning("data is null!");
            return string.Empty;
        }

        // Same steps as ByteArrayToString but decodes UTF-16 little-endian, so the buffer is read
        // as two bytes per character.
        return Encoding.Unicode.GetString(data).Trim(new char[] { '\0' }).Trim();
    }

    /// <summary>
    /// 字符转为Unicode编码的字节
    /// </summary>
    /// <param name="msg"></param>
    /// <returns></returns>
    public static byte[] StringToUnicodeByteArray(string msg)
    {
        // Produces UTF-16 little-endian bytes. A null msg throws.
        return Encoding.Unicode.GetBytes(msg);
    }

    /// <summary>
    /// 字符转为Unicode编码的字节
    /// </summary>
    /// <param name="msg"></param>
    /// <returns></returns>
    public static byte[] StringToUnicodeByteArray(string msg, int length)
    {
        // Null or empty input becomes an empty string, so the result is an all-zero buffer of the
        // requested size.
        if (string.IsNullOrEmpty(msg))
        {
            msg = string.Empty;
        }
        // Fills a fixed-size buffer: bytes past length are cut off and the rest stay zero. For
        // example "ab" with length 6 gives 61 00 62 00 00 00, and an odd length can split a
        // character. A negative length throws.
        byte[] data = new byte[length];
        byte[] originalData = Encoding.Unicode.GetBytes(msg);
        for (int i = 0; i < originalData.Length && i < length; i++)
        {
            data[i] = originalData[i];
        }
        return data;
    }



    /// <summary>
    /// 将字符串转换比特流
    /// </summary>
    /// <param name="msg">字符串</param>
    /// <returns>byte数据</returns>
    public static byte[] StringToByteArray(string msg)
    {
        return Encoding.UTF8.GetBytes(msg);
    }

    /// <summary>
    /// 将字符串转换比特流
    /// </summary>
    /// <param name="msg">字符串</param>
    /// <param name="length">数组长度</param>
    /// <returns>byte数据</returns>
    public static byte[] StringToByteArray(string msg, int length)
    {
        // Null or empty input yields a zero-filled buffer of the given length.
        if (string.IsNullOrEmpty(msg))
        {
            msg = string.Empty;
        }
        // Copies UTF-8 bytes into the fixed buffer and truncates at length bytes, which can cut a
        // multi-byte character in half. The remaining bytes stay zero.
        byte[] data = new byte[length];
        byte[] originalData = Encoding.UTF8.GetBytes(msg);
        for (int i = 0; i < originalData.Length && i < length; i++)
        {
            data[i] = originalData[i];
        }
        return data;
    }

    public static string TrimByteString(string trimStr)
    {
        // Trims whitespace, then keeps characters up to the first '\0', the only char whose hash
        // code is 0. So "abc\0def" becomes "abc". A null trimStr throws.
        char[] trimChars = trimStr.Trim().ToCharArray();
        string trimedStr = string.Empty;

        for (int i = 0; i < trimChars.Length; i++)
        {
            if (trimChars[i].GetHashCode() == 0)
            {
                break;
            }
            trimedStr += trimChars[i].ToString();
        }
        return trimedStr;
    }

    /// <summary>
    /// 获取Float 类型的值
    /// </summary>
    /// <param name="key">取值索引</param>
    /// <param name="defaultValue">默认值</param>
    /// <returns></returns>
    public static float GetFloatPlayerPrefs(string key, float defaultValue)
    {
        // HasKey is checked first, so an absent key returns the caller's default instead of the
        // zero that PlayerPrefs would return.
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetFloat(key);
        }
        return defaultValue;
    }

    /// <summary>
    /// 获取Int 类型的值
    /// </summary>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static int GetIntPlayerPrefs(string key, int defaultValue)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }
        return defaultValue;
    }

    /// <summary>
    /// 获取字符类型
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static string GetStringPlayerPrefs(string key, string defaultValue)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key);
        }
        return defaultValue;
    }

    /// <summary>
    /// 验证ip
    /// </summary>
    /// <param name="address"></param>
    /// <returns></returns>
    public static bool IsIPString(string address)
    {
        // Only checks that each non-empty dot-separated piece parses as an int. Empty pieces are
        // skipped and neither the count nor the range is checked, so "1..2" and "" return true
        // while "a.b" returns false. A null address throws.
        string[] stringArr = address.Split('.');
        for (int i = 0; i < stringArr.Length; i++)
        {
            if (!string.IsNullOrEmpty(stringArr[i]))
            {
                int iTemp = 0;
                if (!int.TryParse(stringArr[i], out iTemp))
                {
                    return false;
                }

            }
        }
        return true;
    }

    //获取IP部分的值
    public static string GetIPStr(string ipstring)
    {
        // Drops empty segments and rejoins the rest with dots, so "10..0.1." becomes "10.0.1".
        // TrimEnd removes the dot appended after the last segment.
        string[] stringArr = ipstring.Split('.');
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < stringArr.Length; i++)
        {
            if (!string.IsNullOrEmpty(stringArr[i]))
            {
                sb.Append(stringArr[i]);
                sb.Append(".");
            }
        }
        return sb.ToString().TrimEnd('.');
    }

    #region 根据ip字符串获取连接IP
    public static System.Net.IPAddress GetIPAddress(string ipStr)
    {
        //查找到第一个0时停止查询
        ipStr = ipStr.Trim();
        char[] tempArray = ipStr.ToCharArray();
        string newipString = string.Empty;

        for (int i = 0; i < tempArray.Length; i++)
        {
            if (tempArray[i].GetHashCode() == 0) break;

            newipString += tempArray[i].ToString();
        }

        Debug.Log(" oldip:" + ipStr + " newIPStr:" + newipString);
        Debug.Log(" oldLength:" + ipStr.Length + " newLength:" + newipString.Length);

        // IPAddress.Parse throws FormatException when the truncated text is not a valid address.
        return IPAddress.Parse(newipString);
    }
    #endregion

    #region Base64备份, 存储IP地址
    public static string Base64Encode(string s)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(s);
        // After standard Base64 encoding, '+' and '=' are replaced by their percent-escapes so the
        // text can sit in a URL query. '/' is left as it is.
        return Convert.ToBase64String(bytes).Replace("+", "%2b").Replace("=", "%3d");
    }
    public static string Base64Decode(string s)
    {
        // Decodes plain Base64 back to UTF-8 text. FromBase64String throws FormatException on
        // malformed input.
        byte[] bytes = Convert.FromBase64String(s);
        return Encoding.UTF8.GetString(bytes);
    }
    #endregion

    #region 密码加密
    public static byte[] EncryptPwd(string Source)
    {
        // Hashes the bytes of Source in the platform default encoding and returns the raw 16-byte
        // MD5 digest, not the hex text that GetMD5 produces.
        byte[] StrRes = Encoding.Default.GetBytes(Source);
        HashAlgorithm iArithmetic = new MD5CryptoServiceProvider();
        return iArithmetic.ComputeHash(StrRes);
    }
    #endregion

    #region 斗地主相关方法

    public static int GetPoint(byte bCard)
    {
        // Keeps the low four bits and adds one, giving 1 to 16. The values 11, 12, 13, 15 and 16
        // count as 10, 14 counts as 1, and every other value counts as itself. For example 0x2D
        // has low nibble 13, which becomes 14 and counts as 1.
        int iTempValue = bCard & 0x0F;
        iTempValue += 1;
        switch (iTempValue)
        {
            case 11:
                return 10;
            case 12:
                return 10;
            case 13:
                return 10;
            case 14:
                return 1;
            case 15:
                return 10;
            case 16:
                return 10;
            default:
                return iTempValue;
        }
    }

    /// <summary>
    /// 计算一组牌点数和
    /// </summary>
    /// <param name="iCardList"></param>
    /// <param name="iCardCount"></param>
    /// <returns></returns>
    public static int CountPoint(byte[] iCardList, int iCardCount)
    {
        int Count = 0;
        // Sums GetPoint over the first iCardCount entries. A count larger than the array throws
        // IndexOutOfRangeException.
        for (int I = 0; I < iCardCount; I++)
        {
            Count += GetPoint(iCardList[I]);
        }
        return Count;
    }

    public static int CanSum(byte[] iCardList, int iCardCount, ref byte[] carIndexs)
    {
        // carIndexs is replaced by a new three-element array before the search, so on failure the
        // caller gets zeros.
        int Sum = CountPoint(iCardList, iCardCount);
        carIndexs = new byte[3];
        // Walks the triples in order: the first index runs over 0..2, the second over first+1..3,
        // and the third from second+1 up to iCardCount-1. It takes the first triple whose points
        // add up to 10, 20 or 30.
        for (int I = 0; I < 3; I++)
        {
            for (int j = I + 1; j < 4; j++)
            {
                for (int k = j + 1; k < iCardCount; k++)
                {
                    int threePoint = GetPoint(iCardList[I]) + GetPoint(iCardList[j]) + GetPoint(iCardList[k]);

                    if (threePoint == 30 || threePoint == 10 || threePoint == 20)
                    {
                        carIndexs[0] = (byte)I;
                        carIndexs[1] = (byte)j;
                        carIndexs[2] = (byte)k;

                        // Returns the points of the cards outside the triple. For example, points
                        // 3, 7, 10, 5, 4 match at indices 0,1,2 with a sum of 20, and the total is
                        // 29, so the result is 9. -1 means no triple matched.
                        return Sum - threePoint;
                    }
                }
            }
        }
        return -1;
    }
    #endregion


    /// <summary>
    /// 获取货币的名称
    /// </summary>
    /// <param name="type">货币类型 0 游戏币 1 元宝  2 奖券</param>
    /// <returns></returns>
    public static string GetMoneyTypeName(int type)
    {
        // Type 0 delegates to GetMoneyName, so the game-currency name is defined in one place.
        // Unknown types give an empty string.
        if (type == 0)
            return GetMoneyName();
        else if (type == 1)
            return "元宝";
        else if (type == 2)
            return "奖券";
        return string.Empty;
    }

    /// <summary>
    /// 获取游戏币的名称
    /// </summary>
    /// <returns></returns>
    public static string GetMoneyName()
    {
        return "游戏币";
    }

    /// <summary>
    /// 处理公告的奖励
    /// </summary>
    /// <param name="type"></param>
    /// <param name="rewardAmount"></param>
    /// <param name="propID"></param>
    /// <returns></returns>
    public static string GetRawardByRewardType(int type, int rewardAmount, int propID)
    {
        // Types 1, 2 and 4 give the amount, then the currency name, then a full-width comma; for
        // example 100 with type 2 gives "100奖券，". Type 3 and unknown types give an empty string.
        if (type == 1)
            return rewardAmount + GetMoneyName() + "，";
        else if (type == 2)
            return rewardAmount + "奖券，";
        else if (type == 3)
        {
            return string.Empty;
        }
        else if (type == 4)
            return rewardAmount + "元宝，";
        return string.Empty;
    }

    public static void Format_SUserBaseInfo(UserInfoStruct userInfo, SUserBaseInfo userBaseInfo)
    {
        // Fills the caller's userBaseInfo in place rather than returning a new object. Byte-buffer
        // fields are decoded through ByteArrayToString.
        userBaseInfo.uiUserID = userInfo.dwUserID;
        userBaseInfo.iVipLevel = userInfo.bMember;
        userBaseInfo.iDeskNO = userInfo.bDeskNO;
        userBaseInfo.iDeskStation = userInfo.bDeskStation;
        userBaseInfo.iUserState = userInfo.bUserState;
        // 1 maps to true; any other value, including 0, maps to false.
        userBaseInfo.bBoy = userInfo.bBoy == 1 ? true : false;
        userBaseInfo.iMoney = userInfo.dwMoney;
        userBaseInfo.iBank = userInfo.dwBank;
        userBaseInfo.iFascination = userInfo.dwFascination;
        userBaseInfo.iImageNO = (int)userInfo.bLogoID;
        userBaseInfo.szNickName =ByteArrayToString( userInfo.nickName);
        userBaseInfo.szLoginID = ByteArrayToString(userInfo.szName);
        userBaseInfo.isVirtual = userInfo.isVirtual;
        userBaseInfo.iExperience = userInfo.dwExperience;
        userBaseInfo.iGameLevel = userInfo.bGameMaster;
        userBaseInfo.iWinCount = (int)userInfo.uWinCount;
        userBaseInfo.iLostCount = (int)userInfo.uLostCount;
        userBaseInfo.iDrawCount = (int)userInfo.uMidCount;
        userBaseInfo.iPoint = userInfo.dwPoint;
        userBaseInfo.nMedalID = userInfo.nMedalID;
        userBaseInfo.iActiveVal = userInfo.iActiveVal;
        userBaseInfo.iSunshineVal = userInfo.iSunshineVal;
        // The array reference is assigned, not copied element by element.
        userBaseInfo.arrPerformaceInLevel = userInfo.arrPerformaceInLevel;
        userBaseInfo.szSignature = ByteArrayToString(userInfo.szSignature);
        userBaseInfo.tmAvoidWar = userInfo.tmAvoidWar;
        // iGameLevel and iVipLevel were already set above from bGameMaster and bMember. These
        // later assignments overwrite them, so the final values come from iLevel and iVipLevel.
        userBaseInfo.iGameLevel = userInfo.iLevel;
        userBaseInfo.iVipLevel = userInfo.iVipLevel;
        userBaseInfo.iVipFace = userInfo.iVipFace;
        userBaseInfo.iVipAnimation = userInfo.iVipAnimation;
        userBaseInfo.iCurUseCarLevel = userInfo.iCurUseCarLevel;

    }

    public static SGameBaseInfo Format_SGameBaseInfo(List<ComNameInfo> gameList, RoomInfo roomInfo)
    {

        // Builds a new game info from the room record. The game name is looked up by uNameID in
        // gameList, and an unknown ID leaves an all-zero name buffer.
        SGameBaseInfo gameBaseInfo  = new SGameBaseInfo();
        gameBaseInfo.iDeskPeople = (int)roomInfo.uDeskPeople;
        gameBaseInfo.iLessExperience = roomInfo.iLessPoint;
        gameBaseInfo.iPower = roomInfo.iBasePoint;
        gameBaseInfo.lRoomRule = roomInfo.dwRoomRule;
        gameBaseInfo.iGameNameID = roomInfo.uNameID;
        gameBaseInfo.iRoomLevel = roomInfo.iRoomLevel;

        // Names are written as UTF-16 into zero-padded 122-byte buffers, and longer text is
        // truncated.
        gameBaseInfo.szGameRoomName = StringToUnicodeByteArray(roomInfo.szGameRoomName, 122);
        gameBaseInfo.szGameName = StringToUnicodeByteArray(GetGameNameByGameList(gameList, roomInfo.uNameID), 122);
        gameBaseInfo.bCanTalk = 0;
        gameBaseInfo.iContestType = roomInfo.iContestType;
        // The money buffers start as 600 zero bytes, and the talk, task-award and tab fields start
        // at zero. Nothing from roomInfo fills them here.
        gameBaseInfo.money = new byte[600];
        gameBaseInfo.virtualMoney = new byte[600];
        gameBaseInfo.uTaskAwardType = 0;
        gameBaseInfo.uTaskAwardUnit = 0;
        gameBaseInfo.iShowRoomTab = 0;

        return gameBaseInfo;
    }

    public static SUserInfo Format_SUserInfo(SUserBaseInfo user)
    {
        // Turns the model back into the buffer-based structure. Strings become zero-padded UTF-16
        // buffers of 122 bytes, or 64 for the country. iFlag is 0 only when the user ID equals
        // CommonBase._MyUserInfo's. arrShowID and arrPerformaceInLevel are new zero arrays rather
        // than copies of the user's data.
        return new SUserInfo()
        {
            uiUserID = (uint)user.uiUserID,           ///< ID
            iImageNO = user.iImageNO,            ///< 头像标识
            szNickName = StringToUnicodeByteArray(user.szNickName, 122),  ///< 昵称(UCS2码，最后以0结尾)


            bBoy = user.bBoy ? (byte)1 : (byte)0,           ///< true: 男 false: 女


            uiAge = user.uiAge,              ///< 年龄
            dwBirthday = user.dwBirthday, ///< 生日
            StarTag = user.StarTag,   ///< 星座
            BornTag = user.BornTag, ///< 生肖
            BloodTag = user.BloodTag, ///< 血型

            szCountry = StringToUnicodeByteArray(user.szCountry, 64),        ///< 国
            szProvince = StringToUnicodeByteArray(user.szProvince, 122),       ///< 省
            szCity = StringToUnicodeByteArray(user.szCity, 122),          ///< 城市
            szGameSign = StringToUnicodeByteArray(user.szGameSign, 122),       ///< 游戏宣言
            iLevel = user.iGameLevel,              ///< 等级
            iDeskNO = user.iDeskNO,             ///< 桌子号码，255表示没有桌子
            iDeskStation = user.iDeskStation,         ///< 位置号码，255表示没有位置
            iRoomID = user.iCutRoomID,              ///< 当前房间ID
            iUserState = user.iUserState,          ///< 用户游戏状态
            /* 用户信息 */
            iMoney = user.iMoney,              ///< 身上金钱
            iBank = user.iBank,               ///< 银行存款
            iTreasure = user.iTreasure,           ///< 宝物总数
            iExchangeBill = user.iExchangeBill,       ///< 船票，兑换票数
            iFlag = user.uiUserID == CommonBase._MyUserInfo.uiUserID ? 0 : 1,             ///< 是否显示用户信息，本机:0 非本机:1
            iWinCount = user.iWinCount,           ///< 胜利局数
            iLostCount = user.iLostCount,          ///< 失败局数
            iDrawCount = user.iDrawCount,          ///< 和局数
            iPoint = user.iPoint,              ///< 积分
            nMedalID = user.nMedalID,            ///< 勋章编号
            /// 新增阳光值活跃值
            arrShowID = new int[10],
            iActiveVal = user.iActiveVal,           ///< 活跃值
            iSunshineVal = user.iSunshineVal,         ///< 阳光值

            arrPerformaceInLevel = new int[20],
            iExpVal = user.iExperience,            ///< 经验值
            iMaxExpVal = user.iMaxExpVal,           ///< 当前级需要最大经验值
            szUserName = StringToUnicodeByteArray(user.szLoginID, 122),
            tmAvoidWar = user.tmAvoidWar,        ///< 免战日期，免战时间戳
            ///< VIP标识，大俱乐部消费满5000人民币
            iVipLevel = user.iVipLevel,
            iVipFace = user.iVipFace,
        };
    }

    /// <summary>
    /// 根据ID获取游戏名字
    /// </summary>
    /// <param name="gameList"></param>
    /// <param name="gameID"></param>
    /// <returns></returns>
    public static string GetGameNameByGameList(List<ComNameInfo> gameList, uint gameID)
    {
        // Linear search that returns the decoded name of the first entry whose uNameID matches. No
        // match gives an empty string, and a null list throws.
        for (int i = 0; i < gameList.Count; i++)
        {
            if (gameList[i].uNameID == gameID)
                return ByteArrayToString(gameList[i].szGameName);
        }
        return string.Empty;
    }

    /// <summary>
    /// 获取资源保存的位置
    /// </summary>
    /// <returns></returns>
    public static string AssetbundlePath()
    {
        // Resolves to an AssetBundle folder next to the data folder, because GetHallDirectory is
        // dataPath plus "/../".
        return GetHallDirectory() + "AssetBundle/";
    }

    /// <summary>
    /// 打开论坛链接
    /// </summary>
    /// <param name="url"></param>
    public static void OpenMemberWebUrl(string url)
    {
        // Escapes '/', '?' and '=' so the target URL travels as a single query value. Other
        // characters, such as '&', are left unchanged.
        url = url.Replace("/", "%2f").Replace("?", "%3f").Replace("=", "%3d");
        // The login page receives the local user ID and WindowManager.GetUniqueIdentifier() as the
        // token. string.Format then puts the escaped target in place of {0}.
        string result = ConfigInfo.WEB_SITE_URL + "/client/weblogin.ashx?userid=" + CommonBase._MyUserInfo.uiUserID + "&token=" + WindowManager.GetUniqueIdentifier() + "&url={0}";
        url = string.Format(result, url);

        Application.OpenURL(url);
    }

    public static string GetMemberWebUrl(string url)
    {
        // Builds the same URL as OpenMemberWebUrl but returns it instead of opening it.
        url = url.Replace("/", "%2f").Replace("?", "%3f").Replace("=", "%3d");
        string result = ConfigInfo.WEB_SITE_URL + "/client/weblogin.ashx?userid=" + CommonBase._MyUserInfo.uiUserID + "&token=" + WindowManager.GetUniqueIdentifier() + "&url={0}";
        return string.Format(result, url);
    }

    #region IO 操作
    public static string GetFileData(string xmlFilePath)
    {
        // A missing file gives an empty string rather than an exception.
        if (!File.Exists(xmlFilePath))
            return string.Empty;
        // OpenText reads the file as UTF-8. GetFileINI is the variant for GBK-encoded files.
        StreamReader reader = System.IO.File.OpenText(xmlFilePath);
        string xmlDates = reader.ReadToEnd();

        reader.Close();
        return xmlDates;
    }

    /// <summary>
    /// 获取配置文件
    /// </summary>
    /// <param name="xmlFilePath"></param>
    /// <returns></returns>
    public static string GetFileINI(string xmlFilePath)
    {
        if (!File.Exists(xmlFilePath))
            return string.Empty;

        using (FileStream fs = new FileStream(xmlFilePath, FileMode.Open))
        {
            // The last argument lets a byte-order mark at the start of the file override GBK.
            StreamReader reader = new StreamReader(fs, Encoding.GetEncoding("GBK"), true);
            //Encoding.GetEncoding("GBK") 不能用在IOS上
            string xmlDates = reader.ReadToEnd();
            return xmlDates;
        }
    }

    public static string XmlDataPath()
    {
        // Points to a Config folder beside the data folder.
        return Application.dataPath + "/../Config/";
    }
    #endregion


    #region 获取启动程序目录
    //获取启动程序目录
    public static string GetHallDirectory()
    {
        // Parent of Application.dataPath with a trailing slash. The AssetBundle and version-file
        // paths in this class are built by appending to it.
        return Application.dataPath + "/../";
    }
    #endregion

    #region 判断游戏房间规则
    ///< 游戏房规则，比赛场
    public static bool IsMatchRoom(uint uRoomRule)
    {
        // Each room-rule check tests one bit of the rule mask against a Constant flag; a set bit
        // gives true.
        return (uRoomRule & Constant.GRR_MATCH_REG) == 0 ? false : true;
    }
    ///< 游戏房规则，Vip房
    public static bool IsVIPRoom(uint uRoomRule)
    {
        return (uRoomRule & Constant.GRR_VIP_ROOM) == 0 ? false : true;
    }
    ///< 游戏房规则，练习房，禁止金币上下限，禁止充值金币，禁止等级默认为1，只能使用初级任务
    public static bool IsPKRoom(uint uRoomRule)
    {
        return (uRoomRule & Constant.GRR_PK_ROOM) == 0 ? false : true;
    }
    ///< Unity3D框架
    public static bool IsU3DRoom(uint uRoomRule)
    {
        return (uRoomRule & Constant.GRR_UNITY3D) == 0 ? false : true;
    }
    ///< 游戏比赛模式
    public static bool IsMatchGame(uint uRoomRule)
    {
        // Tests the same GRR_MATCH_REG bit as IsMatchRoom, so both always return the same result.
        return (uRoomRule & Constant.GRR_MATCH_REG) == 0 ? false : true;
    }
    ///< 玩家点击快速开始后，系统会自动为其安排坐椅
    public static bool IsAutoSit(uint uRoomRule)
    {
        // True when any one of the auto-sit, match-registration or queue bits is set.
        return ((uRoomRule & Constant.GRR_AUTO_SIT_DESK) != 0 || (uRoomRule & Constant.GRR_MATCH_REG) != 0  || (uRoomRule & Constant.GRR_QUEUE_GAME) != 0);
    }
    //测试房
    public static bool IsTestRoom(uint uRoomRule)
    {
        return (uRoomRule & Constant.GRR_EXPERCISE_ROOM) == 0 ? false : true;
    }
    ///< 显示虚拟玩家头像方式，1 是完全按照需求全显示，2 是旋转显示头像
    public static bool IsBJLVirtualDeskType(uint uRoomRule, MSG_GR_GAME_BJL_VIRTUAL_DESK BJLDeskCfg)
    {
        //百家乐虚拟房，且setting设置虚拟桌子人数不为0
        if (IsAutoSit(uRoomRule) == false && BJLDeskCfg.iDeskPeopleCount > 0 && BJLDeskCfg.iVirtualDeskCount > 0)
            return true;
        else
            return false;
    }
    #endregion
    #region 关闭窗口
    public static void CloseWindow()
    {
        // Asks the current process to close its main window first. When CloseMainWindow returns
        // false, for example because there is no main window, the process is killed outright.
        System.Diagnostics.Process cProcess = System.Diagnostics.Process.GetCurrentProcess();
        if (!cProcess.CloseMainWindow())
            cProcess.Kill();
    }
    #endregion

    #region 背包属性
    public static PropBagInfo PropBagInfoFormat(MSG_PROP_S_GETPROP propBagStruct)
    {
        // Copies the prop record field by field. Only the name buffer is converted, decoded as
        // UTF-8 through ByteArrayToString.
        return new PropBagInfo()
        {
            dwUserID = propBagStruct.dwUserID,
            nPropID = propBagStruct.nPropID,
            nHoldCount = propBagStruct.nHoldCount,
            szPropName = ByteArrayToString(propBagStruct.szPropName),
            attribAction = propBagStruct.attribAction,
            attribValue = propBagStruct.attribValue,
            dwCost = propBagStruct.dwCost,
            dwPresentGold = propBagStruct.dwPresentGold,
            nIPC = propBagStruct.nIPC,
            tmInvalid = propBagStruct.tmInvalid,
            byUseFlag = propBagStruct.byUseFlag,
            byPropType = propBagStruct.byPropType,
            iPropSex = propBagStruct.iPropSex
        };
    }


    /// <summary>
    /// 获取版本信息
    /// </summary>
    /// <param name="gameID"></param>
    /// <returns></returns>
    public static string GetLocalGameVersion(uint gameID)
    {
        // Reads the file version resource of "<hall>/<gameID>/<gameID>.ico".
        string iFilePath = GetHallDirectory() + gameID + "/" + gameID + ".ico";

        try
        {
            System.Diagnostics.FileVersionInfo Version = System.Diagnostics.FileVersionInfo.GetVersionInfo(iFilePath);
            if (Version != null)
            {
                string[] versoins = Version.FileVersion.Split('.');

                return versoins[0] + "." + versoins[1];
            }
        }
        catch
        {

        }
        // Any failure, including a missing file, is reported as "0.0".
        return "0.0";
    }

    public static string GetHallExeVersion()
    {
        // Same scheme as GetLocalGameVersion, applied to Hall.ico in the hall directory.
        string iFilePath = GetHallDirectory() + "Hall.ico";
        try
        {
            System.Diagnostics.FileVersionInfo Version = System.Diagnostics.FileVersionInfo.GetVersionInfo(iFilePath);
            if (Version != null)
            {
                string[] versoins = Version.FileVersion.Split('.');

                return versoins[0] + "." + versoins[1];
            }
        }
        catch
        {
        }
        return "0.0";
    }
    #endregion

    //解密 配置文件保存密钥解密
    public static string Decrypt(string toDecrypt)
    {
        // The key is the UTF-8 bytes of ConfigInfo.ConfigKey. RijndaelManaged accepts only 16, 24
        // or 32 byte keys and throws CryptographicException for any other length.
        byte[] key = System.Text.Encoding.UTF8.GetBytes(ConfigInfo.ConfigKey);
        // The input must be Base64 text of the form Encrypt returns.
        byte[] toDecryptArray = Convert.FromBase64String(toDecrypt);

        System.Security.Cryptography.RijndaelManaged rDel = new System.Security.Cryptography.RijndaelManaged();
        rDel.Key = key;
        // The mode and padding must match Encrypt exactly. A wrong key or damaged data normally
        // fails inside TransformFinalBlock with a CryptographicException about padding.
        rDel.Mode = System.Security.Cryptography.CipherMode.ECB;
        rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        System.Security.Cryptography.ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
        return System.Text.Encoding.UTF8.GetString(resultArray);
    }

    //加密 本地保存的账号密码，Decrypt 解密
    public static string Encrypt(string toEncrypt)
    {
        // Mirror of Decrypt: UTF-8 plaintext is encrypted with the same key, mode and padding and
        // returned as Base64.
        byte[] key = System.Text.Encoding.UTF8.GetBytes(ConfigInfo.ConfigKey);
        byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

        System.Security.Cryptography.RijndaelManaged rDel = new System.Security.Cryptography.RijndaelManaged();
        rDel.Key = key;
        rDel.Mode = System.Security.Cryptography.CipherMode.ECB;
        rDel.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        System.Security.Cryptography.ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        return Convert.ToBase64String(resultArray);
    }



    /// <summary>
    /// 大厅会自动过渡257到游戏ID
    /// </summary>
    /// <param name="gameID"></param>
    /// <returns></returns>
    public static uint GetResourcesGameID(uint gameID)
    {

        // IDs strictly between 40000000 and 50000000 keep their leading digit and their last three
        // digits. For example 41234567 becomes 40000000 + 567 = 40000567. All other IDs come back
        // unchanged.
        return (gameID > 40000000 && gameID < 50000000) ? gameID / 10000000 * 10000000 + gameID % 1000 : gameID;
    }

    /// <summary>
    /// 创建一个md5加密
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static string GetMD5(string s)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        // Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits. PadLeft turns
        // 0x0a's "a" into "0a", so the result is always 32 characters.
        byte[] t = md5.ComputeHash(System.Text.Encoding.GetEncoding("utf-8").GetBytes(s));
        StringBuilder sb = new StringBuilder(32);
        for (int i = 0; i < t.Length; i++)
        {
            sb.Append(t[i].ToString("x").PadLeft(2, '0'));
        }
        return sb.ToString();
    }

    /// <summary>
    ///  由于IOS版本没有使用AssetBundle资源，调用此方法，替换AssetBundle调用的方法
    /// </summary>	
    /// <param name="path">Path.</param>
    public static UnityEngine.Object LoadResource(string path)
    {
        // Resources.Load returns null when nothing is found at path.
        return Resources.Load(path);
    }
    /// <summary>
    /// 获取本地的秒数
    /// </summary>
    /// <returns></returns>
    public static int GetLocSystemTime()
    {
        // ToLocalTime treats the epoch value as UTC and shifts it to local time. Subtracting it
        // from DateTime.Now therefore gives the seconds elapsed since the epoch, truncated to an
        // int.
        DateTime dt1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        TimeSpan ts = DateTime.Now - dt1970;
        return (int)ts.TotalSeconds;
    }

    #region 360相关的命令行信息方法

    public static bool Read360CommendLine()
    {
        // Always returns true; it reads nothing.
        return true;
    }
    /// <summary>
    /// 启动360程序
    /// </summary>
    public static bool Start360EXE(string CommondLine)
    {
        try
        {
            // When Exe360Path has not been set, nothing is launched and the method returns false.
            if (Exe360Path != null)
            {
                Debug.Log(Exe360Path + "  " + CommondLine);

                System.Diagnostics.ProcessStartInfo info360 = new System.Diagnostics.ProcessStartInfo(Exe360Path,CommondLine );
                // A failure to start, such as a missing executable, is caught below, logged and
                // reported as false.
                System.Diagnostics.Process.Start(info360);

                return true;
            }
        }
        catch (System.Exception)
        {
            Debug.LogError("Start360EXE ERROR:" + Exe360Path + " CommondLine:" + CommondLine);
            return false;
        }
        return false;
    }

    /// <summary>
    /// 创建360配置INI文件
    /// </summary>
    /// <param name="path"></param>
    /// <param name="strinfo"></param>
    /// <returns></returns>
    public static bool Create360INI(string path, string strinfo)
    {
        
        // A null strinfo means the file should not exist: any existing one is deleted and the call
        // counts as success.
        if (strinfo == null)
        {
            if (File.Exists(path)) File.Delete(path);
            return true;
        }
        FileStream fs = null;
        try
        {
            // File.Create replaces an existing file. If creation fails, the error is logged and
            // the method returns false.
            fs = File.Create(path);
        }
        catch (Exception er) { 
            Debug.LogError(er.Message);
            return false; 
        }
        // The text is written in the platform default encoding.
        var s = Encoding.Default.GetBytes(strinfo);
        fs.Write(s, 0, s.Length);
        fs.Close();
        return true;
    }


    #endregion
}
