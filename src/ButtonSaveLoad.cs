/*
 * Slot button handlers whose GameObject name holds the level number; each closes the topmost open
 * dialog, then loads or saves that level through LevelEditor.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ButtonSaveLoad : MonoBehaviour
{
    public void LoadLevel()
    {
        if (Dialogs.Modals.Count > 0)
            Dialogs.CloseDialog(Dialogs.Modals[Dialogs.Modals.Count - 1]);
        LevelEditor.instance.LoadLevel(int.Parse(name));
    }

    public void SaveOk()
    {
        if (Dialogs.Modals.Count > 0)
            Dialogs.CloseDialog(Dialogs.Modals[Dialogs.Modals.Count - 1]);
        LevelEditor.instance.ActiveLevel = int.Parse(name);
        LevelEditor.instance.SaveOk();
    }
}
