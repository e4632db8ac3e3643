using System;

public class AIStateTransition<TOwner, TState>
{
    private readonly TState fromState;
    private readonly TState toState;
    private readonly Func<TOwner, bool> condition;
    private readonly Action action;

    public AIStateTransition(TState fromState, TState toState, Func<TOwner, bool> condition, Action action)
    {
        this.fromState = fromState;
        this.toState = toState;
        this.condition = condition;
        this.action = action;
    }

    public TState FromState { get { return fromState; } }
    public TState ToState { get { return toState; } }

    public bool CanTransit(TOwner owner)
    {
        return condition == null || condition(owner);
    }

    public void DoAction()
    {
        if (action != null)
        {
            action();
        }
    }
}
