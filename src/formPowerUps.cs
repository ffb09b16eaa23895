/*
 * Purchase dialog for one of four power-ups. Buy prices a pack of 1, 3 or 6 from the unit Price,
 * 10% and 20% off the larger packs; if affordable it deducts diamonds, adds the quantity to the
 * matching SaveData counter, plays a sound and closes, otherwise it briefly swaps that pack's
 * price for a more-diamonds notice. While the dialog is open, the Level transform is moved to the
 * end of its sibling list.
 */
using System;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formPowerUps : MonoBehaviour
{
    [Header("Editor")]
    public TextMeshProUGUI titleUpgrade;

    public TextMeshProUGUI DescriptionUpgrade;

    public TextMeshProUGUI labelPrice;

    public TextMeshProUGUI labelPrice2;

    public TextMeshProUGUI labelPrice3;

    public Image SpriteUpgrade;

    public Image SpriteUpgrade2;

    public Image SpriteUpgrade3;

    public Image SpriteUpgrade4;

    public CanvasGroup GroupPrice1;

    public CanvasGroup GroupMoreDiamonds1;

    public CanvasGroup GroupPrice3;

    public CanvasGroup GroupMoreDiamonds3;

    public CanvasGroup GroupPrice6;

    public CanvasGroup GroupMoreDiamonds6;

    public RectTransform Level;

    [Header("Runtime")]
    public int Price;

    public PowerUps PowerUp;

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void OnEnable()
    {
        // The last sibling draws on top in Unity UI; OnDisable moves it back to first when the
        // dialog closes.
        Level.SetAsLastSibling();
    }

    public void OnDisable()
    {
        Level.SetAsFirstSibling();
    }

    public void Buy(int Qtde)
    {
        var _price = 0;

        // With Price 100, one costs 100, three cost round(270) = 270 and six cost round(480) =
        // 480; any other quantity leaves the price at 0.
        if (Qtde == 1) _price = Price;

        if (Qtde == 3) _price = Mathf.RoundToInt(Price * 3f * 0.9f);

        if (Qtde == 6) _price = Mathf.RoundToInt(Price * 6f * 0.8f);

        // Affordability counts saved diamonds plus this level's DiamondScore, while only
        // SaveData.Diamond is reduced.
        if (Main.main.player.SaveData.Diamond + Cannon.instance.Statistics.DiamondScore >= _price)
        {
            Main.main.player.SaveData.Diamond -= _price;
            switch (PowerUp)
            {
                case PowerUps.PowerUp1:
                    Main.main.player.SaveData.PowerUp1 += Qtde;
                    break;
                case PowerUps.PowerUp2:
                    Main.main.player.SaveData.PowerUp2 += Qtde;
                    break;
                case PowerUps.PowerUp3:
                    Main.main.player.SaveData.PowerUp3 += Qtde;
                    break;
                case PowerUps.PowerUp4:
                    Main.main.player.SaveData.PowerUp4 += Qtde;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            MasterAudio.PlaySound("sfx_buy");
            Dialogs.CloseDialog(gameObject);
        }
        else
        {
            if (Qtde == 1)
            {
                // The notice fades in and the price out over 1 s; the reverse tweens wait 2 s, so
                // the notice is fully visible from 1 s to 2 s before fading back by 3 s.
                GroupMoreDiamonds1.DOFade(1f, 1f);
                GroupPrice1.DOFade(0f, 1f);

                GroupPrice1.DOFade(1f, 1f).SetDelay(2f);
                GroupMoreDiamonds1.DOFade(0f, 1f).SetDelay(2f);
            }

            if (Qtde == 3)
            {
                GroupMoreDiamonds3.DOFade(1f, 1f);
                GroupPrice3.DOFade(0f, 1f);

                GroupPrice3.DOFade(1f, 1f).SetDelay(2f);
                GroupMoreDiamonds3.DOFade(0f, 1f).SetDelay(2f);
            }

            if (Qtde == 6)
            {
                GroupMoreDiamonds6.DOFade(1f, 1f);
                GroupPrice6.DOFade(0f, 1f);

                GroupPrice6.DOFade(1f, 1f).SetDelay(2f);
                GroupMoreDiamonds6.DOFade(0f, 1f).SetDelay(2f);
            }

            MasterAudio.PlaySound("sfx_morediamonds");
        }
    }
}
