/*
 * Plays the reveal of a newly received weapon or tank. Show takes the reward from the roulette or
 * from the claimed upgrade card and resets every tween and star to its begin state. It then starts
 * MainSequence, which shows the level stars, claims the reward, optionally lights the star for the
 * reached level and fades the stars out. Next it flies the icon onto the matching cell of a
 * MatrixWeapon grid, or skips the flight when there is no cell. ArrivalOnMatrixCompleate reveals
 * the cell and later closes all popups. The fields currentWeapon, currentTank, cell, currentLevel
 * and fxGo carry state between these steps, so Show must run before the sequence.
 */
using System.Collections;
using UnityEngine;

public class OpenWeaponPopup : GUIPopup {

    #region Const

    /// <summary>
    /// Wait in MainSequence between showing the stars and lighting the star at currentLevel.
    /// </summary>
    [SerializeField]
    private float delayForUpgdadeStars = 0.2f;
    /// <summary>
    /// Wait after the star step before the stars fade out and the icon starts its flight.
    /// </summary>
    [SerializeField]
    private float delayBeforStartArriveIcon = 1.0f;
    /// <summary>
    /// How long the revealed cell stays on screen before ArrivalOnMatrixCompleate closes every
    /// popup.
    /// </summary>
    [SerializeField]
    private float delayForClosePopup = 2.0f;
    [SerializeField]
    private float delayForSetStars = 1.0f;
    /// <summary>
    /// Fade-in duration given to every star color tween in SetStars.
    /// </summary>
    [SerializeField]
    private float showStarsDelay = 0.3f;
    /// <summary>
    /// Fade-out duration used by HideStars.
    /// </summary>
    [SerializeField]
    private float hideStarsDelay = 0.2f;

    #endregion

    #region Serialize variables

    [SerializeField]
    private tk2dSprite weaponSprite;
    [SerializeField]
    private tk2dTextMesh weaponNameLabel;
    /// <summary>
    /// Star color tweens indexed by level. SetStars and UpgradeWeponLevel index this array with
    /// currentLevel, so it needs more entries than the highest level.
    /// </summary>
    [SerializeField]
    private TweenColor[] upgradeStars;
    /// <summary>
    /// Scale tweens paired by index with upgradeStars. UpgradeWeponLevel reads the same index from
    /// both arrays.
    /// </summary>
    [SerializeField]
    private TweenScale[] upgredeStarsTweenScale;
    [SerializeField]
    private tk2dSprite[] starSprites;

    [SerializeField]
    private TweenScale spriteTween;
    [SerializeField]
    private GUIControl control;

    /// <summary>
    /// Instantiated once in Awake under this popup. The instance holds the cells the icon flies to.
    /// </summary>
    [SerializeField]
    private MatrixWeapon matrixWeaponPrefab;
    [SerializeField]
    private TweenScale tweenScale;
    /// <summary>
    /// Reset in Show and run to its end state when the icon arrives.
    /// </summary>
    [SerializeField]
    private TweenScale tweenAddScale;
    /// <summary>
    /// Carries the icon's flight. MainSequence sets its end transform to the target cell at run
    /// time.
    /// </summary>
    [SerializeField]
    private TweenTransform tweenTransform;
    [SerializeField]
    private TweenColor weaponNameTweenColor;

    /// <summary>
    /// Switched on in every Show and switched off in the close callback of
    /// ArrivalOnMatrixCompleate.
    /// </summary>
    [SerializeField]
    private GameObject[] hidedObjects;
    [SerializeField]
    private GameObject upgradeStarsRoot;

    [SerializeField]
    private Color enableStarColor;
    [SerializeField]
    private Color disableStarColor;
    /// <summary>
    /// SetStars uses the WithoutAlpha colors as begin colors, paired with enableStarColor or
    /// disableStarColor as end colors.
    /// </summary>
    [SerializeField]
    private Color enableStarColorWithoutAlpha;
    [SerializeField]
    private Color disableStarColorWithoutAlpha;

    #endregion

    #region Private vatiables

    /// <summary>
    /// Level of the shown reward, set in SetStars. A value of 0 skips the highlight step in
    /// MainSequence.
    /// </summary>
    private int currentLevel;
    /// <summary>
    /// Resolved from the singleton on first access and reused. It is resolved again whenever the
    /// cached reference compares as null, which in Unity includes a destroyed object.
    /// </summary>
    private RouletteManager cachedRouletteManager;
    private RouletteManager CachedRouletteManager {
        get {
            if(cachedRouletteManager == null) {
                cachedRouletteManager = SingletonMonoBehaviour<RouletteManager>.Instance;
            }
            return cachedRouletteManager;
        }
    }

