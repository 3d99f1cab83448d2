using Xunit;

// Exchange, bank, VIP packs, buying speakers, hall chat.
public class MoneyTests
{
    static void LoginAs(HallRun run, string name, string nick)
    {
        // Waiting for the nickname label makes sure the hall screen is up before the test clicks
        // anything.
        run.Login(name);
        run.WaitFor("UILbl_NickName [\"" + nick + "\"]");
    }

    /// <summary>The VIP info comes with the requests sent after the hall's opening animation.</summary>
    static void WaitForVipInfo(HallRun run, int level)
    {
        // Polls the log up to 100 times at 100 ms intervals, about 10 seconds, and returns without
        // failing if the line never appears. The WaitFor that follows does the actual check.
        for (int i = 0; i < 100 && !run.Log.Contains("获取vip信息  iVipLevel:" + level); i++) System.Threading.Thread.Sleep(100);
    }

    [Fact]
    public void ExchangeTurnsYuanBaoIntoCoins()
    {
        using HallRun run = new HallRun();
        LoginAs(run, "player01", "玩家一");

        // The yuanbao amount is checked on the client. An empty field and then 501, one more than
        // player01's 500, each get their own text before 10 is sent.
        run.Do("click Obj_UserInfo/UIBtn_DuiHuan");
        run.WaitFor("UIInput_YuanBao");
        run.Do("click Hall_DH/UIBtn_Confirm");
        run.WaitFor("请输入正确的元宝数量！");
        run.Do("type UIInput_YuanBao 501");
        run.Do("click Hall_DH/UIBtn_Confirm");
        run.WaitFor("您输入的元宝数量已经超过了身上的元宝数量！");
        run.Do("type UIInput_YuanBao 10");
        run.Do("click Hall_DH/UIBtn_Confirm");
        run.WaitFor("兑换成功！");

        // The exchange turned 10 yuanbao into 1000 coins: yuanbao 500 - 10 = 490, and coins 50000
        // + 1000 = 51000.
        run.WaitFor("UILbl_YuanBao [\"490\"]");
        Assert.Contains("UILbl_Money [\"51000\"]", run.LastScreen());
    }

    [Fact]
    public void BankDepositsWithdrawsTransfersAndUnlocks()
    {
        using HallRun run = new HallRun();
        using HallRun receiver = new HallRun(run);
        // receiver is built from run, so a transfer sent by one client is seen by the other.
        LoginAs(run, "player01", "玩家一");
        run.Do("click Obj_UserInfo/UIBtn_Bank");
        run.WaitFor("UIToggle_IDZengSong");

        // For a deposit of 100 the bank goes 20000 + 100 = 20100 and the coins on hand go 50000 -
        // 100 = 49900.
        run.Do("type UIInput_InMoney 100");
        run.Do("click UIBtn_PutInOK");
        run.WaitFor("存钱成功！");
        run.WaitFor("UILbl_BankMoney [\"20100\"]");
        Assert.Contains("UILbl_Money [\"49900\"]", run.LastScreen());
        run.Do("click UIToggle_PutOut");
        // The withdrawal needs the bank password 888888. The bank goes 20100 - 300 = 19800, and
        // the coins on hand rise to 50200, which the unlock below builds on.
        run.Do("type UIInput_PutOutMoney 300");
        run.Do("type UIInput_PutOutPass 888888");
        run.Do("click UIBtn_PutOutOK");
        run.WaitFor("取钱成功！");
        run.WaitFor("UILbl_BankMoney [\"19800\"]");

        run.Do("click UIToggle_ZengSong");
        run.Do("type UIInput_ZZAcount player02");
        run.Do("type UIInput_ZZReAcount player02");
        run.Do("type UIInput_ZZMoney 5000");
        run.Do("type UIInput_ZZPass 888888");
        // A transfer by account asks for confirmation first. A tax of 50 on 5000 is also taken
        // from the bank, so 19800 - 5000 - 50 = 14750.
        run.Do("click UIBtn_ZZConfirm");
        run.WaitFor("您确定要转给player02这个账号的玩家5000游戏币吗？");
        run.Do("click ShowMsgBox/NGUIBtn_OK");
        run.WaitFor("您向用户player02转账5000已成功(税收50)！");
        run.WaitFor("UILbl_BankMoney [\"14750\"]");

        LoginAs(receiver, "player02", "玩家二");
        // player02 logs in only now, and its coins on hand read 35000.
        Assert.Contains("UILbl_Money [\"35000\"]", receiver.LastScreen());
        run.Do("click UIToggle_IDZengSong");
        run.Do("type UIInput_ZZID 1002");
        run.Do("type UIInput_ZZIDConfirm 1002");
        run.Do("type UIInput_ZZIDNum 6000");
        run.Do("type UIInput_ZZIDPass 888888");
        // The transfer to ID 1002 reaches player02 while it is logged in: its coins go 35000 +
        // 6000 = 41000, while run's bank pays 6000 plus 60 in tax.
        run.Do("click UIBtn_ZZIDConfirm");
        run.Do("click ShowMsgBox/NGUIBtn_OK");
        run.WaitFor("您向用户player02转账6000已成功(税收60)！");
        receiver.WaitFor("您收到来自用户player01转账6000 ！");
        receiver.WaitFor("UILbl_Money [\"41000\"]");

        run.Do("click UIToggle_ZengBi");
        // All 1000 unlockable gift coins move to the coins on hand: 50200 + 1000 = 51200. That
        // leaves 0 to unlock out of 2000 in total.
        run.Do("click UIBtn_ZBAll");
        run.Do("click UIBtn_ZBConfirm");
        run.WaitFor("提取赠币成功！");
        run.WaitFor("UILbl_UnLockZB [\"0\"]");
        Assert.Contains("UILbl_TotalZB [\"2000\"]", run.LastScreen());
        Assert.Contains("UILbl_Money [\"51200\"]", run.LastScreen());
    }

