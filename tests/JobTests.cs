using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using Xunit;

// One test per job: the built host driven with the commands a user types, checked on the game's result.
public class JobTests
{
    // A returning player who has seen the first story dialog; fixtures add fields of PlayerSaveData.
    const string Bob = """{"Name":"Bob","Dialogs":["level0"]}""";

    // From the main menu to the village map.
    const string Map = "wait 6\nclick Play\nwait 4\n";

    const string Story = "click DialogBubble\nwait 3\nclick DialogBubble\nwait 3\nclick DialogBubble\nwait 3\n";

    // The README's example: a new player's level 1, the tutorial closed, aim at (8,1), swap to yellow and shoot next to
    // the yellows at (6,1),(7,1).
    const string Level1Shot = HostRun.NewPlayer + Story + "click btOk\nwait 2\nclick btPlay\nwait 8\nclick TutorialClose\nwait 1\nmouse 714 710\npress right\nwait 1\npress\n";

    // A save.dat with these players (PlayerSaveData fields), the first one active, as Main.Save writes it.
    static HostRun Returning(params string[] players)
    {
        var host = new HostRun();
        var data = new SaveData { ActivePlayerIndex = 0 };
        data.playerList.AddRange(players.Select(p => new Player { SaveData = JsonConvert.DeserializeObject<PlayerSaveData>(p) }));
        Directory.CreateDirectory(host.SaveFolder);
        using var fs = File.Create(Path.Combine(host.SaveFolder, "save.dat"));
        using var writer = new BsonWriter(fs);
        new JsonSerializer().Serialize(writer, data);
        return host;
    }

    // Runs the script and checks that the host ran every command (no click refused, no missing object).
    static string Play(HostRun host, string script)
    {
        var log = host.Run(script);
        Assert.DoesNotContain("refused", log);
        Assert.DoesNotContain("error:", log);
        return log;
    }

    // What the game printed after the n-th (from 0) echo of the command, up to the next command.
    static string After(string log, string command, int n = 0)
    {
        var part = log.Split("> " + command + "\n")[n + 1];
        int end = part.IndexOf("\n> ");
        return end < 0 ? part : part.Substring(0, end + 1);
    }

    static PlayerSaveData Saved(HostRun host) => host.Save().playerList.Single().SaveData;

    [Fact]
    public void CreateAPlayerAfterTheBlankNameError()
    {
        var host = new HostRun();
        var log = Play(host, "wait 6\nclick btOk\nwait 1\nshow\nclick btOk\nwait 1\ntype edName Bob\nclick btOk\nwait 2\n");
        Assert.Contains("dialogs: formCreatePlayer > formError\n", After(log, "show"));
        Assert.Contains("message=\"Please type a player name.\"", After(log, "show"));
        Assert.DoesNotContain("Exception", log);
        Assert.Equal("Bob", Saved(host).Name);
        Assert.Equal(0, host.Save().ActivePlayerIndex);
    }

    [Fact]
    public void PickTheGameMode()
    {
        var host = new HostRun();
        Play(host, "wait 6\ntype edName Bob\nclick btOk\nwait 2\nclick Relaxed\nclick btOk\nwait 6\n");
        Assert.Equal(GameMode.Relaxed, Saved(host).GameMode);
    }

    [Fact]
    public void SwitchAndDeleteAPlayer()
    {
        var host = Returning(Bob, """{"Name":"Ann","Dialogs":["level0"]}""");
        var log = Play(host, "wait 6\nclick ChangePlayer\nwait 1\nclick Player2\nclick btOk\nwait 6\nshow\n" +
            "click ChangePlayer\nwait 1\nclick btDelete\nwait 1\nclick btOk\nwait 1\nclick btOk\nwait 6\n");
        Assert.Contains("edWelcome=\"Welcome, Ann!\"", After(log, "show"));
        Assert.Equal("Bob", Saved(host).Name);
        Assert.Equal(0, host.Save().ActivePlayerIndex);
    }

    [Fact]
    public void OptionsOkSavesAndCancelRestores()
    {
        var host = Returning(Bob);
        var log = Play(host, "wait 6\nclick Options\nwait 1\nslider SFXVolume 0.2\nclick btOk\nwait 1\n" +
            "click Options\nwait 1\nslider MusicVolume 0.1\nclick btCancel\nwait 1\n");
        Assert.Contains("Time taken Save Dat", After(log, "click btOk"));
        Assert.Equal(0.2f, host.Save().SfxVolume);
        Assert.Equal(0.7f, host.Save().MusicVolume);
    }

