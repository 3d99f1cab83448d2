/*
 * Wraps Win32 calls and a native helper library for window and device work. GetUniqueIdentifier
 * joins a disk ID and a MAC address from the native library, and falls back to Unity's device
 * identifier when both are empty. GetCurrentWindowHandle finds this process's top-level window by
 * running EnumWindows with EnumWindowsProc, which stores the match in the shared processWnd table
 * keyed by process ID. Later calls reuse that handle while IsWindow still accepts it.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Runtime.InteropServices;




public class WindowManager
{
    #region Win32 API

    [DllImport("user32.dll")] public static extern bool GetCursorPos(out POINT lpPoint);//获取鼠标位置
    [DllImport("user32.dll")] public static extern int ClientToScreen(IntPtr hwnd, ref POINT lpPoint); //将指定窗口的工作区的坐标转换为屏幕坐标
    [DllImport("user32.dll")] public static extern IntPtr GetForegroundWindow(); //获取窗口句柄（活动窗口）
    [DllImport("user32.dll")] public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);//根据窗口类名或窗口名 查找窗口
    [DllImport("user32.dll", CharSet = CharSet.Auto)] public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);//设置窗口显示方式
    [DllImport("user32.dll", CharSet = CharSet.Auto)] public static extern int SetWindowText(IntPtr hwnd, string lpWindowName);//设置窗口标题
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



    /// <summary>
    /// The callback receives the process ID being searched for through lParam.
    /// </summary>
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
    /// <summary>
    /// Maps a process ID to its window handle. EnumWindowsProc writes it and GetCurrentWindowHandle
    /// reads it.
    /// </summary>
    private static Hashtable processWnd = null;
     
    /// <summary>
    /// A static constructor runs once before first use, so processWnd is set before any method
    /// reads it.
    /// </summary>
    static WindowManager()
    {
        if (processWnd == null)
        {
            processWnd = new Hashtable();
        }
    }


    public static string GetUniqueIdentifier()
    {
        // Each native call may fill up to 200 bytes, and ByteArrayToString plus Trim turn the
        // result into text.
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

        // If either call yielded text, the disk ID and MAC are returned joined with no separator.
        // Only when both are empty is Unity's identifier used.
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
        // Cache lookup. A handle that no longer names a window is discarded, and enumeration runs
        // again.
        object cachedWnd = processWnd[processId];
        if (cachedWnd != null)
        {
            hwnd = (IntPtr)cachedWnd;
            if (hwnd != IntPtr.Zero && IsWindow(hwnd))
            {
                return hwnd;
            }
            hwnd = IntPtr.Zero;
        }
        // The delegate is held in a local, so it stays reachable until EnumWindows returns, which
        // covers the whole time the native side calls it.
        WNDENUMPROC proc = new WNDENUMPROC(EnumWindowsProc);
        bool bRet = EnumWindows(proc, processId);
        // EnumWindows returns false both on error and when the callback stops it. The callback
        // calls SetLastError(0) on a match, so false with last error 0 means a window was found
        // and cached.
        if (!bRet && Marshal.GetLastWin32Error() == 0)
        {
            cachedWnd = processWnd[processId];
            if (cachedWnd != null)
            {
                hwnd = (IntPtr)cachedWnd;
            }
        }
        // IntPtr.Zero when no window of this process was found.
        return hwnd;
    }

    
    private static bool EnumWindowsProc(IntPtr hwnd, uint lParam)
    {
        uint processId = 0;
        // Only windows without a parent are checked, so child controls are skipped.
        if (GetParent(hwnd) == IntPtr.Zero)
        {
            GetWindowThreadProcessId(hwnd, ref processId);
            if(processId == lParam)
            {
                // Returning false below ends the enumeration, so the first top-level window found
                // for the process is the one cached.
                processWnd[processId] = hwnd;
                SetLastError(0);
                //返回false表示要停止遍历
                return false;
            }
        }
        //返回true表示继续遍历
        return true;
    }
}
