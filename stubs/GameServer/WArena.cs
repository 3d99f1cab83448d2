// Stand-in W server, the rock-paper-scissors arena room (game ConfigInfo.ShiTouJianDaoBuGameID):
// its config, arenas set up on its desks with the owner's stake and hand, challenges by sitting at
// one, the round the challenger's game program plays (W settles it) and the records of the rounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandIn
{
    /// <summary>The arena config the room sends (sJianDaoConfig); tax in percent of the winnings, lifetime in hours.</summary>
    public class ArenaConfig
    {
        public int MaxMoney = 100000;
        public int MinMoney = 100;
        public int MaxCount = 10;
        public int Tax = 5;
        public int LifeTime = 24;
    }

    /// <summary>One arena: a desk of the arena room with its owner's stake and hand.</summary>
    public class Arena
    {
        public Room Room;
        public byte Desk;
        public int Serial;
        public Account Owner;
        public string Name;
        public string Password;
        public int Money;
        public int Hand;            //the owner's, fixed at creation (enHandType: 1 scissors, 2 stone, 3 cloth)
        public long EndTime;        //Unix seconds
        public Account Challenger;  //seated, until the round is settled or they leave
        public bool Begun;
    }

    public partial class StandInServer
    {
        readonly List<Arena> arenas = new List<Arena>();
        readonly List<MSG_GET_JianDao_Record> arenaRecords = new List<MSG_GET_JianDao_Record>();
        int arenaSerial;

        bool HandleWArena(Client client, NetMessageHead head, byte[] body)
        {
            if (client.User == null || client.Room == null || client.Room.Game != ConfigInfo.ShiTouJianDaoBuGameID) return false;
            Arena own = arenas.FirstOrDefault(a => a.Room == client.Room && a.Challenger == client.User);
            switch (head.dwMainID * 1000 + head.dwAssistantID)
            {
                case 102025:    //config, then the arenas of the room
                    ArenaConfig config = Data.Arena;
                    client.SendStruct(102, 25, new sJianDaoConfig { nMaxMoney = config.MaxMoney, nMinMoney = config.MinMoney, nMaxCount = config.MaxCount, nTax = config.Tax, nLifeTime = config.LifeTime });
                    client.Send(101, 4, 0, Join(arenas.Where(a => a.Room == client.Room).Select(a => DataParse.StructToBytes(StationOf(a))).ToArray()));
                    return true;
                case 102020:
                    CreateArena(client, DataParse.BytesToStruct<MSG_CGR_CREATE_DESK>(body));
                    return true;
                case 102021:
                    DissolveArena(client, DataParse.BytesToStruct<MSG_GR_DEL_CRTEATE_DESK>(body).bDeskNo);
                    return true;
                case 102024:
                    SendArenaRecords(client);
                    return true;
                case 102002:    //a challenge: refused here, or seated by the room
                    return !Challenge(client, DataParse.BytesToStruct<MSG_GR_S_UserSit>(body));
                case 150001:    //the challenger's game agrees: the round begins
                    if (own == null || own.Begun) return own != null;
                    own.Begun = true;
                    foreach (Client c in RoomClients(client.Room)) c.Send(103, 4, own.Desk);
                    return true;
                case 180010:    //the challenger's hand
                    int hand = body.Length >= 4 ? BitConverter.ToInt32(body, 0) : 0;
                    if (own != null && own.Begun && hand >= 1 && hand <= 3) SettleArena(own, hand);
                    return own != null;
                case 102001:    //standing up leaves the arena to the next challenger
                    if (own != null) own.Challenger = null;
                    return false;
            }
            return false;
        }

        IEnumerable<Client> RoomClients(Room room)
        {
            return clients.Where(c => c.Kind == Kind.W && c.Room == room && c.User != null);
        }

        /// <summary>A challenger sits at the arena (one who left the room no longer counts).</summary>
        bool Challenged(Arena arena)
        {
            return arena.Challenger != null && RoomClients(arena.Room).Any(c => c.User == arena.Challenger);
        }

        MSG_GR_DeskStation2 StationOf(Arena arena)
        {
            return new MSG_GR_DeskStation2
            {
                bDeskNo = arena.Desk,
                bHavePass = arena.Password.Length > 0 ? 1 : 0,
                uOwnerUserID = arena.Owner.Id,
                nMoney = arena.Money,
                nDeskSerialNum = arena.Serial,
                nEndTime = (int)arena.EndTime,
                nAgencyID = arena.Owner.Agency,
                szDeskName = Bytes(arena.Name, 61),
                szNickName = Bytes(arena.Owner.Nick, 61),
            };
        }

        /// <summary>The user's balances after a change: to the arena room if there, else to the hall.</summary>
        void SendMoney(Account user)
        {
            List<Client> to = clients.Where(c => c.User == user && c.Kind == Kind.W).ToList();
            foreach (Client c in to.Count > 0 ? to : clients.Where(c => c.User == user && c.Kind == Kind.Z).ToList()) SendBalances(c);
        }

        void CreateArena(Client client, MSG_CGR_CREATE_DESK create)
        {
            Account user = client.User;
            ArenaConfig config = Data.Arena;
            byte desk = (byte)Enumerable.Range(0, (int)client.Room.Desks).FirstOrDefault(d => !arenas.Any(a => a.Room == client.Room && a.Desk == d), 255);
            uint code = create.nMoney < config.MinMoney || create.nMoney > config.MaxMoney || create.nRet < 1 || create.nRet > 3 ? 3u
                : create.nMoney > user.Money ? 1u : desk == 255 ? 2u : 0u;
            client.Send(102, 22, code);
            if (code != 0) return;
            user.Money -= create.nMoney;
            Arena arena = new Arena
            {
                Room = client.Room, Desk = desk, Serial = ++arenaSerial, Owner = user, Name = Text(create.szDeskName), Password = Text(create.szPassWord),
                Money = create.nMoney, Hand = create.nRet, EndTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + config.LifeTime * 3600L,
            };
            arenas.Add(arena);
            SendMoney(user);
            foreach (Client c in RoomClients(client.Room)) c.SendStruct(101, 4, StationOf(arena));
        }

        void DissolveArena(Client client, byte desk)
        {
            Arena arena = arenas.FirstOrDefault(a => a.Room == client.Room && a.Desk == desk);
            if (arena == null || arena.Owner != client.User)
            {
                client.Send(102, 27, 1);
                return;
            }
            if (Challenged(arena))
            {
                client.Send(102, 27, 2);
                return;
            }
            arena.Owner.Money += arena.Money;
            SendMoney(arena.Owner);
            RemoveArena(arena);
        }

        void RemoveArena(Arena arena)
        {
            arenas.Remove(arena);
            foreach (Client c in RoomClients(arena.Room)) c.SendStruct(102, 21, new MSG_GR_DEL_CRTEATE_DESK { bDeskNo = arena.Desk });
        }

        /// <summary>Checks a challenge (102/2); false refuses it with a sit result code (102/8).</summary>
        bool Challenge(Client client, MSG_GR_S_UserSit sit)
        {
            Arena arena = arenas.FirstOrDefault(a => a.Room == client.Room && a.Desk == sit.bDeskIndex);
            ERR_GR_SIT_RESULTS refusal = arena == null || arena.Owner == client.User ? ERR_GR_SIT_RESULTS.NotThisPosition
                : Challenged(arena) ? ERR_GR_SIT_RESULTS.HasPeople
                : arena.Password != Text(sit.szPassword) ? ERR_GR_SIT_RESULTS.PassError
                : client.User.Money < arena.Money ? ERR_GR_SIT_RESULTS.LowerWalletMoney : ERR_GR_SIT_RESULTS.Success;
            if (refusal != ERR_GR_SIT_RESULTS.Success)
            {
                client.Send(102, 8, (uint)refusal);
                return false;
            }
            arena.Challenger = client.User;
            arena.Begun = false;
            return true;
        }

        /// <summary>Scissors beat cloth, stone beats scissors, cloth beats stone; the winner takes the stake less the tax.</summary>
        void SettleArena(Arena arena, int hand)
        {
            Account owner = arena.Owner, challenger = arena.Challenger;
            int result = hand == arena.Hand ? 0 : hand % 3 + 1 == arena.Hand ? -1 : 1;      //for the challenger
            int tax = result == 0 ? 0 : arena.Money * Data.Arena.Tax / 100, change = result * arena.Money - (result > 0 ? tax : 0);
            challenger.Money += change;
            if (result < 0) owner.Money += arena.Money * 2 - tax;
            arenaRecords.Add(new MSG_GET_JianDao_Record
            {
                nChangeMoney = change, nTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), nOwnerRet = arena.Hand, nChangeRet = hand, nOwnerID = owner.Id,
                DeskSerialNum = arena.Serial, nChallengeID = challenger.Id, nAreadId = owner.Agency, nTaxMoney = tax,
                szOwnerName = Bytes(owner.Nick, 61), szChallengeName = Bytes(challenger.Nick, 61),
            });
            arena.Begun = false;
            SendMoney(challenger);
            SendMoney(owner);
            foreach (Client c in RoomClients(arena.Room)) c.Send(103, 5, arena.Desk);
            //a draw leaves the arena standing
            if (result != 0) RemoveArena(arena);
        }

        /// <summary>The user's rounds as owner or challenger, 10 a message; handle code 2 marks the last.</summary>
        void SendArenaRecords(Client client)
        {
            List<MSG_GET_JianDao_Record> mine = arenaRecords.Where(r => r.nOwnerID == client.User.Id || r.nChallengeID == client.User.Id).ToList();
            for (int i = 0; i == 0 || i < mine.Count; i += 10)
            {
                List<MSG_GET_JianDao_Record> part = mine.Skip(i).Take(10).ToList();
                client.Send(102, 24, i + 10 >= mine.Count ? 2u : 1u, Join(new[] { Count(part.Count) }.Concat(part.Select(r => DataParse.StructToBytes(r))).ToArray()));
            }
        }
    }
}
