public enum LevelState
{
    None,
    Prepare,
    ShowingDamage,
    FirstTeamTargeting,
    FirstTeamShoot,
    SecondTeamTargeting,
    SecondTeamShoot,
    EffectDelay,
    BonusTime,
    WaitSync,
    MasterWaitAllCancelRound,
    WaitMasterApprove,
    PreFinish,
    Finish
}
