/*
 * Base hooks with empty bodies that FSM calls on entering, updating and leaving.
 */
using UnityEngine;

public class FSMState : MonoBehaviour
{
    public virtual void enter(FSM fsm)
    {

    }

    public virtual void update(FSM fsm)
    {

    }

    public virtual void exit(FSM fsm)
    {

    }
}
