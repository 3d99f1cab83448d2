/*
 * Picks a room for the rock-paper-scissors game, connects to it and switches the panels of its
 * room screen. Start copies the game's room list from HallManager and calls EnterShiTouGameRoom,
 * which sorts the rooms by real players and hands one to EnterGameRoom. EnterGameRoom checks the
 * money limits, builds the server addresses and calls ConnectRoomServer. Each room that is tried,
 * or that has no address, is removed from AllRoomList, so retries walk through the rooms that are
 * left; an empty list leads to a new list request with a bounded retry count. Three toggles show
 * one of four child panels at a time, and exit closes the room socket and restores the hall UI.
 */
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using ShitouJianDaobu;


public class UIRoom_ShiTou : MonoBehaviour
{
    private UIButton mUIBtn_Exit;
    private UIButton mUIBtn_Set;        //游戏主场景的菜单按钮

    private UIToggle UIToggle_LeiTai;        //擂台
    private UIToggle UIToggle_BaiLei;        //摆擂
    private UIToggle UIToggle_ZhanJi;        //战绩
    /// <summary>
    /// Working copy of the room list; rooms are removed from it as they are tried, so it shrinks
    /// across retries.
    /// </summary>
    private List<RoomInfo> AllRoomList = new List<RoomInfo>();

    [NonSerialized]
    public UIBaiLei BaiLeiManager;
    [NonSerialized]
    public UIBaiLeiSuccess BaiLeiSuccessManager;
    [NonSerialized]
    public UILeiTaiList LeiTaiListManager;
    [NonSerialized]
    public UIZhanjiList ZhanJiListManager;


    /// <summary>
    /// Set in Awake to the latest instance, so other code reaches this screen through it.
    /// </summary>
    public static UIRoom_ShiTou Instance;
    /// <summary>
    /// Incremented on each retry prompt; the retry offer is shown while it is 0, 1 or 2, so at most
    /// three retries happen before the exit prompt.
    /// </summary>
    private int mConnectCount = 0;//一共点击4次 如果没有链接到房间  就退出 

    void Awake()
    {
        Instance = this;
        Transform mTransform = null;
        // Each child is looked up by path and wired only if found; a missing child leaves its
        // field null.
        mTransform = transform.FindChild("Top/Toggle_LT");
        if (mTransform)
        {
            UIToggle_LeiTai = mTransform.GetComponent<UIToggle>();
            EventDelegate.Set(UIToggle_LeiTai.onChange, OnToggleChange);
        }
        mTransform = transform.FindChild("Top/Toggle_BL");
        if (mTransform)
        {
            UIToggle_BaiLei = mTransform.GetComponent<UIToggle>(); 
            EventDelegate.Set(UIToggle_BaiLei.onChange, OnToggleChange);
        }
        mTransform = transform.FindChild("Top/Toggle_ZJ");
        if (mTransform)
        {
            UIToggle_ZhanJi = mTransform.GetComponent<UIToggle>(); 
            EventDelegate.Set(UIToggle_ZhanJi.onChange, OnToggleChange);
        }
        mTransform = transform.FindChild("Top/Button_Back");
        if (mTransform)
        {
            mUIBtn_Exit = mTransform.GetComponent<UIButton>();  
            EventDelegate.Set(mUIBtn_Exit.onClick, OnBtnExitPress);
        }
        mTransform = transform.FindChild("Top/Button_Set");
        if (mTransform)
        {
            mUIBtn_Set = mTransform.GetComponent<UIButton>();  
            EventDelegate.Set(mUIBtn_Set.onClick, OnBtnSetPress);
        }
        mTransform = transform.FindChild("BL_Team");
        if (mTransform)
        {
            BaiLeiManager = mTransform.gameObject.GetComponent<UIBaiLei>();
        }
        mTransform = transform.FindChild("BLJG_Team");
        if (mTransform)
        {
            BaiLeiSuccessManager = mTransform.gameObject.GetComponent<UIBaiLeiSuccess>();
        }
        mTransform = transform.FindChild("LTList");
        if (mTransform)
        {
            LeiTaiListManager = mTransform.gameObject.GetComponent<UILeiTaiList>();
        }
        mTransform = transform.FindChild("ZJList");
        if (mTransform)
        {
            ZhanJiListManager = mTransform.gameObject.GetComponent<UIZhanjiList>();
        }
    }


