using System;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;




/// <summary>
/// Finds this process's own top-level window and reads hardware ids through native calls.
/// </summary>
public class WindowManager
{
    #region Win32 API

    [DllImport("user32.dll")] public static extern bool GetCursorPos(out POINT IpPoint);//获取鼠标位置
    [DllImport("user32.dll")] public static extern int ClientToScreen(IntPtr hwnd, ref POINT ipPoint); //将指定窗口的工作区的坐标转换为屏幕坐标
    [DllImport("user32.dll")] public static extern IntPtr GetForegroundWindow(); //获取窗口句柄（活动窗口）
    [DllImport("user32.dll")] public static extern IntPtr FindWindow(string IpClassName, string IpWindowName);//根据窗口类名或窗口名 查找窗口
    [DllImport("user32.dll", CharSet = CharSet.Auto)] public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);//设置窗口显示方式
    [DllImport("user32.dll", CharSet = CharSet.Auto)] public static extern int SetWindowText(IntPtr hwnd, string IpWindowName);//设置窗口标题
    [DllImport("user32.dll")] public static extern bool ShowWindowAsync(IntPtr hwnd, Int32 cmdShow);//设置窗口显示方式
    [DllImport("user32.dll")]
    //把创建窗口的线程引入前台并且激活之
    public static extern bool SetForegroundWindow(IntPtr hwnd);
    [DllImport("user32.dll", CharSet = CharSet.Auto)] public static extern int BringWindowToTop(IntPtr hwnd);//窗口到顶端

    //硬件相关
    [DllImport("BritetroPublic")] public static extern bool public_GetDiskID(byte[] pOutData, int nInputLen);
    [DllImport("BritetroPublic")] public static extern bool public_innerGetMac(byte[] pOutData, int nInputLen);

    //设置前端
    [DllImport("BritetroPublic")] public static extern bool SetMyForegroundWindow(IntPtr hWnd);

    #endregion



    public delegate bool WNDENUMPROC(IntPtr hwnd, uint lParam);
    [DllImport("user32.dll", SetLastError = true)]
    public static extern bool EnumWindows(WNDENUMPROC lpEnumFunc, uint lParam);
    [DllImport("user32.dll", SetLastError = true)]
    public static extern IntPtr GetParent(IntPtr hWnd);
    [DllImport("user32.dll")]
    public static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);
    [DllImport("user32.dll")]
    public static extern bool IsWindow(IntPtr hWnd);
    [DllImport("kernel32.dll")]
    public static extern void SetLastError(uint dwErrCode);
    private static Hashtable processWnd = null;
     
    static WindowManager()
    {
        if (processWnd == null)
        {
            processWnd = new Hashtable();
        }
    }


    /// <summary>
    /// Builds the id as disk id followed by MAC, so swapping the order changes every stored id. If
    /// both calls fail or give only blank text, Unity's device identifier is used instead.
    /// </summary>
    public static string GetUniqueIdentifier()
    {
        // Each native call gets a 200-byte buffer and is told its length.
        byte[] pOutData = new byte[200];
        byte[] pOutData2 = new byte[200];
        string str = string.Empty;

        if (public_GetDiskID(pOutData, pOutData.Length))//获取硬盘Id
        {
            str += CommonManager.ByteArrayToString(pOutData).Trim();
        }

        if (public_innerGetMac(pOutData2, pOutData2.Length))//获取Mac
        {
            str += CommonManager.ByteArrayToString(pOutData2).Trim();
        }

        if (!String.IsNullOrEmpty(str))
        {
            Debug.LogError("@@@@@      uniqueStr:" + str);
            return str;
        }
        else
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }

    /// <summary>
    /// 获取当前窗口句柄
    /// </summary>
    /// <returns>当前窗口句柄</returns>
    public static IntPtr GetCurrentWindowHandle()
    {
        IntPtr hwnd = IntPtr.Zero;
        uint processId = (uint)System.Diagnostics.Process.GetCurrentProcess().Id;
        // The cache is keyed by process id, the same value passed to EnumWindows as lParam and
        // compared in the callback.
        object obj = processWnd[processId];
        if (obj != null)
        {
            hwnd = (IntPtr)obj;
            // A cached handle can outlive its window, so it is only reused while IsWindow still
            // accepts it; otherwise the windows are enumerated again.
            if (hwnd != IntPtr.Zero && IsWindow(hwnd))
            {
                return hwnd;
            }
            hwnd = IntPtr.Zero;
        }
        // The delegate is held in a local variable for the length of the EnumWindows call, which
        // invokes it synchronously.
        WNDENUMPROC proc = new WNDENUMPROC(EnumWindowsProc);
        bool bRet = EnumWindows(proc, processId);
        // EnumWindows also returns false when the callback stops it early. EnumWindowsProc clears
        // the last error on a match, so false with error 0 means a window was found and cached,
        // and any other result leaves hwnd as zero.
        if (!bRet && Marshal.GetLastWin32Error() == 0)
        {
            obj = processWnd[processId];
            if (obj != null)
            {
                hwnd = (IntPtr)obj;
            }
        }
        return hwnd;
    }

    
    private static bool EnumWindowsProc(IntPtr hwnd, uint lParam)
    {
        uint processId = 0;
        // Only top-level windows count, so a child window of this process is never picked as the
        // main handle.
        if (GetParent(hwnd) == IntPtr.Zero)
        {
            GetWindowThreadProcessId(hwnd, ref processId);
            if(processId == lParam)
            {
                processWnd[processId] = hwnd;
                // Clears the last error so the caller can tell this deliberate stop apart from a
                // real EnumWindows failure.
                SetLastError(0);
                //返回false表示要停止遍历
                return false;
            }
        }
        //返回true表示继续遍历
        return true;
    }
}

