/*
 * Sits over the garage, menu and arsenal screens and wires their shared buttons to game actions.
 * OnEnable subscribes the button, game-state, debug and nickname handlers, and OnDisable removes
 * each of them. Every game-state change records the state being left, which the back button later
 * uses to pick its target, and shows or hides a group of controls depending on whether the new
 * state is Menu. Start fills the labels with starting values and hides the loader after a short
 * delay. Manager singletons are fetched lazily through caching properties.
 */
using System;
using UnityEngine;

// Универсальный экран над Garage, Menu и Arsenal экранами. Попытка собрать кнопки для них всех на одном экране.
public class UniversalScreen : GUIScreen {
	
////***** Fields *****////	

    #region Serialized fields
	public static event Action OnFreeChestClaimed;

	[SerializeField] private tk2dUIItem editNikeNameButton = null;
	[SerializeField] private tk2dUIItem backButton = null;
	[SerializeField] private GUIControl rightSideMenuShowControl = null;
    [SerializeField] private tk2dTextMesh[] currentCoinsLabel = null;
    [SerializeField] private tk2dTextMesh[] currentDiamondsLabel = null;
    [SerializeField] private GUIControl[] hideSocialButtonControl = null;
    [SerializeField] private tk2dUIItem[] addDiamondsButton = null;
    [SerializeField] private tk2dUIItem[] addCoinsButton = null;
    [SerializeField] private tk2dUIItem socialButton = null;
    [SerializeField] private GameObject socialButtonAlertIcon = null;
    [SerializeField] private TweenPosition settingsButtonTween = null;
    [SerializeField] private tk2dUIItem socialBackButton = null;
    [SerializeField] private tk2dUIItem rankButton = null;
	[SerializeField] private GameObject loaderSprite = null;
	[SerializeField] private bool isVisibleLoader = false;
	private bool IsVisibleLoader {
		get { return isVisibleLoader; }
	}

	[Space(10), Header ("Settings")]
    [SerializeField] private tk2dUIItem garageMenuScreenSettingsButton = null;
    [SerializeField] private tk2dUIItem soundsButton = null;
    [SerializeField] private tk2dUIItem musicButton = null;
    [SerializeField] private tk2dUIItem facebookButton = null;
    [SerializeField] private tk2dUIItem gameCenterButton = null;
    [SerializeField] private GUIControl settingsControl = null;

    [SerializeField] private	GUIControl backModeControl = null;

    [SerializeField] private tk2dTextMesh nicknameLabel = null;
    [SerializeField] private tk2dTextMesh ratingLabel = null;
    [SerializeField] private tk2dSprite ratingIcon = null;

    #endregion

    #region Private fields
    /// <summary>
    /// Backing field for IsEnableSettingsBar. Because it starts false, the first settings-button
    /// click shows settingsControl.
    /// </summary>
    private bool isEnableSettingsBar = false;

    private bool isRightMenuShown = false;

    private bool isDailyLayoutActive = false;

    private bool isFreeChestActive = false;

    private bool isStartedPackActive = false;

    private bool isMasterPackActive = false;

    /// <summary>
    /// Holds the state that was just left. It is written on each GameManager state change and read
    /// by BackButton_OnClick. Before the first change it holds the enum's default value.
    /// </summary>
    private GameState previousGameState;

    private GUIWeapon selectedCardInfo = null;

    private ContentManager cachedContentManager;

    private LevelManager cachedLevelManager;

    private GameManager cachedGameManager;

    /// <summary>
    /// Starts false, and the setter acts only on a change of value. Setting false before any true
    /// therefore leaves the controls as they were placed in the scene.
    /// </summary>
    private bool isNeedToHideSocialButton = false;
	
	#endregion
	
////***** Properties *****////
	
	private ContentManager CachedContentManager {
		// Looks up Instance on first access and reuses it afterwards. If Instance is still null,
		// the lookup is retried on the next access. The two properties below follow the same
		// pattern.
		get {
			if (cachedContentManager == null) {
				cachedContentManager = ContentManager.Instance;
			}
			
			return cachedContentManager;
		}
	}
	
	private LevelManager CachedLevelManager {
		get {
			if (cachedLevelManager == null) {
				cachedLevelManager = LevelManager.Instance;
			}
			
			return cachedLevelManager;
		}
	}
	
	private GameManager CachedGameManager {
		get {
			if (cachedGameManager == null) {
				cachedGameManager = GameManager.Instance;
			}
			
			return cachedGameManager;
		}
	}

	private bool IsNeedToHideSocialButton{
		set{
			// Acts only on a transition, so moving between two non-Menu states does not call Show
			// again.
			if (isNeedToHideSocialButton != value) {
                // True shows every control in hideSocialButtonControl plus backModeControl, and
                // false hides them all. The field is updated only after the calls.
                if(value){
                    for(int i=0;i<hideSocialButtonControl.Length;i++){
                        hideSocialButtonControl[i].Show();
                    }

					backModeControl.Show();
				}else{
					for(int i=0;i<hideSocialButtonControl.Length;i++){
						hideSocialButtonControl[i].Hide();
                    }

					backModeControl.Hide();
				}

				isNeedToHideSocialButton = value;
			}
		}
	}

	private bool IsEnableSettingsBar {
		get {
			return isEnableSettingsBar;
		}
		// Unlike IsNeedToHideSocialButton, this setter calls Show or Hide on every assignment,
		// even when the value is unchanged.
		set {
			isEnableSettingsBar = value;
			
			if (value) {
                settingsControl.Show();
			} else {
                settingsControl.Hide();
			}
		}
    }
		
////***** Methods *****////

    #region Unity methods	
	private void Start() {
        InitializeScreen();
	}
	
