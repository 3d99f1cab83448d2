/*
 * Static, writable settings the hall reads: server and web addresses, which start empty, relative
 * page paths, the login server list, display switches, the money type (0 or 1, matching
 * eMoneyType) and the rock-paper-scissors settings. Every field is a plain static, so a value
 * assigned anywhere is what every later reader sees.
 */
using System;
using System.Collections.Generic;

public class ConfigInfo
{
    public static string WEB_SITE_URL = String.Empty;
    public static string WEB_SERVICE_URL = String.Empty;
    public static string CONFIG_URL = String.Empty;
    public static string URL_PHONE = String.Empty;
    public static string URL_KEFU = String.Empty;

    /// <summary>
    /// These are paths, not full addresses, and URL_PAY and URL_DUIHUAN hold the same path.
    /// </summary>
    public static string URL_GETPASS = "/getpassword.aspx";
    public static string URL_PAY = "/pay/";
    public static string URL_DUIHUAN = "/pay/";
    public static string URL_MEMBERCENTER = "/memberscenter/";


    public static List<ServerAddress> BServerAddressList = new List<ServerAddress>();
    public static int AreaID = 0;
    public static int WBFlag = 0;

    public static bool IsHunFu = false;

    public static string WindowTitle = "电玩城";
    public static bool IsNeedUpdate = true;
    public static bool IsShowLogo = true;
    public static bool IsShowWebSite = true;
    public static bool IsShowFamily = true;
    public static bool IsUseWindow = true;
    public static bool IsShowNotice = true;
    public static bool IsShowRegistAgency = false;
    public static bool IsMustRegistAgency = false;
    public static bool IsShowRememberPass = false;
    public static bool IsShowKeFu = true;

    public static int LabaPrice = 10;

    public static bool IsShowHallChat = true;

    //0 金币 1 元宝
    public static int MoneyType = 1;

    //是否显示赠送功能
    public static bool IsShowZengSong = false;
    public static bool IsShowIDZengSong = false;

    public static string ConfigKey = "CONFIG_KEY_PLACEHOLDER_000000000";

    //---------------------剪刀石头布相关-------------------------

    //剪刀石头布房间游戏ID
    public static uint ShiTouJianDaoBuGameID = 11000100;
    //是否显示剪刀石头布功能
    public static bool IsShowJianDao = false;
    //剪刀石头布房间游戏ID
    public static uint JianDaoGameID = 11000100;
    //剪刀石头布配置信息
    public static sJianDaoConfig JianDaoConfig;
    //是否显示所有类型擂台
    public static bool IsShowAllLeiTaiList = false;
    //剪刀石头布战绩信息
    public static MSG_GET_JianDao_Record_List JianDaoZhanjiList;


    /// <summary>
    /// Evaluated once, when the class is first touched. The date part uses the current culture's
    /// short date pattern, and it does not change if the program keeps running past midnight.
    /// </summary>
    public static String Key_TodayBLCount = "Today1_" + System.DateTime.Now.ToShortDateString();
}
