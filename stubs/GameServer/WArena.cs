// Stand-in W server, the rock-paper-scissors arena room (game 11000100): nothing yet, every message
// goes on to the room core of WServer.cs.
namespace StandIn
{
    public partial class StandInServer
    {
        bool HandleWArena(Client client, NetMessageHead head, byte[] body)
        {
            return false;
        }
    }
}
