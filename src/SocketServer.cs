/*
 * Runs a TCP listener on the loopback address that serves one peer at a time and frames every
 * message with a 20-byte IPCNetMessageHead. Socket-thread callbacks accept a connection, read its
 * bytes, cut them into whole messages and queue them under a lock. Update then drains that queue
 * on the main thread and relays each message by its main ID to NetWServer or NetZServer. Outgoing
 * data is framed by SendData and written with BeginSend on the current client socket. A heartbeat
 * repeats every two seconds and closes the connection once more than five beats go by with no
 * message handled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Net;
using UnityEngine;

public class SocketServer : MonoBehaviour
{
    Socket ListenSocket;
    Socket ClientSocket;
    [NonSerialized]
    public int ListenPort;
    /// <summary>
    /// Counts heartbeats sent since the last handled message. HandleReceiveData resets it to 0, and
    /// SendHeartBeat closes the connection once it exceeds 5.
    /// </summary>
    int HeartBeatLostCount;
    static SocketServer myInstance;
    /// <summary>
    /// Filled by OnRecievedData on socket threads and drained by Update on the main thread. Every
    /// access locks the list itself.
    /// </summary>
    List<byte[]> MessageDataList = new List<byte[]>();

    void Start()
    {
        try
        {
            // This is only the starting port. Init may raise it through the ref parameter, so
            // ListenPort ends up as the port actually bound; for example, it becomes 9902 if 9901
            // is taken.
            ListenPort = 9901;
            if (!Init(IPAddress.Parse("127.0.0.1"), ref ListenPort, 1))
            {
                // A false result and an exception both show the same message box.
                Loading.Instance.ShowBoxMsg("启动监听端口失败！", delegate { }, true);
            }
        }
        catch (Exception)
        {
            Loading.Instance.ShowBoxMsg("启动监听端口失败！", delegate { }, true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // 游戏的消息在 socket 线程里加进来，取消息时锁住列表
        lock (MessageDataList)
        {
            // Throttles work per frame. With more than 10 queued messages, exactly 10 are handled;
            // with 6 to 10, five are handled; with 1 to 5, one is handled. For example, a queue of
            // 8 handles 5 and leaves 3, which then drain one per frame.
            if (MessageDataList.Count > 10)
            {
                for (int i = 0; i < 10; i++)
                {
                    // Index 0 is taken each time so messages are handled in arrival order.
                    // Handling happens while the lock is held, so socket threads adding data wait
                    // until this frame's batch is done.
                    HandleReceiveData(MessageDataList[0]);
                    MessageDataList.RemoveAt(0);
                }
            }

            else if (MessageDataList.Count > 5)
            {
                for (int i = 0; i < 5; i++)
                {
                    HandleReceiveData(MessageDataList[0]);
                    MessageDataList.RemoveAt(0);
                }
            }
            else if (MessageDataList.Count > 0)
            {
                HandleReceiveData(MessageDataList[0]);
                MessageDataList.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// The port is passed by ref so the caller learns which port IsCanBind actually bound.
    /// </summary>
    public bool Init(IPAddress ipAdress, ref int port, int backlog)
    {
        ListenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        bool result = IsCanBind(ipAdress, ref port, backlog);
        ListenSocket.BeginAccept(new AsyncCallback(OnConnectRequest), ListenSocket);
        return result;
    }

    // 监听连接端口
    bool IsCanBind(IPAddress ipAdress, ref int port, int backlog)
    {
        // Ends the upward port search. At 9999 the method returns false without trying to bind, so
        // starting from 9901 the ports 9901 to 9998 are tried.
        if (port == 9999)
        {
            return false;
        }


        bool isSuccess = false;
        try
        {
            ListenSocket.Bind(new IPEndPoint(ipAdress, port));
            ListenSocket.Listen(backlog);
            isSuccess = true;

        }
        catch
        {
            isSuccess = false;
        }

        // On failure the next port is tried recursively; for example, if 9901 is busy, 9902 is
        // tried next. The port variable keeps the last value tried.
        if (!isSuccess)
        {
            port = port + 1;
            return IsCanBind(ipAdress, ref port, backlog);
        }
        return true;
    }

    /// <summary>
    /// Runs on a thread-pool thread for each accepted connection.
    /// </summary>
    void OnConnectRequest(IAsyncResult ar)
    {
        Socket listener = (Socket)ar.AsyncState;
        // 新的连接替换旧的连接，旧的关闭
        if (ClientSocket != null)
        {
            ClientSocket.Close();
        }
        ClientSocket = listener.EndAccept(ar);
        // Wraps the socket with its own receive buffer and RestData, so leftover bytes from one
        // connection never mix with the next.
        SocketClient clientInfo = new SocketClient(ClientSocket);

        Debug.LogError("监听客户端成功！");
        // Starts the receive loop, which each OnRecievedData call re-arms.
        clientInfo.SetupRecieveCallback(this);
        NetWServer.IsListenSuccess = true;
        // Accepting is re-armed so that a later connection can replace this one.
        listener.BeginAccept(new AsyncCallback(OnConnectRequest), listener);
    }

    /// <summary>
    /// Runs on a socket thread. A zero-length result means the peer closed the connection or
    /// EndReceive threw, because GetRecievedData returns an empty array in both cases.
    /// </summary>
    public void OnRecievedData(IAsyncResult ar)
    {
        SocketClient clientInfo = (SocketClient)ar.AsyncState;
        byte[] receivedData = clientInfo.GetRecievedData(ar);

        if (receivedData.Length <= 0)
        {
            Debug.Log("断开链接");
            // 被新连接替换掉的旧连接断开时，不关闭当前的连接
            if (clientInfo.Sock == ClientSocket)
            {
                CloseSocket();
            }
            return;
        }

        // 接在上次剩下的数据后面，按消息头的 dwMessageSize 切成一条条完整的消息，加的时候锁住列表
        List<byte[]> messages = DataParse.CutMessages(ref clientInfo.RestData, receivedData, 20);
        // This lock pairs with the one in Update, which removes entries on the main thread.
        lock (MessageDataList)
        {
            MessageDataList.AddRange(messages);
        }
        // 继续接收
        clientInfo.SetupRecieveCallback(this);
    }

    /// <summary>
    /// Runs on the main thread from Update. Any dequeued item, even a null or short one, resets
    /// HeartBeatLostCount, so incoming traffic keeps the heartbeat from closing the link. Items
    /// shorter than the header, or items arriving after the client disconnected, are dropped.
    /// </summary>
    void HandleReceiveData(byte[] msgData)
    {
        HeartBeatLostCount = 0;
        if (msgData == null)
        {
            return;
        }
        if (msgData.Length < 20)
        {
            return;
        }
        if (IsClientConnect == false)
        {
            return;
        }

        byte[] mainMsg;
        // Splits off the 20-byte header into headMsg and puts the remaining payload into mainMsg.
        byte[] headMsg = DataParse.ReceiveData(msgData, out mainMsg, 20);

        IPCNetMessageHead head = DataParse.BytesToStruct<IPCNetMessageHead>(headMsg);
        switch (head.dwMainID)
        {
            // Main ID 7 is the ID SendHeartBeat sends. Beyond the reset of HeartBeatLostCount
            // above, nothing more is done for it.
            case 7:
                break;
            // Forwarded unchanged to WServerSocket with the same main and assistant IDs.
            case 150:
            case 180:
                {
                    NetWServer.Instance.WServerSocket.SendData(mainMsg, (int)head.dwMainID, (int)head.dwAssistantID);
                }
                break;
            // Only assistant ID 1 gets a reply: a header-only message with MDM_GR_USER_ACTION and
            // assistant ID 11. The payload is ignored.
            case 13:
                {
                    if (head.dwAssistantID == 1)
                    {
                        NetWServer.Instance.WServerSocket.SendData(NetConstDefine.MDM_GR_USER_ACTION, 11, 0u);
                    }
                }
                break;
            // The payload is ignored, and a MSG_GR_LeftWait carrying the current user ID is sent
            // instead.
            case 163:
                {
                    MSG_GR_LeftWait tmpMsg;
                    tmpMsg.iUserID = CommonBase._MyUserInfo.uiUserID;

                    NetWServer.Instance.WServerSocket.SendData(tmpMsg, NetConstDefine.MDM_GR_USER_ACTION, 31);
                }
                break;
            // This case and the next resend the payload under NetConstDefine main IDs while
            // keeping the incoming assistant ID.
            case 15:
                {
                    NetWServer.Instance.WServerSocket.SendData(mainMsg, NetConstDefine.MDM_TASK, (int)head.dwAssistantID);
                }
                break;
            case 50331682:
                {
                    NetWServer.Instance.WServerSocket.SendData(mainMsg, NetConstDefine.MDM_PAODIAN, (int)head.dwAssistantID);
                }
                break;
            case 17:
                {
                    // Only assistant ID 2 is handled, and its payload is read as an SBankOperate.
                    if (head.dwAssistantID == 2)
                    {
                        SBankOperate tmpSBankOperate = DataParse.BytesToStruct<SBankOperate>(mainMsg);
                        // The password bytes are decoded with the default encoding, stripped of
                        // NUL padding and whitespace, then passed through TrimByteString.
                        string pwd = CommonManager.TrimByteString(System.Text.Encoding.Default.GetString(tmpSBankOperate.szPass).Trim(new char[]{'\0'}).Trim());
                        Debug.LogError("游戏中取钱  nMoney:" + tmpSBankOperate.nMoney);
                        string md5Pwd = string.Empty;
                        byte[] tmpPwd = CommonManager.EncryptPwd(pwd);

                        // Hex-encodes at most the first 16 bytes of the EncryptPwd result as two
                        // lowercase digits each; for example, bytes 0x0A and 0xFF give "0aff". A
                        // shorter result stops early.
                        for (int k = 0; k < 16; k++)
                        {
                            if (k >= tmpPwd.Length)
                            {
                                break;
                            }

                            md5Pwd += tmpPwd[k].ToString("x2");
                        }

                        MSG_GR_S_CheckMoneyWithPwd_t tmpMsg = new MSG_GR_S_CheckMoneyWithPwd_t();
                        tmpMsg.uCount = (uint)tmpSBankOperate.nMoney;
                        tmpMsg.UserID = CommonBase._MyUserInfo.uiUserID;
                        // The hex string goes into a 50-byte field, and the request is sent to
                        // ZServerSocket rather than WServerSocket.
                        tmpMsg.szMD5Pass = CommonManager.StringToByteArray(md5Pwd, 50);
                        NetZServer.Instance.ZServerSocket.SendData(tmpMsg, 16777218, 2);
                    }
                }
                break;
            default:
                {
                    Debug.Log("还没有处理的消息  dwMainID:" + head.dwMainID + " dwAssistantID:" + head.dwAssistantID);
                }
                break;
        }
    }

    /// <summary>
    /// Cancels any pending invoke so only one heartbeat loop runs, then sends the first beat
    /// immediately.
    /// </summary>
    public void StartHeartBeat()
    {
        HeartBeatLostCount = 0;
        if (IsInvoking("SendHeartBeat"))
        {
            CancelInvoke("SendHeartBeat");
        }
        SendHeartBeat();
    }
    public void SendHeartBeat()
    {
        // 断线在接收线程里把 ClientSocket 置空，先取到本地再用
        Socket socket = ClientSocket;
        if (socket == null)
        {
            return;
        }
        // Each call raises the count by one. The sixth beat leaves it at 6, so the call two
        // seconds later closes the link: about 12 seconds after the first beat if no message is
        // handled meanwhile.
        if (HeartBeatLostCount > 5 || socket.Connected == false)
        {
            CancelInvoke("SendHeartBeat");
            CloseSocket();
            return;
        }
        SendData(7, 1);

        HeartBeatLostCount++;
        Invoke("SendHeartBeat", 2f);
    }

    public void StopHeartBeat()
    {
        HeartBeatLostCount = 0;
        CancelInvoke("SendHeartBeat");
    }

    /// <summary>
    /// Can be called from the receive thread or the main thread, and it raises
    /// NetWServer.IsCloseClientSocket. Exceptions are swallowed so the count and ClientSocket are
    /// reset in every case.
    /// </summary>
    public void CloseSocket()
    {
        Debug.LogError("SocketServer 断开socket连接");
        NetWServer.IsCloseClientSocket = true;
        try
        {
            if (ClientSocket != null && ClientSocket.Connected)
            {
                ClientSocket.Shutdown(SocketShutdown.Both);
            }
            // 已经断开（Connected 为 false）的也要关闭
            if (ClientSocket != null)
            {
                ClientSocket.Close();
            }
        }
        catch
        {
        }
        HeartBeatLostCount = 0;
        ClientSocket = null;
    }


    /// <summary>
    /// Socket.Connected reflects the state at the socket's last I/O operation, so a dropped peer
    /// may still read as connected until a send or receive fails.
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
    /// Serializes the struct with DataParse.StructToBytes, then frames it through the byte overload
    /// below.
    /// </summary>
    public void SendData<T>(T t, uint mainId, uint assistantID, uint HandleCode = 0)
        where T : struct
    {
        SendData(DataParse.StructToBytes(t), mainId, assistantID, HandleCode);
    }

    /// <summary>
    /// dwMessageSize counts both header and payload; a 12-byte payload gives 32. The first 20 bytes
    /// of the serialized header are copied, followed by the payload.
    /// </summary>
    public void SendData(byte[] mainMsg, uint mainId, uint assistantID, uint HandleCode = 0)
    {
        int totelLen = 20 + mainMsg.Length;
        byte[] sendBuf = new byte[totelLen];
        IPCNetMessageHead tmpHead = new IPCNetMessageHead();
        tmpHead.dwMessageSize = (uint)(20 + mainMsg.Length);
        tmpHead.dwMainID = mainId;
        tmpHead.dwAssistantID = assistantID;
        tmpHead.dwHandleCode = HandleCode;
        byte[] headMsg = DataParse.StructToBytes(tmpHead);

        for (int i = 0; i < totelLen; i++)
        {
            if (i < 20)
            {
                sendBuf[i] = headMsg[i];
            }
            else
            {
                sendBuf[i] = mainMsg[i - 20];
            }
        }

        Async_Send(sendBuf);
    }

    /// <summary>
    /// Builds a header-only message of size 20 with the handle code left at its default. Logging is
    /// skipped only for main 7 with assistant 1, the heartbeat sent every two seconds.
    /// </summary>
    public void SendData(uint mainId, uint assistantID)
    {
        IPCNetMessageHead tmpHead = new IPCNetMessageHead();
        tmpHead.dwMessageSize = 20;
        tmpHead.dwMainID = mainId;
        tmpHead.dwAssistantID = assistantID;

        byte[] headMsg = DataParse.StructToBytes(tmpHead);
        if (mainId != 7 || assistantID != 1)
        {
            Debug.Log(DateTime.Now.ToString() + "Send    " + "mainId:" + mainId + "    assistantID:" + assistantID);
        }
        Async_Send(headMsg);
    }

    /// <summary>
    /// When there is no connected socket, the buffer is dropped without being queued. Completion is
    /// handled in SendCallback.
    /// </summary>
    public void Async_Send(byte[] sendBuffer)
    {
        // 断线在接收线程里把 ClientSocket 置空，先取到本地再用
        Socket socket = ClientSocket;
        if (socket != null && socket.Connected)
        {
            socket.BeginSend(sendBuffer, 0, sendBuffer.Length, SocketFlags.None,
                        new AsyncCallback(SendCallback), socket);
        }
    }

    /// <summary>
    /// Finds the first SocketServer in the scene on first use and caches it. The result is null if
    /// none exists.
    /// </summary>
    public static SocketServer Instance
    {
        get
        {
            if (myInstance == null)
            {
                myInstance = FindObjectOfType(typeof(SocketServer)) as SocketServer;
            }
            return myInstance;
        }
    }
    /// <summary>
    /// EndSend errors are only logged, and the connection is left for the heartbeat or receive path
    /// to close.
    /// </summary>
    private void SendCallback(IAsyncResult asyn)
    {
        try
        {
            Socket client = (Socket)asyn.AsyncState;
            client.EndSend(asyn);
            if (client != null && client.Connected)
            {
            }
            else
            {
                Debug.Log("  发送消息出错");
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log("  发送消息出错 ex:" + ex.ToString());
        }
    }

    /// <summary>
    /// Holds the state of one accepted connection: its socket, a receive buffer, and bytes not yet
    /// forming a whole message.
    /// </summary>
    internal class SocketClient
    {
        private Socket m_sock;
        private string m_strCode;
        private string m_strIP;
        private int m_intPort;
        private DateTime m_dtLast;
        /// <summary>
        /// Each receive reads at most 2048 bytes, so longer messages arrive across several calls
        /// and are joined through RestData.
        /// </summary>
        private byte[] m_byBuff = new byte[2048];
        public byte[] RestData = new byte[0];   // 还没凑成一条完整消息的数据

        public SocketClient(Socket sock)
        {
            m_sock = sock;
        }

        public Socket Sock
        {
            get { return m_sock; }
        }

        public string Code
        {
            get { return m_strCode; }
            set { m_strCode = value; }
        }

        public string IP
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

        public void SetupRecieveCallback(SocketServer app)
        {
            try
            {
                AsyncCallback recieveData = new AsyncCallback(app.OnRecievedData);
                // Passes itself as the async state so OnRecievedData can recover this connection.
                // If setup fails, for example on a closed socket, only a log line is written and
                // the receive loop ends.
                m_sock.BeginReceive(m_byBuff, 0, m_byBuff.Length, SocketFlags.None, recieveData, this);
            }
            catch (Exception ex)
            {
                Debug.Log("Recieve callback setup failed! " + ex.Message);
            }
        }

        /// <summary>
        /// 接收到消息
        /// </summary>
        public byte[] GetRecievedData(IAsyncResult ar)
        {
            // If EndReceive throws, the count stays 0 and an empty array is returned, which
            // OnRecievedData treats as a disconnect.
            int nBytesRec = 0;
            try
            {
                nBytesRec = m_sock.EndReceive(ar);
            }
            catch
            {
            }
            byte[] byReadBuff = new byte[nBytesRec];
            // The bytes are copied out because m_byBuff is reused by the next BeginReceive.
            Array.Copy(m_byBuff, byReadBuff, nBytesRec);
            return byReadBuff;
        }
    }
}
