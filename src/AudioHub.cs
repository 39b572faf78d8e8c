/*
 * Holds the sound assets, set in the inspector, for hair, salon ambience, movement and chair
 * actions, and starts the two looping sounds through AudioManager.PlayLoop. Each loop keeps the
 * SASource it got back and passes it in again on the next call.
 */
using UnityEngine;

public class AudioHub : MonoBehaviour {
    #region Public Properties

    [Header("Hair Type")]
    public SAEffect popHair;
    public SAEffect unPopHair;

    [Header("Ambience")]
    public SALoop salonAmbience;
    SASource _salonAmbienceSource;

    [Header("Misc")]
    public SAEffect footstepSounds;
    public SAEffect jumpSound;
    public SAEffect landingSound;
    public SAEffect sitSound;
    public SAEffect chairLowered;
    public SAEffect chairRaised;
    public SALoop chairRolling;
    SASource _chairRollingSource;

    #endregion

    #region Public Functions

    public void PlaySalonAmbience()
    {
        // The returned source replaces the stored one, so the next call passes the same handle
        // back to SimplyAudio.
        _salonAmbienceSource = AudioManager.PlayLoop(salonAmbience, _salonAmbienceSource, 0, 1, 1);
    }

    public void PlayChairRolling(float volume, float pitch)
    {
        _chairRollingSource = AudioManager.PlayLoop(chairRolling, _chairRollingSource, 0, volume, pitch);
    }

    public void Unsetup()
    {
        // Only the ambience handle is dropped; the chair-rolling handle is kept, so a later
        // PlayChairRolling still passes the old source in.
        _salonAmbienceSource = null;
    }

    #endregion
}
