/// <summary>
/// Battle modes, from one-versus-one and AI fights to conquest, tutorial and tournament.
/// </summary>
public enum LevelType
{
    None,
    OneVsOneLevel,
    VsAILevel,
    TwoVsTwoLevel,
    Multiplayer,
    Conquest,
    PlayerAndTwoAIVsThreeAI,
    LevelTutorial,
    LevelTournament
}
