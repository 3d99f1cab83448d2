// Stand-in Z server, money: gift coins, the bag's props, VIP info, exchange, bank and speakers,
// all computed on the server's own balances.
using System.Linq;

namespace StandIn
{
    public partial class StandInServer
    {
        bool HandleZMoney(Client client, NetMessageHead head, byte[] body)
        {
            Account user = client.User;
            switch (head.dwMainID)
            {
                case 113:       //gift coins
                    client.SendStruct(113, 3, new MSG_S_GET_GIVE_MOENY_INFO { iUserID = user.Id, iTotalGiveMoney = user.GiveMoney, iUnLockGiveMoney = user.UnlockGiveMoney });
                    return true;
                case 140:       //the props in the bag: one message a prop; buying and using speakers
                    if (head.dwAssistantID == 1)
                        foreach (System.Collections.Generic.KeyValuePair<int, int> prop in user.Props) client.SendStruct(140, 1, PropOf(user, prop.Key));
                    else if (head.dwAssistantID == 3) BuyProp(client, DataParse.BytesToStruct<TAG_PROP_BUY>(body));
                    else if (head.dwAssistantID == 7 || head.dwAssistantID == 8 || head.dwAssistantID == 10) Speaker(client, head.dwAssistantID, DataParse.BytesToStruct<TAG_BOARDCAST>(body));
                    return true;
                case 16777225:  //VIP
                    if (head.dwAssistantID == 18) client.SendStruct(16777225, 19, VipInfo(user));
                    else if (head.dwAssistantID == 8) GoldPack(client);
                    else if (head.dwAssistantID == 12) DiamondPack(client);
                    return true;
                case 16777235:  //YuanBao into coins
                    Exchange(client, DataParse.BytesToStruct<MSG_BuyFuiGuiDou>(body));
                    return true;
                case 16777218:  //bank
                    switch (head.dwAssistantID)
                    {
                        case MSG.ZServerPHPType.CMD_GR_BANK_MONEY_IN: Deposit(client, DataParse.BytesToStruct<MSG_GR_S_CheckMoney>(body)); break;
                        case MSG.ZServerPHPType.CMD_GR_BANK_MONEY_OUT_WITHPASS: Withdraw(client, DataParse.BytesToStruct<MSG_GR_S_CheckMoneyWithPwd_t>(body)); break;
                        case MSG.ZServerPHPType.CMD_GR_BANK_MONEY_TRANS:
                            MSG_TRANS_MONEY byName = DataParse.BytesToStruct<MSG_TRANS_MONEY>(body);
                            Transfer(client, Data.Accounts.FirstOrDefault(a => a.Name == Text(byName.szDestName)), byName.uMoney, Text(byName.szMD5Pass));
                            break;
                        case MSG.ZServerPHPType.CMD_GR_BANK_MONEY_TRANS_BYUSERID:
                            MSG_TRANS_MONEY_BYUSERID byID = DataParse.BytesToStruct<MSG_TRANS_MONEY_BYUSERID>(body);
                            Transfer(client, Data.Accounts.FirstOrDefault(a => a.Id == byID.uDestUserID), byID.uMoney, Text(byID.szMD5Pass));
                            break;
                        case MSG.ZServerPHPType.CMD_GR_UNLOCK_GIVE_MONEY: UnlockGift(client, DataParse.BytesToStruct<MSG_C_UNLOCK_GIVE_MONEY>(body)); break;
                    }
                    return true;
            }
            return false;
        }

        MSG_PROP_S_GETPROP PropOf(Account user, int propID)
        {
            string name = propID == 1 ? "大喇叭" : propID == 2 ? "小喇叭" : "超级喇叭";
            return new MSG_PROP_S_GETPROP { dwUserID = user.Id, nPropID = propID, nHoldCount = user.Props[propID], szPropName = Bytes(name, 50) };
        }

        MSG_S_REFRASH_VIP_INFO_RSP VipInfo(Account user)
        {
            return new MSG_S_REFRASH_VIP_INFO_RSP
            {
                iUserID = user.Id, iVipLevel = user.Vip, iNexVipLevel = user.Vip + 1, iNextLevelTreasure = 100 * (user.Vip + 1),
                iDiamondRewardMomey = Data.VipDiamondMoney, iDiamondTrearsure = Data.VipDiamondTreasure,
                ucGoldSpreeStatus = (byte)(user.GoldPackTaken ? 1 : 0), ucDiamonSpreeStatus = (byte)(user.DiamondPackTaken ? 1 : 0),
            };
        }

