/*
 * Runs one play session of a level, from intro to result. Awake registers the static instances,
 * picks a background and lowers the cannon and pots by 250 units. Start loads the level and may
 * scroll the top wall before calling StartLevelNow, whose intro animation is the only place that
 * sets Status to Playing. While Playing, FixedUpdate refreshes counters and goal toggles and
 * offers tutorials, while Update waits on a finished or out-of-moves board before showing the
 * result dialogs. BackToEditor banks the session scores, advances and saves, and reloads the main
 * menu; ShowCombo is a separate popup for combo counts.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Level : MonoBehaviour
{
    [Header("Config")]

    public Cannon Cannon;
    public List<Sprite> Backgrounds;
    public Dialog formMenu;
    public TextMeshProUGUI labelLevel;
    public TextMeshProUGUI labelDiamond;
    public TextMeshProUGUI labelNugget;
    public TextMeshProUGUI labelMovements;
    public SpriteRenderer BackgroundSprite;
    public Image NuggetSprite;
    public Image DiamondSprite;
    public CanvasGroup LevelInterface;
    public formLevelCompleted formLevelCompleted;
    public Dialog formOutOfMoves;
    public RectTransform btBackToEditor;
    public TextMeshProUGUI labelLevelStart;
    public GameObject Caldeiroes;
    public formTutorial formTutorial;
    public RectTransform LevelCanvas;
    public Canvas CanvasFront;

    [Header("Goals")]

    public GridLayoutGroup GoalsGroup;
    public Toggle Nugget;
    public Toggle Nugget_Diamond;
    public Toggle Diamond;
    public Toggle Coin;
    public Toggle PotOfGold;
    public TextMeshProUGUI labelNuggetGoal;
    public TextMeshProUGUI labelNuggetDiamondGoal;
    public TextMeshProUGUI labelDiamondGoal;
    public TextMeshProUGUI labelCoinGoal;
    public TextMeshProUGUI labelPotOfGoldGoal;
    public Toggle ClearAll;
    public RectTransform Hits;
    public TextMeshProUGUI HitsLabel;

    [Header("Runtime")]

    public static Level instance;

    /// <summary>
    /// Starting from Start until the intro finishes, then Playing; Update moves it to Completed or
    /// Failed, and each per-frame check here runs only while it is Playing.
    /// </summary>
    public LevelStatus Status;

    /// <summary>
    /// Seconds spent Playing with Completed() true. It is never reset here, so the 1.5 second
    /// threshold may be reached over several separate spells.
    /// </summary>
    float CompletedTickCount;

    /// <summary>
    /// Seconds spent Playing with no moves left. It accumulates the same way and is not reset here.
    /// </summary>
    public float FailedTickCount;

    /// <summary>
    /// Physics time since the last tutorial pass. It only grows while all gating conditions in
    /// CheckTutorials hold.
    /// </summary>
    float DialogTickCount;

    void Awake()
    {
        instance = this;

        // Cannon.instance is read by CheckTutorials, so it is set here before any physics step can
        // run.
        Cannon.instance = Cannon;
        Main.main.ReturningFromGame = true;

        Hits.gameObject.SetActive(false);

        // The back-to-editor button is visible only when the cannon reports it is being tested
        // from the editor.
        btBackToEditor.gameObject.SetActive(Cannon.TestingFromEditor);

        //Seleção dos backgrounds
        int i = Main.main.player.SaveData.ActiveLevel;
        // Wraps the level number into 1..5 for levels of 1 or more, cycling through the first five
        // backgrounds. For example, level 7 becomes 2 and uses Backgrounds[1], and level 10
        // becomes 5 and uses Backgrounds[4].
        while (i>5)
        {
            i = i - 5;
        }
        BackgroundSprite.sprite = Backgrounds[i - 1];

        // Both start 250 units low. StartLevelNow raises the pots by 250 relative, and completion
        // lowers both again by 250.
        Cannon.transform.Translate(0, -250, 0);
        Caldeiroes.transform.Translate(0, -250, 0);
    }

    // Use this for initialization
    public void Start ()
    {
        // Loads the level data before anything below reads the cannon's balls, objectives or top
        // wall.
        CannonSaveLoad.Load(Main.main.player.SaveData.ActiveLevel);

        LevelInterface.alpha = 0;
        // The interface stays invisible for one second, then fades in over two.
        LevelInterface.DOFade(1, 2).SetDelay(1);

        // TextMeshPro formats the localized "level" term with the level number as its argument.
        labelLevel.SetText(LocalizationManager.GetTermTranslation("level"), Main.main.player.SaveData.ActiveLevel);

        // Clears the session statistics, which the labels, goals and Completed() all read.
        Cannon.Statistics.Clear();

        Cannon.StartTopWallPosition();

        Main.main.FadeOutBlack(null);

        Status = LevelStatus.Starting;

        Cannon.GoToTopWall();

        Cannon.UpdateTopWallPosition();

        // The last-active-ball coroutine is started only outside the level editor.
        if (!Cannon.LevelEditor)
            Cannon.StartCoroutine(Cannon.CheckLastActiveBall());

        // When the last active ball is below y = -100, TopWallOffset is tweened to MinOffSet()
        // over two seconds after a one second delay. The wall position is refreshed every tween
        // update, and StartLevelNow runs only when the scroll ends; otherwise it runs at once.
        if (Cannon.LastActiveBall.transform.position.y < -100)
            DOTween.To(() => Cannon.TopWallOffset, x => Cannon.TopWallOffset = x, Cannon.MinOffSet(), 2).SetEase(Ease.InOutSine).SetDelay(1).OnUpdate(() => { Cannon.UpdateTopWallPosition(); }).OnComplete(StartLevelNow);
        else
            StartLevelNow();
    }

    public void OnDisable()
    {
        instance = null;
        // Kills every DOTween tween, not just this level's. Pending OnComplete callbacks, such as
        // the one that sets Status to Playing, never run after this.
        DOTween.KillAll();
    }

    public void FixedUpdate()
    {
        // Tutorials are checked every physics step, so their timer advances by fixedDeltaTime.
        CheckTutorials();

        if (!Loading.instance.LoadingNow)
        {
            // The counters show the saved total plus the unsaved session score. BackToEditor
            // zeroes the session part after banking it so the total is not counted twice.
            labelDiamond.text = (Main.main.player.SaveData.Diamond + Cannon.Statistics.DiamondScore).ToString();
            labelNugget.text = (Main.main.player.SaveData.Gold + Cannon.Statistics.NuggetScore).ToString();

            // Shows the moves left. It reaches zero or below once Movements meets MaxMovements,
            // which Update treats as failure outside Standard mode.
            labelMovements.text = (Cannon.Info.MaxMovements - Cannon.Statistics.Movements).ToString();

            // Each goal label reads "collected/required" through TextMeshPro's own {0}/{1}
            // formatting.
            labelNuggetGoal.SetText("{0}/{1}", Cannon.Statistics.Nugget, Cannon.Objectives.Nugget);
            labelNuggetDiamondGoal.SetText("{0}/{1}", Cannon.Statistics.NuggetDiamond, Cannon.Objectives.NuggetDiamond);
            labelDiamondGoal.SetText("{0}/{1}", Cannon.Statistics.Diamond, Cannon.Objectives.Diamond);
            labelCoinGoal.SetText("{0}/{1}", Cannon.Statistics.Coin, Cannon.Objectives.Coin);
            labelPotOfGoldGoal.SetText("{0}/{1}", Cannon.Statistics.PotOfGold, Cannon.Objectives.PotOfGold);

            // A toggle is on once its count reaches the objective. An objective of 0 is met from
            // the start, but its row is hidden below.
            Nugget.isOn = Cannon.Statistics.Nugget >= Cannon.Objectives.Nugget;
            Nugget_Diamond.isOn = Cannon.Statistics.NuggetDiamond >= Cannon.Objectives.NuggetDiamond;
            Diamond.isOn = Cannon.Statistics.Diamond >= Cannon.Objectives.Diamond;
            Coin.isOn = Cannon.Statistics.Coin >= Cannon.Objectives.Coin;
            PotOfGold.isOn = Cannon.Statistics.PotOfGold >= Cannon.Objectives.PotOfGold;
            // This mirrors the ball-count condition in Completed().
            ClearAll.isOn = Cannon.Balls.Count <= 2;

            // A goal row is shown only when its objective is above zero, and the clear-all row
            // only when ClearAllBalls is set.
            Nugget.transform.parent.gameObject.SetActive(Cannon.Objectives.Nugget > 0);
            Nugget_Diamond.transform.parent.gameObject.SetActive(Cannon.Objectives.NuggetDiamond > 0);
            Diamond.transform.parent.gameObject.SetActive(Cannon.Objectives.Diamond > 0);
            Coin.transform.parent.gameObject.SetActive(Cannon.Objectives.Coin > 0);
            PotOfGold.transform.parent.gameObject.SetActive(Cannon.Objectives.PotOfGold > 0);
            ClearAll.transform.parent.gameObject.SetActive(Cannon.Objectives.ClearAllBalls);

            // Counts the goal rows currently shown, from 0 to 6.
            int Count = (Nugget.transform.parent.gameObject.activeSelf ? 1 : 0) + (Nugget_Diamond.transform.parent.gameObject.activeSelf ? 1 : 0) + (Diamond.transform.parent.gameObject.activeSelf ? 1 : 0) + (Coin.transform.parent.gameObject.activeSelf ? 1 : 0) + (PotOfGold.transform.parent.gameObject.activeSelf ? 1 : 0) + (ClearAll.transform.parent.gameObject.activeSelf ? 1 : 0);

            // Cells are 77 wide. Up to three visible goals get 54-high cells and more get 40, so
            // for example Nugget, Diamond and ClearAll give 54, and adding Coin gives 40.
            GoalsGroup.cellSize = new Vector2(77, Count<=3 ? 54:40);
        }
    }
	
	// Update is called once per frame
	void Update ()
    { 
        // The board must stay completed for a cumulative 1.5 seconds before the level ends.
        if (Status == LevelStatus.Playing && Completed())
        {
            CompletedTickCount += Time.deltaTime;

            if (CompletedTickCount> 1.5f)
            {
                // Leaving Playing stops this check and the failure check below. Because this block
                // runs first, completion wins if both conditions hold in the same frame.
                Status = LevelStatus.Completed;
                LevelInterface.DOFade(0, 2);
                // The cannon and pots sink 250 units relative to where they are, mirroring the
                // Awake offset, while the interface fades out.
                Cannon.transform.DOLocalMove(new Vector3(0, -250, 0), 2).SetRelative().SetEase(Ease.InOutBack); 
                Caldeiroes.transform.DOLocalMoveY(-250, 2).SetRelative().SetEase(Ease.InOutBack);
                formLevelCompleted.Show();                
            }
        }

        // Running out of moves fails the level only in game modes other than Standard, and only
        // after two seconds of Playing with none left.
        if (Status == LevelStatus.Playing && (Main.main.player.SaveData.GameMode!=GameMode.Standard) && (Cannon.Info.MaxMovements - Cannon.Statistics.Movements <= 0))
        {
            FailedTickCount += Time.deltaTime;
            if (FailedTickCount > 2)
            {                
                Status = LevelStatus.Failed;
                Dialogs.ShowDialog(formOutOfMoves);
            }            
        }
    }

    /// <summary>
    /// Completion needs every collected count to reach its objective, so objectives of 0 are met
    /// trivially, and at most two balls left in Cannon.Balls.
    /// </summary>
    public bool Completed()
    {
        return (Cannon.Statistics.Nugget >= Cannon.Objectives.Nugget && Cannon.Statistics.NuggetDiamond >= Cannon.Objectives.NuggetDiamond && Cannon.Statistics.Diamond >= Cannon.Objectives.Diamond && Cannon.Statistics.Coin >= Cannon.Objectives.Coin && Cannon.Statistics.PotOfGold >= Cannon.Objectives.PotOfGold && Cannon.Balls.Count <= 2); // Basta RESTAR UM BALL
    }

    public void BackToEditor()
    {
        // When the cannon reports a test from the editor, the level editor is reloaded and nothing
        // is saved.
        if (Cannon.TestFromEditor)
            Loading.instance.LoadLevel("leveleditor");
        else
        {
            // The float session scores are truncated to int as they are added to the saved totals.
            Main.main.player.SaveData.Diamond += (int)Cannon.Statistics.DiamondScore;
            Main.main.player.SaveData.Gold += (int)Cannon.Statistics.NuggetScore;

            // Records this attempt's moves, pops and time on the active level's entry and marks it
            // completed.
            LevelInfo Level = Main.main.player.SaveData.getLevelInfo(Main.main.player.SaveData.ActiveLevel);
            Level.Moves = Cannon.Statistics.Movements;
            Level.Pops = (int)Cannon.Statistics.Pops;
            Level.Time = Cannon.Statistics.LevelTime;
            Level.Completed = true;

            // Zeroed after banking so the FixedUpdate labels, which add these to the saved totals,
            // do not show them twice.
            Cannon.Statistics.DiamondScore = 0;
            Cannon.Statistics.NuggetScore = 0;

            Main.main.player.NextLevel();

            // Saving after NextLevel means whatever NextLevel changes is stored with the banked
            // scores.
            Main.main.Save();

            // The flag is set before the main menu loads so that scene can read it.
            MainMenu.AutoPlay = true;
            Loading.instance.LoadLevel("mainmenu");
        }
    }

    public void Menu()
    {
        Dialogs.ShowDialog(formMenu);
    }

    public void StartLevelNow()
    {
        // The cannon moves to a fixed local position over two seconds, while the pots rise 250
        // units relative to undo the Awake offset.
        Cannon.transform.DOLocalMove(new Vector3(0, -327, 50), 2).SetEase(Ease.InOutBack);

        Caldeiroes.transform.DOLocalMoveY(250, 2).SetRelative().SetEase(Ease.InOutBack);

        // The localized "levelstart" term is formatted with the level number as {0} and a line
        // break as {1}.
        labelLevelStart.text = string.Format(LocalizationManager.GetTermTranslation("levelstart"), Main.main.player.SaveData.ActiveLevel, "\n");
        labelLevelStart.gameObject.SetActive(true);
        // Resets the scale and position left by any earlier run before dropping the label from y =
        // 450 to y = 46 over 1.5 seconds.
        labelLevelStart.transform.localScale = Vector3.one;
        labelLevelStart.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 450);

        labelLevelStart.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, 46), 1.5f).SetEase(Ease.OutBack);
        // The shrink starts two seconds in and lasts one, so gameplay checks begin about three
        // seconds after this call. The label is hidden at the same moment Status becomes Playing.
        labelLevelStart.transform.DOScale(Vector3.zero, 1).SetEase(Ease.InBack).SetDelay(2).OnComplete(() => { Status = LevelStatus.Playing; labelLevelStart.gameObject.SetActive(false); });

        // The level is marked as played as soon as the intro starts.
        Main.main.player.SaveData.getLevelInfo(Main.main.player.SaveData.ActiveLevel).Played = true;
    }

    void CheckTutorials()
    {
        // The timer advances only while Playing with no modal dialogs open, no hint cooldown left
        // on the cannon, and ShowHelp set. It is not reset when these conditions fail.
        if (Status == LevelStatus.Playing && Dialogs.Modals.Count == 0 && Cannon.instance.DontCheckHintTickCount <= 0 && Main.main.SaveData.ShowHelp)
        {
            DialogTickCount += Time.fixedDeltaTime;

            // Every two seconds of qualifying time, every tutorial rule below is tried in the same
            // pass.
            if (DialogTickCount >= 2)
            {
                DialogTickCount = 0;
                // CheckTutorial is the last test in each condition, so a tag is recorded only when
                // every other condition holds. Each tutorial can then be shown once per set of
                // save data.
                if (Main.main.player.SaveData.ActiveLevel == 1 && CheckTutorial("tutorial1"))
                {
                    // The first callback moves the cannon and its two loaded balls onto the UI
                    // layer, and the second puts them back on Default.
                    formTutorial.Show("tutorial1", 150, "ArrowCannon", () =>
                    {
                        Cannon.instance.gameObject.layer = LayerMask.NameToLayer("UI");
                        Cannon.instance.Ball.gameObject.layer = LayerMask.NameToLayer("UI");
                        Cannon.instance.Ball2.gameObject.layer = LayerMask.NameToLayer("UI");
                    }
                    , () =>
                    {
                        Cannon.instance.gameObject.layer = LayerMask.NameToLayer("Default");
                        Cannon.instance.Ball.gameObject.layer = LayerMask.NameToLayer("Default");
                        Cannon.instance.Ball2.gameObject.layer = LayerMask.NameToLayer("Default");
                    });
                }

                // The moves tutorial needs three moves made and a non-Standard mode, the only
                // modes where moves can run out.
                if (Main.main.player.SaveData.ActiveLevel == 1 && Cannon.instance.Statistics.Movements >= 3 && Main.main.player.SaveData.GameMode != GameMode.Standard && CheckTutorial("tutorial2"))
                {
                    formTutorial.Show("tutorial2", 150, "ArrowMovements", () =>
                    {
                        // Lifts the moves counter's parent onto the front canvas while the
                        // tutorial shows. Closing it moves the parent back under LevelCanvas as
                        // its first child.
                        labelMovements.transform.parent.transform.SetParent(CanvasFront.transform);
                    },
                    () =>
                    {
                        labelMovements.transform.parent.transform.SetParent(LevelCanvas.transform);
                        labelMovements.transform.parent.transform.SetAsFirstSibling();
                    });
                }

                if (Main.main.player.SaveData.ActiveLevel == 1 && Cannon.instance.Statistics.Movements >= 5 && CheckTutorial("tutorial3"))
                {
                    formTutorial.Show("tutorial3", 150, "ArrowGoals", () =>
                    {
                        // Lifts the goals panel to the front canvas the same way, restoring it as
                        // LevelCanvas's first child afterwards.
                        GoalsGroup.transform.parent.SetParent(CanvasFront.transform);
                    },
                    () =>
                    {
                        GoalsGroup.transform.parent.SetParent(LevelCanvas.transform);
                        GoalsGroup.transform.parent.SetAsFirstSibling();
                    });
                }

                // Shown only when both loaded balls exist and differ in type, after at least three
                // moves.
                if (Main.main.player.SaveData.ActiveLevel == 2 && Cannon.instance.Statistics.Movements >= 3 && Cannon.instance.Ball != null && Cannon.instance.Ball2 != null && Cannon.instance.Ball.Tipo != Cannon.instance.Ball2.Tipo && CheckTutorial("tutorial4"))
                {
                    formTutorial.Show("tutorial4", 150, "ArrowBall2", () =>
                    {
                        Cannon.instance.gameObject.layer = LayerMask.NameToLayer("UI");
                        Cannon.instance.Ball.gameObject.layer = LayerMask.NameToLayer("UI");
                        Cannon.instance.Ball2.gameObject.layer = LayerMask.NameToLayer("UI");
                    }
                    , () =>
                    {
                        Cannon.instance.gameObject.layer = LayerMask.NameToLayer("Default");
                        Cannon.instance.Ball.gameObject.layer = LayerMask.NameToLayer("Default");
                        Cannon.instance.Ball2.gameObject.layer = LayerMask.NameToLayer("Default");
                    });
                }

                if (Main.main.player.SaveData.ActiveLevel == 4 && Cannon.instance.Statistics.Movements >= 1 && CheckTutorial("tutorial5"))
                {
                    // Only the DiamondBall's "BubbleSprite" child and that child's first child
                    // change layer.
                    formTutorial.Show("tutorial5", -115, string.Empty, () =>
                    {
                        Cannon.instance.DiamondBall.transform.Find("BubbleSprite").gameObject.layer = LayerMask.NameToLayer("UI");
                        Cannon.instance.DiamondBall.transform.Find("BubbleSprite").transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("UI");
                    }
                    , () =>
                    {
                        Cannon.instance.DiamondBall.transform.Find("BubbleSprite").gameObject.layer = LayerMask.NameToLayer("Default");
                        Cannon.instance.DiamondBall.transform.Find("BubbleSprite").transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("Default");
                    });
                }

                if (Main.main.player.SaveData.ActiveLevel == 6 && CheckTutorial("tutorial6"))
                {
                    formTutorial.Show("tutorial6", -180, string.Empty, () =>
                    {
                        // For each ball in Whells, the ball and the neighbours that
                        // PegaBolasAoLado returns for any type are moved to the UI layer. The list
                        // is cleared before each call so it holds only the current ball's
                        // neighbours.
                        List<Ball> NeighBalls = new List<Ball>();

                        foreach (Ball Ball in Cannon.instance.Whells)
                        {
                            NeighBalls.Clear();
                            Ball.transform.gameObject.layer = LayerMask.NameToLayer("UI");
                            Ball.PegaBolasAoLado(ref NeighBalls, BallType.AnyType);
                            foreach (Ball NeighBall in NeighBalls)
                                NeighBall.transform.gameObject.layer = LayerMask.NameToLayer("UI");
                        }
                    }
                    , () =>
                    {
                        // This mirrors the show callback, returning the same set of balls to
                        // Default as long as the neighbours have not changed meanwhile.
                        List<Ball> NeighBalls = new List<Ball>();

                        foreach (Ball Ball in Cannon.instance.Whells)
                        {
                            NeighBalls.Clear();
                            Ball.transform.gameObject.layer = LayerMask.NameToLayer("Default");
                            Ball.PegaBolasAoLado(ref NeighBalls, BallType.AnyType);
                            foreach (Ball NeighBall in NeighBalls)
                                NeighBall.transform.gameObject.layer = LayerMask.NameToLayer("Default");
                        }
                    });
                }

                if (Main.main.player.SaveData.ActiveLevel == 7 && Cannon.instance.Statistics.Movements >= 1 && CheckTutorial("tutorial7"))
                {
                    formTutorial.Show("tutorial7", -150, string.Empty, () =>
                    {
                        // Only balls of type Ice are highlighted. The tutorials for levels 9, 11,
                        // 16 and 10 follow the same pattern for Iron, Stone, Powder_Barrel and
                        // Bubble balls.
                        foreach (Ball Ball in Cannon.instance.Balls)
                        { 
                            if (Ball.Tipo == BallType.Ice)
                                Ball.transform.gameObject.layer = LayerMask.NameToLayer("UI");
                        }
                    }
                    , () =>
                    {
                        foreach (Ball Ball in Cannon.instance.Balls)
                        {
                            if (Ball.Tipo == BallType.Ice)
                                Ball.transform.gameObject.layer = LayerMask.NameToLayer("Default");
                        }
                    });
                }

                if (Main.main.player.SaveData.ActiveLevel == 9 && CheckTutorial("tutorial8"))
                {
                    formTutorial.Show("tutorial8", -150, string.Empty, () =>
                    {
                        foreach (Ball Ball in Cannon.instance.Balls)
                        {
                            if (Ball.Tipo == BallType.Iron)
                                Ball.transform.gameObject.layer = LayerMask.NameToLayer("UI");
                        }
                    }
                    , () =>
                    {
                        foreach (Ball Ball in Cannon.instance.Balls)
                        {
                            if (Ball.Tipo == BallType.Iron)
                                Ball.transform.gameObject.layer = LayerMask.NameToLayer("Default");
                        }
                    });
                }

                if (Main.main.player.SaveData.ActiveLevel == 11 && CheckTutorial("tutorial9"))
                {
                    formTutorial.Show("tutorial9", -150, string.Empty, () =>
                    {
                        foreach (Ball Ball in Cannon.instance.Balls)
                        {
                            if (Ball.Tipo == BallType.Stone)
                                Ball.transform.gameObject.layer = LayerMask.NameToLayer("UI");
                        }
                    }
                    , () =>
                    {
                        foreach (Ball Ball in Cannon.instance.Balls)
                        {
                            if (Ball.Tipo == BallType.Stone)
                                Ball.transform.gameObject.layer = LayerMask.NameToLayer("Default");
                        }
                    });
                }

                if (Main.main.player.SaveData.ActiveLevel == 14 && CheckTutorial("tutorial10"))
                {
                    formTutorial.Show("tutorial10", -150, string.Empty, () =>
                    {
                        foreach (Ball Ball in Cannon.instance.Balls)
                        {
                            // Locked balls are highlighted together with their "BallLocked" child.
                            if (Ball.Locked)
                            {
                                Ball.transform.gameObject.layer = LayerMask.NameToLayer("UI");
                                Ball.transform.FindChild("BallLocked").gameObject.layer = LayerMask.NameToLayer("UI");
                            }
                        }

                    }
                    , () =>
                    {
                        foreach (Ball Ball in Cannon.instance.Balls)
                        {
                            if (Ball.Locked)
                            {
                                Ball.transform.gameObject.layer = LayerMask.NameToLayer("Default");
                                Ball.transform.FindChild("BallLocked").gameObject.layer = LayerMask.NameToLayer("Default");
                            }
                        }
                    });
                }

                if (Main.main.player.SaveData.ActiveLevel == 16 && CheckTutorial("tutorial11"))
                {
                    formTutorial.Show("tutorial11", -150, string.Empty, () =>
                    {
                        foreach (Ball Ball in Cannon.instance.Balls)
                        {
                            if (Ball.Tipo == BallType.Powder_Barrel)
                                Ball.transform.gameObject.layer = LayerMask.NameToLayer("UI");
                        }

                    }
                    , () =>
                    {
                        foreach (Ball Ball in Cannon.instance.Balls)
                        {
                            if (Ball.Tipo == BallType.Powder_Barrel)
                                Ball.transform.gameObject.layer = LayerMask.NameToLayer("Default");
                        }
                    });
                }

                if (Main.main.player.SaveData.ActiveLevel == 10 && CheckTutorial("tutorial12"))
                {
                    formTutorial.Show("tutorial12", -150, string.Empty, () =>
                    {
                        foreach (Ball Ball in Cannon.instance.Balls)
                        {
                            if (Ball.Tipo == BallType.Bubble)
                                Ball.transform.gameObject.layer = LayerMask.NameToLayer("UI");
                        }

                    }
                    , () =>
                    {
                        foreach (Ball Ball in Cannon.instance.Balls)
                        {
                            if (Ball.Tipo == BallType.Bubble)
                                Ball.transform.gameObject.layer = LayerMask.NameToLayer("Default");
                        }
                    });
                }

                if (Main.main.player.SaveData.ActiveLevel == 26 && CheckTutorial("tutorial13"))
                {
                    formTutorial.Show("tutorial13", -150, string.Empty, () =>
                    {
                        foreach (Ball Ball in Cannon.instance.Balls)
                        {
                            // Balls with ShiftColor set are highlighted together with their
                            // "BallShiftColor" child.
                            if (Ball.ShiftColor)
                            {
                                Ball.transform.gameObject.layer = LayerMask.NameToLayer("UI");
                                Ball.transform.FindChild("BallShiftColor").gameObject.layer = LayerMask.NameToLayer("UI");
                            }
                        }

                    }
                    , () =>
                    {
                        foreach (Ball Ball in Cannon.instance.Balls)
                        {
                            if (Ball.ShiftColor)
                            {
                                Ball.transform.gameObject.layer = LayerMask.NameToLayer("Default");
                                Ball.transform.FindChild("BallShiftColor").gameObject.layer = LayerMask.NameToLayer("Default");
                            }
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// Records the tag in the save data's Tutorials and returns true on its first call, then false
    /// for every later call with that tag. The tag is marked as seen before the tutorial is
    /// actually shown.
    /// </summary>
    public bool CheckTutorial(string _Tag)
    {
        if (!Main.main.player.SaveData.Tutorials.Contains(_Tag))
        {
            Main.main.player.SaveData.Tutorials.Add(_Tag);
            return true;
        }
        else
            return false;
    }

    internal void ShowCombo(int combo)
    {
        // Completes, rather than just stopping, any running combo tweens on Hits. Their
        // OnComplete, which hides Hits, therefore runs before the object is re-activated on the
        // next line.
        DOTween.Kill(Hits.transform, true);

        Hits.gameObject.SetActive(true);
        Hits.transform.localScale = Vector3.zero;
        // The localized "hits" term is formatted with the combo count.
        HitsLabel.SetText(LocalizationManager.GetTermTranslation("hits"), combo);

        Hits.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        // The popup grows in over 0.5 seconds, waits, then shrinks from 1.5 to 2 seconds and is
        // deactivated at the end. A new combo during that window restarts the sequence.
        Hits.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).SetDelay(1.5f).OnComplete(() => { Hits.gameObject.SetActive(false); });
    }
}
