using System.Collections.Generic;

namespace TalnoTo.App.Assistant;

/// <summary>
/// The assistant's state and the moves it allows. <see cref="TryMove"/> takes only a move the
/// table allows: a check (Checking) and turning off are open from every state, its results only
/// from Checking, so a late check cannot pull a running session back to Ready.
/// <see cref="Set"/> takes any state, for what the session itself reports.
/// </summary>
public sealed class AssistantStateMachine
{
    private static readonly Dictionary<AssistantState, AssistantState[]> Moves = new Dictionary<AssistantState, AssistantState[]>
    {
        [AssistantState.Off] = new[] { AssistantState.Checking },
        [AssistantState.Checking] = new[] { AssistantState.NotInstalled, AssistantState.NotSignedIn, AssistantState.Unknown, AssistantState.Ready, AssistantState.Off },
        [AssistantState.NotInstalled] = new[] { AssistantState.Checking, AssistantState.Off },
        [AssistantState.NotSignedIn] = new[] { AssistantState.Checking, AssistantState.Off },
        [AssistantState.Unknown] = new[] { AssistantState.Checking, AssistantState.Off },
        [AssistantState.Ready] = new[] { AssistantState.Checking, AssistantState.Starting, AssistantState.Off },
        [AssistantState.Starting] = new[] { AssistantState.Checking, AssistantState.Idle, AssistantState.Running, AssistantState.Stopping, AssistantState.Ended, AssistantState.Error, AssistantState.Off },
        [AssistantState.Idle] = new[] { AssistantState.Checking, AssistantState.Running, AssistantState.Stopping, AssistantState.Ended, AssistantState.Error, AssistantState.Off },
        [AssistantState.Running] = new[] { AssistantState.Checking, AssistantState.Idle, AssistantState.Stopping, AssistantState.Ended, AssistantState.Error, AssistantState.Off },
        [AssistantState.Stopping] = new[] { AssistantState.Checking, AssistantState.Idle, AssistantState.Ended, AssistantState.Error, AssistantState.Off },
        [AssistantState.Ended] = new[] { AssistantState.Checking, AssistantState.Ready, AssistantState.Starting, AssistantState.Off },
        [AssistantState.Error] = new[] { AssistantState.Checking, AssistantState.Ready, AssistantState.Starting, AssistantState.Off },
    };

    public AssistantStateMachine(AssistantState initial)
    {
        State = initial;
    }

    public AssistantState State { get; private set; }

    /// <summary>Whether a message can be sent in this state: checked and ready, or a session waiting for one.</summary>
    public static bool AcceptsMessages(AssistantState state)
    {
        return state == AssistantState.Ready || state == AssistantState.Idle;
    }

    /// <summary>Whether the table allows the move; staying in the same state is always allowed.</summary>
    public static bool CanMove(AssistantState from, AssistantState to)
    {
        return from == to || (Moves.TryGetValue(from, out AssistantState[] targets) && System.Array.IndexOf(targets, to) >= 0);
    }

    /// <summary>Moves when the table allows it; false leaves the state as it was.</summary>
    public bool TryMove(AssistantState target)
    {
        if (!CanMove(State, target)) return false;
        State = target;
        return true;
    }

    public void Set(AssistantState state)
    {
        State = state;
    }
}
