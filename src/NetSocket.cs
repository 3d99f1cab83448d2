/*
 * Keeps one TCP connection to a B, Z, W or F server. Async_Connect resolves the address, opens the
 * socket and starts Receive. Receive splits the byte stream into whole messages using the size
 * field at the start of each message, and appends them under a lock to the message list chosen by
 * ServerType. Send builds a header plus body and writes it synchronously. ClientSocket marks the
 * live connection: every async continuation compares its own socket with it, so closing or
 * reconnecting quietly retires older loops. Unexpected ends go through OnConnectLost, which raises
 * IsCloseServerSocket for Z, W or F.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// B、Z、W、F 服务器的 TCP 连接：异步连接，按消息头里的 dwMessageSize 把数据流切成完整的消息，
/// 交给对应服务器管理的消息列表（在主线程里），断线时置对应的 IsCloseServerSocket。
/// </summary>
public class NetSocket
{
    /// <summary>
    /// 当前的 socket；主动关闭后为 null
    /// </summary>
    public Socket ClientSocket;

    /// <summary>
    /// 同时测试多个地址时用来区分是哪一个连接
    /// </summary>
    public int SocketID;

    private NetController NetManager;
    private ServerTypes ServerType;
    /// <summary>
    /// Set only after ConnectAsync finishes for the current socket. IsConnect needs both this and a
    /// non-null ClientSocket, so a socket that is still connecting counts as not connected.
    /// </summary>
    private bool HasConnected;

    /// <summary>
    /// SocketID is handed back to NetController in Test_ConnectServerSuccess, so it can tell which
    /// of several trial connections succeeded.
    /// </summary>
    public NetSocket(NetController controller, ServerTypes serverType, bool isBuffer, int socketID)
    {
        NetManager = controller;
        ServerType = serverType;
        SocketID = socketID;
    }

    public bool IsConnect
    {
        get { return ClientSocket != null && HasConnected; }
    }

    #region 连接和断开
    public void Async_Connect(string ip, int port, bool isTest)
    {
        IPAddress address;
        // Literal address text is used directly; anything else is treated as a host name and the
        // first DNS result is taken. A resolve failure is logged and no attempt is made, so no
        // IsCloseServerSocket flag is raised.
        if (!IPAddress.TryParse(ip, out address))
        {
            try
            {
                // Dns.GetHostAddresses blocks the calling thread. An empty result throws on the
                // index and lands in the same catch.
                address = Dns.GetHostAddresses(ip)[0];
            }
            catch (Exception ex)
            {
                Debug.LogError("解析服务器地址出错 ip:" + ip + " ex:" + ex.Message);
                return;
            }
        }
        Async_Connect(address, port, isTest);
    }

    /// <summary>
    /// isTest 为 true 时是多个地址同时测试，连接成功后告诉 NetController 选中这一个
    /// </summary>
    public async void Async_Connect(IPAddress ip, int port, bool isTest)
    {
        // Any previous socket is closed as a manual close. It therefore reports no lost
        // connection, and its Receive loop sees it is no longer ClientSocket.
        CloseSocket(true);
        Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        socket.NoDelay = true;
        // Stored before connecting, so a CloseSocket or a newer Async_Connect during the wait can
        // replace it. The comparison after the await relies on this.
        ClientSocket = socket;
        try
        {
            //连接结果总在之后的帧里处理，同时测试的几个连接都先发出去
            await Task.Yield();
            // A failed connect is only logged. HasConnected stays false and OnConnectLost is not
            // called.
            await socket.ConnectAsync(ip, port);
        }
        catch (Exception ex)
        {
            Debug.Log("连接服务器失败 " + ServerType + " " + ip + ":" + port + " " + ex.Message);
            return;
        }
        //连接期间被关闭或者换成了别的连接
        if (socket != ClientSocket)
        {
            socket.Close();
            return;
        }
        HasConnected = true;
        if (isTest)
        {
            NetManager.Test_ConnectServerSuccess(ip, port, ServerType, SocketID);
        }
        // Started without awaiting; the async void receive loop keeps running on its own after
        // this method returns.
        Receive(socket);
    }

    /// <summary>
    /// isManual 为 true 表示主动关闭，不当作断线处理
    /// </summary>
    public void CloseSocket(bool isManual)
    {
        // Copy to a local and clear the field first, so pending continuations stop treating this
        // socket as current. A second call finds null and returns.
        Socket socket = ClientSocket;
        if (socket == null)
        {
            return;
        }
        ClientSocket = null;
        HasConnected = false;
        try
        {
            // Shutdown can throw on a socket that never connected or was already reset. That is
            // ignored so Close still runs.
            socket.Shutdown(SocketShutdown.Both);
        }
        catch
        {
        }
        socket.Close();
        // With isManual false the close is reported as a drop. The pending Receive then ends,
        // finds ClientSocket null and does not report again.
        if (!isManual)
        {
            OnConnectLost();
        }
    }

    /// <summary>
    /// Leaves ClientSocket in place. For B_SERVER only HasConnected is cleared, so IsConnect turns
    /// false but no flag is raised.
    /// </summary>
    void OnConnectLost()
    {
        HasConnected = false;
        if (ServerType == ServerTypes.Z_SERVER)
        {
            NetZServer.IsCloseServerSocket = true;
        }
        else if (ServerType == ServerTypes.W_SERVER)
        {
            NetWServer.IsCloseServerSocket = true;
        }
        else if (ServerType == ServerTypes.F_SERVER)
        {
            FamilyServer.IsCloseServerSocket = true;
        }
    }
    #endregion

    #region 接收
    async void Receive(Socket socket)
    {
        // A message larger than 8192 bytes simply spans several reads through pending.
        byte[] buffer = new byte[8192];
        // Holds bytes of an incomplete message carried over from earlier reads.
        MemoryStream pending = new MemoryStream();
        try
        {
            while (true)
            {
                int count = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), SocketFlags.None);
                // Zero bytes means the peer closed the stream. A socket that is no longer
                // ClientSocket was closed or replaced, and its data is dropped.
                if (count <= 0 || socket != ClientSocket)
                {
                    break;
                }
                pending.Write(buffer, 0, count);
                // Joins the carried bytes and the new read into one array, so framing can index
                // from the start.
                byte[] data = pending.ToArray();
                int offset = 0;
                // Each message starts with its total size, header included, as Send writes it.
                // Example: 3 carried bytes plus 10 new give 13. If the first size reads 8, one
                // 8-byte message is taken; the remaining 5 bytes are enough to read a size but not
                // a larger message, so they wait.
                while (data.Length - offset >= 4)
                {
                    // BitConverter reads in machine byte order. A value above int.MaxValue turns
                    // negative here and fails the check below.
                    int size = (int)BitConverter.ToUInt32(data, offset);
                    // A size below the header length could never advance offset. Throwing ends
                    // Receive, and the catch path reports a lost connection.
                    if (size < NetConstDefine.kNetMessageHeadLength)
                    {
                        throw new InvalidDataException("消息长度错误:" + size);
                    }
                    // This message has not fully arrived yet; stop and keep the rest for the next
                    // read.
                    if (data.Length - offset < size)
                    {
                        break;
                    }
                    byte[] message = new byte[size];
                    Array.Copy(data, offset, message, 0, size);
                    offset += size;
                    //F 服务器的消息和家族客户端的消息（socket 线程里加）在同一个列表里，加的时候锁住
                    List<byte[]> list = GetMessageList();
                    lock (list)
                    {
                        list.Add(message);
                    }
                }
                // Rebuild pending with only the unconsumed tail, so it starts exactly at the next
                // message boundary.
                pending = new MemoryStream();
                pending.Write(data, offset, data.Length - offset);
            }
        }
        catch (Exception ex)
        {
            Debug.Log("接收数据出错 " + ServerType + " " + ex.Message);
        }
        //主动关闭或者已经重连时不算断线
        if (socket == ClientSocket)
        {
            OnConnectLost();
        }
    }

    /// <summary>
    /// Any ServerType other than B, Z and W, including F, goes to FServerManager.MessageDataList.
    /// </summary>
    List<byte[]> GetMessageList()
    {
        switch (ServerType)
        {
            case ServerTypes.B_SERVER:
                return NetManager.BServerManager.BServerMessageList;
            case ServerTypes.Z_SERVER:
                return NetManager.ZServerManager.ZServerMessageList;
            case ServerTypes.W_SERVER:
                return NetManager.WServerManager.WServerMessageList;
            default:
                return NetManager.FServerManager.MessageDataList;
        }
    }
    #endregion

    #region 发送
    public void SendData(int mainID, int assistantID, uint handleCode)
    {
        Send(new byte[0], mainID, assistantID, handleCode);
    }

    /// <summary>
    /// 只有消息头（handle code 写成 int 的调用，否则会当成带一个 int 的结构体发送）
    /// </summary>
    public void SendData(int mainID, int assistantID, int handleCode)
    {
        Send(new byte[0], mainID, assistantID, (uint)handleCode);
    }

    /// <summary>
    /// Raw payload bytes are placed after the header, with handle code 0.
    /// </summary>
    public void SendData(byte[] data, int mainID, int assistantID)
    {
        Send(data, mainID, assistantID, 0);
    }

    /// <summary>
    /// Serializes the struct with DataParse.StructToBytes and sends it as the body with handle code
    /// 0.
    /// </summary>
    public void SendData<T>(T t, int mainID, int assistantID) where T : struct
    {
        Send(DataParse.StructToBytes(t), mainID, assistantID, 0);
    }

    void Send(byte[] data, int mainID, int assistantID, uint handleCode)
    {
        // A message sent while not connected is logged and dropped, not queued.
        if (!IsConnect)
        {
            Debug.Log("发送失败，没有连接 " + ServerType + " mainID:" + mainID + " assistantID:" + assistantID);
            return;
        }
        NetMessageHead head = new NetMessageHead();
        // The size covers header plus body, the same field Receive frames by. Example: a 12-byte
        // body gives kNetMessageHeadLength + 12.
        head.dwMessageSize = (uint)(NetConstDefine.kNetMessageHeadLength + data.Length);
        head.dwMainID = (uint)mainID;
        head.dwAssistantID = (uint)assistantID;
        head.dwHandleCode = handleCode;
        byte[] message = new byte[head.dwMessageSize];
        DataParse.StructToBytes(head).CopyTo(message, 0);
        // The body is copied at offset kNetMessageHeadLength, so the serialized header must be
        // exactly that long for the layout to hold.
        data.CopyTo(message, NetConstDefine.kNetMessageHeadLength);
        try
        {
            // Blocking send on the caller's thread. A failure reports a lost connection but leaves
            // the socket open.
            ClientSocket.Send(message);
        }
        catch (Exception ex)
        {
            Debug.Log("发送数据出错 " + ServerType + " " + ex.Message);
            OnConnectLost();
        }
    }
    #endregion

    public string GetIPByBytes(byte[] ipBytes)
    {
        // Reads only the first four bytes, so the array needs at least four, each written as a
        // decimal number.
        return ipBytes[0] + "." + ipBytes[1] + "." + ipBytes[2] + "." + ipBytes[3];
    }
}
