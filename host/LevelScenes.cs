/*
 * Builds in code the object trees of the gameplay scene "level", the level editor scene
 * "leveleditor", the editor's save and load button prefabs, the debug ball and the pool "level".
 * Register must run first. It hands Engine the two scene builders and the prefabs by name, and it
 * fills the pool with the ball, hint, bonus, padlock and effect prefabs. BuildLevel and
 * BuildEditor both start from MenuScenes.Basics and share the walls and cannon that Board makes,
 * plus a fresh background list. Script fields are then filled directly, or by reflection through
 * Set and Fields where the field name is built from a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The scenes "level" and "leveleditor", the level editor's prefabs and the pool "level", as the scene
// files and the Inspector set them up. One world unit is one pixel; the camera looks at 0,0.
public static class LevelScenes
{
    /// <summary>
    /// Walls go on this layer, and Board turns it into the mask 1 &lt;&lt; 9 = 512 stored as the
    /// cannon's WallLayerMask.
    /// </summary>
    const int WallLayer = 9;

    /// <summary>
    /// Board copies these into cannon.Sprites in this order, so the sprite at index i of that list
    /// is named Sprites[i]; reordering the array shifts every index.
    /// </summary>
    static readonly string[] Sprites = { "empty-ball", "yellow_marble", "red_marble", "pink_marble", "green_marble", "blue_marble",
        "blocker_barrel_of_powder", "blocker_ice", "bubble_empty", "block_steel", "blocker_rock", "blocker_rock01", "blocker_rock02",
        "pepita1", "pepita2", "pepita3", "pepita_diamond1", "pepita_diamond2", "pepita_diamond3", "booster_color", "booster_fire",
        "booster_fireworks", "booster_bomb", "diamond", "coin", "pot_of_gold", "blocker_locker", "blocker_wheel", "shifting_color" };

    /// <summary>
    /// Each name becomes a pool prefab of the same name that holds only a ParticleSystem.
    /// </summary>
    static readonly string[] Effects = { "BubbleExplode", "BallExplode", "BubblePop", "Burn", "FireBurn", "GenericExplode",
        "PowerBarrelExplode", "NuggetBreak", "NuggetDust", "NuggetBreakDiamond", "NuggetDustDiamond", "RockBreak", "RockDust", "IceSmoke" };

    // The editor's palette: ball type and its shortcut key.
    static readonly (BallType, KeyCode)[] Palette = { (BallType.Yellow_Marble, KeyCode.Alpha1), (BallType.Red_Marble, KeyCode.Alpha2),
        (BallType.Pink_Marble, KeyCode.Alpha3), (BallType.Green_Marble, KeyCode.Alpha4), (BallType.Blue_Marble, KeyCode.Alpha5),
        (BallType.Nugget, KeyCode.Alpha6), (BallType.Nugget_Diamond, KeyCode.Alpha7), (BallType.Diamond, KeyCode.Alpha8),
        (BallType.Coin, KeyCode.Alpha9), (BallType.PotOfGold, KeyCode.Alpha0), (BallType.Powder_Barrel, KeyCode.Q),
        (BallType.Ice, KeyCode.W), (BallType.Bubble, KeyCode.E), (BallType.Iron, KeyCode.T), (BallType.Stone, KeyCode.Y),
        (BallType.Whell, KeyCode.U) };

    /// <summary>
    /// Scenes and prefabs are registered by name or resource path before anything is built; the
    /// pool is created and filled right here, once per call.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("level", BuildLevel);
        Engine.RegisterScene("leveleditor", BuildEditor);
        Engine.RegisterPrefab("Prefabs/prefab_LoadLevelButton", SaveLoadButton(true));
        Engine.RegisterPrefab("Prefabs/prefab_SaveLevelButton", SaveLoadButton(false));
        var debug = Make.Obj("DebugBall", null);
        // The debug ball gets a world-space TextMeshPro child, which is stored as its debugLabel.
        Make.Add<BallDebug>(debug).debugLabel = Make.WorldLabel("debugLabel", debug.transform);
        Engine.RegisterPrefab("Prefabs/DebugBall", debug);

        var pool = PoolManager.Pools.Create("level");
        pool.AddPrefab(BallPrefab());
        // The hint prefab is only a named object with a SpriteRenderer.
        pool.AddPrefab(Make.Add<SpriteRenderer>(Make.Obj("BallHint", null)).gameObject);
        // Bonus<T> names each prefab after its script type, e.g. "ScoreBonus", and gives it a
        // world label.
        pool.AddPrefab(Bonus<ScoreBonus>());
        pool.AddPrefab(Bonus<NuggetBonus>());
        pool.AddPrefab(Bonus<NuggetBonusDiamond>());
        pool.AddPrefab(Bonus<BubbleBonus>());
        // The padlock prefab pairs a SpriteRenderer with its PadLockFall script on one object.
        var padlock = Make.Obj("PadLockFall", null);
        Make.Add<SpriteRenderer>(padlock);
        Make.Add<PadLockFall>(padlock);
        pool.AddPrefab(padlock);
        foreach (var name in Effects) pool.AddPrefab(Make.Add<ParticleSystem>(Make.Obj(name, null)).gameObject);
    }

    static void BuildLevel()
    {
        MenuScenes.Basics();
        var caldeiroes = Make.Obj("Caldeiroes", null);
        // With boards set to true, Board adds the two slanted boards and parents Ball2Pos under
        // Caldeiroes.
        var cannon = Board(caldeiroes.transform, true);
        var lv = Make.Add<Level>(Make.Obj("Level", null));
        lv.Cannon = cannon;
        lv.Caldeiroes = caldeiroes;
        lv.Backgrounds = Backgrounds();
        lv.BackgroundSprite = Make.Add<SpriteRenderer>(Make.Obj("Background", null));

        // LevelCanvas holds the play HUD and also serves as Level's CanvasGroup LevelInterface.
        // CanvasFront, a separate canvas, holds the top bar, the dialogs and the tutorial arrows.
        var canvas = Make.Obj("LevelCanvas", null);
        Make.Add<Canvas>(canvas);
        lv.LevelCanvas = (RectTransform)canvas.transform;
        lv.LevelInterface = Make.Add<CanvasGroup>(canvas);
        var front = Make.Obj("CanvasFront", null);
        lv.CanvasFront = Make.Add<Canvas>(front);

        var top = Make.Obj("TopBar", front.transform, 0, 330);
        lv.labelLevel = Make.Label("labelLevel", top.transform);
        lv.labelNugget = Make.Label("labelNugget", top.transform);
        lv.labelDiamond = Make.Label("labelDiamond", top.transform);
        lv.NuggetSprite = Make.Image("NuggetSprite", top.transform, "nugget");
        lv.DiamondSprite = Make.Image("DiamondSprite", top.transform, "diamond");
        Make.Button("btMenu", top.transform, lv.Menu);

        var moves = Make.Obj("Movements", canvas.transform, -560, 0);
        lv.labelMovements = Make.Label("labelMovements", moves.transform);
        var bar = Make.Add<MovementsBar>(Make.Obj("MovementsBar", moves.transform));
        // Fields makes Star1..Star3 as star images under the bar and writes their RectTransforms
        // into the MovementsBar fields of those names.
        Fields(bar, bar.transform, (n, p) => (RectTransform)Make.Image(n, p, "star").transform, "Star1", "Star2", "Star3");

        var goals = Make.Obj("Goals", canvas.transform, 560, 0);
        lv.GoalsGroup = Make.Add<GridLayoutGroup>(Make.Obj("GoalsGroup", goals.transform));
        // Each goal is a cell under GoalsGroup, so the grid lays the cells out. When a label name
        // is given, the label is written by reflection into the Level field of that name. The
        // toggle is returned for the caller to store.
        Toggle Goal(string name, string label)
        {
            var cell = Make.Obj(name + "Goal", lv.GoalsGroup.transform);
            if (label != null) Set(lv, label, Make.Label(label, cell.transform));
            return Make.Toggle(name, cell.transform);
        }
        lv.Nugget = Goal("Nugget", "labelNuggetGoal");
        lv.Nugget_Diamond = Goal("Nugget_Diamond", "labelNuggetDiamondGoal");
        lv.Diamond = Goal("Diamond", "labelDiamondGoal");
        lv.Coin = Goal("Coin", "labelCoinGoal");
        lv.PotOfGold = Goal("PotOfGold", "labelPotOfGoldGoal");
        // ClearAll gets no count label, only its toggle.
        lv.ClearAll = Goal("ClearAll", null);

        lv.Hits = (RectTransform)Make.Obj("Hits", canvas.transform, 0, 100).transform;
        lv.HitsLabel = Make.Label("HitsLabel", lv.Hits);
        lv.labelLevelStart = Make.Label("labelLevelStart", canvas.transform);
        // Starts hidden.
        lv.labelLevelStart.gameObject.SetActive(false);
        lv.btBackToEditor = (RectTransform)Make.Button("btBackToEditor", canvas.transform, lv.BackToEditor).transform;

        var menuDialog = Make.Dialog("formMenu", front.transform);
        var menu = Make.Add<formMenu>(menuDialog.gameObject);
        lv.formMenu = menuDialog;
        // All five buttons call the formMenu script added to this dialog.
        Make.Buttons(menuDialog.transform, ("RestartLevel", menu.RestartLevel), ("Village", menu.Village), ("MainMenu", menu.MainMenu),
            ("Options", menu.Options), ("QuitGame", menu.QuitGame));
        // With no cancel action, Escape presses the same btOk button, which closes the dialog.
        Make.OkCancel(menuDialog, menuDialog.CloseDialog);

        lv.formOutOfMoves = Make.Dialog("formOutOfMoves", front.transform);
        Make.Label("labelOutOfMoves", lv.formOutOfMoves.transform, "Out of moves");
        // Reuses the menu dialog's formMenu script: OK, named RestartLevel, restarts the level,
        // and Cancel, named Village, leaves for the village.
        Make.OkCancel(lv.formOutOfMoves, menu.RestartLevel, menu.Village, "RestartLevel", "Village");

        var done = Make.Dialog("formLevelCompleted", front.transform);
        lv.formLevelCompleted = Make.Add<formLevelCompleted>(done.gameObject);
        // Labels first, then the three star images, all made as direct children of the dialog and
        // written into formLevelCompleted fields of the same names.
        Fields(lv.formLevelCompleted, done.transform, (n, p) => Make.Label(n, p), "labelTitle", "labelBallsUsed", "labelPops",
            "labelBallsLeft", "labelNuggets", "labelDiamonds", "labelLevelTime");
        Fields(lv.formLevelCompleted, done.transform, (n, p) => (RectTransform)Make.Image(n, p, "star").transform, "Star1", "Star2", "Star3");
        // Continue calls lv.BackToEditor. The same button is both the dialog's OkButton and the
        // script's btContinue, and no EscapeButton is set here.
        done.OkButton = Make.Button("btContinue", done.transform, lv.BackToEditor);
        lv.formLevelCompleted.btContinue = (RectTransform)done.OkButton.transform;

        var tutDialog = Make.Dialog("formTutorial", front.transform);
        lv.formTutorial = Make.Add<formTutorial>(tutDialog.gameObject);
        lv.formTutorial.labelText = Make.Label("labelText", tutDialog.transform);
        lv.formTutorial.cbShowHelp = Make.Toggle("cbShowHelp", tutDialog.transform);
        // Help shows by default.
        lv.formTutorial.cbShowHelp.isOn = true;
        // No cancel, so Escape also triggers TutorialClose.
        Make.OkCancel(tutDialog, lv.formTutorial.TutorialClose, null, "TutorialClose");
        // The arrows sit on the front canvas, not inside the inactive dialog, so the dialog's
        // state does not hide them. Each starts inactive, and formTutorial.Arrows keeps them in
        // this order.
        foreach (var name in new[] { "ArrowCannon", "ArrowMovements", "ArrowGoals", "ArrowBall2" })
        {
            lv.formTutorial.Arrows.Add(Make.Add<ArrowHelp>(Make.Image(name, front.transform, "arrow").gameObject));
            lv.formTutorial.Arrows.Last().gameObject.SetActive(false);
        }

        var shopDialog = Make.Dialog("formPowerUps", front.transform);
        var shop = Make.Add<formPowerUps>(shopDialog.gameObject);
        Fields(shop, shopDialog.transform, (n, p) => Make.Label(n, p), "titleUpgrade", "DescriptionUpgrade");
        Fields(shop, shopDialog.transform, (n, p) => Make.Image(n, p), "SpriteUpgrade", "SpriteUpgrade2", "SpriteUpgrade3", "SpriteUpgrade4");
        // Three buy buttons pass 1, 3 and 6 to shop.Buy. Under each button, GroupPrice{n} holds
        // the price label and GroupMoreDiamonds{n} holds the warning. All of them are written by
        // reflection into formPowerUps fields, so n = 3 fills GroupPrice3, labelPrice2 and
        // GroupMoreDiamonds3.
        foreach (var (n, label) in new[] { (1, "labelPrice"), (3, "labelPrice2"), (6, "labelPrice3") })
        {
            var b = Make.Button("btBuy" + n, shopDialog.transform, shop.Buy, n);
            // The inner Set runs first and returns the CanvasGroup, whose transform then parents
            // the price label.
            Set(shop, label, Make.Label(label, Set(shop, "GroupPrice" + n, Make.Add<CanvasGroup>(Make.Obj("GroupPrice" + n, b.transform))).transform));
            var more = Set(shop, "GroupMoreDiamonds" + n, Make.Add<CanvasGroup>(Make.Obj("GroupMoreDiamonds" + n, b.transform)));
            // The warning starts fully transparent.
            more.alpha = 0;
            Make.Label("labelMoreDiamonds", more.transform, "More diamonds needed");
        }
        // Only an Escape button, wired to close the dialog; no OK button is set.
        shopDialog.EscapeButton = Make.Button("btCancel", shopDialog.transform, shopDialog.CloseDialog);
        shop.Level = (RectTransform)top.transform;

        // PowerUp1..4 turn the loaded ball into these boosters; prices in diamonds.
        var boosters = new[] { BallType.Booster_Joker, BallType.Booster_Fire, BallType.Booster_Fireworks, BallType.Booster_Morphing };
        // PowerUp1..PowerUp4 sit on the play canvas. Index i maps to PowerUps value i and to
        // boosters[i], and the price 5 + 3 * i gives 5, 8, 11 and 14.
        for (int i = 0; i < 4; i++)
        {
            // The button is made with no call because the PowerUpButton it must call is added to
            // it afterwards.
            var b = Make.Button("PowerUp" + (i + 1), canvas.transform, null);
            var pu = Make.Add<PowerUpButton>(b.gameObject);
            UnityEventTools.AddPersistentListener(b.onClick, pu.Use);
            pu.PowerUp = (PowerUps)i;
            pu.Booster = boosters[i];
            pu.Price = 5 + 3 * i;
            pu.formPowerUps = shop;
            pu.labelCount = Make.Label("labelCount", b.transform);
        }
    }

    static void BuildEditor()
    {
        MenuScenes.Basics();
        // No boards and no parent for Ball2Pos, so Ball2Pos sits at the scene root.
        var cannon = Board(null, false);
        cannon.LevelEditor = true;
        cannon.CameraBoard = UnityEngine.Camera.main;
        var ed = Make.Add<LevelEditor>(Make.Obj("LevelEditor", null));
        ed.Cannon = cannon;
        ed.Backgrounds = Backgrounds();
        ed.BackgroundSprite = Make.Add<SpriteRenderer>(Make.Obj("Background", null));

        var ui = Make.Obj("EditorCanvas", null).transform;
        Make.Add<Canvas>(ui.gameObject);
        cannon.ZoomSlider = Make.Slider("ZoomSlider", ui, null);
        // maxValue is raised first, so that setting value to 360 is not clamped to the slider's
        // default range. minValue then also becomes 360, which leaves a zoom range of 360 to 720.
        cannon.ZoomSlider.maxValue = 720;
        cannon.ZoomSlider.minValue = cannon.ZoomSlider.value = 360;
        ed.btNew = Make.Button("btNew", ui, ed.New);
        ed.btSave = Make.Button("btSave", ui, ed.SaveOk);
        ed.btSaveAs = Make.Button("btSaveAs", ui, ed.SaveAs);
        ed.btLoad = Make.Button("btLoad", ui, ed.Load);
        Make.Buttons(ui, ("btPlay", ed.Play),
            ("btNextBackground", ed.NextBackground), ("btPriorBackground", ed.PriorBackground), ("btPlusMaxMoves", ed.PlusMaxMoves),
            ("btMinusMaxMoves", ed.MinusMaxMoves), ("btPlusStar1", ed.PlusStar1), ("btMinusStar1", ed.MinusStar1),
            ("btPlusStar2", ed.PlusStar2), ("btMinusStar2", ed.MinusStar2), ("btPlusStar3", ed.PlusStar3), ("btMinusStar3", ed.MinusStar3),
            ("btRemoveLine", ed.RemoveLine), ("btNextLevel", ed.NextLevel), ("btPriorLevel", ed.PriorLevel));
        // The AddLine button carries its own label, stored as labelAddLine.
        ed.labelAddLine = Make.Label("labelAddLine", Make.Button("btAddLine", ui, ed.AddLine).transform);
        // btEditStar1..3 pass 1, 2 and 3 to SetEditingStart through int listeners.
        for (int i = 1; i <= 3; i++) Make.Button("btEditStar" + i, ui, ed.SetEditingStart, i);
        ed.ToggleClearAllBalls = Make.Toggle("ToggleClearAllBalls", ui);
        ed.ToggleGridVisible = Make.Toggle("ToggleGridVisible", ui);
        ed.cbAutoCalculateStars = Make.Toggle("cbAutoCalculateStars", ui);
        Fields(ed, ui, (n, p) => Make.Label(n, p), "labelLevel", "labelBalls", "labelCurrentBackground", "labelMaxMovements",
            "Star1Label", "Star2Label", "Star3Label");
        // These are world-space labels under an Objectives object at (-560, -200), not on the
        // canvas.
        Fields(ed, Make.Obj("Objectives", null, -560, -200).transform, (n, p) => Make.WorldLabel(n, p), "labelNugget", "labelDiamond", "labelCoin", "labelPotOfGold");

        // Sixteen entries fill two columns of eight: x is -480 for the first eight and 480 for the
        // rest, and y = 300 - 60 * (i % 8). Powder_Barrel (i = 10, key Q) lands at (480, 180).
        for (int i = 0; i < Palette.Length; i++)
        {
            var (type, key) = Palette[i];
            var go = Make.Obj("Palette" + type, null, i < 8 ? -480 : 480, 300 - 60 * (i % 8));
            var sprite = Make.Add<SpriteRenderer>(go);
            var be = Make.Add<BallEditor>(go);
            be.BallType = type;
            be.ShortCut = key;
            // Trigger circle of radius 24, the same radius as the ball prefab's collider.
            var col = Make.Add<CircleCollider2D>(go);
            col.radius = 24;
            col.isTrigger = true;
            // The first five entries are the marbles. Stripping "_Marble" from the enum name gives
            // the fields MarbleYellow, MarbleRed, MarblePink, MarbleGreen and MarbleBlue, which
            // get these palette sprites.
            if (i < 5) Set(ed, "Marble" + type.ToString().Replace("_Marble", ""), sprite);
        }

        // The save and load dialogs each hold their script, an empty Buttons container and a
        // Cancel that closes them; neither has an OK button.
        ed.formSave = Make.Dialog("formSave", ui);
        Make.Add<EditorSaveLevel>(ed.formSave.gameObject).Buttons = Make.Obj("Buttons", ed.formSave.transform);
        ed.formSave.EscapeButton = Make.Button("btCancel", ed.formSave.transform, ed.formSave.CloseDialog);
        ed.formLoad = Make.Dialog("formLoad", ui);
        Make.Add<EditorLoadLevel>(ed.formLoad.gameObject).Buttons = Make.Obj("Buttons", ed.formLoad.transform);
        ed.formLoad.EscapeButton = Make.Button("btCancel", ed.formLoad.transform, ed.formLoad.CloseDialog);
    }

    // Side walls, the top wall that holds the grid, the boards the falling balls slide off (in play), and the cannon.
    static Cannon Board(Transform ball2Parent, bool boards)
    {
        // Every piece is a root-level object with a tag, a rotation about z in degrees and a box
        // collider, either a trigger or solid.
        BoxCollider2D Box(string name, string tag, float x, float y, float w, float h, float angle, bool trigger)
        {
            var go = Make.Obj(name, null, x, y);
            go.tag = tag;
            go.transform.localEulerAngles = new Vector3(0, 0, angle);
            var box = Make.Add<BoxCollider2D>(go);
            box.size = new Vector2(w, h);
            box.isTrigger = trigger;
            return box;
        }
        foreach (var side in new[] { -1, 1 })
        {
            // Trigger walls at x = ±312, 40 wide and 3300 tall, centred at y 1350, so they span y
            // -300 to 3000. Both side walls get FlipX.
            var wall = Box(side < 0 ? "WallLeft" : "WallRight", "Wall", side * 312, 1350, 40, 3300, 0, true);
            wall.gameObject.layer = WallLayer;
            Make.Add<Wall>(wall.gameObject).FlipX = true;
            // Solid boards tagged Quicar at x = ±250, y -404, 520 by 20. The angle -side * 10
            // tilts the left board by +10 degrees and the right one by -10.
            if (boards) Box(side < 0 ? "BoardLeft" : "BoardRight", "Quicar", side * 250, -404, 520, 20, -side * 10, false);
        }
        // A thin trigger across the top at y 380, 700 wide, on the wall layer; its Wall script
        // keeps the default FlipX.
        var topWall = Box("TopWall", "Wall", 0, 380, 700, 10, 0, true).gameObject;
        topWall.layer = WallLayer;
        Make.Add<Wall>(topWall);

        // The cannon sits at y -327, with BallPos at its own origin.
        var go = Make.Obj("Cannon", null, 0, -327);
        var cannon = Make.Add<Cannon>(go);
        cannon.TopWall = topWall;
        cannon.BallPos = Make.Obj("BallPos", go.transform);
        // Ball2Pos is at (-110, -340) relative to ball2Parent, or in world space when the parent
        // is null.
        cannon.Ball2Pos = Make.Obj("Ball2Pos", ball2Parent, -110, -340);
        cannon.Sprites = Sprites.Select(Make.Sprite).ToList();
        // A 12 by 12 grid size for the cannon.
        cannon.GridSize = new Vector2(12, 12);
        cannon.WallLayerMask = 1 << WallLayer;
        // 1 << 0 selects only the Default layer, which the ball prefab keeps.
        cannon.BallLayerMask = 1 << 0;
        cannon.HintParticle = Make.Add<ParticleSystem>(Make.Obj("HintParticle", go.transform));
        // Each cannon gets fresh info and statistics objects.
        cannon.Info = new CannonInfo();
        cannon.Statistics = new CannonStatistics();
        return cannon;
    }

    /// <summary>
    /// background1 to background5, as a new list on each call, so level and editor never share one.
    /// </summary>
    static List<Sprite> Backgrounds() => Enumerable.Range(1, 5).Select(i => Make.Sprite("background" + i)).ToList();

    // Sets the named field of target, as the Inspector would.
    static T Set<T>(object target, string field, T value)
    {
        // GetField(string) finds only public fields. A name with no such field gives null, and the
        // SetValue call then throws.
        target.GetType().GetField(field).SetValue(target, value);
        return value;
    }

    // Sets each named field of target to a new object made under parent with that name.
    static void Fields<T>(object target, Transform parent, Func<string, Transform, T> make, params string[] names)
    {
        // Each object is made under parent with the field's own name, in the order the names are
        // given.
        foreach (var n in names) Set(target, n, make(n, parent));
    }

    /// <summary>
    /// One builder serves both prefabs: load wires the click to LoadLevel, otherwise to SaveOk. A
    /// child label named "label" sits on the button.
    /// </summary>
    static GameObject SaveLoadButton(bool load)
    {
        var b = Make.Button(load ? "prefab_LoadLevelButton" : "prefab_SaveLevelButton", null, null);
        Make.Label("label", b.transform);
        var sl = Make.Add<ButtonSaveLoad>(b.gameObject);
        UnityEventTools.AddPersistentListener(b.onClick, load ? sl.LoadLevel : sl.SaveOk);
        return b.gameObject;
    }

    /// <summary>
    /// T must have a public field labelValue, or Set throws. The prefab is named after T's type
    /// name.
    /// </summary>
    static GameObject Bonus<T>() where T : Component
    {
        var go = Make.Obj(typeof(T).Name, null);
        var c = Make.Add<T>(go);
        Set(c, "labelValue", Make.WorldLabel("labelValue", go.transform));
        return go;
    }

    static GameObject BallPrefab()
    {
        var go = Make.Obj("Ball", null);
        go.tag = "Ball";
        var ball = Make.Add<Ball>(go);
        ball.Sprite = Make.Add<SpriteRenderer>(go);
        ball.Body = Make.Add<Rigidbody2D>(go);
        // Zero gravity, so the body moves only when code sets its velocity or position.
        ball.Body.gravityScale = 0;
        var col = Make.Add<CircleCollider2D>(go);
        col.radius = 24;
        col.isTrigger = true;
        // Child sprites start inactive unless active is passed. They go under the ball itself when
        // no parent is given.
        SpriteRenderer Child(string name, Transform parent = null, bool active = false)
        {
            var c = Make.Obj(name, parent ?? go.transform);
            c.SetActive(active);
            return Make.Add<SpriteRenderer>(c);
        }
        ball.BubbleSprite = Child("BubbleSprite");
        // Bubble is active but sits under the inactive BubbleSprite, so it shows only once
        // BubbleSprite is turned on.
        ball.Bubble = Child("Bubble", ball.BubbleSprite.transform, true);
        ball.BallEffect = Child("BallEffect");
        ball.ShiftColorSprite = Child("ShiftColorSprite", null, true).gameObject;
        ball.ShiftColorEffect = Child("ShiftColorEffect").gameObject;
        ball.LockedSprite = Child("LockedSprite", null, true).gameObject;
        ball.BallSelected = Child("BallSelected").gameObject;
        // These two children are made but not stored in any Ball field.
        Child("BallLocked", null, true);
        Child("BallShiftColor", null, true);
        // The fire effect and the debug match label both start inactive.
        ball.Fire = Make.Add<ParticleSystem>(Make.Obj("Fire", go.transform));
        ball.Fire.gameObject.SetActive(false);
        ball.labelDebugMatch = Make.WorldLabel("labelDebugMatch", go.transform);
        ball.labelDebugMatch.gameObject.SetActive(false);
        return go;
    }
}
