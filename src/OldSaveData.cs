/*
 * Serializable records for a player's saved progress: per-item shop state, per-level results,
 * currencies, power-up counts and flags, and game mode settings. The two PlayerSaveData lookups
 * search their list by key and append a fresh record when none matches, so callers always get a
 * record back. Player wraps one PlayerSaveData and keeps UnlockedLevel at least as high as
 * ActiveLevel whenever Update or NextLevel is called.
 */
using System.Collections.Generic;

[System.Serializable]
public class BuyItemSave
{
    public string Name = string.Empty;
    public bool   Unlocked;
    public bool   Bought;
    public bool   Damaged;
    public bool   Fixed;
    public bool   ShowedReadyToBuy;
    public bool   ShowedReadyToFix;
    public bool   WasRead;
    public bool   FixedWasRead;

    /// <summary>
    /// These prompt flags start true on every new record; the constructor sets only the name and
    /// the unlocked and bought states, leaving the other flags at their defaults.
    /// </summary>
    public bool NeedShowObjective = true;
    public bool NeedShowObjectiveCompleted = true;
    public bool NeedShowObjectiveOnDialog = true;
    public bool NeedShowObjectiveCompletedOnDialog = true;
    public bool NeedShowObjectiveToFix = true;
    public bool NeedShowObjectiveToFixCompleted = true;
    public bool NeedShowObjectiveToFixOnDialog = true;
    public bool NeedShowObjectiveToFixCompletedOnDialog = true;
    
    public BuyItemSave(string name, bool unlocked, bool bought)
    {
        Name = name;
        Unlocked = unlocked;
        Bought = bought;
    }
}

[System.Serializable]
public class LevelInfo
{
    public int Level;
    public bool Played;
    public bool Completed;
    public float Time;
    public int Moves;
    public int Stars;
    public int Pops;
    
    /// <summary>
    /// Leaves every field at its default: level 0, unplayed and not completed.
    /// </summary>
    public LevelInfo()
    {
    }
    
    /// <summary>
    /// Level is the key getLevelInfo matches on.
    /// </summary>
    public LevelInfo(int _Level)
    {
        Level = _Level;
        Played = false;
        Completed = false;
    }

}


[System.Serializable]
public class PlayerSaveData
{
    public string Name;
    /// <summary>
    /// A fresh save starts with ActiveLevel 1 and UnlockedLevel 0; Player.Update or NextLevel lifts
    /// UnlockedLevel to match.
    /// </summary>
    public int ActiveLevel = 1;
    
    public int Diamond;
    public int Gold;
    public int UnlockedLevel;
    public List<BuyItemSave> BuyItems = new List<BuyItemSave>();
    public List<LevelInfo> LevelsInfo = new List<LevelInfo>();
    public List<string> Dialogs = new List<string>();
    public List<string> Tutorials = new List<string>();

    public int ActiveStoreButton;
    
    public int PowerUp1;
    public int PowerUp2;
    public int PowerUp3;
    public int PowerUp4;
    
    public bool PowerUp1Unlocked;
    public bool PowerUp2Unlocked;
    public bool PowerUp3Unlocked;
    public bool PowerUp4Unlocked;

    public bool PowerUp1NeedShowUnlockedAnimation;
    public bool PowerUp2NeedShowUnlockedAnimation;
    public bool PowerUp3NeedShowUnlockedAnimation;
    public bool PowerUp4NeedShowUnlockedAnimation;

    // GAME MODE
    public GameMode GameMode = GameMode.Challenge;
    public bool     ShowObjectivesWarning = true;
    
    public int MapStoreLevelY;
    
    /// <summary>
    /// Linear search by level number; a miss appends a new unplayed record, so the list grows on
    /// first access and later calls for that level return the same record. If two records share a
    /// level, the first one wins.
    /// </summary>
    public LevelInfo getLevelInfo(int _Level)
    {
        foreach( LevelInfo lv in LevelsInfo)
        {
            if (lv.Level == _Level)
            {
                return lv;
            }
        }
        
        LevelInfo NewLevel = new LevelInfo(_Level);
        LevelsInfo.Add(NewLevel);
        return NewLevel;
    }

    /// <summary>
    /// Same find-or-create pattern, keyed by exact, case-sensitive name; a miss adds a locked,
    /// unbought item.
    /// </summary>
    public BuyItemSave BuyItemSave(string name)
    {
        BuyItemSave Item;
        for (int i = 0; i < BuyItems.Count; i++)
        {
            Item = BuyItems[i];
            if (Item.Name == name)
            {
                return Item;
            }
        }

        Item = new BuyItemSave(name, false, false);
        BuyItems.Add(Item);
        return Item;
    }
}


[System.Serializable]
public class Player
{
    public PlayerSaveData  SaveData = new PlayerSaveData();

    public Player()
    {
    }

    public Player(string _name)
    {
        SaveData.Name        = _name;
    }

    void Start()
    {
    }

    /// <summary>
    /// Player is not a MonoBehaviour, so this runs only when called; it raises UnlockedLevel to
    /// ActiveLevel and never lowers it.
    /// </summary>
    public void Update()
    {
        if (SaveData.ActiveLevel > SaveData.UnlockedLevel) {
            SaveData.UnlockedLevel = SaveData.ActiveLevel;
        }
    }
    
    /// <summary>
    /// E.g. ActiveLevel 3 with UnlockedLevel 5 becomes 4 and 5; from 5 and 5 it becomes 6 and 6.
    /// </summary>
    public void NextLevel() {  
        SaveData.ActiveLevel++;

        if (SaveData.ActiveLevel > SaveData.UnlockedLevel) {
            SaveData.UnlockedLevel = SaveData.ActiveLevel;
        }
    }
}