    [Fact]
    public void BankFormChecksShowTheirTexts()
    {
        using HallRun run = new HallRun();
        LoginAs(run, "player01", "玩家一");
        run.Do("click Obj_UserInfo/UIBtn_Bank");
        run.WaitFor("UIToggle_IDZengSong");

        run.Do("click UIBtn_PutInOK");
        run.WaitFor("请输入正确的存入数量！");
        // 50001 is one more than player01's 50000 on hand.
        run.Do("type UIInput_InMoney 50001");
        run.Do("click UIBtn_PutInOK");
        run.WaitFor("输入的存入数量不能大于身上的游戏币！");
        run.Do("click UIToggle_PutOut");
        run.Do("click UIBtn_PutOutOK");
        run.WaitFor("请输入正确的取出数量！");
        run.Do("type UIInput_PutOutMoney 100");
        run.Do("click UIBtn_PutOutOK");
        run.WaitFor("请输入安全口令！");
        run.Do("click UIToggle_ZengSong");
        // Opening the account-transfer tab shows the 5000 minimum as a hint.
        run.WaitFor("转账最低限制5千");
        run.Do("click UIBtn_ZZConfirm");
        run.WaitFor("转入账号不能为空！");
        run.Do("type UIInput_ZZAcount player02");
        run.Do("type UIInput_ZZReAcount player03");
        run.Do("click UIBtn_ZZConfirm");
        run.WaitFor("两次输入的转入账号不相同！");
        run.Do("click UIToggle_IDZengSong");
        run.Do("click UIBtn_ZZIDConfirm");
        run.WaitFor("好友ID不能为空！");
        run.Do("type UIInput_ZZID 1002");
        run.Do("type UIInput_ZZIDConfirm 1002");
        run.Do("type UIInput_ZZIDNum 100");
        run.Do("type UIInput_ZZIDPass 888888");
        run.Do("click UIBtn_ZZIDConfirm");
        // The ID transfer's form refuses 100 itself, while the same amount sent by account gets
        // through to the server in the refusals test.
        run.WaitFor("赠送的数量不能少于5千");
        run.Do("click UIToggle_ZengBi");
        run.Do("click UIBtn_ZBConfirm");
        run.WaitFor("请输入正确的取出数量！");
        // 1001 is one more than the 1000 gift coins player01 can unlock.
        run.Do("type UIInput_ZBNum 1001");
        run.Do("click UIBtn_ZBConfirm");
        run.WaitFor("输入的取出数量不能大于可提取的赠币！");
    }

    [Fact]
    public void BankRefusalsShowTheServersCodes()
    {
        using HallRun run = new HallRun();
        LoginAs(run, "player01", "玩家一");
        run.Do("click Obj_UserInfo/UIBtn_Bank");
        run.WaitFor("UIToggle_IDZengSong");

        run.Do("click UIToggle_PutOut");
        run.Do("type UIInput_PutOutMoney 100");
        // 123456 is not player01's bank password, 888888, so the server refuses the withdrawal.
        run.Do("type UIInput_PutOutPass 123456");
        run.Do("click UIBtn_PutOutOK");
        run.WaitFor("密码错误！");
        run.Do("click UIToggle_ZengSong");
        // Each row holds the account, the amount, the password and the server's refusal text. A
        // 100 transfer by account goes past the confirmation to the server. 20000 fails because
        // the bank holds 20000 and the 1% tax seen in the bank test would make the cost 20200.
        string[][] refusals =
        {
            new[] { "nobody99", "6000", "888888", "转账失败，转帐账号不存在！" },
            new[] { "player02", "6000", "123456", "转账失败，转帐密码错误！" },
            new[] { "player02", "100", "888888", "转账失败，转账金额少于5000！" },
            new[] { "player02", "20000", "888888", "转账失败，银行账户金额不足！" },
        };
        foreach (string[] refusal in refusals)
        {
            run.Do("type UIInput_ZZAcount " + refusal[0]);
            run.Do("type UIInput_ZZReAcount " + refusal[0]);
            run.Do("type UIInput_ZZMoney " + refusal[1]);
            run.Do("type UIInput_ZZPass " + refusal[2]);
            run.Do("click UIBtn_ZZConfirm");
            run.Do("click ShowMsgBox/NGUIBtn_OK");
            run.WaitFor(refusal[3]);
        }
        // After the four refusals the bank still shows 20000.
        Assert.Contains("UILbl_BankMoney [\"20000\"]", run.WaitFor("UILbl_BankMoney"));
    }

