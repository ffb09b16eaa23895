/*
 * Shows a floating info card for a store item: a localized title and description taken from the
 * item sprite's name, the repair price and a damaged marker. Show positions the card beside the
 * given point and fades it in; Hide only fades it out.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

public class MapInfo : MonoBehaviour {
    public TextMeshProUGUI labelTitle;
    public TextMeshProUGUI labelDescription;
    public TextMeshProUGUI labelPriceToFix;
    public RectTransform frameDamaged;
    public CanvasGroup CanvasGroup;
    [Header("Runtime")] public BuyItem BuyItem;

    void Start() { }

    void Update() { }

    internal void Show(BuyItem _buyItem, Vector3 _position) {
        BuyItem = _buyItem;

        // Terms are "Village/<sprite name>" and the same with "_desc" appended.
        labelTitle.text = LocalizationManager.GetTermTranslation("Village/" + BuyItem.ItemImage.sprite.name);
        labelDescription.text =
            LocalizationManager.GetTermTranslation("Village/" + BuyItem.ItemImage.sprite.name + "_desc");
        labelPriceToFix.text = BuyItem.PriceToFix.ToString();
        gameObject.SetActive(true);
        CanvasGroup.alpha = 0;
        CanvasGroup.DOFade(1, 0.3f);
        // Points with x above 0 put the card 300 to the left, others 100 to the right; y above 150
        // drops by 200. Point (400, 300) gives (100, 100, 0).
        if (_position.x > 0) {
            transform.position = new Vector3(_position.x - 300, _position.y > 150 ? _position.y - 200 : _position.y, 0);
        } else {
            transform.position = new Vector3(_position.x + 100, _position.y > 150 ? _position.y - 200 : _position.y, 0);
        }

        // The marker shows only for an item that is damaged and not yet fixed.
        frameDamaged.gameObject.SetActive(_buyItem.BuyItemSave.Damaged && _buyItem.BuyItemSave.Fixed == false);
    }

    public void Hide() { CanvasGroup.DOFade(0, 0.3f); }
}
