/*
 * Keeps a GUI arrow on the left or right screen edge that points toward its tank while that tank
 * is off camera. Each Update outside the Finish state calls CheckPosition, which tests the tank's
 * centre point against the game camera. While the tank is hidden, UpdatePosition projects it into
 * GUI screen space, snaps x to a side margin and clamps y. The y limits shrink around another
 * arrow on the same side. ClampRotation then flips the arrow and moves the tank icon through
 * ArrowState. Start scales margins and anchors for retina and hides the arrow. SetArrows must run
 * before the first reposition, because UpdatePosition walks otherArrows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class TankNavigationArrow : MonoBehaviour
{
    #region Constants

    /// <summary>
    /// These sizes are in non-retina units and are multiplied by multiplier wherever they are used.
    /// </summary>
    private const float HALF_OF_HEIGHT = 40f;
    private const float OFFSET_BY_CENTER = 5f;
    private const float DISTSANCE_DIVISION = 20f;

    private const string LEFT_TANK_SPRITE_NAME = "tank";
    private const string RIGHT_TANK_SPRITE_NAME = "tank_2";
    
    private const int IPHONE_X_EDITOR_SIZE = 2690;

    #endregion

    #region Serizlized fields

    [SerializeField]
    private float clampXOffset = 50f;

    [SerializeField]
    private float clampYTopOffset = 50f;

    [SerializeField]
    private float clampYBottomOffset = 50f;
	
	[SerializeField]
	private float zPosition = 10f;

    [SerializeField]
    private tk2dUIItem arrowButton;

    [SerializeField]
    private Transform arrowObject;

    [SerializeField]
    private GameObject rootGameObject;

    [SerializeField]
    private Transform background;

    [SerializeField]
    private BoxCollider boxCoolider;

    [Header("Content")]
    [SerializeField]
    private tk2dTextMesh distanceLabel;

    [SerializeField]
    private tk2dSprite tankSprite;

    [SerializeField]
    private Transform leftPosition;

    [SerializeField]
    private Transform rightPosition;

    [SerializeField]
    private Color enemyColor;

    [SerializeField]
    private Color playerColor;

    #endregion

    #region Private fields

    private Tank parentTank;
    private Level level;

    private Transform cachedTransform;

    private ArrowState currentArrowState;

    /// <summary>
    /// Holds 2 on retina and 1 otherwise; it is set in Start.
    /// </summary>
    private float multiplier;

    private CameraController cachedCameraController;
    private LocalisationManager cachedLocalisationManager;

    /// <summary>
    /// Holds every arrow except this one, filled by SetArrows, and is used to stop two arrows
    /// overlapping on the same side.
    /// </summary>
    private List<TankNavigationArrow> otherArrows;

    /// <summary>
    /// Static, so subscribers receive clicks from every arrow instance, each carrying its own tank.
    /// </summary>
    public static event Action<Tank> OnTankNavigationArrowPressed;

    #endregion

    #region Properties

    public Tank ParentTank
    {
        get
        {
            // This only logs and still returns null, so callers such as CheckPosition must check
            // for null themselves.
            if (parentTank == null)
            {
                CustomDebug.Log("Not set parent tank on arrow");
            }
            return parentTank;
        }

        set
        {
            // The sprite and colour are refreshed only when a different tank is assigned.
            if (parentTank != value)
            {
                parentTank = value;
                CheckTankSprite();
            }
        }
    }

    private Level Level
    {
        get
        {
            // The level is fetched again on every access while it stays null, so Update does
            // nothing until LevelManager has a level.
            if (level == null)
            {
                level = LevelManager.Instance.Level;
            }
            return level;
        }
    }

    private CameraController CachedCameraController
    {
        get
        {
            if (cachedCameraController == null)
            {
                cachedCameraController = CameraController.Instance;
            }
            return cachedCameraController;
        }
    }

    private LocalisationManager CachedLocalisationManager
    {
        get
        {
            if (cachedLocalisationManager == null)
            {
                cachedLocalisationManager = LocalisationManager.Instance;
            }
            return cachedLocalisationManager;
        }
    }

    public Transform CachedTransform
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = transform;
            }

            return cachedTransform;
        }

        set
        {
        }
    }

    public BoxCollider Collider
    {
        get
        {
            return boxCoolider;
        }
    }

    private ArrowState CurrentArrowState
    {
        get
        {
            return currentArrowState;
        }

        set
        {
            // ChangeArrowState runs only when the side actually changes, so the arrow rotation and
            // icon move happen once per switch and not every frame.
            if (currentArrowState != value)
            {
                ChangeArrowState(value);
                currentArrowState = value;
            }
        }
    }

    public bool IsLeft
    {
        // This works because UpdatePosition writes screen coordinates straight into localPosition,
        // so comparing x with half the screen width tells which edge the arrow sits on.
        get { return CachedTransform.localPosition.x < ScreenDimensions.Width / 2f; }
    }

    public bool IsTop
    {
        get { return CachedTransform.localPosition.y > ScreenDimensions.Height / 2f; }
    }

	public bool IsActive { get; set; }

	public float OffsetYTop { get;set; }
	public float OffsetYBottom { get; set; }

    #endregion

    private void Start()
    {
        OffsetYTop = 0;
        OffsetYBottom = 0;
        // The serialized offsets and child positions are multiplied in place, so the scaling
        // compounds if this code runs more than once on the same instance.
        multiplier = tk2dSystem.IsRetina ? 2f : 1f;
        clampXOffset *= multiplier;
        clampYBottomOffset *= multiplier;
        clampYTopOffset *= multiplier;
        boxCoolider.transform.localScale *= multiplier;
        leftPosition.localPosition *= multiplier;
        rightPosition.localPosition *= multiplier;
        background.localPosition *= multiplier;
        // The arrow starts hidden, and CheckPosition shows it once its tank leaves the camera
        // view.
        SetActive(false);
    }
	
	public void SetArrows(List<TankNavigationArrow> list)
	{
		// The list is copied so that removing this arrow leaves the caller's list untouched, and
		// an arrow never compares its position with itself.
		otherArrows = new List<TankNavigationArrow>(list);
		otherArrows.Remove(this);
	}

    private void OnEnable()
    {
        arrowButton.OnClick += ArrowButton_OnClick;
    }

    private void Update()
    {
        if (Level != null)
        {
            switch (Level.CurrentLevelState)
            {
                // Only the targeting states also refresh the tank sprite and colour; the other
                // in-play states only reposition.
                case LevelState.FirstTeamTargeting:
                case LevelState.SecondTeamTargeting:
                    CheckPosition();
                    CheckTankSprite();
                    break;

                case LevelState.None:
                case LevelState.Prepare:
                case LevelState.ShowingDamage:
                case LevelState.FirstTeamShoot:
                case LevelState.SecondTeamShoot:
                case LevelState.EffectDelay:
                case LevelState.BonusTime:
                case LevelState.WaitSync:
                case LevelState.MasterWaitAllCancelRound:
                case LevelState.PreFinish:

                    CheckPosition();
                    break;

                // In Finish the arrow is hidden and no longer repositioned.
                case LevelState.Finish:
                    if (IsActive)
                    {
                        SetActive(false);
                    }
                    break;
            }
        }
    }

    private void OnDisable()
    {
        arrowButton.OnClick -= ArrowButton_OnClick;
    }

    private void CheckPosition()
    {
        if (ParentTank != null)
        {
            // Visibility is tested on the tank's CenterPoint in world space, using the game
            // camera.
            bool isVisibleParentTank = CachedCameraController.IsVisibleObject(ParentTank.CenterPoint.transform.position);
            if (isVisibleParentTank == false)
            {
                // The position is updated before the arrow is shown, so it never appears for a
                // frame at a stale spot.
                UpdatePosition();

                if (IsActive == false)
                {
                    SetActive(true);
                }
            }
            else if (IsActive)
            {
                SetActive(false);
            }
        }
    }

    private void ChangeArrowState(ArrowState newArrowState)
    {
        switch (newArrowState)
        {
            case ArrowState.Left:
                SetCurrentRotation(leftPosition);
                break;

            case ArrowState.Right:
                SetCurrentRotation(rightPosition);
                break;
        }
    }

    private void CalculateDistance()
    {
        Vector2 targetPosition = parentTank.CachedTransform.position.ToVector2();
        Vector2 cameraPosition = CachedCameraController.Position;
        float distance = Vector2.Distance(targetPosition, cameraPosition);

        StringBuilder stringBuilder = new StringBuilder(((int)(distance / DISTSANCE_DIVISION)).ToString());

        stringBuilder.Append(CachedLocalisationManager.GetTextByKey("ui.game.navigation.arrows.meters"));
        distanceLabel.text = stringBuilder.ToString();
    }

    private void UpdatePosition()
    {
        // Takes the tank centre to the game camera's screen space, through the GUI camera's world
        // space, and back to GUI screen coordinates, which are later used directly as
        // localPosition.
        Vector3 screenPositon = GUIManager.Instance.GUICamera.WorldToScreenPoint(GUIManager.Instance.GUICamera.ScreenToWorldPoint(CameraController.Instance.CachedCamera.WorldToScreenPoint(ParentTank.CenterPoint.transform.position)));

		for(int i = 0; i < otherArrows.Count; i++)
		{
			// && binds tighter than ||, so this is true when both arrows are on the left whatever
			// their active state, or when both are on the right and both are active.
			bool condition = otherArrows[i].IsLeft && IsLeft || !otherArrows[i].IsLeft && !IsLeft && otherArrows[i].IsActive && IsActive;
			// Each pass overwrites both offsets, so the values set by the last arrow in
			// otherArrows are the ones used below.
			if(condition)
			{
				Vector3 localPosition = otherArrows[i].CachedTransform.localPosition;
				Vector3 cacheTransform = CachedTransform.localPosition;
				
				// With multiplier 1, Height 768 and the other arrow at y 300 at or above this one,
				// OffsetYTop becomes 768 - 300 - 45 = 423. The top limit then falls to 768 - 50 -
				// 423 = 295, which keeps this arrow 45 below the other.
				OffsetYTop = localPosition.y >= cacheTransform.y ? ScreenDimensions.Height - localPosition.y - (HALF_OF_HEIGHT + OFFSET_BY_CENTER) * multiplier  : 0;
				// When the other arrow is at or below this one, the bottom limit rises to
				// clampYBottomOffset + y + 35 (times multiplier). At equal y both offsets apply.
				OffsetYBottom = localPosition.y <= cacheTransform.y ? localPosition.y + HALF_OF_HEIGHT * multiplier - OFFSET_BY_CENTER * multiplier :0;
				
			}
			else
			{
				OffsetYTop = 0;
				OffsetYBottom = 0;
			}
		
		}

        // On iPhone X the arrow is pushed a further 40 units inward. This extra inset is not
        // scaled by multiplier.
        float xOfset = GUIManager.IsIphoneX ? HALF_OF_HEIGHT : 0;
        // x is snapped to a margin, not clamped: with clampXOffset 100 on a 2048-wide screen, a
        // point left of 1024 goes to 100 and any other point goes to 1948.
        screenPositon.x = screenPositon.x < ScreenDimensions.Width / 2f ? clampXOffset + xOfset : ScreenDimensions.Width - clampXOffset - xOfset;
        screenPositon.y = Mathf.Clamp(screenPositon.y, clampYBottomOffset + OffsetYBottom, ScreenDimensions.Height - clampYTopOffset - OffsetYTop);
		// z is fixed at zPosition, replacing the projected depth.
		screenPositon.z= zPosition;

        CachedTransform.localPosition = screenPositon;
        // The side is decided after the new position is written, because IsLeft reads
        // localPosition.
        ClampRotation();
    }

    private float CalculateAngleFromArrowToTank()
    {
        Vector2 thisTankPos = (Vector2)GUIManager.Instance.GUICamera.ScreenToWorldPoint(CameraController.Instance.CachedCamera.WorldToScreenPoint(ParentTank.transform.position));
        float angle = Mathf.Atan((thisTankPos.y - CachedTransform.position.y) / (thisTankPos.x - CachedTransform.position.x)) * Mathf.Rad2Deg;
        angle = thisTankPos.x <= CachedTransform.position.x ? angle + 180f : angle;
        return angle;
    }

    private void ClampRotation()
    {
        if (!IsLeft)
        {
            CurrentArrowState = ArrowState.Right;
        }
        else
        {
            CurrentArrowState = ArrowState.Left;
        }
    }

    private void SetActive(bool isActive)
    {
        IsActive = isActive;
        rootGameObject.gameObject.SetActive(isActive);
    }

    private void SetCurrentRotation(Transform currentDistanceLabelPosition)
    {
        // The left anchor turns the arrow 180 degrees about z, and the right anchor leaves it at
        // 0.
        arrowObject.transform.localEulerAngles = Vector3.forward * (currentDistanceLabelPosition == leftPosition ? 180f : 0);
        tankSprite.transform.position = currentDistanceLabelPosition.position;
    }

    private void CheckTankSprite()
    {
        // The left tank sprite name is set for both sides; only the colour marks player or enemy.
        tankSprite.SetSprite(LEFT_TANK_SPRITE_NAME);
        tankSprite.color = ParentTank == Level.PlayerTank ? playerColor : enemyColor;
    }

    private void ArrowButton_OnClick()
    {
        if (OnTankNavigationArrowPressed != null)
        {
            // Passes ParentTank, which may be null and only logs in that case.
            OnTankNavigationArrowPressed.Invoke(ParentTank);
        }
    }
}