	/// <summary>
	/// Every += here has a matching -= in OnDisable. A disabled screen ignores clicks and state
	/// changes, and re-enabling it does not double-subscribe.
	/// </summary>
	private void OnEnable() {
		editNikeNameButton.OnClick += EditNikeNameButton_OnClick;

		backButton.OnClick += BackButton_OnClick;

		GameManager.OnGameStateChanged += GameManager_OnGameStateChanged;

		CustomGUI.OnDebugGUI += CustomGUI_OnDebugGUI;

        // All buttons in each array share one handler.
        for(int i = 0; i < addDiamondsButton.Length; i++){
            addDiamondsButton[i].OnClick += AddDiamondsButton_OnClick;
        }

        for(int i = 0; i < addCoinsButton.Length; i++){
            addCoinsButton[i].OnClick += AddCoinsButton_OnClick;
        }

        garageMenuScreenSettingsButton.OnClick += GarageMenuScreenSettingsButton_OnClick;
        soundsButton.OnClick += SoundsButton_OnClick;
        musicButton.OnClick += MusicButton_OnClick;
        facebookButton.OnClick += FacebookButton_OnClick;
        gameCenterButton.OnClick += GameCenterButton_OnClick;

        rankButton.OnClick += RankButton_OnClick;

        EnterNicknamePopup.OnNeedToEnterNickname += EnterNicknamePopup_OnNeedToEnterNickname;
    }
	
	private void OnDisable() {
		editNikeNameButton.OnClick -= EditNikeNameButton_OnClick;

		backButton.OnClick -= BackButton_OnClick;

		GameManager.OnGameStateChanged -= GameManager_OnGameStateChanged;

		CustomGUI.OnDebugGUI -= CustomGUI_OnDebugGUI;

        for(int i = 0; i < addDiamondsButton.Length; i++){
            addDiamondsButton[i].OnClick -= AddDiamondsButton_OnClick;
        }

        for(int i = 0; i < addCoinsButton.Length; i++){
            addCoinsButton[i].OnClick -= AddCoinsButton_OnClick;
        }

        garageMenuScreenSettingsButton.OnClick -= GarageMenuScreenSettingsButton_OnClick;
        soundsButton.OnClick -= SoundsButton_OnClick;
        musicButton.OnClick -= MusicButton_OnClick;
        facebookButton.OnClick -= FacebookButton_OnClick;
        gameCenterButton.OnClick -= GameCenterButton_OnClick;

        rankButton.OnClick -= RankButton_OnClick;

        EnterNicknamePopup.OnNeedToEnterNickname -= EnterNicknamePopup_OnNeedToEnterNickname;
    }
    #endregion

    private void InitializeScreen() {
        // Coins and diamonds are reset on every label in their arrays, not just the first.
        nicknameLabel.text = "TEST TEST";

		for(int i=0;i<currentCoinsLabel.Length;i++){
            currentCoinsLabel[i].text = "0";
        }

        for(int i=0;i<currentDiamondsLabel.Length;i++){
            currentDiamondsLabel[i].text = "0";
        }

		// Прячу экран загрузки, если он был показан.
		if (loaderSprite.activeSelf) {
			// Runs only if the loader is active at start. Deactivation is deferred by 0.1 seconds
			// through Scheduler, with this screen passed as the owner.
			Scheduler.Instance.CallMethodWithDelay(this, ()=> {
				loaderSprite.SetActive(false);
			}, 0.1f);
		}
    }

    private void EditNikeNameButton_OnClick(){
	}
	
	private void BackButton_OnClick() {		
		// Garage always goes to Menu. Arsenal returns to Garage only if it was entered from
		// Garage; otherwise it goes to Menu. Any other state returns to previousGameState. For
		// example, after going back from Garage to Menu, previousGameState is Garage, so pressing
		// back again in Menu leads to Garage.
		switch (CachedGameManager.CurrentGameState) {
		case GameState.Garage:
			GameManager.Instance.CurrentGameState = GameState.Menu;
			
			break;
		case GameState.Arsenal:
			if (previousGameState == GameState.Garage) {
				GameManager.Instance.CurrentGameState = previousGameState;
			} else {
                GameManager.Instance.CurrentGameState = GameState.Menu;
			}
			
			break;
		default:
			GameManager.Instance.CurrentGameState = previousGameState;
			
			break;
		}
	}
	
	private void GameManager_OnGameStateChanged(GameState prevState, GameState state) {
		// Stored on every change, so the default branch of the back button toggles between the
		// last two states.
		previousGameState = prevState;

        // Only Menu hides the group; every other state shows it.
        if(state == GameState.Menu){
			IsNeedToHideSocialButton = false;
        }else{
			IsNeedToHideSocialButton = true;
        }
	}

    private void AddDiamondsButton_OnClick(){
    }

    private void AddCoinsButton_OnClick(){
    }

    private void GarageMenuScreenSettingsButton_OnClick(){
        // Toggles the bar: a first click shows it, and a second click hides it.
        IsEnableSettingsBar = !IsEnableSettingsBar;
    }

    private void ButtonForFreeChestAndDaily_OnClick(){
		
    }

    private void SoundsButton_OnClick(){
    }

    private void MusicButton_OnClick(){
    }

    private void FacebookButton_OnClick(){

        GUIManager.ShowPopup( PopupType.SwitchLink );
    }

    private void GameCenterButton_OnClick(){

    }

    private void EnterNicknamePopup_OnNeedToEnterNickname(){
        // Hides the loader as soon as a nickname entry is requested, without the delay used at
        // start.
        loaderSprite.SetActive(false);
    }

    private void RankButton_OnClick(){
        // The rank button opens the nickname-entry popup.
        GUIManager.ShowPopup(PopupType.EnterNickname);
    }

    private void CustomGUI_OnDebugGUI(){

    }
}
