/*
 * Controller of the level editor scene, reached through the static instance by the palette, slot
 * and dialog scripts. At start it loads the remembered level or calls StartGrid(50) on a cleared
 * grid, then every frame polls keyboard shortcuts, copies checkbox states and the Cannon's
 * Statistics counts into its Info and Objectives, and refreshes labels. Saving goes through
 * SaveOk, which opens the slot picker while ActiveLevel is -1 and otherwise writes through
 * CannonSaveLoad; level stepping, play-testing and the star, move and background buttons build on
 * it.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class LevelEditor : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; BallEditor, ButtonSaveLoad and the slot dialogs read it, relying on Awake
    /// running before any Start in the scene.
    /// </summary>
    public static LevelEditor instance;

    [Header("Runtime")]
    public bool GridVisible = true;

    /// <summary>
    /// Becomes true after the first successful save and enables the Save As button in Update;
    /// nothing in this class sets it back to false.
    /// </summary>
    public bool Saved;

    [Header("Config")]
    public List<Sprite> Backgrounds;

    /// <summary>
    /// -1 means the level has no save slot yet, which makes SaveOk open the slot picker instead of
    /// writing.
    /// </summary>
    public int ActiveLevel = -1;

    /// <summary>
    /// Digits typed while a star label is in edit mode, collected in Update and parsed when Enter
    /// is pressed.
    /// </summary>
    public string EditingText = string.Empty;

    /// <summary>
    /// 1, 2 or 3 picks the star label that receives typed digits; -1 means none is being edited.
    /// </summary>
    public int EditingStar = -1;

    public Cannon Cannon;

    public Button btNew;
    public Button btSave;
    public Button btSaveAs;
    public Button btLoad;
    public TextMeshProUGUI labelLevel;
    public TextMeshProUGUI labelBalls;
    public TextMeshPro labelNugget;
    public TextMeshPro labelDiamond;
    public TextMeshPro labelCoin;
    public TextMeshPro labelPotOfGold;
    public Toggle ToggleClearAllBalls;
    public Toggle ToggleGridVisible;
    public Dialog formSave;
    public Dialog formLoad;
    public SpriteRenderer BackgroundSprite;
    public TextMeshProUGUI labelCurrentBackground;
    public TextMeshProUGUI labelMaxMovements;
    public Toggle cbAutoCalculateStars;
    public TextMeshProUGUI Star1Label;
    public TextMeshProUGUI Star2Label;
    public TextMeshProUGUI Star3Label;
    public TextMeshProUGUI labelAddLine;
    /// <summary>
    /// Palette selection written by BallEditor; this default makes the blue button start selected.
    /// </summary>
    public BallType ActiveOperation = BallType.Blue_Marble;
    public SpriteRenderer MarbleBlue;
    public SpriteRenderer MarbleGreen;
    public SpriteRenderer MarblePink;
    public SpriteRenderer MarbleRed;
    public  SpriteRenderer MarbleYellow;
    public Ball FocusedBall;

    public void Awake()
    {
        instance = this;
        // Points Cannon.instance at the inspector-assigned Cannon so Start and other scripts can
        // use either reference.
        Cannon.instance = Cannon;
        ToggleGridVisible.isOn = true;
    }

    // Start is called before the first frame update
    private void Start()
    {
        // Background is a 1-based index into Backgrounds, so values below 1 are raised before
        // indexing.
        if (Cannon.instance.Info.Background < 1)
        {
            Cannon.instance.Info.Background = 1;
        }
        BackgroundSprite.sprite = Backgrounds[Cannon.instance.Info.Background-1];
        
        Cannon.TestFromEditor = true;
        if (Main.main.player.SaveData.ActiveLevel >= 0)
        {
            // A failed load of the remembered slot falls back to a fresh grid.
            if (LoadLevel(Main.main.player.SaveData.ActiveLevel) == false)
            {
                CreateNewLevel();
            }

            // Stepping forward then back reapplies the loaded level's background and keeps the
            // index in range: background 3 of 5 goes to 4 then 3, while an out-of-range 7 goes to
            // 1 and then wraps to 5.
            NextBackground();
            PriorBackground();
        }
        else
        {
            CreateNewLevel();
        }

        // Invoked by name, so renaming StopPlayList only fails at run time, with Unity logging an
        // error, not at compile time.
        Invoke("StopPlayList", 2f);
    }

    public void StopPlayList()
    {
        MasterAudio.StopAllPlaylists();
    }

    private void CreateNewLevel()
    {
        Cannon.LimpaGrid();
        Cannon.StartGrid(50);
    }

    // Update is called once per frame
    private void Update()
    {
        // All three labels return to white each frame and only the one being edited is turned
        // yellow below.
        Star1Label.color = Color.white;
        Star2Label.color = Color.white;
        Star3Label.color = Color.white;
        if (EditingStar > 0)
        {
            switch (EditingStar)
            {
                case 1:
                    Star1Label.color = Color.yellow;
                    break;
                case 2:
                    Star2Label.color = Color.yellow;
                    break;
                case 3:
                    Star3Label.color = Color.yellow;
                    break;
            }

            // On Enter the typed text is parsed, with empty or unparsable text giving 0, and edit
            // mode ends.
            if (Input.GetKeyDown(KeyCode.Return))
            {
                switch (EditingStar)
                {
                    case 1:
                        // Typing a value for star 1 or 2 unticks auto-calculation so Update stops
                        // calling CalculateStars.
                        cbAutoCalculateStars.isOn = false;
                        int.TryParse(EditingText, out var _star1);
                        Cannon.Info.Star1 = _star1;
                        EditingText = string.Empty;
                        break;
                    case 2:
                        cbAutoCalculateStars.isOn = false;
                        int.TryParse(EditingText, out var _star2);
                        Cannon.Info.Star2 = _star2;
                        EditingText = string.Empty;
                        break;
                    case 3:
                        // Entering star 3 ticks auto-calculation and derives the others: 1234
                        // gives star 2 = round(1110.6) = 1111 and star 1 = round(987.2) = 987.
                        cbAutoCalculateStars.isOn = true;
                        int.TryParse(EditingText, out var _star3);
                        Cannon.Info.Star3 = _star3;
                        Cannon.Info.Star2 = Mathf.RoundToInt(_star3 * 0.9f);
                        Cannon.Info.Star1 = Mathf.RoundToInt(_star3 * 0.8f);
                        EditingText = string.Empty;
                        break;
                }

                EditingStar = -1;
            }
            else if (Input.inputString != string.Empty)
            {
                // inputString holds the characters typed this frame; text that parses as an
                // integer is appended, other keystrokes are ignored.
                if (int.TryParse(Input.inputString, out var _digit))
                    EditingText += _digit;
            }
        }

        btSaveAs.interactable = Saved;
        
        labelAddLine.text = Cannon.GridSize.y + " Lines\n+ADD LINE";
        // The checkbox drives Info every frame, so any code that loads a level must set the
        // checkbox from Info, as LoadLevel does, or the loaded value is overwritten.
        Cannon.instance.Info.AutoCalculateStars = cbAutoCalculateStars.isOn;
        Star1Label.text = Cannon.Info.Star1.ToString();
        Star2Label.text = Cannon.Info.Star2.ToString();
        Star3Label.text = Cannon.Info.Star3.ToString();
        if (Cannon.instance.Info.AutoCalculateStars)
        {
            Cannon.instance.Info.CalculateStars();
        }

        // Objectives are overwritten from Statistics every frame, so the level's targets always
        // equal the current counts and cannot be edited separately.
        Cannon.Objectives.Nugget = Cannon.Statistics.Nugget;
        Cannon.Objectives.Diamond = Cannon.Statistics.Diamond;
        Cannon.Objectives.Coin = Cannon.Statistics.Coin;
        Cannon.Objectives.PotOfGold = Cannon.Statistics.PotOfGold;
        Cannon.Objectives.ClearAllBalls = ToggleClearAllBalls.isOn;

        labelNugget.text = Cannon.Objectives.Nugget.ToString();
        labelDiamond.text = Cannon.Objectives.Diamond.ToString();
        labelCoin.text = Cannon.Objectives.Coin.ToString();
        labelPotOfGold.text = Cannon.Objectives.PotOfGold.ToString();


        // Shortcuts: G grid, [ and ] lines, arrow keys level, F and R Fill with false or true, F3
        // to F5 Fill with 3 to 5 then refresh available balls, M mirror, Delete focused ball.
        if (Input.GetKeyDown(KeyCode.G))
        {
            ToggleGridVisible.isOn = !ToggleGridVisible.isOn;
        }

        if (Input.GetKeyDown(KeyCode.LeftBracket))
        {
            RemoveLine();
        }

        if (Input.GetKeyDown(KeyCode.RightBracket))
        {
            AddLine();
        }
        
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            NextLevel();
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            PriorLevel();
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            Cannon.instance.Fill(false, -1);
        }

        if (Input.GetKeyDown(KeyCode.Delete))
        {
            Cannon.instance.DeleteBall(LevelEditor.instance.FocusedBall);
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            Cannon.instance.Fill(true,-1);
        }

        if (Input.GetKeyDown(KeyCode.F3))
        {
            Cannon.instance.Fill(true, 3);
            Cannon.instance.UpdateAvailableBalls();
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            Cannon.instance.Mirror();
        }

        if (Input.GetKeyDown(KeyCode.F4))
        {
            Cannon.instance.Fill(true, 4);
            Cannon.instance.UpdateAvailableBalls();
        }

        if (Input.GetKeyDown(KeyCode.F5))
        {
            Cannon.instance.Fill(true, 5);
            Cannon.instance.UpdateAvailableBalls();
        }

        // L and C act only while a ball has focus, toggling its Locked and ShiftColor flags.
        if (LevelEditor.instance.FocusedBall != null && Input.GetKeyDown(KeyCode.L))
        {
            LevelEditor.instance.FocusedBall.Locked = !LevelEditor.instance.FocusedBall.Locked;
        }

        if (LevelEditor.instance.FocusedBall != null && Input.GetKeyDown(KeyCode.C))
        {
            LevelEditor.instance.FocusedBall.ShiftColor = !LevelEditor.instance.FocusedBall.ShiftColor;
        }

        GridVisible = ToggleGridVisible.isOn;
        labelLevel.text = ActiveLevel != -1 ? "Level " + ActiveLevel : "NOT SAVED";
        labelCurrentBackground.text = Cannon.Info.Background.ToString();
        labelMaxMovements.text = Cannon.Info.MaxMovements.ToString();
        // Only a level with a slot is remembered, so the next Start can reopen it.
        if (ActiveLevel != -1)
            Main.main.player.SaveData.ActiveLevel = ActiveLevel;

        // Palette sprites for colors absent from AvailableBalls are dimmed to 20% alpha.
        MarbleBlue.color = Cannon.instance.AvailableBalls.Contains(BallType.Blue_Marble) ? Utils.ChangeAlpha(Color.white, 1f) : Utils.ChangeAlpha(Color.white, 0.2f);
        MarbleGreen.color = Cannon.instance.AvailableBalls.Contains(BallType.Green_Marble) ? Utils.ChangeAlpha(Color.white, 1f) : Utils.ChangeAlpha(Color.white, 0.2f);
        MarblePink.color = Cannon.instance.AvailableBalls.Contains(BallType.Pink_Marble) ? Utils.ChangeAlpha(Color.white, 1f) : Utils.ChangeAlpha(Color.white, 0.2f);
        MarbleRed.color = Cannon.instance.AvailableBalls.Contains(BallType.Red_Marble) ? Utils.ChangeAlpha(Color.white, 1f) : Utils.ChangeAlpha(Color.white, 0.2f);
        MarbleYellow.color = Cannon.instance.AvailableBalls.Contains(BallType.Yellow_Marble) ? Utils.ChangeAlpha(Color.white, 1f) : Utils.ChangeAlpha(Color.white, 0.2f);
        
        labelBalls.SetText("BALLS ({0})", Cannon.instance.AvailableBalls.Count);
    }

    public void New()
    {
        // Clearing the slot makes the next save open the slot picker instead of overwriting the
        // previous level.
        ActiveLevel = -1;
        CreateNewLevel();
        Cannon.instance.UpdateStatistics();
    }

    /// <summary>
    /// Returns false and leaves ActiveLevel unchanged when CannonSaveLoad.Load fails; on success
    /// the checkboxes are set from the loaded data before Update copies them back.
    /// </summary>
    public bool LoadLevel(int Level)
    {
        if (CannonSaveLoad.Load(Level))
        {
            ActiveLevel = Level;
            Cannon.GoToBottomWall();
            ToggleClearAllBalls.isOn = Cannon.Objectives.ClearAllBalls;
            Cannon.instance.UpdateStatistics();
            cbAutoCalculateStars.isOn = Cannon.instance.Info.AutoCalculateStars;
            return true;
        }

        return false;
    }

    public void Load()
    {
        Dialogs.ShowDialog(formLoad);
    }

    public void SaveAs()
    {
        Dialogs.ShowDialog(formSave);
    }

    public void SaveOk()
    {
        // Without a slot, the save dialog's buttons set ActiveLevel and call back here through
        // ButtonSaveLoad.SaveOk.
        if (ActiveLevel == -1)
        {
            Dialogs.ShowDialog(formSave);
            return;
        }

        CannonSaveLoad.instance.Save();
        Saved = true;
    }

    public void Play()
    {
        SaveOk();
        // An unsaved level stays in the editor while the slot picker is open.
        if (ActiveLevel == -1) return;
        Main.main.player.SaveData.ActiveLevel = ActiveLevel;
        Loading.instance.LoadLevel("level");
        Cannon.TestingFromEditor = true;
    }

    /// <summary>
    /// Wraps within 1 to Backgrounds.Count: with 5 backgrounds, 5 steps to 1.
    /// </summary>
    public void NextBackground()
    {
        Cannon.Info.Background++;
        if (Cannon.Info.Background > Backgrounds.Count)
        {
            Cannon.Info.Background = 1;
        }
        
        BackgroundSprite.sprite = Backgrounds[Cannon.Info.Background-1];
    }

    /// <summary>
    /// Going below 1 wraps to the last background, so 1 steps to Backgrounds.Count.
    /// </summary>
    public void PriorBackground()
    {
        Cannon.Info.Background--;
        if (Cannon.Info.Background < 1)
        {
            Cannon.Info.Background = Backgrounds.Count;
        }
        BackgroundSprite.sprite = Backgrounds[Cannon.Info.Background-1];
    }

    public void PlusMaxMoves()
    {
        // Holding Left Ctrl makes each click step by 10 instead of 1.
        Cannon.Info.MaxMovements += Input.GetKey(KeyCode.LeftControl) ? 10 : 1;
    }

    public void MinusMaxMoves()
    {
        // Clamped at 0, so 5 minus a Ctrl step of 10 gives 0.
        Cannon.Info.MaxMovements -= Input.GetKey(KeyCode.LeftControl) ? 10 : 1;
        if (Cannon.Info.MaxMovements < 0)
        {
            Cannon.Info.MaxMovements = 0;
        }
    }

    public void NextLevel()
    {
        // The current level is saved first; with ActiveLevel at -1 this opens the save dialog and
        // then tries slot 0, and a failed load keeps ActiveLevel as it was.
        SaveOk();
        if (CannonSaveLoad.Load(ActiveLevel + 1))
        {
            ActiveLevel += 1;
        }
        // Syncs the checkboxes to the loaded level's settings, since Update copies them back
        // every frame.
        cbAutoCalculateStars.isOn = Cannon.instance.Info.AutoCalculateStars;
        ToggleClearAllBalls.isOn = Cannon.Objectives.ClearAllBalls;
    }

    public void PriorLevel()
    {
        SaveOk();
        // Same as NextLevel toward lower slot numbers, with the checkboxes synced for the same
        // reason.
        if (CannonSaveLoad.Load(ActiveLevel - 1))
        {
            ActiveLevel -= 1;
        }
        cbAutoCalculateStars.isOn = Cannon.instance.Info.AutoCalculateStars;
        ToggleClearAllBalls.isOn = Cannon.Objectives.ClearAllBalls;
    }

    public void AddLine()
    {
        // Each press calls AddOneFreeLine twice, then recomputes missing balls, the top-wall
        // offset and the wall position, in that order.
        Cannon.instance.AddOneFreeLine();
        Cannon.instance.AddOneFreeLine();
        Cannon.instance.StartGridCreateMissingBalls();
        Cannon.instance.CalculateTopWallOffSetBase();
        Cannon.instance.GoToBottomWall();
    }

    public void RemoveLine()
    {
        // Two RemoveLastLine calls per press, followed by the same recalculation sequence as
        // AddLine.
        Cannon.instance.RemoveLastLine();
        Cannon.instance.RemoveLastLine();
        Cannon.instance.StartGridCreateMissingBalls();
        Cannon.instance.CalculateTopWallOffSetBase();
        Cannon.instance.GoToBottomWall();
    }

    /// <summary>
    /// Step size is 10 with Left Ctrl, 1 with Left Alt and 100 otherwise, Ctrl winning when both
    /// are held; manual edits untick auto-calculation.
    /// </summary>
    public void PlusStar1()
    {
        cbAutoCalculateStars.isOn = false;
        Cannon.Info.Star1 += Input.GetKey(KeyCode.LeftControl) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1 : 100;
    }

    public void MinusStar1()
    {
        cbAutoCalculateStars.isOn = false;
        // Clamped at 0, so 50 minus the default step of 100 gives 0.
        Cannon.Info.Star1 -= Input.GetKey(KeyCode.LeftControl) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1 : 100;
        if (Cannon.Info.Star1 < 0)
        {
            Cannon.Info.Star1 = 0;
        }
    }

    public void PlusStar2()
    {
        cbAutoCalculateStars.isOn = false;
        Cannon.Info.Star2 += Input.GetKey(KeyCode.LeftControl) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1 : 100;
    }

    public void MinusStar2()
    {
        cbAutoCalculateStars.isOn = false;
        Cannon.Info.Star2 -= Input.GetKey(KeyCode.LeftControl) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1 : 100;
        if (Cannon.Info.Star2 < 0)
        {
            Cannon.Info.Star2 = 0;
        }
    }

    /// <summary>
    /// Star 3 edits leave auto-calculation as it is, so with it ticked Update still calls
    /// CalculateStars each frame.
    /// </summary>
    public void PlusStar3()
    {
        Cannon.Info.Star3 += Input.GetKey(KeyCode.LeftControl) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1 : 100;
    }

    public void MinusStar3()
    {
        Cannon.Info.Star3 -= Input.GetKey(KeyCode.LeftControl) ? 10 : Input.GetKey(KeyCode.LeftAlt) ? 1 : 100;
        if (Cannon.Info.Star3 < 0)
        {
            Cannon.Info.Star3 = 0;
        }
    }

    /// <summary>
    /// Called by the star labels; the chosen label then turns yellow and collects typed digits
    /// until Enter.
    /// </summary>
    public void SetEditingStart(int _Star)
    {
        EditingStar = _Star;
    }
}
