// Stand-in Z server, money: gift coins, the bag's props, VIP info, exchange, bank and speakers,
// all computed on the server's own balances.
namespace StandIn
{
    public partial class StandInServer
    {
        bool HandleZMoney(Client client, NetMessageHead head, byte[] body)
        {
            Account user = client.User;
            switch (head.dwMainID)
            {
                case 113:       //gift coins
                    client.SendStruct(113, 3, new MSG_S_GET_GIVE_MOENY_INFO { iUserID = user.Id });
                    return true;
                case 140:       //the props in the bag: one message a prop
                    if (head.dwAssistantID == 1)
                        foreach (System.Collections.Generic.KeyValuePair<int, int> prop in user.Props) client.SendStruct(140, 1, PropOf(user, prop.Key));
                    return true;
                case 16777225:  //VIP
                    if (head.dwAssistantID == 18) client.SendStruct(16777225, 19, VipInfo(user));
                    return true;
            }
            return false;
        }

        MSG_PROP_S_GETPROP PropOf(Account user, int propID)
        {
            string name = propID == 1 ? "大喇叭" : propID == 2 ? "小喇叭" : "超级喇叭";
            return new MSG_PROP_S_GETPROP { dwUserID = user.Id, nPropID = propID, nHoldCount = user.Props[propID], szPropName = Bytes(name, 50) };
        }

        MSG_S_REFRASH_VIP_INFO_RSP VipInfo(Account user)
        {
            return new MSG_S_REFRASH_VIP_INFO_RSP { iUserID = user.Id, iVipLevel = user.Vip, iNexVipLevel = user.Vip + 1, iNextLevelTreasure = 100 * (user.Vip + 1) };
        }
    }
}
