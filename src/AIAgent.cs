using System.Collections.Generic;

public class AIAgent<TOwner, TState>
{
    private readonly TOwner owner;
    private readonly List<AIStateTransition<TOwner, TState>> transitions;

    public AIAgent(TOwner owner, TState initialState, List<AIStateTransition<TOwner, TState>> transitions)
    {
        this.owner = owner;
        this.transitions = transitions ?? new List<AIStateTransition<TOwner, TState>>();
        CurrentState = initialState;
    }

    public TState CurrentState { get; set; }

    public TOwner Owner { get { return owner; } }

    public void Update()
    {
        EqualityComparer<TState> comparer = EqualityComparer<TState>.Default;

        for (int i = 0; i < transitions.Count; i++)
        {
            AIStateTransition<TOwner, TState> transition = transitions[i];
            if (comparer.Equals(transition.FromState, CurrentState) && transition.CanTransit(owner))
            {
                CurrentState = transition.ToState;
                transition.DoAction();
                return;
            }
        }
    }
}
