// Stand-in W server, the rock-paper-scissors arena room (game ConfigInfo.ShiTouJianDaoBuGameID):
// its config, arenas set up on its desks with the owner's stake and hand, challenges by sitting at
// one (seated by the room core of WServer.cs), the round the challenger's game program plays against
// the owner's hand (settled here) and the records of the rounds.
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
    }

    public partial class StandInServer
    {
        public readonly List<Arena> Arenas = new List<Arena>();
        public readonly List<MSG_GET_JianDao_Record> ArenaRecords = new List<MSG_GET_JianDao_Record>();
        int arenaSerial;

        bool HandleWArena(Client client, NetMessageHead head, byte[] body)
        {
            RoomUser user = UserOf(client);
            if (user == null || client.Room.Game != ConfigInfo.ShiTouJianDaoBuGameID) return false;
            switch ((head.dwMainID, head.dwAssistantID))
            {
                case (NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GET_JIANDAO_CONFIG):    //config, then the arenas of the room
                    ArenaConfig config = Data.Arena;
                    client.SendStruct(NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GET_JIANDAO_CONFIG, new sJianDaoConfig { nMaxMoney = config.MaxMoney, nMinMoney = config.MinMoney, nMaxCount = config.MaxCount, nTax = config.Tax, nLifeTime = config.LifeTime });
                    client.Send(NetConstDefine.MDM_GR_INFO, NetConstDefine.ASS_GR_LOGON_SUCCESS, 0, Join(Arenas.Where(a => a.Room == client.Room).Select(a => DataParse.StructToBytes(StationOf(a))).ToArray()));
                    return true;
                case (NetConstDefine.MDM_GR_USER_ACTION, 20):
                    CreateArena(client, DataParse.BytesToStruct<MSG_CGR_CREATE_DESK>(body));
                    return true;
                case (NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_OUT_DESK):
                    DissolveArena(client, DataParse.BytesToStruct<MSG_GR_DEL_CRTEATE_DESK>(body).bDeskNo);
                    return true;
                case (NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GET_JIANDAO_RECORD):
                    SendArenaRecords(client);
                    return true;
                case (NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GR_USER_SIT):    //a challenge: refused here, else seated by the room core
                    return !Challenge(user, DataParse.BytesToStruct<MSG_GR_S_UserSit>(body));
                case (180, 10):    //the challenger's hand, once the round has begun
                    Arena arena = Arenas.FirstOrDefault(a => a.Room == client.Room && a.Desk == user.Desk);
                    int hand = body.Length >= 4 ? BitConverter.ToInt32(body, 0) : 0;
                    if (arena != null && user.State == NetConstDefine.USER_PLAY_GAME && hand >= 1 && hand <= 3) SettleArena(arena, user, hand);
                    return true;
            }
            return false;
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

        /// <summary>The user's balances after a change: to the room if there, else to the hall.</summary>
        void SendMoney(Account user)
        {
            List<Client> to = clients.Where(c => c.User == user && c.Kind == Kind.W).ToList();
            foreach (Client c in to.Count > 0 ? to : ZClients.Where(c => c.User == user).ToList()) SendBalances(c);
        }

        void CreateArena(Client client, MSG_CGR_CREATE_DESK create)
        {
            Account user = client.User;
            ArenaConfig config = Data.Arena;
            //a free desk: no arena and nobody seated (a challenger may still sit at a settled one)
            int desk = Enumerable.Range(0, (int)client.Room.Desks).FirstOrDefault(d => !Arenas.Any(a => a.Room == client.Room && a.Desk == d) && !UsersOf(client.Room).Any(u => u.Desk == d), -1);
            uint code = create.nMoney < config.MinMoney || create.nMoney > config.MaxMoney || create.nRet < 1 || create.nRet > 3 ? 3u
                : create.nMoney > user.Money ? 1u : desk < 0 ? 2u : 0u;
            client.Send(NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_CHUANGJIAN_DESK, code);
            if (code != 0) return;
            user.Money -= create.nMoney;
            Arena arena = new Arena
            {
                Room = client.Room, Desk = (byte)desk, Serial = ++arenaSerial, Owner = user, Name = Text(create.szDeskName), Password = Text(create.szPassWord),
                Money = create.nMoney, Hand = create.nRet, EndTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + config.LifeTime * 3600L,
            };
            Arenas.Add(arena);
            SendMoney(user);
            SendRoom(client.Room, NetConstDefine.MDM_GR_INFO, NetConstDefine.ASS_GR_LOGON_SUCCESS, 0, DataParse.StructToBytes(StationOf(arena)));
        }

        void DissolveArena(Client client, byte desk)
        {
            Arena arena = Arenas.FirstOrDefault(a => a.Room == client.Room && a.Desk == desk);
            uint refusal = arena == null || arena.Owner != client.User ? 1u : Players(client.Room, desk).Count > 0 ? 2u : 0u;
            if (refusal != 0)
            {
                client.Send(NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_DELETE_DESK, refusal);
                return;
            }
            arena.Owner.Money += arena.Money;
            SendMoney(arena.Owner);
            RemoveArena(arena);
        }

        void RemoveArena(Arena arena)
        {
            Arenas.Remove(arena);
            SendRoom(arena.Room, NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_OUT_DESK, 0, DataParse.StructToBytes(new MSG_GR_DEL_CRTEATE_DESK { bDeskNo = arena.Desk }));
        }

        /// <summary>Checks a challenge (102/2); false refuses it with a sit result code (102/8).</summary>
        bool Challenge(RoomUser user, MSG_GR_S_UserSit sit)
        {
            Arena arena = Arenas.FirstOrDefault(a => a.Room == user.Client.Room && a.Desk == sit.bDeskIndex);
            ERR_GR_SIT_RESULTS refusal = arena == null || arena.Owner == user.User ? ERR_GR_SIT_RESULTS.NotThisPosition
                : arena.Password != Text(sit.szPassword) ? ERR_GR_SIT_RESULTS.PassError
                : user.User.Money < arena.Money ? ERR_GR_SIT_RESULTS.LowerWalletMoney : ERR_GR_SIT_RESULTS.Success;
            if (refusal == ERR_GR_SIT_RESULTS.Success) return true;
            user.Client.Send(NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GR_GET_USER_INFO, (uint)refusal);
            return false;
        }

        /// <summary>The challenger's hand against the owner's: the winner takes the stake less the tax, a
        /// draw moves nothing and leaves the arena standing; the round ends as the room core ends one.</summary>
        void SettleArena(Arena arena, RoomUser challenger, int hand)
        {
            Account owner = arena.Owner;
            int result = hand == arena.Hand ? 0 : hand % 3 + 1 == arena.Hand ? -1 : 1;      //for the challenger: what beats hand is hand % 3 + 1
            int tax = result == 0 ? 0 : arena.Money * Data.Arena.Tax / 100, change = result * arena.Money - (result > 0 ? tax : 0);
            challenger.User.Money += change;
            if (result < 0)
            {
                owner.Money += arena.Money * 2 - tax;
                SendMoney(owner);
            }
            ArenaRecords.Add(new MSG_GET_JianDao_Record
            {
                nChangeMoney = change, nTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), nOwnerRet = arena.Hand, nChangeRet = hand, nOwnerID = owner.Id,
                DeskSerialNum = arena.Serial, nChallengeID = challenger.User.Id, nAreadId = owner.Agency, nTaxMoney = tax,
                szOwnerName = Bytes(owner.Nick, 61), szChallengeName = Bytes(challenger.User.Nick, 61),
            });
            SendRoom(arena.Room, NetConstDefine.MDM_GR_GAME_CONCTROL, NetConstDefine.ASS_GR_REFRESH_USERPOINT, 0,
                DataParse.StructToBytes(new MSG_GR_R_UserPoint { dwUserID = (uint)challenger.User.Id, dwMoney = change, iTaxCom = result > 0 ? tax : 0 }));
            challenger.State = NetConstDefine.USER_SITTING;
            StateOf(arena.Room).Begun.Remove(arena.Desk);
            SendRoom(arena.Room, NetConstDefine.MDM_GR_GAME_CONCTROL, NetConstDefine.ASS_GR_GAME_END, arena.Desk);
            if (result != 0) RemoveArena(arena);
        }

        /// <summary>The user's rounds as owner or challenger, 10 a message; handle code 2 marks the last.</summary>
        void SendArenaRecords(Client client)
        {
            List<MSG_GET_JianDao_Record> mine = ArenaRecords.Where(r => r.nOwnerID == client.User.Id || r.nChallengeID == client.User.Id).ToList();
            for (int i = 0; i == 0 || i < mine.Count; i += 10)
            {
                List<MSG_GET_JianDao_Record> part = mine.Skip(i).Take(10).ToList();
                client.Send(NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GET_JIANDAO_RECORD, i + 10 >= mine.Count ? 2u : 1u, Counted(part));
            }
        }
    }
}
