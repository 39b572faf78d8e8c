using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// We use templates to create a singleton out of this root behaviour
/// </summary>
/// <typeparam name="T"></typeparam>
public class RootBehaviour<T> : MasterBehaviour where T : MasterBehaviour
{
    /// <summary>
    /// Access our singleton
    /// </summary>
    public static T Instance
    {
        get { return Root.root as T; }
    }

    /// <summary>
    /// Interval in seconds for CustomFixedTick; read when Awake schedules it, so later changes have
    /// no effect.
    /// </summary>
    public static float fixedDeltaTime = 0.02f;

    /// <summary>
    /// Perform our class Init and properly initialise subcomponents
    /// </summary>
    protected void Awake()
    {
        // SetRoot comes first so masters starting later can register; it also clears the list,
        // dropping masters registered before this root.
        Root.SetRoot(this);
        _Init();

        //Take care of setup which can be used for editor stuff
        InvokeRepeating("CustomFixedTick", 0, fixedDeltaTime);
        if (!Application.isPlaying)
            return;

        _Setup();
    }

    /// <summary>
    /// Update is really only ticked in playmode
    /// </summary>
    private void Update()
    {
        if (!Application.isPlaying)
            return;

        _Tick();
    }

    /// <summary>
    /// LateUpdate is really only ticked in playmode
    /// </summary>
    private void LateUpdate()
    {
        if (!Application.isPlaying)
            return;

        _LateTick();
    }

    /// <summary>
    /// FixedUpdate is really only ticked in playmode
    /// </summary>
    private void CustomFixedTick()
    {
        if (!Application.isPlaying)
            return;

        _FixedTick();
    }

    private void FixedUpdate()
    {
    }

    /// <summary>
    /// Makes sure our latesetup is called when everything is setup
    /// </summary>
    protected void Start()
    {
        //Only setup if we are really playing
        if (!Application.isPlaying)
            return;

        // Waits one frame so every master's Start has run before LateSetup.
        StartCoroutine(LateSetupCR());
    }

    private IEnumerator LateSetupCR()
    {
        yield return null;
        _LateSetup();
    }

    /// <summary>
    /// Does not call Root.AddMaster, so the root is not in its own list and is not ticked twice.
    /// </summary>
    protected override void _Init()
    {
        trans = this.transform;

        //Organise the subcomponents
        components = new List<SubComponent>();

        Init();
    }

    public override void _LateSetup()
    {
        //Call the base late setup
        base._LateSetup();

        for (int i = 0; i < Root.MasterBehaviours.Count; i++)
        {
            Root.MasterBehaviours[i]._LateSetup();
        }

    }

    /// <summary>
    /// The root ticks itself first, then the masters in registration order.
    /// </summary>
    public override void _Tick()
    {
        //Call the base tick
        base._Tick();

        for (int i = 0; i < Root.MasterBehaviours.Count; i++)
        {
            Root.MasterBehaviours[i]._Tick();
        }
    }

    public override void _LateTick()
    {
        //Call the base latetick
        base._LateTick();

        for (int i = 0; i < Root.MasterBehaviours.Count; i++)
        {
            Root.MasterBehaviours[i]._LateTick();
        }
    }

    public override void _FixedTick()
    {
        base._FixedTick();

        for (int i = 0; i < Root.MasterBehaviours.Count; i++)
        {
            Root.MasterBehaviours[i]._FixedTick();
        }
    }
}
