/*
 * Drives a two-page game menu: the first page offers single player or multiplayer, and the single
 * player page offers five match types. OnEnable wires the click, down and up events of every
 * tk2dUIItem, scales the background to the GUI camera, and resets both the highlight sprites and
 * the visible page. OnDisable removes the same handlers. Down and up events toggle one highlight
 * sprite per button. Clicks either switch pages or write a game state, plus a level type for
 * matches, into the GameManager and LevelManager singletons.
 */
using UnityEngine;

public class MenuScreen : GUIScreen
{
    [Header("ChooseGameMod Menu")]
    [SerializeField]
    private tk2dUIItem singlePlayerButton;
    [SerializeField]
    private tk2dUIItem multyPlayerButton;

    [Header("SinglePlayer Menu")]
    [SerializeField]
    private tk2dUIItem compainButton;
    [SerializeField]
    private tk2dUIItem duelThreeVsThreeButton;
    [SerializeField]
    private tk2dUIItem duelOneVsOneButton;
    [SerializeField]
    private tk2dUIItem duelTwoVsTwoButton;
    [SerializeField]
    private tk2dUIItem arenaButton;

    [SerializeField]
    private GUILayouter chooseGameModLayouter;
    [SerializeField]
    private GUILayouter singlePlayerLayouter;

    /// <summary>
    /// Highlight sprites for the single player page, by slot: 0 campaign, 1 one vs one, 2 two vs
    /// two, 3 arena, 4 three vs three; fewer than five entries makes a press throw.
    /// </summary>
    [SerializeField]
    private tk2dSprite[] chosedGameModeIndexes;
    /// <summary>
    /// Highlight sprites for the first page, by slot: 0 single player, 1 multiplayer; needs at
    /// least two entries.
    /// </summary>
    [SerializeField]
    private tk2dSprite[] chosedGameIndexes;
    [SerializeField]
    private GameObject background;

    void Start()
    {
        // Shows the first page; ResetGameModeLayouters does the same from OnEnable, so the menu
        // also starts there each time it is re-enabled.
        chooseGameModLayouter.gameObject.SetActive(true);
        singlePlayerLayouter.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Each += here has a matching -= in OnDisable; without that pairing, every disable and
        // enable cycle would add another copy of each handler and one click would run it several
        // times.
        singlePlayerButton.OnClick += SinglePlayerButton_OnClick;
        singlePlayerButton.OnDown += SinglePlayerButton_OnDown;
        singlePlayerButton.OnUp += SinglePlayerButton_OnUp;

        multyPlayerButton.OnClick += MultyPlayerButton_OnClick;
        multyPlayerButton.OnDown += MultyPlayerButton_OnDown;
        multyPlayerButton.OnUp += MultyPlayerButton_OnUp;

        duelThreeVsThreeButton.OnClick += DuelThreeVsThreeButton_OnClick;
        duelThreeVsThreeButton.OnDown += DuelThreeVsThreeButton_OnDown;
        duelThreeVsThreeButton.OnUp += DuelThreeVsThreeButton_OnUp;

        compainButton.OnClick += CompainButton_OnClick;
        compainButton.OnDown += CompainButton_OnDown;
        compainButton.OnUp += CompainButton_OnUp;

        duelOneVsOneButton.OnClick += DuelOneVsOneButton_OnClick;
        duelOneVsOneButton.OnDown += DuelOneVsOneButton_OnDown;
        duelOneVsOneButton.OnUp += DuelOneVsOneButton_OnUp;

        duelTwoVsTwoButton.OnClick += DuelTwoVsTwoButton_OnClick;
        duelTwoVsTwoButton.OnDown += DuelTwoVsTwoButton_OnDown;
        duelTwoVsTwoButton.OnUp += DuelTwoVsTwoButton_OnUp;

        arenaButton.OnClick += ArenaButton_OnClick;
        arenaButton.OnDown += ArenaButton_OnDown;
        arenaButton.OnUp += ArenaButton_OnUp;

        // Sizes the background to the GUI camera's pixel size times GUIManager.GuiScale: a 1920 by
        // 1080 camera with a scale of 0.5 gives a local scale of (960, 540), and because the
        // Vector2 sum converts to a Vector3, the z scale is 0.
        background.transform.localScale = Vector2.right * SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.pixelWidth * GUIManager.GuiScale +
                                           Vector2.up * SingletonMonoBehaviour<GUIManager>.Instance.GUICamera.pixelHeight * GUIManager.GuiScale;

        // Clears highlights that may still be on, such as one from a button held when the screen
        // was disabled and its up handler removed.
        ResetSelection();
        ResetGameModeLayouters();
    }

    void OnDisable()
    {
        singlePlayerButton.OnClick -= SinglePlayerButton_OnClick;
        singlePlayerButton.OnDown -= SinglePlayerButton_OnDown;
        singlePlayerButton.OnUp -= SinglePlayerButton_OnUp;

        multyPlayerButton.OnClick -= MultyPlayerButton_OnClick;
        multyPlayerButton.OnDown -= MultyPlayerButton_OnDown;
        multyPlayerButton.OnUp -= MultyPlayerButton_OnUp;

        duelThreeVsThreeButton.OnClick -= DuelThreeVsThreeButton_OnClick;
        duelThreeVsThreeButton.OnDown -= DuelThreeVsThreeButton_OnDown;
        duelThreeVsThreeButton.OnUp -= DuelThreeVsThreeButton_OnUp;

        compainButton.OnClick -= CompainButton_OnClick;
        compainButton.OnDown -= CompainButton_OnDown;
        compainButton.OnUp -= CompainButton_OnUp;

        duelOneVsOneButton.OnClick -= DuelOneVsOneButton_OnClick;
        duelOneVsOneButton.OnDown -= DuelOneVsOneButton_OnDown;
        duelOneVsOneButton.OnUp -= DuelOneVsOneButton_OnUp;

        duelTwoVsTwoButton.OnClick -= DuelTwoVsTwoButton_OnClick;
        duelTwoVsTwoButton.OnDown -= DuelTwoVsTwoButton_OnDown;
        duelTwoVsTwoButton.OnUp -= DuelTwoVsTwoButton_OnUp;

        arenaButton.OnClick -= ArenaButton_OnClick;
        arenaButton.OnDown -= ArenaButton_OnDown;
        arenaButton.OnUp -= ArenaButton_OnUp;
    }

