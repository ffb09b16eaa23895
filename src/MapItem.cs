/*
 * A clickable building on the map. Hovering shows its store entry's MapInfo card, clicking repairs
 * it through that entry when it is damaged, and Buy plays the construction sequence. Hover and
 * click are ignored over UI, under a modal, while Main's blocked-UI count is positive, or when the
 * store screen is not active. Entries are found by scanning MapStore.BuyItems for the one whose
 * MapItem is this object.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class MapItem : MonoBehaviour {
    public SpriteRenderer Sprite;
    public List<SpriteRenderer> SpritesToFade;
    public List<SpriteRenderer> Building;
    public SpriteRenderer SpriteToDisable;
    public Sprite Fixed;
    public Sprite Damaged;
    public GameObject DamageGameObject;

    /// <summary>
    /// At start, fade sprites are enabled and scaffolding objects hidden, so Buy has a known state
    /// to animate from.
    /// </summary>
    void Awake() {
        Sprite = GetComponent<SpriteRenderer>();

        foreach (SpriteRenderer SpriteRenderer in SpritesToFade) {
            SpriteRenderer.enabled = true;
        }

        foreach (SpriteRenderer item in Building) {
            item.gameObject.SetActive(false);
        }
    }

    // Update is called per frame
    void Update() {
        // SpriteToDisable is forced inactive on every frame while it is assigned.
        if (SpriteToDisable != null) {
            if (SpriteToDisable.gameObject.activeSelf) {
                SpriteToDisable.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Construction sequence: the scaffolding fades in over 0.5 seconds, fades out from 3 to 8
    /// seconds and its particles stop at 6.5. The final sprites fade in from 3 to 10 seconds.
    /// </summary>
    internal void Buy() {
        MapStore.instance.Hide();
        MasterAudio.PlaySound("sfx-construct");

        foreach (SpriteRenderer SpriteRenderer in SpritesToFade) {
            SpriteRenderer.gameObject.SetActive(true);
            SpriteRenderer.color = new Color(1, 1, 1, 0);
            SpriteRenderer.DOFade(1, 7).SetDelay(3);
        }

        for (int i = 0; i < Building.Count; i++) {
            SpriteRenderer item = Building[i];
            item.gameObject.SetActive(true);
            item.color = new Color(1, 1, 1, 0);
            item.DOFade(1, 0.5f);
            ParticleSystem ps = item.GetComponentInChildren<ParticleSystem>();
            item.DOFade(0, 5).SetDelay(3);
            DOVirtual.DelayedCall(3 + 3.5f, () => { ps.Stop(); });
        }

        // The store returns at 9.5 seconds, and the blocked count of 10 matches the sequence
        // length.
        DOVirtual.DelayedCall(3 + 6.5f, () => { MapMainMenuControl.instance.ShowStore(false); });
        Main.main.SetBlockedUITickCount(10);
    }

    /// <summary>
    /// The sprite swaps only when a Damaged sprite is assigned; the damage object toggles whenever
    /// it is assigned.
    /// </summary>
    internal void UpdateDamaged(bool _damaged) {
        if (Damaged != null) {
            Sprite.sprite = _damaged ? Damaged : Fixed;
        }

        if (DamageGameObject != null) {
            DamageGameObject.gameObject.SetActive(_damaged);
        }
    }

    public void OnMouseEnter() {
        if (EventSystem.current.IsPointerOverGameObject()) {
            return;
        }

        // Unlike a click, hover also needs MapStore.Visible.
        if (Dialogs.Modals.Count <= 0 && MapStore.instance != null && MapStore.instance.gameObject.activeSelf &&
            Main.main.BlockedUITickCount <= 0 && MapStore.instance.Visible &&
            MapMainMenuControl.instance.ActiveScreen == ActiveScreen.Store) {
            foreach (BuyItem BuyItem in MapStore.instance.BuyItems) {
                if (BuyItem.MapItem == this) {
                    MapStore.instance.MapInfo.Show(BuyItem, transform.position);
                    break;
                }
            }
        }
    }

    public void OnMouseDown() {
        // As with hover, a click on UI, under a modal or while UI is blocked repairs nothing.
        if (EventSystem.current.IsPointerOverGameObject()) {
            return;
        }

        if (Dialogs.Modals.Count <= 0 && MapStore.instance != null && MapStore.instance.gameObject.activeSelf &&
            Main.main.BlockedUITickCount <= 0 &&
            MapMainMenuControl.instance.ActiveScreen == ActiveScreen.Store) {
            foreach (BuyItem BuyItem in MapStore.instance.BuyItems) {
                if (BuyItem.MapItem == this) {
                    if (BuyItem.BuyItemSave.Damaged && BuyItem.BuyItemSave.Fixed == false) {
                        BuyItem.Buy();
                        // Buy sets Fixed only when it charged; short of gold the building stays damaged.
                        if (!BuyItem.BuyItemSave.Fixed) break;
                        BuyItem.MapItem.UpdateDamaged(false);
                        MapStore.instance.MapInfo.Hide();
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Hides the card on any exit, whatever the gates above.
    /// </summary>
    public void OnMouseExit() {
        if (MapStore.instance && MapStore.instance.MapInfo) {
            MapStore.instance.MapInfo.Hide();
        }
    }
}
