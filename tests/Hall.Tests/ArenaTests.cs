/*
 * Drives the rock-paper-scissors arena end to end through real client runs against a shared
 * StandInServer. The runs cover entering, the paged and searchable list, setting up, the form's
 * checks, challenging with a password, dissolving and the record pages. Each test either seeds
 * server state directly (arenas, records, account money, desk counts) or builds it through the
 * client, then asserts on the client's screen text and on the server's live data. Enter, SetUp and
 * GameHand are the shared steps, and every test starts from Enter so the arena config is already
 * on screen.
 */
using System;
using System.IO;
using System.Linq;
using StandIn;
using Xunit;

// The rock-paper-scissors arena: entering, the list, challenging, setting up,
// dissolving, the records; and the checks they rest on.
public class ArenaTests
{
    /// <summary>Logs in, chooses the arena game in the carousel and waits for the arena config.</summary>
    static HallRun Enter(HallRun run, string name)
    {
        run.Login(name);
        run.WaitFor("item4");
        // The arena's carousel item is clicked twice, a second apart, and only then does Toggle_BL
        // appear to be waited for.
        run.Do("click Parent_GameItem/item1");
        run.Do("wait 1");
        run.Do("click Parent_GameItem/item1");
        run.WaitFor("Toggle_BL");
        run.Do("click Toggle_BL");
        // Only the start of the config label is matched, so the wait does not depend on the
        // configured stake range, tax or duration.
        run.WaitFor("UILbl_Config [\"擂金");
        return run;
    }

    static Account User(HallRun run, string name)
    {
        // Reads the server's live account, so money asserts see what the server has booked and not
        // what the client shows; First throws when no account has that name.
        return run.Server.Data.Accounts.First(a => a.Name == name);
    }

    /// <summary>An arena already standing in the arena room, created the given minutes ago.</summary>
    static void Seed(HallRun run, byte desk, string owner, int money, string password = "", int minutesAgo = 0)
    {
        // EndTime is set as if the arena had a 24-hour life that began minutesAgo minutes back:
        // with minutesAgo 9 it ends 86400 - 540 = 85860 seconds from now, so smaller minutesAgo
        // means a newer arena. Serial is desk + 1, so desk 8 is listed as 9.
        run.Server.Arenas.Add(new Arena
        {
            Room = run.Server.Data.Rooms.First(r => r.Game == ConfigInfo.ShiTouJianDaoBuGameID), Desk = desk, Serial = desk + 1, Owner = User(run, owner),
            Name = owner + "的擂台", Password = password, Money = money, Hand = 2, EndTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 86400 - minutesAgo * 60,
        });
    }

    /// <summary>Fills the set-up form (hand: 0 scissors, 1 stone, 2 cloth) and sends it.</summary>
    static void SetUp(HallRun run, int money, int hand, string password = "")
    {
        run.Do("type UIInput_Money " + money);
        run.Do("click UIToggle_Hand_" + hand);
        // An empty password leaves the field untouched, which sets up an unlocked arena.
        if (password.Length > 0) run.Do("type UIInput_Pass " + password);
        run.Do("click UIBtn_Create");
    }

    /// <summary>The stand-in game of the arena plays the given hand (0: none until told).</summary>
    static Action<string> GameHand(int hand, int delay = 0)
    {
        return install =>
        {
            // The launched game's script for id 11000100 is rewritten in the install copy, so only
            // the client that was given this hook plays the hand.
            string script = Path.Combine(install, "11000100", "11000100.exe");
            string text = File.ReadAllText(script).Replace("\"$@\"", "\"$@\" --hand " + hand);
            // With a delay, a sleep is put before exec, which holds the round open for that many
            // seconds; without one the script is written back with only the hand added.
            File.WriteAllText(script, delay > 0 ? text.Replace("exec ", "sleep " + delay + "; exec ") : text);
        };
    }

    [Fact]
    public void EnteringTheArenaShowsItsConfigAndBackReturnsToTheHall()
    {
        using HallRun run = Enter(new HallRun(), "player01");

        // The player's 50000 coins are shown once the arena screen has loaded; the later money
        // asserts in this file start from that figure.
        run.WaitFor("UILbl_Money [\"50000\"]");
        Assert.Contains("UILbl_Config [\"擂金100-100000，税率5%，擂台时长24小时\"]", run.LastScreen());
        Assert.Contains("UILbl_TodayCount [\"今日摆擂0/10\"]", run.LastScreen());
        // The hall chat stays hidden while the arena is up and is expected back only after
        // Top/Button_Back.
        Assert.True(run.Never("UIHallChatManager", 1));
        run.Do("click Top/Button_Set");
        run.WaitFor("Toggle_BG1");
        run.Do("click UIBtn_BackClose");
        run.Do("click Top/Button_Back");
        run.WaitFor("UIGameManager");
        run.WaitFor("UIHallChatManager");
        Assert.True(run.Never("UIRoom_ShiTou", 1));
    }

