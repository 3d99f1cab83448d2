/*
 * Drives the hall client through start-up, login, the saved accounts list, registration and the
 * licence check, with one HallRun per test that the using statement disposes when the test ends. A
 * test can change the seed data or the install folder through the HallRun constructor's lambdas
 * before the client starts. It then sends click, type and hover commands through Do and waits for
 * texts to appear on the screen or in the output. The money and nickname texts asserted here come
 * from the seed accounts.
 */
using System.IO;
using System.Linq;
using Xunit;

// Start, log in, saved accounts, register, licence check.
public class LoginTests
{
    [Fact]
    public void StartRefreshesTheConfigAndShowsTheLogin()
    {
        using HallRun run = new HallRun(data => data.DataVersion = "2");

        // The login field marks the end of start-up, and the file checks below follow it.
        run.WaitFor("Input_LoginName [input");
        Assert.Contains("window: title set (title \"电玩城\")", run.Output);
        // The seed's DataVersion of "2" is written to dataver.txt in the install folder, and
        // websitenew.xml appears beside it.
        run.WaitForFile("dataver.txt", "2");
        Assert.True(File.Exists(Path.Combine(run.Install, "websitenew.xml")));
    }

    [Fact]
    public void MissingConfigFileIsReported()
    {
        using HallRun run = new HallRun(install: dir => File.Delete(Path.Combine(dir, "area.xml")));

        run.WaitFor("读取配置文件出错！");
    }

    [Fact]
    public void LoginOpensTheHallWithTheUsersMoney()
    {
        using HallRun run = new HallRun();

        run.Login("player01");

        run.WaitFor("UILbl_NickName [\"玩家一\"]");
        // These are the seed values for player01: 50000 coins on hand, 20000 in the bank and 500
        // yuanbao. MoneyTests computes its balances from the same numbers.
        string screen = run.LastScreen();
        Assert.Contains("UILbl_Money [\"50000\"]", screen);
        Assert.Contains("UILbl_Bank [\"20000\"]", screen);
        Assert.Contains("UILbl_YuanBao [\"500\"]", screen);
    }

    [Fact]
    public void CentreWithAnEmptyMainServerLogsInByTheGatewayList()
    {
        using HallRun run = new HallRun(data => data.MainServer = "");

        run.Login("player01");
        run.WaitFor("UILbl_NickName [\"玩家一\"]");
    }

    [Fact]
    public void LoginChecksAndServerRefusalsShowTheirTexts()
    {
        using HallRun run = new HallRun();
        run.Ready();

        // The form checks come one at a time: the empty name first, then the empty password. Only
        // after both fields are filled do the server's refusals appear, first for the wrong
        // password and then for the unknown name.
        run.Do("click UIBtn_Login");
        run.WaitFor("请输入登陆名");
        run.Do("type Input_LoginName player01");
        // Typing nothing after the field name leaves the password empty, which brings up the
        // password prompt.
        run.Do("type Input_Pass ");
        run.Do("click UIBtn_Login");
        run.WaitFor("请输入密码");
        run.Do("type Input_Pass wrongpass");
        run.Do("click UIBtn_Login");
        run.WaitFor("用户密码错误！");
        run.Do("type Input_LoginName nobody99");
        run.Do("type Input_Pass abc12345");
        run.Do("click UIBtn_Login");
        run.WaitFor("用户名不存在！");
    }

    [Fact]
    public void SavedAccountsFillAndDelete()
    {
        using HallRun run = new HallRun(install: dir =>
        {
            Directory.CreateDirectory(Path.Combine(dir, "Hall_Data"));
            // The list is written in plain text as name&password entries joined by '|', on a
            // tab-separated line made of the type s, the key and the value.
            File.WriteAllText(Path.Combine(dir, "Hall_Data", "PlayerPrefs.txt"), "s\tkey_usernamepwdlist\tplayer02&abc12345|player01&secret\n");
        });

        // The login field starts filled with player01 from the list.
        run.WaitFor("Input_LoginName [input \"player01\"]");
        run.Do("click UIBtn_UserNameList");
        run.WaitFor("UILbl_UserName [\"player02\"]");
        // The dropdown shows the entries in the reverse of the file's order, so item 1 is
        // player02, and selecting it fills the password field.
        run.Do("click Parent_UserNameList/Pre_UserNameItem[1]");
        run.WaitFor("Input_Pass [input \"abc12345\"]");
        run.Do("click UIBtn_UserNameList");
        // Hovering first shows the row's delete control; deleting item 0 removes player01 while
        // player02 stays listed.
        run.Do("hover Parent_UserNameList/Pre_UserNameItem[0]/Obj_Delete");
        run.Do("click Parent_UserNameList/Pre_UserNameItem[0]/Obj_Delete");
        Assert.True(run.Never("UILbl_UserName [\"player01\"]", 2));
        run.WaitFor("UILbl_UserName [\"player02\"]");

        // The hall has now rewritten the list, so it is read back through Decrypt.
        Assert.DoesNotContain("player01", SavedAccounts(run));
        run.Do("click UIToggle_RememberPass");
        run.Do("click UIBtn_Login");
        run.WaitFor("UILbl_NickName [\"玩家二\"]");
        // After logging in as player02, the password no longer appears in the file as plain text,
        // yet the decrypted list still holds player02 with that password.
        Assert.DoesNotContain("abc12345", File.ReadAllText(Path.Combine(run.Install, "Hall_Data", "PlayerPrefs.txt")));
        Assert.Equal("player02&abc12345", SavedAccounts(run));
    }

