/*
 * In-battle weapon slot. Init looks up the weapon for a type and shows its icon, name, up to six
 * level markers, a shot count and a new-weapon alert; for WeaponType.None it hides the whole slot
 * instead. Clicking raises the static OnWeaponSlotClick with the cached weapon's type. The retina
 * doubling of the level marker positions happens only on the first Init with a real type, which
 * wasInitilized tracks, so repeated calls do not compound it.
 */
using Spine.Unity;
using System;
using System.Collections;
using UnityEngine;

public class WeaponSlot : MonoBehaviour
{
    public static Action<WeaponType> OnWeaponSlotClick;

    private const string SHOOTS_COUNT_PREFIX = "X";

    [SerializeField]
    private GUILayouter internalLayouter;
    [SerializeField]
    private tk2dUIItem weaponSlotButton;
    [SerializeField]
    private tk2dSprite weaponIconSprite;
    [SerializeField]
    private tk2dTextMesh weaponNameLabel;

    [SerializeField]
    private tk2dSprite[] weaponLevelSprites;
    [SerializeField]
    private TweenColor[] weaponLevelSpritesTweenColor;

    [SerializeField]
    private GUIControl showingControl;

    [SerializeField]
    private GUILayouter shootsCountLayouter;
    [SerializeField]
    private tk2dTextMesh shootsCountLabel;

    [SerializeField]
    private GUILayouter newWeaponAlertLayouter;

    [SerializeField]
    private Color colorEnable;
    [SerializeField]
    private Color colorDisable;

    [SerializeField]
    private SkeletonAnimation tutorialSkeltonAnimation;
    public SkeletonAnimation TutorialSkeltonAnimation { get { return tutorialSkeltonAnimation; } }

    [SerializeField]
    private Vector3 starsScale = new Vector3(0.8f, 0.8f, 1.0f);

    private GUIWeapon cachedWeaponInfo;
    private GUIWeapon CachedWeaponInfo
    {
        get
        {
            return cachedWeaponInfo;
        }
        set
        {
            if (cachedWeaponInfo != value)
            {
                cachedWeaponInfo = value;
            }
        }
    }

    /// <summary>
    /// Set after the first Init with a type other than None, so the marker positions are doubled
    /// only once.
    /// </summary>
    private bool wasInitilized = false;

    private void Awake()
    {
        foreach (var sprite in weaponLevelSprites)
        {
            // Every level marker gets the same serialized scale, replacing its prefab scale.
            sprite.transform.localScale = starsScale;
        }
    }

    private void Start()
    {
        // Start runs once, so on retina the label offset is doubled once.
        shootsCountLabel.transform.localPosition *= tk2dSystem.IsRetina ? 2 : 1;
		// The tutorial animation starts hidden; other code can reach it through
		// TutorialSkeltonAnimation.
		tutorialSkeltonAnimation.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        weaponSlotButton.OnClick += WeaponSlotButton_OnClick;
    }

    private void OnDisable()
    {
        weaponSlotButton.OnClick -= WeaponSlotButton_OnClick;
    }

    public void Init(WeaponType type, int availableShootsCount, float showingDelay, int  levelWeapon, GUILayoutCell parentCell = null)
    {
        if (parentCell != null)
        {
            // Optional: without a parent cell, the internal layouter is not added to any cell.
            parentCell.LayoutHandlerObjects.Add(internalLayouter.gameObject);
        }

        if (type != WeaponType.None)
        {
            CachedWeaponInfo = SingletonMonoBehaviour<ContentManager>.Instance.GetWeaponByType(type);

            if (weaponIconSprite == null || CachedWeaponInfo == null || CachedWeaponInfo.WeaponIconName == null)
            {
                CustomDebug.Log("Catch");
            }

            weaponIconSprite.SetSprite(CachedWeaponInfo.WeaponIconName);
            weaponNameLabel.text = CachedWeaponInfo.WeaponName;

            int currentWeaponLevel = SingletonMonoBehaviour<ProgressManager>.Instance.GetWeaponLevel(type);

            // Colors markers below levelWeapon with colorEnable and the rest with colorDisable,
            // capped at six and at the array length. For example, level 3 gives three enabled and
            // three disabled markers. weaponLevelSpritesTweenColor needs an entry for each index
            // the loop visits, because its end colors are set to match.
            for (int i = 0; (i < 6 && i < weaponLevelSprites.Length); i++)
            {
                weaponLevelSprites[i].color = (i < levelWeapon) ? colorEnable : colorDisable;

                if (!wasInitilized)
                {
                    weaponLevelSprites[i].transform.localPosition *= tk2dSystem.IsRetina ? 2f : 1;
                }

                weaponLevelSpritesTweenColor[i].endColor = (i < levelWeapon) ? colorEnable : colorDisable;
            }

            // The count badge shows only for more than one shot. The label text, such as "X3", is
            // set even while the badge is hidden.
            shootsCountLayouter.gameObject.SetActive(availableShootsCount > 1);
            shootsCountLabel.text = SHOOTS_COUNT_PREFIX + availableShootsCount;

            // The alert appears when the current tank's NewWeaponTypes contains this type.
            newWeaponAlertLayouter.gameObject.SetActive(SingletonMonoBehaviour<LevelManager>.Instance.Level.CurrentTank.NewWeaponTypes.Contains(type));

            // Stops any coroutine running on this slot, such as a pending ShowCoroutine.
            StopAllCoroutines();

            wasInitilized = true;
        }
        else
        {
            // None hides the slot, and nothing in this class activates it again.
            gameObject.SetActive(false);
        }
    }

    private void WeaponSlotButton_OnClick()
    {
        // Reads CachedWeaponInfo, which Init sets only for types other than None.
        if (OnWeaponSlotClick != null)
        {
            OnWeaponSlotClick(CachedWeaponInfo.WeaponType);
        }
    }

    /// <summary>
    /// Hides the control at once, waits delay seconds and then shows it.
    /// </summary>
    private IEnumerator ShowCoroutine(float delay)
    {
        showingControl.HideImmediately();

        yield return new WaitForSeconds(delay);

        showingControl.Show();
    }
}
