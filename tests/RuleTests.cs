/*
 * Runs the game's own scenes frame by frame in this process through InProcess and checks level,
 * store, save, load, dialog and player rules. It reads the shared singletons (Main.main,
 * Level.instance, Cannon.instance, MapStore.instance) and the booted player's save data. Each test
 * starts from Boot, a scene load or Play, sets state directly, advances a counted number of frames
 * and asserts on statuses, open dialogs and saved values. Paired asserts just before and just
 * after a frame count bracket each delay. All tests share one player and the static Dialogs.Modals
 * list, so each ends with Reset to give the next test the defaults it expects.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Rules of the level, the store, saving, loading, dialogs and players, on the host's scenes in this process.
public class RuleTests
{
    /// <summary>
    /// Read through Main.main.player on every use, so it follows a change of current player, as in
    /// the player-deletion test.
    /// </summary>
    static PlayerSaveData Save => Main.main.player.SaveData;

    // A fresh level in the given mode, run until it is playing; the boot's create-player entry is dropped from Modals.
    static Cannon Play(int level, GameMode mode, bool help = false)
    {
        // The mode and help flag are set after Boot, so the player exists, and before the level
        // loads, so the level starts under them.
        InProcess.Boot();
        Save.GameMode = mode;
        Main.main.SaveData.ShowHelp = help;
        var cannon = InProcess.Level(level);
        // A leftover entry would count as an open dialog for every check on Dialogs.Modals.
        Dialogs.Modals.Clear();
        // Waits up to 600 single frames; if Playing is never reached, the assert below fails the
        // test instead of looping forever.
        for (int i = 0; i < 600 && Level.instance.Status != LevelStatus.Playing; i++) InProcess.Frames(1);
        Assert.Equal(LevelStatus.Playing, Level.instance.Status);
        return cannon;
    }

    static void Menu()
    {
        InProcess.Boot();
        // Unity applies LoadScene on a later frame, so two frames pass before the menu's dialogs
        // are cleared.
        SceneManager.LoadScene("mainmenu");
        InProcess.Frames(2);
        Dialogs.Modals.Clear();
    }

    // The village map with its store, as after a level.
    static MapStore Store()
    {
        Menu();
        MainMenu.instance.Play();
        // Forty frames let the map scene reached from Play come up before MapStore.instance is
        // read.
        InProcess.Frames(40);
        return MapStore.instance;
    }

    // Leaves the player as booted for the next test.
    static void Reset()
    {
        Dialogs.Modals.Clear();
        Save.GameMode = GameMode.Challenge;
        Save.LevelsInfo.Clear();
        Save.Tutorials.Clear();
        Save.BuyItems.Clear();
        Save.Dialogs.Clear();
        // Gold and Diamond are zeroed together by chained assignment.
        Save.Gold = Save.Diamond = 0;
        Save.ActiveLevel = 1;
        Save.UnlockedLevel = 0;
        Main.main.SaveData.ShowHelp = true;
    }

    /// <summary>
    /// Treats a dialog as open only while its Dialog component is in Modals, not merely while its
    /// object is active.
    /// </summary>
    static bool Open(Component dialog) => Dialogs.Modals.Contains(dialog.GetComponent<Dialog>());

    [Fact]
    public void LevelCompletesOnlyWithGoalsMetAndTwoBallsLeftHeldFor1_5s()
    {
        var cannon = Play(1, GameMode.Challenge);
        var level = Level.instance;
        // More than two balls here means the level cannot yet meet the two-balls-left condition.
        Assert.True(cannon.Balls.Count > 2);
        InProcess.Frames(120);
        Assert.Equal(LevelStatus.Playing, level.Status);

        // With every objective at 1 and the grid emptied by LimpaGrid, only the two loaded balls
        // remain, yet Completed stays false while no objective has been collected.
        cannon.Objectives.Nugget = cannon.Objectives.Coin = cannon.Objectives.PotOfGold = 1;
        cannon.LimpaGrid();
        InProcess.Frames(120);
        Assert.Equal(2, cannon.Balls.Count); // the two loaded balls
        Assert.False(level.Completed());
        Assert.Equal(LevelStatus.Playing, level.Status);

        cannon.Statistics.Nugget = 1;
        Assert.False(level.Completed()); // the coin and the pot of gold are still to collect
        cannon.Statistics.Coin = cannon.Statistics.PotOfGold = 1;
        Assert.True(level.Completed());
        // The level stays Playing at 85 frames and is Completed by 95, so the hold before the
        // dialog falls between the two counts; completion is also written to the save.
        InProcess.Frames(85);
        Assert.Equal(LevelStatus.Playing, level.Status);
        Assert.False(Open(level.formLevelCompleted));
        InProcess.Frames(10);
        Assert.Equal(LevelStatus.Completed, level.Status);
        Assert.True(Open(level.formLevelCompleted));
        Assert.True(Save.getLevelInfo(1).Completed);
        Reset();
    }

    [Fact]
    public void OutOfMovesFailsAfter2sExceptInRelaxed()
    {
        var cannon = Play(1, GameMode.Challenge);
        var level = Level.instance;
        // One move left: 150 frames pass with no failure.
        cannon.Statistics.Movements = cannon.Info.MaxMovements - 1;
        InProcess.Frames(150);
        Assert.Equal(LevelStatus.Playing, level.Status);

        // In Relaxed mode, moves past the limit neither fail the level nor open the out-of-moves
        // dialog.
        Save.GameMode = GameMode.Relaxed;
        cannon.Statistics.Movements = cannon.Info.MaxMovements + 1;
        InProcess.Frames(150);
        Assert.Equal(LevelStatus.Playing, level.Status);
        Assert.False(Open(level.formOutOfMoves));

        // Switching to Expert with moves still over the limit fails the level only between 115 and
        // 125 frames after the switch, so the 150 Relaxed frames did not count toward the delay.
        Save.GameMode = GameMode.Expert;
        InProcess.Frames(115);
        Assert.Equal(LevelStatus.Playing, level.Status);
        InProcess.Frames(10);
        Assert.Equal(LevelStatus.Failed, level.Status);
        Assert.True(Open(level.formOutOfMoves));
        Reset();
    }

    [Fact]
    public void EachTutorialShowsOnceAndOnlyWhenItsConditionsHold()
    {
        InProcess.Boot();
        // Reset empties Tutorials so that tutorial1 counts as unseen.
        Reset();
        var cannon = Play(1, GameMode.Standard, help: true);
        var tutorial = Level.instance.formTutorial;
        cannon.Statistics.Movements = 3;
        // Nothing shows at 100 frames and tutorial1 shows by 130, which brackets the tutorial
        // delay.
        InProcess.Frames(100);
        Assert.Empty(Dialogs.Modals);
        InProcess.Frames(30);
        Assert.True(Open(tutorial));
        // tutorial2 needs three moves outside Standard: checked, but not marked seen.
        Assert.Equal(new[] { "tutorial1" }, Save.Tutorials);

        // None while a dialog is open.
        Save.GameMode = GameMode.Challenge;
        // Outside Standard mode, tutorial2's conditions now hold, but the tutorial dialog is still
        // in Modals, so nothing new is recorded.
        InProcess.Frames(130);
        Assert.Equal(new[] { "tutorial1" }, Save.Tutorials);
        tutorial.TutorialClose();
        // After closing, tutorial2 shows within 130 frames; its label is the localized "tutorial2"
        // term, and it is recorded as seen.
        InProcess.Frames(130);
        Assert.True(Open(tutorial));
        Assert.Equal(I2.Loc.LocalizationManager.GetTermTranslation("tutorial2"), tutorial.labelText.text);
        Assert.Equal(new[] { "tutorial1", "tutorial2" }, Save.Tutorials);
        tutorial.TutorialClose();

        // Both tutorials are already recorded, so a fresh Challenge level shows none in 250 frames
        // and the list keeps two entries.
        Play(1, GameMode.Challenge, help: true);
        InProcess.Frames(250);
        Assert.Empty(Dialogs.Modals);
        Assert.Equal(2, Save.Tutorials.Count);
        Reset();
    }

    [Fact]
    public void StarsFallAsMovesLeftDropBelowEachMark()
    {
        // The editor derives the marks from star 3 when auto-calculation is on.
        InProcess.Boot();
        // Level 90 is the one the editor opens here.
        Save.ActiveLevel = 90;
        SceneManager.LoadScene("leveleditor");
        InProcess.Frames(2);
        var editor = LevelEditor.instance;
        editor.cbAutoCalculateStars.isOn = true;
        // With auto-calculation on, a Star3 of 20 yields MaxMovements 40, Star2 12 and Star1 0
        // after one frame.
        Cannon.instance.Info.Star3 = 20;
        InProcess.Frames(1);
        var info = Cannon.instance.Info;
        Assert.Equal((40, 12, 0), (info.MaxMovements, info.Star2, info.Star1));
        // With auto-calculation off, changing Star3 to 30 leaves MaxMovements at 40.
        editor.cbAutoCalculateStars.isOn = false;
        info.Star3 = 30;
        InProcess.Frames(1);
        Assert.Equal(40, info.MaxMovements);
        // Set back to false before an ordinary level is played.
        Cannon.TestFromEditor = false;

        var cannon = Play(1, GameMode.Challenge);
        cannon.Info.MaxMovements = 40;
        (cannon.Info.Star3, cannon.Info.Star2, cannon.Info.Star1) = (20, 12, 0);
        var form = Level.instance.formLevelCompleted;
        // Sets the move count, gives the movements bar one frame to update, then lets Show write
        // the star count into the save and reads it back.
        int Stars(int moves)
        {
            cannon.Statistics.Movements = moves;
            InProcess.Frames(1);
            form.Show();
            return Save.getLevelInfo(1).Stars;
        }
        var bar = MovementsBar.instance;
        // Moves left are MaxMovements minus moves: 20 moves leaves 20, meeting Star3 for 3 stars;
        // 21 leaves 19, below 20, for 2; 28 leaves 12, meeting Star2; 29 leaves 11, for 1 star.
        Assert.Equal(3, Stars(20));
        Assert.False(bar.DerrubouStar3);
        Assert.Equal(2, Stars(21));
        Assert.Equal((true, false), (bar.DerrubouStar3, bar.DerrubouStar2));
        Assert.Equal(2, Stars(28));
        Assert.Equal(1, Stars(29));
        Assert.Equal((true, false), (bar.DerrubouStar2, bar.DerrubouStar1));
        // 41 moves leaves -1, below Star1 of 0, so that star drops on the bar, yet the saved count
        // stays 1.
        Assert.Equal(1, Stars(41));
        Assert.True(bar.DerrubouStar1);

        // The dialog grows only the stars still standing.
        Stars(21);
        // At 21 moves, Star2 ends at scale 2 after 120 frames while the dropped Star3 stays at
        // zero.
        InProcess.Frames(120);
        Assert.Equal(Vector3.one * 2, form.Star2.localScale);
        Assert.Equal(Vector3.zero, form.Star3.localScale);
        Reset();
    }

    [Fact]
    public void PowerUpPacksCostOneThreeSixAtDiscountAndNeedEnoughDiamonds()
    {
        InProcess.Boot();
        // PowerUp2 is unlocked before the level loads so that its button is present; the search
        // expects exactly one such button.
        Save.PowerUp2Unlocked = true;
        var cannon = Play(1, GameMode.Challenge);
        var button = Object.FindObjectsOfType<PowerUpButton>().Single(b => b.PowerUp == PowerUps.PowerUp2);
        var shop = button.formPowerUps;
        button.Use();
        Assert.True(Open(shop));
        Assert.Equal(button.Price, shop.Price);
        // The shop opens at the button's price and shows 8, 22 and 38 for packs of 1, 3 and 6.
        Assert.Equal(("8", "22", "38"), (shop.labelPrice.text, shop.labelPrice2.text, shop.labelPrice3.text));

        Save.Diamond = 100;
        // 100 - 8 = 92 for one; a successful buy closes the shop, and later Buy calls still work
        // on it while it is closed.
        shop.Buy(1);
        Assert.Equal((92, 1), (Save.Diamond, Save.PowerUp2));
        Assert.False(Open(shop));
        // 92 - 22 = 70 for three more, making 4; then 70 - 38 = 32 for six more, making 10.
        shop.Buy(3);
        Assert.Equal((70, 4), (Save.Diamond, Save.PowerUp2));
        shop.Buy(6);
        Assert.Equal((32, 10), (Save.Diamond, Save.PowerUp2));

        // 32 < 38: nothing spent, the notice replaces the price, then the price comes back.
        Save.PowerUp2 = 0;
        button.Use();
        shop.Buy(6);
        Assert.Equal((32, 0), (Save.Diamond, Save.PowerUp2));
        Assert.True(Open(shop));
        // At 70 frames only pack 6 shows the more-diamonds notice in place of its price; by 200
        // frames the price is back.
        InProcess.Frames(70);
        Assert.Equal((1f, 0f), (shop.GroupMoreDiamonds6.alpha, shop.GroupPrice6.alpha));
        Assert.Equal(0f, shop.GroupMoreDiamonds3.alpha);
        InProcess.Frames(130);
        Assert.Equal((0f, 1f), (shop.GroupMoreDiamonds6.alpha, shop.GroupPrice6.alpha));

        // Diamonds won in the level count toward the price, which comes out of the saved ones.
        cannon.Statistics.DiamondScore = 6;
        shop.Buy(6);
        // 32 saved plus 6 won covers the 38 price, and the saved count drops to 32 - 38 = -6.
        Assert.Equal((-6, 6), (Save.Diamond, Save.PowerUp2));
        Save.PowerUp2 = 0;
        Save.PowerUp2Unlocked = false;
        Reset();
    }

    [Fact]
    public void BuildingsCostPriceOrPriceToFixAndNeedEnoughGold()
    {
        InProcess.Boot();
        Reset();
        var items = Store().BuyItems;
        var house = items[1];
        Save.Gold = 1000;
        // The house is not yet unlocked, so Buy spends nothing and leaves it unbought.
        house.Buy();
        Assert.Equal(1000, Save.Gold);
        Assert.False(house.BuyItemSave.Bought);

        house.Unlock();
        // One gold short of Price: nothing is spent or bought.
        Save.Gold = house.Price - 1;
        house.Buy();
        Assert.Equal(house.Price - 1, Save.Gold);
        Assert.False(house.BuyItemSave.Bought);
        // Once bought, a further Buy charges nothing.
        house.BuyItemSave.Bought = true;
        Save.Gold = 1000;
        house.Buy();
        Assert.Equal(1000, Save.Gold);

        house.BuyItemSave.Damaged = true;
        // Load is called after the damage flag is set; clicking with one gold short of PriceToFix
        // fixes nothing.
        house.Load();
        Save.Gold = house.PriceToFix - 1;
        house.MapItem.OnMouseDown();
        Assert.Equal(house.PriceToFix - 1, Save.Gold);
        Assert.False(house.BuyItemSave.Fixed);
        // For a bought, damaged house, Buy charges only PriceToFix: Price - PriceToFix is left.
        Save.Gold = house.Price;
        house.Buy();
        Assert.Equal(house.Price - house.PriceToFix, Save.Gold);
        Assert.True(house.BuyItemSave.Fixed);

        // Damaged before it was bought: the full price, and it is built fixed.
        var fountain = items[3];
        fountain.Unlock();
        fountain.BuyItemSave.Damaged = true;
        Save.Gold = fountain.Price;
        fountain.Buy();
        Assert.Equal(0, Save.Gold);
        Assert.True(fountain.BuyItemSave.Fixed);
        Reset();
    }

    [Fact]
    public void ObjectivesCountItemsToBuyAndToFixAndClearTheirFlagsOnceShown()
    {
        InProcess.Boot();
        Reset();
        Save.Dialogs.Add("level0");
        var items = Store().BuyItems;
        BuyItemSave S(int i) => items[i].BuyItemSave;
        // Item 0 is to buy, item 1 is to fix and item 3 is already fixed. Item 4 is bought and
        // sound, and item 5 is damaged but locked. Only items 0 and 1 count, giving 2.
        S(0).Unlocked = true;
        S(1).Unlocked = S(1).Bought = S(1).Damaged = true;
        S(3).Unlocked = S(3).Bought = S(3).Damaged = S(3).Fixed = true;
        S(4).Unlocked = S(4).Bought = true;
        S(5).Damaged = true;
        Assert.Equal(2, MapObjetives.Total());
        var cards = MapStore.instance.frameObjectives.GetComponentsInChildren<MapObjective>(true);
        // The active cards are compared in child order.
        Assert.Equal(new[] { "governor_house", "house4" }, cards.Where(c => c.gameObject.activeSelf).Select(c => c.Objective));

        Assert.True(MapObjetives.NeedShow());
        // Showing the objectives opens the frame and clears the pending flags of the shown items
        // only; item 4 was never an objective and keeps its flag.
        MapObjetives.ShowObjectives();
        Assert.True(Open(MapStore.instance.frameObjectives));
        Assert.False(S(0).NeedShowObjective);
        Assert.False(S(1).NeedShowObjectiveToFix);
        Assert.True(S(4).NeedShowObjective);
        Assert.False(MapObjetives.NeedShow());

        // A shown objective that is done is shown once more, as completed.
        S(0).Bought = true;
        S(1).Fixed = true;
        Assert.Equal(0, MapObjetives.Total());
        Assert.True(MapObjetives.NeedShow());
        MapObjetives.ShowObjectives();
        Assert.False(S(0).NeedShowObjectiveCompleted);
        Assert.False(S(1).NeedShowObjectiveToFixCompleted);
        Assert.False(MapObjetives.NeedShow());

        // Every item to buy: each gets a card, and once shown none is pending.
        foreach (var item in items)
        {
            // Item 1 keeps Damaged set but is now unbought, so it counts as an item to buy, and
            // Total equals the item count.
            item.BuyItemSave.Unlocked = true;
            item.BuyItemSave.Bought = false;
        }
        Assert.Equal(items.Count, MapObjetives.Total());
        MapObjetives.ShowObjectives();
        Assert.Equal(items.Count, cards.Count(c => c.gameObject.activeSelf));
        Assert.False(MapObjetives.NeedShow());
        Reset();
    }

    [Fact]
    public void EditorDeleteEmptiesTheFocusedTypeAndMissingLevelIsFalse()
    {
        InProcess.Boot();
        var config = Main.main.MainConfig;
        var folder = config.SaveFolder;
        // Level files go to a new temporary folder, restored at the end.
        config.SaveFolder = Directory.CreateTempSubdirectory("levels").FullName;
        Save.ActiveLevel = 7;
        SceneManager.LoadScene("leveleditor");
        InProcess.Frames(2);
        var cannon = Cannon.instance;

        // Delete empties every cell of the focused ball's type.
        cannon.GetBall(2, 1).Tipo = cannon.GetBall(5, 1).Tipo = BallType.Red_Marble;
        LevelEditor.instance.FocusedBall = cannon.GetBall(2, 1);
        Engine.PressKeys(KeyCode.Delete);
        InProcess.Frames(1);
        Assert.Equal(0, cannon.Balls.Count(b => b.Tipo == BallType.Red_Marble));

        // Both loads are expected to return false, the second after TestFromEditor is cleared.
        Assert.False(CannonSaveLoad.Load(111));
        Cannon.TestFromEditor = false;
        Assert.False(CannonSaveLoad.Load(120));
        config.SaveFolder = folder;
        Reset();
    }

    [Fact]
    public void TheStoreOpenedDuringTheMenuIntroHidesTheHost()
    {
        // Back on the menu, its host is still at alpha 0, waiting for the entry to end before it fades in.
        Menu();
        var menu = MainMenu.instance;
        // Play is called 60 frames into the menu's return; after 240 more frames, neither host
        // object is active.
        menu.BackToMainMenu();
        InProcess.Frames(60);
        menu.Play();
        InProcess.Frames(240);
        Assert.False(menu.FirstLady.gameObject.activeSelf || menu.Mayor.gameObject.activeSelf);
        Reset();
    }

    [Fact]
    public void TheMusicSliderSetsTheSoundControllersMusicVolume()
    {
        Menu();
        // A fresh SoundController has its volumes set within one frame of the slider changing:
        // music from the slider, sound from SfxVolume.
        var sound = new GameObject("SoundController").AddComponent<SoundController>();
        var options = Main.main.formOptions.GetComponent<interfaceOptions>();
        options.MusicVolume.value = 0.3f;
        InProcess.Frames(1);
        Assert.Equal((0.3f, Main.main.SaveData.SfxVolume), (sound._musicVol, sound._soundVol));
        options.MusicVolume.value = 0.7f; // back to the default, for the tests that follow
        Object.Destroy(sound.gameObject);
        Reset();
    }

    [Fact]
    public void LoadWhileLoadingIsIgnored()
    {
        Menu();
        Save.ActiveLevel = 1;
        // The first load sets LoadingNow. The editor and credits requests, made while it runs, are
        // dropped, and only "level" is loaded and recorded.
        Loading.instance.LoadLevel("level");
        Assert.True(Loading.instance.LoadingNow);
        Loading.instance.LoadLevel("leveleditor");
        InProcess.Frames(10);
        Loading.instance.LoadLevel("credits");
        InProcess.Frames(60);
        Assert.Equal("level", SceneManager.GetActiveScene().name);
        Assert.Equal("level", Loading.LasttLevelLoaded);
        Assert.False(Loading.instance.LoadingNow);

        // After the flag clears, a new load is accepted.
        Loading.instance.LoadLevel("mainmenu");
        InProcess.Frames(60);
        Assert.Equal("mainmenu", SceneManager.GetActiveScene().name);
        Reset();
    }

    [Fact]
    public void EscapeAndReturnWorkTheTopDialogOrRaiseTheirFlags()
    {
        Menu();
        var extras = MainMenu.instance.formExtras;
        var error = MainMenu.instance.formError.GetComponent<Dialog>();
        void Key(KeyCode key)
        {
            Engine.PressKeys(key);
            InProcess.Frames(1);
        }
        Dialogs.ShowDialog(extras);
        // Showing extras again while error is on top adds no duplicate, and Modals keeps the order
        // [extras, error], with the last entry on top.
        Dialogs.ShowDialog(error);
        Dialogs.ShowDialog(extras);
        Assert.Equal(new[] { extras, error }, Dialogs.Modals);

        ReturnEscapeEvent.EscapePressed = ReturnEscapeEvent.OkPressed = false;
        // Escape closes the top dialog through its escape button and does not raise EscapePressed.
        Key(KeyCode.Escape);
        Assert.Equal(new[] { extras }, Dialogs.Modals);
        Assert.False(ReturnEscapeEvent.EscapePressed);

        // With the escape button not interactable, the dialog stays and EscapePressed is raised
        // instead.
        extras.EscapeButton.interactable = false;
        Key(KeyCode.Escape);
        Assert.Equal(new[] { extras }, Dialogs.Modals);
        Assert.True(ReturnEscapeEvent.EscapePressed);
        extras.EscapeButton.interactable = true;

        // A button with no Inspector wiring: the key is passed on.
        var escape = extras.EscapeButton;
        extras.EscapeButton = new GameObject("plainButton").AddComponent<Button>();
        ReturnEscapeEvent.EscapePressed = false;
        Key(KeyCode.Escape);
        Assert.Equal(new[] { extras }, Dialogs.Modals);
        Assert.True(ReturnEscapeEvent.EscapePressed);
        extras.EscapeButton = escape;

        // Return closes extras without raising OkPressed; a second Return, with no dialog open,
        // raises it.
        Key(KeyCode.Return);
        Assert.Empty(Dialogs.Modals);
        Assert.False(ReturnEscapeEvent.OkPressed);
        Key(KeyCode.Return);
        Assert.True(ReturnEscapeEvent.OkPressed);

        InProcess.Frames(45);
        Dialogs.ShowDialog(extras);
        Dialogs.ShowDialog(error);
        // CloseAllDialogs empties Modals at once; the dialog objects are inactive 45 frames later.
        Dialogs.CloseAllDialogs();
        Assert.Empty(Dialogs.Modals);
        InProcess.Frames(45);
        Assert.False(extras.gameObject.activeSelf);
        Assert.False(error.gameObject.activeSelf);
        ReturnEscapeEvent.EscapePressed = ReturnEscapeEvent.OkPressed = false;
        Reset();
    }

    [Fact]
    public void InputComesBackOnlyAfterAsManyEnablesAsDisables()
    {
        Menu();
        // Waits up to 400 frames for Main's input block to run out, plus one more frame.
        for (int i = 0; i < 400 && Main.main.BlockedUITickCount > 0; i++) InProcess.Frames(1);
        InProcess.Frames(1);
        var module = EventSystem.current.GetComponent<PointerInputModule>();
        Assert.True(UIDisableInput.Enabled);
        Assert.True(module.enabled);

        // Disable and Enable are counted: two disables need two enables before the pointer module
        // comes back.
        UIDisableInput.Disable();
        UIDisableInput.Disable();
        Assert.False(module.enabled);
        UIDisableInput.Enable(true);
        Assert.False(module.enabled);
        UIDisableInput.Enable(true);
        Assert.True(module.enabled);

        // The Enabled setter is not counted: two sets to false are undone by one set to true.
        UIDisableInput.Enabled = false;
        UIDisableInput.Enabled = false;
        Assert.False(module.enabled);
        UIDisableInput.Enabled = true;
        Assert.True(module.enabled);

        // Main blocks input while a dialog shows.
        Dialogs.ShowDialog(MainMenu.instance.formExtras);
        InProcess.Frames(1);
        Assert.False(module.enabled);
        InProcess.Frames(45);
        Assert.True(module.enabled);
        Reset();
    }

    [Fact]
    public void AtMostFivePlayersAndTheLastOneIsKept()
    {
        Menu();
        var test = Main.main.player;
        MainMenu.instance.ChangePlayer();
        InProcess.Frames(1);
        var form = MainMenu_Players.instance;
        // With only the booted player, Delete is off, New is on and slot 1 cannot be chosen.
        Assert.Equal((false, true), (form.btDelete.interactable, form.btNew.interactable));
        Assert.False(form.PlayersList[1].interactable);

        var list = Main.main.SaveData.playerList;
        list.AddRange(new[] { new Player("A"), new Player("B"), new Player("C") });
        form.UpdatePlayerList();
        // Four players enable both buttons; a fifth disables New and makes slot 4 choosable.
        Assert.Equal((true, true), (form.btDelete.interactable, form.btNew.interactable));
        list.Add(new Player("D"));
        form.UpdatePlayerList();
        Assert.Equal((true, false), (form.btDelete.interactable, form.btNew.interactable));
        Assert.True(form.PlayersList[4].interactable);

        var delete = form.dialogDeletePlayer.GetComponent<formDeletePlayer>();
        // Selecting slot 2 removes B, makes D, the last in the list, the current player, sets
        // NeedReset and turns New back on.
        form.PlayersList[2].isOn = true;
        form.Delete();
        Assert.True(Open(form.dialogDeletePlayer));
        delete.DeletePlayerOk();
        Assert.Equal(new[] { "Test", "A", "C", "D" }, list.Select(p => p.SaveData.Name));
        Assert.Equal("D", Main.main.player.SaveData.Name);
        Assert.True(form.NeedReset);
        Assert.True(form.btNew.interactable);

        // Deleting index 1 until one player remains leaves the booted player current and Delete
        // disabled.
        while (list.Count > 1)
        {
            form.SelectedIndex = 1;
            delete.DeletePlayerOk();
        }
        Assert.Same(test, Main.main.player);
        Assert.False(form.btDelete.interactable);
        Dialogs.CloseAllDialogs();
        InProcess.Frames(45);
        Reset();
    }
}
