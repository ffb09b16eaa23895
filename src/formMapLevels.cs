/*
 * Builds the 110 level replay buttons and scrolls their list toward the player's unlocked level,
 * saving the scroll offset every frame so the list reopens where it was left.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class formMapLevels : MonoBehaviour
{
    [Header("Editor")]
    public GameObject Prefab;
    public RectTransform Content;

    public void CreateLevelButtons()
    {
        for (int i = 1; i <= 110; i++)
        {
            var NewItem = Instantiate(Prefab).GetComponent<LevelReplay>();
            NewItem.transform.SetParent(Content);
            NewItem.transform.localScale = Vector3.one;
            NewItem.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            NewItem.SetLevel(i);
        }
    }

    public void OnEnable()
    {
        // Uses integer division: UnlockedLevel 25 gives (12 - 2) * 120 = 1200, while levels 1 to 3
        // come out negative and clamp to 0.
        var InitY = (Main.main.player.SaveData.UnlockedLevel / 2 - 2) * 120;
        if (InitY < 0) InitY = 0;
        if (InitY > 6065) InitY = 6065;
        MapStore.instance.MapDialog.HideAllItems();
        // Starts from the saved offset, then tweens for one second only if that offset is more
        // than 1 unit from the target.
        Content.anchoredPosition = new Vector2(0, Main.main.player.SaveData.MapStoreLevelY);
        if (Math.Abs(Content.GetComponent<RectTransform>().anchoredPosition.y - InitY) > 1)
            Content.DOAnchorPosY(InitY, 1).SetEase(Ease.InOutSine);
    }

    private void Start()
    {
    }

    private void Update()
    {
        Main.main.player.SaveData.MapStoreLevelY = (int)Content.anchoredPosition.y;
    }
}
