/// <summary>
/// Proposal state: None by default, or Open.
/// </summary>
public enum ProposalState
{
    None,
    Open
}
