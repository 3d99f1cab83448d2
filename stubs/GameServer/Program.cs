// The stand-in game server's program: B, Z, W, F and HTTP on 127.0.0.1 from data.json, and a small
// operator console on stdin (type "help").
using System;
using System.IO;

namespace StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            StandInServer server = new StandInServer(Path.Combine(AppContext.BaseDirectory, "data.json"), args.Length > 0 && args[0] != "website" ? int.Parse(args[0]) : 0);
            if (args.Length > 0 && args[0] == "website")
            {
                Console.Write(server.WebsiteConfig());      //the install's websitenew.xml
                return;
            }
            server.Start();
            Console.WriteLine("game server: B " + server.BPort + ", Z " + server.ZPort + ", F " + server.FPort + ", HTTP " + server.HttpUrl);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine(server.Command(line));
            }
            if (line == null)
            {
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);    //no console: run until killed
            }
            server.Stop();
        }
    }
}
