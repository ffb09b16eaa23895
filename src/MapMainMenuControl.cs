/*
 * Drives the map screen's two layouts, main menu and store, by sliding panels and the logo on and
 * off screen with DOTween and fading one of two Spine hosts in or out. Each Show method has an
 * animated path and an instant path. The animated path runs only in play mode when its flag is not
 * set. The instant path snaps to the same end positions and runs in the editor and on a return
 * from a game. In the editor, Update watches the ActiveScreen field and applies the matching
 * layout when it changes. ShowStore moves the menu pieces away and hands the delayed entry to
 * ShowStoreDelay, while ShowMainMenu calls HideStore before bringing the menu back.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[ExecuteInEditMode]
public class MapMainMenuControl : MonoBehaviour
{
    public MainMenu MainMenu;
    
    public RectTransform framePlay;
    public RectTransform frameWelcome;
    public RectTransform frameStore;
    public GameObject Logo;
    public MapStore MapStore;
    public RectTransform frameLevel;
    public CanvasGroup btObjective;
    public CanvasGroup btShowHideAll;
    public RectTransform frameCoins;

    /// <summary>
    /// Target layout, set by the Show methods and, in the editor, from the inspector; Update
    /// compares it with CurrentActiveScreen to spot a change.
    /// </summary>
    public ActiveScreen ActiveScreen;
    private ActiveScreen CurrentActiveScreen;
    
    static public MapMainMenuControl instance;
    
    void Awake () {
        instance = this;
        
        foreach (var item in MapStore.Buttons) {
            item.GetComponent<BuyItem>().Load();
        }

        // Store, coin and level frames start hidden and parked off screen (store at y -95, coins
        // and level at y 450), the same values HideStore tweens back to.
        frameStore.gameObject.SetActive(false);
        frameCoins.gameObject.SetActive(false);
        frameLevel.gameObject.SetActive(false);

        frameStore.anchoredPosition = new Vector3(0, -95, 0);
        frameCoins.anchoredPosition = new Vector3(-65, 450, 0);
        frameLevel.anchoredPosition = new Vector3(65, 450, 0);

        // Returning from a game opens the store through the instant path, so no entry animation
        // plays; otherwise the menu is built.
        if (Main.main != null && Main.main.ReturningFromGame)
        {
            ActiveScreen = ActiveScreen.Store;
            ShowStore(true);
        }
        else
        {
            ActiveScreen = ActiveScreen.MainMenu;
            ShowMainMenu();
        }
        
        // Both hosts start hidden; in play mode one is picked with even odds (Random.Range(0,100)
        // below 50 picks FirstLady) and faded from alpha 0 to 1 over 1 s after a 2 s delay.
        MainMenu.FirstLady.gameObject.SetActive(false);
        MainMenu.Mayor.gameObject.SetActive(false);

        if (Application.isPlaying)
        {
            var ToShow = Random.Range(0, 100) < 50 ? MainMenu.FirstLady : MainMenu.Mayor;
            ToShow.Skeleton.A = 0;
            ToShow.gameObject.SetActive(true);
            DOTween.To(() => ToShow.Skeleton.A, x => ToShow.Skeleton.A = x, 1f, 1f).SetDelay(2f);
        }
    }

    void Start () {
    }

    void Update () {
        // Only in edit mode, where ExecuteInEditMode makes Update run: when the inspector value
        // differs from the last applied one, the new layout is applied once. Any ActiveScreen
        // value other than the two handled cases throws.
        if (Application.isPlaying == false && ActiveScreen != CurrentActiveScreen)
        {
            CurrentActiveScreen = ActiveScreen;
            switch(ActiveScreen)
            {
                case ActiveScreen.MainMenu:
                    ShowMainMenu();
                    break;
                case ActiveScreen.Store:
                    ShowStore();
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// DeUmaVez forces the instant path even in play mode.
    /// </summary>
    public void ShowMainMenu(bool DeUmaVez = false)
    {
        if (MapStore.instance)
        {
            MapStore.instance.MapDialog.HideAllItems();
        }
        
        ActiveScreen = ActiveScreen.MainMenu;
        // Both host alphas are zeroed but only the chosen host is activated; it becomes visible
        // only in the animated path, through the fade queued when frameWelcome lands.
        var ToShow = Random.Range(0, 100) < 50 ? MainMenu.FirstLady : MainMenu.Mayor;
        MainMenu.FirstLady.Skeleton.A = 0;
        MainMenu.Mayor.Skeleton.A = 0;
        ToShow.gameObject.SetActive(true);

        if (Application.isPlaying && !DeUmaVez)
        {
            if (MapStore.instance)
            {
                MapStore.instance.Visible = false;
            }
            
            HideStore();
                
            // Animated entry: the logo drops from y 500 to 273 over 2 s; the play and welcome
            // panels rise from -560 to -220 and from -470 to -305 starting at 0.5 s, so the host
            // fade runs from 2.5 s to 3.5 s.
            Logo.transform.localPosition = new Vector3(0, 500, -50);
            framePlay.anchoredPosition = new Vector2(-22, -560);
            frameWelcome.anchoredPosition = new Vector2(294, -470);
            Logo.transform.DOLocalMoveY(273, 2).SetEase(Ease.OutBack);
            framePlay.DOAnchorPosY(-220, 2).SetEase(Ease.OutCirc).SetDelay(0.5f);
            frameWelcome.DOAnchorPosY(-305, 2).SetEase(Ease.OutCirc).SetDelay(0.5f).OnComplete(() =>
            {
                DOTween.To(() => ToShow.Skeleton.A, x => ToShow.Skeleton.A = x, 1f, 1f);
            });
        }
        else
        {
            // Keeps each x and snaps y to the values the animations end at, with the store pieces
            // at their hidden y.
            frameStore.anchoredPosition = new Vector2(frameStore.anchoredPosition.x, -95);
            frameCoins.anchoredPosition = new Vector2(frameCoins.anchoredPosition.x, 450);
            frameLevel.anchoredPosition = new Vector2(frameLevel.anchoredPosition.x, 450);
            Logo.transform.localPosition = new Vector3(Logo.transform.localPosition.x, 273, Logo.transform.localPosition.z);
            framePlay.anchoredPosition = new Vector2(framePlay.anchoredPosition.x, -220);
            frameWelcome.anchoredPosition = new Vector2(frameWelcome.anchoredPosition.x, -305);
        }
    }

    public void HideStore()
    {
        // Killing with complete set to true jumps any running tweens on these targets to their end
        // values before the exit tweens start.
        DOTween.Kill(MapStore.GetComponent<RectTransform>(), true);
        DOTween.Kill(frameCoins.GetComponent<RectTransform>(), true);
        DOTween.Kill(frameLevel.GetComponent<RectTransform>(), true); 
        frameStore.DOAnchorPosY(-95, 0.5f).SetEase(Ease.InSine);
        frameCoins.DOAnchorPosY(450, 0.5f).SetEase(Ease.InSine); 
        frameLevel.DOAnchorPosY(450, 0.5f).SetEase(Ease.InSine); 
        
        btObjective.DOFade(0, 0.5f); 
        // ShowMainMenu sets ActiveScreen to MainMenu before calling here, so from that call the
        // show/hide button always fades out too.
        if (ActiveScreen == ActiveScreen.MainMenu)
        {
            btShowHideAll.DOFade(0, 0.5f);
        }
    }

    /// <summary>
    /// _delay postpones both the exit of the menu pieces and the store entry.
    /// </summary>
    public void ShowStore(bool _DeUmaVez = false, float _delay = 0)
    {
        if (MapStore.instance)
        {
            // Returns early when the store is already visible, so repeated calls don't restart the
            // animations or fade the hosts again; with no MapStore.instance this check is skipped.
            if (MapStore.instance.Visible)
            {
                return;
            }

            MapStore.instance.Visible = true;
        }
        
        // Every active host fades out, one still at alpha 0 awaiting its fade-in too; each is
        // deactivated when its 0.3 s fade ends.
        if (MainMenu.FirstLady.gameObject.activeSelf)
        {
            DOTween.To(() => MainMenu.FirstLady.Skeleton.a, x => MainMenu.FirstLady.Skeleton.a = x, 0f, 0.3f).OnComplete(() =>
            {
                MainMenu.FirstLady.gameObject.SetActive(false);
            });
        }

        if (MainMenu.Mayor.gameObject.activeSelf)
        {
            DOTween.To(() => MainMenu.Mayor.Skeleton.a, x => MainMenu.Mayor.Skeleton.a = x, 0f, 0.3f).OnComplete(() =>
            {
                MainMenu.Mayor.gameObject.SetActive(false);
            });
        }
        
        ActiveScreen = ActiveScreen.Store;
        
        if (Application.isPlaying && !_DeUmaVez)
        {
            // Store frames are reset to their hidden positions so the entry always starts from off
            // screen.
            frameStore.anchoredPosition = new Vector3(0, -95, 0);
            frameCoins.anchoredPosition = new Vector3(-65, 450, 0);
            frameLevel.anchoredPosition = new Vector3(65, 450, 0);
            
            // Stops the main menu's entry tweens where they are, so they cannot carry the logo and
            // panels back over the store once the exit ends.
            Logo.transform.DOKill();
            framePlay.DOKill();
            frameWelcome.DOKill();
            Logo.transform.DOLocalMoveY(500, 0.5f).SetEase(Ease.InBack).SetDelay(_delay);
            framePlay.DOAnchorPosY(-560, 0.5f).SetEase(Ease.InBack).SetDelay(_delay);
            frameWelcome.DOAnchorPosY(-470, 0.5f).SetEase(Ease.InBack).SetDelay(_delay);
            // Entry starts when the 0.5 s exit ends; e.g. _delay 0.2 exits from 0.2 s to 0.7 s,
            // the frames then slide in from 0.7 s to 2.7 s, and the buttons fade in until 3.2 s.
            ShowStoreDelay(0.5f + _delay);
        }
        else
        {
            // Instant path activates the store pieces and snaps them to their shown y (55 and
            // 316), and moves the menu pieces to their hidden y.
            this.MapStore.gameObject.SetActive(true);
            frameCoins.gameObject.SetActive(true);
            frameLevel.gameObject.SetActive(true);
            
            frameStore.anchoredPosition = new Vector2(frameStore.anchoredPosition.x, 55);
            frameCoins.anchoredPosition = new Vector2(frameCoins.anchoredPosition.x, 316);
            frameLevel.anchoredPosition = new Vector2(frameLevel.anchoredPosition.x, 316);
            Logo.transform.localPosition = new Vector3(Logo.transform.localPosition.x, 500, Logo.transform.localPosition.z);
            framePlay.anchoredPosition = new Vector2(framePlay.anchoredPosition.x, -560);
            frameWelcome.anchoredPosition = new Vector2(frameWelcome.anchoredPosition.x, -470);
        }
    }

    /// <summary>
    /// Activates the store frames, starts their 2 s slide in after _Delay, and marks
    /// MapStore.instance visible.
    /// </summary>
    public void ShowStoreDelay(float _Delay = 0)
    {
        this.MapStore.gameObject.SetActive(true);
        frameCoins.gameObject.SetActive(true);
        frameLevel.gameObject.SetActive(true);
            
        DOTween.Kill(MapStore.GetComponent<RectTransform>(), true);
        frameCoins.DOAnchorPosY(316, 2).SetEase(Ease.OutCirc).SetDelay(_Delay);
        // The objective and show/hide buttons fade in only after the level frame finishes its
        // slide.
        frameLevel.DOAnchorPosY(316, 2).SetEase(Ease.OutCirc).SetDelay(_Delay).OnComplete(() => {
            btObjective.DOFade(1, 0.5f); 
            btShowHideAll.DOFade(1, 0.5f);
        });
        frameStore.DOAnchorPosY(55, 2).SetEase(Ease.OutCirc).SetDelay(_Delay);
        
        MapStore.instance.Visible = true;
    }
}