public class GameSet
{
    public static readonly string Key_BGMusic = "key_bgmusic";
    public static readonly string Key_GameMusic = "key_gamemusic";
    public static readonly string Key_BGMusicVolume = "key_bgmusicvolume";
    public static readonly string Key_GameMusicVolume = "key_gamemusicvolume";
    public static readonly string Key_BGMusicOff = "key_bgmusicoff";
    public static readonly string Key_GameMusicOff = "key_gamemusicoff";

    // 是否关闭游戏本身的背景声音
    public static bool IsBGMusicOff = false;
    // 是否关闭游戏本身的游戏背景声音
    public static bool IsGameMusicOff = false;

    public static int BGMusic = 1;
    public static float GameMusicVolume = 1f;
    public static float BGMusicVolume = 1f;

    public static void Init()
    {
        // The stored defaults for the volumes are 0.3, while the field initializers are 1, so
        // values read before Init differ from a first run afterwards. The off switches are not
        // loaded here.
        BGMusic = CommonManager.GetIntPlayerPrefs(GameSet.Key_BGMusic, 1);
        BGMusicVolume = CommonManager.GetFloatPlayerPrefs(GameSet.Key_BGMusicVolume, 0.3f);
        GameMusicVolume = CommonManager.GetFloatPlayerPrefs(GameSet.Key_GameMusicVolume, 0.3f);
    }
}

public class PropBagInfo
{
    public int dwUserID;          //用户ID
    public int nPropID;                        //道具ID
    public int nHoldCount;                     //保存数　(可能会出现负数的应用情况，为此应屏蔽负数情况)
    public string szPropName;                   //道具交易名称
    public int attribAction;                   //道具作用属性 
    public int attribValue;                    //道具属性数值
    public int dwCost;                         //道具价格
    public int dwPresentGold;                  //系统赠送的用户金币数
    public int nIPC;                           //道具冷却时间
    public long tmInvalid;                      //道具生命期 (0为无限)
    public byte byUseFlag;                     //0为不可赠送,1为可赠送
    public byte byPropType;					   //是否为特殊道具
    public int iPropSex;						//性别要求
    public PropInfo propInfo;

    public PropBagInfo() { }
}


public class ConfigInfo
{
    public static string WEB_SITE_URL = String.Empty;
    public static string WEB_SERVICE_URL = String.Empty;
    public static string CONFIG_URL = String.Empty;
    public static string URL_PHONE = String.Empty;
    public static string URL_KEFU = String.Empty;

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
    /// The date is read once, when ConfigInfo is first used, so the key does not change past
    /// midnight within a session. It also follows the machine's short date format.
    /// </summary>
    public static String Key_TodayBLCount = "Today1_" + System.DateTime.Now.ToShortDateString();
}
