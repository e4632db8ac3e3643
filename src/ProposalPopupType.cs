/// <summary>
/// Proposal popup kinds, None by default, from rating and packs to offers.
/// </summary>
public enum ProposalPopupType
{
    None,
    Rate,
    Starter,
    NoAds,
    Notifications,
    Subscribe,
    InstagramFirst,
    InstagramSecond,
    Invite,
    OfferWall,
    DailyMission,
    TankOffer
}