    private ProgressManager cachedProgressManager;
    private ProgressManager CachedProgressManager {
        get {
            if(cachedProgressManager == null) {
                cachedProgressManager = SingletonMonoBehaviour<ProgressManager>.Instance;
            }
            return cachedProgressManager;
        }
    }


    /// <summary>
    /// Set in Show. A non-null currentWeapon wins for the icon, name, level and cell; otherwise
    /// currentTank is used and must be non-null.
    /// </summary>
    private GUIWeapon currentWeapon;
    private GUITank currentTank;
    private MatrixWeapon matrixWeapon;
    /// <summary>
    /// Matrix cell for the weapon type. It is null for tanks or when the matrix has no cell, and
    /// null makes MainSequence skip the flight.
    /// </summary>
    private MatrixWeaponCell cell;
    /// <summary>
    /// Effect created in SetStars on the icon. It is moved onto the flying object on arrival and
    /// destroyed when the popups close.
    /// </summary>
    private GameObject fxGo;

    #endregion

    #region Properies
    /// <summary>
    /// When true, Show and SetStars animate the icon and the current star; when false they jump to
    /// end states. Awake and Hide set it back to true, so a false value lasts for one showing.
    /// </summary>
    public bool IsShowStartTween {
        get; set;
    }

    public UpgradeLevelType Type {
        get; set;
    }

    /// <summary>
    /// World position the icon starts from, with Vector3.zero meaning none. Show clears it after
    /// use, so it applies once.
    /// </summary>
    public Vector3 StartCardPosition {
        get; set;
    }

    /// <summary>
    /// Raised from Hide's finish callback when a roulette showing ends and no further roulette
    /// reward is left to show.
    /// </summary>
    public static event System.Action OnMultipleChestsOpened;

    /// <summary>
    /// The icon's design local position, captured in Awake and restored on each Show before any
    /// start-card offset.
    /// </summary>
    private Vector3 weaponSpriteLocalPosition;



    #endregion
    #region Mono

    void Awake() {
        // Created once per popup, so every showing reuses the same matrix instance.
        matrixWeapon = Instantiate(matrixWeaponPrefab, CachedTransform);
        matrixWeapon.CachedTransform.localPosition = Vector3.zero;
        IsShowStartTween = true;
        weaponSpriteLocalPosition = weaponSprite.CachedTransform.localPosition;
    }

    protected override void OnEnable() {

        base.OnEnable();
    }

    protected override void OnDisable() {

        base.OnDisable();
    }
    #endregion

