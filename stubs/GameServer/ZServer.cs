// Stand-in Z server, the hall's main server: login and register, the game and room lists and the
// data the hall asks for after login. The genuine-version check (99999) is never confirmed.
using System.Collections.Generic;
using System.Linq;

namespace StandIn
{
    public partial class StandInServer
    {
        void HandleZ(Client client, NetMessageHead head, byte[] body)
        {
            switch (head.dwMainID)
            {
                case 100:
                    if (head.dwAssistantID == 1) Logon(client, DataParse.BytesToStruct<MSG_GP_S_LogonByNameStruct>(body));
                    else if (head.dwAssistantID == 11) Register(client, DataParse.BytesToStruct<MSG_C_REG_QUICK>(body));
                    break;
                case mellevia.MSGID.List:
                    if (head.dwAssistantID == mellevia.MSGID.Kind) SendGameList(client);
                    else if (head.dwAssistantID == mellevia.MSGID.Page) SendRoomList(client, DataParse.BytesToStruct<MSG_GP_GETROOMList1>(body).sItem.uNameID);
                    break;
                default:
                    if (client.User != null) HandleZUser(client, head, body);
                    break;
            }
        }

        void HandleZUser(Client client, NetMessageHead head, byte[] body)
        {
            if (head.dwMainID == 16777224 && head.dwAssistantID == 1)      //levels
            {
                client.Send(16777224, 2, 0, Join(Count(3), DataParse.StructToBytes(new MSG_LEVEL_ITEM { iLevel = 1, iMaxExpVal = 100 }),
                    DataParse.StructToBytes(new MSG_LEVEL_ITEM { iLevel = 2, iMaxExpVal = 300 }), DataParse.StructToBytes(new MSG_LEVEL_ITEM { iLevel = 3, iMaxExpVal = 600 })));
                client.Send(16777224, 3, 0, Join(Count(1), DataParse.StructToBytes(new MSG_LEVEL_REWARDITEM { iLevel = 2, iRewardType = REWARD_LEVELCONFIG.REWARD_TYPE_CURRENCY, iRewardCount = 100 })));
            }
            else if (!HandleZHall(client, head, body) && !HandleZMoney(client, head, body))
            {
                System.Console.Error.WriteLine("server: Z " + head.dwMainID + "/" + head.dwAssistantID + " not handled");
            }
        }

        #region login and register
        void Logon(Client client, MSG_GP_S_LogonByNameStruct logon)
        {
            Account user = Data.Accounts.FirstOrDefault(a => a.Name == Text(logon.szName));
            if (user == null)
            {
                client.Send(100, 6, 2);         //ERR_GP_USER_NO_FIND
                return;
            }
            if (user.PasswordMd5 != Text(logon.szMD5Pass))
            {
                client.Send(100, 6, 3);         //ERR_GP_USER_PASS_ERROR
                return;
            }
            LogonSuccess(client, user);
        }

        void LogonSuccess(Client client, Account user)
        {
            //the same account logged in elsewhere is told and dropped
            foreach (Client other in ZClients.Where(c => c.User == user && c != client).ToList())
            {
                other.Send(120, 1);
                other.User = null;
            }
            client.User = user;
            MSG_GP_R_LogonResult result = new MSG_GP_R_LogonResult
            {
                dwUserID = user.Id,
                dwMoney = user.Money,
                dwBank = user.Bank,
                dwTreasure = user.Treasure,
                bBoy = (byte)(user.Boy ? 1 : 0),
                szName = Bytes(user.Name, 61),
                nickName = Bytes(user.Nick, 61),
                szMD5Pass = Bytes(user.PasswordMd5, 50),
                TML_SN = new byte[128],
                cTitle = new byte[50],
                iGameLevel = 1,
                iMaxLevelExp = 100,
                dwMasterPower = user.Master,
                iVipLevel = user.Vip,
            };
            client.SendStruct(100, 12, new MSG_GP_UserAreaInfo { uAgencyID = user.Agency });
            client.SendStruct(100, 5, result);
            client.SendStruct(16777218, 20, TransConfig());
        }

        void Register(Client client, MSG_C_REG_QUICK reg)
        {
            string name = Text(reg.szName), nick = Text(reg.nickName), md5 = Text(reg.szMD5Pass);
            uint code = 0;
            if (name.Length == 0) code = 2;
            else if (md5.Length == 0) code = 3;
            else if (Data.Accounts.Any(a => a.Name == name)) code = 1;
            else if (Data.Accounts.Any(a => a.Nick == nick)) code = 8;
            else if (reg.iWBFlag > 0 && !Data.Agencies.Contains(reg.iWBFlag)) code = 7;
            client.Send(100, 11, code);
            if (code != 0) return;
            Account user = new Account { Id = Data.Accounts.Max(a => a.Id) + 1, Name = name, PasswordMd5 = md5, Nick = nick, Boy = reg.bBoy == 1, Money = Data.RegisterMoney, Agency = reg.iWBFlag };
            Data.Accounts.Add(user);
            LogonSuccess(client, user);
        }
        #endregion

        #region games and rooms
        void SendGameList(Client client)
        {
            List<byte[]> games = Data.Games.Select(g => DataParse.StructToBytes(new ComNameInfo
            {
                uKindID = 1,
                uSortID = g.Sort,
                uNameID = g.Id,
                szGameName = Bytes(g.Name, 61),
                szGameProcess = Bytes(g.Id + ".exe", 31),
            })).ToList();
            client.Send(mellevia.MSGID.List, mellevia.MSGID.Kind, 10, Join(games.ToArray()));     //handle code 10: the last part
        }

        void SendRoomList(Client client, uint gameID)
        {
            MSG_GP_SR_GetRoomStruct head = new MSG_GP_SR_GetRoomStruct { uKindID = 1, uNameID = gameID };
            List<byte[]> rooms = Data.Rooms.Where(r => r.Game == gameID).Select(r => DataParse.StructToBytes(RoomOf(r))).ToList();
            client.Send(mellevia.MSGID.List, mellevia.MSGID.Server, 0, Join(new[] { DataParse.StructToBytes(head) }.Concat(rooms).ToArray()));
        }

        ComRoomInfo RoomOf(Room room)
        {
            uint[] proxy = new uint[10];
            proxy[0] = 0x0100007F;      //127.0.0.1
            return new ComRoomInfo
            {
                uKindID = 1,
                uNameID = room.Game,
                uRoomID = room.Id,
                uDeskPeople = room.People,
                uDeskCount = room.Desks,
                uServicePort = (uint)(PortBase + room.Port),
                szGameRoomName = Bytes(room.Name, 61),
                uVer = Data.Games.First(g => g.Id == room.Game).Version,
                dwRoomRule = room.Rule,
                iLessMoney2Enter = room.LessMoney,
                iMaxMoney2Enter = room.MaxMoney,
                iRoomLevel = room.Level,
                szProxySrvIP = proxy,
                uPeopleCount = room.Online + (uint)UsersOf(room).Count,
                uVirtualUser = room.VirtualOnline + (uint)room.Bots.Count,
            };
        }
        #endregion
    }
}
