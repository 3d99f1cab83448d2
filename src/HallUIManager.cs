using System;
using System.Collections;
using System.Collections.Generic;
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
        Instance = this;
    }

    /// <summary>
    /// 显示游戏列表
    /// </summary>
    public void ShowGameList()
    {
        // TODO
    }

    /// <summary>
    /// 显示房间列表
    /// </summary>
    public void ShowRoomList()
    {
        // TODO
    }

    /// <summary>
    /// 显示桌子列表
    /// </summary>
    public void ShowDeskList()
    {
        // TODO
    }

    /// <summary>
    /// 显示未读邮件提示
    /// </summary>
    public void ShowEmailNotify()
    {
        // TODO
    }

    /// <summary>
    /// 播放下一条跑马灯
    /// </summary>
    public void InvokeMaqMsg()
    {
        // TODO
    }

    /// <summary>
    /// 游戏是否需要更新
    /// </summary>
    public bool CheckIsNeedUpdateGame(uint gameID, uint serverVersion)
    {
        // TODO
        return false;
    }

    /// <summary>
    /// 下载游戏
    /// </summary>
    public IEnumerator DownLoadGame(uint gameID, string localVersion)
    {
        // TODO
        yield break;
    }
    #endregion

    /// <summary>
    /// 打开VIP界面
    /// </summary>
    public void OnBtnVIP()
    {
        GameObject vip = (GameObject)Instantiate(Resources.Load("Prefab/Hall/Hall_VIP"));
        vip.transform.parent = Loading.Instance.Parent_SecondUI;
        vip.transform.localPosition = Vector3.zero;
        vip.transform.localScale = Vector3.one;
    }
}

/// <summary>
/// 用 WWW 下载中的一个游戏
/// </summary>
public class WWWDownLoader
{
    public WWW www;
    public int CurrentState = DownLoadState.DLS_Downloding;
    public bool IsNewInstall = true;
}
