// Stand-in Z server, hall services: the honour board, the settlement of a game cut off by a
// disconnect, the prize wheel, a master's controlled games, and the pushes an operator triggers
// (marquee, mail); over HTTP the notices and the web service's user calls (the motto).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace StandIn
{
    public partial class StandInServer
    {
        static readonly Random draw = new Random();
        //a 1x1 PNG: the picture of an image notice
        static readonly byte[] Picture = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        bool HandleZHall(Client client, NetMessageHead head, byte[] body)
        {
            Account user = client.User;
            switch (head.dwMainID)
            {
                case 117:       //honour board: the richest first, two records a message
                    if (head.dwAssistantID == 4) SendRanking(client);
                    return true;
                case 16777266:  //settlement of a game cut off by a disconnect, told once
                    if (user.Cut == null) client.Send(16777266, 1, 1);
                    else client.SendStruct(16777266, 1, CutOf(user));
                    user.Cut = null;
                    return true;
                case 16777223:  //prize wheel: 80 config, 81 spin
                    if (head.dwAssistantID == 80) SendWheel(client);
                    else if (head.dwAssistantID == 81) Spin(client, user);
                    return true;
                case 16777247:  //a master's controlled games
                    if (head.dwAssistantID == 8 && user.Master == 1)
                        client.Send(16777247, 8, 0, Counted(user.ControlGames.Select(id => new GetControlGameList { gameID = id })));
                    return true;
            }
            return false;
        }

        void SendRanking(Client client)
        {
            List<byte[]> ranks = Data.Accounts.OrderByDescending(a => a.Money).Take(10).Select((a, i) => DataParse.StructToBytes(new MSG_GR_RS_RANKING
            {
                uUserID = (uint)a.Id, nRank = i, nOtherValue = 1, nValue = a.Money, szNickName = Bytes(a.Nick, 24), szSignature = Bytes(a.Signature, 128), iSex = a.Boy ? 0 : 1, iLevel = 1, iWalletMoney = a.Money,
            })).ToList();
            if (ranks.Count % 2 == 1) ranks.Add(ranks[ranks.Count - 1]);       //the client takes exactly two a message
            for (int i = 0; i < ranks.Count; i += 2) client.Send(117, 4, 0, Join(ranks[i], ranks[i + 1]));
        }

        static MSG_S_GAME_NET_CUT_FINISH_INFO CutOf(Account user)
        {
            CutRecord cut = user.Cut;
            return new MSG_S_GAME_NET_CUT_FINISH_INFO
            {
                iUserID = user.Id, tmNetCut = cut.Time, szGameName = Bytes(cut.Game, 31), szRoomName = Bytes(cut.Room, 31), iGameRoundCnt = cut.Round,
                iPreMoney = cut.PreMoney, iAfterMoney = cut.AfterMoney, iWinLoseMoney = cut.WinLose, szGameResult = Bytes(cut.Result, 64), szGameDetail = Bytes(cut.Detail, 1024),
            };
        }

        void SendWheel(Client client)
        {
            byte[] info = DataParse.StructToBytes(new MSG_S_DW_ROULETTE_INFO { iShowRoulette = Data.Wheel.Count > 0 ? 1 : 0, iRewardConfigCnt = Data.Wheel.Count });
            IEnumerable<byte[]> prizes = Data.Wheel.Select((p, i) => DataParse.StructToBytes(new TagDWRouletteInfo { iRewardIndex = i, iGameMoeny = p.Money, iUIIndex = p.Index }));
            client.Send(16777223, 80, 0, Join(new[] { info }.Concat(prizes).ToArray()));
        }

        /// <summary>One spin a user a day: the prize is drawn here and added to the user's coins.</summary>
        void Spin(Client client, Account user)
        {
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            if (Data.Wheel.Count == 0 || user.WheelDay == today)
            {
                client.Send(16777223, 81, 1);
                return;
            }
            user.WheelDay = today;
            int index = draw.Next(Data.Wheel.Count);
            Prize prize = Data.Wheel[index];
            user.Money += prize.Money;
            client.SendStruct(16777223, 81, new MSG_S_DW_ROULETTE_OPEN_REWARD { iUserID = user.Id, iRewardIndex = index, iGameMoeny = prize.Money, iUIIndex = prize.Index });
        }

        /// <summary>Operator console commands of the hall services; null when the command is not one of them.</summary>
        string HallCommand(string verb, string rest)
        {
            switch (verb)
            {
                case "marquee":     //marquee TEXT: scrolls in every logged-in hall
                    if (rest.Trim().Length == 0) return "usage: marquee TEXT";
                    MSG_MAQ_MSG maq = new MSG_MAQ_MSG { szMsgContent = Bytes(rest, 200), szUserName = new byte[20], iAreaID = -1 };
                    List<Client> halls = ZClients.ToList();
                    foreach (Client c in halls) c.Send(16777220, 1, 0, Join(Count(1), DataParse.StructToBytes(maq)));
                    return "marquee sent to " + halls.Count + " hall(s)";
                case "mail":        //mail USER N: the user's hall shows N unread mails
                    string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    int count;
                    if (words.Length != 2 || !int.TryParse(words[1], out count)) return "usage: mail USER N";
                    List<Client> to = ZClients.Where(c => c.User.Name == words[0]).ToList();
                    foreach (Client c in to) c.SendStruct(300, 16, new UnReadEmailNotify { iUnReadCount = count });
                    return to.Count == 0 ? words[0] + " is not logged in" : "mail notice sent to " + words[0];
            }
            return null;
        }

        /// <summary>HTTP of the hall services (notices, the web service's user calls); null when not one of them.</summary>
        byte[] HallRoute(string path, System.Collections.Specialized.NameValueCollection query)
        {
            Account user = Data.Accounts.FirstOrDefault(a => a.Id.ToString() == query["uId"]);
            News news = Data.News.FirstOrDefault(n => n.Id.ToString() == query["nId"]);
            switch (path)
            {
                case "/phone/Phone/JieJi/notice.xml":      //one list for every area: the client falls back to it
                    string site = HttpUrl.TrimEnd('/');
                    return Encoding.UTF8.GetBytes("<notice><image>" + string.Concat(Data.ImageNotices.Select(n => "<item id=\"" + n.Id + "\" name=\"" + n.Name + "\" weburl=\"" + site + n.WebUrl
                        + "\" imgurl=\"" + n.ImgUrl + "\" phoneimgurl=\"" + n.ImgUrl + "\" ver=\"1\"/>")) + "</image></notice>");
                case "/service/News_List.britetro":
                    return Json("1000", "ok", Data.News.Select(n => new { ID = n.Id, n.Title, PublishDate = n.Date }));
                case "/service/News_Detailed.britetro":
                    return news == null ? Json("1001", "公告不存在", null) : Json("1000", "ok", new { news.Content });
                case "/service/GetUserInfo.britetro":
                    return user == null ? Json("1001", "用户不存在", null) : Json("1000", "ok", new { user.Signature });
                case "/service/EditUserInfo.britetro":     //the motto comes base64, its '+' and '=' escaped once more
                    if (user == null) return Json("1001", "用户不存在", null);
                    string signature = CommonManager.Base64Decode(Uri.UnescapeDataString(query["signature"] ?? ""));
                    if (signature.Length > 30) return Json("1002", "个性签名不能超过30个字", null);
                    user.Signature = signature;
                    return Json("1000", "ok", null);
            }
            return Data.ImageNotices.Any(n => path == "/phone/Phone/AssetBundle/" + n.ImgUrl) ? Picture : null;
        }
    }
}