    /// <summary>The saved accounts' list as the hall reads it back.</summary>
    static string SavedAccounts(HallRun run)
    {
        // Takes the first line holding the list's key and decrypts its third tab-separated field,
        // the value. First throws if no line has the key.
        string line = File.ReadAllLines(Path.Combine(run.Install, "Hall_Data", "PlayerPrefs.txt")).First(l => l.Contains("key_usernamepwdlist"));
        return CommonManager.Decrypt(line.Split('\t')[2]);
    }

    [Fact]
    public void RegisterLogsTheNewAccountIn()
    {
        using HallRun run = new HallRun();
        run.Ready();

        run.Do("click UIBtn_Regist");
        run.WaitFor("UIInput_NewLoginName");
        run.Do("click UI_Btn_LabProto");
        run.WaitFor("用户协议请遵守游戏规则，文明娱乐。\"]");
        run.Do("click UIBtn_AgreeAgreement");
        run.Do("type UIInput_NewLoginName player01");
        run.Do("type UIInput_NickName 新来的玩家新来的玩家新来");
        run.Do("type UIInput_NewPassword pass5678");
        run.Do("click UIBtn_OK");
        // player01 already exists, so the first OK is refused. Only the name is retyped; the
        // nickname and password stay as typed.
        run.WaitFor("该用户名已存在，请重新输入！");
        run.Do("type UIInput_NewLoginName newuser01");
        run.Do("click UIBtn_OK");

        // A 12-character nickname is accepted, while the form check test shows a 1-character
        // nickname refused and a 3-character one accepted.
        run.WaitFor("UILbl_NickName [\"新来的玩家新来的玩家新来\"]");
    }

    [Fact]
    public void RegisterFormChecksShowTheirTexts()
    {
        using HallRun run = new HallRun();
        run.Ready();
        run.Do("click UIBtn_Regist");
        run.WaitFor("UIInput_NewLoginName");

        // Each OK reports only the first failing check, so the fields are fixed one by one. A
        // 3-letter name is too short and 6 letters pass. A password equal to the name is refused,
        // 123456 is too simple, and pass5678 passes, which leaves only the agreement unaccepted.
        run.Do("click UIBtn_OK");
        run.WaitFor("账号不能为空！");
        run.Do("type UIInput_NewLoginName abc");
        run.Do("click UIBtn_OK");
        run.WaitFor("账号长度不正确");
        run.Do("type UIInput_NewLoginName abcdef");
        run.Do("type UIInput_NickName 新");
        run.Do("click UIBtn_OK");
        run.WaitFor("昵称长度不正确");
        run.Do("type UIInput_NickName 新玩家");
        run.Do("type UIInput_NewPassword abcdef");
        run.Do("click UIBtn_OK");
        run.WaitFor("用户名和密码不能一致");
        run.Do("type UIInput_NewPassword 123456");
        run.Do("click UIBtn_OK");
        run.WaitFor("密码太简单了");
        run.Do("type UIInput_NewPassword pass5678");
        run.Do("click UIBtn_OK");
        run.WaitFor("请您先同意条款");
        run.Do("click UIBtn_BackClose");
        // The back button closes the register form.
        Assert.True(run.Never("UIInput_NewLoginName", 1));
    }

    [Fact]
    public void UnconfirmedLicenceEndsTheClient()
    {
        using HallRun run = new HallRun();

        run.Login("player01");
        run.WaitFor("UILbl_NickName [\"玩家一\"]");

        // Login succeeds, and the licence failure comes later, within 45 seconds; the client
        // process must then end within 15.
        run.WaitFor("检验失败，请购买正版版本！", 45);
        Assert.True(run.Exited(15));
    }
}