        /// <summary>The transfer settings, pushed after login.</summary>
        MSG_MONEY_TRANS_CONFIG TransConfig()
        {
            return new MSG_MONEY_TRANS_CONFIG { iTransFlag = Data.TransFlag, iTransMin = Data.TransMin, iTransTax = Data.TransTax };
        }

        /// <summary>All balances of the user, as the full refresh 113/1 carries them.</summary>
        void SendBalances(Client client)
        {
            Account user = client.User;
            client.SendStruct(113, 1, new MSG_GP_USER_REFLASH { dwUserID = user.Id, dwMoney = user.Money, dwBank = user.Bank, dwTreasure = user.Treasure, iLevel = 1, iMaxExpVal = 100, iVipLevel = user.Vip });
        }

        #region exchange and bank
        void Exchange(Client client, MSG_BuyFuiGuiDou buy)
        {
            Account user = client.User;
            if (buy.iTreasure <= 0 || buy.iTreasure > user.Treasure)
            {
                client.Send(16777235, 1, 1);        //not enough YuanBao
                return;
            }
            user.Treasure -= buy.iTreasure;
            user.Money += buy.iTreasure * Data.ExchangeRate;
            client.SendStruct(16777235, 1, new MSG_BuyFuiGuiDou { iUserID = user.Id, iTreasure = buy.iTreasure, iMoney = user.Money });
        }

        void Deposit(Client client, MSG_GR_S_CheckMoney msg)
        {
            Account user = client.User;
            if (msg.uCount == 0 || msg.uCount > user.Money)
            {
                client.Send(107, 3, 1);
                return;
            }
            user.Money -= (int)msg.uCount;
            user.Bank += (int)msg.uCount;
            client.SendStruct(107, 3, new MSG_GR_CheckMoney { dwUserID = user.Id, dwCheckOut = (int)msg.uCount, dwMoneyInBank = user.Bank, dwMoneyInRoom = user.Money }, 2);
        }

        void Withdraw(Client client, MSG_GR_S_CheckMoneyWithPwd_t msg)
        {
            Account user = client.User;
            uint code = Text(msg.szMD5Pass) != Md5(user.BankPassword) ? 4u : msg.uCount == 0 || msg.uCount > user.Bank ? 12u : 2u;
            if (code != 2)
            {
                client.Send(107, 2, code);
                return;
            }
            user.Bank -= (int)msg.uCount;
            user.Money += (int)msg.uCount;
            client.SendStruct(107, 2, new MSG_GR_CheckMoney { dwUserID = user.Id, dwCheckOut = (int)msg.uCount, dwMoneyInBank = user.Bank, dwMoneyInRoom = user.Money }, 2);
        }

        /// <summary>From the sender's bank (amount and tax) into the receiver's coins; both are told on 16777218/21.</summary>
        void Transfer(Client client, Account dest, uint money, string md5)
        {
            Account user = client.User;
            int tax = (int)(money * Data.TransTax / 100);
            uint code = Data.TransFlag == 0 ? 7u
                : dest == null || dest == user ? 3u
                : md5 != Md5(user.BankPassword) ? 4u
                : money < Data.TransMin ? 6u
                : money + tax > user.Bank ? 5u : 0u;
            if (code != 0)
            {
                client.Send(16777218, MSG.ZServerPHPType.CMD_GR_BANK_MONEY_TRANS, code);
                return;
            }
            user.Bank -= (int)money + tax;
            dest.Money += (int)money;
            MSG_TRANS_MONEY_RES res = new MSG_TRANS_MONEY_RES { iUserID = user.Id, iDestUserID = dest.Id, szSrcName = Bytes(user.Name, 61), szDestName = Bytes(dest.Name, 61), uMoney = money, iTranTax = tax };
            client.SendStruct(16777218, MSG.ZServerPHPType.CMD_GR_BANK_MONEY_TRANS, res);
            foreach (Client other in ZClients.Where(c => c.User == dest)) other.SendStruct(16777218, MSG.ZServerPHPType.CMD_GR_BANK_MONEY_TRANS, res);
        }

