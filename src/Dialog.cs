using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Dialog : MonoBehaviour {
	public Image Black;
	public Button OkButton;
	public Button EscapeButton;
	
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// For button events in the inspector. Closing through Dialogs keeps Modals in step.
	/// </summary>
	public void CloseDialog()
	{
		Dialogs.CloseDialog(this);
	}
}
