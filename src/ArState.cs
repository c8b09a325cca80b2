/*
 * Holds one state's optional entry, update and exit action delegates and its outgoing transitions,
 * which ArStateMachine checks in list order.
 */
using System;
using System.Collections.Generic;

public class ArState
{

    public Func<ArPromise> updateActions;
    public Func<ArPromise> entryActions;
    public Func<ArPromise> exitActions;

    public List<ArTransition> transitions;

    public ArState(Func<ArPromise> entryActions, Func<ArPromise> updateActions, Func<ArPromise> exitActions)
    {
        this.entryActions = entryActions;
        this.updateActions = updateActions;
        this.exitActions = exitActions;
        this.transitions = new List<ArTransition>();
    }
}
