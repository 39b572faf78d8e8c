/*
 * Static helpers that forward effect and loop playback to SimplyAudio.Instance and return null
 * when no asset is given. They also convert a screen position to stereo pan and a semitone count
 * to pitch, and the class holds a reference to the scene's AudioHub.
 */
using UnityEngine;

[System.Serializable]
public class AudioManager : SubComponent
{
    #region Public Properties

    public AudioHub audioHub;

    #endregion

    #region Public Static Functions

    public static SASource PlayEffect(SAEffect effect, float pan = 0.0f, float volume = -1.0f, float pitch = -1)
    {
        if (effect != null)
            return SimplyAudio.Instance.PlayEffectSetPan(effect, (volume > 0.0f ? volume : effect.BaseVolume), pan, pitch);

        return null;
    }

    public static SASource PlayLoop(SALoop effect, SASource source, float pan = 0.0f)
    {
        if (effect != null) {
            // The caller stores the returned source and passes it back on later calls, as AudioHub
            // does.
            source = SimplyAudio.Instance.PlayLoop(effect, source);
            if (source != null) {
                // Pan is only set when SimplyAudio hands back a source.
                source.Source.panStereo = pan;
            }
            return source;
        }

        return null;
    }

    /// <summary>
    /// Same as the overload above, but also passes a volume multiplier and pitch to SimplyAudio.
    /// </summary>
    public static SASource PlayLoop(SALoop effect, SASource source, float pan, float volumeMultiplier, float pitch)
    {
        if (effect != null) {
            source = SimplyAudio.Instance.PlayLoop(effect, source, volumeMultiplier, pitch);
            if (source != null)
                source.Source.panStereo = pan;

            return source;
        }

        return null;
    }

    public static float GetPan (float horizontalPixelValue) {
        // Maps x from 0..Screen.width to pan -0.4..0.4: x = 0 gives -0.4, the centre gives 0 and
        // the right edge gives 0.4.
        return (horizontalPixelValue / Screen.width - 0.5f) * 0.8f;
    }

    public static float GetMusicalPitch(float note)
    {
        // 1.05946 is the equal-tempered semitone ratio, so note = 12 gives about 2.0 (an octave
        // up), note = -12 gives about 0.5 and note = 0 gives 1.
        return 1.0f * Mathf.Pow(1.05946f, note);
    }

    #endregion
}
