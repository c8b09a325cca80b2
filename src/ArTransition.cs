/*
 * Links a condition to a target state, with optional actions queued between the old state's exit
 * and the new state's entry.
 */
using System;

public class ArTransition
{
    public ArCondition condition;
    public ArState targetState;
    public Func<ArPromise> updateActions;

    public ArTransition(ArCondition condition, ArState targetState, Func<ArPromise> updateActions = null)
    {
        this.condition = condition;
        this.targetState = targetState;
        this.updateActions = updateActions;
    }

    public virtual bool IsTriggered()
    {
        return condition.Test();
    }
}
