/*
 * Drives the hall screen through one instance that Awake stores in Instance. It switches among the
 * game, room and desk panels, scrolls marquee messages taken from HallManager.MaqMsgList, shows
 * the unread-mail note and downloads games. DownLoadGame is a coroutine: it records a
 * WWWDownLoader in DicWWWDownLoader while the download runs, writes and unpacks the zip, then adds
 * the game to DownLoadDoneList, which CheckIsNeedUpdateGame checks first. Moving to the room list
 * drops the room-server connection and any running game connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 大厅界面管理：游戏列表、房间列表、桌子列表的切换，跑马灯，邮件提示，游戏下载
/// </summary>
public class HallUIManager : MonoBehaviour
{
    #region 属性

    public static HallUIManager Instance { get; private set; }

    public UIUserInfo UIUserManager;                        // 个人信息
    public UIHallChat UIHallChatManager;                    // 聊天
    public UIGame UIGameManager;                            // 游戏列表
    public UIRoom UIRoomManager;                            // 房间列表
    public UIDesk UIDeskManager;                            // 桌子列表
    public GameObject Obj_ZouMaDengGroup;                   // 跑马灯

    [NonSerialized]
    public Dictionary<uint, WWWDownLoader> DicWWWDownLoader = new Dictionary<uint, WWWDownLoader>();     // 正在下载的游戏
    [NonSerialized]
    public List<uint> DownLoadDoneList = new List<uint>();  // 下载完成的游戏
    #endregion

    #region 方法

    void Awake()
    {
        // Instance is null until this object's Awake has run.
        Instance = this;
    }

    /// <summary>
    /// 显示游戏列表
    /// </summary>
    public void ShowGameList()
    {
        ShowPanel(UIGameManager.gameObject);
        UIGameManager.ShowInfo();
    }

    /// <summary>
    /// 显示当前游戏的房间列表，离开房间时断开房间服务器并关闭游戏
    /// </summary>
    public void ShowRoomList()
    {
        if (NetWServer.Instance.WServerSocket.IsConnect)
        {
            NetWServer.Instance.WServerSocket.CloseSocket(true);
        }
        //正在玩的游戏也一起关闭
        if (SocketServer.Instance.IsClientConnect)
        {
            SocketServer.Instance.CloseSocket();
        }
        // The rock-paper-scissors game opens its own arena prefab instead of the shared room
        // panel, but only after the sockets above have been closed.
        if (HallManager.CurrentGameID == ConfigInfo.ShiTouJianDaoBuGameID)
        {
            ShowShiTouRoom();
            return;
        }
        ShowPanel(UIRoomManager.gameObject);
        UIRoomManager.ShowInfo();
    }

    /// <summary>
    /// 显示当前房间的桌子列表
    /// </summary>
    public void ShowDeskList()
    {
        ShowPanel(UIDeskManager.gameObject);
        UIDeskManager.ShowInfo();
    }

    /// <summary>
    /// 游戏列表、房间列表、桌子列表同时只显示一个
    /// </summary>
    void ShowPanel(GameObject panel)
    {
        // Each panel is compared with the argument, so the other two are switched off; an object
        // that is none of the three hides all of them.
        UIGameManager.gameObject.SetActive(panel == UIGameManager.gameObject);
        UIRoomManager.gameObject.SetActive(panel == UIRoomManager.gameObject);
        UIDeskManager.gameObject.SetActive(panel == UIDeskManager.gameObject);
    }

    /// <summary>
    /// 显示未读邮件提示
    /// </summary>
    public void ShowEmailNotify()
    {
        GameObject notify = transform.FindChild("Obj_EmailNotify").gameObject;
        // The label text is set even for 0, but the note is shown only when the count is above 0.
        notify.transform.FindChild("UILbl_EmailNum").GetComponent<UILabel>().text = "您有" + HallManager.EmaiNotify.iUnReadCount + "封未读邮件";
        notify.SetActive(HallManager.EmaiNotify.iUnReadCount > 0);
    }

    /// <summary>
    /// 播放下一条跑马灯
    /// </summary>
    public void InvokeMaqMsg()
    {
        // 消息依次滚过一遍，播完就隐藏
        if (HallManager.MaqMsgList.Count == 0)
        {
            Obj_ZouMaDengGroup.SetActive(false);
            return;
        }
        // Index 0 is read and removed, so each message plays once and messages added in the
        // meantime wait at the end.
        MSG_MAQ_MSG maqMsg = HallManager.MaqMsgList[0];
        HallManager.MaqMsgList.RemoveAt(0);
        Obj_ZouMaDengGroup.SetActive(true);
        UILabel msgLabel = Obj_ZouMaDengGroup.GetComponentInChildren<UILabel>();
        msgLabel.text = CommonManager.TrimByteString(CommonManager.ByteArrayToString(maqMsg.szMsgContent));
        TweenPosition scroll = msgLabel.GetComponent<TweenPosition>();
        scroll.ResetToBeginning();
        scroll.PlayForward();
        // Reschedules itself after the tween's duration, so the next message starts as this scroll
        // ends; the chain stops once the list is empty.
        Invoke("InvokeMaqMsg", scroll.duration);
    }

    /// <summary>
    /// 游戏是否需要下载或更新：没有安装，或者本地版本（主版本.次版本）低于房间的版本（高16位主版本，低16位次版本）
    /// </summary>
    public bool CheckIsNeedUpdateGame(uint gameID, uint serverVersion)
    {
        // A game downloaded in this session counts as up to date without reading its local
        // version.
        if (DownLoadDoneList.Contains(gameID))
        {
            return false;
        }
        // No hallDir/gameID/gameID.exe, such as hallDir/11000100/11000100.exe, means the game is
        // not installed.
        if (!File.Exists(CommonManager.GetHallDirectory() + gameID + "/" + gameID + ".exe"))
        {
            return true;
        }
        string[] localVersion = CommonManager.GetLocalGameVersion(gameID).Split('.');
        // A local version of 2.3 packs to 2<<16|3 = 131075, so a server value of 131076 needs an
        // update and 131075 does not. The local string needs at least two numeric parts, or the
        // indexing or uint.Parse throws.
        return (uint.Parse(localVersion[0]) << 16 | uint.Parse(localVersion[1])) < serverVersion;
    }

    /// <summary>
    /// 从更新地址下载游戏的整包，解压安装到游戏目录，然后打开房间列表
    /// </summary>
    public IEnumerator DownLoadGame(uint gameID, string localVersion)
    {
        WWWDownLoader loader = new WWWDownLoader();
        // Decided before downloading: a missing game directory marks a first install.
        loader.IsNewInstall = !Directory.Exists(CommonManager.GetHallDirectory() + gameID);
        // For example base/11000100.zip?ver=1.2, where the ver query carries the local version.
        string url = CommonManager.TrimByteString(CommonManager.ByteArrayToString(NetBServer.Instance.BCenterMsg.m_strDownLoadUpdatepADDR)) + "/" + gameID + ".zip?ver=" + localVersion;
        loader.www = new WWW(url);
        // Stored before the yield so the download can be looked up by game ID while it runs; an
        // earlier entry for the same ID is overwritten.
        DicWWWDownLoader[gameID] = loader;
        yield return loader.www;

        // On error the entry is dropped and nothing is written to disk.
        if (!string.IsNullOrEmpty(loader.www.error))
        {
            Debug.LogError("下载游戏出错 url:" + url + " error:" + loader.www.error);
            DicWWWDownLoader.Remove(gameID);
            Loading.Instance.ShowNoteMsg("下载游戏失败，请您检查网络是否连接！");
            yield break;
        }

        //安装
        loader.CurrentState = DownLoadState.DLS_Install;
        // Yields until the end of the frame after DLS_Install is set, before the blocking write
        // and unpack.
        yield return new WaitForEndOfFrame();
        string zipFile = CommonManager.GetHallDirectory() + gameID + ".zip";
        // The zip is saved next to the game folder as hallDir/gameID.zip and unpacked into
        // hallDir/gameID/ through the static InstallDiretory set on the next line.
        File.WriteAllBytes(zipFile, loader.www.bytes);
        UpdateInstall.InstallDiretory = CommonManager.GetHallDirectory() + gameID + "/";
        new UpdateInstall(zipFile).Install();
        //zip 里的文件没有执行权限，Windows 之外要加上才能启动游戏
        string gameExe = UpdateInstall.InstallDiretory + gameID + ".exe";
        // Only the owner-execute bit is added to the file's existing mode.
        if (!OperatingSystem.IsWindows() && File.Exists(gameExe))
        {
            File.SetUnixFileMode(gameExe, File.GetUnixFileMode(gameExe) | UnixFileMode.UserExecute);
        }

        // The game is marked done and removed from the downloads before DownLoadComplete runs, so
        // the UI already sees it as finished.
        DownLoadDoneList.Add(gameID);
        DicWWWDownLoader.Remove(gameID);
        UIGameManager.DownLoadComplete(gameID);
        // The room list opens only if the user is still on this game; a finished download for
        // another game just updates the game list.
        if (HallManager.CurrentGameID == gameID)
        {
            ShowRoomList();
        }
    }

    /// <summary>
    /// 打开排行榜
    /// </summary>
    public void ShowRank()
    {
        transform.FindChild("Obj_Rank").gameObject.SetActive(true);
        FamilyServer.Instance.GetFamilyRank();
    }

    /// <summary>
    /// 打开VIP界面
    /// </summary>
    public void OnBtnVIP()
    {
        // Every call creates a new VIP panel under Parent_SecondUI.
        GameObject vip = (GameObject)Instantiate(Resources.Load("Prefab/Hall/Hall_VIP"));
        vip.transform.parent = Loading.Instance.Parent_SecondUI;
        vip.transform.localPosition = Vector3.zero;
        vip.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 打开石头剪刀布擂台，隐藏大厅和聊天（擂台的返回键再显示）
    /// </summary>
    void ShowShiTouRoom()
    {
        GameObject room = (GameObject)Instantiate(Resources.Load("Prefab/Hall/UIRoom_ShiTou"));
        room.transform.parent = Loading.Instance.Parent_HallUI;
        room.transform.localPosition = Vector3.zero;
        room.transform.localScale = Vector3.one;
        gameObject.SetActive(false);
        UIGameManager.gameObject.SetActive(false);
        // The chat manager is optional here and is skipped when null.
        if (UIHallChatManager != null)
        {
            UIHallChatManager.gameObject.SetActive(false);
        }
    }
    #endregion
}

/// <summary>
/// 用 WWW 下载中的一个游戏
/// </summary>
public class WWWDownLoader
{
    public WWW www;
    /// <summary>
    /// DownLoadGame changes this to DLS_Install once the WWW has finished without error.
    /// </summary>
    public int CurrentState = DownLoadState.DLS_Downloding;
    /// <summary>
    /// DownLoadGame overwrites this from whether the game folder exists.
    /// </summary>
    public bool IsNewInstall = true;
}
