/*
 * Keeps named FSMState objects and routes enter, update and exit calls to whichever one is
 * current, while board carries data shared between states. Nothing here adds entries to states, so
 * only code with access to this protected field can register them.
 */
using System.Collections.Generic;
using UnityEngine;

public class FSM
{
    protected Dictionary<string, FSMState> states = new Dictionary<string, FSMState>();
    protected FSMState currentState;
    public FSMBlackboard board = new FSMBlackboard();

    /// <summary>
    /// Unknown names are ignored and the current state keeps running; changing to the current
    /// state's own name calls its exit and then its enter again.
    /// </summary>
    public virtual void change(string name)
    {
        if (states.ContainsKey(name))
        {
            if (currentState != null)
            {
                currentState.exit(this);
            }

            currentState = states[name];
            currentState.enter(this);
        }
    }

    public virtual FSMState current()
    {
        return currentState;
    }

    public FSMState get(string name)
    {
        if (states.ContainsKey(name))
        {
            return states[name];
        }
        return null;
    }

    public virtual void update()
    {
        if (currentState != null)
        {
            currentState.update(this);
        }
    }

    public void stop()
    {
        if (currentState != null)
        {
            currentState.exit(this);
            currentState = null;
        }
    }
}