    [Fact]
    public void TheFirstStoryDialogUnlocksGovernorHouse()
    {
        // A second quick tap, while the governor's line is being set up, does not skip it.
        var host = new HostRun();
        var log = Play(host, HostRun.NewPlayer + "click DialogBubble\nwait 3\nclick DialogBubble\nwait 0.2\n" +
            "click DialogBubble\nwait 3\nshow\nclick DialogBubble\nwait 3\n");
        Assert.Contains("Let us start with my house.", After(log, "show"));
        Assert.Contains("level0", Saved(host).Dialogs);
        Assert.True(Saved(host).BuyItemSave("governor_house").Unlocked);
    }

    [Fact]
    public void AShotThatMatchesThreePopsThemAndScoresAndACutOffGroupFalls()
    {
        // The blue at (6,2) hangs from the popped yellows; it drops onto the boards and slides off the screen.
        var log = Play(new HostRun(), Level1Shot + "wait 1.5\nshow\nwait 5\nshow\n");
        Assert.Equal(3, After(log, "wait 1.5").Split("sound sfx-pop").Length - 1);
        Assert.Contains("labelDiamond=\"6\"", After(log, "show"));
        Assert.Contains("sound sfx-wood1", log);
        Assert.Contains("ClearAll=[x]", After(log, "show", 1));
    }

    [Fact]
    public void CompletingALevelBanksGoldAndDiamondsUnlocksTheNextAndSaves()
    {
        // Level 3: the yellows that hold the diamond, a green beside the nugget (it breaks: 100 gold), then the reds, the
        // greens and the blues.
        var host = Returning("""{"Name":"Bob","UnlockedLevel":3,"Dialogs":["level0","level2","level3"]}""");
        var log = Play(host, Map + "click btPlay\nwait 8\nmouse 718 660\npress\nwait 4\nmouse 498 640\npress\nwait 4\n" +
            "mouse 450 667\npress\nwait 4\nmouse 900 660\npress\nwait 4\npress\nwait 8\nclick btContinue\nwait 8\n");
        Assert.Contains("Time taken Save Dat", After(log, "click btContinue"));
        var player = Saved(host);
        Assert.Equal(100, player.Gold);
        Assert.Equal(57, player.Diamond);
        Assert.Equal(4, player.UnlockedLevel);
        Assert.True(player.LevelsInfo.Single(l => l.Level == 3).Completed);
    }

    [Fact]
    public void OutOfMovesInChallenge()
    {
        // Ten shots into the left wall pile up without clearing level 1 (ten moves); an eleventh does not fire.
        var host = Returning("""{"Name":"Bob","Dialogs":["level0"],"Tutorials":["tutorial1","tutorial2","tutorial3"]}""");
        var log = Play(host, Map + "click btPlay\nwait 8\nmouse 300 700\n" + string.Concat(Enumerable.Repeat("press\nwait 1.2\n", 11)) + "wait 3\nshow\n");
        Assert.Contains("dialogs: formOutOfMoves\n", After(log, "show"));
        Assert.Contains("labelMovements=\"0\"", After(log, "show"));
    }

    [Fact]
    public void BuyABuilding()
    {
        // The damaged house4 is not repaired by a click while the construction blocks the UI.
        var host = Returning("""{"Name":"Bob","Gold":100,"Dialogs":["level0"],"BuyItems":[{"Name":"governor_house","Unlocked":true},{"Name":"house4","Unlocked":true,"Bought":true,"Damaged":true}]}""");
        var log = Play(host, Map + "wait 1\nclick btOk\nwait 1\nclick Buy_governor_house\nwait 1\nclick house4\nwait 1\n");
        Assert.Contains("sound sfx_buy", After(log, "click Buy_governor_house"));
        Assert.Equal(90, Saved(host).Gold);
        Assert.True(Saved(host).BuyItemSave("governor_house").Bought);
        Assert.False(Saved(host).BuyItemSave("house4").Fixed);
    }

    [Fact]
    public void ReplayALevelFromTheList()
    {
        var host = Returning("""{"Name":"Bob","UnlockedLevel":2,"Dialogs":["level0","level2"]}""");
        var log = Play(host, Map + "click btLevels\nwait 2\nclick Level1\nwait 8\nshow\n");
        Assert.Contains("labelLevel=\"Level 1\"", After(log, "show"));
    }

