/*
 * Plays a timed celebration popup for either a weapon upgrade or a tank upgrade, chosen by
 * UpgradeLevelType. Setting that property shows the matching branch and starts its coroutine, so
 * TankType, WeaponType and UpgradeLevel must be assigned before UpgradeLevelType. The weapon
 * branch lights stars and plays star and arrow effects before hiding. The tank branch spawns a
 * garage tank model, tweens the level icon and HP label from current to next values, then fades
 * and hides. Tapping the background cuts either branch short, returning spawned effects to the
 * pool and hiding at once; disabling destroys the spawned tank.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

public class UpgradeWeaponPopup : GUIPopup
{
    [SerializeField]
    private tk2dUIItem backgroundButton;

    [SerializeField]
    private GameObject tankUpgradeObject;

    [SerializeField]
    private GameObject weaponUpgradeObject;

    [SerializeField]
    private SkeletonAnimation upgradeWeaponAnimantion;

    [SerializeField]
    private TweenColor upgradeWeaponAnimantionColor;

    [SerializeField]
    private tk2dTextMesh weaponNameLabel;

    [SerializeField]
    private tk2dSprite weaponIconSprite;

    [SerializeField]
    [SpineAnimation("", "animationDataAsset")]
    private string appearAnimation;

    [SerializeField]
    [SpineAnimation("", "animationDataAsset")]
    private string disappearAnimation;

    [SerializeField]
    private tk2dSprite[] starsSprites;

    [SerializeField]
    private GUIControl[] getStarControls;

    [SerializeField]
    private float hpEffectDelay = .5f;

    [SerializeField]
    private float delayForClose = 2.0f;

    [SerializeField]
    private float delayForHide = 0.5f;

    [SerializeField]
    private float delayForStarEffect = 2.0f;

    [SerializeField]
    private float timeToDestroyStarEffect = 0.5f;

    [SerializeField]
    private float delayBetweenAnimations = 0.7f;

    [SerializeField]
    private Color enableColor;

    [SerializeField]
    private Color disableColor;

    [SerializeField]
    private GUIControl showWeaponControl;

    [SerializeField]
    private GUIControl showTankControl;

    [Header("Arrow effect")]
    [SerializeField]
    private Transform effectParentTransform;

    [SerializeField]
    private Vector3 effectPositionOffset;

    [SerializeField]
    private float effectEnableDelay;

    [SerializeField]
    private float timeToDestroyArrowEffect = 0.5f;

    [Header("TankUpgrade")]
    [SerializeField]
    private SkeletonAnimation upgradeTankAnimantion;

    [SerializeField]
    private TweenColor upgradeTankAnimantionColor;

    [SerializeField]
    private float delayTankUpgradeAppear = 1.0f;

    [SerializeField]
    private tk2dTextMesh hpLabel;

    [SerializeField]
    private TweenScale hpLabelScale;

    [SerializeField]
    private tk2dSprite tankIconSprite;

    [SerializeField]
    private TweenScale tankIconSpriteScale;

    [SerializeField]
    private GameObject tankInfoObject;

    [SerializeField]
    private float delayBetweenTweens = 1.0f;

    [SerializeField]
    private TweenColor garageTankObjectColor;

    [SerializeField]
    private GameObject garageTankObject;

    private TankType tankType;

    private WeaponType weaponType;

    private int upgradeLevel;

    private GameObject arrowsEffect;

    private GameObject playUpgradeEffect;

    private GameObject upgradeTankIconEffect;

    private GameObject upgradeWeaponArrowsEffect;

    private GameObject tankHpUpdateEffect;

    private UpgradeLevelType upgradeLevelType;

    private GarageTank garageTank;

    /// <summary>
    /// Filled lazily by CachedEventArrow with the "arrows_up" event of the tank upgrade skeleton.
    /// </summary>
    private Spine.EventData cachedEventArrow;

    /// <summary>
    /// The weapon name keeps full scale up to this many letters; see Initialize for the shrink
    /// formula.
    /// </summary>
    private const int COUNT_LETTERS_WHEN_NON_DOWNSCALE = 13;
    private const float ONE_LETTER_MULTIPLE = 0.045f;

    private const int WEAPON_LEVEL_OFFSET = 2;

    /// <summary>
    /// Fractions of the HP label and level icon scale tween durations after which the new value is
    /// swapped in, so it changes partway through each tween.
    /// </summary>
    private const float TANK_HP_UPDATE_DELAY = 0.36f;

    private const float TANK_LEVEL_ICON_UPDATE_DELAY = 0.36f;

    public TankType TankType
    {
        get
        {
            return tankType;
        }
        set
        {
            tankType = value;
        }
    }

    public WeaponType WeaponType
    {
        get
        {
            return weaponType;
        }
        set
        {
            weaponType = value;
        }
    }

    public int UpgradeLevel
    {
        get
        {
            return upgradeLevel;
        }
        set
        {
            upgradeLevel = value;
        }
    }

    public UpgradeLevelType UpgradeLevelType
    {
        get
        {
            return upgradeLevelType;
        }
        set
        {
            upgradeLevelType = value;
            // Initialize runs on every assignment, so the other properties must already hold this
            // run's values, and StartCoroutine inside it needs the popup's GameObject to be
            // active.
            Initialize();
        }
    }

    private Spine.EventData CachedEventArrow
    {
        get
        {
            // The lookup runs once a skeleton data asset is assigned and its result is kept; while
            // no asset is assigned the property returns null and tries again on the next read.
            if (cachedEventArrow == null && upgradeTankAnimantion.skeletonDataAsset)
                cachedEventArrow = upgradeTankAnimantion.skeletonDataAsset.GetSkeletonData(true).FindEvent("arrows_up");
            return cachedEventArrow;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Only the weapon branch queues animations here: appear first, then disappear after
        // delayBetweenAnimations; Update(0) applies the starting pose immediately instead of
        // waiting for the next frame.
        if (UpgradeLevelType == UpgradeLevelType.UpgradeWeapon)
        {
            upgradeWeaponAnimantionColor.SetBeginStateImmediately();
            upgradeWeaponAnimantion.State.SetAnimation(0, appearAnimation, false);
            upgradeWeaponAnimantion.State.AddAnimation(0, disappearAnimation, false, delayBetweenAnimations);
            upgradeWeaponAnimantion.Update(0);
        }

        // Each subscription here has a matching removal in OnDisable, so repeated enable cycles do
        // not stack handlers.
        upgradeTankAnimantion.State.Event += UpgradeTankAnimation_StateOnEvent;
        backgroundButton.OnClick += BackgroundButton_OnClick;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // The tank model created by AddTankAnimation belongs to this popup and is destroyed
        // whenever the popup is disabled.
        if (garageTank != null)
        {
            Destroy(garageTank.gameObject);
            garageTank = null;
        }
        upgradeTankAnimantion.State.Event -= UpgradeTankAnimation_StateOnEvent;
        backgroundButton.OnClick -= BackgroundButton_OnClick;
    }

    private void Initialize()
    {
        // Only the active branch's objects stay visible; tankInfoObject follows the tank branch.
        weaponUpgradeObject.SetActive(UpgradeLevelType == UpgradeLevelType.UpgradeWeapon);
        tankUpgradeObject.SetActive(UpgradeLevelType == UpgradeLevelType.UpgradeTank);
        tankInfoObject.SetActive(UpgradeLevelType == UpgradeLevelType.UpgradeTank);

        if (UpgradeLevelType == global::UpgradeLevelType.UpgradeWeapon)
        {
            GUIWeapon weapon = ContentManager.Instance.GetWeaponByType(WeaponType);
            string localizationName = weapon.WeaponNameLocalization;

            weaponNameLabel.text = localizationName;
            // Scale is 1 - (letters - 13) * 0.045 clamped to 0..1: a 20-letter name gives 1 - 7 *
            // 0.045 = 0.685, and names of 13 letters or fewer clamp to 1.
            weaponNameLabel.CachedTransform.localScale = Vector3.one * Mathf.Clamp01(1 - ((localizationName.Length - COUNT_LETTERS_WHEN_NON_DOWNSCALE) * ONE_LETTER_MULTIPLE));
            weaponIconSprite.SetSprite(weapon.WeaponIconName);
            StartCoroutine(PlayWeaponSequense());

            // A tank model still alive from an earlier tank run is hidden in weapon mode.
            if (garageTank != null)
                garageTank.gameObject.SetActive(false);
        }
        else
        {
            GUITank tank = ContentManager.Instance.GetTankByType(TankType);
            // The stored tank level minus one is the current index and the sequence also reads the
            // next one: a stored level of 3 reads entries 2 and 3, so both must exist in the HP
            // and icon tables.
            var level = ProgressManager.Instance.TankLevels[TankType].level - 1;
            // The model is spawned before the coroutine starts because PlayTankSequense uses
            // garageTank on its first step.
            AddTankAnimation(tank.GarageTankPrefab, TankType);

            StartCoroutine(PlayTankSequense(tank, level));
        }
    }

    private void InitializeStars()
    {
        // Stars below index UpgradeLevel - 2 are lit and the rest dimmed: at UpgradeLevel 4, stars
        // 0 and 1 are lit and star 2 is the one PlayUpgradeWeaponLevelOnStar animates.
        // getStarControls needs at least as many entries as starsSprites.
        for (int i = 0; i < starsSprites.Length; i++)
        {
            getStarControls[i].HideImmediately();
            starsSprites[i].color = i < UpgradeLevel - 2 ? enableColor : disableColor;
        }
    }

    private void PlayUpgradeWeaponLevelOnStar()
    {
        playUpgradeEffect = EffectManager.Instance.PlayEffectWith(EffectType.UpgradeWeaponStar, transform, timeToDestroyStarEffect, true);
        // The effect is parented to the popup and then moved onto the star at index UpgradeLevel -
        // 2, the first unlit one.
        playUpgradeEffect.transform.position = starsSprites[UpgradeLevel - 2].CachedTransform.position;

        getStarControls[UpgradeLevel - 2].Show();

        AudioManager.Instance.PlayAudioWithKey("STAR_THREE", null);
    }

    private void PlayArrowsEffect()
    {
        arrowsEffect = EffectManager.Instance.PlayEffectWith(EffectType.UpgradeWeaponArrows, effectParentTransform, false);
    }

    private void AddTankAnimation(GarageTank prefab, TankType type)
    {
        // The color tween is retargeted to this new instance so the final fade in PlayTankSequense
        // acts on the spawned model.
        garageTank = Instantiate(prefab);
        garageTankObjectColor.Target = garageTank.gameObject;
        garageTank.gameObject.AddComponent<SkeletonColor>();
        garageTank.InitTankOnGetWeaponPopup(type, true);
        // The UI layer and sort order 320 place the model in the popup's UI rendering; scale is
        // 0.4 adjusted by RetinaMultiplier.
        garageTank.SetAnimationLayer(LayerMask.NameToLayer("UI"));
        garageTank.SetAnimationOrder(320);
        garageTank.transform.parent = garageTankObject.transform;
        garageTank.transform.localScale = Vector3.one * 0.4f * GameManager.RetinaMultiplier;
        garageTank.transform.localPosition = Vector3.zero;
    }

    private IEnumerator PlayWeaponSequense()
    {
        // With the default delays and an effectEnableDelay of 0, Hide is reached after 2 + 0 + 0.5
        // + 2 = 4.5 seconds.
        showWeaponControl.Show();

        InitializeStars();

        AudioManager.Instance.PlayAudioWithKey("WEAPON_UPGRADE_SEQUENCE", null);

        yield return new WaitForSeconds(delayForStarEffect);

        PlayUpgradeWeaponLevelOnStar();

        yield return new WaitForSeconds(effectEnableDelay);

        PlayArrowsEffect();

        yield return new WaitForSeconds(delayForHide);

        showWeaponControl.Hide();

        yield return new WaitForSeconds(delayForClose);
        Hide();
        // arrowsEffect was assigned by PlayArrowsEffect earlier in this coroutine and is
        // deactivated after the popup starts hiding.
        arrowsEffect.SetActive(false);
    }

    private IEnumerator PlayTankSequense(GUITank guiTank, int currentLevel)
    {
        // Both HP values and both icon names are read up front from currentLevel and currentLevel
        // + 1.
        int currentHp = CharacterManager.Instance.TankByType(TankType).HealthPointsByLevel[currentLevel];
        int nextHp = CharacterManager.Instance.TankByType(TankType).HealthPointsByLevel[currentLevel + 1];

        string currentSpriteName = ContentManager.Instance.AllTankLevelsDictionary[currentLevel];
        string nextSpriteName = ContentManager.Instance.AllTankLevelsDictionary[currentLevel + 1];

        garageTank.StartAnimationGetWeapon();

        tankIconSprite.SetSprite(currentSpriteName);
        tankIconSpriteScale.SetBeginStateImmediately();
        garageTankObjectColor.SetBeginStateImmediately();

        hpLabel.text = currentHp.ToString();
        hpLabelScale.SetBeginStateImmediately();
        showTankControl.Show();

        upgradeTankAnimantionColor.SetBeginStateImmediately();
        // Clearing the tracks restarts "idle" from the beginning at normal speed, so each run
        // starts from the same animation point.
        upgradeTankAnimantion.State.ClearTracks();
        upgradeTankAnimantion.State.SetAnimation(0, upgradeTankAnimantion.Skeleton.Data.FindAnimation("idle"), false);
        upgradeTankAnimantion.timeScale = 1;

        AudioManager.Instance.PlayAudioWithKey("TANK_UPGRADE_SEQUENCE", null);

        yield return new WaitForSeconds(delayTankUpgradeAppear);

        // The upgrade animation freezes after delayTankUpgradeAppear and resumes once the icon
        // swap has had delayBetweenTweens to play.
        upgradeTankAnimantion.timeScale = 0;

        yield return new WaitForSeconds(delayForStarEffect);

        // The icon sprite swaps at 0.36 of the scale tween's duration: a 1-second tween swaps at
        // 0.36 seconds, with a level icon effect on the sprite.
        tankIconSpriteScale.SetEndState(0, null);
        Scheduler.Instance.CallMethodWithDelay(this,
                                               () =>
                                               {
                                                   tankIconSprite.SetSprite(nextSpriteName);
                                                   upgradeTankIconEffect = EffectManager.Instance.PlayEffectWith(EffectType.UpgradeTankIcon, tankIconSprite.CachedTransform, true);
                                               },
                                               tankIconSpriteScale.duration * TANK_LEVEL_ICON_UPDATE_DELAY);

        yield return new WaitForSeconds(delayBetweenTweens);

        upgradeTankAnimantion.timeScale = 1;

        hpLabelScale.SetEndState(0, null);
        // The HP text swaps at 0.36 of the HP tween's duration; the effect gets that delay plus
        // hpEffectDelay as its time argument.
        Scheduler.Instance.CallMethodWithDelay(this,
                                               () =>
                                               {
                                                   AudioManager.Instance.StopAudioWithKey("STAR_THREE");
                                                   hpLabel.text = nextHp.ToString();
                                                   tankHpUpdateEffect = EffectManager.Instance.PlayEffectWith(EffectType.TankHpUpdate, hpLabel.transform, hpLabelScale.duration * TANK_HP_UPDATE_DELAY + hpEffectDelay, true);
                                               },
                                               hpLabelScale.duration * TANK_HP_UPDATE_DELAY);

        // The tank panel starts hiding without waiting for the HP swap; one second later the model
        // fades and the popup hides.
        showTankControl.Hide();
        yield return new WaitForSeconds(1);
        garageTankObjectColor.SetEndState(0, null);

        Hide();
    }

    private void SkipSequence()
    {
        // Each effect this popup has spawned and still references is returned to the pool; effects
        // never spawned in this run are skipped by the null checks.
        if (upgradeTankIconEffect != null)
            ObjectPoolHelper.ReturnToPool(upgradeTankIconEffect);

        if (tankHpUpdateEffect != null)
            ObjectPoolHelper.ReturnToPool(tankHpUpdateEffect);

        if (arrowsEffect != null)
            ObjectPoolHelper.ReturnToPool(arrowsEffect);

        if (playUpgradeEffect != null)
            ObjectPoolHelper.ReturnToPool(playUpgradeEffect);

        if (upgradeWeaponArrowsEffect != null)
            ObjectPoolHelper.ReturnToPool(upgradeWeaponArrowsEffect);
    }

    private void SkipTankSequence()
    {
        StopCoroutine("PlayTankSequense");
        AudioManager.Instance.StopAudioWithKey("TANK_UPGRADE_SEQUENCE");

        SkipSequence();

        // Tweens jump to their end states and the popup hides immediately instead of animating
        // out.
        upgradeTankAnimantionColor.SetEndStateImmediately();
        garageTankObjectColor.SetEndStateImmediately();
        hpLabelScale.SetEndStateImmediately();
        showTankControl.HideImmediately();

        HideImmediately();
    }

    private void SkipWeaponSequence()
    {
        StopCoroutine("PlayWeaponSequense");
        AudioManager.Instance.StopAudioWithKey("WEAPON_UPGRADE_SEQUENCE");
        AudioManager.Instance.StopAudioWithKey("STAR_THREE");

        SkipSequence();

        upgradeWeaponAnimantionColor.SetEndStateImmediately();
        garageTankObjectColor.SetEndStateImmediately();
        hpLabelScale.SetEndStateImmediately();
        showWeaponControl.HideImmediately();

        HideImmediately();
    }

    private void UpgradeTankAnimation_StateOnEvent(Spine.TrackEntry trackEntry, Spine.Event eventName)
    {
        // When the tank upgrade skeleton fires its "arrows_up" event, an arrows effect is played
        // on that skeleton's transform.
        if (eventName.Data == CachedEventArrow)
        {
            upgradeWeaponArrowsEffect = EffectManager.Instance.PlayEffectWith(EffectType.UpgradeWeaponArrows, upgradeTankAnimantion.transform, true);
        }
    }

    private void BackgroundButton_OnClick()
    {
        // A background tap skips whichever branch UpgradeLevelType selected.
        if (UpgradeLevelType == UpgradeLevelType.UpgradeWeapon)
            SkipWeaponSequence();
        else
            SkipTankSequence();
    }
}
