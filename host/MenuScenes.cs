/*
 * Builds in code the menu scenes and the prefabs loaded from Resources. Register hands Engine the
 * scene builders and the prefabs, and it keeps the level button in a static field for the map's
 * level list. Every scene starts with Basics for the camera and EventSystem. MainMenuScene first
 * creates Main and its config from config.json, then the village map, then the menu and store UI.
 * The store's buy buttons are linked to the map buildings through dictionaries keyed by the names
 * in Items, so these names must stay unique. Most dialogs come from Form plus Make.OkCancel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Medvedya.SpriteDeformerTools;
using Newtonsoft.Json;
using Spine.Unity;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

// The scenes mainmenu, musicsfx, loading and credits and the prefabs the game loads with Resources.Load:
// their objects and Inspector values, as the Unity project holds them.
static class MenuScenes
{
    // The store's buildings, in the order MapStore.CheckDialogs unlocks them.
    static readonly string[] Items = { "governor_house", "house4", "saw_mill", "fountain", "farm", "house1", "watermill", "windmill", "blacksmith", "quarry", "house3", "tavern", "military_tent", "house2", "jewelry", "house5", "docks", "farol", "artisan", "house6", "obelisque", "house7", "ship1", "ship2" };
    /// <summary>
    /// Set by Register and read when the main menu is built, so Register must run before that
    /// scene.
    /// </summary>
    static GameObject levelButton;

    /// <summary>
    /// Registers the builders first; the prefabs are built and registered immediately.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("mainmenu", MainMenuScene);
        // This scene holds only the audio object.
        Engine.RegisterScene("musicsfx", () => new GameObject("MasterAudio").AddComponent<MasterAudio>());
        // The loading scene has the camera and EventSystem plus the LoadingScreen object.
        Engine.RegisterScene("loading", () => { Basics(); new GameObject("LoadingScreen").AddComponent<LoadingScreen>(); });
        Engine.RegisterScene("credits", CreditsScene);
        Engine.RegisterPrefab("Prefabs/formOptions", Options("formOptions"));
        // OK quits; Cancel and Escape call CloseQuitGame.
        var q = Form<formQuitGame>("formQuitGame", null, "Do you want to quit the game?", out var d);
        Make.OkCancel(d, q.QuitGame, q.CloseQuitGame);
        Engine.RegisterPrefab("Prefabs/formQuitGame", d.gameObject);
        Engine.RegisterPrefab("Prefabs/formGameMode", GameModeForm());
        Engine.RegisterPrefab("Prefabs/prefab_loading", Make.Add<Loading>(Make.Obj("prefab_loading", null)).gameObject);
        var cursor = Make.Image("Cursor", null, "cursor");
        Make.Add<GameCursor>(cursor.gameObject).Image = cursor;
        Engine.RegisterPrefab("Prefabs/Cursor", cursor.gameObject);
        levelButton = LevelButton(); // formMapLevels.Prefab; registered so that it is an asset, not a scene object
        Engine.RegisterPrefab("Prefabs/LevelReplay", levelButton);
    }

    // The main camera (orthographic, 360 by default) and the EventSystem with its pointer module, as every scene has them.
    public static void Basics()
    {
        var cam = Make.Add<Camera>(new GameObject("Main Camera"));
        cam.gameObject.tag = "MainCamera";
        // At z -10, the camera sees objects placed at z 0.
        cam.transform.position = new Vector3(0, 0, -10);
        var es = new GameObject("EventSystem");
        es.AddComponent<EventSystem>();
        es.AddComponent<PointerInputModule>();
    }

    static RectTransform R(Component c) => c.GetComponent<RectTransform>();

    // A dialog (inactive, with Black and CanvasGroup) holding its script T and an optional title.
    static T Form<T>(string name, Transform parent, string title, out Dialog d) where T : Component
    {
        d = Make.Dialog(name, parent);
        if (title != null) Make.Label("Title", d.transform, title);
        return Make.Add<T>(d.gameObject);
    }

    /// <summary>
    /// The void listener runs call on every value change, on or off, without passing the bool on.
    /// </summary>
    static Toggle ModeToggle(string name, ToggleGroup group, UnityAction call)
    {
        var t = Make.Toggle(name, group.transform, null, group);
        UnityEventTools.AddVoidPersistentListener(t.onValueChanged, call);
        return t;
    }

    static GameObject Options(string name)
    {
        var o = Form<interfaceOptions>(name, null, "Options", out var d);
        var t = d.transform;
        o.SFXVolume = Make.Slider("SFXVolume", t, o.SetSFXVolume);
        o.MusicVolume = Make.Slider("MusicVolume", t, o.SetMusicVolume);
        o.cbCustomCursor = Make.Toggle("cbCustomCursor", t, o.CustomCursor);
        o.cbFullScreen = Make.Toggle("cbFullScreen", t, o.FullScreen);
        o.cbVoice = Make.Toggle("cbVoice", t, o.VoiceOver);
        o.cbShowHelp = Make.Toggle("cbShowHelp", t, o.ShowHelp);
        // The three mode toggles share one ToggleGroup, so turning one on turns the others off.
        var modes = Make.Add<ToggleGroup>(Make.Obj("GameMode", t));
        o.CbRelaxed = ModeToggle("CbRelaxed", modes, o.Relaxed);
        o.CbChallenge = ModeToggle("CbChallenge", modes, o.Challenge);
        o.CbExpert = ModeToggle("CbExpert", modes, o.Expert);
        Make.OkCancel(d, o.Ok, o.Cancel);
        return d.gameObject;
    }

    static GameObject GameModeForm()
    {
        var f = Form<formGameMode>("formGameMode", null, "Choose the game mode", out var d);
        var modes = Make.Add<ToggleGroup>(Make.Obj("Modes", d.transform));
        // Relaxed, Challenge and Expert go into f.Group in this order and share a ToggleGroup.
        foreach (var mode in new[] { "Relaxed", "Challenge", "Expert" }) f.Group.Add(Make.Toggle(mode, modes.transform, null, modes));
        Make.OkCancel(d, f.Ok, f.Cancel);
        return d.gameObject;
    }

    // formMapLevels' Prefab: one level button (click plays the level), its number and three stars.
    static GameObject LevelButton()
    {
        var b = Make.Button("LevelReplay", null, null);
        var r = Make.Add<LevelReplay>(b.gameObject);
        UnityEventTools.AddPersistentListener(b.onClick, r.Play);
        r.Button = b;
        r.labelLevel = Make.Label("labelLevel", b.transform);
        r.Star1 = Make.Image("Star1", b.transform, "star").gameObject;
        r.Star2 = Make.Image("Star2", b.transform, "star").gameObject;
        r.Star3 = Make.Image("Star3", b.transform, "star").gameObject;
        return b.gameObject;
    }

    /// <summary>
    /// A plain GameObject with a Transform, not the RectTransform that Make.Obj gives. Passing null
    /// as parent leaves it at the root.
    /// </summary>
    static SpriteRenderer Sprite(string name, Transform parent, float x, float y, string sprite)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        var r = go.AddComponent<SpriteRenderer>();
        r.sprite = Make.Sprite(sprite);
        return r;
    }

    static SkeletonAnimation Skeleton(string name, Transform parent) => Make.Add<SkeletonAnimation>(Make.Obj(name, parent));

    // A building on the map: its sprite and collider (mouse), the built look, the construction site with its dust, the damage.
    static MapItem Building(string name, Transform map, float x, float y)
    {
        var r = Sprite(name, map, x, y, name);
        // A 100 by 100 box makes the building hit by the mouse.
        r.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
        var m = r.gameObject.AddComponent<MapItem>();
        m.Sprite = r;
        // Fixed keeps the starting sprite, and Damaged is the sprite named with "_damaged"
        // appended.
        m.Fixed = r.sprite;
        m.Damaged = Make.Sprite(name + "_damaged");
        m.SpritesToFade = new List<SpriteRenderer> { Sprite("Built", r.transform, 0, 0, name + "_built") };
        var site = Sprite("Construction", r.transform, 0, 0, "construction");
        // The dust particle system becomes a child of the construction site.
        Make.Add<ParticleSystem>(new GameObject("Dust")).transform.SetParent(site.transform, false);
        m.Building = new List<SpriteRenderer> { site };
        m.DamageGameObject = Sprite("Damage", r.transform, 0, 0, "damage").gameObject;
        // The damage overlay starts hidden.
        m.DamageGameObject.SetActive(false);
        return m;
    }

    static void MainMenuScene()
    {
        // Scene 0's Main object: Main keeps it (and its Canvas with Black) across scenes.
        var mainGo = new GameObject("Main");
        var main = Make.Add<Main>(mainGo);
        var config = Make.Add<MainConfig>(mainGo);
        // PopulateObject copies the values found in config.json, read from the app's base
        // directory, onto the existing component. File.ReadAllText throws when the file is
        // missing. The assignments below run afterwards, so they override anything the JSON set
        // for those members, and BuildVersionText always ends up empty.
        JsonConvert.PopulateObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "config.json")), config);
        main.MainConfig = config;
        main.SaveData = new SaveData();
        config.BuildVersionText = string.Empty;
        config.Canvas = Make.Add<Canvas>(Make.Obj("Canvas", mainGo.transform));
        config.BuildVersion = Make.Label("BuildVersion", config.Canvas.transform);
        config.Black = Make.Image("Black", config.Canvas.transform);
        Basics();

        var ui = Make.Add<Canvas>(Make.Obj("MenuCanvas", null)).transform;
        var menu = Make.Add<MainMenu>(Make.Obj("MainMenu", ui));

        // The village map (world objects).
        var map = new GameObject("Map").transform;
        Sprite("Background", map, 0, 0, "map");
        var items = new Dictionary<string, MapItem>();
        // 24 buildings in rows of eight, 150 apart, with 170 between rows. i = 9 (quarry) lands at
        // x = -525 + 1 * 150 = -375, y = 250 - 1 * 170 = 80. The dictionary lets the store buttons
        // below find each building by name.
        for (int i = 0; i < Items.Length; i++)
            items[Items[i]] = Building(Items[i], map, -525 + i % 8 * 150, 250 - i / 8 * 170);
        // Three each of trees at x -600, 0 and 600, smoke at x -450, -150 and 150, and birds.
        for (int i = 0; i < 3; i++)
        {
            var tree = Sprite("Tree" + i, map, -600 + i * 600, -320, "tree");
            Make.Add<SpriteDeformerAnimation>(tree.gameObject).sprite = tree.sprite;
            Make.Add<Animator>(tree.gameObject);
            Make.Add<Tree>(tree.gameObject);
            Make.Add<Smoke>(Sprite("Smoke" + i, map, -450 + i * 300, 300, "smoke").gameObject);
            var bird = Sprite("Bird" + i, map, -700, 100 + i * 80, "bird");
            Make.Add<Bird>(bird.gameObject);
            var path = Make.Add<DOTweenPath>(bird.gameObject);
            // Each bird starts at its own spot at x -700 and crosses to x 700 in 10.
            path.wayPoints = new List<Vector3> { new Vector3(-700, 100 + i * 80, 0), new Vector3(0, 200 + i * 40, 0), new Vector3(700, 150 + i * 60, 0) };
            path.duration = 10;
            // When a bird's path completes, it calls menu.NextBird. BirdList keeps the three birds
            // in creation order.
            UnityEventTools.AddPersistentListener(path.onComplete, menu.NextBird);
            menu.BirdList.Add(bird.GetComponent<Bird>());
        }
        var peasant = Make.Add<Peasant>(Sprite("Peasant", map, 100, -280, "peasant").gameObject);
        peasant.Animator = Make.Add<Animator>(peasant.gameObject);

        // The menu screen.
        var control = Make.Add<MapMainMenuControl>(Make.Obj("MapMainMenuControl", ui));
        control.MainMenu = menu;
        control.Logo = Make.Image("Logo", ui, "logo").gameObject;
        var fp = control.framePlay = Make.Image("framePlay", ui).rectTransform;
        Make.Button("Play", fp, menu.Play);
        Make.Button("Options", fp, menu.Options);
        Make.Button("Quit", fp, menu.Quit);
        Make.Button("ChangePlayer", fp, menu.ChangePlayer);
        Make.Button("Extras", fp, menu.Extras);
        Make.Button("Credits", fp, menu.Credits);
        // Only the level editor button is kept, as a RectTransform on MainMenu.
        menu.btLevelEditor = R(Make.Button("LevelEditor", fp, menu.LevelEditor));
        control.frameWelcome = Make.Image("frameWelcome", ui).rectTransform;
        menu.edWelcome = Make.Label("edWelcome", control.frameWelcome);
        menu.labelVersion = Make.Label("labelVersion", ui);
        menu.FirstLady = Skeleton("FirstLady", ui);
        menu.Mayor = Skeleton("Mayor", ui);

        // The store, anchored at the screen's bottom: the building buttons (a carousel) and the play, levels and back buttons.
        var store = Make.Add<MapStore>(Make.Image("MapStore", Make.Obj("Bottom", null, 0, -360).transform).gameObject);
        // The store starts inactive, under a Bottom object at y -360.
        store.gameObject.SetActive(false);
        control.MapStore = store;
        control.frameStore = R(store);
        var st = store.transform;
        var buttons = Make.Obj("Items", st).transform;
        var buy = new Dictionary<string, BuyItem>();
        // One buy button per building, in Items order. Each is linked to the MapItem of the same
        // name and added to the store's Buttons list.
        for (int i = 0; i < Items.Length; i++)
        {
            var b = Make.Button("Buy_" + Items[i], buttons, null);
            var item = buy[Items[i]] = Make.Add<BuyItem>(b.gameObject);
            UnityEventTools.AddPersistentListener(b.onClick, item.Buy);
            item.Button = b;
            item.MapItem = items[Items[i]];
            item.ItemToBuy = item.MapItem.gameObject;
            item.ItemImage = Make.Image("ItemImage", b.transform, Items[i]);
            item.labelPrice = Make.Label("labelPrice", b.transform);
            // The price rises by 40 per index: governor_house costs 10, saw_mill (i = 2) costs 90
            // and ship2 (i = 23) costs 930. Fixing costs half, e.g. 45 for saw_mill.
            item.Price = 10 + 40 * i;
            item.PriceToFix = item.Price / 2;
            store.Buttons.Add(R(b));
        }
        // Named shortcuts into the same BuyItem objects; Tavern and BuyTavern hold the same
        // component.
        store.SawMill = buy["saw_mill"];
        store.WaterMill = buy["watermill"];
        store.BlackSmith = buy["blacksmith"];
        store.Tavern = buy["tavern"];
        store.BuyHouse1 = buy["house1"];
        store.BuyTavern = buy["tavern"];
        Make.Button("btPrior", st, store.Prior);
        Make.Button("btNext", st, store.Next);
        // The store's play, levels and back buttons call MainMenu methods.
        store.btPlay = R(Make.Button("btPlay", st, menu.StartGame));
        store.btLevels = R(Make.Button("btLevels", st, menu.SelectLevels));
        store.btBack = R(Make.Button("btBack", st, menu.BackToMainMenu));
        Make.Button("btMenu", st, menu.Menu);
        store.frameObjectiveMessage = Make.Image("frameObjectiveMessage", st).rectTransform;
        store.frameObjectiveMessageLabelLeft = Make.Label("LabelLeft", store.frameObjectiveMessage);
        store.frameObjectiveMessageLabelRight = Make.Label("LabelRight", store.frameObjectiveMessage);
        // Gold and level frames sit on the menu canvas, outside the store, but their labels are
        // stored on the store.
        var coins = control.frameCoins = Make.Image("frameCoins", ui).rectTransform;
        store.labelGold = Make.Label("labelGold", coins);
        var level = control.frameLevel = Make.Image("frameLevel", ui).rectTransform;
        store.labelLevel = Make.Label("labelLevel", Make.Obj("LevelPanel", level).transform);
        store.labelGameCompleted = Make.Label("labelGameCompleted", level, "Village completed!");
        var objectives = Make.Button("btObjective", ui, store.Objectives);
        control.btObjective = Make.Add<CanvasGroup>(objectives.gameObject);
        store.labelObjectives = Make.Label("labelObjectives", Make.Image("ObjectivesCount", objectives.transform).transform);
        // btObjective and btShowHideAll are kept as CanvasGroups on the buttons, not as Buttons.
        control.btShowHideAll = Make.Add<CanvasGroup>(Make.Button("btShowHideAll", ui, store.ShowHideStore).gameObject);

        // The story dialog on the map, its six characters and the objects a line can show.
        var md = store.MapDialog = Make.Add<MapDialog>(Make.Obj("MapDialog", ui));
        // The dialog starts hidden; its characters are children under it.
        md.gameObject.SetActive(false);
        md.MayorGO = Skeleton("Mayor", md.transform).gameObject;
        md.FirstLadyGO = Skeleton("FirstLady", md.transform).gameObject;
        md.GovernorGO = Sprite("Governor", md.transform, 0, 0, "governor").gameObject;
        md.Worker1GO = Sprite("Worker1", md.transform, 0, 0, "worker1").gameObject;
        md.Worker2GO = Sprite("Worker2", md.transform, 0, 0, "worker2").gameObject;
        md.Worker3GO = Sprite("Worker3", md.transform, 0, 0, "worker3").gameObject;
        md.DialogGroup = Make.Add<CanvasGroup>(Make.Obj("DialogGroup", md.transform));
        // Clicking the bubble calls NextDialog; the bubble's Image is stored as DialogBubble.
        var bubble = Make.Button("DialogBubble", md.DialogGroup.transform, md.NextDialog);
        md.DialogBubble = bubble.GetComponent<Image>();
        md.DialogText = Make.Label("DialogText", bubble.transform);
        // The play arrow lives under the store, not the dialog, and starts inactive; the dialog
        // lists it in ObjectsToShow.
        var arrow = Make.Add<CanvasGroup>(Make.Image("ArrowPlay", st, "arrow").gameObject);
        arrow.gameObject.SetActive(false);
        md.ObjectsToShow.Add(arrow);

        // The building popup.
        var info = store.MapInfo = Make.Add<MapInfo>(Make.Image("MapInfo", ui).gameObject);
        info.CanvasGroup = Make.Add<CanvasGroup>(info.gameObject);
        // The popup starts transparent, and it is also deactivated once built.
        info.CanvasGroup.alpha = 0;
        info.labelTitle = Make.Label("labelTitle", info.transform);
        info.labelDescription = Make.Label("labelDescription", info.transform);
        info.frameDamaged = Make.Image("frameDamaged", info.transform).rectTransform;
        info.labelPriceToFix = Make.Label("labelPriceToFix", info.frameDamaged);
        info.gameObject.SetActive(false);

        // The dialogs.
        var pu = store.MapPowerUpUnlocked = Form<MapPowerUpUnlocked>("MapPowerUpUnlocked", ui, null, out var d);
        pu.labelTitle = Make.Label("labelTitle", d.transform);
        pu.labelDescription = Make.Label("labelDescription", d.transform);
        // PowerUpImages holds powerup1 to powerup4, with index 0 for the first.
        for (int i = 1; i <= 4; i++) pu.PowerUpImages.Add(Make.Image("PowerUp" + i, d.transform, "powerup" + i).gameObject);
        // Only OK is made; Escape presses it too and closes the dialog.
        Make.OkCancel(d, d.CloseDialog);

        // The objectives frame is a bare Dialog with no script of its own.
        var fo = store.frameObjectives = Make.Dialog("frameObjectives", ui);
        Make.Label("Title", fo.transform, "Objectives");
        // A card for each store item, four to a row.
        for (int i = 1; i <= Items.Length; i++)
        {
            var b = Make.Button("Objective" + i, fo.transform, null);
            // Four cards a row, 320 apart, with rows 90 apart. Card 6 sits at x = -480 + 1 * 320 =
            // -160, y = 250 - 1 * 90 = 160, and card 24 ends the sixth row at y -200.
            b.transform.localPosition = new Vector3(-480 + (i - 1) % 4 * 320, 250 - (i - 1) / 4 * 90, 0);
            var o = Make.Add<MapObjective>(b.gameObject);
            UnityEventTools.AddPersistentListener(b.onClick, o.FocaObjectiveButton);
            o.labelObjective = Make.Label("labelObjective", b.transform);
            o.Completed = Make.Toggle("Completed", b.transform);
        }
        Make.OkCancel(fo, fo.CloseDialog);

        var cp = Form<interfaceCreatePlayer>("formCreatePlayer", ui, "Enter your name", out d);
        menu.formCreatePlayer = d.gameObject;
        cp.edName = Make.Add<InputField>(Make.Image("edName", d.transform).gameObject);
        Make.OkCancel(d, cp.NewPlayerOk, cp.CloseNewPlayer);
        // This is the Cancel button, since OkCancel got a cancel action.
        cp.btCancel = d.EscapeButton;

        var pl = Form<MainMenu_Players>("formPlayers", ui, "Players", out d);
        menu.formPlayers = d.gameObject;
        pl.Background = Make.Image("Background", d.transform).gameObject;
        // The ToggleGroup lives on the Background image, so at most one player toggle is on.
        var group = Make.Add<ToggleGroup>(pl.Background);
        for (int i = 1; i <= 5; i++)
        {
            var t = Make.Toggle("Player" + i, pl.Background.transform, null, group);
            Make.Label("ButtonLabel", t.transform);
            // Each toggle calls SetSelectedIndex with its fixed zero-based index, so Player3
            // passes 2; the toggle's bool is not passed on.
            UnityEventTools.AddIntPersistentListener(t.onValueChanged, pl.SetSelectedIndex, i - 1);
            pl.PlayersList.Add(t);
        }
        pl.btDelete = Make.Button("btDelete", d.transform, pl.Delete);
        pl.btNew = Make.Button("btNew", d.transform, pl.New);
        // Only OK, which Escape also presses.
        Make.OkCancel(d, pl.Ok);
        // The delete confirmation is a separate dialog under ui, stored on the players script.
        var dp = Form<formDeletePlayer>("dialogDeletePlayer", ui, null, out d);
        pl.dialogDeletePlayer = d;
        pl.deleteplayertext = Make.Label("deleteplayertext", d.transform);
        Make.OkCancel(d, dp.DeletePlayerOk, dp.DeletePlayerCancel);

        var ml = Form<formMapLevels>("formMapLevels", ui, "Levels", out d);
        menu.formMapLevels = d.gameObject;
        // Content sits at (-100, 200) inside the dialog.
        ml.Content = Make.Obj("Content", d.transform, -100, 200).GetComponent<RectTransform>();
        var grid = Make.Add<GridLayoutGroup>(ml.Content.gameObject); // two levels a row, as formMapLevels scrolls 120 a row
        grid.cellSize = new Vector2(200, 120);
        grid.constraintCount = 2;
        // The prefab made in Register; it is null if Register has not run.
        ml.Prefab = levelButton;
        Make.OkCancel(d, d.CloseDialog);

        var fm = Form<formMenu>("formMenu", ui, "Menu", out d);
        menu.formMenu = d;
        // The main menu's copy of formMenu, with the same five actions as the one in the level
        // scene.
        Make.Buttons(d.transform, ("QuitGame", fm.QuitGame), ("Options", fm.Options), ("MainMenu", fm.MainMenu),
            ("RestartLevel", fm.RestartLevel), ("Village", fm.Village));
        Make.OkCancel(d, d.CloseDialog);

        var fx = Form<formExtras>("formExtras", ui, "Extras", out d);
        menu.formExtras = d;
        // The Extras buttons each call the formExtras method of the same name.
        Make.Buttons(d.transform, ("TalesOfTheOrient", fx.TalesOfTheOrient), ("DreamsOfaGeisha", fx.DreamsOfaGeisha),
            ("JoanOfArc", fx.JoanOfArc), ("Privacy", fx.Privacy), ("Credits", fx.Credits));
        Make.OkCancel(d, d.CloseDialog);

        // The error dialog: its message label is filled at run time, and OK or Escape both call
        // CloseError.
        var fe = Form<formError>("formError", ui, null, out d);
        menu.formError = fe;
        fe.message = Make.Label("message", d.transform);
        Make.OkCancel(d, fe.CloseError);
    }

    static void CreditsScene()
    {
        Basics();
        var c = Make.Add<Credits>(new GameObject("Credits"));
        // Scroll is a plain object at the origin that holds the title, thanks and version labels.
        c.Scroll = new GameObject("Scroll");
        Make.WorldLabel("Title", c.Scroll.transform, "Credits");
        Make.WorldLabel("Thanks", c.Scroll.transform, "Thank you for playing!");
        c.LabelVersion = Make.WorldLabel("LabelVersion", c.Scroll.transform);
        // MinY -400 to MaxY 400 spans 800 units, and CreditsTime is 20.
        c.MinY = -400;
        c.MaxY = 400;
        c.CreditsTime = 20;
    }
}
