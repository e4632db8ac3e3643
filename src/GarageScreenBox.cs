/*
 * Another view of a numbered garage box. Its empty, locked, timer and open roots are hidden and
 * shown by setting their scale to zero or one, not by deactivating them. The box sprite is set on
 * every entry of boxSprite. The model comes from GarageBoxManager by BoxNumber and is applied
 * through the CurrentBoxState setter. Timer ticks move the box to Open at zero.
 */
using System;
using UnityEngine;

public class GarageScreenBox : MonoBehaviour
{
    public static Action OnTimerEnd;

    #region Properties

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

    /// <summary>
    /// Every sprite in this array gets the same box sprite name when the slot holds a box.
    /// </summary>
    [SerializeField]
    private tk2dSprite[] boxSprite;

    [SerializeField]
    private GameObject emptyRoot;

    [SerializeField]
    private GameObject openRoot;

    [SerializeField]
    private GameObject lockedRoot;

    [SerializeField]
    private GameObject timerRoot;

    [SerializeField]
    private tk2dUIItem boxButton;

    [SerializeField]
    private tk2dTextMesh lockedTimeLabel;

    [SerializeField]
    private tk2dTextMesh timerLabel;  

    #endregion

    private GarageBoxManager cachedGarageBoxManager;

    private GarageBoxState currentBoxState;

    #endregion

    #region Model access

    private Box boxInfo;

    #endregion

    #region Unity Callbacks   

    void OnEnable()
    { 
    }

    void OnDisable()
    {
    }

    void Start()
    {
      
    }

    #endregion

    #region Class methods

    /// <summary>
    /// Shows whole hours and zero-padded minutes: 7260 seconds gives "2H 01MIN". Roots here are
    /// hidden by scale, so this label can be active in the hierarchy even when its root is scaled
    /// to zero. The move to Open at zero therefore depends only on the label object being active.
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
    /// All four roots are scaled to zero first so exactly one ends at full scale: None shows the
    /// empty root and the switch shows the others. Hidden roots stay active, so their components
    /// keep running. States other than None need boxInfo loaded for its sprite name.
    /// </summary>
    private void UpdateBoxByState(GarageBoxState state)
    {
        emptyRoot.transform.localScale = Vector3.zero;
        openRoot.transform.localScale = Vector3.zero;
        lockedRoot.transform.localScale = Vector3.zero;
        timerRoot.transform.localScale = Vector3.zero;

        if (state == GarageBoxState.None)
        {
            emptyRoot.transform.localScale = Vector3.one;            
        }
        else
        {
            for (int i = 0; i < boxSprite.Length; i++)
            {
                boxSprite[i].SetSprite(boxInfo.info.boxSpriteName);   
            }            
        }

        switch (state)
        {
            case GarageBoxState.Waiting:
                lockedRoot.transform.localScale = Vector3.one;
                // Whole hours of the open time: 7200 seconds reads "2H".
                lockedTimeLabel.text = string.Format("{0}H", (boxInfo.info.infoMessage.OpenTimeInSeconds / 3600 % 3600).ToString("0"));
                break;
            case GarageBoxState.Timer:
                timerRoot.transform.localScale = Vector3.one;
                break;
            case GarageBoxState.Open:
                openRoot.transform.localScale = Vector3.one;
                break;
        }
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// The popup is shown before the state is checked. A Waiting box that cannot open yet therefore
    /// gets a popup without ShowBox, and an empty slot opens it before switching to the shop.
    /// </summary>
    private void BoxButton_OnClick()
    {
        BoxPopup boxPopup = GUIManager.ShowPopup(PopupType.BoxPopup) as BoxPopup;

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

    private void BoxManager_OnTimerChanged(int time)
    {
        UpdateTimerLabel(time, timerLabel);       
    }

    /// <summary>
    /// Fetches the model for BoxNumber again and redraws through the CurrentBoxState setter.
    /// </summary>
    private void BoxManager_OnBoxAdded()
    {
        boxInfo = CachedGarageBoxManager.InitializeBoxWithNumber(BoxNumber);         
        CurrentBoxState = boxInfo.state;
    }

    #endregion
}
