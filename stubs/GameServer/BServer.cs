// Stand-in B server: the gateway that hands out the Z address, the client serial for the update
// check and the update address.
namespace StandIn
{
    public partial class StandInServer
    {
        void HandleB(Client client, NetMessageHead head, byte[] body)
        {
            if (head.dwMainID != 102) return;
            //the Z address list, then the centre message with the main Z server
            GwAddrInfo gateway = new GwAddrInfo { szGwIP = Bytes("127.0.0.1", 50), iPort = ZPort };
            client.Send(16777251, 1, 0, Join(Count(1), DataParse.StructToBytes(gateway)));
            BCenterMsg centre = new BCenterMsg
            {
                m_is_haveZhuanZhang = 1,
                m_strGameSerialNO = Bytes(Data.Serial, 50),
                m_strMainserverIPAddr = Bytes(Data.MainServer, 20),
                m_iMainserverPort = ZPort,
                m_strMainserverIPAddrCnc = Bytes("127.0.0.1", 20),
                m_iMainserverPortCnc = ZPort,
                m_strFriendGwIPAddr = Bytes("127.0.0.1", 20),
                m_iFriendGwPort = FPort,
                m_strDownLoadUpdatepADDR = Bytes(HttpUrl + "update", 128),
            };
            client.SendStruct(102, 0, centre);
        }
    }
}