    [Fact]
    public void BuyAndUseAPowerUp()
    {
        // The bought saw mill unlocks the Morphing power-up (PowerUp4, 14 diamonds) on the map.
        var host = Returning("""{"Name":"Bob","UnlockedLevel":2,"Diamond":20,"Dialogs":["level0","level2"],"BuyItems":[{"Name":"saw_mill","Unlocked":true,"Bought":true}]}""");
        var log = Play(host, Map + "wait 2\nclick btOk\nwait 1\nclick btPlay\nwait 8\nclick PowerUp4\nwait 1\nclick btBuy1\nwait 1\n" +
            "click PowerUp4\nwait 1\npress\nwait 3\n");
        Assert.Contains("sound sfx_buy", After(log, "click btBuy1"));
        Assert.Contains("sound sfx_change", After(log, "click PowerUp4", 1));
        var player = Saved(host);
        Assert.True(player.PowerUp4Unlocked);
        Assert.Equal(6, player.Diamond);
        Assert.Equal(0, player.PowerUp4);
    }

    [Fact]
    public void QuitSavesAndTheNextStartLoadsIt()
    {
        // The store's carousel position is saved by nothing but quitting. Next goes as far as the last building.
        // Back to the menu and at once into the store again: the menu's panels leave and stay away.
        var host = Returning(Bob);
        var log = Play(host, Map + "click btBack\nwait 1\nclick Play\nwait 4\nshow\n" +
            "click btNext\nwait 1\nclick btMenu\nwait 1\nclick QuitGame\nwait 1\nclick btOk\n");
        Assert.DoesNotContain("edWelcome", After(log, "show"));
        Assert.Contains("Time taken Save Dat", After(log, "click btOk"));
        log = Play(host, Map + "show\n" + string.Concat(Enumerable.Repeat("click btNext\n", 25)) + "wait 1\nshow\n");
        Assert.Contains("[MapStore] Buy_house4/", After(log, "show"));
        Assert.Contains("Buy_ship2/", After(log, "show", 1));
    }

    [Fact]
    public void TheEditorSavesALevelToASlotAndLoadsItBack()
    {
        // On a new board scrolled to its top, a nugget painted at (1,1), ClearAllBalls off, saved to slot 5; New clears
        // the board, Load 5 brings it back. The right arrow opens the shipped level 6 with its ClearAllBalls on.
        var host = Returning(Bob).With("LevelEditor");
        var log = Play(host, "wait 6\nclick LevelEditor\nwait 4\nclick btNew\nwait 1\nkey Home\nwait 1\nkey Alpha6\nmouse 378 710\npress\n" +
            "click ToggleClearAllBalls\nclick btSave\nwait 1\nclick 5\n" +
            "wait 1\nclick btNew\nwait 1\nclick btLoad\nwait 1\nclick 5\nwait 1\nshow\nkey RightArrow\nwait 1\nshow\n");
        var level = JObject.Parse(File.ReadAllText(Path.Combine(host.SaveFolder, "levels", "5.txt")));
        Assert.Equal((int)BallType.Nugget, (int)level["Grid"][0][0]["BallType"]);
        Assert.Contains("labelLevel=\"Level 5\"", After(log, "show"));
        Assert.Contains("labelNugget=\"1\"", After(log, "show"));
        Assert.Contains("ToggleClearAllBalls=[ ]", After(log, "show"));
        Assert.Contains("labelLevel=\"Level 6\"", After(log, "show", 1));
        Assert.Contains("ToggleClearAllBalls=[x]", After(log, "show", 1));
    }

    [Fact]
    public void TheEditorsPlayTest()
    {
        // The shipped level 1 opened in the editor with one more move, played, and back to the editor. A new level, never
        // saved, is not played: Play asks for its slot.
        var host = Returning(Bob).With("LevelEditor");
        var log = Play(host, "wait 6\nclick LevelEditor\nwait 4\nclick cbAutoCalculateStars\nclick btPlusMaxMoves\nclick btPlay\nwait 8\n" +
            "click TutorialClose\nwait 1\nshow\nclick btBackToEditor\nwait 5\nshow\nclick btNew\nwait 1\nclick btPlay\nwait 8\nshow\n");
        Assert.Contains("labelMovements=\"11\"", After(log, "show"));
        Assert.Contains("[EditorCanvas]", After(log, "show", 1));
        Assert.Contains("labelLevel=\"Level 1\"", After(log, "show", 1));
        Assert.Contains("dialogs: formSave\n  [EditorCanvas]", After(log, "show", 2));
    }
}
