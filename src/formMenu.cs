/*
 * In-game menu handlers that open the quit or options dialogs or load a scene through
 * Loading.instance.
 */
using UnityEngine;

public class formMenu : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		
	}

	public void QuitGame()
	{
		Dialogs.ShowDialog(Main.main.formQuitGame);
	}

	public void Options()
	{
		Dialogs.ShowDialog(Main.main.formOptions);
	}

	public void MainMenu()
	{
		// MainMenu clears ReturningFromGame before loading "mainmenu", but Village loads the same
		// scene and leaves the flag as it is.
		Main.main.ReturningFromGame = false;
		Loading.instance.LoadLevel("mainmenu");
	}
		
	public void RestartLevel()
	{
		Loading.instance.LoadLevel("level");
	}

	public void Village()
	{
		Loading.instance.LoadLevel("mainmenu");
	}

	// Update is called once per frame
	void Update () 
	{
		
	}
}
