/*
 * Shows one upgrade card in the card shop. Init places the item, fills its labels and sprites from
 * the UpgradeCardInfo and CardsManager prices, then turns the price, video, claimed and
 * notification objects on or off to match the card state. A click on the get button asks
 * CardsManager for the card; its callback refreshes values and state with the returned state.
 * InitItemValues runs before ChangeState whenever the info changes. Both read the subscription
 * status, so a video card with an active subscription is shown and priced as a gems card.
 */
using System;
using UnityEngine;

public class CardShopScrollItem : MonoBehaviour
{
    /// <summary>
    /// Raised by ChangeState each time it runs on a claimed card. That includes Init of a card that
    /// was already claimed, so listeners can receive it more than once for the same card.
    /// </summary>
    public static event Action OnCardClaimed;

    [SerializeField]
    private GameObject videoGO;
    [SerializeField]
    private GameObject claimedGO;
    [SerializeField]
    private GameObject coinsGO;
    [SerializeField]
    private GameObject gemsGO;
    [SerializeField]
    private tk2dTextMesh coinsLabel;
    [SerializeField]
    private tk2dTextMesh gemsLabel;
    [SerializeField]
    private GUILayouter rootLayouter;
    [SerializeField]
    private tk2dUIItem getButton;
    [SerializeField]
    private TweenScale tweenScale;
    [SerializeField]
    private tk2dTextMesh cardHeaderLabel;
    [SerializeField]
    private tk2dSprite cardTankSprite;
    [SerializeField]
    private tk2dSprite cardWeaponSprite;
    [SerializeField]
    private tk2dTextMesh cardNumberTopLabel;
    [SerializeField]
    private tk2dTextMesh cardNumberBottomLabel;
    [SerializeField]
    private GameObject notificationGO;

    private UpgradeCardInfo currentInfo = new UpgradeCardInfo();
    private CardsManager cachedCardsManager;
    private const string OPEN_PREFIX = "x";

    /// <summary>
    /// Fetches CardsManager.Instance on first use and keeps it. While the instance is null, the
    /// lookup is repeated on every read.
    /// </summary>
    private CardsManager CachedCardsManager
    {
        get
        {
            if(cachedCardsManager == null)
            {
                cachedCardsManager = CardsManager.Instance;
            }

            return cachedCardsManager;
        }
    }

    private void OnEnable()
    {
        // Subscribed only while the item is enabled, so a disabled item ignores clicks.
        getButton.OnClick += GetButton_OnClick;
    }

    private void OnDisable()
    {
        getButton.OnClick -= GetButton_OnClick;
    }

    public void Hide()
    {
        if (tweenScale != null)
        {
            tweenScale.SetBeginState();
        }
    }

    /// <summary>
    /// When parentCell is given, the root layouter joins that cell's layout handlers;
    /// RemoveFromLayout with the same cell undoes this. Values are filled before the state so that
    /// labels already hold their text when their objects appear.
    /// </summary>
    public void Init(UpgradeCardInfo info, Vector3 position, GUILayoutCell parentCell = null)
    {
        if(parentCell != null)
        {
            parentCell.LayoutHandlerObjects.Add(rootLayouter.gameObject);
        }

        transform.localPosition = position;

        currentInfo = info;
        InitItemValues();
        ChangeState();
    }

    public void RemoveFromLayout(GUILayoutCell parentCell = null)
    {
        if (parentCell != null)
        {
            parentCell.LayoutHandlerObjects.Remove(rootLayouter.gameObject);
        }
    }

    public void ChangeCardState()
    {
        ChangeState();
    }

    private void ChangeState()
    {
        // Each condition here matches a branch of InitItemValues. A ByVideo card shows the video
        // button and notification only without a subscription; with one, it uses the gems object
        // instead.
        videoGO.SetActive(currentInfo.cardState == CardState.ByVideo && !SubscriptionManager.Instance.IsSubscriptionActive);
        coinsGO.SetActive(currentInfo.cardState == CardState.ByCoins);
        gemsGO.SetActive(currentInfo.cardState == CardState.ByGems ||
            (currentInfo.cardState == CardState.ByVideo && SubscriptionManager.Instance.IsSubscriptionActive));
        claimedGO.SetActive(currentInfo.cardState == CardState.Claimed);
        notificationGO.SetActive(currentInfo.cardState == CardState.ByVideo && !SubscriptionManager.Instance.IsSubscriptionActive);

        if (currentInfo.cardState == CardState.Claimed)
        {
            OnCardClaimed?.Invoke();
        }
    }

    private void InitItemValues()
    {
        bool isTank = currentInfo.upgradeType == UpgradeLevelType.UpgradeTank;
        int cardCount = isTank ? CachedCardsManager.TankUpgradeCardsCount : CachedCardsManager.WeaponUpgradeCardsCount;
        // For example, a count of 3 gives "x3".
        cardNumberTopLabel.text = OPEN_PREFIX + cardCount.ToString();

        if (currentInfo.upgradeType == UpgradeLevelType.UpgradeTank)
        {
            GUITank tank = ContentManager.InstanceIfExist.GetTankByType(currentInfo.tankType);
            cardHeaderLabel.text = tank.TankName;
            cardTankSprite.SetSprite(CachedCardsManager.CardsSpriteCollections.tanks,
                tank.TankBigIconSpriteName);
        }
        else if (currentInfo.upgradeType == UpgradeLevelType.UpgradeWeapon)
        {
            GUIWeapon weapon = ContentManager.InstanceIfExist.GetWeaponByType(currentInfo.weaponType);
            cardHeaderLabel.text = weapon.WeaponName;
            cardWeaponSprite.SetSprite(CachedCardsManager.CardsSpriteCollections.weapons,
                weapon.WeaponIconName);
        }

        cardTankSprite.gameObject.SetActive(isTank);
        cardWeaponSprite.gameObject.SetActive(!isTank);

        // Only the label of the price being shown is written, and the other label keeps its old
        // text. A claimed card gets a disabled button.
        if (currentInfo.cardState != CardState.Claimed)
        {
            if (currentInfo.cardState == CardState.ByCoins)
            {
                coinsLabel.text = isTank ? CachedCardsManager.TankUpgradePriceInCoins.ToString() : CachedCardsManager.WeaponUpgradePriceInCoins.ToString();
            }
            else if (currentInfo.cardState == CardState.ByGems ||
                (currentInfo.cardState == CardState.ByVideo && SubscriptionManager.Instance.IsSubscriptionActive))
            {
                gemsLabel.text = isTank ? CachedCardsManager.TankUpgradePriceInGems.ToString() : CachedCardsManager.WeaponUpgradePriceInGems.ToString();
            }

            getButton.enabled = true;
        }
        else
        {
            getButton.enabled = false;
        }
    }

    private void GetButton_OnClick()
    {
        // The callback receives the new state from CardsManager, and values are refreshed before
        // state, in the same order as Init.
        SingletonMonoBehaviour<CardsManager>.Instance.TryGetUpgradeCard(currentInfo, (state) =>
        {
            currentInfo.cardState = state;
            InitItemValues();
            ChangeState();
        });
    }
}
