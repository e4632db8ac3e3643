/*
 * Shows one reward row of a tank offer, which is a tank, weapon, coins, gems or chest. Init
 * chooses which of the five layouters is visible. The matching Init*Layouter then fills that
 * layouter's sprite and labels and calls ResetLayouter on it. The fill methods do not change
 * visibility themselves, so callers pair Init with the fill method for the same type. Item and
 * chest names are treated as localisation keys and resolved through LocalisationManager.
 */
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;

public class TankOfferItem : MonoBehaviour
{
    #region Constants

    private const string CARDS_COUNT_PREFIX = "x";

    #endregion

    #region Serizlized fields

    [SerializeField]
    private GUILayouter tankLayouter;

    [SerializeField]
    private tk2dSprite tankSprite;

    [SerializeField]
    private tk2dTextMesh tankNameLabel;

    [SerializeField]
    private tk2dTextMesh tankCardsCounterLabel;

    [SerializeField]
    private GUILayouter weaponLayouter;

    [SerializeField]
    private tk2dSprite weaponSprite;

    [SerializeField]
    private tk2dTextMesh weaponNameLabel;

    [SerializeField]
    private tk2dTextMesh weaponCardsCounterLabel;
    
    [SerializeField]
    private GUILayouter chestLayouter;

    [SerializeField]
    private List<GUITankOfferChestInfo> chestInfos;

    [SerializeField]
    private tk2dTextMesh chestNameLabel;

    [SerializeField]
    private tk2dTextMesh chestCounterLabel;

    [SerializeField]
    private GUILayouter coinsLayouter;

    [SerializeField]
    private tk2dTextMesh coinsLabel;

    [SerializeField]
    private GUILayouter gemsLayouter;

    [SerializeField]
    private tk2dTextMesh gemsLabel;

    #endregion

    #region Private fields

    private ContentManager cachedContentManager;

    #endregion

    #region Properties

    private ContentManager CachedContentManager
    {
        get
        {
            if (cachedContentManager == null)
            {
                cachedContentManager = ContentManager.Instance;
            }

            return cachedContentManager;
        }
    }

    #endregion

    public void Init(TankOfferItemType tankOfferItemType)
    {
        // At most one layouter ends up active. A type outside these five hides them all.
        tankLayouter.gameObject.SetActive(tankOfferItemType == TankOfferItemType.Tank);
        weaponLayouter.gameObject.SetActive(tankOfferItemType == TankOfferItemType.Weapon);
        coinsLayouter.gameObject.SetActive(tankOfferItemType == TankOfferItemType.Coins);
        gemsLayouter.gameObject.SetActive(tankOfferItemType == TankOfferItemType.Gems);
        chestLayouter.gameObject.SetActive(tankOfferItemType == TankOfferItemType.Chest);
    }

    public void InitCoinsLayouter(int coinsCount)
    {
        coinsLabel.text = coinsCount.ToString();
        // The layouter is reset after the label changes, so it is rebuilt with the new text.
        coinsLayouter.ResetLayouter();
    }

    public void InitGemsLayouter(int gemsCount)
    {
        gemsLabel.text = gemsCount.ToString();
        gemsLayouter.ResetLayouter();
    }

    public void InitChestLayouter(ChestInfo chestInfo, int chestsCount)
    {
        for (int i = 0; i < chestInfos.Count; i++)
        {
            // Only the chest animations whose type matches are shown. If no entry matches, no
            // chest is shown; if several match, all of them are shown.
            chestInfos[i].chestAnimation.gameObject.SetActive(chestInfos[i].chestType == chestInfo.Type);
        }

        chestNameLabel.text = LocalisationManager.Instance.GetTextByKey(chestInfo.Name);

        // Formats as the prefix followed by the count; 3 chests gives "x3".
        chestCounterLabel.text = string.Format("{0}{1}", CARDS_COUNT_PREFIX, chestsCount.ToString());
        chestLayouter.ResetLayouter();
    }

    public void InitTankLayouter(GUITank guiTank, int tankCardsCount)
    {
        tankSprite.SetSprite(guiTank.TankSpriteName);
        tankNameLabel.text = LocalisationManager.Instance.GetTextByKey(guiTank.TankName);

        // Shows the card count as "x" plus the number, for example "x10".
        tankCardsCounterLabel.text = string.Format("{0}{1}", CARDS_COUNT_PREFIX, tankCardsCount.ToString());
        tankLayouter.ResetLayouter();
    }

    public void InitWeaponLayouter(GUIWeapon guiWeapon, int weaponCardsCount)
    {
        weaponSprite.SetSprite(guiWeapon.WeaponIconName);
        weaponNameLabel.text = LocalisationManager.Instance.GetTextByKey(guiWeapon.WeaponName);

        weaponCardsCounterLabel.text = string.Format("{0}{1}", CARDS_COUNT_PREFIX, weaponCardsCount.ToString());
        weaponLayouter.ResetLayouter();
    }

    /// <summary>
    /// Pairs a chest type with the Spine animation to show for it, so the list can be set in the
    /// inspector.
    /// </summary>
    [System.Serializable]
    public struct GUITankOfferChestInfo
    {
        public ChestsType chestType;
        public SkeletonAnimation chestAnimation;
    }
}
