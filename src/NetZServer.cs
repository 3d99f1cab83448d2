/*
 * Keeps the client's connection to the Z server: it owns the socket, handles queued raw messages a
 * few per frame, and routes each one by its header to account, bank, ranking, marquee and hall
 * handlers. Update takes byte arrays off ZServerMessageList. HandleZServerData splits off the
 * fixed-length header and switches on the main and assistant IDs. Most branches update the shared
 * CommonBase._MyUserInfo and then ask HallManager, NetWServer or the bank panel to redraw. A
 * heartbeat loop driven by Invoke counts sends since the last received message and closes and
 * reconnects once that count passes a limit, while ConnnectZServer schedules a six-second check
 * that calls it again until the socket reports connected; Init must run first, since all of these
 * paths use the socket it creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MSG;

/// <summary>
/// Heartbeat and reconnect timers are scheduled with Invoke by method name on this component, so
/// renaming those methods breaks the string-based calls to them.
/// </summary>
public class NetZServer : MonoBehaviour
{
    /// <summary>
    /// Created by Init and null until then; every handler, heartbeat and connect path here
    /// dereferences it.
    /// </summary>
    public NetSocket ZServerSocket;
    /// <summary>
    /// Kept from Init for the disconnect on main ID 120 and for connecting through the address list
    /// when no direct endpoint is set.
    /// </summary>
    private NetController NetManager;

    /// <summary>
    /// Set at runtime rather than in the Inspector; when the IP is non-empty and the port is above
    /// zero, ConnnectZServer connects straight to them instead of trying ZServerAddressList.
    /// </summary>
    [System.NonSerialized]
    public string ZServerIP;
    [System.NonSerialized]
    public int ZServerPort;
    /// <summary>
    /// Counts heartbeats sent since the last received message. Each heartbeat adds one, and each
    /// message passed into HandleZServerData resets it to zero.
    /// </summary>
    [System.NonSerialized]
    public int ZHeartBeatLostCount;

    /// <summary>
    /// Static request flag read once per frame by Update. It is cleared before CloseServerSocket
    /// runs, so setting it once causes exactly one close-and-reconnect.
    /// </summary>
    public static bool IsCloseServerSocket =  false;

    void Update()
    {
        try
        {
            // Batch size follows the backlog: more than 10 queued takes 10, 6 to 10 takes 5, and 1
            // to 5 takes one. With 12 queued, this frame handles 10 and the next frame handles one
            // of the remaining 2.
            if (ZServerMessageList.Count > 10)
            {
                for (int i = 0; i < 10; i++)
                {
                    // Messages are taken from the front so they are handled in arrival order. Each
                    // one is removed before it is handled, so a message that throws is not
                    // retried.
                    byte[] msg = ZServerMessageList[0];
                    ZServerMessageList.RemoveAt(0);
                    HandleZServerData(msg);
                }

            }
            else if (ZServerMessageList.Count > 5)
            {
                for (int i = 0; i < 5; i++)
                {
                    byte[] msg = ZServerMessageList[0];
                    ZServerMessageList.RemoveAt(0);
                    HandleZServerData(msg);
                }

            }
            else if (ZServerMessageList.Count > 0)
            {
                byte[] msg = ZServerMessageList[0];
                ZServerMessageList.RemoveAt(0);
                HandleZServerData(msg);
            }
        }
        catch (Exception ex)
        {
            // An exception ends this frame's batch, and the messages still queued wait for later
            // frames.
            Debug.LogError(" 解析Z服务器信息出错  ex:" + ex.ToString());
        }

        // Checked after the batch, so the messages handled this frame run against the old socket
        // before it is closed.
        if (IsCloseServerSocket)
        {
            IsCloseServerSocket = false;
            CloseServerSocket();
        }
    }

    /// <summary>
    /// Must be called before Update handles a message or any connect or heartbeat method runs. It
    /// creates the Z-server socket with the controller and keeps the controller for later use.
    /// </summary>
    public void Init(NetController controller)
    {
        ZServerSocket = new NetSocket(controller, ServerTypes.Z_SERVER,true,0);
        NetManager = controller;
    }

    /// <summary>
    /// 处理Z服务发来的信息
    /// </summary>
    /// <param name="msgData"></param>
    private void HandleZServerData(byte[] msgData)
    {

        // Any message reaching here counts as a sign of life and resets the heartbeat counter.
        // This happens even when the message is dropped below for a closed socket or a short
        // length.
        ZHeartBeatLostCount = 0;
        byte[] mainMsg = new byte[0];
        if (!ZServerSocket.IsConnect)
        {
            return;
        }

        // A null payload, or one shorter than the header, is dropped without logging.
        if (msgData == null || msgData.Length < NetConstDefine.kNetMessageHeadLength)
        {
            return;
        }
        // ReceiveData returns the first kNetMessageHeadLength bytes as the header and passes the
        // rest back through mainMsg, which the cases below parse as the message body.
        byte[] headBuffer = DataParse.ReceiveData(msgData, out mainMsg, NetConstDefine.kNetMessageHeadLength);
        NetMessageHead headStruct = DataParse.BytesToStruct<NetMessageHead>(headBuffer);

        // Dispatches on the main ID and then, inside most cases, on the assistant ID. Main IDs
        // with no case go to HallManager.HandleData when a HallManager exists.
        switch (headStruct.dwMainID)
        {
            case 1:
                {
                    if (headStruct.dwAssistantID == 1)
                    {
                        // A 1/1 message is answered with the same 1, 1, 0 send that
                        // CS_SEND_ZHEART_BEAT uses; other assistant IDs under main ID 1 go to
                        // HallManager.
                        ZServerSocket.SendData(1, 1, 0);
                    }
                    else
                    {
                        if (HallManager.Instance != null)
                        {
                            HallManager.Instance.HandleData(headStruct, mainMsg);
                        }
                    }
                    break;
                }

            case 300:
                {
                    Debug.Log(" 服务器和游戏通信来往ID");
                    if (headStruct.dwAssistantID == 21)
                    {
                        Debug.Log(" 充值111111");
                        // The recharge applies only when the user ID matches the local user. The
                        // treasure change is added to the cached value, and a 113/3 request is
                        // sent; its reply is handled under case 113 to refresh the give-money
                        // totals.
                        ASS_WEB_RECHARGE rechargeStruct = DataParse.BytesToStruct<ASS_WEB_RECHARGE>(mainMsg);
                        if (rechargeStruct.iUserID == CommonBase._MyUserInfo.uiUserID)
                        {
                            Debug.Log(" 充值22222222");
                            MSG_C_GET_GIVE_MONEY_INFO sendStruct = new MSG_C_GET_GIVE_MONEY_INFO();
                            sendStruct.iUserID = CommonBase._MyUserInfo.uiUserID;
                            Instance.ZServerSocket.SendData<MSG_C_GET_GIVE_MONEY_INFO>(sendStruct, 113, 3);
                            CommonBase._MyUserInfo.iTreasure += rechargeStruct.iTreasureChange;
                            if (HallManager.Instance != null)
                            {
                                Debug.Log(" 充值33333333");
                                HallManager.Instance.FlashUserInfo();
                            }
                        }
                    }
                    else if(headStruct .dwAssistantID == 20)
                    {
                        // An exchange for the local user moves value within the cache:
                        // iCostExchangBill is subtracted from iExchangeBill and iAddGold is added
                        // to the bank balance, then both views redraw.
                        MSG_WEB_EXCHANGE exchangeStruct = DataParse.BytesToStruct<MSG_WEB_EXCHANGE>(mainMsg);
                        if (exchangeStruct.iUserID == CommonBase._MyUserInfo.uiUserID)
                        {
                            CommonBase._MyUserInfo.iExchangeBill -= exchangeStruct.iCostExchangBill;
                            CommonBase._MyUserInfo.iBank += exchangeStruct.iAddGold;
                            if (HallManager.Instance != null)
                            {
                                HallManager.Instance.FlashUserInfo();
                            }
                            if (NetWServer.Instance != null)
                            {
                                NetWServer.Instance.FlashUserInfo();
                            }
                        }
                    }
                    else if (headStruct.dwAssistantID == 16)
                    {

                        // Stored as-is in the static HallManager.EmaiNotify whatever its user ID.
                        // HallUIManager only shows it when an instance exists.
                        HallManager.EmaiNotify = DataParse.BytesToStruct<UnReadEmailNotify>(mainMsg);
                        if (HallUIManager.Instance != null)
                        {
                            HallUIManager.Instance.ShowEmailNotify();
                        }
                    }
                    else if (headStruct.dwAssistantID == 17)
                    {
                        // Nickname and sex are overwritten for the local user only; an iBoy of 1
                        // maps to true and any other value to false.
                        MSG_WEB_USER_INFO_CHANG userInfoChange = DataParse.BytesToStruct<MSG_WEB_USER_INFO_CHANG>(mainMsg);
                        if (userInfoChange.iUserID == CommonBase._MyUserInfo.uiUserID)
                        {
                            CommonBase._MyUserInfo.szNickName = CommonManager.ByteArrayToString(userInfoChange.szNickName);
                            CommonBase._MyUserInfo.bBoy = userInfoChange.iBoy == 1 ? true : false;
                            if (HallManager.Instance != null)
                            {
                                HallManager.Instance.FlashUserInfo();
                            }
                            if (NetWServer.Instance != null)
                            {
                                NetWServer.Instance.FlashUserInfo();
                            }
                        }
                    }
                }
                break;
            // Bank deposit and withdrawal replies go to the shared handler with isZserver true,
            // which turns on the bank-panel refresh and the withdrawal success note.
            case NetConstDefine.MDM_GR_MONEY:
                Handle_MDM_GR_MONEY(headStruct, mainMsg, true);
                break;
            case 99999:
                Debug.LogError(" Check Result dwHandleCode:" + headStruct.dwHandleCode);
                // The header's handle code is compared with the client's version. A match marks
                // the check as done and cancels HallManager's pending InvokeCheckVersion call; any
                // other value goes to CheckVersionError.
                if (CheckVersion.ClientVersion == headStruct.dwHandleCode)
                {
                    CheckVersion.CheckSuccess = true;
                    HallManager.Instance.CancelInvoke("InvokeCheckVersion");
                }
                else
                {
                    HallManager.Instance.CheckVersionError();
                }
                break;
            case 16777218:
                {
                    if (headStruct.dwAssistantID == 20)
                    {
                        // The transfer config is kept in a static so that the minimum-amount
                        // failure note below can quote iTransMin.
                        HallManager.MONEY_TRANS_CONFIG = DataParse.BytesToStruct<MSG_MONEY_TRANS_CONFIG>(mainMsg);
                        Debug.Log("@@@@@ 转账配置 iTransTax:" + HallManager.MONEY_TRANS_CONFIG.iTransTax + " iTransMin:" + HallManager.MONEY_TRANS_CONFIG.iTransMin + " iTransFlag:" + HallManager.MONEY_TRANS_CONFIG.iTransFlag);
                    }
                    else if (headStruct.dwAssistantID == ZServerPHPType.CMD_GR_BANK_MONEY_TRANS)
                    {
                        // Handle code 0 means success, and the body is parsed only in that case.
                        // Which side of the transfer the local user is on decides which balance
                        // changes.
                        if (headStruct.dwHandleCode == 0)
                        {
                            MSG_TRANS_MONEY_RES transResult = DataParse.BytesToStruct<MSG_TRANS_MONEY_RES>(mainMsg);
                            if (transResult.iUserID == CommonBase._MyUserInfo.uiUserID)
                            {
                                // The sender's bank drops by the amount plus tax. For example, a
                                // bank of 5000 with uMoney 1000 and iTranTax 20 leaves 3980.
                                CommonBase._MyUserInfo.iBank = CommonBase._MyUserInfo.iBank - (int)transResult.uMoney - transResult.iTranTax;
                                string destName = CommonManager.ByteArrayToString(transResult.szDestName);
                                Loading.Instance.ShowNoteMsg("您向用户" + CommonManager.TrimByteString(destName) + "转账" + transResult.uMoney + "已成功(税收" + transResult.iTranTax + ")！");
                                Loading.Instance.HideLoadingMsg();
                            }
                            else if (transResult.iDestUserID == CommonBase._MyUserInfo.uiUserID)
                            {
                                // The receiver's wallet, not the bank, gains the amount without
                                // tax. The loading message is hidden only on the sender side.
                                CommonBase._MyUserInfo.iMoney += (int)transResult.uMoney;
                                string srcName = CommonManager.ByteArrayToString(transResult.szSrcName);
                                Loading.Instance.ShowNoteMsg("您收到来自用户" + CommonManager.TrimByteString(srcName) + "转账" + transResult.uMoney + " ！");
                            }
                            if (HallManager.Instance != null)
                            {
                                HallManager.Instance.FlashUserInfo();
                            }
                            if (NetWServer.Instance != null)
                            {
                                NetWServer.Instance.FlashUserInfo();
                            }


                            var bank = FindObjectOfType(typeof(UIBank)) as UIBank;
                            if (bank != null)
                            {
                                bank.ShowBankMoneyInfo();
                            }
                        }
                        else
                        {
                            // Any non-zero code hides the loading message and shows a note chosen
                            // by that code. Codes without a branch fall through to the generic
                            // failure note.
                            Loading.Instance.HideLoadingMsg();
                            if (headStruct.dwHandleCode == 3)
                            {
                                Loading.Instance.ShowNoteMsg("转账失败，转帐账号不存在！");
                            }
                            else if (headStruct.dwHandleCode == 4)
                            {
                                Loading.Instance.ShowNoteMsg("转账失败，转帐密码错误！");
                            }
                            else if (headStruct.dwHandleCode == 5)
                            {
                                Loading.Instance.ShowNoteMsg("转账失败，银行账户金额不足！");
                            }
                            else if (headStruct.dwHandleCode == 6)
                            {
                                Loading.Instance.ShowNoteMsg("转账失败，转账金额少于" + HallManager.MONEY_TRANS_CONFIG.iTransMin + "！");
                            }
                            else if (headStruct.dwHandleCode == 7)
                            {
                                Loading.Instance.ShowNoteMsg("转账失败，转账功能已关闭！");
                            }
                            else if (headStruct.dwHandleCode == 10)
                            {
                                Loading.Instance.ShowNoteMsg("转账失败，账户已经被锁定！");
                            }
                            else if (headStruct.dwHandleCode == 11)
                            {
                                Loading.Instance.ShowNoteMsg("转账失败，手机验证码错误！");
                            }
                            else if (headStruct.dwHandleCode == 100)
                            {
                                Loading.Instance.ShowNoteMsg("赠送超过当天的限额！");
                            }
                            else
                            {
                                Loading.Instance.ShowNoteMsg("转账失败！");
                            }
                        }
                    }
                    else if (headStruct.dwAssistantID == ZServerPHPType.CMD_GR_UNLOCK_GIVE_MONEY)
                    {
                        // The loading message is hidden first, whatever the handle code of this
                        // reply.
                        Loading.Instance.HideLoadingMsg();
                        if (headStruct.dwHandleCode == 0)
                        {
                            MSG_S_UNLOCK_GIVE_MONEY unlockResult = DataParse.BytesToStruct<MSG_S_UNLOCK_GIVE_MONEY>(mainMsg);
                            if (unlockResult.iUserID == CommonBase._MyUserInfo.uiUserID)
                            {
                                // Server values replace the cached wallet and give-money totals
                                // rather than being added to them.
                                CommonBase._MyUserInfo.iMoney = unlockResult.iWalletMoney;
                                CommonBase._MyUserInfo.iTotalGiveMoney = unlockResult.iTotalGiveMoney;
                                CommonBase._MyUserInfo.iUnlockGiveMoney = unlockResult.iUnlockGiveMoney;
                                HallManager.Instance.FlashUserInfo();
                                var bank = FindObjectOfType(typeof(UIBank)) as UIBank;
                                // The W-server view is refreshed only while its socket reports
                                // connected.
                                if (NetWServer.Instance.WServerSocket.IsConnect)
                                {
                                    NetWServer.Instance.FlashUserInfo();
                                }
                                if (bank != null)
                                {
                                    bank.ShowBankMoneyInfo();
                                }
                                Loading.Instance.ShowNoteMsg("提取赠币成功！");
                            }
                        }
                        else if (headStruct.dwHandleCode == 1)
                        {
                            Loading.Instance.ShowNoteMsg("提取赠币失败，传入参数错误！");
                        }
                        else if (headStruct.dwHandleCode == 2)
                        {
                            Loading.Instance.ShowNoteMsg("提取赠币成功，赠币余额不足！");
                        }
                        else
                        {
                            Loading.Instance.ShowNoteMsg("提取赠币失败！");
                        }
                    }
                }
                break;
            case 113:
                Debug.Log("MDM_GP_USERREFLASH  用户信息更新 dwAssistantID:" + headStruct.dwAssistantID);
                if (headStruct.dwAssistantID == 1)
                {
                    // Full refresh for the local user: each cached balance, experience and VIP
                    // field is overwritten from the message. The W-server view is skipped while
                    // its current room counts as a test room.
                    MSG_GP_USER_REFLASH userRefresh = DataParse.BytesToStruct<MSG_GP_USER_REFLASH>(mainMsg);
                    if (userRefresh.dwUserID == CommonBase._MyUserInfo.uiUserID)
                    {
                        CommonBase._MyUserInfo.iBank = userRefresh.dwBank;
                        CommonBase._MyUserInfo.iMoney = userRefresh.dwMoney;
                        CommonBase._MyUserInfo.iTreasure = userRefresh.dwTreasure;
                        CommonBase._MyUserInfo.iExperience = userRefresh.iExperience;
                        CommonBase._MyUserInfo.iExchangeBill = userRefresh.iExchangeBill;
                        CommonBase._MyUserInfo.iMaxExpVal = userRefresh.iMaxExpVal;
                        CommonBase._MyUserInfo.iGameLevel = userRefresh.iLevel;
                        CommonBase._MyUserInfo.iVipLevel = userRefresh.iVipLevel;
                        CommonBase._MyUserInfo.iVipFace = userRefresh.iVipFace;
                        CommonBase._MyUserInfo.iVipAnimation = userRefresh.iVipAnimation;
                        HallManager.Instance.FlashUserInfo();
                        if (!CommonManager.IsTestRoom(NetWServer.Instance.CurrentRoomInfo.dwRoomRule))
                        {
                            NetWServer.Instance.FlashUserInfo();
                        }
                    }
                }
                else if (headStruct.dwAssistantID == 3)
                {
                    // Reply to the 113/3 request sent after a recharge. It stores the unlocked and
                    // total give-money values for the local user and redraws the bank panel if one
                    // is found.
                    MSG_S_GET_GIVE_MOENY_INFO giveMoneyInfo = DataParse.BytesToStruct<MSG_S_GET_GIVE_MOENY_INFO>(mainMsg);
                    if (giveMoneyInfo.iUserID == CommonBase._MyUserInfo.uiUserID)
                    {
                        CommonBase._MyUserInfo.iUnlockGiveMoney = giveMoneyInfo.iUnLockGiveMoney;
                        CommonBase._MyUserInfo.iTotalGiveMoney = giveMoneyInfo.iTotalGiveMoney;
                        var bank = FindObjectOfType(typeof(UIBank)) as UIBank;
                        if (bank != null)
                        {
                            bank.ShowBankMoneyInfo();
                        }
                        HallManager.Instance.FlashUserInfo();
                    }
                }
                break;
            case 117:
                if (headStruct.dwAssistantID == 4)
                {
                    // The ranking body must hold exactly two records. With a 40-byte struct only
                    // an 80-byte body is accepted; any other size is logged and ends the handler.
                    int structLength = DataParse.GetStructLength<MSG_GR_RS_RANKING>();
                    if (mainMsg.Length != 2 * structLength)
                    {
                        Debug.LogError("排行榜接收数据的大小不是结构体大小的两倍  structLength:" + structLength + "  mainMsg.Length:" + mainMsg.Length);
                        return;
                    }
                    List<MSG_GR_RS_RANKING> structs = DataParse.ByteListToStructList<MSG_GR_RS_RANKING>(mainMsg);
                    for (int i = 0; i < structs.Count; i++)
                    {
                        MSG_GR_RS_RANKING rankInfoStruct = structs[i];
                        // nRank is used directly as the array index, so ranks of MaxRankNum or
                        // more are logged and skipped. A later record with the same rank replaces
                        // an earlier one.
                        if (rankInfoStruct.nRank >= HallManager.MaxRankNum)
                        {
                            Debug.LogError("排行榜排名超过了10！");
                        }
                        else
                        {
                            HallManager.RankInfoArrays[rankInfoStruct.nRank] = rankInfoStruct;
                        }
                    }
                }
                break;
            case 16777220:
                if (headStruct.dwAssistantID == 1)
                {
                    // The first four bytes are skipped before the records are parsed, so a body of
                    // four bytes or fewer is rejected and ends the whole handler.
                    if (mainMsg.Length <= 4)
                    {
                        Debug.Log("跑马灯消息错误！");
                        return;
                    }
                    byte[] maqueeData = new byte[mainMsg.Length - 4];
                    Array.Copy(mainMsg, 4, maqueeData, 0, maqueeData.Length);
					
                    List<MSG_MAQ_MSG> structs = DataParse.ByteListToStructList<MSG_MAQ_MSG>(maqueeData);
                    for (int i = 0; i < structs.Count; i++)
                    {
                        MSG_MAQ_MSG mqMsgStruct = structs[i];
                        // A negative area ID applies to every area. A record for another area is
                        // skipped, and the records after it in this batch are still processed.
                        if (mqMsgStruct.iAreaID >= 0 && (mqMsgStruct.iAreaID != ConfigInfo.AreaID))
                        {
                            continue;
                        }
                        // Show types 0 and 2 go to the hall marquee. The type check further down
                        // is independent, so one record can take both paths.
                        if (mqMsgStruct.iShowType == 0 || mqMsgStruct.iShowType == 2)
                        {
                            // Caps the shared marquee list: the oldest entry is removed only when
                            // more than 20 are held, so after the add the list holds at most 21.
                            if (HallManager.MaqMsgList.Count > 20)
                            {
                                HallManager.MaqMsgList.RemoveAt(0);
                            }
                            HallManager.MaqMsgList.Add(mqMsgStruct);
                            if (HallManager.Instance != null)
                            {
                                HallManager.Instance.StartMaqMsg();
                            }
                        }

                        if (mqMsgStruct.iMaqType == 3||mqMsgStruct.iMaqType == 10)
                        {
                            ChatMessage chatMsg = new ChatMessage();
                            chatMsg.iMaqType = mqMsgStruct.iMaqType;
                            chatMsg.iTalkShowStopTimes = mqMsgStruct.iTalkShowStopTimes;
                            string message = CommonManager.ByteArrayToString(mqMsgStruct.szMsgContent);

                            // Splits the text at each "<|" marker. The segment before the first
                            // marker goes into the first tag pair and later segments into the
                            // second, and scanning resumes five characters after each marker
                            // start. For "Tom<|123win<|456" the result is
                            // "[00c22e]Tom[-][709cc3]win[-]".
                            int splitIndex = 0;
                            string highlight = string.Empty;
                            while (true)
                            {
                                int i0 = message.IndexOf("<|", splitIndex);
                                if (i0 < 0)
                                {
                                    break;
                                }
                                string str = message.Substring(splitIndex, i0 - splitIndex);
                                if (splitIndex == 0)
                                {
                                    highlight += "[00c22e]" + str + "[-]";
                                }
                                else
                                {
                                    highlight += "[709cc3]" + str + "[-]";
                                }
                                splitIndex = i0 + 5;
                            }
                            // With no marker nothing was appended, so the raw text is used
                            // unchanged.
                            if (string.IsNullOrEmpty(highlight))
                            {
                                highlight = message;
                            }
                            chatMsg.Message = highlight;
                            chatMsg.SendUserName = CommonManager.ByteArrayToString(mqMsgStruct.szUserName);
                            chatMsg.SendUserNickName = CommonManager.ByteArrayToString(mqMsgStruct.szUserName);
                            chatMsg.SendUserSex = true;
                        }
                    }
                }
                break;
            case 120:
                {
                    if (headStruct.dwAssistantID == 1)
                    {
                        // Main ID 120 with assistant 1 disconnects the controller first, then
                        // shows a modal box whose callback returns to the login scene.
                        NetManager.Disconnect();
                        Loading.Instance.ShowBoxMsg("账号已在别的地方登录！", delegate () 
                        {
                            HallManager.Instance.OnLoadLoginScene();
                        }, true);
                    }
                }
                break;
            case 16777223:
                // Main ID 16777223 goes straight to UIHallCJMgr.Instance with the header and body.
                UIHallCJMgr.Instance.HandleHallCJ(headStruct, mainMsg); break;
            default:
                if (HallManager.Instance != null)
                {
                    HallManager.Instance.HandleData(headStruct, mainMsg);
                }
                break;
        }

    }

    /// <summary>
    /// Handles bank replies: assistant 2 is a withdrawal and 3 a deposit, and in both a handle code
    /// of 2 means success. isZserver controls the bank-panel refresh and the success note for
    /// withdrawals only, while deposits always do both. When SocketServer has a client connected,
    /// withdrawal results are also forwarded to it under 17 with a code for each outcome.
    /// </summary>
    public void Handle_MDM_GR_MONEY(NetMessageHead headStruct, byte[] mainMsg,bool isZserver)
    {
        Debug.LogError("处理银行模块");

        if (headStruct.dwAssistantID == 2)
        {
            if (headStruct.dwHandleCode == 2)
            {
                MSG_GR_CheckMoney checkMoneyStruct = DataParse.BytesToStruct<MSG_GR_CheckMoney>(mainMsg);
                if (checkMoneyStruct.dwUserID == CommonBase._MyUserInfo.uiUserID)
                {
                    // A withdrawal moves dwCheckOut from bank to wallet for the local user only.
                    // For example, wallet 100, bank 500 and 200 taken out give wallet 300 and bank
                    // 300.
                    CommonBase._MyUserInfo.iMoney += checkMoneyStruct.dwCheckOut;
                    CommonBase._MyUserInfo.iBank -= checkMoneyStruct.dwCheckOut;
                    if (isZserver)
                    {
                        var bank = FindObjectOfType(typeof(UIBank)) as UIBank;
                        if (bank != null)
                        {
                            bank.ShowBankMoneyInfo();
                        }
                    }

                    if (HallManager.Instance != null)
                    {
                        HallManager.Instance.FlashUserInfo();
                    }
                    if (NetWServer.Instance != null)
                    {
                        NetWServer.Instance.FlashUserInfo();
                    }
                    if (SocketServer.Instance.IsClientConnect)
                    {
                        SocketServer.Instance.SendData(17u, 2u);
                    }


                    if (isZserver)
                    {
                        Loading.Instance.HideLoadingMsg();
                        Loading.Instance.ShowNoteMsg("取钱成功！");
                    }
                }
                
            }
            else
            {
                // Every withdrawal failure hides the loading message. Codes 1, 4, 10 and 12 also
                // forward 17 with 5, 6, 7 or 8; code 11 only shows a note, and other codes show
                // nothing.
                Loading.Instance.HideLoadingMsg();
                if (headStruct.dwHandleCode == 1)
                {
                    Loading.Instance.ShowNoteMsg("取钱失败！");
                    if (SocketServer.Instance.IsClientConnect)
                    {
                        SocketServer.Instance.SendData(17u, 5u);
                    }
                }
                else if (headStruct.dwHandleCode == 4)
                {
                    Loading.Instance.ShowNoteMsg("密码错误！");
                    if (SocketServer.Instance.IsClientConnect)
                    {
                        SocketServer.Instance.SendData(17u, 6u);
                    }
                }
                else if (headStruct.dwHandleCode == 10)
                {
                    Loading.Instance.ShowNoteMsg("密码错误次数太多，账号被锁定！");
                    if (SocketServer.Instance.IsClientConnect)
                    {
                        SocketServer.Instance.SendData(17u, 7u);
                    }
                }
                else if (headStruct.dwHandleCode==11)
                {
                    Loading.Instance.ShowNoteMsg("游戏房间中不能存钱！");
                }
                else if (headStruct.dwHandleCode == 12)
                {
                    Loading.Instance.ShowNoteMsg("没有钱可取！");
                    if (SocketServer.Instance.IsClientConnect)
                    {
                        SocketServer.Instance.SendData(17u, 8u);
                    }
                }
            }
        }
        else if (headStruct.dwAssistantID == 3)
        {

            if (headStruct.dwHandleCode == 2)
            {
                MSG_GR_CheckMoney checkMoneyStruct = DataParse.BytesToStruct<MSG_GR_CheckMoney>(mainMsg);
                if (checkMoneyStruct.dwUserID == CommonBase._MyUserInfo.uiUserID)
                {
                    // A deposit is the reverse move, from wallet to bank, and again applies only
                    // to the local user.
                    CommonBase._MyUserInfo.iMoney -= checkMoneyStruct.dwCheckOut;
                    CommonBase._MyUserInfo.iBank += checkMoneyStruct.dwCheckOut;

                    var bank = FindObjectOfType(typeof(UIBank)) as UIBank;
                    if (bank != null)
                    {
                        bank.ShowBankMoneyInfo();
                    }

                    if (HallManager.Instance != null)
                    {
                        HallManager.Instance.FlashUserInfo();
                    }
                    if (NetWServer.Instance != null)
                    {
                        NetWServer.Instance.FlashUserInfo();
                    }

                    Loading.Instance.HideLoadingMsg();
                    Loading.Instance.ShowNoteMsg("存钱成功！");
                }
                
            }
            else
            {
                // Deposit failures hide the loading message; only codes 1 and 3 show a note.
                Loading.Instance.HideLoadingMsg();
                if (headStruct.dwHandleCode == 1)
                {
                    Loading.Instance.ShowNoteMsg("存钱失败！");
                }
                else if (headStruct.dwHandleCode == 3)
                {
                    Loading.Instance.ShowNoteMsg("游戏房间中不能存钱！");
                }

            }

        }
    }

    /// <summary>
    /// 关闭Z服务器
    /// </summary>
    public void CloseServerSocket()
    {
        // Closes the socket, cancels both the heartbeat and the pending reconnect check, then
        // starts a fresh connect, which schedules a new check. Both Update and CS_SEND_ZHEART_BEAT
        // end up here.
        ZServerSocket.CloseSocket(true);
        StopZHeartBeat();
      
        ConnnectZServer();
    }

    /// <summary>
    /// 发送心跳消息给Zserver
    /// </summary>
    public void CS_SEND_ZHEART_BEAT()
    {
        // With no underlying socket the timers stop and the loop ends without a reconnect.
        if (ZServerSocket.ClientSocket == null)
        {
            StopZHeartBeat();
            return;
        }
        // More than MaxHearBeatLostCount sends without any message back, or a socket reporting
        // disconnected, triggers a close and reconnect. CloseServerSocket cancels the timers, so
        // this loop is not rescheduled. With a limit of 3, the fifth tick after the last received
        // message closes the socket.
        if (ZHeartBeatLostCount > NetConstDefine.MaxHearBeatLostCount||(!ZServerSocket.IsConnect))
        {
            CloseServerSocket();
            return;
        }
        ZServerSocket.SendData(1, 1, 0);

        ZHeartBeatLostCount++;
        // Reschedules itself by name every HEATBEAT seconds, so the loop runs until StopZHeartBeat
        // or a close ends it.
        Invoke("CS_SEND_ZHEART_BEAT", NetConstDefine.HEATBEAT);
    }

    /// <summary>
    /// 链接上Zserver
    /// </summary>
    public void ConnnectZServer()
    {
        // The loading message is shown on every attempt, including each retry started by
        // InvokeCheckReconnect.
        Loading.Instance.ShowLoadingMsg("正在登录服务器", "登陆服务器超时，请检查你的网络是否良好！");
        // A stored IP and a positive port connect directly; otherwise the controller tries the
        // address list.
        if (!String.IsNullOrEmpty(ZServerIP) && (ZServerPort > 0))
        {
            ZServerSocket.Async_Connect(ZServerIP, ZServerPort,false);
        }
        else
        {
            NetManager.Test_ConnectServer(ZServerAddressList, ServerTypes.Z_SERVER);
        }
        // Only one reconnect check is pending at a time: any earlier one is cancelled before a new
        // six-second check is set.
        if (IsInvoking("InvokeCheckReconnect"))
        {
            CancelInvoke("InvokeCheckReconnect");
        }
        Invoke("InvokeCheckReconnect", 6f);
    }

    /// <summary>
    /// 检查连接状态,如果没有则进行重连
    /// </summary>
    private void InvokeCheckReconnect()
    {
        Debug.LogError("InvokeCheckReconnect ZServerSocket.connect:"+ZServerSocket.IsConnect);
        // Together with ConnnectZServer this forms a retry loop. Each failed check starts a new
        // attempt, which schedules the next check six seconds later, until IsConnect is true.
        if (!ZServerSocket.IsConnect)
        {
            ConnnectZServer();
        }
    }

    public void StartZHeartBeat()
    {
        // Cancels any running loop first so that two heartbeat chains never run at once, then
        // resets the counter and sends the first beat immediately.
        StopZHeartBeat();
        ZHeartBeatLostCount = 0;
        CS_SEND_ZHEART_BEAT();
    }

    private void StopZHeartBeat()
    {
        // Also cancels the reconnect check, so any caller that stops the heartbeat also stops
        // pending retries.
        if (IsInvoking("CS_SEND_ZHEART_BEAT"))
        {
            CancelInvoke("CS_SEND_ZHEART_BEAT");
        }
        if (IsInvoking("InvokeCheckReconnect"))
        {
            CancelInvoke("InvokeCheckReconnect");
        }
    }

    /// <summary>
    /// A coroutine, so it has to be started with StartCoroutine. Unlike CloseServerSocket it
    /// cancels only the heartbeat; a reconnect check that is already pending is replaced by the one
    /// ConnnectZServer schedules.
    /// </summary>
    public IEnumerator DisAndConnectZServer()
    {
        if (IsInvoking("CS_SEND_ZHEART_BEAT"))
        {
            CancelInvoke("CS_SEND_ZHEART_BEAT");
        }
        if (ZServerSocket.IsConnect)
        {
            ZServerSocket.CloseSocket(true);
            // The short wait between close and connect happens only when the socket was connected.
            yield return new WaitForSeconds(0.1f);
        }
        ConnnectZServer();
    }
    
    /// <summary>
    /// Queue of whole raw messages, each starting with its header, taken from the front by Update.
    /// </summary>
    public List<byte[]> ZServerMessageList = new List<byte[]>();//接收Z服务器消息的列表

    /// <summary>
    /// Fallback addresses handed to the controller when no direct IP and port are set.
    /// </summary>
    public List<ServerAddress> ZServerAddressList = new List<ServerAddress>();//Z服务器地址列表


    #region [获取单例化NetZServer]
    private static NetZServer myInstance;

    /// <summary>
    /// Finds the scene's NetZServer on first use and caches it. The result stays null while none
    /// exists, and a destroyed instance compares equal to null under Unity's rules, so the lookup
    /// runs again.
    /// </summary>
    public static NetZServer Instance
    {

        get
        {

            if (myInstance == null)
            {

                myInstance = FindObjectOfType(typeof(NetZServer)) as NetZServer;
            }
            return myInstance;
        }
    }
    #endregion
}
