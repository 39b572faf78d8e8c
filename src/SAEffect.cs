using UnityEngine;

/// <summary>
/// Audio effect
/// </summary>
public class SAEffect : SABase
{
    /// <summary>
    /// Adds a start delay and exclusivity to the base settings.
    /// </summary>
    public float Delay = 0;// set the delay in seconds to wait before beginning to play the effect
    public bool DontOverride;// if true then this sound can only be played if no other sounds are currently playings
}
