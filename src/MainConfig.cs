/*
 * Does the setup work that Main delegates. It creates the save folder, loads and saves SaveData as
 * BSON, chooses the localization language, creates the shared dialog prefabs, and handles debug
 * hotkeys and a frame-time label. StartConfig must run first, because Load and SaveGame both build
 * paths from the SaveFolder it sets. Load fills Main.main.SaveData and then picks the language,
 * either from an external CSV or from the configured enum. LoadPrefabs runs later from
 * Main.FinishLoading, parents every prefab under Canvas and applies the loaded cursor setting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using I2.Loc;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class MainConfig : MonoBehaviour
{
    [Header("Editor")]
    public TextMeshProUGUI BuildVersion;

    /// <summary>
    /// Inspector switches. StartConfig forces CheatMode on in debug builds.
    /// </summary>
    public bool CheatMode = false;
    public bool Demo = false;
    public bool LevelEditor = false;
    public bool ExternalLevels = false;
    public bool LogLevelsInfo = false;

    public bool ExternalTranslation = false;
    /// <summary>
    /// A fixed language overrides the saved one; AutoDetect keeps the saved or system language.
    /// </summary>
    public GameLanguage GameLanguage = GameLanguage.AutoDetect;
    public Publisher Publisher = Publisher.None;

    public Canvas Canvas;
    /// <summary>
    /// Full-screen image that Main's fade methods animate.
    /// </summary>
    public Image Black;

    //--- Version configs
    public bool ShowBuildVersion;

    public string BuildVersionText;
    /// <summary>
    /// Smoothed frame time in seconds, updated in Update and shown in FixedUpdate.
    /// </summary>
    float deltaTime;
    [Header("RunTime")]
    public string SaveFolder = string.Empty;

    public void StartConfig()
    {
        if (Debug.isDebugBuild)
            CheatMode = true;

        Analytics.CustomEvent("Game Started", new Dictionary<string, object>
        {
            { "Publisher", Publisher.ToString() }
        });
        SaveFolder = GetSaveFolder();


        Debug.Log("Save Folder : " + SaveFolder);
        // Creates the folder, including any missing parent folders, so that the FileStream in
        // SaveGame can create save.dat.
        if (!Directory.Exists(SaveFolder))
            Directory.CreateDirectory(SaveFolder);
        // Appends to whatever text the inspector gives, so that text becomes a prefix.
        BuildVersionText += string.Format("Build <color=white>{0} {1}</color> - Publisher: <color=white>{2}</color>", Main.Version, Main.VersionDate, Publisher.ToString());
        BuildVersion.gameObject.SetActive(ShowBuildVersion);
        BuildVersion.text = BuildVersionText;

        Debug.Log(BuildVersionText);
    }


    /// <summary>
    /// Shows the smoothed time in milliseconds and its reciprocal in frames per second, rounded to
    /// whole frames. For example, 0.0167 s reads 16.7 ms (60 fps).
    /// </summary>
    public void FixedUpdate()
    {
        if (ShowBuildVersion)
        {
            var msec = deltaTime*1000.0f;
            var fps = 1.0f/deltaTime;
            BuildVersion.text = string.Format("{0} <color=white>FPS:</color>{1}", BuildVersionText, string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps));
        }
    }

    void Update()
    {
        // Exponential moving average that moves 10% toward each new frame time. From an average of
        // 0.020 and a frame of 0.010, it becomes 0.019.
        deltaTime += (Time.deltaTime - deltaTime)*0.1f;
        if (CheatMode)
        {
            // F5 switches between speeds 1 and 5, and F4 between 1 and 0.1. At any speed other
            // than 1, either key returns to 1.
            if (Input.GetKeyDown(KeyCode.F5))
                Time.timeScale = Time.timeScale == 1 ? 5 : 1;

            if (Input.GetKeyDown(KeyCode.F4))
                Time.timeScale = Time.timeScale == 1 ? 0.1f : 1;
        }

        // Ctrl+Alt+V or Ctrl+Alt+B flips the label and the flag together. The label's visibility
        // is taken from its own active state, not from ShowBuildVersion.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt))
        {
            if (Input.GetKeyDown(KeyCode.V) || Input.GetKeyDown(KeyCode.B))
            {
                BuildVersion.gameObject.SetActive(!BuildVersion.gameObject.activeSelf);
                ShowBuildVersion = !ShowBuildVersion;
            }
        }

        // Ctrl+Alt+S opens the save folder in the system file browser via OpenURL.
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt))
            if (Input.GetKeyDown(KeyCode.S))
                Application.OpenURL(SaveFolder);
    }

    /// <summary>
    /// Only when ExternalTranslation is set, it reads a CSV from StreamingAssets chosen by
    /// GameLanguage and imports it into the first I2 source. It returns true; otherwise it returns
    /// false so Load falls back to ConfiguraGameLanguage. A missing file makes File.ReadAllText
    /// throw.
    /// </summary>
    public bool CheckExternalTranslation()
    {
        Debug.Log(LocalizationManager.CurrentLanguage);
        if (ExternalTranslation)
        {
            string csvText = string.Empty;
            switch (GameLanguage)
            {
                case GameLanguage.AutoDetect:
                    csvText = File.ReadAllText(Application.streamingAssetsPath + "/lang.csv");
                    break;
                case GameLanguage.English:
                    csvText = File.ReadAllText(Application.streamingAssetsPath + "/en.csv");
                    break;
                case GameLanguage.Frech:
                    csvText = File.ReadAllText(Application.streamingAssetsPath + "/fr.csv");
                    break;
                case GameLanguage.German:
                    csvText = File.ReadAllText(Application.streamingAssetsPath + "/de.csv");
                    break;
                case GameLanguage.Portuguese:
                    csvText = File.ReadAllText(Application.streamingAssetsPath + "/br.csv");
                    break;
                case GameLanguage.Spanish:
                    csvText = File.ReadAllText(Application.streamingAssetsPath + "/es.csv");
                    break;
                case GameLanguage.Italian:
                    csvText = File.ReadAllText(Application.streamingAssetsPath + "/it.csv");
                    break;
                case GameLanguage.Dutch:
                    csvText = File.ReadAllText(Application.streamingAssetsPath + "/nl.csv");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Replace mode with ';' as separator swaps the source's terms for the CSV's. The
            // language is then set to the first language the source lists, and all text is
            // localized again.
            LocalizationManager.Sources[0].Import_CSV(string.Empty, csvText, eSpreadsheetUpdateMode.Replace, ';');
            LocalizationManager.CurrentLanguage = LocalizationManager.Sources[0].mLanguages[0].Name;
            LocalizationManager.LocalizeAll();


            return true;
        }

        return false;
    }

    /// <summary>
    /// An empty saved language takes the name of Application.systemLanguage. Any fixed enum value
    /// then overwrites it with a fixed I2 language name. For example, German writes "German
    /// (Standard)", while a detected German system keeps "German". The result becomes I2's current
    /// language.
    /// </summary>
    public void ConfiguraGameLanguage()
    {
        if (Main.main.SaveData.GameLanguage == string.Empty)
        {
            Main.main.SaveData.GameLanguage = Application.systemLanguage.ToString();
        }
        switch (GameLanguage)
        {
            case GameLanguage.AutoDetect:
					
                break;
            case GameLanguage.English:
                Main.main.SaveData.GameLanguage = "English";
                break;
            case GameLanguage.Frech:
                Main.main.SaveData.GameLanguage = "French";
                break;
            case GameLanguage.German:
                Main.main.SaveData.GameLanguage = "German (Standard)";
                break;
            case GameLanguage.Portuguese:
                Main.main.SaveData.GameLanguage = "Portuguese";
                break;
            case GameLanguage.Spanish:
                Main.main.SaveData.GameLanguage = "Spanish";
                break;
            case GameLanguage.Italian:
                Main.main.SaveData.GameLanguage = "Italian";
                break;
            case GameLanguage.Dutch:
                Main.main.SaveData.GameLanguage = "Dutch";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        LocalizationManager.CurrentLanguage = Main.main.SaveData.GameLanguage;
    }


    /// <summary>
    /// Desktop players and the Windows editor get formOptions; every other platform gets
    /// formMobile. Each dialog is parented to Canvas and hidden. Only formOptions gets its local
    /// position reset.
    /// </summary>
    public void LoadPrefabs()
    {
        Debug.Log("Starting Form Options...");
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            Main.main.formOptions = ((GameObject)Instantiate(Resources.Load("Prefabs/formOptions"))).GetComponent<Dialog>();
        else
            Main.main.formOptions = ((GameObject)Instantiate(Resources.Load("Prefabs/formMobile"))).GetComponent<Dialog>();

        Main.main.formOptions.transform.SetParent(Canvas.transform);
        Main.main.formOptions.transform.localPosition = Vector3.zero;
        Main.main.formOptions.gameObject.SetActive(false);

        Debug.Log("Starting Form Quit Game...");
        Main.main.formQuitGame = ((GameObject)Instantiate(Resources.Load("Prefabs/formQuitGame"))).GetComponent<Dialog>();
        Main.main.formQuitGame.transform.SetParent(Canvas.transform);
        Main.main.formQuitGame.gameObject.SetActive(false);

        Debug.Log("Starting FormGameMode...");
        Main.main.formGameMode = ((GameObject)Instantiate(Resources.Load("Prefabs/formGameMode"))).GetComponent<Dialog>();
        Main.main.formGameMode.transform.SetParent(Canvas.transform);
        Main.main.formGameMode.gameObject.SetActive(false);

        Debug.Log("Starting Loading...");
        // The loading prefab is moved last among Canvas's children and its scale reset, so it
        // draws over the dialogs created before it.
        var loadingObject = (GameObject)Instantiate(Resources.Load("Prefabs/prefab_loading"));
        loadingObject.transform.SetParent(Canvas.transform);
        loadingObject.gameObject.SetActive(false);
        loadingObject.transform.SetAsLastSibling();
        loadingObject.transform.localScale = Vector3.one;

        Debug.Log("Starting Game Cursor...");
        // The cursor is created last and moved to the end so it draws above everything. GameCursor
        // must be assigned before SetCustomCursor, which uses it.
        Main.main.GameCursor = ((GameObject)Instantiate(Resources.Load("Prefabs/Cursor"))).GetComponent<GameCursor>();
        Main.main.GameCursor.transform.SetParent(Canvas.transform);
        Main.main.GameCursor.transform.position = Vector3.zero;
        Main.main.SetCustomCursor(Main.main.SaveData.CustomCursor);
        Main.main.GameCursor.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Populate fills the existing SaveData in place, so fields missing from the file keep their
    /// current values. The loaded screen and volume settings are then applied. Without a file, the
    /// language is cleared so ConfiguraGameLanguage falls back to the system language.
    /// </summary>
    public void Load()
    {
        Debug.Log("Load Game");
        if (File.Exists(Path.Combine(SaveFolder, "save.dat")))
        {
            using (FileStream fs = new FileStream(Path.Combine(SaveFolder, "save.dat"), FileMode.Open))
            {
                JsonSerializer serializer = new JsonSerializer();
                BsonReader reader = new BsonReader(fs);
                serializer.Populate(reader, Main.main.SaveData);
            }
            Main.main.SetFullScreen(Main.main.SaveData.FullScreen);
            Main.main.SetMusicVolume(Main.main.SaveData.MusicVolume);
            Main.main.SetSFXVolume(Main.main.SaveData.SfxVolume);
        }
        else
        {
            Main.main.SaveData.GameLanguage = string.Empty;
            LocalizationManager.CurrentLanguage = Main.main.SaveData.GameLanguage;
            Debug.Log("No Previous Game Found...");
        }

        if (!CheckExternalTranslation())
            ConfiguraGameLanguage();
    }

    /// <summary>
    /// Nothing is written while the player list is empty. FileMode.Create truncates any existing
    /// save.dat, and the Vector2 and Vector3 converters are passed to the serializer.
    /// </summary>
    public void SaveGame()
    {
        if (Main.main.SaveData.playerList.Count > 0)
        {
            var sw = new Stopwatch();
            sw.Start();
            var savePath = Path.Combine(SaveFolder, "save.dat");

            var jsn = new JsonSerializerSettings();
            JsonConverter[] conv =
            {
                new Vector2Converter(), new Vector3Converter()
            };
            jsn.Converters = conv;
            using (var fs = new FileStream(savePath, FileMode.Create))
            {
                JsonSerializer serializer = JsonSerializer.Create(jsn);
                using (var wr = new BsonWriter(fs))
                {
                    serializer.Serialize(wr, Main.main.SaveData);
                }
                fs.Close();
            }
            sw.Stop();
            Debug.Log("Time taken Save Dat: " + sw.Elapsed);
        }
    }

    /// <summary>
    /// Returns a fixed subfolder under the user's ApplicationData folder, ending in a separator.
    /// </summary>
    public string GetSaveFolder()
    {
        string p = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        return Path.Combine(p, @"Example Studio\Popper Lands Colony\");
    }
}
