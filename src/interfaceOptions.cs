/*
 * Options dialog that loads the global settings and the active player's game mode into its
 * controls. Its handlers write each change back as the user edits. OnEnable takes a Backup after
 * loading the controls. Ok saves, Cancel restores that backup, and both then close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class interfaceOptions : MonoBehaviour 
{
	public Slider SFXVolume;
	public Slider MusicVolume;
	public Toggle cbCustomCursor;
	public Toggle cbFullScreen;
	public Toggle cbVoice;
	public Toggle cbShowHelp;
	public Toggle CbRelaxed;
	public Toggle CbChallenge;
	public Toggle CbExpert;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	void OnEnable()
	{
		// These three toggles may be left unassigned and are checked first, while the remaining
		// controls must be assigned.
		if (cbCustomCursor)
			cbCustomCursor.isOn = Main.main.SaveData.CustomCursor;
		if (cbFullScreen)
			cbFullScreen.isOn = Main.main.SaveData.FullScreen;
		if (cbVoice)
			cbVoice.isOn = Main.main.SaveData.Voice;
		cbShowHelp.isOn = Main.main.SaveData.ShowHelp;
		SFXVolume.value = Main.main.SaveData.SfxVolume;
		MusicVolume.value = Main.main.SaveData.MusicVolume;
		// Read once: setting a mode toggle fires its handler, which overwrites the mode.
		GameMode gameMode = Main.main.player.SaveData.GameMode;
		CbRelaxed.isOn = gameMode == GameMode.Relaxed;
		CbChallenge.isOn = gameMode == GameMode.Challenge;
		CbExpert.isOn = gameMode == GameMode.Expert;
		// The backup is taken after the controls are set, so it includes any values that their
		// change handlers wrote during setup.
		Main.main.SaveData.Backup();
	}

	public void ShowHelp(bool _value)
	{
		Main.main.SaveData.ShowHelp = _value;
	}

	public void CustomCursor(bool _value)
	{
		// Cursor, full screen and volume changes go through Main.main setters, while help and
		// voice write SaveData directly.
		Main.main.SetCustomCursor(_value);
	}

	public void VoiceOver(bool _value)
	{
		Main.main.SaveData.Voice = _value;
	}

	public void FullScreen(bool _value)
	{
		Main.main.SetFullScreen(_value);
	}

	public void SetSFXVolume(float _Volume)
	{
		Main.main.SetSFXVolume(_Volume);
	}

	public void SetMusicVolume(float _Volume)
	{
		Main.main.SetMusicVolume(_Volume);
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
		
	public void Relaxed()
	{
		Main.main.player.SaveData.GameMode = GameMode.Relaxed;
	}
				
	public void Challenge()
	{
		Main.main.player.SaveData.GameMode = GameMode.Challenge;
	}

	public void Expert()
	{
		Main.main.player.SaveData.GameMode = GameMode.Expert;
	}

	public void Ok()
	{
		Main.main.Save();
		Dialogs.CloseDialog(GetComponent<Dialog>());
	}

	public void Cancel()
	{
		// Restore brings back the values captured by Backup in OnEnable, discarding the edits made
		// while the dialog was open.
		Main.main.SaveData.Restore();
		Dialogs.CloseDialog(GetComponent<Dialog>());
	}
}