    public override void Show(System.Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes) {
        // Both fade colors are fully transparent and applied at once, so the matrix starts
        // invisible for the new reward.
        matrixWeapon.FadeTweenColor.beginColor = new Color(0, 0, 0, 0);
        matrixWeapon.FadeTweenColor.endColor = new Color(0, 0, 0, 0);

        matrixWeapon.FadeTweenColor.SetBeginStateImmediately();
        tweenAddScale.SetBeginStateImmediately();

        // Wraps onFinished so a null callback is tolerated.
        System.Action<GUIControl> onFinishedCallback = delegate (GUIControl control) {
            if(onFinished != null) {
                onFinished.Invoke(control);
            }
        };

        // Turns back on the objects the previous close callback switched off.
        foreach(GameObject go in hidedObjects) {
            go.SetActive(true);
        }

        // The card is only dereferenced on the non-roulette branches of the ternaries below.
        UpgradeCardInfo card = SingletonMonoBehaviour<CardsManager>.Instance.ClaimedUpgradeCardInfo;
        bool isFromRoulette = CachedProgressManager.IsWeaponOpenPopupShowedFromRoulette;
        currentWeapon = isFromRoulette ? CachedRouletteManager.CurrentReward.weapon : SingletonMonoBehaviour<ContentManager>.Instance.GetWeaponByType(card.weaponType);
        currentTank = isFromRoulette ? CachedRouletteManager.CurrentReward.tank : SingletonMonoBehaviour<ContentManager>.Instance.GetTankByType(card.tankType);
        // If currentWeapon is set, its icon and name are used; otherwise the tank's are.
        weaponSprite.SetSprite(currentWeapon != null ? currentWeapon.WeaponIconName : currentTank.TankBigIconSpriteName);
        weaponNameLabel.text = currentWeapon != null ? currentWeapon.WeaponNameLocalization : currentTank.TankName;
        if(IsShowStartTween) {
            spriteTween.Play(true);
        } else {
            spriteTween.SetEndStateImmediately();
        }
        // Restores the design position first, so a previous start-card flight never leaves the
        // icon offset.
        weaponSprite.CachedTransform.localPosition = weaponSpriteLocalPosition;
        // Places the icon at the card's world x and y, keeping its own z. It then tweens back to
        // the design position over spriteTween.duration, and the start position is cleared so the
        // next showing does not repeat the move.
        if(IsShowStartTween && StartCardPosition != Vector3.zero) {
            weaponSprite.CachedTransform.position = new Vector3(StartCardPosition.x, StartCardPosition.y, weaponSprite.CachedTransform.position.z);
            TweenPosition.SetPosition(weaponSprite.gameObject, weaponSpriteLocalPosition, spriteTween.duration);
            StartCardPosition = Vector3.zero;
        }
        // The target cell is hidden so it only appears after the icon lands in
        // ArrivalOnMatrixCompleate.
        cell = currentWeapon != null ? matrixWeapon.GetWeapon(currentWeapon.WeaponType) : null;
        if(cell != null) {
            cell.gameObject.SetActive(false);
        }

        tweenScale.SetBeginStateImmediately();
        tweenTransform.SetBeginStateImmediately();
        weaponNameTweenColor.SetBeginStateImmediately();
        base.Show(onFinishedCallback, immediately, delay, callInvokes);
        // Fills and shows the matrix one second later, while the reveal animation runs.
        SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => {
            matrixWeapon.SetupWeapons();
            matrixWeapon.ShowWeapons();
        }, 1f);

        // Disable star at first time
        upgradeStarsRoot.SetActive(true);

        // Every star tween returns to its begin state; SetStars then sets fresh colors and plays
        // them.
        for(int i = 0; i < upgradeStars.Length; i++) {
            upgradeStars[i].SetBeginStateImmediately();
        }
        for(int i = 0; i < upgredeStarsTweenScale.Length; i++) {
            upgredeStarsTweenScale[i].SetBeginStateImmediately();
        }

        // Star sprites start fully transparent until the color tweens bring them in.
        for(int i = 0; i < starSprites.Length; i++) {
            starSprites[i].color = Color.clear;
        }

