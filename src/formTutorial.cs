/*
 * Tutorial popup: Show stores the callbacks and arrow name, sets localized text and position,
 * opens the dialog, reveals each arrow in Arrows whose name matches and then runs onShow;
 * TutorialClose hides those arrows, runs onHide, stores the help checkbox and closes the dialog.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formTutorial : MonoBehaviour
{
    public TextMeshProUGUI labelText;
    public Toggle cbShowHelp;

    public Action onShow;

    public Action onHide;
    
    public List<ArrowHelp> Arrows = new List<ArrowHelp>();

    public string ArrowToShow = string.Empty;

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void Show(string _Tag, int _posY = 0, string _ArrowToShow = "", Action _onShow = null, Action _onHide = null, int _CustomX = 0)
    {
        onShow = _onShow;
        onHide = _onHide;
        ArrowToShow = _ArrowToShow;
        
        // _Tag is a term key looked up through I2 Localization.
        labelText.text = I2.Loc.LocalizationManager.GetTermTranslation(_Tag);
        
        GetComponent<RectTransform>().anchoredPosition = new Vector2(_CustomX, _posY);
        Dialogs.ShowDialog(gameObject);
        // An empty arrow name skips the search; several arrows sharing the name are all shown.
        if (ArrowToShow != string.Empty)
        {
            foreach (var item in Arrows)
            {
                if (item.name == ArrowToShow)
                {
                    item.Show();
                }
            }    
        }
        
        if (onShow != null) onShow();
    }

    public void TutorialClose()
    {
        if (ArrowToShow != string.Empty)
        {
            foreach (var item in Arrows)
            {
                if (item.name == ArrowToShow)
                {
                    item.Hide();
                }
            }    
        }
        
        ArrowToShow = string.Empty;
        if (onHide != null)
            onHide();
        // The checkbox state is written on every close, so unticking it turns help off in saved
        // data.
        Main.main.SaveData.ShowHelp = cbShowHelp.isOn;
        Dialogs.CloseDialog(gameObject);
    }
}
