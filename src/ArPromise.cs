using System;
using System.Collections.Generic;

/// <summary>
/// Holds callbacks until Resolve, then runs them in the order they were added.
/// </summary>
public class ArPromise {
  bool _finished = false;
  Queue<Action> _waiting = new Queue<Action>();

  /// <summary>
  /// Takes a queue of serial actions and runs them in serial. Actions can be expected to
  /// return a promise, or return null if no promise is needed for that action.
  /// </summary>
  /// <param name="actions">The queue of actions</param>
  public static void Seq(Queue<Func<ArPromise>> actions) {
    // Copied so running the sequence doesn't drain the caller's queue.
    actions = new Queue<Func<ArPromise>>(actions);
    // Declared first so the lambda can call itself.
    Action next = null;

    next = () => {
      if (actions.Count > 0) {
        var action = actions.Dequeue();
        if (action != null) {
          var promise = action();
          if (promise != null) {
            // The next action starts only when this promise resolves. If it is already resolved,
            // it starts at once.
            promise.Then(next);
            return;
          }
        }

        // Otherwise, there was either no promise made by the action, or no action, and
        // so we continue to next directly.
        next();
      }
    };

    next();
  }

  /// <summary>
  /// Identifies a callback for when this promise is resolved. If promise is
  /// already resolved, calls back immediately.
  /// </summary>
  /// <param name="callback"></param>
  public void Then(Action callback) {
    if (_finished) {
      callback();
    } else {
      _waiting.Enqueue(callback);
    }
  }

  /// <summary>
  /// Resolves this promise, triggering all attached callbacks. This promise cannot be
  /// resolved a second time, and will throw an exception if attempted.
  /// </summary>
  public void Resolve() {
    if (_finished) {
      throw new Exception("Promise has already been resolved");
    }
    // Set before the loop, so a Then called from inside a callback runs at once instead of
    // changing the queue while it is being iterated.
    _finished = true;
    foreach (var callback in _waiting) {
      callback();
    }
  }
}
