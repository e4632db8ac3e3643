/*
 * Draws one tank pad in the garage. The pad sprite reflects whether the tank is available and
 * whether the slot is chosen; an unavailable tank is drawn with the lock shader and colour. Init
 * stores the GUITank and draws the slot, and UpdateSlotInfo redraws it after the model changes. A
 * click chooses the slot, raises the static OnGarageSlotClick and asks the garage background to
 * move to this tank.
 */
using System;
using UnityEngine;

public class GarageTankSlot : MonoBehaviour
{
    public static Action<GarageTankSlot> OnGarageSlotClick;

    private const string UNLOCKED_ACTIVE_SPRITE_NAME = "pad_unlocked_active";
    private const string LOCKED_ACTIVE_SPRITE_NAME = "pad_locked_active";
    private const string UNLOCKED_INACTIVE_SPRITE_NAME = "pad_unlocked_inactive";
    private const string LOCKED_INACTIVE_SPRITE_NAME = "pad_locked_inactive";    
    private const float UNSELECTED_SLOT_APLHA_VALUE = 0.6f;

    #region Properties

    [SerializeField]
    private GUILayouter internalLayouter;

    [SerializeField]
    private tk2dUIItem slotButton;

    [SerializeField]
    private tk2dSprite backSprite;

    [SerializeField]
    private tk2dSprite tankSprite;

    /// <summary>
    /// Local Y of a chosen slot in base units. Start multiplies it by RetinaMultiplier once, so 20
    /// becomes 40 with a multiplier of 2.
    /// </summary>
    [SerializeField]
    private float chosenSlotOffset;

    [SerializeField]
    private Shader defaultShader;

    [SerializeField]
    private Shader lockShader;

    [SerializeField]
    private Color lockColor;

    [SerializeField]
    private tk2dSprite lockSprite;

    [SerializeField]
    private tk2dSprite cursorSprite;

    private GUITank cachedTankInfo;    

    public GUITank CachedTankInfo
    {
        get
        {
            return cachedTankInfo;
        }
    }

    #endregion

    #region Init
    /// <summary>
    /// Scales the offset, cursor position and lock size for retina once, when the object first
    /// starts.
    /// </summary>
    void Start()
    {
        chosenSlotOffset *= GameManager.RetinaMultiplier;
        cursorSprite.transform.localPosition *= GameManager.RetinaMultiplier;
        lockSprite.CachedTransform.localScale *= GameManager.RetinaMultiplier;
    }

    void OnEnable()
    {
        slotButton.OnClick += SlotButton_OnClick;
    }

    void OnDisable()
    {
        slotButton.OnClick -= SlotButton_OnClick;
    }

    /// <summary>
    /// Unlike the chest item's Init, parentCell is used without a null check. The tank is stored
    /// before drawing because InitializeSlot reads CachedTankInfo.
    /// </summary>
    public void Init(GUITank tankInfo, GUILayoutCell parentCell)
    {
         parentCell.LayoutHandlerObjects.Add(internalLayouter.gameObject);

        cachedTankInfo = tankInfo;
        InitializeSlot(cachedTankInfo);
    }
    #endregion

    #region Set slot state
    /// <summary>
    /// Picks one of four pad sprites from availability and choice, moves the slot to
    /// chosenSlotOffset or 0 on Y while keeping X and Z, and toggles the cursor. The event fires
    /// only when choosing with isEventNeeded, so deselecting or passing false stays silent. Init
    /// must run first, because CachedTankInfo is read.
    /// </summary>
    public void ChooseSlot(bool isChoose, bool isEventNeeded = true)
    {
        if (!CachedTankInfo.IsAvailable)
        {
            backSprite.SetSprite(isChoose ? LOCKED_ACTIVE_SPRITE_NAME : LOCKED_INACTIVE_SPRITE_NAME);
        }
        else
        {
            backSprite.SetSprite(isChoose ? UNLOCKED_ACTIVE_SPRITE_NAME : UNLOCKED_INACTIVE_SPRITE_NAME);
        }

        transform.localPosition = isChoose ? new Vector3(transform.localPosition.x, chosenSlotOffset, transform.localPosition.z)
                                           : new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
        cursorSprite.gameObject.SetActive(isChoose);

        if (OnGarageSlotClick != null && isChoose && isEventNeeded)
        {
            OnGarageSlotClick(this);
        }
    }

    public void UpdateSlotInfo()
    {
        InitializeSlot(cachedTankInfo);
    }

    /// <summary>
    /// The sprite is set first so CurrentSprite is the tank sprite. After the shader changes, its
    /// texture is copied into the material so the new shader draws the same image. Writing through
    /// Renderer.material changes only this renderer's own material copy.
    /// </summary>
    private void InitializeSlot(GUITank tankInfo)
    {
        tankSprite.SetSprite(tankInfo.TankSpriteName);

        lockSprite.gameObject.SetActive(!CachedTankInfo.IsAvailable);
        if (!CachedTankInfo.IsAvailable)
        {
            tankSprite.CachedRenderer.material.shader = lockShader;
            tankSprite.CachedRenderer.material.mainTexture = tankSprite.CurrentSprite.materialInst.mainTexture;
            tankSprite.color = lockColor;
        }
        else
        {
            tankSprite.CachedRenderer.material.shader = defaultShader;
            tankSprite.CachedRenderer.material.mainTexture = tankSprite.CurrentSprite.materialInst.mainTexture;
            tankSprite.color = Color.white;
        }
    }
    #endregion

    /// <summary>
    /// Chooses the slot with the event raised, then moves the garage background to this tank type.
    /// </summary>
    private void SlotButton_OnClick()
    {
        ChooseSlot(true, true);
        LevelManager.Instance.GarageBackground.MoveOnSlotClick(CachedTankInfo.TankType);
    }
}
