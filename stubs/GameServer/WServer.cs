// Stand-in W server: the game rooms on the ports the room lists name.
namespace StandIn
{
    public partial class StandInServer
    {
        void HandleW(Client client, NetMessageHead head, byte[] body)
        {
        }

        void Disconnected(Client client)
        {
        }
    }
}
