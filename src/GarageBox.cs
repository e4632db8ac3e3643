/*
 * Shows one numbered garage box slot, based on the Box model that GarageBoxManager returns for
 * BoxNumber. Setting CurrentBoxState turns the empty, locked, timer and open child roots on and
 * off. The model is reloaded on enable, on start and whenever a box is added. The slot also
 * listens to the manager's shared timer and moves its box to Open when the countdown reaches zero.
 * Clicks come through GarageMenuScreen's static numbered event, and each box ignores numbers other
 * than its own.
 */
using System;
using UnityEngine;

public class GarageBox : MonoBehaviour
{
    public static Action OnTimerEnd;

    #region Properties

    /// <summary>
    /// World position 60 units above the box sprite.
    /// </summary>
    public Vector3 ButtonPosition
    {
        get
        {
            return boxSprite.transform.position + Vector3.up * 60f;
        }
    }

    /// <summary>
    /// OnEnable already loads the model for this number, so a value set afterwards shows only at
    /// Start or on the next box-added event.
    /// </summary>
    public int BoxNumber { get; set; }

    private GarageBoxManager CachedGarageBoxManager
    {
        get
        {
            if (cachedGarageBoxManager == null)
            {
                cachedGarageBoxManager = GarageBoxManager.Instance;
            }

            return cachedGarageBoxManager;
        }
    }

    /// <summary>
    /// The setter redraws at once. Any state other than None reads boxInfo's sprite name, so the
    /// model must be loaded first.
    /// </summary>
    public GarageBoxState CurrentBoxState
    {
        get
        {
            return currentBoxState;
        }
        set
        {
            currentBoxState = value;
            UpdateBoxByState(currentBoxState);
        }
    }

    #region Editor Properties

    [SerializeField]
    private tk2dSprite boxSprite;

    [SerializeField]
    private GameObject emptyRoot;

    [SerializeField]
    private GameObject boxRoot;

    [SerializeField]
    private GameObject arrowRoot;

    [SerializeField]
    private GameObject lockedRoot;

    [SerializeField]
    private GameObject timerRoot;

    [SerializeField]
    private tk2dTextMesh lockedTimeLabel;

    [SerializeField]
    private tk2dTextMesh timerLabel;  

    #endregion

    private GarageBoxManager cachedGarageBoxManager;

    private GarageBoxState currentBoxState;

    #endregion

    #region Model access

    /// <summary>
    /// Last model returned by InitializeBoxWithNumber; click handling reads its state rather than
    /// CurrentBoxState.
    /// </summary>
    private Box boxInfo;

    #endregion

    #region Unity Callbacks

    /// <summary>
    /// Cancels retina scaling: the root is shrunk by RetinaMultiplier while every descendant's
    /// local position and each sliced sprite's size are multiplied by it. With a multiplier of 2,
    /// scale 1 becomes 0.5 and a child at x 10 moves to x 20, so it stays 10 units away in the
    /// world. GetComponentsInChildren includes the root's own Transform and skips inactive objects
    /// by default.
    /// </summary>
    void Awake()
    {
        transform.localScale /= GameManager.RetinaMultiplier;
        Transform[] children = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform tr in children)
        {
            tr.localPosition *= GameManager.RetinaMultiplier;
        }

