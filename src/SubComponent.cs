/*
 * Plain class with empty virtual lifecycle hooks for an owning MasterBehaviour to fill in and
 * call. Registration through the master sets master and trans before Init runs.
 */
using UnityEngine;

public class SubComponent
{
    [HideInInspector]
    public MasterBehaviour master;

    [HideInInspector]
    public Transform trans;

    public virtual void Init()
    {
    }

    public virtual void Setup()
    {
    }

    public virtual void LateSetup()
    {
    }

    public virtual void Tick()
    {
    }

    public virtual void LateTick()
    {
    }

    public virtual void FixedTick()
    {
    }

    protected void print(object message)
    {
        Debug.Log(message);
    }
}
