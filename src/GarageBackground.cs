/*
 * Drives the garage backdrop: it builds one GarageTank per content tank inside a scroll view,
 * keeps LevelManager.GarageSelectedTankType in step with the tank nearest the scroll centre, and
 * zooms and pans the game camera between menu and garage framings. Game state changes flip
 * IsNeedCameraZoom, whose setter starts paired zoom and position coroutines and then re-hides the
 * non-selected tanks. Most UI input from the main menu, garage screen, tank slots and popups
 * arrives through static events subscribed in OnEnable and removed in OnDisable, and each handler
 * acts on the tank matching a TankType. HideTanks and InitializeGarageTanks refresh
 * selectedTankIndex, which the play button and GetCurrentGarageTank then use.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GarageBackground : MonoBehaviour
{
	/// <summary>
	/// Raised with the new type when code here changes GarageSelectedTankType to a different value;
	/// slot clicks and the zoom-out reset change it without raising this.
	/// </summary>
	public static Action<TankType> OnSelectedTankChanged;
	public static Action<TankType> OnActiveTankChanged;
	public static Action OnBoxArrived;

	/// <summary>
	/// Shared by the zoom and pan coroutines; its value at the elapsed fraction (0..1) sets how far
	/// each has moved from its start to its end.
	/// </summary>
	[SerializeField]
	private AnimationCurve cameraZoomCurve;
	[SerializeField]
	private float cameraZoomDuration;
	[SerializeField]
	private float cameraZoomOffsetY;
	[SerializeField]
	private List<GarageBox> garageBoxes;
	[SerializeField]
	private TweenPosition garageBoxesTween;
	[SerializeField]
	private GarageTanksScrollView tanksScrollView;

	/// <summary>
	/// Horizontal spacing between tank cells in the scroll content, used for contentLength and for
	/// the nearest-tank search.
	/// </summary>
	[SerializeField]
	private float cellsInterval;
	/// <summary>
	/// Landscape zoom factors for the menu (default) and garage framings; the Portrait pair below
	/// is used in every other orientation.
	/// </summary>
	[SerializeField]
	private float cameraDefaultZoomFactor;
	[SerializeField]
	private float cameraGarageZoomFactor;
    

    [SerializeField]
	private float cameraDefaultZoomFactorPortrait;
	[SerializeField]
	private float cameraGarageZoomFactorPortrait;

    /// <summary>
    /// One GarageTank per entry in ContentManager.AllTanks, in the same order, so scroll cell i
    /// maps to tanks[i].
    /// </summary>
    private List<GarageTank> tanks = new List<GarageTank>();

	/// <summary>
	/// True while the camera is framed on the garage; it changes only through IsNeedCameraZoom.
	/// </summary>
	private bool isNeedCameraZoom;
	/// <summary>
	/// Records whether MainMenuScreen last showed (true) or hid the active tank, so a repeated show
	/// request does nothing.
	/// </summary>
	private bool isActiveTankShowingNow = true;

	private ContentManager cachedContentManager;
	private GameManager cachedGameManager;
	private LevelManager cachedLevelManager;

	/// <summary>
	/// Camera targets that Awake computes from the scroll view's x position and cameraZoomOffsetY.
	/// </summary>
	private Vector2 cameraDefaultZoomPosition;
	private Vector2 cameraGarageZoomPosition;

    private Vector2 cameraDefaultZoomPositionPortrait;
    private Vector2 cameraGarageZoomPositionPortrait;

	/// <summary>
	/// Index in tanks of the garage-selected tank; it keeps its old value when no tank matches the
	/// selected type.
	/// </summary>
	private int selectedTankIndex;
	/// <summary>
	/// Set once InitializeGarageTanks has rebuilt the tanks; after that, content updates only
	/// re-initialise the existing ones.
	/// </summary>
	private bool isTankScrollInitialized;

	/// <summary>
	/// Fetches the singleton lazily and fetches it again whenever the cached reference compares
	/// equal to null, which for a Unity object includes a destroyed one.
	/// </summary>
	private ContentManager CachedContentManager
	{
		get
		{
			if(cachedContentManager == null)
			{
				cachedContentManager = SingletonMonoBehaviour<ContentManager>.Instance;
			}
			return cachedContentManager;
		}
	}
	
	private GameManager CachedGameManager
	{
		get
		{
			if(cachedGameManager == null)
			{
				cachedGameManager = SingletonMonoBehaviour<GameManager>.Instance;
			}
			return cachedGameManager;
		}
	}

	private LevelManager CachedLevelManager
	{
		get
		{
			if(cachedLevelManager == null)
			{
				cachedLevelManager = SingletonMonoBehaviour<LevelManager>.Instance;
			}
			return cachedLevelManager;
		}
	}

	/// <summary>
	/// Write-only; a new value animates the camera between framings, and writing the value it
	/// already has does nothing.
	/// </summary>
	private bool IsNeedCameraZoom
	{
		set
		{
			if(isNeedCameraZoom != value)
			{
				// Zooming out uses the garage values as the start and the default values as the
				// end, the reverse of the zoom-in branch below.
				if(value == false)
				{
					if(GUIOrientationManager.CurrentRotationType == GUILayouterRotationType.Landscape)
					{
						StartCoroutine(CameraZoomCoroutine(cameraZoomCurve, cameraGarageZoomFactor, cameraDefaultZoomFactor, cameraZoomDuration));
						StartCoroutine(CameraPositionCoroutine(cameraZoomCurve, cameraGarageZoomPosition, cameraDefaultZoomPosition, cameraZoomDuration));
					}
					else
                    {
                        StartCoroutine(CameraZoomCoroutine(cameraZoomCurve, cameraGarageZoomFactorPortrait, cameraDefaultZoomFactorPortrait, cameraZoomDuration));
						StartCoroutine(CameraPositionCoroutine(cameraZoomCurve, cameraGarageZoomPositionPortrait, cameraDefaultZoomPositionPortrait, cameraZoomDuration));
					}
					// Reached only on zoom-out, where value is false, so the box tween is set to
					// not reversed.
					garageBoxesTween.IsReversed = value;
				}
				else
				{
					if(GUIOrientationManager.CurrentRotationType == GUILayouterRotationType.Landscape)
					{
						StartCoroutine(CameraZoomCoroutine(cameraZoomCurve, cameraDefaultZoomFactor, cameraGarageZoomFactor, cameraZoomDuration));
						StartCoroutine(CameraPositionCoroutine(cameraZoomCurve, cameraDefaultZoomPosition, cameraGarageZoomPosition, cameraZoomDuration));
					}
					else
					{
						StartCoroutine(CameraZoomCoroutine(cameraZoomCurve, cameraDefaultZoomFactorPortrait, cameraGarageZoomFactorPortrait, cameraZoomDuration));
						StartCoroutine(CameraPositionCoroutine(cameraZoomCurve, cameraDefaultZoomPositionPortrait, cameraGarageZoomPositionPortrait, cameraZoomDuration));
					}
				}
				isNeedCameraZoom = value;
				// Called without the immediate flag, so the non-selected tanks hide by animation
				// while the camera moves.
				HideTanks();
				if(value == false)
				{
					// On leaving the garage, the scroll returns to the tank actually in use and
					// the selection is reset to it, dropping any other tank scrolled to in the
					// garage.
					MoveOnSlotClick(CachedLevelManager.CurrentTankType);
					CachedLevelManager.GarageSelectedTankType = CachedLevelManager.CurrentTankType;
					foreach (GarageTank garageTank in tanks)
					{
						garageTank.EnableIdleAnimation(CachedLevelManager.GarageSelectedTankType);
					}
				}
			}
		}
	}

	public GarageTanksScrollView TanksScrollView
	{
		get
		{
			return tanksScrollView;
		}
	}

	/// <summary>
	/// Builds a fresh list on each read: it projects every box's ButtonPosition to screen space
	/// with the game camera and, as a side effect, sets each box's BoxNumber to its index in
	/// garageBoxes.
	/// </summary>
	public List<Vector3> BoxButtonsPosition
	{
		get
		{
			List<Vector3> boxButtonsPosition = new List<Vector3>();
			for(int i = 0; i < garageBoxes.Count; i++)
			{
				boxButtonsPosition.Add(SingletonMonoBehaviour<GameManager>.Instance.GameCameraController.CachedCamera.WorldToScreenPoint(garageBoxes[i].ButtonPosition));
                garageBoxes[i].BoxNumber = i;
            }
			return boxButtonsPosition;
		}
	}

	public List<GarageBox> GarageBoxes 
	{
		get 
		{ 
			 return garageBoxes; 
		}
	}

	/// <summary>
	/// Write-only; copies the flag to every tank in the list.
	/// </summary>
	public bool IsTankAnimationStopped 
	{
		set
		{
			foreach(GarageTank garageTank in tanks)
			{
				garageTank.IsTankAnimationStopped = value;
			}
		}
	}

	private void Awake()
	{
		// The landscape menu framing sits at the origin and the portrait menu framing is centred
		// on the scroll view at height 0; both garage framings use the scroll view's x with
		// cameraZoomOffsetY.
		cameraDefaultZoomPosition = Vector2.zero;
		cameraGarageZoomPosition = new Vector2(tanksScrollView.transform.position.x, cameraZoomOffsetY);

        cameraDefaultZoomPositionPortrait = new Vector2(tanksScrollView.transform.position.x, 0);
        cameraGarageZoomPositionPortrait = new Vector2(tanksScrollView.transform.position.x, cameraZoomOffsetY);
    }

	private void Start()
	{
		// The selection starts at the tank in use and is set before the tanks are built, so
		// InitTank marks the matching one as selected.
		SingletonMonoBehaviour<LevelManager>.Instance.GarageSelectedTankType = CachedLevelManager.CurrentTankType;

		// Builds the tanks at once; ContentManager_OnContentInitialized later rebuilds them
		// through InitializeGarageTanks.
		InitializeAllTanks();
		HideTanks(true);

		// Outside a game session, and only in landscape, the camera snaps without animation to the
		// framing that matches isNeedCameraZoom; other orientations leave it as it is.
		if(SingletonMonoBehaviour<GameManager>.Instance.CurrentGameState != GameState.Game)
		{
			switch(GUIOrientationManager.CurrentRotationType)
			{
				case GUILayouterRotationType.Landscape:
					
					// isNeedCameraZoom is false here unless a Garage state change arrived after
					// OnEnable subscribed and before Start ran.
					if(isNeedCameraZoom)
					{
						CachedGameManager.GameCameraController.ForceSetCameraZoom(cameraGarageZoomFactor);
						CachedGameManager.GameCameraController.transform.localPosition = new Vector3(cameraGarageZoomPosition.x, cameraGarageZoomPosition.y, CachedGameManager.GameCameraController.transform.localPosition.z);
					}
					else
					{
						CachedGameManager.GameCameraController.ForceSetCameraZoom(cameraDefaultZoomFactor);
						CachedGameManager.GameCameraController.transform.localPosition = new Vector3(cameraDefaultZoomPosition.x, cameraDefaultZoomPosition.y, CachedGameManager.GameCameraController.transform.localPosition.z);
					}

					break;
			}
		}
	}

	/// <summary>
	/// Every subscription here is mirrored in OnDisable, because the static events would otherwise
	/// keep calling this component after it is disabled or destroyed.
	/// </summary>
	private void OnEnable()
	{
		ContentManager.OnContentInitialized += ContentManager_OnContentInitialized;
		GameManager.OnGameStateChanged += GameManager_OnGameStateChanged;
		GarageTankSlot.OnGarageSlotClick += GarageTankSlot_OnGarageSlotClick;
		MainMenuScreen.OnPlayButtonClick += MainMenuScreen_OnPlayButtonClick;
		MainMenuScreen.OnIsHideTanks +=MainMenuScreen_OnIsHideTanks;
		GarageScreen.OnBackgroundButtonClick += GarageScreen_OnBackgroundButtonClick;
		GarageScreen.OnTankChoose += GarageScreen_OnTankChoose;

		tanksScrollView.OnContentPositionChange += TanksScrollView_OnContentPositionChange;
		tanksScrollView.OnFinishedSnap += TanksScrollView_OnFinishedSnap;

		GUIPopup.OnShow += GUIPopup_OnShow;
		GUIPopup.OnHideActivePopup += GuiPopup_OnHideActivePopup;
    }

	private void OnDisable()
	{
		ContentManager.OnContentInitialized -= ContentManager_OnContentInitialized;
		GameManager.OnGameStateChanged -= GameManager_OnGameStateChanged;
		GarageTankSlot.OnGarageSlotClick -= GarageTankSlot_OnGarageSlotClick;
		MainMenuScreen.OnPlayButtonClick -= MainMenuScreen_OnPlayButtonClick;
		MainMenuScreen.OnIsHideTanks -= MainMenuScreen_OnIsHideTanks;
		GarageScreen.OnBackgroundButtonClick -= GarageScreen_OnBackgroundButtonClick;
		GarageScreen.OnTankChoose -= GarageScreen_OnTankChoose;

		tanksScrollView.OnContentPositionChange -= TanksScrollView_OnContentPositionChange;
		tanksScrollView.OnFinishedSnap -= TanksScrollView_OnFinishedSnap;
		
		GUIPopup.OnShow -= GUIPopup_OnShow;
		GUIPopup.OnHideActivePopup -= GuiPopup_OnHideActivePopup;
	}

	/// <summary>
	/// Scrolls to the first tank of the given type and does nothing for an unknown type.
	/// IsNeedChooseSnappedSlot is switched off first so the position updates during this scroll
	/// leave the selection alone, and TanksScrollView_OnFinishedSnap switches it back on.
	/// </summary>
	public void MoveOnSlotClick(TankType resultType)
	{
		foreach (GarageTank garageTank in tanks)
		{
			if (garageTank.CachedTankType == resultType)
			{
				tanksScrollView.IsNeedChooseSnappedSlot = false;
				tanksScrollView.ScrollTo(garageTank.transform, 20f);
				break;
			}
		}
	}

	/// <summary>
	/// Raises OnSelectedTankChanged only when the type at index differs from the current selection
	/// and a listener exists, then stores it and repositions the tanks without animation; index
	/// must lie within tanks.
	/// </summary>
	public void ChangeSelectedTank(int index)
	{
		if(CachedLevelManager.GarageSelectedTankType != tanks[index].CachedTankType && OnSelectedTankChanged != null)
		{
			OnSelectedTankChanged(tanks[index].CachedTankType);
		}
		CachedLevelManager.GarageSelectedTankType = tanks[index].CachedTankType;
		HideTanks(true);
	}

	public void ChangeSelectedTank(TankType tankType)
	{
		if(CachedLevelManager.GarageSelectedTankType != tankType && OnSelectedTankChanged != null)
		{
			OnSelectedTankChanged(tankType);
		}
		CachedLevelManager.GarageSelectedTankType = tankType;
		HideTanks(true);
	}

	/// <summary>
	/// Returns the first tank whose type equals the type at selectedTankIndex, which is
	/// tanks[selectedTankIndex] itself unless an earlier tank has the same type.
	/// </summary>
	public GarageTank GetCurrentGarageTank()
	{
		return tanks.Find(item => item.CachedTankType == tanks[selectedTankIndex].CachedTankType);
	}

	/// <summary>
	/// Rebuilds the list from ContentManager.AllTanks, leaving isTankScrollInitialized as it is;
	/// each tank starts at local position (1,1,1) under the scroll content.
	/// </summary>
	private void InitializeAllTanks()
	{
		tanks.Clear();

		for(int i = 0; i < CachedContentManager.AllTanks.Count; i++)
		{
			GUITank currentTank = CachedContentManager.AllTanks[i];
			GarageTank garageTank = (GarageTank)Instantiate(currentTank.GarageTankPrefab);
			garageTank.InitTank(currentTank.TankType, currentTank.TankType == CachedLevelManager.GarageSelectedTankType);
			garageTank.transform.parent = tanksScrollView.contentContainer;
			garageTank.transform.localPosition = Vector3.one;
			tanks.Add(garageTank);
		}
	}

	/// <summary>
	/// The first call rebuilds the tanks, centres the scroll content on the selected one and sets
	/// the scrollable length; later calls only refresh each tank's selected flag.
	/// </summary>
	private void InitializeGarageTanks()
	{
		if(isTankScrollInitialized == false)
		{
			tanks.Clear();
			
			for(int i = 0; i < CachedContentManager.AllTanks.Count; i++)
			{
				GUITank currentTank = CachedContentManager.AllTanks[i];
				GarageTank garageTank = (GarageTank)Instantiate(currentTank.GarageTankPrefab);
				garageTank.InitTank(currentTank.TankType, currentTank.TankType == CachedLevelManager.GarageSelectedTankType);
				garageTank.transform.parent = tanksScrollView.contentContainer;
				tanks.Add(garageTank);
			}
			
			// If no tank matches, selectedTankIndex keeps its earlier value, and the next line
			// needs at least one tank.
			foreach(GarageTank currentTank in tanks)
			{
				if(currentTank.CachedTankType == CachedLevelManager.GarageSelectedTankType)
				{
					selectedTankIndex = tanks.IndexOf(currentTank);
					break;
				}
			}
			// Offsetting the container by minus the tank's local position puts the selected tank
			// at the scroll origin.
			tanksScrollView.contentContainer.localPosition = -tanks[selectedTankIndex].transform.localPosition;

			// The length spans first cell to last: 5 tanks with cellsInterval 2 give (5-1)*2 = 8,
			// and a single tank gives 0.
			tanksScrollView.contentLength = (tanks.Count-1) * cellsInterval;

			isTankScrollInitialized = true;
		}
		else
		{
			foreach(GarageTank currentTank in tanks)
			{
				currentTank.InitTank(currentTank.CachedTankType, currentTank.CachedTankType == CachedLevelManager.GarageSelectedTankType);
			}
		}
	}

	/// <summary>
	/// Refreshes selectedTankIndex, then shows every tank of the selected type and hides the rest,
	/// passing true as HideTank's first argument for tanks before the selected index and false for
	/// those after it.
	/// </summary>
	private void HideTanks(bool isImmediately = false)
	{
		foreach(GarageTank currentTank in tanks)
		{
			if(currentTank.CachedTankType == CachedLevelManager.GarageSelectedTankType)
			{
				selectedTankIndex = tanks.IndexOf(currentTank);
				break;
			}
		}
		for(int i = 0; i < tanks.Count; i++)
		{
			if(tanks[i].CachedTankType != CachedLevelManager.GarageSelectedTankType)
			{
				if(i < selectedTankIndex)
				{
					tanks[i].HideTank(true, isImmediately);
				}
				else if(i > selectedTankIndex)
				{
					tanks[i].HideTank(false, isImmediately);
				}
			}
			else
			{
				tanks[i].ShowTank();
			}
		}
	}

	private void ContentManager_OnContentInitialized()
	{
		InitializeGarageTanks();
		HideTanks(true);
	}

	/// <summary>
	/// Only Menu and Garage change the framing; any other state leaves the camera as it is.
	/// </summary>
	private void GameManager_OnGameStateChanged(GameState prevGameState, GameState state)
	{
		switch (state)
		{
			case GameState.Menu:
				IsNeedCameraZoom = false;
				break;
				
			case GameState.Garage:
				IsNeedCameraZoom = true;
				break;
		}
	}

	/// <summary>
	/// Sets the selection without raising OnSelectedTankChanged or moving the tanks.
	/// </summary>
	private void GarageTankSlot_OnGarageSlotClick(GarageTankSlot target)
	{
		CachedLevelManager.GarageSelectedTankType = target.CachedTankInfo.TankType;
	}

	/// <summary>
	/// Finds the tank nearest the scroll origin, where tank i sits at cellsInterval*i plus the
	/// container's x. With cellsInterval 10 and x = -23 the offsets are -23, -13, -3 and 7, so
	/// index 2 wins; on a tie the lower index stays.
	/// </summary>
	private void TanksScrollView_OnContentPositionChange()
	{
		int currentTankIndex = -1;
		float xOffset = float.MaxValue;
		if(tanksScrollView != null)
		{
			Vector3 currentPosition = tanksScrollView.contentContainer.localPosition;
			for(int i = 0; i < tanks.Count; i++)
			{
				GarageTank garageTank = tanks[i];
				float newXOffset = cellsInterval * i + currentPosition.x;
                float newXOffsetAbsolute = Mathf.Abs(newXOffset);
				if(newXOffsetAbsolute < xOffset)
				{
					xOffset = newXOffsetAbsolute;
					currentTankIndex = i;
				}
			}
		}
		// The selection follows the scroll only while IsNeedChooseSnappedSlot is on, so a ScrollTo
		// from MoveOnSlotClick does not change it midway.
		if(tanksScrollView.IsNeedChooseSnappedSlot && CachedLevelManager.GarageSelectedTankType != tanks[currentTankIndex].CachedTankType)
		{
			CachedLevelManager.GarageSelectedTankType = tanks[currentTankIndex].CachedTankType;
			if(OnSelectedTankChanged != null)
			{
				OnSelectedTankChanged(tanks[currentTankIndex].CachedTankType);
			}
		}
	}

	/// <summary>
	/// Turns selection-by-scrolling back on once a snap finishes, undoing the switch-off in
	/// MoveOnSlotClick.
	/// </summary>
	private void TanksScrollView_OnFinishedSnap(Transform snappedItem)
	{
		tanksScrollView.IsNeedChooseSnappedSlot = true;
	}

	/// <summary>
	/// Applies the show or hide to the selected tank. If that tank reports no change, or no tank
	/// has the selected type, tanks[0] gets the same request, which needs a non-empty list.
	/// </summary>
	private void MainMenuScreen_OnIsHideTanks(bool isHideTanks)
	{
		for(int i = 0; i < tanks.Count; i++)
		{
			if(tanks[i].CachedTankType == CachedLevelManager.GarageSelectedTankType)
			{
				if(IsTankShowed(tanks[i], isHideTanks))
				{
					return;
				}
			}
		}
		IsTankShowed(tanks[0], isHideTanks);
	}

	/// <summary>
	/// Returns true when it acted: a hide always hides at once, while a show runs only if the last
	/// action was a hide, so a show while already showing returns false.
	/// </summary>
	private bool IsTankShowed(GarageTank tank, bool isHideTank = false)
	{
		if(isHideTank)
		{
			tank.HideTank(false, true);
			isActiveTankShowingNow = false;
			return true;
		}
		else
		{
			if(!isActiveTankShowingNow)
			{
				tank.ShowTank();
				isActiveTankShowingNow = true;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Multiplayer skips Battle; every other level type calls it on the tank at selectedTankIndex.
	/// </summary>
	private void MainMenuScreen_OnPlayButtonClick(LevelType type)
	{
		if(type != LevelType.Multiplayer){
			tanks[selectedTankIndex].Battle();
		}
	}
	
	/// <summary>
	/// Targets the tank in use (CurrentTankType), not the garage selection.
	/// </summary>
	private void GarageScreen_OnBackgroundButtonClick()
	{
		foreach(GarageTank currentTank in tanks)
		{
			if(currentTank.CachedTankType == CachedLevelManager.CurrentTankType)
			{
				currentTank.Attack();
				break;
			}
		}
	}

	private void GarageScreen_OnTankChoose(TankType targetType, bool isChoose)
	{
		foreach(GarageTank currentTank in tanks)
		{
			if(currentTank.CachedTankType == targetType)
			{
				currentTank.Choose(isChoose);
				break;
			}
		}
	}
	
	/// <summary>
	/// After an UpdateWeaponLevel popup closes, resumes the animation that GUIPopup_OnShow stopped,
	/// through the Scheduler with a delay argument of 1.
	/// </summary>
	private void GuiPopup_OnHideActivePopup(GUIPopup guiPopup)
	{
		if(guiPopup.TypePopup == PopupType.UpdateWeaponLevel)
		{
			SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, 
			                                                               () => 
			                                                               {
				GetCurrentGarageTank().IsTankAnimationStopped = false;
			}, 
			                                                               1);
		}
	}
	
	private void GUIPopup_OnShow(GUIPopup guiPopup)
	{
		if(guiPopup.TypePopup == PopupType.UpdateWeaponLevel)
		{
			GetCurrentGarageTank().IsTankAnimationStopped = true;
			GetCurrentGarageTank().EnableIdleAnimation(GetCurrentGarageTank().CachedTankType);
		}
	}
	
	/// <summary>
	/// Each frame sets the zoom to start - curve(t/duration)*(start-end), so curve 0 gives start
	/// and 1 gives end; start 5, end 3 and curve 0.5 give 4. After the loop the exact end value is
	/// set, which also covers a duration of zero or less.
	/// </summary>
	private IEnumerator CameraZoomCoroutine(AnimationCurve cameraZoomCurve, float cameraZoomFactorStart, float cameraZoomFactorEnd, float cameraZoomDuration)
	{
		float t = 0;
		while(t < cameraZoomDuration)
		{
			
			float factor = t / cameraZoomDuration;
			CachedGameManager.GameCameraController.ForceSetCameraZoom(cameraZoomFactorStart - cameraZoomCurve.Evaluate(factor) * (cameraZoomFactorStart - cameraZoomFactorEnd));
			// Waits a frame before adding deltaTime, so the first frame always uses factor 0.
			yield return null;
			t += Time.deltaTime;
		}
		CachedGameManager.GameCameraController.ForceSetCameraZoom(cameraZoomFactorEnd);
	}
	
	/// <summary>
	/// Applies the same interpolation as CameraZoomCoroutine to x and y while keeping the camera's
	/// z; the two Vector2 parameters act as start and end, and the zoom-out call passes them in
	/// garage-to-default order.
	/// </summary>
	private IEnumerator CameraPositionCoroutine(AnimationCurve cameraZoomCurve, Vector2 cameraDefaultZoomPosition, Vector2 cameraGarageZoomPosition, float cameraZoomDuration)
	{
		float t = 0;
		while(t < cameraZoomDuration)
		{
			float factor = t / cameraZoomDuration;
			Vector2 newCameraPosition = new Vector2 (cameraDefaultZoomPosition.x - cameraZoomCurve.Evaluate(factor) * (cameraDefaultZoomPosition.x - cameraGarageZoomPosition.x),
			                                        cameraDefaultZoomPosition.y - cameraZoomCurve.Evaluate(factor) * (cameraDefaultZoomPosition.y - cameraGarageZoomPosition.y));
			CachedGameManager.GameCameraController.transform.localPosition = new Vector3(newCameraPosition.x, newCameraPosition.y, CachedGameManager.GameCameraController.transform.localPosition.z);
			yield return null;
			t += Time.deltaTime;
		}
		CachedGameManager.GameCameraController.transform.localPosition = new Vector3(cameraGarageZoomPosition.x, cameraGarageZoomPosition.y, CachedGameManager.GameCameraController.transform.localPosition.z);
	}
}
