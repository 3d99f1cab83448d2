/*
 * Defines a fixed-layout struct for game info from the B server, then manages the B server
 * connection. NetBServer handles messages queued in BServerMessageList, one per frame. Early
 * replies trigger a parameter request and add Z server addresses to
 * ZServerManager.ZServerAddressList. The B center reply adds the main server address and supplies
 * the F server address. It also starts the F server connection, closes the B socket, and tells
 * HallManager the B step succeeded. Init receives the NetController, creates the B socket, and
 * keeps the controller for reaching the Z and F managers.
 */
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using UnityEngine;

    /// <summary>
    /// b服务器的返回的信息信息
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SGameBaseInfo
    {
        /// <summary>
        /// 房间人数
        /// </summary>
        public int iDeskPeople;

        ///<summary>进入房间需要的最小经验值</summary>
	    public int iLessExperience;

        ///<summary>进入房间该游戏需要的最小贡献值</summary>
        public int iPower;

        ///<summary>房间规则</summary>
	    public uint lRoomRule;

        ///<summary>游戏中的游戏类型ID(KINDID)</summary>
	    public uint iGameNameID;

        ///<summary>房间级别 0:表示游戏自动选择房间级别;1:初级场;2:中级场;3:高级场;4：比赛场; </summary>
	    public int iRoomLevel;

        ///<summary>游戏服务器名称 </summary>
	    [MyType(122)]
        public byte[] szGameRoomName;

        ///<summary>游戏名称 </summary>
        [MyType(122)]
        public byte[] szGameName;

        ///<summary>该游戏是否允许玩家聊天 </summary>
        public byte bCanTalk;

	    ///<summary>游戏中的比赛类型ID: 0表示非比赛游戏,1-比赛类型游戏,2-VIP游戏,3-积分结盟游戏 </summary>
        public int iContestType;

	    ///<summary>该游戏在该房间可设置最高分数 </summary>
	    [MyType(600)]
        public byte[] money;

        ///<summary>该游戏在该房间可设置虚拟分数 </summary>
        [MyType(600)]
        public byte[] virtualMoney;

        //任务奖励方式
	    public uint uTaskAwardType;

        //大盘游戏子任务奖励单位
        public uint uTaskAwardUnit;

        //是否显示该房间的排行榜
        public int iShowRoomTab;

        /// <summary>
        /// Calling this with any int allocates the four byte arrays at the sizes their MyType
        /// attributes give, 122 and 600. A default-constructed struct leaves them null.
        /// </summary>
        public SGameBaseInfo(int a) : this()
        {
            szGameRoomName = new byte[122];
            szGameName = new byte[122];
            money = new byte[600];
            virtualMoney = new byte[600];
        }
    }
/// <summary>
/// B服务器管理
/// </summary>
public class NetBServer : MonoBehaviour
{
    /// <summary>
    /// b服务端socket
    /// </summary>
    public NetSocket BServerSocket;

    /// <summary>
    /// 前端b服务器返回的信息
    /// </summary>
    public BCenterMsg BCenterMsg;


    /// <summary>
    /// 包含F、Z、W服务器
    /// </summary>
    private NetController NetManager;


    /// <summary>
    /// 消息列表
    /// </summary>
    public List<byte[]> BServerMessageList = new List<byte[]>();
   
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="controller"></param>
    public void Init(NetController controller)
    {
        // The default B socket gets the buffer flag false and ID 0, the same flag
        // Test_ConnectServer uses for B servers.
        BServerSocket = new NetSocket(controller, ServerTypes.B_SERVER, false, 0);
        NetManager = controller;
    }

    /// <summary>
    /// Handles at most one queued message per frame, oldest first.
    /// </summary>
    void Update()
    {
        if(BServerMessageList.Count>0)
        {
            HandleBServerData(BServerMessageList[0]);
            BServerMessageList.RemoveAt(0);
        }
    }

