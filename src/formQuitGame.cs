using UnityEngine;

public class formQuitGame : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void QuitGame()
	{
		// Has no effect when running in the Unity editor.
		Application.Quit ();
	}

	public void CloseQuitGame()
	{
		Dialogs.CloseDialog (GetComponent<Dialog>());
	}
}
