/*
 * Dialog for creating a player. NewPlayerOk shows a localized error for a blank name or one that
 * TemPlayer reports as taken. Otherwise it appends the player, makes it active, hides the players
 * list, closes itself, opens the game-mode dialog and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using I2.Loc;

public class interfaceCreatePlayer : MonoBehaviour 
{
	public Button btCancel;
	public InputField edName;
	// Use this for initialization
	void Start () 
	{
		
	}

	public void NewPlayerOk()
	{
		if (edName.text == string.Empty)
		{
			MainMenu.instance.formError.Show(LocalizationManager.GetTermTranslation("playernameblank"));
		}
		else if (Main.main.SaveData.TemPlayer(edName.text))
		{
			MainMenu.instance.formError.Show(string.Format(LocalizationManager.GetTermTranslation("alreadyexists"), edName.text));
		}
		else
		{
			// Adiciona novo jogador à base
			Main.main.SaveData.playerList.Add(new Player(edName.text));
			// The new player was just appended, so its index is the last one.
			Main.main.SaveData.ActivePlayerIndex = Main.main.SaveData.playerList.Count - 1;
			// The players form is taken out of Dialogs.Modals and deactivated directly, not closed
			// through Dialogs.CloseDialog.
			Dialogs.Modals.Remove(MainMenu.instance.formPlayers.GetComponent<Dialog>());
			MainMenu.instance.formPlayers.gameObject.SetActive(false);
			Dialogs.CloseDialog(GetComponent<Dialog>());
			Dialogs.ShowDialog(Main.main.formGameMode);
			Main.main.player.SaveData.ActiveStoreButton = 0;
			Main.main.Save();
		}
	}

	void OnEnable()
	{
		// Cancel is enabled only when at least one player exists, so the first player cannot be
		// skipped.
		btCancel.interactable = Main.main.SaveData.playerList.Count > 0;
		edName.text = string.Empty;
		ShowKeyboard();
		// The field is focused and the keyboard opened at once, then again after 0.2 s.
		Invoke("ShowKeyboard", 0.2f);
	}

	public void ShowKeyboard()
	{
		edName.Select();
		edName.ActivateInputField();
		TouchScreenKeyboard.Open(edName.text);
	}

	public void CloseNewPlayer()
	{
		Dialogs.CloseDialog(GetComponent<Dialog>());
	}
}
