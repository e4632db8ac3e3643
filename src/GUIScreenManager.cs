/*
 * Keeps one full-screen GUI screen alive at a time and swaps it when the game state changes. Each
 * screen is cloned from a prefab, looked up by screen type once the game has loaded. A switch
 * hides and destroys the current clone, optionally behind the GUIManager close/open transition,
 * then clones and shows the next one. A stack records the visited types so the user can go back.
 * Input is off while a screen is being hidden and comes back on when the next one starts opening.
 * A lazily created versus overlay and a single layered screen can sit on top, each with its own
 * show and destroy path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIScreenManager : SingletonMonoBehaviour<GUIScreenManager>
{
    /// <summary>
    /// Screen prefabs assigned in the inspector; they are moved into screenByType and this list is
    /// emptied when the game finishes loading.
    /// </summary>
    [SerializeField]
    private List<GUIScreen> screens;

    [SerializeField]
    private List<ScreenType> screensWithSwitchAnimation;

    [SerializeField]
    private List<ScreenType> screensWithUniversalScreen;

    [SerializeField]
    private List<ScreenType> screensClearingHistory;

    /// <summary>
    /// Prefab lookup keyed by the integer value of each screen's Type; it is filled only in
    /// GameManager_OnGameLoaded, so lookups before that find nothing.
    /// </summary>
    private Dictionary<int, GUIScreen> screenByType = new Dictionary<int, GUIScreen>();
    /// <summary>
    /// Types of shown screens, most recent on top; a type is pushed when shown and popped when
    /// hidden with history removal or when going back.
    /// </summary>
    private Stack<ScreenType> historyScreens = new Stack<ScreenType>();
    private GUIScreen activeScreen;
    private Transform cachedTransform;

    private IGameScreen gameScreen;
    private GUIScreen gameScr;
    private ResultScreen resultScreen;
    private MainMenuScreen mainMenuScreen;
    private VersusScreen versusScreen;
    private ChestShopScreen chestsShopScreen;

    /// <summary>
    /// Overlay clone placed in front of the active screen; while it is non-null,
    /// ShowOverlayerScreen does nothing.
    /// </summary>
    private GUIScreen layeredScreen;

    private static Action cachedCallback;

    public GUIScreen ActiveScreen
    {
        get
        {
            return this.activeScreen;
        }
    }

    public Transform CachedTransform
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = base.transform;
            }
            return cachedTransform;
        }
    }

    public IGameScreen GameScreen
    {
        get
        {
            return this.gameScreen;
        }
    }

    public MainMenuScreen MainMenuScreen
    {
        get
        {
            return this.mainMenuScreen;
        }
    }


    public ChestShopScreen ChestsShopScreen
    {
        get
        {
            return this.chestsShopScreen;
        }
    }

    public GUIScreen LayeredScreen
    {
        get
        {
            return this.layeredScreen;
        }
    }

    public ResultScreen ResultScreen
    {
        get
        {
            return this.resultScreen;
        }
    }

    public VersusScreen VersusScreen
    {
        get
        {
            return this.versusScreen;
        }
    }

    /// <summary>
    /// The load handler stays bound for the object's whole lifetime, while state changes are
    /// followed only while the component is enabled.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        GameManager.OnGameLoaded += GameManager_OnGameLoaded;
    }

    private void OnEnable()
    {
        GameManager.OnGameStateChanged += GameManager_OnGameStateChanged;
    }

    private void OnDisable()
    {
        GameManager.OnGameStateChanged -= GameManager_OnGameStateChanged;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameManager.OnGameLoaded -= GameManager_OnGameLoaded;
    }

    /// <summary>
    /// The current screen is hidden without dropping it from history, so it stays under the new
    /// one. The transition is skipped when t is not listed in screensWithSwitchAnimation or when
    /// the caller disables it.
    /// </summary>
    public void ShowNextScreen(ScreenType t, Action callback = null, bool disableSwitchAnimation = false)
    {
        HideActiveScreen(() =>
        {
            ShowActiveScreen(t, callback, disableSwitchAnimation);
        }, !screensWithSwitchAnimation.Contains(t) || disableSwitchAnimation, false);
    }

    /// <summary>
    /// Needs at least two entries, so the first screen cannot be left. Example with history
    /// [MainMenu, Shop] and Shop on top: hiding pops Shop, the lambda pops MainMenu and
    /// ShowActiveScreen pushes it back, leaving [MainMenu].
    /// </summary>
    public void ShowPreviousScreen(Action callback = null, bool disableSwitchAnimation = false)
    {
        if (historyScreens.Count > 1)
        {
            HideActiveScreen(() =>
            {
                ScreenType screenType = historyScreens.Pop();
                ShowActiveScreen(screenType, callback, disableSwitchAnimation);
            }, disableSwitchAnimation);
        }
    }

    /// <summary>
    /// The versus clone is created on first use and reused until HideVersusScreen destroys it, so
    /// repeated calls only replay Show.
    /// </summary>
    public void ShowVersusScreen(Action callback = null)
    {
        if (versusScreen == null)
        {
            versusScreen = Instantiate(GetScreenByType(ScreenType.Versus) as VersusScreen);
            versusScreen.name = GetScreenByType(ScreenType.Versus).name;
            versusScreen.CachedTransform.parent = CachedTransform;
            versusScreen.CachedTransform.localPosition = Vector3.zero;
            versusScreen.CachedTransform.localScale = Vector3.one;
            versusScreen.gameObject.SetActive(true);
        }
        versusScreen.Show((control) =>
        {
            if (callback != null) callback();
        });
    }

    /// <summary>
    /// Destroys the overlay only after its hide animation ends; with no overlay the callback runs
    /// at once, so callers can chain on it either way.
    /// </summary>
    public void HideVersusScreen(Action callback = null)
    {
        if (versusScreen != null)
        {
            versusScreen.Hide((control) =>
            {
                Destroy(versusScreen.gameObject);
                versusScreen = null;
                if (callback != null) callback();
            });
        }
        else if (callback != null) callback();
    }

    /// <summary>
    /// Runs inside a full transition: the switch curtain closes, the layered clone is created at z
    /// -25 instead of the default 1, then the curtain opens and the clone plays its Show.
    /// </summary>
    public void ShowOverlayerScreen(ScreenType t)
    {
        if (layeredScreen == null)
        {
            Action closeCallback = delegate
            {
                Action openCallback = delegate
                {
                    layeredScreen.Show((control) =>
                    {
                        if (layeredScreen != null) layeredScreen.OpenAnimationEnd();
                    });
                };
                if (layeredScreen != null) layeredScreen.OpenAnimationStart();
                InstantiateScreen(ref layeredScreen, screenByType, t, -25f);
                GUIManager.OpenAnimation(openCallback);
            };
            GUIManager.InputEnable(this);
            GUIManager.CloseAnimation(closeCallback);
        }
    }

    /// <summary>
    /// The field is not cleared after Destroy; Unity compares a destroyed object as equal to null,
    /// and that lets the null checks here and in ShowOverlayerScreen treat it as gone once the
    /// destroy has taken effect. Without the open animation, the close callback runs directly, with
    /// no curtain and no OpenAnimationStart on the active screen.
    /// </summary>
    public void HideLayeredScreen(ScreenType t, bool isOpenAnimationNeeded = true)
    {
        if (layeredScreen != null)
        {
            Action closeCallBack = delegate
            {
                if (layeredScreen != null)
                    Destroy(layeredScreen.gameObject);
                Action openCallback = delegate
                {
                    ActiveScreen.OpenAnimationStart();
                };
                if (isOpenAnimationNeeded)
                    GUIManager.OpenAnimation(openCallback);
            };
            GUIManager.InputEnable(this);
            if (isOpenAnimationNeeded)
                GUIManager.CloseAnimation(closeCallBack);
            else if (closeCallBack != null)
                closeCallBack();
        }
    }

    /// <summary>
    /// Uses the dictionary indexer, which throws KeyNotFoundException for a type with no registered
    /// prefab.
    /// </summary>
    public GUIScreen GetScreenByType(ScreenType type)
    {
        return this.screenByType[(int)type];
    }

    /// <summary>
    /// The name is copied from the prefab so the clone does not carry Unity's "(Clone)" suffix;
    /// zOffset moves it along local z from the manager's origin.
    /// </summary>
    private void InstantiateScreen(ref GUIScreen screen, Dictionary<int, GUIScreen> screens, ScreenType screenType, float zOffset = 1f)
    {
        screen = Instantiate(screens[(int)screenType]);
        screen.name = this.screenByType[(int)screenType].name;
        screen.CachedTransform.parent = CachedTransform;
        screen.CachedTransform.localPosition = Vector3.zero + Vector3.forward * zOffset;
        screen.CachedTransform.localScale = Vector3.one;
    }

    private T GetScreenByType<T>(ScreenType type) where T : GUIScreen
    {
        return GetScreenByType(type) as T;
    }

    private void ShowActiveScreen(ScreenType t, Action callback = null, bool disableSwitchAnimation = false)
    {
        // A listed type starts a fresh history, so going back cannot pass it.
        bool isClearingHistory = screensClearingHistory.Contains(t);
        if (isClearingHistory)
        {
            historyScreens.Clear();
        }

        InstantiateScreen(ref activeScreen, screenByType, t);
        // Keeps typed references to the last Game, Result and MainMenu clones for the public
        // getters; a cast throws if that prefab is not of the expected class.
        switch (ActiveScreen.Type)
        {
            case ScreenType.Game:
                gameScreen = (IGameScreen)ActiveScreen;
                break;
            case ScreenType.Result:
                resultScreen = (ResultScreen)ActiveScreen;
                break;
            case ScreenType.MainMenu:
                mainMenuScreen = (MainMenuScreen)ActiveScreen;
                break;
        }

        // Pushed before the show animation runs, so the history already names this screen while it
        // is opening.
        historyScreens.Push(ActiveScreen.Type);
        var action = new Action(() =>
        {
            ActiveScreen.Show((control) =>
            {
                if (ActiveScreen != null) ActiveScreen.OpenAnimationEnd();
                if (callback != null) callback();
            });
        });
        // Input that HideActiveScreen turned off is turned back on here, before the open
        // transition and Show have finished.
        if (ActiveScreen != null) ActiveScreen.OpenAnimationStart();
        GUIManager.InputEnable(this);
        // Same skip rule as ShowNextScreen; otherwise Show starts only after the switch curtain
        // has opened.
        if (!screensWithSwitchAnimation.Contains(t) || disableSwitchAnimation)
        {
            action();
        }
        else
        {
            GUIManager.OpenAnimation(action);
        }
    }

    /// <summary>
    /// needRemoveFromHistory defaults to true, and ShowPreviousScreen relies on that to drop the
    /// screen it leaves.
    /// </summary>
    private void HideActiveScreen(Action callback = null, bool disableSwitchAnimation = false, bool needRemoveFromHistory = true)
    {
        Action hideAction = delegate
        {
            if (ActiveScreen != null)
            {
                ActiveScreen.CloseAnimationEnd();
                ActiveScreen.Hide((control) =>
                {
                    Destroy(ActiveScreen.gameObject);
                    // Only the top entry is popped, and only if it matches this screen's type, so
                    // an entry for a different type is left in place.
                    if (needRemoveFromHistory && historyScreens.Peek() == ActiveScreen.Type)
                    {
                        historyScreens.Pop();
                    }
                    // Cleared before the callback, so code in the callback sees no active screen.
                    activeScreen = null;
                    if (callback != null) callback();
                });
            }
            else if (callback != null) callback();
        };
        // Input stays off from here until ShowActiveScreen re-enables it, so nothing can be tapped
        // during the hide and the curtain.
        if (ActiveScreen != null) ActiveScreen.CloseAnimationStart();
        GUIManager.InputDisable(this);
        if (disableSwitchAnimation)
        {
            hideAction();
        }
        else
        {
            GUIManager.CloseAnimation(hideAction);
        }
    }

    /// <summary>
    /// Input is off while the lookup is built and comes back only if a screen is already active. A
    /// second prefab with the same Type makes Add throw ArgumentException; emptying the list means
    /// a repeated load event adds nothing.
    /// </summary>
    private void GameManager_OnGameLoaded()
    {
        GUIManager.InputDisable(this);
        foreach (var screen in screens)
        {
            this.screenByType.Add(((int)screen.Type), screen);
        }
        screens.Clear();
        if (ActiveScreen != null) GUIManager.InputEnable(this);
    }

    private void GameManager_OnGameStateChanged(GameState prevState, GameState state)
    {
        // States not listed below keep None and reach the plain ShowNextScreen call at the end.
        ScreenType t = ScreenType.None;
        switch (state)
        {
            case GameState.Map:
            case GameState.Menu:
                t = ScreenType.MainMenu;
                break;
            case GameState.Versus:
                t = ScreenType.Versus;
                break;
            case GameState.Game:
                t = ScreenType.Game;
                break;
            case GameState.Result:
                t = ScreenType.Result;
                break;
            case GameState.Room:
                t = ScreenType.Room;
                break;
            case GameState.SelectTank:
                t = ScreenType.SelectTank;
                break;
            case GameState.Arsenal:
                t = ScreenType.Arsenal;
                break;
            case GameState.Shop:
                t = ScreenType.Shop;
                break;
            case GameState.Gift:
                t = ScreenType.Gift;
                break;
            // Tutorial does not switch screens; LevelManager takes over and the rest of the method
            // is skipped.
            case GameState.Tutorial:
                SingletonMonoBehaviour<LevelManager>.Instance.StartTutorial();
                return;
            default:
                break;
        }

        // Entering Versus shows the Game screen under the versus overlay in one transition. Behind
        // the closed curtain the background is hidden, the level is built and the Game screen is
        // shown with its own animation disabled. The overlay is then shown unless the level is the
        // tutorial, and only then does the curtain open.
        if (t == ScreenType.Versus)
        {
            Action hideBackgroundAction = delegate
            {
                SingletonMonoBehaviour<LevelManager>.Instance.HideBackground();
                SingletonMonoBehaviour<LevelManager>.Instance.CreateLevel();
                ShowNextScreen(ScreenType.Game, () =>
                {
                    if (SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType != LevelType.LevelTutorial)
                    {
                        ShowVersusScreen(() =>
                        {
                            GUIManager.OpenAnimation(null);
                        });
                    }
                    else
                    {
                        GUIManager.OpenAnimation(null);
                    }
                }, true);
            };
            GUIManager.CloseAnimation(hideBackgroundAction, false);
        }
        else if (t == ScreenType.Game)
        {
            HideVersusScreen(() =>
            {
                SingletonMonoBehaviour<LevelManager>.Instance.Level.ShowBanner();
            });
        }
        else if (t == ScreenType.Gift || t == ScreenType.Arsenal || t == ScreenType.Result || t == ScreenType.MainMenu)
        {
            Action hideBackgroundAction = delegate
            {
                if (t == ScreenType.Result || t == ScreenType.MainMenu)
                {
                    SingletonMonoBehaviour<LevelManager>.Instance.ShowBackground();
                }
                ShowNextScreen(t, () =>
                {
                    float delay = t == ScreenType.MainMenu ? 0.1f : 0f;
                    SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () =>
                    {
                        GUIManager.OpenAnimation(null);
                    }, delay);
                }, true);
            };
            GUIManager.CloseAnimation(hideBackgroundAction, false);
        }
        else
        {
            ShowNextScreen(t);
        }
    }
}
