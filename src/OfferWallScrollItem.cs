/*
 * Sends an analytics event for the click. With a reachable network it opens the offerwall and
 * stores the local entry time; otherwise it shows the no-network popup.
 */
using UnityEngine;

public class OfferWallScrollItem : ChestShopScrollItem
{
    protected override void GetButton_OnClick()
    {
        SingletonMonoBehaviour<AnalyticsManager>.Instance.SendEvent(AnalyticsKeys.OFFERWALL_BUTTON_CLICK);

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            SingletonMonoBehaviour<AdvertisingManager>.Instance.ShowOfferwall();
            SingletonMonoBehaviour<ProgressManager>.Instance.LastOfferwallEnter = System.DateTime.Now;
        }
        else
        {
            GUIManager.ShowAdditionalPopup(PopupType.NoNetwork);
        }
    }
}