        void UnlockGift(Client client, MSG_C_UNLOCK_GIVE_MONEY msg)
        {
            Account user = client.User;
            uint code = msg.iUnlockMoneyCnt <= 0 ? 1u : msg.iUnlockMoneyCnt > user.UnlockGiveMoney ? 2u : 0u;
            if (code != 0)
            {
                client.Send(16777218, MSG.ZServerPHPType.CMD_GR_UNLOCK_GIVE_MONEY, code);
                return;
            }
            user.UnlockGiveMoney -= msg.iUnlockMoneyCnt;
            user.GiveMoney -= msg.iUnlockMoneyCnt;
            user.Money += msg.iUnlockMoneyCnt;
            client.SendStruct(16777218, MSG.ZServerPHPType.CMD_GR_UNLOCK_GIVE_MONEY, new MSG_S_UNLOCK_GIVE_MONEY { iUserID = user.Id, iTotalGiveMoney = user.GiveMoney, iUnlockGiveMoney = user.UnlockGiveMoney, iWalletMoney = user.Money });
        }
        #endregion

        #region VIP packs
        /// <summary>The gold pack once for a VIP: the rewards go into the balances and are listed after the result.</summary>
        void GoldPack(Client client)
        {
            Account user = client.User;
            bool ok = user.Vip > 0 && !user.GoldPackTaken && Data.VipGold.Count > 0;
            byte[] items = Join((ok ? Data.VipGold : new System.Collections.Generic.List<VipReward> { new VipReward() }).Select(r => DataParse.StructToBytes(
                new REWARD_GOLD_SPRESS_ITERM { iRewardType = r.Type, iRewardAmount = r.Amount, szRewardDesc = Bytes(r.Desc ?? "", 16) })).ToArray());
            if (ok)
            {
                user.GoldPackTaken = true;
                foreach (VipReward reward in Data.VipGold)
                {
                    if (reward.Type == 1) user.Bank += reward.Amount;
                    else if (reward.Type == 4) user.Treasure += reward.Amount;
                }
            }
            MSG_S_OPEN_VIP_GOLDSPREE_RSP rsp = new MSG_S_OPEN_VIP_GOLDSPREE_RSP { iResult = ok ? 0 : 1, iVipLevel = user.Vip, iAmount = ok ? Data.VipGold.Count : 0 };
            client.Send(16777225, 9, 0, Join(DataParse.StructToBytes(rsp), items));
        }

        void DiamondPack(Client client)
        {
            Account user = client.User;
            bool ok = user.Vip > 0 && !user.DiamondPackTaken && user.Treasure >= Data.VipDiamondTreasure;
            if (ok)
            {
                user.DiamondPackTaken = true;
                user.Treasure -= Data.VipDiamondTreasure;
                user.Money += Data.VipDiamondMoney;
            }
            client.SendStruct(16777225, 13, new MSG_S_OPEN_VIP_DIAMONDSPREE_RSP { iResult = ok ? 0 : 1, iRewardMoney = ok ? Data.VipDiamondMoney : 0, iDeductionTrearsure = ok ? Data.VipDiamondTreasure : 0 });
        }
        #endregion

        #region speakers
        /// <summary>Speakers cost YuanBao at the server's price: 80 bought (with the new holding), 20 not enough, 10 failed.</summary>
        void BuyProp(Client client, TAG_PROP_BUY buy)
        {
            Account user = client.User;
            long cost = (long)Data.LabaPrice * buy.nPropBuyCount;
            if (buy.nPropBuyCount <= 0 || !user.Props.ContainsKey(buy.nPropID))
            {
                client.Send(140, 3, 10);
                return;
            }
            if (cost > user.Treasure)
            {
                client.Send(140, 3, 20);
                return;
            }
            user.Treasure -= (int)cost;
            user.Props[buy.nPropID] += buy.nPropBuyCount;
            client.SendStruct(140, 3, PropOf(user, buy.nPropID), 80);
            SendBalances(client);
        }

        /// <summary>A speaker message goes to every logged-in client (each shows only its own area's) and uses up one of the sender's.</summary>
        void Speaker(Client client, uint sub, TAG_BOARDCAST msg)
        {
            Account user = client.User;
            int propID = sub == 7 ? 1 : sub == 8 ? 2 : 17;
            int held;
            if (!user.Props.TryGetValue(propID, out held) || held <= 0) return;
            user.Props[propID] = held - 1;
            msg.nPropID = propID;
            msg.dwUserID = user.Id;
            msg.szUserName = Bytes(user.Nick, 32);
            foreach (Client other in ZClients.ToList()) other.SendStruct(140, sub, msg);
        }
        #endregion
    }
}