    void Start()
    {
       // Copies the list so removing tried rooms leaves the hall's own list unchanged.
       AllRoomList = new List<RoomInfo>(HallManager.DicGameRoomList[ConfigInfo.ShiTouJianDaoBuGameID]);

        EnterShiTouGameRoom();
    }


    void OnEnable()
    {
        ShitouJianDaobu.UIFunction.mono = this;
    }

    public void SetToggle3()
    {
        // Clears the other two toggles before setting the record toggle; each value change fires
        // OnToggleChange, which ends with only the record panel visible.
        UIToggle_BaiLei.value = false; 
        UIToggle_LeiTai.value = false; 
        UIToggle_ZhanJi.value = true;
    }



    void EnterShiTouGameRoom()//选择一个合适的房间
    {
        if (AllRoomList.Count <= 0)
        {
            Debug.LogError("  房间为空，加入失败！CurrentGameID:" + HallManager.CurrentGameID);
            // Asks the hall for a fresh list; the retry callback re-reads DicGameRoomList only
            // when the user confirms, so it finds rooms only if the reply has arrived by then.
            HallManager.Instance.RequestRoomListByGameID(ConfigInfo.ShiTouJianDaoBuGameID);
            if (mConnectCount <= 2)
            {
                mConnectCount++;
                Loading.Instance.ShowBoxMsg("与服务器失去连接了，即将重新连接。", () =>
                {
                    AllRoomList = new List<RoomInfo>(HallManager.DicGameRoomList[ConfigInfo.ShiTouJianDaoBuGameID]);
                    EnterShiTouGameRoom();
                }, true);
            }
            else
            {
                // Once the retries are used up, the box's callback is OnBtnExitPress, which
                // returns the user to the hall.
                Loading.Instance.ShowBoxMsg("完全联系不上服务器，请重新检查一下网络吧。", OnBtnExitPress, true);
            }
        }
        else
        {
            // Sorts in descending order of real players, that is uPeopleCount minus uVirtualUser.
            AllRoomList.Sort((left, right) => (right.uPeopleCount - right.uVirtualUser).CompareTo(left.uPeopleCount - left.uVirtualUser));
            RoomInfo currentSelectRoom = null;

            UInt32 tempPlayercounter = 0;
            // Takes the first room with at most 90 real players; if none qualifies, the loop ends
            // on the last and least-filled room. For real counts 120, 95, 60 and 30 it picks the
            // room with 60.
            for (int i = 0; i < AllRoomList.Count; i++)
            {
                currentSelectRoom = AllRoomList[i];
                tempPlayercounter = currentSelectRoom.uPeopleCount - currentSelectRoom.uVirtualUser;
                if (tempPlayercounter <= 90)
                {
                    break;
                }
            }

            EnterGameRoom(currentSelectRoom);
        }
    }



