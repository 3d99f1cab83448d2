// Stand-in W server, the game rooms on the ports the room lists name: the room logon checked against
// the account's Z session, the room's users (its bots are virtual users) and desks, sitting and
// standing up, auto-sit and queue rooms seating the player, and the round of the stand-in game
// settled on the server: the players agree (150/1), the round begins when everyone seated at the
// desk has agreed, each sends a move (180/10, an int32: 1 scissors, 2 stone, 3 cloth) that plays
// against the house's scissors; a win earns the stake (the room's entry money, at least 100) less a
// 5% tax, a loss pays it; who is left with less than the entry money is kicked (102/17).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace StandIn
{
    /// <summary>A user in a W room: the link (none for a bot), the seat (255: none) and the state.</summary>
    public class RoomUser
    {
        public Client Client;
        public Account User;
        public bool Virtual;
        public byte Desk = 255, Station = 255, State = NetConstDefine.USER_NO;
        public int Move;        //the move of the running round, 0 before it
    }

    /// <summary>The live state of a room: its users, the desks playing a round, the desk owners.</summary>
    public class RoomState
    {
        public List<RoomUser> Users = new List<RoomUser>();
        public HashSet<byte> Begun = new HashSet<byte>();
        public Dictionary<byte, int> Owners = new Dictionary<byte, int>();
    }

    public partial class StandInServer
    {
        const int HouseMove = 1;
        readonly Dictionary<Room, RoomState> roomStates = new Dictionary<Room, RoomState>();

        void HandleW(Client client, NetMessageHead head, byte[] body)
        {
            if (HandleWArena(client, head, body)) return;
            if (head.dwMainID == NetConstDefine.MDM_GR_CONCTROL && head.dwAssistantID == 5)
            {
                RoomLogon(client, DataParse.BytesToStruct<MSG_GR_S_RoomLogon>(body), 0);
                return;
            }
            RoomUser user = UserOf(client);
            if (user == null) return;
            switch (head.dwMainID)
            {
                case NetConstDefine.MDM_GR_USER_ACTION:
                    if (head.dwAssistantID == NetConstDefine.ASS_GR_USER_SIT) SitRequest(user, DataParse.BytesToStruct<MSG_GR_S_UserSit>(body));
                    else if (head.dwAssistantID == NetConstDefine.ASS_GR_USER_DOWN) StandUp(user);
                    else if (head.dwAssistantID == 11 && IsAutoSit(client.Room)) AutoSit(user);    //join the queue
                    break;
                case 150:       //the game frame: agree
                    if (head.dwAssistantID == 1) Agree(user);
                    break;
                case 180:       //the game's move
                    if (head.dwAssistantID == 10 && body.Length >= 4) Play(user, BitConverter.ToInt32(body, 0));
                    break;
                case NetConstDefine.MDM_REFRESH:
                    SendBalances(client);
                    break;
            }
        }

        void Disconnected(Client client)
        {
            RoomUser user = UserOf(client);
            if (user != null) Leave(user);
        }

        #region room
        public RoomState StateOf(Room room)
        {
            if (!roomStates.TryGetValue(room, out RoomState state))
            {
                roomStates[room] = state = new RoomState();
                foreach (Bot bot in room.Bots)
                {
                    Account account = new Account { Id = bot.Id, Name = bot.Nick, Nick = bot.Nick, Boy = bot.Boy, Money = bot.Money };
                    state.Users.Add(new RoomUser { User = account, Virtual = true, Desk = bot.Desk, Station = bot.Station, State = NetConstDefine.USER_SITTING });
                }
            }
            return state;
        }

        public List<RoomUser> UsersOf(Room room)
        {
            return StateOf(room).Users;
        }

        public RoomUser UserOf(Client client)
        {
            return client.Room == null ? null : UsersOf(client.Room).FirstOrDefault(u => u.Client == client);
        }

        /// <summary>Sends to every real user of the room.</summary>
        public void SendRoom(Room room, uint main, uint assistant, uint handleCode = 0, byte[] body = null)
        {
            foreach (RoomUser user in UsersOf(room).Where(u => u.Client != null).ToList()) user.Client.Send(main, assistant, handleCode, body);
        }

        static bool IsAutoSit(Room room)
        {
            return CommonManager.IsAutoSit(room.Rule);
        }

        /// <summary>100/5: the account must be logged in on Z with the same password; while a Z login
        /// is on its way (a reconnect) the logon waits for it a few seconds.</summary>
        void RoomLogon(Client client, MSG_GR_S_RoomLogon logon, int tries)
        {
            Room room = client.Room;
            Account account = Data.Accounts.FirstOrDefault(a => a.Id == logon.dwUserID);
            uint code = 0;
            if (account == null) code = URE_TYPE.URE_NOT_EXIST;
            else if (account.PasswordMd5 != Text(logon.szMD5Pass)) code = URE_TYPE.URE_PASS_ERROR;
            else if (logon.uRoomVer != NetConstDefine.DEV_HEIGHT_VERSION) code = URE_TYPE.URE_INVALID_ROOM_CLI_VER;
            else if (!ZClients.Any(c => c.User == account))
            {
                if (tries < 20 && client.Socket.Connected)
                {
                    Task.Delay(500).ContinueWith(t => { lock (sync) RoomLogon(client, logon, tries + 1); });
                    return;
                }
                code = URE_TYPE.URE_NOT_EXIST;
            }
            else if (account.Money < room.LessMoney) code = URE_TYPE.URE_NOT_ENOUGH_MONEY;
            else if (room.MaxMoney > 1 && account.Money > room.MaxMoney) code = URE_TYPE.URE_OUTSIDE_MAX_MONEY;
            if (code != 0)
            {
                client.Send(NetConstDefine.MDM_GR_CONCTROL, NetConstDefine.ASS_GR_HAVE_THING, code);
                return;
            }
            //an older link of the account (a reconnect, another place) leaves its room
            foreach (RoomUser old in roomStates.Values.SelectMany(s => s.Users).Where(u => u.User == account && u.Client != client).ToList())
            {
                Leave(old);
                old.Client.Socket.Close();
            }
            client.User = account;
            RoomUser user = new RoomUser { Client = client, User = account };
            RoomState state = StateOf(room);
            SendRoom(room, NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GR_USER_COME, 0, DataParse.StructToBytes(InfoOf(user)));
            state.Users.Add(user);
            client.Send(NetConstDefine.MDM_GR_CONCTROL, NetConstDefine.ASS_GR_HAVE_PERSON);
            client.Send(NetConstDefine.MDM_GR_INFO, 1, 0, Join(state.Users.Select(u => DataParse.StructToBytes(InfoOf(u))).ToArray()));
            if (state.Owners.Count > 0)
            {
                client.Send(NetConstDefine.MDM_GR_INFO, NetConstDefine.ASS_SUPER_USER_MASTER, 0,
                    Join(state.Owners.Select(o => DataParse.StructToBytes(new MSG_GR_DeskStation { bDeskNo = o.Key, uOwnerUserID = (uint)o.Value })).ToArray()));
            }
            client.Send(NetConstDefine.MDM_GR_CONCTROL, NetConstDefine.ASS_GR_ENTER_ROOM);
            if (IsAutoSit(room)) AutoSit(user);
        }

        /// <summary>Console "room ID": who is in the room, and where.</summary>
        string RoomCommand(string id)
        {
            Room room = Data.Rooms.FirstOrDefault(r => r.Id.ToString() == id);
            if (room == null) return "rooms: " + string.Join(", ", Data.Rooms.Select(r => r.Id + " " + r.Name));
            return string.Join("\n", UsersOf(room).Select(u => u.User.Name + (u.Virtual ? " (virtual)" : "") + " desk " + u.Desk + " station " + u.Station + " money " + u.User.Money));
        }

        UserInfoStruct InfoOf(RoomUser user)
        {
            Account a = user.User;
            return new UserInfoStruct
            {
                dwUserID = a.Id,
                bDeskNO = user.Desk,
                bDeskStation = user.Station,
                bUserState = user.State,
                bBoy = (byte)(a.Boy ? 1 : 0),
                dwMoney = a.Money,
                dwBank = a.Bank,
                nickName = Bytes(a.Nick, 61),
                szName = Bytes(a.Name, 61),
                isVirtual = user.Virtual ? 1 : 0,
                iLevel = 1,
                bMember = (byte)a.Vip,
                iVipLevel = a.Vip,
            };
        }

        void Leave(RoomUser user)
        {
            Room room = user.Client.Room;
            StandUp(user);
            UsersOf(room).Remove(user);
            SendRoom(room, NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GR_USER_LEFT, 0, BitConverter.GetBytes(user.User.Id));
        }
        #endregion

        #region seats
        void SitRequest(RoomUser user, MSG_GR_S_UserSit sit)
        {
            Room room = user.Client.Room;
            ERR_GR_SIT_RESULTS result = ERR_GR_SIT_RESULTS.Success;
            if (sit.bDeskIndex >= room.Desks || sit.bDeskStation >= room.People) result = ERR_GR_SIT_RESULTS.NotThisPosition;
            else if (user.Desk != 255) result = ERR_GR_SIT_RESULTS.CannotLeave;
            else if (SeatTaken(room, sit.bDeskIndex, sit.bDeskStation)) result = ERR_GR_SIT_RESULTS.HasPeople;
            else if (user.User.Money < room.LessMoney) result = ERR_GR_SIT_RESULTS.NotEnoughExp;
            if (result == ERR_GR_SIT_RESULTS.Success) Sit(user, sit.bDeskIndex, sit.bDeskStation);
            else user.Client.Send(NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GR_GET_USER_INFO, (uint)result);
        }

        bool SeatTaken(Room room, byte desk, byte station)
        {
            return UsersOf(room).Any(u => u.Desk == desk && u.Station == station);
        }

        /// <summary>The first free seat.</summary>
        void AutoSit(RoomUser user)
        {
            Room room = user.Client.Room;
            if (user.Desk != 255) return;
            for (byte desk = 0; desk < room.Desks; desk++)
            {
                for (byte station = 0; station < room.People; station++)
                {
                    if (SeatTaken(room, desk, station)) continue;
                    Sit(user, desk, station);
                    return;
                }
            }
            user.Client.Send(NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GR_GET_USER_INFO, (uint)ERR_GR_SIT_RESULTS.DeskIsFull);
        }

        public void Sit(RoomUser user, byte desk, byte station)
        {
            user.Desk = desk;
            user.Station = station;
            user.State = NetConstDefine.USER_SITTING;
            user.Move = 0;
            SendRoom(user.Client.Room, NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GR_USER_SIT, 0, DataParse.StructToBytes(SitOf(user)));
        }

        MSG_GR_R_UserSit SitOf(RoomUser user)
        {
            bool owner = StateOf(user.Client.Room).Owners.TryGetValue(user.Desk, out int id) && id == user.User.Id;
            return new MSG_GR_R_UserSit { dwUserID = user.User.Id, bDeskIndex = user.Desk, bDeskStation = user.Station, bUserState = user.State, bIsDeskOwner = (byte)(owner ? 1 : 0) };
        }

        /// <summary>102/1 or leaving: the seat is told free; a round at the desk ends without the user.</summary>
        public void StandUp(RoomUser user)
        {
            if (user.Desk == 255) return;
            Room room = user.Client.Room;
            MSG_GR_R_UserSit standUp = SitOf(user);
            standUp.bUserState = NetConstDefine.USER_NO;
            byte desk = user.Desk;
            user.Desk = user.Station = 255;
            user.State = NetConstDefine.USER_NO;
            SendRoom(room, NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GR_USER_DOWN, 0, DataParse.StructToBytes(standUp));
            if (StateOf(room).Begun.Contains(desk)) Finish(room, desk);
            else TryBegin(room, desk);
        }
        #endregion

        #region the round
        List<RoomUser> Players(Room room, byte desk)
        {
            return UsersOf(room).Where(u => u.Client != null && u.Desk == desk).ToList();
        }

        void Agree(RoomUser user)
        {
            Room room = user.Client.Room;
            if (user.Desk == 255 || user.State == NetConstDefine.USER_PLAY_GAME) return;
            user.State = NetConstDefine.USER_ARGEE;
            SendRoom(room, NetConstDefine.MDM_GR_GAME_CONCTROL, NetConstDefine.ASS_GR_SIT_BEGIN, 0,
                DataParse.StructToBytes(new MSG_GR_R_UserAgree { bDeskNO = user.Desk, bDeskStation = user.Station, bAgreeGame = 1 }));
            TryBegin(room, user.Desk);
        }

        /// <summary>A round begins when everyone seated at the desk has agreed (who sat down during a
        /// round waits for the next).</summary>
        void TryBegin(Room room, byte desk)
        {
            List<RoomUser> players = Players(room, desk);
            if (StateOf(room).Begun.Contains(desk) || players.Count == 0 || players.Any(p => p.State != NetConstDefine.USER_ARGEE)) return;
            StateOf(room).Begun.Add(desk);
            foreach (RoomUser p in players)
            {
                p.State = NetConstDefine.USER_PLAY_GAME;
                p.Move = 0;
            }
            SendRoom(room, NetConstDefine.MDM_GR_GAME_CONCTROL, NetConstDefine.ASS_GR_GAME_BEGIN, desk);
        }

        void Play(RoomUser user, int move)
        {
            if (user.State != NetConstDefine.USER_PLAY_GAME) return;
            user.Move = move;
            Finish(user.Client.Room, user.Desk);
        }

        /// <summary>Once every player of the desk has moved: the money, the end, the kicks.</summary>
        void Finish(Room room, byte desk)
        {
            List<RoomUser> players = Players(room, desk).Where(p => p.State == NetConstDefine.USER_PLAY_GAME).ToList();
            if (players.Any(p => p.Move == 0)) return;
            int stake = Math.Max(100, room.LessMoney);
            foreach (RoomUser p in players)
            {
                int result = Beats(p.Move, HouseMove) ? 1 : Beats(HouseMove, p.Move) ? -1 : 0;
                int tax = result > 0 ? stake / 20 : 0;
                p.User.Money += result * stake - tax;
                SendRoom(room, NetConstDefine.MDM_GR_GAME_CONCTROL, NetConstDefine.ASS_GR_REFRESH_USERPOINT, 0, DataParse.StructToBytes(new MSG_GR_R_UserPoint
                {
                    dwUserID = (uint)p.User.Id,
                    dwMoney = result * stake - tax,
                    iTaxCom = tax,
                    bWinCount = (byte)(result > 0 ? 1 : 0),
                    bLostCount = (byte)(result < 0 ? 1 : 0),
                    bMidCount = (byte)(result == 0 ? 1 : 0),
                }));
                p.State = NetConstDefine.USER_SITTING;
                p.Move = 0;
            }
            StateOf(room).Begun.Remove(desk);
            SendRoom(room, NetConstDefine.MDM_GR_GAME_CONCTROL, NetConstDefine.ASS_GR_GAME_END, desk);
            TryBegin(room, desk);
            foreach (RoomUser p in players.Where(p => p.User.Money < room.LessMoney))
            {
                p.Client.Send(NetConstDefine.MDM_GR_USER_ACTION, NetConstDefine.ASS_GR_NOMONEY);
                StandUp(p);
            }
        }

        /// <summary>1 scissors, 2 stone, 3 cloth.</summary>
        static bool Beats(int a, int b)
        {
            return a >= 1 && a <= 3 && b >= 1 && b <= 3 && (a - b + 3) % 3 == 1;
        }
        #endregion
    }
}
