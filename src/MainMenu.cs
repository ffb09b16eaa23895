/*
 * Runs the main menu scene. Awake records the static instance, gathers the scene's Smoke objects,
 * sets up the level-editor button and version label from MainConfig, and builds the level buttons.
 * Start makes sure there is an active player, or opens the create-player dialog when none exist.
 * It then plays the menu sounds, fades in from black and starts one bird flight. Button handlers
 * open dialogs through Dialogs.ShowDialog or load scenes through Loading.instance. FixedUpdate
 * keeps the welcome text current.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class MainMenu : MonoBehaviour
{
    [Header("Config")]
    public TextMeshProUGUI edWelcome;

    public GameObject formCreatePlayer;
    public formError formError;
    public GameObject formPlayers;
    public GameObject formMapLevels;
    public Dialog formMenu;
    public Dialog formExtras;
    public RectTransform btLevelEditor;
    /// <summary>
    /// Set elsewhere and used once: Start clears it and calls Play.
    /// </summary>
    public static bool AutoPlay = false;
    public SkeletonAnimation FirstLady;
    public SkeletonAnimation Mayor;
    public TextMeshProUGUI labelVersion;
    public List<Bird> BirdList = new List<Bird>();
    [Header("Runtime")]
    public List<Smoke> SmokeList = new List<Smoke>();
    public static MainMenu instance = null;

    void Awake()
    {
        SmokeList.AddRange(FindObjectsOfType<Smoke>());
        instance = this;
        btLevelEditor.gameObject.SetActive(Main.main.MainConfig.LevelEditor);
        labelVersion.text = string.Format("Build {0} - Version {1}", Main.VersionDate, Main.Version);
        labelVersion.gameObject.SetActive(Main.main.MainConfig.CheatMode);
        formMapLevels.GetComponent<formMapLevels>().CreateLevelButtons();
    }

    public void OnDisable()
    {
        MasterAudio.StopAllOfSound("MapAmbience");
    }

    void Start()
    {
        if (Main.main.player != null)
        {

            // The editor placeholder name is cleared so that the check below treats this player as
            // nameless.
            if (Main.main.player.SaveData.Name == "Player(Editor)")
                Main.main.player.SaveData.Name = string.Empty;
        }

        Loading.LasttLevelLoaded = "mainmenu";
        // When the index is -1, the second test is skipped, because Main.main.player would be
        // null. A nameless player with others in the list just selects the first one.
        if ((Main.main.SaveData.ActivePlayerIndex == -1) || (Main.main.player.SaveData.Name == string.Empty))
        {
            if (Main.main.SaveData.playerList.Count == 0)
            {
                // Blocks UI input for 5 seconds while the create-player dialog is shown.
                Main.main.SetBlockedUITickCount(5);
                Dialogs.ShowDialog(formCreatePlayer.GetComponent<Dialog>(), 1.5f, ShowEffect.Move);
            }
            else
                Main.main.SaveData.ActivePlayerIndex = 0;
        }

        MasterAudio.PlaySound("sfx_menu_in", 1f, null, 1.5f);
        // This only raises the block, so a 5-second block set above still applies.
        Main.main.SetBlockedUITickCount(3);
        if (AutoPlay)
        {
            AutoPlay = false;
            Play();
        }
        Main.main.FadeOutBlack();

        MasterAudio.PlaySound("MapAmbience", 1,null,0);

        StartCoroutine(Smoke.DisableSmokeEffect());
        NextBird();
    }

    public void ChangePlayer()
    {
        Dialogs.ShowDialog(formPlayers, 0, ShowEffect.Move);
    }

    public void Quit()
    {
        Dialogs.ShowDialog(Main.main.formQuitGame, 0, ShowEffect.Move);
    }

    public void Options()
    {
        Dialogs.ShowDialog(Main.main.formOptions, 0, ShowEffect.Move);
    }

    public void Play()
    {
        MapMainMenuControl.instance.ShowStore(false,0.4f);
    }

    public void StartGame()
    {
        // Starts at the highest unlocked level and saves before the level scene loads.
        Main.main.player.SaveData.ActiveLevel = Main.main.player.SaveData.UnlockedLevel;
        Main.main.ReturningFromGame = true;
        Main.main.Save();
        Loading.instance.LoadLevel("level");
    }

    public void SelectLevels()
    {
        Dialogs.ShowDialog(formMapLevels, 0, ShowEffect.Fade);
    }

    /// <summary>
    /// Saves first, then closes every dialog and returns to the map's main menu view.
    /// </summary>
    public void BackToMainMenu()
    {
        Main.main.Save();
        Dialogs.CloseAllDialogs();
        MapMainMenuControl.instance.ShowMainMenu(false);
    }

    public void Menu()
    {
        Dialogs.ShowDialog(formMenu, 0, ShowEffect.Move);
    }

    public void LevelEditor()
    {
        Loading.instance.LoadLevel("leveleditor");
    }

    void FixedUpdate()
    {
        if (Main.main.player != null)
        {
            // The localized "welcome" term is a format string with the player name in {0}. It is
            // refreshed every fixed step, so a player or language change shows up.
            edWelcome.text = string.Format(LocalizationManager.GetTermTranslation("welcome"), Main.main.player.SaveData.Name);
        }
    }

    public void NextBird()
    {
        StartCoroutine(ShowNextBird());
    }

    /// <summary>
    /// Hides and rewinds every bird, then waits 5 to 14 seconds, because the integer Random.Range
    /// excludes its maximum. It then shows and plays one bird picked at random. It runs once per
    /// call.
    /// </summary>
    public IEnumerator ShowNextBird()
    {
        foreach (Bird bird in BirdList)
        {
            bird.gameObject.SetActive(false);
            bird.GetComponent<DOTweenPath>().DORewind();
        }

        yield return new WaitForSeconds(Random.Range(5,15));
        int r = Random.Range(0, BirdList.Count);
        BirdList[r].gameObject.SetActive(true);
        BirdList[r].GetComponent<DOTweenPath>().DOPlay();

        yield return null;
    }

    public void Extras()
    {
        Dialogs.ShowDialog(formExtras, 0, ShowEffect.Move);
    }


    public void Credits()
    {
        Loading.instance.LoadLevel("credits");
    }
}
