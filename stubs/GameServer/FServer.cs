// Stand-in F server, the friend gateway: the ranking of all accounts by coins, with their mottos.
using System.Collections.Generic;
using System.Linq;

namespace StandIn
{
    public partial class StandInServer
    {
        void HandleF(Client client, NetMessageHead head, byte[] body)
        {
            if (head.dwMainID != 16777264 || head.dwAssistantID != 65) return;
            //the richest first, each with its place, then the asking user's own entry with iID 0
            MSG_C_RequestCoopRankList request = DataParse.BytesToStruct<MSG_C_RequestCoopRankList>(body);
            List<sOneCoopRankItem> items = Data.Accounts.OrderByDescending(a => a.Money).Select((a, i) => RankItem(i + 1, a)).ToList();
            Account user = Data.Accounts.FirstOrDefault(a => a.Id == request.iUserID);
            if (user != null) items.Add(RankItem(0, user));
            client.Send(16777264, 0x42, 0, Counted(items));
        }

        static sOneCoopRankItem RankItem(int id, Account account)
        {
            return new sOneCoopRankItem { iID = id, szRankName = Bytes(account.Nick, 64), szRankSign = Bytes(account.Signature, 128), iRankMoney = account.Money };
        }
    }
}