    [Fact]
    public void VipPanelShowsTheLevelAndOpensThePacks()
    {
        using HallRun run = new HallRun();
        using HallRun vip = new HallRun(run);
        LoginAs(run, "player01", "玩家一");
        run.Do("click UIBtn_VIP");
        // player01 is not a VIP, so its level label and the gold pack click give the non-VIP
        // answers. The pay button opens a link whose encoded path contains /pay/.
        run.WaitFor("UILbl_Level [\"w\"]");
        run.Do("click Hall_VIP/UIBtn_Pay");
        run.WaitFor("%2fpay%2f");
        run.Do("click UIBtn_GoldOpen");
        run.WaitFor("你现在还不是VIP会员");

        LoginAs(vip, "gmadmin", "管理员");
        // Waiting first keeps the panel from opening before gmadmin's level 3 is known.
        WaitForVipInfo(vip, 3);
        vip.Do("click UIBtn_VIP");
        vip.WaitFor("UILbl_Level [\"vip3\"]");
        vip.Do("click UIBtn_GoldOpen");
        // The gold pack adds 10000 coins and 100 yuanbao; gmadmin had 0 yuanbao, so the label
        // reads 100.
        vip.WaitFor("领取黄金礼包成功！获得了10000游戏币，100元宝");
        vip.WaitFor("UILbl_YuanBao [\"100\"]");
        // The panel is closed and reopened before the diamond pack is opened.
        vip.Do("click Hall_VIP/UIBtn_Close");
        vip.Do("click UIBtn_VIP");
        vip.WaitFor("UIBtn_DiamonOpen");
        vip.Do("click UIBtn_DiamonOpen");
        // After a confirmation, the diamond pack costs 50 yuanbao for 60000 coins. Yuanbao go 100
        // - 50 = 50, and coins 70000 + 10000 + 60000 = 140000 from gmadmin's starting 70000.
        vip.WaitFor("花费50元宝即可获得60000游戏币");
        vip.Do("click ShowMsgBox/NGUIBtn_OK");
        vip.WaitFor("领取钻石礼包成功！");
        vip.WaitFor("UILbl_YuanBao [\"50\"]");
        Assert.Contains("UILbl_Money [\"140000\"]", vip.LastScreen());
    }

    [Fact]
    public void BuyingSpeakersRaisesTheCount()
    {
        using HallRun run = new HallRun();
        LoginAs(run, "player01", "玩家一");

        run.Do("click UIBtn_BuyLaba1");
        run.WaitFor("UILbl_Price [\"1喇叭=10元宝\"]");
        // 0 is refused on the client. Two speakers at 10 yuanbao each cost 20, so yuanbao go 500 -
        // 20 = 480 and the count goes from 0 to 2.
        run.Do("type UIInput_BuyNum 0");
        run.Do("click Hall_Shop/UIBtn_Confirm");
        run.WaitFor("购买的道具数量不能小于等于0！");
        run.Do("type UIInput_BuyNum 2");
        run.Do("click Hall_Shop/UIBtn_Confirm");
        run.WaitFor("购买道具大喇叭成功！");

        run.WaitFor("UILbl_LabaNum [\"(2)\"]");
        run.WaitFor("UILbl_YuanBao [\"480\"]");
    }

    [Fact]
    public void SpeakerMessageReachesEveryClient()
    {
        using HallRun run = new HallRun();
        using HallRun other = new HallRun(run);
        LoginAs(run, "player02", "玩家二");
        LoginAs(other, "player01", "玩家一");
        // player02 starts with 3 speakers and player01 with none.
        run.WaitFor("UILbl_LabaNum [\"(3)\"]");

        // An empty message is refused whatever the speaker count; player01, with no speakers, is
        // refused after typing a message.
        run.Do("click UIBtn_Send");
        run.WaitFor("发送的聊天信息不能为空！");
        other.Do("type UIInput_Chat 你好");
        other.Do("click UIBtn_Send");
        other.WaitFor("大喇叭不足，请您购买后再使用！");
        run.Do("type UIInput_Chat 大家好");
        run.Do("click UIBtn_Send");

        // One send costs one speaker, 3 down to 2. The message, prefixed with the sender's
        // nickname, reaches both clients.
        run.WaitFor("玩家二:[-][709cc3]大家好");
        run.WaitFor("UILbl_LabaNum [\"(2)\"]");
        other.WaitFor("玩家二:[-][709cc3]大家好");
    }
}