    /// <summary>
    /// 从房间列表界面发起的加入房间的事件
    /// </summary>
    /// <param name="roomInfo"></param>
    public void EnterGameRoom(RoomInfo roomInfo)
    {
        if (CommonBase._MyUserInfo.iMoney < roomInfo.iLessMoney2Enter)
        {
            Debug.LogError(" CommonBase._MyUserInfo.iMoney < roomInfo.iLessMoney2Enter iMoney:"+CommonBase._MyUserInfo.iMoney+"  iLessMoney2Enter:"+roomInfo.iLessMoney2Enter);
            // Failing the lower limit sends the user back to the hall through OnBtnExitPress
            // instead of trying another room.
            Loading.Instance.ShowBoxMsg("您身上的" + CommonManager.GetMoneyName() + "少于进入限制" + roomInfo.iLessMoney2Enter, OnBtnExitPress, true);
            return;
        }
        // The upper limit is enforced only when iMaxMoney2Enter is above 1 and above
        // iLessMoney2Enter. With limits 100 and 10000, a user with 20000 is refused; a room whose
        // maximum is 0 or 1 has no cap.
        if (CommonBase._MyUserInfo.iMoney > roomInfo.iMaxMoney2Enter && roomInfo.iMaxMoney2Enter > 1)//iMaxMoney2Enter>1 和iMaxMoney2Enter > iLessMoney2Enter 说明是有额度的
        {
            if (roomInfo.iLessMoney2Enter < roomInfo.iMaxMoney2Enter)
            {
                Debug.LogError("你身上的" + CommonManager.GetMoneyName() + CommonBase._MyUserInfo.iMoney+"超过了房间限制"+roomInfo.iMaxMoney2Enter+ "，请去更高级的场次过瘾吧！");
                Loading.Instance.ShowBoxMsg("你身上的" + CommonManager.GetMoneyName() + CommonBase._MyUserInfo.iMoney + "超过了房间限制" + roomInfo.iMaxMoney2Enter + "，请去更高级的场次过瘾吧！", OnBtnExitPress, true);
                return;
            }
        }
        List<ServerAddress> tempAddressList = new List<ServerAddress>();
        // Reads up to ten proxy IPs from szProxySrvIP, so a non-null array needs at least ten
        // entries; zero entries are skipped, and every address shares uServicePort.
        for (int i = 0; i < 10; i++)
        {
            if (roomInfo.szProxySrvIP != null && roomInfo.szProxySrvIP[i] != 0)
            {
                // Each numeric entry is turned into its bytes and then into an IP string, which
                // IPAddress.Parse reads back.
                string tempAddress = NetController.Instance.ZServerManager.ZServerSocket.GetIPByBytes(BitConverter.GetBytes(roomInfo.szProxySrvIP[i]));
                int port = (int)roomInfo.uServicePort;

                Debug.Log("w服务器的IP serverIP:=" + tempAddress + "  端口 port:=" + port + " uRoomID:" + roomInfo.uRoomID);
                ServerAddress serverAddress = new ServerAddress();
                serverAddress.ServerIPAddress = IPAddress.Parse(tempAddress);
                serverAddress.ServerPort = port;
                tempAddressList.Add(serverAddress);
            }
        }
        if (tempAddressList.Count > 0)
        {
            // The address list and CurrentRoomInfo must be set before ConnectRoomServer, which
            // connects to CurrentRoomInfo.ServerAddressList.
            roomInfo.ServerAddressList = tempAddressList;
            NetWServer.Instance.CurrentRoomInfo = roomInfo;
            // Removing the room means a later retry from the timeout box chooses a different room.
            AllRoomList.Remove(roomInfo);
            ConnectRoomServer();
        }
        else
        {
            // A room without usable addresses is dropped and selection runs again; when the list
            // runs empty, this ends in the retry path.
            AllRoomList.Remove(roomInfo);
            EnterShiTouGameRoom();
            Debug.LogError("加入房间失败，没有房间！");
        }
    }


    /// <summary>
    /// 开始连接房间服务器
    /// </summary>
    public void ConnectRoomServer()
    {
        // Shows a loading box with 9 as its timeout argument; on timeout, the callback offers to
        // run EnterShiTouGameRoom again, which picks from the rooms still left.
        Loading.Instance.ShowLoadingMsg("登录房间服务器中", "登陆房间服务器超时，请检查你的网络是否良好！", 9, delegate
        {
            Loading.Instance.ShowBoxMsg("登陆房间服务器超时，请检查你的网络是否良好，是否重新加载？", () =>
            {
                EnterShiTouGameRoom();
            }, false);
        });
        // Replaces any virtual desk config left from an earlier room before connecting.
        NetWServer.Instance.BJLVirtualDeskCfg = new MSG_GR_GAME_BJL_VIRTUAL_DESK();
        NetController.Instance.Test_ConnectServer(NetWServer.Instance.CurrentRoomInfo.ServerAddressList, ServerTypes.W_SERVER);
    }


    public void GetShiTouJianDaoConfig()  //摆擂界面显示的时候就发配置过来   玩家摆擂成功后就响应 手型消息 就显示胜利界面
    {
        // Only sends the request, and nothing here waits for the reply;
        // ShowShiTouJianDaoConfigInfo is the hook that pushes the config into the BaiLei panel.
        NetWServer.Instance.WServerSocket.SendData(NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GET_JIANDAO_CONFIG, 0);
        Debug.Log(" GetShiTouJianDaoConfig 获取石头剪刀布的配置");
    }

