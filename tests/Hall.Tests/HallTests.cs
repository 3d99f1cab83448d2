/*
 * Covers the hall outside the arena: carousel order and paging, entering a game or downloading it,
 * the update check, the own-info panel, settings saved to the prefs file, full screen, the exit
 * dialog, a login from elsewhere, and the updater started on a serial mismatch. Most tests start
 * from InHall, a logged-in client whose carousel has loaded, and assert on its screen lines. The
 * update check test instead builds a HallUIManager in the test process against a temporary folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Client update, exit and switch account, the game carousel, entering a game,
// own info, settings, full screen.
public class HallTests
{
    /// <summary>
    /// The data hook is handed on to HallRun, where it runs before the server starts; waiting for
    /// item4 means the carousel is filled.
    /// </summary>
    static HallRun InHall(string name = "player01", Action<StandIn.Data> data = null)
    {
        HallRun run = new HallRun(data);
        run.Login(name);
        run.WaitFor("item4");
        return run;
    }

    [Fact]
    public void CarouselShowsGamesBySortAndMoves()
    {
        using HallRun run = InHall();

        string screen = run.LastScreen();
        // Textures appear in the order of the games' sort, so 10900500 comes before 11000100,
        // which comes before 12101100.
        Assert.True(screen.IndexOf("texture=10900500_U") < screen.IndexOf("texture=11000100_U"));
        Assert.True(screen.IndexOf("texture=11000100_U") < screen.IndexOf("texture=12101100_U"));
        run.Do("click UIGameManager/UIBtn_Right");
        run.WaitFor("texture=20200100_U");
        run.Do("click Parent_Page/item0/MyToggle");
        run.WaitFor("texture=10900500_U");
        run.Do("click UIGameManager/UIBtn_Left");
        run.WaitFor("texture=10100300_U");
    }

    [Fact]
    public void CarouselJumpsToAFarPage()
    {
        using HallRun run = InHall(data: d => { for (uint i = 1; i <= 5; i++) d.Games.Add(new StandIn.Game { Id = 50000000 + i, Name = "游戏" + i, Sort = 1 }); });

        run.Do("click Parent_Page/item2/MyToggle");
        run.WaitFor("item11");
    }

    [Fact]
    public void EnteringAGameOpensItsRoomLevelsOrSaysItHasNone()
    {
        using HallRun run = InHall();

        run.Do("click Parent_GameItem/item2");
        run.WaitFor("UILbl_GameName [\"百人牛牛\"]");
        run.Do("click UIRoomManager/UIBtn_ReturnHall");
        // item4 is clicked twice a second apart; its game has no rooms, so a message says the room
        // list is empty.
        run.Do("click Parent_GameItem/item4");
        run.Do("wait 1");
        run.Do("click Parent_GameItem/item4");
        run.WaitFor("房间列表为空！");
    }

    [Fact]
    public void GameToInstallIsDownloadedInstalledThenOpened()
    {
        using HallRun run = InHall();

        run.Do("click Parent_GameItem/item4");
        run.Do("wait 1");
        run.Do("click Parent_GameItem/item5");
        run.Do("wait 1");
        run.Do("click Parent_GameItem/item5");
        // A game that is not installed shows the download note first, then its room screen once it
        // is installed.
        run.WaitFor("UILbl_DownloadNote [\"游戏下载中\"]");
        run.WaitFor("UILbl_GameName [\"连连看\"]");
        run.Do("wait 0.6");
        run.Do("click UIRoomManager/UIBtn_EnterRoom");
        run.WaitFor("UILbl_RoomName [\"连连看新手场\"]");
        run.Do("click DeskItem_2[0]/UIDeskSeatArrays_0");
        // Sitting at seat 0 of the first desk launches the game, with the room and game names and
        // id 20200100 on its line.
        run.WaitFor("game: 8/0 1505 room 连连看新手场 game 连连看 id 20200100");
    }

    [Fact]
    public void GameNeedsUpdateWhenMissingOrOlderButNotOnceDownloaded()
    {
        string hall = Path.Combine(Path.GetTempPath(), "hall-" + Guid.NewGuid().ToString("N"));
        // Makes a hall folder that holds game 7 as 7/7.exe; with Application.dataPath set to
        // hall/Hall_Data, the check looks for games next to Hall_Data.
        Directory.CreateDirectory(Path.Combine(hall, "7"));
        File.WriteAllText(Path.Combine(hall, "7", "7.exe"), "");
        Application.dataPath = Path.Combine(hall, "Hall_Data");
        HallUIManager manager = new GameObject("Hall_Group").AddComponent<HallUIManager>();

        // Game 8 has no folder, so it needs an update; game 7 at version 0 does not, but at 1 <<
        // 16 it does.
        Assert.True(manager.CheckIsNeedUpdateGame(8, 0));
        Assert.False(manager.CheckIsNeedUpdateGame(7, 0));
        Assert.True(manager.CheckIsNeedUpdateGame(7, 1 << 16));
        manager.DownLoadDoneList.Add(7);
        // A game in DownLoadDoneList is not reported again, even when its version is newer.
        Assert.False(manager.CheckIsNeedUpdateGame(7, 1 << 16));
        Directory.Delete(hall, true);
    }

    [Fact]
    public void OwnInfoShowsHeadBySexAndSlidesThePanel()
    {
        using HallRun run = InHall("player02");

        // Player02's head texture is picked by sex.
        run.WaitFor("UITexture_Head [texture=0_0]");
        run.Do("click UIBtn_Info");
        run.WaitFor("playing AniClip_In");
        run.Do("wait 1");
        run.Do("click UIBtn_Head");
        run.WaitFor("playing AniClip_Out");
    }

    [Fact]
    public void SettingsSaveTheMusicAndRestartIt()
    {
        using HallRun run = InHall();

        run.Do("click UITopInfo/UIBtn_GameSet");
        run.WaitFor("Toggle_BG1 [[x]]");
        run.Do("click Toggle_BG2");
        // Choosing the second track restarts the music as BGM2 at the default 0.3, and the slider
        // then changes the volume to 0.5.
        run.WaitFor("Audio_BG [audio BGM2 volume 0.3 playing]");
        run.Do("type UISlider_BG 0.5");
        run.WaitFor("Audio_BG [audio BGM2 volume 0.5 playing]");
        run.Do("type UISlider_Music 0.25");
        run.Do("click UIBtn_BackClose");

        // The prefs are written once the dialog closes, as tab-separated key and value lines in
        // the install copy.
        string prefs = run.WaitForFile("Hall_Data/PlayerPrefs.txt", "key_gamemusicvolume\t0.25");
        Assert.Contains("key_bgmusic\t2", prefs);
        Assert.Contains("key_bgmusicvolume\t0.5", prefs);
    }

    [Fact]
    public void MaxAndRestoreSwapAndSetTheResolution()
    {
        using HallRun run = InHall();

        run.Do("click UIBtn_Max");
        // Max and Restore each keep 1440x900 and swap which of the two buttons is shown.
        run.WaitFor("screen: 1440x900 full screen");
        run.WaitFor("UIBtn_Restore [button]");
        run.Do("click UIBtn_Restore");
        run.WaitFor("screen: 1440x900 window");
        run.WaitFor("UIBtn_Max [button]");
    }

    [Fact]
    public void ExitDialogReturnsSwitchesAccountAndExits()
    {
        using HallRun run = InHall();

        run.Do("key Escape");
        run.WaitFor("UIBtn_ChangeAccount");
        run.Do("click UIBtn_Return");
        // Return closes the dialog without switching.
        Assert.True(run.Never("UIBtn_ChangeAccount", 1));
        run.Do("key Escape");
        run.WaitFor("UIBtn_ChangeAccount");
        run.Do("click UIBtn_ChangeAccount");
        run.WaitFor("Input_LoginName");
        Assert.True(run.Never("UILbl_NickName", 1));
        // Switching account logs player01 out on the server, not just on screen.
        Assert.DoesNotContain("player01", run.Server.Command("users"));
        run.Login("player02");
        run.WaitFor("UILbl_NickName [\"玩家二\"]");
        run.Do("key Escape");
        run.WaitFor("UIBtn_Exit");
        run.Do("click UIBtn_Exit");

        // Exit ends the client process within ten seconds.
        Assert.True(run.Exited(10));
    }

    [Fact]
    public void SameAccountElsewhereSendsTheFirstBackToLogin()
    {
        using HallRun run = InHall();
        using HallRun other = new HallRun(run);

        // A second client on the same server logs in as the same account, and the first is sent
        // back to login after confirming the message.
        other.Login("player01");

        run.WaitFor("账号已在别的地方登录！");
        run.Do("click NGUIBtn_OK");
        run.WaitFor("Input_LoginName");
    }

    [Fact]
    public void OtherSerialStartsTheUpdaterAndQuits()
    {
        using HallRun run = new HallRun(data => data.Serial = "BRITETRO.2.1");

        // The command carries the install path, version 0.0 and the server's HTTP port for both
        // the update folder and the version file.
        string line = run.WaitFor("update.exe -n 电玩城 -s " + run.Install + "/Hall_Data/.. -v 0.0 -ul http://127.0.0.1:" + run.Server.HttpPort + "/update -uv http://127.0.0.1:" + run.Server.HttpPort + "/update/update_version.txt?xRand=");
        Assert.EndsWith(" -sm 1", line);
        Assert.True(run.Exited(10));
    }
}
