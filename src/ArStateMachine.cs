/*
 * Runs a finite state machine that never invokes actions itself: each Update returns a queue of
 * action delegates for the caller to run. The first call enters initialState and queues only its
 * entry actions. Each later call either follows the first triggered transition or queues the
 * current state's update actions.
 */
using System.Collections;
using System;
using System.Collections.Generic;

public class ArStateMachine
{

    protected ArState _currentState;
    public ArState initialState;

    public ArStateMachine()
    {
    }

    public Queue<Func<ArPromise>> Update()
    {
        Queue<Func<ArPromise>> actions = new Queue<Func<ArPromise>>();

        // With no initialState the machine never starts, and every call returns an empty queue.
        if (_currentState == null)
        {
            if (initialState != null)
            {
                _currentState = initialState;
                if (_currentState.entryActions != null)
                {
                    // GetInvocationList splits a multicast delegate, so each subscribed function
                    // becomes its own queue entry, in subscription order.
                    Delegate[] entryChain = _currentState.entryActions.GetInvocationList();
                    foreach (Func<ArPromise> f in entryChain)
                    {
                        actions.Enqueue(f);
                    }
                }
            }
        }
        else
        {
            ArTransition choice = null;
            // List order is priority: the first transition whose condition holds wins, even if
            // later ones also hold.
            foreach (ArTransition t in _currentState.transitions)
            {
                if (t.IsTriggered())
                {
                    choice = t;
                    break;
                }
            }
            if (choice != null)
            {
                ArState target = choice.targetState;
                if (_currentState.exitActions != null)
                {
                    // The queue holds the old state's exit actions, then the transition's actions,
                    // then the new state's entry actions; no update actions are queued on a
                    // transition call.
                    Delegate[] exitChain = _currentState.exitActions.GetInvocationList();
                    foreach (Func<ArPromise> f in exitChain)
                    {
                        actions.Enqueue(f);
                    }
                }
                if (choice.updateActions != null)
                {
                    Delegate[] transitionChain = choice.updateActions.GetInvocationList();
                    foreach (Func<ArPromise> f in transitionChain)
                    {
                        actions.Enqueue(f);
                    }
                }
                if (target.entryActions != null)
                {
                    Delegate[] entryChain = target.entryActions.GetInvocationList();
                    foreach (Func<ArPromise> f in entryChain)
                    {
                        actions.Enqueue(f);
                    }
                }
                _currentState = target;
            }
            else
            {
                if (_currentState.updateActions != null)
                {
                    Delegate[] updateChain = _currentState.updateActions.GetInvocationList();
                    foreach (Func<ArPromise> f in updateChain)
                    {
                        actions.Enqueue(f);
                    }
                }
            }
        }

        return actions;
    }
}
