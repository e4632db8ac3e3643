/// <summary>
/// Shows the remove-ads shop popup. Show first calls the static ShowFirstPopupRemoveAds hook if one
/// is set. Hide records the dismissal time from ProposalManager in ProgressManager before hiding.
/// </summary>
public class RemoveAdPopup : GUIShopPopup {

    public static System.Action ShowFirstPopupRemoveAds;

    public override void Show(System.Action<GUIControl> onFinished, bool immediately, float delay, bool callInvokes) {
        if(ShowFirstPopupRemoveAds != null) {
            ShowFirstPopupRemoveAds.Invoke();
        }
        base.Show(onFinished, immediately, delay, callInvokes);
    }

    public override void Hide() {
        SingletonMonoBehaviour<ProgressManager>.Instance.LastPopupNoAdsDate = SingletonMonoBehaviour<ProposalManager>.Instance.DateTimeNowWithOffSet;

        base.Hide();
    }
}
