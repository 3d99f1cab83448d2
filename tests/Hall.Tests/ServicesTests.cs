/*
 * Drives the hall client through HallRun sessions and checks web links, notice boards, marquee and
 * mail pushes, disconnect settlements, the prize wheel and the ranking against what the client
 * logs. Each test issues actions with Do or Login, then blocks on expected log lines with WaitFor
 * or checks absence with Never. Server state is read through Server.Command and Server.Data. A
 * HallRun built from another shares its server, since the server then counts both halls and keeps
 * the first one's balance changes.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using StandIn;
using Xunit;

// Web pages, notices, marquee and mail, disconnect settlement, prize wheel,
// ranking and motto.
public class ServicesTests
{
    [Fact]
    public void WebPagesOpenTheUrlsTheCodeBuilds()
    {
        using HallRun run = new HallRun();
        // Every page expected below is built from this base, so a changed server URL moves all of
        // them together.
        string web = run.Server.HttpUrl + "web";
        run.Ready();

        // The forgotten-password link works before any login.
        run.Do("click UIBtn_ForgetPass");
        run.WaitFor("OpenURL: " + web + "/getpassword.aspx");
        run.Login("player01");
        run.WaitFor("UILbl_NickName [\"玩家一\"]");
        run.Do("click UITopInfo/UIBtn_WebSite");
        run.WaitFor("OpenURL: " + web);
        run.Do("click UITopInfo/UIBtn_KeFu");
        run.WaitFor("OpenURL: " + web + "/kefu/");

        // The url parameter carries its target with each slash written as %2f, so the expected
        // value must be escaped the same way; a base ending in "/web" becomes "%2fweb".
        string escaped = web.Replace("/", "%2f");
        // Zip pairs each button with its page, and ToArray makes the lambda run, clicking the
        // buttons in order.
        string[] tokens = new[] { "UITopInfo/UIBtn_Pay", "UITopInfo/UIBtn_DuiHuan", "UIBtn_Member" }.Zip(new[] { "pay", "duihuan", "memberscenter" }, (button, page) =>
        {
            run.Do("click " + button);
            string line = run.WaitFor("%2f" + page + "%2f");
            // The anchored pattern fixes the whole line: the weblogin handler, user 1001, a token
            // up to the first whitespace, and a url that is exactly the escaped base plus the
            // page.
            Match match = Regex.Match(line, "^OpenURL: " + Regex.Escape(web) + @"/client/weblogin\.ashx\?userid=1001&token=(\S+)&url=" + Regex.Escape(escaped + "%2f" + page + "%2f") + "$");
            Assert.True(match.Success, line);
            return match.Groups[1].Value;
        }).ToArray();
        // The three clicks must reuse one token, so Distinct leaves a single value.
        Assert.Single(tokens.Distinct());
    }

    [Fact]
    public void NoticesListBothKindsAndOpenThem()
    {
        using HallRun run = new HallRun();
        run.Ready();
        //the board lists the notices fetched by then: both lists come over HTTP after the login shows
        for (int i = 0; i < 100 && !(run.Log.Contains("图片公告 ID:") && run.Log.Contains("dataStr:")); i++) Thread.Sleep(100);

        run.Do("click UIBtn_Note");
        run.WaitFor("UITexture_Image [texture=activity1]");
        run.WaitFor("UILbl_Title [\"系统维护公告\"]");
        run.WaitFor("UILbl_Time [\"2026-01-02\"]");
        Assert.True(run.Never("UIBtn_Return", 1));

        // Opening a word notice swaps the title list for its detail text; Return brings the list
        // back.
        run.Do("click Parent_WordNotice/Pre_NoteItem[0]");
        run.WaitFor("UILbl_WordNoticeDetail [\"本周四 02:00—04:00 进行系统维护。\"]");
        Assert.True(run.Never("UILbl_Title", 1));
        run.Do("click UIBtn_Return");
        run.WaitFor("UILbl_Title [\"新游戏上线\"]");
        Assert.True(run.Never("UILbl_WordNoticeDetail", 1));

        // An image notice opens its page in the browser instead of a detail panel.
        run.Do("click Parent_ImageNotice/Pre_ImageItem[0]");
        run.WaitFor("OpenURL: " + run.Server.HttpUrl + "web/activity/1.html");
    }

    [Fact]
    public void MarqueeScrollsInEveryHallAndMailShowsItsNotice()
    {
        using HallRun run = new HallRun();
        using HallRun other = new HallRun(run);
        run.Login("player01");
        other.Login("player02");
        run.WaitFor("UILbl_NickName [\"玩家一\"]");
        other.WaitFor("UILbl_NickName [\"玩家二\"]");
        run.Do("watch Obj_ZouMaDengGroup/UILbl_ZouMaDeng");
        other.Do("watch Obj_ZouMaDengGroup/UILbl_ZouMaDeng");

        // Waits until the server lists both users, so the marquee count below includes both halls.
        Assert.True(SpinWait.SpinUntil(() => run.Server.Command("users").Split('\n').Length == 2, 10000), run.Server.Command("users"));
        Assert.Equal("marquee sent to 2 hall(s)", run.Server.Command("marquee 你好"));
        // Sent at once after the first; the label must show both in order and then hide the group.
        run.Server.Command("marquee 再见");
        run.WaitFor("watch: UILbl_ZouMaDeng [\"你好\"]");
        other.WaitFor("watch: UILbl_ZouMaDeng [\"你好\"]");
        run.WaitFor("watch: UILbl_ZouMaDeng [\"再见\"]");
        run.WaitFor("watch: Obj_ZouMaDengGroup/UILbl_ZouMaDeng (not shown)");

        // A count of 3 fills the unread label, a count of 0 clears it, and no ShowEmailNotify
        // entry appears in the log.
        Assert.Equal("mail notice sent to player01", run.Server.Command("mail player01 3"));
        run.WaitFor("UILbl_EmailNum [\"您有3封未读邮件\"]");
        run.Server.Command("mail player01 0");
        Assert.True(run.Never("UILbl_EmailNum", 1));
        Assert.DoesNotContain("ShowEmailNotify", run.Log);
        Assert.Equal("nobody is not logged in", run.Server.Command("mail nobody 3"));
    }

    [Fact]
    public void LoginWithADisconnectRecordOpensItsSettlement()
    {
        using HallRun run = new HallRun();

        // player02's seeded account carries a disconnect record, so login opens the full
        // settlement.
        run.Login("player02");
        run.WaitFor("Hall_Cut_02");
        run.WaitFor("UILbl_Note [\"您于2026-01-01 17:00:00，在\"斗地主初级场\"的第3局游戏中断线\"]");
        run.WaitFor("UILbl_PreMoney [\"31200游戏币\"]");
        run.WaitFor("UILbl_AfterMoney [\"30000游戏币\"]");
        // The loss is AfterMoney minus PreMoney: 30000 − 31200 = −1200.
        run.WaitFor("UIlbl_LostWin [\"-1200\"]");
        run.WaitFor("[\"第3局 地主 输1000\"]");
        run.Do("click Hall_Cut_02/UIBtn_Close");
        Assert.True(run.Never("Hall_Cut_02", 2));
    }

    [Fact]
    public void ARecordWithoutDetailOpensTheShortSettlement()
    {
        using HallRun run = new HallRun(data => data.Accounts.First(a => a.Name == "player01").Cut = new CutRecord { Time = 1767258000, Room = "百人牛牛", Round = 1, PreMoney = 50500, AfterMoney = 50000, Detail = "" });

        run.Login("player01");
        run.WaitFor("Hall_Cut_01");
        run.WaitFor("UILbl_Note [\"您于2026-01-01 17:00:00，在\"百人牛牛\"的第1局游戏中断线\"]");
    }

    [Fact]
    public void WheelPaysOnceADay()
    {
        using HallRun run = new HallRun();
        run.Login("player01");
        run.WaitFor("RewardList_7 [\"800\"]");

        run.Do("click UI_Btn_Open");
        // The prize is read from the congratulation text, and both the shown and stored balances
        // must equal 50000 plus it.
        int prize = int.Parse(Regex.Match(run.WaitFor("恭喜您中了", 25), @"恭喜您中了(\d+)游戏币").Groups[1].Value);
        run.WaitFor("UILbl_Money [\"" + (50000 + prize) + "\"]");
        Assert.True(run.Never("Hall_CJ", 1));
        Assert.Equal(50000 + prize, run.Server.Data.Accounts.First(a => a.Name == "player01").Money);

        using HallRun again = new HallRun(run);
        again.Login("player01");
        again.WaitFor("UILbl_Money [\"" + (50000 + prize) + "\"]");
        again.WaitFor("RewardList_7 [\"800\"]");
        again.Do("click UI_Btn_Open");
        again.WaitFor("开奖失败，今天已开奖!");
        Assert.Equal(50000 + prize, run.Server.Data.Accounts.First(a => a.Name == "player01").Money);
    }

    [Fact]
    public void RankShowsTheMottoAndKeepsItsEdit()
    {
        using HallRun run = new HallRun();
        run.Login("player01");
        run.WaitFor("UILbl_NickName [\"玩家一\"]");

        run.Do("click UIBtn_Rank");
        run.Do("wait 0.1");
        run.WaitFor("UIBtn_EditSing");
        string rank = run.LastScreen();
        // Cutting at the last Obj_Rank makes the checks hit the panel's own labels rather than the
        // top bar's.
        rank = rank.Substring(rank.LastIndexOf("Obj_Rank"));
        Assert.Contains("UILbl_NickName [\"玩家一\"]", rank);
        Assert.Contains("UILbl_Money [\"50000\"]", rank);
        // Rows are ordered by coins, highest first; only player01 has a motto.
        Assert.Equal(new[] { "管理员 80000 1 ", "玩家一 50000 2 今天手气不错", "玩家二 30000 3 ", "穷小子 10 4 " }, RankRows(run));
        run.Do("click UIBtn_EditSing");
        run.WaitFor("UIInput_Sing [input \"今天手气不错\"]");
        // The characters + = / must come back unchanged in the input, the account data and the
        // row.
        run.Do("type UIInput_Sing 一把清台+=/");
        run.Do("click UIBtn_EditOK");
        run.WaitFor("修改成功！");
        run.Do("click UIBtn_Exit");
        Assert.True(run.Never("UIBtn_EditSing", 1));
        run.Do("click UIBtn_Rank");
        run.Do("click UIBtn_EditSing");
        run.WaitFor("UIInput_Sing [input \"一把清台+=/\"]");
        Assert.Equal("一把清台+=/", run.Server.Data.Accounts.First(a => a.Name == "player01").Signature);
        Assert.Equal("玩家一 50000 2 一把清台+=/", RankRows(run)[1]);

        // Thirty-one characters, one over the limit, so the edit is refused.
        run.Do("type UIInput_Sing " + new string('长', 31));
        run.Do("click UIBtn_EditOK");
        run.WaitFor("修改失败，个性签名不能超过30个字");
    }

    /// <summary>The ranking's rows as shown: nickname, coins, place and motto.</summary>
    static string[] RankRows(HallRun run)
    {
        run.WaitFor("obj_Rank_Item(Clone)");
        string screen = run.LastScreen();
        // Cutting at the last obj_Paren_Item keeps only the newest list; each match joins four
        // labels with spaces, so an empty motto leaves a trailing space.
        return Regex.Matches(screen.Substring(screen.LastIndexOf("obj_Paren_Item")), @"UILbl_NickName \[""(.*)""\]\s+UILbl_Money \[""(\d+)""\]\s+UILbl_Rank \[""(\d+)""\]\s+UILbl_Sing \[""(.*)""\]")
            .Select(m => m.Groups[1].Value + " " + m.Groups[2].Value + " " + m.Groups[3].Value + " " + m.Groups[4].Value).ToArray();
    }
}
