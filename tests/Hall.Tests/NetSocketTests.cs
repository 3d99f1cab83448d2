/*
 * Checks that NetSocket cuts a raw TCP stream into whole messages for the Z server. A loopback
 * TcpListener plays the server: it sends two frames in one write, then one frame in two writes.
 * The client runs inside the player loop, which Player.Frame steps and Pump repeats until a
 * condition holds. The whole frames collect in NetZServer's ZServerMessageList, and closing the
 * server's socket must then set NetZServer.IsCloseServerSocket.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// The Z/W/B client socket cuts the TCP stream into whole messages by the head's size.
public class NetSocketTests
{
    static byte[] Frame(uint main, uint assistant, int bodyLength)
    {
        // dwMessageSize counts the 24-byte head plus the body, so Frame(100, 5, 30) is 54 bytes.
        // Each body byte takes its index, so frames differ from each other byte for byte.
        NetMessageHead head = new NetMessageHead { dwMessageSize = (uint)(24 + bodyLength), dwMainID = main, dwAssistantID = assistant };
        byte[] frame = new byte[24 + bodyLength];
        DataParse.StructToBytes(head).CopyTo(frame, 0);
        for (int i = 24; i < frame.Length; i++)
        {
            frame[i] = (byte)i;
        }
        return frame;
    }

    [Fact]
    public void MessagesJoinedOrSplitReachTheListWhole()
    {
        SynchronizationContext xunitContext = SynchronizationContext.Current;
        try { JoinedOrSplit(); }
        finally { SynchronizationContext.SetSynchronizationContext(xunitContext); }     //the player loop took this thread over
    }

    static void JoinedOrSplit()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        GameObject go = new GameObject("NetController");
        NetZServer zServer = go.AddComponent<NetZServer>();
        zServer.enabled = false;
        NetController controller = go.AddComponent<NetController>();
        controller.ZServerManager = zServer;
        NetSocket socket = new NetSocket(controller, ServerTypes.Z_SERVER, true, 0);
        Player.Frame(0.02f);

        socket.Async_Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port, false);
        System.Threading.Tasks.Task<Socket> accept = listener.AcceptSocketAsync();
        Pump(() => accept.IsCompleted);
        Socket server = accept.Result;
        // 83 bytes in one send: the 54-byte frame at offset 0 and the 29-byte frame at offset 54.
        byte[] two = new byte[24 + 30 + 24 + 5];
        Frame(100, 5, 30).CopyTo(two, 0);
        Frame(101, 1, 5).CopyTo(two, 54);
        server.Send(two);
        byte[] split = Frame(140, 7, 300);
        // The first 100 of 324 bytes leave the third frame incomplete. Two messages must arrive
        // before the remaining 224 bytes are sent.
        server.Send(split, 0, 100, SocketFlags.None);
        Pump(() => zServer.ZServerMessageList.Count >= 2);
        server.Send(split, 100, split.Length - 100, SocketFlags.None);
        Pump(() => zServer.ZServerMessageList.Count >= 3);

        Assert.Equal(3, zServer.ZServerMessageList.Count);
        Assert.Equal(Frame(100, 5, 30), zServer.ZServerMessageList[0]);
        Assert.Equal(Frame(101, 1, 5), zServer.ZServerMessageList[1]);
        Assert.Equal(split, zServer.ZServerMessageList[2]);
        Assert.True(socket.IsConnect);

        server.Close();
        Pump(() => NetZServer.IsCloseServerSocket);
        Assert.True(NetZServer.IsCloseServerSocket);
        listener.Stop();
    }

    static void Pump(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        // Steps the player loop every 5 ms for at most 5 seconds and returns either way; the
        // asserts after it decide.
        while (!done() && watch.Elapsed.TotalSeconds < 5)
        {
            Player.Frame(0.02f);
            Thread.Sleep(5);
        }
    }
}
