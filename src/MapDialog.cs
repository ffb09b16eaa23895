/*
 * Runs a character dialogue over the map. Show loads a list of lines and starts the ShowDialog
 * coroutine for the first one. NextDialog, on each tap, either finishes the typing or moves on,
 * and CheckCharacter places each speaker. ShowDialog removes each line from Dialogs as it starts,
 * so NextDialog closes the dialogue once that list is empty. The first speaker after Show stands
 * on the right, and later speakers fade the others out and enter on the left with the bubble
 * mirrored. AnimatingTextTween gates taps: it is null while a line is set up and holds the typing
 * tween once text appears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Skeleton = Spine.Skeleton;

public class MapDialog : MonoBehaviour {
    [Header("Editor")]
    public TextMeshProUGUI DialogText;
    public CanvasGroup DialogGroup;
    public GameObject MayorGO;
    public GameObject GovernorGO;
    public GameObject FirstLadyGO;
    public GameObject Worker1GO;
    public GameObject Worker2GO;
    public GameObject Worker3GO;
    public Image DialogBubble;
    public GameObject LeftVisible;
    public GameObject RightVisible;
    /// <summary>
    /// Panels a line can reveal through its ObjectToShow, matched by GameObject name; HideAllItems
    /// fades the active ones back out.
    /// </summary>
    public List<CanvasGroup> ObjectsToShow = new List<CanvasGroup>();
    public string ItemToUnlock;

    [Header("Runtime")]
    public List<DialogText> Dialogs = new List<DialogText>();
    private DialogText ActiveDialog;
    public string CurrentDialogTag = string.Empty;
    private Tweener AnimatingTextTween;

    private void Start() { }

    private void Update() { }

    /// <summary>
    /// Resets the scene for a new dialogue and starts its first line.
    /// </summary>
    public void Show(string _CurrentDialogTag, string _ItemToUnlock, DialogText[] _Dialogs) {
        // With both slots cleared, the first speaker enters on the right and ShowDialog adds its
        // extra half-second wait.
        LeftVisible = null;
        RightVisible = null;
        CurrentDialogTag = _CurrentDialogTag;
        ItemToUnlock = _ItemToUnlock;
        MayorGO.gameObject.SetActive(false);
        GovernorGO.gameObject.SetActive(false);
        FirstLadyGO.gameObject.SetActive(false);
        Worker1GO.gameObject.SetActive(false);
        Worker2GO.gameObject.SetActive(false);
        Worker3GO.gameObject.SetActive(false);
        Dialogs.Clear();
        Dialogs.AddRange(_Dialogs);
        // The panel is active but fully transparent, and ShowDialog fades it in because its alpha
        // is 0 here.
        DialogGroup.gameObject.SetActive(true);
        DialogGroup.alpha = 0;
        DialogText.maxVisibleCharacters = 0;
        gameObject.SetActive(true);
        // The first line waits 2 seconds. _Dialogs must hold at least one entry, since it is read
        // by index.
        StartCoroutine(ShowDialog(Dialogs[0], 2));
    }

    public void NextDialog() {
        // A tap while the text is still typing shows the whole line at once. Only the next tap
        // advances, and none while the next line is still being set up.
        if (AnimatingTextTween == null) {
            return;
        }

        if (AnimatingTextTween.IsPlaying()) {
            AnimatingTextTween.Complete();
        } else {
            // The reveal happens when a finished line is dismissed: each entry in ObjectsToShow
            // whose GameObject name equals ObjectToShow fades in over 1 second.
            if (ActiveDialog.ObjectToShow != string.Empty) {
                foreach (CanvasGroup ObjectToShow in ObjectsToShow) {
                    if (ObjectToShow.name == ActiveDialog.ObjectToShow) {
                        ObjectToShow.gameObject.SetActive(true);
                        ObjectToShow.alpha = 0;
                        ObjectToShow.DOFade(1, 1);
                    }
                }
            }

            // ShowDialog already removed the line on screen, so an empty list means the last line
            // was just dismissed. With lines A, B and C, the tap after C finishes typing reaches
            // this branch.
            if (Dialogs.Count == 0) {
                // The tag is stored in the save data when the last line is dismissed.
                Main.main.player.SaveData.Dialogs.Add(CurrentDialogTag);
                if (ItemToUnlock != string.Empty) {
                    MapStore.instance.FocaBotao(ItemToUnlock);
                }

                SomePersonagens();
                // The panel fades over 0.5 seconds, and only then is the whole dialog object
                // deactivated.
                DOTween.To(() => DialogGroup.alpha,
                    x => DialogGroup.alpha = x, 0,
                    0.5f).OnComplete(() => {
                    gameObject.SetActive(false);
                });
                MapMainMenuControl.instance.ShowStore(false);
                MapStore.instance.ShowEye();
            } else {
                StartCoroutine(ShowDialog(Dialogs[0]));
            }
        }
    }

    /// <summary>
    /// Fades every active character to transparent over 0.5 seconds, through the Spine skeleton
    /// alpha for the mayor and first lady and the SpriteRenderer alpha for the others. The objects
    /// stay active.
    /// </summary>
    void SomePersonagens() {
        if (FirstLadyGO.gameObject.activeSelf) {
            DOTween.To(() => FirstLadyGO.GetComponent<SkeletonAnimation>().Skeleton.a,
                x => FirstLadyGO.GetComponent<SkeletonAnimation>().Skeleton.a = x, 0,
                0.5f);
        }

        if (MayorGO.gameObject.activeSelf) {
            DOTween.To(() => MayorGO.GetComponent<SkeletonAnimation>().Skeleton.a,
                x => MayorGO.GetComponent<SkeletonAnimation>().Skeleton.a = x, 0,
                0.5f);
        }

        if (GovernorGO.gameObject.activeSelf) {
            DOTween.ToAlpha(() => GovernorGO.GetComponent<SpriteRenderer>().color,
                x => GovernorGO.GetComponent<SpriteRenderer>().color = x, 0,
                0.5f);
        }

        if (Worker1GO.gameObject.activeSelf) {
            DOTween.ToAlpha(() => Worker1GO.GetComponent<SpriteRenderer>().color,
                x => Worker1GO.GetComponent<SpriteRenderer>().color = x, 0,
                0.5f);
        }

        if (Worker2GO.gameObject.activeSelf) {
            DOTween.ToAlpha(() => Worker2GO.GetComponent<SpriteRenderer>().color,
                x => Worker2GO.GetComponent<SpriteRenderer>().color = x, 0,
                0.5f);
        }

        if (Worker3GO.gameObject.activeSelf) {
            DOTween.ToAlpha(() => Worker3GO.GetComponent<SpriteRenderer>().color,
                x => Worker3GO.GetComponent<SpriteRenderer>().color = x, 0,
                0.5f);
        }
    }

    /// <summary>
    /// Sets up and types one line: waits _delay, places the speaker, fades the panel in if needed,
    /// then types the localized text. Each wait adds to the pause before the next tap can take
    /// effect.
    /// </summary>
    IEnumerator ShowDialog(DialogText dialogText, float _delay = 0) {
        ActiveDialog = dialogText;
        // No text tween until this line types, so taps wait for it.
        AnimatingTextTween = null;
        // Main's blocked-UI count is set to the delay; MapItem ignores hover and clicks while that
        // count is positive.
        Main.main.SetBlockedUITickCount(_delay);
        yield return new WaitForSeconds(_delay);
        DialogText.maxVisibleCharacters = 0;
        // The line leaves Dialogs here, which is why NextDialog reads Dialogs[0] as the next line.
        Dialogs.Remove(dialogText);
        MapStore.instance.Hide();
        MapStore.instance.HideEye();

        // Only the first line after Show has both slots empty, so only it gets this extra half
        // second.
        if (!LeftVisible && !RightVisible) {
            yield return new WaitForSeconds(0.5f);
        }

        float Delay = 0;
        // Each character has its own left and right position, and the sign of scale x mirrors it
        // between sides. CheckCharacter returns true on both branches, so Delay is 0.5 for every
        // known character.
        switch (dialogText.Character) {
            case DialogCharacter.Mayor:
                if (CheckCharacter(MayorGO,
                    new Vector3(-290, -666, -150),
                    new Vector3(80, 80, 80),
                    new Vector3(325, -666, -150),
                    new Vector3(-80, 80, 80))) {
                    Delay = 0.5f;
                }


                break;
            case DialogCharacter.Governor:
                if (CheckCharacter(GovernorGO,
                    new Vector3(-284, -308, -129),
                    new Vector3(-0.9f, 0.9f, 0.9f),
                    new Vector3(343, -308, -129),
                    new Vector3(0.9f, 0.9f, 0.9f))) {
                    Delay = 0.5f;
                }

                break;

            case DialogCharacter.FirstLady:
                if (CheckCharacter(FirstLadyGO,
                    new Vector3(-328, -640, -150),
                    new Vector3(-60, 60, 60),
                    new Vector3(361, -640, -150),
                    new Vector3(60, 60, 60))) {
                    Delay = 0.5f;
                }

                break;
            case DialogCharacter.Worker1:
                if (CheckCharacter(Worker1GO,
                    new Vector3(-342, -312, -150),
                    new Vector3(-0.9f, 0.9f, 0.9f),
                    new Vector3(370, -312, -150),
                    new Vector3(0.9f, 0.9f, 0.9f))) {
                    Delay = 0.5f;
                }

                break;
            case DialogCharacter.Worker2:
                if (CheckCharacter(Worker2GO,
                    new Vector3(-335, -303, -150),
                    new Vector3(-0.85f, 0.85f, 0.85f),
                    new Vector3(370, -303, -150),
                    new Vector3(0.85f, 0.85f, 0.85f))) {
                    Delay = 0.5f;
                }

                break;
            case DialogCharacter.Worker3:
                if (CheckCharacter(Worker3GO,
                    new Vector3(-340, -305, -150),
                    new Vector3(-0.85f, 0.85f, 0.85f),
                    new Vector3(375, -305, -150),
                    new Vector3(0.85f, 0.85f, 0.85f))) {
                    Delay = 0.5f;
                }

                break;

            // An unknown character ends the coroutine here, leaving AnimatingTextTween null, so
            // NextDialog ignores taps.
            default: throw new ArgumentOutOfRangeException();
        }

        yield return new WaitForSeconds(Delay);

        // The panel is at alpha 0 only after Show, so it fades in just for the first line.
        if (DialogGroup.alpha == 0) {
            DOTween.To(() => DialogGroup.alpha,
                x => DialogGroup.alpha = x, 1,
                0.5f);

            yield return new WaitForSeconds(0.5f);
        }

        // The term "Dialogs/<DialogTag>" is used as a format string with the saved player name as
        // {0}; a term "Hi {0}!" becomes "Hi " plus that name.
        DialogText.text = string.Format(LocalizationManager.GetTermTranslation($"Dialogs/{dialogText.DialogTag}"),Main.main.player.SaveData.Name);
        // Reveals all characters over 2 seconds whatever the length; NextDialog completes this
        // tween early on a tap while it plays.
        AnimatingTextTween = DialogText.DOMaxVisibleCharacters(DialogText.text.Length, 2);
        yield return new WaitForSeconds(2);
    }

    /// <summary>
    /// Shows PersonagemGo on a side and fades it in over 1 second. The right slot is used only
    /// while RightVisible is null; after that every speaker goes left.
    /// </summary>
    bool CheckCharacter(GameObject PersonagemGo,
        Vector3 LeftPos,
        Vector3 LeftScale,
        Vector3 RightPos,
        Vector3 RightScale) {
        if (RightVisible == null) {
            PersonagemGo.gameObject.SetActive(true);

            // Characters with a SkeletonAnimation fade through the skeleton alpha; the rest need a
            // SpriteRenderer.
            Skeleton Skeleton = PersonagemGo.GetComponent<SkeletonAnimation>() != null
                ? PersonagemGo.GetComponent<SkeletonAnimation>().Skeleton
                : null;
            if (Skeleton != null) {
                Skeleton.a = 0;
                DOTween.To(() => Skeleton.a,
                    x => Skeleton.a = x, 1,
                    1);
            } else {
                SpriteRenderer Char = PersonagemGo.GetComponent<SpriteRenderer>();
                Char.color = new Color(1, 1, 1, 0);
                DOTween.ToAlpha(() => Char.color,
                    x => Char.color = x, 1,
                    1);
            }

            MasterAudio.PlaySound("sfx_show");
            RightVisible = PersonagemGo;
            PersonagemGo.gameObject.SetActive(true);
            PersonagemGo.transform.localPosition = RightPos;
            PersonagemGo.transform.localScale = RightScale;
            DialogBubble.transform.localScale = new Vector3(1, 1, 1);
            return true;
        }

        // Characters already on screen, the right-hand one included, fade out before the new
        // speaker appears on the left.
        SomePersonagens();
        PersonagemGo.gameObject.SetActive(true);
        {
            Skeleton Skeleton = PersonagemGo.GetComponent<SkeletonAnimation>() != null
                ? PersonagemGo.GetComponent<SkeletonAnimation>().Skeleton
                : null;
            if (Skeleton != null) {
                Skeleton.a = 0;
                DOTween.To(() => Skeleton.a,
                    x => Skeleton.a = x, 1,
                    1);
            } else {
                SpriteRenderer Char = PersonagemGo.GetComponent<SpriteRenderer>();
                Char.color = new Color(1, 1, 1, 0);
                DOTween.ToAlpha(() => Char.color,
                    x => Char.color = x, 1,
                    1);
            }
        }
        MasterAudio.PlaySound("sfx_show");
        LeftVisible = PersonagemGo;
        PersonagemGo.transform.localPosition = LeftPos;
        PersonagemGo.transform.localScale = LeftScale;
        // The bubble is mirrored on x so that it faces the left-hand speaker; the right side
        // resets it to 1.
        DialogBubble.transform.localScale = new Vector3(-1, 1, 1);
        return true;
    }

    /// <summary>
    /// Fades each active revealable panel out over 0.3 seconds and deactivates it when the fade
    /// ends.
    /// </summary>
    public void HideAllItems() {
        foreach (CanvasGroup CanvasGroup in ObjectsToShow) {
            if (CanvasGroup.gameObject.activeSelf) {
                // The foreach variable is fresh per iteration in C#, so each callback deactivates
                // its own panel.
                CanvasGroup.DOFade(0, 0.3f).OnComplete(() => { CanvasGroup.gameObject.SetActive(false); });
            }
        }
    }
}
