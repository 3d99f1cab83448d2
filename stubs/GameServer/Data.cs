// The stand-in server's data: accounts, games, rooms and settings, read from data.json and then
// kept (and changed) in memory only.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace StandIn
{
    public class Account
    {
        public int Id;
        public string Name;
        public string Password;         //the seed's plain password; registered accounts keep only the hash
        public string PasswordMd5;
        public string Nick;
        public bool Boy = true;
        public int Money;
        public int Bank;
        public int Treasure;
        public string BankPassword = "888888";
        public int Vip;
        public int Master;
        public List<uint> ControlGames = new List<uint>();     //master: the games whose config it may read
        public int Agency;
        public Dictionary<int, int> Props = new Dictionary<int, int>();
        public string Signature = "";
        public CutRecord Cut;           //a game cut off by a disconnect, told once after the next login
        public string WheelDay;         //the day of the last wheel spin
        public int GiveMoney;           //gift coins received in all, and the part of them that may be unlocked
        public int UnlockGiveMoney;
        public bool GoldPackTaken;      //VIP packs taken (in memory)
        public bool DiamondPackTaken;
    }

    /// <summary>One reward of the VIP gold pack: type 1 coins into the bank, 4 YuanBao.</summary>
    public class VipReward
    {
        public int Type;
        public int Amount;
        public string Desc;
    }

    public class Game
    {
        public uint Id;
        public string Name;
        public uint Sort;
        public uint Version;
    }

    public class Room
    {
        public uint Id;
        public uint Game;
        public string Name;
        public int Level = 1;
        public uint Desks = 10;
        public uint People = 6;
        public uint Rule;
        public int LessMoney;
        public int MaxMoney;
        public uint Port;       //offset from the port base
        public uint Online;         //people the room list counts besides those in the room,
        public uint VirtualOnline;  //and how many of them are virtual
        public List<Bot> Bots = new List<Bot>();    //virtual users sitting in the room
    }

    /// <summary>A virtual user of a room, seated at its desk and station.</summary>
    public class Bot
    {
        public int Id;
        public string Nick;
        public bool Boy = true;
        public int Money;
        public byte Desk;
        public byte Station;
    }

    public class Data
    {
        public int PortBase = 7100;
        public string Serial = "BRITETRO.0.0";
        public string MainServer = "127.0.0.1";     //the centre message's main Z server ("": none, the gateway list has it)
        public string DataVersion = "1";
        public string Treaty = "";
        public int RegisterMoney = 1000;
        public List<int> Agencies = new List<int>();
        public int ExchangeRate = 100;          //coins for one YuanBao
        public int TransFlag = 1;               //transfers: on, the least amount, the tax in percent
        public int TransMin = 5000;
        public int TransTax = 1;
        public int LabaPrice = 10;              //YuanBao for one big speaker (served as websitenew's labaprice, moneytype 1)
        public List<VipReward> VipGold = new List<VipReward>();
        public int VipDiamondTreasure = 50;     //the diamond pack: YuanBao paid, coins got
        public int VipDiamondMoney = 60000;
        public List<Account> Accounts = new List<Account>();
        public List<Game> Games = new List<Game>();
        public List<Room> Rooms = new List<Room>();
        public List<ImageNote> ImageNotices = new List<ImageNote>();
        public List<News> News = new List<News>();
        public List<Prize> Wheel = new List<Prize>();      //empty: the wheel is not shown
        public ArenaConfig Arena = new ArenaConfig();     //the rock-paper-scissors arena room (WArena.cs)

        public static Data Load(string file)
        {
            Data data = JsonSerializer.Deserialize<Data>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip });
            foreach (Account account in data.Accounts)
            {
                account.PasswordMd5 = StandInServer.Md5(account.Password);
            }
            return data;
        }
    }

    public class CutRecord
    {
        public long Time;       //Unix seconds
        public string Game;
        public string Room;
        public int Round;
        public int PreMoney;
        public int AfterMoney;
        public int WinLose;
        public string Result;
        public string Detail;   //';' between the games
    }

    public class ImageNote
    {
        public int Id;
        public string Name;
        public string WebUrl;   //a path of the web site
        public string ImgUrl;
    }

    public class News
    {
        public int Id;
        public string Title;
        public string Date;
        public string Content;
    }

    public class Prize
    {
        public int Index;       //the wheel's slot, 1..8
        public int Money;
    }
}