    [Fact]
    public void ListShowsTheAgencysArenasNewestFirstSearchesAndPages()
    {
        using HallRun run = new HallRun();
        // Nine arenas by player02 on desks 0 to 8 hold stakes 1000 to 1008; desk 4 (serial 5) is
        // locked with "abc", and desk 8 is the newest at one minute old. The gmadmin arena on desk
        // 9 (serial 10) is the newest of all.
        for (byte desk = 0; desk < 9; desk++) Seed(run, desk, "player02", 1000 + desk, desk == 4 ? "abc" : "", 9 - desk);
        Seed(run, 9, "gmadmin", 5000);
        Enter(run, "player01");
        run.Do("click Toggle_LT");

        // Nine listed arenas make two pages, so gmadmin's serial 10 arena counts toward neither
        // page.
        run.WaitFor("Label_Page [\"1/2\"]");
        string screen = run.LastScreen();
        // Newest first: serial 9 (desk 8, 1 minute old) comes before serial 8 (desk 7, 2 minutes
        // old).
        Assert.True(screen.IndexOf("Label_LT [\"9\"]") < screen.IndexOf("Label_LT [\"8\"]"));
        Assert.Contains("Label_LZ [\"player02的擂台\"]", screen);
        Assert.Contains("Label_LJ [\"1008\"]", screen);
        // The end time is shown in local time as yyyy/MM/dd HH:mm; Arenas[8] is desk 8, because
        // the seeds were added in desk order.
        Assert.Contains("Label_OveT [\"" + DateTimeOffset.FromUnixTimeSeconds(run.Server.Arenas[8].EndTime).LocalDateTime.ToString("yyyy/MM/dd HH:mm") + "\"]", screen);
        // The lock comes from desk 4's password, so it must be on page 1 and not on page 2.
        Assert.Contains("Lock", screen);
        run.Do("click LTList/Button_PageDown");
        run.WaitFor("Label_Page [\"2/2\"]");
        Assert.Contains("Label_LT [\"1\"]", run.LastScreen());
        // Page 2 holds only serial 1, which is the oldest arena and has no password.
        Assert.True(run.Never("Label_LT [\"2\"]", 1) && run.Never("Lock", 0.5));
        run.Do("click LTList/Button_PageUp");
        run.WaitFor("Label_Page [\"1/2\"]");
        // Button_WY is asserted to lead to page 2/2 and Button_SY back to 1/2.
        run.Do("click LTList/Button_WY");
        run.WaitFor("Label_Page [\"2/2\"]");
        run.Do("click LTList/Button_SY");
        run.WaitFor("Label_Page [\"1/2\"]");

        // Searching checks its input before asking the server: empty input and "3a" (through
        // submit) each get their own message.
        run.Do("click Button_Search");
        run.WaitFor("您输入了空字符。");
        run.Do("type Input_TH 3a");
        run.Do("submit Input_TH");
        run.WaitFor("您输入了非法数字。");
        // Serial 10 exists on the server but belongs to gmadmin's arena, and the search still
        // reports it as not found.
        run.Do("type Input_TH 10");
        run.Do("click Button_Search");
        run.WaitFor("您查找的擂台不存在");
        run.Do("click NGUIBtn_OK");
        // Serial 3 is desk 2 with stake 1002; the search shows only that arena, so 1008 disappears
        // until Button_Refrash brings back the full list.
        run.Do("type Input_TH 3");
        run.Do("click Button_Search");
        run.WaitFor("Label_LJ [\"1002\"]");
        Assert.True(run.Never("Label_LJ [\"1008\"]", 1));
        run.Do("click Button_Refrash");
        run.WaitFor("Label_LJ [\"1008\"]");
    }

    [Fact]
    public void SettingUpAnArenaTakesTheStakeShowsItAndListsIt()
    {
        using HallRun run = Enter(new HallRun(), "player01");

        // A locked arena with stake 1200 and hand 1; the result panel shows the password, the
        // owner's name, the stake and the stone sprite.
        SetUp(run, 1200, 1, "abc");
        run.WaitFor("UILbl_Pass [\"abc\"]");
        string screen = run.LastScreen();
        Assert.Contains("UILbl_Name [\"玩家一\"]", screen);
        Assert.Contains("UILbl_Money [\"1200\"]", screen);
        Assert.Contains("UISprite_Hand [sprite=UI_ShiTou_ShiTou_Win]", screen);
        // The stake is taken at once: 50000 - 1200 = 48800 on the server.
        Assert.Equal(48800, User(run, "player01").Money);
        run.Do("click Toggle_LT");
        run.WaitFor("Label_LJ [\"1200\"]");
        // The owner's own arena offers Button_Cancel and no challenge button.
        Assert.Contains("Button_Cancel", run.LastScreen());
        Assert.Contains("Lock", run.LastScreen());
        Assert.DoesNotContain("Button_TZ", run.LastScreen());
        run.Do("click Toggle_BL");
        // The day's set-up count goes from 0/10 to 1/10.
        run.WaitFor("UILbl_TodayCount [\"今日摆擂1/10\"]");
        Assert.Contains("UILbl_Money [\"48800\"]", run.LastScreen());
    }