    public void GetZhanjiList()
    {
        // Clears the history before requesting it, so the list holds only what arrives after this
        // request; UIZhanjiList.RefreshSInfo pages through this list.
        ShitouJianDaobu.DataMgr.Inistance.HistoryList.Clear();
        NetWServer.Instance.WServerSocket.SendData(NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GET_JIANDAO_RECORD, 0);  
    }

    public void GetLeiTaiList()
    {
    }

    public void ShowShiTouJianDaoConfigInfo()
    {
        if (BaiLeiManager)
        {
            BaiLeiManager.ShowInfo();
        }
    }


    public void ShowLoadingMsg()
    {
        Loading.Instance.ShowLoadingMsg("正在加载数据", "加载超时！");
    }


    public void HideLoadingMsg()
    {
        Loading.Instance.HideLoadingMsg();
    }

    public void ShowBLSuccess()
    {
        // Hides every panel first, so only the success panel is left showing.
        SetAllTeamDisable();
        // Counts successful BaiLei setups in PlayerPrefs under Key_TodayBLCount, starting from 0
        // when the key is missing; a stored 2 becomes 3.
        int todayBLCount = CommonManager.GetIntPlayerPrefs(ConfigInfo.Key_TodayBLCount, 0);
        todayBLCount++;
        PlayerPrefs.SetInt(ConfigInfo.Key_TodayBLCount, todayBLCount);
        if (BaiLeiSuccessManager)
        {
            BaiLeiSuccessManager.gameObject.SetActive(true);
            BaiLeiSuccessManager.ShowInfo();
        }
    }


    void OnToggleChange()  //互斥了
    {
        // Every change hides all panels, then shows the panel of the first toggle found on,
        // checked in the order BaiLei, LeiTai, ZhanJi; with none on, all stay hidden.
        SetAllTeamDisable();
        if (UIToggle_BaiLei.value == true)
        {
            if (BaiLeiManager)
            {
                BaiLeiManager.gameObject.SetActive(true);
            }
        }
        else if (UIToggle_LeiTai.value == true)
        {
            GetLeiTaiList();
            if (LeiTaiListManager)
            {
                LeiTaiListManager.gameObject.SetActive(true);
            }
        }
        else if(UIToggle_ZhanJi.value == true)
        {
            // Record data is requested before the panel is shown, and the history list is cleared
            // at once.
            GetZhanjiList();
            if (ZhanJiListManager)
            {
                ZhanJiListManager.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Each panel is checked for null because Awake assigns a panel only when its child exists.
    /// </summary>
    public void SetAllTeamDisable()
    {
        if (BaiLeiManager)
        {
            BaiLeiManager.gameObject.SetActive(false);
        }
        if (LeiTaiListManager)
        {
            LeiTaiListManager.gameObject.SetActive(false);
        }
        if (ZhanJiListManager)
        {
            ZhanJiListManager.gameObject.SetActive(false);
        }
        if (BaiLeiSuccessManager)
        {
            BaiLeiSuccessManager.gameObject.SetActive(false);
        }
    }



    public void OnBtnExitPress()
    {
        // Closes the room socket only when it is connected, then destroys this screen and
        // reactivates the hall, its game manager and, if present, the hall chat.
        if (NetWServer.Instance.WServerSocket.IsConnect)
        {
            NetWServer.Instance.WServerSocket.CloseSocket(true);
        }
        Loading.Instance.DestroyGameObject(gameObject);

        HallUIManager.Instance.gameObject.SetActive(true);
        HallUIManager.Instance.UIGameManager.gameObject.SetActive(true);
        if (HallUIManager.Instance.UIHallChatManager != null) 
        {
           HallUIManager.Instance.UIHallChatManager.gameObject.SetActive(true);
        }
        
    }

    void OnBtnSetPress()
    {     
        ShitouJianDaobu.UIFunction.LoadGameSet();   
    }
}