        // Started last, after every reset above, because the sequence reads the fields set here.
        StartCoroutine(MainSequence());
    }

    /// <summary>
    /// Picks the finish callback from the roulette state. Example: with 3 roulette rewards and
    /// CurrentRewardIndex 1, the roulette reopens; with an index of 3, OnMultipleChestsOpened is
    /// raised. Every callback turns back on the icon that ArrivalOnMatrixCompleate hid.
    /// </summary>
    public override void Hide(System.Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes) {
        IsShowStartTween = true;
        InitPopup(Vector3.zero, Vector3.one);
        System.Action<GUIControl> onFinishedCallback = null;
        // Runs right away, before the popup animates out, and turns custom music back on.
        if(CachedProgressManager.IsWeaponOpenPopupShowedFromRoulette && CachedRouletteManager.CallBackAfterScrollEnd != null) {
            CachedRouletteManager.CallBackAfterScrollEnd.Invoke();

            SingletonMonoBehaviour<AudioManager>.Instance.IsMusicEnabledCustom = true;
        }

        if(CachedProgressManager.IsWeaponOpenPopupShowedFromRoulette && CachedRouletteManager.CurrentForGetRewards.Count > 1) {
            if(CachedRouletteManager.CurrentRewardIndex < CachedRouletteManager.CurrentForGetRewards.Count) {
                onFinishedCallback = delegate (GUIControl control) {
                    weaponSprite.gameObject.SetActive(true);
                    GUIManager.ShowPopup(PopupType.Roulette);
                    if(onFinished != null) {
                        onFinished.Invoke(control);
                    }
                };
            } else {
                onFinishedCallback = delegate (GUIControl control) {
                    weaponSprite.gameObject.SetActive(true);

                    if(onFinished != null) {
                        onFinished.Invoke(control);
                    }
                    if(OnMultipleChestsOpened != null) {
                        OnMultipleChestsOpened();
                    }
                };
            }
        } else {
            // Captured now, so the callback uses the flag as it stood when Hide was called.
            bool isFromRoulette = CachedProgressManager.IsWeaponOpenPopupShowedFromRoulette;
            onFinishedCallback = delegate (GUIControl control) {
                weaponSprite.gameObject.SetActive(true);

                if(onFinished != null) {
                    onFinished.Invoke(control);
                }
                if(isFromRoulette && OnMultipleChestsOpened != null) {
                    OnMultipleChestsOpened();
                }
            };
        }

        base.Hide(onFinishedCallback, immediately, delay, callInvokes);
    }

    /// <summary>
    /// Returns the icon tween to its begin state and disables the flight tween until MainSequence
    /// enables it again.
    /// </summary>
    public void InitPopup(Vector3 beginScale, Vector3 endScale) {
        spriteTween.SetBeginStateImmediately();
        tweenTransform.SetBeginStateImmediately();
        tweenTransform.enabled = false;
    }

    #region Main sequence
    IEnumerator MainSequence() {
        weaponNameTweenColor.Play(true);

        // SetStars sets currentLevel and claims the reward, so it must run before the level check.
        SetStars();
        // Example: level 2 waits delayForUpgdadeStars, then lights star index 2. Level 0 skips
        // this step.
        if(currentLevel != 0) {
            yield return new WaitForSeconds(delayForUpgdadeStars);
            UpgradeWeponLevel(currentLevel);
        }
        yield return new WaitForSeconds(delayBeforStartArriveIcon);
        HideStars();
        weaponNameTweenColor.Play(false);
        // Flight: the icon scales to 0.35 and the matrix fades over the flight's duration. The
        // cell is shifted 6 units along negative z and becomes the flight target, and the arrival
        // coroutine starts when the flight finishes.
        if(cell != null) {
            tweenScale.duration = tweenTransform.duration;
            tweenScale.EndScale = Vector3.one * 0.35f;
            tweenScale.SetEndState(0);
            matrixWeapon.FadeTweenColor.duration = tweenTransform.duration * 1;
            matrixWeapon.FadeTweenColor.SetEndState(0);
            cell.CachedTransform.position += Vector3.back * 6f;
            tweenTransform.endTransform = cell.CachedTransform;
            tweenTransform.enabled = true;
            tweenTransform.SetEndState(0);
            tweenTransform.SetOnFinishedDelegate((ITweener tw) => {
                StartCoroutine(ArrivalOnMatrixCompleate());
            });
            SingletonMonoBehaviour<AudioManager>.Instance.PlayAudioWithKey("doorButtonAppear");
        } else {
            StartCoroutine(ArrivalOnMatrixCompleate());
        }
    }

    IEnumerator ArrivalOnMatrixCompleate() {
        // Called even when cell is null, because the no-cell path of MainSequence also reaches
        // here.
        matrixWeapon.OpenWeapon(cell);
        tweenAddScale.SetEndState(0);
        GameObject effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.SelectWeapon, tweenTransform.gameObject.transform, true);
        // Scales the effect by RetinaMultiplier, like the other effects in this popup.
        effect.transform.localScale = Vector3.one * GameManager.RetinaMultiplier;

        yield return new WaitForSeconds(0.4f);
        if(cell != null) {
            cell.gameObject.SetActive(true);
        }
        // Moves the effect onto the flying object, because the icon it was created on is hidden
        // next.
        if(fxGo != null) {
            fxGo.transform.parent = tweenTransform.gameObject.transform;
            fxGo.transform.localPosition = Vector3.forward;
            fxGo.transform.localScale = Vector3.one * GameManager.RetinaMultiplier;
        }

        weaponSprite.gameObject.SetActive(false);

        yield return new WaitForSeconds(delayForClosePopup);
        // After delayForClosePopup the close animation hides the matrix and the objects, clears
        // every popup and destroys the effect, then reopens after 0.15 seconds. The vibration
        // plays right away, not after the animation.
        GUIManager.CloseAnimation(delegate {
            matrixWeapon.HideImmediatelyWeapons();
            foreach(GameObject go in hidedObjects) {
                go.SetActive(false);
            }

            GUIManager.ClearPopups();
            Destroy(fxGo);

            SingletonMonoBehaviour<Scheduler>.Instance.CallMethodWithDelay(this, () => {
                GUIManager.OpenAnimation(null);
            }, 0.15f);
        });
        SingletonMonoBehaviour<VibrationManager>.Instance.PlayVibration(VibrationType.ImpactHeavy);

    }
    #endregion

    #region Stars falow up
    void SetStars() {
        // Creates the icon effect kept in fxGo, which ArrivalOnMatrixCompleate later moves and
        // destroys.
        fxGo = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.ChooseWeaponRoulette, weaponSprite.gameObject.transform, false);
        fxGo.transform.localPosition = Vector3.zero;
        fxGo.transform.localScale = Vector3.one * GameManager.RetinaMultiplier;


        // The weapon level comes from GetWeaponLevel; otherwise the tank's entry in TankLevels is
        // used.
        currentLevel = currentWeapon != null ? CachedProgressManager.GetWeaponLevel(currentWeapon.WeaponType) : CachedProgressManager.TankLevels[currentTank.TankType].level;

        for(int i = 0; i < upgradeStars.Length; i++) {
            // Stars below currentLevel, and star 0 in every case, fade to the enabled color.
            // Example: level 3 enables indices 0 to 2, and index 3 is lit later by
            // UpgradeWeponLevel.
            if(i < currentLevel || i == 0) {
                upgradeStars[i].beginColor = enableStarColorWithoutAlpha;
                upgradeStars[i].endColor = enableStarColor;
            } else {
                upgradeStars[i].beginColor = disableStarColorWithoutAlpha;
                upgradeStars[i].endColor = disableStarColor;
            }
            upgradeStars[i].duration = showStarsDelay;
            upgradeStars[i].Play(true);
        }
        // Plays or snaps the star at currentLevel, which requires currentLevel to be less than
        // upgradeStars.Length.
        if(IsShowStartTween) {
            upgradeStars[currentLevel].Play(true);
        } else {
            upgradeStars[currentLevel].SetEndStateImmediately();
        }
        // Roulette path: claims the roulette reward, treats CrystalFake as Crystal, and removes
        // one chest of the matching type if one is found.
        if(CachedProgressManager.IsWeaponOpenPopupShowedFromRoulette) {
            CachedRouletteManager.GetReward(null);
            RouletteChestType chestType = CachedRouletteManager.ChestType == RouletteChestType.CrystalFake ? RouletteChestType.Crystal : CachedRouletteManager.ChestType;
            ChestInfo chest = SingletonMonoBehaviour<ContentManager>.Instance.AllChestsInfo.Find(item => item.ChestAnimation.RouletteChestType == chestType);
            if(chest != null) {
                chest.AddChests(-1);
            }
        } else {
            SingletonMonoBehaviour<CardsManager>.Instance.GetReward();
        }
    }

    /// <summary>
    /// Pops the star at index with its scale tween and fades it from disabled to enabled over the
    /// same duration. ResetTween before Play restarts the tween with the new colors.
    /// </summary>
    void UpgradeWeponLevel(int index) {
        upgredeStarsTweenScale[index].Play(true);
        upgradeStars[index].beginColor = disableStarColor;
        upgradeStars[index].endColor = enableStarColor;
        upgradeStars[index].duration = upgredeStarsTweenScale[index].duration;
        upgradeStars[index].ResetTween();
        upgradeStars[index].Play(true);

        // The effect is placed on the star's transform and shifted one unit along z.
        GameObject effect = SingletonMonoBehaviour<EffectManager>.Instance.PlayEffectWith(EffectType.UpgradeWeaponStar, upgradeStars[index].CachedTransform, true);

        effect.transform.localPosition = Vector3.forward;
    }

    /// <summary>
    /// Each star fades from its current end color to the same color with alpha 0 over
    /// hideStarsDelay.
    /// </summary>
    void HideStars() {
        for(int i = 0; i < upgradeStars.Length; i++) {
            upgradeStars[i].beginColor = upgradeStars[i].endColor;
            upgradeStars[i].endColor = new Color(upgradeStars[i].beginColor.r, upgradeStars[i].beginColor.g, upgradeStars[i].beginColor.b, 0);
            upgradeStars[i].duration = hideStarsDelay;
            upgradeStars[i].ResetTween();
            upgradeStars[i].Play(true);
        }
    }
    #endregion
}
