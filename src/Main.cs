/*
 * Keeps one Main object alive across scenes. It holds the player settings and list in SaveData,
 * and it starts the game once per process. Awake sets the static instance and runs
 * MainConfig.StartConfig. It then loads the audio scene if needed and loads the save file through
 * MainConfig. Start records a resolution and creates the UI prefabs. After that, each fixed step
 * pushes the saved volumes into the audio systems and counts down a UI input block. Each frame
 * routes Escape and Return to the topmost modal dialog.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Settings and players written to save.dat by MainConfig.SaveGame. By default Json.NET writes only
/// the public fields, so the underscore snapshot fields stay out of the file.
/// </summary>
[System.Serializable]
public class SaveData
{
    /// <summary>
    /// Snapshot taken by Backup and applied by Restore, so that option changes can be reverted.
    /// </summary>
    private bool _CustomCursor;
    private bool _FullScreen;
    private float _MusicVolume;
    private float _SfxVolume;
    private bool _ShowHelp;

    public bool CustomCursor = true;
    public bool FullScreen = true;
    public bool ShowHelp = true;


    public float MusicVolume = 0.7f;
    public float SfxVolume = 0.7f;

    /// <summary>
    /// A value of -1 means no active player. The player getter returns null for any index outside
    /// the list.
    /// </summary>
    public int ActivePlayerIndex = -1;


    /// <summary>
    /// An empty value means no language has been chosen yet. MainConfig.ConfiguraGameLanguage
    /// replaces it with the system language name.
    /// </summary>
    public string GameLanguage = string.Empty;
    public List<Player> playerList = new List<Player>();
    public bool Voice = true;

    public void Backup()
    {
        _FullScreen = FullScreen;
        _MusicVolume = MusicVolume;
        _SfxVolume = SfxVolume;
        _CustomCursor = CustomCursor;
    }

    /// <summary>
    /// Backup must run first, or the snapshot still holds false and 0, and those values get
    /// applied. After copying, the values go through Main's setters so the screen and cursor change
    /// at once.
    /// </summary>
    public void Restore()
    {
        FullScreen = _FullScreen;
        MusicVolume = _MusicVolume;
        SfxVolume = _SfxVolume;
        CustomCursor = _CustomCursor;
        Main.main.SetFullScreen(FullScreen);
        Main.main.SetMusicVolume(MusicVolume);
        Main.main.SetSFXVolume(SfxVolume);
        Main.main.SetCustomCursor(CustomCursor);
    }

    /// <summary>
    /// Linear, case-sensitive scan that returns true on the first player whose name matches
    /// exactly. It returns false for an empty list.
    /// </summary>
    public bool TemPlayer(string text)
    {
        var found = false;
        foreach (var existingPlayer in playerList)
        {
            if (existingPlayer.SaveData.Name == text)
            {
                found = true;
                break;
            }
        }
        return found;
    }
}

public class Main : MonoBehaviour
{
    /// <summary>
    /// Singleton set by the first Awake. Later copies destroy themselves.
    /// </summary>
    public static Main main;

    /// <summary>
    /// Seconds left during which UI input stays blocked. FixedUpdate counts it down, and
    /// SetBlockedUITickCount can only raise it.
    /// </summary>
    public float BlockedUITickCount;
    public GameCursor GameCursor;

    /// <summary>
    /// Static, so Load runs only once per process, even when a duplicate Main wakes up in a later
    /// scene.
    /// </summary>
    public static bool GameStarted;
    public bool LoadingFinished;
    public bool NeedChangeResolution;
    public Vector2 RunningResolution;
    public float RunningTime;
    public SaveData SaveData;
    public Dialog formOptions;
    public Dialog formQuitGame;
    public Dialog formExtras;
    public Dialog formGameMode;
    public MainConfig MainConfig;
    internal bool ReturningFromGame;

    public static string Version = "1.02";
    public static string VersionDate = "Sep-30-2016";

    /// <summary>
    /// In the editor this makes sure an active player exists, creating a test player if the list is
    /// empty. It also trims the list to five entries; for example, with 7 players RemoveRange(5, 2)
    /// drops the last two. It returns null when the index is out of range.
    /// </summary>
    public Player player
    {
        get
        {
            if (Application.loadedLevelName == "editor" || Application.isEditor)
            {
                if (SaveData.ActivePlayerIndex == -1)
                {
                    if (SaveData.playerList.Count == 0)
                    {
                        var editorPlayer = new Player();
                        editorPlayer.SaveData.Name = "Editor (Testing)";
                        editorPlayer.SaveData.ActiveLevel = 1;
                        SaveData.playerList.Add(editorPlayer);
                    }
                    SaveData.ActivePlayerIndex = 0;
                }
                if (SaveData.playerList.Count > 5)
                    SaveData.playerList.RemoveRange(5, SaveData.playerList.Count - 5);
            }
            if (SaveData.ActivePlayerIndex >= 0 && SaveData.ActivePlayerIndex <= SaveData.playerList.Count - 1)
                return SaveData.playerList[SaveData.ActivePlayerIndex];
            return null;
        }
    }

    private void Awake()
    {
        Application.targetFrameRate = 60;
        Application.runInBackground = false;
        if (main == null)
        {
            Debug.Log("Starting Main...");
            main = this;
            MainConfig.StartConfig();
            DontDestroyOnLoad(gameObject);
            Debug.Log("Starting MasterAudio (Awake)...");
            // Additive loading keeps the current scene while the audio scene is brought in.
            if (!MasterAudio.SafeInstance)
            {
                SceneManager.LoadScene("musicsfx", LoadSceneMode.Additive);
            }
            Debug.Log("MasterAudio Started...");
        }
        else
        {
            Destroy(gameObject);
        }
        StartGame();
    }

    private void Start()
    {
        // Uses the last entry of Screen.resolutions as the base size that ChangeGameRosolution
        // applies or scales.
        RunningResolution = new Vector2(Screen.resolutions[Screen.resolutions.Length-1].width, Screen.resolutions[Screen.resolutions.Length - 1].height);
        Debug.Log("Start Game...");
        FinishLoading();
    }

    public void StartGame()
    {
        if (!GameStarted)
        {
            GameStarted = true;
            Load();
        }
    }


    public void Load()
    {
        MainConfig.Load();
    }

    private void FixedUpdate()
    {
        RunningTime += Time.fixedDeltaTime;
        BlockedUITickCount -= Time.fixedDeltaTime;
        UIDisableInput.Enabled = BlockedUITickCount <= 0f;

        // After the first two seconds of fixed time, a window whose fullscreen state differs from
        // the saved flag wins. SetFullScreen then stores that state and schedules a resolution
        // change.
        if (RunningTime > 2f)
            if (SaveData.FullScreen != Screen.fullScreen)
                SetFullScreen(Screen.fullScreen);

        // The volumes are copied every fixed step, so SetSFXVolume and SetMusicVolume only need to
        // touch SaveData. The copy is skipped while MasterAudio is warming up or absent.
        if (!MasterAudio.IsWarming && MasterAudio.SafeInstance != null)
        {
            MasterAudio.MasterVolumeLevel = SaveData.SfxVolume;
            MasterAudio.PlaylistMasterVolume = SaveData.MusicVolume;
        }
        if (SoundController.instance)
        {
            SoundController.instance._musicVol = SaveData.MusicVolume;
            SoundController.instance._soundVol = SaveData.SfxVolume;
        }
    }

    /// <summary>
    /// Keeps the longer of the two blocks. With 3 seconds left, a request for 5 sets 5, and a
    /// request for 1 leaves 3.
    /// </summary>
    public void SetBlockedUITickCount(float f)
    {
        if (f > BlockedUITickCount)
            BlockedUITickCount = f;
    }

    /// <summary>
    /// Saves whenever the application loses focus.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            Save();
        }
    }

    private void Update()
    {
        // The resolution change that SetFullScreen requests is applied here, on the next frame.
        if (NeedChangeResolution)
        {
            NeedChangeResolution = false;
            ChangeGameRosolution();
        }
        // The topmost modal is the last entry of Dialogs.Modals. Its escape button fires only if
        // it exists, is interactable and has inspector-assigned listeners; GetPersistentEventCount
        // ignores listeners added at runtime. Otherwise the press is left in ReturnEscapeEvent for
        // other code to pick up.
        if (Input.GetKeyDown(KeyCode.Escape))
            if (Dialogs.Modals.Count > 0 && (Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton != null) && Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.interactable && Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.onClick.GetPersistentEventCount() > 0)
                Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.onClick.Invoke();
            else
                ReturnEscapeEvent.EscapePressed = true;

        if (Input.GetKeyDown(KeyCode.Return))
            if (Dialogs.Modals.Count > 0 && Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton != null && Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.interactable & Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.onClick.GetPersistentEventCount() > 0)
                Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.onClick.Invoke();
            else
                ReturnEscapeEvent.OkPressed = true;

        if (player != null)
            player.Update();
    }

    public void SetSFXVolume(float value)
    {
        SaveData.SfxVolume = value;
    }

    public void SetMusicVolume(float value)
    {
        SaveData.MusicVolume = value;
    }

    public void ChangeFirstCursor()
    {
        SetCustomCursor(SaveData.CustomCursor);
    }

    /// <summary>
    /// The game cursor object and the OS cursor are shown alternately, never both. GameCursor must
    /// already exist, which LoadPrefabs ensures before its call.
    /// </summary>
    public void SetCustomCursor(bool customCursor)
    {
        if (customCursor)
        {
            GameCursor.gameObject.SetActive(true);
            Cursor.visible = false;
        }
        else
        {
            GameCursor.gameObject.SetActive(false);
            Cursor.visible = true;
        }

        SaveData.CustomCursor = customCursor;
    }

    /// <summary>
    /// Runs from Start, after Awake has loaded the save, so the prefabs see the loaded cursor
    /// setting.
    /// </summary>
    public void FinishLoading()
    {
        Debug.Log("Finishing Loading...");
        LoadingFinished = true;

        MainConfig.LoadPrefabs();
    }

    public void Save()
    {
        MainConfig.SaveGame();
    }

    /// <summary>
    /// On the macOS player, once loading has finished, it also starts a coroutine that reapplies
    /// the resolution.
    /// </summary>
    public void SetFullScreen(bool _fullScreen)
    {
        SaveData.FullScreen = _fullScreen;
        Screen.fullScreen = _fullScreen;
        NeedChangeResolution = true;
        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            if (LoadingFinished)
            {
                StartCoroutine(ChangeResolutionMac(_fullScreen));
            }
        }
    }

    /// <summary>
    /// Reapplies the resolution at about 0.2, 0.7 and 1.7 seconds (0.2, then +0.5, then +1). It
    /// then forces windowed mode again if the saved flag says windowed.
    /// </summary>
    public IEnumerator ChangeResolutionMac(bool _fullscreen)
    {
        yield return new WaitForSeconds(0.2f);
        ChangeGameRosolution();

        yield return new WaitForSeconds(0.5f);
        ChangeGameRosolution();

        yield return new WaitForSeconds(1f);
        ChangeGameRosolution();

        if (!main.SaveData.FullScreen)
            Screen.fullScreen = false;
    }

    /// <summary>
    /// Windowed mode uses 80% of the base size, truncated; for example, 1920x1080 becomes 1536x864.
    /// </summary>
    private void ChangeGameRosolution()
    {
        if (!main.SaveData.FullScreen)
            Screen.SetResolution((int)(RunningResolution.x * 0.8f), (int)(RunningResolution.y * 0.8f), false);
        else
            Screen.SetResolution((int)RunningResolution.x, (int)RunningResolution.y, true);
    }

    /// <summary>
    /// Puts the black overlay on top of its siblings and fades it from transparent to _Alpha over
    /// 0.5 seconds. The overlay stays active afterwards.
    /// </summary>
    public void FadeInBlack(System.Action _OnComplete = null, float _Alpha = 1)
    {
        MainConfig.Black.rectTransform.SetAsLastSibling();
        MainConfig.Black.color = new Color(0f, 0f, 0f, 0f);
        MainConfig.Black.gameObject.SetActive(true);
        DOTween.ToAlpha(() => MainConfig.Black.color, x => MainConfig.Black.color = x, _Alpha, 0.5f).SetEase(Ease.OutSine).OnComplete(() => { if (_OnComplete != null) _OnComplete(); });
    }

    /// <summary>
    /// Starts fully opaque and fades to transparent over 0.3 seconds. It hides the overlay before
    /// running the callback.
    /// </summary>
    public void FadeOutBlack(System.Action _OnComplete = null)
    {
        MainConfig.Black.gameObject.SetActive(true);
        MainConfig.Black.rectTransform.SetAsLastSibling();
        MainConfig.Black.color = new Color(0f, 0f, 0f, 1f);
        DOTween.ToAlpha(() => MainConfig.Black.color, x => MainConfig.Black.color = x, 0f, 0.3f).SetEase(Ease.InSine).OnComplete(() =>
            {
                MainConfig.Black.gameObject.SetActive(false);
                if (_OnComplete != null) _OnComplete();
            });
    }

    /// <summary>
    /// Saves, then, outside the editor, kills the process right away.
    /// </summary>
    void OnApplicationQuit()
    {
        main.Save();
        Debug.Log("Application ending after " + Time.time + " seconds");
        if (!Application.isEditor)
            System.Diagnostics.Process.GetCurrentProcess().Kill();
    }
}
