/*
 * Drives the map screen's store and village progress. It runs a carousel of buy buttons with three
 * in view, the level and gold labels, story dialogs tied to level thresholds, and timed prompts
 * for power-ups and objectives. Start restores the saved carousel index, lays the buttons out at
 * once and may run CheckDialogs. Next, Prior and FocaBotao move ActiveButton, call PosicionaBotoes
 * to tween the three visible slots and write the index back to SaveData. Update and FixedUpdate
 * poll the shared SaveData every frame, and Awake sets the static instance that formMapLevels
 * reads.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MapStore : MonoBehaviour
{
    /// <summary>
    /// Index into Buttons of the left visible slot; the two buttons after it, wrapping past the end
    /// of the list, fill the centre and right slots.
    /// </summary>
    public int ActiveButton;
    public List<RectTransform> Buttons = new List<RectTransform>();
    [Header("Editor")]
    public BuyItem SelectedButton;
    public MapDialog MapDialog;
    public TextMeshProUGUI labelLevel;
    public TextMeshProUGUI labelGameCompleted;
    public TextMeshProUGUI labelGold;
    public MapInfo MapInfo;
    public RectTransform btPlay;
    public RectTransform btLevels;
    public RectTransform btBack;
    public MapPowerUpUnlocked MapPowerUpUnlocked;
    public BuyItem SawMill;
    public BuyItem WaterMill;
    public BuyItem BlackSmith;
    public BuyItem Tavern;
    public Dialog frameObjectives;
    public TextMeshProUGUI labelObjectives;
    public RectTransform frameObjectiveMessage;
    public TextMeshProUGUI frameObjectiveMessageLabelLeft;
    public TextMeshProUGUI frameObjectiveMessageLabelRight;
    [Header("Story")]
    public BuyItem BuyHouse1;
    public BuyItem BuyTavern;
    [Header("Runtime")]
    public bool Visible;
    public float ObjectiveTickCount;
    public List<BuyItem> BuyItems = new List<BuyItem>();
    /// <summary>
    /// Set in Awake, so the last MapStore to wake is the one other classes reach.
    /// </summary>
    public static MapStore instance;
    /// <summary>
    /// Seconds counted while a bought building still has its power-up locked; Update compares it
    /// with a 3-second threshold.
    /// </summary>
    private float PowerUpUnlockedTiCount;

    public void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // The carousel reopens at the index saved by Next, Prior or FocaBotao, placed instantly
        // rather than tweened.
        ActiveButton = Main.main.player.SaveData.ActiveStoreButton;
        PosicionaBotoes(true);
        if (MapMainMenuControl.instance.ActiveScreen == ActiveScreen.Store) CheckDialogs();
        // CheckDialogs above reads ActiveLevel as it was saved, before it is reset here to the
        // highest unlocked level.
        Main.main.player.SaveData.ActiveLevel = Main.main.player.SaveData.UnlockedLevel;
    }

    public void OnEnable()
    {
    }

    public void Hide()
    {
        MapMainMenuControl.instance.HideStore();
        Visible = false;
    }

    /// <summary>
    /// Finds the button whose BuyItem sells an item with this name, rotates the carousel until that
    /// button sits in the left slot, then unlocks it.
    /// </summary>
    public void FocaBotao(string _Item)
    {
        RectTransform rectTransform = null;
        foreach (var button in Buttons)
        {
            if (button.GetComponent<BuyItem>().ItemToBuy.name == _Item)
            {
                rectTransform = button;
                break;
            }
        }
        if (rectTransform != null)
        {
            // Steps backward with wraparound until the match is active, so ActiveButton ends at
            // the match's own index and may pass the Count - 3 bound that Next keeps. With 10
            // buttons, going from 2 to a match at 5 visits 2, 1, 0, 9, 8, 7, 6, 5.
            while (Buttons[ActiveButton] != rectTransform)
            {
                ActiveButton--;
                if (ActiveButton < 0) ActiveButton = Buttons.Count - 1;
            }
            PosicionaBotoes(false);
        }
        // Saved even when no button matches, in which case the index is unchanged.
        Main.main.player.SaveData.ActiveStoreButton = ActiveButton;
        if (rectTransform != null) rectTransform.GetComponent<BuyItem>().Unlock();
    }

    private void Update()
    {
        if (Main.main.MainConfig.CheatMode)
            if (Input.GetKeyDown(KeyCode.N))
            {
                // Cheat key: advancing the level and rechecking at once lets the next story dialog
                // be reached without playing.
                Main.main.player.SaveData.ActiveLevel++;
                CheckDialogs();
            }
        labelLevel.text = Main.main.player.SaveData.ActiveLevel.ToString();
        // 110 is the highest level, matching the 110 buttons formMapLevels builds; beyond it the
        // level label gives way to the completed label.
        labelLevel.transform.parent.gameObject.SetActive(Main.main.player.SaveData.ActiveLevel <= 110);
        labelGameCompleted.gameObject.SetActive(Main.main.player.SaveData.ActiveLevel > 110);
        btPlay.gameObject.SetActive(Main.main.player.SaveData.UnlockedLevel <= 110);
        // With Play hidden, the Levels button takes its place and Back moves onto the same row.
        if (!btPlay.gameObject.activeSelf)
        {
            btLevels.transform.position = btPlay.transform.position;
            btBack.transform.position = new Vector3(btBack.transform.position.x, btPlay.transform.position.y, btBack.transform.position.z);
        }
        labelGold.text = Main.main.player.SaveData.Gold.ToString();
        if (!MapDialog.gameObject.activeSelf)
            if (Dialogs.Modals.Count <= 0)
                if (Main.main.BlockedUITickCount <= 0)
                    if (Main.main.player.SaveData.UnlockedLevel > 1)
                        if (Main.main.player.SaveData.GameMode != GameMode.Expert)
                        {
                            // Each building is paired with one power-up: SawMill with 4, WaterMill
                            // with 2, BlackSmith with 3 and Tavern with 1. The timer only runs
                            // while at least one bought building still has its power-up locked and
                            // no dialog, modal or UI block is in the way.
                            if (SawMill.BuyItemSave.Bought && !Main.main.player.SaveData.PowerUp4Unlocked || WaterMill.BuyItemSave.Bought && !Main.main.player.SaveData.PowerUp2Unlocked || BlackSmith.BuyItemSave.Bought && !Main.main.player.SaveData.PowerUp3Unlocked || Tavern.BuyItemSave.Bought && !Main.main.player.SaveData.PowerUp1Unlocked)
                            {
                                PowerUpUnlockedTiCount += Time.deltaTime;
                            }
                            // Not reset in this class, so once past 3 seconds every qualifying
                            // frame calls Show again for each pending power-up, in the order 4, 2,
                            // 3, 1.
                            if (PowerUpUnlockedTiCount > 3)
                            {
                                if (SawMill.BuyItemSave.Bought && !Main.main.player.SaveData.PowerUp4Unlocked) MapPowerUpUnlocked.Show(4);
                                if (WaterMill.BuyItemSave.Bought && !Main.main.player.SaveData.PowerUp2Unlocked) MapPowerUpUnlocked.Show(2);
                                if (BlackSmith.BuyItemSave.Bought && !Main.main.player.SaveData.PowerUp3Unlocked) MapPowerUpUnlocked.Show(3);
                                if (Tavern.BuyItemSave.Bought && !Main.main.player.SaveData.PowerUp1Unlocked) MapPowerUpUnlocked.Show(1);
                            }
                        }
    }

    /// <summary>
    /// Moves right by one button, saving the new index.
    /// </summary>
    public void Next()
    {
        ActiveButton++;
        // The upper bound is Count - 3, so the last button fills the right slot. With 10 buttons,
        // ActiveButton stops at 7.
        if (ActiveButton >= Buttons.Count - 3) ActiveButton = Buttons.Count - 3;
        PosicionaBotoes();
        Main.main.player.SaveData.ActiveStoreButton = ActiveButton;
    }

    public void Prior()
    {
        // Clamped at 0 with no wraparound, unlike FocaBotao.
        ActiveButton--;
        if (ActiveButton < 0) ActiveButton = 0;
        PosicionaBotoes();
        Main.main.player.SaveData.ActiveStoreButton = ActiveButton;
    }

    /// <summary>
    /// Places the active button left at (-214, 5), the next one centre at (0, 22) and the one after
    /// right at (214, 5). All other buttons go below at (0, -150) when DeUmaVez is set, or tween to
    /// (0, -250) over 0.2 seconds otherwise.
    /// </summary>
    public void PosicionaBotoes(bool DeUmaVez = false)
    {
        RectTransform bt1 = null;
        RectTransform bt2 = null;
        RectTransform bt3 = null;
        for (int i = 0; i < Buttons.Count; i++)
        {
            var bt = Buttons[i];
            var Next = ActiveButton + 1;
            var Next2 = ActiveButton + 2;
            // Wraps past the end of the list: with 10 buttons and ActiveButton 9, Next becomes 0
            // and Next2 becomes 1.
            if (Next > Buttons.Count - 1) Next -= Buttons.Count;
            if (Next2 > Buttons.Count - 1) Next2 -= Buttons.Count;
            if (i == ActiveButton) bt1 = bt;
            else
            if (i == Next) bt2 = bt;
            else
            if (i == Next2) bt3 = bt;
            else
            if (DeUmaVez) bt.anchoredPosition = new Vector2(0, -150);
            else
            if (bt.anchoredPosition != new Vector2(0, -250))
            {
                // Skipped when the button is already parked, so repeated calls don't restart the
                // tween.
                bt.DOAnchorPos(new Vector2(0, -250), 0.2f).SetEase(Ease.InOutSine);
            }
            // Every button, the visible ones included, has its info hidden on each layout pass.
            bt.GetComponent<BuyItem>().HideInfo();
        }
        // bt1 to bt3 are all assigned only when Buttons holds at least three entries and
        // ActiveButton is within range.
        if (DeUmaVez)
        {
            bt1.anchoredPosition = new Vector2(-214, 5);
            bt2.anchoredPosition = new Vector2(0, 22);
            bt3.anchoredPosition = new Vector2(214, 5);
        }
        else
        {
            bt1.DOAnchorPos(new Vector2(-214, 5), 0.2f).SetEase(Ease.InOutSine);
            bt2.DOAnchorPos(new Vector2(0, 22), 0.2f).SetEase(Ease.InOutSine);
            bt3.DOAnchorPos(new Vector2(214, 5), 0.2f).SetEase(Ease.InOutSine);
        }
    }

    /// <summary>
    /// Pairs each level threshold with an item to unlock (empty for none) and the lines to play.
    /// Because CheckDialog does nothing while the MapDialog object is active, entries are offered
    /// in list order.
    /// </summary>
    public void CheckDialogs()
    {
        CheckDialog(0, "governor_house", new DialogText[] { new DialogText(DialogCharacter.FirstLady, "level0", string.Empty), new DialogText(DialogCharacter.Governor, "village_tutorial1", "ArrowPlay") });
        CheckDialog(2, string.Empty, new DialogText[] { new DialogText(DialogCharacter.Mayor, "level1", string.Empty) });
        CheckDialog(3, "house4", new DialogText[] { new DialogText(DialogCharacter.FirstLady, "level3_1", string.Empty), new DialogText(DialogCharacter.Mayor, "level3_2", string.Empty) });
        CheckDialog(6, "saw_mill", new DialogText[] { new DialogText(DialogCharacter.Worker1, "level7_1", string.Empty), new DialogText(DialogCharacter.Mayor, "level7_2", string.Empty) });
        CheckDialog(9, "fountain", new DialogText[] { new DialogText(DialogCharacter.FirstLady, "level10", string.Empty) });
        CheckDialog(12, "farm", new DialogText[] { new DialogText(DialogCharacter.Mayor, "level13", string.Empty) });
        CheckDialog(15, "house1", new DialogText[] { new DialogText(DialogCharacter.FirstLady, "level17_1", string.Empty), new DialogText(DialogCharacter.Worker1, "level17_2", string.Empty) });
        CheckDialog(19, "watermill", new DialogText[] { new DialogText(DialogCharacter.Mayor, "level21", string.Empty) });
        CheckDialog(23, "windmill", new DialogText[] { new DialogText(DialogCharacter.Worker3, "level25_1", string.Empty), new DialogText(DialogCharacter.Mayor, "level25_2", string.Empty) });
        CheckDialog(28, string.Empty, new DialogText[] { new DialogText(DialogCharacter.Worker2, "level29", string.Empty) });
        CheckDialog(31, "blacksmith", new DialogText[] { new DialogText(DialogCharacter.FirstLady, "level33_1", string.Empty), new DialogText(DialogCharacter.Worker1, "level33_2", string.Empty) });
        CheckDialog(35, "quarry", new DialogText[] { new DialogText(DialogCharacter.Governor, "level37_1", string.Empty), new DialogText(DialogCharacter.Mayor, "level37_2", string.Empty) });
        CheckDialog(39, "house3", new DialogText[] { new DialogText(DialogCharacter.Worker1, "level41_1", string.Empty), new DialogText(DialogCharacter.FirstLady, "level41_2", string.Empty) });
        CheckDialog(43, "tavern", new DialogText[] { new DialogText(DialogCharacter.Mayor, "level46", string.Empty) });
        CheckDialog(49, string.Empty, new DialogText[] { new DialogText(DialogCharacter.Worker2, "level51_1", string.Empty), new DialogText(DialogCharacter.Mayor, "level51_2", string.Empty) });
        CheckDialog(52, "military_tent", new DialogText[] { new DialogText(DialogCharacter.Mayor, "level56", string.Empty) });
        CheckDialog(57, "house2", new DialogText[] { new DialogText(DialogCharacter.Worker3, "level61_1", string.Empty), new DialogText(DialogCharacter.FirstLady, "level61_2", string.Empty) });
        CheckDialog(62, "jewelry", new DialogText[] { new DialogText(DialogCharacter.Governor, "level65_1", string.Empty), new DialogText(DialogCharacter.FirstLady, "level65_2", string.Empty) });
        CheckDialog(68, "house5", new DialogText[] { new DialogText(DialogCharacter.Mayor, "level70", string.Empty) });
        CheckDialog(72, "docks", new DialogText[] { new DialogText(DialogCharacter.Governor, "level75", string.Empty) });
        CheckDialog(78, "farol", new DialogText[] { new DialogText(DialogCharacter.Worker2, "level81_1", string.Empty), new DialogText(DialogCharacter.Mayor, "level81_2", string.Empty) });
        CheckDialog(83, "artisan", new DialogText[] { new DialogText(DialogCharacter.Worker3, "level84_1", string.Empty), new DialogText(DialogCharacter.Mayor, "level84_2", string.Empty) });
        CheckDialog(88, "house6", new DialogText[] { new DialogText(DialogCharacter.FirstLady, "level89", string.Empty) });
        CheckDialog(93, "obelisque", new DialogText[] { new DialogText(DialogCharacter.Mayor, "level94", string.Empty) });
        CheckDialog(97, "house7", new DialogText[] { new DialogText(DialogCharacter.Worker3, "level99_1", string.Empty), new DialogText(DialogCharacter.FirstLady, "level99_2", string.Empty) });
        CheckDialog(101, "ship1", new DialogText[] { new DialogText(DialogCharacter.Governor, "level104_1", string.Empty), new DialogText(DialogCharacter.Worker2, "level104_2", string.Empty) });
        CheckDialog(106, "ship2", new DialogText[] { new DialogText(DialogCharacter.Mayor, "level108_1", string.Empty), new DialogText(DialogCharacter.Worker1, "level108_2", string.Empty) });
        CheckDialog(110, string.Empty, new DialogText[] { new DialogText(DialogCharacter.FirstLady, "ending", string.Empty) });
    }

    /// <summary>
    /// Shows a dialog once ActiveLevel reaches Level and no id of "level" plus Level is in
    /// SaveData.Dialogs. The id uses the threshold, not the text keys, so threshold 6 is tracked as
    /// "level6" although its lines are "level7_1" and "level7_2". This method only reads
    /// SaveData.Dialogs.
    /// </summary>
    private void CheckDialog(int Level, string _ItemToUnlock, DialogText[] dialogTexts)
    {
        if (!MapDialog.gameObject.activeSelf)
            if (Main.main.player.SaveData.ActiveLevel >= Level)
                if (!Main.main.player.SaveData.Dialogs.Contains("level" + Level))
                {
                    MapDialog.Show("level" + Level, _ItemToUnlock, dialogTexts);
                    if (Level == 110) MasterAudio.PlaySound("this_is_an_awesome_village");
                    // The dialogs at 28 and 49 also mark a building as damaged: the save flag, the
                    // map sprite and the BuyItem state are all updated together.
                    if (Level == 28)
                    {
                        BuyHouse1.BuyItemSave.Damaged = true;
                        BuyHouse1.MapItem.UpdateDamaged(true);
                        BuyHouse1.Load();
                    }
                    if (Level == 49)
                    {
                        BuyTavern.BuyItemSave.Damaged = true;
                        BuyTavern.MapItem.UpdateDamaged(true);
                        BuyTavern.Load();
                    }
                }
    }

    public void FixedUpdate()
    {
        // Refreshes the objectives badge on every physics step and hides it at zero.
        var total = MapObjetives.Total();
        labelObjectives.SetText("{0}", total);
        labelObjectives.transform.parent.gameObject.SetActive(total > 0);
        if (Main.main.BlockedUITickCount <= 0)
            if (MapObjetives.NeedShow())
                if (Dialogs.Modals.Count == 0)
                    if (!MapDialog.gameObject.activeSelf)
                        if (Main.main.player.SaveData.ShowObjectivesWarning)
                        {
                            ObjectiveTickCount += Time.fixedDeltaTime;
                            // ObjectiveTickCount is public and not reset in this class, so after
                            // the first second ShowObjectives is called on every qualifying step.
                            if (ObjectiveTickCount > 1) MapObjetives.ShowObjectives();
                        }
    }

    public void Objectives()
    {
        Dialogs.ShowDialog(frameObjectives, 0f, ShowEffect.Move);
    }

    public void ShowHideStore()
    {
        // Toggles on Visible; Hide clears it, and showing goes through MapMainMenuControl.
        if (!Visible)
            MapMainMenuControl.instance.ShowStore(false, 0f);
        else
            Hide();
    }

    public void HideEye()
    {
        MapMainMenuControl.instance.btShowHideAll.DOFade(0, 0.5f);
    }

    public void ShowEye()
    {
        MapMainMenuControl.instance.btShowHideAll.DOFade(1, 0.5f);
    }
}
