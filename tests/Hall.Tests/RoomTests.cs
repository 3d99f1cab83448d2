using System;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using StandIn;
using Xunit;

// The family helper, room levels, entering a room, sitting and playing, auto-sit
// rooms, leaving, the GM panel, room upkeep; and the rules they rest on.
public class RoomTests
{
    static HallRun InHall(string name = "player01", Action<Data> data = null, Action<string> install = null)
    {
        HallRun run = new HallRun(data, install);
        run.Login(name);
        // Waiting for item4 makes sure the carousel is loaded before any click.
        run.WaitFor("item4");
        return run;
    }

    /// <summary>Brings the carousel's item to the middle and opens its room levels.</summary>
    static void OpenGame(HallRun run, string item, string name)
    {
        run.Do("click Parent_GameItem/" + item);
        run.Do("wait 1");
        run.Do("click Parent_GameItem/" + item);
        run.WaitFor("UILbl_GameName [\"" + name + "\"]");
        run.Do("wait 0.6");     //the opening animation
    }

    static void EnterRoom(HallRun run, string room)
    {
        run.Do("click UIRoomManager/UIBtn_EnterRoom");
        run.WaitFor("UILbl_RoomName [\"" + room + "\"]");
    }

    /// <summary>Extra arguments for the stand-in game of 斗地主 in an install copy.</summary>
    static Action<string> GameArgs(string args)
    {
        return install =>
        {
            string script = Path.Combine(install, "10900500", "10900500.exe");
            File.WriteAllText(script, File.ReadAllText(script).Replace("\"$@\"", "\"$@\" " + args));
        };
    }