    /// <summary>
    /// 处理消息
    /// </summary>
    /// <param name="msgData"></param>
    private void HandleBServerData(byte[] msgData)
    {
        // Messages shorter than the message header are dropped.
        if (msgData == null || msgData.Length < NetConstDefine.kNetMessageHeadLength)
        {
           
            return;
        }
        byte[] remainingData;
        //顺序不要搞错了，先解析数据，再解析消息头
        byte[] headData = DataParse.ReceiveData(msgData, out remainingData, NetConstDefine.kNetMessageHeadLength);
        NetMessageHead head = DataParse.BytesToStruct<NetMessageHead>(headData);
        switch (head.dwMainID)
        {
                // 省市县列表 和游戏列表公用
            case 1:
                // Assistant 2 or 3 triggers a request under main ID 102. With ConfigInfo.IsHunFu
                // set, it sends a default MSG_C_RGAME_PARA_REQ with assistant 1. Otherwise it
                // sends an empty message with assistant 0.
                if (head.dwAssistantID == 2 || head.dwAssistantID == 3)
                {

                    if (ConfigInfo.IsHunFu)
                    {
                        MSG_C_RGAME_PARA_REQ sendData = new MSG_C_RGAME_PARA_REQ();
                        BServerSocket.SendData<MSG_C_RGAME_PARA_REQ>(sendData, 102, 1);
                    }
                    else
                    {
                        BServerSocket.SendData(102, 0, 0u);
                    }
                }
                break;

            case 16777251:
                if (head.dwAssistantID == 1)
                {
                    Debug.Log("获取z服务器地址列表");

                    //DDWORD	 = 4字节标志：表示IP地址个数
                    if (remainingData.Length <= 4)
                    {
                        return;
                    }
                    // The count read from the first 4 bytes also bounds the loop. With a count of
                    // 3 and only 2 records parsed, 2 addresses are added. With a count of 1 and 4
                    // records, only the first is used.
                    int iCount = System.BitConverter.ToInt32(remainingData, 0);
                    byte[] remainIPData = new byte[remainingData.Length - 4];
                    System.Array.Copy(remainingData, 4, remainIPData, 0, remainIPData.Length);
                    List<GwAddrInfo> zServerAddressList = DataParse.ByteListToStructList<GwAddrInfo>(remainIPData);
                    for (int i = 0; i < zServerAddressList.Count && i < iCount; i++)
                    {
                        // IP strings are cut at the first NUL and parsed. Any other string is
                        // resolved through DNS, and the first address is used.
                        string ip = CommonManager.ByteArrayToString(zServerAddressList[i].szGwIP);
                        ServerAddress address = new ServerAddress();
                        if (CommonManager.IsIPString(ip))
                        {
                            Debug.Log(" mainServer:" + CommonManager.GetIPStr(ip));
                            address.ServerIPAddress = null;
                            //这里面做下表示，因为有可能得到的byte数组，长度不够，有可能是 0.0.00.0\0\0\0\0，需要做下表示
                            char[] chars = ip.ToCharArray();
                            string strIP = string.Empty;
                            for (int j = 0; j < chars.Length; j++)
                            {
                                if (chars[j].GetHashCode() == 0)
                                {
                                    break;
                                }
                                strIP += chars[j].ToString();
                            }
                            if (!IPAddress.TryParse(strIP, out address.ServerIPAddress))
                            {
                                Debug.LogError("转化IP出错");
                                address.ServerIPAddress = null;
                            }
                        }
                        else
                        {
                            try
                            {
                                // If the lookup throws or returns no addresses, the exception is
                                // swallowed and ServerIPAddress stays null. Test_ConnectServer
                                // skips such entries.
                                IPAddress[] IPs = System.Net.Dns.GetHostAddresses(ip);
                                address.ServerIPAddress = IPs[0];
                            }
                            catch
                            { 
                            }
                        }
                        address.ServerPort = zServerAddressList[i].iPort;
                        // Addresses are appended without clearing the list, so the entries from
                        // this reply add to whatever is already there.
                        NetManager.ZServerManager.ZServerAddressList.Add(address);
                    }
                   
                }
                break;
            //后端的返回
            case 102:
                if (head.dwAssistantID == 0)
                {
                   
                    // The whole body is read as one BCenterMsg. The main server, F server and
                    // friend gateway values used below and in LoginFamily all come from it.
                    BCenterMsg = DataParse.BytesToStruct<BCenterMsg>(remainingData);

                    Debug.Log("  m_is_haveZhuanZhang:" + BCenterMsg.m_is_haveZhuanZhang + "  m_strGameSerialNO:" + CommonManager.ByteArrayToString(BCenterMsg.m_strGameSerialNO) + "  m_strMainserverIPAddr:" +
                        CommonManager.ByteArrayToString(BCenterMsg.m_strMainserverIPAddr) + "  m_iMainserverPort:" + BCenterMsg.m_iMainserverPort + "  m_strMainserverIPAddrCnc:" + CommonManager.ByteArrayToString(BCenterMsg.m_strMainserverIPAddrCnc) + 
                        "  m_iMainserverPortCnc:" + BCenterMsg.m_iMainserverPortCnc +"   m_strFriendGwIPAddr:" + CommonManager.ByteArrayToString(BCenterMsg.m_strFriendGwIPAddr)
                        + "  m_iFriendGwPort:" + BCenterMsg.m_iFriendGwPort);
                    string ip = CommonManager.ByteArrayToString(BCenterMsg.m_strMainserverIPAddr);
                    ServerAddress zAddress = new ServerAddress();
                    if (CommonManager.IsIPString(ip))
                    {
                        // 解析不了的（比如全是 \0 的空字段）留空，Test_ConnectServer 会跳过
                        IPAddress.TryParse(ip, out zAddress.ServerIPAddress);
                    }
                    else
                    {
                        try
                        {
                            IPAddress[] IPs = System.Net.Dns.GetHostAddresses(ip);
                            zAddress.ServerIPAddress = IPs[0];
                        }
                        catch
                        {

                        }
                    }
                    // The main server address from this reply is appended to the same list as the
                    // Z addresses from 16777251, becoming one more candidate.
                    zAddress.ServerPort = BCenterMsg.m_iMainserverPort;
                    NetManager.ZServerManager.ZServerAddressList.Add(zAddress);

                    //f 服务器
                    NetManager.FServerManager.FServerIP = CommonManager.ByteArrayToString(BCenterMsg.m_strFriendGwIPAddr);
                    NetManager.FServerManager.FServerPort = BCenterMsg.m_iFriendGwPort;
                    NetManager.FServerManager.ConnnectFServer();
                    // The F server connect has already started, so the B socket is closed only
                    // after its data has been passed on. HallManager is notified last.
                    BServerSocket.CloseSocket(true);
                    HallManager.Instance.ConnectBServerSuccess();
                }
                break;
        }
    }


    private static NetBServer myInstance;

    /// <summary>
    /// Found in the scene on first use and cached. It returns null if no NetBServer is loaded.
    /// </summary>
    public static NetBServer Instance
    {

        get
        {
            if (myInstance == null)
            {
                myInstance = FindObjectOfType(typeof(NetBServer)) as NetBServer;
            }
            return myInstance;
        }
    }
}
