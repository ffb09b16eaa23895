/*
 * Animates one objective row: ShowObjective pops it in and types its text, ShowObjectiveCompleted
 * ticks the toggle and strikes the text through. The ToFix variants call the same animations. A
 * click on an unfinished objective passes its name to MapStore.FocaBotao.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapObjective : MonoBehaviour {
    public TextMeshProUGUI labelObjective;
    public Toggle Completed;
    public string Objective;

    void Start() {}

    // Update is called per frame
    void Update() {}

    /// <summary>
    /// Timeline: the row grows to 1.02 over 1 second, the check pops in and the text types over 1
    /// second from 1.5 seconds, and the row settles back to 1 at 2.5 seconds.
    /// </summary>
    internal void ShowObjective() {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one * 1.02f, 1).SetEase(Ease.InOutBack);
        Completed.transform.localScale = Vector3.zero;
        Completed.transform.DOScale(Vector3.one, 1).SetEase(Ease.OutBack).SetDelay(1.5f);
        labelObjective.maxVisibleCharacters = 0;
        labelObjective.DOMaxVisibleCharacters(labelObjective.text.Length,1).SetDelay(1.5f);
        transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InBack).SetDelay(2.5f);
    }
    
    internal void ShowObjectiveCompleted() {
        transform.DOScale(Vector3.one * 1.05f, 0.5f).SetEase(Ease.InOutBack);
        // The toggle turns on and the strikethrough applies when this 1-second grow ends, at 1.5
        // seconds, as the shrink back to 1 begins.
        Completed.transform.DOScale(Vector3.one * 1.2f, 1).SetEase(Ease.OutBack).SetDelay(0.5f).OnComplete(() => {
            Completed.isOn = true;
            labelObjective.fontStyle = FontStyles.Strikethrough;
        });
        MasterAudio.PlaySound("LevelCompleted");
        Completed.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.InBack).SetDelay(1.5f);
        transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InBack).SetDelay(2f);
    }
    
    
    internal void ShowObjectiveToFix() {
        ShowObjective();
    }
    
    internal void ShowObjectiveToFixCompleted() {
        ShowObjectiveCompleted();
    }

    /// <summary>
    /// Completed objectives ignore the click.
    /// </summary>
    public void FocaObjectiveButton() {
        if (Completed.isOn == false) {
            MapStore.instance.FocaBotao(Objective);
        }
    }
}