    [Fact]
    public void SetUpChecksTheFormAndReportsTheServersRefusals()
    {
        using HallRun run = Enter(new HallRun(d =>
        {
            // 1500 coins and a single desk let the first set-up succeed and make each of the two
            // later refusals happen on its own.
            d.Accounts.First(a => a.Name == "player01").Money = 1500;
            d.Rooms.First(r => r.Game == ConfigInfo.ShiTouJianDaoBuGameID).Desks = 1;
        }), "player01");

        // An empty stake and 99 both fall outside 100 to 100000, so the client refuses before
        // sending.
        run.Do("click UIBtn_Create");
        run.WaitFor("擂金须在100到100000之间！");
        run.Do("type UIInput_Money 99");
        run.Do("click UIBtn_Create");
        run.WaitFor("擂金须在100到100000之间！");
        run.Do("type UIInput_Money 1000");
        run.Do("click UIBtn_Create");
        run.WaitFor("请选择出拳！");
        run.Do("click UIToggle_Hand_2");
        // The name is typed as a single space and is refused like an empty one.
        run.Do("type UIInput_Name  ");
        run.Do("click UIBtn_Create");
        run.WaitFor("请输入擂台名称！");
        run.Do("type UIInput_Name 我的擂台");
        run.Do("click UIBtn_Create");
        // Stake 1000 with a hand and a name succeeds and leaves 1500 - 1000 = 500 coins.
        run.WaitFor("BLJG_Team");
        run.Do("click BLJG_Team/UIBtn_Close");
        run.WaitFor("UILbl_Money [\"500\"]");
        // The stake field still holds 1000, more than the 500 left, so the server refuses for
        // coins.
        run.Do("click UIBtn_Create");
        run.WaitFor("摆擂失败，游戏币不足！");
        // 100 is affordable, but the one desk is already taken, so the refusal is for no empty
        // desk.
        run.Do("type UIInput_Money 100");
        run.Do("click UIBtn_Create");
        run.WaitFor("摆擂失败，没空桌！");
        // Only the first set-up made an arena.
        Assert.Single(run.Server.Arenas);
    }

    [Fact]
    public void ChallengeAsksTheLockedArenasPasswordAndTheRoundMovesBothAccountsCoins()
    {
        using HallRun owner = Enter(new HallRun(), "player01");
        using HallRun challenger = Enter(new HallRun(owner, GameHand(1)), "player02");
        SetUp(owner, 1000, 1, "abc");
        owner.WaitFor("BLJG_Team");
        owner.Do("click BLJG_Team/UIBtn_Close");

        challenger.Do("click Toggle_LT");
        challenger.WaitFor("Label_LJ [\"1000\"]");
        challenger.Do("click Button_TZ");
        challenger.WaitFor("PassWord_Team");
        // An empty password is caught by the client, and a wrong one ("abd") never starts the
        // game.
        challenger.Do("click PassWord_Team/Button_OK");
        challenger.WaitFor("输入空字符串");
        challenger.Do("type Input_PW abd");
        challenger.Do("click PassWord_Team/Button_OK");
        Assert.True(challenger.Never("正在为您启动游戏", 1.5));
        challenger.Do("type Input_PW abc");
        challenger.Do("click PassWord_Team/Button_OK");
        challenger.WaitFor("game: 9/1");
        // The owner gets 49000 + 1000 stake back + 1000 won - 5% tax of 50 = 50950.
        owner.WaitFor("UILbl_Money [\"50950\"]");
        challenger.WaitFor("game: closed");
        // The challenger loses the 1000 stake, and the arena is removed after the round.
        Assert.Equal(29000, User(owner, "player02").Money);
        Assert.Equal(50950, User(owner, "player01").Money);
        Assert.Empty(owner.Server.Arenas);
        // With the only arena gone, the list shows 0/0.
        challenger.WaitFor("Label_Page [\"0/0\"]");
        challenger.Do("click Toggle_BL");
        challenger.WaitFor("UILbl_Money [\"29000\"]");
        challenger.Do("click Toggle_ZJ");
        // The challenger's record shows -1000, with the owner's stone on the left and scissors on
        // the right.
        challenger.WaitFor("Label_Win [\"-1000\"]");
        Assert.Contains("ShowLeft [sprite=UI_ShiTou_ShiTou_Win]", challenger.LastScreen());
        Assert.Contains("ShowRight [sprite=UI_ShiTou_JianDao_Win]", challenger.LastScreen());
    }

