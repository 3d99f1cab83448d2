/*
 * Holds the four server managers, initialises each with itself in Awake, and routes sends to the
 * B, Z or W socket by ServerTypes. Test_ConnectServer opens connections to every usable address at
 * once. The socket that reports through Test_ConnectServerSuccess is kept as that server's socket,
 * and the rest are closed. NetSocketList holds the racing sockets only between these two calls.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// 网络模块的管理
/// </summary>
public class NetController : MonoBehaviour
{
    /// <summary>
    /// b服务器管理
    /// </summary>
    public NetBServer BServerManager;

    /// <summary>
    /// Z服务器管理
    /// </summary>
    public NetZServer ZServerManager;

    /// <summary>
    /// w服务器管理
    /// </summary>
    public NetWServer WServerManager;
    /// <summary>
    /// f服务器管理
    /// </summary>
    public FamilyServer FServerManager;

    /// <summary>
    /// 用于判断是否连接服务器成功，这个连接不是socket连接，而是向服务器发送消息
    /// </summary>
    [NonSerialized]
    public bool HasConnectSuccess = false;


    /// <summary>
    /// 服务器sockt连接信息
    /// </summary>
    public List<NetSocket> NetSocketList = new List<NetSocket>();

    /// <summary>
    /// Each manager creates its socket object in Init, so the send, connect and disconnect methods
    /// below depend on Awake having run.
    /// </summary>
    void Awake()
    {
        BServerManager.Init(this);
        ZServerManager.Init(this);
        WServerManager.Init(this);
        FServerManager.Init(this);
    }

    /// <summary>
    /// 测试连接ip
    /// </summary>
    /// <param name="ipAddressList"></param>
    /// <param name="serverType"></param>
    public void Test_ConnectServer(List<ServerAddress> ipAddressList,ServerTypes serverType)
    {
        // Sockets from a previous race still in progress are closed before the list is cleared,
        // so their later connect does not report success into this race.
        for (int i = 0; i < NetSocketList.Count; i++)
        {
            NetSocketList[i].CloseSocket(true);
        }
        NetSocketList.Clear();
        HasConnectSuccess = false;
        //测试在同一时间连接，连接成功后将其他的断开连接
        for (int i = 0; i < ipAddressList.Count; i++)
        {
            // Addresses left null by a failed parse or DNS lookup are skipped.
            if (ipAddressList[i].ServerIPAddress != null&&!String.IsNullOrEmpty(ipAddressList[i].ServerIPAddress.ToString()))
            {
                // B servers get the buffer flag false; every other type gets true.
                bool isBuffer = serverType == ServerTypes.B_SERVER ? false : true;
                // IDs come from the address index plus one, and Test_ConnectServerSuccess picks
                // the winner by ID. With addresses [null, A, B], the sockets get IDs 2 and 3.
                NetSocket socket = new NetSocket(this, serverType, isBuffer, i + 1);
                NetSocketList.Add(socket);
                socket.Async_Connect(ipAddressList[i].ServerIPAddress, ipAddressList[i].ServerPort, true);
            }
        }
    }

    /// <summary>
    /// 连接成功
    /// </summary>
    /// <param name="ipAddress"></param>
    /// <param name="ipPort"></param>
    /// <param name="serverType"></param>
    /// <param name="socketID"></param>
    public void Test_ConnectServerSuccess(IPAddress ipAddress,int ipPort, ServerTypes serverType,int socketID)
    {
        Debug.Log("@@@@@@   ipAddress:" + ipAddress.ToString() + " ipPort:" + ipPort);
        NetSocket usefulSocket = null;
        for (int i = 0; i < NetSocketList.Count; i++)
        {

            // Every socket other than the winner is closed, including sockets still connecting.
            if (NetSocketList[i].SocketID != socketID)
            {
                NetSocketList[i].CloseSocket(true);
            }
            else
            {
                usefulSocket = NetSocketList[i];
            }
        }
        //建立有效的socket
        if (usefulSocket != null)
        {
            // For B, the winner replaces BServerSocket. For Z and W, the address and port are
            // stored as well. For any other type, the losers are closed and nothing is assigned.
            if (serverType == ServerTypes.B_SERVER)
            {
                BServerManager.BServerSocket = usefulSocket;
            }
            else if (serverType == ServerTypes.Z_SERVER)
            {
                ZServerManager.ZServerIP = ipAddress.ToString();
                ZServerManager.ZServerPort = ipPort;
                ZServerManager.ZServerSocket = usefulSocket;
            }
            else if (serverType == ServerTypes.W_SERVER)
            {
                WServerManager.WServerIP = ipAddress.ToString();
                WServerManager.WServerPort = ipPort;
                WServerManager.WServerSocket = usefulSocket;
            }
        }
        // After clearing, a later success report finds no matching socket and leaves every
        // manager's socket unchanged.
        NetSocketList.Clear();
    }

    //发送数据

    /// <summary>
    /// 发送不带数据的信息
    /// </summary>
    /// <param name="mainID"></param>
    /// <param name="assitID"></param>
    /// <param name="serverType"></param>
    public void SendData(int mainID, int assitID, ServerTypes serverType)
    {
        // B and Z are matched explicitly; any other type goes to the W socket.
        if (serverType == ServerTypes.B_SERVER)
        {
            BServerManager.BServerSocket.SendData(mainID, assitID, 0u);
        }
        else if (serverType == ServerTypes.Z_SERVER)
        {
            ZServerManager.ZServerSocket.SendData(mainID, assitID, 0u);
        }
        else//W_SERVER
        {
            WServerManager.WServerSocket.SendData(mainID, assitID, 0u);
        }
    }

    /// <summary>
    ///发送自定义的结构体数据
    /// </summary>
    /// <param name="data"></param>
    /// <param name="mainID"></param>
    /// <param name="assitID"></param>
    /// <param name="serverType"></param>
    public void SendData(byte[] data, int mainID, int assitID, ServerTypes serverType)
    {
        if (serverType == ServerTypes.B_SERVER)
        {
            BServerManager.BServerSocket.SendData(data, mainID, assitID);
        }
        else if (serverType == ServerTypes.Z_SERVER)
        {
            ZServerManager.ZServerSocket.SendData(data, mainID, assitID);
        }
        else
        {
            WServerManager.WServerSocket.SendData(data, mainID, assitID);
        }
    }

    /// <summary>
    /// 发送自定义的结构体数据
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="t"></param>
    /// <param name="mainID"></param>
    /// <param name="assitID"></param>
    /// <param name="serverType"></param>
    public void SendData<T>(T t, int mainID, int assitID, ServerTypes serverType) where T : struct
    {
        if (serverType == ServerTypes.B_SERVER)
        {
            BServerManager.BServerSocket.SendData<T>(t, mainID, assitID);
        }
        else if (serverType == ServerTypes.Z_SERVER)
        {
            ZServerManager.ZServerSocket.SendData<T>(t, mainID, assitID);
        }
        else
        {
            WServerManager.WServerSocket.SendData<T>(t, mainID, assitID);
        }
    }

 

    /// <summary>
    /// 连接b服务器
    /// </summary>
    /// <param name="ip"></param>
    /// <param name="port"></param>
    public void ConnectBServer(string ip,int port)
    {
        // Connects the B manager's current socket directly, without racing several addresses.
        BServerManager.BServerSocket.Async_Connect(ip, port, false);
    }

    /// <summary>
    /// 断开服务器连接
    /// </summary>

    public void Disconnect()
    {
        // Only sockets that report connected are closed. The Z heartbeat timer is cancelled by
        // method name on the Z manager.
        if(BServerManager.BServerSocket.IsConnect )
        {
            BServerManager.BServerSocket.CloseSocket(true);
        }
        if(ZServerManager.ZServerSocket.IsConnect)
        {
            ZServerManager.ZServerSocket.CloseSocket(true);
        }
        if(WServerManager.WServerSocket.IsConnect)
        {
            WServerManager.WServerSocket.CloseSocket(true);
        }
        if (ZServerManager.IsInvoking("CS_SEND_ZHEART_BEAT"))
        {
            ZServerManager.CancelInvoke("CS_SEND_ZHEART_BEAT");
        }
    }


    private static NetController myInstance;

    /// <summary>
    /// Found in the scene on first use and cached. It returns null if no NetController is loaded.
    /// </summary>
    public static NetController Instance
    {

        get
        {
            if (myInstance == null)
            {
                myInstance = FindObjectOfType(typeof(NetController)) as NetController;
            }
            return myInstance;
        }
    }


}
