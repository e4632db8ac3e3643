/// <summary>
/// States of the tank selection screen's bottom buttons, including buy and subscription cases.
/// </summary>
internal enum SelectTankBottomButtonsState
{
    None,
    IsBouth,
    BuySimpleTank,
    BuyPremiumTank,
    IsBouthAndUsed,
    AvailableForSubscription
}
