/*
 * Runs the lobby side of the client. It logs in over the Z server connection, caches the game
 * list, room lists, level tables, VIP data and prop counts in static fields, and turns server
 * replies into UI updates and note messages. HandleData receives incoming messages: it switches on
 * the main ID and hands each group to a Handle_ method, which then branches on the assistant ID
 * and the handle code. Login runs in order: Handle_MDM_CONNECT sends the account login,
 * Handle_MDM_GP_LOGON stores the user and builds the hall UI, and OnRequestServerInfo can then
 * fetch lobby data. OnLoadLoginScene closes every connection, destroys the hall UI and calls Init,
 * so the next login starts with empty caches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using mellevia;
using LitJson;

public class HallManager : CommonBase
{
    /// <summary>
    /// Room lists keyed by a game's uNameID. An entry must exist before that game's room reply
    /// arrives, because Handle_MDM_GP_LIST indexes the dictionary directly. OnRequestServerInfo
    /// also uses an empty dictionary as the signal to request the game list again.
    /// </summary>
    public static Dictionary<uint, List<RoomInfo>> DicGameRoomList = new Dictionary<uint, List<RoomInfo>>();
    /// <summary>
    /// Filled in chunks by Handle_MDM_GP_LIST and sorted only once the final chunk arrives. Until
    /// Init replaces it, every chunk is appended, so a repeated request would duplicate entries.
    /// </summary>
    public static List<ComNameInfo> GameList = new List<ComNameInfo>();
    /// <summary>
    /// The three level tables below are appended to by Handle_MDM_GR_LEVEL and cleared by Init. An
    /// empty LevelItemList makes OnRequestServerInfo request the level data again.
    /// </summary>
    public static List<MSG_LEVEL_ITEM> LevelItemList = new List<MSG_LEVEL_ITEM>();
    public static List<MSG_LEVEL_REWARDITEM> LevelRewardItemList = new List<MSG_LEVEL_REWARDITEM>();
    public static List<MSG_LEVEL_RELATE_GRADE_ITEM> LevelGradeItemList = new List<MSG_LEVEL_RELATE_GRADE_ITEM>();
    /// <summary>
    /// Holds one entry per prop ID for the current user. GetMyPropInfo replaces an entry and drops
    /// it when the hold count reaches zero. Init does not reset this list.
    /// </summary>
    public static List<PropBagInfo> MyPropBagInfoList = new List<PropBagInfo>();
    public static List<ChatMessage> ChatMessageList = new List<ChatMessage>();
    /// <summary>
    /// Broadcast messages shown in the chat panel. AddLabaMessage removes the oldest entry once ten
    /// are held, so the list never grows past ten.
    /// </summary>
    public static List<ChatMessage> LabaMessageList = new List<ChatMessage>();

    public static UnReadEmailNotify EmaiNotify;           //获取未读邮件条数
    /// <summary>
    /// Replaced as a whole by each VIP info reply (assistant ID 19). The gold and diamond gift
    /// branches set status flags on it after a successful claim.
    /// </summary>
    public static MSG_S_REFRASH_VIP_INFO_RSP RefrashVIPInfo;        //获取VIP 礼包信息
    public static MSG_MONEY_TRANS_CONFIG MONEY_TRANS_CONFIG;            //转账配置表
    /// <summary>
    /// Cache for the Instance property, which fills it with FindObjectOfType on first access.
    /// </summary>
    private static HallManager myInstance;
    [System.NonSerialized]
    public UIHallLogin m_UIHallLogin;
    [System.NonSerialized]
    public HallUIManager m_HallUIManager;

    /// <summary>
    /// Connection flags. Init clears HasConnectBServer and IsLoadingFinish but not
    /// HasConnectBServerSuccess, so a finished B server connection stays recorded across logouts.
    /// </summary>
    public static bool HasConnectBServer = false;
    public static bool HasConnectBServerSuccess = false;
    public static bool IsLoadingFinish = false;

    public static List<PRIVILEGE_ITERM> PrivilegeItemList = new List<PRIVILEGE_ITERM>();
    public static List<VIPVirtualPeople> VIPVirtualPeopleList = new List<VIPVirtualPeople>();

    public static List<ImageNotice> ImageNoticeList = new List<ImageNotice>();
    public static List<WordNotice> WordNoticeList = new List<WordNotice>();

    /// <summary>
    /// Replaced by the reply to the request that OnRequestServerInfo sends only for a user whose
    /// iMasterPower is 1.
    /// </summary>
    public static List<GetControlGameList> ControlGameList = new List<GetControlGameList>();

    [System.NonSerialized]
    public int ChatID;
    public static int MaxRankNum = 10;
    /// <summary>
    /// The array length is taken from MaxRankNum when the type is initialised. Changing MaxRankNum
    /// later does not resize this array.
    /// </summary>
    public static MSG_GR_RS_RANKING[] RankInfoArrays = new MSG_GR_RS_RANKING[MaxRankNum] ;
    public static List<MSG_MAQ_MSG> MaqMsgList = new List<MSG_MAQ_MSG>();

    /// <summary>
    /// Reset by Init together with the other per-login flags.
    /// </summary>
    public static bool HasGetUserSignature = false;

    public static bool IsAutoLogin = false;

    /// <summary>
    /// Reset to 0 by Init; it is not read or written anywhere else in this class.
    /// </summary>
    public static uint CurrentGameID = 0;

    public static int RegisterPrevious = 0;

    /// <summary>
    /// PlayerPrefs keys. Awake reads the auto-login and remember-password flags as ints, where 1
    /// means true. Handle_MDM_GP_LOGON writes the remember flag and the encrypted list of saved
    /// names and passwords.
    /// </summary>
    public static readonly string Key_LoginName = "key_loginname";
    public static readonly string Key_Password = "key_password";
    public static readonly string Key_RememberPass = "key_rememberpass";
    public static readonly string Key_AutoLogin = "key_autologin";
    public static readonly string Key_UserNamePWDList = "key_usernamepwdlist";


    /// <summary>
    /// Handle_MDM_CONNECT sends these two values as the account login once the Z server connection
    /// is accepted, so they must be set before connecting. Handle_MDM_GP_LOGON uses them as the key
    /// and value saved in DicUserNamePwd.
    /// </summary>
    public static string LoginName;
    public static string Password;
    public static bool IsRememberPass;
    /// <summary>
    /// Currency index used only to name the currency in the "not enough" purchase message; 0, 1 and
    /// 2 have names in GetMoneyTypeName. Init resets it to 0.
    /// </summary>
    public static int MoneyType = 0;
    /// <summary>
    /// Saved account names mapped to passwords. A value is empty when the user logged in without
    /// remembering the password. The order of entries decides the order written to PlayerPrefs.
    /// </summary>
    public static Dictionary<string, string> DicUserNamePwd = new Dictionary<string, string>();

    /// <summary>
    /// Set only by QuitGame. Once true, OnApplicationQuit stops cancelling the quit and stops
    /// showing the exit dialog.
    /// </summary>
    private bool IsQuitGame;

    /// <summary>
    /// Reads the stored flags before any login code runs. A missing key yields the default 0, so
    /// both flags start false on a first run.
    /// </summary>
    void Awake()
    {
        IsAutoLogin = CommonManager.GetIntPlayerPrefs(Key_AutoLogin, 0) == 1;
        IsRememberPass = CommonManager.GetIntPlayerPrefs(Key_RememberPass, 0) == 1;
    }

    /// <summary>
    /// Replaces most cached lobby collections with new empty ones and clears the per-login flags,
    /// so the next login requests fresh data. MyPropBagInfoList, the chat lists, DicUserNamePwd and
    /// HasConnectBServerSuccess are left as they are.
    /// </summary>
    public void Init()
    {
        DicGameRoomList = new Dictionary<uint, List<RoomInfo>>();
        GameList = new List<ComNameInfo>();
        LevelItemList = new List<MSG_LEVEL_ITEM>();
        LevelRewardItemList = new List<MSG_LEVEL_REWARDITEM>();
        LevelGradeItemList = new List<MSG_LEVEL_RELATE_GRADE_ITEM>();
        HasConnectBServer = false;
        PrivilegeItemList = new List<PRIVILEGE_ITERM>();
        VIPVirtualPeopleList = new List<VIPVirtualPeople>();
        MaqMsgList = new List<MSG_MAQ_MSG>();

        HasGetUserSignature = false;
        IsLoadingFinish = false;

        ControlGameList = new List<GetControlGameList>();
        CurrentGameID = 0;

        RegisterPrevious = 0;

        MoneyType = 0;

    }

    //登陆界面
    public void OnLoadLoginScene()
    {
        //登陆场景
        if (m_UIHallLogin == null)
        {
            // The new login object is not stored here; m_UIHallLogin stays null until other code
            // assigns it.
            GameObject temp = Instantiate(Resources.Load("Prefab/Login/Login_Group")) as GameObject;
            temp.transform.parent = Loading.Instance.Parent_HallUI;
            temp.transform.localPosition = Vector3.zero;
            temp.transform.localScale = Vector3.one;
        }

        //关闭一切网络链接
        if (NetZServer.Instance.ZServerSocket.IsConnect)
        {
            // Each connection is closed only if it reports being connected, so calling this method
            // with nothing open only performs the UI teardown.
            NetZServer.Instance.ZServerSocket.CloseSocket(true);                      //主群服务器停止心跳
        }
        if (NetWServer.Instance.WServerSocket.IsConnect)
        {
            NetWServer.Instance.WServerSocket.CloseSocket(true);                      //主WEB服务器停止心跳
        }
        if (SocketServer.Instance.IsClientConnect)                                //Socket服务
        {
            SocketServer.Instance.CloseSocket();
        }
        if (FamilyServer.Instance.IsClientConnect)                                //家族系统服务
        {
            // The hide request is sent before the socket is closed; if the order were reversed,
            // the family side would never receive it. A btShow of 2 is the value this class sends
            // whenever it closes the family connection.
            SFAMILY_IPC_SHOW_FG_MAIN hideFamily = new SFAMILY_IPC_SHOW_FG_MAIN();
            hideFamily.btShow = 2;
            FamilyServer.Instance.SendData<SFAMILY_IPC_SHOW_FG_MAIN>(hideFamily, 4294901762u, 3);          //告诉家族服务端 关闭
            FamilyServer.Instance.CloseSocket();                                                                          //关闭家族的socket连接
        }
        //停止检测版本号协程
        if (IsInvoking("InvokeCheckVersion"))
        {
            // Stops a pending version check scheduled by Handle_MDM_GP_LOGON, so it cannot fire
            // after the user has logged out.
            CancelInvoke("InvokeCheckVersion");
        }

        // Caches are cleared after the sockets close, so a late reply cannot refill them from the
        // old session before teardown.
        Init();

        for (int i = 0; i < Loading.Instance.Parent_SecondUI.childCount; i++)
        {
            // Destroy only marks each child, so the children are still counted while the loop runs
            // and no index is skipped.
            GameObject.Destroy(Loading.Instance.Parent_SecondUI.GetChild(i).gameObject);
        }
        //销毁游戏大厅脚本的实例
        if (m_HallUIManager != null)
        {
            if (m_HallUIManager.UIHallChatManager != null)
            {
                // The chat manager is destroyed on its own before the hall object, as its object
                // is handled separately from the hall root.
                Destroy(m_HallUIManager.UIHallChatManager.gameObject);
            }
            Destroy(m_HallUIManager.gameObject);
        }
        if (UIRoom_ShiTou.Instance != null)
        {
            Destroy(UIRoom_ShiTou.Instance.gameObject);
            // The static reference is cleared by hand, since Destroy alone leaves it pointing at
            // the destroyed component.
            UIRoom_ShiTou.Instance = null;
        }
        Loading.Instance.HideBoxMsg();
        Loading.Instance.HideLoadingMsg();

        // An open exit dialog or event panel from the hall session would otherwise stay on screen
        // over the login UI.
        UIExit exit = FindObjectOfType(typeof(UIExit)) as UIExit;
        if (exit != null)
        {
            Loading.Instance.DestroyGameObject(exit.gameObject);
        }
        
        UIHallCJ hallcj = FindObjectOfType(typeof(UIHallCJ)) as UIHallCJ;
        if (hallcj)
        {
            hallcj.OnCJClose();
        }
    }

    

    // Use this for initialization
    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {
        // The Escape key goes through the same path as a window close request, so it opens the
        // exit dialog instead of ending the app while the hall is shown.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnApplicationQuit();
        }
    }

    /// <summary>
    /// Decides whether a quit request goes through. With IsQuitGame set, nothing happens and the
    /// quit proceeds. Otherwise the base handling runs. While the hall UI exists, the quit is
    /// cancelled and a single exit dialog is shown under Parent_SystemBox; a second request does
    /// not create another dialog. Without the hall UI the quit is not cancelled.
    /// </summary>
    public override void OnApplicationQuit()
    {
        if (IsQuitGame)
        {

        }
        else
        {
            base.OnApplicationQuit();
            if (m_HallUIManager != null)
            {
                Application.CancelQuit();

                UIExit exit = FindObjectOfType(typeof(UIExit)) as UIExit;
                if (exit == null)
                {
                    GameObject temp = Instantiate(Resources.Load("Prefab/Hall/Hall_Exit")) as GameObject;
                    temp.transform.parent = Loading.Instance.Parent_SystemBox;
                    temp.transform.localPosition = Vector3.zero;
                    temp.transform.localScale = Vector3.one;
                }
            }

        }
    }


    /// <summary>
    /// Marks the quit as intended, so OnApplicationQuit no longer cancels it. It then tells the
    /// family process to hide and closes that socket before closing the window.
    /// </summary>
    public void QuitGame()
    {
        IsQuitGame = true;

        if(FamilyServer.Instance != null && FamilyServer.Instance.IsClientConnect)
        {
            SFAMILY_IPC_SHOW_FG_MAIN hideFamily = new SFAMILY_IPC_SHOW_FG_MAIN();
            hideFamily.btShow = 2;
            // Unlike OnLoadLoginScene, this path also zeroes the show position in the hide
            // request.
            hideFamily.iShowPosX = 0;
            hideFamily.iShowPosY = 0;
            FamilyServer.Instance.SendData<SFAMILY_IPC_SHOW_FG_MAIN>(hideFamily, 4294901762u, 3);          //告诉家族服务端 关闭
            FamilyServer.Instance.CloseSocket();                                                                          //关闭家族的socket连接
        }
        CommonManager.CloseWindow();
    }

    /// <summary>
    /// 检测是否已经连接游戏大厅B服务器
    /// </summary>
    public bool CheckIsLoginBServer()
    {
        // Returns false and starts a connection attempt when the B server is not yet connected;
        // the caller is expected to retry after ConnectBServerSuccess sets the flag. Each false
        // result starts another attempt.
        if (!HasConnectBServerSuccess)
        {
            ConnectBServer();
            return false;
        }
        else
        {
            return true;
        }
    }

    public void ConnectBServer()
    {
        // The loading message shows the timeout text if no connection is made.
        // ConnectBServerSuccess hides it.
        Loading.Instance.ShowLoadingMsg("正在选择最优服务器", "选择服务器超时，请检查你的网络是否连接或者网络是否良好。");
        Debug.Log("连接B服务器 BServerAddressList.Count:" + ConfigInfo.BServerAddressList.Count);
        for (int i = 0; i < ConfigInfo.BServerAddressList.Count; i++)
        {
            Debug.Log("  ServerIPAddress:" + ConfigInfo.BServerAddressList[i].ServerIPAddress.ToString() + "  ServerPort:" + ConfigInfo.BServerAddressList[i].ServerPort);
        }
        // The whole address list is handed over, and NetController picks the server to use.
        NetController.Instance.Test_ConnectServer(ConfigInfo.BServerAddressList, ServerTypes.B_SERVER);
    }

    public void ConnectBServerSuccess()
    {
        Debug.Log("连接B服务器成功");
        // The update check runs before the flag is set, so CheckIsLoginBServer still reports false
        // while the check starts.
        Loading.Instance.CheckIsNeedUpdate();
        Loading.Instance.HideLoadingMsg();
        HasConnectBServerSuccess = true;
    }


    public void OnLoginWServerEvent()
    {
    }


    public void OnAccountLogin(string loginName, string pass)
    {
        // Builds and sends the account login over the Z server socket with main ID 100, assistant
        // ID 1. The reply arrives in Handle_MDM_GP_LOGON.
        MSG_GP_S_LogonByNameStruct logonmsg = new MSG_GP_S_LogonByNameStruct();
        if (ConfigInfo.IsHunFu)
        {
            // The area field holds the configured AreaID only when IsHunFu is set; otherwise it is
            // -1.
            logonmsg.gsqPs = ConfigInfo.AreaID;
        }
        else
        {
            logonmsg.gsqPs = -1;
        }
        // Fixed-size byte buffers: 61 bytes for the name, 50 for the password text, 64 for the
        // machine code and 128 for the unique identifier.
        logonmsg.szName = CommonManager.StringToByteArray(loginName, 61);

        string passString = string.Empty;

        byte[] bytes = CommonManager.EncryptPwd(pass);

        // Turns at most the first 16 bytes of EncryptPwd's output into two lowercase hex digits
        // each, giving at most 32 characters. For example, bytes 0x0A, 0xFF become "0aff". Shorter
        // output simply gives a shorter string.
        for (int i = 0; i < 16 && i < bytes.Length; i++)
        {
            passString += bytes[i].ToString("x2");
        }

        logonmsg.szMD5Pass = CommonManager.StringToByteArray(passString, 50);

        logonmsg.uRoomVer = NetConstDefine.DEV_HEIGHT_VERSION;
        logonmsg.szMathineCode = CommonManager.StringToByteArray(string.Empty, 64);
        logonmsg.TML_SN = CommonManager.StringToByteArray(WindowManager.GetUniqueIdentifier(), 128);

        Debug.LogError("发送登陆请求！！loginName:" + loginName);

        // The socket is reached through NetController here, while other requests use
        // NetZServer.Instance; both are called the Z server socket.
        NetController.Instance.ZServerManager.ZServerSocket.SendData<MSG_GP_S_LogonByNameStruct>(logonmsg, 100, 1);
    }

    public void OnRequestServerInfo()
    {
        //开启家族系统
        StartCoroutine(StartFamilyServer());
        FamilyServer.Instance.StartFHeartBeat();
        // Game and level lists are requested only while their caches are empty. After Init clears
        // them, the next call requests them again; otherwise repeated calls reuse the cached data.
        // The ranking, VIP and disconnect-info requests below are sent on every call.
        if (DicGameRoomList.Count <= 0)
        {
            Loading.Instance.ShowLoadingMsg("正在获取游戏列表", "获取游戏列表超时！");
            //获取房间列表
            NetController.Instance.ZServerManager.ZServerSocket.SendData(101, 1, 0u);
            NetController.Instance.ZServerManager.ZServerSocket.SendData(101, 5, 0u);
        }
        if (LevelItemList.Count <= 0)
        {
            Msg_LevelReq levelReq = new Msg_LevelReq();
            levelReq.iUserID = MyUserInfo.uiUserID;
            NetController.Instance.ZServerManager.ZServerSocket.SendData<Msg_LevelReq>(levelReq, 16777224, 1);
        }
        //获取荣耀榜数据
        MSG_GR_RC_RANKING_REQ rankingReqMsg = new MSG_GR_RC_RANKING_REQ();
        rankingReqMsg.iAreaID = ConfigInfo.AreaID;
        NetController.Instance.ZServerManager.ZServerSocket.SendData<MSG_GR_RC_RANKING_REQ>(rankingReqMsg, 117, 4);

        MSG_C_REFRASH_VIP_INFO_REQ refrashVIPInfo = new MSG_C_REFRASH_VIP_INFO_REQ();
        refrashVIPInfo.iUserID = MyUserInfo.uiUserID;
        NetController.Instance.ZServerManager.ZServerSocket.SendData<MSG_C_REFRASH_VIP_INFO_REQ>(refrashVIPInfo, 16777225, 18);

        MSG_C_GAME_NET_CUT_FINISH_INFO cutinfo = new MSG_C_GAME_NET_CUT_FINISH_INFO();
        cutinfo.iUserID = CommonBase._MyUserInfo.uiUserID;
        NetController.Instance.ZServerManager.ZServerSocket.SendData<MSG_C_GAME_NET_CUT_FINISH_INFO>(cutinfo, 16777266, 1);

        // The control game list is requested only for a user whose iMasterPower is 1. The reply is
        // handled under main ID 16777247, assistant ID 8, in HandleData.
        if (CommonBase._MyUserInfo.iMasterPower == 1)
        {
            GET_CONTROL_GAME_LIST conRp = new GET_CONTROL_GAME_LIST();
            conRp.userid = CommonBase._MyUserInfo.uiUserID;
            NetZServer.Instance.ZServerSocket.SendData<GET_CONTROL_GAME_LIST>(conRp, 16777247, 8);
        }

        //超级群英会
        UIHallCJMgr.Instance.ResquestCJConfig();
    }

    /// <summary>
    /// Starts the family system only if its client is not connected. It opens a listening port
    /// first, then launches the family executable next to the data folder with that port as a
    /// quoted argument. A failed launch is logged and not rethrown, so the coroutine ends normally
    /// with the port left listening.
    /// </summary>
    public IEnumerator StartFamilyServer()
    {
        yield return new WaitForEndOfFrame();
        if (!FamilyServer.Instance.IsClientConnect)                     //家族系统没启动
        {
            FamilyServer.Instance.StartListen();
            Debug.LogError("启动了家族系统 ListenPort:" + FamilyServer.Instance.ListenPort);

            try
            {
                System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(Application.dataPath + "/../Client_FamilyExe/fgFamilyGroupExe.exe", "\"" + FamilyServer.Instance.ListenPort.ToString() + "\"");
                System.Diagnostics.Process.Start(psi);
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex.ToString());
            }
        }
    }

    /// <summary>
    /// Routes each message by main ID. Most groups go to a dedicated handler; the disconnect info,
    /// currency exchange and control list replies are handled inline, and unknown main IDs fall
    /// through to the base class.
    /// </summary>
    public override void HandleData(NetMessageHead headStruct, byte[] mainMsg)
    {
        switch (headStruct.dwMainID)
        {
            case 1:
                Handle_MDM_CONNECT(headStruct, mainMsg);
                break;
            case 100:
                Handle_MDM_GP_LOGON(headStruct, mainMsg);
                break;
            case 16777225:
                Handle_MDM_GR_VIP(headStruct, mainMsg);
                break;
            case 101:
                Handle_MDM_GP_LIST(headStruct, mainMsg);
                break;
            case 121:
                Handle_MDM_GP_PLAYER_2_GM(headStruct, mainMsg);
                break;
            case 16777266:                                      //游戏断线信息
                Debug.LogError("  游戏断线信息 dwAssistantID:" + 1 + " dwHandleCode:" + headStruct.dwHandleCode);
                // Only a reply with assistant ID 1 and handle code 0 opens a window. An empty game
                // detail string selects the Hall_Cut_01 prefab, any other text selects
                // Hall_Cut_02, and the parsed struct is passed to its UICutInfo.
                if (headStruct.dwAssistantID == 1 && headStruct.dwHandleCode == 0)
                {
                    MSG_S_GAME_NET_CUT_FINISH_INFO cutinfo = DataParse.BytesToStruct<MSG_S_GAME_NET_CUT_FINISH_INFO>(mainMsg);
                    string gameDetail = CommonManager.TrimByteString(CommonManager.ByteArrayToString(cutinfo.szGameDetail));

                    Debug.LogError("   gameDetail:" + gameDetail);
                    string recoverWindow = string.Empty;
                    if (string.IsNullOrEmpty(gameDetail))
                    {
                        recoverWindow = "Prefab/Hall/Hall_Cut_01";
                    }
                    else
                    {
                        recoverWindow = "Prefab/Hall/Hall_Cut_02";
                    }
                    GameObject temp = Instantiate(Resources.Load(recoverWindow)) as GameObject;
                    temp.transform.parent = Loading.Instance.Parent_SecondUI;
                    temp.transform.localPosition = Vector3.zero;
                    temp.transform.localScale = Vector3.one;
                    temp.GetComponent<UICutInfo>().ShowCutInfo(cutinfo);
                }
                break;
            case 16777224:
                Handle_MDM_GR_LEVEL(headStruct, mainMsg);
                break;
            case 140:
                Handle_MDM_GP_PROP(headStruct, mainMsg);
                break;
            case 16777235:                                      //购买富贵豆
                Debug.LogError("  购买富贵豆返回  dwAssistantID:" + headStruct.dwAssistantID + "  dwHandleCode:" + headStruct.dwHandleCode);
                if (headStruct.dwAssistantID == 1)
                {
                    if (headStruct.dwHandleCode == 0)
                    {
                        MSG_BuyFuiGuiDou buyFGD = DataParse.BytesToStruct<MSG_BuyFuiGuiDou>(mainMsg);
                        // Treasure is reduced by the amount spent, while money is replaced with
                        // the server's total. For example, with 100 treasure and a reply of
                        // iTreasure 30 and iMoney 5000, the user ends with 70 treasure and 5000
                        // money.
                        CommonBase._MyUserInfo.iTreasure -= buyFGD.iTreasure;
                        CommonBase._MyUserInfo.iMoney = buyFGD.iMoney;
                        Loading.Instance.ShowNoteMsg("兑换成功！");
                        FlashUserInfo();
                        // Refreshes both the local hall display and the W server side copy of the
                        // user info.
                        NetWServer.Instance.FlashUserInfo();
                    }
                    else if (headStruct.dwHandleCode == 1)
                    {
                        Loading.Instance.ShowNoteMsg("兑换失败，元宝不足！");
                    }
                    else if (headStruct.dwHandleCode == 2)
                    {
                        Loading.Instance.ShowNoteMsg("兑换失败，生成订单失败！");
                    }
                    else if (headStruct.dwHandleCode == 3)
                    {
                        Loading.Instance.ShowNoteMsg("兑换失败，查找订单失败！");
                    }
                    else
                    {
                        Loading.Instance.ShowNoteMsg("兑换失败！");
                    }
                }
                break;
            case 16777247:            //超级玩家命令
                if (headStruct.dwAssistantID == 8)                  //获取控制游戏列表
                {
                    // Payloads shorter than 8 bytes are rejected. Otherwise the first 4 bytes are
                    // dropped and the rest is parsed as an array of GetControlGameList records.
                    if (mainMsg.Length < 8)
                    {
                        Debug.Log("超端游戏列表数据不正确");
                        return;
                    }
                    byte[] tempBytes = new byte[mainMsg.Length - 4];
                    for (int i = 0; i < tempBytes.Length; i++)
                    {
                        tempBytes[i] = mainMsg[i + 4];
                    }
                    ControlGameList = DataParse.ByteListToStructList<GetControlGameList>(tempBytes);
                }
                break;
            default:
                base.HandleData(headStruct, mainMsg);
                break;
        }
    }

    /// <summary>
    /// Handles VIP replies by assistant ID: privilege and virtual player lists (21 and 17), base
    /// VIP info (19), the privilege claim result (15), the gold gift (9) and the diamond gift (13).
    /// Other assistant IDs are ignored.
    /// </summary>
    void Handle_MDM_GR_VIP(NetMessageHead headStruct, byte[] mainMsg)
    {
        if (headStruct.dwAssistantID == 21)              //获取特权列表
        {
            // The leading Int32 count is only logged. The list length comes from how many records
            // fit in the remaining bytes.
            int amount = System.BitConverter.ToInt32(mainMsg, 0);
            byte[] tempBytes = new byte[mainMsg.Length - 4];
            for (int i = 4; i < mainMsg.Length; i++)
            {
                tempBytes[i - 4] = mainMsg[i];
            }
            PrivilegeItemList = DataParse.ByteListToStructList<PRIVILEGE_ITERM>(tempBytes);
            Debug.Log(" 接收VIP用户的特权列表模块 amount:" + amount + " PrivilegeItemList.Count:" + PrivilegeItemList.Count);
        }
        else if (headStruct.dwAssistantID == 19)       //刷新VIP基本信息
        {
            RefrashVIPInfo = DataParse.BytesToStruct<MSG_S_REFRASH_VIP_INFO_RSP>(mainMsg);
            // The VIP level is copied only when the reply belongs to the logged-in user;
            // RefrashVIPInfo is stored either way.
            if (RefrashVIPInfo.iUserID == MyUserInfo.uiUserID)
            {
                MyUserInfo.iVipLevel = RefrashVIPInfo.iVipLevel;
            }
            Debug.Log("获取vip信息  iVipLevel:" + RefrashVIPInfo.iVipLevel + " iLevelTreasure:" + RefrashVIPInfo.iLevelTreasure);
        }
        else if (headStruct.dwAssistantID == 17)              //获取虚拟人数列表
        {
            int amount = System.BitConverter.ToInt32(mainMsg, 0);
            byte[] tempBytes = new byte[mainMsg.Length - 4];
            for (int i = 4; i < mainMsg.Length; i++)
            {
                tempBytes[i - 4] = mainMsg[i];
            }
            VIPVirtualPeopleList = DataParse.ByteListToStructList<VIPVirtualPeople>(tempBytes);
            Debug.Log("获取虚拟人数列表  amount:" + amount + "  VIPVirtualPeopleList.Count:" + VIPVirtualPeopleList.Count);
        }
        else if (headStruct.dwAssistantID == 15)              //打开VIP特权
        {
            MSG_S_OPEN_VIP_RECIVESPREET_RSP openVipFeatureResult = DataParse.BytesToStruct<MSG_S_OPEN_VIP_RECIVESPREET_RSP>(mainMsg);

            // iResult 0 means success; any other value shows the failure text with the level taken
            // from the reply.
            if (openVipFeatureResult.iResult == 0)
            {
                Loading.Instance.ShowNoteMsg("恭喜你获得了VIP" + openVipFeatureResult.iVipLevel + "的全部特权物品！");
            }
            else
            {
                Loading.Instance.ShowNoteMsg("领取" + openVipFeatureResult.iVipLevel + "级别的VIP特权失败！");
            }
        }
        else if (headStruct.dwAssistantID == 9)
        {
            // The payload is a fixed result struct followed by reward records. A payload no longer
            // than the struct is rejected, so a reply with zero reward records is treated as an
            // error too.
            int openGoldLength = DataParse.GetStructLength<MSG_S_OPEN_VIP_GOLDSPREE_RSP>();
            if (mainMsg.Length <= openGoldLength)
            {
                Debug.LogError("打开黄金礼包返回结果错误！");
                return;
            }

            byte[] openGoldBytes = new byte[openGoldLength];
            byte[] rewardGoldBytes = new byte[mainMsg.Length - openGoldLength];
            // Splits the payload: the first openGoldLength bytes hold the result struct, and the
            // rest holds the reward records.
            System.Array.Copy(mainMsg, openGoldBytes, openGoldLength);
            System.Array.Copy(mainMsg, openGoldLength, rewardGoldBytes, 0, rewardGoldBytes.Length);

            MSG_S_OPEN_VIP_GOLDSPREE_RSP openGoldResult = DataParse.BytesToStruct<MSG_S_OPEN_VIP_GOLDSPREE_RSP>(openGoldBytes);
            if (openGoldResult.iResult == 0)
            {
                List<REWARD_GOLD_SPRESS_ITERM> rewardGoldList = DataParse.ByteListToStructList<REWARD_GOLD_SPRESS_ITERM>(rewardGoldBytes);
                // Marks the gold gift as claimed in the cached VIP info before the rewards are
                // applied.
                RefrashVIPInfo.ucGoldSpreeStatus = 1;
                string recivedMsg = string.Empty;
                for (int i = 0; i < rewardGoldList.Count; i++)
                {
                    recivedMsg += CommonManager.GetRawardByRewardType(rewardGoldList[i].iRewardType, rewardGoldList[i].iRewardAmount, rewardGoldList[i].iPropID);
                    // Reward type 1 goes to the bank, 2 to the exchange bill and 4 to treasure.
                    // Any other type appears only in the message text and changes no balance.
                    if (rewardGoldList[i].iRewardType == 1)
                    {
                        MyUserInfo.iBank += rewardGoldList[i].iRewardAmount;
                    }
                    else if (rewardGoldList[i].iRewardType == 2)
                    {
                        MyUserInfo.iExchangeBill += rewardGoldList[i].iRewardAmount;
                    }
                    else if (rewardGoldList[i].iRewardType == 4)
                    {
                        MyUserInfo.iTreasure += rewardGoldList[i].iRewardAmount;
                    }
                    else
                    {

                    }
                }
                if (recivedMsg.Length > 0)
                {
                    // Removes the final character of the joined reward text before it is shown; an
                    // empty text is left as it is.
                    recivedMsg = recivedMsg.Substring(0, recivedMsg.Length - 1);
                }
                Loading.Instance.ShowNoteMsg("领取黄金礼包成功！获得了" + recivedMsg);
                FlashUserInfo();
            }
            else
            {
                Loading.Instance.ShowNoteMsg("领取黄金礼包失败！");
            }
        }
        else if (headStruct.dwAssistantID == 13)              //领取钻石基金
        {
            MSG_S_OPEN_VIP_DIAMONDSPREE_RSP openVipFeatureResult = DataParse.BytesToStruct<MSG_S_OPEN_VIP_DIAMONDSPREE_RSP>(mainMsg);
            if (openVipFeatureResult.iResult == 0)
            {
                // On success the diamond gift is marked claimed, reward money is added and the
                // deducted treasure is subtracted. For example, 1000 money and 50 treasure with
                // iRewardMoney 200 and iDeductionTrearsure 20 become 1200 and 30.
                RefrashVIPInfo.ucDiamonSpreeStatus = 1;
                Loading.Instance.ShowNoteMsg("领取钻石礼包成功！");
                MyUserInfo.iMoney += openVipFeatureResult.iRewardMoney;
                MyUserInfo.iTreasure -= openVipFeatureResult.iDeductionTrearsure;
                FlashUserInfo();
            }
            else
            {
                Loading.Instance.ShowNoteMsg("领取钻石礼包失败！");
            }
        }
    }

    /// <summary>
    /// Handles prop replies: purchase results (3), single bag items (1) and three broadcast kinds
    /// (8, 7 and 10, passed on as types 1, 2 and 3).
    /// </summary>
    void Handle_MDM_GP_PROP(NetMessageHead headStruct, byte[] mainMsg)
    {
        Debug.LogError("@@@@@@   dwAssistantID:" + headStruct.dwAssistantID);
        if (headStruct.dwAssistantID == 3)           //购买道具
        {
            // The loading message is hidden for every purchase reply, including handle codes that
            // show no note.
            Loading.Instance.HideLoadingMsg();
            // Handle code 80 means success, 20 means not enough currency (named by MoneyType) and
            // 10 means general failure. Other codes show nothing.
            if (headStruct.dwHandleCode == 80)
            {
                MSG_PROP_S_GETPROP myPropItem = DataParse.BytesToStruct<MSG_PROP_S_GETPROP>(mainMsg);
                GetMyPropInfo(myPropItem);
                Loading.Instance.ShowNoteMsg("购买道具" + CommonManager.ByteArrayToString(myPropItem.szPropName) + "成功！");
            }
            else if (headStruct.dwHandleCode == 20)
            {
                Loading.Instance.ShowNoteMsg("购买失败，" + GetMoneyTypeName(MoneyType) + "不足！");
            }
            else if (headStruct.dwHandleCode == 10)
            {
                Loading.Instance.ShowNoteMsg("购买失败！");
            }
        }
        else if (headStruct.dwAssistantID == 1)              //获取背包里道具
        {
            // Each bag message carries one prop record. A parse failure is logged and skipped, so
            // the remaining bag messages are still processed.
            try
            {
                Debug.Log("   mainMsg.Length:" + mainMsg.Length + "  MSG_PROP_S_GETPROP.Length:" + DataParse.GetStructLength<MSG_PROP_S_GETPROP>());
                MSG_PROP_S_GETPROP myPropItem = DataParse.BytesToStruct<MSG_PROP_S_GETPROP>(mainMsg);
                GetMyPropInfo(myPropItem);
            }
            catch (System.Exception ex)
            {
                Debug.LogError("  获取个人道具 ex:" + ex.ToString());
            }
        }
        else if (headStruct.dwAssistantID == 8)
        {
            TAG_BOARDCAST broadMsg = DataParse.BytesToStruct<TAG_BOARDCAST>(mainMsg);
            AddLabaMessage(broadMsg, 1);
        }
        else if (headStruct.dwAssistantID == 7)
        {
            TAG_BOARDCAST broadMsg = DataParse.BytesToStruct<TAG_BOARDCAST>(mainMsg);
            AddLabaMessage(broadMsg, 2);
        }
        else if (headStruct.dwAssistantID == 10)
        {
            TAG_BOARDCAST broadMsg = DataParse.BytesToStruct<TAG_BOARDCAST>(mainMsg);
            AddLabaMessage(broadMsg, 3);
        }
    }

    /// <summary>
    /// Turns a broadcast into a chat entry and refreshes the chat panel. Messages tagged with a
    /// non-negative area that differs from ConfigInfo.AreaID are dropped; a negative area is
    /// accepted in every area.
    /// </summary>
    void AddLabaMessage(TAG_BOARDCAST msg, int labaType)
    {
        if (msg.iAreaID >= 0 && msg.iAreaID != ConfigInfo.AreaID)
        {
            Debug.LogError("  msg.iAreaID:" + msg.iAreaID + "  ConfigInfo.AreaID:" + ConfigInfo.AreaID);
            return;
        }
        ChatID++;
        ChatMessage messageData = new ChatMessage();
        messageData.ID = ChatID;
        messageData.LabaType = labaType;
        string labaTypeName = string.Empty;
        if (labaType == 1)
        {
            // When the sender is the current user, the matching counter is reduced by one to
            // reflect the prop spent. Types 1, 2 and 3 map to the small, big and super counters.
            if (msg.dwUserID == CommonBase._MyUserInfo.uiUserID)
            {
                CommonBase._MyUserInfo.smallLaba--;
            }
            labaTypeName = "[00c22e]【小喇叭】[-]";
        }
        else if (labaType == 2)
        {
            if (msg.dwUserID == CommonBase._MyUserInfo.uiUserID)
            {
                CommonBase._MyUserInfo.bigLaba--;
            }
            labaTypeName = "[00c22e]【大喇叭】[-]";
        }
        else if (labaType == 3)
        {
            if (msg.dwUserID == CommonBase._MyUserInfo.uiUserID)
            {
                CommonBase._MyUserInfo.superLaba--;
            }
            labaTypeName = "[00c22e]【超级喇叭】[-]";
        }
        // The text uses bracketed colour tags, each closed by [-], for the label, the sender name
        // and the message body.
        messageData.Message = labaTypeName + "[00c22e]" + CommonManager.TrimByteString(CommonManager.ByteArrayToString(msg.szUserName)) + ":[-][709cc3]" + CommonManager.ByteArrayToString(msg.szMessage) + "[-]";
        messageData.PropID = msg.nPropID;
        messageData.ReceiveTime = Time.time;
        messageData.SendUserName = CommonManager.ByteArrayToString(msg.szUserName);
        // Keeps at most ten entries: with ten already stored, the oldest is removed before the new
        // one is added.
        if (LabaMessageList.Count >= 10)
        {
            LabaMessageList.RemoveAt(0);
        }
        LabaMessageList.Add(messageData);

        if (m_HallUIManager != null && m_HallUIManager.UIHallChatManager != null)
        {
            m_HallUIManager.UIHallChatManager.ShowChatRecord();
            m_HallUIManager.UIHallChatManager.ShowLabaNum();
        }
    }

    /// <summary>
    /// Applies a prop record only when it belongs to the current user. Prop ID 1 sets bigLaba, 2
    /// sets smallLaba and 17 sets superLaba to the held count; other IDs update only the bag list.
    /// </summary>
    void GetMyPropInfo(MSG_PROP_S_GETPROP myPropItem)
    {
        if (myPropItem.dwUserID == CommonBase._MyUserInfo.uiUserID)
        {
            if (myPropItem.nPropID == 1)
            {
                CommonBase._MyUserInfo.bigLaba = myPropItem.nHoldCount;
            }
            else if (myPropItem.nPropID == 2)
            {
                CommonBase._MyUserInfo.smallLaba = myPropItem.nHoldCount;
            }
            else if (myPropItem.nPropID == 17)
            {
                CommonBase._MyUserInfo.superLaba = myPropItem.nHoldCount;
            }

            PropBagInfo tempInfo = CommonManager.PropBagInfoFormat(myPropItem);
            // Any existing entry with the same prop ID is removed first, so the bag keeps one
            // entry per prop. A hold count of zero or less leaves the prop removed.
            MyPropBagInfoList.RemoveAll(item => item.nPropID == tempInfo.nPropID);
            if (myPropItem.nHoldCount > 0)
            {
                MyPropBagInfoList.Add(tempInfo);
            }
            if (m_HallUIManager != null && m_HallUIManager.UIHallChatManager != null)
            {
                m_HallUIManager.UIHallChatManager.ShowLabaNum();
            }
        }
    }

    /// <summary>
    /// Maps 0, 1 and 2 to currency names. Any other value returns an empty string, which leaves a
    /// gap in the purchase failure message.
    /// </summary>
    public string GetMoneyTypeName(int type)
    {
        if (type == 0) return "游戏币";
        else if (type == 1) return "元宝";
        else if (type == 2) return "奖券";
        else return string.Empty;
    }

    /// <summary>
    /// Each level reply starts with an Int32 record count followed by that many fixed-size records.
    /// A reply is rejected unless the remaining bytes equal count times struct size; valid records
    /// are appended, never replacing earlier ones.
    /// </summary>
    void Handle_MDM_GR_LEVEL(NetMessageHead headStruct, byte[] mainMsg)
    {
        if (headStruct.dwAssistantID == 2)        //获取等级列表
        {
            int levelCount = System.BitConverter.ToInt32(mainMsg, 0);
            int levelItemStructLength = DataParse.GetStructLength<MSG_LEVEL_ITEM>();
            // For example, with a count of 3 and a 20-byte struct, the payload must be exactly 64
            // bytes (4 + 60). Any other length is logged and dropped.
            if ((mainMsg.Length - 4) != (levelItemStructLength * levelCount))
            {
                Debug.LogError("receive  ASS_LEVELLIST_RSP Error mainMsg.Length - 4 != levelItemStructLength * levelCount  mainMsg.Length:" + mainMsg.Length + " levelItemStructLength:" + levelItemStructLength + " levelCount:" + levelCount);
                return;
            }
            byte[] tempBytes = new byte[mainMsg.Length - 4];
            for (int i = 0; i < mainMsg.Length - 4; i++)
            {
                tempBytes[i] = mainMsg[i + 4];
            }

            List<MSG_LEVEL_ITEM> levelItemList = DataParse.ByteListToStructList<MSG_LEVEL_ITEM>(tempBytes);

            LevelItemList.AddRange(levelItemList);
            Debug.Log(" 等级列表响应  LevelItemList.Count:" + LevelItemList.Count);
        }
        else if (headStruct.dwAssistantID == 3)
        {
            // Same count-and-records check as the level list, applied to the reward records.
            int rewardCount = System.BitConverter.ToInt32(mainMsg, 0);
            int structLength = DataParse.GetStructLength<MSG_LEVEL_REWARDITEM>();
            if ((mainMsg.Length - 4) != (structLength * rewardCount))
            {
                Debug.LogError("receive  ASS_LEVELREWARD_RSP Error mainMsg.Length - 4 != structLength * rewardCount mainMsg.Length:" + mainMsg.Length + " structLength:" + structLength + " rewardCount:" + rewardCount);
                return;
            }
            byte[] tempBytes = new byte[mainMsg.Length - 4];
            for (int i = 0; i < mainMsg.Length - 4; i++)
            {
                tempBytes[i] = mainMsg[i + 4];
            }
            List<MSG_LEVEL_REWARDITEM> rewardItemList = DataParse.ByteListToStructList<MSG_LEVEL_REWARDITEM>(tempBytes);
            LevelRewardItemList.AddRange(rewardItemList);
            Debug.Log(" 等级奖励列表响应  LevelRewardItemList.Count:" + LevelRewardItemList.Count);
        }
        else if (headStruct.dwAssistantID == 5)
        {
            // Same count-and-records check, applied to the grade records.
            int count = System.BitConverter.ToInt32(mainMsg, 0);
            int structLength = DataParse.GetStructLength<MSG_LEVEL_RELATE_GRADE_ITEM>();
            if ((mainMsg.Length - 4) != (structLength * count))
            {
                Debug.LogError("receive  MSG_LEVEL_RELATE_GRADE_ITEM Error mainMsg.Length - 4 != structLength * rewardCount mainMsg.Length:" + mainMsg.Length + " structLength:" + structLength + " count:" + count);
                return;
            }
            byte[] tempBytes = new byte[mainMsg.Length - 4];
            for (int i = 0; i < mainMsg.Length - 4; i++)
            {
                tempBytes[i] = mainMsg[i + 4];
            }
            List<MSG_LEVEL_RELATE_GRADE_ITEM> rewardItemList = DataParse.ByteListToStructList<MSG_LEVEL_RELATE_GRADE_ITEM>(tempBytes);
            LevelGradeItemList.AddRange(rewardItemList);
            Debug.Log(" 等级级别名称列表响应  LevelRewardItemList.Count:" + LevelRewardItemList.Count);
        }
    }

    /// <summary>
    /// Only the feedback result (assistant ID 8) is handled. Handle codes 0 to 3 map to the
    /// success, too short, unknown user and failed messages; other codes show nothing.
    /// </summary>
    void Handle_MDM_GP_PLAYER_2_GM(NetMessageHead headStruct, byte[] mainMsg)
    {
        if (headStruct.dwAssistantID == 8)            //反馈建议
        {
            if (headStruct.dwHandleCode == 0)
            {
                Loading.Instance.ShowNoteMsg("反馈成功！");
            }
            else if (headStruct.dwHandleCode == 1)
            {
                Loading.Instance.ShowNoteMsg("建议信息太短，字符串长度最少为 10！");
            }
            else if (headStruct.dwHandleCode == 2)
            {
                Loading.Instance.ShowNoteMsg("没有发现此用户！");
            }
            else if (headStruct.dwHandleCode == 3)
            {
                Loading.Instance.ShowNoteMsg("反馈失败！");
            }
        }
    }

    void Handle_MDM_CONNECT(NetMessageHead headStruct, byte[] mainMsg)
    {
        // Assistant ID 1 is answered with a reply of main ID 1, assistant ID 1 to the Z server.
        // The connection counts as accepted only when 2 or 3 follows.
        if (headStruct.dwAssistantID == 1)
        {
            NetController.Instance.SendData(1, 1, ServerTypes.Z_SERVER);
        }
        else if (headStruct.dwAssistantID == 2 || headStruct.dwAssistantID == 3)
        {
            Debug.LogError("@@@@@  登陆Z服务器成功");
            Loading.Instance.HideLoadingMsg();
            // If a registration window is open, its register request is sent instead of the login.
            // Otherwise the stored LoginName and Password are sent through OnAccountLogin.
            UIRegist uiReg = FindObjectOfType(typeof(UIRegist)) as UIRegist;
            if (uiReg != null)
            {
                uiReg.SendRegisterMsg();
            }
            else
            {
                Loading.Instance.ShowLoadingMsg("正在登录账号", "登陆账号超时！");
                OnAccountLogin(HallManager.LoginName, HallManager.Password);
            }

            // The heartbeat starts after the login or register request, in both branches.
            NetController.Instance.ZServerManager.StartZHeartBeat();
        }
        else
        {
            Loading.Instance.HideLoadingMsg();
            // Any other assistant ID is a failure: handle code 2 means an unknown user; 3, 100 and
            // 101 share the wrong-password-or-locked text; anything else shows the general failure
            // box.
            if (headStruct.dwHandleCode == 2)
            {
                ShowBoxMsg("用户不存在！");
            }
            else if (headStruct.dwHandleCode == 3 || headStruct.dwHandleCode == 100 || headStruct.dwHandleCode == 101)
            {
                ShowBoxMsg("用户密码错误或被锁定！");
            }
            else
            {
                ShowBoxMsg("登录服务器失败！");
            }
        }
    }

    void Handle_MDM_GP_LOGON(NetMessageHead headStruct, byte[] mainMsg)
    {
        // The area and agency info (assistant ID 12) is checked with a separate if, independent of
        // the login result branches below.
        if (headStruct.dwAssistantID == 12)
        {
            MSG_GP_UserAreaInfo userAreaInfo = DataParse.BytesToStruct<MSG_GP_UserAreaInfo>(mainMsg);

            Debug.LogWarning("@@@@玩家地区 和代理信息  areaId:" + userAreaInfo.uAreaID + "    userAreaInfo.uAgencyID:" + userAreaInfo.uAgencyID + "    userAreaInfo.uRemain:" + userAreaInfo.uRemain);

            CommonBase._MyUserInfo.uAreaID = userAreaInfo.uAreaID;
            CommonBase._MyUserInfo.uAgencyID = userAreaInfo.uAgencyID;
            CommonBase._MyUserInfo.uRemain = userAreaInfo.uRemain;
        }

        // Login success: the result is copied into MyUserInfo, the hall UI is built if missing,
        // the credentials are saved, and follow-up requests are sent.
        if (headStruct.dwAssistantID == 5)
        {
            MSG_GP_R_LogonResult logonResult = DataParse.BytesToStruct<MSG_GP_R_LogonResult>(mainMsg);

            MyUserInfo.bBoy = logonResult.bBoy == 1;
            MyUserInfo.iMoney = logonResult.dwMoney;
            MyUserInfo.iBank = logonResult.dwBank;
            MyUserInfo.TML_SN = CommonManager.ByteArrayToString(logonResult.TML_SN);
            MyUserInfo.iTreasure = logonResult.dwTreasure;
            MyUserInfo.uiUserID = logonResult.dwUserID;
            Debug.LogError("处理面对面的登陆模块  @@@@@@@@  dwUserID:" + logonResult.dwUserID);
            MyUserInfo.iFascination = logonResult.dwFascination;
            MyUserInfo.iImageNO = logonResult.bLogoID;
            MyUserInfo.szNickName = CommonManager.ByteArrayToString(logonResult.nickName);
            MyUserInfo.szLoginID = CommonManager.ByteArrayToString(logonResult.szName);
            MyUserInfo.szMD5PassWord = logonResult.szMD5Pass;
            MyUserInfo.iExperience = logonResult.iExperience;
            MyUserInfo.iGameLevel = logonResult.iGameLevel;
            MyUserInfo.iExchangeBill = logonResult.iExchangeBill;
            MyUserInfo.szTitle = CommonManager.ByteArrayToString(logonResult.cTitle);
            MyUserInfo.iCutRoomID = logonResult.iCutRoomID;
            MyUserInfo.iMasterPower = logonResult.dwMasterPower;
            Debug.LogError("@@@@@@@@@@@@@  iMasterPower:" + MyUserInfo.iMasterPower);
            MyUserInfo.byNeedCertifyCellPhone = logonResult.byNeedCertifyCellPhone;
            MyUserInfo.iMaxExpVal = logonResult.iMaxLevelExp;
            MyUserInfo.iVipLevel = logonResult.iVipLevel;
            MyUserInfo.iVipFace = logonResult.iVipFace;
            MyUserInfo.iVipAnimation = logonResult.iVipAnimation;
            MyUserInfo.byCeritfiyFlag = logonResult.byCeritfiyFlag;
            MyUserInfo.byNeedCertifyCellPhone = logonResult.byNeedCertifyCellPhone;
            MyUserInfo.iUserCertifyMoney = logonResult.iUserCertifyMoney;
            MyUserInfo.iSignupMatchID = logonResult.iSignupMatchID;
            MyUserInfo.iSignupRoomID = logonResult.iSignupRoomID;
            MyUserInfo.iCurMatchID = logonResult.iCurMatchID;

            Debug.Log(" Login Accout Success   dwUserID:" + logonResult.dwUserID + "  nickName:" + CommonManager.ByteArrayToString(logonResult.nickName));

            // The hall UI is created only once. A later successful login reuses the existing
            // manager if it was not destroyed.
            if (m_HallUIManager == null)
            {
                GameObject temp = Instantiate(Resources.Load("Prefab/Hall/Hall_Group")) as GameObject;
                temp.transform.parent = Loading.Instance.Parent_HallUI;
                temp.transform.localPosition = Vector3.zero;
                temp.transform.localScale = Vector3.one;
                m_HallUIManager = temp.GetComponent<HallUIManager>();
            }
            if (m_UIHallLogin != null)
            {
                // The remember flag is taken from the login toggle, saved at once, and used just
                // below to decide whether the password is kept.
                IsRememberPass = m_UIHallLogin.UIToggle_RememberPass.value;
                PlayerPrefs.SetInt(Key_RememberPass, IsRememberPass ? 1 : 0);
                StartCoroutine(m_UIHallLogin.PlayInsertCoinAni());
            }
            string userPwd = string.Empty;
            // Without the remember flag an empty password is saved with the name, so the name
            // stays listed while the password does not.
            if (IsRememberPass)
            {
                userPwd = Password;
            }
            // The current name is removed and appended last, so it is the final item in the saved
            // list and the last key in the dictionary.
            if (DicUserNamePwd.ContainsKey(LoginName))
            {
                DicUserNamePwd.Remove(LoginName);
            }
            System.Text.StringBuilder userNamePwdStringBuilder = new System.Text.StringBuilder();
            foreach (var kvp in DicUserNamePwd)
            {
                // Writes entries as name&password separated by |, with the current login last and
                // no trailing separator. For example, a saved entry a/x plus login b without
                // remembering gives "a&x|b&", which is encrypted before it is stored.
                userNamePwdStringBuilder.Append(kvp.Key + "&" + kvp.Value + "|");
            }
            userNamePwdStringBuilder.Append(LoginName + "&" + userPwd);
            PlayerPrefs.SetString(Key_UserNamePWDList, CommonManager.Encrypt(userNamePwdStringBuilder.ToString()));
            // Add cannot hit a duplicate key here, because any earlier entry for this name was
            // removed above.
            DicUserNamePwd.Add(LoginName, userPwd);

            FlashUserInfo();

            // If CheckVersion.CheckSuccess is still false after 30 seconds, the version check
            // reports an error. OnLoadLoginScene cancels this timer on logout.
            Invoke("InvokeCheckVersion", 30.0f);
            //发送版本检验消息 
            NetZServer.Instance.ZServerSocket.SendData(99999, 1, CheckVersion.ClientVersion);
            //获取赠送记录
            MSG_C_GET_GIVE_MONEY_INFO GiveMoneyRecord = new MSG_C_GET_GIVE_MONEY_INFO();
            GiveMoneyRecord.iUserID = CommonBase._MyUserInfo.uiUserID;
            NetZServer.Instance.ZServerSocket.SendData<MSG_C_GET_GIVE_MONEY_INFO>(GiveMoneyRecord, 113, 3);
            //获取保存道具信息
            MSG_PROP_C_GETSAVED GetSavedProp = new MSG_PROP_C_GETSAVED();
            GetSavedProp.dwUserID = CommonBase._MyUserInfo.uiUserID;
            NetZServer.Instance.ZServerSocket.SendData<MSG_PROP_C_GETSAVED>(GetSavedProp, 140, 1);
            Loading.Instance.HideLoadingMsg();
        }
        else if (headStruct.dwAssistantID == 11)
        {
            // Registration result codes map to specific notes. Code 0 shows nothing, and unlisted
            // codes show the general registration failure.
            switch ((int)headStruct.dwHandleCode)
            {
                case 0:
                    break;
                case 1:
                    Loading.Instance.ShowNoteMsg("该用户名已存在，请重新输入！");
                    break;
                case 2:
                    Loading.Instance.ShowNoteMsg("用户名不能为空，请重新输入！");
                    break;
                case 3:
                    Loading.Instance.ShowNoteMsg("密码不能为空，请重新输入！");
                    break;
                case 8:
                    Loading.Instance.ShowNoteMsg("该昵称已存在，请重新输入！");
                    break;
                case 12:
                    Loading.Instance.ShowNoteMsg("您已注册过多帐号，请不要重复注册！");
                    break;
                case 11:
                    Loading.Instance.ShowNoteMsg("请不要重复推广！");
                    break;
                case 10:
                    Loading.Instance.ShowNoteMsg("该身份证号码已被使用！");
                    break;
                case 6:
                    Loading.Instance.ShowNoteMsg("电子邮箱已存在！");
                    break;
                case 7:
                    Loading.Instance.ShowNoteMsg("填入的推荐人账号不存在！");
                    break;
                case 9:
                    Loading.Instance.ShowNoteMsg("该玩家账号已存在！");
                    break;
                default:
                    Loading.Instance.ShowNoteMsg("注册失败！");
                    break;
            }
        }
        else if (headStruct.dwAssistantID == 6)
        {
            // Handle codes that index into Constant.ERR_RP_STRING use that table. Larger codes go
            // to the switch, where 101 parses the payload to show how many password attempts
            // remain.
            if (headStruct.dwHandleCode < Constant.ERR_RP_STRING.Length)
            {
                Loading.Instance.ShowNoteMsg(Constant.ERR_RP_STRING[headStruct.dwHandleCode]);
            }
            else
            {
                switch (headStruct.dwHandleCode)
                {
                    case 100:
                        Loading.Instance.ShowNoteMsg("密码错误次数过多，账号当天被锁定");
                        break;
                    case 101:
                        MSG_GP_R_Logon_Failed failedMsg = DataParse.BytesToStruct<MSG_GP_R_Logon_Failed>(mainMsg);
                        Loading.Instance.ShowNoteMsg("密码输入错误,还有" + failedMsg.iPwdErrChance + "次机会");
                        break;
                    case 102:
                        Loading.Instance.ShowNoteMsg("同一电脑登入用户数量过多！");
                        break;
                    default:
                        Loading.Instance.ShowNoteMsg("登陆失败！");
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Runs 30 seconds after a successful login; it does nothing once the version check has
    /// succeeded.
    /// </summary>
    void InvokeCheckVersion()
    {
        Debug.Log("version");
        if (!CheckVersion.CheckSuccess)
        {
            CheckVersionError();
        }
    }

    /// <summary>
    /// Shows a box whose confirm action quits, and also schedules a quit after 5 seconds, so the
    /// app quits even if the box is never confirmed.
    /// </summary>
    public void CheckVersionError()
    {
        Debug.LogError("Check Error！");
        Loading.Instance.ShowBoxMsg("检验失败，请购买正版版本！", delegate { Application.Quit(); }, true);
        Invoke("InvokeCheckError", 5.0f);
    }

    void InvokeCheckError()
    {
        Application.Quit();
    }

    /// <summary>
    /// Handles the game list reply (the Kind ID) and the room list reply (the Server ID). Both
    /// assistant IDs are compared after OFFSETID.InsertOffset is applied.
    /// </summary>
    void Handle_MDM_GP_LIST(NetMessageHead headStruct, byte[] mainMsg)
    {
        if (headStruct.dwAssistantID == OFFSETID.InsertOffset(MSGID.Kind))      //处理获取游戏列表
        {
            // Each chunk is appended. Only handle code 10 marks the final chunk, which triggers
            // sorting, display and the room requests.
            List<ComNameInfo> list = DataParse.ByteListToStructList<ComNameInfo>(mainMsg);
            GameList.AddRange(list);
            if (headStruct.dwHandleCode == 10)
            {
                Debug.Log("获取游戏列表完成，显示游戏列表！");
                // Sorts in descending uSortID order; for example, IDs 5, 9 and 1 are shown as 9, 5
                // and 1.
                GameList.Sort(delegate(ComNameInfo a, ComNameInfo b)
                {
                    return b.uSortID.CompareTo(a.uSortID);
                });
                m_HallUIManager.ShowGameList();
                Loading.Instance.HideLoadingMsg();
                for (int i = 0; i < GameList.Count; i++)
                {
                    // An empty room list entry is created before each room request, so the reply
                    // can be appended without a missing key. A game already in the dictionary
                    // keeps its existing rooms.
                    if (!DicGameRoomList.ContainsKey(GameList[i].uNameID))
                    {
                        DicGameRoomList.Add(GameList[i].uNameID, new List<RoomInfo>());
                    }
                    MSG_GP_GETROOMList1 sendMsg = new MSG_GP_GETROOMList1(0);
                    sendMsg.sItem.uKindID = 1;
                    sendMsg.sItem.uNameID = GameList[i].uNameID;
                    sendMsg.sItem.uSortID = 38;
                    NetZServer.Instance.ZServerSocket.SendData<MSG_GP_GETROOMList1>(sendMsg, OFFSETID.InsertOffset(MSGID.List), OFFSETID.InsertOffset(MSGID.Page));
                }
            }
        }
        else if (headStruct.dwAssistantID == OFFSETID.InsertOffset(MSGID.Server))       //处理获取房间列表
        {
            // The payload is a fixed header struct followed by room records. Anything shorter than
            // the header is logged and dropped.
            int structLength = DataParse.GetStructLength<MSG_GP_SR_GetRoomStruct>();
            if (mainMsg.Length < structLength)
            {
                Debug.Log("获取游戏房间数据包错误！");
                return;
            }
            byte[] getRoomResultBytes = new byte[structLength];
            DataParse.MemCpy(getRoomResultBytes, mainMsg, 0, 0, structLength);
            MSG_GP_SR_GetRoomStruct getRoomResult = DataParse.BytesToStruct<MSG_GP_SR_GetRoomStruct>(getRoomResultBytes);

            int comRoomInfoLength = mainMsg.Length - structLength;
            byte[] comRoomInfoBytes = new byte[comRoomInfoLength];
            DataParse.MemCpy(comRoomInfoBytes, mainMsg, 0, structLength, comRoomInfoLength);
            List<ComRoomInfo> comRoomInfoList = DataParse.ByteListToStructList<ComRoomInfo>(comRoomInfoBytes);
            List<RoomInfo> roomInfoList = new List<RoomInfo>();
            Loading.Instance.HideLoadingMsg();
            for (int i = 0; i < comRoomInfoList.Count; i++)
            {
                RoomInfo roomItem = FormatRoomInfo(comRoomInfoList[i]);
                roomInfoList.Add(roomItem);
            }
            // All records in one reply are filed under the game of the first record. An empty
            // reply changes nothing. A game with no dictionary entry would throw here, which is
            // why both request paths add the entry first.
            if (comRoomInfoList.Count > 0)
            {
                List<RoomInfo> roomList = DicGameRoomList[comRoomInfoList[0].uNameID];
                roomList.AddRange(roomInfoList);
            }
        }
    }

    /// <summary>
    /// Copies a wire room record into a RoomInfo. Only the room name is decoded from bytes, and
    /// bVIPRoom becomes true only when the wire value is exactly 1.
    /// </summary>
    RoomInfo FormatRoomInfo(ComRoomInfo comRoom)
    {
        return new RoomInfo
        {
            uComType = comRoom.uComType,
            uKindID = comRoom.uKindID,
            uNameID = comRoom.uNameID,
            uRoomID = comRoom.uRoomID,
            uPeopleCount = comRoom.uPeopleCount,
            uDeskPeople = comRoom.uDeskPeople,
            uDeskCount = comRoom.uDeskCount,
            uServicePort = comRoom.uServicePort,
            szServiceIP = comRoom.szServiceIP,
            szGameRoomName = CommonManager.ByteArrayToString(comRoom.szGameRoomName),
            uVirtualUser = comRoom.uVirtualUser,
            uVirtualGameTime = comRoom.uVirtualGameTime,
            uVer = comRoom.uVer,
            dwRoomRule = comRoom.dwRoomRule,
            bVIPRoom = comRoom.bVIPRoom == 1,
            iLessPoint = comRoom.iLessPoint,
            iBasePoint = comRoom.iBasePoint,
            iLessMoney2Enter = comRoom.iLessMoney2Enter,
            iMaxMoney2Enter = comRoom.iMaxMoney2Enter,
            uBattleRoomID = comRoom.uBattleRoomID,     //  比赛房间ID
            uBattleIndex = comRoom.uBattleIndex,        //    比赛房间ID
            iMatchID = comRoom.iMatchID,               //  比赛ID
            iMatchTpye = comRoom.iMatchTpye,           // 0:局数赛 1：打靶赛
            iContestType = comRoom.iContestType,        //0 表示免费 1表示钻石赛  2道具赛
            iContesPropID = comRoom.iContesPropID,        //道具ID
            iContesPropCount = comRoom.iContesPropCount,    //消耗道具数量
            iContesMoney = comRoom.iContesMoney,              //消耗富贵豆
            iContestID = comRoom.iContestID,                //私人赛赛桌号
            iContestMaxPeople = comRoom.iContestMaxPeople,    //最大入赛人数
            iContestStatus = comRoom.iContestStatus,          //比赛状态 0 未开始 1比赛中 
            szProxySrvIP = comRoom.szProxySrvIP,            //代理服务器IP
            iRoomLevel = comRoom.iRoomLevel

        };
    }

    /// <summary>
    /// 开始显示跑马灯信息
    /// </summary>
    public void StartMaqMsg()
    {
        // The marquee is restarted only when its group is hidden: any pending InvokeMaqMsg call is
        // cancelled first, so only one invoke chain runs.
        if (m_HallUIManager != null && !m_HallUIManager.Obj_ZouMaDengGroup.activeInHierarchy)
        {
            m_HallUIManager.CancelInvoke("InvokeMaqMsg");
            m_HallUIManager.InvokeMaqMsg();
        }
    }

    /// <summary>
    /// 刷新个人信息
    /// </summary>
    public void FlashUserInfo()
    {
        // Refreshes every user info view that currently exists; a missing hall UI or room window
        // is skipped.
        if (m_HallUIManager != null)
        {
            m_HallUIManager.UIUserManager.ShowInfo(CommonBase._MyUserInfo);
        }
        if (UIRoom_ShiTou.Instance != null)
        {
            UIRoom_ShiTou.Instance.ShowShiTouJianDaoConfigInfo();
        }
    }

    /// <summary>
    /// Requests one game's room list with the same fixed kind and sort values used after the game
    /// list arrives. The dictionary entry is created before sending, so the reply can be stored.
    /// </summary>
    public void RequestRoomListByGameID(uint gameID)
    {
        MSG_GP_GETROOMList1 sendMsg = new MSG_GP_GETROOMList1(0);
        sendMsg.sItem.uKindID = 1;
        sendMsg.sItem.uNameID = gameID;
        sendMsg.sItem.uSortID = 38;
        if (!DicGameRoomList.ContainsKey(gameID))
        {
            DicGameRoomList.Add(gameID, new List<RoomInfo>());
        }
        NetZServer.Instance.ZServerSocket.SendData<MSG_GP_GETROOMList1>(sendMsg, OFFSETID.InsertOffset(MSGID.List), OFFSETID.InsertOffset(MSGID.Page));
    }

    public static HallManager Instance
    {
        get
        {
            // The lookup runs whenever the cache is null, so a missing HallManager returns null
            // and is searched for again on the next access.
            if (myInstance == null)
            {
                myInstance = FindObjectOfType(typeof(HallManager)) as HallManager;
            }
            return myInstance;
        }
    }
}