    [Fact]
    public void DissolvingRemovesAnOwnArenaButNotAChallengedOne()
    {
        using HallRun owner = Enter(new HallRun(), "player01");
        using HallRun challenger = Enter(new HallRun(owner, GameHand(0, 8)), "player02");
        SetUp(owner, 1000, 0);
        owner.WaitFor("BLJG_Team");
        owner.Do("click Toggle_LT");
        owner.WaitFor("Label_LJ [\"1000\"]");

        // Dissolving asks for confirmation, then removes the arena and refunds the whole stake, so
        // the owner is back at 50000.
        owner.Do("click Button_Cancel");
        owner.WaitFor("您确定要解散此擂台吗?");
        owner.Do("click NGUIBtn_OK");
        owner.WaitFor("Label_Page [\"0/0\"]");
        Assert.Equal(50000, User(owner, "player01").Money);

        owner.Do("click Toggle_BL");
        SetUp(owner, 2000, 0);
        owner.WaitFor("BLJG_Team");
        owner.Do("click Toggle_LT");
        owner.WaitFor("Label_LJ [\"2000\"]");
        challenger.Do("click Toggle_LT");
        challenger.WaitFor("Label_LJ [\"2000\"]");
        challenger.Do("click Button_TZ");
        // Once the challenger's game is starting, the arena counts as challenged and the server
        // refuses to dissolve it, so it stays on the server.
        challenger.WaitFor("正在为您启动游戏");
        owner.Do("click Button_Cancel");
        owner.WaitFor("您确定要解散此擂台吗?");
        owner.Do("click NGUIBtn_OK");
        owner.WaitFor("擂台有玩家挑战，无法解散。");
        Assert.Single(owner.Server.Arenas);
    }

    [Fact]
    public void RecordsPageThroughTheUsersRoundsWithBothHandsAndTheMoney()
    {
        using HallRun run = Enter(new HallRun(), "player01");
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Eleven records a day old at most, ten seconds apart so a higher i is newer; even i has
        // 1001 as owner and odd i has 1001 as challenger, with stakes 100 + i.
        for (int i = 0; i < 11; i++)
        {
            bool own = i % 2 == 0;
            run.Server.ArenaRecords.Add(new MSG_GET_JianDao_Record
            {
                nChangeMoney = 100 + i, nTime = (int)(now - 600 + i * 10), nOwnerRet = 1 + i % 3, nChangeRet = 3 - i % 3, nOwnerID = own ? 1001 : 1002, nChallengeID = own ? 1002 : 1001,
                szOwnerName = CommonManager.StringToByteArray(own ? "玩家一" : "玩家二", 61), szChallengeName = CommonManager.StringToByteArray(own ? "玩家二" : "玩家一", 61),
            });
        }
        // A record between 1003 and 1002 with empty names and stake 999, which must not appear in
        // player01's records.
        run.Server.ArenaRecords.Add(new MSG_GET_JianDao_Record { nChangeMoney = 999, nOwnerID = 1003, nChallengeID = 1002, szOwnerName = new byte[61], szChallengeName = new byte[61] });

        run.Do("click Toggle_ZJ");
        run.WaitFor("Label_Page [\"1/2\"]");
        string screen = run.LastScreen();
        // Newest first: i = 10 (shown as -110) comes before i = 9 (shown as 109), so even records
        // show negative and odd ones positive.
        Assert.True(screen.IndexOf("Label_Win [\"-110\"]") < screen.IndexOf("Label_Win [\"109\"]"));
        Assert.Contains("Label_LZ [\"玩家一\"]", screen);
        Assert.Contains("Label_ch [\"玩家二\"]", screen);
        Assert.Contains("ShowLeft [sprite=UI_ShiTou_JianDao_Win]", screen);
        Assert.Contains("ShowRight [sprite=UI_ShiTou_Bu_Win]", screen);
        Assert.DoesNotContain("999", screen);
        run.Do("click ZJList/Button_PageDown");
        run.WaitFor("Label_Page [\"2/2\"]");
        // Page 2 holds the two oldest, i = 1 (101) and i = 0 (-100).
        Assert.Contains("Label_Win [\"101\"]", run.LastScreen());
        Assert.Contains("Label_Win [\"-100\"]", run.LastScreen());
        run.Do("click ZJList/Button_SY");
        run.WaitFor("Label_Page [\"1/2\"]");
    }
}
