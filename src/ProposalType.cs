/// <summary>
/// Proposal kinds, None by default, from daily gifts and chests to tank offers.
/// </summary>
public enum ProposalType
{
    None,
    DailyGift,
    TimerChest,
    StarterPack,
    ChestOfCoins,
    NoAds,
    DailyChest,
    VideoChest,
    AvailableChests,
    ChestShop,
    Cards,
    TankOffer
}
