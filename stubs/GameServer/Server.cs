// The stand-in game server (B, Z, W and F over TCP, HTTP for the config and the web service), all on
// 127.0.0.1. It uses the hall's own structs and DataParse, so both sides share one protocol
// definition; every reply is computed from what clients send and the data in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace StandIn
{
    public enum Kind { B, Z, W, F }

    /// <summary>One TCP connection of a client to B, Z, a W room or F.</summary>
    public class Client
    {
        public Socket Socket;
        public Kind Kind;
        public Room Room;           //W: the room this port serves
        public Account User;        //Z/W: after logon

        public void Send(uint main, uint assistant, uint handleCode = 0, byte[] body = null)
        {
            body = body ?? new byte[0];
            NetMessageHead head = new NetMessageHead { dwMessageSize = (uint)(NetConstDefine.kNetMessageHeadLength + body.Length), dwMainID = main, dwAssistantID = assistant, dwHandleCode = handleCode };
            byte[] frame = new byte[NetConstDefine.kNetMessageHeadLength + body.Length];
            DataParse.StructToBytes(head).CopyTo(frame, 0);
            body.CopyTo(frame, NetConstDefine.kNetMessageHeadLength);
            try
            {
                Socket.Send(frame);
            }
            catch (Exception)
            {
            }
        }

        public void SendStruct<T>(uint main, uint assistant, T body, uint handleCode = 0) where T : struct
        {
            Send(main, assistant, handleCode, DataParse.StructToBytes(body));
        }
    }

    public partial class StandInServer
    {
        public readonly Data Data;
        public readonly int PortBase;
        readonly object sync = new object();
        readonly List<TcpListener> listeners = new List<TcpListener>();
        readonly List<Client> clients = new List<Client>();
        Timer probe;

        public int BPort { get { return PortBase; } }
        public int ZPort { get { return PortBase + 1; } }
        public int HttpPort { get { return PortBase + 2; } }
        public string HttpUrl { get { return "http://127.0.0.1:" + HttpPort + "/"; } }
        public int FPort { get { return PortBase + 3; } }

        public StandInServer(string dataFile, int portBase = 0)
        {
            Data = Data.Load(dataFile);
            PortBase = portBase > 0 ? portBase : Data.PortBase;
        }

        public void Start()
        {
            Listen(BPort, Kind.B, null);
            Listen(ZPort, Kind.Z, null);
            Listen(FPort, Kind.F, null);
            foreach (Room room in Data.Rooms.Where(r => r.Port > 0).GroupBy(r => r.Port).Select(g => g.First()))
            {
                Listen(PortBase + (int)room.Port, Kind.W, room);
            }
            StartHttp();
            //Z and W count a link as lost when nothing arrives for about 30 s: probe every 10 s
            probe = new Timer(delegate { lock (sync) { foreach (Client c in clients.Where(x => x.Kind != Kind.B)) c.Send(1, 1); } }, null, 10000, 10000);
        }

        public void Stop()
        {
            probe?.Dispose();
            StopHttp();
            lock (sync)
            {
                foreach (TcpListener listener in listeners) listener.Stop();
                foreach (Client client in clients) client.Socket.Close();
                clients.Clear();
            }
        }

        void Listen(int port, Kind kind, Room room)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            listeners.Add(listener);
            Task.Run(async () =>
            {
                while (true)
                {
                    Socket socket;
                    try { socket = await listener.AcceptSocketAsync(); }
                    catch (Exception) { return; }
                    socket.NoDelay = true;
                    Client client = new Client { Socket = socket, Kind = kind, Room = room };
                    lock (sync)
                    {
                        clients.Add(client);
                        client.Send(1, 3);      //connect success: the servers speak first
                    }
                    _ = Task.Run(() => Receive(client));
                }
            });
        }

        async Task Receive(Client client)
        {
            byte[] buffer = new byte[8192];
            MemoryStream pending = new MemoryStream();
            try
            {
                while (true)
                {
                    int count = await client.Socket.ReceiveAsync(new ArraySegment<byte>(buffer), SocketFlags.None);
                    if (count <= 0) break;
                    pending.Write(buffer, 0, count);
                    byte[] data = pending.ToArray();
                    int offset = 0;
                    while (data.Length - offset >= NetConstDefine.kNetMessageHeadLength)
                    {
                        int size = (int)BitConverter.ToUInt32(data, offset);
                        if (size < NetConstDefine.kNetMessageHeadLength) throw new InvalidDataException("bad size " + size);
                        if (data.Length - offset < size) break;
                        byte[] body = new byte[size - NetConstDefine.kNetMessageHeadLength];
                        Array.Copy(data, offset + NetConstDefine.kNetMessageHeadLength, body, 0, body.Length);
                        NetMessageHead head = DataParse.BytesToStruct<NetMessageHead>(data.Skip(offset).Take(NetConstDefine.kNetMessageHeadLength).ToArray());
                        offset += size;
                        lock (sync)
                        {
                            try { Handle(client, head, body); }
                            catch (Exception ex) { Console.Error.WriteLine("server: " + client.Kind + " " + head.dwMainID + "/" + head.dwAssistantID + ": " + ex); }
                        }
                    }
                    pending = new MemoryStream();
                    pending.Write(data, offset, data.Length - offset);
                }
            }
            catch (Exception)
            {
            }
            lock (sync)
            {
                clients.Remove(client);
                Disconnected(client);
            }
            client.Socket.Close();
        }

        void Handle(Client client, NetMessageHead head, byte[] body)
        {
            if (head.dwMainID == 1 && head.dwAssistantID == 1)      //heartbeat: only F answers it with 1/1
            {
                if (client.Kind == Kind.F) client.Send(1, 1);
                return;
            }
            switch (client.Kind)
            {
                case Kind.B: HandleB(client, head, body); break;
                case Kind.Z: HandleZ(client, head, body); break;
                case Kind.W: HandleW(client, head, body); break;
                case Kind.F: HandleF(client, head, body); break;
            }
        }

        IEnumerable<Client> ZClients { get { return clients.Where(c => c.Kind == Kind.Z && c.User != null); } }

        /// <summary>Operator console: pushes that only a person at the server can trigger.</summary>
        public string Command(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            lock (sync)
            {
                switch (words[0])
                {
                    case "users":
                        return string.Join("\n", ZClients.Select(c => c.User.Name + " " + c.User.Id + " money " + c.User.Money + " bank " + c.User.Bank + " yuanbao " + c.User.Treasure));
                    case "room":
                        return RoomCommand(words.Length > 1 ? words[1] : "");
                    default:
                        return HallCommand(words[0], words.Length > 1 ? words[1] : "") ?? "commands: users, room ID, marquee TEXT, mail USER N, quit";
                }
            }
        }

        public static string Md5(string text)
        {
            return string.Concat(CommonManager.EncryptPwd(text ?? "").Select(b => b.ToString("x2")));
        }

        static string Text(byte[] bytes)
        {
            return CommonManager.TrimByteString(CommonManager.ByteArrayToString(bytes));
        }

        static byte[] Bytes(string text, int length)
        {
            return CommonManager.StringToByteArray(text, length);
        }

        static byte[] Join(params byte[][] parts)
        {
            return parts.SelectMany(p => p).ToArray();
        }

        static byte[] Count(int count)
        {
            return BitConverter.GetBytes(count);
        }

        /// <summary>A list body: the count, then the records.</summary>
        static byte[] Counted<T>(IEnumerable<T> records) where T : struct
        {
            List<byte[]> parts = records.Select(r => DataParse.StructToBytes(r)).ToList();
            return Join(new[] { Count(parts.Count) }.Concat(parts).ToArray());
        }
    }
}
