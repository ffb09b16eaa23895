using UnityEngine;
using TMPro;

public class formError : MonoBehaviour {
	public static formError instance;
	public TextMeshProUGUI message;
	// Use this for initialization
	private void Awake () {
		// Set in Awake so other scripts can call Show before this object's Start runs.
		instance = this;
	}
	
	// Update is called once per frame
	private void Update () {
	
	}

	public void Show (string text){
		message.text = text;
        Dialogs.ShowDialog(GetComponent<Dialog>());
	}

	public void CloseError(){
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }
}
