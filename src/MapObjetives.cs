using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;

/// <summary>
/// The village objectives: items unlocked but not bought, and bought items damaged but not fixed.
/// They are shown on the MapObjective cards under MapStore.instance.frameObjectives.
/// </summary>
public static class MapObjetives
{
    static bool ToBuy(BuyItemSave _save)
    {
        return _save.Unlocked && !_save.Bought;
    }

    static bool ToFix(BuyItemSave _save)
    {
        return _save.Bought && _save.Damaged && !_save.Fixed;
    }

    /// <summary>
    /// A completion is shown only for an objective that was shown.
    /// </summary>
    static bool BuyCompleted(BuyItemSave _save)
    {
        return _save.Bought && !_save.NeedShowObjective && _save.NeedShowObjectiveCompleted;
    }

    static bool FixCompleted(BuyItemSave _save)
    {
        return _save.Damaged && _save.Fixed && !_save.NeedShowObjectiveToFix && _save.NeedShowObjectiveToFixCompleted;
    }

    /// <summary>
    /// Counts the objectives. While the objectives dialog is closed it also lays the current ones
    /// out on the cards, so the Objectives button always opens an up-to-date list.
    /// </summary>
    public static int Total()
    {
        int total = 0;
        foreach (BuyItem item in MapStore.instance.BuyItems)
        {
            if (ToBuy(item.BuyItemSave) || ToFix(item.BuyItemSave)) total++;
        }
        if (!MapStore.instance.frameObjectives.gameObject.activeSelf) ShowCards(false);
        return total;
    }

    public static bool NeedShow()
    {
        foreach (BuyItem item in MapStore.instance.BuyItems)
        {
            BuyItemSave save = item.BuyItemSave;
            if ((ToBuy(save) && save.NeedShowObjective) || BuyCompleted(save) || (ToFix(save) && save.NeedShowObjectiveToFix) || FixCompleted(save))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Opens the objectives dialog, plays the pending animations and clears the flags shown.
    /// </summary>
    public static void ShowObjectives()
    {
        MapStore.instance.ObjectiveTickCount = 0;
        ShowCards(true);
        MapStore.instance.Objectives();
    }

    /// <summary>
    /// One card per objective and, when animating, per pending completion; spare cards are hidden.
    /// </summary>
    static void ShowCards(bool _animate)
    {
        List<MapObjective> cards = new List<MapObjective>(MapStore.instance.frameObjectives.GetComponentsInChildren<MapObjective>(true));
        int used = 0;
        foreach (BuyItem item in MapStore.instance.BuyItems)
        {
            if (used >= cards.Count) break;
            BuyItemSave save = item.BuyItemSave;
            if (_animate && BuyCompleted(save))
            {
                Card(cards[used++], item).ShowObjectiveCompleted();
                save.NeedShowObjectiveCompleted = false;
            }
            else if (_animate && FixCompleted(save))
            {
                Card(cards[used++], item).ShowObjectiveToFixCompleted();
                save.NeedShowObjectiveToFixCompleted = false;
            }
            else if (ToBuy(save))
            {
                MapObjective card = Card(cards[used++], item);
                if (_animate && save.NeedShowObjective)
                {
                    card.ShowObjective();
                    save.NeedShowObjective = false;
                }
            }
            else if (ToFix(save))
            {
                MapObjective card = Card(cards[used++], item);
                if (_animate && save.NeedShowObjectiveToFix)
                {
                    card.ShowObjectiveToFix();
                    save.NeedShowObjectiveToFix = false;
                }
            }
        }

        for (int i = used; i < cards.Count; i++)
        {
            cards[i].gameObject.SetActive(false);
        }
    }

    static MapObjective Card(MapObjective _card, BuyItem _item)
    {
        _card.gameObject.SetActive(true);
        _card.transform.localScale = Vector3.one;
        _card.Objective = _item.ItemToBuy.name;
        _card.labelObjective.text = LocalizationManager.GetTermTranslation("Village/" + _item.ItemImage.sprite.name);
        _card.labelObjective.fontStyle = FontStyles.Normal;
        _card.labelObjective.maxVisibleCharacters = 99999;
        _card.Completed.isOn = false;
        return _card;
    }
}
