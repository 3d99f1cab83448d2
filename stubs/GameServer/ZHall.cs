// Stand-in Z server, hall services: the honour board, the settlement of a game cut off by a
// disconnect, the prize wheel, and the pushes an operator triggers (marquee, mail).
namespace StandIn
{
    public partial class StandInServer
    {
        bool HandleZHall(Client client, NetMessageHead head, byte[] body)
        {
            switch (head.dwMainID)
            {
                case 117:       //honour board: two records a message
                    return true;
                case 16777266:  //settlement of a game cut off by a disconnect: none
                    client.Send(16777266, 1, 1);
                    return true;
                case 16777223:  //prize wheel: not shown
                    if (head.dwAssistantID == 80) client.SendStruct(16777223, 80, new MSG_S_DW_ROULETTE_INFO());
                    return true;
            }
            return false;
        }

        /// <summary>Operator console commands of the hall services; null when the command is not one of them.</summary>
        string HallCommand(string verb, string rest)
        {
            return null;
        }

        /// <summary>HTTP of the hall services (notices, the web service's user calls); null when not one of them.</summary>
        byte[] HallRoute(string path, System.Collections.Specialized.NameValueCollection query)
        {
            return null;
        }
    }
}
