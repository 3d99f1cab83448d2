/*
 * Runs a loopback TCP listener that a family client process connects to, and also owns the socket
 * to the F server along with its heartbeat and reconnect timers. Reads from the accepted client
 * arrive on socket threads. They are cut into whole messages and queued in MessageDataList. Update
 * drains that queue on the main thread into HandleReceiveData, which dispatches on the header's
 * main and assistant IDs. Outgoing messages get a NetMessageHead prepended and are sent
 * asynchronously to the current client socket. Init creates FServerSocket, so it must run before
 * ConnnectFServer or the heartbeat methods; NetController calls it from Awake.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// F服务器及监听端口管理
/// </summary>
public class FamilyServer : MonoBehaviour
{
    /// <summary>
    /// 监听端口socket
    /// </summary>
    private Socket ListenSocket;
    /// <summary>
    /// The most recently accepted family client connection. It is null until the first accept and
    /// null again after CloseSocket. IsClientConnect and Async_Send both read it, so sends are
    /// dropped while it is null or disconnected.
    /// </summary>
    private Socket ClientSocket;

    /// <summary>
    /// 包含F、Z、W服务器
    /// </summary>
    private NetController NetManager;

    /// <summary>
    /// F服务器socket
    /// </summary>
    public NetSocket FServerSocket;

    /// <summary>
    /// F服务器的IP地址和端口
    /// </summary>
    [NonSerialized]
    public string FServerIP;
    /// <summary>
    /// Filled from the B server reply before ConnnectFServer runs. An empty IP or a port of zero or
    /// less makes ConnnectFServer show an error instead of connecting.
    /// </summary>
    [NonSerialized]
    public int FServerPort;

    /// <summary>
    /// 监听本地端口
    /// </summary>
    [NonSerialized]
    public int ListenPort;

    /// <summary>
    /// 心跳响应的丢失次数
    /// </summary>
    private int HeartBeatLostCount;

    /// <summary>
    /// 监听端口成功标志
    /// </summary>
    private bool IsListenSuccess = false;

    /// <summary>
    /// 从F服务器发消息 当前玩家是否已经启动家族
    /// </summary>
    [NonSerialized]
    public bool HasStartFamily = false;

    /// <summary>
    /// 所有消息集合
    /// </summary>
    public List<byte[]> MessageDataList = new List<byte[]>();

    /// <summary>
    /// 对自己的排行信息
    /// </summary>
    [NonSerialized]
    public List<sOneCoopRank> CoopRankList = new List<sOneCoopRank>();
    
    /// <summary>
    /// Maps a rank entry's iID to its index in CoopRankList. The rank reply fills both together,
    /// and GetFamilyRank clears both together. For example, the third item with a non-zero iID gets
    /// index 2 here and iRankNum 3 in the list.
    /// </summary>
    [NonSerialized]
    public Dictionary<int, int> MapCoopRankList = new Dictionary<int, int>();
    /// <summary>
    /// 拥有的记录数
    /// </summary>
    [NonSerialized]
    public int nRankRecord;

    /// <summary>
    /// Does nothing; the listener is opened by StartListen, not here.
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// 初始化建立监听
    /// </summary>
    public void StartListen()
    {
        // Exceptions from creating the socket or starting the accept are caught here, so they show
        // the same message box as a failed port search.
        try
        {
            // The port search starts at 9901. IsCanBind advances ListenPort through the ref
            // argument, so after the call it holds the port that was actually bound.
            ListenPort = 9901;
            // Binds on loopback only, so only processes on this machine reach it. A backlog of 1
            // queues a single pending connection.
            if (!Listen(IPAddress.Parse("127.0.0.1"), ref ListenPort, 1))
            {
                Loading.Instance.ShowBoxMsg("启动监听端口失败！", () => { }, true);
            }
        }
        catch (Exception)
        {
            Loading.Instance.ShowBoxMsg("启动监听端口失败！", () => { }, true);
        }
    }

    /// <summary>
    /// 关闭服务端socket
    /// </summary>
    public static bool IsCloseServerSocket = false;

    /// <summary>
    /// Drains queued messages in batches sized by the backlog. More than 10 queued handles 10, 6 to
    /// 10 handles 5, and 1 to 5 handles one. For example, 12 queued leaves 2 after this frame, and
    /// the next two frames take one each.
    /// </summary>
    void Update()
    {
        // 家族客户端的消息在 socket 线程里加进来，取消息时锁住列表
        lock (MessageDataList)
        {
            if (MessageDataList.Count>10)
            {
                for (int i = 0; i < 10; i++)
                {
                    // Always takes the head, so messages are handled in arrival order. Handlers
                    // run while the lock is held, so the socket thread's AddRange waits until the
                    // batch is done.
                    HandleReceiveData(MessageDataList[0]);
                    MessageDataList.RemoveAt(0);
                }
            }else if (MessageDataList.Count > 5)
            {
                for (int i = 0; i < 5; i++)
                {
                    HandleReceiveData(MessageDataList[0]);
                    MessageDataList.RemoveAt(0);
                }
            }
            else if (MessageDataList.Count>0)
            {
                HandleReceiveData(MessageDataList[0]);
                MessageDataList.RemoveAt(0);
            }
        }
        // The flag is static, so code without a reference to this instance can request a
        // reconnect. It is cleared first and the work is done here, so CloseServerSocket's Invoke
        // and CancelInvoke calls run on the main thread.
        if (IsCloseServerSocket)
        {
            IsCloseServerSocket = false;
            CloseServerSocket();
        }

    }

    /// <summary>
    /// 请求启动家族
    /// </summary>
    public void LoginFamily()
    {
        // Builds the startup request from the logged-in user's info and the friend gateway address
        // kept from the B server reply. It is sent to the family client, not the F server, under
        // main ID 0xFFFF0002 and assistant ID 2.
        SFAMILY_IPC_INIT_DATA req = new SFAMILY_IPC_INIT_DATA();
        req.uiUserID = (uint)CommonBase._MyUserInfo.uiUserID;
        req.areaID = CommonBase._MyUserInfo.uAreaID;
        req.agencyID = CommonBase._MyUserInfo.uAgencyID;
        req.iVipLevel = CommonBase._MyUserInfo.iVipLevel;
        // The nickname is converted to a Unicode byte array of size 122 for the struct's
        // fixed-size field.
        req.szNickName = CommonManager.StringToUnicodeByteArray(CommonBase._MyUserInfo.szNickName, 122);
        req.szFriendGwIPAddr = NetBServer.Instance.BCenterMsg.m_strFriendGwIPAddr;
        req.iFriendGwPort = NetBServer.Instance.BCenterMsg.m_iFriendGwPort;
        SendData(req, 0xFFFF0002u, 2u);
    }

    /// <summary>
    /// 监听连接
    /// </summary>
    /// <param name="ipAdress"></param>
    /// <param name="port"></param>
    /// <param name="backlog"></param>
    /// <returns></returns>
    private bool Listen(IPAddress ipAdress, ref int port, int backlog)
    {
        // A fresh socket is created on each call, and IsCanBind binds and listens on it.
        ListenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        bool IsBaindSuccess= IsCanBind(ipAdress,ref port,backlog);
        //执行异步客户端Socket链接请求 
        ListenSocket.BeginAccept(OnConnectRequest, ListenSocket);
        return IsBaindSuccess;
    }

    /// <summary>
    /// 绑定端口，失败则尝试下一个端口
    /// </summary>
    /// <param name="ipAdress"></param>
    /// <param name="port"></param>
    /// <param name="backlog"></param>
    /// <returns></returns>
    private bool IsCanBind(IPAddress ipAdress, ref int port, int backlog)
    {
        // Ends the search at 9999. Starting from 9901, at most 98 ports (9901 through 9998) are
        // tried before false is returned.
        if (port == 9999)
        {
            return false;
        }
        bool isBind = false;
        try
        {
            // Bind and Listen are both inside the try, so a failure of either counts as the port
            // being unusable.
            ListenSocket.Bind(new IPEndPoint(ipAdress, port));
            ListenSocket.Listen(backlog);
            isBind = true;
        }
        catch
        {
            isBind = false;
        }
        if (!isBind)
        {
            // Moves to the next port and retries on the same socket. If 9901 and 9902 fail and
            // 9903 binds, port is left at 9903 and true is returned.
            port = port + 1;
            return IsCanBind(ipAdress, ref port, backlog);
        }
        return true;
    }

    /// <summary>
    /// Accept callback, run on a socket thread. It wraps the new connection in a SocketClient,
    /// starts its receive loop, sends the startup request, and then accepts again so a reconnecting
    /// family client is picked up.
    /// </summary>
    private void OnConnectRequest(System.IAsyncResult ar)
    {
        Socket listener = (Socket)ar.AsyncState;
        // Each new accept replaces ClientSocket, so only the most recent family client is sent to
        // or checked by IsClientConnect. The one it replaces is closed.
        if (ClientSocket != null)
        {
            ClientSocket.Close();
        }
        ClientSocket = listener.EndAccept(ar);
        SocketClient client = new SocketClient(ClientSocket);
        Debug.Log("监听家族系统客户端成功！");
        // Each SocketClient keeps its own read buffer and RestData, so leftover bytes from a
        // replaced connection do not mix with the new connection's bytes.
        client.SetupRecieveCallback(this);
        IsListenSuccess = true;
        // * login to family
        LoginFamily();
        // The accept is re-armed only after this connection's setup and login send have run.
        listener.BeginAccept(OnConnectRequest, listener);
    }
    
    /// <summary>
    /// 接收数据
    /// </summary>
    /// <param name="ar"></param>
    public void OnRecievedData(System.IAsyncResult ar)
    {
        // AsyncState is the SocketClient passed in SetupRecieveCallback. It tells this callback
        // which connection and which leftover buffer the bytes belong to.
        SocketClient client = (SocketClient)ar.AsyncState;
        byte[] aryRet = client.GetRecievedData(ar);
        // GetRecievedData returns an empty array both when the peer closes and when EndReceive
        // throws. No new receive is started in either case, which ends this connection's loop.
        if (aryRet.Length < 1)
        {
            Debug.Log("断开链接");
            // 被新连接替换掉的旧连接断开时，不关闭当前的连接
            if (client.Sock == ClientSocket)
            {
                CloseSocket();
            }
            return;
        }
        // Called on a socket thread, while Update reads the same list on the main thread, so the
        // list is locked. Reads are capped at 2048 bytes: they are joined to what is left of the
        // last one and cut into whole messages by the dwMessageSize at the start of each header.
        List<byte[]> messages = DataParse.CutMessages(ref client.RestData, aryRet, NetConstDefine.kNetMessageHeadLength);
        lock (MessageDataList)
        {
            MessageDataList.AddRange(messages);
        }
        // The next read is started only after these bytes are queued, so reads on one connection
        // are queued in order.
        client.SetupRecieveCallback(this);
    }

    /// <summary>
    /// 处理消息
    /// </summary>
    /// <param name="msgData"></param>
    private void HandleReceiveData(byte[] msgData)
    {
        // Resets the counter that CS_SEND_FHEART_BEAT increments. This happens before the length
        // check, so every dequeued message resets it.
        HeartBeatLostCount = 0;
        // Anything shorter than NetMessageHead cannot contain a header.
        if (msgData == null || msgData.Length < NetConstDefine.kNetMessageHeadLength)
        {
            return;
        }
        byte[] remainingData;
        //顺序不要搞错了，先解析数据，再解析消息头
        byte[] headData = DataParse.ReceiveData(msgData, out remainingData, NetConstDefine.kNetMessageHeadLength);
        NetMessageHead head = DataParse.BytesToStruct<NetMessageHead>(headData);
        //F服务器的消息不用等家族客户端连上
        if (! IsClientConnect && head.dwMainID == 0xFFFF0002u)
        {
            return;
        }
        switch (head.dwMainID)
        {
            case 0xFFFF0002u:
                // Assistant ID 1 is answered with an empty message carrying the same main and
                // assistant IDs.
                if (head.dwAssistantID == 1)
                {
                    SendData(0xFFFF0002u, 1u);
                }
                //聊天消息
                else if (head.dwAssistantID == 4)
                {
                    Debug.LogError("通知平台收到聊天消息");
                    // The scene is searched on each message. If no UITopInfo is loaded, the notice
                    // is skipped.
                    UITopInfo topInfo = FindObjectOfType(typeof (UITopInfo)) as UITopInfo;
                    if (topInfo != null)
                    {
                        topInfo.ShowFamilyMessage(true);
                    }
                }
                // 通知平台  玩家是否有加入家族
                else if (head.dwAssistantID == 5)
                {
                    SFAMILY_IPC_NOTIFY_JOIN_STATUS joinInfo = DataParse.BytesToStruct<SFAMILY_IPC_NOTIFY_JOIN_STATUS>(remainingData);
                    Debug.Log("通知平台 玩家是否有加入家族 btJoinStatus:" + joinInfo.btJoinStatus + "  msgData.Length:" +
                              msgData.Length);
                    // Only a status of 0 shows the join prompt. The prompt runs as a coroutine on
                    // this component, not on the UI object.
                    if (joinInfo.btJoinStatus == 0)
                    {
                        UITopInfo familyTopInfo = FindObjectOfType(typeof (UITopInfo)) as UITopInfo;
                        if (familyTopInfo != null)
                        {
                            StartCoroutine(familyTopInfo.ShowJoinFamilyTishi());
                        }
                    }
                }
                break;
            //F服务器的心跳和连接成功
            case 1:
                break;
            //排行榜：记录数后面是排行记录，iID 为 0 的是玩家自身
            case 16777264:
                // The body starts with a 4-byte MSG_S_CoopRankList, which holds the record count,
                // followed by back-to-back sOneCoopRankItem records. Entries are added to what is
                // already in the list; GetFamilyRank clears the list before each request.
                if (head.dwAssistantID == 0x42)
                {
                    byte[] itemData;
                    MSG_S_CoopRankList rankInfo = DataParse.BytesToStruct<MSG_S_CoopRankList>(DataParse.ReceiveData(remainingData, out itemData, 4));
                    foreach (sOneCoopRankItem item in DataParse.ByteListToStructList<sOneCoopRankItem>(itemData))
                    {
                        // Items with iID 0 are neither indexed nor numbered, so the ranks of the
                        // remaining items stay consecutive.
                        if (item.iID == 0)
                        {
                            continue;
                        }
                        // The index is taken before Add, so it equals the new entry's position.
                        // iRankNum uses Count+1, evaluated in the initializer before Add, which
                        // gives 1-based ranks. A repeated iID overwrites its map entry but adds a
                        // second list entry.
                        MapCoopRankList[item.iID] = CoopRankList.Count;
                        CoopRankList.Add(new sOneCoopRank()
                        {
                            iID = item.iID,
                            szRankName = CommonManager.ByteArrayToString(item.szRankName),
                            szRankSign = CommonManager.ByteArrayToString(item.szRankSign),
                            iRankMoney = item.iRankMoney,
                            iRankNum = CoopRankList.Count + 1
                        });
                    }
                    // This is the count from the reply header. It can differ from
                    // CoopRankList.Count, because items with iID 0 are skipped.
                    nRankRecord = rankInfo.iListCount;
                    if (UIRank.Instance != null)
                    {
                        UIRank.Instance.InitItem();
                    }
                }
                break;
            default:
                Debug.LogError("还没有处理的消息  dwMainID:" + head.dwMainID + " dwAssistantID:" + head.dwAssistantID);
                break;
        }
    }

    /// <summary>
    /// 断开socket
    /// </summary>
    public void CloseSocket()
    {
        // Shutdown and Close errors are swallowed, and the state below is reset regardless:
        // HasStartFamily goes false, the counter resets, and ClientSocket becomes null, so
        // IsClientConnect reports false.
        Debug.LogError("FamilyServer 断开socket连接");
        HasStartFamily = false;
        try
        {
            if (ClientSocket != null && ClientSocket.Connected)
            {
                ClientSocket.Shutdown(SocketShutdown.Both);
                ClientSocket.Close();
            }
        }
        catch
        { }
        HeartBeatLostCount = 0;
        ClientSocket = null;
    }

    /// <summary>
    /// 是否连接
    /// </summary>
    public bool IsClientConnect
    {
        get
        {
            if (ClientSocket != null && ClientSocket.Connected)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 发送数据
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="t"></param>
    /// <param name="mainId"></param>
    /// <param name="assistantID"></param>
    public void SendData<T>(T t, uint mainId, uint assistantID) where T : struct
    {
        // Marshals the struct to bytes and sends them through the byte-array overload.
        SendData(DataParse.StructToBytes(t), mainId, assistantID);
    }

    /// <summary>
    /// 发送数据
    /// </summary>
    /// <param name="mainMsg"></param>
    /// <param name="mainId"></param>
    /// <param name="assistantID"></param>
    public void SendData(byte[] mainMsg,uint mainId, uint assistantID)
    {
        // dwMessageSize counts the header as well as the payload. The receiving side cuts messages
        // by this field, so a payload of N bytes is announced as kNetMessageHeadLength + N.
        int dataLength = NetConstDefine.kNetMessageHeadLength + mainMsg.Length;
        byte[] bytes = new byte[dataLength];
        //消息头
        byte[] messageHeadBytes =
            DataParse.StructToBytes(new NetMessageHead()
            {
                dwMessageSize = (uint)(NetConstDefine.kNetMessageHeadLength + mainMsg.Length),
                dwMainID = mainId,
                dwAssistantID = assistantID
            });
        // Copies the header and then the payload into one buffer, so the whole message goes out in
        // a single BeginSend.
        for (int i = 0; i < dataLength; i++)
        {
            if (i < NetConstDefine.kNetMessageHeadLength)
            {
                bytes[i] = messageHeadBytes[i];
            }
            else
            {
                bytes[i] = mainMsg[i - NetConstDefine.kNetMessageHeadLength];
            }
        }
        Async_Send(bytes);
    }

    /// <summary>
    /// 发送没有任何数据的信息
    /// </summary>
    /// <param name="mainId"></param>
    /// <param name="assistantID"></param>
    public void SendData(uint mainId, uint assistantID)
    {
        NetMessageHead head = new NetMessageHead();
        // An empty message's size is the header length alone.
        head.dwMessageSize = NetConstDefine.kNetMessageHeadLength;
        head.dwMainID = mainId;
        head.dwAssistantID = assistantID;
        Async_Send(DataParse.StructToBytes(head));
    }


    /// <summary>
    /// 发送数据
    /// </summary>
    /// <param name="sendBuffer"></param>
    public void Async_Send(byte[] sendBuffer)
    {
        // The buffer is dropped without error when no family client is connected. Completion runs
        // in SendCallback on a socket thread.
        if (ClientSocket != null && ClientSocket.Connected)
        {
            ClientSocket.BeginSend(sendBuffer, 0, sendBuffer.Length, 0,
                new AsyncCallback(SendCallback), ClientSocket);
        }
    }

    private static FamilyServer myInstance;

    /// <summary>
    /// Found in the scene on first use and cached. It returns null if no FamilyServer is loaded.
    /// </summary>
    public static FamilyServer Instance
    {

        get
        {
            if (myInstance == null)
            {
                myInstance = FindObjectOfType(typeof(FamilyServer)) as FamilyServer;
            }
            return myInstance;
        }
    }

    /// <summary>
    /// 发送消息回调
    /// </summary>
    /// <param name="asyn"></param>
    private void SendCallback(IAsyncResult asyn)
    {
        // An EndSend exception is caught and logged. A send that completes on a socket no longer
        // connected is logged as an error too.
        try
        {
            Socket s = (Socket)asyn.AsyncState;
            s.EndSend(asyn);   
            if (s!=null && s.Connected)
            {

            }
            else
            {
                Debug.Log("  发送消息出错");
            }
        }
        catch (Exception ex)
        {
            Debug.Log("  发送消息出错 ex:" + ex.ToString());
        }
    }

    /// <summary>
    /// 连接F服务器
    /// </summary>
    public void ConnnectFServer()
    {
        // An existing F server connection is dropped first; Disconnect(true) allows the socket to
        // be reused. Then an async connect starts, and a single 6-second reconnect check is armed.
        if (FServerSocket.IsConnect)
        {
            FServerSocket.ClientSocket.Disconnect(true);
        }
        if (!String.IsNullOrEmpty(FServerIP) && FServerPort > 0)
        {
            NGUIDebug.Log( "开始连接F服务器FServerIP = " + FServerIP + "FServerPort = " + FServerPort);
            FServerSocket.Async_Connect(FServerIP, FServerPort, false);
            // Cancelling before Invoke keeps only one pending check, so repeated calls do not
            // stack retries.
            if (IsInvoking("InvokeCheckReconnect"))
            {
                CancelInvoke("InvokeCheckReconnect");
            }
            Invoke("InvokeCheckReconnect", 6);
        }
        else
        {
            Loading.Instance.ShowNoteMsg("连接家族服务器失败！");
        }
    }

    /// <summary>
    /// Because ConnnectFServer re-arms this check, a connect is retried every 6 seconds until the
    /// socket reports connected, as long as FServerIP and FServerPort stay valid.
    /// </summary>
    private void InvokeCheckReconnect()
    {
        if (! FServerSocket.IsConnect)
        {
            ConnnectFServer();
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="controller"></param>
    public void Init(NetController controller)
    {
        // The F server socket gets the buffer flag true and ID 0.
        FServerSocket = new NetSocket(controller, ServerTypes.F_SERVER, true, 0);
        NetManager = controller;
    }

    /// <summary>
    /// 关闭服务器的连接，包含关闭socket
    /// </summary>
    public void CloseServerSocket()
    {
        // Stops both timers, then reconnects; ConnnectFServer re-arms the reconnect check. The
        // heartbeat chain is not restarted here.
        StopFHeartBeat();
        ConnnectFServer();
        HeartBeatLostCount = 0;
    }


    /// <summary>
    /// 发送心跳
    /// </summary>
    public void CS_SEND_FHEART_BEAT()
    {
        // With no F server socket, the heartbeat stops instead of rescheduling.
        if (FServerSocket == null || FServerSocket.ClientSocket == null)
        {
            StopFHeartBeat();
            return;
        }
        // After StartFHeartBeat with no message handled, beats go out at 0, 5, 10, 15 and 20
        // seconds. The call at 25 seconds finds the count at 5 and restarts the connection.
        if (HeartBeatLostCount >4 || !FServerSocket.IsConnect)
        {
            // No further beat is scheduled on this path. The chain resumes only when
            // StartFHeartBeat is called again.
            FServerSocket.CloseSocket(true);
            //发送消息失效或者是没有连接，需要重启服务器
            CloseServerSocket();
        }
        else
        {
            // Sends an empty heartbeat with main and assistant ID 1. The count goes up by one per
            // beat, and the next beat is scheduled 5 seconds later.
            FServerSocket.SendData(1, 1, 0u);
            HeartBeatLostCount ++;
            Invoke("CS_SEND_FHEART_BEAT", 5f);
        }
    }
    /// <summary>
    /// 停止发送心跳
    /// </summary>
    private void StopFHeartBeat()
    {
        // Also cancels the pending reconnect check, so the ConnnectFServer call in
        // CloseServerSocket starts over with a single timer.
        if (IsInvoking("CS_SEND_FHEART_BEAT"))
        {
            CancelInvoke("CS_SEND_FHEART_BEAT");
        }
        if (IsInvoking("InvokeCheckReconnect"))
        {
            CancelInvoke("InvokeCheckReconnect");
        }
    }


    /// <summary>
    /// 开始发送心跳
    /// </summary>
    public void StartFHeartBeat()
    {
        // Cancelling first keeps two beat chains from running at once.
        if (IsInvoking("CS_SEND_FHEART_BEAT"))
        {
            CancelInvoke("CS_SEND_FHEART_BEAT");
        }
        HeartBeatLostCount = 0;
        CS_SEND_FHEART_BEAT();
    }
    /// <summary>
    /// 请求排行信息
    /// </summary>
    public void GetFamilyRank()
    {
        // The list, the map and the count are cleared before the request, so the reply under main
        // ID 16777264, handled in HandleReceiveData, rebuilds them from an empty state.
        CoopRankList.Clear();
        MapCoopRankList.Clear();
        nRankRecord = 0;
        MSG_C_RequestCoopRankList reqInfo = new MSG_C_RequestCoopRankList();
        reqInfo.iUserID = CommonBase._MyUserInfo.uiUserID;
        reqInfo.iAgencyID = CommonBase._MyUserInfo.uAgencyID;
        reqInfo.iAreaID = CommonBase._MyUserInfo.uAreaID;
        reqInfo.iClientType = 0;
        FServerSocket.SendData(DataParse.StructToBytes(reqInfo), 16777264, 65);
    }

    /// <summary>
    /// Per-connection receive state: the socket, a read buffer reused by every BeginReceive, and
    /// RestData, which carries a partial message from one read to the next.
    /// </summary>
    internal class SocketClient
    {
        private Socket m_sock;  // 连接的客户端

        /// <summary>
        /// One read is capped at 2048 bytes, and a larger message is put together from several
        /// reads.
        /// </summary>
        private byte[] m_byBuff = new byte[2048];      // 接收数据缓存
        public byte[] RestData = new byte[0];          // 还没凑成一条完整消息的数据
        private String m_strCode; // 编号，开房

        private String m_strIP;	// 远程连接用 IP
        private int m_intPort;   // 远程连接用 Port
        private DateTime m_dtLast;    // 远程连接用最后一次的联接时间

        public SocketClient(Socket sock)
        {
            m_sock = sock;
        }

        public Socket Sock
        {
            get { return m_sock; }
        }

        public String Code
        {
            get { return m_strCode; }
            set { m_strCode = value; }
        }

        public String IP
        {
            get { return m_strIP; }
            set { m_strIP = value; }
        }

        public int Port
        {
            get { return m_intPort; }
            set { m_intPort = value; }
        }

        public DateTime Last
        {
            get { return m_dtLast; }
            set { m_dtLast = value; }
        }

        /// <summary>
        /// Starts one read into m_byBuff with this SocketClient as the state. A failure to start is
        /// only logged, and that ends the receive loop for this connection.
        /// </summary>
        public void SetupRecieveCallback(FamilyServer app)
        {
            try
            {
                AsyncCallback recieveData = new AsyncCallback(app.OnRecievedData);
                m_sock.BeginReceive(m_byBuff, 0, m_byBuff.Length, SocketFlags.None, recieveData, this);

            }
            catch (Exception ex)
            {
                Debug.Log("Recieve callback setup failed! " + ex.Message);
            }
        }

        public byte[] GetRecievedData(IAsyncResult ar)
        {
            int nBytesRec = 0;
            try
            {
                // A failed EndReceive leaves nBytesRec at 0, so the caller sees an empty array,
                // the same as after a clean close.
                nBytesRec = m_sock.EndReceive(ar);
            }
            catch
            { }
            // Copies only the bytes that were read, because m_byBuff is reused by the next read.
            byte[] byReceived = new byte[nBytesRec];
            Array.Copy(m_byBuff, byReceived, nBytesRec);
            return byReceived;
        }
    }
}