        tk2dSlicedSprite[] slicedSprites = gameObject.GetComponentsInChildren<tk2dSlicedSprite>();
        foreach (tk2dSlicedSprite tkSprite in slicedSprites)
        {
            tkSprite.dimensions *= GameManager.RetinaMultiplier;           
        }
    }

    void OnEnable()
    {
        GarageMenuScreen.OnBoxClickWithNumber += GarageMenuScreen_OnBoxClickWithNumber;

        // The model is loaded before the timer value is pushed, because reaching zero calls
        // ChangeStateByBoxNumber for this box.
        BoxManager_OnBoxAdded();

        GUITimer boxTimer = CachedGarageBoxManager.Timer;
        boxTimer.OnTimerChanged += BoxManager_OnTimerChanged;
        // Pushes the current value at once so the label is right without waiting for the next
        // tick. The cast drops fractions, so 3599.7 becomes 3599.
        BoxManager_OnTimerChanged((int)boxTimer.TimerInSeconds);

        GarageBoxManager.OnBoxAdded += BoxManager_OnBoxAdded;
        BoxPopup.OnBoxAdded += BoxManager_OnBoxAdded;
    }

    void OnDisable()
    {
        GarageMenuScreen.OnBoxClickWithNumber -= GarageMenuScreen_OnBoxClickWithNumber;

        CachedGarageBoxManager.Timer.OnTimerChanged -= BoxManager_OnTimerChanged;

        GarageBoxManager.OnBoxAdded -= BoxManager_OnBoxAdded;
        BoxPopup.OnBoxAdded -= BoxManager_OnBoxAdded;
    }

    void Start()
    {
        BoxManager_OnBoxAdded();
    }

    #endregion

    #region Class methods

    /// <summary>
    /// Shows whole hours and zero-padded minutes and drops seconds: 3725 gives "1H 02MIN". Nothing
    /// happens while the label is inactive in the hierarchy, so only a box showing its timer moves
    /// to Open at zero. It is then reloaded to show the new state.
    /// </summary>
    private void UpdateTimerLabel(int time, tk2dTextMesh timerLabel)
    {
        if (timerLabel.gameObject.activeInHierarchy)
        {
            timerLabel.text = string.Format("{0}H {1}MIN", time / 3600, (time / 60 % 60).ToString("00"));

            if (time == 0)
            {
                CachedGarageBoxManager.ChangeStateByBoxNumber(BoxNumber, GarageBoxState.Open);
                BoxManager_OnBoxAdded();
            }
        }
    }

    /// <summary>
    /// For any state other than None, every sub-root is switched off first so the switch below
    /// turns on at most one. The locked label shows whole hours: an open time of 10800 seconds
    /// reads "3H".
    /// </summary>
    private void UpdateBoxByState(GarageBoxState state)
    {
        if (state == GarageBoxState.None)
        {
            emptyRoot.SetActive(true);
            boxRoot.SetActive(false);
        }
        else
        {
            emptyRoot.SetActive(false);
            boxRoot.SetActive(true);
            arrowRoot.SetActive(false);

            lockedRoot.SetActive(false);
            timerRoot.SetActive(false);
            boxSprite.SetSprite(boxInfo.info.boxSpriteName);
        }

        switch (state)
        {
            case GarageBoxState.Waiting:                
                lockedRoot.SetActive(true);
                lockedTimeLabel.text = string.Format("{0}H", (boxInfo.info.infoMessage.OpenTimeInSeconds / 3600 % 3600).ToString("0"));
                break;
            case GarageBoxState.Timer:               
                timerRoot.SetActive(true);
                break;
            case GarageBoxState.Open:               
                arrowRoot.SetActive(true);
                break;
        }
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// The popup is created only for states that pass a box to it. A Waiting box that cannot open
    /// yet gets no popup, which keeps boxPopup null exactly where the switch does not use it. An
    /// empty slot switches the game to the shop.
    /// </summary>
    private void GarageMenuScreen_OnBoxClickWithNumber(int number)
    {
        if (number == BoxNumber)
        {
            bool showsBox = boxInfo.state == GarageBoxState.Timer || boxInfo.state == GarageBoxState.Open ||
                (boxInfo.state == GarageBoxState.Waiting && CachedGarageBoxManager.IsAbleToOpen);
            BoxPopup boxPopup = showsBox ? GUIManager.ShowPopup(PopupType.BoxPopup) as BoxPopup : null;

            switch (boxInfo.state)
            {
                case GarageBoxState.Waiting:
                    if (CachedGarageBoxManager.IsAbleToOpen)
                    {
                        boxPopup.ShowBox(boxInfo, BoxNumber);
                    }
                    break;
                case GarageBoxState.Timer:
                    boxPopup.ShowBox(boxInfo, BoxNumber);
                    break;
                case GarageBoxState.Open:
                    boxPopup.ShowBox(boxInfo, BoxNumber);
                    break;
                case GarageBoxState.None:
                    GameManager.Instance.CurrentGameState = GameState.Shop;
                    break;
            }
        }
    }

    private void BoxManager_OnTimerChanged(int time)
    {
        UpdateTimerLabel(time, timerLabel);       
    }

    /// <summary>
    /// Fetches the model again and applies its state; runs from OnEnable, Start, both add events
    /// and after the timer expires.
    /// </summary>
    private void BoxManager_OnBoxAdded()
    {
        boxInfo = CachedGarageBoxManager.InitializeBoxWithNumber(BoxNumber);         
        CurrentBoxState = boxInfo.state;
    }

    #endregion
}
