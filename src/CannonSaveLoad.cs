using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Level files are the JSON of a CannonLevelSave: "&lt;SaveFolder&gt;/levels/&lt;n&gt;.txt" for
/// the editor and external levels when that file exists, else the shipped TextAsset "Levels/&lt;n&gt;".
/// </summary>
public class CannonSaveLoad
{
    public static CannonSaveLoad instance = new CannonSaveLoad();

    static JsonSerializerSettings Settings()
    {
        var settings = new JsonSerializerSettings();
        settings.Converters.Add(new Vector2Converter());
        settings.Converters.Add(new Vector3Converter());
        return settings;
    }

    static string LevelPath(int _level)
    {
        return Path.Combine(Main.main.MainConfig.SaveFolder, "levels", _level + ".txt");
    }

    /// <summary>
    /// False when the level has no file; otherwise the level is built into Cannon.instance.
    /// </summary>
    public static bool Load(int _level)
    {
        string json;
        if ((Main.main.MainConfig.ExternalLevels || Cannon.TestFromEditor) && File.Exists(LevelPath(_level)))
        {
            json = File.ReadAllText(LevelPath(_level));
        }
        else
        {
            TextAsset asset = Resources.Load<TextAsset>("Levels/" + _level);
            if (asset == null) return false;
            json = asset.text;
        }

        CannonLevelSave save = JsonConvert.DeserializeObject<CannonLevelSave>(json, Settings());
        save.FinishLoading();
        return true;
    }

    /// <summary>
    /// Writes the cannon's grid, Info and Objectives as level LevelEditor.instance.ActiveLevel.
    /// Cells without a ball are saved as Empty.
    /// </summary>
    public void Save()
    {
        Cannon cannon = Cannon.instance;
        var save = new CannonLevelSave();
        save.Background = cannon.Info.Background;
        save.MaxMovements = cannon.Info.MaxMovements;
        save.Star1 = cannon.Info.Star1;
        save.Star2 = cannon.Info.Star2;
        save.Star3 = cannon.Info.Star3;
        save.AutoCalculateStars = cannon.Info.AutoCalculateStars;
        save.Objectives = cannon.Objectives;
        save.GridSize = cannon.GridSize;
        save.Grid = new BallSave[(int)cannon.GridSize.x, (int)cannon.GridSize.y];
        for (int c = 0; c < (int)cannon.GridSize.x; c++)
        {
            for (int r = 0; r < (int)cannon.GridSize.y; r++)
            {
                var cell = new BallSave();
                Ball ball = cannon.Grid[c, r];
                if (ball != null)
                {
                    cell.BallType = ball.Tipo;
                    cell.Locked = ball.Locked;
                    cell.ShiftColor = ball.ShiftColor;
                }
                save.Grid[c, r] = cell;
            }
        }

        Directory.CreateDirectory(Path.Combine(Main.main.MainConfig.SaveFolder, "levels"));
        File.WriteAllText(LevelPath(LevelEditor.instance.ActiveLevel), JsonConvert.SerializeObject(save, Settings()));
    }
}
