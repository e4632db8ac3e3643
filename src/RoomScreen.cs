/*
 * Runs a room screen whose first mode button lights a highlight sprite while it is held, and whose
 * back button returns the game to the menu state. OnEnable attaches every button and debug handler
 * and hides all highlight sprites, and OnDisable removes the same handlers. Start sizes the
 * background to the GUI camera once and shows the return cell only for a player coming back after
 * a disconnect.
 */
using UnityEngine;

public class RoomScreen : GUIScreen
{
	#region Inspector variavles 

	[Space(10)]
	[SerializeField] private tk2dUIItem oneVsOneButton;

	[SerializeField] private tk2dUIItem twoVstwoButton;

	[SerializeField] private tk2dUIItem threeVsThreeButton;

	[SerializeField] private tk2dUIItem returnButton;

	[SerializeField] private tk2dUIItem backButton;

	[SerializeField] private GameObject returnButtonCell;
	[SerializeField] private GameObject background;
	[SerializeField] private tk2dSprite[] chosedGameModeIndexes;

	[Header("Debug")]
	[SerializeField] private tk2dTextMesh matchTypeLabel;
	[SerializeField] private tk2dTextMesh isStartSearchMatchLabel;
	[SerializeField] private tk2dTextMesh isMatchReadyLabel;

	#endregion 

	#region Private variables 

	private LevelManager levelManager;

	#endregion 

	#region Unity lifecycle 


	private void Awake()
	{
		levelManager = SingletonMonoBehaviour<LevelManager>.Instance;
	}


	/// <summary>
	/// Each subscription here has a matching removal in OnDisable, so enabling the screen
	/// repeatedly never stacks duplicate handlers.
	/// </summary>
	private void OnEnable()
	{
		oneVsOneButton.OnClick += OneVsOneButton_OnClick;
		oneVsOneButton.OnDown += OneVsOneButton_OnDown;
		oneVsOneButton.OnUp += OneVsOneButton_OnUp;

		twoVstwoButton.OnClick += TwoVstwoButton_OnClick; 
		twoVstwoButton.OnDown += TwoVstwoButton_OnDown; 
		twoVstwoButton.OnUp += TwoVstwoButton_OnUp; 

		threeVsThreeButton.OnClick += ThreeVsThreeButton_OnClick; 
		threeVsThreeButton.OnDown += ThreeVsThreeButton_OnDown; 
		threeVsThreeButton.OnUp += ThreeVsThreeButton_OnUp; 

		returnButton.OnClick += ReturnButton_OnClick; 
		returnButton.OnDown += ReturnButton_OnDown; 
		returnButton.OnUp += ReturnButton_OnUp; 

		backButton.OnClick += BackButton_OnClick; 

		// Clears any highlight still lit from an earlier visit, for example when the screen was
		// hidden while a button was held down.
		ResetSelection();

		CustomGUI.OnDebugGUI += CustomGUI_OnDebugGUI;
	}

	/// <summary>
	/// Removing the CustomGUI handler matters because that event is reached through the type, so it
	/// would otherwise keep calling into this screen after it is disabled.
	/// </summary>
	private void OnDisable()
	{
		oneVsOneButton.OnClick -= OneVsOneButton_OnClick;
		oneVsOneButton.OnDown -= OneVsOneButton_OnDown;
		oneVsOneButton.OnUp -= OneVsOneButton_OnUp;

		twoVstwoButton.OnClick -= TwoVstwoButton_OnClick; 
		twoVstwoButton.OnDown -= TwoVstwoButton_OnDown; 
		twoVstwoButton.OnUp -= TwoVstwoButton_OnUp; 

		threeVsThreeButton.OnClick -= ThreeVsThreeButton_OnClick; 
		threeVsThreeButton.OnDown -= ThreeVsThreeButton_OnDown; 
		threeVsThreeButton.OnUp -= ThreeVsThreeButton_OnUp; 

		returnButton.OnClick -= ReturnButton_OnClick; 
		returnButton.OnDown -= ReturnButton_OnDown; 
		returnButton.OnUp -= ReturnButton_OnUp; 

		backButton.OnClick -= BackButton_OnClick;

		CustomGUI.OnDebugGUI -= CustomGUI_OnDebugGUI;
	}

	private void Start()
	{
        
		// Scale is the camera's pixel size times GuiScale on each axis, e.g. a 1920×1080 camera
		// with GuiScale 0.5 gives x 960 and y 540.
		background.transform.localScale =
		Vector2.right * GUIManager.Instance.GUICamera.pixelWidth * GUIManager.GuiScale + 
		Vector2.up * GUIManager.Instance.GUICamera.pixelHeight * GUIManager.GuiScale; 

		// Read once in Start, so the return cell's visibility is not re-evaluated on later
		// enables.
		returnButtonCell.gameObject.SetActive(MultiplayerManager.Instance.IsPlayerAfterDisconnect);
	}

	#endregion
    private void ResetSelection()
	{
		// An empty array leaves nothing to hide and is harmless.
		foreach (tk2dSprite io in chosedGameModeIndexes)
		{
			io.gameObject.SetActive(false);
		}
	}

	private void DornevoNetwork_OnJoinRoom(MultiplayerEventMessage message)
	{
		isStartSearchMatchLabel.text = message.message;
	}

	private void DornevoNetwork_OnMatchReady()
	{	
		isMatchReadyLabel.text = "true";
	}




	private void OneVsOneButton_OnClick()
	{
        
	}

	private void OneVsOneButton_OnDown()
	{
		// Index 0 is the first mode button's highlight, shown on press and hidden again by OnUp.
		chosedGameModeIndexes [0].gameObject.SetActive (true);
	}

	private void OneVsOneButton_OnUp()
	{
		chosedGameModeIndexes [0].gameObject.SetActive (false);
	}

	private void TwoVstwoButton_OnClick()
	{

	}   

	private void TwoVstwoButton_OnDown()
	{

	}

	private void TwoVstwoButton_OnUp()
	{

	}	 

	private void ThreeVsThreeButton_OnClick()
	{
	}
     
	private void ThreeVsThreeButton_OnDown()
	{

	}

	private void ThreeVsThreeButton_OnUp()
	{

	}


	private void ReturnButton_OnClick()
	{
	}

	private void ReturnButton_OnDown()
	{

	}

	private void ReturnButton_OnUp()
	{

	}

	private void BackButton_OnClick()
	{
        
	    // The screen is left by changing the game state rather than by hiding itself.
	    GameManager.Instance.CurrentGameState = GameState.Menu;
        
	}


	private void CustomGUI_OnDebugGUI()
	{
		// IMGUI measures y downward from the top, so width-100 and height-100 put this 100×100
		// button in the bottom-right corner.
		if (GUI.Button(new Rect
			(Screen.width - 100, 
			Screen.height - 100, 
			100, 
			100), "Disconnect"))


		{
			
		}
	}
}