    /// <summary>
    /// Hides every highlight sprite on both pages; an empty array simply leaves nothing to hide.
    /// </summary>
    private void ResetSelection()
    {
        foreach(tk2dSprite item in chosedGameModeIndexes)
        {
            item.gameObject.SetActive(false);
        }

        foreach(tk2dSprite item in chosedGameIndexes)
        {
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns to the first page by showing its layouter and hiding the single player one.
    /// </summary>
    private void ResetGameModeLayouters()
    {
        chooseGameModLayouter.gameObject.SetActive(true);
        singlePlayerLayouter.gameObject.SetActive(false);
    }

    #region ChooseGameMod
    /// <summary>
    /// Goes straight to the Room state and leaves LevelManager untouched, unlike the match buttons.
    /// </summary>
    private void MultyPlayerButton_OnClick()
    {
        SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Room;
    }

    /// <summary>
    /// Lights chosedGameIndexes[1] while the button is held; the up handler turns it off again.
    /// </summary>
    private void MultyPlayerButton_OnDown()
    {
        chosedGameIndexes[1].gameObject.SetActive(true);
    }

    private void MultyPlayerButton_OnUp()
    {
        chosedGameIndexes[1].gameObject.SetActive(false);
    }

    /// <summary>
    /// Writes the game state first and the level type second, the same order every match button
    /// uses.
    /// </summary>
    private void DuelThreeVsThreeButton_OnClick()
    {
        SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Versus;
        SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType = LevelType.PlayerAndTwoAIVsThreeAI;
    }

    /// <summary>
    /// Uses slot 4, the last mode highlight, even though this button sits in the first region.
    /// </summary>
    private void DuelThreeVsThreeButton_OnDown()
    {
        chosedGameModeIndexes[4].gameObject.SetActive(true);
    }

    private void DuelThreeVsThreeButton_OnUp()
    {
        chosedGameModeIndexes[4].gameObject.SetActive(false);
    }

    /// <summary>
    /// Only swaps pages; the game state changes once a match button on the single player page is
    /// clicked.
    /// </summary>
    private void SinglePlayerButton_OnClick()
    {
        chooseGameModLayouter.gameObject.SetActive(false);
        singlePlayerLayouter.gameObject.SetActive(true);
    }

    /// <summary>
    /// Lights slot 0 of the first-page highlights while held.
    /// </summary>
    private void SinglePlayerButton_OnDown()
    {
        chosedGameIndexes[0].gameObject.SetActive(true);
    }

    private void SinglePlayerButton_OnUp()
    {
        chosedGameIndexes[0].gameObject.SetActive(false);
    }
    #endregion

    #region SinglePlayer
    /// <summary>
    /// Campaign starts a Versus game on VsAILevel.
    /// </summary>
    private void CompainButton_OnClick()
    {
        SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Versus;
        SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType = LevelType.VsAILevel;
    }

    /// <summary>
    /// Lights slot 0 of the mode highlights while held.
    /// </summary>
    private void CompainButton_OnDown()
    {
        chosedGameModeIndexes[0].gameObject.SetActive(true);
    }

    private void CompainButton_OnUp()
    {
        chosedGameModeIndexes[0].gameObject.SetActive(false);
    }

    /// <summary>
    /// One vs one starts a Versus game on OneVsOneLevel.
    /// </summary>
    private void DuelOneVsOneButton_OnClick()
    {
        SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Versus;
        SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType = LevelType.OneVsOneLevel;
    }

    /// <summary>
    /// Lights slot 1 of the mode highlights.
    /// </summary>
    private void DuelOneVsOneButton_OnDown()
    {
        chosedGameModeIndexes[1].gameObject.SetActive(true);
    }

    private void DuelOneVsOneButton_OnUp()
    {
        chosedGameModeIndexes[1].gameObject.SetActive(false);
    }

    /// <summary>
    /// Two vs two starts a Versus game on TwoVsTwoLevel.
    /// </summary>
    private void DuelTwoVsTwoButton_OnClick()
    {
        SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Versus;
        SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType = LevelType.TwoVsTwoLevel;
    }

    /// <summary>
    /// Lights slot 2 of the mode highlights.
    /// </summary>
    private void DuelTwoVsTwoButton_OnDown()
    {
        chosedGameModeIndexes[2].gameObject.SetActive(true);
    }

    private void DuelTwoVsTwoButton_OnUp()
    {
        chosedGameModeIndexes[2].gameObject.SetActive(false);
    }

    /// <summary>
    /// The arena button starts a Versus game on the Conquest level type.
    /// </summary>
    private void ArenaButton_OnClick()
    {
        SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState = GameState.Versus;
        SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevelType = LevelType.Conquest;
    }

    /// <summary>
    /// Lights slot 3 of the mode highlights; ArenaButton_OnUp hides it.
    /// </summary>
    private void ArenaButton_OnDown()
    {
        chosedGameModeIndexes[3].gameObject.SetActive(true);
    }

    private void ArenaButton_OnUp()
    {
        chosedGameModeIndexes[3].gameObject.SetActive(false);
    }
    #endregion
}
