using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for objects driven by the root's shared loop instead of their own Update. Runs in edit mode
/// too, so Init happens in the editor while Setup runs only in play mode.
/// </summary>
[ExecuteInEditMode]
public class MasterBehaviour : MonoBehaviour
{

    protected List<SubComponent> components;
    protected Transform trans;

    /// <summary>
    /// Perform our class Init and properly initialise subcomponents
    /// </summary>
    protected void Start()
    {
        // _Init must run first: it creates the component list that Setup walks.
        _Init();

        //Take care of setup which can be used for editor stuff
        if (!Application.isPlaying)
            return;

        // Own Setup runs before the subcomponents' Setup.
        _Setup();
    }

    /// <summary>
    /// Perform our class Init
    /// </summary>
    protected virtual void _Init()
    {
        //Store the type so we can refer to it quickly
        trans = this.transform;

        //Organise the subcomponents
        components = new List<SubComponent>();

        //Add our masterbehaviour
        Root.AddMaster(this);

        //Call the init function
        Init();
    }

    /// <summary>
    /// Unsetup runs before removal, so it still finds itself in Root's list.
    /// </summary>
    void OnDestroy()
    {
		//Call the unsetup function
		Unsetup();

		//And remove it from our list
		Root.RemoveMaster(this);
    }

    /// <summary>
    /// Perform our class Init and properly initialise subcomponents
    /// </summary>
    protected virtual void _Setup()
    {
        //Call the setup function
        Setup();

        //Go through all our subcomponents and call their Setup function
        for (int i = 0; i < components.Count; i++)
        {
            components[i].Setup();
        }
    }

    /// <summary>
    /// Perform our class LateSetup 
    /// </summary>
    public virtual void _LateSetup()
    {
        //Call the late setup function
        LateSetup();

        //Go through all our subcomponents and call their LateSetup function
        for (int i = 0; i < components.Count; i++)
        {
            components[i].LateSetup();
        }
    }

    /// <summary>
    /// Perform our class Tick and properly initialise subcomponents
    /// </summary>
    public virtual void _Tick()
    {
        // A disabled component or inactive object skips its own and its subcomponents' ticks but
        // stays registered.
        if (enabled == false || gameObject.activeSelf == false)
            return;

        //Call the component tick
        Tick();

        //Go through all our subcomponents and call their Tick function
        for (int i = 0; i < components.Count; i++)
        {
            components[i].Tick();
        }
    }

    /// <summary>
    /// Perform our class latetick
    /// </summary>
    public virtual void _LateTick()
    {
        if (enabled == false || gameObject.activeSelf == false)
            return;

        //Call the component latetick
        LateTick();

        //Go through all our subcomponents and call their LateTick function
        for (int i = 0; i < components.Count; i++)
        {
            components[i].LateTick();
        }
    }

    /// <summary>
    /// Perform our class fixedtick
    /// </summary>
    public virtual void _FixedTick()
    {
        if (enabled == false || gameObject.activeSelf == false)
            return;

        //Call the component fixedtick
        FixedTick();

        //Go through all our subcomponents and call their FixedTick function
        for (int i = 0; i < components.Count; i++)
        {
            components[i].FixedTick();
        }
    }

    /// <summary>
    /// Virtual function for inheriting this class
    /// </summary>
    public virtual void Init()
    {
    }

    /// <summary>
    /// Virtual function for inheriting this class
    /// </summary>
    public virtual void Setup()
    {
    }

    /// <summary>
    /// Virtual function for inheriting this class
    /// </summary>
    public virtual void LateSetup()
    {
    }

    /// <summary>
    /// Virtual function for inheriting this class
    /// </summary>
    public virtual void Tick()
    {
    }

    /// <summary>
    /// Virtual function for inheriting this class
    /// </summary>
    public virtual void LateTick()
    {
    }

    /// <summary>
    /// Virtual function for inheriting this class
    /// </summary>
    public virtual void FixedTick()
    {
    }

    /// <summary>
    /// Virtual function for inheriting this class
    /// </summary>
    public virtual void Unsetup()
    {
    }


    /// <summary>
    /// Get or add a component on the current gameobject
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="comp"></param>
    protected T InitComponent<T>(ref T comp) where T : Component
    {
        // Assigns and returns the existing component when present, otherwise adds one.
        comp = this.gameObject.GetComponent<T>();

        if (comp != null)
            return comp;

        comp = this.gameObject.AddComponent(typeof (T)) as T;
		
		return comp;
    }

    /// <summary>
    /// Get or add a component in the children
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="comp"></param>
    protected T InitChildComponent<T>(ref T comp) where T : Component
    {
        // Only looks up, including this object itself; comp stays null when nothing has T, and
        // nothing is added.
        comp = this.gameObject.GetComponentInChildren<T>();

        if (comp != null)
            return comp;


        return comp;
    }

    /// <summary>
    /// Initiliase a subclass using our references for ease of reference
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="sub"></param>
    protected T InitSubComponent<T>(ref T sub) where T : SubComponent, new()
    {
        // Keeps an instance created by the inspector; new() only when null.
        if (sub == null)
        {
            sub = new T();
        }

        AddSubComponent(sub);
        return sub;
    }

    public T InitPublicSubComponent<T>(ref T sub) where T : SubComponent, new()
    {
        if (sub == null)
        {
            sub = new T();
        }

        AddSubComponent(sub);
        return sub;
    }

    /// <summary>
    /// Init runs on every call, even when the sub is already listed; the list itself never holds
    /// duplicates.
    /// </summary>
    private void AddSubComponent(SubComponent sub)
    {
        sub.master = this;
        sub.trans = this.transform;

        sub.Init();

        if (!components.Contains(sub))
            components.Add(sub);
    }
}
