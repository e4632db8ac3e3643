public enum TutorialState
{
    NoTutorial = 0,
    FirstTutorialPopup = 1,
    FirstTutorialFirstTargeting = 2,
    FirstTutorialPlayerShoot = 3,
    FirstTutorialAIShoot = 4,
    FirstTutorialSecondTargeting = 5,
    SecondTutorialPopup = 6,
    SecondTutorialTargeting = 7,
    SecondTutorialChooseWeapon = 8,
    SecondTutorialWeaponBeforeFire = 9,
    SecondTutorialPlayerShoot = 10,
    SecondTutorialTargetingAgainWait = 11,
    SecondTutorialTargetingAgain = 12
}