    /// <summary>Waits for lines the launched programs and the window print (they come in bursts, in any
    /// order with the screen).</summary>
    static void Printed(HallRun run, params string[] texts)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (texts.Any(t => !run.Output.Contains(t)) && watch.Elapsed.TotalSeconds < 20) Thread.Sleep(200);
        foreach (string text in texts) Assert.True(run.Output.Contains(text), "not printed: " + text + "\n--- log ---\n" + run.Log);
    }

    /// <summary>The lines `show PATH` prints below the object, trimmed.</summary>
    static string[] Shown(HallRun run, string path)
    {
        // A path that cannot exist prints "not found: end…", which marks the end of the show
        // output. "not found: " is 11 characters, so Substring(11) is "end" plus the GUID.
        string end = "not found: end" + Guid.NewGuid().ToString("N");
        run.Do("show " + path);
        run.Do("show " + end.Substring(11));
        Printed(run, end);
        string[] output = run.Output.Split('\n');
        // start is the last line before the marker that equals the path's final segment, which is
        // the object's own line. The result keeps only the two-space-indented lines between that
        // line and the marker, trimmed.
        int stop = Array.IndexOf(output, end), start = Array.LastIndexOf(output, path.Split('/').Last(), stop);
        return output.Skip(start + 1).Take(stop - start - 1).Where(l => l.StartsWith("  ")).Select(l => l.Trim()).ToArray();
    }

    static Account User(Data data, string name)
    {
        // First throws if the seed data has no account with that name.
        return data.Accounts.First(a => a.Name == name);
    }

    [Fact]
    public void FamilyHelperStartsShowsAndLightsTheRedDot()
    {
        using HallRun run = new HallRun();
        run.Login("player01");

        // Login starts the family helper with the user's ID and nickname.
        Printed(run, "family: init user 1001 nick 玩家一");
        run.WaitFor("item4");
        run.Do("click UITopInfo/UIBtn_Family");
        Printed(run, "family: show at");
        // The helper reads family.in. reddot lights the red dot, which opening the family panel
        // clears, and join 0 shows the not-in-a-family notice.
        File.AppendAllText(Path.Combine(run.Install, "Client_FamilyExe", "family.in"), "reddot\n");
        run.WaitFor("Obj_FamilyRedPoint");
        run.Do("click UITopInfo/UIBtn_Family");
        Assert.True(run.Never("Obj_FamilyRedPoint", 1));
        File.AppendAllText(Path.Combine(run.Install, "Client_FamilyExe", "family.in"), "join 0\n");
        run.WaitFor("Obj_JoinFamilyTishi [\"您还没有加入家族\"]");
    }

    [Fact]
    public void FamilyFramesInOneReadAreAllHandledAndAReconnectedHelperStays()
    {
        using HallRun run = new HallRun();
        run.Login("player01");
        Printed(run, "family: init user 1001");
        string familyIn = Path.Combine(run.Install, "Client_FamilyExe", "family.in");
        // 4294901762 is 0xFFFF0002, the same main ID as the head written by hand below, where
        // assistant ID 4 also lights the red dot.
        File.AppendAllText(familyIn, "send 4294901762/1, 4294901762/4\n");     //a ping and the red dot in one write
        run.WaitFor("Obj_FamilyRedPoint");

        //a restarted helper connects; the old link's end leaves the new one open
        int port = int.Parse(System.Text.RegularExpressions.Regex.Match(run.Output, @"family: connected to (\d+)").Groups[1].Value);
        using System.Net.Sockets.TcpClient helper = new System.Net.Sockets.TcpClient("127.0.0.1", port) { ReceiveTimeout = 10000 };
        // A read that returns data shows the hall accepted the second link and sent on it.
        Assert.True(helper.GetStream().Read(new byte[24], 0, 24) > 0);
        // quit ends the first helper. After its close, opening the panel clears the dot, and a
        // head with assistant ID 4 sent on the second link lights it again, so that link stayed
        // open.
        File.AppendAllText(familyIn, "quit\n");
        Printed(run, "family: closed");
        run.Do("click UITopInfo/UIBtn_Family");
        Assert.True(run.Never("Obj_FamilyRedPoint", 1));
        helper.GetStream().Write(DataParse.StructToBytes(new NetMessageHead { dwMessageSize = 24, dwMainID = 0xFFFF0002u, dwAssistantID = 4 }));
        run.WaitFor("Obj_FamilyRedPoint");
    }

    [Fact]
    public void RoomLevelsChangeWithArrowsAndDots()
    {
        using HallRun run = InHall(data: d => d.Rooms[1].LessMoney = 0);
        OpenGame(run, "item0", "斗地主");

        run.WaitFor("UISprite_RoomName [sprite=UI_Hall_RoomName_1]");
        Assert.Contains("UILbl_LessMoneyEnter [\"100币\"]", run.LastScreen());
        Assert.Contains("UISprite_BtnRight [sprite=UI_Hall_BTRoom_2]", run.LastScreen());
        // Each level has its own name sprite. The 0.6 s waits let the level animation finish
        // before the next click.
        run.Do("click UIRoomManager/UIBtn_Right");
        run.WaitFor("UISprite_RoomName [sprite=UI_Hall_RoomName_2]");
        run.WaitFor("UILbl_LessMoneyEnter [\"没有限制\"]");
        run.Do("wait 0.6");
        // The dot for item0 goes straight back to level 1.
        run.Do("click UIRoomManager/Parent_Page/item0/MyToggle");
        run.WaitFor("UILbl_LessMoneyEnter [\"100币\"]");
        run.Do("wait 0.6");
        // Left from level 1 lands on level 2.
        run.Do("click UIRoomManager/UIBtn_Left");
        run.WaitFor("UISprite_RoomName [sprite=UI_Hall_RoomName_2]");
        // Return goes back to the carousel, and the level panel goes away.
        run.Do("click UIRoomManager/UIBtn_ReturnHall");
        run.WaitFor("UIGameManager");
        Assert.True(run.Never("UILbl_GameName", 1));
    }

    [Fact]
    public void EnteringShowsTheDesksOrTheServersRefusal()
    {
        using HallRun run = InHall();
        OpenGame(run, "item0", "斗地主");

        // The hall still shows 50000, so its own check passes and the refusal comes from the
        // server.
        User(run.Server.Data, "player01").Money = 50;       //the server knows better than the hall
        run.Do("click UIRoomManager/UIBtn_EnterRoom");
        run.WaitFor("登陆游戏房间失败，游戏币不够!");
        User(run.Server.Data, "player01").Money = 50000;
        EnterRoom(run, "斗地主初级场");

        string[] desks = Shown(run, "Parent_DeskItem3");
        // The first page of the default room holds ten 3-seat desk items.
        Assert.Equal(10, desks.Count(l => l == "DeskItem_3(Clone)"));
        Assert.Contains("UILbl_DeskNum [\"10h\"]", desks);
        // The right arrow moves to page 2, whose dot shows as checked.
        run.Do("click UIDeskManager/UIBtn_Right");
        Assert.Contains("MyToggle [[x]]", Shown(run, "UIDeskManager/Parent_Page/item1"));
        run.Do("hover DeskItem_3[0]/UIDeskSeatArrays_1");
        run.WaitFor("Obj_JoinTishi [\"点击加入\"]");
        run.Do("click UIDeskManager/UIBtn_Left");
        // After leaving while the desks scroll and entering again, the arrow must still reach page
        // 2.
        run.Do("click UIDeskManager/UIBtn_Return");     //while the desks still scroll
        run.WaitFor("UIBtn_EnterRoom");
        EnterRoom(run, "斗地主初级场");
        run.Do("click UIDeskManager/UIBtn_Right");
        Assert.Contains("MyToggle [[x]]", Shown(run, "UIDeskManager/Parent_Page/item1"));
    }

    [Fact]
    public void MoneyIsCheckedBeforeEntering()
    {
        using HallRun run = InHall("poorman", d =>
        {
            // Each user is set up to meet one check: poorman keeps its seed money, player02 has
            // money only in the bank, gmadmin has 1 yuanbao, and player01 holds 2000000, over
            // level 2's cap of 1000000.
            User(d, "player02").Money = 50;
            User(d, "player02").Bank = 5000;
            User(d, "gmadmin").Money = 50;
            User(d, "gmadmin").Treasure = 1;
            User(d, "player01").Money = 2000000;
        });
        foreach ((string name, string box) in new[] { ("poorman", "游戏币不足，请您先去充值"), ("player02", "游戏币不足，请您先去银行提取"),
            ("gmadmin", "游戏币不足，请您先去兑换"), ("player01", "你身上的游戏币2000000超过了房间限制1000000，请去更高级的场次过瘾吧！") })
        {
            // poorman is already logged in by InHall. The other users log out first through Escape
            // and the change-account button.
            if (name != "poorman")
            {
                run.Do("key Escape");
                run.WaitFor("UIBtn_ChangeAccount");
                run.Do("click UIBtn_ChangeAccount");
                run.Login(name);
                run.WaitFor("item4");
            }
            OpenGame(run, "item0", "斗地主");
            if (name == "player01") run.Do("click UIRoomManager/UIBtn_Right");
            run.Do("wait 0.6");
            run.Do("click UIRoomManager/UIBtn_EnterRoom");
            run.WaitFor(box);
            // The message box is closed before the next user.
            run.Do("click NGUIBtn_OK");
        }
    }

    [Fact]
    public void RoomChoiceGoesByRealPlayersAndLimits()
    {
        using HallRun run = InHall(data: d =>
        {
            // Room 22 counts 100 real players, above the 90 that room 21's pick stays under. Level
            // 2's room gets 180 online.
            d.Rooms.Add(new Room { Id = 21, Game = 10900500, Name = "斗地主初级二场", People = 3, LessMoney = 100, Port = 17, Online = 95, VirtualOnline = 10 });
            d.Rooms.Add(new Room { Id = 22, Game = 10900500, Name = "斗地主初级三场", People = 3, LessMoney = 100, Port = 18, Online = 100 });
            d.Rooms[1].Online = 180;
        });
        OpenGame(run, "item0", "斗地主");

        EnterRoom(run, "斗地主初级二场");       //85 real players: the fullest room with at most 90
        run.Do("click UIDeskManager/UIBtn_Return");
        run.WaitFor("UILbl_GameName [\"斗地主\"]");
        run.Do("wait 0.6");
        run.Do("click UIRoomManager/UIBtn_Right");
        run.Do("wait 0.6");
        run.Do("click UIRoomManager/UIBtn_EnterRoom");
        // Level 2's room, with 180 online, is refused as full.
        run.WaitFor("房间已满！");
    }

    [Fact]
    public void SitAndPlayLaunchesTheGameAndStandsUpWhenItCloses()
    {
        using HallRun run = InHall();
        OpenGame(run, "item0", "斗地主");
        EnterRoom(run, "斗地主初级场");

        run.Do("click DeskItem_3[1]/UIDeskSeatArrays_0");
        // Desk 1's first seat is taken, so the hall refuses it.
        run.WaitFor("该位置已经有人了！");
        run.Do("click DeskItem_3[0]/UIDeskSeatArrays_0");
        // Sitting launches the game, minimizes the hall window and mutes the hall's music while
        // the game runs.
        Printed(run, "game: connected", "window: minimized", "game: 8/0 1505 room 斗地主初级场 game 斗地主 id 10900500", "game: 10/2 907 user 1001 玩家一 desk 0 station 0");
        run.WaitFor("Audio_BG [audio BGM1 volume 0 playing]");
        Assert.Contains("UISprite_Player [sprite=Table6_Boy_1]", Shown(run, "DeskItem_3[0]/UIDeskSeatArrays_0"));
        Printed(run, "game: 180/1 23 agree desk 0 station 0", "game: 9/1 20 begin", "game: 150/4 65 本局结算: 玩家一:100 本局服务费:5");
        // The round wins 100 and pays a service fee of 5: 50000 + 100 - 5 = 50095, on the screen
        // and in the server's data.
        run.WaitFor("UILbl_Money [\"50095\"]");
        Assert.Equal(50095, User(run.Server.Data, "player01").Money);
        // When the game closes, the window is restored, the music returns to 0.3 and the player
        // stands up, so no player sprite is left.
        Printed(run, "game: closed", "window: restored");
        run.WaitFor("Audio_BG [audio BGM1 volume 0.3 playing]");
        Assert.True(run.Never("Table6_Boy", 1));
    }

    [Fact]
    public void GameFramesInOneReadAreAllHandled()
    {
        using HallRun run = InHall(install: GameArgs("--hand 0"));
        OpenGame(run, "item0", "斗地主");
        EnterRoom(run, "斗地主初级场");

        run.Do("click DeskItem_3[0]/UIDeskSeatArrays_0");
        Printed(run, "game: 9/1 20 begin");
        // With --hand 0 passed to the game, the move is sent through game.in. The heartbeat and
        // the move go in one write, and the settlement line shows both were handled.
        File.AppendAllText(Path.Combine(run.Install, "10900500", "game.in"), "send 7/1, 180/10 2\n");      //a heartbeat and the move in one write
        Printed(run, "game: 150/4 65 本局结算: 玩家一:100 本局服务费:5");
    }

    [Fact]
    public void RefusedSitIsRetriedThenExplained()
    {
        using HallRun run = InHall();
        OpenGame(run, "item0", "斗地主");
        EnterRoom(run, "斗地主初级场");

        User(run.Server.Data, "player01").Money = 50;       //spent elsewhere: the server refuses each sit
        run.Do("click DeskItem_3[0]/UIDeskSeatArrays_0");
        // The hall still shows its old money, so the click reaches the server, and only the
        // server's refusal text appears.
        run.WaitFor("搓桌失败，游戏币不足！");
    }

    [Fact]
    public void SeatsMapToSpritesForEachDeskSize()
    {
        //a desk of each size, full of bots: the layout parent and each seat's sprite; 7 seats has no layout
        (int size, string seats)[] desks = { (1, "Parent_DeskItem1: UI_Hall_Table_Boy"), (2, "Parent_DeskItem2: Table6_Boy_1 Table6_Boy_4"),
            (3, "Parent_DeskItem3: Table6_Boy_1 Table6_Boy_4 Table6_Boy_5"), (4, "Parent_DeskItem6: Table6_Boy_0 Table6_Boy_1 Table6_Boy_3 Table6_Boy_4"),
            (5, "Parent_DeskItem5: Table6_Boy_1 Table6_Boy_2 Table6_Boy_3 Table6_Boy_4 Table6_Boy_5"),
            (6, "Parent_DeskItem6: Table6_Boy_0 Table6_Boy_1 Table6_Boy_2 Table6_Boy_3 Table6_Boy_4 Table6_Boy_5"),
            (8, "Parent_DeskItem8: " + string.Join(" ", Enumerable.Repeat("UI_Hall_Table_Boy", 8))), (7, ": ") };
        using HallRun run = InHall(data: d =>
        {
            // The seed rooms are replaced by one room per size, each with Level i + 1 and one
            // desk, filled with bots on stations 0 to size - 1.
            d.Rooms.Clear();
            for (int i = 0; i < desks.Length; i++)
            {
                Room room = new Room { Id = 30 + (uint)i, Game = 10900500, Name = desks[i].size + "人场", Level = i + 1, Desks = 1, People = (uint)desks[i].size, Port = 10 + (uint)i };
                for (byte k = 0; k < desks[i].size; k++) room.Bots.Add(new Bot { Id = 9100 + k, Nick = "电脑" + k, Station = k });
                d.Rooms.Add(room);
            }
        });
        OpenGame(run, "item0", "斗地主");

        for (int i = 0; i < desks.Length; i++)
        {
            // The dot for item i selects level i + 1, which is the room for desks[i].
            run.Do("click UIRoomManager/Parent_Page/item" + i + "/MyToggle");
            run.Do("wait 0.6");
            EnterRoom(run, desks[i].size + "人场");
            string[] shown = Shown(run, "UIPanel_Clip");
            int desk = Array.FindIndex(shown, l => l.StartsWith("DeskItem_"));
            // From a line like UISprite_Player [sprite=Table6_Boy_1] this keeps Table6_Boy_1.
            string sprites = string.Join(" ", shown.Where(l => l.StartsWith("UISprite_Player")).Select(l => l.Substring(l.IndexOf('=') + 1).TrimEnd(']')));
            // The line before the first desk item is its layout parent. With no desk item, as for
            // 7 seats, FindIndex gives -1 and the text is ": " with no sprites.
            Assert.Equal(desks[i].seats, (desk > 0 ? shown[desk - 1] : "") + ": " + sprites);
            run.Do("click UIDeskManager/UIBtn_Return");
            run.WaitFor("UILbl_GameName [\"斗地主\"]");
            run.Do("wait 0.6");
        }
    }

    [Fact]
    public void AutoSitRoomStartsTheGameOnEntryAndTheServerSeats()
    {
        using HallRun run = InHall();
        // This game's room seats the player on entry: the game launches, and the server puts
        // player01 at desk 0, station 0 of room 4, with no desk list shown.
        run.Do("click Parent_GameItem/item2");
        run.WaitFor("UILbl_GameName [\"百人牛牛\"]");
        run.Do("wait 0.6");

        run.Do("click UIRoomManager/UIBtn_EnterRoom");
        Printed(run, "game: connected", "game: 10/2 907 user 1001 玩家一 desk 0 station 0");
        Assert.Contains("player01 desk 0 station 0", run.Server.Command("room 4"));
        Assert.True(run.Never("UIDeskManager", 1));
    }

    [Fact]
    public void LeavingAsksWhileAGameRunsThenShowsTheRooms()
    {
        using HallRun run = InHall(install: GameArgs("--rounds 0"));
        OpenGame(run, "item0", "斗地主");
        EnterRoom(run, "斗地主初级场");

        run.Do("click DeskItem_3[0]/UIDeskSeatArrays_0");
        Printed(run, "game: 9/1 20 begin");
        // The game is still running when Return is clicked, so the hall asks first; OK closes the
        // game and returns to the levels.
        run.Do("click UIDeskManager/UIBtn_Return");
        run.WaitFor("你正在游戏中，确定要退出吗？");
        run.Do("click NGUIBtn_OK");
        run.WaitFor("UILbl_GameName [\"斗地主\"]");
        Printed(run, "game: closed", "window: restored");
        Assert.True(run.Never("UILbl_RoomName", 1));

        // On entering again with no game running, Return leaves without asking.
        EnterRoom(run, "斗地主初级场");
        run.Do("click UIDeskManager/UIBtn_Return");
        run.WaitFor("UILbl_GameName [\"斗地主\"]");
        Assert.DoesNotContain("你正在游戏中", run.LastScreen());
    }

    [Fact]
    public void GmPanelListsRealUsersLiveAndJoinsTheirDesk()
    {
        using HallRun gm = InHall("gmadmin");
        using HallRun player = new HallRun(gm, GameArgs("--rounds 0"));
        player.Login("player01");
        OpenGame(gm, "item0", "斗地主");
        EnterRoom(gm, "斗地主初级场");

        gm.Do("click UIDeskManager/UIBtn_GM");
        gm.WaitFor("UILbl_NickName [\"管理员\"]");
        // The GM list shows real users only, without bots, and the player's own desk screen has no
        // GM button.
        Assert.DoesNotContain("电脑玩家", gm.LastScreen());
        player.WaitFor("item4");
        OpenGame(player, "item0", "斗地主");
        EnterRoom(player, "斗地主初级场");
        Assert.DoesNotContain("UIBtn_GM", player.LastScreen());
        player.Do("click DeskItem_3[2]/UIDeskSeatArrays_0");
        Printed(player, "game: 9/1 20 begin");
        // The list updates while the GM watches once player01 sits at desk 2. Join then seats the
        // GM, user 1003, at station 1 of that desk.
        gm.WaitFor("UILbl_NickName [\"玩家一\"]");
        gm.WaitFor("UILbl_DeskNo [\"2\"]");
        gm.Do("click Paren_Item/Pre_Item[1]/UIBtn_Join");
        Printed(gm, "game: 10/2 907 user 1003 管理员 desk 2 station 1", "game: 50331683/9 20");
    }

    [Fact]
    public void LostServerIsReconnectedAndLoggedInAgain()
    {
        using HallRun run = InHall();
        OpenGame(run, "item0", "斗地主");
        EnterRoom(run, "斗地主初级场");

        run.Server.Stop();
        // Stopping the server drops the link, and the hall shows its reconnect message.
        run.WaitFor("正在重连房间服务器");
        // A new server built from the same data file on the same port base takes the place of the
        // lost one.
        StandInServer again = new StandInServer(Path.Combine(AppContext.BaseDirectory, "data.json"), run.Server.PortBase);
        again.Start();
        try
        {
            Printed(run, "window: brought to front");
            Stopwatch watch = Stopwatch.StartNew();
            while (!(again.Command("users").Contains("player01") && again.Command("room 1").Contains("player01")) && watch.Elapsed.TotalSeconds < 20) Thread.Sleep(200);
            Assert.Contains("player01", again.Command("users"));
            // Desk and station are 255 here, unlike the 0 and 0 of the seated player in the
            // auto-sit test, and the hall shows the room again.
            Assert.Contains("player01 desk 255 station 255", again.Command("room 1"));
            run.WaitFor("UILbl_RoomName [\"斗地主初级场\"]");
        }
        finally
        {
            // again is outside the using statements, so the finally block stops it.
            again.Stop();
        }
    }

    [Fact]
    public void LosingBelowTheEntryMoneyKicksToTheGameList()
    {
        using HallRun run = InHall("poorman", d => User(d, "poorman").Money = 150, GameArgs("--hand 3"));
        OpenGame(run, "item0", "斗地主");
        EnterRoom(run, "斗地主初级场");

        run.Do("click DeskItem_3[0]/UIDeskSeatArrays_0");
        Printed(run, "game: 10/17 20");
        run.WaitFor("你的游戏币不足，请先去兑换！");
        run.WaitFor("UILbl_Money [\"50\"]");
        Assert.Contains("UIGameManager", run.LastScreen());
        Assert.DoesNotContain("UILbl_RoomName", run.LastScreen());
    }
}
